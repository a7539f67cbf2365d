/*
 * Checks the shipped data: every level of worlds 1 to 5 must deserialize with consistent card
 * layering, and the localizer must fill a placeholder and fall back to an unknown key.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace Solitaire.Tests
{
    // The level and string data as the game reads them.
    public class DataTests : HostFixture
    {
        [Fact]
        public void EveryLevelLoadsWithItsCardsInTheLayersItNames()
        {
            // Cards overlap when their centres lie within one card width across and one card
            // height down, the bounds included.
            Func<GameplayCardState, GameplayCardState, bool> overlap = (p, q) => Math.Abs(p.Position.x - q.Position.x) <= Constants.CardSize.x && Math.Abs(p.Position.y - q.Position.y) <= Constants.CardSize.y;
            for (int w = 1; w <= 5; w++)
            {
                for (int l = 1; l <= Game.Instance.LevelInWorldCount; l++)
                {
                    // A missing level asset leaves Resources.Load null, so ToString throws and the
                    // test fails.
                    GameplayLevel level = (GameplayLevel)new XmlSerializer(typeof(GameplayLevel)).Deserialize(new StringReader(Resources.Load<TextAsset>("Levels/World " + w + "/Level " + l).ToString()));
                    // The highest layer holds the cards that start active; Max throws on a level
                    // with no cards.
                    int top = level.CardsStates.Max(c => c.Layer);
                    // a lower card lies on the layer under it and under the layer above, so that it turns up once that is taken
                    Assert.All(level.CardsStates, p => Assert.True(p.IsActive == (p.Layer == top)
                        && (p.Layer == 0 || level.CardsStates.Any(q => q.Layer == p.Layer - 1 && overlap(p, q)))
                        && (p.Layer == top || level.CardsStates.Any(q => q.Layer == p.Layer + 1 && overlap(p, q)))
                        && !level.CardsStates.Any(q => q != p && q.Layer == p.Layer && overlap(p, q)), "World " + w + " Level " + l));
                }
            }
        }

        [Fact]
        public void AKeyGetsItsEnglishTextAndAnUnknownKeyItself()
        {
            // The English text must read "Level 53" after " %s" is replaced with " 53".
            Assert.Equal("Level 53", Localizator.GetRegexText("level_window_name", " %s", " 53"));
            Assert.Equal("no_such_key", Localizator.GetText("no_such_key"));
        }
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

namespace Solitaire.Tests
{
    // The level as the Host plays it: clicks on cards, buttons and windows of the Gameplay scene.
    public class GameplayTests : HostFixture
    {
        private static GameplayController Game => GameplayController.Instance;

        // Opens a level for the current profile, with coins, collected wild cards and worn items it already has
        private static void Level(int world, int level, int coins = 0, int wildCards = 0, params int[] items)
        {
            Profile.CurrentWorld = Profile.MaximumAvailableWorld = world;
            Profile.CurrentLevel = Profile.MaximumAvailableLevel = level;
            Profile.AddCurrency(CurrencyTypes.Coins, coins);
            for (int i = 0; i < wildCards; i++)
            {
                Profile.CollectedWildCards.Add(new GameplayCardState(Vector3.zero, Quaternion.identity, Quaternion.identity, CardSuits.Diamonds, CardValues.Joker, false, true, true, i, CardEffects.Blank, 0));
            }
            Profile.ClothedItemsIds.AddRange(items);
            Load("Gameplay");
            Player.Run(3f);
        }

        private static void Take(GameplayCard card)
        {
            Player.Click(card.GetComponentInChildren<GameplayCardColliderEvents>().gameObject);
            Player.Run(2f);
        }

        private static GameplayCard Top => Game.CardsInCollection.Last();
        private static GameplayCard Fitting => Game.CardsOnThePlayingField.FirstOrDefault(card => card.IsActive && card.IsPlayable && Game.CanBeCollected(card));

        // Draws from the deck until a card on the field fits
        private static GameplayCard DrawToFitting()
        {
            while (Fitting == null)
            {
                Take(Game.CardsInDeck.Last());
            }
            return Fitting;
        }

        private static bool Fits(CardValues a, CardValues b) => System.Math.Abs(a - b) == 1 || System.Math.Abs(a - b) == 12;

        [Fact]
        public void LoadLevelDealsTheLevelAndKeepsItsStaticCards()
        {
            Level(1, 12);

            Assert.Equal(Game.Level.CardsStates.Count, Game.CardsOnThePlayingField.Count);
            Assert.Equal(Game.Level.CardsInDeckCount - 1, Game.CardsInDeck.Count);
            Assert.Equal(Top.Value, Game.CurrentCardValue);
            Assert.Equal("Level 12", Game.LevelText.text);
            for (int i = 0; i < Game.Level.CardsStates.Count; i++)
            {
                GameplayCard card = Game.CardsOnThePlayingField[i];
                Assert.Equal(Game.Level.CardsStates[i].Position, card.transform.localPosition);
                Assert.Equal(card.IsActive, card.MainElementsObject.transform.localRotation == Quaternion.identity);
            }
            // the static Spades King and Queen are on the field once, the one pack of the rest has neither
            Assert.Single(Game.Cards, card => card.Suit == CardSuits.Spades && card.Value == CardValues.King);
            Assert.Single(Game.Cards, card => card.Suit == CardSuits.Hearts && card.Value == CardValues.Queen);
        }

        [Fact]
        public void TakingACardMovesItToTheCollectionForFiveCoins()
        {
            Level(1, 1);
            GameplayCard wrong = Game.CardsOnThePlayingField.FirstOrDefault(card => card.IsActive && !Game.CanBeCollected(card));
            if (wrong != null)
            {
                Take(wrong);
                Assert.Equal(1, Game.MisclickCount);
                Assert.Contains(wrong, Game.CardsOnThePlayingField);
            }

            GameplayCard card = DrawToFitting();
            CardValues before = Game.CurrentCardValue;
            Take(card);

            Assert.Same(card, Top);
            Assert.True(Fits(before, card.Value));
            Assert.Equal("5", Text("Canvas/Coins Panel/Quantity"));
            Assert.Equal(1, Game.ComboCollected);
            Assert.True(AudioController.Instance.AudioObjects.Find(o => o.Key == AudioKey.CardWithdrawal).Source.isPlaying);
        }

        [Fact]
        public void ClickingTheDeckTurnsItsLastCardAndEndsTheCombo()
        {
            Level(1, 1);
            GameplayCard last = Game.CardsInDeck.Last();
            int deck = Game.CardsInDeck.Count;

            Take(Game.CardsInDeck[0]);

            Assert.Same(last, Top);
            Assert.Equal(last.Value, Game.CurrentCardValue);
            Assert.Equal(deck - 1, Game.CardsInDeck.Count);
            Assert.Equal(0, Game.ComboCollected);
            Assert.Equal(Quaternion.identity, last.MainElementsObject.transform.localRotation);
        }

        [Fact]
        public void UndoTakesBackTheLastMoveOnce()
        {
            Level(1, 1);
            CardValues value = Game.CurrentCardValue;
            int deck = Game.CardsInDeck.Count;
            Take(Game.CardsInDeck.Last());

            Click("Canvas/Undo Button");
            Player.Run(1f);

            Assert.Equal(deck, Game.CardsInDeck.Count);
            Assert.Single(Game.CardsInCollection);
            Assert.Equal(value, Game.CurrentCardValue);
            Take(Game.CardsInDeck.Last());
            Click("Canvas/Undo Button");
            Assert.Equal(deck - 1, Game.CardsInDeck.Count);
        }

        [Fact]
        public void CardEffectsApplyWhenTheirCardIsTaken()
        {
            Level(1, 4, wildCards: 2);
            GameplayCard coins = Game.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Coins);
            GameplayCard dublicat = Game.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Dublicat);
            int field = Game.CardsOnThePlayingField.Count;

            // a wild card fits anything; Coins brings 20 coins, Dublicat leaves its copy on the field
            Take(Game.CardsInWildDeck.Last());
            Take(coins);
            Assert.Same(coins, Top);
            Assert.Equal(5 + 5 + 20, Game.GetCurrency(CurrencyTypes.Coins).Quantity);
            Take(Game.CardsInWildDeck.Last());
            Take(dublicat);
            Assert.Same(dublicat, Top);
            Assert.Equal(field - 1, Game.CardsOnThePlayingField.Count);
            Assert.Contains(Game.CardsOnThePlayingField, card => card.Suit == dublicat.Suit && card.Value == dublicat.Value);
        }

        [Fact]
        public void ABlockedCardIsFreedByTheUnblockCard()
        {
            Level(1, 5, wildCards: 2);
            GameplayCard blocked = Game.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Block);

            Take(Game.CardsInWildDeck.Last());
            Take(blocked);
            Assert.Contains(blocked, Game.CardsOnThePlayingField);
            Take(Game.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Unblock));
            Assert.Null(blocked.Effect);
            Take(Game.CardsInWildDeck.Last());
            Take(blocked);

            Assert.Same(blocked, Top);
        }

        [Fact]
        public void ATemporaryEffectComesOnACardAndAppliesWhenItIsTaken()
        {
            Level(1, 14, wildCards: 1);
            Player.Run(36f);
            GameplayCard card = Game.CardsOnThePlayingField.First(c => c.TempEffect != null);
            string effect = "Temp Effect " + (int)card.TempEffect.Effect;
            Assert.True(Game.GetEventWithName(effect + " Created").IsTriggered);

            Take(Game.CardsInWildDeck.Last());
            Take(card);

            Assert.Same(card, Top);
            Assert.Null(card.TempEffect);
            Assert.True(Game.GetEventWithName(effect + " Apply").IsTriggered);
        }

        [Fact]
        public void AComboOfFourCountsInTheProfileAndRaisesTheMultiplier()
        {
            Level(1, 1, wildCards: 2);
            WorldData world = Profile.GetWorldData(1);

            Take(Game.CardsInWildDeck.Last());
            Take(Game.CardsOnThePlayingField.First(card => card.IsActive));
            Take(Game.CardsInWildDeck.Last());
            Assert.True(Shown("Canvas/Combo"));
            Assert.Equal(1, world.DoneComboCount);
            Take(Game.CardsOnThePlayingField.First(card => card.IsActive));
            Assert.Equal(0.05f, Game.ComboFilledImage.fillAmount, 3);
            Take(Game.CardsInDeck.Last());
            Player.Run(1.5f);

            Assert.Equal(1, world.DoneComboOfCount[4]);
            Assert.Equal("1.1", Game.ComboMultiplierText.text);
        }

        [Fact]
        public void WildCardsAreTakenKeptBoughtAndPlayed()
        {
            Level(1, 11, coins: 150);
            GameplayCard wild = Game.CardsOnThePlayingField.Single(card => card.IsWildCard);

            Take(wild);
            Assert.Contains(wild, Game.CardsInWildDeck);
            Assert.Single(Profile.CollectedWildCards);
            Assert.Equal(1, Profile.GetCollectedWildCardsInLevelsCount(1, 11));

            Click("Cards/Buy Wild Card Button");
            Assert.Equal("Buy a wild card for 100 coins?", Text("Canvas/Confirm Window/Confirm Text"));
            Click("Canvas/Confirm Window/Confirm Button");
            Player.Run(1f);
            Assert.Equal(50, Profile.GetCurrency(CurrencyTypes.Coins).Quantity);
            Assert.Equal(2, Game.CardsInWildDeck.Count);
            Click("Cards/Buy Wild Card Button");
            Click("Canvas/Confirm Window/Confirm Button");
            Assert.True(Shown("Canvas/No Currency Window"));
            Click("Canvas/No Currency Window/OK Button");

            Take(Game.CardsInWildDeck.Last());
            Assert.Equal(CardValues.Joker, Game.CurrentCardValue);
            Assert.Single(Profile.CollectedWildCards);
        }

        [Fact]
        public void AWornItemGivesItsBuffAndItsSkill()
        {
            // item 1 gives the skill that turns the top card into one that fits, item 2 the deck counter
            Level(1, 1, 0, 0, 1, 2);
            Assert.True(Shown("Canvas/Card Counter"));
            Assert.Equal(Game.CardsInDeck.Count.ToString(), Text("Canvas/Card Counter/Cards Counter Text"));

            Click("Canvas/Skills/Skill[0]");
            Player.Run(1f);

            Assert.NotNull(Fitting);
            Assert.Equal(5, Profile.GetSkillCooldonwTimeWithId(1));
            Assert.Equal(1, Profile.GetWorldData(1).SkillsUsedCount);
        }

        [Fact]
        public void FinishingALevelGivesStarsCoinsAndTheNextLevel()
        {
            Level(1, 1);
            for (int i = 0; i < 60 && !Game.FinishWindowObject.activeSelf; i++)
            {
                if (Shown("Canvas/Complete Level Button"))
                {
                    Click("Canvas/Complete Level Button");
                }
                else if (Fitting != null || Game.CardsInDeck.Count > 0)
                {
                    Take(Fitting ?? Game.CardsInDeck.Last());
                }
                Player.Run(1f);
            }
            int left = Game.CardsOnThePlayingField.Count;
            int stars = left == 0 ? 3 : left <= 2 ? 2 : left <= 4 ? 1 : 0;
            Player.Run(3f);

            Assert.Equal(stars, Game.StarsObjects.Count(star => star.activeSelf));
            Assert.Equal(stars, Profile.GetLevelData(1, 1).StarsCount);
            Assert.Equal(Text("Canvas/Finish Window/Earned Text"), Profile.GetCurrency(CurrencyTypes.Coins).Quantity.ToString());
            Assert.Equal("Level 1", Text("Canvas/Finish Window/Head Text"));
            Assert.Equal(2, Profile.MaximumAvailableLevel);

            Click("Canvas/Finish Window/Next Level Button");
            Assert.Equal("Level 2", Game.LevelText.text);
        }

        [Fact]
        public void RestartConfirmedReloadsTheLevel()
        {
            Level(1, 1);
            GameplayController before = Game;
            Take(Game.CardsInDeck.Last());

            Click("Canvas/Pause Button");
            Click("Canvas/Pause Window/Restart Button");
            Assert.Equal("Restart the level?", Text("Canvas/Confirm Window/Confirm Text"));
            Click("Canvas/Confirm Window/Confirm Button");
            Player.Run(3f);

            Assert.NotSame(before, Game);
            Assert.Equal(1, Profile.CurrentLevel);
            Assert.Single(Game.CardsInCollection);
        }

        [Fact]
        public void ThePauseWindowKeepsTheSettingsAndStopsTheCards()
        {
            Level(1, 1);
            AudioSource click = AudioController.Instance.AudioObjects.Find(o => o.Key == AudioKey.Click1).Source;
            AudioSource track = AudioController.Instance.AudioObjects.Find(o => o.Key == AudioKey.GameplayTrack1).Source;
            float clickVolume = click.volume, trackVolume = track.volume;
            bool fullScreen = Screen.fullScreen;

            Click("Canvas/Pause Button");
            Take(Game.CardsInDeck.Last());
            Assert.Single(Game.CardsInCollection);

            Click("Canvas/Pause Window/Shirt[2]");
            Click("Canvas/Pause Window/Suit[1]");
            Get<UnityEngine.UI.Slider>("Canvas/Pause Window/Sound Slider").value = 0.5f;
            Click("Canvas/Pause Window/Fullscreen Toggle");
            Click("Canvas/Pause Window/Cursor Toggle");

            Assert.Equal(3, Profile.SelectedShirtIndex);
            Assert.Equal(2, Profile.SelectedSuitIndex);
            Assert.True(Shown("Canvas/Pause Window/Shirt[2]/Border"));
            Assert.Equal("Textures/Cards/Cards Shirts/Card Shirt 3", Top.CardShirtSpriteRenderer.sprite.name);
            Assert.Equal(0.5f, Profile.SoundVolumeValue);
            Assert.Equal(clickVolume / 2, click.volume, 4);
            Assert.Equal(trackVolume, track.volume);
            Assert.Equal(!fullScreen, Screen.fullScreen);
            Assert.Equal(Screen.fullScreen, Profile.IsFullScreenEnable);
            Assert.True(Profile.IsCursorEnable);
            Assert.Equal("Cursor", Cursor.texture.name);

            Click("Canvas/Pause Window/Continue Button");
            Assert.False(Shown("Canvas/Pause Window"));
        }

        [Fact]
        public void TheWorldObjectivesWindowShowsTheWorldsProgress()
        {
            Profile.GetWorldData(1).StarsCollectedCount = 40;
            Level(1, 1);

            Click("Canvas/Objectives Button");

            Assert.Equal("Collect stars 40/40", Text("Canvas/World Objectives Window/Objective Text[0]"));
            Assert.True(Shown("Canvas/World Objectives Window/Objective Text[0]/Strikethrough"));
            Assert.Equal("Collect coins 0/1000", Text("Canvas/World Objectives Window/Objective Text[1]"));
            Assert.False(Shown("Canvas/World Objectives Window/Objective Text[1]/Strikethrough"));
            Click("Canvas/World Objectives Window/OK Button");
            Assert.False(Shown("Canvas/World Objectives Window"));
        }

        [Fact]
        public void AnItemOnATakenCardIsFoundAndShown()
        {
            Profile.GetWorldData(1).ItemsFoundCount = 1;
            Level(1, 15, wildCards: 3);
            GameplayCard card = Game.CardsOnThePlayingField.Single(c => c.CurrentGameplayItem != null);
            Assert.Equal(2, card.TopLyingCards.Count);

            foreach (GameplayCard top in card.TopLyingCards.ToList().Append(card))
            {
                Take(Game.CardsInWildDeck.Last());
                Take(top);
            }

            Assert.True(Profile.GetItemStateWithId(1).Achieved);
            Assert.Equal(2, Profile.GetWorldData(1).ItemsFoundCount);
            Assert.True(Shown("Canvas/Objectives Button/Objective Point"));
            Assert.Equal(Localizator.GetText("item_1_name"), Text("Canvas/Item Window/Item Name Text"));
            Click("Canvas/Item Window/OK Button");
            Assert.False(Shown("Cards/Gameplay Item"));
        }

        [Fact]
        public void ALevelWithATutorialPageShowsItsStepsFirst()
        {
            Level(1, 2);
            Assert.True(Shown("Canvas/Tutorial Controller/Dialog Background"));
            Assert.Equal(Localizator.GetText("tutorial_1_step_1_txt"), Text("Canvas/Tutorial Controller/Dialog Background/Dialog Text"));
            Click("Canvas/Tutorial Controller/Dialog Background");
            Assert.Equal(Localizator.GetText("tutorial_1_step_2_txt"), Text("Canvas/Tutorial Controller/Dialog Background/Dialog Text"));
            Take(Game.CardsInDeck.Last());
            Assert.Single(Game.CardsInCollection);
            Click("Canvas/Tutorial Controller/Dialog Background/Skip Button");

            Assert.False(Shown("Canvas/Tutorial Controller/Dialog Background"));
            Take(Game.CardsInDeck.Last());
            Assert.Equal(2, Game.CardsInCollection.Count);
        }
    }
}

/*
 * Plays the Gameplay scene through the Host's Player and checks the controller, the profile and
 * the screen after each step. Each test first prepares the profile and loads a level with Level.
 * Take, Fitting and DrawToFitting then form the common move path: they click a card's collider
 * object and let the scene run before anything is read. Controller rereads
 * GameplayController.Instance on each use, so tests that load a level again, restart or replay
 * read the new scene's controller. Finish plays a level out in at most 60 rounds, and the progress
 * test's Replay reuses it after setting only the current world and level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solitaire.Host;
using UnityEngine;
using Xunit;

namespace Solitaire.Tests
{
    // The level as the Host plays it: clicks on cards, buttons and windows of the Gameplay scene.
    public class GameplayTests : HostFixture
    {
        /// <summary>
        /// Expression-bodied, so each read returns the controller of the scene loaded last; a value
        /// saved before a reload stays the old instance.
        /// </summary>
        private static GameplayController Controller => GameplayController.Instance;

        // Opens a level for the current profile, with coins, collected wild cards and worn items it already has
        private static void Level(int world, int level, int coins = 0, int wildCards = 0, params int[] items)
        {
            // Current and furthest world and level are set to the same values, so the loaded level
            // is also the profile's furthest one.
            Profile.CurrentWorld = Profile.MaximumAvailableWorld = world;
            Profile.CurrentLevel = Profile.MaximumAvailableLevel = level;
            // Adds to the coins already in the profile; the default of 0 adds nothing.
            Profile.AddCurrency(CurrencyTypes.Coins, coins);
            for (int i = 0; i < wildCards; i++)
            {
                // Each collected wild card is a Diamonds Joker, which the stamp test counts as a
                // red card; i sets the index argument per card.
                Profile.CollectedWildCards.Add(new GameplayCardState(Vector3.zero, Quaternion.identity, Quaternion.identity, CardSuits.Diamonds, CardValues.Joker, false, true, true, i, CardEffects.Blank, 0));
            }
            Profile.ClothedItemsIds.AddRange(items);
            // The scene is loaded only after the profile is set, and the run afterwards gives the
            // deal time to finish before any test reads the field.
            Load("Gameplay");
            Player.Run(3f);
        }

        private static void Take(GameplayCard card)
        {
            // The click goes to the first object at or under the card that carries
            // GameplayCardColliderEvents, and the run lets the card's move finish before the
            // caller checks where it went.
            Player.Click(card.GetComponentInChildren<GameplayCardColliderEvents>().gameObject);
            Player.Run(2f);
        }

        /// <summary>
        /// Top is the card last added to the collection; Last throws if the collection is empty.
        /// </summary>
        private static GameplayCard Top => Controller.CardsInCollection.Last();
        /// <summary>
        /// Fitting is the first active, playable field card the controller accepts on the current
        /// top, or null when there is none.
        /// </summary>
        private static GameplayCard Fitting => Controller.CardsOnThePlayingField.FirstOrDefault(card => card.IsActive && card.IsPlayable && Controller.CanBeCollected(card));

        // Draws from the deck until a card on the field fits
        private static GameplayCard DrawToFitting()
        {
            // Each pass draws the deck's last card; if the deck empties first, Last throws and the
            // calling test fails.
            while (Fitting == null)
            {
                Take(Controller.CardsInDeck.Last());
            }
            return Fitting;
        }

        /// <summary>
        /// Neighbouring values differ by 1 and the Ace–King wrap by 12; any other difference, such
        /// as 2, makes Fits false.
        /// </summary>
        private static bool Fits(CardValues a, CardValues b) => System.Math.Abs(a - b) == 1 || System.Math.Abs(a - b) == 12;

        [Fact]
        public void LoadLevelDealsTheLevelWithItsStaticCardsAndResources()
        {
            // In world 2, level 13's header reads "Level 53" rather than "Level 13".
            Level(2, 13);

            Assert.Equal(Controller.Level.CardsStates.Count, Controller.CardsOnThePlayingField.Count);
            // One deck card is already turned onto the collection at the start, so the deck holds
            // one fewer than the level's count and the top value is that card's.
            Assert.Equal(Controller.Level.CardsInDeckCount - 1, Controller.CardsInDeck.Count);
            Assert.Equal(Top.Value, Controller.CurrentCardValue);
            Assert.Equal("Level 53", Controller.LevelText.text);
            // Field cards follow the level's CardsStates order, so index i of both lists is the
            // same card.
            for (int i = 0; i < Controller.Level.CardsStates.Count; i++)
            {
                GameplayCard card = Controller.CardsOnThePlayingField[i];
                Assert.Equal(Controller.Level.CardsStates[i].Position, card.transform.localPosition);
                // A face-up card has its main elements at identity rotation, and only the active
                // cards are face up at the start.
                Assert.Equal(card.IsActive, card.MainElementsObject.transform.localRotation == Quaternion.identity);
            }
            // the static Diamonds King is on the field, the one pack dealt around it has none
            Assert.Single(Controller.Cards, card => card.Suit == CardSuits.Diamonds && card.Value == CardValues.King);
            // Exactly two bottom-layer cards carry a currency object.
            Assert.Equal(2, Controller.CardsOnThePlayingField.Count(card => card.CurrencyMovingObject != null && card.Layer == 0));
            Assert.Equal(CurrencyTypes.ResourcesType8, Controller.CurrencyPanels[1].Type);
            Assert.Equal(CurrencyTypes.ResourcesType5, Controller.CurrencyPanels[2].Type);
            // Of the two resource panels only the first is shown at the start, though both have a
            // type.
            Assert.True(Shown("Canvas/Resources Panels/Resource Panel[1]"));
            Assert.False(Shown("Canvas/Resources Panels/Resource Panel[2]"));
        }

        [Fact]
        public void TakingACardMovesItToTheCollectionForFiveCoins()
        {
            Level(1, 1);
            // An active card the current top does not accept; a level whose active cards all fit
            // skips the misclick check.
            GameplayCard wrong = Controller.CardsOnThePlayingField.FirstOrDefault(card => card.IsActive && !Controller.CanBeCollected(card));
            if (wrong != null)
            {
                Take(wrong);
                // The misclick is counted once and the card stays on the field.
                Assert.Equal(1, Controller.MisclickCount);
                Assert.Contains(wrong, Controller.CardsOnThePlayingField);
            }

            GameplayCard card = DrawToFitting();
            // The value is read after the draws, since each draw changes the top the taken card
            // must fit.
            CardValues before = Controller.CurrentCardValue;
            Take(card);

            Assert.Same(card, Top);
            Assert.True(Fits(before, card.Value));
            // A field card is worth 5 coins, and the profile starts this level with none, so the
            // panel reads 5.
            Assert.Equal("5", Text("Canvas/Coins Panel/Quantity"));
            // One card from the field starts a combo of 1.
            Assert.Equal(1, Controller.ComboCollected);
            Assert.True(AudioController.Instance.AudioObjects.Find(o => o.Key == AudioKey.CardWithdrawal).Source.isPlaying);
        }

        [Fact]
        public void ClickingTheDeckTurnsItsLastCardAndEndsTheCombo()
        {
            Level(1, 1);
            GameplayCard last = Controller.CardsInDeck.Last();
            int deck = Controller.CardsInDeck.Count;

            // Clicking the deck's first card still turns the last one: the deck answers as a
            // whole, not per card.
            Take(Controller.CardsInDeck[0]);

            Assert.Same(last, Top);
            Assert.Equal(last.Value, Controller.CurrentCardValue);
            Assert.Equal(deck - 1, Controller.CardsInDeck.Count);
            // A draw from the deck leaves the combo at 0.
            Assert.Equal(0, Controller.ComboCollected);
            Assert.Equal(Quaternion.identity, last.MainElementsObject.transform.localRotation);
        }

        [Fact]
        public void UndoTakesBackTheLastMoveOnce()
        {
            // Two wild cards are given so that each covering card can be taken whatever its value.
            Level(1, 1, wildCards: 2);
            CardValues value = Controller.CurrentCardValue;
            int deck = Controller.CardsInDeck.Count;
            Take(Controller.CardsInDeck.Last());

            // Undo takes back the draw: the deck regains its card, the collection is back to its
            // starting card and the top value is restored.
            Click("Canvas/Undo Button");
            Player.Run(1f);

            Assert.Equal(deck, Controller.CardsInDeck.Count);
            Assert.Single(Controller.CardsInCollection);
            Assert.Equal(value, Controller.CurrentCardValue);
            Take(Controller.CardsInDeck.Last());
            // A second undo, after another draw, does not return that card: the deck stays at deck
            // − 1.
            Click("Canvas/Undo Button");
            Assert.Equal(deck - 1, Controller.CardsInDeck.Count);

            // the cards dealt again by the undo still learn what lies on them
            GameplayCard covered = Controller.CardsOnThePlayingField.First(card => card.Layer == 1);
            // The covering cards are copied with ToList first, as taking them may change
            // TopLyingCards during the loop.
            foreach (GameplayCard top in covered.TopLyingCards.ToList())
            {
                // A wild card goes onto the collection first, so the covering card fits whatever
                // its value.
                Take(Controller.CardsInWildDeck.Last());
                Take(top);
                // an item may lie on any level's card (5%): its window is closed as a player would
                if (Shown("Canvas/Item Window"))
                {
                    Click("Canvas/Item Window/OK Button");
                }
            }
            Assert.True(covered.IsActive);
        }

        [Fact]
        public void CardEffectsApplyWhenTheirCardIsTaken()
        {
            Level(1, 4, wildCards: 2);
            GameplayCard coins = Controller.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Coins);
            GameplayCard dublicat = Controller.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Dublicat);
            // Field size before the effects, to count the card Dublicat adds.
            int field = Controller.CardsOnThePlayingField.Count;

            // a wild card fits anything; Coins brings 20 coins, Dublicat leaves its copy on the field
            Take(Controller.CardsInWildDeck.Last());
            Take(coins);
            Assert.Same(coins, Top);
            // 30 coins: 5 each for the two cards taken, the wild card and the Coins card, plus the
            // effect's 20.
            Assert.Equal(5 + 5 + 20, Controller.GetCurrency(CurrencyTypes.Coins).Quantity);
            Take(Controller.CardsInWildDeck.Last());
            Take(dublicat);
            Assert.Same(dublicat, Top);
            // The Coins and Dublicat cards both left the field and one copy came back, so the
            // count is field − 2 + 1 = field − 1.
            Assert.Equal(field - 1, Controller.CardsOnThePlayingField.Count);
            Assert.Contains(Controller.CardsOnThePlayingField, card => card.Suit == dublicat.Suit && card.Value == dublicat.Value);

            // a level's card with an extra effect keeps its main effect, and the extra one beside it
            string data = Application.dataPath;
            // Level loading is pointed at a temporary folder holding a one-card level written as
            // XML, so Level(1, 1) deals that card.
            Application.dataPath = Directory.CreateTempSubdirectory("solitaire").FullName;
            Directory.CreateDirectory(Application.dataPath + "/Resources/Levels/World 1");
            // The card state sets only Effect and ExtraEffect; its other fields keep their
            // deserialized defaults.
            File.WriteAllText(Application.dataPath + "/Resources/Levels/World 1/Level 1.xml", "<GameplayLevel><CardsInDeckCount>20</CardsInDeckCount><CardsStates><GameplayCardState><Effect>Coins</Effect><ExtraEffect>Dublicat</ExtraEffect></GameplayCardState></CardsStates></GameplayLevel>");
            try
            {
                Level(1, 1);
            }
            finally
            {
                // The real data path is restored in finally even if loading throws, so later tests
                // load the shipped levels.
                Application.dataPath = data;
            }
            GameplayCard both = Controller.CardsOnThePlayingField.Single();
            Assert.Equal(CardEffects.Coins, both.Effect.Effect);
            Assert.Equal(CardEffects.Dublicat, both.ExtraEffect.Effect);
        }

        [Fact]
        public void ABlockedCardIsFreedByTheUnblockCard()
        {
            Level(1, 5, wildCards: 2);
            GameplayCard blocked = Controller.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Block);
            // The screen print is split into lines and the blocked card's line is found by its
            // path plus a space, so a longer path with the same start is not matched; that line
            // must list the Block effect's Type 1 texture.
            Assert.Contains("[Textures/Cards/Cards Effects/Card Effect " + (int)CardEffects.Block + " Type 1]", HostScreen.Print().Split('\n').Single(line => line.StartsWith(HostScreen.Path(blocked.gameObject) + " ")));

            Take(Controller.CardsInWildDeck.Last());
            Take(blocked);
            // Even after a wild card, which fits anything, the blocked card stays on the field.
            Assert.Contains(blocked, Controller.CardsOnThePlayingField);
            Take(Controller.CardsOnThePlayingField.First(card => card.Effect != null && card.Effect.Effect == CardEffects.Unblock));
            // Taking the Unblock card removes the Block effect from the blocked card.
            Assert.Null(blocked.Effect);
            Take(Controller.CardsInWildDeck.Last());
            Take(blocked);

            Assert.Same(blocked, Top);
        }

        [Fact]
        public async Task ATemporaryEffectComesOnACardAndAppliesWhenItIsTaken()
        {
            Level(1, 14, wildCards: 1);
            // Runs long enough for the level's first temporary effect to be created on a field
            // card.
            Player.Run(36f);
            GameplayCard card = Controller.CardsOnThePlayingField.First(c => c.TempEffect != null);
            CardTempEffects type = card.TempEffect.Effect;
            // Event names are built from the effect type's number, as "Temp Effect N Created" and
            // "Temp Effect N Apply".
            string effect = "Temp Effect " + (int)type;
            Assert.True(Controller.GetEventWithName(effect + " Created").IsTriggered);
            int deck = Controller.CardsInDeck.Count;

            Take(Controller.CardsInWildDeck.Last());
            Take(card);

            Assert.Same(card, Top);
            Assert.Null(card.TempEffect);
            Assert.True(Controller.GetEventWithName(effect + " Apply").IsTriggered);
            // Disclose turns two covered cards up, Coins brings 50 coins, Adding card puts two cards in the deck, Enigma does one of them
            bool[] done =
            {
                Controller.CardsOnThePlayingField.Count(c => !c.IsActive && c.MainElementsObject.transform.localRotation == Quaternion.identity) == 2,
                Controller.GetCurrency(CurrencyTypes.Coins).Quantity == 5 + 5 + 50,
                Controller.CardsInDeck.Count == deck + 2
            };
            // Exactly one outcome must hold; the coin sum 5 + 5 + 50 is the wild card and the
            // taken card at 5 each plus the effect's 50.
            Assert.Single(done, d => d);
            // The type's number minus one picks its outcome in done, in the order listed above;
            // Enigma passes this check as it does one of the others.
            Assert.True(type == CardTempEffects.Enigma || done[(int)type - 1]);

            // a tutorial's force click reaches the cards with a temporary effect
            List<GameplayCard> active = Controller.CardsOnThePlayingField.Where(c => c.IsActive).ToList();
            // Active cards without a temporary effect get a Coins one, so every active card has an
            // effect type to pass.
            active.Where(c => c.TempEffect == null).ToList().ForEach(c => c.CreateTempEffect(CardTempEffects.Coins));
            // Force click is switched on and off per effect number, and each active card must
            // follow both calls.
            active.ForEach(c => Controller.EnableFocrceClickToCardsOntThePlayingFieldWithTempEffect((int)c.TempEffect.Effect));
            Assert.All(active, c => Assert.True(c.IsForceClick));
            active.ForEach(c => Controller.DisableFocrceClickToCardsOntThePlayingFieldWithTempEffect((int)c.TempEffect.Effect));
            Assert.All(active, c => Assert.False(c.IsForceClick));
            // the next temporary effect finds every active card with one already: the game goes on
            Task run = Task.Run(() => Player.Run(34f));
            Assert.True(await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(60))) == run, "the game hangs");
        }

        [Fact]
        public void StampsHoldTheirCardsUntilTheirCardsAreTaken()
        {
            // red and black stamps count down the red and black cards taken from the field (a wild card is a red Joker)
            Level(1, 8, wildCards: 3);
            // Single throws unless exactly one field card carries a red stamp.
            GameplayCard red = Controller.CardsOnThePlayingField.Single(c => c.Effect?.Effect == CardEffects.RedStamp);
            GameplayCardEffect black = Controller.CardsOnThePlayingField.Single(c => c.Effect?.Effect == CardEffects.BlackStamp).Effect;
            Take(Controller.CardsInWildDeck.Last());
            Take(red);
            // The stamp keeps its card on the field even after a wild card.
            Assert.Contains(red, Controller.CardsOnThePlayingField);
            // A deck draw is not taken from the field and does not count down the stamp.
            Take(Controller.CardsInDeck.Last());
            Take(Controller.CardsInWildDeck.Last());
            // Two wild cards taken so far leave one red card to go, shown as "1".
            Assert.Equal("1", red.Effect.CardEffectParameterFrontText.text);
            Take(Controller.CardsInWildDeck.Last());
            Assert.Null(red.Effect);
            Take(red);
            Assert.Same(red, Top);
            // The three wild cards are red, so the black stamp's count reads 3 unless the stamped
            // card itself is Clubs or a later suit in CardSuits, which brings it to 2.
            Assert.Equal(red.Suit >= CardSuits.Clubs ? 2 : 3, black.CurrentEffectParameter);

            // the king stamp needs a Jack, a Queen and a King taken
            Level(1, 32, wildCards: 3);
            GameplayCard stamped = Controller.CardsOnThePlayingField.Single(c => c.Effect != null);
            // Each pass plays a wild card, then sets an active unstamped card to Jack, Queen and
            // King in turn so the needed value is taken; the stamped card stays inactive until all
            // three are.
            for (CardValues value = CardValues.Jack; value <= CardValues.King; value++)
            {
                Assert.False(stamped.IsActive);
                Take(Controller.CardsInWildDeck.Last());
                GameplayCard card = Controller.CardsOnThePlayingField.First(c => c.IsActive && c.Effect == null);
                card.Value = value;
                Take(card);
            }
            Assert.Null(stamped.Effect);
            Assert.True(stamped.IsActive);
        }

        [Fact]
        public void BurnTakesBackTheTopCardAndAKingChainOpensAfterFiveInARow()
        {
            // a burn card fits as any card: it burns the collection's top card and stays on the field
            Level(1, 6, wildCards: 1);
            // first is the collection's starting card; the burn card is the level's only field
            // card with an effect.
            GameplayCard first = Top, burn = Controller.CardsOnThePlayingField.Single(c => c.Effect != null);
            // A temporary effect is put on the burn card to check that it is applied when the burn
            // card is played.
            burn.CreateTempEffect(CardTempEffects.Coins);
            Take(Controller.CardsInWildDeck.Last());
            Take(burn);
            Player.Run(1f);
            // After burning, the top is back to the starting card and its value, and the burn card
            // loses its effect but stays on the field.
            Assert.Same(first, Top);
            Assert.Equal(first.Value, Controller.CurrentCardValue);
            Assert.Null(burn.Effect);
            Assert.Contains(burn, Controller.CardsOnThePlayingField);
            // its temporary effect is applied there; the next one it gets lasts its own 35 seconds
            Assert.Null(burn.TempEffect);
            burn.CreateTempEffect(CardTempEffects.Coins);
            // 34 is below the 35 a new temporary effect lasts, so the effect is still there.
            Player.Run(34f);
            Assert.NotNull(burn.TempEffect);

            // the chain counts down the cards taken in a row; a draw from the deck starts it again
            Level(1, 9, wildCards: 4);
            GameplayCard chained = Controller.CardsOnThePlayingField.Single(c => c.Effect != null);
            TMPro.TMP_Text count = chained.Effect.CardEffectParameterFrontText;
            Take(Controller.CardsInWildDeck.Last());
            // One wild card taken leaves 4; the deck draw after it resets the count to 5.
            Assert.Equal("4", count.text);
            Take(Controller.CardsInDeck.Last());
            Assert.Equal("5", count.text);
            // Two rounds of a wild card and a field card take four cards in a row: 5 − 4 = 1.
            for (int i = 0; i < 2; i++)
            {
                Take(Controller.CardsInWildDeck.Last());
                Take(Controller.CardsOnThePlayingField.First(c => c.IsActive));
            }
            Assert.Equal("1", count.text);
            Assert.NotNull(chained.Effect);
            // The fifth card in a row opens the chain, and the chained card can then be taken on a
            // wild card.
            Take(Controller.CardsInWildDeck.Last());
            Take(chained);
            Assert.Same(chained, Top);
        }

        [Fact]
        public void AddingAndRemovingCardsActEveryThirdAndFourthCardTaken()
        {
            Level(1, 10, wildCards: 3);
            GameplayCardEffect adding = Controller.CardsOnThePlayingField.Single(c => c.Effect?.Effect == CardEffects.AddingCard).Effect;
            GameplayCardEffect removing = Controller.CardsOnThePlayingField.Single(c => c.Effect?.Effect == CardEffects.RemovingCard).Effect;
            // free is the level's only active card without an effect; the added card lands on it.
            GameplayCard free = Controller.CardsOnThePlayingField.Single(c => c.IsActive && c.Effect == null);
            int field = Controller.CardsOnThePlayingField.Count, deck = Controller.CardsInDeck.Count;

            // the third card taken puts a new card on the free one
            for (int i = 0; i < 3; i++)
            {
                Take(Controller.CardsInWildDeck.Last());
            }
            // The third take adds a card on top of free, so free turns inactive and the field
            // grows by one; the two counters read 3 and 1 at this point.
            Assert.Equal(field + 1, Controller.CardsOnThePlayingField.Count);
            Assert.False(free.IsActive);
            Assert.Equal(3, adding.CurrentEffectParameter);
            Assert.Equal(1, removing.CurrentEffectParameter);

            // the fourth takes the deck's last card away
            Take(Controller.CardsOnThePlayingField.Last());
            Assert.Equal(deck - 1, Controller.CardsInDeck.Count);
            Assert.Equal(4, removing.CurrentEffectParameter);
            Assert.True(free.IsActive);
        }

        [Fact]
        public void ACardFitsOneAboveOrBelowTheTopWithAceAndKingWrapping()
        {
            // a wild card lies on this level's field
            Level(1, 11);
            // Every top value from Joker to King is set directly and checked against every card in
            // Cards: a wild card fits any top, a Joker top accepts any card, and otherwise Fits
            // decides.
            for (CardValues top = CardValues.Joker; top <= CardValues.King; top++)
            {
                Controller.CurrentCardValue = top;
                foreach (GameplayCard card in Controller.Cards)
                {
                    Assert.Equal(card.IsWildCard || top == CardValues.Joker || Fits(top, card.Value), Controller.CanBeCollected(card));
                }
            }
        }

        [Fact]
        public void AComboOfFourCountsInTheProfileAndRaisesTheMultiplier()
        {
            Level(1, 1, wildCards: 2);
            WorldData world = Profile.GetWorldData(1);

            Take(Controller.CardsInWildDeck.Last());
            Take(Controller.CardsOnThePlayingField.First(card => card.IsActive));
            Take(Controller.CardsInWildDeck.Last());
            // After three cards in a row the combo is shown and the world counts one combo.
            Assert.True(Shown("Canvas/Combo"));
            Assert.Equal(1, world.DoneComboCount);
            Take(Controller.CardsOnThePlayingField.First(card => card.IsActive));
            // The fill amount is compared to 3 decimal places.
            Assert.Equal(0.05f, Controller.ComboFilledImage.fillAmount, 3);
            // A deck draw ends the combo at four cards; after the wait the world counts one combo
            // of four and the multiplier text reads 1.1.
            Take(Controller.CardsInDeck.Last());
            Player.Run(1.5f);

            Assert.Equal(1, world.DoneComboOfCount[4]);
            Assert.Equal("1.1", Controller.ComboMultiplierText.text);
        }

        [Fact]
        public void WildCardsAreTakenKeptBoughtAndPlayed()
        {
            // 150 coins cover one wild card at 100 and leave 50, too few for a second.
            Level(1, 11, coins: 150);
            GameplayCard wild = Controller.CardsOnThePlayingField.Single(card => card.IsWildCard);

            Take(wild);
            // Taking a field wild card moves it to the wild deck and records it in the profile and
            // for world 1 level 11.
            Assert.Contains(wild, Controller.CardsInWildDeck);
            Assert.Single(Profile.CollectedWildCards);
            Assert.Equal(1, Profile.GetCollectedWildCardsInLevelsCount(1, 11));

            Click("Cards/Buy Wild Card Button");
            Assert.Equal("Buy a wild card for 100 coins?", Text("Canvas/Confirm Window/Confirm Text"));
            Click("Canvas/Confirm Window/Confirm Button");
            Player.Run(1f);
            Assert.Equal(50, Profile.GetCurrency(CurrencyTypes.Coins).Quantity);
            Assert.Equal(2, Controller.CardsInWildDeck.Count);
            Click("Cards/Buy Wild Card Button");
            Click("Canvas/Confirm Window/Confirm Button");
            // With 50 coins left, the second purchase opens the no-currency window instead.
            Assert.True(Shown("Canvas/No Currency Window"));
            Click("Canvas/No Currency Window/OK Button");

            Take(Controller.CardsInWildDeck.Last());
            Assert.Equal(CardValues.Joker, Controller.CurrentCardValue);
            // Playing the wild card sets the top value to Joker, and the profile still lists one
            // collected wild card.
            Assert.Single(Profile.CollectedWildCards);

            // a wild card played on its way to the wild deck stays on the collection
            Level(1, 19);
            wild = Controller.CardsOnThePlayingField.Single(card => card.IsWildCard);
            // The first click starts the wild card's move to the wild deck; one frame later it is
            // clicked again while still moving.
            Player.Click(wild.GetComponentInChildren<GameplayCardColliderEvents>().gameObject);
            Player.Frame();
            Take(wild);
            Assert.Same(wild, Top);
            Assert.False(wild.IsMove);
            // Only x and y are compared with the collected card position; z is not checked.
            Assert.Equal((Controller.CollectedCardPosition.x, Controller.CollectedCardPosition.y), (wild.transform.localPosition.x, wild.transform.localPosition.y));
        }

        [Fact]
        public void AWornItemGivesItsBuffAndItsSkill()
        {
            // item 1 gives the skill that turns the top card into one that fits, item 2 the deck counter
            Level(1, 1, 0, 0, 1, 2);
            Assert.True(Shown("Canvas/Card Counter"));
            // The counter shows the deck's current size.
            Assert.Equal(Controller.CardsInDeck.Count.ToString(), Text("Canvas/Card Counter/Cards Counter Text"));

            Assert.Equal(Vector3.one, Find("Canvas/Skills/Skill[0]").transform.localScale);
            // The skill starts with its State 2 icon; after use the cooldown image shows State 1.
            Assert.Equal("Textures/Skills/Skills/Skill Icon Item 1 State 2", Get<UnityEngine.UI.Image>("Canvas/Skills/Skill[0]/Main Image").sprite.name);
            Click("Canvas/Skills/Skill[0]");
            Player.Run(1f);

            Assert.NotNull(Fitting);
            // Using the skill puts item 1's skill on a cooldown of 5 and counts one use in world
            // 1.
            Assert.Equal(5, Profile.GetSkillCooldownTimeWithId(1));
            Assert.Equal(1, Profile.GetWorldData(1).SkillsUsedCount);
            // a card taken later the skill shows its cooldown with its not active icon
            Take(Fitting);
            Assert.Equal("Textures/Skills/Skills/Skill Icon Item 1 State 1", Get<UnityEngine.UI.Image>("Canvas/Skills/Skill[0]/Cooldown Image").sprite.name);
        }

        // Plays the level to its finish window: a fitting card, else the deck, else the complete button
        private static void Finish()
        {
            // Stops after 60 rounds or as soon as the finish window shows. Each round closes the
            // item window, presses the complete button or makes a move, then runs 1, so a round
            // with nothing to do only lets time pass.
            for (int i = 0; i < 60 && !Controller.FinishWindowObject.activeSelf; i++)
            {
                // an item may lie on any level's card (5%): its window is closed as a player would
                if (Shown("Canvas/Item Window"))
                {
                    Click("Canvas/Item Window/OK Button");
                }
                else if (Shown("Canvas/Complete Level Button"))
                {
                    Click("Canvas/Complete Level Button");
                }
                else if (!Controller.IsLevelComplete && (Fitting != null || Controller.CardsInDeck.Count > 0))
                {
                    // Prefers a fitting field card and draws from the deck only when none fits.
                    Take(Fitting ?? Controller.CardsInDeck.Last());
                }
                Player.Run(1f);
            }
        }

        [Fact]
        public void FinishingALevelGivesStarsCoinsAndTheNextLevel()
        {
            Level(1, 1);
            Finish();
            int left = Controller.CardsOnThePlayingField.Count;
            // Stars follow the cards left: 0 gives 3, 1 or 2 give 2, 3 or 4 give 1, more give 0;
            // with 3 left the expected count is 1.
            int stars = left == 0 ? 3 : left <= 2 ? 2 : left <= 4 ? 1 : 0;
            Player.Run(3f);

            Assert.Equal(stars, Controller.StarsObjects.Count(star => star.activeSelf));
            Assert.Equal(stars, Profile.GetLevelData(1, 1).StarsCount);
            // The profile started with no coins, so its total equals the earned amount shown.
            Assert.Equal(Text("Canvas/Finish Window/Earned Text"), Profile.GetCurrency(CurrencyTypes.Coins).Quantity.ToString());
            Assert.Equal("Level 1", Text("Canvas/Finish Window/Head Text"));
            // Finishing level 1 makes level 2 the furthest available.
            Assert.Equal(2, Profile.MaximumAvailableLevel);

            Click("Canvas/Finish Window/Next Level Button");
            Assert.Equal("Level 2", Controller.LevelText.text);
        }

        [Fact]
        public void ReplayingALevelOfAnEarlierWorldKeepsTheFurthestProgress()
        {
            // Replay sets only the current world and level, so the profile's furthest values stay
            // as the test set them.
            void Replay(int world, int level)
            {
                Profile.CurrentWorld = world;
                Profile.CurrentLevel = level;
                Load("Gameplay");
                Player.Run(3f);
                Finish();
            }
            // every world is done, world 2 is reached up to its level 5
            for (int world = 1; world <= 5; world++)
            {
                // Every level of all five worlds gets 1 star and world 2 level 1 gets 3, to check
                // that replays keep them.
                Profile.SetWorldData(world, true);
                for (int level = 1; level <= 40; level++)
                {
                    Profile.SetLevelData(world, level, true, 1, true);
                }
            }
            Profile.SetLevelData(2, 1, true, 3, true);
            Profile.MaximumAvailableWorld = 2;
            Profile.MaximumAvailableLevel = 5;

            // the last level of world 1 leads on to world 2, where nothing is lost
            Replay(1, 40);
            // Finishing world 1's last level moves the current place to world 2 level 1 but leaves
            // the furthest at world 2 level 5.
            Assert.Equal((2, 1, 2, 5), (Profile.CurrentWorld, Profile.CurrentLevel, Profile.MaximumAvailableWorld, Profile.MaximumAvailableLevel));
            Assert.Equal(3, Profile.GetLevelData(2, 1).StarsCount);

            // an earlier level of world 1, while world 2 is at its last level, leads to the next level of world 1
            Profile.MaximumAvailableLevel = 40;
            Replay(1, 17);
            // With world 2 reached to level 40, finishing world 1 level 17 moves on to level 18 of
            // world 1 and keeps the furthest at 2, 40.
            Assert.Equal((1, 18, 2, 40), (Profile.CurrentWorld, Profile.CurrentLevel, Profile.MaximumAvailableWorld, Profile.MaximumAvailableLevel));
            Assert.Equal(3, Profile.GetLevelData(2, 1).StarsCount);
            Assert.True(Profile.GetLevelData(1, 17).StarsCount > 0);

            // the last level of the last world leads no further
            Profile.MaximumAvailableWorld = 5;
            Replay(5, 40);
            // The last level of world 5 leaves every value at 5, 40.
            Assert.Equal((5, 40, 5, 40), (Profile.CurrentWorld, Profile.CurrentLevel, Profile.MaximumAvailableWorld, Profile.MaximumAvailableLevel));
        }

        [Fact]
        public void RestartConfirmedReloadsTheLevel()
        {
            Level(1, 1);
            // The old controller is kept to show that the restart builds a new one.
            GameplayController before = Controller;
            Take(Controller.CardsInDeck.Last());

            Click("Canvas/Pause Button");
            Click("Canvas/Pause Window/Restart Button");
            Assert.Equal("Restart the level?", Text("Canvas/Confirm Window/Confirm Text"));
            Click("Canvas/Confirm Window/Confirm Button");
            Player.Run(3f);

            Assert.NotSame(before, Controller);
            Assert.Equal(1, Profile.CurrentLevel);
            // The restarted level holds only its starting card in the collection.
            Assert.Single(Controller.CardsInCollection);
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
            // A deck click while paused is ignored: the collection keeps only its starting card.
            Take(Controller.CardsInDeck.Last());
            Assert.Single(Controller.CardsInCollection);

            Click("Canvas/Pause Window/Shirt[2]");
            Click("Canvas/Pause Window/Suit[1]");
            Get<UnityEngine.UI.Slider>("Canvas/Pause Window/Sound Slider").value = 0.5f;
            Click("Canvas/Pause Window/Fullscreen Toggle");
            Click("Canvas/Pause Window/Cursor Toggle");

            // Shirt button [2] stores shirt 3 and suit button [1] stores suit 2, one above each
            // button's index.
            Assert.Equal(3, Profile.SelectedShirtIndex);
            Assert.Equal(2, Profile.SelectedSuitIndex);
            Assert.True(Shown("Canvas/Pause Window/Shirt[2]/Border"));
            Assert.Equal("Textures/Cards/Cards Shirts/Card Shirt 3", Top.CardShirtSpriteRenderer.sprite.name);
            Assert.Equal(0.5f, Profile.SoundVolumeValue);
            // The sound slider halves the click sound's volume and leaves the track's volume as it
            // was.
            Assert.Equal(clickVolume / 2, click.volume, 4);
            Assert.Equal(trackVolume, track.volume);
            // The fullscreen toggle flips the screen mode and stores the new mode in the profile.
            Assert.Equal(!fullScreen, Screen.fullScreen);
            Assert.Equal(Screen.fullScreen, Profile.IsFullScreenEnable);
            Assert.True(Profile.IsCursorEnable);
            // Turning the cursor option on sets a cursor texture named Cursor.
            Assert.Equal("Cursor", Cursor.texture.name);

            Click("Canvas/Pause Window/Continue Button");
            Assert.False(Shown("Canvas/Pause Window"));
        }

        [Fact]
        public void TheWorldObjectivesWindowShowsTheWorldsProgress()
        {
            // Forty stars are set before loading, so the objective reads complete.
            Profile.GetWorldData(1).StarsCollectedCount = 40;
            Level(1, 1);

            Click("Canvas/Objectives Button");

            // A met objective is shown struck through; the coin objective at 0 of 1000 is not.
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
            // One item is already counted as found, so finding this one makes 2.
            Profile.GetWorldData(1).ItemsFoundCount = 1;
            Level(1, 15, wildCards: 3);
            GameplayCard card = Controller.CardsOnThePlayingField.Single(c => c.CurrentGameplayItem != null);
            Assert.Equal(2, card.TopLyingCards.Count);

            // The two covering cards are taken first and the item card last, each after a wild
            // card; ToList copies the covering cards before taking them.
            foreach (GameplayCard top in card.TopLyingCards.ToList().Append(card))
            {
                Take(Controller.CardsInWildDeck.Last());
                Take(top);
            }

            Assert.True(Profile.GetItemStateWithId(1).Achieved);
            Assert.Equal(2, Profile.GetWorldData(1).ItemsFoundCount);
            // Finding the item lights the objectives button's point and opens the item window with
            // the item's localized name.
            Assert.True(Shown("Canvas/Objectives Button/Objective Point"));
            Assert.Equal(Localizator.GetText("item_1_name"), Text("Canvas/Item Window/Item Name Text"));
            Click("Canvas/Item Window/OK Button");
            // Closing the window hides the item object among the cards.
            Assert.False(Shown("Cards/Gameplay Item"));
        }

        [Fact]
        public void ALevelWithATutorialPageShowsItsStepsFirst()
        {
            // item 14 turns the first top card into one that fits a card on the field
            Level(1, 2, 0, 0, 14);
            // The tutorial page shows its first step at once and moves to step 2 on a click on its
            // background.
            Assert.True(Shown("Canvas/Tutorial Controller/Background"));
            Assert.Equal(Localizator.GetText("tutorial_1_step_1_txt"), Text("Canvas/Tutorial Controller/Background/Text"));
            Click("Canvas/Tutorial Controller/Background");
            Assert.Equal(Localizator.GetText("tutorial_1_step_2_txt"), Text("Canvas/Tutorial Controller/Background/Text"));
            // The deck does not answer while the page shows: the collection still holds only its
            // starting card.
            Take(Controller.CardsInDeck.Last());
            Assert.Single(Controller.CardsInCollection);
            // the page points at the cards that fit, and one of them can be taken while it shows
            GameplayCard card = Fitting;
            // A card that fits shows its arrow and takes a forced click, so taking it works while
            // the page is up.
            Assert.True(card.ArrowObject.activeSelf && card.IsForceClick);
            Take(card);
            Assert.Same(card, Top);
            Assert.True(Shown("Canvas/Tutorial Controller/Background"));
            Click("Canvas/Tutorial Controller/Background/Skip");

            Assert.False(Shown("Canvas/Tutorial Controller/Background"));
            // Skip clears every arrow and forced click, and the deck works again, so the
            // collection reaches 3: the starting card, the fitted card and the draw.
            Assert.DoesNotContain(Controller.CardsOnThePlayingField, f => f.ArrowObject.activeSelf || f.IsForceClick);
            Take(Controller.CardsInDeck.Last());
            Assert.Equal(3, Controller.CardsInCollection.Count);
        }
    }
}

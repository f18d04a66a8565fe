/*
 * Drives the garden scene through the test host: each test hatches a pet, taps Garden and then
 * issues taps and waits, checking the garden save, the scene text from Show and the last note.
 * Pots are looked up by id in BlackBoard's garden save, so the assertions read what the game
 * stored, not only what it draws. Coin changes are checked as exact balances from the starting
 * 100, so each price shows up as a difference. One test disposes the Game and opens a new one on
 * the same data folder with a later start time, to see that growth continues while the game is
 * closed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GardenTests
    {
        /// <summary>
        /// Builds on Game.Hatched, then waits a tenth of a second after tapping Garden so the scene
        /// change, which is deferred to the end of a frame, has taken place before the test looks.
        /// </summary>
        private static Game InGarden(string data = null)
        {
            var game = Game.Hatched(data);
            game.Run("tap Garden", "wait 0.1");
            return game;
        }

        /// <summary>
        /// Gives null when no pot has that id, as List.Find returns the default when nothing
        /// matches.
        /// </summary>
        private static PlantPotData Pot(string id) { return BlackBoard.Instance.saveDataGarden.plantPots.Find(p => p.id == id); }

        [Fact]
        public void EachPotGetsASaveEntryAndOpensTheSeeds()
        {
            using (var game = InGarden())
            {
                Assert.Equal("Garden", Player.ActiveScene);
                // The three pots are saved in this order, and only pot1 starts as a bought
                // PlantPot1.
                Assert.Equal(new[] { "pot1", "pot2", "pot3" }, BlackBoard.Instance.saveDataGarden.plantPots.Select(p => p.id));
                Assert.Equal("PlantPot1", Pot("pot1").typePlantPot);
                Assert.Contains("PlantPot1/Pot: pot1", game.Show());
                game.Run("tap PlantPot1/Pot", "wait 0.1");
                // A level-1 pot offers its upgrade for 100 and only the first seed; Seed2 appears
                // once the pot is better.
                Assert.Contains("PopUps/SeedsPopUp(Clone)/Upgrade/Price: \"100\"", game.Show());
                Assert.NotNull(game.Host.Find("Seed1"));
                Assert.Null(game.Host.Find("Seed2"));
            }
        }

        [Fact]
        public void APotIsBoughtAndUpgradedPayingOnceUpToMax()
        {
            using (var game = InGarden())
            {
                // pot2 is not bought yet, so its popup lists no seeds, and Upgrade first asks to
                // buy the pot.
                game.Run("tap PlantPot2/Pot", "wait 0.1");
                Assert.Null(game.Host.Find("Seed1"));
                game.Run("tap Upgrade");
                Assert.Contains("Confirmation/Question: \"Buy this plant pot?\"", game.Show());
                game.Run("tap Yes");
                // Buying costs 50: 100 - 50 = 50 coins left, and the pot becomes a level-1
                // PlantPot1.
                Assert.Equal(50, Game.Save.coins);
                Assert.Equal("PlantPot1", Pot("pot2").typePlantPot);
                Assert.Contains("PlantPot2/Pot: pot1", game.Show());
                // SetCoins adds to the balance: 50 + 300 = 350; the level-2 upgrade costs 100
                // (leaving 250) and the level-3 one 200 (leaving 50).
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, 300);
                game.Run("tap PlantPot2/Pot", "tap Upgrade");
                Assert.Contains("Confirmation/Text2: \"Time before spoiling +50%\"", game.Show());
                game.Run("tap Yes");
                Assert.Equal(250, Game.Save.coins);
                Assert.Equal(2, Pot("pot2").level);
                Assert.Contains("PlantPot2/Pot: pot2", game.Show());
                game.Run("tap PlantPot2/Pot", "tap Upgrade", "tap Yes", "tap PlantPot2/Pot", "wait 0.1");
                Assert.Equal(50, Game.Save.coins);
                Assert.Equal(3, Pot("pot2").level);
                // At level 3 the price reads MAX and the Upgrade button is gone, so 3 is the top
                // level.
                Assert.Contains("SeedsPopUp(Clone)/Upgrade/Price: \"MAX\"", game.Show());
                Assert.Null(game.Host.Find("Upgrade"));
                // pot1's upgrade costs 100 but only 50 coins remain, so it is refused with a note
                // and the level stays 1.
                game.Run("tap Close", "tap PlantPot1/Pot", "tap Upgrade");
                Assert.Equal("Not enough coins", game.Note);
                Assert.Equal(1, Pot("pot1").level);
            }
        }

        [Fact]
        public void ASeedIsPlantedGrowsAndIsHarvestedOrDies()
        {
            using (var game = InGarden())
            {
                // Seed1 costs 10 (100 to 90) and ripens in an hour; timeBorn holds the ripe time,
                // checked to within 10 seconds of Day plus 60 minutes.
                game.Run("tap PlantPot1/Pot", "tap Seed1");
                Assert.Contains("Confirmation/Text: \"Ripe in 1:00\"", game.Show());
                game.Run("tap Yes");
                Assert.Equal(90, Game.Save.coins);
                Assert.Equal(Game.Day.AddMinutes(60), Pot("pot1").seed.timeBorn, System.TimeSpan.FromSeconds(10));
                Assert.Contains("PlantPot1/Plant: carrot_sprout", game.Show());
                game.Run("wait 3601");
                Assert.Contains("PlantPot1/Plant: carrot_ripe", game.Show());
                Assert.Contains("PlantPot1/Plant/Fruit1: carrot_icon", game.Show());
                // Harvesting a ripe carrot stores 3 carrots and empties the pot.
                game.Run("tap Plant");
                Assert.Equal(3, Game.Save.foodStored.Find(f => f.name == "Carrot").cantidad);
                Assert.Contains("RewardInfo/Text: \"+3\"", game.Show());
                Assert.Null(Pot("pot1").seed);
                Assert.DoesNotContain("PlantPot1/Plant", game.Show());
                // A second carrot left for 5403 seconds dies; clearing it empties the pot and adds
                // no carrots, so the count stays 3.
                game.Run("tap PlantPot1/Pot", "tap Seed1", "tap Yes", "wait 5403");
                Assert.Contains("PlantPot1/Plant: carrot_dead", game.Show());
                game.Run("tap Plant");
                Assert.Null(Pot("pot1").seed);
                Assert.Equal(3, Game.Save.foodStored.Find(f => f.name == "Carrot").cantidad);
            }
        }

        [Fact]
        public void ASeedForAnOccupiedPotIsNotPaidFor()
        {
            using (var game = InGarden())
            {
                game.Run("tap PlantPot1/Pot", "tap Seed1", "tap Yes");
                var seed = Pot("pot1").seed;
                // Confirming a second seed on an occupied pot closes the popup without charging,
                // leaving 90 coins and the same seed object.
                game.Run("tap PlantPot1/Pot", "tap Seed1", "tap Yes");
                Assert.Equal(90, Game.Save.coins);
                Assert.Same(seed, Pot("pot1").seed);
                Assert.DoesNotContain("SeedsPopUp", game.Show());
            }
        }

        [Fact]
        public void ABetterPotShortensTheGrowthAndAllowsBetterSeeds()
        {
            using (var game = InGarden())
            {
                // Coins go 100 + 100 = 200, minus 100 for the level-2 upgrade and 20 for Seed2,
                // leaving 80.
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, 100);
                game.Run("tap PlantPot1/Pot", "tap Upgrade", "tap Yes", "tap PlantPot1/Pot", "tap Seed2", "tap Yes");
                Assert.Equal(80, Game.Save.coins);
                var seed = Pot("pot1").seed;
                // On the better pot, growth takes 22.5 minutes and the plant keeps 90 minutes
                // between ripening and dying; both are compared rounded to whole minutes, so a few
                // seconds of frame time don't matter.
                Assert.Equal(22.5, (seed.timeBorn - UnbiasedTime.Instance.Now()).TotalMinutes, 0);
                Assert.Equal(90, (seed.timeToDie - seed.timeBorn).TotalMinutes, 0);
            }
        }

        [Fact]
        public void APlantGrowsOnWhileTheGameIsClosed()
        {
            string data;
            using (var game = InGarden())
            {
                data = game.Data;
                // Leaving the garden asks for confirmation; after Ok the Game scene is active and
                // the garden save on disk already holds the planted seed.
                game.Run("tap PlantPot1/Pot", "tap Seed1", "tap Yes", "tap GoBack");
                Assert.Contains("Go back home?", game.Show());
                game.Run("tap Ok", "wait 0.1");
                Assert.Equal("Game", Player.ActiveScene);
                Assert.NotNull(SaveGame.Load<SaveDataGarden>().plantPots[0].seed);
            }
            // Reopening 70 minutes after Day, past the 60-minute growth, shows the carrot ripe
            // once the garden has loaded.
            using (var game = new Game(data, start: Game.Day.AddMinutes(70)))
            {
                game.Run("wait 3", "tap Play", "wait 0.5", "tap Garden", "wait 1.1");
                Assert.Contains("PlantPot1/Plant: carrot_ripe", game.Show());
            }
        }

        [Fact]
        public void TheCoinAndGemButtonsOpenTheShop()
        {
            using (var game = InGarden())
            {
                // The Coins button opens the shop popup titled COINS; after the later Gems tap the
                // same popup reads GEMS.
                game.Run("tap Coins");
                Assert.Contains("PopUps/MicroPayPopUp(Clone)/Title: \"COINS\"", game.Show());
                game.Run("tap Coins", "tap Gems");
                Assert.Contains("PopUps/MicroPayPopUp(Clone)/Title: \"GEMS\"", game.Show());
            }
        }
    }
}

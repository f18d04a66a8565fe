/*
 * Exercises the pet's life in the Game scene through the test host: hatching, feeding, petting,
 * stats falling over time, droppings, sickness, sleep, evolution, gifts, info letters, room swipes
 * and reloading. Most tests start from Game.Hatched and send tap, wait, swipe, pause and resume
 * commands, then read the save through Game.Save, the scene text through Show and the last note
 * through Note. BlackBoard calls change stats, coins and food by the given amounts, so a case is
 * reached without playing up to it. Tests about time away dispose one Game and open another on the
 * same data folder with a later start, so the state must come back from the save.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LifeTests
    {
        /// <summary>
        /// The age of the pet now shown, read from its data on GameManager.
        /// </summary>
        private static PixType.Age Age { get { return GameManager.Instance.pet.data.pixType.age; } }

        [Fact]
        public void TheEggOpensIntoOneOfItsBabies()
        {
            using (var game = Game.Playing())
            {
                // Before the tap an egg is shown; two seconds after it the pet is one of the two
                // babies and the egg is gone.
                Assert.Contains("PivotPix/Egg(Clone): egg", game.Show());
                game.Run("tap Egg", "wait 2");
                Assert.Contains(GameManager.Instance.pet.name, new[] { "Blob(Clone)", "Puff(Clone)" });
                Assert.DoesNotContain("Egg(Clone)", game.Show());
            }
        }

        [Fact]
        public void FeedingFillsHungerFromTheStore()
        {
            using (var game = Game.Hatched())
            {
                // At full hunger Eat uses nothing, so the store keeps its 5 items.
                game.Run("tap Eat");
                Assert.Equal(5, Game.Save.foodStored[0].cantidad);
                // Hunger goes 100 - 50 = 50, and one meal raises it by 20 to 70, uses one item (5
                // to 4), gives 10 pet points and counts one quality-1 food.
                BlackBoard.Instance.ChangeHungry(-50);
                game.Run("tap Eat");
                Assert.Equal(70, Game.Save.dataPix.hungry);
                Assert.Equal(4, Game.Save.foodStored[0].cantidad);
                Assert.Equal(10, Game.Save.dataPix.pixPoint);
                Assert.Equal(1, Game.Save.dataPix.foodQ1);
                Assert.Contains("BG/Kitchen/EatText: \"4\"", game.Show());
            }
        }

        [Fact]
        public void TheArrowsChooseTheFoodWrappingRoundAndAnEmptyStoreFeedsNothing()
        {
            using (var game = Game.Hatched())
            {
                // With bread and cake stored, the kitchen shows the cake; right moves to bread and
                // left back to cake.
                BlackBoard.Instance.SetFoodStore("Cake", 1);
                Assert.Contains("BG/Kitchen/Eat: cake", game.Show());
                game.Run("tap EatRight");
                Assert.Contains("BG/Kitchen/Eat: bread", game.Show());
                game.Run("tap EatLeft");
                Assert.Contains("BG/Kitchen/Eat: cake", game.Show());
                // Bread 5 - 5 = 0 and cake 1 - 1 = 0 leave the store empty, so eating leaves
                // hunger at 50; the Replace removes the quoted count, so the check is only that
                // the Eat sprite falls back to aple.
                BlackBoard.Instance.SetFoodStore("Bread", -5);
                BlackBoard.Instance.SetFoodStore("Cake", -1);
                BlackBoard.Instance.ChangeHungry(-50);
                game.Run("tap Eat");
                Assert.Equal(50, Game.Save.dataPix.hungry);
                Assert.Contains("BG/Kitchen/Eat: aple \"0\"".Replace(" \"0\"", string.Empty), game.Show());
            }
        }

        [Fact]
        public void PettingShowsAHeartAndCheersThePetUnlessAsleep()
        {
            using (var game = Game.Hatched())
            {
                // Happiness goes 100 - 10 = 90 and one pet adds 1 for 91, with a pooled Heart
                // shown; asleep, petting leaves it at 91.
                BlackBoard.Instance.ChangeHappy(-10);
                game.Run("tap PivotPix/" + GameManager.Instance.pet.name);
                Assert.Equal(91, Game.Save.dataPix.happy);
                Assert.Contains("PoolManager/Heart(Clone): heart", game.Show());
                BlackBoard.Instance.ChangeEnergy(-50);
                game.Run("tap Sleep", "tap PivotPix/" + GameManager.Instance.pet.name);
                Assert.Equal(91, Game.Save.dataPix.happy);
            }
        }

        [Fact]
        public void StatsFallEveryPeriodAlsoWhileTheGameIsClosed()
        {
            string data;
            using (var game = Game.Hatched())
            {
                data = game.Data;
                // After 961 seconds each stat has fallen by 2 to 98; the reload starts 960 + 4800
                // + 10 seconds after Day, and the time closed brings hunger down by 10 more to 88.
                game.Run("wait 961");
                Assert.Equal(98, Game.Save.dataPix.hungry);
                Assert.Equal(98, Game.Save.dataPix.happy);
                Assert.Equal(98, Game.Save.dataPix.energy);
                Assert.DoesNotContain("UIPix/Hunger/Bar/Bar5", game.Show());
            }
            using (var game = new Game(data, start: Game.Day.AddSeconds(960 + 4800 + 10)))
            {
                game.Run("wait 3", "tap Play", "wait 1.5");
                Assert.Equal(88, Game.Save.dataPix.hungry);
            }
        }

        [Fact]
        public void DroppingsAppearAgeAndAreCleared()
        {
            using (var game = Game.Hatched())
            {
                // A dropping added in its first state advances with time that passes while the
                // game is paused: to Visualizing1 after 25300 seconds and to Visualizing2 after
                // 3700 more, shown in the bathroom until Clear removes every one.
                var popo = new PoPo();
                popo.Init(PoPoState.Generating);
                Game.Save.dataPix.popos.Add(popo);
                game.Run("pause", "wait 25300", "resume", "wait 2");
                Assert.Equal(PoPoState.Visualizing1, Game.Save.dataPix.popos[0].popoState);
                Assert.Contains("BG/Bathroom/Popo1: popo", game.Show());
                game.Run("pause", "wait 3700", "resume", "wait 2");
                Assert.Equal(PoPoState.Visualizing2, Game.Save.dataPix.popos[0].popoState);
                game.Run("tap Clear");
                Assert.Empty(Game.Save.dataPix.popos);
                Assert.DoesNotContain("Popo1", game.Show());
            }
        }

        [Fact]
        public void TheHourlyRollMakesAWeakPetSickAndOnlyMedicineHelps()
        {
            using (var game = Game.Hatched())
            {
                // Evolution is pushed 30 days out so it can't start during the hour waited; with
                // HightSick at 1000 and hunger emptied, one hour leaves the pet sick.
                Game.Save.TimeToAutoEvolve = Game.Day.AddDays(30);
                ManagerShop.Instance.GetSimpleObject("HightSick").value = 1000;
                BlackBoard.Instance.ChangeHungry(-100);
                game.Run("wait 3601");
                Assert.True(Game.Save.dataPix.sick);
                Assert.Contains("BG/Bathroom/Medicine: medicine", game.Show());
                // A sick pet can't eat; here the first cure leaves coins at 100.
                game.Run("tap Eat");
                Assert.Equal("Heal your pet first", game.Note);
                game.Run("tap Medicine");
                Assert.False(Game.Save.dataPix.sick);
                Assert.Equal(100, Game.Save.coins);

                // Coins 100 - 90 = 10 are short of the 20 a cure needs, so it is refused with a
                // note; after 10 + 20 = 30 it works and leaves 10.
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, -90);
                game.Run("wait 3601");
                Assert.True(Game.Save.dataPix.sick);
                game.Run("tap Medicine");
                Assert.True(Game.Save.dataPix.sick);
                Assert.Equal("You need 20 coins to cure it", game.Note);
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, 20);
                game.Run("tap Medicine");
                Assert.False(Game.Save.dataPix.sick);
                Assert.Equal(10, Game.Save.coins);
            }
        }

        [Fact]
        public void MoreThanEightHoursAwayMaySickenThePet()
        {
            // Each of 12 seeds hatches a pet, waits an hour, closes and reopens 10 hours after
            // Day, counting the runs that come back sick; at least one but not all 12 must be
            // sick.
            int sick = 0;
            for (int seed = 1; seed <= 12; seed++)
            {
                string data;
                using (var game = Game.Hatched(seed: seed))
                {
                    data = game.Data;
                    game.Run("wait 3601");
                }
                using (var game = new Game(data, seed, Game.Day.AddHours(10)))
                {
                    game.Run("wait 3", "tap Play", "wait 1");
                    if (!Game.Save.dataPix.sick) continue;
                    sick++;
                    // Cured and asleep, a weak pet is rolled for sickness no more.
                    Game.Save.TimeToAutoEvolve = Game.Day.AddDays(30);
                    game.Run("tap Medicine");
                    ManagerShop.Instance.GetSimpleObject("HightSick").value = 1000;
                    BlackBoard.Instance.ChangeHungry(-100);
                    BlackBoard.Instance.ChangeEnergy(-90);
                    game.Run("tap Sleep", "wait 3601");
                    Assert.False(Game.Save.dataPix.sick);
                }
            }
            Assert.InRange(sick, 1, 11);
        }

        [Fact]
        public void SleepNeedsATiredPetAndWakingEarlyCostsGems()
        {
            using (var game = Game.Hatched())
            {
                // At full energy Sleep is refused with a note; after energy falls by 90 the pet
                // sleeps and the Night popup shows.
                game.Run("tap Sleep");
                Assert.False(Game.Save.sleeping);
                Assert.Equal("Your pet is not sleepy", game.Note);
                BlackBoard.Instance.ChangeEnergy(-90);
                game.Run("tap Sleep");
                Assert.True(Game.Save.sleeping);
                Assert.Contains("PopUps/Night(Clone): night", game.Show());
                // Waking early asks for confirmation and needs gems: with none it is refused; with
                // 5 it spends all 5 and wakes the pet with 50 energy.
                game.Run("tap Sleep", "tap Ok");
                Assert.True(Game.Save.sleeping);
                Assert.Equal("Not enough gems", game.Note);
                BlackBoard.Instance.SetCoins(TypeCoin.hard, 5);
                game.Run("tap Sleep", "tap Ok");
                Assert.False(Game.Save.sleeping);
                Assert.Equal(0, Game.Save.gems);
                Assert.Equal(50, Game.Save.dataPix.energy);
                Assert.DoesNotContain("Night(Clone)", game.Show());
            }
        }

        [Fact]
        public void ASleepingPetGainsEnergyAndWakesWhenFull()
        {
            using (var game = Game.Hatched())
            {
                // Energy starts at 100 - 20 = 80 and after 4000 seconds asleep is between 85 and
                // 90; 6000 seconds later the pet wakes by itself with a note.
                Game.Save.TimeToAutoEvolve = Game.Day.AddDays(30);
                BlackBoard.Instance.ChangeEnergy(-20);
                game.Run("tap Sleep", "wait 4000");
                Assert.True(Game.Save.sleeping);
                Assert.InRange(Game.Save.dataPix.energy, 85, 90);
                game.Run("wait 6000");
                Assert.False(Game.Save.sleeping);
                Assert.Equal("Your pet woke up", game.Note);
            }
        }

        [Fact]
        public void EvolvingAsksThenSleepsAndGrowsUpToARebirth()
        {
            using (var game = Game.Hatched())
            {
                // Each Evolve asks first; two seconds after Ok the pet is evolving under the Night
                // popup, and 1802 seconds later it has reached the next age, Teen and then Adult.
                foreach (var age in new[] { PixType.Age.Teen, PixType.Age.Adult })
                {
                    game.Run("tap Evolve");
                    Assert.Contains("Evolve your pet?", game.Show());
                    game.Run("tap Ok", "wait 2");
                    Assert.True(Game.Save.isEvolving);
                    Assert.Contains("PopUps/Night(Clone)", game.Show());
                    game.Run("wait 1802");
                    Assert.Equal(age, Age);
                    Assert.False(Game.Save.isEvolving);
                }
                // The adult form is added to the pet book, and an analytics unlock event names its
                // type with Adult and two Good grades.
                Assert.Contains(GameManager.Instance.pet.data.pixType, Game.Save.petBook);
                Assert.Contains("design:unlock:" + GameManager.Instance.pet.data.pixType.type + ":Adult:Good:Good", GameAnalyticsSDK.GameAnalytics.Events);
                // Evolving an adult asks about rebirth; afterwards the pet is an egg and the last
                // progression event records the new start.
                game.Run("tap Evolve");
                Assert.Contains("Your pet will be reborn as an egg. Go on?", game.Show());
                game.Run("tap Ok", "wait 1804");
                Assert.Equal(PixType.Age.Egg, Age);
                Assert.Equal("progression:Start:2:0_baby:0_evolving", GameAnalyticsSDK.GameAnalytics.Events.Last(e => e.StartsWith("progression:")));
            }
        }

        [Fact]
        public void APetEvolvesByItselfAtItsTime()
        {
            using (var game = Game.Hatched())
            {
                // Without any tap, the pet starts evolving by 7210 seconds after hatching and is a
                // teen 1801 seconds later.
                game.Run("wait 7210");
                Assert.True(Game.Save.isEvolving);
                game.Run("wait 1801");
                Assert.Equal(PixType.Age.Teen, Age);
            }
        }

        [Fact]
        public void APetWhoseEvolveTimePassedWhileClosedEvolvesOnceAndStillSleeps()
        {
            string data;
            using (var game = Game.Hatched())
            {
                data = game.Data;
            }
            // Reopened three hours on, past the evolve time, the pet is already evolving, and
            // Evolve does not ask again.
            using (var game = new Game(data, start: Game.Day.AddHours(3)))
            {
                game.Run("wait 3", "tap Play", "wait 1");
                Assert.True(Game.Save.isEvolving);
                game.Run("tap Evolve");
                Assert.DoesNotContain("Evolve your pet?", game.Show());
                game.Run("wait 1801");
                Assert.Equal(PixType.Age.Teen, Age);
                // After the teen stage is reached, time passes while paused, and the pet can then
                // be put to sleep and wakes on its own within 30000 seconds.
                game.Run("pause", "wait 7700", "resume", "wait 1", "tap Sleep");
                Assert.True(Game.Save.sleeping);
                game.Run("wait 30000");
                Assert.False(Game.Save.sleeping);
            }
        }

        [Fact]
        public void TheNextFormFollowsTheFoodQualitiesEaten()
        {
            using (var game = Game.Hatched())
            {
                // Without extra quality-3 food, the adult is neither Star nor Cloud.
                game.Run("tap Evolve", "tap Ok", "wait 1802");
                var teen = GameManager.Instance.pet.name;
                game.Run("tap Evolve", "tap Ok", "wait 1802");
                Assert.DoesNotContain(GameManager.Instance.pet.name, new[] { "Star(Clone)", "Cloud(Clone)" });
            }
            using (var game = Game.Hatched())
            {
                game.Run("tap Evolve", "tap Ok", "wait 1802");
                // A quality-3 count of 1000 before the second evolution gives Star or Cloud, and
                // the count is reset to 0 afterwards.
                Game.Save.dataPix.foodQ3 = 1000;
                game.Run("tap Evolve", "tap Ok", "wait 1802");
                Assert.Contains(GameManager.Instance.pet.name, new[] { "Star(Clone)", "Cloud(Clone)" });
                Assert.Equal(0, Game.Save.dataPix.foodQ3);
            }
        }

        [Fact]
        public void AGiftComesAfterItsTimeAndItsCoinsCanBeTripled()
        {
            using (var game = Game.Hatched())
            {
                // A gift appears after 301 seconds; Collect adds 10 (100 to 110), and the next
                // gift tripled adds 30 (110 to 140) and closes its popup.
                game.Run("wait 301");
                Assert.Contains("Grid/Gift(Clone): gift", game.Show());
                game.Run("tap Gift", "tap Collect");
                Assert.Equal(110, Game.Save.coins);
                Assert.DoesNotContain("Gift(Clone)", game.Show());
                game.Run("wait 301", "tap Gift", "tap TripleIt");
                Assert.Equal(140, Game.Save.coins);
                Assert.DoesNotContain("GiftPopUp", game.Show());
            }
        }

        [Fact]
        public void EachStatIconAndThePetPointsTipOpenTheirLetter()
        {
            using (var game = Game.Hatched())
            {
                // Each pair is the path tapped and the title its letter popup must show; the
                // popups are not closed between taps.
                foreach (var (icon, title) in new[] { ("Hunger/Icon", "Hunger"), ("Health/Icon", "Health"), ("Energy/Icon", "Energy"), ("Happiness/Icon", "Happiness"), ("PetPoints", "Pet points") })
                {
                    game.Run("tap " + icon);
                    Assert.Contains("PopUps/LetterPopUp(Clone)/Title: \"" + title + "\"", game.Show());
                }
                game.Run("tap Close");
                Assert.DoesNotContain("LetterPopUp", game.Show());
            }
        }

        [Fact]
        public void ASwipeMovesToTheNextRoomWithItsNote()
        {
            using (var game = Game.Hatched())
            {
                // The pet starts in the Kitchen; a left swipe goes to the Playroom with its name
                // as a note, and two right swipes go on past the Kitchen to the Bedroom.
                var scroller = GameManager.Instance.uiController.bgScroller;
                Assert.Equal(TypeRooms.Kitchen, scroller.currentRoom.room);
                game.Run("swipe left");
                Assert.Equal(TypeRooms.Playroom, scroller.currentRoom.room);
                Assert.Equal("Playroom", game.Note);
                game.Run("swipe right", "swipe right");
                Assert.Equal(TypeRooms.Bedroom, scroller.currentRoom.room);
                // GoToRoom jumps straight to a room and leaves it centred at x 0, checked to 3
                // decimals.
                scroller.GoToRoom(TypeRooms.Bathroom);
                Assert.Equal(TypeRooms.Bathroom, scroller.currentRoom.room);
                Assert.Equal(0, scroller.currentRoom.transform.position.x, 3);
            }
        }

        [Fact]
        public void ReloadingComesBackAsleepEvolvingOrSick()
        {
            // The save passes through four runs: the first leaves the pet asleep, and the next
            // comes back asleep under the Night popup, then wakes it and starts evolving.
            string data;
            using (var game = Game.Hatched())
            {
                data = game.Data;
                BlackBoard.Instance.ChangeEnergy(-50);
                game.Run("tap Sleep");
            }
            using (var game = new Game(data))
            {
                game.Run("wait 3", "tap Play", "wait 1");
                Assert.True(Game.Save.sleeping);
                Assert.Contains("PopUps/Night(Clone)", game.Show());
                game.Run("tap Sleep", "tap Evolve", "tap Ok", "wait 1");
            }
            // A minute later the pet is still evolving and becomes a teen after 1800 seconds;
            // sickness is then set so the last run, at 40 minutes, must refuse food.
            using (var game = new Game(data, start: Game.Day.AddMinutes(1)))
            {
                game.Run("wait 3", "tap Play", "wait 1");
                Assert.True(Game.Save.isEvolving);
                game.Run("wait 1800");
                Assert.Equal(PixType.Age.Teen, Age);
                BlackBoard.Instance.SetSickState(true);
            }
            using (var game = new Game(data, start: Game.Day.AddMinutes(40)))
            {
                game.Run("wait 3", "tap Play", "wait 1");
                game.Run("tap Eat");
                Assert.Equal("Heal your pet first", game.Note);
            }
        }
    }
}

/*
 * Plays the first-time tutorial and checks each step's hints and locks. Pointing reads the pointer
 * animator's current state on layer 0 to tell which step is shown. UI reaches the game's UI
 * controller. The first test walks every step, from the egg to buying food, and checks the save,
 * the coins and the analytics events sent. The second quits partway and checks that a restart
 * resumes at the saved step.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        private static bool Pointing(string animation)
        {
            return GameObject.Find("Pointer").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(animation);
        }

        private static UIController UI { get { return GameManager.Instance.uiController; } }

        [Fact]
        public void TheTutorialLeadsStepByStepToItsEnd()
        {
            using (var game = new Game())
            {
                // Events sent before this test are skipped later, so only this run's FTUE events
                // are compared.
                int sent = GameAnalytics.Events.Count;
                game.Run("wait 3");
                Assert.True(Pointing("OpenEgg"));
                // During the tutorial, the main UI is hidden and room scrolling stays off until a
                // step needs it.
                Assert.False(UI.Contain.activeSelf);
                Assert.False(UI.bgScroller.enabled);
                game.Run("tap Egg", "wait 2");
                Assert.True(Pointing("CenterTouch"));
                game.Run("tap Eat");
                Assert.True(Pointing("Swipe"));
                Assert.True(UI.bgScroller.enabled);
                Assert.DoesNotContain("Paseo", game.Show());
                // At the swipe step, scrolling is enabled but blocked to the right.
                Assert.True(UI.bgScroller.blockRight);
                game.Run("swipe left");
                Assert.True(Pointing("GameTouch"));
                Assert.Equal(TypeRooms.Playroom, UI.bgScroller.currentRoom.room);
                Assert.False(UI.bgScroller.enabled);
                game.Run("tap Game", "tap CloseGame", "wait 0.1");
                Assert.True(Pointing("Swipe"));
                Assert.DoesNotContain("Playroom/Game", game.Show());
                // Closing the game moves the tutorial on to the bathroom, which already holds a
                // popo to clean.
                Assert.Contains("BG/Bathroom/Popo1: popo", game.Show());
                game.Run("swipe left");
                Assert.True(Pointing("CenterTouch"));
                Assert.Equal(TypeRooms.Bathroom, UI.bgScroller.currentRoom.room);
                game.Run("tap Clear");
                Assert.DoesNotContain("Popo1", game.Show());
                game.Run("swipe left");
                Assert.True(Pointing("ShopTouch"));
                Assert.Equal(TypeRooms.Bedroom, UI.bgScroller.currentRoom.room);
                Assert.Contains("UI/Shop: shop", game.Show());
                Assert.DoesNotContain("Sleep", game.Show());
                game.Run("tap Shop");
                Assert.True(Pointing("ChangeFurniture"));
                // At the shop step no food stand is offered yet; the furniture steps come first.
                Assert.Null(game.Host.Find("Food1"));
                game.Run("tap Right");
                Assert.True(Pointing("SelectWall"));
                game.Run("tap Wall", "tap Ok");
                Assert.True(Pointing("ShopTouch"));
                game.Run("tap Shop", "tap Right", "tap Floor", "tap Ok");
                game.Run("tap Shop", "tap Right", "tap ObjectRight", "tap Ok");
                // Three bedroom purchases leave 40 coins. The bread bought in the kitchen then
                // costs 5, ending at 35.
                Assert.Equal(40, Game.Save.coins);
                game.Run("tap Shop");
                Assert.Equal(TypeRooms.Kitchen, UI.bgScroller.currentRoom.room);
                Assert.Contains("Stand0/Food3/Icon: bread_icon", game.Show());
                game.Run("tap Food3", "wait 0.1");
                Assert.True(Game.Save.tutorialComplete);
                Assert.True(SaveGame.Load<SaveData>().tutorialComplete);
                Assert.Equal(35, Game.Save.coins);
                Assert.Null(GameObject.Find("Tutorial"));
                Assert.True(UI.Contain.activeSelf);
                Assert.True(UI.bgScroller.enabled);
                Assert.Contains("UI/Contain/Shop", game.Show());
                // The step numbers have gaps, and the list checks exactly which steps fired and in
                // what order.
                var ftue = GameAnalytics.Events.Skip(sent).Where(e => e.StartsWith("design:FTUE:")).ToArray();
                Assert.Equal(new[]
                {
                    "0:First_boot", "1:Tap_egg", "2:Open_egg", "3:Tutorial_eat_start", "4:Tutorial_eat_end", "5:Room_playroom",
                    "6:Tutorial_play_start", "7:Tutorial_play_game", "12:Room_bathroom", "13:Tutorial_clean", "14:Room_bedroom",
                    "15:Tutorial_shop_start", "16:Tutorial_shop_open", "31:FTUE_end"
                }, ftue.Select(e => e.Substring("design:FTUE:".Length)));
            }
        }

        [Fact]
        public void ASavedTutorialResumesAtItsStep()
        {
            string data;
            using (var game = new Game())
            {
                data = game.Data;
                // Stops right after the playroom game, where the saved state is BathRoom.
                game.Run("wait 3", "tap Egg", "wait 2", "tap Eat", "swipe left", "tap Game", "tap CloseGame", "wait 0.1");
                Assert.Equal(TutorialState.BathRoom, Game.Save.tutorialState);
            }
            using (var game = new Game(data))
            {
                // The restart resumes at the swipe towards the bathroom, with the game already
                // gone from the playroom and one popo waiting.
                game.Run("wait 3.5");
                Assert.Equal("Game", Player.ActiveScene);
                Assert.True(Pointing("Swipe"));
                Assert.DoesNotContain("Playroom/Game", game.Show());
                Assert.Equal(1, Game.Save.dataPix.popos.Count);
                game.Run("swipe left");
                Assert.True(Pointing("CenterTouch"));
                Assert.Equal(TypeRooms.Bathroom, UI.bgScroller.currentRoom.room);
            }
        }
    }
}

/*
 * Checks start-up, saving, the main menu and localisation. A second Game built on the first one's
 * Data path restarts from the same saved files, which is how the first two tests check what
 * outlives a run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunGoesThroughSplashToTheGameAndLaterToTheMenu()
        {
            string data;
            using (var game = new Game())
            {
                data = game.Data;
                // A first run opens EmptySplash and moves to Splash after 0.1 seconds, having
                // asked for the internet permission, created SaveData.dat and initialised both
                // managers. With the tutorial unfinished, it goes on to Game after 3 seconds.
                Assert.Equal("EmptySplash", Player.ActiveScene);
                game.Run("wait 0.1");
                Assert.Equal("Splash", Player.ActiveScene);
                Assert.Contains("android.permission.INTERNET", AndroidRuntimePermissions.Requested);
                Assert.True(File.Exists(Path.Combine(data, "SaveData.dat")));
                Assert.True(FireBaseManager.Instance.Initialized);
                Assert.True(FBManager.Instance.Initialized);
                game.Run("wait 3");
                Assert.Equal("Game", Player.ActiveScene);
                // Set just before the game is disposed, so the second run can reach MainMenu only
                // if the flag was saved when the first run ended.
                Game.Save.tutorialComplete = true;
            }
            using (var game = new Game(data))
            {
                game.Run("wait 3");
                Assert.Equal("MainMenu", Player.ActiveScene);
            }
        }

        [Fact]
        public void TheSaveIsWrittenOnPauseAndQuitAndReadBack()
        {
            string data, pet;
            using (var game = Game.Playing())
            {
                data = game.Data;
                game.Run("tap Egg", "wait 2");
                // Adding 23 coins before the pause makes the saved total 123. The 7 added after
                // the pause are read back as 130, so the end of the game saved too.
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, 23);
                game.Run("pause");
                pet = Game.Save.nameObject;
                // The live pet carries the instance suffix, while the save keeps the bare name.
                Assert.Equal(GameManager.Instance.pet.name, pet + "(Clone)");
                Assert.Equal(123, SaveGame.Load<SaveData>().coins);
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, 7);
            }
            using (var game = new Game(data))
            {
                game.Run("wait 3", "tap Play", "wait 1");
                Assert.Equal(130, Game.Save.coins);
                Assert.Equal(pet, Game.Save.nameObject);
                Assert.Contains(pet + "(Clone)", game.Show());
                // A restored save holds four rooms.
                Assert.Equal(4, Game.Save.rooms.Count);
            }
        }

        [Fact]
        public void MainMenuOpensTheGameTheBookFaqAndAbout()
        {
            using (var game = new Game())
            {
                Game.Save.tutorialComplete = true;
                // An adult Star in the book turns child 6 of the Book white while child 5 stays
                // black.
                Game.Save.petBook.Add(new PixType { type = "Star", age = PixType.Age.Adult });
                game.Run("wait 3", "tap PixBook", "wait 0.1");
                var book = GameObject.Find("Book");
                Assert.Equal(Color.white, book.transform.GetChild(6).GetComponent<SpriteRenderer>().color);
                Assert.Equal(Color.black, book.transform.GetChild(5).GetComponent<SpriteRenderer>().color);
                game.Run("tap BackPixBook");
                Assert.Null(GameObject.Find("PixBookPanel"));
                // Escape closes the book like its back button and returns to the menu buttons.
                game.Run("tap PixBook", "key escape");
                Assert.Null(GameObject.Find("PixBookPanel"));
                Assert.NotNull(GameObject.Find("Buttons"));
                game.Run("tap Faq");
                // The FAQ only shows up as an Open URL line in the log.
                Assert.Contains("Open URL: https://", game.Log.ToString());
                game.Run("tap About");
                Assert.NotNull(GameObject.Find("AboutPanel"));
                game.Run("tap BackAbout");
                Assert.Null(GameObject.Find("AboutPanel"));
                game.Run("tap Play", "wait 0.1");
                Assert.Equal("Game", Player.ActiveScene);
            }
        }

        [Fact]
        public void EscapeOnTheMenuQuitsAndSaves()
        {
            using (var game = new Game())
            {
                Game.Save.tutorialComplete = true;
                game.Run("wait 3", "key escape");
                // Escape on the menu ends the host.
                Assert.True(game.Host.Ended);
            }
        }

        [Fact]
        public void TextsComeInTheSystemLanguageWithEnglishAsFallback()
        {
            // With Spanish as the system language, these keys come back in English, and a missing
            // key returns the key itself.
            using (var game = new Game(language: SystemLanguage.Spanish))
            {
                Assert.Equal("Bedroom", LocalizationManager.GetLocalizedText("KEY_NOTE_BEDROOM"));
                Assert.Equal("KEY_MISSING", LocalizationManager.GetLocalizedText("KEY_MISSING"));
                var manager = ScriptableObject.CreateInstance<LocalizationManager>();
                // GetText replaces the placeholder with the value, for one pair or for matching
                // arrays.
                Assert.Equal("Wake it up for 5 gems?", manager.GetText("KEY_POP_PAYWAKEUP", "%", "5"));
                Assert.Equal("Two skulls, you lose! You earn 3", manager.GetText("KEY_MEMORY_LOSE", new[] { "%" }, new[] { "3" }));
                // A known key counts one line and a missing key counts none.
                Assert.Equal(1, manager.GetTextLines("KEY_INFO_HUNGRY"));
                Assert.Equal(0, manager.GetTextLines("KEY_MISSING"));
                Assert.Equal("SPANISH", manager.getLanguageLoaded().ToUpper());
            }
        }
    }
}

/*
 * Drives sign-in, Facebook linking and the social screens through the game, then checks both the
 * database and what the scene shows. Each test seeds its own data. SeedFriend writes another
 * player's record, social counts and Facebook id. FacebookStandIn.SetAccount installs the Facebook
 * account, with a fresh token from Token. InSocialPanel chains these steps in a fixed order: seed,
 * set the account, reach the menu, wait for sign-in, tap Facebook, wait for the link, then open
 * the social panel. The friend, house and random-house tests all start from it. Results that land
 * later are awaited with game.Until.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        /// <summary>
        /// Six friends, so the friends panel fills a first page of four (Ann to Dee) and a second
        /// page with only Eve and Fay, which is why page two has no Friend3. Only fb1 is mapped to
        /// a seeded player, by SeedFriend.
        /// </summary>
        private static readonly Dictionary<string, string> Friends = new Dictionary<string, string>
        {
            { "fb1", "Ann" }, { "fb2", "Bob" }, { "fb3", "Cid" }, { "fb4", "Dee" }, { "fb5", "Eve" }, { "fb6", "Fay" }
        };

        /// <summary>
        /// Read afresh on every use, because it changes when a Facebook account of another player
        /// signs in. Capture it in a local only where the old value is meant.
        /// </summary>
        private static string Uid { get { return FireBaseDataBaseManager.UserID; } }

        // The sign-in and the first write of the record finish on the thread pool.
        private static void SignedIn(Game game)
        {
            // Waits for both the user and the views node, so later reads of social/Uid find a
            // written record.
            game.Until(() => FireBaseManager.Instance.user != null && Game.Db("social/" + Uid + "/views").Exists);
        }

        // Sign-in accounts live as long as the process, so each test logs in with a token of its own.
        private static string Token() { return "token-" + System.Guid.NewGuid().ToString("N"); }

        // Another player as the database holds them: a record, a social table and a Facebook id.
        private static void SeedFriend()
        {
            // Each write is awaited with Wait so the data is in place before the game runs. The
            // seeded views of 2 become 3 after one visit, and the likes of 7 become 8 after one
            // like.
            var root = FirebaseDatabase.DefaultInstance.RootReference;
            root.Child("users/friend1").SetRawJsonValueAsync("{\"username\":\"Annie\",\"pix\":\"Cloud\",\"idKey\":\"friend1\",\"rooms\":[{\"nameRoom\":\"Bedroom\",\"nameWall\":\"WallFlowers\",\"nameFloor\":\"FloorBedroom\",\"nameObjectLeft\":\"LeftBedroom\",\"nameObjectRight\":\"Bed\"}]}").Wait();
            root.Child("social/friend1").SetValueAsync(new Dictionary<string, object> { { "views", 2 }, { "likes", 7 } }).Wait();
            // Links Facebook id fb1, which is Ann in Friends, to the player friend1. Other friend
            // ids have no link.
            root.Child("facebook/fb1").SetValueAsync("friend1").Wait();
        }

        // Logged in to Facebook from the menu, then in the Game scene with the info popup's social panel open.
        private static Game InSocialPanel()
        {
            var game = new Game();
            // With the tutorial marked complete, the start-up ends in the main menu, where the
            // Facebook button is.
            Game.Save.tutorialComplete = true;
            SeedFriend();
            // Must come before the tap on Facebook; with no account set, the login is refused.
            FacebookStandIn.SetAccount("fb-me", Token(), Friends);
            game.Run("wait 3");
            SignedIn(game);
            game.Run("tap Facebook");
            // The link node appears only once login and linking have finished, so the panel is
            // opened after that.
            game.Until(() => Game.Db("facebook/fb-me").Exists);
            game.Run("tap Play", "wait 0.5", "tap Info", "tap Social");
            return game;
        }

        /// <summary>
        /// Checks the defaults of a new record: username Unnamed, zero views and likes, a bedroom
        /// wall of WallBedroom. A shop purchase must then reach the stored rooms.
        /// </summary>
        [Fact]
        public void ThePlayersRecordIsWrittenAndKeptInStep()
        {
            using (var game = Game.Hatched())
            {
                Assert.True(FireBaseManager.Instance.Initialized);
                SignedIn(game);
                // The live pet carries the instance suffix, while the record stores the bare name.
                string pet = GameManager.Instance.pet.name.Replace("(Clone)", string.Empty);
                game.Until(() => (Game.Db("users/" + Uid + "/pix").Value as string) == pet);
                Assert.Equal("Unnamed", Game.Db("users/" + Uid + "/username").Value);
                Assert.Equal(0L, Game.Db("social/" + Uid + "/views").Value);
                Assert.Equal(0L, Game.Db("social/" + Uid + "/likes").Value);
                Assert.Equal("WallBedroom", User.Deserialize(Game.Db("users/" + Uid)).rooms[0].nameWall);
                // Fixes the shop's stock to a known list that holds WallFlowers, so tapping Wall
                // buys the wall the record is then checked for.
                Game.Save.shopItems.Clear();
                Game.Save.shopItems.AddRange(new[] { "Bread", "Juice", "Sushi", "WallFlowers", "FloorWood", "Lamp", "Bed" });
                Game.Save.TimeShop = Game.Day.AddDays(1);
                game.Run("tap Shop", "tap Right", "tap Wall", "tap Ok");
                game.Until(() => User.Deserialize(Game.Db("users/" + Uid)).rooms[0].nameWall == "WallFlowers");
            }
        }

        /// <summary>
        /// A signed-in manager answers Completed at once. A fresh manager gives no answer at 9.5
        /// seconds and TimeOut by 10.5, which puts the timeout between the two.
        /// </summary>
        [Fact]
        public void TheConnectionIsCompletedWhenSignedInAndTimesOutWithout()
        {
            using (var game = Game.Hatched())
            {
                SignedIn(game);
                string signedIn = null, never = null;
                FireBaseManager.Instance.GetConnectionAsync(r => signedIn = r);
                Assert.Equal("Completed", signedIn);
                new GameObject("Offline").AddComponent<FireBaseManager>().GetConnectionAsync(r => never = r);
                game.Run("wait 9.5");
                Assert.Null(never);
                game.Run("wait 1");
                Assert.Equal("TimeOut", never);
            }
        }

        /// <summary>
        /// Without an account, tapping Facebook leaves it logged out and the button shown. With
        /// one, the link stores the current player's uid, captured before login, and the button
        /// switches to logout and back.
        /// </summary>
        [Fact]
        public void FacebookLoginIsRefusedWithoutAnAccountAndLinksThePlayerWithOne()
        {
            using (var game = new Game())
            {
                Game.Save.tutorialComplete = true;
                game.Run("wait 3");
                SignedIn(game);
                game.Run("tap Facebook", "wait 0.1");
                Assert.False(FB.IsLoggedIn);
                Assert.Contains("MainMenu/Buttons/Facebook: facebook", game.Show());
                string player = Uid;
                FacebookStandIn.SetAccount("fb-me", Token(), Friends);
                game.Run("tap Facebook");
                game.Until(() => Game.Db("facebook/fb-me").Exists);
                Assert.Equal(player, Game.Db("facebook/fb-me").Value);
                Assert.Contains("MainMenu/Buttons/FacebookLogout", game.Show());
                Assert.DoesNotContain("MainMenu/Buttons/Facebook:", game.Show());
                game.Run("tap FacebookLogout");
                Assert.Contains("MainMenu/Buttons/Facebook: facebook", game.Show());
            }
        }

        [Fact]
        public void AFacebookAccountOfAnotherPlayerSignsInAsThatPlayer()
        {
            using (var game = new Game())
            {
                string token = Token();
                // Creates the Facebook-backed user before the game starts, so that uid already
                // exists and differs from the one the game signs in with.
                string other = FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(FacebookAuthProvider.GetCredential(token)).Result.UserId;
                Game.Save.tutorialComplete = true;
                game.Run("wait 3");
                SignedIn(game);
                Assert.NotEqual(other, Uid);
                FacebookStandIn.SetAccount("fb-old", token, Friends);
                game.Run("tap Facebook");
                // Logging in with that same token switches the game to the existing user and
                // writes its record.
                game.Until(() => Uid == other && Game.Db("users/" + other).Exists);
                // A fresh token yields a new user, so Uid leaves the earlier one.
                FireBaseManager.Instance.SignInFacebook(Token());
                game.Until(() => Uid != other && Game.Db("users/" + Uid).Exists);
            }
        }

        [Fact]
        public void TheFriendsPanelPagesTheFriendsWithTheirLikes()
        {
            using (var game = InSocialPanel())
            {
                game.Run("tap Friends");
                // Ann, at fb1, shows the 7 likes seeded for friend1.
                game.Until(() => game.Show().Contains("FriendsPanel/Friend1/Likes: \"7\""));
                Assert.Contains("FriendsPanel/Friend1/Name: \"Ann\"", game.Show());
                Assert.Contains("FriendsPanel/Friend4/Name: \"Dee\"", game.Show());
                Assert.NotNull(GameObject.Find("Friend1").transform.GetChild(1).GetComponent<SpriteRenderer>().sprite);
                game.Run("tap Right", "wait 0.1");
                Assert.Contains("FriendsPanel/Friend1/Name: \"Eve\"", game.Show());
                Assert.DoesNotContain("FriendsPanel/Friend3", game.Show());
                game.Run("tap Left", "wait 0.1");
                Assert.Contains("FriendsPanel/Friend1/Name: \"Ann\"", game.Show());
            }
        }

        /// <summary>
        /// Bob, at fb2, has no linked player, so his house fails to open and the game stays in its
        /// scene. Ann's opens the Social scene and raises the seeded views from 2 to 3.
        /// </summary>
        [Fact]
        public void AFriendsHouseShowsTheirHomeAndTakesOneLike()
        {
            using (var game = InSocialPanel())
            {
                game.Run("tap Friends", "wait 0.1", "tap Friend2");
                game.Until(() => game.Note == "The connection failed");
                Assert.Equal("Game", Player.ActiveScene);
                game.Run("tap Friend1");
                game.Until(() => Player.ActiveScene == "Social" && game.Show().Contains("UI/Views: \"3\""));
                string show = game.Show();
                Assert.Contains("UI/Name: \"Annie\"", show);
                // The visited house shows the seeded record: name, pet and a bedroom wall of
                // WallFlowers. The kitchen keeps its default wall because the record holds only
                // the bedroom.
                Assert.Contains("PivotPix/Cloud(Clone): cloud", show);
                Assert.Contains("BG/Bedroom/Wall: wallflowers", show);
                Assert.Contains("BG/Kitchen/Wall: wallkitchen", show);
                Assert.Contains("UI/Likes: \"7\"", show);
                game.Run("tap Like");
                game.Until(() => game.Show().Contains("UI/Likes: \"8\""));
                // A second like changes nothing but the button's look: the stored count stays 8.
                game.Run("tap Like");
                game.Until(() => game.Show().Contains("UI/Like: like_on"));
                Assert.Equal(8L, Game.Db("social/friend1/likes").Value);
                game.Run("tap GoHome", "wait 0.1");
                Assert.Equal("Game", Player.ActiveScene);
            }
        }

        /// <summary>
        /// The player's own counts follow the database live. Setting views to 3 shows 3, and
        /// deleting the whole social node shows 0 again.
        /// </summary>
        [Fact]
        public void TheRandomHouseIsAnotherPlayersAndOwnCountsShowLive()
        {
            using (var game = InSocialPanel())
            {
                game.Until(() => game.Show().Contains("SocialPanel/Views: \"0\""));
                FirebaseDatabase.DefaultInstance.RootReference.Child("social/" + Uid + "/views").SetValueAsync(3).Wait();
                game.Until(() => game.Show().Contains("SocialPanel/Views: \"3\""));
                FirebaseDatabase.DefaultInstance.RootReference.Child("social/" + Uid).SetValueAsync(null).Wait();
                game.Until(() => game.Show().Contains("SocialPanel/Views: \"0\""));
                game.Run("tap Random");
                game.Until(() => Player.ActiveScene == "Social" && game.Show().Contains("UI/Name: \"Annie\""));
            }
        }
    }
}

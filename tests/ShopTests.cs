/*
 * Covers the shop and the store: the daily stock draw and its timer, food and furniture bought
 * with coins, gems or a video, the inventory, coin and gem offers, the starter pack, the info
 * pop-up and the escape key. Most tests start from WithStock, which writes a fixed stock and a
 * future draw time into Game.Save, so the slot names Food1 to Food3, Wall and Floor are known.
 * Purchases go through StoreStandIn, whose SetPays decides whether a store purchase completes. The
 * last test drives StoreCross directly and checks the receipt against the app identifier.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Example;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        /// <summary>
        /// The seven slot items in order: three foods (Food1–Food3), then wall, floor, lamp and bed
        /// furniture.
        /// </summary>
        private static readonly string[] Stock = { "Bread", "Juice", "Sushi", "WallFlowers", "FloorWood", "Lamp", "Bed" };

        // A player whose shop already drew this stock for today.
        private static Game WithStock()
        {
            var game = Game.Hatched();
            Game.Save.shopItems.Clear();
            Game.Save.shopItems.AddRange(Stock);
            // Setting TimeShop a day past Game.Day keeps the shop from drawing new items when it
            // opens.
            Game.Save.TimeShop = Game.Day.AddDays(1);
            return game;
        }

        /// <summary>
        /// Looks the room up again on each access so its stored furniture is read after every step.
        /// </summary>
        private static Room Bedroom { get { return GameObject.Find("Bedroom").GetComponent<Room>(); } }

        [Fact]
        public void TheStockIsDrawnOnceADayOneItemASlot()
        {
            using (var game = Game.Hatched())
            {
                game.Run("tap Shop", "wait 1.1");
                var stock = Game.Save.shopItems.ToList();
                // The first seven ButtonShop components, inactive ones included, are the slots in
                // stock order, and each slot's type must match its item's type.
                var slots = UnityEngine.Object.FindObjectOfType<ShopPopUp>().GetComponentsInChildren<ButtonShop>(true).Take(7).ToArray();
                Assert.Equal(stock, slots.Select(s => s.data.nameID));
                Assert.All(slots, s => Assert.Equal(s.typeButton, s.data.typeObject));
                // The three food slots must hold three different items.
                Assert.Equal(3, stock.Take(3).Distinct().Count());
                // The timer counts down to TimeShop, the next midnight; the last digit is left
                // open for the seconds that pass during the test.
                Assert.Matches(new Regex("Timer/Time: \"13:59:5[0-9]\""), game.Show());
                Assert.Equal(Game.Day.AddDays(1).Date, Game.Save.TimeShop);
                game.Run("tap Right");
                Assert.Contains("Stand1/Wall", game.Show());
                Assert.DoesNotContain("Stand0/Food1", game.Show());
                // Closing and reopening the shop must keep the same stock.
                game.Run("tap Left", "tap Shop", "tap Shop");
                Assert.Equal(stock, Game.Save.shopItems);
                // 50400 s is 14 hours, just past the roughly 13:59:5x left on the timer. Reopening
                // after it draws again and moves TimeShop to the following midnight.
                game.Run("tap Shop", "pause", "wait 50400", "resume", "tap Shop");
                Assert.Equal(Game.Day.AddDays(2).Date, Game.Save.TimeShop);
            }
        }

        [Fact]
        public void FoodIsPaidInItsCoinAndStored()
        {
            using (var game = WithStock())
            {
                game.Run("tap Shop", "tap Food1");
                // Bread costs 5 coins: 100 becomes 95.
                Assert.Equal(95, Game.Save.coins);
                Assert.Equal(6, Game.Save.foodStored.Find(f => f.name == "Bread").cantidad);
                game.Run("tap Food3");
                // Sushi is priced in gems, and with none the purchase is refused and stores
                // nothing.
                Assert.Equal("Not enough gems", game.Note);
                Assert.DoesNotContain(Game.Save.foodStored, f => f.name == "Sushi");
                BlackBoard.Instance.SetCoins(TypeCoin.hard, 2);
                game.Run("tap Food3");
                // Two gems buy exactly one Sushi, leaving 0.
                Assert.Equal(0, Game.Save.gems);
                Assert.Equal(1, Game.Save.foodStored.Find(f => f.name == "Sushi").cantidad);
            }
        }

        [Fact]
        public void AVideoItemIsGivenForAWatchedVideo()
        {
            using (var game = WithStock())
            {
                // VideosShown is read first so the check counts only the video played for Juice.
                int shown = FyberManager.Instance.VideosShown;
                game.Run("tap Shop", "tap Food2");
                Assert.Equal(shown + 1, FyberManager.Instance.VideosShown);
                Assert.Equal(1, Game.Save.foodStored.Find(f => f.name == "Juice").cantidad);
                // When the video fails, the note reports it and the Juice count stays at 1.
                FyberManager.Instance.FailVideos(true);
                game.Run("tap Food2");
                Assert.Equal("The connection failed", game.Note);
                Assert.Equal(1, Game.Save.foodStored.Find(f => f.name == "Juice").cantidad);
            }
        }

        [Fact]
        public void FurnitureIsShownInItsRoomAndBoughtOrPutBack()
        {
            using (var game = WithStock())
            {
                // Tapping a furniture slot moves the view to the item's room and previews it there
                // before asking to buy.
                game.Run("tap Shop", "tap Right", "tap Wall");
                Assert.Equal(TypeRooms.Bedroom, GameManager.Instance.uiController.bgScroller.currentRoom.room);
                Assert.Contains("BG/Bedroom/Wall: wallflowers", game.Show());
                Assert.Contains("Buy it?", game.Show());
                // Cancel puts the old wall back and charges nothing.
                game.Run("tap Cancel");
                Assert.Contains("BG/Bedroom/Wall: wallbedroom", game.Show());
                Assert.Equal(100, Game.Save.coins);
                // Buying the floor leaves the stored wall unchanged. Coins are 70 after the floor
                // and the wall, and 80 in the next test after the wall alone, so the wall costs 20
                // and the floor 10.
                game.Run("tap Shop", "tap Right", "tap Floor", "tap Ok");
                Assert.Equal("WallBedroom", Bedroom.GetStored.nameWall);
                Assert.Contains("BG/Bedroom/Wall: wallbedroom", game.Show());
                game.Run("tap Shop", "tap Right", "tap Wall", "tap Ok");
                Assert.Equal(70, Game.Save.coins);
                Assert.Equal("WallFlowers", Bedroom.GetStored.nameWall);
                // A bought item is also added to the unlocked furniture list.
                Assert.Contains("WallFlowers", Game.Save.furnitureUnLocked);
                Assert.Contains("BG/Bedroom/Wall: wallflowers", game.Show());
            }
        }

        [Fact]
        public void TheInventoryPagesTheUnlockedFurnitureAndChangesARoomForFree()
        {
            using (var game = WithStock())
            {
                game.Run("tap Shop", "tap Right", "tap Wall", "tap Ok");
                game.Run("tap Shop", "tap InventoryButton");
                Assert.Contains("Inventory/Item1/Icon: wallbedroom_icon", game.Show());
                Assert.DoesNotContain("Timer/Time", game.Show());
                // Four Right taps reach the page whose first and only item is wallflowers_icon, so
                // that page holds a single item.
                for (int i = 0; i < 4; i++) game.Run("tap Right");
                Assert.Contains("Inventory/Item1/Icon: wallflowers_icon", game.Show());
                Assert.DoesNotContain("Inventory/Item2", game.Show());
                for (int i = 0; i < 4; i++) game.Run("tap Left");
                game.Run("tap Item1");
                Assert.Contains("Put it in the room?", game.Show());
                // Putting an owned item back in the room costs nothing: coins stay at the 80 left
                // after buying the wall.
                game.Run("tap Ok");
                Assert.Equal("WallBedroom", Bedroom.GetStored.nameWall);
                Assert.Equal(80, Game.Save.coins);
            }
        }

        [Fact]
        public void GemsBuyCoinsAndAVideoGivesFreeCoins()
        {
            using (var game = Game.Hatched())
            {
                game.Run("tap Coins");
                // Offer2 is priced at 5 gems, shown with the gem mark before the number.
                Assert.Contains("MicroPayPopUp(Clone)/Offer2/Price: \"'5\"", game.Show());
                game.Run("tap Offer2");
                Assert.Equal("Not enough gems", game.Note);
                Assert.Equal(100, Game.Save.coins);
                BlackBoard.Instance.SetCoins(TypeCoin.hard, 5);
                // Five gems buy 100 coins, from 100 to 200.
                game.Run("tap Offer2");
                Assert.Equal(0, Game.Save.gems);
                Assert.Equal(200, Game.Save.coins);
                // Offer1 adds 50 coins and needs no gems.
                game.Run("tap Offer1");
                Assert.Equal(250, Game.Save.coins);
                // Tapping Coins again closes the offers.
                game.Run("tap Coins");
                Assert.DoesNotContain("MicroPayPopUp", game.Show());
            }
        }

        [Fact]
        public void GemsAreBoughtOnlyWhenTheStorePays()
        {
            using (var game = Game.Hatched())
            {
                StoreStandIn.SetPrice("gems_small", 0.99m);
                game.Run("tap Gems");
                Assert.Contains("MicroPayPopUp(Clone)/Offer2/Price: \"0.99$\"", game.Show());
                // While the store does not pay, the purchase completes nothing and gems stay at 0.
                game.Run("tap Offer2");
                Assert.Equal(0, Game.Save.gems);
                StoreStandIn.SetPays(true);
                game.Run("tap Offer2");
                // A paid purchase of gems_small gives 10 gems and logs the receipt check.
                Assert.Equal(10, Game.Save.gems);
                Assert.Contains("Receipt is valid. Contents:", game.Log.ToString());
            }
        }

        [Fact]
        public void TheStarterPackIsSoldOnce()
        {
            using (var game = Game.Hatched())
            {
                // An unpaid starter pack gives nothing and its button remains.
                game.Run("tap StarterPack", "tap Offer1");
                Assert.Equal(100, Game.Save.coins);
                game.Run("tap Close");
                Assert.Contains("UI/Contain/StarterPack", game.Show());
                StoreStandIn.SetPays(true);
                game.Run("tap StarterPack", "tap Offer1");
                // The paid pack adds 500 coins and 20 gems, clears the starterPack flag and
                // removes its button.
                Assert.Equal(600, Game.Save.coins);
                Assert.Equal(20, Game.Save.gems);
                Assert.False(Game.Save.starterPack);
                Assert.DoesNotContain("StarterPack", game.Show());
            }
        }

        [Fact]
        public void TheInfoPopUpShowsThePetRenamesItMutesAndGoesHome()
        {
            using (var game = Game.Hatched())
            {
                game.Run("tap Info", "tap Stats", "wait 0.1");
                string show = game.Show();
                Assert.Contains("StatsPanel/Name: \"Unnamed\"", show);
                Assert.Contains("StatsPanel/Age: \"Baby\"", show);
                Assert.Contains("StatsPanel/Photo: " + GameManager.Instance.pet.data.photo.name, show);
                Assert.Contains("StatsPanel/Coins: \"100\"", show);
                BlackBoard.Instance.ChangeHungry(-30);
                // Hunger lowered by 30 from full shows as 70% without reopening the panel.
                Assert.Contains("StatsPanel/HungerPercent: \"70%\"", game.Show());
                game.Run("tap Rename", "type Rex");
                Assert.Equal("Rex", Game.Save.name);
                Assert.Contains("StatsPanel/Name: \"Rex\"", game.Show());
                // Each tap on Sound flips soundMuted, the Master volume and the icon. Muted means
                // Master at −80, and unmuted leaves Master unset.
                game.Run("tap Sound");
                Assert.True(Game.Save.soundMuted);
                Assert.True(Art.Mixer.GetFloat("Master", out float volume) && volume == -80);
                Assert.Contains("InfoPopUp(Clone)/Sound: sound_off", game.Show());
                game.Run("tap Sound");
                Assert.False(Game.Save.soundMuted);
                Assert.False(Art.Mixer.GetFloat("Master", out volume));
                Assert.Contains("InfoPopUp(Clone)/Sound: sound_on", game.Show());
                game.Run("tap Home", "wait 0.1");
                Assert.Equal("MainMenu", Player.ActiveScene);
            }
        }

        [Fact]
        public void EscapeClosesThePopUpThenGoesToTheMenu()
        {
            using (var game = Game.Hatched())
            {
                // The first Escape closes only the open pop-up; a second one with nothing open
                // loads MainMenu.
                game.Run("tap Shop", "key escape");
                Assert.DoesNotContain("ShopPopUp", game.Show());
                game.Run("key escape", "wait 0.1");
                Assert.Equal("MainMenu", Player.ActiveScene);
            }
        }

        [Fact]
        public void StoreCrossListsTheProductsAndChecksReceipts()
        {
            using (var game = new Game())
            {
                StoreStandIn.SetPrice("gems_small", 1.99m);
                StoreStandIn.SetPays(true);
                var store = new StoreCross();
                PurchaseEventArgs bought = null;
                // A purchase-complete handler keeps the event args so the receipt can be checked
                // after buying.
                store.onInitialized += products => { };
                store.onPurchaseComplete += e => bought = e;
                store.Init(new System.Collections.Generic.List<StoreCross.ProductData> { new StoreCross.ProductData { id = "gems_small", productType = ProductType.Consumable } });
                store.BrowsingProductMetadata();
                // Browsing logs each product's id twice, then its price as "1.99 $", one value per
                // line.
                Assert.Contains("gems_small" + Environment.NewLine + "gems_small" + Environment.NewLine + "1.99 $", game.Log.ToString());
                store.OnPurchaseClicked("gems_small");
                // The receipt validates for this app's identifier, and the log lists the product
                // id.
                store.RecipeValid(bought, new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier));
                Assert.Contains("Receipt is valid. Contents:" + Environment.NewLine + "gems_small", game.Log.ToString());
                // The same receipt checked for a different app identifier fails, and the check
                // throws IAPSecurityException.
                Assert.Throws<IAPSecurityException>(() => store.RecipeValid(bought, new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), "com.other.app")));
            }
        }
    }
}

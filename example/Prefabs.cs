/*
 * Builds every reusable prefab once and keeps each in a public static field that scene code and
 * scripts read afterwards; each field stays null until Make runs. Make reads the Data lists for
 * seeds, plant pots, furniture and foods, so Data.Make has to run first, as Scenes.Register does.
 * Small builders share layouts: PopUp makes the background and close button that the pop-ups start
 * from, and DualOption, StaticButton, ShopButton, Fill and MicroShop stack repeated rows on top of
 * it. Components receive their references as field-name and value pairs. The Paseo coin table is
 * filled through reflection because its element type is private to PaseoGame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The prefabs the scenes instantiate: pop-ups, mini games and small pieces, each with what its script looks up.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Filled by Make; reading any of these before it runs gives null.
        /// </summary>
        public static GameObject Night, Explosion;
        public static ActionUI Gift;
        public static SpriteRenderer Heart, Coin;
        public static LoadingScreen Loading;
        public static PopUpLetterInfo Letter;
        public static PopUpDualOption Retry, Dual, Buy;
        public static TripleItPopUp TripleGift;
        public static WonPopUp Won;
        public static CardGame CardGame;
        public static PaseoGame Paseo;
        public static InfoPopUp Info;
        public static ShopPopUp Shop;
        public static MicroPayPopUp MicroPay, StarterPack;
        public static SeedsPopUp Seeds;

        public static void Make()
        {
            Night = Image("Night", null, "night").gameObject;
            // The Animator is added on top of the image, but the field keeps the GameObject rather
            // than either component.
            Explosion = Add<Animator>(Image("Explosion", null, "explosion").gameObject).gameObject;
            Gift = Button("Gift", null, "gift");
            Heart = Image("Heart", null, "heart");
            Coin = Image("coin", null, "coin");
            // Scenes.Register hands this screen to the BlackBoard asset as its loadingPopUp, so it
            // must exist before that asset is first requested.
            Loading = Add<LoadingScreen>(Image("Loading", null, "loading").gameObject);

            Letter = PopUp<PopUpLetterInfo>("LetterPopUp");
            // The title is offset 40 upward; the body text gets no offset.
            Set(Letter, "title", Text("Title", Letter.transform, "", 0, 40));
            Set(Letter, "text", Text("Text", Letter.transform, ""));

            // Three pop-ups with identical layouts; only the object names differ.
            Retry = DualOption("RetryPopUp");
            Dual = DualOption("DualPopUp");
            Buy = DualOption("BuyPopUp");

            // The close button here is named Collect instead of the default Close; the gift text
            // sits at y 30 and the video button at y -40.
            TripleGift = PopUp<TripleItPopUp>("GiftPopUp", "Collect");
            Set(TripleGift, "coinsText", Text("Coins", TripleGift.transform, ""));
            Set(TripleGift, "giftText", Text("Gift", TripleGift.transform, "", 0, 30));
            Set(TripleGift, "tripleIt", Button("TripleIt", TripleGift.transform, "video", 0, -40));

            Won = PopUp<WonPopUp>("WonPopUp");
            Set(Won, "coins", Text("Coins", Won.transform, ""));
            Set(Won, "title", Text("Title", Won.transform, "", 0, 30));

            MakeCardGame();
            MakePaseo();
            MakeInfo();
            MakeShop();
            // Both shops come from one builder. The flag swaps the four currency rows for a single
            // starter-pack row and leaves out the titles.
            MicroPay = MicroShop("MicroPayPopUp", false);
            StarterPack = MicroShop("StarterPackPopUp", true);
            MakeSeeds();
        }

        /// <summary>
        /// A shop slot bound to one BaseObjects entry. It has an empty icon image for the item, a
        /// price text 20 below and a coin image at (15, -20) beside it.
        /// </summary>
        private static StaticButtonShop StaticButton(string name, Transform parent, BaseObjects data, float x, float y)
        {
            var button = Button<StaticButtonShop>(name, parent, "slot", x, y);
            Set(button, "data", data);
            Set(button, "icon", Image("Icon", button.transform, null));
            Set(button, "price", Text("Price", button.transform, "", 0, -20));
            Set(button, "coin", Image("Coin", button.transform, "coin", 15, -20));
            return button;
        }

        private static void MakeSeeds()
        {
            Seeds = PopUp<SeedsPopUp>("SeedsPopUp");
            var root = Seeds.transform;
            var seeds = new List<StaticButtonShop>();
            // One slot per seed entry, 40 apart from x -60 on the row y 20, so four seeds land at
            // -60, -20, 20 and 60; an empty Data.Seeds makes no slots.
            for (int i = 0; i < Data.Seeds.Count; i++) seeds.Add(StaticButton("Seed" + (i + 1), root, Data.Seeds[i], -60 + i * 40, 20));
            // The confirmation panel starts inactive; its Yes and No buttons sit at (30, -40) and
            // (-30, -40).
            var confirmation = Go("Confirmation", root, active: false);
            Add<ConfirmationSeed>(confirmation, "question", Text("Question", confirmation.transform, "", 0, 40), "text", Text("Text", confirmation.transform, "", 0, 20),
                "text2", Text("Text2", confirmation.transform, ""), "ok", Button("Yes", confirmation.transform, "ok", 30, -40), "close", Button("No", confirmation.transform, "close", -30, -40));
            // The upgrade slot takes Data.PlantPots[0], so that list needs at least one entry or
            // this line throws.
            Add<SeedsPopUp>(Seeds.gameObject, "plantPotUpgrade", StaticButton("Upgrade", root, Data.PlantPots[0], 0, -60), "buttons", seeds, "confirmation", confirmation.GetComponent<ConfirmationSeed>());
        }

        /// <summary>
        /// The shell every pop-up here grows from: a root object, a popup background, and a close
        /// button at (60, 80) whose name defaults to Close. The returned component already has its
        /// close reference.
        /// </summary>
        private static T PopUp<T>(string name, string closeName = "Close") where T : PopUp
        {
            var root = Go(name);
            Image("Background", root.transform, "popup");
            return Add<T>(root, "close", Button(closeName, root.transform, "close", 60, 80));
        }

        /// <summary>
        /// A two-button layout: the close button becomes Cancel, OK sits at (30, -40), and two text
        /// lines go at y 20 and with no offset.
        /// </summary>
        private static PopUpDualOption DualOption(string name)
        {
            var popUp = PopUp<PopUpDualOption>(name, "Cancel");
            Set(popUp, "OkButton", Button("Ok", popUp.transform, "ok", 30, -40));
            Set(popUp, "text", Text("Text", popUp.transform, "", 0, 20));
            Set(popUp, "text2", Text("Text2", popUp.transform, ""));
            return popUp;
        }

        private static void MakeCardGame()
        {
            var root = Go("CardGame");
            Image("Table", root.transform, "card_table");
            var cards = new List<Card>();
            // Eight cards in a 4 by 2 grid. The column i % 4 moves x by 40 from -60, and the row i
            // / 4 drops y by 60 from 30, so card 6 (i = 5) lands at (-20, -30).
            for (int i = 0; i < 8; i++)
            {
                var card = Button<Card>("Card" + (i + 1), root.transform, "card_back", -60 + (i % 4) * 40, 30 - (i / 4) * 60);
                // Each card carries only the back sprite; the three food faces and the skull go to
                // the CardGame, with a one-second card delay.
                Set(card, "back", Art.Sprite("card_back"));
                cards.Add(card);
            }
            CardGame = Add<CardGame>(root, "cards", cards, "foodCards", new[] { Art.Sprite("card_bread"), Art.Sprite("card_cake"), Art.Sprite("card_aple") },
                "skull", Art.Sprite("card_skull"), "close", Button("CloseGame", root.transform, "close", 70, 130), "timeCardDelay", 1f);
        }

        private static void MakePaseo()
        {
            // The coin is built outside the Paseo root and handed to PaseoGame as coinPrefab.
            var coin = Button("Coin", null, "coin_bronze");
            var root = Go("Paseo");
            var sky = new[] { Image("Sky1", root.transform, "sky", 0, 100).transform, Image("Sky2", root.transform, "sky", 180, 100).transform };
            var trees = new List<GameObject>();
            // Four trees 45 apart from x -70, at -70, -25, 20 and 65, on y 20.
            for (int i = 0; i < 4; i++) trees.Add(Image("Tree" + (i + 1), root.transform, "tree", -70 + i * 45, 20).gameObject);
            var rect = Add<RectCont>(Go("CoinArea", root.transform, -80, -60), "size", new Vector3(160, 120, 0));
            // TypeSpriteCoins is non-public inside PaseoGame, so its list is built through
            // reflection. If the name or flags stop matching, GetNestedType returns null and
            // CreateInstance below throws.
            Type coinType = typeof(PaseoGame).GetNestedType("TypeSpriteCoins", BindingFlags.NonPublic);
            var coins = new List<object>();
            // Each pair is a sprite name and the coin's value: bronze, silver and gold carry 1, 3
            // and 5, and the bad coin carries -4.
            foreach (var pair in new[] { ("coin_bronze", 1), ("coin_silver", 3), ("coin_gold", 5), ("coin_bad", -4) })
            {
                object value = Activator.CreateInstance(coinType);
                // GetField without binding flags finds only public instance fields, so sprite and
                // value must stay public in that nested type.
                coinType.GetField("sprite").SetValue(value, Art.Sprite(pair.Item1));
                coinType.GetField("value").SetValue(value, pair.Item2);
                coins.Add(value);
            }
            // The game runs for 30 seconds with sky speed 1. The time and coin counters sit at y
            // 140 and the note text at y 110.
            Paseo = Add<PaseoGame>(root, "rectForCoins", rect, "coinPrefab", coin, "sky", sky, "parentArbol", trees,
                "time", Text("Time", root.transform, "", -60, 140), "coins", Text("CoinCount", root.transform, "", 60, 140),
                "GoBack", Button("GoBack", root.transform, "back", -70, -140), "jumpCurve", Curve(0, 0, 0.25f, 1, 0.5f, 0),
                "noteText", Text("Note", root.transform, "", 0, 110), "typeCoin", coins, "speedSky", 1, "durationInSeconds", 30);
        }

        /// <summary>
        /// A stat row at x -40: the slider bar sits 10 to its right, and the icon sprite is the
        /// lowercased name, so Hunger uses hunger.
        /// </summary>
        private static BaseFill Fill(string name, Transform parent, float y)
        {
            var go = Go(name, parent, -40, y);
            return Add<BaseFill>(go, "fill", Slider("Bar", go.transform, 10, 0), "button", Button("Icon", go.transform, name.ToLower()));
        }

        private static void MakeInfo()
        {
            var popUp = PopUp<InfoPopUp>("InfoPopUp");
            var root = popUp.transform;
            // Only the menu starts visible; the stats, social and friends panels start inactive.
            var menu = Go("Menu", root);
            var stats = Go("StatsPanel", root, active: false);
            var social = Go("SocialPanel", root, active: false);
            var friends = Go("FriendsPanel", root, active: false);
            var friendButtons = new List<FriendButton>();
            for (int i = 0; i < 4; i++)
            {
                // Four friend rows 40 apart from y 60, at 60, 20, -20 and -60, each with a name, a
                // picture and likes.
                var button = Button<FriendButton>("Friend" + (i + 1), friends.transform, "friend", 0, 60 - i * 40);
                Set(button, "friendName", Text("Name", button.transform, "", 20, 0));
                Set(button, "picture", Image("Picture", button.transform, null, -30, 0));
                Set(button, "likes", Text("Likes", button.transform, "", 60, 0));
                friendButtons.Add(button);
            }
            // The Connecting... text starts hidden.
            Add<FriendViewer>(friends, "friendButtons", friendButtons, "leftArrow", Button("Left", friends.transform, "arrow_left", -70, -110),
                "rightArrow", Button("Right", friends.transform, "arrow_right", 70, -110), "popUpConnecting", Text("Connecting", friends.transform, "Connecting...", 0, -80, active: false).gameObject);
            var sound = Button<ActionUISwap>("Sound", root, "sound_on", 60, -120);
            Set(sound, "spriteOn", Art.Sprite("sound_off"));
            Set(sound, "spriteOff", Art.Sprite("sound_on"));
            var nameText = Text("Name", stats.transform, "", 0, 110);
            // The four stat rows step down by 25 (10, -15, -40, -65), each with its percent text
            // at x 60 on the same line.
            Add<InfoPopUp>(popUp.gameObject,
                "namePix", nameText, "nameAction", Button("Rename", stats.transform, "pencil", 60, 110),
                "image", Image("Photo", stats.transform, null, -50, 70), "age", Text("Age", stats.transform, "", 30, 70),
                "coins", Text("Coins", stats.transform, "", -40, 40), "gems", Text("Gems", stats.transform, "", 40, 40),
                "views", Text("Views", social.transform, "0", -40, 60), "likes", Text("Likes", social.transform, "0", 40, 60),
                "hungry", Fill("Hunger", stats.transform, 10), "hungryPercent", Text("HungerPercent", stats.transform, "", 60, 10),
                "happy", Fill("Happiness", stats.transform, -15), "happyPercent", Text("HappinessPercent", stats.transform, "", 60, -15),
                "healh", Fill("Health", stats.transform, -40), "healhPercent", Text("HealthPercent", stats.transform, "", 60, -40),
                "energy", Fill("Energy", stats.transform, -65), "energyPercent", Text("EnergyPercent", stats.transform, "", 60, -65),
                "home", Button("Home", root, "home", -60, -120), "sound", sound,
                "socialButton", Button("Social", menu.transform, "social", 40, 0), "infoButton", Button("Stats", menu.transform, "stats", -40, 0),
                "friendsButton", Button("Friends", social.transform, "friends", -40, 0), "randomButton", Button("Random", social.transform, "random", 40, 0),
                "preInfo", menu, "social", social, "info", stats, "friends", friends);
            // Info is assigned only after the InfoPopUp fields are wired.
            Info = popUp;
        }

        /// <summary>
        /// Like StaticButton, but keyed by an item type instead of one data entry, and its coin
        /// image gets no sprite.
        /// </summary>
        private static ButtonShop ShopButton(string name, Transform parent, BaseObjects.TypeObject type, float x, float y)
        {
            var button = Button<ButtonShop>(name, parent, "slot", x, y);
            Set(button, "typeButton", type);
            Set(button, "icon", Image("Icon", button.transform, null));
            Set(button, "price", Text("Price", button.transform, "", 0, -20));
            Set(button, "coin", Image("Coin", button.transform, null, 15, -20));
            return button;
        }

        private static void MakeShop()
        {
            var popUp = PopUp<ShopPopUp>("ShopPopUp");
            var root = popUp.transform;
            // Stand0 holds the three food slots, and Stand1 holds the wall, floor and two object
            // slots.
            var stands = new List<GameObject> { Go("Stand0", root), Go("Stand1", root) };
            var buttons = new List<ButtonShop>
            {
                ShopButton("Food1", stands[0].transform, BaseObjects.TypeObject.Consumable, -50, 0),
                ShopButton("Food2", stands[0].transform, BaseObjects.TypeObject.Consumable, 0, 0),
                ShopButton("Food3", stands[0].transform, BaseObjects.TypeObject.Consumable, 50, 0),
                ShopButton("Wall", stands[1].transform, BaseObjects.TypeObject.Wall, -60, 0),
                ShopButton("Floor", stands[1].transform, BaseObjects.TypeObject.Floor, -20, 0),
                ShopButton("ObjectLeft", stands[1].transform, BaseObjects.TypeObject.ObjectLeft, 20, 0),
                ShopButton("ObjectRight", stands[1].transform, BaseObjects.TypeObject.ObjectRight, 60, 0),
            };
            var inventoryStand = Go("Inventory", root);
            var inventoryButtons = new List<ButtonShop>();
            // Four inventory slots 40 apart from x -60, each starting as Wall type.
            for (int i = 0; i < 4; i++) inventoryButtons.Add(ShopButton("Item" + (i + 1), inventoryStand.transform, BaseObjects.TypeObject.Wall, -60 + i * 40, 0));
            var timer = Go("Timer", root, 0, 100);
            // Each tutorial field takes the first entry whose nameID matches the given name.
            Add<ShopPopUp>(popUp.gameObject, "timeText", Text("Time", timer.transform, ""), "gemIcon", Art.Sprite("gem"), "coinIcon", Art.Sprite("coin"),
                "videoIcon", Art.Sprite("video"), "buttons", buttons, "stants", stands, "left", Button("Left", root, "arrow_left", -80, 0),
                "right", Button("Right", root, "arrow_right", 80, 0), "inventoryStant", inventoryStand, "buttonsInventory", inventoryButtons,
                "inventory", Button("InventoryButton", root, "inventory", 0, -100),
                "dataForTutorialShop", Data.Furniture.Find(x => x.nameID == "WallFlowers"), "dataForTutorialShopFloor", Data.Furniture.Find(x => x.nameID == "FloorWood"),
                "dataForTutorialShopObject", Data.Furniture.Find(x => x.nameID == "Bed"), "dataForTutorialShopFood", Data.Foods.Find(x => x.nameID == "Bread"));
            Shop = popUp;
        }

        /// <summary>
        /// Every product is consumable; only the id, the reward currency and the reward amount
        /// vary.
        /// </summary>
        private static ProductsDataExt Product(string id, TypeCoin reward, int amount)
        {
            return new ProductsDataExt { id = id, productType = ProductType.Consumable, typeCoinReward = reward, reward = amount };
        }

        private static MicroPayPopUp MicroShop(string name, bool starterPack)
        {
            var popUp = PopUp<MicroPayPopUp>(name);
            // Each row pairs a soft-coin product with a hard-coin one. The regular shop has four
            // rows, the first with empty ids and 50 soft each; the starter pack has a single row
            // with zero rewards.
            var offers = starterPack
                ? new[] { (Product("", TypeCoin.Soft, 0), Product("starter_pack", TypeCoin.hard, 0)) }
                : new[]
                {
                    (Product("", TypeCoin.Soft, 50), Product("", TypeCoin.Soft, 50)),
                    (Product("5", TypeCoin.Soft, 100), Product("gems_small", TypeCoin.hard, 10)),
                    (Product("10", TypeCoin.Soft, 250), Product("gems_medium", TypeCoin.hard, 25)),
                    (Product("20", TypeCoin.Soft, 600), Product("gems_large", TypeCoin.hard, 60)),
                };
            var buttons = new List<MicroShopDataButton>();
            for (int i = 0; i < offers.Length; i++)
            {
                // Rows sit 40 apart from y 60, so four offers land at 60, 20, -20 and -60.
                var action = Button("Offer" + (i + 1), popUp.transform, "offer", 0, 60 - i * 40);
                buttons.Add(Add<MicroShopDataButton>(action.gameObject, "actionUI", action, "softCoin", offers[i].Item1, "hardCoin", offers[i].Item2,
                    "IconForCoins", Art.Sprite("coin"), "IconForGems", Art.Sprite("gem"), "icon", Image("Icon", action.transform, null, -40, 0),
                    "prize", Text("Price", action.transform, "", 40, 0), "rewardText", Text("Reward", action.transform, "", 0, 0)));
            }
            // The starter pack makes no title texts and passes null for Title and SubTitle. Both
            // variants get custom rewards of 500 soft and 20 hard.
            Add<MicroPayPopUp>(popUp.gameObject, "isCustomPack", starterPack, "customRewardSoft", 500, "customRewardHard", 20, "buttons", buttons,
                "Title", starterPack ? null : Text("Title", popUp.transform, "", 0, 110), "SubTitle", starterPack ? null : Text("SubTitle", popUp.transform, "", 0, 95));
            return popUp;
        }
    }
}

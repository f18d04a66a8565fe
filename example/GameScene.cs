using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        private static T Room<T>(Transform parent, TypeRooms type, float x) where T : Room
        {
            var go = Go(type.ToString(), parent, x, 0);
            return Add<T>(go, "_room", type,
                "initWall", "Wall" + type, "wall", Image("Wall", go.transform, null, 0, 40),
                "initFloor", "Floor" + type, "floor", Image("Floor", go.transform, null, 0, -60),
                "initObjectLeft", "Left" + type, "objectLeft", Image("ObjectLeft", go.transform, null),
                "initObjectright", "Right" + type, "objectRight", Image("ObjectRight", go.transform, null),
                "curveObject", Curve(0, 0, 0.5f, 0.2f, 1, 0));
        }

        private static void Game()
        {
            Camera();
            var manager = Go("GameManager");
            var grid = Add<Grid>(Go("Grid", null, 0, 60));
            var pivot = Go("PivotPix", null, 0, -40);

            var bocadillo = Go("Bocadillo", null, 35, 20);
            var bubble = Image("Bubble", bocadillo.transform, "bocadillo", active: false);
            Add<Bocadillo>(bocadillo, "bubble", bubble.gameObject, "icon", Image("Icon", bubble.transform, null));

            var stats = Go("UIPix", null, -60, 140);
            var fills = new List<BaseFill>();
            string[] names = { "Hunger", "Health", "Energy", "Happiness" };
            for (int i = 0; i < names.Length; i++)
            {
                var go = Go(names[i], stats.transform, i * 40, 0);
                fills.Add(Add<BaseFill>(go, "fill", Slider("Bar", go.transform, 0, -12), "button", Button("Icon", go.transform, names[i].ToLower())));
            }
            var uiPix = Add<UIPix>(stats, "hungry", fills[0], "heart", fills[1], "energy", fills[2], "happy", fills[3]);

            var bg = Go("BG");
            var bedroom = Room<Room>(bg.transform, TypeRooms.Bedroom, -180);
            var kitchen = Room<Room>(bg.transform, TypeRooms.Kitchen, 0);
            var playroom = Room<Room>(bg.transform, TypeRooms.Playroom, 180);
            var bathroom = Room<Room>(bg.transform, TypeRooms.Bathroom, 360);
            var sleep = Button<ActionUISwap>("Sleep", bedroom.transform, "sleep_off", 60, -110);
            Set(sleep, "spriteOn", Art.Sprite("sleep_on"));
            Set(sleep, "spriteOff", Art.Sprite("sleep_off"));
            var popos = new List<GameObject>();
            for (int i = 0; i < 4; i++) popos.Add(Image("Popo" + (i + 1), bathroom.transform, "popo", -60 + i * 40, -80, active: false).gameObject);
            var scroller = Add<BGScroller>(bg, "scrollObjects", new[] { bedroom, kitchen, playroom, bathroom }, "scrollSpeed", 900f);
            var actions = Add<BGActionsUI>(bg, "eat", Button("Eat", kitchen.transform, null, 0, -110),
                "eatLeft", Button("EatLeft", kitchen.transform, "arrow_left", -40, -110), "eatRight", Button("EatRight", kitchen.transform, "arrow_right", 40, -110),
                "eatText", Text("EatText", kitchen.transform, "", 0, -130), "game", Button("Game", playroom.transform, "game", -40, -110),
                "paseo", Button("Paseo", playroom.transform, "paseo", 40, -110), "clear", Button("Clear", bathroom.transform, "clear", 0, -110),
                "medicine", Button("Medicine", bathroom.transform, "medicine", 0, -110, active: false), "sleep", sleep);

            var ui = Go("UI");
            var contain = Go("Contain", ui.transform);
            var controller = Add<UIController>(ui, "bgActionUI", actions, "bgScroller", scroller,
                "evolve", Button("Evolve", contain.transform, "evolve", 70, 100), "shop", Button("Shop", contain.transform, "shop", 70, -140),
                "info", Button("Info", contain.transform, "info", -70, -140), "petPointTip", Button("PetPoints", contain.transform, "petpoints", 40, 100),
                "Contain", contain, "coins", Button("Coins", contain.transform, "coin", -70, 115), "gems", Button("Gems", contain.transform, "gem", 0, 115),
                "coinText", Text("CoinText", contain.transform, "", -55, 115), "gemText", Text("GemText", contain.transform, "", 15, 115),
                "starterPack", Button("StarterPack", contain.transform, "starter_pack", 70, 60), "garden", Button("Garden", contain.transform, "garden", 0, -140),
                "evolutionSlider", Slider("EvolutionBar", contain.transform, -30, 100), "minutesToEvolve", 30f);

            var popUps = Go("PopUps");
            Add<PopUpManager>(popUps, "parentOfPopUp", popUps.transform, "night", Prefabs.Night, "tripleGiftPopUp", Prefabs.TripleGift, "wonPopUpGame", Prefabs.Won,
                "popUpDualOption", Prefabs.Retry, "popUpDualOptionGemsEvolve", Prefabs.Dual, "popUpDualOptionBuy", Prefabs.Buy, "cardGame", Prefabs.CardGame,
                "paseo", Prefabs.Paseo, "infoPopUp", Prefabs.Info, "shopPopUp", Prefabs.Shop, "microPayPopUp", Prefabs.MicroPay,
                "starterPack", Prefabs.StarterPack, "letter", Prefabs.Letter);

            Notes();
            Sound();
            Particles();
            Add<ManagerShop>(Go("ManagerShop"), "food", Data.Foods, "furnitureData", Data.Furniture, "simpleObjects", Data.SimpleObjects);

            var tutorial = Go("Tutorial");
            Add<TutorialManager>(tutorial, "anim", Add<Animator>(Image("Pointer", tutorial.transform, "hand").gameObject));

            Add<GameManager>(manager, "evolutionTree", Data.Tree, "grid", grid, "uiController", controller, "pivotPix", pivot.transform,
                "bocadillo", bocadillo.GetComponent<Bocadillo>(), "explosion", Prefabs.Explosion, "uiPix", uiPix, "gifts", new[] { Prefabs.Gift },
                "timeToGift", 300, "coinsEarnedForGift", 10, "coinsEarnedForWonGame", 30, "coinEarnedForPair", 5, "PoposObject", popos,
                "bocadilloSad", Art.Sprite("sad"), "bocadilloClear", Art.Sprite("clean"), "zzz", Art.Sprite("zzz"));
        }

        // Coins fly from the pool to the coin counter.
        private static void Particles()
        {
            Add<PoolManager>(Go("PoolManager"), "heart", Prefabs.Heart, "pooledObjects", new[] { Prefabs.Coin });
            Add<ParticleManager>(Go("ParticleManager"), "curveX", Curve(0, 0, 0.5f, 0.5f, 1, 1), "curveY", Curve(0, 0, 0.3f, 0.3f, 0.6f, 0.6f, 1, 1),
                "standarEnd", Go("CoinsTarget", null, -70, 115).transform);
        }

        private static void Notes()
        {
            var notes = Go("NotesManager");
            var note = Text("Note", notes.transform, "", 0, 120, active: false);
            Add<NotesManager>(notes, "textNote", note, "spriteRenderer", Image("Background", note.transform, "note"));
        }
    }
}

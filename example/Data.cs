using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The game's data assets: shop items, the evolution tree and the pet prefabs.
    /// </summary>
    public static class Data
    {
        public static List<Food> Foods;
        public static List<Furniture> Furniture;
        public static List<ScriptableSimpleObject> SimpleObjects;
        public static List<GameObject> Pets;
        public static VALVAVEL_NodeGraph Tree;
        public static List<PlantPotScriptable> PlantPots;
        public static List<SeedScriptable> Seeds;

        public static void Make()
        {
            Foods = new List<Food>
            {
                Food("Bread", BaseObjects.Quality.Q1, TypeCoin.Soft, 5, 20, 10),
                Food("Aple", BaseObjects.Quality.Q1, TypeCoin.Soft, 3, 10, 5),
                Food("Carrot", BaseObjects.Quality.Q1, TypeCoin.Soft, 4, 15, 8),
                Food("Cake", BaseObjects.Quality.Q2, TypeCoin.Soft, 15, 30, 20),
                Food("Strawberry", BaseObjects.Quality.Q2, TypeCoin.Soft, 12, 25, 15),
                Food("Juice", BaseObjects.Quality.Q2, TypeCoin.Video, 0, 15, 10),
                Food("Sushi", BaseObjects.Quality.Q3, TypeCoin.hard, 2, 40, 30),
            };
            Furniture = new List<Furniture>();
            foreach (var room in new[] { TypeRooms.Bedroom, TypeRooms.Kitchen, TypeRooms.Playroom, TypeRooms.Bathroom })
            {
                Furniture.Add(Furni("Wall" + room, BaseObjects.TypeObject.Wall, room, BaseObjects.Quality.Q1, TypeCoin.Soft, 0));
                Furniture.Add(Furni("Floor" + room, BaseObjects.TypeObject.Floor, room, BaseObjects.Quality.Q1, TypeCoin.Soft, 0));
                Furniture.Add(Furni("Left" + room, BaseObjects.TypeObject.ObjectLeft, room, BaseObjects.Quality.Q1, TypeCoin.Soft, 0));
                Furniture.Add(Furni("Right" + room, BaseObjects.TypeObject.ObjectRight, room, BaseObjects.Quality.Q1, TypeCoin.Soft, 0));
            }
            Furniture.AddRange(new[]
            {
                Furni("WallFlowers", BaseObjects.TypeObject.Wall, TypeRooms.Bedroom, BaseObjects.Quality.Q2, TypeCoin.Soft, 20),
                Furni("WallStripes", BaseObjects.TypeObject.Wall, TypeRooms.Kitchen, BaseObjects.Quality.Q1, TypeCoin.Soft, 10),
                Furni("WallGold", BaseObjects.TypeObject.Wall, TypeRooms.Playroom, BaseObjects.Quality.Q3, TypeCoin.hard, 5),
                Furni("FloorWood", BaseObjects.TypeObject.Floor, TypeRooms.Bedroom, BaseObjects.Quality.Q1, TypeCoin.Soft, 10),
                Furni("FloorTiles", BaseObjects.TypeObject.Floor, TypeRooms.Bathroom, BaseObjects.Quality.Q2, TypeCoin.Soft, 20),
                Furni("FloorCarpet", BaseObjects.TypeObject.Floor, TypeRooms.Playroom, BaseObjects.Quality.Q3, TypeCoin.hard, 3),
                Furni("Lamp", BaseObjects.TypeObject.ObjectLeft, TypeRooms.Bedroom, BaseObjects.Quality.Q1, TypeCoin.Soft, 15),
                Furni("Plant", BaseObjects.TypeObject.ObjectLeft, TypeRooms.Kitchen, BaseObjects.Quality.Q2, TypeCoin.Soft, 25),
                Furni("Bed", BaseObjects.TypeObject.ObjectRight, TypeRooms.Bedroom, BaseObjects.Quality.Q2, TypeCoin.Soft, 30),
                Furni("Toybox", BaseObjects.TypeObject.ObjectRight, TypeRooms.Playroom, BaseObjects.Quality.Q1, TypeCoin.Soft, 20),
                Furni("Bathtub", BaseObjects.TypeObject.ObjectRight, TypeRooms.Bathroom, BaseObjects.Quality.Q3, TypeCoin.hard, 4),
            });
            SimpleObjects = new List<ScriptableSimpleObject>
            {
                Asset<ScriptableSimpleObject>("Medicine", "nameObject", "Medicine", "value", 20f),
                Asset<ScriptableSimpleObject>("MidSick", "nameObject", "MidSick", "value", 2.5f),
                Asset<ScriptableSimpleObject>("HightSick", "nameObject", "HightSick", "value", 5f),
            };

            var egg = Pet("Egg", "Egg", PixType.Age.Egg, 0, egg: true);
            var blob = Pet("Blob", "Blob", PixType.Age.Baby, 120);
            var puff = Pet("Puff", "Puff", PixType.Age.Baby, 120);
            var blobby = Pet("Blobby", "Blob", PixType.Age.Teen, 240);
            var puffy = Pet("Puffy", "Puff", PixType.Age.Teen, 240);
            var blobster = Pet("Blobster", "Blob", PixType.Age.Adult, 480);
            var star = Pet("Star", "Star", PixType.Age.Adult, 480, legend: true);
            var puffball = Pet("Puffball", "Puff", PixType.Age.Adult, 480);
            var cloud = Pet("Cloud", "Cloud", PixType.Age.Adult, 480);
            Pets = new List<GameObject> { egg, blob, puff, blobby, puffy, blobster, star, puffball, cloud };

            var nBlobster = Node(blobster, 1, q1: 0.2f);
            var nStar = Node(star, 0, q3: 1);
            var nPuffball = Node(puffball, 1, q2: 0.2f);
            var nCloud = Node(cloud, 0, q3: 1);
            var nBlobby = Node(blobby, 1, outputs: new[] { nBlobster, nStar });
            var nPuffy = Node(puffy, 1, outputs: new[] { nPuffball, nCloud });
            var nBlob = Node(blob, 1, q1: 0.5f, outputs: new[] { nBlobby });
            var nPuff = Node(puff, 1, q2: 0.5f, outputs: new[] { nPuffy });
            var nEgg = Node(egg, 1, outputs: new[] { nBlob, nPuff });
            var any = Asset<VALVAVEL_NodeAnyState>("AnyState");
            any.outputs.Add(nEgg);
            Tree = Asset<VALVAVEL_NodeGraph>("EvolutionTree", "anyNode", any);
            Tree.nodes.AddRange(new VALVAVEL_NodeBase[] { any, nEgg, nBlob, nPuff, nBlobby, nPuffy, nBlobster, nStar, nPuffball, nCloud });

            var levels = new List<PlantPotScriptable.LevelPlantPot>();
            int[] prices = { 50, 100, 200 };
            for (int i = 0; i < prices.Length; i++)
            {
                levels.Add(new PlantPotScriptable.LevelPlantPot
                {
                    level = i + 1, value = prices[i], reduceTimeToMaturePercent = 25 * i, incrementTimeToDiePercent = 50 * i,
                    spriteButtonShop = Art.Sprite("pot" + (i + 1) + "_icon"), realSprite = Art.Sprite("pot" + (i + 1))
                });
            }
            PlantPots = new List<PlantPotScriptable>
            {
                Asset<PlantPotScriptable>("PlantPot1", "nameID", "PlantPot1", "typeCoin", TypeCoin.Soft, "value", 50, "spriteButtonShop", Art.Sprite("pot1_icon"),
                    "realSprite", Art.Sprite("pot1"), "levels", levels)
            };
            Seeds = new List<SeedScriptable>
            {
                Seed("Carrot", BaseObjects.Quality.Q1, 10, 60, 30, 3),
                Seed("Carrot", BaseObjects.Quality.Q2, 20, 30, 60, 3),
                Seed("Strawberry", BaseObjects.Quality.Q1, 15, 90, 45, 2),
                Seed("Strawberry", BaseObjects.Quality.Q2, 30, 45, 90, 2),
            };
        }

        // A seed of a kind at a quality; the Q1 one gives the growth sprites, the fruit and its number.
        private static SeedScriptable Seed(string fruit, BaseObjects.Quality quality, int price, int minutesToRipen, int minutesToDie, int fruits)
        {
            string name = fruit.ToLower();
            var states = new List<SeedScriptable.SeedState>();
            foreach (var state in new[] { "sprout", "ripe", "dead" }) states.Add(new SeedScriptable.SeedState { state = Art.Sprite(name + "_" + state) });
            return Asset<SeedScriptable>(fruit + "Seed" + quality, "nameID", fruit + "Seed", "quality", quality, "typeCoin", TypeCoin.Soft, "value", price,
                "spriteButtonShop", Art.Sprite(name + "_seed_" + quality.ToString().ToLower()), "realSprite", Art.Sprite(name + "_basket"),
                "food", Foods.Find(f => f.nameID == fruit), "cuantityFruit", fruits, "minutesToMadure", minutesToRipen, "minutesToDie", minutesToDie, "states", states);
        }

        private static Food Food(string name, BaseObjects.Quality quality, TypeCoin coin, int price, float feed, float pet)
        {
            return Asset<Food>(name, "nameID", name, "typeObject", BaseObjects.TypeObject.Consumable, "quality", quality, "typeCoin", coin,
                "value", price, "spriteButtonShop", Art.Sprite(name.ToLower() + "_icon"), "realSprite", Art.Sprite(name.ToLower()), "feedPoint", feed, "petPoint", pet);
        }

        private static Furniture Furni(string name, BaseObjects.TypeObject type, TypeRooms room, BaseObjects.Quality quality, TypeCoin coin, int price)
        {
            float x = type == BaseObjects.TypeObject.ObjectLeft ? -50 : type == BaseObjects.TypeObject.ObjectRight ? 50 : 0;
            return Asset<Furniture>(name, "nameID", name, "typeObject", type, "typeRoom", room, "quality", quality, "typeCoin", coin, "value", price,
                "spriteButtonShop", Art.Sprite(name.ToLower() + "_icon"), "realSprite", Art.Sprite(name.ToLower(), 180, 160), "localPosition", new Vector3(x, -40, 0));
        }

        private static GameObject Pet(string name, string type, PixType.Age age, float minutesToEvolve, bool egg = false, bool legend = false)
        {
            var go = Go(name);
            BaseController controller = egg ? Add<BaseController>(go) : Add<PetController>(go);
            Set(go.GetComponent<SpriteRenderer>(), "m_Sprite", Art.Sprite(name.ToLower(), 48, egg ? 36 : 48));
            controller.data = new BaseController.PetData { pixType = new PixType { type = type, age = age }, photo = Art.Sprite(name.ToLower() + "_photo") };
            controller.isEgg = egg;
            controller.isLegend = legend;
            controller.TimeForAutoEvolve = minutesToEvolve;
            return go;
        }

        private static VALVAVEL_NodeState Node(GameObject pop, float probability, float q1 = 0, float q2 = 0, float q3 = 0, VALVAVEL_NodeState[] outputs = null)
        {
            var node = Asset<VALVAVEL_NodeState>(pop.name, "pop", pop, "probability", probability, "q1", q1, "q2", q2, "q3", q3);
            node.nodeName = pop.name;
            if (outputs != null) node.outputs.AddRange(outputs);
            return node;
        }
    }
}

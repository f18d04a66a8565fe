using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        // A pot the player owns has its type; an empty place has none until one is bought.
        private static PlantPot Pot(string name, string id, string type, float x)
        {
            var go = Go(name, null, x, -60);
            var pot = Button("Pot", go.transform, "pot_place");
            if (type.Length == 0) pot.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            var plant = Button("Plant", go.transform, null, 0, 30, active: false);
            return Add<PlantPot>(go, "id", id, "typeId", type, "actionPlantPot", pot, "actionPlant", plant,
                "pivotFruit1", Image("Fruit1", plant.transform, null, -8, 10), "pivotFruit2", Image("Fruit2", plant.transform, null, 8, 10));
        }

        private static void Garden()
        {
            Camera();
            Image("Background", null, "garden_background");
            var pots = new List<PlantPot> { Pot("PlantPot1", "pot1", "PlantPot1", -60), Pot("PlantPot2", "pot2", "", 0), Pot("PlantPot3", "pot3", "", 60) };
            Add<GameManagerGarden>(Go("GameManagerGarden"), "plantPots", pots);
            Add<ManagerShopGarden>(Go("ManagerShopGarden"), "plantPotScriptables", Data.PlantPots, "seedScriptables", Data.Seeds);
            var popUps = Go("PopUps");
            Add<PopUpManagerGarden>(popUps, "parentOfPopUp", popUps.transform, "dualOption", Prefabs.Dual, "seedPopUp", Prefabs.Seeds, "microPayPopUp", Prefabs.MicroPay);
            var ui = Go("UI");
            Add<UIGarden>(ui, "coinText", Text("CoinText", ui.transform, "", -55, 115), "gemText", Text("GemText", ui.transform, "", 15, 115),
                "coinsButton", Button("Coins", ui.transform, "coin", -70, 115), "gemsButton", Button("Gems", ui.transform, "gem", 0, 115),
                "goBack", Button("GoBack", ui.transform, "back", -70, -140));
            var reward = Go("RewardInfo", null, 0, 60);
            Add<RewardInfo>(reward, "rewardInfo", Image("Reward", reward.transform, null), "text", Text("Text", reward.transform, "", 0, -20));
            Notes();
            Sound();
            Particles();
        }
    }
}

/*
 * Singleton lookup of plant pot and seed assets from inspector lists by nameID; seeds also match
 * on quality tier, defaulting to Q1, and a failed lookup returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagerShopGarden : Singleton<ManagerShopGarden>
{
    [SerializeField] private List<PlantPotScriptable> plantPotScriptables = default;
    [SerializeField] private List<SeedScriptable> seedScriptables = default;

    public PlantPotScriptable GetPlantPot(string typePlantPot)
    {
        return plantPotScriptables.Find(x => x.nameID == typePlantPot);
    }

    public SeedScriptable GetSeed(string id, BaseObjects.Quality tier = BaseObjects.Quality.Q1)
    {
        return seedScriptables.Find(x => x.nameID == id && x.quality == tier);
    }
}

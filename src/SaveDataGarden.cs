/*
 * Serializable garden save state: a list of pots, each holding an id, type, level and an optional
 * Seed with its ripe time and death time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveDataGarden {

    public List<PlantPotData> plantPots = new List<PlantPotData>();

}

[Serializable]
public class PlantPotData {

    public string name;
    public string id;
    public string typePlantPot;
    public int level;
    public Seed seed;

    public PlantPotData(string id, string typePlantPot) {
        this.id = id;
        this.typePlantPot = typePlantPot;
        level = 1;
    }
}

[Serializable]
public class Seed {

    public string idType;
    public DateTime timeBorn;
    public DateTime timeToDie;

    public Seed(SeedScriptable seed, PlantPotScriptable.LevelPlantPot plantPotLevel) {
        idType = seed.nameID;
        // Dividing by 100f keeps the percentage fractional. For example, minutesToMadure 60 with
        // reduce 25 gives 60 - 0.25 x 60 = 45 minutes. With minutesToDie 30 and increment 50, 30 +
        // 15 = 45, so timeToDie is 90 minutes from now.
        float minutesToMadure = seed.minutesToMadure - (plantPotLevel.reduceTimeToMaturePercent / 100f) * seed.minutesToMadure;
        this.timeBorn = UnbiasedTime.Instance.Now().AddMinutes(minutesToMadure);
        this.timeToDie = timeBorn.AddMinutes(seed.minutesToDie + (plantPotLevel.incrementTimeToDiePercent / 100f) * seed.minutesToDie);
    }

}

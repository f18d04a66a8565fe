/*
 * Describes a pot type as a list of levels. Entry i stands for pot level i + 1, its value is the
 * price charged to reach that level, and its two percentages scale a seed's ripening and dying
 * times.
 */
using System;
using System.Collections.Generic;
using SubjectNerd.Utilities;
using UnityEngine;

[CreateAssetMenu(menuName = "Item/Garden/PlantPot", fileName = "PlantPot")]
[Serializable]
public class PlantPotScriptable : BaseObjects {

    [Serializable]
    public class LevelPlantPot {
        public int level;
        public int value;
        public int reduceTimeToMaturePercent;
        public int incrementTimeToDiePercent;
        public Sprite spriteButtonShop;
        public Sprite realSprite;
    }

    [Reorderable("Level", true, false)]
    public List<LevelPlantPot> levels;

}

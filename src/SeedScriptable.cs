/*
 * Defines a seed type: the food and amount a harvest yields, the base minutes to ripen and to die,
 * and growth sprites read by index 0, 1 and 2.
 */
using System.Collections.Generic;
using SubjectNerd.Utilities;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Item/Garden/Seed", fileName = "Seed")]
[Serializable]
public class SeedScriptable : BaseObjects {

    [Serializable]
    public class SeedState {
        public Sprite state;
    }

    public Food food;
    public int cuantityFruit;
    public int minutesToMadure;
    public int minutesToDie;

    [Reorderable("Crecimiento", true, false)]
    public List<SeedState> states;

}

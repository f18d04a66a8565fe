/*
 * Runs one garden pot. SetData restores the level, type and any planted seed from save data,
 * LevelUp charges the next level's price, and PlantSeed starts a new Seed. The SetStateSeed
 * coroutine moves a seed through growing, ripe and dead sprites, checking the unbiased clock once
 * per second. Tapping a ripe plant harvests it and tapping a dead one clears it. Each change is
 * copied into the BlackBoard garden entry whose id matches this pot's id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlantPot : MonoBehaviour {

    [SerializeField]
    private string id;
    [SerializeField]
    private string typeId;
    [SerializeField]
    private ActionUI actionPlantPot;
    [SerializeField]
    private ActionUI actionPlant;
    [SerializeField]
    private SpriteRenderer pivotFruit1;
    [SerializeField]
    private SpriteRenderer pivotFruit2;
    /// <summary>
    /// 1-based: level 1 uses levels[0] of the pot's scriptable.
    /// </summary>
    private int level;
    private Seed seed;

    public string GetId {
        get {
            return id;
        }
    }

    public string GetTypePlantPot {
        get {
            return typeId;
        }
    }

    public int Level {
        get {
            return level;
        }
    }

    private void OnEnable()
    {
        actionPlantPot.onClickUp += OnPlantPotTouched;
    }

    /// <summary>
    /// Removes every handler on both buttons, including the one the coroutine added, but OnEnable
    /// re-adds only the pot tap. Unity also stops coroutines when the object is deactivated; only
    /// SetData or PlantSeed start SetStateSeed again.
    /// </summary>
    private void OnDisable() {
        actionPlantPot.ClearSubscriptions();
        actionPlant.ClearSubscriptions();
    }

    private void OnPlantPotTouched(Vector3 position, ActionUI obj) {
        PopUpManagerGarden.Instance.OpenSeedsShop(OnClose, this);
    }

    private void OnClose() {
        Debug.Log("Cerrado.");
    }

    public void SetData(PlantPotData data, PlantPotScriptable scriptableData) {
        level = data.level;
        typeId = data.typePlantPot;
        UpdatePlantPotSprite(scriptableData);
        seed = data.seed;

        if (seed != null) {
            StartCoroutine(SetStateSeed());
        }
    }

    private void UpdatePlantPotSprite(PlantPotScriptable scriptableData) {
        Sprite sprite = scriptableData.levels[level - 1].realSprite;
        actionPlantPot.SetSprite(sprite, null);
        actionPlantPot.GetSpriteRenderer.color = Color.white;
    }

    /// <summary>
    /// An unknown type resets the pot to PlantPot1 at level 1 and charges levels[0].value.
    /// Otherwise it charges levels[level], which is the next level's entry. For example, at level 2
    /// with three entries it charges levels[2].value and moves to level 3; at level 3 it returns
    /// false and charges nothing.
    /// </summary>
    public bool LevelUp() {
        PlantPotScriptable scriptable = ManagerShopGarden.Instance.GetPlantPot(GetTypePlantPot);
        
        if (scriptable == null) {
            level = 1;
            scriptable = ManagerShopGarden.Instance.GetPlantPot("PlantPot1");
            BlackBoard.Instance.SetCoins(scriptable.typeCoin, -scriptable.levels[0].value);
            typeId = "PlantPot1";
            BlackBoard.Instance.saveDataGarden.plantPots.Find(x => x.id == id).typePlantPot = typeId;
            UpdatePlantPotSprite(scriptable);
            return true;
        } else if (scriptable != null && level < scriptable.levels.Count) {
            BlackBoard.Instance.SetCoins(scriptable.typeCoin, -scriptable.levels[level].value);
            level++;
            BlackBoard.Instance.saveDataGarden.plantPots.Find(x => x.id == id).level = level;
            UpdatePlantPotSprite(scriptable);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Refuses when a seed is already planted; the growth times use the current level entry,
    /// levels[level - 1].
    /// </summary>
    public bool PlantSeed(SeedScriptable seed) {
        if (this.seed == null) {
            PlantPotScriptable plantPotData = ManagerShopGarden.Instance.GetPlantPot(GetTypePlantPot);
            this.seed = new Seed(seed, plantPotData.levels[level - 1]);

            BlackBoard.Instance.saveDataGarden.plantPots.Find(x => x.id == id).seed = this.seed;

            StartCoroutine(SetStateSeed());
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Needs states to hold at least three entries: 0 growing, 1 ripe, 2 dead. Each loop checks the
    /// time before waiting, so a change can show up to about a second late, and a seed loaded past
    /// its times skips straight to the matching state.
    /// </summary>
    private IEnumerator SetStateSeed() {
        WaitForSeconds wait = new WaitForSeconds(1f);

        if (this.seed != null) {
            actionPlant.gameObject.SetActive(true);
            SeedScriptable scriptableSeed = ManagerShopGarden.Instance.GetSeed(seed.idType, BaseObjects.Quality.Q1);
            actionPlant.SetSprite(scriptableSeed.states[0].state, null);

            TimeSpan timeDistance = seed.timeBorn - UnbiasedTime.Instance.Now();

            while (timeDistance.Ticks > 0) {
                timeDistance = seed.timeBorn - UnbiasedTime.Instance.Now();
                yield return wait;
            }

            pivotFruit1.sprite = scriptableSeed.food.spriteButtonShop;
            pivotFruit2.sprite = scriptableSeed.food.spriteButtonShop;
            actionPlant.SetSprite(scriptableSeed.states[1].state, null);
            // Harvest is possible only between timeBorn and timeToDie; after that this handler is
            // swapped for the dead-plant handler.
            actionPlant.onClickUp += OnPlantPressed;

            timeDistance = seed.timeToDie - UnbiasedTime.Instance.Now();

            while (timeDistance.Ticks > 0) {
                timeDistance = seed.timeToDie - UnbiasedTime.Instance.Now();
                yield return wait;
            }

            pivotFruit1.sprite = null;
            pivotFruit2.sprite = null;
            actionPlant.onClickUp -= OnPlantPressed;
            actionPlant.SetSprite(scriptableSeed.states[2].state, null);
            actionPlant.onClickUp += OnPlantPressedDie;
        }
    }

    private void OnPlantPressed(Vector3 position, ActionUI obj) {
        Debug.Log("Recolectando");

        SeedScriptable scriptableSeed = ManagerShopGarden.Instance.GetSeed(seed.idType, BaseObjects.Quality.Q1);

        BlackBoard.Instance.SetFoodStore(scriptableSeed.food.nameID, scriptableSeed.cuantityFruit);

        Singleton<RewardInfo>.Instance.Init(scriptableSeed.realSprite, "+" + scriptableSeed.cuantityFruit);
        CleatPlant();
        pivotFruit1.sprite = null;
        pivotFruit2.sprite = null;
    }

    private void OnPlantPressedDie(Vector3 position, ActionUI obj) {
        Debug.Log("Limpiando la planta muerta");
        CleatPlant();
    }

    /// <summary>
    /// StopAllCoroutines ends SetStateSeed so that it cannot re-add a handler after
    /// ClearSubscriptions; it stops every coroutine on this component.
    /// </summary>
    private void CleatPlant() {
        seed = null;
        BlackBoard.Instance.saveDataGarden.plantPots.Find(x => x.id == id).seed = null;
        actionPlant.gameObject.SetActive(false);
        StopAllCoroutines();
        actionPlant.ClearSubscriptions();
    }

}

/*
 * Holds the live pet save and the garden save, read from SaveGame when the asset is enabled, and
 * reports changes through events. Each changer updates saveData, then raises the matching event
 * with the new value. Only Save and SaveGarden call SaveGame.Save, so changes stay in memory until
 * one of them runs. LoadScene switches scenes at once or, after a delay, through a throwaway
 * loader object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// The live save and the events raised when it changes. Both saves are read when the BlackBoard is made.
/// </summary>
[CreateAssetMenu(menuName = "BlackBoard", fileName = "BlackBoard")]
public class BlackBoard : SingletonScriptableObject<BlackBoard>
{
    public LoadingScreen loadingPopUp;
    [SerializeField] private AudioMixer audioMixer;

    public SaveData saveData;
    public SaveDataGarden saveDataGarden;

    public event Action<double> onCoinsChanged;
    public event Action<double> onGemsChanged;
    public event Action<float> onHungryChanged;
    public event Action<float> onHappyChanged;
    public event Action<float> onEnergyChanged;
    public event Action<float> onHeartChanged;
    public event Action<List<FoodStored>> onFoodStoreChanged;
    public event Action<bool> onSleepChanged;
    public event Action<bool> onSickStateChanged;

    private void OnEnable()
    {
        saveData = SaveGame.Load<SaveData>();
        saveDataGarden = SaveGame.Load<SaveDataGarden>();
        if (audioMixer != null)
        {
            // The stored mute setting is applied at load only when a mixer is assigned.
            AudioMixerManager.Mute(audioMixer, saveData.soundMuted);
        }
    }

    public void Save()
    {
        SaveGame.Save(saveData);
    }

    public void SaveGarden()
    {
        SaveGame.Save(saveDataGarden);
    }

    public void LoadScene(string scene, float delay)
    {
        // A zero or negative delay loads the scene at once.
        if (delay <= 0)
        {
            SceneManager.LoadScene(scene);
            return;
        }
        // A ScriptableObject cannot run coroutines, so a new GameObject carries the timed load; as
        // an object of the current scene, it goes away with that scene.
        var loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        loader.StartCoroutine(loader.Load(scene, delay));
    }

    public double GetCoins(TypeCoin type)
    {
        switch (type)
        {
            case TypeCoin.Soft:
                return saveData.coins;
            case TypeCoin.hard:
                return saveData.gems;
            // Any other coin type reads as 0.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Adds the amount (a negative one pays) to coins (Soft) or gems (hard).
    /// </summary>
    public void SetCoins(TypeCoin type, double amount)
    {
        // Types other than Soft and hard change nothing and raise no event.
        if (type == TypeCoin.Soft)
        {
            saveData.coins += amount;
            if (onCoinsChanged != null) onCoinsChanged(saveData.coins);
        }
        else if (type == TypeCoin.hard)
        {
            saveData.gems += amount;
            if (onGemsChanged != null) onGemsChanged(saveData.gems);
        }
    }

    public void ChangeHungry(float delta)
    {
        // The delta is added as given, so 95 plus 10 stores 105; listeners receive the new total.
        saveData.dataPix.hungry += delta;
        if (onHungryChanged != null) onHungryChanged(saveData.dataPix.hungry);
    }

    public void ChangeHappy(float delta)
    {
        saveData.dataPix.happy += delta;
        if (onHappyChanged != null) onHappyChanged(saveData.dataPix.happy);
    }

    public void ChangeEnergy(float delta)
    {
        saveData.dataPix.energy += delta;
        if (onEnergyChanged != null) onEnergyChanged(saveData.dataPix.energy);
    }

    public void ChangePixPoint(float points, float limit)
    {
        // The result is capped at the limit: 90 points plus 20 with limit 100 stores 100, and a
        // value already above the limit drops to it.
        saveData.dataPix.pixPoint = Math.Min(saveData.dataPix.pixPoint + points, limit);
    }

    public void ChangeQualitisPercents(BaseObjects.Quality quality)
    {
        switch (quality)
        {
            case BaseObjects.Quality.Q1:
                saveData.dataPix.foodQ1++;
                break;
            case BaseObjects.Quality.Q2:
                saveData.dataPix.foodQ2++;
                break;
            case BaseObjects.Quality.Q3:
                saveData.dataPix.foodQ3++;
                break;
        }
    }

    /// <summary>
    /// Changes the count of that food in the store; a food bought first gets an entry and one at 0 loses it.
    /// </summary>
    public void SetFoodStore(string nameID, int delta)
    {
        var store = saveData.foodStored;
        // Entries match by name; only the first match is changed.
        int index = store.FindIndex(x => x.name == nameID);
        if (index < 0)
        {
            // A missing food with a zero or negative delta is not added.
            if (delta > 0)
            {
                store.Add(new FoodStored(nameID, delta));
            }
        }
        else
        {
            // The changed entry is written back at its index. Count 2 with delta -3 falls to -1,
            // so the entry is removed.
            FoodStored food = store[index];
            food.cantidad += delta;
            if (food.cantidad > 0)
            {
                store[index] = food;
            }
            else
            {
                store.RemoveAt(index);
            }
        }
        // The event is raised on every call, even when the store did not change.
        if (onFoodStoreChanged != null) onFoodStoreChanged(store);
    }

    public void SetSleep(bool sleeping)
    {
        saveData.sleeping = sleeping;
        if (onSleepChanged != null) onSleepChanged(sleeping);
    }

    public void SetSickState(bool sick)
    {
        saveData.dataPix.sick = sick;
        if (onSickStateChanged != null) onSickStateChanged(sick);
    }

    /// <summary>
    /// Sets all four stats to 100 and raises each event; this is the only place that raises
    /// onHeartChanged.
    /// </summary>
    public void RefillDataPix()
    {
        saveData.dataPix.hungry = 100;
        saveData.dataPix.happy = 100;
        saveData.dataPix.heart = 100;
        saveData.dataPix.energy = 100;
        if (onHungryChanged != null) onHungryChanged(100);
        if (onHappyChanged != null) onHappyChanged(100);
        if (onHeartChanged != null) onHeartChanged(100);
        if (onEnergyChanged != null) onEnergyChanged(100);
    }

    public void Mute()
    {
        // Flips the saved setting and applies it to the mixer right away.
        saveData.soundMuted = !saveData.soundMuted;
        AudioMixerManager.Mute(audioMixer, saveData.soundMuted);
    }

    private class SceneLoader : MonoBehaviour
    {
        public IEnumerator Load(string scene, float delay)
        {
            yield return new WaitForSeconds(delay);
            SceneManager.LoadScene(scene);
        }
    }
}

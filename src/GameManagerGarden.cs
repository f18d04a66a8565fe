/*
 * Links each plant pot in the scene to its saved record by id, creating a record with the pot's
 * own type when none exists yet. The saved type then selects a shop pot definition, and the pot
 * gets its data only when one is found. The garden and the main save are both written when the
 * component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameManagerGarden : Singleton<GameManagerGarden>
{
    [SerializeField]
    private List<PlantPot> plantPots;

    void Start()
    {
        var save = SingletonScriptableObject<BlackBoard>.Instance;
        foreach (var p in plantPots)
        {
            if (!save.saveDataGarden.plantPots.Exists(x => x.id == p.GetId))
            {
                var plant = new PlantPotData(p.GetId, p.GetTypePlantPot);
                save.saveDataGarden.plantPots.Add(plant);
            }

            var plantData = save.saveDataGarden.plantPots.Find(x => x.id == p.GetId);

            // The type comes from the saved record, so it can differ from the pot's scene type
            // once it has been saved.
            var plantSo = Singleton<ManagerShopGarden>.Instance.GetPlantPot(plantData.typePlantPot);

            if (plantSo != null)
            {
                p.SetData(plantData, plantSo);
                Debug.Log("Hueco activo");
            }
            else
            {
                Debug.Log("Hueco vacio");
            }

        }
    }

    void OnDisable()
    {
        SingletonScriptableObject<BlackBoard>.Instance.SaveGarden();
        SingletonScriptableObject<BlackBoard>.Instance.Save();
    }
}

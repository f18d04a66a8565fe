/*
 * Shop catalogue singleton holding food, furniture and simple object assets from the inspector.
 * Awake merges food and furniture into one list for lookups by nameID; simple objects are looked
 * up by nameObject on their own. Lookups return null when nothing matches, except furniture data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagerShop : Singleton<ManagerShop> {

    [SerializeField] List<Food> food;
    [SerializeField] List<Furniture> furnitureData;
    [SerializeField] List<ScriptableSimpleObject> simpleObjects;
    List<BaseObjects> allObjects;

    Timer shopTimer;

    public List<Food> Food { get { return food; } }
    public List<Furniture> FurnitureData { get { return furnitureData; } }
    public List<ScriptableSimpleObject> SimpleObjects { get { return simpleObjects; } }
    public List<BaseObjects> AllObjects { get { return allObjects; } }

    /// <summary>
    /// allObjects holds food then furniture; simple objects are not in it, so GetObject cannot find
    /// them.
    /// </summary>
    void Awake() {
        allObjects = new List<BaseObjects>();
        foreach (var item in food)
        {
            allObjects.Add(item);
        }
        foreach (var item in furnitureData)
        {
            allObjects.Add(item);
        }
    }

    public ScriptableSimpleObject GetSimpleObject(string name)
    {
        return simpleObjects.Find(x => x.nameObject == name);
    }

    public BaseObjects GetObject(string name)
    {
        return allObjects.Find(x => x.nameID == name);
    }

    public Food GetFood(string name){
        return food.Find(x => x.nameID == name);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the index is 0 to Count-1; an empty food
    /// list throws.
    /// </summary>
    public BaseObjects GetRandomFood() {
        return food[Random.Range(0, food.Count)];
    }

    public Furniture GetFurnitureData(string name) {
        // Never returns null: an unknown name yields a new empty Furniture instance.
        return furnitureData.Find(x => x.nameID == name) ?? ScriptableObject.CreateInstance<Furniture>();
    }

    public List<Furniture> GetTypeFurnituresData(BaseObjects.TypeObject type) {
        return furnitureData.FindAll(x => x.typeObject == type);
    }
}

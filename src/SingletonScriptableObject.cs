using UnityEngine;

/// <summary>
/// The one asset of T in Resources, or a new instance when there is none.
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T[] assets = Resources.LoadAll<T>("");
                instance = assets.Length > 0 ? assets[0] : CreateInstance<T>();
            }
            return instance;
        }
    }
}

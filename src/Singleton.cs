using UnityEngine;

/// <summary>
/// The live T of the loaded scenes. A scene change that destroyed the old one finds the new one, and a new
/// GameObject gets a T when the scenes hold none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }
}

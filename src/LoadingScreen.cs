/*
 * Shows a loading overlay by cloning itself and hides it by destroying that clone; the clone
 * persists across scene loads.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

    private LoadingScreen instance;

    public void ShowLoading() {
        instance = Instantiate(this);
    }

    public void HideLoading() {
        if (instance != null) {
            Destroy(instance.gameObject);
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}

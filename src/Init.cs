/*
 * Boot sequence. It requests Android runtime permissions and logs each result. It then starts the
 * Firebase manager and the FB manager strictly one after the other, polling each Initialized flag
 * once per frame, and finally picks the first scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Init : MonoBehaviour
{

    IEnumerator Start()
    {
        AndroidRuntimePermissions.Permission[] results = AndroidRuntimePermissions.RequestPermissions(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.INTERNET", "android.permission.ACCESS_NETWORK_STATE", "android.permission.VIBRATE"});
        foreach (AndroidRuntimePermissions.Permission permission in results)
        {
            if (permission == AndroidRuntimePermissions.Permission.Granted)
            {
                // Usuario ha concedido el permiso
                Debug.Log("We have permission." + permission);
            }
            else
            {
                // No ha concedido el permiso
                Debug.Log("Permission state: " + permission);
            }
        }

        // BlackBoard.Instance is read before the managers start; its saveData is checked only
        // after both report ready.
        var blackBoard = BlackBoard.Instance;
        FireBaseManager.Instance.Init();
        while (!FireBaseManager.Instance.Initialized) {
            yield return null;
        }
        FBManager.Instance.Init();
        while (!FBManager.Instance.Initialized) {
            yield return null;
        }

        // A finished tutorial leads to MainMenu, otherwise to the Game scene; both calls pass 2f
        // to LoadScene.
        if (blackBoard.saveData.tutorialComplete) {
            BlackBoard.Instance.LoadScene("MainMenu", 2f);
        } else {
            BlackBoard.Instance.LoadScene("Game", 2f);
        }
    }

}

/*
 * Puts an auth helper and a database helper behind one Unity singleton that persists across
 * scenes. Awake creates both helpers. Init checks the Firebase dependencies and, when they are not
 * available, tries to fix them asynchronously before calling Run. Run starts auth and subscribes
 * to its login events, so a completed login opens the database with the signed-in user. The
 * Facebook sign-in methods pass WriteUserDB as the callback that stores the user record, and the
 * other public methods forward house, like and ID queries to the database helper.
 */
using UnityEngine;
using System;
using System.Collections;
using Firebase;
using Firebase.Database;

//Es la clase base de FireBase. Se encarga de la inicialización de los managers
public class FireBaseManager : Singleton<FireBaseManager>
{
    private FireBaseAuthManager fbauth;
    private FireBaseDataBaseManager fbDataBase; 

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    public User user { get { return fbDataBase.CurrentUser;  } set { fbDataBase.CurrentUser = value; } }
    /// <summary>
    /// Set to true only inside Run, so it stays false when the dependencies cannot be resolved.
    /// </summary>
    public bool Initialized { get; set; }
    public void Init()
    {
        dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    Run();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            Run();
        }
    }
    private void Run()
    {
        fbauth.Init();
        fbauth.onLoginComplete += ConnectDB;
        fbauth.onLoginCancel += ConnectCancel;
        fbauth.onLoginError += ConnectError;
        Initialized = true;
    }

    public void SignInFacebookAndLinkAcount(string tockenFB)
    {
        fbauth.SignInFacebookAndLinkAcount(tockenFB, WriteUserDB);
    }

    public void SignInFacebook(string tockenFB)
    {
        fbauth.SignInFacebook(tockenFB,WriteUserDB);
    }

    public void GetConnectionAsync(Action<string> onGetConnection)
    {
        StartCoroutine(GetConnection(onGetConnection));
    }

    /// <summary>
    /// Checks the login every 0.5 real seconds, ignoring timeScale, for at most 10 seconds. If the
    /// user is already logged in, it reports "Completed" at once. Otherwise, after 20 waits the
    /// time reaches 10 and it reports "TimeOut".
    /// </summary>
    private IEnumerator GetConnection(Action<string> onGetConnection)
    {
        bool complete = true;
        float time = 0;
        while(!fbauth.isLoged)
        {
            if (time >= 10)
            {
                complete = false;
                break;
            }
            yield return new WaitForSecondsRealtime(0.5f);
            time += 0.5f;
        }
        if (complete)
        {
            onGetConnection("Completed");
        }
        else
        {
            onGetConnection("TimeOut");
        }
    }

    public void WriteUserDB()
    {
        // Stores the auth user along with whether Facebook currently reports a login.
        fbDataBase.WriteUser(fbauth.user, Facebook.Unity.FB.IsLoggedIn);
    }

    public void GetHouseOfFriend(string fbID, Action onFail)
    {
        fbDataBase.GetHouseOfFriend(fbID, onFail);
    }

    public void GetRandomHouse()
    {
        fbDataBase.GetRandomHouse();
    }

    public void GetLike(string userId,Action<bool> onGet)
    {
        fbDataBase.GetLikes(userId, onGet);
    }

    /// <summary>
    /// Lets only one like increment be pending at a time. Calls made meanwhile are dropped and
    /// their onSet is never invoked.
    /// </summary>
    private bool settingLikes = false;
    public void SetLike(string userId, Action<bool> onSet)
    {
        if (!settingLikes)
        {
            settingLikes = true;
            // The flag is cleared only after onSet has run.
            fbDataBase.IncrementSocialLikes(userId, (bool b) => { onSet(b);settingLikes = false; });
        }
    }

    public DatabaseReference GetSocialTableReference(string userId)
    {
        return fbDataBase.GetSocialTableReference(userId);
    }

    public void GetIDofFBID(string fbID, Action<string> onComplete, Action onFail)
    {
        fbDataBase.GetIDbyFBID(fbID, onComplete, onFail);
    }
    private void Awake()
    {
        fbauth = new FireBaseAuthManager();
        fbDataBase = new FireBaseDataBaseManager();
        // Keeps the helpers, and any database state, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    private void ConnectDB()
    {
        // The database is opened only after a completed login, using the auth helper's user.
        fbDataBase.Init(fbauth.user);
    }

    private void ConnectCancel()
    {
        Debug.Log("Connection canceled");
    }
    private void ConnectError()
    {
        Debug.Log("Connection failed");
    }
}

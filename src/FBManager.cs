/*
 * Wraps the Facebook SDK for the player's account. Init marks the manager initialized at once when
 * the SDK already is, and otherwise from the SDK's init callback. Login asks for profile and
 * friends permissions, hands the current access token to FireBaseManager on success, and reports
 * the result to the caller either way. GetFriends and GetPicture send Graph API requests and turn
 * the replies into a friend list and a centred sprite.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The Facebook account: login (then the Firebase sign-in with its token), friends and their pictures.
/// </summary>
public class FBManager : Singleton<FBManager>
{
    public bool Initialized { get; private set; }

    private void Awake()
    {
        // Keeps the manager across scene loads, so Initialized and the login outlive the scene
        // that created it.
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            Initialized = true;
            return;
        }
        FB.Init(() =>
        {
            FB.ActivateApp();
            Initialized = true;
        });
    }

    public void Login(Action<ILoginResult> onLogin)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            if (FB.IsLoggedIn)
            {
                Singleton<FireBaseManager>.Instance.SignInFacebookAndLinkAcount(AccessToken.CurrentAccessToken.TokenString);
            }
            else
            {
                Debug.Log("Facebook login cancelled");
            }
            // Runs on success and on cancel alike; the Firebase sign-in started above may still be
            // pending.
            onLogin(result);
        });
    }

    public void LogOut(Action onLogOut)
    {
        FB.LogOut();
        onLogOut();
    }

    /// <summary>
    /// Each friend is a dictionary with "first_name" and "id"; none when not logged in.
    /// </summary>
    public void GetFriends(Action<IList<object>> onFriends)
    {
        FB.API("/me/friends", HttpMethod.GET, result =>
        {
            object data;
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary.TryGetValue("data", out data))
            {
                onFriends((IList<object>)data);
            }
            else
            {
                // An error, or a reply without data, yields an empty list, so the caller gets a
                // list rather than nothing.
                onFriends(new List<object>());
            }
        });
    }

    public void GetPicture(string id, Action<Sprite> onPicture)
    {
        FB.API("/" + id + "/picture?type=square&height=128&width=128", HttpMethod.GET, result =>
        {
            if (result.Texture != null)
            {
                onPicture(Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f)));
            }
        });
    }
}

/*
 * Signs the player in to Firebase and keeps the signed-in user. Every sign-in path ends in
 * OnSignIn, which sets user and isLoged and then calls back: the anonymous one from Init, and the
 * Facebook one through link or credential. A Facebook link needs a user from an earlier sign-in;
 * without one it signs in with the Facebook credential directly.
 */
using System;
using System.Threading.Tasks;
using Firebase.Auth;
using Firebase.Extensions;
using UnityEngine;

/// <summary>
/// Signs the player in to Firebase: anonymously at start, then with the Facebook account when there is one.
/// </summary>
public class FireBaseAuthManager
{
    public event Action onLoginComplete;
    public event Action onLoginCancel;
    public event Action onLoginError;

    private FirebaseAuth auth;

    public bool isLoged { get; private set; }
    public FirebaseUser user { get; private set; }

    public void Init()
    {
        auth = FirebaseAuth.DefaultInstance;
        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(task => OnSignIn(task, null));
    }

    /// <summary>
    /// Links the Facebook account to the player; an account already linked to another player signs in as
    /// that player instead.
    /// </summary>
    public void SignInFacebookAndLinkAcount(string tokenFB, Action onComplete)
    {
        if (user == null)
        {
            SignInFacebook(tokenFB, onComplete);
            return;
        }
        user.LinkWithCredentialAsync(FacebookAuthProvider.GetCredential(tokenFB)).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Link failed: " + task.Exception.GetBaseException().Message);
                // A failed link falls back to a plain credential sign-in, which replaces user with
                // that account's player.
                SignInFacebook(tokenFB, onComplete);
                return;
            }
            OnSignIn(task, onComplete);
        });
    }

    public void SignInFacebook(string tokenFB, Action onComplete)
    {
        auth.SignInWithCredentialAsync(FacebookAuthProvider.GetCredential(tokenFB)).ContinueWithOnMainThread(task => OnSignIn(task, onComplete));
    }

    private void OnSignIn(Task<FirebaseUser> task, Action onComplete)
    {
        if (task.IsCanceled)
        {
            if (onLoginCancel != null) onLoginCancel();
            return;
        }
        if (task.IsFaulted)
        {
            Debug.LogError("Sign in failed: " + task.Exception.GetBaseException().Message);
            if (onLoginError != null) onLoginError();
            return;
        }
        user = task.Result;
        isLoged = true;
        Debug.Log("Signed in: " + user.UserId);
        // A caller's callback takes the place of onLoginComplete, so the event fires only for
        // sign-ins without one, such as Init's anonymous sign-in.
        if (onComplete != null)
        {
            onComplete();
        }
        else if (onLoginComplete != null)
        {
            onLoginComplete();
        }
    }
}

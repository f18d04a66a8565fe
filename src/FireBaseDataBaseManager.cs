/*
 * Reads and writes the player's record and the social counters in the Realtime Database. Init
 * takes the root reference and writes the record. The static UserID it sets is the key that every
 * later like, view and lookup uses for the player. Views and likes go up by reading the counter
 * and writing it back plus one, and likes do so only when likedBy holds no mark for the player.
 * Opening a house loads the Social scene and, once that scene is loaded, passes the user's node to
 * GameSocialManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's record and the social table (views, likes) in the Realtime Database: users/{id},
/// social/{id} and facebook/{facebook id} = id.
/// </summary>
public class FireBaseDataBaseManager
{
    public const string viewsKey = "views";
    public const string likesKey = "likes";
    private const string usersKey = "users";
    private const string socialKey = "social";
    private const string facebookKey = "facebook";
    private const string likedByKey = "likedBy";

    /// <summary>
    /// Static, so every instance and caller shares the signed-in player's key.
    /// </summary>
    public static string UserID;

    private DatabaseReference root;
    private User currentUser;

    public User CurrentUser
    {
        get { return currentUser; }
        set
        {
            currentUser = value;
            if (root != null && value != null)
            {
                // Replaces the whole users/{UserID} node with the serialized record; nothing is
                // written before Init sets root.
                root.Child(usersKey).Child(UserID).SetRawJsonValueAsync(value.Serialize());
            }
        }
    }

    public void Init(FirebaseUser user)
    {
        root = FirebaseDatabase.DefaultInstance.RootReference;
        WriteUser(user, FB.IsLoggedIn);
    }

    /// <summary>
    /// Writes the player's record from the save, the social table at 0 when there is none, and with Facebook
    /// the link from the Facebook id.
    /// </summary>
    public void WriteUser(FirebaseUser user, bool facebook)
    {
        // Set before CurrentUser below, because its setter writes under this key.
        UserID = user.UserId;
        SaveData save = SingletonScriptableObject<BlackBoard>.Instance.saveData;
        CurrentUser = new User { username = save.name, pix = save.nameObject, rooms = save.rooms, idKey = user.UserId };
        DatabaseReference social = GetSocialTableReference(UserID);
        social.GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // Only a missing social node is created at zero, so existing counts survive a rewrite
            // of the record.
            if (!task.Result.Exists)
            {
                social.SetValueAsync(new Dictionary<string, object> { { viewsKey, 0 }, { likesKey, 0 } });
            }
        });
        if (facebook && AccessToken.CurrentAccessToken != null)
        {
            // GetIDbyFBID reads this link to find a friend's player from a Facebook id.
            root.Child(facebookKey).Child(AccessToken.CurrentAccessToken.UserId).SetValueAsync(UserID);
        }
    }

    public DatabaseReference GetSocialTableReference(string userId)
    {
        return root == null ? null : root.Child(socialKey).Child(userId);
    }

    public void GetLikes(string userId, Action<bool> liked)
    {
        GetSocialTableReference(userId).Child(likedByKey).Child(UserID).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            liked(task.Result.Exists);
        });
    }

    /// <summary>
    /// One like a player: a second one leaves the count as it is.
    /// </summary>
    public void IncrementSocialLikes(string userId, Action<bool> onSet)
    {
        DatabaseReference social = GetSocialTableReference(userId);
        social.Child(likedByKey).Child(UserID).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (!task.Result.Exists)
            {
                social.Child(likedByKey).Child(UserID).SetValueAsync(true);
                Increment(social.Child(likesKey));
            }
            // Reports true whether the like was new or already there.
            onSet(true);
        });
    }

    public void GetIDbyFBID(string fbID, Action<string> onComplete, Action onFail)
    {
        if (root == null)
        {
            onFail();
            return;
        }
        root.Child(facebookKey).Child(fbID).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // A failed read and a missing link both end in onFail.
            if (task.IsFaulted || !task.Result.Exists)
            {
                onFail();
            }
            else
            {
                onComplete(task.Result.Value.ToString());
            }
        });
    }

    public void GetHouseOfFriend(string fbID, Action onFail)
    {
        GetIDbyFBID(fbID, id => OpenHouse(id, onFail), onFail);
    }

    public void GetRandomHouse()
    {
        Action onFail = () => NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_CONECTION_FAIL"), true);
        if (root == null)
        {
            onFail();
            return;
        }
        root.Child(usersKey).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // Takes every user key except the player's own. Random.Range below excludes its upper
            // bound, so 3 others give an index of 0, 1 or 2.
            List<string> others = task.Result.Children.Select(x => x.Key).Where(x => x != UserID).ToList();
            if (others.Count == 0)
            {
                onFail();
                return;
            }
            OpenHouse(others[UnityEngine.Random.Range(0, others.Count)], onFail);
        });
    }

    /// <summary>
    /// Counts a view, opens the Social scene and hands it the user's node.
    /// </summary>
    private void OpenHouse(string userId, Action onFail)
    {
        DatabaseReference house = root.Child(usersKey).Child(userId);
        house.GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || !task.Result.Exists)
            {
                onFail();
                return;
            }
            Increment(GetSocialTableReference(userId).Child(viewsKey));
            // Declared first so the lambda can remove itself, which makes the handler run for the
            // next scene load only.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = null;
            onLoaded = (scene, mode) =>
            {
                SceneManager.sceneLoaded -= onLoaded;
                Singleton<GameSocialManager>.Instance.Init(house);
            };
            // Subscribed before LoadScene, so the Social scene's load is not missed.
            SceneManager.sceneLoaded += onLoaded;
            SingletonScriptableObject<BlackBoard>.Instance.LoadScene("Social", 0f);
        });
    }

    private void Increment(DatabaseReference counter)
    {
        counter.GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // A missing counter counts as 0, so its first increment writes 1.
            long value = task.Result.Exists ? Convert.ToInt64(task.Result.Value) : 0;
            counter.SetValueAsync(value + 1);
        });
    }
}

/*
 * Lists the friends returned by FBManager a page at a time on a fixed set of buttons. Enabling the
 * view requests the friend list and hides every button; the callback stores the list and fills the
 * first page, and the arrows move a shared page index by one page. Each filled button loads its
 * picture, then maps the friend's id to a user id to load a like count. Clicking a button asks for
 * that friend's house behind a connecting pop-up.
 */
using System;
using System.Collections.Generic;
using Firebase.Extensions;
using UnityEngine;


public class FriendViewer : MonoBehaviour {
    [SerializeField] List<FriendButton> friendButtons;
    [SerializeField] ActionUI leftArrow;
    [SerializeField] ActionUI rightArrow;
    [SerializeField] GameObject popUpConnecting;
    IList<object> friends;
    /// <summary>
    /// Index of the friend shown on the first button; OnEnable does not reset it, so it carries
    /// over between openings.
    /// </summary>
    int indexInvent = 0;

    void OnEnable()
    {
        Singleton<FBManager>.Instance.GetFriends(FriendHandler);
        foreach (var button in friendButtons)
        {
            button.ClearSubscriptions();
            button.gameObject.SetActive(false);
        }
        // These handlers are removed in OnDisable, so each enable adds them only once.
        leftArrow.onClickUp += LeftArrow_onClickUp;
        rightArrow.onClickUp += RightArrow_onClickUp;
    }

    void OnDisable()
    {
        leftArrow.onClickUp -= LeftArrow_onClickUp;
        rightArrow.onClickUp -= RightArrow_onClickUp;
    }

    void RightArrow_onClickUp(Vector3 position, ActionUI obj)
    {
        SetButtons(true);
    }

    void LeftArrow_onClickUp(Vector3 position, ActionUI obj)
    {
        SetButtons(false);
    }

    void FriendHandler(IList<object> friends)
    {
        this.friends = friends;
        // Paging back from 0 clamps to 0, so a first load shows the first page; a kept index moves
        // back one page.
        SetButtons(false);
    }

    void UpdateButton(FriendButton button, string nameFriend, string id)
    {
        button.gameObject.SetActive(true);
        button.id = id;
        button.SetFriendName(nameFriend);
        Singleton<FBManager>.Instance.GetPicture(id, button.SetFriendImage);
        // The failure callback is empty, so a friend with no matching user id gets no like count
        // set.
        Singleton<FireBaseManager>.Instance.GetIDofFBID(id,
        (string userID) => {
            UpdateLikes(userID, button);
        }
        , () => {
        });
        // Clearing first keeps a single click handler, since the same button is refilled on every
        // page change.
        button.ClearSubscriptions();
        button.onClickUp += Button_onClickUp;
    }
    private void UpdateLikes(string id, FriendButton button)
    {
        // The result comes back on a continuation on the main thread, and the button is only updated
        // when the task has succeeded; no likes stored counts 0.
        Singleton<FireBaseManager>.Instance.GetSocialTableReference(id).Child(FireBaseDataBaseManager.likesKey).GetValueAsync().ContinueWithOnMainThread(task => {
            if (task.IsCompleted && !task.IsFaulted)
            {
                button.SetLikes(Convert.ToInt64(task.Result.Value).ToString());
            }
        });
    }

    void Button_onClickUp(Vector3 position, ActionUI obj)
    {
        var button = obj as FriendButton;
        if (button != null)
        {
            popUpConnecting.SetActive(true);
            // Only the failure callback is handled here, and it is where the pop-up is hidden
            // again.
            Singleton<FireBaseManager>.Instance.GetHouseOfFriend(button.id, OnGetHouseOfFriendFailed);
        }
    }

    void OnGetHouseOfFriendFailed()
    {
        popUpConnecting.SetActive(false);
        NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_CONECTION_FAIL"), true);
    }

    void SetButtons(bool right)
    {
        if (friends == null) return;
        // Example with 4 buttons and 10 friends: right moves 0 to 4, then 4 to 8; from 8, 8+4 is
        // not below 10, so the index stays and buttons 2 and 3 are hidden. Left from 8 goes back
        // to 4.
        if (right && indexInvent + friendButtons.Count < friends.Count)
        {
            indexInvent = Mathf.Clamp(indexInvent + friendButtons.Count, 0, friends.Count - 1);
        }
        else if (!right)
        {
            indexInvent = Mathf.Clamp(indexInvent - friendButtons.Count, 0, friends.Count - 1);
        }
        for (int i = 0; i < friendButtons.Count; i++)
        {
            friendButtons[i].gameObject.SetActive(i + indexInvent < friends.Count);
            if (i + indexInvent < friends.Count)
            {
                Debug.Log(friends[i+indexInvent]);
                // Each entry must be a dictionary holding string first_name and id values.
                var dict = friends[i+indexInvent] as Dictionary<string, object>;

                string nameFriend = (string) dict["first_name"];
                string id = (string) dict["id"];
                UpdateButton(friendButtons[i], nameFriend, id);
            }
        }
        // The sound plays on every call, including the initial fill and a right press on the last
        // page.
        SoundManager.Instance.PlayEffect("Change");


    }
}

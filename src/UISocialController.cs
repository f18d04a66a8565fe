/*
 * Fills the text of a friend's house HUD: SetName writes the name, OnSetViews and OnSetLikes take
 * database ValueChanged events and show the count in short form, and while the object is enabled,
 * releasing goBack loads the Game scene.
 */
using System;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// The HUD of a friend's house: name, views, likes, the like button and the way back home.
/// </summary>
public class UISocialController : MonoBehaviour
{
    public ActionUISwap buttonLike;
    [SerializeField] private SpriteText nameText;
    [SerializeField] private SpriteText views;
    [SerializeField] private SpriteText likes;
    [SerializeField] private ActionUI goBack;

    private void OnEnable()
    {
        goBack.onClickUp += GoHome;
    }

    private void OnDisable()
    {
        goBack.onClickUp -= GoHome;
    }

    public void SetName(string name)
    {
        nameText.text = name;
    }

    public void OnSetViews(object sender, ValueChangedEventArgs arg)
    {
        // Convert.ToInt64 turns the snapshot's number into a long, so 1500 shows as 1.5K; a node
        // that does not exist has a null Value, which converts to 0.
        views.text = VALVAVEL_SUtils.FormatText(Convert.ToInt64(arg.Snapshot.Value));
    }

    public void OnSetLikes(object sender, ValueChangedEventArgs arg)
    {
        likes.text = VALVAVEL_SUtils.FormatText(Convert.ToInt64(arg.Snapshot.Value));
    }

    private void GoHome(Vector3 position, ActionUI obj)
    {
        SingletonScriptableObject<BlackBoard>.Instance.LoadScene("Game", 0f);
    }
}

using UnityEngine;

/// <summary>
/// A friend of the friends panel: name, picture and likes.
/// </summary>
public class FriendButton : ActionUI
{
    [HideInInspector]
    public string id;
    [SerializeField] private SpriteText friendName;
    [SerializeField] private SpriteRenderer picture;
    [SerializeField] private SpriteText likes;

    public void SetFriendName(string name)
    {
        friendName.text = name;
    }

    public void SetFriendImage(Sprite sprite)
    {
        picture.sprite = sprite;
    }

    public void SetLikes(string likes)
    {
        this.likes.text = likes;
    }
}

using UnityEngine;

/// <summary>
/// A memory card; face up it takes no tap until it is turned back.
/// </summary>
public class Card : ActionUI
{
    public Sprite card;
    [SerializeField] private Sprite back;

    public void TurnCard(bool faceUp)
    {
        sr.sprite = faceUp ? card : back;
        coll.enabled = !faceUp;
    }
}

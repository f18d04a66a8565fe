/*
 * Base for mini games: Close raises onCloseTheGame, which needs a subscriber, then destroys the
 * game object.
 */
using System;
using UnityEngine;

public class MiniGameBase : MonoBehaviour
{
    public event Action onCloseTheGame;

    protected virtual void Close()
    {
        onCloseTheGame();
        Destroy(gameObject);
    }
}

using System;
using UnityEngine;

/// <summary>
/// A toggle: a tap flips the state, then reports the click.
/// </summary>
public class ActionUISwap : ActionUI
{
    [SerializeField] private Sprite spriteOn;
    [SerializeField] private Sprite spriteOff;

    private bool state;

    public event Action<bool> onStateChanged;

    public void SetState(bool on)
    {
        state = on;
        SetSprite(on ? spriteOn : spriteOff);
        if (onStateChanged != null)
        {
            onStateChanged(on);
        }
    }

    protected override void OnMouseUp()
    {
        SetState(!state);
        base.OnMouseUp();
    }
}

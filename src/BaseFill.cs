using UnityEngine;

/// <summary>
/// A stat's bar (0 to 100) and its tappable icon.
/// </summary>
public class BaseFill : MonoBehaviour
{
    [SerializeField] private SliderSprite fill;
    [SerializeField] private ActionUI button;

    public ActionUI Button { get { return button; } }

    public void Set(float value)
    {
        fill.FillAmount = value / 100f;
    }
}

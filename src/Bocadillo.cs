using System.Collections;
using UnityEngine;

/// <summary>
/// The pet's speech bubble.
/// </summary>
public class Bocadillo : MonoBehaviour
{
    [SerializeField] private GameObject bubble;
    [SerializeField] private SpriteRenderer icon;

    private bool active;
    private Sprite sprite;

    public void Activate(bool active, Sprite sprite)
    {
        StopAllCoroutines();
        this.active = active;
        this.sprite = sprite;
        Show(active, sprite);
    }

    /// <summary>
    /// Shows the sprite for the given seconds, then what the last Activate showed.
    /// </summary>
    public void ActivateWithDelay(float seconds, Sprite sprite)
    {
        StopAllCoroutines();
        StartCoroutine(ShowFor(seconds, sprite));
    }

    private IEnumerator ShowFor(float seconds, Sprite sprite)
    {
        Show(true, sprite);
        yield return new WaitForSeconds(seconds);
        Show(active, this.sprite);
    }

    private void Show(bool active, Sprite sprite)
    {
        bubble.SetActive(active);
        icon.sprite = sprite;
    }
}

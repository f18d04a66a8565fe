/*
 * Drives a reusable confirmation dialog. Open fills its three texts, keeps the OK callback, hooks
 * both buttons and shows it; either button unhooks both and hides it, and OK then runs the
 * callback.
 */
using UnityEngine;
using System;

public class ConfirmationSeed : MonoBehaviour
{
    [SerializeField]
    private SpriteText question;
    [SerializeField]
    private SpriteText text;

    [SerializeField]
    private SpriteText text2;

    [SerializeField]
    private ActionUI ok;
    [SerializeField]
    private ActionUI close;

    private Action onOk;

    void Close_onClickUp(Vector3 position, ActionUI obj)
    {
        ok.onClickUp -= Ok_onClickUp;
        close.onClickUp -= Close_onClickUp;
        gameObject.SetActive(false);
    }

    void Ok_onClickUp(Vector3 position, ActionUI obj)
    {
        // Closing before the callback means a callback that calls Open again keeps the handlers it
        // just added.
        Close_onClickUp(position, obj);
        if (onOk!=null)
            onOk();
    }

    public void Open(string question, string text, string text2, Action onOk)
    {
        this.question.text = question;
        ok.onClickUp += Ok_onClickUp;
        close.onClickUp += Close_onClickUp;

        this.text.text = text;
        this.text2.text = text2;
        this.onOk = onOk;

        gameObject.SetActive(true);
    }
}

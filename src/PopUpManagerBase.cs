/*
 * Holds the state shared by pop-up managers: the parent transform, the tracked pop-up and its ok
 * and close callbacks. OnClosePopUp runs closeAction and then clears activePopUp, so a closed
 * pop-up stops being tracked. OnOkPopUp only runs okAction.
 */
using UnityEngine;
using System;

/// <inheritdoc cref="Singleton{T}"/>
/// <summary>
/// Example PopUp Manager 
/// </summary>
public class PopUpManagerBase<T> : Singleton<T>,IPopUpCloseControl where T : MonoBehaviour
{
    [SerializeField]
    protected Transform parentOfPopUp;
    protected PopUp activePopUp;
    protected System.Action okAction;
    protected System.Action closeAction;

    public void CloseActivePopUp()
    {
        if (activePopUp != null)
        {
            activePopUp.Close();
        }
    }

    public void OnClosePopUp()
    {
        closeAction();
        activePopUp = null;
    }

    public void OnOkPopUp()
    {
        okAction();
    }
}

/// <summary>
/// Receives a pop-up's close and OK outcomes through two callbacks.
/// </summary>
public interface IPopUpCloseControl
{
    void OnClosePopUp();
    void OnOkPopUp();
}

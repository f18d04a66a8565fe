using UnityEngine;

public class WonPopUp : PopUp
{
    [SerializeField] private SpriteText coins;
    [SerializeField] private SpriteText title;

    public WonPopUp Open(IPopUpCloseControl popManager, Transform parent, string coins, string title)
    {
        // Set on the prefab before it is copied, as PopUpDualOption does.
        this.coins.text = coins;
        this.title.text = title;
        return Open<WonPopUp>(parent, popManager);
    }
}

using UnityEngine;

/// <summary>
/// A slot that sells the item it was given in the scene.
/// </summary>
public class StaticButtonShop : ButtonShop
{
    protected override void Awake()
    {
        base.Awake();
        if (data != null)
        {
            SetData(data, coin.sprite);
        }
    }

    public void SetIcon(Sprite sprite)
    {
        icon.sprite = sprite;
    }

    public void SetPrice(string price)
    {
        this.price.text = price;
    }

    public void EnableButton(bool enable)
    {
        coll.enabled = enable;
        sr.color = enable ? Color.white : Color.gray;
    }
}

using UnityEngine;

/// <summary>
/// A shop slot: the item, its price and the coin it is paid with.
/// </summary>
public class ButtonShop : ActionUI
{
    public BaseObjects.TypeObject typeButton;
    public BaseObjects data;

    [SerializeField] protected SpriteRenderer icon;
    [SerializeField] protected SpriteText price;
    [SerializeField] protected SpriteRenderer coin;

    public void SetData(BaseObjects data, Sprite coinIcon = null, bool showPrice = true)
    {
        this.data = data;
        icon.sprite = data.spriteButtonShop;
        coin.sprite = coinIcon;
        price.text = showPrice && coinIcon != null ? data.value.ToString() : string.Empty;
    }
}

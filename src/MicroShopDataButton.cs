/*
 * Shop button that keeps a coin and a gem product entry and shows the icon, reward and price text
 * for whichever mode SetIcon selects; data returns the entry for that mode.
 */
using UnityEngine;

[RequireComponent(typeof(ActionUI))]
public class MicroShopDataButton : MonoBehaviour {

    public ActionUI actionUI;
    [SerializeField] ProductsDataExt softCoin;
    [SerializeField] ProductsDataExt hardCoin;
    [SerializeField] Sprite IconForCoins;
    [SerializeField] Sprite IconForGems;
    [SerializeField] SpriteRenderer icon;
    [SerializeField] SpriteText prize;
    [SerializeField] SpriteText rewardText;
	
    bool isHardCoin;

    public ProductsDataExt data { get { return isHardCoin ? hardCoin : softCoin; } }

    public void SetIcon(bool isHardCoin)
    {
        // Returning early leaves isHardCoin unchanged, false by default, so data keeps returning
        // the coin entry.
        if (IconForGems == null || IconForCoins == null) return;
        icon.sprite = isHardCoin ? IconForGems : IconForCoins;
        rewardText.text = isHardCoin ? hardCoin.reward.ToString() : softCoin.reward.ToString();
        this.isHardCoin = isHardCoin;
    }

    public void SetPrize(string prize)
    {
        this.prize.text = prize;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Adds to a store product which coin it grants and how much.
/// </summary>
[Serializable]
public class ProductsDataExt : StoreCross.ProductData{
    public TypeCoin typeCoinReward;
    public int reward;
}

/// <summary>
/// Shop popup selling either gems or coins, chosen by isHardCoin when opened. In gem mode buttons
/// with a product id are real-money purchases through StoreCross, whose localized prices arrive
/// once it initializes; in coin mode the id is a gem price paid from the player's balance. Buttons
/// without an id in either mode play a rewarded video for soft coins. Purchase results add coins
/// through BlackBoard, show a note and send analytics, then raise onCompletePurchase.
/// </summary>
public class MicroPayPopUp : PopUp {

    [SerializeField] bool isCustomPack;
    [SerializeField] int customRewardSoft;
    [SerializeField] int customRewardHard;
    [SerializeField] List<MicroShopDataButton> buttons;
    [SerializeField] SpriteText Title;
    [SerializeField] SpriteText SubTitle;

    public event Action onCompletePurchase;

    bool isHardCoin;
    StoreCross iapManager;
    int rewardVideo;
    Vector3 position;

    /// <summary>
    /// Called on an existing popup but configures the one made by Open&lt;&gt;: a given close
    /// button replaces its own, isHardCoin must be set before Init because it picks each button's
    /// data, and Close is hooked last.
    /// </summary>
    public MicroPayPopUp Open(IPopUpCloseControl popManager, Transform parent, ActionUI closeButton, bool isHardCoin) {

        MicroPayPopUp popup = Open<MicroPayPopUp>(parent, popManager);

        if (closeButton != null)
        {
            popup.close = closeButton;
        }
        popup.isHardCoin = isHardCoin;
        popup.Init();
        if (popup.close != null)
        {
            popup.close.onClickUp += popup.Close;
        }
        return popup;
    }

    void Start() {
        SoundManager.Instance.PlayEffect("OpenMicroShop");
    }

    void Init() {
        List<StoreCross.ProductData> products = new List<StoreCross.ProductData>();
        foreach (var item in buttons)
        {
            // SetIcon also selects which data set item.data returns, so it must run before data is
            // read below.
            item.SetIcon(isHardCoin);
            if (isHardCoin)
            {
                if (!string.IsNullOrEmpty(item.data.id))
                {
                    products.Add(item.data);
                    item.actionUI.onClickUp += ButtonPurchasePressed;
                }
                else
                {
                    item.SetPrize(LocalizationManager.GetLocalizedText("KEY_MICRO_FREE"));
                    item.actionUI.onClickUp += ButtonVideoPressed;
                }
            }
            else
            {
                // In coin mode the id is the gem price as text, parsed later by ButtonGemsPressed
                // and shown with a leading apostrophe.
                if (!string.IsNullOrEmpty(item.data.id))
                {
                    item.SetPrize("'" + item.data.id);
                    item.actionUI.onClickUp += ButtonGemsPressed;
                }
                else
                {
                    item.SetPrize(LocalizationManager.GetLocalizedText("KEY_MICRO_FREE"));
                    item.actionUI.onClickUp += ButtonVideoPressed;
                }
            }
        }
        // Only gem mode uses the store; prices are filled in by OnInitializedIAP once StoreCross
        // reports its products.
        if (isHardCoin)
        {
            iapManager = new StoreCross();
            iapManager.onPurchaseComplete += OnPurchaseComplete;
            iapManager.onInitialized += OnInitializedIAP;
            iapManager.Init(products);
        }

        if (Title != null)
        {
            string text = !isHardCoin ? LocalizationManager.GetLocalizedText("KEY_NOTE_COINS") : LocalizationManager.GetLocalizedText("KEY_NOTE_GEMS");
            text = text.ToUpper();
            Title.text = text;
        }

        if(SubTitle != null) {
            SubTitle.text = !isHardCoin ? LocalizationManager.GetLocalizedText("KEY_MICRO_COINSTEXT") : LocalizationManager.GetLocalizedText("KEY_MICRO_GEMSTEXT");
        }
    }

    void ButtonVideoPressed(Vector3 pos, ActionUI obj)
    {
        // Position and reward are kept because the video callbacks take no arguments.
        position = pos;
        rewardVideo = obj.GetComponent<MicroShopDataButton>().data.reward;
        BlackBoard.Instance.loadingPopUp.ShowLoading();
        FyberManager.Instance.LoadVideoReward(OnVideoOK, OnVideoFail);
    }

    void OnVideoOK()
    {
        BlackBoard.Instance.SetCoins(TypeCoin.Soft, rewardVideo);
        BlackBoard.Instance.loadingPopUp.HideLoading();
        NotesManager.Instance.SetText("+" + rewardVideo + " " + LocalizationManager.GetLocalizedText("KEY_NOTE_COINS"));
        ParticleManager.Instance.CallParticles(position, 10, 1f );
        GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Video, "Video", 250);
    }

    void OnVideoFail()
    {
        Debug.Log("Video Fail");
        BlackBoard.Instance.loadingPopUp.HideLoading();
        NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_CONECTION_FAIL"));
    }

    void ButtonPurchasePressed(Vector3 pos, ActionUI obj) {
        string data = obj.GetComponent<MicroShopDataButton>().data.id;
        iapManager.OnPurchaseClicked(data);
        if (isCustomPack)
            Close();
    }

    void ButtonGemsPressed(Vector3 pos, ActionUI obj)
    {
        var curData = obj.GetComponent<MicroShopDataButton>().data;
        if (!isHardCoin)
        {
            int price;
            bool checkPrice = int.TryParse(curData.id, out price);
            // Example: id "50" and reward 1000 with 80 gems leaves 30 gems and adds 1000 coins; an
            // id that does not parse shows the not-enough-gems note too.
            if (checkPrice && BlackBoard.Instance.GetCoins(TypeCoin.hard) >= price)
            {
                BlackBoard.Instance.SetCoins(TypeCoin.hard, price * -1);
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, curData.reward);
                ParticleManager.Instance.CallParticles(pos, 10, 1f);
            }
            else
            {
                NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_NOTE_INSUFFICIENT")
                    + " " + LocalizationManager.GetLocalizedText("KEY_NOTE_GEMS"));
            }
        }
        // A custom pack closes after any press, whether or not the exchange went through.
        if (isCustomPack)
            Close();
    }

    void OnInitializedIAP(ProductCollection _products)
    {
        foreach (var item in buttons)
        {
            // Buttons without an id are video buttons and keep their free label.
            if (!string.IsNullOrEmpty(item.data.id))
            {
                var prod = _products.WithID(item.data.id);
                item.SetPrize(prod.metadata.localizedPrice + "$");
            }
        }
    }

    void OnPurchaseComplete(PurchaseEventArgs e)
    {
        // A custom pack grants both fixed rewards and clears the starter pack flag, whatever
        // product was bought.
        if (isCustomPack)
        {
            BlackBoard.Instance.SetCoins(TypeCoin.Soft, customRewardSoft);
            BlackBoard.Instance.SetCoins(TypeCoin.hard, customRewardHard);
            BlackBoard.Instance.saveData.starterPack = false;
            NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_STARTER_PACK"));
            GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.IAP, e.purchasedProduct.definition.id, customRewardSoft);
            GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gem, GameAnalyticsManager.ItemType.IAP, e.purchasedProduct.definition.id, customRewardHard);
            // The price is sent in hundredths, e.g. 0.99 becomes 99.
            GameAnalyticsManager.SendBusiness(e.purchasedProduct.metadata.isoCurrencyCode, "Store", GameAnalyticsManager.Currency.Gem, e.purchasedProduct.definition.id, (int)(e.purchasedProduct.metadata.localizedPrice * 100));
        }
        else
        {
            // Every button whose id equals the purchased product id grants its own reward.
            foreach (var item in buttons)
            {
                if (e.purchasedProduct.definition.id == item.data.id)
                {
                    BlackBoard.Instance.SetCoins(item.data.typeCoinReward, item.data.reward);
                    NotesManager.Instance.SetText("+" + item.data.reward);
                    if (item.data.typeCoinReward == TypeCoin.Soft)
                    {
                        GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.IAP, item.data.id, item.data.reward);
                        GameAnalyticsManager.SendBusiness(e.purchasedProduct.metadata.isoCurrencyCode, "Store", GameAnalyticsManager.Currency.Gold, e.purchasedProduct.definition.id, (int)(e.purchasedProduct.metadata.localizedPrice * 100));
                    }
                    else
                    {
                        GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gem, GameAnalyticsManager.ItemType.IAP, item.data.id, item.data.reward);
                        GameAnalyticsManager.SendBusiness(e.purchasedProduct.metadata.isoCurrencyCode, "Store", GameAnalyticsManager.Currency.Gem, e.purchasedProduct.definition.id, (int)(e.purchasedProduct.metadata.localizedPrice * 100));
                    }
                }
            }
        }
        // Raised after either branch, even when no button matched.
        if (onCompletePurchase != null)
            onCompletePurchase();
    }

}

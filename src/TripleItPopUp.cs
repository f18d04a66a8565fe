/*
 * A gift pop-up worth a number of coins. Its multiplier starts at 1. A watched rewarded video
 * raises it to 3 and closes the pop-up, and Close grants coins times the multiplier, so a 50-coin
 * gift gives 150 after the video. A failed video only hides the loading indicator and shows a
 * connection message, so the pop-up stays open.
 */
using UnityEngine;

/// <summary>
/// The gift: its coins are granted when it closes, three times over after a rewarded video.
/// </summary>
public class TripleItPopUp : PopUp
{
    [SerializeField] private SpriteText coinsText;
    [SerializeField] private SpriteText giftText;
    [SerializeField] private ActionUI tripleIt;

    private int coins;
    private int times = 1;

    public T Open<T>(IPopUpCloseControl popManager, Transform parent, string coins, string giftName) where T : PopUp
    {
        coinsText.text = coins;
        giftText.text = giftName;
        T popUp = Open<T>(parent, popManager);
        (popUp as TripleItPopUp).coins = int.Parse(coins);
        return popUp;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        tripleIt.onClickUp += TripleIt;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        tripleIt.onClickUp -= TripleIt;
    }

    private void TripleIt(Vector3 position, ActionUI obj)
    {
        BlackBoard.Instance.loadingPopUp.ShowLoading();
        FyberManager.Instance.LoadVideoReward(OnVideoOK, OnVideoFail);
    }

    private void OnVideoOK()
    {
        BlackBoard.Instance.loadingPopUp.HideLoading();
        times = 3;
        // Logs the extra two thirds here, and Close logs the base amount, so a 50-coin gift shows
        // in analytics as 100 plus 50.
        GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Video, "Gift", coins * 2);
        Close();
    }

    private void OnVideoFail()
    {
        BlackBoard.Instance.loadingPopUp.HideLoading();
        NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_CONECTION_FAIL"), true);
    }

    public override void Close()
    {
        BlackBoard.Instance.SetCoins(TypeCoin.Soft, coins * times);
        NotesManager.Instance.SetText("+" + coins * times, true);
        ParticleManager.Instance.CallParticles(transform.position, 10);
        GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Gift, "Gift", coins);
        base.Close();
    }
}

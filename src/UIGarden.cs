/*
 * Garden top bar. It shows formatted coin and gem totals from BlackBoard, opens the micro shop
 * from either button, and asks for confirmation before loading the Game scene. Subscriptions are
 * paired across OnEnable and OnDisable.
 */
using UnityEngine;

public class UIGarden : MonoBehaviour {

    [SerializeField]
    private SpriteText coinText;
    [SerializeField]
    private SpriteText gemText;
    [SerializeField]
    private ActionUI coinsButton;
    /// <summary>
    /// Working copies of the serialized buttons. They are set in Awake, before OnEnable uses them,
    /// and reassigned when a shop closes.
    /// </summary>
    private ActionUI _coinsButton;
    [SerializeField]
    private ActionUI gemsButton;
    private ActionUI _gemsButton;
    [SerializeField]
    private ActionUI goBack;

    private void Awake() {
        _coinsButton = coinsButton;
        _gemsButton = gemsButton;
    }

    private void Start() {
        CoinsChanged(BlackBoard.Instance.saveData.coins);
        GemsChanged(BlackBoard.Instance.saveData.gems);
    }

    private void OnEnable() {
        BlackBoard.Instance.onCoinsChanged += CoinsChanged;
        BlackBoard.Instance.onGemsChanged += GemsChanged;
        _coinsButton.onClickUp += ShopCoin;
        _gemsButton.onClickUp += ShopGems;
        goBack.onClickUp += GoGameScene;
    }

    private void OnDisable() {
        BlackBoard.Instance.onCoinsChanged -= CoinsChanged;
        BlackBoard.Instance.onGemsChanged -= GemsChanged;
        _coinsButton.onClickUp -= ShopCoin;
        _gemsButton.onClickUp -= ShopGems;
        goBack.onClickUp -= GoGameScene;
    }

    private void CoinsChanged(double value) {
        coinText.text = VALVAVEL_SUtils.FormatText(value);
    }

    private void GemsChanged(double value) {
        gemText.text = VALVAVEL_SUtils.FormatText(value);
    }

    /// <summary>
    /// Removes its own handler before opening the shop, so further taps do nothing while the shop
    /// is open; the close callback re-adds it. The coin button passes false to OpenMicroShop and
    /// the gem button passes true.
    /// </summary>
    private void ShopCoin(Vector3 position, ActionUI obj) {
        _coinsButton.onClickUp -= ShopCoin;
        SoundManager.Instance.PlayEffect("Button");
        PopUpManagerGarden.Instance.OpenMicroShop(() => {
            _coinsButton = coinsButton;
            _coinsButton.onClickUp += ShopCoin;
        }, _coinsButton, false);
    }

    private void ShopGems(Vector3 position, ActionUI obj) {
        _gemsButton.onClickUp -= ShopGems;
        SoundManager.Instance.PlayEffect("Button");
        PopUpManagerGarden.Instance.OpenMicroShop(() => {
            _gemsButton = gemsButton;
            _gemsButton.onClickUp += ShopGems;
        }, _gemsButton, true);
    }

    /// <summary>
    /// Only the confirm action loads Game; the cancel action does nothing.
    /// </summary>
    private void GoGameScene(Vector3 position, ActionUI obj) {
        PopUpManagerGarden.Instance.ShowPopUpDualOption(() => {
            BlackBoard.Instance.LoadScene("Game", 0f);
        }, ()=>{}, LocalizationManager.GetLocalizedText("KEY_POP_GOHOME"), string.Empty);
    }
}

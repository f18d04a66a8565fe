/*
 * Runs the Game scene's HUD. The coin and gem labels follow BlackBoard's change events, the
 * evolution slider is refreshed every frame, and the buttons open pop-ups through PopUpManager or
 * load the Garden scene. Handlers are attached in OnEnable and removed in OnDisable, so a disabled
 * HUD receives neither taps nor BlackBoard events. Start fills the labels and the starter-pack
 * button from the save once.
 */
using System;
using UnityEngine;

/// <summary>
/// The Game scene's HUD. A button that opens a pop-up closes it while it is open, and opens it again once it
/// has closed.
/// </summary>
public class UIController : MonoBehaviour
{
    public BGActionsUI bgActionUI;
    public BGScroller bgScroller;
    public ActionUI evolve;
    public ActionUI shop;
    public ActionUI info;
    public ActionUI petPointTip;
    public GameObject Contain;

    [SerializeField] private ActionUI coins;
    [SerializeField] private ActionUI gems;
    [SerializeField] private SpriteText coinText;
    [SerializeField] private SpriteText gemText;
    [SerializeField] private ActionUI starterPack;
    [SerializeField] private ActionUI garden;
    [SerializeField] private SliderSprite evolutionSlider;
    /// <summary>
    /// Minutes from now that InitTimeEvolve uses for the evolution deadline.
    /// </summary>
    [SerializeField] private float minutesToEvolve = 60;

    /// <summary>
    /// Raised by ActiveScroller with the scroller's new enabled state.
    /// </summary>
    public event Action<bool> onScrollerStateChange;

    private void Start()
    {
        CoinsChanged(BlackBoard.Instance.saveData.coins);
        GemsChanged(BlackBoard.Instance.saveData.gems);
        starterPack.gameObject.SetActive(BlackBoard.Instance.saveData.starterPack);
    }

    private void Update()
    {
        // Polled every frame, so the slider follows pet points without an event.
        EvoSliderCheck(BlackBoard.Instance.saveData.dataPix.pixPoint);
    }

    private void OnEnable()
    {
        BlackBoard.Instance.onCoinsChanged += CoinsChanged;
        BlackBoard.Instance.onGemsChanged += GemsChanged;
        shop.onClickUp += OpenShop;
        info.onClickUp += OpenInfo;
        coins.onClickUp += OpenCoins;
        gems.onClickUp += OpenGems;
        starterPack.onClickUp += OpenStarterPack;
        garden.onClickUp += GoGarden;
    }

    private void OnDisable()
    {
        BlackBoard.Instance.onCoinsChanged -= CoinsChanged;
        BlackBoard.Instance.onGemsChanged -= GemsChanged;
        shop.onClickUp -= OpenShop;
        info.onClickUp -= OpenInfo;
        coins.onClickUp -= OpenCoins;
        gems.onClickUp -= OpenGems;
        starterPack.onClickUp -= OpenStarterPack;
        garden.onClickUp -= GoGarden;
    }

    public void ActiveScroller(bool active)
    {
        bgScroller.enabled = active;
        if (onScrollerStateChange != null)
        {
            onScrollerStateChange(active);
        }
    }

    /// <summary>
    /// The evolution slider shows the pet points against the pet's limit.
    /// </summary>
    public void EvoSliderCheck(float points)
    {
        PetController pet = Singleton<GameManager>.Instance.pet as PetController;
        // The fill is the points over the pet's limit, so 30 of 120 gives 0.25. A pet that is not
        // a PetController shows an empty slider.
        evolutionSlider.FillAmount = pet != null ? points / pet.limitPetPoint : 0;
    }

    public void InitTimeEvolve()
    {
        // An absolute deadline, minutesToEvolve from now (60 by default), kept in the save.
        BlackBoard.Instance.saveData.TimeEvolve = UnbiasedTime.Instance.Now().AddMinutes(minutesToEvolve);
    }

    private void CoinsChanged(double value)
    {
        coinText.text = VALVAVEL_SUtils.FormatText(value);
    }

    private void GemsChanged(double value)
    {
        gemText.text = VALVAVEL_SUtils.FormatText(value);
    }

    private void OpenShop(Vector3 position, ActionUI obj)
    {
        // The close callback passed below puts this handler back; info, coins and gems use the
        // same pattern.
        shop.onClickUp -= OpenShop;
        Singleton<SoundManager>.Instance.PlayEffect("Button");
        Singleton<PopUpManager>.Instance.OpenShop(() => { shop.onClickUp += OpenShop; }, shop);
    }

    private void OpenInfo(Vector3 position, ActionUI obj)
    {
        info.onClickUp -= OpenInfo;
        Singleton<SoundManager>.Instance.PlayEffect("Button");
        Singleton<PopUpManager>.Instance.OpenInfo(() => { info.onClickUp += OpenInfo; }, info, Singleton<GameManager>.Instance.pet.data);
    }

    private void OpenCoins(Vector3 position, ActionUI obj)
    {
        coins.onClickUp -= OpenCoins;
        Singleton<SoundManager>.Instance.PlayEffect("Button");
        // Coins and gems share the micro-shop and differ only in the last argument: false here,
        // true for gems.
        Singleton<PopUpManager>.Instance.OpenMicroShop(() => { coins.onClickUp += OpenCoins; }, coins, false);
    }

    private void OpenGems(Vector3 position, ActionUI obj)
    {
        gems.onClickUp -= OpenGems;
        Singleton<SoundManager>.Instance.PlayEffect("Button");
        Singleton<PopUpManager>.Instance.OpenMicroShop(() => { gems.onClickUp += OpenGems; }, gems, true);
    }

    private void OpenStarterPack(Vector3 position, ActionUI obj)
    {
        Singleton<SoundManager>.Instance.PlayEffect("Button");
        // Once bought the pack is not offered again.
        Singleton<PopUpManager>.Instance.OpenStarterPack(() =>
        {
            // Visibility is read again from the save after the pop-up closes.
            starterPack.gameObject.SetActive(BlackBoard.Instance.saveData.starterPack);
        }, true);
    }

    private void GoGarden(Vector3 position, ActionUI obj)
    {
        Singleton<SoundManager>.Instance.PlayEffect("Button");
        BlackBoard.Instance.LoadScene("Garden", 0f);
    }
}

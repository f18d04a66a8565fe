/*
 * Opens the game's pop-ups and mini-games from prefabs under a shared parent and routes their
 * callbacks. Each pop-up method closes the current pop-up and stores the caller's onClose in the
 * base class; dual choices also store an onOk. It then opens the prefab with this manager passed
 * in and keeps the result as activePopUp. The won pop-up is opened the same way but is not
 * tracked. Mini-games are held separately in instanceGame and report back through OnCloseMiniGame.
 * Escape closes the tracked pop-up, or loads the main menu when there is none.
 */
using UnityEngine;
using System;

public class PopUpManager : PopUpManagerBase<PopUpManager>
{
    [SerializeField] private GameObject night;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private TripleItPopUp tripleGiftPopUp;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private WonPopUp wonPopUpGame;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private PopUpDualOption popUpDualOption;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private PopUpDualOption popUpDualOptionGemsEvolve;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private PopUpDualOption popUpDualOptionBuy;


    [PrefabDropdown("Games")]
    [SerializeField] private CardGame cardGame;
    [PrefabDropdown("Games")]
    [SerializeField] private PaseoGame paseo;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private InfoPopUp infoPopUp;
    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private ShopPopUp shopPopUp;
	[PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private MicroPayPopUp microPayPopUp;
    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private MicroPayPopUp starterPack;
    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private PopUpLetterInfo letter;



    /// <summary>
    /// Mini-game currently open; it is never assigned to activePopUp, so the Escape handling in
    /// Update does not close it.
    /// </summary>
    private MiniGameBase instanceGame;

    /// <summary>
    /// Caller callback for the running mini-game, invoked by OnCloseMiniGame before the public
    /// onCloseMiniGame event.
    /// </summary>
    private System.Action miniGameClosed;

    /// <summary>
    /// Single night overlay instance; it is null when none is shown, which lets NightBlocker keep
    /// at most one.
    /// </summary>
    private GameObject block;

    public enum TypeDual
    {
        Retry,
        Dual,
        Buy
    }

    public MiniGameBase GetCurrentMinigameInstance
    {
        get
        {
            return instanceGame;
        }
    }

    public PopUp GetCurrentPopUpInstance
    {
        get
        {
            return activePopUp;
        }
    }

    public event System.Action onCloseMiniGame;

    /// <summary>
    /// Shows or removes the night overlay. Turning it on when it already exists reuses the
    /// instance. With isEvolving the overlay's local z becomes -5, and that offset stays on the
    /// instance until it is destroyed.
    /// </summary>
    public void NightBlocker(bool active,bool isEvolving=false)
    {
        if (!active)
        {
            if (block != null)
            {
                Destroy(block);
                // Destroy waits for the end of the frame.
                block = null;
            }
        }
        else
        {
            if (block == null)
            {
                block = Instantiate(night, parentOfPopUp);
            }
            if (isEvolving)
            {
                var x = block.transform.localPosition;
                x.z = -5;
                block.transform.localPosition = x;
            }
        }
    }

    public TripleItPopUp ShowPopUpTripleGift(string title, string nameOfGift, System.Action onClose)
    {
        // Order matters: the previous pop-up is closed while closeAction still holds its callback,
        // and only then is the new callback stored.
        CloseActivePopUp();
        closeAction = onClose;
        activePopUp = tripleGiftPopUp.Open<TripleItPopUp>(PopUpManager.Instance, parentOfPopUp, title, nameOfGift);
        return (TripleItPopUp)activePopUp;
    }

    /// <summary>
    /// Closes the active pop-up first, as closeAction is replaced; the won pop-up is not tracked as
    /// activePopUp.
    /// </summary>
    public WonPopUp ShowWonPopUp(string coins, string title, System.Action onClose)
    {
        CloseActivePopUp();
        closeAction = onClose;
        return wonPopUpGame.Open(PopUpManager.Instance, parentOfPopUp, coins, title);
    }

    public PopUpDualOption ShowPopUpDualOption(TypeDual type, System.Action onOk, System.Action onClose, string text = "", string text2 = "")
    {
        CloseActivePopUp();
        okAction = onOk;
        closeAction = onClose;
        // Retry and Buy open their prefabs with text only; text2 reaches only the Dual prefab.
        switch (type)
        {
            case TypeDual.Retry:
                activePopUp = popUpDualOption.Open(PopUpManager.Instance, parentOfPopUp, text);
                break;
            case TypeDual.Dual:
                activePopUp = popUpDualOptionGemsEvolve.Open(PopUpManager.Instance, parentOfPopUp, text,text2);
                break;
            case TypeDual.Buy:
                activePopUp = popUpDualOptionBuy.Open(PopUpManager.Instance, parentOfPopUp, text);
                break;
        }
        return (PopUpDualOption)activePopUp;
    }

    /// <summary>
    /// Unlike the pop-up methods, this does not close the active pop-up. The card game is
    /// instantiated directly and its close event is routed through OnCloseMiniGame.
    /// </summary>
    public void OpenCardGame(System.Action onClose)
    {
        instanceGame = Instantiate(cardGame, parentOfPopUp);
        instanceGame.onCloseTheGame += OnCloseMiniGame;
        miniGameClosed = onClose;
    }

    public void OpenPaseo(System.Action onClose,PetController pix)
    {
        // paseo opens through its own Open, given the parent and the pet, rather than a plain
        // Instantiate.
        instanceGame=paseo.Open(parentOfPopUp, pix);
        instanceGame.onCloseTheGame += OnCloseMiniGame;
        miniGameClosed = onClose;
    }

    public InfoPopUp OpenInfo(System.Action onClose,ActionUI closeButton, BaseController.PetData data)
    {
        CloseActivePopUp();
        closeAction = onClose;
        activePopUp = infoPopUp.Open(PopUpManager.Instance, parentOfPopUp, closeButton, data);
        return (InfoPopUp)activePopUp;
    }

    public ShopPopUp OpenShop(System.Action onClose,ActionUI closeButton)
    {
        CloseActivePopUp();
        closeAction = onClose;
        activePopUp = shopPopUp.Open(PopUpManager.Instance, parentOfPopUp, closeButton);
        return (ShopPopUp)activePopUp;
    }

    public MicroPayPopUp OpenMicroShop(System.Action onClose,ActionUI closeButton,bool isHardCoin)
    {
        CloseActivePopUp();
        closeAction = onClose;
        activePopUp = microPayPopUp.Open(PopUpManager.Instance, parentOfPopUp,closeButton,isHardCoin);
        return (MicroPayPopUp)activePopUp;
    }

    public MicroPayPopUp OpenStarterPack(System.Action onClose,bool isHardCoin)
    {
        CloseActivePopUp();
        closeAction = onClose;
        // The starter pack reuses the MicroPayPopUp type but passes no close button.
        activePopUp = starterPack.Open(PopUpManager.Instance, parentOfPopUp,null,isHardCoin);
        return (MicroPayPopUp)activePopUp;
    }

    public PopUpLetterInfo OpenLetter(System.Action onClose, string title,string text)
    {
        CloseActivePopUp();
        closeAction = onClose;
        activePopUp = letter.Open(PopUpManager.Instance, parentOfPopUp, title,text);
        return (PopUpLetterInfo)activePopUp;
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per subscription. It then calls the opener's
    /// callback and finally notifies any onCloseMiniGame listeners.
    /// </summary>
    private void OnCloseMiniGame()
    {
        instanceGame.onCloseTheGame -= OnCloseMiniGame;
        miniGameClosed();
        if (onCloseMiniGame != null)
        {
            onCloseMiniGame();
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Escape has two levels: with a tracked pop-up it only closes that pop-up; otherwise it
        // loads MainMenu with 0.0f as the second argument.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (activePopUp != null)
            {
                CloseActivePopUp();
            }
            else
            {
                SingletonScriptableObject<BlackBoard>.Instance.LoadScene("MainMenu", 0.0f);
            }
        }
    }
}

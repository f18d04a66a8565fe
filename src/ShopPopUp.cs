/*
 * Runs the shop popup: item pages cycled with the arrows, an inventory mode that pages through
 * unlocked furniture, and a stock that rotates at midnight. On enable, the stock is restored from
 * saveData.shopItems, or rerolled if saveData.TimeShop has passed, and Watch counts down and
 * rerolls when the time is up. Food bought with coins is stored at once and video items wait on a
 * reward video. Furniture is previewed in its room behind a buy-or-cancel popup, with tempFurni
 * carrying the choice to the callbacks. TutorialMode narrows input to one button per step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopPopUp : PopUp
{
    #region Variables
    [SerializeField]
    private SpriteText timeText;
    [SerializeField]
    private Sprite gemIcon;
    [SerializeField]
    private Sprite coinIcon;
    [SerializeField]
    private Sprite videoIcon;

    [SerializeField]
    private List<ButtonShop> buttons;
    /// <summary>
    /// Shop pages; Awake and InventoryPressed leave only the first one active, and SwitchShop takes
    /// the first active page as the current one.
    /// </summary>
    [SerializeField]
    private List<GameObject> stants;
    [SerializeField]
    private ActionUI left;
    [SerializeField]
    private ActionUI right;


    [SerializeField]
    private GameObject inventoryStant;
    [SerializeField]
    private List<ButtonShop> buttonsInventory;
    [SerializeField]
    private ActionUI inventory;

    /// <summary>
    /// Items that TutorialMode steps 1, 3, 4 and 5 force onto specific buttons.
    /// </summary>
    [SerializeField]
    private BaseObjects dataForTutorialShop;
    [SerializeField]
    private BaseObjects dataForTutorialShopFloor;
    [SerializeField]
    private BaseObjects dataForTutorialShopObject;
    [SerializeField]
    private BaseObjects dataForTutorialShopFood;

    /// <summary>
    /// Item of the last pressed shop button, kept so OnVideoOK knows what the reward video paid
    /// for.
    /// </summary>
    private BaseObjects m_data;
    #endregion


    #region Tutorial
    /// <summary>
    /// Returns the control the tutorial wants pressed at this step and enables its collider while
    /// disabling others; step 2 and any unlisted step return null.
    /// </summary>
    public ActionUI TutorialMode(int step)
    {
        ButtonShop tempButt;
        switch(step)
        {
            // Step 0 leaves only the right arrow usable by hiding the inventory toggle and
            // disabling the left arrow and every item button.
            case 0:
                inventory.gameObject.SetActive(false);
                left.GetComponent<BoxCollider2D>().enabled = false;
                foreach (ButtonShop button in buttons)
                {
                    button.GetComponent<BoxCollider2D>().enabled = false;
                }
                return right;
            case 1:
                right.GetComponent<BoxCollider2D>().enabled = false;
                // Takes the first button of the needed type, and the tutorial item overwrites
                // whatever it was showing; steps 4 and 5 do the same for floor and right-hand
                // objects.
                tempButt = buttons.Find(x => x.typeButton == BaseObjects.TypeObject.Wall);
                tempButt.SetData(dataForTutorialShop, coinIcon, false);
                tempButt.GetComponent<BoxCollider2D>().enabled = true;

                return tempButt;
            case 3:
                right.GetComponent<BoxCollider2D>().enabled = false;
                // The tutorial food must end up on buttons[2]: if another button already shows it,
                // the two items swap, with each icon recomputed from its item's currency;
                // otherwise buttons[2] simply gets it.
                tempButt = buttons.Find(x => x.data == dataForTutorialShopFood);
                ButtonShop auxButt = buttons[2];
                if(tempButt != null)
                {
                    BaseObjects temp = auxButt.data;
                    Sprite icon; 
                    icon = GetIcon(tempButt.data);
                    auxButt.SetData(tempButt.data, icon);
                    icon = GetIcon(temp);
                    tempButt.SetData(temp, icon);
                }
                else
                {
                    auxButt.SetData(dataForTutorialShopFood, coinIcon);
                }
                auxButt.GetComponent<BoxCollider2D>().enabled = true;
                return auxButt;
                
            case 4:
                right.GetComponent<BoxCollider2D>().enabled = false;
                tempButt = buttons.Find(x => x.typeButton == BaseObjects.TypeObject.Floor);
                tempButt.SetData(dataForTutorialShopFloor, coinIcon, false);
                tempButt.GetComponent<BoxCollider2D>().enabled = true;
                return tempButt;
            case 5:
                right.GetComponent<BoxCollider2D>().enabled = false;
                tempButt = buttons.Find(x => x.typeButton == BaseObjects.TypeObject.ObjectRight);
                tempButt.SetData(dataForTutorialShopObject, coinIcon, false);
                tempButt.GetComponent<BoxCollider2D>().enabled = true;
                return tempButt;
            default:
                return null;
        }

    }
    #endregion

    #region Init & End

    /// <summary>
    /// BackgroundStore
    /// </summary>
    /// <param name="popManager">Controlador de PopUps</param>
    public ShopPopUp Open(IPopUpCloseControl popManager, Transform parent, ActionUI closeButton)
    {
        // Close is wired on the returned instance, so the external close button closes that popup
        // rather than this one.
        ShopPopUp ins = Open<ShopPopUp>(parent, popManager);
        ins.close = closeButton;
        if (ins.close != null)
        {
            ins.close.onClickUp += ins.Close;
        }
        return ins;
    }

    void Awake()
    {
        // Starts on the first page with the inventory hidden, matching inventoryActive's default
        // of false.
        foreach (GameObject go in stants)
        {
            go.SetActive(false);
        }
        stants[0].SetActive(true);
        inventoryStant.SetActive(false);
    }

    void Start()
    {
        SoundManager.Instance.PlayEffect("ShopOpen");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        foreach (ButtonShop button in buttons)
        {
            button.onClickUp += ButtonPressed;
        }
        foreach (ButtonShop button in buttonsInventory)
        {
            button.onClickUp += ButtonInventoryPressed;
        }
        // A negative span means TimeShop has passed, so a new stock is rolled; otherwise the saved
        // stock is rebuilt on the buttons.
        if ((SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeShop - UnbiasedTime.Instance.Now()).Ticks < 0)
        {
            Shufle(true);
        }
        else
        {
            Shufle(false);
        }

        StartCoroutine(Watch());
        // The arrows start in page mode; InventoryPressed later turns them to paging the
        // inventory.
        Subscriptions(false);

        inventory.onClickUp += InventoryPressed;
    }

    private void Subscriptions(bool _inventory)
    {
        // Clearing comes first because the handlers below are lambdas that can't be removed with
        // -=; without it, each call would stack another handler on both arrows.
        left.ClearSubscriptions();
        right.ClearSubscriptions();
        if (_inventory)
        {
            left.onClickUp += (position, obj) =>
            {
                SetButtons(false);
            };

            right.onClickUp += (position, obj) =>
            {
                SetButtons(true);
            };
        }
        else
        {
            left.onClickUp += (position, obj) =>
            {
                SwitchShop(false);
            };

            right.onClickUp += (position, obj) =>
            {
                SwitchShop(true);
            };
        }
    }
    #endregion


    #region Logic
    protected override void OnDisable()
    {
        base.OnDisable();
        // Stops the Watch countdown started in OnEnable; the next OnEnable starts a new one.
        StopAllCoroutines();
        foreach (ButtonShop button in buttons)
        {
            button.onClickUp -= ButtonPressed;
        }
        foreach (ButtonShop button in buttonsInventory)
        {
            button.onClickUp -= ButtonInventoryPressed;
        }
        inventory.onClickUp -= InventoryPressed;
    }
    /// <summary>
    /// Moves one page in the given direction and wraps around: with 3 pages, right from index 2
    /// goes to 0, and left from 0 goes to 2.
    /// </summary>
    private void SwitchShop(bool right)
    {
        GameObject stantActive = stants.Find(x => x.activeSelf);
        stantActive.SetActive(false);
        int index = stants.IndexOf(stantActive);
        if (right)
        {
            index = index + 1 < stants.Count ? index + 1 : 0;
        }
        else
        {
            index = index - 1 >= 0 ? index - 1 : stants.Count - 1;
        }
        stants[index].SetActive(true);
        SoundManager.Instance.PlayEffect("Change");
    }
    /// <summary>
    /// Refreshes the countdown once a second until TimeShop is reached, then rerolls; if the time
    /// has already passed on entry, it rerolls without waiting.
    /// </summary>
    IEnumerator Watch()
    {
        var wait = new WaitForSeconds(1);
        TimeSpan span = (SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeShop - UnbiasedTime.Instance.Now());
        while (span.Ticks > 0)
        {
            span = (SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeShop - UnbiasedTime.Instance.Now());
            // Hours rather than TotalHours is enough because Shufle sets TimeShop no more than one
            // day ahead; 5 h 3 min 7 s shows as 05:03:07.
            timeText.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
            yield return wait;
        }
        Shufle(true);
        yield break;
    }

    /// <summary>
    /// With recalculate false, the saved names are reused in button order, but only while their
    /// count matches the buttons; any other case rolls new items, saves their nameIDs in the same
    /// order and sets the next rotation time.
    /// </summary>
    private void Shufle(bool recalculate)
    {
        BaseObjects temp;
        List<string> previousStock = SingletonScriptableObject<BlackBoard>.Instance.saveData.shopItems;
        if (recalculate == false && previousStock.Count == buttons.Count)
        {
            for(int i = 0; i < buttons.Count; i ++)
            {
                temp = Singleton<ManagerShop>.Instance.GetObject(previousStock[i]);
                Sprite icon = GetIcon(temp);
                buttons[i].SetData(temp, icon, true);
            }
            return;
        }
        SingletonScriptableObject<BlackBoard>.Instance.saveData.shopItems.Clear();
        // Food is drawn from a copy, so removing a chosen food keeps it off later consumable
        // buttons without touching the manager's list.
        List<Food> auxiliaryFood = new List<Food>(Singleton<ManagerShop>.Instance.Food);
        List<Furniture> chosenFurnitures = new List<Furniture>();
        foreach(ButtonShop button in buttons)
        {
            switch(button.typeButton)
            {
                case BaseObjects.TypeObject.Consumable:
                    Food chosenFood = auxiliaryFood[UnityEngine.Random.Range(0, auxiliaryFood.Count)];
                    auxiliaryFood.Remove(chosenFood);
                    temp = chosenFood;
                    break;
                default:
                    List<Furniture> auxiliaryFurnitures = Singleton<ManagerShop>.Instance.GetTypeFurnituresData(button.typeButton);

                    Furniture possibleFurni = auxiliaryFurnitures[UnityEngine.Random.Range(0, auxiliaryFurnitures.Count)];
                    // A furniture already picked for an earlier button is dropped from the
                    // candidates and one more draw is made; that second draw is not checked again.
                    if(chosenFurnitures.Contains(possibleFurni))
                    {
                        auxiliaryFurnitures.Remove(possibleFurni);
                        possibleFurni = auxiliaryFurnitures[UnityEngine.Random.Range(0, auxiliaryFurnitures.Count)];
                    }
                    chosenFurnitures.Add(possibleFurni);
                    temp = possibleFurni;

                    break;
            }

                  Sprite icon = GetIcon(temp);
                  button.SetData(temp, icon, true);
                  SingletonScriptableObject<BlackBoard>.Instance.saveData.shopItems.Add(temp.nameID);
           
        }
        // Stops the running Watch, which may be the caller, before starting a fresh one for the
        // new TimeShop.
        StopAllCoroutines();

        // The next rotation is the start of the following day: a Now of 15:30 gives a countdown of
        // 08:30:00.
        SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeShop = UnbiasedTime.Instance.Now().AddDays(1).Date;
        StartCoroutine(Watch());
    }

    /// <summary>
    /// Maps an item's currency to its price icon; a currency with no case gets null.
    /// </summary>
    private Sprite GetIcon(BaseObjects data)
    {
        switch (data.typeCoin)
        {
            case TypeCoin.Soft:
                return coinIcon;
            case TypeCoin.hard:
                return gemIcon;
            case TypeCoin.Video:
                return videoIcon;
        }

        return null;
    }

    void ButtonPressed(Vector3 pos, ActionUI obj)
    {
        var button = obj as ButtonShop;
        // Kept for the video callbacks, which have no access to the button.
        m_data = button.data;
        // Video items skip the coin check entirely, and the item is granted in OnVideoOK.
        if (button.data.typeCoin == TypeCoin.Video)
        {
            SingletonScriptableObject<BlackBoard>.Instance.loadingPopUp.ShowLoading();
            FyberManager.Instance.LoadVideoReward(OnVideoOK, OnVideoFail);
        }
        else if (SingletonScriptableObject<BlackBoard>.Instance.GetCoins(button.data.typeCoin) >= button.data.value)
        {
            // Food is paid for and stored at once; every other type only opens the preview, and
            // its coins are taken in Buy after confirmation.
            switch (button.data.typeObject)
            {
                case BaseObjects.TypeObject.Consumable:
                    SingletonScriptableObject<BlackBoard>.Instance.SetCoins(button.data.typeCoin, -button.data.value);
                    SingletonScriptableObject<BlackBoard>.Instance.SetFoodStore(button.data.nameID, 1);
                    SoundManager.Instance.PlayEffect("BuyEat");

                    // Free items send no resource event; soft coins report as Gold and any other
                    // currency as Gem.
                    if(button.data.value > 0)
                    {
                        if (button.data.typeCoin == TypeCoin.Soft)
                        {
                            GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Food, button.data.nameID, button.data.value);
                        }
                        else
                        {
                            GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, GameAnalyticsManager.Currency.Gem, GameAnalyticsManager.ItemType.Food, button.data.nameID, button.data.value);
                        }

                    }
                    break;
                
                default:
                    FurniturePrevisualization(button);
                    break;
            }

        }
        else
        {
            Debug.Log("Dinero insuficiente");
            // Names coins for soft prices and gems for any other currency.
            string currency = (button.data.typeCoin == TypeCoin.Soft) ? LocalizationManager.GetLocalizedText("KEY_NOTE_COINS") : LocalizationManager.GetLocalizedText("KEY_NOTE_GEMS");
            NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_NOTE_INSUFFICIENT") + " " + currency, true);

        }

    }

    /// <summary>
    /// Furniture being previewed, read by Buy and Change while the dual popup waits for an answer.
    /// </summary>
    Furniture tempFurni;
    /// <summary>
    /// Scrolls to the furniture's room, applies the item there as a preview and asks for
    /// confirmation; buy false is the inventory path, where accepting only saves the room and
    /// charges nothing.
    /// </summary>
    void FurniturePrevisualization(ButtonShop button,bool buy = true)
    {
        var data = (Furniture)button.data;
        GameManager.Instance.uiController.bgScroller.GoToRoom(data.typeRoom);
        if(buy)
        {
            PopUpManager.Instance.ShowPopUpDualOption(PopUpManager.TypeDual.Buy, Buy, CancelBuy, LocalizationManager.GetLocalizedText("KEY_POP_BUY"), string.Empty);

        }
        else
        {
            PopUpManager.Instance.ShowPopUpDualOption(PopUpManager.TypeDual.Buy, Change, CancelBuy, LocalizationManager.GetLocalizedText("KEY_POP_CHANGE"), string.Empty);

        }
        GameManager.Instance.uiController.bgScroller.currentRoom.Set(data);
        tempFurni = data;
        
        
    }

    void Buy()
    {
        // Coins are taken from tempFurni, so this depends on FurniturePrevisualization having run
        // for the same item.
        SingletonScriptableObject<BlackBoard>.Instance.SetCoins(tempFurni.typeCoin, -tempFurni.value);
        Change();
        // The design event id is type:room:nameID, using the room currently shown.
        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.decorate, tempFurni.typeObject + ":" + GameManager.Instance.uiController.bgScroller.currentRoom.room + ":" + tempFurni.nameID);
        if (tempFurni.value > 0)
        {
            if (tempFurni.typeCoin == TypeCoin.Soft)
            {
                GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, GameAnalyticsManager.Currency.Gold, tempFurni.typeObject.ToString(), tempFurni.nameID,tempFurni.value);
            }
            else
            {
                GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, GameAnalyticsManager.Currency.Gem, tempFurni.typeObject.ToString(), tempFurni.nameID, tempFurni.value);
            }

        }
        SoundManager.Instance.PlayEffect("BuyFurniture");
    }

    void Change()
    {
        GameManager.Instance.uiController.bgScroller.currentRoom.Save();
    }

    void CancelBuy()
    {
        // Calls SetDefault on the room instead of Save, so the preview is not saved.
        GameManager.Instance.uiController.bgScroller.currentRoom.SetDefault();
    }

    /// <summary>
    /// Toggles between shop and inventory using the flag's value before it flips: from the shop it
    /// hides every page, shows the inventory, turns the arrows to paging and hides the timer; going
    /// back shows only the first page and restores the page arrows.
    /// </summary>
    void InventoryPressed(Vector3 pos, ActionUI obj)
    {
        foreach(GameObject go in stants)
        {
            go.SetActive(false);
        }
        stants[0].SetActive(inventoryActive);
        inventoryStant.SetActive(!inventoryActive);
        Subscriptions(!inventoryActive);
        timeText.transform.parent.gameObject.SetActive(inventoryActive);
        // Refreshes the inventory buttons, first stepping indexInvent back one page, clamped at 0.
        SetButtons(false);

        inventoryActive = !inventoryActive;
        SoundManager.Instance.PlayEffect("Change");

    }

    /// <summary>
    /// Index into furnitureUnLocked of the item shown on the first inventory button.
    /// </summary>
    int indexInvent;
    bool inventoryActive;
    void ButtonInventoryPressed(Vector3 pos, ActionUI obj)
    {
        var button = obj as ButtonShop;
        FurniturePrevisualization(button, false);
    }

    /// <summary>
    /// Moves a page forward only when items remain beyond it: with 4 buttons and 10 items, index 4
    /// goes to 8, and from 8 it stays because 12 is not below 10. Buttons past the end of the list
    /// are hidden, so at index 8 only the first two show.
    /// </summary>
    void SetButtons(bool right)
    {
        BaseObjects temp;
        var furni = SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked;
        if (right)
        {
            if(indexInvent + buttonsInventory.Count < furni.Count)
            {
                indexInvent = Mathf.Clamp(indexInvent + buttonsInventory.Count, 0, furni.Count - 1);
            }
        }
        else
        {
            indexInvent = Mathf.Clamp(indexInvent - buttonsInventory.Count, 0, furni.Count - 1);
        }
        for (int i = 0; i < buttonsInventory.Count; i ++)
        {
            bool active = (i + indexInvent) < furni.Count;

            buttonsInventory[i].gameObject.SetActive(active);
            if(active)
            {
                Debug.Log(furni[i + indexInvent]);
                temp = Singleton<ManagerShop>.Instance.GetObject(furni[i + indexInvent]);
                buttonsInventory[i].SetData(temp);
            }
        }
        SoundManager.Instance.PlayEffect("Change");
    }

    #endregion

    /// <summary>
    /// Grants one unit of the pressed item to the food store without spending coins.
    /// </summary>
    void OnVideoOK()
    {
        SingletonScriptableObject<BlackBoard>.Instance.loadingPopUp.HideLoading();
        SingletonScriptableObject<BlackBoard>.Instance.SetFoodStore(m_data.nameID, 1);
        SoundManager.Instance.PlayEffect("BuyEat");
    }

    void OnVideoFail()
    {
        Debug.Log("Video Fail");
        SingletonScriptableObject<BlackBoard>.Instance.loadingPopUp.HideLoading();
        NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_CONECTION_FAIL"), true);
    }

    /// <summary>
    /// Forces a new stock and a fresh countdown; its signature matches a click-down handler.
    /// </summary>
    private void DebugResetTime_OnClickDown(Vector3 position, ActionUI obj)
    {
        Shufle(true);
    }
}

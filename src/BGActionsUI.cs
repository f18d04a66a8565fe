/*
 * Wires the room background's buttons to game actions. It reacts to BlackBoard events for food
 * stock, sickness and sleep. It keeps a cursor into the stored-food list, which the left and right
 * arrows move with wrap-around; SetFoodButton then shows the selected food's count and sprite on
 * the eat button. The eat, game and clear handlers are attached or detached separately through
 * SubscriptionsIdle. Opening the card game disables the scroller until the pop-up's close callback
 * enables it again.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BGScroller))]
public class BGActionsUI : MonoBehaviour
{
    public ActionUI eat;
    public ActionUI eatLeft;
    public ActionUI eatRight;
    public SpriteText eatText;
    public ActionUI game;
    public ActionUI paseo;
    public ActionUI clear;
    public ActionUI medicine;
    public ActionUISwap sleep;

    private List<FoodStored> food;
    private int indexFood;
    private Food eatData;
    private BGScroller scroller;
    private List<Room> rooms;
    private bool foodEmpty;

    private void Awake()
    {
        scroller = GetComponent<BGScroller>();
        rooms = new List<Room>();

        // Entries whose GameObject has no Room component are skipped.
        for (int i = 0; i < scroller.scrollObjects.Count; i++)
        {
            var r = scroller.scrollObjects[i].GetComponent<Room>();
            if (r != null)
            {
                rooms.Add(r);
            }
        }
    }

    private void Start()
    {
        // Start reads the current save state once, so the buttons are right before any change
        // event fires.
        FoodUpdated(SingletonScriptableObject<BlackBoard>.Instance.saveData.foodStored);
        CheckButtons(SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.sick);
    }

    private void OnEnable()
    {
        SingletonScriptableObject<BlackBoard>.Instance.onSickStateChanged += CheckButtons;
        SingletonScriptableObject<BlackBoard>.Instance.onFoodStoreChanged += FoodUpdated;
        // The sleep button subscribes to onSleepChanged directly and follows it without going
        // through this class.
        SingletonScriptableObject<BlackBoard>.Instance.onSleepChanged += sleep.SetState;
        eatLeft.onClickUp += LeftFood;
        eatRight.onClickUp += RightFood;
    }

    private void OnDisable()
    {
        SingletonScriptableObject<BlackBoard>.Instance.onSickStateChanged -= CheckButtons;
        SingletonScriptableObject<BlackBoard>.Instance.onFoodStoreChanged -= FoodUpdated;
        SingletonScriptableObject<BlackBoard>.Instance.onSleepChanged -= sleep.SetState;
        eatLeft.onClickUp -= LeftFood;
        eatRight.onClickUp -= RightFood;
    }

    public void SubscriptionsIdle(bool subscribe)
    {
        // Calling this with true twice adds each handler twice, so one click would run it twice;
        // subscribe and unsubscribe calls have to stay paired.
        if (subscribe)
        {
            eat.onClickDown += Eat;
            game.onClickUp += OpenGame;
            clear.onClickUp += ClearPoPo;
        }
        else
        {
            eat.onClickDown -= Eat;
            game.onClickUp -= OpenGame;
            clear.onClickUp -= ClearPoPo;
        }
    }

    private void CheckButtons(bool sickState)
    {
        // When sick, the medicine button shows and the clear button hides; when healthy, the
        // reverse.
        medicine.gameObject.SetActive(sickState);
        clear.gameObject.SetActive(!sickState);
    }

    private void OpenGame(Vector3 pos, ActionUI obj)
    {
         Singleton<PopUpManager>.Instance.OpenCardGame(OnCloseMiniGame);
         scroller.enabled = false;
    }

    private void OnCloseMiniGame()
    {
        scroller.enabled = true;
    }

    private void ClearPoPo(Vector3 pos, ActionUI obj)
    {
        Singleton<GameManager>.Instance.ClearPopos();
    }

    private void Eat(Vector3 position, ActionUI obj)
    {
        // With an empty store, eatData still holds the default food looked up by SetFoodButton, so
        // this flag is what blocks eating.
        if (!foodEmpty)
        {
            Singleton<GameManager>.Instance.PixEating(eatData);
        }
    }

    private void LeftFood(Vector3 position, ActionUI obj)
    {
        if (food.Count == 0) return;
        // Wraps around: with 3 foods at index 0, indexFood becomes -1 and is reset to 2.
        indexFood--;
        if (indexFood < 0) {
            indexFood = food.Count - 1;
        }
        Singleton<SoundManager>.Instance.PlayEffect("Change");
        SetFoodButton();
    }

    private void RightFood(Vector3 position, ActionUI obj)
    {
        if (food.Count == 0) return;
        indexFood ++;
        // Wraps the other way: with 3 foods at index 2, indexFood becomes 3 and is reset to 0.
        if (indexFood > food.Count - 1)
        {
            indexFood = 0;
        }
        Singleton<SoundManager>.Instance.PlayEffect("Change");
        SetFoodButton();
    }

    private void FoodUpdated(List<FoodStored> fs)
    {
        food = fs;
        // Each update resets the cursor to the last item. An empty list gives -1, which
        // SetFoodButton never uses as an index because it checks Count first.
        indexFood = food.Count -1;
        SetFoodButton();
    }

    private void SetFoodButton()
    {
        FoodStored actualFood;

        if (food.Count > 0)
        {
            actualFood = food[indexFood];
            foodEmpty = false;
        }
        else
        {
           // An empty store still looks up a food, so the eat button keeps a sprite and shows a
           // count of 0.
           actualFood = new FoodStored("Aple", 0);
           foodEmpty = true;
        }

        eatData = Singleton<ManagerShop>.Instance.GetFood(actualFood.name);
        eatText.text = actualFood.cantidad.ToString();
        eat.SetSprite(eatData.realSprite);
    }
}

/*
 * Sends game events to GameAnalytics through static helpers that other scripts call, building each
 * design event id as the category name, a colon and the details, such as "session:start:app". On
 * the first session it logs the first boot once, clears the saved flag and saves. Progression
 * events group each egg and pet by a running egg counter kept in the BlackBoard save data, with
 * age as the world and an evolution stage as the last level. FTUE steps are logged only when they
 * are at or past the furthest step saved, which then advances to the step just sent.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GameAnalyticsManager : Singleton<GameAnalyticsManager>
{
    public enum Category { session, action, decorate, unlock, critical, ill, awake, FTUE, navigation, evolution_start }
    public enum Currency { Gold, Gem }
    public enum ProgressionType { ShowEgg, OpenEgg, ShowPet, ShowEvoPet, PressEvoPet }
    public enum ItemType { Video, Play, Tap, Initial, IAP, Gift, Food, Wall, Floor, Furniture, Medicine, Reward, Evolve, WakeUp }

    #region ANALYTICS

    void Start()
    {
        // The flag is cleared and saved right after sending, so these two events go out for only
        // one session.
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.firstSession)
        {
            SendDesignEvent(Category.session, "first:app");
            SendFTUE(FTUE.First_boot);

            SingletonScriptableObject<BlackBoard>.Instance.saveData.firstSession = false;
            SingletonScriptableObject<BlackBoard>.Instance.Save();
        }
    }

    /// <summary>
    /// On resume (pause is false) a new session start is logged; going into the background logs
    /// nothing.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            SendDesignEvent(Category.session, "start:app");
        }
    }

    public static void SendDesignEvent(Category category, string details)
    {
        // Enum ToString yields the member name, so Category.action with "clean:clean" becomes
        // "action:clean:clean".
        GameAnalytics.NewDesignEvent(category.ToString() + ":" + details);
    }

    public static void SendDesignEvent(Category category, string details, float value)
    {
        GameAnalytics.NewDesignEvent(category.ToString() + ":" + details, value);
    }

    public static void SendResourceEvent(GAResourceFlowType flowType, Currency resourceCurrency, ItemType itemType, string itemID, float amount)
    {
        GameAnalytics.NewResourceEvent(flowType, resourceCurrency.ToString(), amount, itemType.ToString(), itemID);
    }

    /// <summary>
    /// Same as the overload above, but the item type is a free string for types the ItemType enum
    /// does not cover.
    /// </summary>
    public static void SendResourceEvent(GAResourceFlowType flowType, Currency resourceCurrency, string itemType, string itemID, float amount)
    {
        GameAnalytics.NewResourceEvent(flowType, resourceCurrency.ToString(), amount, itemType, itemID);
    }

    /// <summary>
    /// The Currency enum name is passed as the item type of the business event, and cartType goes
    /// in the SDK's last argument.
    /// </summary>
    public static void SendBusiness(string currency, string cartType, Currency itemType, string itemID, int amount)
    {
        GameAnalytics.NewBusinessEvent(currency, amount, itemType.ToString(), itemID, cartType);
    }

    public static void SendUnlock(VALVAVEL_NodeState preNode)
    {
        var data = preNode.pop.GetComponent<BaseController>();

        // Only adult forms not yet in the pet book count as unlocks. GameManager calls this right
        // after choosing the next node and before that pet is added to the book, so each adult is
        // reported once.
        if (data.data.pixType.age == PixType.Age.Adult)
        {
            if (!SingletonScriptableObject<BlackBoard>.Instance.saveData.petBook.Contains(data.data.pixType))
            {
                GameAnalytics.NewDesignEvent(Category.unlock + ":" + data.data.pixType.type + ":" + data.data.pixType.age + ":Good:Good");
                //                                              unlock:EstrellaClasica:Adult:Good:Good
            }
        }
    }

    public static void SendProgresion(ProgressionType evoType, PixType.Age age)
    {
        // Every progression type except ShowEgg uses the current egg count as its id, so all
        // events for one egg share the id its ShowEgg gave it.
        var ID = SingletonScriptableObject<BlackBoard>.Instance.saveData.eggs;
        var world = "0_baby";


        // Age picks the world: Teen gives "1_kid", Adult gives "2_adult", and any other age keeps
        // "0_baby".
        switch (age)
        {
            case PixType.Age.Teen:
                world = "1_kid";
                break;
            case PixType.Age.Adult:
                world = "2_adult";
                break;
        }

        switch (evoType)
        {
            case ProgressionType.ShowEgg:
                // The counter goes up before it is read, so with 4 eggs saved the new egg starts
                // progression "5".
                SingletonScriptableObject<BlackBoard>.Instance.saveData.eggs += 1;
                ID = SingletonScriptableObject<BlackBoard>.Instance.saveData.eggs;
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, ID.ToString(), world, "0_evolving");
                break;

            case ProgressionType.OpenEgg:
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, ID.ToString(), world, "0_evolving");
                break;

            case ProgressionType.ShowPet:
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, ID.ToString(), world, "1_main");
                break;

            case ProgressionType.ShowEvoPet:
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, ID.ToString(), world, "1_main");
                // One press closes the main stage and opens the late stage, so each pet's id runs
                // through 0_evolving, 1_main and 2_late in turn.
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, ID.ToString(), world, "2_late");
                break;

            case ProgressionType.PressEvoPet:
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, ID.ToString(), world, "2_late");
                break;
        }
    }

    #region FTUE

    public enum FTUE
    {
        First_boot,
        Tap_egg,
        Open_egg,
        Tutorial_eat_start,
        Tutorial_eat_end,
        Room_playroom,
        Tutorial_play_start,
        Tutorial_play_game,
        Tutorial_play_tap,
        Tutorial_play_skull_1,
        Tutorial_play_skull_2,
        Tutorial_play_end,
        Room_bathroom,
        Tutorial_clean,
        Room_bedroom,
        Tutorial_shop_start,
        Tutorial_shop_open,
        Tutorial_shop_floor_open,
        Tutorial_shop_floor_buy,
        Tutorial_shop_wall_open,
        Tutorial_shop_wall_buy,
        Tutorial_shop_furniture_open,
        Tutorial_shop_furniture_buy,
        Tutorial_shop_end,
        Tutorial_food_start,
        Tutorial_food_open,
        Tutorial_food_store,
        Tutorial_food_buy,
        Tutorial_food_end,
        Tutorial_sleep_start,
        Tutorial_sleep_end,
        FTUE_end
    }

    public static void SendFTUE(FTUE ftue, float value = -1f)
    {
        // Steps behind the saved one are dropped, but the saved step itself passes, so it can be
        // sent again. With Open_egg saved, Tap_egg is skipped while Open_egg sends
        // "FTUE:2:Open_egg" again.
        if (ftue < SingletonScriptableObject<BlackBoard>.Instance.saveData.ftue)
            return;

        // A negative value, the default, means the event is sent without a numeric value.
        if (value >= 0f)
            SendDesignEvent(Category.FTUE, (int)ftue + ":" + ftue, value);
        else
            SendDesignEvent(Category.FTUE, (int)ftue + ":" + ftue);

        // The step is only set in memory here; it is written out whenever BlackBoard.Save next
        // runs.
        SingletonScriptableObject<BlackBoard>.Instance.saveData.ftue = ftue;
    }
    #endregion

    #endregion
}

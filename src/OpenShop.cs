/*
 * Tutorial step that sends the player to the bedroom and waits for a tap on the shop button, then
 * hands off to ShopTutoFurniture. Enter either skips ahead on saved progress or sets up the UI: it
 * hides the sleep button, locks scrolling, hides Contain and lifts the shop button out of Contain
 * so it stays visible. Exit undoes each of these and puts the shop button back under Contain.
 */
using FSM;
using UnityEngine;

public sealed class OpenShop : StateBase<OpenShop>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public OpenShop()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        // Skips once progress is past OpenShop; since this step never advances progress, only
        // ShopTutoFurniture completing lets a reload skip it.
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.OpenShop)
        {
        entity.ChangeState(ShopTutoFurniture.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("ShopTouch");
        Singleton<GameManager>.Instance.uiController.shop.onClickUp += ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgScroller.GoToRoom(TypeRooms.Bedroom);
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        // Contain is deactivated just above, and in Unity a deactivated parent hides its children.
        // Reparenting the shop button to the controller lets the player still press it.
        Singleton<GameManager>.Instance.uiController.shop.transform.parent = Singleton<GameManager>.Instance.uiController.transform;
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Room_bedroom);
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_shop_start);
    }

    public void Execute(TutorialManager entity)
    {
        
    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.shop.onClickUp -= ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(true);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
        Singleton<GameManager>.Instance.uiController.shop.transform.parent = Singleton<GameManager>.Instance.uiController.Contain.transform;
    }
    private void ButtonPressed(Vector3 position, ActionUI obj)
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_shop_open);
        // Progress is not advanced here. ShopTutoFurniture's Enter takes the current popup as a
        // ShopPopUp, so it depends on the shop being the open popup by then.
        _entity.ChangeState(ShopTutoFurniture.Instance);
    }
}

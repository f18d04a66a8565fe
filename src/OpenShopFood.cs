/*
 * Fourth shop prompt, leading to ShopTutoFood. Unlike the other prompts, Enter does not move the
 * view to the bedroom, and the press handler moves it to the kitchen before switching state. The
 * skip check compares against OpenShop2, which ShopTutoObject writes. Exit restores the sleep
 * button, scrolling, Contain and the shop button's place under Contain.
 */
using FSM;
using UnityEngine;

public sealed class OpenShopFood : StateBase<OpenShopFood>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public OpenShopFood()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.OpenShop2)
        {
        // ShopTutoFood has no progress check of its own, so a reload past OpenShop2 lands directly
        // in its food selection setup.
        entity.ChangeState(ShopTutoFood.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("ShopTouch");
        Singleton<GameManager>.Instance.uiController.shop.onClickUp += ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        Singleton<GameManager>.Instance.uiController.shop.transform.parent = Singleton<GameManager>.Instance.uiController.transform;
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
        // The view is scrolled before the state change, and ShopTutoFood keeps scrolling locked,
        // so the kitchen stays the room shown during that step.
        Singleton<GameManager>.Instance.uiController.bgScroller.GoToRoom(TypeRooms.Kitchen);
        _entity.ChangeState(ShopTutoFood.Instance);
    }
}

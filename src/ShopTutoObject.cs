/*
 * Object selection inside the shop popup opened from OpenShopObject. Enter skips to OpenShopFood
 * when progress is past ShopObject. Otherwise it hides the sleep button, scrolling and Contain,
 * captures the current popup as a ShopPopUp and subscribes to its TutorialMode(0) element. That
 * click plays the object animation and subscribes Select on TutorialMode(5). Select writes
 * OpenShop2 and moves to OpenShopFood.
 */
using FSM;
using UnityEngine;

public sealed class ShopTutoObject : StateBase<ShopTutoObject>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    ShopPopUp shop;
    public ShopTutoObject()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        // Progress past ShopObject means this selection was already made, so the flow goes on to
        // the food prompt's own check.
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.ShopObject)
        {
        entity.ChangeState(OpenShopFood.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("ChangeFurniture");
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        shop =Singleton<PopUpManager>.Instance.GetCurrentPopUpInstance as ShopPopUp;
        shop.TutorialMode(0).onClickUp += ClickFurniture;
    }

    public void Execute(TutorialManager entity)
    {
        
    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(true);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }
    private void ClickFurniture(Vector3 position, ActionUI obj)
    {
        _entity.Anim.Play("SelectObject");
        shop.TutorialMode(5).onClickUp += Select;
    }
    private void Select(Vector3 position, ActionUI obj)
    {
        // Set outright to OpenShop2, the threshold OpenShopFood's Enter compares against.
        SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState= TutorialState.OpenShop2;
        _entity.ChangeState(OpenShopFood.Instance);
    }
}

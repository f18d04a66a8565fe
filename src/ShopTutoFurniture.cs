/*
 * First selection inside the shop popup opened from OpenShop. Enter skips to OpenShopFloor when
 * progress is past ShopFurniture. Otherwise it hides the sleep button, scrolling and Contain and
 * subscribes to the element from TutorialMode(0). Clicking it plays the wall animation and
 * subscribes Select on TutorialMode(1). Select writes OpenShop0 and moves to OpenShopFloor.
 */
using FSM;
using UnityEngine;

public sealed class ShopTutoFurniture : StateBase<ShopTutoFurniture>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    ShopPopUp shop;
    public ShopTutoFurniture()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState > TutorialState.ShopFurniture)
        {
        entity.ChangeState(OpenShopFloor.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("ChangeFurniture");
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        // Captured in Enter so that ClickFurniture and Select later reach the same popup instance.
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
        _entity.Anim.Play("SelectWall");
        shop.TutorialMode(1).onClickUp += Select;
    }
    private void Select(Vector3 position, ActionUI obj)
      {
        // Writes OpenShop0 directly; OpenShopFloor's Enter skips only when progress is past that
        // value.
        SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState= TutorialState.OpenShop0;
        _entity.ChangeState(OpenShopFloor.Instance);
    }
}

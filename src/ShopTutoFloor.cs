/*
 * Floor selection inside the open shop popup. Enter skips to OpenShopObject when progress is past
 * ShopFloor. Otherwise it hides the sleep button, scrolling and Contain, takes the current popup
 * as a ShopPopUp and waits on the element that TutorialMode(0) returns. That click switches the
 * animation and subscribes Select on TutorialMode(4), and Select stores OpenShop1 and changes
 * state.
 */
using FSM;
using UnityEngine;

public sealed class ShopTutoFloor : StateBase<ShopTutoFloor>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    ShopPopUp shop;
    public ShopTutoFloor()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.ShopFloor)
        {
        entity.ChangeState(OpenShopObject.Instance);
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
        _entity.Anim.Play("SelectFloor");
        shop.TutorialMode(4).onClickUp += Select;
    }
    private void Select(Vector3 position, ActionUI obj)
    {
        // Progress is set outright rather than incremented, so the next prompt's check against
        // OpenShop1 decides whether a reload repeats that prompt.
        SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState= TutorialState.OpenShop1;
        _entity.ChangeState(OpenShopObject.Instance);
    }
}

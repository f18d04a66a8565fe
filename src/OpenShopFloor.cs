/*
 * Second shop prompt, leading to ShopTutoFloor once the shop button is tapped. It uses the same
 * bedroom view, hidden UI and shop-button setup as OpenShop. Enter skips ahead when progress is
 * past OpenShop0, the value ShopTutoFurniture writes on finishing. Exit restores the sleep button,
 * scrolling, Contain and the shop button's parent.
 */
using FSM;
using UnityEngine;

public sealed class OpenShopFloor : StateBase<OpenShopFloor>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public OpenShopFloor()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        // Progress equal to OpenShop0 means the furniture step finished but this prompt did not,
        // so the prompt runs again.
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.OpenShop0)
        {
        entity.ChangeState(ShopTutoFloor.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("ShopTouch");
        Singleton<GameManager>.Instance.uiController.shop.onClickUp += ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgScroller.GoToRoom(TypeRooms.Bedroom);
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
        // No progress change here; ShopTutoFloor writes OpenShop1 when its own selection is made.
        _entity.ChangeState(ShopTutoFloor.Instance);
    }
}

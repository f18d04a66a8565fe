/*
 * Third shop prompt, leading to ShopTutoObject on a tap of the shop button. Enter shows the
 * bedroom, hides the sleep button, turns scrolling and Contain off, and moves the shop button out
 * of Contain. The skip check uses OpenShop1, which ShopTutoFloor writes on completion, so a reload
 * after that selection goes on to ShopTutoObject's own check. Exit undoes the UI changes and
 * reparents the button back.
 */
using FSM;
using UnityEngine;

public sealed class OpenShopObject : StateBase<OpenShopObject>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public OpenShopObject()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.OpenShop1)
        {
        entity.ChangeState(ShopTutoObject.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("ShopTouch");
        // Subscribed only on the path that does not skip. Exit still removes the handler, and in
        // C# removing a delegate that was never added has no effect.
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
        _entity.ChangeState(ShopTutoObject.Instance);
    }
}

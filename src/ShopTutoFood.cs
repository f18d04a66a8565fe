/*
 * Last shop step, selecting food in the popup that OpenShopFood left open. Enter has no progress
 * check: it stores the manager, hides the sleep button, scrolling and Contain, and captures the
 * current popup as a ShopPopUp before calling SetFood. Selecting closes the shop, writes End and
 * hands off to EndTuto, which marks completion and saves.
 */
using FSM;
using UnityEngine;

public sealed class ShopTutoFood : StateBase<ShopTutoFood>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    ShopPopUp shop;

    public ShopTutoFood()
    {
    }

    public void Enter(TutorialManager entity)
    {
        _entity = entity;
        Singleton<GameManager>.Instance.uiController.bgActionUI.sleep.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        shop = Singleton<PopUpManager>.Instance.GetCurrentPopUpInstance as ShopPopUp;

        SetFood();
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

    private void SetFood()
    {
        _entity.Anim.Play("SelectWall");
        // TutorialMode(0) is called here only for its effect; unlike in the other shop steps, its
        // return value gets no subscription.
        shop.TutorialMode(0);
        shop.TutorialMode(3).onClickUp += Select;
    }

    private void Select(Vector3 position, ActionUI obj)
    {
        shop.Close();
        SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState = TutorialState.End;
        _entity.ChangeState(EndTuto.Instance);
    }
}

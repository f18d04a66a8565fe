/*
 * Tutorial step in the bathroom that waits for the clear action button, then moves to
 * SwipeBedroom. Enter skips when progress is already past ClearPopo. Otherwise it stores the
 * manager, locks scrolling, hides Contain and reports the bathroom room event. Pressing clear
 * reports the clean event, advances progress by one and changes state. Exit removes the
 * subscription and unlocks the UI.
 */
using FSM;
using UnityEngine;

public sealed class PopoClearTuto : StateBase<PopoClearTuto>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public PopoClearTuto()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.ClearPopo)
        {
        entity.ChangeState(SwipeBedroom.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("CenterTouch");
        Singleton<GameManager>.Instance.uiController.bgActionUI.clear.onClickUp += ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgScroller.GoToRoom(TypeRooms.Bathroom);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Room_bathroom);
    }

    public void Execute(TutorialManager entity)
    {

    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgActionUI.clear.onClickUp -= ButtonPressed;
        Singleton<GameManager>.Instance.uiController.ActiveScroller(true);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }

    private void ButtonPressed(Vector3 position, ActionUI obj)
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_clean);
        SaveData data = SingletonScriptableObject<BlackBoard>.Instance.saveData;
        // One step forward from ClearPopo makes the check in Enter skip on the next run.
        data.tutorialState = data.tutorialState + 1;
        _entity.ChangeState(SwipeBedroom.Instance);
    }
}

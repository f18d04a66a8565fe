/*
 * Tutorial step that waits for the eat button. Enter skips to SwipeState when the saved
 * tutorialState is already past Eat. Otherwise it plays the prompt animation, hides the scroller
 * and Contain, and listens to the eat button. A press advances tutorialState by one and moves to
 * SwipeState, and Exit removes the listener and shows the UI again.
 */
using UnityEngine;
using FSM;

public sealed class EatState : FSM.StateBase<EatState>, FSM.FSMState<TutorialManager>
{
    private TutorialManager _entity;

    public void Enter(TutorialManager entity)
    {
        if (BlackBoard.Instance.saveData.tutorialState > TutorialState.Eat)
        {
            entity.ChangeState(StateBase<SwipeState>.Instance);
            return;
        }

        // Kept for OnPixEat, whose event gives no entity.
        _entity = entity;

        entity.Anim.Play("CenterTouch");

        Singleton<GameManager>.Instance.uiController.bgActionUI.eat.onClickUp += OnPixEat;

        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);

        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_eat_start);
    }

    public void Execute(TutorialManager entity)
    {
    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgActionUI.eat.onClickUp -= OnPixEat;

        Singleton<GameManager>.Instance.uiController.ActiveScroller(true);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }

    private void OnPixEat(Vector3 pos, ActionUI obj)
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_eat_end);
        BlackBoard.Instance.saveData.tutorialState += 1;

        _entity.ChangeState(StateBase<SwipeState>.Instance);
    }
}

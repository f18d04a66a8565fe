/*
 * Opening tutorial step. Enter skips to EatState when the saved tutorialState is past OpenEgg.
 * Otherwise it plays the egg animation, hides the scroller and Contain, and listens for taps on
 * the pet and for its evolution. Each tap only sends an analytics event. The evolution lowers
 * hunger by 20, advances tutorialState by one and hands over to EatState.
 */
using UnityEngine;
using FSM;

public sealed class OpenEggState : FSM.StateBase<OpenEggState>, FSM.FSMState<TutorialManager>
{
    private TutorialManager _entity;

    public void Enter(TutorialManager entity)
    {
        if (BlackBoard.Instance.saveData.tutorialState > TutorialState.OpenEgg)
        {
            entity.ChangeState(StateBase<EatState>.Instance);
            return;
        }

        _entity = entity;

        entity.Anim.Play("OpenEgg");

        Singleton<GameManager>.Instance.OnPixEvolved += OnPixEvolved;
        Singleton<GameManager>.Instance.pet.onPixTouched += OnEggTouched;

        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
    }

    public void Execute(TutorialManager entity)
    {
    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.pet.onPixTouched -= OnEggTouched;
        Singleton<GameManager>.Instance.OnPixEvolved -= OnPixEvolved;

        Singleton<GameManager>.Instance.uiController.ActiveScroller(true);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }

    private void OnEggTouched()
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tap_egg);
    }

    private void OnPixEvolved()
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Open_egg);
        BlackBoard.Instance.ChangeHungry(-20);
        // The increment comes before ChangeState, so EatState.Enter already reads the advanced
        // tutorialState.
        BlackBoard.Instance.saveData.tutorialState += 1;
        _entity.ChangeState(StateBase<EatState>.Instance);
    }
}

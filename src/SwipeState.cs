/*
 * Tutorial step that waits for the first background swipe, then goes to GameTuto. While it waits,
 * the walk button is hidden, rightward scrolling is blocked and Contain is off. Enter skips when
 * progress is past SwipeRight. Exit detaches OnBgMoved and restores the walk button, right
 * scrolling and Contain.
 */
using FSM;
using UnityEngine;

public sealed class SwipeState : StateBase<SwipeState>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public SwipeState()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if(SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState> TutorialState.SwipeRight)
        {
        entity.ChangeState(GameTuto.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("Swipe");
        Singleton<GameManager>.Instance.uiController.bgScroller.OnBgMoved += OnBgMoved;
        Singleton<GameManager>.Instance.uiController.bgActionUI.paseo.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.bgScroller.blockRight = true;
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
    }

    public void Execute(TutorialManager entity)
    {

    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgScroller.OnBgMoved -= OnBgMoved;
        Singleton<GameManager>.Instance.uiController.bgActionUI.paseo.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.bgScroller.blockRight = false;
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }

    void OnBgMoved()
    {
        SaveData data = SingletonScriptableObject<BlackBoard>.Instance.saveData;
        // For example, with progress at SwipeRight the swipe moves it to the next value, which is
        // past SwipeRight, so a later Enter goes straight to GameTuto.
        data.tutorialState= data.tutorialState + 1;
        _entity.ChangeState(GameTuto.Instance);
    }

}

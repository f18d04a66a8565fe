/*
 * Tutorial step that asks for a swipe, with rightward scrolling blocked and Contain hidden, then
 * moves on to OpenShop. Enter skips when progress is past SwipeLeftToBathRoom. Otherwise
 * OnBgMoved, raised by the scroller, adds one to progress and changes state. Exit removes the
 * handler, unblocks the right side and shows Contain.
 */
using FSM;
using UnityEngine;

public sealed class SwipeBedroom : StateBase<SwipeBedroom>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public SwipeBedroom()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState> TutorialState.SwipeLeftToBathRoom)
        {
        entity.ChangeState(OpenShop.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("Swipe");
        Singleton<GameManager>.Instance.uiController.bgScroller.OnBgMoved += OnBgMoved;
        Singleton<GameManager>.Instance.uiController.bgScroller.blockRight = true;
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
    }

    public void Execute(TutorialManager entity)
    {
        
    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgScroller.OnBgMoved -= OnBgMoved;
        Singleton<GameManager>.Instance.uiController.bgScroller.blockRight = false;
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }

    void OnBgMoved()
    {
        SaveData data = SingletonScriptableObject<BlackBoard>.Instance.saveData;
        // Only the in-memory save data changes here; among these states, only EndTuto calls
        // Save().
        data.tutorialState= data.tutorialState + 1;
        _entity.ChangeState(OpenShop.Instance);
    }
}

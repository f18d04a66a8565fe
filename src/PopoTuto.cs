/*
 * Tutorial step that asks for a swipe, with the walk and game buttons hidden and rightward
 * scrolling blocked, and makes sure a popo exists to be cleaned. Any background move raises
 * OnBgMoved, which advances progress by one and moves to PopoClearTuto. Enter skips when progress
 * is past BathRoom. Exit unsubscribes, unblocks the right side and re-enables the hidden buttons
 * and Contain.
 */
using FSM;
using UnityEngine;

public sealed class PopoTuto : StateBase<PopoTuto>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public PopoTuto()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState > TutorialState.BathRoom)
        {
        entity.ChangeState(PopoClearTuto.Instance);
        return;
        }
        _entity = entity;
        entity.Anim.Play("Swipe");
        Singleton<GameManager>.Instance.uiController.bgScroller.OnBgMoved += OnBgMoved;
        Singleton<GameManager>.Instance.uiController.bgActionUI.paseo.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.bgActionUI.game.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.bgScroller.blockRight = true;
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        
        // A popo in Visualizing1 is added only when none of the saved popos has a state beyond
        // Print; an empty list always takes this branch.
        if (!SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos.Exists(x => x.popoState > PoPoState.Print))
        {
            PoPo popo = new PoPo();
            popo.Init(PoPoState.Visualizing1);
            SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos.Add(popo);
        }
        
      // Called on both branches, so the scene reflects the saved list, including any popo just
      // added.
      Singleton<GameManager>.Instance.CheckPoPosInScene(SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos);
    }

    public void Execute(TutorialManager entity)
    {

    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgScroller.OnBgMoved -= OnBgMoved;
        Singleton<GameManager>.Instance.uiController.bgActionUI.paseo.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.bgActionUI.game.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.bgScroller.blockRight = false;
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
        
    }

    void OnBgMoved()
    {
        SaveData data = SingletonScriptableObject<BlackBoard>.Instance.saveData;
        data.tutorialState= data.tutorialState + 1;
        _entity.ChangeState(PopoClearTuto.Instance);
    }

}

/*
 * Final tutorial step: on entry it reports the FTUE end event, marks the tutorial complete in the
 * save data, writes the save to storage and has the manager remove the tutorial.
 */
using FSM;
using UnityEngine;

public sealed class EndTuto : StateBase<EndTuto>, FSMState<TutorialManager>
{
    public EndTuto()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.FTUE_end);
        SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialComplete=true;
        SingletonScriptableObject<BlackBoard>.Instance.Save();
        entity.DeleteTuto();
    }

    public void Execute(TutorialManager entity)
    {

    }

    public void Exit(TutorialManager entity)
    {

    }
}

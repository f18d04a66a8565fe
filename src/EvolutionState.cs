using DORSAVIO_Lib;
using UnityEngine;

public sealed class EvolutionState : FSM.StateBase<EvolutionState>, FSM.FSMState<GameManager>
{
    /// <summary>
    /// wasEvolving holds the flag from before Enter; it is false on a fresh evolution and true when
    /// an evolution resumes after reload, and the pet gets its inverse.
    /// </summary>
    public void Enter(GameManager entity)
    {
        bool wasEvolving = BlackBoard.Instance.saveData.isEvolving;

        BlackBoard.Instance.saveData.isEvolving = true;

        Singleton<PopUpManager>.Instance.NightBlocker(true, true);
        BlackBoard.Instance.SetSleep(true);

        if (entity.pet != null)
        {
            entity.pet.Sleeping(true, entity.Zzz);
            entity.pet.EvolutionStart(!wasEvolving);
        }
    }

    public void Execute(GameManager entity)
    {

    }

    public void Exit(GameManager entity)
    {
        // The blocker, sleep flag and pet all wake together.
        BlackBoard.Instance.saveData.isEvolving = false;

        Singleton<PopUpManager>.Instance.NightBlocker(false, false);
        BlackBoard.Instance.SetSleep(false);

        if (entity.pet != null)
        {
            entity.pet.Sleeping(false, entity.Zzz);
        }

        // Stats are refilled only after the evolving flag is cleared.
        BlackBoard.Instance.RefillDataPix();
    }
}

/*
 * Sleeping state. Enter turns the sleep toggle on, moves to the bedroom, shows the night blocker,
 * saves the sleep flag and puts the pet to sleep; Exit undoes each of these. The pet wakes once
 * energy passes 99 or when the toggle is turned off. At 15 energy or less, waking early costs 5
 * hard coins.
 */
using System;
using DORSAVIO_Lib;
using UnityEngine;
using FSM;

public sealed class SleepingState : FSM.StateBase<SleepingState>, FSM.FSMState<GameManager>
{
    private GameManager own;

    public void Enter(GameManager entity)
    {
        own = entity;
        entity.uiController.bgActionUI.sleep.SetState(true);
        entity.uiController.bgScroller.GoToRoom(TypeRooms.Bedroom);
        
        Singleton<PopUpManager>.Instance.NightBlocker(true, false);
        BlackBoard.Instance.SetSleep(true);

        if(entity.pet != null)
        {
            entity.pet.Sleeping(true, entity.Zzz);
        }

        entity.uiController.bgActionUI.sleep.onStateChanged += Sleep;
    }

    public void Execute(GameManager entity)
    {
        // Energy of 100 or more wakes the pet with a note and stops all sound effects.
        if(BlackBoard.Instance.saveData.dataPix.energy > 99)
        {
            Singleton<NotesManager>.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_NOTE_WOKENUP"), true);
            Singleton<SoundManager>.Instance.StopAllEfects();
            own.ChangeState(StateBase<Idle>.Instance);
        }
    }

    public void Exit(GameManager entity)
    {
        entity.uiController.bgActionUI.sleep.onStateChanged -= Sleep;

        entity.uiController.bgActionUI.sleep.SetState(false);
        
        Singleton<PopUpManager>.Instance.NightBlocker(false, false);
        BlackBoard.Instance.SetSleep(false);

        if (entity.pet != null)
        {
            entity.pet.Sleeping(false, entity.Zzz);
        }
    }

    private void Sleep(bool on)
    {
        if (!on)
        {
            if (BlackBoard.Instance.saveData.dataPix.energy <= 15)
            {
                // The toggle is forced back on while the player decides, so declining the popup
                // leaves the pet asleep.
                own.uiController.bgActionUI.sleep.SetState(true);

                string s = LocalizationManager.GetLocalizedText ("KEY_POP_PAYWAKEUP");
                // The 5 in this text must match the price checked and charged in PayOK.
                s = s.Replace("%", 5.ToString ());
                Singleton<PopUpManager>.Instance.ShowPopUpDualOption(PopUpManager.TypeDual.Dual, PayOK, () => { },
                    s,
                    string.Empty);
            }
            else
            {
                own.ChangeState(StateBase<Idle>.Instance);
            }
        }
    }

    private void PayOK()
    {
        // Example: with 5 or more hard coins, 5 are taken and ChangeEnergy adds 40 before waking.
        // With fewer, an insufficient-gems note shows and the pet keeps sleeping.
        if (BlackBoard.Instance.GetCoins(TypeCoin.hard) >= 5)
        {
            BlackBoard.Instance.SetCoins(TypeCoin.hard, -5);
            BlackBoard.Instance.ChangeEnergy(40f);
            own.ChangeState(StateBase<Idle>.Instance);
        }
        else
        {
			var notEnoughtCoinsLang = LocalizationManager.GetLocalizedText("KEY_NOTE_INSUFFICIENT") + " " +
                                      LocalizationManager.GetLocalizedText ("KEY_NOTE_GEMS");
			Singleton<NotesManager>.Instance.SetText(notEnoughtCoinsLang, true);
        }
    }


}

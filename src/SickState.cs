/*
 * Sickness state. Enter moves to the bathroom, marks the pet sick and clears sleep. It points the
 * evolve, eat, game, walk and clear buttons at a note asking the player to heal first. The
 * medicine button leads out: UseMedicine spends the one free dose or charges the medicine price,
 * then changes to Idle. Exit clears the sick flag and removes each handler Enter added.
 */
using System;
using System.Runtime.Remoting.Messaging;
using DORSAVIO_Lib;
using UnityEngine;
using FSM;

public sealed class SickState : FSM.StateBase<SickState>, FSM.FSMState<GameManager>
{
    private GameManager own;
    private ScriptableSimpleObject medicineData;
    
    private const string MEDICINE_NAME = "Medicine";

    public void Enter(GameManager entity)
    {
        if (medicineData == null)
        {
            // The medicine entry is looked up by MEDICINE_NAME and kept for its price in value.
            medicineData = Singleton<ManagerShop>.Instance.GetSimpleObject(MEDICINE_NAME);
        }
        
        own = entity;
        entity.uiController.bgScroller.GoToRoom(TypeRooms.Bathroom);
        BlackBoard.Instance.SetSickState(true);

        own.uiController.evolve.onClickDown += OnIllState;

        entity.uiController.bgActionUI.medicine.onClickUp += UseMedicine;

        // eat uses onClickDown while the other buttons use onClickUp, and Exit must remove each
        // handler from the same event it was added to.
        entity.uiController.bgActionUI.eat.onClickDown += OnIllState;
        entity.uiController.bgActionUI.eatLeft.onClickUp += OnIllState;
        entity.uiController.bgActionUI.eatRight.onClickUp += OnIllState;

        entity.uiController.bgActionUI.game.onClickUp += OnIllState;
        entity.uiController.bgActionUI.paseo.onClickUp += OnIllState;
        entity.uiController.bgActionUI.clear.onClickUp += OnIllState;
        
        BlackBoard.Instance.SetSleep(false);
    }

    public void Execute(GameManager entity)
    {

    }

    public void Exit(GameManager entity)
    {
        BlackBoard.Instance.SetSickState(false);

        own.uiController.evolve.onClickDown -= OnIllState;

        entity.uiController.bgActionUI.medicine.onClickUp -= UseMedicine;

        entity.uiController.bgActionUI.eat.onClickDown -= OnIllState;
        entity.uiController.bgActionUI.eatLeft.onClickUp -= OnIllState;
        entity.uiController.bgActionUI.eatRight.onClickUp -= OnIllState;

        entity.uiController.bgActionUI.game.onClickUp -= OnIllState;
        entity.uiController.bgActionUI.paseo.onClickUp -= OnIllState;
        entity.uiController.bgActionUI.clear.onClickUp -= OnIllState;
    }

    private void UseMedicine(Vector3 pos, ActionUI obj)
    {
        BlackBoard blackBoard = BlackBoard.Instance;

        // The first cure is free and clears firstMedicine, so later cures are charged. In both
        // paths the cure itself comes from the state change, since Exit clears the sick flag.
        if (blackBoard.saveData.firstMedicine)
        {
            own.ChangeState(StateBase<Idle>.Instance);
            blackBoard.saveData.firstMedicine = false;

            Singleton<SoundManager>.Instance.PlayEffect("Heal");
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "cure:cure", BlackBoard.Instance.saveData.dataPix.heart);
        }
        else if (blackBoard.saveData.coins >= medicineData.value)
        {
            // Example: with a price of 30, 30 coins pay and cure, while 25 coins fall to the note
            // below with % replaced by 30. The price goes to SetCoins as a negative amount.
            BlackBoard.Instance.SetCoins(TypeCoin.Soft, -medicineData.value);
            GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Medicine, MEDICINE_NAME, medicineData.value);
            own.ChangeState(StateBase<Idle>.Instance);

            Singleton<SoundManager>.Instance.PlayEffect("Heal");
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "cure:cure", BlackBoard.Instance.saveData.dataPix.heart);
        }
        else
        {
            Debug.Log("Necesitas " + medicineData.value + " coins para curar");
            string s = LocalizationManager.GetLocalizedText("KEY_NOTE_NEEDCOINS");
            s = s.Replace("%", medicineData.value.ToString());
            Singleton<NotesManager>.Instance.SetText(s, true);

            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "cure:poor", BlackBoard.Instance.saveData.dataPix.heart);
        }
    }

    private void OnIllState(Vector3 position, ActionUI obj)
    {
        Singleton<NotesManager>.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_NOTE_HEALFIRST"), true);
    }

}

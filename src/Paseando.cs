/*
 * Walk state. Enter hides the scroller and turns it off again whenever it reports active, pauses
 * the pet's timers and drops the GameManager status popups. It then opens the walk popup, whose
 * callback returns to Idle. Exit restores all of that and sets the pet's sprite to sorting order
 * 10. On every exit it also offers a retry, and confirming enters Paseando again.
 */
using UnityEngine;
using FSM;

public sealed class Paseando : FSM.StateBase<Paseando>, FSM.FSMState<GameManager>
{
    private GameManager own;

    public void Enter(GameManager entity)
    {
        own = entity;

        entity.uiController.ActiveScroller(false);
        entity.uiController.onScrollerStateChange += OnScrollerStateChange;

        entity.pet.pauseTimers = true;

        Singleton<GameManager>.Instance.UnsubscribeStatePopUpInfo();
        
        Singleton<PopUpManager>.Instance.OpenPaseo(() => { entity.ChangeState(StateBase<Idle>.Instance); },
            entity.pet as PetController);
    }

    public void Execute(GameManager entity)
    {
        
    }

    public void Exit(GameManager entity)
    {
        Singleton<GameManager>.Instance.SubscribeStatePupUpInfo();

        entity.uiController.onScrollerStateChange -= OnScrollerStateChange;
        entity.uiController.ActiveScroller(true);
        entity.pet.getSpriteRenderer.sortingOrder = 10;
        entity.pet.pauseTimers = false;

        Singleton<PopUpManager>.Instance
            .ShowPopUpDualOption(PopUpManager.TypeDual.Dual, RetryGame, () => { },
                LocalizationManager.GetLocalizedText("KEY_PASEO_RETRY"), string.Empty);
    }

    private void OnScrollerStateChange(bool active)
    {
        if (active)
        {
            own.uiController.ActiveScroller(false);
        }
    }

    private void RetryGame()
    {
        Singleton<GameManager>.Instance.ChangeState(StateBase<Paseando>.Instance);
    }
}

/*
 * Default state of the awake pet. Enter first redirects from saved flags to Paseando, then
 * EvolutionState, then SleepingState, and only then wires the evolve, sleep and walk buttons. For
 * a PetController pet it runs coroutines on the pet object, because this state is not a
 * MonoBehaviour: a one-second poop timer, an hourly sickness roll and a one-second poll for the
 * auto-evolve time. Exit unhooks the buttons and stops those coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORSAVIO_Lib;
using UnityEngine;
using FSM;

public sealed class Idle : FSM.StateBase<Idle>, FSM.FSMState<GameManager>
{
    private GameManager own;
    private Coroutine autoEvolve;
    private Coroutine sickTimer;
    private Coroutine popoTimer;

    public void Enter(GameManager entity)
    {
        own = entity;

        // This runs before the redirects; Exit calls SubscriptionsIdle(false) to balance it.
        entity.uiController.bgActionUI.SubscriptionsIdle(true);

        if (BlackBoard.Instance.saveData.paseando > 0)
        {
            entity.ChangeState(StateBase<Paseando>.Instance);
            return;
        }

        if (BlackBoard.Instance.saveData.isEvolving)
        {
            entity.ChangeState(StateBase<EvolutionState>.Instance);
            return;
        }

        if (BlackBoard.Instance.saveData.sleeping)
        {
            entity.ChangeState(StateBase<SleepingState>.Instance);
            return;
        }

        // Reached only when no redirect fired. Exit still removes these handlers, which does
        // nothing for handlers that were never added.
        own.uiController.evolve.onClickDown += OnEvolvePressed;
        entity.uiController.bgActionUI.sleep.onStateChanged += Sleep;
        entity.uiController.bgActionUI.paseo.onClickUp += OpenPaseo;

        if (entity.pet is PetController)
        {
            // SickCheck runs LastTimeSickCalculate before the coroutine's first yield, so the sick
            // flag checked below already includes the away-time roll.
            PoposCheck(true);
            SickCheck(true);

            if (BlackBoard.Instance.saveData.dataPix.sick)
            {
                entity.ChangeState(StateBase<SickState>.Instance);
                return;
            }

            InitAutoEvolve(true);
        }
    }

    public void Execute(GameManager entity)
    {

    }

    public void Exit(GameManager entity)
    {
        own.uiController.evolve.onClickDown -= OnEvolvePressed;
        entity.uiController.bgActionUI.sleep.onStateChanged -= Sleep;
        entity.uiController.bgActionUI.paseo.onClickUp -= OpenPaseo;

        InitAutoEvolve(false);

        entity.uiController.bgActionUI.SubscriptionsIdle(false);

        if (entity.pet is PetController)
        {
            PoposCheck(false);
            SickCheck(false);
        }
    }

    private void OpenPaseo(Vector3 pos, ActionUI obj)
    {
        own.ChangeState(StateBase<Paseando>.Instance);
    }

    /// <summary>
    /// An adult pet gets the reborn wording and any other age gets the evolve wording. Both confirm
    /// into Evolve, and cancel does nothing.
    /// </summary>
    private void OnEvolvePressed(Vector3 position, ActionUI obj)
    {
        bool reborn = own.pet.data.pixType.age == PixType.Age.Adult;
        
        if(reborn)
            Singleton<PopUpManager>.Instance.ShowPopUpDualOption(PopUpManager.TypeDual.Dual, Evolve, () => { },
                LocalizationManager.GetLocalizedText("KEY_POP_REBORN"), string.Empty);
        else
            Singleton<PopUpManager>.Instance.ShowPopUpDualOption(PopUpManager.TypeDual.Dual, Evolve, () => { },
                LocalizationManager.GetLocalizedText("KEY_POP_EVOLVE"), string.Empty);
    }

    private void Evolve()
    {
        // The state change comes first, so Idle's Exit has stopped the timers before the points
        // and slider reset to 0 and the evolve timer restarts.
        own.ChangeState(StateBase<EvolutionState>.Instance);
        BlackBoard.Instance.saveData.dataPix.pixPoint = 0;
        own.uiController.EvoSliderCheck(0);
        own.uiController.InitTimeEvolve();
    }

    /// <summary>
    /// Stops any earlier auto-evolve coroutine before starting a new one, so repeated calls leave
    /// at most one running on the pet.
    /// </summary>
    public void InitAutoEvolve(bool init)
    {
        if (autoEvolve != null)
            own.pet.StopCoroutine(autoEvolve);

        if (init)
        {
            autoEvolve = own.pet.StartCoroutine(AutoEvolve());
        }
    }

    private IEnumerator AutoEvolve()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);
        // The target time is compared with UnbiasedTime once a second. If it has already passed,
        // the loop never runs and Evolve is called at once, inside StartCoroutine.
        TimeSpan span = BlackBoard.Instance.saveData.TimeToAutoEvolve - UnbiasedTime.Instance.Now();

        while (span.Ticks > 0)
        {
            span = BlackBoard.Instance.saveData.TimeToAutoEvolve - UnbiasedTime.Instance.Now();
            yield return wait;
        }

        own.uiController.bgActionUI.sleep.onStateChanged -= Sleep;
        Evolve();
    }

    private void Sleep(bool on)
    {
        if (on)
        {
            // Example: energy 84 lets the pet sleep, while 85 or more shows the not-sleepy note
            // and turns the toggle back off. Turning the toggle off is ignored here.
            if (BlackBoard.Instance.saveData.dataPix.energy < 85)
            {
                own.ChangeState(StateBase<SleepingState>.Instance);
            }
            else
            {
                Singleton<NotesManager>.Instance.SetText(LocalizationManager.GetLocalizedText ("KEY_NOTE_NOTSLEEPY"), true);
                BlackBoard.Instance.SetSleep(false);
            }
        }
    }

    private void SickCheck(bool active)
    {
        if (active)
        {

            sickTimer = own.pet.StartCoroutine(UpdateSickTimer());
        }
        else
        {
            if (sickTimer != null)
                own.pet.StopCoroutine(sickTimer);
        }
    }

    private IEnumerator UpdateSickTimer()
    {
        LastTimeSickCalculate();

        // One roll per 3600 seconds of running time; each roll's time is saved for
        // LastTimeSickCalculate on a later entry.
        WaitForSeconds wait = new WaitForSeconds(3600);

        while (true)
        {
            yield return wait;

            CheckSick();

            BlackBoard.Instance.saveData.LastTimeCheckSick = UnbiasedTime.Instance.Now();
        }
    }

    private void LastTimeSickCalculate()
    {
        // With no saved check time, there is no away-time roll, and the time stays unset until the
        // first hourly check saves it.
        if (BlackBoard.Instance.saveData.LastTimeCheckSick != default(DateTime))
        {
            TimeSpan timeSpan = UnbiasedTime.Instance.Now() - BlackBoard.Instance.saveData.LastTimeCheckSick;

            BlackBoard.Instance.saveData.LastTimeCheckSick = UnbiasedTime.Instance.Now();

            // After more than 8 hours away there is a 25% chance the pet starts sick; Enter then
            // leaves Idle, once this timer is set and can be stopped.
            if (timeSpan.TotalHours > 8)
            {
                float random = UnityEngine.Random.Range(0f, 100f);

                if (random <= 25f)
                {
                    BlackBoard.Instance.SetSickState(true);
                    GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.ill, "ill");
                }
            }
        }
    }

    private void CheckSick()
    {
        if (BlackBoard.Instance.saveData.dataPix.sick || BlackBoard.Instance.saveData.isEvolving)
            return;

        float sickPercent = BlackBoard.Instance.saveData.dataPix.GetSickPoint();

        // Example: a sick point of 30 makes the pet sick on about 30 of every 100.1 draws, and a
        // sick point of 0 never does. No roll happens while the pet is already sick or evolving.
        float random = UnityEngine.Random.Range(0f, 100.1f);
        if (random < sickPercent)
        {
            own.ChangeState(StateBase<SickState>.Instance);
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.ill, "ill");
        }

        Debug.Log("Sick Checked " + sickPercent);
    }

    public void PoposCheck(bool active)
    {
        if (active)
        {
            Singleton<GameManager>.Instance.CheckPoPosInScene(BlackBoard.Instance.saveData.dataPix.popos);
            popoTimer = own.pet.StartCoroutine(UpdateTimePopo());
        }
        else
        {
            if (popoTimer != null)
                own.pet.StopCoroutine(popoTimer);
        }
    }

    private IEnumerator UpdateTimePopo()
    {
        WaitForSeconds wait = new WaitForSeconds(1.0f);

        while (true)
        {
            for (int i = 0; i < BlackBoard.Instance.saveData.dataPix.popos.Count; i++)
            {
                PoPo popo = BlackBoard.Instance.saveData.dataPix.popos[i];
                
                Debug.Log(popo.popoState + " " + popo.timeToChange);
                // Visualizing2 is skipped, so a poop stops advancing once it reaches that state.
                if (popo.popoState == PoPoState.Visualizing2)
                    continue;

                TimeSpan span = popo.timeToChange - UnbiasedTime.Instance.Now();

                // Once timeToChange has passed, the poop moves up one PoPoState step and is
                // written back to the saved list by index. The scene is then refreshed.
                if (span.Ticks < 0)
                {
                    popo.popoState = popo.popoState + 1;
                    BlackBoard.Instance.saveData.dataPix.popos[i] = popo;
                    own.CheckPoPosInScene(BlackBoard.Instance.saveData.dataPix.popos);
                }
            }

            yield return wait;
        }
    }




}

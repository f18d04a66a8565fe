/*
 * Schedules local Android reminders about the pet while the app is in the background and clears
 * them when it comes back. Awake keeps the object across scene loads and wipes leftover
 * notifications. OnApplicationPause(true) runs Schedules, which cancels everything, reads the save
 * data on the BlackBoard singleton and queues one notification per due event through
 * ScheduleCustom, numbering ids from 0 upward. Resuming cancels them all again, so reminders are
 * pending only while the app is paused.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class NotificationsSender : MonoBehaviour
{
    void Awake()
    {
        // Passing the component keeps its whole GameObject alive across scene loads, so pause
        // events still arrive after a scene change.
        DontDestroyOnLoad(this);
        NotificationManager.CancelAll();
    }

    /// <summary>
    /// Fills the notification parameters with fixed values: a placeholder ticker, a dark green tint
    /// for the small icon and app_icon as the large icon. Sound is off unless asked for, while
    /// vibration and light are on. Callers pass a distinct id each time, incrementing it after
    /// every call.
    /// </summary>
    void ScheduleCustom(int id, TimeSpan _span, string _title, string _message, NotificationIcon _miniIcon, bool _sound = false, bool _vibrate = true, bool _light = true)
    {
        var notificationParams = new NotificationParams
        {
            Id = id,
            Delay = _span,
            Title = _title,
            Message = _message,
            Ticker = "Ticker",
            Sound = _sound,
            Vibrate = _vibrate,
            Light = _light,
            SmallIcon = _miniIcon,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
        };
        NotificationManager.SendCustom(notificationParams);
    }

    private void CancelAll()
    {
        NotificationManager.CancelAll();
    }

	void Schedules()
	{
        // Ids restart at 0 on every pause, so earlier reminders are cleared first instead of being
        // left alongside the new ones.
        CancelAll();

        SaveData saveData = SingletonScriptableObject<BlackBoard>.Instance.saveData;

        TimeSpan span;

        int id = 0;

        // While the pet is evolving, only the evolve reminder is queued, and the return skips all
        // the others.
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.isEvolving)
        {
            span = SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeEvolve - UnbiasedTime.Instance.Now();
            ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_EVOLVE"), NotificationIcon.Event);
            id++;
            return;
        }

        // Only the first popo still in the Generating state gets a reminder, at its timeToChange;
        // the break stops the search there.
        for (int i = 0; i < saveData.dataPix.popos.Count; i++)
        {
            if (saveData.dataPix.popos[i].popoState == PoPoState.Generating)
            {
                span = saveData.dataPix.popos[i].timeToChange - UnbiasedTime.Instance.Now();
                ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_POPO"), NotificationIcon.Event);
                id++;
                break;
            }
        }

        float percent;
        float minutes;

        // Energy reminders count four minutes per point. Asleep, the wait covers the points
        // missing to 100: energy 40 leaves 60 points, which gives 240 minutes.
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.sleeping)
        {
            percent = 100f - SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.energy;
            minutes = 4 * percent;
            span = UnbiasedTime.Instance.Now().AddMinutes(minutes) - UnbiasedTime.Instance.Now();
            ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_WAKEUP"), NotificationIcon.Event);
            id++;
        }
        else
        {
            // Awake, the rest reminder fires when energy would reach 20: energy 70 is 50 points
            // above 20, which gives 200 minutes. At 20 or below, nothing is queued.
            percent = SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.energy;
            if(percent > 20f)
            {
                percent -= 20f;
                minutes = 4 * percent;
                span = UnbiasedTime.Instance.Now().AddMinutes(minutes) - UnbiasedTime.Instance.Now();
                ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_NEEDREST"), NotificationIcon.Event);
                id++;
            }
        }
        // Happy and hungry follow the same rule of four minutes per point above 20; for example,
        // happy 45 queues the play reminder in 100 minutes.
        percent = SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.happy;
        if (percent > 20f)
        {
            percent -= 20f;
            minutes = 4 * percent;
            span = UnbiasedTime.Instance.Now().AddMinutes(minutes) - UnbiasedTime.Instance.Now();
            ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_WANTTOPLAY"), NotificationIcon.Event);
            id++;
        }
        percent = SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.hungry;
        if (percent > 20f)
        {
            percent -= 20f;
            minutes = 4 * percent;
            span = UnbiasedTime.Instance.Now().AddMinutes(minutes) - UnbiasedTime.Instance.Now();
            ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_HUNGRY"), NotificationIcon.Event);
            id++;
        }

        // The auto-evolve reminder is queued only if its time is still in the future.
        span = SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeToAutoEvolve - UnbiasedTime.Instance.Now();
        if(span.Ticks > 0)
        {
            ScheduleCustom(id, span, "PIX", LocalizationManager.GetLocalizedText("KEY_NOTIFICATION_REDYTOEVOLVE"), NotificationIcon.Event);
            id++;
        }


        for (int i = 0; i < SingletonScriptableObject<BlackBoard>.Instance.saveDataGarden.plantPots.Count; i++)
        {
            // Only the first pot with a seed gets its ready and spoiled reminders, because of the
            // break; a time already passed gets none.
            if(SingletonScriptableObject<BlackBoard>.Instance.saveDataGarden.plantPots[i].seed != null)
            {
                span = SingletonScriptableObject<BlackBoard>.Instance.saveDataGarden.plantPots[i].seed.timeBorn - UnbiasedTime.Instance.Now();
                if (span.Ticks > 0)
                    ScheduleCustom(id, span, "PIX", "La planta está lista", NotificationIcon.Event);
                // The id advances even when the reminder is skipped, so the spoiled reminder never
                // takes the ready reminder's id.
                id++;

                span = SingletonScriptableObject<BlackBoard>.Instance.saveDataGarden.plantPots[i].seed.timeToDie - UnbiasedTime.Instance.Now();
                if (span.Ticks > 0)
                    ScheduleCustom(id, span, "PIX", "La planta se ha echado a perder.", NotificationIcon.Event);
                id++;
                break;
            }
        }
	}

    /// <summary>
    /// Pausing queues the reminders; resuming cancels all of them.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Schedules();
            return;
        }
        CancelAll();
    }
}

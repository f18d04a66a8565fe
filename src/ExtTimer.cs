using System;

public static class ExtTimer
{
    /// <summary>
    /// Calls done on every update once the saved time has passed, until RestartTime moves it on.
    /// </summary>
    public static void Update(Timer timer, ref DateTime saved, Action done)
    {
        if (UnbiasedTime.Instance.Now() >= saved)
        {
            done();
        }
    }

    public static void RestartTime(Timer timer, ref DateTime saved)
    {
        saved = UnbiasedTime.Instance.Now().AddSeconds(timer.seconds);
    }

    /// <summary>
    /// Applies one point per period passed, down or up, the periods passed while the game was closed
    /// included, and moves the saved time on by those periods.
    /// </summary>
    public static void Update(Timer timer, ref DateTime saved, Action<float> change, bool up)
    {
        DateTime now = UnbiasedTime.Instance.Now();
        if (now < saved)
        {
            return;
        }
        int periods = 1 + (int)((now - saved).TotalSeconds / timer.seconds);
        change(up ? periods : -periods);
        saved = saved.AddSeconds(periods * timer.seconds);
    }
}

using System;

/// <summary>
/// A period counted against a saved time, so it goes on while the game is closed.
/// </summary>
public class Timer
{
    public float seconds;

    public Timer(ref DateTime saved, float seconds)
    {
        this.seconds = seconds;
        // A new save holds the default time; the count starts now instead of from year 1.
        if (saved == default(DateTime))
        {
            saved = UnbiasedTime.Instance.Now().AddSeconds(seconds);
        }
    }
}

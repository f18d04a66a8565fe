// Stand-in for the UnbiasedTime plug-in (a clock the player can't cheat by changing the phone's time): it
// follows the engine's clock from the start-up date, so the host's `wait` moves every timer of the game.
using System;
using UnityEngine;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() { return Player.StartDate.AddSeconds(Time.realtimeSinceStartup); }
}

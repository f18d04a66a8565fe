/// <summary>
/// The timers step a dropping up by one. Only states above Generating show; Print is the same value, so a
/// dropping past Print is one that shows.
/// </summary>
public enum PoPoState
{
    Generating = 0,
    Print = 0,
    Visualizing1,
    Visualizing2
}

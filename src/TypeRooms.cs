/// <summary>
/// Sleep is no room of the house: GoToRoom ignores it.
/// </summary>
public enum TypeRooms
{
    Bedroom,
    Kitchen,
    Playroom,
    Bathroom,
    Sleep
}

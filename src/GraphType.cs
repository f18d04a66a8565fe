/// <summary>
/// Evolution is the only graph type this enum declares.
/// </summary>
public enum GraphType
{
    Evolution
}

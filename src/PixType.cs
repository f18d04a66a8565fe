using System;

/// <summary>
/// A species and its age; a value, so the saved pet book finds it with Contains.
/// </summary>
[Serializable]
public struct PixType
{
    public enum Age
    {
        Egg,
        Baby,
        Teen,
        Adult
    }

    public string type;
    public Age age;
}

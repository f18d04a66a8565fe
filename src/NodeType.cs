/// <summary>
/// Node kinds: an entry node, an any-state node and plain states.
/// </summary>
public enum NodeType
{
    Entry,
    AnyState,
    State
}

/// <summary>
/// The coin kinds are Soft, hard and Video; TripleItPopUp grants Soft.
/// </summary>
public enum TypeCoin
{
    Soft,
    hard,
    Video
}

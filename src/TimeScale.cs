/// <summary>
/// Match speed modifier; MatchLogic sets the default time scale to 1, 1.5, 2 or 0.5. Declaration
/// order is the order Next() cycles through.
/// </summary>
public enum TimeScale
{
    Default,
    Twice,
    Thrice,
    Half
}

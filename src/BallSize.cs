/// <summary>
/// Ball size modifier; the spawner scales the ball by 1, 1.5, 2 or 0.5. Declaration order is the
/// order Next() cycles through.
/// </summary>
public enum BallSize
{
    Default,
    Twice,
    Thrice,
    Half
}

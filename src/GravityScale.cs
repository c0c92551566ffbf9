/// <summary>
/// Gravity modifier for balls and players: 1, 2, 0.5 or 0.25 times the normal gravity.
/// Declaration order is the order Next() cycles through.
/// </summary>
public enum GravityScale
{
    Default,
    Twice,
    Half,
    Quarter
}

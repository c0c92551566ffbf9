/// <summary>
/// How many balls a match uses. The underlying value is the ball count, which the modifier button
/// shows and the ball spawner uses.
/// </summary>
public enum NumberOfBalls
{
    One = 1,
    Two = 2,
    Three = 3
}

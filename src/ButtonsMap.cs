/// <summary>
/// Rewired action ids of the in-match controls, cast to int when PlayerLogic reads them.
/// </summary>
public static class ButtonsMap
{
    public enum Axis2D
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum Button
    {
        Jump = 2,
        Charge = 3,
        Block = 4,
        TargetUp = 5,
        TargetDown = 6
    }
}

/// <summary>
/// Rewired action ids read by UI_Ingame.
/// </summary>
public enum PlayerAction
{
    Pause = 7
}

/// <summary>
/// Rewired action ids read by UI_Ingame (Pause) and by the level generator's GameLogic.
/// </summary>
public enum PlayerAction
{
    Pause = 7,
    PickUp = 14,
    Bomb = 15
}

/// <summary>
/// Rewired action ids used by the menu buttons. CONTROLS_PUNCH is the UIHorizontal axis, so its
/// positive and negative sides step settings bars right and left.
/// </summary>
public enum CONTROLS
{
    CONTROLS_KICK = 3,
    CONTROLS_PUNCH = 8
}

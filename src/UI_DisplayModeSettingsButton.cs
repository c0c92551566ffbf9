/*
 * Menu item for the display mode bar: a click or a positive punch steps the bar forward, a
 * negative punch steps it back. The apply button reads the chosen mode through
 * GetSelectedFullscreenMode.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_DisplayModeSettingsButton : UI_MenuItem
{
    public UI_DisplayModeSettingsBar DisplayModeBar;

    private Player player;

    public override void Awake()
    {
        base.Awake();
        player = ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Switches to the next Fullscreen Mode available
    /// </summary>
    public override void OnClickButton()
    {
        base.OnClickButton();
        DisplayModeBar.Next();
    }

    /// <summary>
    /// Get the selected fullscreen mode
    /// </summary>
    public FullScreenMode GetSelectedFullscreenMode()
    {
        return DisplayModeBar.GetSelectedFullscreenMode();
    }

    private void Update()
    {
        // Punch input counts only while this item is the selected UI object.
        if (EventSystem.current.currentSelectedGameObject != gameObject)
            return;

        if (player.GetButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            DisplayModeBar.Next();
            // Returning here makes one frame take at most one step.
            return;
        }

        if (player.GetNegativeButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            DisplayModeBar.Previous();
        }
    }
}

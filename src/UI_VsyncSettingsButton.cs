/*
 * Menu item for the vsync bar: a click or a positive punch steps to the next setting, a negative
 * punch to the previous one. The apply button reads the count through GetVsyncCount.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_VsyncSettingsButton : UI_MenuItem
{
    public UI_VsyncBar VsyncBar;

    private Player player;

    public override void Awake()
    {
        base.Awake();
        player = ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Switches to the next Vsync setting available
    /// </summary>
    public override void OnClickButton()
    {
        base.OnClickButton();
        VsyncBar.Next();
    }

    /// <summary>
    /// Get the selected vsync count
    /// </summary>
    public int GetVsyncCount()
    {
        return VsyncBar.GetVsyncCount();
    }

    private void Update()
    {
        // Punch input counts only while this item is the selected UI object.
        if (EventSystem.current.currentSelectedGameObject != gameObject)
            return;

        if (player.GetButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            VsyncBar.Next();
            // Returning here makes one frame take at most one step.
            return;
        }

        if (player.GetNegativeButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            VsyncBar.Previous();
        }
    }
}

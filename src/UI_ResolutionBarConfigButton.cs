/*
 * Menu item for the resolution bar: a click or a positive punch steps to the next resolution, a
 * negative punch to the previous one. The apply button reads the choice through
 * GetSelectedResolution.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_ResolutionBarConfigButton : UI_MenuItem
{
    public UI_ResolutionSettingsBar ResolutionBar;

    private Player player;

    public override void Awake()
    {
        base.Awake();
        player = ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Switches to the next Resolution available
    /// </summary>
    public override void OnClickButton()
    {
        base.OnClickButton();
        ResolutionBar.Next();
    }

    /// <summary>
    /// Get the selected resolution
    /// </summary>
    public Resolution GetSelectedResolution()
    {
        return ResolutionBar.GetSelectedResolution();
    }

    private void Update()
    {
        // Punch input counts only while this item is the selected UI object.
        if (EventSystem.current.currentSelectedGameObject != gameObject)
            return;

        if (player.GetButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            ResolutionBar.Next();
            // Returning here makes one frame take at most one step.
            return;
        }

        if (player.GetNegativeButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            ResolutionBar.Previous();
        }
    }
}

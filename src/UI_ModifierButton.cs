/*
 * Base for match-modifier buttons whose label shows a setting; UpdateToggleText refreshes that
 * label.
 */
using UnityEngine;

public abstract class UI_ModifierButton : UI_MenuItem
{
    public UnityEngine.UI.Text ToggleText;

    public abstract void UpdateToggleText();
}

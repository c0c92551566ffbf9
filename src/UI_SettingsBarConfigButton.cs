/*
 * Edits one saved integer setting through a settings bar. Awake loads the value under SettingsKey,
 * 10 if none is saved. Each change, by click or by punch while selected, is saved and sent through
 * OnChangeSettings with the key and the value as text.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_SettingsBarConfigButton : UI_MenuItem
{
    public SettingsBar SettingsBar;
    public string SettingsKey;
    private Player player;

    /// <summary>
    /// Static, so a listener hears changes from every such button and tells them apart by key.
    /// </summary>
    public static event Action<string, string> OnChangeSettings;

    public override void Awake()
    {
        base.Awake();
        player = ReInput.players.GetPlayer(0);

        //Load settings
        var val = Save.GetInt(SettingsKey, 10);
        SettingsBar.SetFilledAmount(val);
    }

    /// <summary>
    /// Increments the setting value
    /// </summary>
    public override void OnClickButton()
    {
        base.OnClickButton();
        // The value is read back from the bar after the change, so the bar's own limits decide
        // what is saved.
        SettingsBar.AddFilled();
        var val = SettingsBar.GetFilledAmount();
        Save.SetInt(SettingsKey, val);

        OnChangeSettings?.Invoke(SettingsKey, val.ToString());
    }

    private void Update()
    {
        if (EventSystem.current.currentSelectedGameObject != gameObject)
            return;

        if (player.GetButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            SettingsBar.AddFilled();
            var val = SettingsBar.GetFilledAmount();
            Save.SetInt(SettingsKey, val);

            OnChangeSettings?.Invoke(SettingsKey, val.ToString());
            // Returning here makes one frame take at most one step.
            return;
        }

        if (player.GetNegativeButtonDown((int)CONTROLS.CONTROLS_PUNCH))
        {
            SettingsBar.RemoveFilled();
            var val = SettingsBar.GetFilledAmount();
            Save.SetInt(SettingsKey, val);

            OnChangeSettings?.Invoke(SettingsKey, val.ToString());
        }
    }
}

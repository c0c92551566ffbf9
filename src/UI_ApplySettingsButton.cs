using Rewired;
using UnityEngine;

/// <summary>
/// Applies the resolution, display mode and vsync chosen on the graphics bars, keeps them in static
/// fields, saves the resolution and display mode, and then opens the confirmation dialog.
/// </summary>
public class UI_ApplySettingsButton : UI_MenuItem
{
    public UI_ResolutionBarConfigButton ResolutionConfigButton;
    public UI_DisplayModeSettingsButton DisplayModeSettingsButton;
    public UI_VsyncSettingsButton VsyncSettingsButton;
    /// <summary>
    /// Static so the applied values stay readable after this menu is disabled or replaced.
    /// </summary>
    public static Resolution CachedRes;
    public static FullScreenMode CachedFullscreenMode;
	public static int CachedVsyncCount;

    public override void OnClickButton()
    {
        base.OnClickButton();

        CachedRes = ResolutionConfigButton.GetSelectedResolution();
        CachedFullscreenMode = DisplayModeSettingsButton.GetSelectedFullscreenMode();
        Screen.SetResolution(CachedRes.width, CachedRes.height, CachedFullscreenMode);
        Save.SetString("resolution", CachedRes.width + "x" + CachedRes.height);
        Save.SetInt("fullscreen_mode", (int)CachedFullscreenMode);

		CachedVsyncCount = VsyncSettingsButton.GetVsyncCount();
		QualitySettings.vSyncCount = CachedVsyncCount;

		// Opened only after the settings are applied, so the dialog is shown while the new mode is
		// already live.
		SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(UI_Mainmenu.MenuType.GraphicsSettingsConfirmationDialog);
    }
}

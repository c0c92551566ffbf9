/*
 * Lets the player cycle through screen display modes in a settings row and hands the choice to its
 * caller. OnEnable restores the stored mode. Next and Previous step through the FullScreenMode
 * values and skip any mode in the disabled list. Each step rewrites the label from the text table,
 * and GetSelectedFullscreenMode reports the current mode to whatever applies the settings.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UI_Mainmenu;
using static UI_SelectTeamMenu;


public class UI_DisplayModeSettingsBar : MonoBehaviour
{
    public Text DisplayModeText;
    private FullScreenMode currentMode;
    private readonly Dictionary<FullScreenMode, String> fullscreenModeTexts = new Dictionary<FullScreenMode, String>
    {
        { FullScreenMode.Windowed, "< Windowed >" },
        { FullScreenMode.MaximizedWindow, "< Windowed (Maximized) >" },
        { FullScreenMode.ExclusiveFullScreen, "< Fullscreen >" },
        { FullScreenMode.FullScreenWindow, "< Fullscreen (Windowed) >" }
    };

    /// <summary>
    /// Next and Previous step past these modes, so at least one mode reachable by those steps must
    /// stay off this list or their loops never exit.
    /// </summary>
    private readonly List<FullScreenMode> disabledFullScreenModes = new List<FullScreenMode>
    {
        FullScreenMode.MaximizedWindow,
        FullScreenMode.FullScreenWindow
    };

    void OnEnable()
    {
        // -1 is the fallback passed to the read and selects exclusive fullscreen; any stored
        // number is cast straight back to the enum.
        int modeNumber = Save.GetInt("fullscreen_mode", -1);
        if (modeNumber == -1)
            modeNumber = (int)FullScreenMode.ExclusiveFullScreen;

        currentMode = (FullScreenMode)modeNumber;
        UpdateDisplayModeText();
    }

    private void UpdateDisplayModeText()
    {
        var text = currentMode.ToString();
        fullscreenModeTexts.TryGetValue(currentMode, out text);
     
        DisplayModeText.text = text;
    }

    public void Next()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);

        currentMode = currentMode.Next();

        while (disabledFullScreenModes.Contains(currentMode))
            currentMode = currentMode.Next();

        UpdateDisplayModeText();
    }

    public void Previous()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);

        currentMode = currentMode.Previous();

        while (disabledFullScreenModes.Contains(currentMode))
            currentMode = currentMode.Previous();

        UpdateDisplayModeText();
    }

    public FullScreenMode GetSelectedFullscreenMode()
    {
        return currentMode;
    }
}

/*
 * Lets the player cycle through the screen's supported resolutions in a settings row. OnEnable
 * rebuilds a list of distinct sizes and starts at the saved one. Next and Previous wrap around
 * that list, and the caller reads the choice through GetSelectedResolution.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class UI_ResolutionSettingsBar : MonoBehaviour
{
    public Text ResolutionText;
    private List<Resolution> gameResolutions = new List<Resolution>();
    private int currentResolutionIndex;

    void OnEnable()
    {
        gameResolutions.Clear();
        var resolutions = Screen.resolutions;

        foreach (var r in resolutions)
        {
            // Only width and height are copied, so entries that differ only in refresh rate become
            // equal. For example, 1920x1080 at 60Hz and at 144Hz give one entry.
            var newR = new Resolution()
            {
                width = r.width,
                height = r.height,
            };

            if (!gameResolutions.Contains(newR))
                gameResolutions.Add(newR);
        }

        currentResolutionIndex = GetCurrentResolutionIndexFromGameResolutions();
        UpdateResolutionText();
    }

    private void UpdateResolutionText()
    {
        var res = GetSelectedResolution();
        ResolutionText.text = "< " + res.width + " x " + res.height + " >";
    }

    private int GetCurrentResolutionIndexFromGameResolutions()
    {
        // A saved resolution that is not one of the screen's listed sizes selects the first listed
        // size.
        var savedResolution = ResolutionUtil.ResolutionFromString(Save.GetString("resolution"));
        var resIndex = 0;

        foreach (var r in gameResolutions)
        {
            if (savedResolution.width == r.width && savedResolution.height == r.height)
                return resIndex;
            resIndex++;
        }

        return 0;
    }

    public void Next()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);

        currentResolutionIndex++;

        // Wraps both ways: stepping past the last size goes to index 0, and stepping below 0 goes
        // to the last size.
        if (currentResolutionIndex > gameResolutions.Count - 1)
            currentResolutionIndex = 0;

        UpdateResolutionText();
    }

    public void Previous()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);

        currentResolutionIndex--;

        if (currentResolutionIndex < 0)
            currentResolutionIndex = gameResolutions.Count - 1;

        UpdateResolutionText();
    }

    public Resolution GetSelectedResolution()
    {
        // Indexes the list built in OnEnable, so it needs that list to hold at least one entry.
        return gameResolutions[currentResolutionIndex];
    }
}

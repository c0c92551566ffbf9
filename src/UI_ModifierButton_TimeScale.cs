/*
 * Steps the time scale in the shared match settings on each click and shows it as a multiplier
 * label, one of x1/2, x1, x2 or x3.
 */
using System;
using UnityEngine;

public class UI_ModifierButton_TimeScale : UI_ModifierButton
{
    public override void OnClickButton()
    {
        base.OnClickButton();
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.TimeScale = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.TimeScale.Next();
        UpdateToggleText();
    }

    public override void UpdateToggleText()
    {
        string scale;

        switch (SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.TimeScale)
        {
            case TimeScale.Default: scale = "x1"; break;
            case TimeScale.Twice: scale = "x2"; break;
            case TimeScale.Thrice: scale = "x3"; break;
            case TimeScale.Half: scale = "x1/2"; break;
            // A value outside the four labelled scales throws instead of leaving the label
            // unchanged.
            default: throw new ArgumentOutOfRangeException();
        }

        ToggleText.text = scale;
    }
}

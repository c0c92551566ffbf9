/*
 * Steps the gravity scale in the shared match settings on each click and shows it as a multiplier
 * label, one of x1/4, x1/2, x1 or x2.
 */
using System;
using UnityEngine;

public class UI_ModifierButton_Gravity : UI_ModifierButton
{
    public override void OnClickButton()
    {
        base.OnClickButton();
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.GravityScale = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.GravityScale.Next();
        UpdateToggleText();
    }

    public override void UpdateToggleText()
    {
        string gravityScale;

        switch (SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.GravityScale)
        {
            case GravityScale.Default: gravityScale = "x1"; break;
            case GravityScale.Twice: gravityScale = "x2"; break;
            case GravityScale.Half: gravityScale = "x1/2"; break;
            case GravityScale.Quarter: gravityScale = "x1/4"; break;
            // A value outside the four labelled scales throws instead of leaving the label
            // unchanged.
            default: throw new ArgumentOutOfRangeException();
        }

        ToggleText.text = gravityScale;
    }
}

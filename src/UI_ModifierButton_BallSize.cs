/*
 * Steps the ball size in the shared match settings on each click and shows it as a multiplier
 * label, one of x1/2, x1, x2 or x3.
 */
using System;
using UnityEngine;

public class UI_ModifierButton_BallSize : UI_ModifierButton
{
    public override void OnClickButton()
    {
        base.OnClickButton();
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallSize = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallSize.Next();
        UpdateToggleText();
    }

    public override void UpdateToggleText()
    {
        string scale;

        switch (SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallSize)
        {
            case BallSize.Default: scale = "x1"; break;
            case BallSize.Twice: scale = "x2"; break;
            case BallSize.Thrice: scale = "x3"; break;
            case BallSize.Half: scale = "x1/2"; break;
            // A value outside the four labelled sizes throws instead of leaving the label
            // unchanged.
            default: throw new ArgumentOutOfRangeException();
        }

        ToggleText.text = scale;
    }
}

/*
 * Resets ball size, number of balls, time scale and gravity to their defaults on click, then
 * refreshes the modifier buttons' labels.
 */
using System.Linq;
using UnityEngine;

public class UI_ModifierButton_ResetAll : UI_MenuItem
{
    public UI_ModifierButton[] ResetedButtons;

    public override void OnClickButton()
    {
        base.OnClickButton();
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallSize = BallSize.Default;
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.NumberOfBalls = NumberOfBalls.One;
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.TimeScale = TimeScale.Default;
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.GravityScale = GravityScale.Default;
        // Only buttons listed in ResetedButtons get their label refreshed here.
        ResetedButtons.ToList().ForEach(b =>
        {
            b.UpdateToggleText();
        });
    }
}

/*
 * Steps the number of balls in the shared match settings on each click and shows it as a number.
 */
using UnityEngine;

public class UI_ModifierButton_NumberOfBalls : UI_ModifierButton
{
    public override void OnClickButton()
    {
        base.OnClickButton();
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.NumberOfBalls = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.NumberOfBalls.Next();
        UpdateToggleText();
    }

    public override void UpdateToggleText()
    {
        // The label shows the enum's underlying integer, not its name.
        ToggleText.text = ((int)SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.NumberOfBalls).ToString();
    }
}

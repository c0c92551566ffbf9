/*
 * Menu button that cycles the round length through RoundTimeOptions and writes each pick into the
 * cached match settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RoundTimeButton : UI_MenuItem
{
    public int[] RoundTimeOptions;
    public int DefaultSettingIndex;
    public Text RoundTimeText;
    
    private int selectedIndex;

    protected override void OnEnable()
    {
        base.OnEnable();

        selectedIndex = System.Array.IndexOf(RoundTimeOptions, SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds);
        
        // A cached length that isn't among the options shows the default entry, but the cache
        // keeps its own value until the first click.
        if (selectedIndex == -1)
            selectedIndex = DefaultSettingIndex;

        var selectedTime = RoundTimeOptions[selectedIndex];
        RoundTimeText.text = $"{selectedTime}s";
    }

    public override void OnClickButton()
    {
        base.OnClickButton();

        selectedIndex++;

        // Example: with options 60, 120 and 180 and 180 selected, a click wraps to 60.
        if (selectedIndex >= RoundTimeOptions.Length)
            selectedIndex = 0;

        var selectedTime = RoundTimeOptions[selectedIndex];
        RoundTimeText.text = $"{selectedTime}s";

        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds = selectedTime;
    }
}

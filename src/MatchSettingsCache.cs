/*
 * Keeps the current MatchSettings on the singleton and rebuilds it with defaults whenever the
 * component is enabled or Reset is called.
 */
using UnityEngine;

public class MatchSettingsCache : SingletonBehaviour<MatchSettingsCache>
{
    public MatchSettings MatchSettings { get; set; }

    private void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        // The ball option comes from HolidayEventManager's date window (Pumpkin inside it,
        // Baseball outside), so that manager's Instance must exist when this runs.
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings = new MatchSettings
        {
            BallOption = SingletonBehaviour<HolidayEventManager>.Instance.IsHalloween() ? BallOption.Pumpkin : BallOption.Baseball,
            BallSize = BallSize.Default,
            TimeScale = TimeScale.Default,
            GravityScale = GravityScale.Default,
            NumberOfBalls = NumberOfBalls.One,
            RoundLengthInSeconds = 30,
            WinConditionNumOfGoals = 5,
            PlayerSlots = new System.Collections.Generic.List<UI_SelectTeamMenu.PlayerSlot>()
        };
    }
}

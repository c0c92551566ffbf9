/*
 * Holds the options for one match; MatchSettingsCache builds the default instance, and PlayerSlots
 * starts as an empty list.
 */
using System.Collections.Generic;

public class MatchSettings
{
	public BallOption BallOption;

	public BallSize BallSize;

	public TimeScale TimeScale;

	public GravityScale GravityScale;

	public NumberOfBalls NumberOfBalls;

	public int RoundLengthInSeconds;

	public int WinConditionNumOfGoals;

	public List<UI_SelectTeamMenu.PlayerSlot> PlayerSlots = new List<UI_SelectTeamMenu.PlayerSlot>();
}

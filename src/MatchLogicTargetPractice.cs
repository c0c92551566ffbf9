/*
 * Turns a match into a timed run. The round timer counts up instead of down, the winner is fixed,
 * and at match end the elapsed time is stored as the stage's best time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MatchLogicTargetPractice : MatchLogic
{

	protected override void SetupRoundTimer()
	{
		// Rises from 0 toward 999, so the value read at match end is the time taken.
		RoundTimer = new SimpleRoundTimer(SimpleRoundTimer.TimerType.Ascending, 0f, 999f);
	}

	protected override UI_SelectTeamMenu.PlayerTeam GetWinnerTeam()
	{
		//Simply returns one of the teams and does not care which is which
		return UI_SelectTeamMenu.PlayerTeam.TeamRed;
	}

	protected override IEnumerator OnMatchEnd()
	{
		// After a 0.2-second wait, the completion text, slow motion and sound play, and the timer
		// value is stored as a lowest-is-best time. For "TargetPractice_2" it goes under
		// STAT_TIME_BEST_TARGETPRACTICE_2, and the base versus stats are not added.
		yield return new WaitForSeconds(0.2f);
		SingletonBehaviour<UI_Ingame>.Instance.Hud.ShowStatusText("COMPLETE!",null);
		SingletonBehaviour<TimeManager>.Instance.DoSlowMotion();
		SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.TargetComplete, false);
		SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_MATCHES_TARGETPRACTICE_TOTAL", 1);
		var record = RoundTimer.GetTimer();
		var activeSceneName = SceneManager.GetActiveScene().name;
		if (activeSceneName.StartsWith("TargetPractice")) {
			var sceneSplit = activeSceneName.Split('_');
			switch (sceneSplit[1])
			{
				case "1":
					SingletonBehaviour<StatManager>.Instance.AddBestTimeLowestStat("STAT_TIME_BEST_TARGETPRACTICE_1", record);
					break;
				case "2":
					SingletonBehaviour<StatManager>.Instance.AddBestTimeLowestStat("STAT_TIME_BEST_TARGETPRACTICE_2", record);
					break;
				case "3":
					SingletonBehaviour<StatManager>.Instance.AddBestTimeLowestStat("STAT_TIME_BEST_TARGETPRACTICE_3", record);
					break;
				case "4":
					SingletonBehaviour<StatManager>.Instance.AddBestTimeLowestStat("STAT_TIME_BEST_TARGETPRACTICE_4", record);
					break;
				case "5":
					SingletonBehaviour<StatManager>.Instance.AddBestTimeLowestStat("STAT_TIME_BEST_TARGETPRACTICE_5", record);
					break;
			}
		}
	}
}

/*
 * Loads SceneName when clicked. It starts the global overlay out sequence, counts a cut-short
 * match if a match exists and is not at its end, sends a StartMatch analytics event with the
 * current match settings, and then loads the scene one real-time second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class UI_LevelButton : UI_MenuItem
{
    public string SceneName;
    public bool ResumeGameAndResetTimeScale;

    public override void OnClickButton()
    {
        base.OnClickButton();
        StartCoroutine(LoadSceneSequence());
        SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequenceOut();
    }

    private IEnumerator LoadSceneSequence()
    {
        if (SingletonBehaviour<MatchLogic>.Instance != null && SingletonBehaviour<MatchLogic>.Instance.GetState() != MatchLogic.MatchState.MatchEnd)
        {
            SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_MATCHES_CUTSHORT", 1);
        }

        var eventName = "StartMatch";
        Analytics.CustomEvent(eventName, new Dictionary<string, object> {
            { "Scene", SceneName },
            { "BallOption", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption },
            { "NumOfPlayerSlots", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots.Count },
            { "RoundLengthInSeconds", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds },
            { "WinConditionNumOfGoals", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals },
            { "ClientVersion", Version.VersionString },
        });

        // A real-time wait still ends when the time scale is zero, as in a paused game.
        yield return new WaitForSecondsRealtime(1);

        // Unless this is set, the new scene keeps whatever time scale is current.
        if (ResumeGameAndResetTimeScale)
            Time.timeScale = 1;

        SceneManager.LoadScene(SceneName);
    }
}

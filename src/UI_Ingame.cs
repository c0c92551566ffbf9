/*
 * Coordinates in-match UI around MatchLogic. It starts the overlay when warmup begins, swaps the
 * HUD for the replay banner, and shows the win screen with stats and an analytics event. It also
 * runs pausing: Update polls pause input, the player who pauses is remembered so only their Pause
 * button resumes, and a pause freezes Time.timeScale. Update also hides the mouse cursor on pad
 * input and shows it again when the mouse is used.
 */
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using static UI_SelectTeamMenu;

public class UI_Ingame : SingletonBehaviour<UI_Ingame>
{
    public UI_HUD Hud;
    public UI_HUD HudTargets;
    public UI_MenuParent PauseMenu;
    public UI_Replay ReplayMenu;
    public UI_WinMenu WinMenu;
    /// <summary>
    /// Set whenever a pause toggle passes the state check; while paused, only this player's Pause
    /// press reaches TogglePauseGame.
    /// </summary>
    private Player playerWhoToggledPause;

    private Vector2 previousMousePosition;

    private void OnEnable()
    {
        MatchLogic.OnMatchStateChange += OnMatchStateChange;
    }

    private void OnDisable()
    {
        MatchLogic.OnMatchStateChange -= OnMatchStateChange;
    }

    private void OnMatchStateChange(MatchLogic.MatchState newState)
    {
        if (newState == MatchLogic.MatchState.Warmup)
        {
            SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequenceIn();
        }
    }

    public void BeginReplaySequence()
    {
        Hud.gameObject.SetActive(false);
        ReplayMenu.gameObject.SetActive(true);
    }

    public void EndReplaySequence()
    {
        Hud.gameObject.SetActive(true);
        ReplayMenu.gameObject.SetActive(false);
    }

    public void BeginVictorySequence(PlayerTeam winningTeam)
    {
        // Only an exact MatchLogicTargetPractice instance counts, and its results stay out of the
        // win and tie stats.
        var isTargetPracticeMatch = SingletonBehaviour<MatchLogic>.Instance.GetType() == typeof(MatchLogicTargetPractice);

        var winnerText = string.Empty;
        var winnerColor = string.Empty;

        switch (winningTeam)
        {
            case PlayerTeam.TeamRed:
                winnerText = PlayerTeam.TeamRed.ToString().Replace("Team", string.Empty);
                winnerColor = "#" + ColorUtility.ToHtmlStringRGB(Hud.PlayerColorRed);
                if (!isTargetPracticeMatch)
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_WINS_RED", 1);
                break;
            case PlayerTeam.TeamBlue:
                winnerText = PlayerTeam.TeamBlue.ToString().Replace("Team", string.Empty);
                winnerColor = "#" + ColorUtility.ToHtmlStringRGB(Hud.PlayerColorBlue);
                if (!isTargetPracticeMatch)
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_WINS_BLUE", 1);
                break;
            // Unknown counts as a tie: the stat is recorded but the winner text and colour stay
            // empty.
            case PlayerTeam.Unknown:
                if (!isTargetPracticeMatch)
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_TIES", 1);
                break;
        }

        WinMenu.gameObject.SetActive(true);
        WinMenu.WinnerText.text = "<color=" + winnerColor + ">" + winnerText + "</color>\nWINS!";

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.WinHorn);
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Cheer);

        // The event records the winner name (empty on a tie) and the match settings the game was
        // played with.
        var eventName = "EndMatch";

        var eventData = new Dictionary<string, object>();
        eventData.Add("Winner", winnerText);
        eventData.Add("BallOption", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption);
        eventData.Add("NumOfPlayerSlots", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots.Count);
        eventData.Add("RoundLengthInSeconds", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds);
        eventData.Add("WinConditionNumOfGoals", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals);
        eventData.Add("ClientVersion", Version.VersionString);
        
        Analytics.CustomEvent(eventName, eventData);
    }

    public void TogglePauseGame(Player p)
    {
        var matchState = SingletonBehaviour<MatchLogic>.Instance.GetState();
        // Outside tutorials a toggle is refused unless a round or overtime is running. The same
        // check guards unpausing.
        if (!SingletonBehaviour<MatchLogic>.Instance.IsTutorialMatch && matchState != MatchLogic.MatchState.StartRound && matchState != MatchLogic.MatchState.Overtime)
            return;

        playerWhoToggledPause = p;

        SingletonBehaviour<MatchLogic>.Instance.Paused = !SingletonBehaviour<MatchLogic>.Instance.Paused;

        PauseMenu.gameObject.SetActive(SingletonBehaviour<MatchLogic>.Instance.Paused);

        if (SingletonBehaviour<MatchLogic>.Instance.Paused)
        {
            // A timeScale of 0 stops scaled time, so anything driven by deltaTime freezes while
            // the menu is open.
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    void Update()
    {
        // A visible cursor hides on any button from player 0; a hidden one reappears on a left
        // click or on any mouse movement since the last frame.
        if (Cursor.visible)
        {
            if (ReInput.players.GetPlayer(0).GetAnyButtonDown())
            {
                Cursor.visible = false;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0) || !MathUtils.Approximately(previousMousePosition, Input.mousePosition))
            {
                Cursor.visible = true;
            }
        }

        // Stored every frame so the next frame compares against this one; the z part of
        // mousePosition is dropped.
        previousMousePosition = Input.mousePosition;

        // While paused, only the player who paused can resume. The return stops the same press
        // from reaching the loop below and pausing again at once.
        if (SingletonBehaviour<MatchLogic>.Instance.Paused && playerWhoToggledPause != null && playerWhoToggledPause.GetButtonDown((int)PlayerAction.Pause))
        {
            TogglePauseGame(playerWhoToggledPause);
            return;
        }

        if (SingletonBehaviour<MatchLogic>.Instance.Paused)
            return;

        // No new pause can start while the win screen is shown.
        if (WinMenu.isActiveAndEnabled)
            return;

        foreach (var activePlayer in SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers)
        {
            if (activePlayer.GetButtonDown((int)PlayerAction.Pause))
            {
                // If several players press pause in the same frame, the first one pauses.
                playerWhoToggledPause = activePlayer;

                TogglePauseGame(activePlayer);
                break;
            }
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (Application.isEditor)
            return;

        // In a build, losing focus pauses on behalf of player 0, who then holds the resume button;
        // TogglePauseGame still refuses outside a running round.
        if (!SingletonBehaviour<MatchLogic>.Instance.Paused && !hasFocus)
            TogglePauseGame(ReInput.players.GetPlayer(0));
    }
}

/*
 * Keeps the in-match HUD in step with MatchLogic's static events: the warmup countdown, the round
 * clock, goals and the time-up banner. OnEnable subscribes the same four handlers that OnDisable
 * removes, so a disabled HUD gets no updates. Goal, countdown and status messages all go through
 * the one RoundStatusWidget, while the clock drives its own text and animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static UI_SelectTeamMenu;

public class UI_HUD : MonoBehaviour
{
    [Header("Player Colors")]
    public Color PlayerColorRed;
    public Color PlayerColorBlue;

    [Header("Player Scores")]
    public PlayerScores PlayerScoresRed;
    public PlayerScores PlayerScoresBlue;

    [Header("Round Status")]
    public RoundStatusWidget RoundStatusWidget;

    [Header("Timer")]
    public Text TimerText;
    public Animator TimerTextAnimator;

    /// <summary>
    /// Whole second at which the last low-time pulse fired; -999 matches no real second, so the
    /// first pulse after enabling always fires.
    /// </summary>
    private int prevTimerSeconds = -999;

    private void OnEnable()
    {
        prevTimerSeconds = -999;
        MatchLogic.OnMatchStateChange += OnMatchStateChange;
        MatchLogic.OnWarmupTimerChange += OnWarmupTimerChange;
        MatchLogic.OnTimerChange += OnTimerChange;
        MatchLogic.OnScoreChange += OnScoreChange;
    }

    private void OnDisable()
    {
        MatchLogic.OnMatchStateChange -= OnMatchStateChange;
        MatchLogic.OnWarmupTimerChange -= OnWarmupTimerChange;
        MatchLogic.OnTimerChange -= OnTimerChange;
        MatchLogic.OnScoreChange -= OnScoreChange;
    }

    private void OnMatchStateChange(MatchLogic.MatchState newState)
    {
        if (newState == MatchLogic.MatchState.RoundEndTime)
        {
            RoundStatusWidget.SetupTexts("TIME'S UP!", null);
            RoundStatusWidget.Animator.SetTrigger("Goal");
            // Update(0) evaluates the animator at once, so the trigger starts its transition this
            // frame instead of at the next animation tick.
            RoundStatusWidget.Animator.Update(0.0f);
        }
    }

    private void OnWarmupTimerChange(int timer)
    {
        // A positive value shows its digit with the matching sound; zero or below shows GO! with
        // sound 0.
        if (timer > 0)
        {
            RoundStatusWidget.SetupCurrentSound(timer);
            RoundStatusWidget.SetupTexts(string.Format("{0:D1}", timer));
            RoundStatusWidget.Animator.SetTrigger("Count");
            RoundStatusWidget.Animator.Update(0.0f);
        }
        else if (timer <= 0)
        {
            RoundStatusWidget.SetupCurrentSound(0);
            RoundStatusWidget.SetupTexts("GO!");
            RoundStatusWidget.Animator.SetTrigger("Count");
            RoundStatusWidget.Animator.Update(0.0f);
        }
    }

    private void OnTimerChange(float timer)
    {
        // Example: 65.437 gives 1 minute, 5 seconds and (65437 % 1000) / 10 = 43 hundredths, shown
        // as 01:05:43. Negative input can make any part negative, so each part is clamped to zero.
        var minutes = ((int)timer) / 60;
        if (minutes < 0)
            minutes = 0;

        var seconds = ((int)timer) % 60;
        if (seconds < 0)
            seconds = 0;

        var hundredths = ((int)(timer * 1000) % 1000) / 10;
        if (hundredths < 0)
            hundredths = 0;

        var text = string.Format("{0:D2}:{1:D2}:{2:D2}", minutes, seconds, hundredths);
        // In the last seconds (3 down to 0 with minutes at 0) the text turns red. The Count pulse
        // fires once per whole second because prevTimerSeconds changes only when the second does.
        if (seconds <= 3 && minutes <= 0)
        {
            if (prevTimerSeconds != seconds)
            {
                prevTimerSeconds = seconds;
                TimerTextAnimator.SetTrigger("Count");
                TimerTextAnimator.Update(0.0f);
            }
            text = "<color=red>" + text + "</color>";
        }

        TimerText.text = text;
    }

    private void OnScoreChange(PlayerTeam scoredTeam, int playerIndex, int currentScore, bool winningGoal, bool ownGoal)
    {
        var teamName = string.Empty;
        var color = string.Empty;
        var losingColor = string.Empty;

        switch (scoredTeam)
        {
            case PlayerTeam.TeamRed:
                PlayerScoresRed.UpdateScores(currentScore);
                // Removing Team from the enum name leaves Red or Blue for the banner.
                teamName = PlayerTeam.TeamRed.ToString().Replace("Team", string.Empty);
                color = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorRed);
                losingColor = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorBlue);
                break;
            case PlayerTeam.TeamBlue:
                PlayerScoresBlue.UpdateScores(currentScore);
                teamName = PlayerTeam.TeamBlue.ToString().Replace("Team", string.Empty);
                color = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorBlue);
                losingColor = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorRed);
                break;
        }

        // playerIndex is zero-based, so index 0 shows as P1.
        var scoredText = string.Format("<color={0}>P{1}</color> SCORED!", color, playerIndex + 1);

        // An own goal labels the player in the other team's colour, while the headline still names
        // the scored team in its own colour.
        if (ownGoal)
            scoredText = string.Format("<color={0}>P{1}</color> OWN GOAL!", losingColor, playerIndex + 1);

        RoundStatusWidget.SetupTexts("<color=" + color + ">" + teamName + "</color> GOAL!", scoredText);
        RoundStatusWidget.Animator.SetTrigger("Goal");
    }

    public void ShowStatusText(string mainText, string additionalText)
    {
        RoundStatusWidget.SetupTexts(mainText, additionalText);
        RoundStatusWidget.Animator.SetTrigger("Goal");
    }
}

/*
 * Runs a match as a state machine driven from FixedUpdate. The states go from Initializing to a
 * warmup countdown, then a timed round, then a short pause. After the pause comes either a replay
 * of the goal or an immediate return to warmup, until a team reaches the goal limit or every added
 * end condition holds. OnScore takes goals, updates the score table and advances the state.
 * SetState broadcasts each change to the static event and then to the registered spawners.
 * Recording starts when a round starts and is handed to playback storage after a goal or at match
 * end, and Update lets any player skip a running replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UltimateReplay;
using UltimateReplay.Core;
using UltimateReplay.Storage;

public class MatchLogic : SingletonBehaviour<MatchLogic>
{
    /// <summary>
    /// Fires with the whole-second warmup count whenever it changes; the tutorial path sends 0
    /// once.
    /// </summary>
    public static event Action<int> OnWarmupTimerChange;
    /// <summary>
    /// Carries the round timer value on each fixed step of a round, and the counted-up overtime
    /// seconds while in Overtime.
    /// </summary>
    public static event Action<float> OnTimerChange;
    public static event Action<UI_SelectTeamMenu.PlayerTeam /*scoredTeam*/, int /*touchedPlayerIndex*/, int /*team's new score*/, bool /*isWin*/, bool /*isOwnGoal*/> OnScoreChange;
    /// <summary>
    /// Raised by SetState for every change, including a repeat of the same state, before registered
    /// spawners are told.
    /// </summary>
    public static event Action<MatchState> OnMatchStateChange;

    //Interface
    public interface MatchEndCondition
    {
        /// <summary>
        /// Checked on each fixed step of a running round; the match ends only when every added
        /// condition reports true in the same step.
        /// </summary>
        bool IsFulfilled();
    }

    /// <summary>
    /// Rounds go from Initializing to Warmup, StartRound, then RoundEndScore or RoundEndTime and
    /// back to Warmup; MatchEnd follows a winning goal or fulfilled end conditions and has no way
    /// out in this class.
    /// </summary>
    [Serializable]
    public enum MatchState
    {
        Initializing,
        Warmup,
        StartRound,
        RoundEndScore,
        RoundEndTime,
        MatchEnd,
        Overtime
    }
    
    /// <summary>
    /// The warmup runs down at twice fixed time, so the default 5 lasts about 2.5 seconds.
    /// </summary>
    [Header("Match Settings")]
    public int WarmupTimeSeconds = 5;
    /// <summary>
    /// One pause length serves both the end of a round and the end of the match, before the replay
    /// or reset begins.
    /// </summary>
    public float RoundEndTimeSeconds = 2;

    /// <summary>
    /// Each condition is kept once; AddMatchEndCondition ignores duplicates.
    /// </summary>
    protected List<MatchEndCondition> MatchEndConditionObjects = new List<MatchEndCondition>();
    
    /// <summary>
    /// A tutorial match skips FixedUpdate entirely, accepts goals in any state and always allows
    /// controls unless paused or the win menu is open.
    /// </summary>
    public bool IsTutorialMatch;
    public bool ShouldEndOvertime { get; set; }
    /// <summary>
    /// Pausing stops the state machine and controls but not the played-time counter in Update.
    /// </summary>
    public bool Paused { get; set; }

    /// <summary>
    /// Kept sorted ascending by SpawnPriorityFromSpawnerTile, which is also the order SetState
    /// notifies them in.
    /// </summary>
    private readonly List<PlayerObjectSpawner> playerObjectSpawners = new List<PlayerObjectSpawner>();

    private MatchState matchState;
    /// <summary>
    /// A team has an entry only after its first goal; OnScore reads a missing key as zero.
    /// </summary>
    private readonly Dictionary<UI_SelectTeamMenu.PlayerTeam, int> teamScores = new Dictionary<UI_SelectTeamMenu.PlayerTeam, int>();
    private float initializeTimer;
    private float warmupTimer;
    private int warmupTimerSeconds;
    private int roundTimeInSeconds;
    protected SimpleRoundTimer RoundTimer;
    private SimpleRoundTimer roundEndTimer;
    private float overtimeTimer;
    private int winConditionNumOfGoals;

    /// <summary>
    /// Both scenes hold the same replay objects; after each replay or time-out they are replaced
    /// with fresh, empty scenes, which drops every object in them.
    /// </summary>
    private ReplayScene recordScene;
    private ReplayScene playbackScene;
    private ReplayHandle recordHandle;
    private ReplayHandle playbackHandle;
    /// <summary>
    /// Makes the round-end transition run once while roundEndTimer stays finished; OnRoundEnd
    /// clears it.
    /// </summary>
    private bool waitingForOnRoundEnd;
    /// <summary>
    /// Same guard for the match-end replay; nothing in this class clears it.
    /// </summary>
    private bool victorySequence;
    /// <summary>
    /// Scaled time summed in Update and added to the total-played stat in OnDisable, which then
    /// zeroes it.
    /// </summary>
    private float powerOnMatchStateTime;

    /// <summary>
    /// Each finished recording becomes playbackStorage by reference and a new memory target takes
    /// its place, so the next round never writes into the storage being played.
    /// </summary>
    private ReplayStorageTarget recordStorage = new ReplayMemoryTarget();
    private ReplayStorageTarget playbackStorage = new ReplayMemoryTarget();

    public override void Awake()
    {
        base.Awake();
        // Both scenes must exist before AddOrRemoveReplayObject or HasReplayObject runs, because
        // both methods use them directly.
        recordScene = new ReplayScene();
        playbackScene = new ReplayScene();
    }

    private void OnDestroy()
    {
        BallObjectSpawner.ExtraInstances.Clear();
    }

    /// <summary>
    /// Keeps both scenes in step, and an object in either scene counts as present. Adding an object
    /// already in one scene does nothing, and removing an object absent from both is a no-op.
    /// </summary>
    public void AddOrRemoveReplayObject(ReplayObject replayObject, bool remove = false)
    {
        if (remove)
        {
            if (!HasReplayObject(replayObject))
            {
                return;
            }
            playbackScene.RemoveReplayObject(replayObject);
            recordScene.RemoveReplayObject(replayObject);
        }
        else
        {
            if (HasReplayObject(replayObject))
            {
                return;
            }
            playbackScene.AddReplayObject(replayObject);
            recordScene.AddReplayObject(replayObject);
        }
    }
    
    public MatchState GetState()
    {
        return matchState;
    }

    public void AddMatchEndCondition(MatchEndCondition conditionObject)
    {
        if (MatchEndConditionObjects.Contains(conditionObject)) return;
        MatchEndConditionObjects.Add(conditionObject);
    }

    private void OnEnable()
    {
        // The name is split on underscores and the second part picks the stat: "Level_3" gives "3"
        // and adds one to STAT_COUNT_PLAYED_STAGE3. A matching prefix with no underscore makes
        // sceneSplit[1] throw, and numbers outside the listed cases add nothing.
        var activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        var sceneSplit = activeSceneName.Split('_');
        if (activeSceneName.StartsWith("Level"))
        {
            switch (sceneSplit[1])
            {
                case "1":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE1", 1);
                    break;
                case "2":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE2", 1);
                    break;
                case "3":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE3", 1);
                    break;
                case "4":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE4", 1);
                    break;
                case "5":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE5", 1);
                    break;
                case "6":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE6", 1);
                    break;
                case "7":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_STAGE7", 1);
                    break;
            }
        }
        else if (activeSceneName.StartsWith("TargetPractice"))
        {
            // Reset runs before the round length, goal count and time scale are read below.
            SingletonBehaviour<MatchSettingsCache>.Instance.Reset();
            switch (sceneSplit[1])
            {
                case "1":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_TARGET_PRACTICE_STAGE1", 1);
                    break;
                case "2":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_TARGET_PRACTICE_STAGE2", 1);
                    break;
                case "3":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_TARGET_PRACTICE_STAGE3", 1);
                    break;
                case "4":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_TARGET_PRACTICE_STAGE4", 1);
                    break;
                case "5":
                    SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_PLAYED_TARGET_PRACTICE_STAGE5", 1);
                    break;
            }
        }
        else if (activeSceneName.StartsWith("HowToPlay"))
        {
            SingletonBehaviour<MatchSettingsCache>.Instance.Reset();
        }
        
        if (SingletonBehaviour<MusicPlayer>.Instance.IsPlaying())
        {
            SingletonBehaviour<MusicPlayer>.Instance.StopMusic(true);
        }
        
        // Settings of zero or less fall back to 30-second rounds and 5 goals.
        roundTimeInSeconds = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds;
        if (roundTimeInSeconds <= 0)
        {
            roundTimeInSeconds = 30;
        }
        
        winConditionNumOfGoals = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals;
        if (winConditionNumOfGoals <= 0)
        {
            winConditionNumOfGoals = 5;
        }
        
        // Each scaled case sets the default time scale and then jumps into the shared Default
        // setup. Default itself leaves the time scale unchanged, and any other value throws before
        // the state is set.
        switch (SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.TimeScale)
        {
            case TimeScale.Twice:
                SingletonBehaviour<TimeManager>.Instance.DefaultTimeScale = 1.5f;
                goto case TimeScale.Default;
            case TimeScale.Thrice:
                SingletonBehaviour<TimeManager>.Instance.DefaultTimeScale = 2f;
                goto case TimeScale.Default;
            case TimeScale.Half:
                SingletonBehaviour<TimeManager>.Instance.DefaultTimeScale = 0.5f;
                goto case TimeScale.Default;
            default:
                throw new ArgumentOutOfRangeException();
            case TimeScale.Default:
                // Warmup values and timers start fresh, and scores are cleared, every time the
                // component is enabled.
                warmupTimer = WarmupTimeSeconds;
                warmupTimerSeconds = WarmupTimeSeconds;
                SetupRoundTimer();
                roundEndTimer = new SimpleRoundTimer(SimpleRoundTimer.TimerType.Descending, RoundEndTimeSeconds, 0f);
                overtimeTimer = 0f;
                ShouldEndOvertime = false;
                teamScores.Clear();
                OnTimerChange?.Invoke(RoundTimer.GetTimer());
            
                // A non-tutorial match leaves Initializing after one second in FixedUpdate. A
                // tutorial reaches Warmup from the coroutine instead, because its FixedUpdate
                // returns early.
                SetState(MatchState.Initializing);

                if (IsTutorialMatch)
                {
                    StartCoroutine(TutorialWarmupTimer());
                }

                break;
        }
    }

    private void OnDisable()
    {
        SingletonBehaviour<StatManager>.Instance.AddToTimeStat("STAT_TIME_PLAYED_TOTAL", powerOnMatchStateTime);
        powerOnMatchStateTime = 0.0f;
    }

    protected virtual void SetupRoundTimer()
    {
        // Runs down from the configured round length to zero; the target-practice subclass
        // replaces it with a rising timer.
        RoundTimer = new SimpleRoundTimer(SimpleRoundTimer.TimerType.Descending, roundTimeInSeconds, 0f);
    }

    private IEnumerator TutorialWarmupTimer()
    {
        // Waits half a second of scaled time, enters Warmup and reports a countdown of zero once.
        yield return new WaitForSeconds(0.5f);
        SetState(MatchState.Warmup);
        OnWarmupTimerChange?.Invoke(0);
    }

    /// <summary>
    /// Outside StartRound or Overtime in a non-tutorial match, returns false and changes nothing.
    /// Otherwise the team gains one goal: with a limit of 5, a team going from 4 to 5 ends the
    /// match, and a team going from 2 to 3 moves to RoundEndScore. The state is set before
    /// OnScoreChange fires, so listeners see the new state.
    /// </summary>
    public bool OnScore(UI_SelectTeamMenu.PlayerTeam scoredTeam, int touchedPlayerIndex, bool ownGoal)
    {
        if (matchState != MatchState.StartRound && matchState != MatchState.Overtime && !IsTutorialMatch)
        {
            return false;
        }

        SingletonBehaviour<CameraManager>.Instance.ScreenShake(0.2f,0.2f, CameraManager.ScreenShakeType.Both, true);
        
        var allPlayerLogics = FindObjectsOfType<PlayerLogic>();
        foreach (var playerLogic in allPlayerLogics)
        {
            playerLogic.SetVibration(0, 1.0f, 0.8f);
        }

        teamScores.TryGetValue(scoredTeam, out var prevScore);
        var newScore = prevScore + 1;
        teamScores[scoredTeam] = newScore;
        if (newScore >= winConditionNumOfGoals)
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.WinHorn, true);
            SetState(MatchState.MatchEnd);
            // OnMatchEnd also starts when end conditions end the match, so the end-of-match stats
            // are added at each match end.
            StartCoroutine(OnMatchEnd());
            OnScoreChange?.Invoke(scoredTeam, touchedPlayerIndex, newScore, true, ownGoal);
        }
        else
        {
            SetState(MatchState.RoundEndScore);
            OnScoreChange?.Invoke(scoredTeam, touchedPlayerIndex, newScore, false, ownGoal);
        }
        
        // The round timer is reset in both outcomes, before slow motion starts.
        RoundTimer.Reset();
        SingletonBehaviour<TimeManager>.Instance.DoSlowMotion();

        return true;
    }

    public void OnEndOvertime()
    {
        // Only a match in Overtime ends this way; it then takes the no-replay time-out path and
        // the overtime count restarts at zero.
        if (matchState != MatchState.Overtime)
        {
            return;
        }

        SetState(MatchState.RoundEndTime);
        overtimeTimer = 0f;
    }

    private void SetState(MatchState newMatchState)
    {
        // Clearing Initialized on every player slot lets spawners claim slots by team again; a
        // spawner that already holds a slot keeps it. The null-conditional chain tolerates a
        // missing cache, settings or slot list.
        SingletonBehaviour<MatchSettingsCache>.Instance?.MatchSettings?.PlayerSlots?.ForEach(ps => ps.Initialized = false);
        matchState = newMatchState;
        OnMatchStateChange?.Invoke(matchState);

        // Spawners hear the new state after the static event, in priority order.
        foreach (var playerObjectSpawner in playerObjectSpawners)
        {
            playerObjectSpawner.OnMatchStateChange(matchState);    
        }
        
        Debug.Log($"Match State is {matchState.ToString()}");
    }

    private void FixedUpdate()
    {
        if (IsTutorialMatch)
        {
            return;
        }
        
        if (Paused)
        {
            return;
        }
        
        switch (matchState)
        {
            case MatchState.Initializing:
                // Sums fixed steps until one second has passed.
                initializeTimer += Time.fixedDeltaTime;
                if (initializeTimer >= 1f)
                {
                    SetState(MatchState.Warmup);
                }
                break;
            case MatchState.Warmup:
            {
                // The whole-second count is taken before the decrement, and the event fires only
                // on a change. From 5 the first step reads 5 and sends nothing, later steps report
                // 4, 3, 2, 1 and 0, and once the timer reaches zero the round starts.
                var cTimer = (int) warmupTimer % 60;
                warmupTimer -= Time.fixedDeltaTime*2f;
                if (warmupTimerSeconds != cTimer)
                {
                    warmupTimerSeconds = cTimer;
                    OnWarmupTimerChange?.Invoke(warmupTimerSeconds);
                }
                if (warmupTimer <= 0f)
                {
                    SetState(MatchState.StartRound);
                    // Warmup values are restored for the next round. The audio and camera objects
                    // are added to both scenes before recording begins, so the replay includes
                    // them.
                    warmupTimer = WarmupTimeSeconds;
                    warmupTimerSeconds = WarmupTimeSeconds;
                    
                    //R E C O R D I N G
                    AddOrRemoveReplayObject(SingletonBehaviour<AudioManager>.Instance.GetComponent<ReplayObject>());
                    AddOrRemoveReplayObject(SingletonBehaviour<CameraManager>.Instance.GetComponent<ReplayObject>());
                    recordHandle = ReplayManager.BeginRecording(recordStorage, recordScene, true, false);
                }

                break;
            }
            case MatchState.StartRound:
                // The round timer is started and advanced on each fixed step; if time runs out,
                // that wins over the end conditions in the same step.
                RoundTimer.Start();
                RoundTimer.Update(Time.fixedDeltaTime);
                OnTimerChange?.Invoke(RoundTimer.GetTimer());
                if (RoundTimer.IsFinished())
                {
                    SetState(MatchState.RoundEndTime);
                    RoundTimer.Reset();
                }
                else if (MatchEndConditionIsFulfilled())
                {
                    SetState(MatchState.MatchEnd);
                    StartCoroutine(OnMatchEnd());
                }

                break;
            case MatchState.RoundEndScore:
            case MatchState.RoundEndTime:
                roundEndTimer.Start();
                roundEndTimer.Update(Time.fixedDeltaTime);
                // Once the pause ends, a goal round stops recording and plays the recording from 7
                // seconds before its end. The replay therefore covers the last 7 recorded seconds,
                // including the pause after the goal. OnRoundEnd runs when playback ends on its
                // own or is skipped in Update.
                if (roundEndTimer.IsFinished() && !waitingForOnRoundEnd)
                {
                    waitingForOnRoundEnd = true;
                    if (matchState == MatchState.RoundEndScore)
                    {
                        ReplayManager.StopRecording(ref recordHandle);
                        playbackStorage = recordStorage;
                        recordStorage = new ReplayMemoryTarget();
                        SingletonBehaviour<UI_Ingame>.Instance.BeginReplaySequence();
                        SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequenceIn();
                        playbackHandle = ReplayManager.BeginPlayback(playbackStorage, playbackScene, false, true);
                        ReplayManager.AddPlaybackEndListener(playbackHandle, () =>
                        {
                            // Fresh scenes drop every replay object; the audio and camera objects
                            // are added back when the next warmup ends.
                            playbackScene = new ReplayScene();
                            recordScene = new ReplayScene();
                            SingletonBehaviour<UI_Ingame>.Instance.EndReplaySequence();
                            StartCoroutine(OnRoundEnd());
                        });
                        
                        ReplayManager.SetPlaybackTime(playbackHandle, 7f, PlaybackOrigin.End);
                    }
                    else
                    {
                        // A round that ends on time has no replay; the recording stops, all scenes
                        // and storage are dropped and the round resets at once.
                        ReplayManager.StopRecording(ref recordHandle);
                        playbackScene = new ReplayScene();
                        recordScene = new ReplayScene();
                        recordStorage = new ReplayMemoryTarget();
                        playbackStorage = new ReplayMemoryTarget();
                        StartCoroutine(OnRoundEnd());
                    }
                }
                break;
            case MatchState.Overtime:
                // Overtime counts up from zero with no limit here; OnEndOvertime ends it.
                overtimeTimer += Time.fixedDeltaTime;
                OnTimerChange?.Invoke(overtimeTimer);
                break;
            case MatchState.MatchEnd:
                // Mirrors the goal replay, except that when the replay ends the victory sequence
                // starts for GetWinnerTeam instead of a new round.
                roundEndTimer.Start();
                roundEndTimer.Update(Time.fixedDeltaTime);
                if (roundEndTimer.IsFinished() && !victorySequence)
                {
                    victorySequence = true;
                    ReplayManager.StopRecording(ref recordHandle);
                    playbackStorage = recordStorage;
                    recordStorage = new ReplayMemoryTarget();
                    SingletonBehaviour<UI_Ingame>.Instance.BeginReplaySequence();
                    SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequenceIn();
                    playbackHandle = ReplayManager.BeginPlayback(playbackStorage, playbackScene, false, true);
                    ReplayManager.AddPlaybackEndListener(playbackHandle, () =>
                    {
                        playbackScene = new ReplayScene();
                        recordScene = new ReplayScene();
                        SingletonBehaviour<UI_Ingame>.Instance.EndReplaySequence();
                        SingletonBehaviour<UI_Ingame>.Instance.BeginVictorySequence(GetWinnerTeam());
                    });
                    ReplayManager.SetPlaybackTime(playbackHandle, 7f, PlaybackOrigin.End);
                }
                break;
        }
    }

    private void Update()
    {
        // Played time is summed every frame, even while paused or outside a replay.
        powerOnMatchStateTime += Time.deltaTime;
        if (!IsControlsEnabled())
        {
            return;
        }
        
        // Skipping works only while controls are enabled and a replay is running.
        if (!ReplayManager.IsReplaying(playbackHandle))
        {
            return;
        }
        
        foreach (var p in ReInput.players.Players)
        {
            // The first player whose button 11 goes down this frame stops the replay. The match
            // then takes the same path as a replay that ends on its own: victory at MatchEnd,
            // otherwise a new round.
            if (p.GetButtonDown(11))
            {
                ReplayManager.StopPlayback(ref playbackHandle);
                playbackScene = new ReplayScene();
                recordScene = new ReplayScene();
                SingletonBehaviour<UI_Ingame>.Instance.EndReplaySequence();
                
                if (matchState == MatchState.MatchEnd)
                {
                    SingletonBehaviour<UI_Ingame>.Instance.BeginVictorySequence(GetWinnerTeam());
                }
                else
                {
                    StartCoroutine(OnRoundEnd());
                }
                return;
            }
        }
    }

    private bool MatchEndConditionIsFulfilled()
    {
        // With no conditions the match never ends this way; otherwise every condition must hold,
        // and the check stops at the first false.
        if (MatchEndConditionObjects.Count <= 0)
        {
            return false;
        }

        bool endCondition = true;
        for (int i = 0; i < MatchEndConditionObjects.Count; i++)
        {
            if (!MatchEndConditionObjects[i].IsFulfilled())
            {
                endCondition = false;
                break;
            }
        }

        return endCondition;
    }

    protected virtual UI_SelectTeamMenu.PlayerTeam GetWinnerTeam()
    {
        var winnerTeam = UI_SelectTeamMenu.PlayerTeam.Unknown;
        // Picks the highest score, and on a tie the team enumerated first stays ahead because the
        // comparison is strict. With no goals recorded, teamScores is empty and the method throws.
        var prevHighScore = -1;
        foreach (var teamColor in teamScores.Keys)
        {
            var score = teamScores[teamColor];
            if (score > prevHighScore)
            {
                winnerTeam = teamColor;
                prevHighScore = score;
            }
        }

        if (winnerTeam == UI_SelectTeamMenu.PlayerTeam.Unknown || prevHighScore == -1)
        {
            throw new Exception("Something went terribly wrong when calculating scores. Could not deduct winner from playerScores: " + teamScores);
        }
        
        return winnerTeam;
    }

    private IEnumerator OnRoundEnd()
    {
        // The removals do nothing when the scenes have just been replaced, since
        // AddOrRemoveReplayObject checks for presence first.
        AddOrRemoveReplayObject(SingletonBehaviour<AudioManager>.Instance.GetComponent<ReplayObject>(), true);
        AddOrRemoveReplayObject(SingletonBehaviour<CameraManager>.Instance.GetComponent<ReplayObject>(), true);
        SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequenceIn();
        // Waits one frame after the overlay starts before switching to Warmup and resetting both
        // timers; waitingForOnRoundEnd is cleared only after the state has left the round-end
        // states.
        yield return null;
        SetState(MatchState.Warmup);
        RoundTimer.Reset();
        roundEndTimer.Reset();
        OnTimerChange?.Invoke(RoundTimer.GetTimer());
        waitingForOnRoundEnd = false;
    }

    /// <summary>
    /// Virtual so each match type can add its own stats; the base adds to both the total and the
    /// versus total.
    /// </summary>
    protected virtual IEnumerator OnMatchEnd()
    {
        SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_MATCHES_TOTAL", 1);
        SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_MATCHES_VS_TOTAL", 1);
        
        yield return null;
    }

    public bool IsControlsEnabled()
    {
        // Pausing and an open win menu block controls in any match. After those checks a tutorial
        // allows controls, while other matches block them during Initializing and Warmup.
        if (Paused)
        {
            return false;
        }
        
        if (SingletonBehaviour<UI_Ingame>.Instance.WinMenu != null &&
            SingletonBehaviour<UI_Ingame>.Instance.WinMenu.gameObject.activeInHierarchy)
        {
            return false;
        }
        
        if (IsTutorialMatch)
        {
            return true;
        }
        
        return matchState != MatchState.Initializing && matchState != MatchState.Warmup;
    }

    /// <summary>
    /// Returns 0 for a spawner that is already registered, otherwise the new list size (1 for the
    /// first). This is the order of registration, not the sorted position, and spawners use it to
    /// stagger their respawn animation.
    /// </summary>
    public int RegisterPlayerObjectSpawner(PlayerObjectSpawner playerObjectSpawner)
    {
        if (playerObjectSpawners.Contains(playerObjectSpawner)) return 0;
        playerObjectSpawners.Add(playerObjectSpawner);
        playerObjectSpawners.Sort(SortByPriority);
        return playerObjectSpawners.Count;
    }

    private int SortByPriority(PlayerObjectSpawner p1, PlayerObjectSpawner p2)
    {
        return p1.SpawnPriorityFromSpawnerTile.CompareTo(p2.SpawnPriorityFromSpawnerTile);
    }

    public bool HasReplayObject(ReplayObject replayObject)
    {
        return playbackScene.HasReplayObject(replayObject.ReplayIdentity) || recordScene.HasReplayObject(replayObject.ReplayIdentity);
    }
}

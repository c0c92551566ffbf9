/*
 * Central singleton for sound: it maps saved music and sound levels onto AudioMixer parameters,
 * keeps a growable pool of PooledAudioSource objects for 2D effects, and offers mute controls and
 * volume fades. Levels are applied by LoadAudioSettings shortly after enabling and later through
 * UI_SettingsBarConfigButton.OnChangeSettings. Start builds the pool before mute states are
 * applied. PlaySFX validates an AudioClipData, records it with ReplayedAudioManager when asked to,
 * and PlayClip reuses a free pooled source or creates a new one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : SingletonBehaviour<AudioManager>
{
    public static event System.Action OnSFXMuteChanged;
    [Header("AudioMixer")] public AudioMixer AudioMixer;

    [Header("SFX UI")] public AudioClipData ButtonBack;

    public AudioClipData ButtonClick;
    public AudioClipData ButtonFail;
    public AudioClipData ButtonHighlight;
    public AudioClipData Cheer;
    public AudioClipData CursorChange;
    public AudioClipData Decision;
    public AudioClipData TitleScreenStart;
    public AudioClipData TitleScreenLogoAppear;
    public AudioClipData SoccerBounce;
    bool m_mutedTemporarily;
    GameObject m_sfxParent;
    /// <summary>
    /// Internal so each PooledAudioSource can remove itself on destroy; the list grows whenever
    /// every source is busy.
    /// </summary>
    internal readonly System.Collections.Generic.List<PooledAudioSource> m_aSourcePool = new();

    /// <summary>
    /// Number of sources created up front in Start.
    /// </summary>
    private readonly int m_sfxSourceCount = 20;

    [Header("SFX Game")] public AudioClipData DoubleJump;

    public AudioClipData Goal;
    public AudioClipData Jump;

    public AudioClipData Landing;

    public AudioClipData SoccerKick;
    public AudioClipData SoccerKick2;

    public AudioClipData[] Steps;
    public AudioClipData WinHorn;

    public AudioClipData OutOfBounds;
    public AudioClipData BallOutOfBounds;

    [Header("SFX Game Targets")] public AudioClipData TargetHit;

    public AudioClipData TargetComplete;
    ReplayedAudioManager replayedAudioManager;

    private void OnEnable()
    {
        UI_SettingsBarConfigButton.OnChangeSettings += OnChangeSettings;
        StartCoroutine(LoadAudioSettings());
    }

    private void OnDisable()
    {
        UI_SettingsBarConfigButton.OnChangeSettings -= OnChangeSettings;
    }

    private IEnumerator LoadAudioSettings()
    {
        // Waits 0.1s of real time, unaffected by timeScale, before applying saved levels.
        yield return new WaitForSecondsRealtime(0.1f);
        // Each saved level is passed with its key, which doubles as the exposed mixer parameter
        // name.
        var key = "music_volume";
        var value = Save.GetInt(key, 10);
        OnChangeSettings(key, value.ToString());


        key = "sound_volume";
        value = Save.GetInt(key, 10);
        OnChangeSettings(key, value.ToString());
    }

    private void OnChangeSettings(string settingsKey, string settingsValue)
    {
        // Keys that start with neither music nor sound belong to other settings and are ignored.
        if (!settingsKey.StartsWith("music") && !settingsKey.StartsWith("sound"))
            return;

        var value = int.Parse(settingsValue);

        var maxDecibel = -50f;
        var decibelsPerLevel = maxDecibel / 10f;
        // Level 0 to 10 maps linearly onto -50 to 0 dB as -50 + 5 * level, so 10 gives 0 dB and 4
        // gives -30 dB; level 0 is forced down to -80 dB.
        var decibelValue = maxDecibel - value * decibelsPerLevel;

        if (value == 0) decibelValue = -80f;

        AudioMixer.SetFloat(settingsKey, decibelValue);
    }

    private void Start()
    {
        replayedAudioManager = GetComponent<ReplayedAudioManager>();

        // The pool must exist before mute states are applied, since SetSFXMuted only touches
        // pooled sources.
        CreateSFXSources();
        SetSFXMuted(IsSFXMuted());
        SetMusicMuted(IsMusicMuted());
    }

    private void CreateSFXSources()
    {
        for (int i = 0; i < m_sfxSourceCount; i++)
        {
            CreateNewSFXSource();
        }
    }

    private PooledAudioSource CreateNewSFXSource()
    {
        var asp = new GameObject("SFXSource").AddComponent<PooledAudioSource>();
        asp.ASource = asp.gameObject.AddComponent<AudioSource>();
        m_aSourcePool.Add(asp);
        return asp;
    }

    public void SetTemporaryMuted(bool muted)
    {
        m_mutedTemporarily = muted;
        if (m_mutedTemporarily)
        {
            // Mutes every AudioSource in the scene except those on a MusicPlayer object; music is
            // muted through MusicPlayer instead.
            foreach (var asource in FindObjectsOfType<AudioSource>())
            {
                if (asource.GetComponent<MusicPlayer>() != null) continue;
                asource.mute = true;
            }

            MusicPlayer.Instance.SetMuted(true);
        }
        else
        {
            // Unmuting restores only the channels the user settings leave unmuted.
            if (!IsSFXMuted())
            {
                foreach (var asource in FindObjectsOfType<AudioSource>())
                {
                    if (asource.GetComponent<MusicPlayer>() != null) continue;
                    asource.mute = false;
                }
            }

            if (!IsMusicMuted())
            {
                MusicPlayer.Instance.SetMuted(false);
            }
        }
    }

    public void SetSFXMuted(bool muted)
    {
        // Only pooled sources are affected, not other AudioSources in the scene; OnSFXMuteChanged
        // listeners are notified after saving.
        for (int i = 0; i < m_aSourcePool.Count; i++)
        {
            m_aSourcePool[i].ASource.mute = muted;
        }

        SaveSFXMuted(muted);
        if (OnSFXMuteChanged != null) OnSFXMuteChanged.Invoke();
    }

    public void SetMusicMuted(bool muted)
    {
        if (MusicPlayer.Instance != null)
        {
            MusicPlayer.Instance.SetMuted(muted);
        }

        SaveMusicMuted(muted);
    }


    public AudioSource PlaySFX(AudioClipData aSet,
        bool replayed = false)
    {
        if (!IsAudioDataValid(aSet)) return null;
        if (replayed)
            replayedAudioManager.RecordPlayEvent(aSet);

        return PlayClip(aSet.Clip, aSet.Volume, aSet.Pitch, aSet.Loop);
    }

    public AudioSource PlayRandomAudio(AudioClipData[] aList)
    {
        // Integer Random.Range excludes the upper bound, so each entry is equally likely.
        int i = Random.Range(0, aList.Length);
        var sound = aList[i];
        return PlaySFX(sound);
    }

    bool IsAudioDataValid(AudioClipData data)
    {
        if (data == null || data.Clip == null)
        {
            Debug.LogWarning("AudioClipData or data is null!");
            return false;
        }

        return true;
    }

    AudioSource PlayClip(AudioClip clip, float volume, float pitch, bool loop)
    {
        if (clip == null)
        {
            Debug.LogError("Trying to play null audio clip!");
            return null;
        }

        PooledAudioSource source = null;
        // Picks the last source in the pool that is not in use; if all are busy, a new source is
        // added.
        for (int i = 0; i < m_aSourcePool.Count; i++)
        {
            if (!m_aSourcePool[i].InUse) source = m_aSourcePool[i];
        }

        if (source == null)
        {
            source = CreateNewSFXSource();
        }

        source.ASource.clip = clip;
        source.ASource.pitch = pitch;
        source.ASource.volume = volume;
        source.ASource.loop = loop;
        // spatialBlend 0 plays the clip as 2D, and output goes to the first mixer group matching
        // Master/Sound.
        source.ASource.spatialBlend = 0;
        source.ASource.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("Master/Sound")[0];

        source.ASource.Play();
        // Marks the source busy for the clip's length so later calls skip it.
        source.OnPlay(clip.length);
        return source.ASource;
    }

    public void FadeAudioSourceVolume(AudioSource source, float volFrom, float volTo, float fadeTime)
    {
        StartCoroutine(FadeAudio(source, volFrom, volTo, fadeTime));
    }

    private IEnumerator FadeAudio(AudioSource source, float volFrom, float volTo, float fadeTime)
    {
        // timer is fade progress from 0 to 1, advanced by deltaTime / fadeTime each frame, so a 2s
        // fade at 60 fps takes about 120 frames; the final assignment lands exactly on volTo.
        float timer = 0f;
        while (timer <= 1f)
        {
            source.volume = Mathf.Lerp(volFrom, volTo, timer);
            timer += Time.deltaTime / fadeTime;
            yield return null;
        }

        source.volume = volTo;
    }
    #region save system

    private static void SaveSFXMuted(bool muted)
    {
    }

    public static bool IsSFXMuted()
    {
        return false;
    }

    private static void SaveMusicMuted(bool muted)
    {
    }

    public static bool IsMusicMuted()
    {
        return false;
    }
    #endregion
}

/*
 * Plays music on one AudioSource and uses coroutines for volume fades when switching tracks,
 * stopping or fading out.
 */
using System.Collections;
using UnityEngine;

public class MusicPlayer : SingletonBehaviour<MusicPlayer>
{
    public AudioSource m_source;

    public void SetMuted(bool mute)
    {
        m_source.mute = mute;
    }

    public void PlayMusic(AudioClipData music, AudioClipData intro = null, bool playIntro = false)
    {
        // If a track is already playing, this always crossfades with 1-second fades and ignores
        // intro and playIntro.
        if (m_source.isPlaying)
        {
            StartCoroutine(ChangeMusic(music, 1f));

            return;
        }

        if (playIntro)
        {
            StartCoroutine(PlayIntro(intro, music));

            return;
        }

        m_source.clip = music.Clip;
        m_source.loop = true;
        m_source.volume = music.Volume;
        m_source.Play();
    }

    private IEnumerator PlayIntro(AudioClipData intro, AudioClipData music)
    {
        // The intro plays at volume 1, and music.Volume is never applied afterwards, so the
        // looping track stays at 1.
        m_source.volume = 1;
        m_source.clip = intro.Clip;
        m_source.loop = false;
        m_source.Play();
        // Polls once a frame until isPlaying turns false, which also happens if the source is
        // paused or stopped.
        while (m_source.isPlaying)
        {
            yield return null;
        }

        m_source.clip = music.Clip;
        m_source.loop = true;
        m_source.Play();
    }

    private IEnumerator ChangeMusic(AudioClipData music, float fadeTime)
    {
        // Fading to 0 makes FadeMusic stop the source before the new clip starts.
        yield return FadeMusic(m_source.volume, 0f, fadeTime);
        // loop is left as it was.
        m_source.clip = music.Clip;
        m_source.Play();
        yield return FadeMusic(0f, music.Volume, fadeTime);
    }

    public void FadeOut(float fadeTime)
    {
        StartCoroutine(FadeMusic(m_source.volume, 0f, fadeTime));
    }

    private IEnumerator FadeMusic(float from, float to, float fadeTime)
    {
        var percTimer = 0f;
        while (percTimer < 1f)
        {
            m_source.volume = Mathf.Lerp(from, to, percTimer);
            // Uses scaled deltaTime, so Time.timeScale changes fade speed; with fadeTime 1 at 60
            // fps the fade takes about 60 frames.
            percTimer += Time.deltaTime / fadeTime;
            yield return null;
        }

        m_source.volume = to;

        // Any fade to zero or below also stops the source, so the clip does not keep running
        // silently.
        if (to <= 0f)
        {
            m_source.Stop();
        }
    }

    public bool IsPlaying()
    {
        return m_source.isPlaying;
    }

    public bool IsMusicMuted()
    {
        return m_source.mute;
    }

    public void StopMusic(bool fade)
    {
        if (m_source.isPlaying)
        {
            if (fade)
            {
                StartCoroutine(StopMusic(1f));

                return;
            }

            m_source.Stop();
        }
    }

    private IEnumerator StopMusic(float fadeTime)
    {
        yield return FadeMusic(m_source.volume, 0f, fadeTime);
        m_source.Stop();
    }
}

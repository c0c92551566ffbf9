/*
 * Serializable playback settings for one sound: its clip, volume from 0 to 1, pitch from 0.1 to 5
 * and looping; IsValid only checks that a clip is assigned.
 */
using UnityEngine;


[System.Serializable]
public class AudioClipData
{
    [Range(0.1f, 5f)] public float Pitch = 1f;
    [Range(0f, 1f)] public float Volume = 1f;
    public AudioClip Clip;
    public bool Loop;

    public bool IsValid => Clip != null;

    public void Initialize(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false)
    {
        this.Clip = clip;
        this.Volume = volume;
        this.Pitch = pitch;
        this.Loop = loop;
    }

}

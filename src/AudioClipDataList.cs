/*
 * Holds a serializable array of sound variants and returns one at random, but logs an error and
 * returns null if any entry has no clip.
 */
using UnityEngine;

[System.Serializable]
public class AudioClipDataList
{
    public AudioClipData[] AudioClips;

    public AudioClipData GetRandomClip()
    {
        if (!IsDataValid())
        {
            return null;
        }

        // Integer Random.Range excludes the upper bound, so every index can be picked.
        int i = Random.Range(0, AudioClips.Length);
        return AudioClips[i];
    }

    private bool IsDataValid()
    {
        for (int i = 0; i < AudioClips.Length; i++)
        {
            if (AudioClips[i].Clip == null)
            {
                Debug.LogError("Audio data is not valid!");
                return false;
            }
        }

        return true;
    }

}

using UltimateReplay;
using UnityEngine;

/// <summary>
/// Sits beside AudioManager and records the sound effects played during a recording, so that a
/// replay can play them again.
/// </summary>
public class ReplayedAudioManager : MonoBehaviour
{
    public void RecordPlayEvent(AudioClipData clipData)
    {
        // A replay passing this moment plays the clip again, without recording it a second time.
        GetComponent<ReplayObject>().RecordEvent(() => SingletonBehaviour<AudioManager>.Instance.PlaySFX(clipData));
    }
}

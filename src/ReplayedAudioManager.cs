using UnityEngine;

/// <summary>
/// Sits beside AudioManager and records the sound effects played during a recording, so that a
/// replay can play them again.
/// </summary>
public class ReplayedAudioManager : MonoBehaviour
{
    public void RecordPlayEvent(AudioClipData clipData)
    {
        // Recording into the replay comes with the replay issue.
    }
}

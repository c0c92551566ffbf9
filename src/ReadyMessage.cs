using UnityEngine;

/// <summary>
/// Its method has no callers here, so it is presumably invoked from an animation event.
/// </summary>
public class ReadyMessage : MonoBehaviour
{
    public void PlaySound()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Cheer);
    }
}

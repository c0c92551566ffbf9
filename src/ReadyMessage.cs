using UnityEngine;

/// <summary>
/// PlaySound is invoked from an animation event.
/// </summary>
public class ReadyMessage : MonoBehaviour
{
    public void PlaySound()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Cheer);
    }
}

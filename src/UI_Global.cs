/*
 * Drives the shared screen overlay: each Begin method makes the overlay image catch raycasts,
 * clears both triggers so a stale one cannot fire afterwards, then sets In or Out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Global : SingletonBehaviour<UI_Global>
{
    /// <summary>
    /// Trigger names are hashed once so each call skips the string lookup.
    /// </summary>
    private static readonly int In = Animator.StringToHash("In");
    private static readonly int Out = Animator.StringToHash("Out");
    public Animator Animator;
    public Image OverlayImage;

    public void BeginOverlaySequenceIn()
    {
        OverlayImage.raycastTarget = true;

        Animator.ResetTrigger(In);
        Animator.ResetTrigger(Out);

        Animator.SetTrigger(In);
    }

    public void BeginOverlaySequenceOut()
    {
        OverlayImage.raycastTarget = true;

        Animator.ResetTrigger(In);
        Animator.ResetTrigger(Out);

        Animator.SetTrigger(Out);
    }
}

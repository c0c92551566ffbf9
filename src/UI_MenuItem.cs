/*
 * Base for menu buttons: it wires the Button's click to OnClickButton and a click sound, plays a
 * highlight sound and calls OnButtonSelected on selection, and selects itself on pointer hover. On
 * enable the image and text stay hidden until the end of the frame; then the resting position is
 * stored once and, if Animate is set, the button slides in from 300 units right after TimeOffset
 * seconds. OnClickButton vibrates player 0 when Vibrate is set.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

[RequireComponent(typeof(Button))]
public abstract class UI_MenuItem : MonoBehaviour, IPointerEnterHandler, ISelectHandler, IMoveHandler
{
    public bool DisableInDemoVersion;
    public GameObject DemoVersionOverlay;
    private Animator animator;

    [Tooltip("Mark this as a back button")]
    public bool BackButton;

    private bool firstTimeSelected;
    private bool initialized;

    private Vector3 originalPos;
    public AudioClipData OverrideClickSound;

    public float TimeOffset { get; set; }
    public string ToolTipString;
    public bool Vibrate;

    public bool Animate = true;

    private Player player;

    public virtual void OnMove(AxisEventData eventData) {}

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // This avoids calling SetSelectedGameObject while another selection is in progress.
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        // SetFirstTimeSelected(true) makes the next selection silent: it is consumed without the
        // sound or OnButtonSelected.
        if (firstTimeSelected)
        {
            firstTimeSelected = false;
            return;
        }

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
        OnButtonSelected();
    }

    public virtual void Awake()
    {
        animator = GetComponent<Animator>();
        player = ReInput.players.GetPlayer(0);

        GetComponent<Image>().enabled = false;
    }

    protected virtual void OnEnable()
    {
        // Image and text stay hidden from enable until SetOriginalPosition shows them at the end
        // of the frame.
        GetComponent<Image>().enabled = false;

        var tmp = GetComponentInChildren<TextMeshProUGUI>();
        if (tmp != null)
            tmp.enabled = false;

        // initialized is set only at the end of the first enabled frame, so later enables don't
        // add these listeners again.
        if (!initialized)
        {
            transform.GetComponent<Button>().onClick.AddListener(OnClickButton);
            transform.GetComponent<Button>().onClick.AddListener(OnPlayClickSound);
        }
        StartCoroutine(SetOriginalPosition());
    }

    private IEnumerator SetOriginalPosition()
    {
        yield return new WaitForEndOfFrame();

        // The resting position is captured once, after a frame of layout, and every later slide
        // returns to it.
        if (!initialized)
            originalPos = transform.localPosition;

        if (Animate)
            InitializePositionSequence();

        GetComponent<Image>().enabled = true;
        var tmp = GetComponentInChildren<TextMeshProUGUI>();
        if (tmp != null)
            tmp.enabled = true;

        initialized = true;
    }

	public void InitializePositionSequence(bool reverse = false)
    {
	    if (!isActiveAndEnabled) return;

        // Any running slide is stopped first so two tweens don't move the position at once.
        transform.DOKill();
        // reverse false jumps to 300 units right of rest and slides in; reverse true starts at
        // rest and slides out to that offset.
        transform.localPosition = reverse ? originalPos : GetOffsetPosition();

        StartCoroutine(DoButtonPosition(reverse));
    }

	private Vector3 GetOffsetPosition()
	{
		return originalPos + Vector3.right * 300f;
	}

    private IEnumerator DoButtonPosition(bool reverse)
    {
        // The real-time delay and SetUpdate(true) let the slide run while the time scale is zero.
        yield return new WaitForSecondsRealtime(TimeOffset);

        if (animator != null)
            animator.SetTrigger("Entry");

        transform.DOLocalMove(reverse ? GetOffsetPosition() : originalPos, .2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    public void HighlightAnimationEvent()
    {
    }

    public virtual void OnClickButton()
    {
        if (Vibrate)
        {
            // Back buttons get a 0.15 s pulse, others 0.2 s, both at full strength.
            if (BackButton)
            {
                player?.SetVibration(0, 1f, .15f);
                return;
            }

            player?.SetVibration(0, 1f, .2f);
        }
    }

    public virtual void OnButtonSelected() { }

    public void OnPlayClickSound()
    {
        if (BackButton)
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonBack);
            return;
        }

        // An override counts only when its Clip is set; otherwise the default click sound plays.
        if (OverrideClickSound?.Clip != null)    
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(OverrideClickSound);
            return;
        }

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonClick);
    }

    public void SetFirstTimeSelected(bool firstTimeSelected)
    {
        this.firstTimeSelected = firstTimeSelected;
    }
}

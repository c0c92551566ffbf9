/*
 * Menu button that, on click, starts its parent's button-removal sequence and then switches the
 * main menu to MenuType. Update clicks the button itself only when it is marked as a back button:
 * on a kick press, or, with DelayEnabled, once kick has been held past DelayLengthSeconds. The
 * hold builds while kick is down, drains while it is up, and shows its progress in DelayFillImage.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_ChangeMenuButton : UI_MenuItem
{
    [Header("Basic settings")]
    [Tooltip("The menu to open when clicked")]
    public UI_Mainmenu.MenuType MenuType;

    [Tooltip("Hides the bottom tool tip bar when clicked")]
    public bool HideBottomToolTip;

    [Header("Delayed click settings")]
    public bool DelayEnabled;
    public Image DelayFillImage;
    public float DelayLengthSeconds;

    private Button button;
    protected Player player;
    private float timeHeld;

    public override void Awake()
    {
        base.Awake();

        button = GetComponent<Button>();
        player = ReInput.players.GetPlayer(0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        timeHeld = 0;
    }

    public override void OnClickButton()
    {
        base.OnClickButton();
        GetComponentInParent<UI_MenuParent>()?.RemoveButtonsSequence();
        StartCoroutine(DoOnClickButton());
    }

    public virtual IEnumerator DoOnClickButton()
    {
        // The menu changes 0.01 s after the click, once the parent's removal sequence has started.
        yield return new WaitForSeconds(.01f);
        SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(MenuType);
    }

    /// <summary>
    /// Fill for the delay image is 0 when under 0.01 s has been held or the length is under 0.01 s,
    /// else held time over length clamped to 0..1; e.g. 0.5 s of a 2 s hold gives 0.25. Without the
    /// delay it is always full.
    /// </summary>
    private float GetDelayPercentage()
    {
        if (DelayEnabled)
        {
            if (timeHeld < 0.01f || DelayLengthSeconds < 0.01f)
                return 0;

            return Mathf.Clamp(timeHeld / DelayLengthSeconds, 0f, 1f);
        }

        return 1;
    }

    protected virtual void Update()
    {
        if (DelayFillImage != null)
            DelayFillImage.fillAmount = GetDelayPercentage();

        var holdCompleted = false;

        if (DelayEnabled)
        {
            if (player.GetButton((int)CONTROLS.CONTROLS_KICK))
            {
                timeHeld += Time.deltaTime;

                // Holding kick also moves the selection onto this button.
                if (button != null && EventSystem.current.currentSelectedGameObject != button.gameObject)
                    button.Select();
            }
            else
            {
                // Releasing drains the hold at the rate it filled instead of resetting it.
                timeHeld -= Time.deltaTime;
            }

            //Clamp
            timeHeld = Mathf.Clamp(timeHeld, 0, float.MaxValue);

            // Once the hold has drained to zero, this button is deselected.
            if (timeHeld <= 0 && EventSystem.current.currentSelectedGameObject == button.gameObject)
                EventSystem.current.SetSelectedGameObject(null);

            if (timeHeld < DelayLengthSeconds)
                return;
        }

        // With the delay, this is reached only after the hold has reached DelayLengthSeconds; the
        // clicking branch then resets timeHeld to 0.
        holdCompleted = timeHeld > DelayLengthSeconds;
        if (BackButton && (player.GetButtonDown((int)CONTROLS.CONTROLS_KICK) || holdCompleted))
        {
            // A completed hold clicks once; holding on starts a new hold.
            timeHeld = 0;
            button?.animator?.SetTrigger("Pressed");
            button?.onClick?.Invoke();
        }
    }
}

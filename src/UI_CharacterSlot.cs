/*
 * Drives one player's slot in team selection: hat choice with left and right arrows, plus a ready
 * state and its cancel, each with tweened feedback. Initialize binds a Rewired player and a
 * callback, after which Update turns that player's UI actions into submit events on the slot's
 * buttons or a cancel. Ready slides the ready message in and invokes the callback once it arrives;
 * CancelReady slides everything back. InitializeVisuals picks the character sprite sheet and the
 * team background.
 */
using System;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_CharacterSlot : MonoBehaviour
{
    /// <summary>
    /// Eight hats, indices 0 to 7, matching MAXHatIndex; HatSprites needs at least that many
    /// entries.
    /// </summary>
    private enum Hat
    {
        None,
        Chef,
        Artist,
        Straw,
        Cap,
        Pirate,
        Hard,
        Hair,
    }

    internal int selectedHatIndex;
    [Header("Hats")] public Image HatImage;
    public Sprite[] HatSprites;
    [Header("Visual")] public Text SelectHatText;

    public Sprite SlotBGRed;
    public Sprite SlotBGBlue;

    [Header("Buttons")] public Button ArrowLeftButton;
    public Button ArrowRightButton;
    public Button ReadyButton;

    public GameObject ReadyMessage;
    public ReskinAnimation ReskinAnimation;

    private Player currentPlayer;

    private bool ready;

    private const int MAXHatIndex = 7;

    private const int UISubmitAction = 10;
    private const int UICancelAction = 11;
    private const int UIRightAction = 12;
    private const int UILeftAction = 13;

    private Action readyCallback;

    private void Start()
    {
        ready = false;
        UpdateSelectedHat();
    }

    private void UpdateSelectedHat()
    {
        HatImage.sprite = HatSprites[selectedHatIndex];
        // A null sprite hides the hat image and shows the select-hat prompt instead.
        HatImage.enabled = HatImage.sprite != null;

        // Killing running tweens first lets rapid presses restart the squash: scale Y goes to 0.75
        // and back over two yoyo loops of 0.075 s, then is reset to one.
        HatImage.transform.DOKill();
        HatImage.transform.DOScaleY(0.75f, 0.075f).SetLoops(2, LoopType.Yoyo).OnComplete(() => HatImage.transform.localScale = Vector3.one);
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.CursorChange);

        SelectHatText.gameObject.SetActive(!HatImage.enabled);
        if (SelectHatText.gameObject.activeSelf)
        {
            SelectHatText.transform.DOKill();
            SelectHatText.transform.DOScaleY(0.75f, 0.075f).SetLoops(2, LoopType.Yoyo)
                .OnComplete(() => SelectHatText.transform.localScale = Vector3.one);
        }
    }

    public void ArrowLeft()
    {
        if (ready)
            return;

        selectedHatIndex--;
        // Clamped at the ends; a press there still replays the squash and the sound.
        if (selectedHatIndex < 0)
            selectedHatIndex = 0;
        UpdateSelectedHat();
    }

    public void ArrowRight()
    {
        if (ready)
            return;

        selectedHatIndex++;
        if (selectedHatIndex > MAXHatIndex)
            selectedHatIndex = MAXHatIndex;
        UpdateSelectedHat();
    }

    public void Ready()
    {
        if (ready)
            return;
        
        ready = true;

        ReadyMessage.SetActive(true);

        var pos = ReadyMessage.transform.localPosition;
        pos.x = -100f;
        ReadyMessage.transform.localPosition = pos;
        // The callback fires only after the 0.1 s slide ends, and ready is already true by then.
        ReadyMessage.transform.DOLocalMoveX(0f, 0.1f, true).OnComplete(() => { readyCallback?.Invoke(); });

        // Arrows and ready button slide out to -100 and 100 while ready; CancelReady moves them to
        // -35, 35 and 38.
        ArrowLeftButton.transform.DOLocalMoveX(-100f, 0.1f, true);
        ArrowRightButton.transform.DOLocalMoveX(100f, 0.1f, true);
        ReadyButton.transform.DOLocalMoveX(100f, 0.1f, true);

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Decision);
        // Motor 0 at full strength for 0.2 s, skipped when no player is bound.
        currentPlayer?.SetVibration(0, 1f, 0.2f);

        // Three 0.125 s squash and stretch steps, 0.375 s in all.
        DOTween.Sequence()
            .Append(gameObject.transform.DOScale(new Vector3(1.05f, 0.95f, 1f), 0.125f).SetEase(Ease.OutBack))
            .Append(gameObject.transform.DOScale(new Vector3(0.95f, 1.05f, 1f), 0.125f).SetEase(Ease.OutBack))
            .Append(gameObject.transform.DOScale(Vector3.one, 0.125f).SetEase(Ease.OutBack));
    }

    public void CancelReady()
    {
        if (!ready)
            return;
        
        ready = false;

        ArrowLeftButton.transform.DOLocalMoveX(-35f, 0.1f, true);
        ArrowRightButton.transform.DOLocalMoveX(35f, 0.1f, true);
        ReadyButton.transform.DOLocalMoveX(38f, 0.1f, true);
        // The message is deactivated only after it slides out; the ready callback is not called on
        // cancel.
        ReadyMessage.transform.DOLocalMoveX(-100f, 0.1f, true).OnComplete(() => { ReadyMessage.SetActive(false); });
    }

    public void Initialize(Player player, Action rc)
    {
        currentPlayer = player;
        readyCallback = rc;
        ArrowLeftButton.GetComponent<ButtonGlyphInitializer>()?.Initialize(currentPlayer);
        ArrowRightButton.GetComponent<ButtonGlyphInitializer>()?.Initialize(currentPlayer);
        ReadyButton.GetComponent<ButtonGlyphInitializer>()?.Initialize(currentPlayer);
    }

    /// <summary>
    /// Nothing happens until Initialize supplies a player; at most one action is handled per frame,
    /// checked in the order left, right, submit, cancel.
    /// </summary>
    private void Update()
    {
        if (currentPlayer == null)
            return;

        if (currentPlayer.GetButtonDown(UILeftAction))
        {
            // Sending a submit event to a Button invokes its onClick listeners, as a click would.
            ExecuteEvents.Execute(ArrowLeftButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        else if (currentPlayer.GetButtonDown(UIRightAction))
        {
            ExecuteEvents.Execute(ArrowRightButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        else if (currentPlayer.GetButtonDown(UISubmitAction))
        {
            ExecuteEvents.Execute(ReadyButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
        else if (currentPlayer.GetButtonDown(UICancelAction))
        {
            CancelReady();
        }
    }

    public bool IsReady()
    {
        return ready;
    }

    public Sprite GetSelectedHatSprite()
    {
        return HatSprites[selectedHatIndex];
    }

    public void InitializeVisuals(UI_SelectTeamMenu.PlayerTeam playerTeam)
    {
        var specialization = SingletonBehaviour<HolidayEventManager>.Instance.IsHalloween() ? "_skeleton" : "";
        // For example, team value 1 gives "human1", or "human1_skeleton" during Halloween.
        ReskinAnimation.SetSpriteSheetname("human" + (int) playerTeam + specialization);
        
        switch (playerTeam)
        {
            case UI_SelectTeamMenu.PlayerTeam.TeamRed:
                GetComponent<Image>().sprite = SlotBGRed;
                break;
            case UI_SelectTeamMenu.PlayerTeam.TeamBlue:
                GetComponent<Image>().sprite = SlotBGBlue;
                break;
            // Unknown keeps the current background; any undefined team value throws.
            case UI_SelectTeamMenu.PlayerTeam.Unknown:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(playerTeam), playerTeam, null);
        }
    }
}

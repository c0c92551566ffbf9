/*
 * Shows a player's tinted controller image and draws a path line from it to that player's
 * character slot. UpdateControllerImage sets sprite and colour, then starts a coroutine that draws
 * the line a frame later in the team colour, hidden for an unknown team.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ControllerImage : MonoBehaviour
{
    public Image ControllerImage;
    public Image ArrowLeft;
    public Image ArrowRight;
    public UI_Path Path;

    private UI_SelectTeamMenu selectTeamMenu;

    private void Start()
    {
        selectTeamMenu = GetComponentInParent<UI_SelectTeamMenu>();
    }

    public void ActivateImages(bool activate)
    {
        ControllerImage.enabled = activate;
        ArrowLeft.enabled = activate;
        ArrowRight.enabled = activate;
        Path.LineRenderer.enabled = activate;
    }

    public void UpdateControllerImage(Sprite controllerSprite, bool activate, Color color, UI_SelectTeamMenu.PlayerSlot playerSlot)
    {
        ControllerImage.sprite = controllerSprite;
        ControllerImage.color = color;

        if (playerSlot.PlayerTeam == UI_SelectTeamMenu.PlayerTeam.Unknown)
            activate = false;

        StartCoroutine(DrawLine(playerSlot, activate));
    }

    private IEnumerator DrawLine(UI_SelectTeamMenu.PlayerSlot playerSlot, bool activate)
    {
        // Waits a frame, so positions are read after this frame's changes to the slot and image.
        yield return null;

        // Blue starts 0.55 right of the image and ends 1.55 left of the slot; red and unknown
        // mirror this.
        float moveX = playerSlot.PlayerTeam == UI_SelectTeamMenu.PlayerTeam.TeamBlue ? 0.55f : -0.55f;
        Vector3 start = new Vector3(moveX, 0f, 0f);
        Vector3 startPos = transform.position + start;

        float moveXEnd = playerSlot.PlayerTeam == UI_SelectTeamMenu.PlayerTeam.TeamBlue ? -1.55f : 1.55f;
        Vector3 end = new Vector3(moveXEnd, 0f, 0f);
        Vector3 endPos = playerSlot.CharacterSlot.transform.position;
        endPos += end;

        // Any team other than red gets the blue colour; the passed callback tweens the slot's Y
        // scale to 1 over 0.1 s.
        Path.DrawLine(startPos, endPos,
            playerSlot.PlayerTeam == UI_SelectTeamMenu.PlayerTeam.TeamRed ? selectTeamMenu.TeamColorRed : selectTeamMenu.TeamColorBlue, activate, () => { playerSlot.CharacterSlot.transform.DOScaleY(1f, 0.1f); });
    }
}

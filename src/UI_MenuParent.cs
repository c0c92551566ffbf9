/*
 * Represents one menu screen. On Awake it gathers the UI_MenuItem buttons under its item parents.
 * When enabled it starts its music if none is playing and selects the first active item so pad
 * navigation has a focus. Update reselects that item whenever player 0 presses a button while
 * nothing is selected.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class UI_MenuParent : MonoBehaviour
{
    public UI_Mainmenu.MenuType MenuType;
    public bool NoButtons = false;
    public AudioClipData Music;
    public AudioClipData Intro;

    private List<UI_MenuItem> menuItems;
    public Transform[] MenuItemParents;

    public string MenuTitle;
    private Player player;

    private void Awake()
    {
        menuItems = new List<UI_MenuItem>();

        foreach (var p in MenuItemParents)
        {
            var childMenuItems = p.GetComponentsInChildren<UI_MenuItem>(true);
            // Offsets restart at 0 under each parent and grow by 0.025s per item, so the fourth
            // item gets 0.075s.
            for (var i = 0; i < childMenuItems.Length; i++)
                childMenuItems[i].TimeOffset = i * 0.025f;

            menuItems.AddRange(childMenuItems);
        }

        player = ReInput.players.GetPlayer(0);
    }

    protected virtual void OnEnable()
    {
        // Music that is already playing keeps running, so moving between menus doesn't restart it.
        if (Music != null && !SingletonBehaviour<MusicPlayer>.Instance.IsPlaying())
            SingletonBehaviour<MusicPlayer>.Instance.PlayMusic(Music, Intro);

        if (menuItems.Count > 0)
            StartCoroutine(SelectFirstElement());
    }

    private IEnumerator SelectFirstElement()
    {
        // A realtime wait, so selection still happens when Time.timeScale is 0, as in the pause
        // menu.
        yield return new WaitForSecondsRealtime(0.02f);

        var menuItem = GetFirstMenuItem();
        if (menuItem != null)
        {
            menuItem.SetFirstTimeSelected(true);
            menuItem.GetComponent<Button>().Select();
        }
    }

    protected virtual UI_MenuItem GetFirstMenuItem()
    {
        foreach (var m in menuItems)
        {
            if (m.isActiveAndEnabled)
                return m;
        }

        return null;
    }

    private UI_MenuItem GetLastMenuItem()
    {
        return menuItems[menuItems.Count - 1];
    }

    public void RemoveButtonsSequence()
    {
        for (int i = 0; i < menuItems.Count; i++)
        {
            menuItems[i].InitializePositionSequence(true);
        }
    }

    void Update()
    {
        if (player.GetAnyButtonDown() && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
            StartCoroutine(SelectFirstElement());
    }
}

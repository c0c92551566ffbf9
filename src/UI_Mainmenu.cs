/*
 * Runs the main menu screens: it finds every UI_MenuParent below it, shows one at a time by
 * MenuType, and records visited menus in a static stack. The stack is static, so it outlives this
 * object; when the menu is enabled again it reopens the last recorded menu, preferably by
 * replaying the matching change-menu button. Update switches the cursor between pad and mouse use
 * and parks it near the screen corner when hiding it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Rewired;
using Utils;

public class UI_Mainmenu : SingletonBehaviour<UI_Mainmenu>
{
    public enum DialogType
    {
        EnterName
    }

    /// <summary>
    /// Unity stores enum fields as their integer values, so these explicit numbers keep menus and
    /// buttons set in the inspector pointing at the same screen.
    /// </summary>
    public enum MenuType
    {
        Unknown = -1,
        MainMenu = 0,
        AudioOptionsMenu = 1,
        TitleScreenMenu = 2,
        LocalMenu = 3,
        HowToPlayMenu = 4,
        CreditsMenu = 5,
        ProfileSelectChoppaMenu = 6,
        ProfileCustomizeMenu = 7,
        GamePadMenu = 8,
        SelectTeamMenu = 9,
        ConnectingMenu = 10,
        SelectArenaMenu = 11,
        StoryMenu = 12,
        SelectArenaMenuTargetPractice = 13,
        GraphicsSettingsMenu = 14,
        GraphicsSettingsConfirmationDialog = 15,
        StatsMenu = 16,
        ModifiersMenu = 17
    }

    public MenuType CurrentMenuType;
    private static readonly Stack<MenuType> breadcrumbs = new Stack<MenuType>();
    private UI_MenuParent[] menus;

    private Player player;

    private Vector2 previousMousePosition;

    [DllImport("user32.dll")]
    private static extern bool SetCursorPos(int X, int Y);

    private void Awake()
    {
        base.Awake();
        // true includes inactive children, since all menus but the shown one are kept inactive.
        menus = transform.GetComponentsInChildren<UI_MenuParent>(true);
        player = ReInput.players.GetPlayer(0);
    }

    void Start()
    {
        SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequenceIn();
    }

    public void OnEnable()
    {
        StartCoroutine(DoOnEnable());
    }

    private IEnumerator DoOnEnable()
    {
        // The menu is chosen only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();

        // With no history the inspector's CurrentMenuType opens. Otherwise the top breadcrumb
        // reopens, through a button that targets it when one exists so that button's click
        // sequence runs.
        if (breadcrumbs.Count <= 0)
        {
            ChangeMenu(CurrentMenuType);
            yield break;
        }

        var previousMenuType = breadcrumbs.Peek();

        var changeMenuButtons = GetComponentsInChildren<UI_ChangeMenuButton>(true);
        foreach (var b in changeMenuButtons)
        {
            if (b.MenuType != previousMenuType)
                continue;
            
            StartCoroutine(b.DoOnClickButton());
            yield break;
        }

        ChangeMenu(breadcrumbs.Peek());
    }

    public void ChangeMenu(MenuType menuType)
    {
        CurrentMenuType = menuType;    
        EventSystem.current.SetSelectedGameObject(null);

        var menuexists = false;
        
        foreach (var m in menus)
        {
            m.gameObject.SetActive(false);
            if (m.MenuType == menuType)
            {
                m.gameObject.SetActive(true);
                // These three menus are never recorded, so reopening after them returns to the
                // menu before them.
                if(menuType != MenuType.SelectArenaMenu &&
                   menuType != MenuType.SelectTeamMenu && 
                   menuType != MenuType.ModifiersMenu)
                    breadcrumbs.Push(menuType);
                menuexists = true;
            }
        }

        // The menu type passed in must match a child menu; otherwise this throws after every menu
        // has been hidden.
        if (!menuexists)
            throw new System.Exception("Could not find menu for type: " + menuType);
    }

    public UI_MenuParent GetMenu(MenuType menuType)
    {
        foreach (var m in menus)
            if (m.MenuType == menuType)
                return m;
        
        throw new System.Exception("Could not find menu for type: " + menuType);
    }

    void Update()
    {
        if (Cursor.visible)
        {
            if (player.GetAnyButtonDown())
            {
                Cursor.visible = false;
                ResetCursorPosition();
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0) || !MathUtils.Approximately(previousMousePosition, Input.mousePosition))
            {
                Cursor.visible = true;
            }
        }

        previousMousePosition = Input.mousePosition;
    }

    private void ResetCursorPosition()
    {
        SetCursorPos(10, 10);
    }
}

// The main menu's menus and buttons (Unity's MainMenu scene).
using System;
using System.Linq;
using System.Reflection;
using Rewired.Data.Mapping;
using UnityEngine;
using UnityEngine.UI;
using MenuType = UI_Mainmenu.MenuType;

namespace Example
{
    public static partial class Scenes
    {
        // The one joystick hardware and controller template the glyph tables know.
        public static readonly Guid GamepadGuid = new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115");
        /// <summary>
        /// Used in BuildGlyphs for the controller template map, while GamepadGuid goes to the
        /// joystick hardware map.
        /// </summary>
        public static readonly Guid GamepadTemplateGuid = new Guid("8a7fbd4c-3b4a-4e32-9b12-5a1c2f0e7d61");

        // The actions whose glyphs the menus show (the glyph tables are keyed by action name).
        private static readonly string[] GlyphActions = { "UIHorizontal", "UISubmit", "UILeft", "UIRight" };

        /// <summary>
        /// These are set at the start of BuildMenus and read by every Menu call. They must be
        /// assigned before the first menu is built, or that menu would receive null music.
        /// </summary>
        private static AudioClipData menuMusic;
        private static AudioClipData menuIntro;

        /// <summary>
        /// Builds the whole main-menu tree under one UI_Mainmenu root. Every menu starts hidden and
        /// is reached through the MenuType targets of its buttons.
        /// </summary>
        private static void BuildMenus()
        {
            // A terminal has no pointer, so the cursor starts hidden (showing it again only follows mouse input).
            Cursor.visible = false;
            menuMusic = Placeholders.Sound("MenuMusic", 60f);
            menuIntro = Placeholders.Sound("MenuIntro", 2f);
            // The glyph manager is a separate root object, not part of the menu tree.
            BuildGlyphs();

            // With no parent, the root is a top-level object that still carries a RectTransform.
            var root = Ui("UI_Mainmenu", null);
            root.gameObject.AddComponent<UI_Mainmenu>().CurrentMenuType = MenuType.MainMenu;

            var main = Menu(root, MenuType.MainMenu);
            // Items stack 40 apart in the order they are added: Local Play at y 0, Audio at -40,
            // and so on down to Credits at -160.
            Change(main, "Local Play", MenuType.LocalMenu);
            Change(main, "Audio", MenuType.AudioOptionsMenu);
            Change(main, "Graphics", MenuType.GraphicsSettingsMenu);
            Change(main, "Stats", MenuType.StatsMenu);
            Change(main, "Credits", MenuType.CreditsMenu);

            var local = Menu(root, MenuType.LocalMenu);
            // Versus opens the team selection through its own button type rather than a plain
            // change button.
            Item<UI_SelectTeamButton>(local, "Versus").MenuType = MenuType.SelectTeamMenu;
            Change(local, "Target Practice", MenuType.SelectArenaMenuTargetPractice);
            Change(local, "How To Play", MenuType.HowToPlayMenu);
            Back(local, MenuType.MainMenu);

            var audio = Menu(root, MenuType.AudioOptionsMenu);
            // Each key names the button, the saved setting and the mixer parameter at once.
            VolumeBar(audio, "music_volume");
            VolumeBar(audio, "sound_volume");
            Back(audio, MenuType.MainMenu);

            BuildGraphicsMenus(root);

            var stats = Menu(root, MenuType.StatsMenu);
            Item<UI_StatBarButton>(stats, "Goals");
            Item<UI_StatBarButton>(stats, "Matches");
            Back(stats, MenuType.MainMenu);

            var credits = Menu(root, MenuType.CreditsMenu);
            Item<UI_LinkButton>(credits, "Website").Url = "https://example.com/program";
            Back(credits, MenuType.MainMenu);

            var howToPlay = Menu(root, MenuType.HowToPlayMenu);
            Level(howToPlay, "HowToPlay");
            // Both pages are children of the menu too, so they take up rows. The Controls button,
            // added as the fourth child, lands at y -120.
            var controls = Ui("ControlsPage", howToPlay);
            var rules = Ui("RulesPage", howToPlay);
            // The rules page starts hidden, so the controls page is the one shown first.
            rules.gameObject.SetActive(false);
            // Each page button shows its own page and hides the other.
            Pages(Item<UI_EnableItemsButton>(howToPlay, "Controls"), controls, rules);
            Pages(Item<UI_EnableItemsButton>(howToPlay, "Rules"), rules, controls);
            Back(howToPlay, MenuType.LocalMenu);

            BuildModifiersMenu(root);
            // UI_SelectTeamMenu is added in place of the plain menu component.
            // GetComponent<UI_MenuParent> finds it, and the cast recovers its type.
            BuildTeamSelection((UI_SelectTeamMenu)Menu(root, MenuType.SelectTeamMenu, typeof(UI_SelectTeamMenu)).GetComponent<UI_MenuParent>());

            var arenas = Menu(root, MenuType.SelectArenaMenu);
            var arenaGrid = Grid(arenas);
            for (var n = 1; n <= 4; n++)
            {
                // The scene name comes from the loop, giving buttons Level_1 to Level_4.
                Level(arenaGrid, "Level_" + n).Animate = false;
            }

            // The grid is the first child, so Modifiers lands at y -40 and Back at -80.
            Change(arenas, "Modifiers", MenuType.ModifiersMenu);
            Back(arenas, MenuType.SelectTeamMenu);

            var targetPractice = Menu(root, MenuType.SelectArenaMenuTargetPractice);
            var targetGrid = Grid(targetPractice);
            for (var n = 1; n <= 5; n++)
            {
                var button = Level(targetGrid, "TargetPractice_" + n);
                button.Animate = false;
                var bestTime = Ui("BestTime", button.transform).gameObject.AddComponent<UI_BestTimeText>();
                bestTime.BestTimeText = bestTime.gameObject.AddComponent<Text>();
                // The stat key ends in the same n as the scene name, so each button shows the best
                // time of its own level.
                bestTime.StatKey = "STAT_TIME_BEST_TARGETPRACTICE_" + n;
            }

            // Target practice is reached from the local menu, so Back returns there.
            Back(targetPractice, MenuType.LocalMenu);
        }

        private static void BuildGraphicsMenus(Transform root)
        {
            var graphics = Menu(root, MenuType.GraphicsSettingsMenu);
            var resolution = Item<UI_ResolutionBarConfigButton>(graphics, "Resolution");
            // Label returns the bar component and, through out, its Text. The bar is then given
            // that Text.
            resolution.ResolutionBar = Label<UI_ResolutionSettingsBar>(resolution, out var resolutionText);
            resolution.ResolutionBar.ResolutionText = resolutionText;
            var displayMode = Item<UI_DisplayModeSettingsButton>(graphics, "Display Mode");
            displayMode.DisplayModeBar = Label<UI_DisplayModeSettingsBar>(displayMode, out var displayModeText);
            displayMode.DisplayModeBar.DisplayModeText = displayModeText;
            var vsync = Item<UI_VsyncSettingsButton>(graphics, "Vsync");
            vsync.VsyncBar = Label<UI_VsyncBar>(vsync, out var vsyncText);
            vsync.VsyncBar.VsyncText = vsyncText;
            // Apply holds the three setting buttons so it can act on all of them together.
            var apply = Item<UI_ApplySettingsButton>(graphics, "Apply");
            apply.ResolutionConfigButton = resolution;
            apply.DisplayModeSettingsButton = displayMode;
            apply.VsyncSettingsButton = vsync;
            Back(graphics, MenuType.MainMenu);

            // The confirmation dialog holds only a Back button, which returns to the graphics
            // menu.
            Back(Menu(root, MenuType.GraphicsSettingsConfirmationDialog), MenuType.GraphicsSettingsMenu);
        }

        private static void BuildModifiersMenu(Transform root)
        {
            var modifiers = Menu(root, MenuType.ModifiersMenu);
            var toggles = new UI_ModifierButton[]
            {
                Modifier<UI_ModifierButton_BallSize>(modifiers, "Ball Size"),
                Modifier<UI_ModifierButton_Gravity>(modifiers, "Gravity"),
                Modifier<UI_ModifierButton_NumberOfBalls>(modifiers, "Number Of Balls"),
                Modifier<UI_ModifierButton_TimeScale>(modifiers, "Time Scale")
            };
            // Reset All receives exactly the four modifier buttons built above.
            Item<UI_ModifierButton_ResetAll>(modifiers, "Reset All").ResetedButtons = toggles;

            var ball = Item<UI_BallSelectionButton>(modifiers, "Ball");
            ball.BallImage = Ui("BallImage", ball.transform).gameObject.AddComponent<Image>();
            ball.BallText = Ui("BallText", ball.transform).gameObject.AddComponent<Text>();
            // Indexed by BallOption; the two random options have no sprite.
            ball.BallOptionSprites = Enumerable.Range(0, 6).Select(i => Placeholders.Sprite("Ball" + i)).ToArray();

            var roundTime = Item<UI_RoundTimeButton>(modifiers, "Round Time");
            // Round times offered, in the order they are listed.
            roundTime.RoundTimeOptions = new[] { 30, 60, 90, 120 };
            roundTime.RoundTimeText = Ui("Text", roundTime.transform).gameObject.AddComponent<Text>();
            Back(modifiers, MenuType.SelectArenaMenu);
        }

        // A glyph manager holding blank glyphs for the keyboard, the one joystick hardware and its template.
        private static void BuildGlyphs()
        {
            // Private serialized fields are filled by reflection, since the manager exposes no
            // setters for them.
            var glyphs = new GameObject("RewiredControllerGlyphManager");
            var manager = glyphs.AddComponent<RewiredControllerGlyphManager>();
            var gamepad = new HardwareJoystickMap { name = "Gamepad", Guid = GamepadGuid };
            var owner = typeof(RewiredControllerGlyphManager);
            // One keyboard entry named Keyboard, with one glyph per GlyphActions entry. For
            // example, UISubmit gets the sprite Keyboard_UISubmit.
            Serialize(manager, "keyboards", Entries(owner, "KeyboardEntry", 1, (entry, _) =>
                Serialize(Serialize(entry, "name", "Keyboard"), "glyphs", GlyphEntries(owner, "Keyboard"))));
            // One controller entry, tied to the gamepad joystick map through GamepadGuid.
            Serialize(manager, "controllers", Entries(owner, "ControllerEntry", 1, (entry, _) =>
                Serialize(Serialize(entry, "joystick", gamepad), "glyphs", GlyphEntries(owner, "Gamepad"))));

            glyphs.AddComponent<ControllerGlyphMap>();
            glyphs.AddComponent<ControllerGlyphMap.ShowControllerTemplateGlyphs>().showGlyphHelpForAction = "UISubmit";
            var template = new HardwareControllerTemplateMap { name = "Gamepad Template", Guid = GamepadTemplateGuid };
            // The template glyphs are keyed by element id instead of action name: ids 0 to 3 with
            // sprites Template_0 to Template_3.
            Serialize(glyphs.AddComponent<ControllerTemplateGlyphs>(), "templates", Entries(typeof(ControllerTemplateGlyphs),
                "ControllerTemplateEntry", 1, (entry, _) => Serialize(Serialize(entry, "template", template), "glyphs",
                    Entries(typeof(ControllerTemplateGlyphs), "GlyphEntry", GlyphActions.Length, (glyph, i) =>
                        Serialize(Serialize(glyph, "elementIdentifierId", i), "glyph", Placeholders.Sprite("Template_" + i))))));
        }

        /// <summary>
        /// Four entries, one per action, in GlyphActions order. Each is named after its action and
        /// has the sprite hardware + "_" + action.
        /// </summary>
        private static Array GlyphEntries(Type owner, string hardware) =>
            Entries(owner, "GlyphEntry", GlyphActions.Length, (glyph, i) =>
                Serialize(Serialize(glyph, "elementIdentifierName", GlyphActions[i]), "glyph", Placeholders.Sprite(hardware + "_" + GlyphActions[i])));

        // An array of a class's private serialized entry type, as the inspector fills it.
        private static Array Entries(Type owner, string entryType, int count, Action<object, int> fill)
        {
            // Only non-public nested types are found. For a missing or public type this returns
            // null, and Array.CreateInstance then throws ArgumentNullException.
            var type = owner.GetNestedType(entryType, BindingFlags.NonPublic);
            var entries = Array.CreateInstance(type, count);
            for (var i = 0; i < count; i++)
            {
                // Passing true allows a non-public parameterless constructor. Each entry is filled
                // with its index before it is stored.
                var entry = Activator.CreateInstance(type, true);
                fill(entry, i);
                entries.SetValue(entry, i);
            }

            return entries;
        }

        private static object Serialize(object target, string field, object value)
        {
            // Returns the target, so calls nest to set several fields, as in
            // Serialize(Serialize(entry, a, x), b, y). A field name that does not exist makes
            // GetField return null, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }

        // A child object at its local position: a UI one (a RectTransform) unless the transform type is given.
        private static Transform Ui(string name, Transform parent, Vector3 localPosition = default, Type transformType = null)
        {
            var gameObject = new GameObject(name, transformType ?? typeof(RectTransform));
            // Passing false keeps local values, so the localPosition set next is relative to the
            // parent.
            gameObject.transform.SetParent(parent, false);
            gameObject.transform.localPosition = localPosition;
            return gameObject.transform;
        }

        // A hidden menu (its owner shows it); its items are its direct children.
        private static UI_MenuParent HiddenMenu(string name, Transform parent, Type menuClass = null)
        {
            var menu = Ui(name, parent);
            menu.gameObject.SetActive(false);
            // menuClass must derive from UI_MenuParent, or the cast throws InvalidCastException.
            var menuParent = (UI_MenuParent)menu.gameObject.AddComponent(menuClass ?? typeof(UI_MenuParent));
            // The menu object itself is its only item parent, so only its direct children count as
            // items.
            menuParent.MenuItemParents = new[] { menu };
            return menuParent;
        }

        // A main-menu menu (UI_Mainmenu shows it) with the menu music.
        private static Transform Menu(Transform root, MenuType type, Type menuClass = null)
        {
            // The object is named after the enum value, for example "MainMenu".
            var parent = HiddenMenu(type.ToString(), root, menuClass);
            parent.MenuType = type;
            parent.Music = menuMusic;
            parent.Intro = menuIntro;
            return parent.transform;
        }

        // A menu button, placed one row below the parent's previous child.
        private static T Item<T>(Transform parent, string name) where T : UI_MenuItem
        {
            var item = Ui(name, parent);
            // childCount already includes this new item, so the first child sits at y 0, the
            // second at -40 and the n-th at -40·(n-1). Non-item children such as pages also take
            // rows.
            item.localPosition = new Vector3(0f, -40f * (parent.childCount - 1), 0f);
            item.gameObject.AddComponent<Image>();
            // Image and Button are added before T, so they are already present when the menu item
            // component is added.
            item.gameObject.AddComponent<Button>();
            var menuItem = item.gameObject.AddComponent<T>();
            menuItem.Vibrate = true;
            return menuItem;
        }

        private static UI_ChangeMenuButton Change(Transform menu, string name, MenuType target)
        {
            var button = Item<UI_ChangeMenuButton>(menu, name);
            button.MenuType = target;
            return button;
        }

        private static UI_ChangeMenuButton Back(Transform menu, MenuType target)
        {
            var button = Change(menu, "Back", target);
            // Back is a change button flagged as the menu's back action.
            button.BackButton = true;
            return button;
        }

        private static UI_LevelButton Level(Transform parent, string scene)
        {
            var button = Item<UI_LevelButton>(parent, scene);
            // The button's name and its scene are the same string.
            button.SceneName = scene;
            button.OverrideClickSound = Placeholders.Sound("LevelStart");
            return button;
        }

        // A grid of arena buttons above the menu's other items: two 100 x 60 cells a row; its buttons do not slide in.
        private static Transform Grid(Transform menu)
        {
            var grid = Ui("Arenas", menu);
            grid.localPosition = new Vector3(-105f, 200f, 0f);
            ((RectTransform)grid).sizeDelta = new Vector2(210f, 200f);
            var layout = grid.gameObject.AddComponent<CustomGridLayoutGroup>();
            layout.cellSize = new Vector2(100f, 60f);
            layout.spacing = new Vector2(10f, 10f);
            return grid;
        }

        // A child showing the button's value: the component that writes it and its Text.
        private static T Label<T>(Component button, out Text text) where T : Component
        {
            // The value child is named Value. The Text and the component that writes it share it.
            var label = Ui("Value", button.transform);
            text = label.gameObject.AddComponent<Text>();
            return label.gameObject.AddComponent<T>();
        }

        private static T Modifier<T>(Transform menu, string name) where T : UI_ModifierButton
        {
            var button = Item<T>(menu, name);
            // Each modifier shows its current value in a Text on a Value child.
            button.ToggleText = Ui("Value", button.transform).gameObject.AddComponent<Text>();
            return button;
        }

        // A 0..10 bar of ten dots saved under key (also the mixer parameter's name).
        private static void VolumeBar(Transform menu, string key)
        {
            var button = Item<UI_SettingsBarConfigButton>(menu, key);
            button.SettingsKey = key;
            button.SettingsBar = Ui("Bar", button.transform).gameObject.AddComponent<SettingsBar>();
            button.SettingsBar.SettingsBarItem = Placeholders.Sprite("SettingsBarItem");
            button.SettingsBar.SettingsBarDot = Placeholders.Sprite("SettingsBarDot");
            for (var i = 0; i < 10; i++)
            {
                // Ten Image children under the bar, one per dot.
                Ui("Dot", button.SettingsBar.transform).gameObject.AddComponent<Image>();
            }
        }

        private static void Pages(UI_EnableItemsButton button, Transform shown, Transform hidden)
        {
            // Each list holds a single page.
            button.EnabledItems = new[] { shown.gameObject };
            button.DisabledItems = new[] { hidden.gameObject };
        }
    }
}

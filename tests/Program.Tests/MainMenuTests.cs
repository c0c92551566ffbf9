/*
 * Tests the main menu by pressing player 0's keys and by calling the menu code directly. The tests
 * cover navigation and its kept history, item animations, sounds and vibration, audio and graphics
 * settings, match modifiers, starting a level, controller activation, glyph lookup, and music with
 * the sound pool. MenuTest holds the shared steps: each test starts the first scene with
 * StartMenu, switches menus with Open, and reads state through Shown, Selected and Find. xUnit
 * builds a new test class instance for each test, so the constructor clears the static menu
 * history before every test runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using MenuType = UI_Mainmenu.MenuType;
using Object = UnityEngine.Object;

namespace Program.Tests
{
    /// <summary>
    /// The main menu as the start builds it, driven by player 0's keys (WASD moves, Space submits, F kicks).
    /// </summary>
    public abstract class MenuTest : GameTest
    {
        /// <summary>
        /// The history is a private static Stack read through reflection. Without clearing it, a
        /// test would reopen the last menu an earlier test left, as the scene reload in the
        /// navigation test shows.
        /// </summary>
        protected MenuTest()
        {
            // The menu history lives as long as the process, as in the game; each test is a fresh start.
            ((Stack<MenuType>)typeof(UI_Mainmenu).GetField("breadcrumbs", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null)).Clear();
        }

        /// <summary>
        /// The object the EventSystem has selected. The tests compare its name against item names,
        /// such as "Local Play" or "Resume".
        /// </summary>
        protected static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        /// <summary>
        /// FindObjectsOfType returns only active objects, so this lists the menus now showing. An
        /// empty array means no menu is shown.
        /// </summary>
        protected static MenuType[] Shown => Object.FindObjectsOfType<UI_MenuParent>().Select(m => m.MenuType).ToArray();

        /// <summary>
        /// After 4 steps the slide-in test still sees items moving, and after 44 they are settled.
        /// The 40 steps here let the intro finish before a test reads positions or selection.
        /// </summary>
        protected static void StartMenu()
        {
            StartScene(Scenes.First);
            Steps(40);
        }

        /// <summary>
        /// Switches menus through the menu singleton instead of keys, then waits the same 40 steps
        /// as StartMenu so the new menu's items have settled.
        /// </summary>
        protected static void Open(MenuType menu)
        {
            SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(menu);
            Steps(40);
        }

        // What the input module does on submit.
        protected static void Click(Component button)
        {
            // The submit event is sent straight to the button, so it need not be selected and
            // navigation plays no part. The single step lets effects that run on the next frame
            // show up.
            ExecuteEvents.Execute(button.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            Steps(1);
        }

        /// <summary>
        /// Searches inactive children too, so items of hidden menus can be found and kept across
        /// menu changes, as the ball button is in the modifiers test. First throws if no component
        /// has that name.
        /// </summary>
        protected static T Find<T>(string name) where T : Component =>
            SingletonBehaviour<UI_Mainmenu>.Instance.GetComponentsInChildren<T>(true).First(c => c.name == name);

        /// <summary>
        /// Returns the first Text under the button, inactive ones included. The settings buttons
        /// show their value there, for example "&lt; On &gt;".
        /// </summary>
        protected static string Text(Component button) => button.GetComponentsInChildren<Text>(true)[0].text;

        /// <summary>
        /// Counts only active pooled sources: 20 after start, and 21 once 21 sounds overlap.
        /// </summary>
        protected static PooledAudioSource[] Pool => Object.FindObjectsOfType<PooledAudioSource>();
    }

    public class MainMenuTests : MenuTest
    {
        [Fact]
        public void NavigationShowsOneMenuKeepsItsHistoryAndGoesBack()
        {
            StartMenu();
            Assert.Equal(new[] { MenuType.MainMenu }, Shown);
            // The first item is selected on start. The highlight test shows that this first
            // selection plays no highlight sound.
            Assert.Equal("Local Play", Selected.name);
            Press(KeyCode.S);
            Assert.Equal("Audio", Selected.name);
            Press(KeyCode.W);
            // W moves back to Local Play, and Space submits it. The local menu then selects its
            // first item, Versus.
            Press(KeyCode.Space);
            Assert.Equal(new[] { MenuType.LocalMenu }, Shown);
            Assert.Equal("Versus", Selected.name);

            // Reloading the scene returns to the last menu.
            SceneManager.LoadScene(Scenes.First);
            Steps(40);
            // The static history survives the reload, so the last menu opened comes back instead
            // of the main menu.
            Assert.Equal(new[] { MenuType.LocalMenu }, Shown);

            Press(KeyCode.F);
            Assert.Equal(new[] { MenuType.MainMenu }, Shown);

            var menu = SingletonBehaviour<UI_Mainmenu>.Instance;
            // A menu type with no menu under the main menu throws a plain Exception with this
            // message. The shown menu is hidden all the same, which leaves none shown.
            Assert.Equal("Could not find menu for type: StoryMenu", Assert.Throws<Exception>(() => menu.ChangeMenu(MenuType.StoryMenu)).Message);
            Assert.Empty(Shown);

            // The team menu's back button needs kick held for a second; its fill image shows the progress.
            Open(MenuType.SelectTeamMenu);
            var fill = Find<Image>("Fill");
            // Held for 30 steps, which is short of the required hold. The menu stays open, and the
            // fill has only partly grown (between 0.01 and 0.3).
            Press(KeyCode.F, 30);
            Assert.Equal(new[] { MenuType.SelectTeamMenu }, Shown);
            Assert.InRange(fill.fillAmount, 0.01f, 0.3f);
            Steps(30);
            // Once kick is let go, the fill drains back to 0 within 30 steps, so partial holds do
            // not add up.
            Assert.Equal(0f, fill.fillAmount);
            Press(KeyCode.F, 65);
            Assert.Equal(new[] { MenuType.LocalMenu }, Shown);
            // The completed hold clicks once.
            Assert.Equal(1, Playing("ButtonBack"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MenuItemsSlideInPlayTheirSoundsVibrateAndShowTheirItemGroups()
        {
            // The items slide in from the right one after another.
            StartScene(Scenes.First);
            Steps(4);
            var x = new[] { "Local Play", "Audio" }.Select(n => Find<Transform>(n).localPosition.x).ToArray();
            // After 4 steps both items are still right of their rest position, and the lower one
            // is further right. This is how the test sees that the items start one after another.
            Assert.True(0f < x[0] && x[0] < x[1], string.Join(",", x));
            Steps(40);
            Assert.Equal(0f, Find<Transform>("Audio").localPosition.x);
            var player = ReInput.players.GetPlayer(0);
            // Nothing has played yet, so the automatic first selection makes no highlight sound.
            Assert.Equal(0, Playing("ButtonHighlight"));

            Press(KeyCode.S);
            Assert.Equal(1, Playing("ButtonHighlight"));
            Press(KeyCode.Space);
            Assert.Equal(1, Playing("ButtonClick"));
            // Submit and back each play their own sound and vibrate the keyboard player. The last
            // field is 0.2 for a click and 0.15 for back.
            Assert.Equal((0, 1f, 0.2f), player.HostLastVibration);
            Press(KeyCode.F);
            Assert.Equal(1, Playing("ButtonBack"));
            Assert.Equal((0, 1f, 0.15f), player.HostLastVibration);

            // The how-to-play pages: selecting or clicking a page button shows its page only.
            Open(MenuType.HowToPlayMenu);
            var controls = Find<Transform>("ControlsPage").gameObject;
            var rules = Find<Transform>("RulesPage").gameObject;
            Press(KeyCode.S);
            Press(KeyCode.S);
            // Two steps down from the first page button reach Rules. Selection alone, with no
            // submit, already switches the visible page.
            Assert.Equal("Rules", Selected.name);
            Assert.True(rules.activeSelf && !controls.activeSelf);
            Click(Find<UI_EnableItemsButton>("Controls"));
            Assert.True(controls.activeSelf && !rules.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AudioBarsAreSavedAndSentToTheMixerInDecibels()
        {
            StartMenu();
            var mixer = SingletonBehaviour<AudioManager>.Instance.AudioMixer;
            Assert.True(mixer.GetFloat("music_volume", out var db) && db == 0f);

            Open(MenuType.AudioOptionsMenu);
            // The music bar starts full, which is 0 dB. One step right wraps it to 0, which the
            // mixer gets as -80 dB.
            Press(KeyCode.D);
            Assert.Equal(0, Save.GetInt("music_volume"));
            Assert.True(mixer.GetFloat("music_volume", out db) && db == -80f);
            // Level 1 maps to -45 dB. Two steps left go 1, 0, then wrap to 10, back at 0 dB.
            Press(KeyCode.D);
            Assert.True(mixer.GetFloat("music_volume", out db) && db == -45f);
            Press(KeyCode.A);
            Press(KeyCode.A);
            Assert.Equal(10, Save.GetInt("music_volume"));
            Assert.True(mixer.GetFloat("music_volume", out db) && db == 0f);
            // Moves down to the sound bar and lowers it from 10 to 8. Nothing reads it until after
            // the restart.
            Press(KeyCode.S);
            Press(KeyCode.A);
            Press(KeyCode.A);

            // A new start applies the saved levels and shows them on the bars.
            Restart();
            StartMenu();
            // Level 8 was saved before the restart and is applied to the mixer as -10 dB on the
            // next start.
            Assert.True(SingletonBehaviour<AudioManager>.Instance.AudioMixer.GetFloat("sound_volume", out db) && db == -10f);
            Open(MenuType.AudioOptionsMenu);
            Assert.Equal(8, Find<UI_SettingsBarConfigButton>("sound_volume").SettingsBar.GetFilledAmount());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GraphicsSettingsCycleApplySaveAndShowTheAppliedValues()
        {
            // Set before the menu opens, so the vsync button starts at "< On >" as the first check
            // expects.
            QualitySettings.vSyncCount = 1;
            StartMenu();
            Open(MenuType.GraphicsSettingsMenu);
            var resolution = Find<UI_ResolutionBarConfigButton>("Resolution");
            var mode = Find<UI_DisplayModeSettingsButton>("Display Mode");
            var vsync = Find<UI_VsyncSettingsButton>("Vsync");
            Assert.Equal(new[] { "< 1920 x 1080 >", "< Fullscreen >", "< On >" }, new[] { Text(resolution), Text(mode), Text(vsync) });

            // The sizes wrap at both ends. Two steps right from 1920 x 1080 reach 1280 x 720, and
            // one step left from there wraps to 2560 x 1440.
            Press(KeyCode.D);
            Press(KeyCode.D);
            Assert.Equal("< 1280 x 720 >", Text(resolution));
            Press(KeyCode.A);
            Assert.Equal("< 2560 x 1440 >", Text(resolution));
            // The display mode has two values here, so each press flips between Windowed and
            // Fullscreen.
            Press(KeyCode.S);
            Press(KeyCode.D);
            Assert.Equal("< Windowed >", Text(mode));
            Press(KeyCode.D);
            Assert.Equal("< Fullscreen >", Text(mode));
            Press(KeyCode.A);
            Assert.Equal("< Windowed >", Text(mode));
            Press(KeyCode.S);
            Press(KeyCode.D);
            Assert.Equal("< Off >", Text(vsync));
            Press(KeyCode.S);
            // Submitting the apply item applies all three choices at once and saves the resolution
            // and mode. It then opens the confirmation dialog as the only menu.
            Press(KeyCode.Space);

            Assert.Equal((2560, 1440, FullScreenMode.Windowed, 0), (Screen.width, Screen.height, Screen.fullScreenMode, QualitySettings.vSyncCount));
            Assert.Equal("2560x1440", Save.GetString("resolution"));
            Assert.Equal((int)FullScreenMode.Windowed, Save.GetInt("fullscreen_mode"));
            Assert.Equal(new[] { MenuType.GraphicsSettingsConfirmationDialog }, Shown);

            // Backing out of the dialog keeps the applied values: the buttons still show them
            // afterwards.
            Press(KeyCode.F);
            Assert.Equal(new[] { "< 2560 x 1440 >", "< Windowed >", "< Off >" }, new[] { Text(resolution), Text(mode), Text(vsync) });

            // A saved size that the screen does not list, as after a change of monitor, shows the first listed size.
            Save.SetString("resolution", "1000x700");
            Open(MenuType.GraphicsSettingsMenu);
            // A saved size the screen does not list cannot be matched, so the button falls back to
            // the first listed size.
            Assert.Equal("< 1280 x 720 >", Text(resolution));
            // Puts the screen back to 1920 x 1080. Screen state belongs to the process, not to the
            // scene.
            Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ModifiersCycleWithTheirLabelsAndResetAll()
        {
            StartMenu();
            Open(MenuType.ModifiersMenu);
            var settings = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings;
            // Each list ends on the starting label, so every cycle leaves the modifier at its
            // default before the next one runs.
            Cycle("Ball Size", "x2", "x3", "x1/2", "x1");
            Cycle("Gravity", "x2", "x1/2", "x1/4", "x1");
            Cycle("Number Of Balls", "2", "3", "1");
            Cycle("Time Scale", "x2", "x3", "x1/2", "x1");
            Cycle("Round Time", "60s", "90s", "120s", "30s");

            // One click each moves the four modifiers to their second value, which is checked as
            // Twice, Twice, Two and Twice.
            foreach (var name in new[] { "Ball Size", "Gravity", "Number Of Balls", "Time Scale" })
            {
                Click(Find<UI_MenuItem>(name));
            }

            Assert.Equal((BallSize.Twice, GravityScale.Twice, NumberOfBalls.Two, TimeScale.Twice),
                (settings.BallSize, settings.GravityScale, settings.NumberOfBalls, settings.TimeScale));
            // Reset All sets the settings and also the labels back, as the next two checks show.
            Click(Find<UI_MenuItem>("Reset All"));
            Assert.Equal((BallSize.Default, GravityScale.Default, NumberOfBalls.One, TimeScale.Default),
                (settings.BallSize, settings.GravityScale, settings.NumberOfBalls, settings.TimeScale));
            Assert.Equal(new[] { "x1", "x1", "1", "x1" }, new[] { "Ball Size", "Gravity", "Number Of Balls", "Time Scale" }.Select(n => Text(Find<UI_MenuItem>(n))));

            // The ball cycles through the balls, then random and random each round, then back to the first ball.
            var ball = Find<UI_BallSelectionButton>("Ball");
            Click(ball);
            Assert.Equal("Ball2", ball.BallImage.sprite.name);
            // Clicks until Random, however many balls come before it.
            while (settings.BallOption != BallOption.Random)
            {
                Click(ball);
            }

            // Random hides the ball image and shows "?" as text instead.
            Assert.True(!ball.BallImage.enabled && ball.BallText.enabled && ball.BallText.text == "?");
            // The menu shown again keeps the random choice.
            Open(MenuType.SelectArenaMenu);
            // Leaving for another menu and coming back must not overwrite the random choice with a
            // sprite.
            Open(MenuType.ModifiersMenu);
            Assert.True(!ball.BallImage.enabled && ball.BallText.text == "?");
            Click(ball);
            Assert.Equal((BallOption.RandomEachRound, "?/\n round"), (settings.BallOption, ball.BallText.text));
            Click(ball);
            // After RandomEachRound the next click wraps to the first ball, Soccer, and shows its
            // sprite again.
            Assert.Equal((BallOption.Soccer, "Ball0", true), (settings.BallOption, ball.BallImage.sprite.name, ball.BallImage.enabled));
            // The round time cycle ended on 30s, and Reset All left it there.
            Assert.Equal(30, settings.RoundLengthInSeconds);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Clicks the item once for each label and checks the label after each click, so the order
        /// of labels is the order of the cycle.
        /// </summary>
        private static void Cycle(string name, params string[] labels)
        {
            var button = Find<UI_MenuItem>(name);
            foreach (var label in labels)
            {
                Click(button);
                Assert.Equal(label, Text(button));
            }
        }

        [Fact]
        public void LevelButtonLogsStartsItsSceneAfterARealSecondAndCountsACutShortMatch()
        {
            // Registers a Level_1 scene with the engine that builds only an Arena object, so the
            // level button has a scene to load.
            Engine.RegisterScene("Level_1", () => new GameObject("Arena"));
            StartMenu();
            Open(MenuType.CreditsMenu);
            // The link button's effect is checked through the OpenURL line in the text that Log
            // captures during the click.
            Assert.Contains("OpenURL: https://example.com/program", Log(() => Click(Find<UI_LinkButton>("Website"))));

            // A disabled MatchLogic in the menu scene is present when the level starts. The
            // cut-short counter checked at the end is expected to be 1 with it.
            new GameObject("MatchLogic").AddComponent<MatchLogic>().enabled = false;
            Open(MenuType.SelectArenaMenu);
            // The arena grid tweens its cells into place, two a row.
            var cells = new[] { "Level_1", "Level_2", "Level_3" }
                .Select(n => ((RectTransform)Find<UI_LevelButton>(n).transform).anchoredPosition).ToArray();
            // Cells are laid out two to a row, 110 units apart across and 70 down. Level_3 starts
            // the second row at (50, -100).
            Assert.Equal(new[] { 50f, -30f, 160f, -30f, 50f, -100f }, cells.SelectMany(c => new[] { c.x, c.y }));
            // With time frozen, only a wait that is not scaled by time can let the level load.
            Time.timeScale = 0f;
            var log = Log(() => Click(Find<UI_LevelButton>("Level_1")));
            Assert.Contains("Analytics event 'StartMatch' {Scene=Level_1, BallOption=", log);
            Assert.Equal(1, Playing("LevelStart"));
            // After 50 steps the menu scene is still active. By step 65 Level_1 has loaded, even
            // though the time scale is 0.
            Steps(50);
            Assert.Equal(Scenes.First, SceneManager.GetActiveScene().name);
            Steps(15);
            Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
            Assert.Equal("1", SingletonBehaviour<StatManager>.Instance.GetStatString("STAT_COUNT_MATCHES_CUTSHORT"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AMatchStartedByKeysResumesAndQuitsToTheMenuFromItsPauseMenu()
        {
            // Local Play, Target Practice, its first arena.
            StartMenu();
            // Submits Local Play, moves down one item, then submits twice more to reach the first
            // Target Practice arena.
            Press(KeyCode.Space);
            Press(KeyCode.S);
            Press(KeyCode.Space);
            Press(KeyCode.Space);
            StepUntil(() => SceneManager.GetActiveScene().name == "TargetPractice_1");
            StepUntil(() => MatchLogic.Instance.GetState() == MatchLogic.MatchState.StartRound);

            Press(KeyCode.Escape);
            Assert.True(MatchLogic.Instance.Paused);
            Assert.Equal("Resume", Selected.name);
            Press(KeyCode.Space);
            Assert.False(MatchLogic.Instance.Paused);
            Assert.Equal(1f, Time.timeScale);

            Press(KeyCode.Escape);
            Press(KeyCode.S);
            Press(KeyCode.Space);
            StepUntil(() => SceneManager.GetActiveScene().name == Scenes.First);
            Steps(40);
            // Quitting from the pause menu returns to the target practice arena menu, since the
            // history holds the last menu. The quit also restores a time scale of 1.
            Assert.Equal(new[] { MenuType.SelectArenaMenuTargetPractice }, Shown);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ControllersActivateOnConnectAndDeactivateOnDisconnect()
        {
            var pad = ReInput.HostAddPlayer(2, "Player2", false);
            StartMenu();
            var activity = SingletonBehaviour<PlayerControllerActivityManager>.Instance;
            // Player 2 is added but not playing, so only players 0 and 1 are active on start.
            Assert.Equal(new[] { 0, 1 }, activity.ActivePlayers.Select(p => p.id));

            var activated = new List<Player>();
            Action<Player> record = activated.Add;
            // The event is static, so it outlives this test. The finally block removes the handler
            // even when an assertion fails, so later tests cannot add to this list.
            PlayerControllerActivityManager.PlayerActivatedEvent += record;
            try
            {
                Assert.Contains("Activated Player Player2", Log(() => ReInput.HostConnectJoystick(1, "Pad", Scenes.GamepadGuid, 2)));
                Assert.Equal(new[] { pad }, activated);
                Assert.True(pad.isPlaying && activity.ActivePlayers.Contains(pad));

                Assert.Contains("Deactivated Player Player2", Log(() => ReInput.HostDisconnectJoystick(1)));
                // Disconnecting the only joystick of player 2 stops it playing and removes it from
                // the active players.
                Assert.False(pad.isPlaying || activity.ActivePlayers.Contains(pad));
            }
            finally
            {
                PlayerControllerActivityManager.PlayerActivatedEvent -= record;
            }

            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GlyphsNameKeysAndPickGlyphsByHardware()
        {
            ReInput.HostAddPlayer(2, "Player2", false);
            ReInput.HostAddPlayer(3, "Player3", false);
            ReInput.HostAddAction(20, "Test", "Test");
            ReInput.HostMapKey(0, KeyCode.Keypad5, 20, true, ModifierKey.Shift, ModifierKey.Control);
            StartMenu();
            var glyphs = SingletonBehaviour<RewiredControllerGlyphManager>.Instance;
            var keyboard = ReInput.players.GetPlayer(0);

            Assert.Equal("Space", glyphs.GetCurrentKeyboardButtonForAction(keyboard, "UISubmit"));
            // Modifier keys follow the main key, joined with " + ", in the order they were mapped.
            Assert.Equal("KP5 + Shift + Control", glyphs.GetCurrentKeyboardButtonForAction(keyboard, "Test"));
            Assert.Equal("Keyboard_UISubmit", glyphs.GetCurrentGlyphForAction(keyboard, "UISubmit").name);

            // The template glyph shows for player 0's gamepad once it is used, never for its keyboard.
            Assert.Empty(GUI.HostDrawn);
            ReInput.HostConnectJoystick(3, "Pad", Scenes.GamepadGuid, 0, (0, 8, true), (1, 10, true));
            ReInput.HostSetJoystickElement(3, 0, 1f);
            Steps(1);
            // Once player 0's gamepad moves an element, exactly one template glyph texture is
            // drawn. Keyboard use alone drew nothing, as the empty check above shows.
            Assert.Same(ControllerTemplateGlyphs.GetGlyph(Scenes.GamepadTemplateGuid, 1, AxisRange.Full).texture, GUI.HostDrawn.Single());

            ReInput.HostConnectJoystick(1, "Pad", Scenes.GamepadGuid, 2);
            ReInput.HostConnectJoystick(2, "Other", Guid.NewGuid(), 3);
            var pad = ReInput.players.GetPlayer(2);
            Assert.Equal("Gamepad_UISubmit", glyphs.GetCurrentGlyphForAction(pad, "UISubmit").name);
            // A player with only a gamepad has no keyboard key, which comes back as an empty
            // string and not as null.
            Assert.Equal("", glyphs.GetCurrentKeyboardButtonForAction(pad, "UISubmit"));
            // A joystick whose hardware GUID has no glyph set gives no glyph for player 3.
            Assert.Null(glyphs.GetCurrentGlyphForAction(ReInput.players.GetPlayer(3), "UISubmit"));

            // A half axis with no glyph of its own falls back to the element's full glyph.
            Assert.Equal("Template_1", ControllerTemplateGlyphs.GetGlyph(Scenes.GamepadTemplateGuid, 1, AxisRange.Positive).name);
            Assert.Null(ControllerTemplateGlyphs.GetGlyph(Guid.NewGuid(), 1, AxisRange.Full));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MusicPlaysItsIntroCrossfadesAndFadesOutAndSoundsArePooled()
        {
            StartMenu();
            var music = SingletonBehaviour<MusicPlayer>.Instance;
            var source = music.m_source;
            Assert.True(source.isPlaying && source.loop && source.clip.name == "MenuMusic");

            var menu = Find<UI_MenuParent>("MainMenu");
            // Stops the menu music without fading, so the intro can be played from the start.
            music.StopMusic(false);
            music.PlayMusic(menu.Music, menu.Intro, true);
            Assert.Equal(("MenuIntro", false), (source.clip.name, source.loop));
            // The intro plays once without looping. Within 125 steps it has been replaced by the
            // looping menu music.
            Steps(125);
            Assert.Equal(("MenuMusic", true), (source.clip.name, source.loop));

            // A new clip crossfades. After 30 steps the volume is midway (0.3 to 0.7). By 90 steps
            // the new clip is playing, and by 150 it is back at full volume.
            music.PlayMusic(Placeholders.Sound("Other", 5f));
            Steps(30);
            Assert.InRange(source.volume, 0.3f, 0.7f);
            Steps(60);
            Assert.Equal("Other", source.clip.name);
            Steps(60);
            Assert.Equal(1f, source.volume);
            // FadeOut(0.5f) ends within 40 steps with the source stopped and at volume 0.
            music.FadeOut(0.5f);
            Steps(40);
            Assert.False(source.isPlaying);
            Assert.Equal(0f, source.volume);

            var audio = SingletonBehaviour<AudioManager>.Instance;
            // The pool holds 20 sources. The 21st overlapping sound adds one more source instead
            // of cutting a playing one, so all 21 Cheers are still playing.
            Assert.Equal(20, Pool.Length);
            for (var i = 0; i < 21; i++)
            {
                audio.PlaySFX(audio.Cheer);
            }

            Assert.Equal(21, Pool.Length);
            Assert.Equal(21, Playing("Cheer"));
            // The temporary mute reaches every pooled source and the music source, and turning it
            // off unmutes them all.
            audio.SetTemporaryMuted(true);
            Assert.True(Pool.All(p => p.ASource.mute) && source.mute);
            audio.SetTemporaryMuted(false);
            Assert.True(Pool.All(p => !p.ASource.mute) && !source.mute);

            // The menu's music, faded out by a match, plays at its volume when the menu returns.
            StartMenu();
            StartScene("Level_1");
            StepUntil(() => !source.isPlaying);
            StartMenu();
            // Returning to the menu after a match has faded the music out restarts it at full
            // volume, not at the faded level.
            Assert.True(source.isPlaying && source.volume == 1f);
            Assert.Empty(Engine.Exceptions);
        }
    }
}

// The match scenes: Level_<n>, HowToPlay and TargetPractice_<n> (Unity's match scenes).
using System.Linq;
using UltimateReplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scenes are not built here: each of the ten names (Level_1 to Level_4, HowToPlay,
        /// TargetPractice_1 to TargetPractice_5) is paired with a lambda that Engine can call later
        /// to build that scene.
        /// </summary>
        private static void RegisterMatchScenes()
        {
            for (var n = 1; n <= 4; n++)
            {
                // The last arena's camera swings constantly.
                var swing = n == 4;
                // The scene name is concatenated at once, so n is never captured; swing is
                // declared inside the loop, so each lambda keeps its own copy: Level_4 gets true,
                // and Level_1 to Level_3 get false.
                Engine.RegisterScene("Level_" + n, () => BuildMatch<MatchLogic>(false, swing));
            }

            // The tutorial match runs the plain MatchLogic with IsTutorialMatch set and no camera
            // swing.
            Engine.RegisterScene("HowToPlay", () => BuildMatch<MatchLogic>(true, false));
            for (var n = 1; n <= 5; n++)
            {
                // All five target-practice scenes run the same builder; only their names differ.
                Engine.RegisterScene("TargetPractice_" + n, () => BuildMatch<MatchLogicTargetPractice>(false, false));
            }
        }

        // One match scene: the services, the in-game UI, the match logic, the camera with its parallax layers and the arena.
        private static void BuildMatch<T>(bool tutorial, bool cameraSwing) where T : MatchLogic
        {
            KeptServices();

            // The match's own time manager, so a time-scale modifier ends with the match.
            new GameObject("TimeManager").AddComponent<TimeManager>();
            // Before the match logic, so the HUD hears the first timer that the match announces as it is enabled.
            BuildIngameUi();

            // T selects the match rules; the constraint lets the shared setup below treat
            // MatchLogicTargetPractice as a MatchLogic.
            var matchLogic = new GameObject("MatchLogic").AddComponent<T>();
            matchLogic.IsTutorialMatch = tutorial;
            // The countdown shows 5..1 and GO!: the first whole second is taken before the timer drops.
            matchLogic.WarmupTimeSeconds = 6;

            // The MainCamera tag and the z of -10 place the camera in front of the parallax layers
            // at z 10.
            var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
            cameraObject.transform.position = new Vector3(0f, 1f, -10f);
            var cameraManager = cameraObject.AddComponent<CameraManager>();
            cameraManager.MainCamera = cameraObject.AddComponent<Camera>();
            cameraManager.AllowFollow = true;
            cameraManager.CameraFollowSpeed = 2f;
            cameraManager.EnableOrthoSizeSetup = true;
            cameraManager.OrthoSizeCRT = 9f;
            cameraManager.OrthoSizeFullHD = 7f;
            cameraManager.OrthoSizeMonitor = 7.5f;
            cameraManager.OrthoSizeOther = 8f;
            cameraManager.minX = -5f;
            cameraManager.maxX = 5f;
            // cameraSwing comes from the registration, so it is true only for Level_4.
            cameraManager.ConstantCameraSwing = cameraSwing;
            // The camera carries a ReplayObject, as the audio manager does, so the replay system
            // records its movement too.
            cameraObject.AddComponent<ReplayObject>();

            // This makes two layers, Parallax2 and Parallax4, since 2f formats as "2". Both sit at
            // (0, 2, 10) and differ only in ParallaxFactor.
            foreach (var factor in new[] { 2f, 4f })
            {
                var layer = new GameObject("Parallax" + factor).AddComponent<ParallaxTowardsCamera>();
                layer.transform.position = new Vector3(0f, 2f, 10f);
                layer.ParallaxFactor = factor;
            }

            // An exact type test: it is true only when T is MatchLogicTargetPractice itself, not a
            // type derived from it.
            BuildArena(typeof(T) == typeof(MatchLogicTargetPractice));
        }

        private static void BuildIngameUi()
        {
            // The scene's own EventSystem for its menus.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // A null parent makes UI_Ingame a root object; the HUD and all three menus are built
            // beneath it.
            var ingame = Ui("UI_Ingame", null).gameObject.AddComponent<UI_Ingame>();
            ingame.Hud = BuildHud(ingame.transform);

            ingame.PauseMenu = HiddenMenu("PauseMenu", ingame.transform);
            MatchButton<UI_ResumeGameButton>("Resume", ingame.PauseMenu);
            // MatchButton points every level button at First, so Quit loads MainMenu and also
            // resumes the game and resets the time scale.
            MatchButton<UI_LevelButton>("Quit", ingame.PauseMenu).ResumeGameAndResetTimeScale = true;

            ingame.ReplayMenu = Ui("ReplayMenu", ingame.transform).gameObject.AddComponent<UI_Replay>();
            ingame.ReplayMenu.ReplayObject = Ui("ReplayLabel", ingame.ReplayMenu.transform).gameObject;
            // The label is created first, as a child of the active menu, and the whole replay menu
            // is then hidden until it is shown.
            ingame.ReplayMenu.gameObject.SetActive(false);

            var winMenu = HiddenMenu("WinMenu", ingame.transform);
            // UI_WinMenu is added to the hidden menu parent's own object, so the buttons attached
            // to winMenu below belong to the win menu.
            ingame.WinMenu = winMenu.gameObject.AddComponent<UI_WinMenu>();
            ingame.WinMenu.WinnerText = Ui("WinnerText", winMenu.transform).gameObject.AddComponent<Text>();
            MatchButton<UI_RematchButton>("Rematch", winMenu);
            MatchButton<UI_LevelButton>("Quit", winMenu).ResumeGameAndResetTimeScale = true;
        }

        private static UI_HUD BuildHud(Transform parent)
        {
            var hud = Ui("HUD", parent).gameObject.AddComponent<UI_HUD>();
            hud.PlayerColorRed = TeamColorRed;
            hud.PlayerColorBlue = TeamColorBlue;
            // Each team gets its own score row, and the HUD is handed the team colours that the
            // team menu also uses.
            hud.PlayerScoresRed = BuildScores("ScoresRed", hud.transform);
            hud.PlayerScoresBlue = BuildScores("ScoresBlue", hud.transform);

            var widget = Ui("RoundStatus", hud.transform).gameObject.AddComponent<RoundStatusWidget>();
            hud.RoundStatusWidget = widget;
            widget.Text = Ui("Text", widget.transform).gameObject.AddComponent<Text>();
            widget.AdditionalText = Ui("AdditionalText", widget.transform).gameObject.AddComponent<Text>();
            widget.AudioSource = widget.gameObject.AddComponent<AudioSource>();
            // This gives six silent placeholder clips, Voice0 to Voice5.
            widget.MaleVoiceAudioClips = Enumerable.Range(0, 6).Select(i => Placeholders.Silence("Voice" + i)).ToArray();
            widget.Animator = widget.gameObject.AddComponent<Animator>();
            // The "Count" clip speaks the stored voice clip as it starts.
            BindClip(widget.Animator, "Count", "RoundStatus_Count", nameof(RoundStatusWidget.PlayCurrentSound), 0f);

            hud.TimerText = Ui("TimerText", hud.transform).gameObject.AddComponent<Text>();
            // The timer's Animator shares its object with TimerText.
            hud.TimerTextAnimator = hud.TimerText.gameObject.AddComponent<Animator>();
            return hud;
        }

        private static PlayerScores BuildScores(string name, Transform parent)
        {
            var scores = Ui(name, parent).gameObject.AddComponent<PlayerScores>();
            scores.EmptySprite = Placeholders.Sprite("ScoreEmpty");
            scores.ScoredSprite = Placeholders.Sprite("ScoreScored");
            // Each row has seven Image children, Score0 to Score6, which the row can switch
            // between the empty and scored sprites.
            scores.ScoreImages = Enumerable.Range(0, 7).Select(i => Ui("Score" + i, scores.transform).gameObject.AddComponent<Image>()).ToArray();
            return scores;
        }

        private static T MatchButton<T>(string name, UI_MenuParent menu) where T : UI_MenuItem
        {
            var button = Item<T>(menu.transform, name);
            // Only UI_LevelButton has a SceneName, so resume and rematch buttons are returned
            // untouched.
            if (button is UI_LevelButton levelButton)
            {
                levelButton.SceneName = First;
            }

            return button;
        }
    }
}

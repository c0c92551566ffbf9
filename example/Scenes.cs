// The scenes and prefabs, built in code with the plainest objects their scripts need (Unity's scene assets).
using System.Linq;
using UltimateReplay;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const string First = "MainMenu";

        // The team colours of the team menu and the HUD.
        private static readonly Color TeamColorRed = new Color(0.9f, 0.2f, 0.2f);
        private static readonly Color TeamColorBlue = new Color(0.2f, 0.4f, 0.9f);

        public static void Register()
        {
            Engine.RegisterScene(First, BuildMainMenu);
            RegisterMatchScenes();
            RegisterLevelGenerator();

            // The sheets that ReskinAnimation swaps a character's frames for (Resources/human<team>, at Halloween
            // human<team>_skeleton).
            foreach (var sheet in new[] { "human1", "human2", "human1_skeleton", "human2_skeleton" })
            {
                Engine.RegisterResource(sheet, Placeholders.Sprite(sheet + "_0"));
            }
        }

        private static void BuildMainMenu()
        {
            BuildServices();
            // Each scene with menus holds its own EventSystem, as a Unity scene does.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            BuildMenus();
        }

        // A later scene: the services are kept from the first scene (a copy's MatchSettingsCache.OnEnable would reset
        // the menu's choices); a scene started directly gets them here.
        private static void KeptServices()
        {
            if (SingletonBehaviour<Save>.Instance == null)
            {
                BuildServices();
            }
        }

        // The persistent services: each on its own root object, kept across scene loads; a later copy destroys itself.
        private static void BuildServices()
        {
            Service<Save>();
            Service<StatManager>();
            Service<HolidayEventManager>();
            Service<MatchSettingsCache>();

            var audioManager = Service<AudioManager>();
            audioManager.AudioMixer = new AudioMixer { name = "Master" };
            audioManager.AudioMixer.HostAddGroup("Master/Sound");
            audioManager.AudioMixer.HostAddGroup("Master/Music");
            foreach (var field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClipData)))
            {
                field.SetValue(audioManager, Placeholders.Sound(field.Name));
            }

            audioManager.Steps = new[] { Placeholders.Sound("Step") };
            audioManager.gameObject.AddComponent<ReplayedAudioManager>();
            audioManager.gameObject.AddComponent<ReplayObject>();

            var musicPlayer = Service<MusicPlayer>();
            musicPlayer.m_source = musicPlayer.gameObject.AddComponent<AudioSource>();

            var global = Service<UI_Global>();
            global.Animator = global.gameObject.AddComponent<Animator>();
            BindClip(global.Animator, "In", "UI_Global_In");
            BindClip(global.Animator, "Out", "UI_Global_Out");
            global.OverlayImage = global.gameObject.AddComponent<Image>();

            Service<PlayerControllerActivityManager>();
        }

        private static T Service<T>() where T : SingletonBehaviour<T>
        {
            var service = new GameObject(typeof(T).Name).AddComponent<T>();
            service.DontDestroyOnLoad = true;
            return service;
        }
    }
}

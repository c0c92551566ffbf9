using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// Each test gets a fresh engine, its own save folder and the project settings and scenes of the start.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected const float Frame = 1f / 60f;
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Restart();
            // Save's store is static, as in the game: an earlier test's values must not reach this test's file.
            Save.Delete();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        // A new start of the game on this test's save folder, with the save store not loaded yet.
        protected void Restart()
        {
            Engine.Reset();
            typeof(Save).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Application.persistentDataPath = DataPath;
            ProjectSettings.Apply();
            Scenes.Register();
        }

        protected static void StartScene(string name)
        {
            SceneManager.LoadScene(name);
            Steps(2);
        }

        // Starts the scene from the main menu, with the settings chosen there first.
        protected static void StartMatch(string scene, Action<MatchSettings> settings = null)
        {
            StartScene(Scenes.First);
            settings?.Invoke(MatchSettingsCache.Instance.MatchSettings);
            StartScene(scene);
        }

        protected static void Steps(int frames, float deltaTime = Frame)
        {
            for (var i = 0; i < frames; i++)
            {
                Engine.Step(deltaTime);
            }
        }

        protected static void StepUntil(Func<bool> condition, int maxFrames = 3000, float deltaTime = Frame)
        {
            for (var i = 0; !condition(); i++)
            {
                Assert.True(i < maxFrames, "condition not reached");
                Engine.Step(deltaTime);
            }
        }

        // What the action writes to the console.
        protected static string Log(Action action)
        {
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }

            return log.ToString();
        }

        // Holds the key for the given frames, then lets it go for the given frames.
        protected static void Press(KeyCode key, int heldFrames = 1, int releasedFrames = 20)
        {
            Input.HostSetKey(key, true);
            Steps(heldFrames);
            Input.HostSetKey(key, false);
            Steps(releasedFrames);
        }

        // How many sound sources play the clip now.
        protected static int Playing(string clip) =>
            UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying && s.clip.name == clip);
    }
}

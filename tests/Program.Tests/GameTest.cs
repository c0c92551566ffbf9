using System;
using System.Globalization;
using System.IO;
using System.Linq;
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
            Engine.Reset();
            Application.persistentDataPath = DataPath;
            // Save's store is static, as in the game: an earlier test's values must not reach this test's file.
            Save.Delete();
            ProjectSettings.Apply();
            Scenes.Register();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        protected static void StartScene(string name)
        {
            SceneManager.LoadScene(name);
            Steps(2);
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

        // Holds the key for the given frames, then lets it go for a frame.
        protected static void Hold(KeyCode key, int frames)
        {
            Input.HostSetKey(key, true);
            Steps(frames);
            Input.HostSetKey(key, false);
            Steps(1);
        }

        // Whether a sound source plays the clip now.
        protected static bool Playing(AudioClipData sound) =>
            UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip == sound.Clip);
    }
}

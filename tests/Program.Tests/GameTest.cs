using System;
using System.Globalization;
using System.IO;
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
    }
}

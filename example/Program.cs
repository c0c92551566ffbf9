// The start: applies the project settings, registers the scenes, loads the first one and steps frames in real
// time, turning console key presses into held keys (a terminal sends no key-up, so a press is held briefly).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        private const float FrameTime = 1f / 60f;
        private const float KeyHoldTime = 0.15f;

        public static int Main(string[] args)
        {
            var scene = Scenes.First;
            var frames = -1;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--frames" && i + 1 < args.Length)
                {
                    frames = int.Parse(args[++i]);
                }
                else
                {
                    scene = args[i];
                }
            }

            ProjectSettings.Apply();
            Scenes.Register();
            SceneManager.LoadScene(scene);

            // Ctrl+C quits after the frame, as closing the player window does.
            var quit = false;
            Console.CancelKeyPress += (sender, e) => e.Cancel = quit = true;
            var heldUntil = new Dictionary<KeyCode, float>();
            var clock = Stopwatch.StartNew();
            for (var frame = 0; !quit && (frames < 0 || frame < frames); frame++)
            {
                ReadKeys(heldUntil);
                Engine.Step(FrameTime);
                var wait = TimeSpan.FromSeconds((frame + 1) * FrameTime) - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }

            // Quitting ends the scene's objects (OnDisable, OnDestroy), as Unity does.
            Engine.Reset();
            return 0;
        }

        private static void ReadKeys(Dictionary<KeyCode, float> heldUntil)
        {
            while (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                var key = ToKeyCode(Console.ReadKey(true).Key);
                if (key != KeyCode.None)
                {
                    heldUntil[key] = Time.unscaledTime + KeyHoldTime;
                    Input.HostSetKey(key, true);
                }
            }

            foreach (var pair in new List<KeyValuePair<KeyCode, float>>(heldUntil))
            {
                if (Time.unscaledTime >= pair.Value)
                {
                    heldUntil.Remove(pair.Key);
                    Input.HostSetKey(pair.Key, false);
                }
            }
        }

        private static KeyCode ToKeyCode(ConsoleKey key)
        {
            switch (key)
            {
                case ConsoleKey.Spacebar:
                    return KeyCode.Space;
                case ConsoleKey.Enter:
                    return KeyCode.Return;
                case ConsoleKey.OemPeriod:
                    return KeyCode.Period;
                default:
                    return Enum.TryParse(key.ToString(), out KeyCode code) ? code : KeyCode.None;
            }
        }
    }
}

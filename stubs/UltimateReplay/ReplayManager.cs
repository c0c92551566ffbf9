// Stand-in for UltimateReplay.ReplayManager, ReplayHandle and PlaybackOrigin (Ultimate Replay 2.0 package):
// records replay objects every fixed step and plays them back frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UltimateReplay.Core;
using UltimateReplay.Storage;
using UnityEngine;

namespace UltimateReplay
{
    /// <summary>
    /// Only End is declared in this stub, while the package's PlaybackOrigin also has Start and
    /// Current.
    /// </summary>
    public enum PlaybackOrigin
    {
        End
    }

    public struct ReplayHandle
    {
        internal int id;
    }

    public static class ReplayManager
    {
        private sealed class Operation
        {
            public bool playback;
            public ReplayStorageTarget storage;
            public ReplayScene scene;
            public float time;
            public bool firstStep = true;
            public bool restore;
            public readonly List<Action> endListeners = new List<Action>();
            public readonly List<(ReplayObject obj, ReplayObjectState state)> snapshot = new List<(ReplayObject, ReplayObjectState)>();
            public readonly List<(Rigidbody2D body, bool simulated)> bodies = new List<(Rigidbody2D, bool)>();
        }

        private static readonly Dictionary<int, Operation> operations = new Dictionary<int, Operation>();
        private static int nextId = 1;

        /// <summary>
        /// allowEmptyScene is ignored in this stub, so an empty scene is recorded anyway; the
        /// package refuses an empty scene when it is false.
        /// </summary>
        public static ReplayHandle BeginRecording(ReplayStorageTarget recordTarget, ReplayScene recordScene,
            bool cleanRecording = true, bool allowEmptyScene = false)
        {
            var op = new Operation { storage = recordTarget, scene = recordScene };
            if (cleanRecording)
                op.storage.Clear();
            return Add(op);
        }

        public static void StopRecording(ref ReplayHandle handle)
        {
            Stop(handle.id);
            handle = default;
        }

        public static ReplayHandle BeginPlayback(ReplayStorageTarget replaySource, ReplayScene playbackScene,
            bool allowEmptyScene = false, bool restoreReplayScene = true)
        {
            var op = new Operation
            {
                playback = true,
                storage = replaySource,
                scene = playbackScene,
                restore = restoreReplayScene
            };
            foreach (var o in op.scene.objects.Where(o => o != null))
            {
                if (restoreReplayScene)
                    op.snapshot.Add((o, ReplayObjectState.Of(o)));
                var body = o.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    op.bodies.Add((body, body.simulated));
                    body.simulated = false;
                }
            }
            return Add(op);
        }

        // From End (the game's origin), the offset counts back from the end of the recording, clamped to the recording.
        public static void SetPlaybackTime(ReplayHandle handle, float playbackTimeOffset, PlaybackOrigin origin)
        {
            if (!operations.TryGetValue(handle.id, out var op) || !op.playback)
                return;
            float duration = op.storage.Duration;
            op.time = Math.Clamp(duration - playbackTimeOffset, 0f, duration);
            op.firstStep = true;
        }

        public static void AddPlaybackEndListener(ReplayHandle handle, Action playbackEndCallback)
        {
            if (operations.TryGetValue(handle.id, out var op))
                op.endListeners.Add(playbackEndCallback);
        }

        public static bool IsReplaying(ReplayHandle handle) => operations.TryGetValue(handle.id, out var op) && op.playback;

        // Stops without calling the end listeners.
        public static void StopPlayback(ref ReplayHandle handle)
        {
            Stop(handle.id);
            handle = default;
        }

        // Playback instantiates nothing here (spawned objects stay in the scene), so no prefab is kept.
        public static void RegisterReplayPrefab(GameObject prefab)
        {
        }

        private static ReplayHandle Add(Operation op)
        {
            int id = nextId++;
            operations[id] = op;
            return new ReplayHandle { id = id };
        }

        internal static void Stop(int id)
        {
            if (!operations.TryGetValue(id, out var op))
                return;
            operations.Remove(id);
            foreach (var (body, simulated) in op.bodies)
            {
                if (body != null)
                    body.simulated = simulated;
            }
            foreach (var (obj, state) in op.snapshot)
            {
                if (obj != null)
                    state.ApplyTo(obj);
            }
        }

        internal static void RecordEvent(ReplayObject replayObject, Action replay)
        {
            foreach (var op in operations.Values)
            {
                if (!op.playback && op.scene.HasReplayObject(replayObject.ReplayIdentity))
                    op.storage.events.Add(new ReplayEvent { time = op.time, identity = replayObject.ReplayIdentity, replay = replay });
            }
        }

        internal static void HostFixedStep()
        {
            foreach (var op in operations.Values.Where(o => !o.playback))
            {
                var frame = new ReplayFrame { time = op.time };
                foreach (var o in op.scene.objects)
                {
                    if (o != null)
                        frame.states[o.ReplayIdentity] = ReplayObjectState.Of(o);
                }
                op.storage.frames.Add(frame);
                op.time += Time.fixedDeltaTime;
            }
        }

        internal static void HostUpdate(float deltaTime)
        {
            foreach (var (id, op) in operations.Where(p => p.Value.playback).ToList())
            {
                if (!operations.ContainsKey(id))
                    continue;
                float duration = op.storage.Duration;
                float from = op.time;
                bool first = op.firstStep;
                op.firstStep = false;
                op.time = Math.Min(from + deltaTime, duration);

                var frame = op.storage.FrameAt(op.time);
                if (frame != null)
                {
                    foreach (var o in op.scene.objects)
                    {
                        if (o != null && frame.states.TryGetValue(o.ReplayIdentity, out var state))
                            state.ApplyTo(o);
                    }
                }
                foreach (var e in op.storage.events.ToList())
                {
                    bool passed = (first ? e.time >= from : e.time > from) && e.time <= op.time;
                    var o = passed ? op.scene.Find(e.identity) : null;
                    if (o != null)
                        e.replay();
                }

                if (op.time >= duration && operations.ContainsKey(id))
                {
                    Stop(id);
                    foreach (var listener in op.endListeners.ToList())
                        listener();
                }
            }
        }

        internal static void HostReset()
        {
            operations.Clear();
        }
    }
}

// Stand-in for UltimateReplay.Storage's targets and stream types (Ultimate Replay 2.0 package): recordings kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using UltimateReplay.Core;
using UnityEngine;

namespace UltimateReplay.Storage
{
    public interface IReplayStreamSerialize
    {
        void OnReplayStreamSerialize(BinaryWriter writer);

        void OnReplayStreamDeserialize(BinaryReader reader);
    }

    // The stream header keeps the level as a number; no level is named here.
    public enum ReplayCompressionLevel : ushort
    {
    }

    // A recording: object states per recorded fixed step, and recorded events, each with its record time.
    public abstract class ReplayStorageTarget
    {
        internal readonly List<ReplayFrame> frames = new List<ReplayFrame>();
        internal readonly List<ReplayEvent> events = new List<ReplayEvent>();

        internal float Duration => frames.Count > 0 ? frames[frames.Count - 1].time : 0f;

        internal void Clear()
        {
            frames.Clear();
            events.Clear();
        }

        // The last frame recorded at or before the time.
        internal ReplayFrame FrameAt(float time)
        {
            ReplayFrame found = frames.Count > 0 ? frames[0] : null;
            foreach (var f in frames)
            {
                if (f.time > time)
                    break;
                found = f;
            }
            return found;
        }
    }

    public class ReplayMemoryTarget : ReplayStorageTarget
    {
        public ReplayMemoryTarget()
        {
        }
    }

    internal sealed class ReplayFrame
    {
        public float time;
        public readonly Dictionary<ReplayIdentity, ReplayObjectState> states = new Dictionary<ReplayIdentity, ReplayObjectState>();
    }

    internal struct ReplayObjectState
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public bool active;

        public static ReplayObjectState Of(ReplayObject o) => new ReplayObjectState
        {
            position = o.transform.position,
            rotation = o.transform.rotation,
            scale = o.transform.localScale,
            active = o.gameObject.activeSelf
        };

        public void ApplyTo(ReplayObject o)
        {
            o.transform.position = position;
            o.transform.rotation = rotation;
            o.transform.localScale = scale;
            if (o.gameObject.activeSelf != active)
                o.gameObject.SetActive(active);
        }
    }

    internal struct ReplayEvent
    {
        public float time;
        public ReplayIdentity identity;
        public Action replay;
    }
}

// Stand-in for UltimateReplay.Core's ReplayScene and ReplayIdentity (Ultimate Replay 2.0 package).
using System;
using System.Collections.Generic;

namespace UltimateReplay.Core
{
    // Identifies one ReplayObject; unique per object instance.
    public struct ReplayIdentity : IEquatable<ReplayIdentity>
    {
        public static readonly ushort byteSize = sizeof(ushort);

        private static ushort next;
        private ushort id;

        internal static ReplayIdentity Next()
        {
            if (++next == 0)
                next = 1;
            return new ReplayIdentity { id = next };
        }

        public bool Equals(ReplayIdentity other) => id == other.id;

        public override bool Equals(object obj) => obj is ReplayIdentity other && Equals(other);

        public override int GetHashCode() => id;
    }

    // The set of ReplayObjects that a recording or playback works on.
    public sealed class ReplayScene
    {
        internal readonly List<ReplayObject> objects = new List<ReplayObject>();

        public ReplayScene()
        {
        }

        public void AddReplayObject(ReplayObject replayObject)
        {
            if (replayObject != null && !objects.Contains(replayObject))
                objects.Add(replayObject);
        }

        public void RemoveReplayObject(ReplayObject replayObject)
        {
            objects.Remove(replayObject);
        }

        public bool HasReplayObject(ReplayIdentity replayIdentity) => Find(replayIdentity) is not null;

        internal ReplayObject Find(ReplayIdentity replayIdentity) =>
            objects.Find(o => o is not null && o.ReplayIdentity.Equals(replayIdentity));
    }
}

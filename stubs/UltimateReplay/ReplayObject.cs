// Stand-in for UltimateReplay.ReplayObject and ReplayTextSerializeAttribute (Ultimate Replay 2.0 package).
using System;
using UltimateReplay.Core;
using UnityEngine;

namespace UltimateReplay
{
    // Marks an object whose transform and active state are recorded and replayed.
    public class ReplayObject : MonoBehaviour
    {
        private readonly ReplayIdentity identity = ReplayIdentity.Next();

        public ReplayIdentity ReplayIdentity => identity;

        // Records an event at the current record time of every recording whose scene holds this object;
        // a playback whose scene holds this object calls replay when its playback time passes that time.
        public void RecordEvent(Action replay)
        {
            ReplayManager.RecordEvent(this, replay);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReplayTextSerializeAttribute : Attribute
    {
        public ReplayTextSerializeAttribute(string overrideName = null)
        {
        }
    }
}

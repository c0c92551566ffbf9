// Stand-in for UnityEngine.AnimationClip and AnimationEvent (Unity engine): a length and timed events, no curves.
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        // Settable here, as there are no curves for the length to come from.
        public float length { get; set; }

        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt) => events = events.Append(evt).ToArray();
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }

        public float floatParameter { get; set; }
    }
}

// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity engine): parameters, and clips that triggers start as the controller asset would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private sealed class Binding
        {
            public int trigger;
            public AnimationClip clip;
        }

        // What plays and what was set.
        private sealed class Runtime
        {
            public readonly HashSet<int> triggers = new HashSet<int>();
            public string state;
            public AnimationClip clip;
            public AnimationEvent[] events;
            public float time;
            public int nextEvent;
        }

        // The controller, copied to clones.
        private List<Binding> bindings = new List<Binding>();
        // Readonly, so a clone is not given a copy: it starts afresh, as a new animator does.
        private readonly Runtime current = new Runtime();
        // Whether it was updated last frame.
        private bool running;

        // A stable hash (FNV-1a), the same on every run; never 0, which stands for "no state".
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                    hash = (hash ^ c) * 16777619;
                return hash == 0 ? 1 : (int)hash;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id) => current.triggers.Add(id);

        public void ResetTrigger(int id) => current.triggers.Remove(id);

        // No transition here reads a bool or float parameter.
        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(current.state == null ? 0 : StringToHash(current.state));

        // Enters the state at once (no clip is bound to a state that the game plays by name). The layer is ignored (one layer).
        public void Play(string stateName, int layer, float normalizedTime) => Enter(current, stateName, null);

        // Back to the default state with triggers cleared.
        public void Rebind()
        {
            current.triggers.Clear();
            Enter(current, null, null);
        }

        // Takes set triggers (a bound one enters its state and starts its clip; others have no transition and are dropped),
        // then advances the clip, sending each event whose time is passed to this GameObject.
        public void Update(float deltaTime)
        {
            var run = current;
            var started = bindings.FirstOrDefault(b => run.triggers.Contains(b.trigger));
            run.triggers.Clear();
            if (started != null)
                Enter(run, started.clip.name, started.clip);

            var clip = run.clip;
            if (clip == null)
                return;
            run.time += deltaTime;
            // A message may re-enter this animator (a new Enter replaces the events array); then this pass stops.
            var events = run.events;
            while (run.events == events && run.nextEvent < events.Length && events[run.nextEvent].time <= run.time)
            {
                var animationEvent = events[run.nextEvent++];
                gameObject.SendMessage(animationEvent.functionName, animationEvent.floatParameter);
            }
            if (run.events == events && run.time >= clip.length)
                run.clip = null;
        }

        // Host only: as the controller asset would, lets the trigger (null: the entry state) enter a state
        // named as the clip that plays the clip.
        public void HostBindClip(string trigger, AnimationClip clip) =>
            bindings.Add(new Binding { trigger = trigger == null ? 0 : StringToHash(trigger), clip = clip });

        internal static void HostUpdateAll(float deltaTime)
        {
            foreach (var animator in Object.FindObjectsOfType<Animator>())
            {
                if (!animator.isActiveAndEnabled)
                {
                    animator.running = false;
                    continue;
                }

                // As Unity does when the object is enabled: an entry state (a clip bound to no trigger) starts over.
                var entry = animator.running ? null : animator.bindings.FirstOrDefault(b => b.trigger == 0);
                if (entry != null)
                    Enter(animator.current, entry.clip.name, entry.clip);
                animator.running = true;
                animator.Update(deltaTime);
            }
        }

        private static void Enter(Runtime run, string state, AnimationClip clip)
        {
            run.state = state;
            run.clip = clip;
            run.time = 0f;
            run.events = clip == null ? null : clip.events.OrderBy(e => e.time).ToArray();
            run.nextEvent = 0;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int stateHash;

        internal AnimatorStateInfo(int stateHash) => this.stateHash = stateHash;

        public bool IsName(string name) => stateHash != 0 && Animator.StringToHash(name) == stateHash;
    }
}

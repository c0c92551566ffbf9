// Stand-in for Rewired.Player (Rewired input package): action state of one player, computed each frame from its controllers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        internal readonly List<ActionElementMap> keyboardMaps = new List<ActionElementMap>();
        internal readonly List<Joystick> joysticks = new List<Joystick>();
        internal readonly bool hasKeyboard;
        internal Controller lastActive;
        private Dictionary<int, float> values = new Dictionary<int, float>();
        private Dictionary<int, float> previous = new Dictionary<int, float>();

        internal Player(int id, string name, bool hasKeyboard)
        {
            this.id = id;
            this.name = name;
            this.hasKeyboard = hasKeyboard;
            lastActive = hasKeyboard ? ReInput.keyboard : null;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public string name { get; }
        public bool isPlaying { get; set; }
        public ControllerHelper controllers { get; }

        // Host only: the last SetVibration call.
        public (int motorIndex, float motorLevel, float duration) HostLastVibration { get; private set; }

        public bool GetButton(int actionId) => Value(values, actionId) > 0.5f;
        public bool GetButtonDown(int actionId) => Value(values, actionId) > 0.5f && !(Value(previous, actionId) > 0.5f);
        public bool GetButtonUp(int actionId) => !(Value(values, actionId) > 0.5f) && Value(previous, actionId) > 0.5f;
        public bool GetNegativeButtonDown(int actionId) => Value(values, actionId) < -0.5f && !(Value(previous, actionId) < -0.5f);
        public float GetAxis(int actionId) => Value(values, actionId);

        public bool GetAnyButtonDown() => values.Keys.Any(a => GetButtonDown(a) || GetNegativeButtonDown(a));

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            // This only records the call and nothing vibrates, unlike Rewired, which sends the
            // vibration to the player's joysticks.
            HostLastVibration = (motorIndex, motorLevel, duration);
        }

        private static float Value(Dictionary<int, float> d, int actionId) => d.TryGetValue(actionId, out var v) ? v : 0f;

        /// <summary>
        /// Action values change only when the host calls this, whereas Rewired updates its players
        /// itself each frame; the swap keeps the last frame's values for the Down and Up checks.
        /// </summary>
        internal void HostUpdate()
        {
            (previous, values) = (values, previous);
            values.Clear();
            if (hasKeyboard)
            {
                foreach (var m in keyboardMaps)
                {
                    if (!Input.GetKey(m.keyCode) || !ModifierHeld(m.modifierKey1) || !ModifierHeld(m.modifierKey2) || !ModifierHeld(m.modifierKey3))
                        continue;
                    Add(m.actionId, m.positive ? 1f : -1f);
                    lastActive = ReInput.keyboard;
                }
            }
            foreach (var j in joysticks)
            {
                foreach (var m in j.maps)
                {
                    j.elementValues.TryGetValue(m.elementId, out var v);
                    if (v != 0f)
                        Add(m.actionId, m.positive ? v : -v);
                }
                if (j.elementValues.Values.Any(v => v != 0f))
                    lastActive = j;
            }
            foreach (var a in values.Keys.ToList())
                values[a] = Math.Clamp(values[a], -1f, 1f);
        }

        private void Add(int actionId, float v) => values[actionId] = Value(values, actionId) + v;

        private static bool ModifierHeld(ModifierKey key)
        {
            switch (key)
            {
                case ModifierKey.Control: return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
                case ModifierKey.Shift: return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                default: return true;
            }
        }

        internal void RemoveJoystick(Joystick joystick)
        {
            joysticks.Remove(joystick);
            if (lastActive == joystick)
                lastActive = hasKeyboard ? ReInput.keyboard : null;
        }

        public sealed class ControllerHelper
        {
            private readonly Player player;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public bool hasKeyboard => player.hasKeyboard;
            public Keyboard Keyboard => ReInput.keyboard;
            public int joystickCount => player.joysticks.Count;
            public IList<Joystick> Joysticks => player.joysticks.AsReadOnly();
            public MapHelper maps { get; }

            public Controller GetLastActiveController() => player.lastActive;

            public bool ContainsController(ControllerType controllerType, int controllerId)
            {
                if (controllerType == ControllerType.Keyboard)
                    return player.hasKeyboard && controllerId == ReInput.keyboard.id;
                return controllerType == ControllerType.Joystick && player.joysticks.Any(j => j.id == controllerId);
            }

            public sealed class MapHelper
            {
                private readonly Player player;

                internal MapHelper(Player player)
                {
                    this.player = player;
                }

                /// <summary>
                /// skipDisabledMaps is ignored here, because maps in this stub cannot be disabled.
                /// </summary>
                public IEnumerable<ActionElementMap> ButtonMapsWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps)
                {
                    var action = ReInput.mapping.GetAction(actionName);
                    if (action == null)
                        return Enumerable.Empty<ActionElementMap>();
                    if (controllerType == ControllerType.Keyboard)
                        return player.hasKeyboard ? player.keyboardMaps.Where(m => m.actionId == action.id).ToList() : new List<ActionElementMap>();
                    if (controllerType == ControllerType.Joystick)
                        return player.joysticks.SelectMany(j => j.maps).Where(m => m.actionId == action.id).ToList();
                    return Enumerable.Empty<ActionElementMap>();
                }

                /// <summary>
                /// skipDisabledMaps is ignored here as well.
                /// </summary>
                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    if (controller is Keyboard)
                        return player.hasKeyboard ? player.keyboardMaps.FirstOrDefault(m => m.actionId == actionId) : null;
                    return controller is Joystick j && player.joysticks.Contains(j) ? j.maps.FirstOrDefault(m => m.actionId == actionId) : null;
                }
            }
        }
    }
}

// Stand-in for Rewired.ReInput (Rewired input package): players, actions and controller events; the host declares them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly List<Player> playerList = new List<Player>();
        private static readonly List<InputAction> actionList = new List<InputAction>();
        private static readonly List<Joystick> joystickList = new List<Joystick>();
        private static readonly List<ControllerTemplate> templateList = new List<ControllerTemplate>();
        internal static readonly Keyboard keyboard = new Keyboard();

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public sealed class PlayerHelper
        {
            public IList<Player> Players => playerList.AsReadOnly();

            public Player GetPlayer(int playerId) => playerList.FirstOrDefault(p => p.id == playerId);

            public IList<Player> GetPlayers() => playerList.AsReadOnly();
        }

        public sealed class MappingHelper
        {
            public InputAction GetAction(int actionId) => actionList.FirstOrDefault(a => a.id == actionId);

            public InputAction GetAction(string actionName) => actionList.FirstOrDefault(a => a.name == actionName);
        }

        // Host only: declares an action.
        public static void HostAddAction(int id, string name, string descriptiveName)
        {
            actionList.Add(new InputAction(id, name, descriptiveName));
        }

        // Host only: adds a player; hasKeyboard assigns the (one) keyboard to it.
        public static Player HostAddPlayer(int id, string name, bool hasKeyboard)
        {
            var player = new Player(id, name, hasKeyboard);
            playerList.Add(player);
            return player;
        }

        // Host only: maps a key of the player's keyboard to an action (positive or negative side of an axis);
        // the modifier keys must be held too.
        public static void HostMapKey(int playerId, KeyCode key, int actionId, bool positive = true, params ModifierKey[] modifiers)
        {
            players.GetPlayer(playerId).keyboardMaps.Add(new ActionElementMap(actionId, key, modifiers, 0, positive));
        }

        // Host only: connects a joystick, assigns it to a player (none if playerId matches no player) and raises
        // ControllerConnectedEvent. Each element map sends the element's value (buttons 0/1, axes -1..1) to an action.
        public static Joystick HostConnectJoystick(int joystickId, string name, Guid hardwareTypeGuid, int playerId,
            params (int elementId, int actionId, bool positive)[] elementMaps)
        {
            var joystick = new Joystick(joystickId, name, hardwareTypeGuid);
            joystick.Templates = templateList.Where(t => t.hardwareTypeGuid == hardwareTypeGuid).ToArray();
            foreach (var m in elementMaps)
                joystick.maps.Add(new ActionElementMap(m.actionId, KeyCode.None, null, m.elementId, m.positive));
            joystickList.Add(joystick);
            players.GetPlayer(playerId)?.joysticks.Add(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystickId, ControllerType.Joystick));
            return joystick;
        }

        // Host only: joysticks of the hardware connected from now on implement the controller template; each element
        // of the hardware targets a template element (the whole axis or one side of it).
        public static void HostAddTemplate(Guid hardwareTypeGuid, Guid templateTypeGuid,
            params (int elementId, int templateElementId, AxisRange axisRange)[] elementTargets)
        {
            templateList.Add(new ControllerTemplate { hardwareTypeGuid = hardwareTypeGuid, typeGuid = templateTypeGuid, elementTargets = elementTargets });
        }

        // Host only: disconnects a joystick and raises ControllerDisconnectedEvent.
        public static void HostDisconnectJoystick(int joystickId)
        {
            var joystick = joystickList.FirstOrDefault(j => j.id == joystickId);
            if (joystick == null)
                return;
            joystickList.Remove(joystick);
            foreach (var p in playerList)
                p.RemoveJoystick(joystick);
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystickId, ControllerType.Joystick));
        }

        // Host only: sets a joystick element's value (button 0 or 1, axis -1..1); read at the next frame start.
        public static void HostSetJoystickElement(int joystickId, int elementId, float value)
        {
            joystickList.First(j => j.id == joystickId).elementValues[elementId] = value;
        }

        internal static void HostBeginFrame()
        {
            foreach (var p in playerList)
                p.HostUpdate();
        }

        internal static void HostReset()
        {
            playerList.Clear();
            actionList.Clear();
            joystickList.Clear();
            templateList.Clear();
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
        }
    }
}

// Stand-in for Rewired's controllers, element maps, templates and their enums (Rewired input package).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2
    }

    public enum ModifierKey
    {
        None,
        Control,
        Shift
    }

    public enum AxisRange
    {
        Full,
        Positive,
        Negative
    }

    public abstract class Controller
    {
        internal Controller(int id, ControllerType type, string name, Guid hardwareTypeGuid)
        {
            this.id = id;
            this.type = type;
            this.name = name;
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public int id { get; }
        public ControllerType type { get; }
        public string name { get; }
        public Guid hardwareTypeGuid { get; }

        // The templates that the host gave the controller's hardware (ReInput.HostAddTemplate).
        public IList<IControllerTemplate> Templates { get; internal set; } = Array.Empty<IControllerTemplate>();
        public int templateCount => Templates.Count;
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, ControllerType.Keyboard, "Keyboard", Guid.Empty)
        {
        }
    }

    public sealed class Joystick : Controller
    {
        internal readonly List<ActionElementMap> maps = new List<ActionElementMap>();
        /// <summary>
        /// Element values come from this dictionary, which Player.HostUpdate reads, rather than
        /// from a device.
        /// </summary>
        internal readonly Dictionary<int, float> elementValues = new Dictionary<int, float>();

        internal Joystick(int id, string name, Guid hardwareTypeGuid) : base(id, ControllerType.Joystick, name, hardwareTypeGuid)
        {
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        internal ControllerStatusChangedEventArgs(int controllerId, ControllerType controllerType)
        {
            this.controllerId = controllerId;
            this.controllerType = controllerType;
        }

        public int controllerId { get; }
        public ControllerType controllerType { get; }
    }

    public sealed class InputAction
    {
        internal InputAction(int id, string name, string descriptiveName)
        {
            this.id = id;
            this.name = name;
            this.descriptiveName = descriptiveName;
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; }
    }

    // One binding: a keyboard key (with modifiers) or a joystick element, to one side of an action.
    public class ActionElementMap
    {
        internal readonly int elementId;
        internal readonly bool positive;

        internal ActionElementMap(int actionId, KeyCode keyCode, ModifierKey[] modifiers, int elementId, bool positive)
        {
            this.actionId = actionId;
            this.keyCode = keyCode;
            modifierKey1 = modifiers != null && modifiers.Length > 0 ? modifiers[0] : ModifierKey.None;
            modifierKey2 = modifiers != null && modifiers.Length > 1 ? modifiers[1] : ModifierKey.None;
            modifierKey3 = modifiers != null && modifiers.Length > 2 ? modifiers[2] : ModifierKey.None;
            this.elementId = elementId;
            this.positive = positive;
        }

        public int actionId { get; }
        public KeyCode keyCode { get; }
        public ModifierKey modifierKey1 { get; }
        public ModifierKey modifierKey2 { get; }
        public ModifierKey modifierKey3 { get; }
    }

    public interface IControllerTemplate
    {
        Guid typeGuid { get; }

        int GetElementTargets(ControllerElementTarget target, IList<ControllerTemplateElementTarget> results);
    }

    public interface IControllerTemplateElement
    {
        int id { get; }
    }

    // A template that a joystick hardware implements: each of the hardware's elements targets a template element.
    internal sealed class ControllerTemplate : IControllerTemplate
    {
        internal Guid hardwareTypeGuid;
        internal (int elementId, int templateElementId, AxisRange axisRange)[] elementTargets;

        public Guid typeGuid { get; internal set; }

        public int GetElementTargets(ControllerElementTarget target, IList<ControllerTemplateElementTarget> results)
        {
            results.Clear();
            foreach (var t in elementTargets)
                if (t.elementId == target.map.elementId)
                    results.Add(new ControllerTemplateElementTarget(new TemplateElement { id = t.templateElementId }, t.axisRange));
            return results.Count;
        }

        private sealed class TemplateElement : IControllerTemplateElement
        {
            public int id { get; internal set; }
        }
    }

    public struct ControllerElementTarget
    {
        internal ActionElementMap map;

        public static implicit operator ControllerElementTarget(ActionElementMap actionElementMap) =>
            new ControllerElementTarget { map = actionElementMap };
    }

    public struct ControllerTemplateElementTarget
    {
        internal ControllerTemplateElementTarget(IControllerTemplateElement element, AxisRange axisRange)
        {
            this.element = element;
            this.axisRange = axisRange;
        }

        public IControllerTemplateElement element { get; }
        public AxisRange axisRange { get; }
    }
}

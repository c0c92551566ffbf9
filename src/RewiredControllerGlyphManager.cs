/*
 * Turns a Rewired player's action into something to display: a key-name string for the keyboard,
 * or a Sprite from inspector-filled tables. Both public methods use the player's last active
 * controller, falling back to the first joystick and then the keyboard. Sprite lookup goes from
 * the manager to an entry (the first keyboard entry, or a joystick entry matched by hardware
 * GUID), then to the GlyphEntry whose elementIdentifierName equals the action name, then to a
 * sprite chosen by axis range. Missing tables or unmatched names give null.
 */
using System;
using System.Linq;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;

public class RewiredControllerGlyphManager : SingletonBehaviour<RewiredControllerGlyphManager>
{
    [SerializeField]
    private ControllerEntry[] controllers;

    public HardwareJoystickMap DefaultJoystick;

    [SerializeField]
    private KeyboardEntry[] keyboards;

    public string GetCurrentKeyboardButtonForAction(Player p, string actionName)
    {
        // Fallback order when nothing has been used yet: first joystick, then keyboard.
        var currentController = p.controllers.GetLastActiveController();
        if (currentController == null)
        {
            if (p.controllers.joystickCount > 0)
            {
                currentController = p.controllers.Joysticks[0];
            }
            else
            {
                currentController = p.controllers.Keyboard;
            }
        }

        // Any controller other than the keyboard gets an empty string.
        if (currentController.type != ControllerType.Keyboard)
        {
            return string.Empty;
        }

        // Returns the first usable binding from the player's keyboard button maps; bindings whose
        // action cannot be found or that have no key code are skipped.
        var actionElementMaps = p.controllers.maps.ButtonMapsWithAction(ControllerType.Keyboard, actionName, true);
        foreach (var actionElementMap in actionElementMaps)
        {
            var action = ReInput.mapping.GetAction(actionElementMap.actionId);
            if (action == null)
            {
                continue;
            }

            if (actionElementMap.keyCode == KeyCode.None)
            {
                continue;
            }

            // Key and modifiers print by enum name, and "Keypad" is shortened; KeyCode.Keypad5
            // with Shift as modifierKey1 gives "KP5 + Shift".
            var str = actionElementMap.keyCode.ToString();
            if (actionElementMap.modifierKey1 != ModifierKey.None)
            {
                str = str + " + " + actionElementMap.modifierKey1;
            }

            if (actionElementMap.modifierKey2 != ModifierKey.None)
            {
                str = str + " + " + actionElementMap.modifierKey2;
            }

            if (actionElementMap.modifierKey3 != ModifierKey.None)
            {
                str = str + " + " + actionElementMap.modifierKey3;
            }

            if (str.Contains("Keypad"))
            {
                str = str.Replace("Keypad", "KP");
            }

            return str;
        }

        // No usable keyboard binding also gives an empty string.
        return string.Empty;
    }

    public Sprite GetCurrentGlyphForAction(Player p, string actionName)
    {
        var currentController = p.controllers.GetLastActiveController();

        if (currentController == null)
        {
            if (p.controllers.joystickCount > 0)
            {
                currentController = p.controllers.Joysticks[0];
            }
            else
            {
                currentController = p.controllers.Keyboard;
            }
        }

        switch (currentController.type)
        {
            case ControllerType.Keyboard:
                return GetKeyboardGlyph(p.name, actionName, AxisRange.Full);
            case ControllerType.Mouse:
                currentController = p.controllers.Keyboard;
                // This lookup goes through the controllers table keyed by the keyboard's hardware
                // GUID, so a sprite comes back only if an entry there matches that GUID.
                return GetGlyph(currentController.hardwareTypeGuid, actionName, AxisRange.Full); // Get mouse glyphs from keyboard list
            case ControllerType.Joystick:
                return GetGlyph(currentController.hardwareTypeGuid, actionName, AxisRange.Full);
            default:
                // Controller types other than keyboard, mouse and joystick throw.
                throw new ArgumentOutOfRangeException();
        }
    }

    private Sprite GetKeyboardGlyph(string playerName, string elementIdentifierName, AxisRange axisRange)
    {
        if (keyboards == null)
        {
            return null;
        }

        for (var i = 0; i < keyboards.Length; i++)
        {
            if (keyboards[i] == null)
            {
                continue;
            }

            // The first non-null keyboard entry decides, whatever the player; if it has no match
            // the result is null and later entries are never checked.
            return keyboards[i].GetGlyph(elementIdentifierName, axisRange);
        }

        return null;
    }

    private Sprite GetGlyph(Guid joystickGuid, string elementIdentifierName, AxisRange axisRange)
    {
        if (controllers == null)
        {
            return null;
        }

        for (var i = 0; i < controllers.Length; i++)
        {
            // An entry matches only when its HardwareJoystickMap's Guid equals the controller's
            // hardware type GUID.
            if (controllers[i] == null || controllers[i].joystick == null || controllers[i].joystick.Guid != joystickGuid)
            {
                continue;
            }

            // The first matching entry wins, even if its own lookup returns null.
            return controllers[i].GetGlyph(elementIdentifierName, axisRange);
        }

        return null;
    }

    [Serializable]
    private class KeyboardEntry
    {
        public string name;
        public GlyphEntry[] glyphs;

        public Sprite GetGlyph(string elementIdentifierName, AxisRange axisRange)
        {
            if (glyphs == null)
            {
                return null;
            }

            for (var i = 0; i < glyphs.Length; i++)
            {
                // Names are compared with exact, case-sensitive string equality.
                if (glyphs[i] == null || glyphs[i].elementIdentifierName != elementIdentifierName)
                {
                    continue;
                }

                return glyphs[i].GetGlyph(axisRange);
            }

            return null;
        }
    }

    [Serializable]
    private class ControllerEntry
    {
        public string name;
        public HardwareJoystickMap joystick;
        public GlyphEntry[] glyphs;

        public Sprite GetGlyph(string elementIdentifierName, AxisRange axisRange)
        {
            if (glyphs == null)
            {
                return null;
            }

            for (var i = 0; i < glyphs.Length; i++)
            {
                if (glyphs[i] == null || glyphs[i].elementIdentifierName != elementIdentifierName)
                {
                    continue;
                }

                return glyphs[i].GetGlyph(axisRange);
            }

            return null;
        }
    }

    [Serializable]
    private class GlyphEntry
    {
        public string elementIdentifierName;

        public Sprite glyph;

        public Sprite glyphPos;

        public Sprite glyphNeg;

        public Sprite GetGlyph(AxisRange axisRange)
        {
            switch (axisRange)
            {
                case AxisRange.Full:
                    return glyph;
                case AxisRange.Positive:
                    // Positive and Negative fall back to the full glyph when their own sprite is
                    // unset; callers here always pass Full.
                    return glyphPos != null ? glyphPos : glyph;
                case AxisRange.Negative:
                    return glyphNeg != null ? glyphNeg : glyph;
                default:
                    return null;
            }
        }
    }
}

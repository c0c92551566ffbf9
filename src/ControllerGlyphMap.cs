/*
 * Draws, on every OnGUI pass, an on-screen glyph and the descriptive name of one named action, for
 * player 0's last active controller. If no controller is active, it uses the first joystick, or
 * the keyboard when there is none. The action's first element map on that controller is turned
 * into targets on the controller's first template. The first target's element and axis range then
 * go to the static ControllerTemplateGlyphs lookup, and any missing step draws nothing.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using Rewired.Data.Mapping;

public class ControllerGlyphMap : MonoBehaviour {


    public class ShowControllerTemplateGlyphs : MonoBehaviour {

        public string showGlyphHelpForAction;

        /// <summary>
        /// Reused on every call as the output list for GetElementTargets, so drawing does not
        /// create a new list each time.
        /// </summary>
        private List<ControllerTemplateElementTarget> _tempTemplateElementTargets = new List<ControllerTemplateElementTarget>();

        /// <summary>
        /// Unity can call OnGUI several times per frame, once for each GUI event, so the whole
        /// lookup repeats on each call.
        /// </summary>
        private void OnGUI() {
            ShowGlyphs();
        }


        private void ShowGlyphs() {

            var player = ReInput.players.GetPlayer(0);
            var controller = player.controllers.GetLastActiveController();

            if (controller == null) {
                if (player.controllers.joystickCount > 0)
                    controller = player.controllers.Joysticks[0];
                else
                    controller = player.controllers.Keyboard;
            }


            // An empty or unknown action name draws nothing.
            if (!string.IsNullOrEmpty(showGlyphHelpForAction)) {
                var action = ReInput.mapping.GetAction(showGlyphHelpForAction);
                if (action != null) {
                    ShowGlyphHelp(player, controller, action);
                }
            }
        }


        private void ShowGlyphHelp(Player p, Controller controller, InputAction action) {

            if (p == null || controller == null || action == null)
                return;

            var actionMap = p.controllers.maps.GetFirstElementMapWithAction(controller, action.id, true);
            if (actionMap == null)
                return;

            if (controller.templateCount == 0)
                return;

            // Only the first template is looked at, even when the controller has several.
            var template = controller.Templates[0];

            var numTargets = template.GetElementTargets(actionMap, _tempTemplateElementTargets);
            if (numTargets == 0)
                return;

            // Only the first target is drawn. If the action is bound to two elements, the second
            // is ignored.
            var target = _tempTemplateElementTargets[0];

            Sprite glyph = ControllerTemplateGlyphs.GetGlyph(template.typeGuid, target.element.id, target.axisRange);

            if (glyph == null)
                return;

            // The glyph is drawn at its native texture-rect size from y 30. The label sits 20
            // pixels below it: a 64-pixel glyph puts the label at y 114.
            Rect rect = new Rect(0, 30, glyph.textureRect.width, glyph.textureRect.height);

            GUI.Label(new Rect(rect.x, rect.y + rect.height + 20, rect.width, rect.height), action.descriptiveName);

            GUI.DrawTexture(rect, glyph.texture);
        }
    }
}

/*
 * Serialized table that maps controller templates to glyph sprites for each element. Other scripts
 * read it through a static GetGlyph, which uses the instance set in Awake. A lookup first finds
 * the template whose Guid matches, then the element id inside that entry, and then the axis range
 * picks the full, positive or negative sprite. Null entries are skipped, and any miss returns
 * null.
 */
using Rewired;
using Rewired.Data.Mapping;
using System;
using UnityEngine;


public class ControllerTemplateGlyphs : MonoBehaviour {

    [Serializable]
    private class ControllerTemplateEntry {
        public string name;

        public HardwareControllerTemplateMap template;
        public GlyphEntry[] glyphs;

        /// <summary>
        /// The first entry with a matching element id wins, and later duplicates are never reached.
        /// </summary>
        public Sprite GetGlyph(int elementIdentifierId, AxisRange axisRange) {

            if (glyphs == null) {
                return null;
            }

            for (int i = 0; i < glyphs.Length; i++) {

                if (glyphs[i] == null)
                    continue;

                if (glyphs[i].elementIdentifierId == elementIdentifierId) {
                    return glyphs[i].GetGlyph(axisRange);
                }
            }

            return null;
        }
    }

    [Serializable]
    private class GlyphEntry {

        public int elementIdentifierId;
        public Sprite glyph;
        public Sprite glyphPos;
        public Sprite glyphNeg;

        /// <summary>
        /// Positive and Negative fall back to the full glyph when their own sprite is unset. Full
        /// has no fallback.
        /// </summary>
        public Sprite GetGlyph(AxisRange axisRange) {

            switch (axisRange) {

                case AxisRange.Full:
                    return glyph;
                case AxisRange.Positive:
                    return glyphPos != null ? glyphPos : glyph;
                case AxisRange.Negative:
                    return glyphNeg != null ? glyphNeg : glyph;
                // Any other axis range value returns null.
                default:
                    return null;
            }
                
        }
    }

    [SerializeField]
    private ControllerTemplateEntry[] templates;


    /// <summary>
    /// If several components exist, the last one to run Awake replaces the earlier ones. Before any
    /// Awake runs, lookups return null.
    /// </summary>
    private static ControllerTemplateGlyphs Instance;
    void Awake() {
        Instance = this;
    }

    public static Sprite GetGlyph(Guid templateGuid, int elementIdentifierId, AxisRange axisRange) {
        if (Instance == null)
            return null;

        if (Instance.templates == null) {
            return null;
        }

        for (int i = 0; i < Instance.templates.Length; i++) {

            if (Instance.templates[i] == null || Instance.templates[i].template == null)
                continue;
            

            // The first template with a matching Guid ends the search, even when its element
            // lookup returns null.
            if (Instance.templates[i].template.Guid == templateGuid) {
                return Instance.templates[i].GetGlyph(elementIdentifierId, axisRange);
            }
        }

        return null;
    }
}

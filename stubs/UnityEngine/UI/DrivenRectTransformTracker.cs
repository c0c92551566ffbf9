// Stand-in for UnityEngine.DrivenRectTransformTracker and DrivenTransformProperties (Unity engine): which RectTransform values a layout drives.
using System;

namespace UnityEngine
{
    [Flags]
    public enum DrivenTransformProperties
    {
        AnchoredPositionX = 1 << 1,
        AnchoredPositionY = 1 << 2,
        AnchorMinX = 1 << 8,
        AnchorMinY = 1 << 9,
        AnchorMaxX = 1 << 10,
        AnchorMaxY = 1 << 11,
        SizeDeltaX = 1 << 12,
        SizeDeltaY = 1 << 13,
        AnchoredPosition = AnchoredPositionX | AnchoredPositionY,
        Anchors = AnchorMinX | AnchorMinY | AnchorMaxX | AnchorMaxY,
        SizeDelta = SizeDeltaX | SizeDeltaY
    }

    // Unity uses the record only in the editor (driven fields are greyed out); in a player, as here,
    // Add and Clear change nothing.
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }

        public void Clear()
        {
        }
    }
}

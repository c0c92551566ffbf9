// Stand-in for UnityEngine.UI.LayoutGroup (Unity UI package): padding, the active child rects, and the layout passes run when enabled.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        protected DrivenRectTransformTracker m_Tracker;
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }

        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren => m_RectChildren;

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            m_RectChildren.AddRange(ActiveChildren());
        }

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        // Only upper-left child alignment is modelled, so the content starts right at the padding.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            return axis == 0 ? padding.left : padding.top;
        }

        protected virtual void OnEnable()
        {
            // Runs the passes at once and only on enable; Unity marks the group dirty, and its
            // layout system reruns them after later changes too.
            Rebuild();
        }

        protected virtual void OnDisable()
        {
            m_Tracker.Clear();
        }

        private void Rebuild()
        {
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            SetLayoutVertical();
        }

        private List<RectTransform> ActiveChildren()
        {
            var children = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                // Unity also skips children whose layout element has ignoreLayout set.
                if (transform.GetChild(i) is RectTransform child && child.gameObject.activeInHierarchy)
                    children.Add(child);
            }
            return children;
        }
    }
}

// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity UI package): the grid settings; cells are placed by the game's CustomGridLayoutGroup.
using UnityEngine;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0 }

        public enum Axis { Horizontal = 0 }

        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] private Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] private Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner
        {
            get => m_StartCorner;
            set => m_StartCorner = value;
        }

        public Axis startAxis
        {
            get => m_StartAxis;
            set => m_StartAxis = value;
        }

        public Vector2 cellSize
        {
            get => m_CellSize;
            set => m_CellSize = value;
        }

        public Vector2 spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        // The horizontal pass gives every child upper-left anchors and the cell size.
        public override void SetLayoutHorizontal()
        {
            foreach (RectTransform child in rectChildren)
            {
                m_Tracker.Add(this, child,
                    DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.SizeDelta);
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                child.sizeDelta = m_CellSize;
            }
        }

        // Placing the cells is left to the subclass: the game's only grid, CustomGridLayoutGroup,
        // overrides this pass and places them itself.
        public override void SetLayoutVertical()
        {
        }
    }
}

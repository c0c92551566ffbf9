// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package) with a small input module: selection, move and submit from Rewired player 0.
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private const int UIHorizontalAction = 8;
        private const int UIVerticalAction = 9;
        private const int UISubmitAction = 10;
        // Positions closer than this along an axis count as level.
        private const float Level = 0.01f;

        private GameObject m_CurrentSelected;
        private bool m_Selecting;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_Selecting;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected)
                return;

            m_Selecting = true;
            try
            {
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.selectHandler);
            }
            finally
            {
                m_Selecting = false;
            }
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            if (current == this)
                current = null;
        }

        protected virtual void OnDestroy()
        {
            if (current == this)
                current = null;
        }

        // The input module: a move (sent to the selected object's move handlers, then navigating) or,
        // when there was none, a submit to the selected object.
        protected virtual void Update()
        {
            if (current != this)
                return;
            Player player = ReInput.players?.GetPlayer(0);
            if (player == null)
                return;

            MoveDirection direction = MoveDirection.None;
            if (player.GetButtonDown(UIVerticalAction))
                direction = MoveDirection.Up;
            else if (player.GetNegativeButtonDown(UIVerticalAction))
                direction = MoveDirection.Down;
            else if (player.GetButtonDown(UIHorizontalAction))
                direction = MoveDirection.Right;
            else if (player.GetNegativeButtonDown(UIHorizontalAction))
                direction = MoveDirection.Left;

            if (direction != MoveDirection.None && m_CurrentSelected != null)
            {
                Move(direction);
                return;
            }

            if (player.GetButtonDown(UISubmitAction) && m_CurrentSelected != null)
                ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
        }

        private void Move(MoveDirection direction)
        {
            GameObject selected = m_CurrentSelected;
            ExecuteEvents.Execute(selected, new AxisEventData(this) { moveDir = direction }, ExecuteEvents.moveHandler);
            // A move handler that selected something else has done the navigation itself.
            if (m_CurrentSelected != selected || selected == null)
                return;

            Selectable from = selected.GetComponent<Selectable>();
            if (from == null)
                return;
            Selectable next = FindSelectable(from, direction);
            if (next != null)
                next.Select();
        }

        // As Unity's Selectable.FindSelectable: of the active interactable Selectables on the side of direction, the one
        // with the highest (offset along the direction) / (squared distance), so near and aligned wins.
        private static Selectable FindSelectable(Selectable from, MoveDirection direction)
        {
            Vector3 origin = from.transform.position;
            Vector3 dir = direction == MoveDirection.Up ? Vector3.up : direction == MoveDirection.Down ? Vector3.down
                : direction == MoveDirection.Right ? Vector3.right : Vector3.left;

            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable candidate in FindObjectsOfType<Selectable>())
            {
                if (candidate == from || !candidate.isActiveAndEnabled || !candidate.interactable)
                    continue;
                Vector3 offset = candidate.transform.position - origin;
                float along = Vector3.Dot(dir, offset);
                if (along <= Level)
                    continue;
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    best = candidate;
                    bestScore = score;
                }
            }
            return best;
        }
    }
}

// Stand-in for the UnityEngine.EventSystems event data classes (Unity UI package): AbstractEventData, BaseEventData, AxisEventData, PointerEventData.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system is ignored in this stub; Unity's BaseEventData keeps it for
        /// selectedObject and currentInputModule.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class AxisEventData : BaseEventData
    {
        public MoveDirection moveDir { get; set; } = MoveDirection.None;

        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}

// Stand-in for UnityEngine.EventSystems.ExecuteEvents (Unity UI package): sends an event to the handler components of one GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, data) => handler.OnSubmit(data);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (handler, data) => handler.OnSelect(data);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (handler, data) => handler.OnMove((AxisEventData)data);

        // Calls the functor on every component of target that implements T and is active and enabled
        // (as Unity does); returns whether there was any.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
                return false;

            var handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is not T handler)
                    continue;
                if (component is Behaviour behaviour && !behaviour.isActiveAndEnabled)
                    continue;
                handlers.Add(handler);
            }

            foreach (T handler in handlers)
                functor(handler, eventData);
            return handlers.Count > 0;
        }
    }
}

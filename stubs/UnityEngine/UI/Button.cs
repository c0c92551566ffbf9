// Stand-in for UnityEngine.UI.Button (Unity UI package): onClick, invoked on submit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Not serialized: a clone starts with no runtime listeners, as in Unity.
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable)
                return;
            m_OnClick.Invoke();
        }
    }
}

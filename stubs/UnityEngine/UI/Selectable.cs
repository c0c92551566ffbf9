// Stand-in for UnityEngine.UI.Selectable (Unity UI package): interactable flag, animator, selection through EventSystem.current.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            // Only stores; Unity also deselects it when disabled and updates transitions.
            set => m_Interactable = value;
        }

        public Animator animator => GetComponent<Animator>();

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}

// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI package): hold their values, nothing is drawn.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}

// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI package): a marker component on canvases; there is no pointer raycasting.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}

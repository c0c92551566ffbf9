// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI package): the base of the UI components.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

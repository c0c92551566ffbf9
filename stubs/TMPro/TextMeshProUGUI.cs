// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro): the UI text component, a Behaviour that the game enables and
// disables; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
    }
}

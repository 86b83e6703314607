// Stand-in for the TextMesh Pro package, not the package itself: a text component that draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}

// Stand-in for TextMesh Pro (Unity's text package): a text with a colour, not drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text;
    }
}

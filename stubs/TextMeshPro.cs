// Stand-in for TextMeshPro, not TextMeshPro: text components that hold their text and draw nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text;
    }
}

// Stand-in for TextMesh Pro (TMPro): a text component with its text and alpha.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;

        public float alpha { get; set; } = 1f;
    }
}

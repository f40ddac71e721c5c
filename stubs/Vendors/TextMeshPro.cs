// Stand-in for TextMeshPro (TMPro): the text components hold what the game sets on them; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    /// <summary>UI text on a Canvas; its colour comes from Graphic.</summary>
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] private string m_text = "";
        public string text { get { return m_text; } set { m_text = value; } }
    }

    /// <summary>Text in the world (Benchmark03's labels).</summary>
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
        public TextAlignmentOptions alignment;
        public float fontSize;
        public Color color = Color.white;
    }
}

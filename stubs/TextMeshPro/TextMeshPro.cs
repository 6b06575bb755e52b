// Stand-in for TMPro (TextMeshPro): text components that keep their text, font and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        /// <summary>
        /// Only stores the asset; the TextMeshPro property also marks the text so its layout and
        /// mesh are rebuilt.
        /// </summary>
        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set => m_fontAsset = value;
        }

        public virtual Material fontSharedMaterial
        {
            get => m_sharedMaterial;
            set => m_sharedMaterial = value;
        }

        public float alpha
        {
            get => color.a;
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

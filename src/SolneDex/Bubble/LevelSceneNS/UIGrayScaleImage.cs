using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS
{
    /// <summary>
    /// Greys the Image on this object: level 0 keeps its own colour, 1 is fully grey.
    /// </summary>
    public class UIGrayScaleImage : MonoBehaviour
    {
        private Image m_image;
        private Color m_color;

        public void SetLevel(float level)
        {
            if (m_image == null)
            {
                m_image = GetComponent<Image>();
                m_color = m_image.color;
            }
            float gray = m_color.r * 0.299f + m_color.g * 0.587f + m_color.b * 0.114f;
            m_image.color = new Color(
                m_color.r + (gray - m_color.r) * level,
                m_color.g + (gray - m_color.g) * level,
                m_color.b + (gray - m_color.b) * level,
                m_color.a);
        }
    }
}

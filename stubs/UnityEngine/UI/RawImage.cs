// Stand-in for Unity's RawImage: its texture, held.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }

        /// <summary>
        /// Unity scales these by uvRect; this stub doesn't.
        /// </summary>
        public override void SetNativeSize()
        {
            if (m_Texture == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }
}

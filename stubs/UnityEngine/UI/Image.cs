// Stand-in for Unity's Image: its sprite, fill amount and settings, held.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_PreserveAspect;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }

        /// <summary>
        /// Uses the sprite's pixel size as is; Unity divides it by the image's pixelsPerUnit.
        /// </summary>
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }
}

// Stand-in for Unity's ContentSizeFitter: its settings, held (nothing is resized).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
        public virtual void SetLayoutVertical() { }
    }
}

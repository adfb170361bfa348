/*
 * Seat chair view: Init finds the chair object for a seat index by scene path, moves this
 * component under it and caches its "Normal" and "Blur" children. The show methods toggle those
 * children, so when both exist exactly one is active. If the chair or a child is missing, that
 * part is silently skipped.
 */
using UnityEngine;

namespace VELLAVO.Basement
{
    // 座位的椅子：有人坐时正常显示，空座时虚化显示
    public class AKChairView : MonoBehaviour
    {
        private const string C_PATH_CHAIR = "MainView/ModelRoot/Chair/Chair_{0}";

        private GameObject _objNormal;
        private GameObject _objBlur;

        public void Init(int seatIndex)
        {
            GameObject objChair = GameObject.Find(string.Format(C_PATH_CHAIR, seatIndex));
            if (null != objChair)
            {
                // Passing false keeps this object's local transform values rather than its world
                // position.
                transform.SetParent(objChair.transform, false);
                Transform tfNormal = objChair.transform.Find("Normal");
                Transform tfBlur = objChair.transform.Find("Blur");
                _objNormal = null != tfNormal ? tfNormal.gameObject : null;
                _objBlur = null != tfBlur ? tfBlur.gameObject : null;
            }
        }

        public void ShowNormalStyle()
        {
            SetStyle(true);
        }

        public void ShowBlurStyle()
        {
            SetStyle(false);
        }

        private void SetStyle(bool bNormal)
        {
            if (null != _objNormal)
            {
                _objNormal.SetActive(bNormal);
            }
            if (null != _objBlur)
            {
                _objBlur.SetActive(!bNormal);
            }
        }
    }
}

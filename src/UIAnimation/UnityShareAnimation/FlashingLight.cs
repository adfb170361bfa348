/*
 * Blinks a light by swapping which of two objects, onParent and offParent, is active. Start
 * schedules SwitchLight immediately and then every _intervals seconds. The interval is read only
 * once, so changing it later has no effect on the running repeat.
 */
using UnityEngine;

using DG.Tweening;





namespace VELLAVO.Common
{
    public class FlashingLight : MonoBehaviour
    {
        public float _intervals = 1f;
        /// <summary>
        /// Starts true, so the first switch hides onParent and shows offParent regardless of their
        /// initial active states.
        /// </summary>
        private bool _isOn = true;
        public GameObject onParent;
        public GameObject offParent;

        // Start is called before the first frame update
        void Start()
        {
            InvokeRepeating("SwitchLight", 0f, _intervals);
        }

        private void SwitchLight()
        {
            if (_isOn == true)
            {
                onParent.SetActive(false);
                offParent.SetActive(true);
                _isOn = false;
            }
            else
            {
                onParent.SetActive(true);
                offParent.SetActive(false);
                _isOn = true;
            }
        }
    }
}

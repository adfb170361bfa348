/*
 * Spins this UI element around its own Z axis by a fixed angle every frame.
 */
using UnityEngine;

namespace VELLAVO.Common
{
    public class RotationAnimation : MonoBehaviour
    {
        public float _angle = 10f;

        private RectTransform _rectTrans;

        void Start()
        {
            _rectTrans = gameObject.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            // The step is applied per frame and is not scaled by deltaTime, so the speed follows
            // the frame rate: 10 degrees at 60 fps is 600 degrees per second.
            _rectTrans.Rotate(Vector3.forward * _angle, Space.Self);
        }
    }
}

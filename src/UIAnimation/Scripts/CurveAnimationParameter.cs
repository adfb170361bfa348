/*
 * Holds an inspector-set animation curve and duration as serialized data, with no logic of its
 * own.
 */
using UnityEngine;

namespace VELLAVO.Common
{
    [System.Serializable]
    public class CurveAnimationParameter : MonoBehaviour
    {
        public AnimationCurve _animationCurve;
        public float _durationTime;
    }
}

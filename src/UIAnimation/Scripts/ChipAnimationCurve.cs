/*
 * Stores an animation curve and a duration set in the inspector; it has no behavior of its own.
 */
using UnityEngine;

namespace VELLAVO.Common
{
    public class ChipAnimationCurve : MonoBehaviour
    {
        public AnimationCurve animationCurve;
        public float durationTime;
    }
}

// Stand-in for DOTween's DOTweenComponent: the hidden object whose Update advances every tween.
using System.Collections;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update();
        }

        internal IEnumerator WaitForCompletion(Tween t)
        {
            while (t._active && !t._isComplete) yield return null;
        }
    }
}

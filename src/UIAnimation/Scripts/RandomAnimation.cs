/*
 * Replays the Animation component on this object forever. Each cycle waits a random delay between
 * _minTime and _maxTime, plays the clip, and then waits for the clip's length before drawing the
 * next delay.
 */
using System.Collections;
using UnityEngine;

namespace VELLAVO.Common
{
    public class RandomAnimation : MonoBehaviour
    {
        public float _minTime;
        public float _maxTime;

        private Animation _animation;

        void Start()
        {
            _animation = gameObject.GetComponent<Animation>();
            StartCoroutine(PlayRandomAnimation());
        }

        private IEnumerator PlayRandomAnimation()
        {
            // The first delay is drawn before the loop, and later delays are drawn after each
            // play; float Random.Range can return either bound.
            float randomTime = Random.Range(_minTime, _maxTime);
            while (true)
            {
                yield return Yielders.GetWaitForSeconds(randomTime);

                _animation.Play();

                yield return Yielders.GetWaitForSeconds(_animation.clip.length);

                randomTime = Random.Range(_minTime, _maxTime);
                // Adds one extra frame between the end of the clip and the start of the next
                // delay.
                yield return null;
            }
        }
    }
}

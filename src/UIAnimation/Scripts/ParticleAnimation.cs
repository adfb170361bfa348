/*
 * Wraps the ParticleSystem on the same object so callers can start and stop it without touching
 * the system directly. Awake caches the component, and Play and Stop then use it without a null
 * check.
 */
using UnityEngine;

namespace VELLAVO.Common
{
    public class ParticleAnimation : MonoBehaviour
    {
        private ParticleSystem _particleSys;

        void Awake()
        {
            _particleSys = gameObject.GetComponent<ParticleSystem>();
        }

        public void Play()
        {
            _particleSys.Play();
        }

        public void Stop()
        {
            // Stop is only issued while the system is playing; otherwise the call does nothing.
            if (_particleSys.isPlaying)
            {
                _particleSys.Stop();
            }
        }

    }
}

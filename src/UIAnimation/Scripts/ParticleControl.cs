/*
 * Exposes a parameterless Play and Stop method for each of the first five entries of an
 * inspector-filled list of ParticleAnimation components, so each effect can be triggered without
 * passing an index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Common
{
    public class ParticleControl : MonoBehaviour
    {
        /// <summary>
        /// Each numbered method indexes this list directly, so the list must be long enough: Play4
        /// needs at least five entries, or the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public List<ParticleAnimation> _paticleList = new List<ParticleAnimation>();

        public void Play0()
        {
            _paticleList[0].Play();
        }

        public void Stop0()
        {
            _paticleList[0].Stop();
        }

        public void Play1()
        {
            _paticleList[1].Play();
        }

        public void Stop1()
        {
            _paticleList[1].Stop();
        }

        public void Play2()
        {
            _paticleList[2].Play();
        }

        public void Stop2()
        {
            _paticleList[2].Stop();
        }

        public void Play3()
        {
            _paticleList[3].Play();
        }

        public void Stop3()
        {
            _paticleList[3].Stop();
        }

        public void Play4()
        {
            _paticleList[4].Play();
        }

        public void Stop4()
        {
            _paticleList[4].Stop();
        }
    }
}

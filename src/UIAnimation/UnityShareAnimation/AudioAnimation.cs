/*
 * Gives five inspector-assigned AudioSources each a parameterless play and stop method. Each play
 * method first reads the SoundManager singleton's _actionSoundOpen flag and does nothing when it
 * is off. The stop methods always stop, so a sound started before the setting was turned off can
 * still be stopped.
 */
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
    public class AudioAnimation : MonoBehaviour
    {
        public AudioSource audio1;
        public AudioSource audio2;
        public AudioSource audio3;
        public AudioSource audio4;
        public AudioSource audio5;

        /// <summary>
        /// AudioSource.Play restarts the clip from the beginning if it is already playing.
        /// </summary>
        public void AudioPlay1()
        {
            if (SoundManager.Instance()._actionSoundOpen == true)
            {
                audio1.Play();
            }
        }

        /// <summary>
        /// Stopping ignores the sound setting.
        /// </summary>
        public void AudioStop1()
        {
            audio1.Stop();
        }

        public void AudioPlay2()
        {
            if (SoundManager.Instance()._actionSoundOpen == true)
            {
                audio2.Play();
            }
        }

        public void AudioStop2()
        {
            audio2.Stop();
        }

        public void AudioPlay3()
        {
            if (SoundManager.Instance()._actionSoundOpen == true)
            {
                audio3.Play();
            }
        }

        public void AudioStop3()
        {
            audio3.Stop();
        }

        public void AudioPlay4()
        {
            if (SoundManager.Instance()._actionSoundOpen == true)
            {
                audio4.Play();
            }
        }

        public void AudioStop4()
        {
            audio4.Stop();
        }

        public void AudioPlay5()
        {
            if (SoundManager.Instance()._actionSoundOpen == true)
            {
                audio5.Play();
            }
        }

        public void AudioStop5()
        {
            audio5.Stop();
        }
    }
}

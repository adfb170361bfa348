/*
 * Holds an inspector-set array of audio clips on a UIView, with no logic of its own.
 */
using UnityEngine;

namespace VELLAVO.Common
{
    public class TXCountDownAudioClips : Views.UIView
    {
        public AudioClip[] _audioClipList;
    }
}

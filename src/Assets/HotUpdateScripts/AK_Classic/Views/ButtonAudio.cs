/*
 * On each pointer press, plays the action sound named by audioClipIdx through SoundManager; Init
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    public class ButtonAudio : UIView, IPointerDownHandler
    {
        public string audioClipIdx;
        
        public void Init()
        {
        }

        public void OnPointerDown(PointerEventData data)
        {
            SoundManager.Instance().PlayActionSound(audioClipIdx, 0);
        }
    }
}

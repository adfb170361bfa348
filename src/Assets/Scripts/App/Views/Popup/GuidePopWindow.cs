/*
 * Guide popup window whose setup applies the saved background-sound setting and, when a common
 * tips window exists, adds a CommonTipWindows component to it.
 */
using UnityEngine;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class GuidePopWindow : PopWindow
    {
        public void Init()
        {
            _playBgMusic ();

            if (_commonTipsWindow != null) 
            {
                _commonTipsWindow.gameObject.AddComponent<CommonTipWindows> ();
            }
        }

        void _playBgMusic()
        {
            // Re-sends the stored on/off state to the sound manager rather than toggling it.
            if (SoundManager.Instance()._backgroundSoundOpen)
            {
                SoundManager.Instance ().OpenBackgroundSound (false);
            }
            else
            {
                SoundManager.Instance ().CloseBackgroundSound (false);
            }
        }

        public override void OnHandleEsapeEvent ()
        {
            _ = _showLayerWindows.Count;
        }
    }
}

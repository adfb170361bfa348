/*
 * Help popup that, once Init has been called, fades out and plays the close sound when its close
 * button is pressed.
 */
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VELLAVO.Utils;
using DG.Tweening;

namespace VELLAVO.Views
{
    public class ChestHelpView : UIView
    {
        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;

            GetChildUIButton("Panel/Button_Close").onClick.AddListener(() =>
            {
                FadeOut(false);
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });
        }
    }
}

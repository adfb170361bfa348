/*
 * Pop-up confirming a completed recharge. SetChip fills in the amount and chooses the animation
 * clip by money type. FadeIn then plays that clip and the success sound, and the full-screen
 * ClickMask button closes the pop-up only after the clip has finished.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class PopRechargeSuccessView : UIView
    {
        private Animation _anim;
        private string _clipName;
        private Text _chip;

        private Button _btn;

        internal void Init()
        {
            this._popUpViewType = PopUpViewType.MiddleType;

            this._anim = this.GetComponent<Animation>();
            this._chip = this.GetChildUIText("Image_Banner/Recharge_Information/Text_Number");

            this._btn = this.GetChildUIButton("ClickMask");
            this._btn.onClick.AddListener(()=> { this.FadeOut(); });            
        }

        public override void FadeIn()
        {
            base.FadeIn();

            this.StartCoroutine(this.BtnEnable());

            SoundManager.Instance().PlayActionSound("RechargeSuccess");
        }

        /// <summary>
        /// The mask stays non-interactive for the clip's length, so a tap during the animation
        /// cannot close the pop-up. SetChip must already have set _clipName.
        /// </summary>
        private IEnumerator BtnEnable()
        {
            this._anim.Play(this._clipName);
            this._btn.interactable = false;
            yield return Yielders.GetWaitForSeconds(this._anim.GetClip(this._clipName).length);
            this._btn.interactable = true;
        }

        public void SetChip(OrderDeliverSuccess msg)
        {
            this._chip.text = FormatUtil.GetFormatSize(msg._count);

            // Coins use the G clip; every other money type uses the D clip.
            if (msg._type == VELLAVO.ApiModel.MoneyType.Coins)
            {
                this._clipName = "Pop_RechargeSuccess_G";
            }
            else
            {
                this._clipName = "Pop_RechargeSuccess_D";

            }
        }

    }
}

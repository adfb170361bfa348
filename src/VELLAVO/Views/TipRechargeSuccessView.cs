/*
 * Shows a recharge-success tip with a coin or diamond icon and the formatted amount from the
 * delivered order, then hides itself after four seconds through WaitForHideTip.
 */
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class TipRechargeSuccessView : CommonTipView
    {
        private Text _chip;
        private GameObject _diamond;
        private GameObject _coin;

        protected override void Awake()
        {
            _chip = GetChildUIText("Image_BG/Panel/CountText");
            _diamond = GetChildGameObject("Image_BG/Panel/Image_Diamonds");
            _coin = GetChildGameObject("Image_BG/Panel/Image_Chip");
        }

        /// <summary>
        /// A repeated call stops the pending hide coroutine first, so the four seconds restart from
        /// the latest tip.
        /// </summary>
        public override void ShowTip(TipParamConfig pTipParamConfig)
        {
            if (pTipParamConfig == null)
            {
                Debug.LogError("CommonConnectTip | ShowTip() | pTipParamConfig = null");
                return;
            }

            // 设置显示内容
            var orderDeliverSuccess = pTipParamConfig._orderDeliverSuccess;
            SetChip(orderDeliverSuccess);

            Show();

            if (_waitForHide != null)
            {
                StopCoroutine(_waitForHide);
            }
            _waitForHide = StartCoroutine(WaitForHideTip(4f));
        }

        private void SetChip(OrderDeliverSuccess msg)
        {
            // Only MoneyType.Coins shows the coin icon; every other type shows the diamond icon.
            var isCoin = msg._type == MoneyType.Coins;
            _coin.SetActive(isCoin);
            _diamond.SetActive(!isCoin);

            _chip.text = FormatUtil.GetFormatSize(msg._count);
        }
    }
}

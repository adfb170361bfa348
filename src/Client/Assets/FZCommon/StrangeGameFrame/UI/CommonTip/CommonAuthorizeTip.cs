/*
 * Shows the config's Content and always hides itself after three seconds, whatever the config's
 * ShowTime or bIsAutoHide. The text label is looked up once in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	//付款链接提醒界面
	public class CommonAuthorizeTip : CommonTipView
	{
		private Text _textContent;

		private float _autoHideTime = 3f;

		protected override void Awake()
		{
			base.Awake();
			var tipText = GetChildGameObject("Image_BG/Tip_Text");
			if(tipText != null)
				_textContent = tipText.GetComponent<Text>();
		}

		public override void ShowTip(TipParamConfig pTipParamConfig)
		{
			base.ShowTip(pTipParamConfig);
			if (pTipParamConfig == null)
			{
				Debug.LogError("CommonConnectTip | ShowTip() | pTipParamConfig = null");
				return;
			}

			Show();
			if (_textContent != null)
				_textContent.text = pTipParamConfig.Content;
			// Stopping the earlier countdown first keeps an old timer from cutting a newly shown
			// tip short.
			if (_waitForHide != null)
			{
				StopCoroutine(_waitForHide);
			}
			_waitForHide = StartCoroutine(WaitForHideTip(_autoHideTime));
		}
	}
}

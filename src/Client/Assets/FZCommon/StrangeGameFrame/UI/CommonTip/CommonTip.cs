/*
 * Plain text tip that brings itself in front of its siblings and hides after showTime seconds (2
 * by default). Each show replaces the pending countdown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	//最常用得提示展示，普通文本框子
	public class CommonTip : CommonTipView
	{
		private Text _textContent;
		protected override void Awake()
		{
			base.Awake();
			var tipText = GetChildGameObject("Image_BG/Text");
			if(tipText != null)
				_textContent = tipText.GetComponent<Text>();
		}

		public override void ShowTip(TipParamConfig pTipParamConfig)
		{
			base.ShowTip(pTipParamConfig);
			if (pTipParamConfig == null)
			{
				Debug.LogError("CommonTip | ShowTip() | pTipParamConfig = null");
				return;
			}
			// Uses the config's Content and ShowTime; bIsAutoHide is not read.
			ShowTip(pTipParamConfig.Content, pTipParamConfig.ShowTime);
		}

		public void ShowTip(string content, float showTime = 2f)
		{
			Show();
			transform.SetAsLastSibling();
			if (_textContent != null)
				_textContent.text = content;

            if (_waitForHide != null)
            {
                StopCoroutine(_waitForHide);
                _waitForHide = null;
            }

			_waitForHide = StartCoroutine(WaitForHideTip(showTime));
		}

		/// <summary>
		/// Clearing the handle keeps _waitForHide null whenever no countdown is pending.
		/// </summary>
		public override void HideTip()
		{
            if (_waitForHide != null)
            {
                StopCoroutine(_waitForHide);
                _waitForHide = null;
            }
			Hide();
		}
	}
}

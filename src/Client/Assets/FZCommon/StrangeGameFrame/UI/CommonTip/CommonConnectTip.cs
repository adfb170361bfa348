/*
 * Shows the config's text above its sibling views and resizes the text's parent to fit. It hides
 * itself after ShowTime only when bIsAutoHide is set; otherwise it stays until something outside
 * hides it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	//过场景中的连接服务器超时界面
	public class CommonConnectTip : CommonTipView
	{
		private Text _textContent;
		protected override void Awake()
		{
			base.Awake();
			var tipText = GetChildGameObject("Image_BG_Loading/Text");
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
			transform.SetAsLastSibling();
			if (_textContent != null)
			{
				_textContent.text = pTipParamConfig.Content;
				StartCoroutine(UpdateLayout(_textContent.transform.parent.GetComponent<RectTransform>()));
			}

			// The previous countdown is replaced, so the latest call decides when the tip hides.
			if (pTipParamConfig.bIsAutoHide)
			{
				if (_waitForHide != null)
				{
					StopCoroutine(_waitForHide);
				}
				_waitForHide = StartCoroutine(WaitForHideTip(pTipParamConfig.ShowTime));
			}
		}
		
		/// <summary>
		/// Rebuilds the parent's layout at once and waits until the end of the frame. If the
		/// parent's width is still the same then, it rebuilds once more.
		/// </summary>
		IEnumerator UpdateLayout(RectTransform rect)
		{
			var width = rect.rect.width;
			LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
			yield return Yielders.EndOfFrame;
			if (rect.rect.width == width)
				LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
		}
	}
}

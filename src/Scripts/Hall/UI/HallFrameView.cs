/*
 * Loads the hall UI child panel synchronously and initializes it, then uses a coroutine to fade it
 * in after the current frame ends.
 */
using UnityEngine;
using System.Collections;

namespace VELLAVO.Views
{
	/// <summary>
	/// 大厅Frame
	/// </summary>
	public class HallFrameView : UIView
	{
		public HallUiPanel _hallUiPanel;

		public void Init()
		{
			_hallUiPanel = this.LoadChildWindowSync<HallUiPanel>("HallUI_Panel");
			_hallUiPanel.Init();
			StartCoroutine(DelayShowUI());
		}

		private IEnumerator DelayShowUI()
		{
			yield return Yielders.EndOfFrame;
			_hallUiPanel.FadeIn();
		}
	}
}

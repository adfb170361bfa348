/*
 * Shows a win amount as text on a view whose Animation component it exposes; Init must run before
 * SetWinCount.
 */
using VELLAVO.Manager;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
	public class HallWinNumAnimation : UIView
	{
		public Animation _numAnimation;
		private Text _winText;
		#region Init
		/// <summary>
		/// init
		/// </summary>
		public void Init()
		{
			_numAnimation = gameObject.GetComponent<Animation>();
			_winText = GetChildUIText("Text");
		}
		#endregion
		/// <summary>
		/// Sets the win count.
		/// </summary>
		/// <param name="winCount">Win count.</param>
		public void SetWinCount(string winCount)
		{
			// Example: "250" is shown as "+$250".
			_winText.text = string.Format("+${0}", winCount);
		}
	}
}

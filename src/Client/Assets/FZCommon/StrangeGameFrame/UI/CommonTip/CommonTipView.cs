/*
 * Base for timed tips. Subclasses keep their running auto-hide coroutine in _waitForHide, and
 * WaitForHideTip waits, clears that handle, then hides the view.
 */
using System.Collections;
using UnityEngine;

namespace VELLAVO.Views
{
	public class CommonTipView : UIView
	{
		protected Coroutine _waitForHide = null;
		public System.Action OnCloseEvent;
		public virtual void ShowTip(TipParamConfig pTipParamConfig){}
		public virtual void HideTip(){}
		public virtual IEnumerator WaitForHideTip(float showTime)
		{
			yield return Yielders.GetWaitForSeconds(showTime);
			_waitForHide = null;
			Hide();
		}
	}
}

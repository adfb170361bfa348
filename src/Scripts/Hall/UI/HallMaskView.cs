/*
 * Holds the Image on this view's own GameObject, which Init fetches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
	public class HallMaskView : UIView
	{
		public Image _maskImage;

		public void Init()
		{
			_maskImage = gameObject.GetComponent<Image>();
		}
	}
}

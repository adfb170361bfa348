/*
 * Carries a tip request: its type, set at construction, plus text, seconds on screen (2 by
 * default), whether it hides itself (true by default) and extra settings for top tips.
 */
using VELLAVO.Utils;
using UnityEngine;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
	public class TipParamConfig
	{
		public OrderDeliverSuccess _orderDeliverSuccess = null;

		public enum TypeTopTip
		{
			Type_Without_Title_Button,
			Type_With_Title,
			Type_With_Btn,
			Type_With_Both
		}

		public string Content = "";

		public float ShowTime = 2;

		public bool bIsAutoHide = true;

		public Type_Common_Tip TypeCommonTip { get; private set; }

		/// <summary>
		/// Private so that every config is built with a tip type, which CommonTipWindows uses to
		/// choose the view.
		/// </summary>
		private TipParamConfig() { }

		public TipParamConfig(Type_Common_Tip typeTip)
		{
			TypeCommonTip = typeTip;
		}

		public TopTipParamConfig TopTipConfig = new TopTipParamConfig();

		public class TopTipParamConfig
		{
			public TypeTopTip TopTipType = TypeTopTip.Type_With_Btn;
			public string IconUrl = "";
			public string TipTitle = "";
			public bool bIsShowIcon = false;
			public Sprite IconSprite = null;
			public System.Action<GameObject> OnClickedWithTopBtn = null;
		}
	}
}

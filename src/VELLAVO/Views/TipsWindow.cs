/*
 * Shows a short tip: RefreshView sets localized text from a key plus an optional cached icon
 * sprite, and FadeIn closes the window three seconds later.
 */
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	public class TipsWindow : UIView
	{
		public class ShowFromInfo
		{
			public string _tipsDefine;
			public string _iconName;

			public ShowFromInfo(string tipsDefine, string iconName)
			{
				_tipsDefine = tipsDefine;
				_iconName = iconName;
			}
		}
		
		private Text _tipText;
		private Image _tipIcon;
		
		public void Init()
		{
			_tipText = GetChildUIText("BG/Text");
			_tipIcon = GetChildUIImage("BG/Icon");
		}
		
		public void RefreshView(TipsWindow.ShowFromInfo windowInfo)
		{
			this._tipText.text = LocalizationManager.Instance().GetLocalizationText(windowInfo._tipsDefine);
			if (string.IsNullOrEmpty(windowInfo._iconName))
			{
				this._tipIcon.gameObject.SetActive(false);
			}
			else
			{
				this._tipIcon.gameObject.SetActive(true);
				this._tipIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(windowInfo._iconName);
			}
		}

		public override void FadeIn()
		{
			base.FadeIn();
			// Invoke resolves the name to the parameterless FadeOut below, which closes the window
			// through base.FadeOut(false).
			base.Invoke("FadeOut",3.0f);
		}
		
		private void FadeOut()
		{
			base.FadeOut(false);
		}
	}
}

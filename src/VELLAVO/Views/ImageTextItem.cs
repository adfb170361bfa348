/*
 * Shows one chip-count character as a sprite. Init stores the Image and a map from digits, the
 * comma and the dollar sign to sprite name suffixes. The two Show methods then load the cached
 * sprite with a "WheelNumber" or a "PublicNumber" prefix. Init must be called before either Show
 * method.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Basement;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.CtrlEvent;
using VELLAVO.ApiModel;
using DG.Tweening;

namespace VELLAVO.Views
{
	//转轮显示筹码数字View
    class ImageTextItem : UIView
    {
		private IDictionary<string, string> _numberTextImageName = new Dictionary<string, string>();

		private Image _textItemImage;

		public enum ItemType
		{
			WheelNumber,
			WheelComma,
			WheelDollar,
			PublicNumber,
			PublicComma,
			PublicDollar
		};

		public ItemType _itemType;
		
		public void Init()
		{
			_textItemImage = gameObject.GetComponent<Image>();

			_numberTextImageName[","] = "Comma";
            _numberTextImageName["0"] = "0";
			_numberTextImageName["1"] = "1";
			_numberTextImageName["2"] = "2";
			_numberTextImageName["3"] = "3";
			_numberTextImageName["4"] = "4";
			_numberTextImageName["5"] = "5";
			_numberTextImageName["6"] = "6";
			_numberTextImageName["7"] = "7";
			_numberTextImageName["8"] = "8";
			_numberTextImageName["9"] = "9";
			_numberTextImageName["$"] = "Dollar";
		}

		public void ShowWheelChipsText(string text)
        {
			gameObject.SetActive(true);
			// A mapped character such as "," loads "WheelNumberComma". Any other text, including a
			// string of several digits, still activates the object but keeps the previous sprite.
			if(_numberTextImageName.ContainsKey(text))
			{
				_textItemImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("WheelNumber" + _numberTextImageName[text]);
			}
        }

        public void ShowPublicChipsText(string text)
        {
			gameObject.SetActive(true);
			if (_numberTextImageName.ContainsKey(text))
			{
				// Same lookup with the "PublicNumber" prefix, so "5" loads "PublicNumber5".
				_textItemImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("PublicNumber" + _numberTextImageName[text]);
			}
		}
    }
}

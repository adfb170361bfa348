/*
 * Renders a string as a row of image-based character items, one pooled child per character, in
 * either a wheel style or a public style. Each Show call first hides every shown item and moves it
 * to an idle list. For each character it then picks a comma, dollar or number item, reusing an
 * idle one of the same type before loading a new prefab child. Unneeded items stay as hidden
 * children in the idle list, so the pool only grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using VELLAVO.Views;

namespace VELLAVO.Common
{
    class ImageText : UIView
    {
        /// <summary>
        /// Items currently displayed, in character order; Reset clears this list at the start of
        /// each Show call.
        /// </summary>
        private List<ImageTextItem> _textItemShow = new List<ImageTextItem>();
        /// <summary>
        /// Hidden items waiting for reuse; GetIdleTextItem removes an item from here when it hands
        /// it out.
        /// </summary>
        private List<ImageTextItem> _textItemIdle = new List<ImageTextItem>();

        public void ShowWheelChipsText(string text)
        {
            // Reset must run first so the previous string's items return to the pool and can be
            // reused. The text must not be null, since its Length is read. Example: showing
            // "$1,000" after "$5" reuses the dollar item and one number item, then loads three
            // number items and one comma item.
            Reset();

            for(int i = 0; i < text.Length; i++)
            {
                ImageTextItem item = GetWheelNumberItem(text[i].ToString());
                _textItemShow.Add(item);
                item.ShowWheelChipsText(text[i].ToString());
            }
        }

        public void ShowPublicChipsText(string text)
        {
            Reset();

            for (int i = 0; i < text.Length; i++)
            {
                ImageTextItem item = GetPublicNumberItem(text[i].ToString());
                _textItemShow.Add(item);
                item.ShowPublicChipsText(text[i].ToString());
            }
        }
        private void Reset()
        {
            foreach(ImageTextItem item in _textItemShow)
            {
                // The Contains check keeps an item from being listed twice in the idle pool, which
                // would let GetIdleTextItem hand out the same object twice.
                if (!_textItemIdle.Contains(item))
                {
                    _textItemIdle.Add(item);
                    item.Hide();
                }
            }

            _textItemShow.Clear();
        }

        private ImageTextItem GetWheelNumberItem(string itemText)
        {
            ImageTextItem.ItemType type;
            string prefabName = "";
            // Only "," and "$" have their own item types; every other character, digit or not,
            // gets the number item.
            if (itemText.Equals(","))
            {
                type = ImageTextItem.ItemType.WheelComma;
                prefabName = "WheelNumberComma";
            }
            else if (itemText.Equals("$"))
            {
                type = ImageTextItem.ItemType.WheelDollar;
                prefabName = "WheelNumberDollar";
            }
            else
            {
                type = ImageTextItem.ItemType.WheelNumber;
                prefabName = "WheelNumber";
            }
            
            ImageTextItem imageTextItem;
            imageTextItem = GetIdleTextItem(type);
            // Init and the type are set only on newly loaded items; a reused item keeps the type
            // it was created with, which is the type it was matched on.
            if (null == imageTextItem)
            {
                imageTextItem = LoadChildWindowSync<ImageTextItem>(prefabName);
                imageTextItem.Init();
                imageTextItem._itemType = type;
            }
            // The name uses the count before this item is added, so "$1,0" yields Number0 to
            // Number3 in order.
            imageTextItem.name = "Number" + _textItemShow.Count;
            // Moving each item to the last sibling as it is handed out makes child order follow
            // character order, reused items included.
            imageTextItem.transform.SetSiblingIndex(transform.childCount - 1);
            return imageTextItem;
        }

        private ImageTextItem GetPublicNumberItem(string itemText)
        {
            ImageTextItem.ItemType type;
            string prefabName = "";
            if (itemText.Equals(","))
            {
                type = ImageTextItem.ItemType.PublicComma;
                prefabName = "PublicNumberComma";
            }
            else if (itemText.Equals("$"))
            {
                type = ImageTextItem.ItemType.PublicDollar;
                prefabName = "PublicNumberDollar";
            }
            else
            {
                type = ImageTextItem.ItemType.PublicNumber;
                prefabName = "PublicNumber";
            }

            ImageTextItem imageTextItem;
            // Same selection as GetWheelNumberItem but with the public types and prefabs, so wheel
            // and public items are never reused for each other.
            imageTextItem = GetIdleTextItem(type);
            if(null == imageTextItem)
            {
                imageTextItem = LoadChildWindowSync<ImageTextItem>(prefabName);
                imageTextItem.Init();
                imageTextItem._itemType = type;
            }
            imageTextItem.name = "Number" + _textItemShow.Count;
            imageTextItem.transform.SetSiblingIndex(transform.childCount - 1);
            return imageTextItem;
        }

        private ImageTextItem GetIdleTextItem(ImageTextItem.ItemType itemType)
        {
            ImageTextItem tmp = null;
            // The first idle item of the requested type wins and is removed from the pool; null
            // means none matched and the caller loads a new one.
            for(int i = 0; i < _textItemIdle.Count; i++)
            {
                if(_textItemIdle[i]._itemType == itemType)
                {
                    tmp = _textItemIdle[i];
                    _textItemIdle.RemoveAt(i);
                    break;
                }
            }
            return tmp;
        }
    }
}

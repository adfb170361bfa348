/*
 * Collapsible header for one group of payment channels in the shop's left column. SetType shows
 * the header, picks its icon and empties _items, which the caller then fills with the group's
 * entries. Clicking the header button flips _show, and RefreshItems then shows or hides every
 * entry and turns the arrow.
 */
using System.Collections.Generic;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    class LeftTypeView : UIView
    {
        private GameObject _btnColumns;
        private Image _icon;
        private Transform _arrowTrans;

        /// <summary>
        /// The arrow is rotated 180 degrees while the group is expanded and has no rotation while
        /// it is collapsed.
        /// </summary>
        private Quaternion _upRot = Quaternion.Euler(0, 0, 180);
        private Quaternion _downRot = Quaternion.Euler(0, 0, 0);

        public bool _show = true;
        public List<GameObject> _items;


        internal void Init()
        {
            this._btnColumns = this.GetChildGameObject("Button_Columns");
            this._icon = this.GetChildUIImage("Button_Columns/Image_Text");
            this._arrowTrans = this.GetChildTransform("Button_Columns/Image_Arrow");
            this._items = new List<GameObject>();

            // The arrow and items are brought in line with _show only when RefreshItems runs.
            this._arrowTrans.localRotation = this._downRot;

            this.GetChildUIButton("Button_Columns").onClick.AddListener(() =>
            {
                this._show = !this._show;
                this.RefreshItems();
            });
        }

        public void SetType(string leftBarType)
        {
            this.gameObject.SetActive(true);
            this._items.Clear();

            // The type strings "0", "1" and "2" choose the icon. Any other string keeps the
            // previous sprite.
            switch (leftBarType)
            {
                case "0":
                    this._icon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("GoogleType");
                    break;
                case "1":
                    this._icon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("SmsType");
                    break;
                case "2":
                    this._icon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("CardType");
                    break;
            }
            this._icon.SetNativeSize();
        }

        public void RefreshItems()
        {
            this._arrowTrans.localRotation = this._show? this._upRot: this._downRot;
            for (int i = 0; i < this._items.Count; i++)
            {
                this._items[i].SetActive(this._show);
            }
        }

        /// <summary>
        /// 当左侧栏只有一个时，隐藏左侧栏的折叠图标。
        /// </summary>
        public void ShowIcon(bool show)
        {
            this._btnColumns.SetActive(show);
        }

    }
}

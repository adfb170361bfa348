/*
 * A popup that lists the skill and result entries of one record next to the row that was tapped.
 * RefreshView colours the total by its sign and sets the panel below or above the tap point. It
 * decides this by comparing the tap point with the parent's height, which Init captures. It then
 * fills a pool of GameRecordSkillItem rows that only ever grows. Disabling the object hides every
 * pooled row, so each showing starts from a clean list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class GameRecordSkillDetailView : MonoBehaviour
    {
        /// <summary>
        /// Both pivots sit near the panel's right edge and just past its top or bottom edge. The up
        /// pivot hangs the panel below the anchor point and the down pivot stands it above, each
        /// leaving an 8% gap for the arrow.
        /// </summary>
        private Vector2 _upPivot = (new Vector2(0.95f, 1.08f));
        private Vector2 _downPivot = (new Vector2(0.95f, -0.08f));

        private float _panelPosY;
        private Text _minChipLabel;
        private Text _chipText;
        private GameObject _arrowDown;
        private GameObject _arrowUp;

        private RectTransform _bg;
        private GameObject _itemPrefab;
        private List<GameRecordSkillItem> _skillItems;

        private void OnDisable()
        {
            HideItems();
        }

        internal void Init()
        {
            _skillItems = new List<GameRecordSkillItem>();
            // Captured once at Init. Taps above this world height open the panel below the tap,
            // and taps at or below it open the panel above.
            _panelPosY = transform.parent.position.y;
            _minChipLabel = transform.Find("Image_BG/All/Text").GetComponent<Text>();
            _chipText = transform.Find("Image_BG/All/Text/Text_Number").GetComponent<Text>();
            _bg = transform.Find("Image_BG").GetComponent<RectTransform>();
            _arrowDown = _bg.Find("ArrowDown").gameObject;
            _arrowUp = _bg.Find("ArrowUp").gameObject;
            _itemPrefab = AssetCacheManager.Instance().LoadGameObjectWithCache("Item_Record_SkillInfo");
            transform.Find("Click_RaycastTarget").gameObject.AddComponent<Button>().onClick.AddListener(() =>
            {
                // Closing through the click target deactivates the popup, so OnDisable hides its
                // rows.
                gameObject.SetActive(false);
            });
        }

        public void RefreshView(List<GameRecordSkillInfo> infos, long chip, Vector3 pos)
        {
            if (infos == null || infos.Count == 0)
            {
                // A null or empty list leaves the popup exactly as it was.
                return;
            }

            gameObject.SetActive(true);
            // Zero counts as a win and gets the win colour.
            Color32 tempColor = chip >= 0 ? GameRecordUtil.WinColor : GameRecordUtil.LoseColor;
            _minChipLabel.color = tempColor;
            _chipText.color = tempColor;
            _chipText.text = GameRecordUtil.GetChipString(chip);

            if (pos.y > _panelPosY)
            {
                _arrowUp.SetActive(true);
                _arrowDown.SetActive(false);
                _bg.pivot = _upPivot;
            }
            else
            {
                _arrowUp.SetActive(false);
                _arrowDown.SetActive(true);
                _bg.pivot = _downPivot;
            }
            // The pivot set above decides which side of this point the panel occupies.
            _bg.transform.position = pos;
                       
            // The pool grows by the shortfall only. For example, 2 pooled rows and 5 entries
            // create 3 more. Rows past infos.Count are not touched here; they stay hidden from the
            // last OnDisable.
            if (infos.Count > _skillItems.Count)
            {
                int newCount = infos.Count - _skillItems.Count;
                for (int i = 0; i < newCount; ++i)
                {
                    GameObject obj = GameObject.Instantiate(_itemPrefab);
                    // Passing false keeps the prefab's local layout under _bg instead of its world
                    // position.
                    obj.transform.SetParent(_bg, false);
                    _skillItems.Add(obj.AddComponent<GameRecordSkillItem>());
                }
            }
            for (int i = 0; i < infos.Count; ++i)
            {
                _skillItems[i].RefreshView(infos[i]);
            }
        }

        public void HideItems()
        {
            for (int i = 0; i < _skillItems.Count; ++i)
            {
                _skillItems[i].gameObject.SetActive(false);
            }
        }
    }
}

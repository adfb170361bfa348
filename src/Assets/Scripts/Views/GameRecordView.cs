/*
 * Lists a player's game records in a scroll view. Lose records use the lose row prefab and every
 * other outcome uses the win row prefab. Each RefreshView first hides all pooled rows and rewinds
 * the two cursors through RecycleItem. GetShowItem then hands out the next row from the matching
 * pool, creating one only when that pool is used up. All rows share one GameRecordSkillDetailView
 * popup, which FadeOut hides. Init must run before the other members because it loads the prefabs
 * and sets up the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class GameRecordView : UIView
    {
        private const string FadeInClipName = "Game_Record";
        private Animation _anim;

        private GameObject _noContent;
        private ScrollRect _scrollRect;
        private GameObject _winItemPrefab;
        private GameObject _loseItemPrefab;
        private List<GameRecordItem> _winList = new List<GameRecordItem>();
        /// <summary>
        /// Index of the last win row handed out in this refresh, where -1 means none yet.
        /// _loseIndex works the same way for lose rows.
        /// </summary>
        private int _winIndex = -1;

        private List<GameRecordItem> _loseList = new List<GameRecordItem>();
        private int _loseIndex = -1;

        private GameRecordSkillDetailView _skillDetailView;
        /// <summary>
        /// World position of Panel, taken at Init.
        /// </summary>
        public Vector3 _loadingPosition { get; private set; }

        internal void Init()
        {
            _anim = GetComponent<Animation>();
            _noContent = GetChildGameObject("Panel/Text_NoData");
            _scrollRect = GetChildUIScrollRect("Panel/Scroll View");
            _winItemPrefab = AssetCacheManager.Instance().LoadGameObjectWithCache("Item_Record_Win");
            _loseItemPrefab = AssetCacheManager.Instance().LoadGameObjectWithCache("Item_Record_Lose");
            _skillDetailView = GetChildGameObject("Panel/Record_Skill_Details").AddComponent<GameRecordSkillDetailView>();
            _skillDetailView.Init();
            _loadingPosition = GetChildGameObject("Panel").transform.position;

            // Tapping the backdrop plays the close sound and fades the view out.
            GetChildGameObject("Click_RaycastTarget").AddComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                FadeOut();
            });
        }

        public override void FadeIn()
        {
            base.FadeIn();
            _anim.Play(FadeInClipName);
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
            // Deactivating the popup triggers its OnDisable, which hides its pooled skill rows.
            _skillDetailView.gameObject.SetActive(false);
            dispatcher.Dispatch("ShowRightMenuButtons");
        }

        public void RefreshView(List<GameRecord> records)
        {
            // With no records, the no-data text replaces the scroll view. The pooled rows are not
            // recycled here, but they are hidden along with the scroll view.
            if (records == null || records.Count == 0)
            {
                _noContent.SetActive(true);
                _scrollRect.gameObject.SetActive(false);
                return;
            }

            _noContent.SetActive(false);
            _scrollRect.gameObject.SetActive(true);
            RecycleItem();

            for (int i = 0; i < records.Count; ++i)
            {
                GameRecord record = records[i];
                GameRecordItem item = GetShowItem(record._winType);
                item.RefreshView(record);
                // Rows come from two pools, so their order in the content would not follow the
                // records. Setting the sibling index puts row i at position i. For example, Win,
                // Lose, Win uses win rows 0 and 1 and lose row 0, placed at 0, 2 and 1.
                item.transform.SetSiblingIndex(i);
            }
        }

        private GameRecordItem GetShowItem(GameRecordType winType)
        {
            List<GameRecordItem> list;
            int index;
            GameObject itemObj;
            if (winType == GameRecordType.Lose)
            {
                list = _loseList;
                index = _loseIndex;
                itemObj = _loseItemPrefab;
            }
            else
            {
                list = _winList;
                index = _winIndex;
                itemObj = _winItemPrefab;
            }

            GameRecordItem item;
            // The local copy equals Count - 1 when every row in this pool is in use, for example
            // three rows with index 2. One row is then added, and the increment below takes it.
            if (index == list.Count - 1)
            {
                GameObject obj = GameObject.Instantiate(itemObj);
                obj.transform.SetParent(_scrollRect.content, false);
                item = obj.AddComponent<GameRecordItem>();
                item.Init(dispatcher, _skillDetailView);
                list.Add(item);
            }

            // The field is incremented, not the local copy, so the next call sees the advance.
            if (winType == GameRecordType.Lose)
            {
                item = list[++_loseIndex];
            }
            else
            {
                item = list[++_winIndex];
            }
            item.gameObject.SetActive(true);
            return item;
        }

        private void RecycleItem()
        {
            for (int i = 0; i < _winList.Count; ++i)
            {
                _winList[i].gameObject.SetActive(false);
            }
            _winIndex = -1;

            for (int i = 0; i < _loseList.Count; ++i)
            {
                _loseList[i].gameObject.SetActive(false);
            }
            // With both cursors at -1, the next refresh reuses pooled rows from index 0 before
            // creating new ones.
            _loseIndex = -1;
        }
    }
}

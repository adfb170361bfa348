/*
 * Lists the activities of one label as a vertical stack of PlayActivityBar cards, or shows a
 * no-content placeholder when the list is empty. SetPlayList stamps the label id and room flag
 * onto each data item. It then hands the items to bars drawn from a pool that grows from the bar
 * prefab, and hides bars left over from a longer earlier list. OnEnable refreshes the bars again
 * from the stored list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class PlayActivityList : UIView
    {
        private GameObject _barPrefab;
        private ScrollRect _scrollRect;
        private GameObject _noContent;
        private int _listIndex = -1;
        private List<PlayActivityBar> _playActivityBars;
        private Transform _bottomTipTrans;

        public List<ActivityPlayData> _playActivityDataList;

        protected override void Awake()
        {
            base.Awake();
            _barPrefab = AssetCacheManager.Instance().LoadGameObjectWithCache("ActivityPlayCardBar");
            _scrollRect = GetChildUIScrollRect("Viewport/Scroll View");
            _bottomTipTrans = GetChildTransform("Viewport/Scroll View/Viewport/Content/Text");
            _noContent = GetChildGameObject("Viewport/No_Content");
        }

        /// <summary>
        /// Re-renders the stored data each time the view is enabled; passing the same index keeps
        /// each bar's colour alternation unchanged.
        /// </summary>
        void OnEnable()
        {
            if (_playActivityDataList != null)
            {
                _listIndex = -1;
                for (int i = 0; i < _playActivityDataList.Count; i++)
                {
                    GetPlayCardBar().RefreshView(_playActivityDataList[i], i);
                }
            }
        }

        /// <summary>
        /// Null input is ignored, and the previous content remains. An empty list hides the content
        /// and shows the placeholder without touching the bars or the stored list.
        /// </summary>
        public void SetPlayList(List<ActivityPlayData> pList, string pLabelId,int pIsRoom)
        {
            if (pList == null)
            {
                return;
            }

            if (pList.Count == 0)
            {
                _scrollRect.content.gameObject.SetActive(false);
                _noContent.SetActive(true);
                return;
            }
            else
            {
                _scrollRect.content.gameObject.SetActive(true);
                _noContent.SetActive(false);
            }
            _playActivityDataList = pList;
            // 获得活动列表
            if (_playActivityBars == null)
            {
                _playActivityBars = new List<PlayActivityBar>();
            }
            _listIndex = -1;
            for (int i = 0; i < _playActivityDataList.Count; i++)
            {
                ActivityPlayData data = _playActivityDataList[i];
                // Written into the shared data objects, so each bar can read labelId and isRoom
                // for its button and its requests.
                data.labelId = pLabelId;
                data.isRoom = pIsRoom;
                PlayActivityBar bar = GetPlayCardBar();
                bar.gameObject.SetActive(true);
                bar.RefreshView(data, i);
            }
            // Bars past the last one used stay in the pool but hidden.
            for (int i = _listIndex + 1; i < _playActivityBars.Count; i++)
            {
                _playActivityBars[i].gameObject.SetActive(false);
            }
            _bottomTipTrans.gameObject.SetActive(true);
            // Moves the tip text after every bar, including bars just instantiated, so it stays at
            // the bottom of the content.
            _bottomTipTrans.SetAsLastSibling();
        }

        public void RefreshBtnEnble(bool isShow)
        {
            if (_playActivityBars != null)
            {
                for (int i = 0; i < _playActivityBars.Count; i++)
                {
                    _playActivityBars[i].RefreshBtnEnble(isShow);
                }
            }
        }

        /// <summary>
        /// Pools bars the same way PlayActivityBar pools items: a new bar is instantiated and
        /// initialised only when every pooled bar is already in use in this pass.
        /// </summary>
        private PlayActivityBar GetPlayCardBar()
        {
            if (_playActivityBars.Count - 1 == _listIndex)
            {
                GameObject go = GameObject.Instantiate(_barPrefab);
                go.transform.SetParent(_scrollRect.content, false);
                PlayActivityBar rewardComponent = go.AddComponent<PlayActivityBar>();
                rewardComponent.Init();
                _playActivityBars.Add(rewardComponent);
            }
            return _playActivityBars[++_listIndex];
        }
    }
}

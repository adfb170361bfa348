/*
 * Shows one row of a game record list. Init finds the row's widgets and wires its buttons, and
 * must run before RefreshView, which fills the title, chip texts, time and player rows from a
 * GameRecord. Rows for other players come from a pool under the details object: GetPlayerItem
 * hands them out by a running index and instantiates more when needed, and HidePlayerItem, run
 * when the row is disabled, hides them, resets the index and collapses the row. The arrow button
 * toggles between a collapsed state showing the chip total and an expanded state showing share and
 * details; clicking details opens the skill view with the record's skills and the own player's
 * chips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Manager;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine.Events;

namespace VELLAVO.Views
{
    public class GameRecordItem : MonoBehaviour
    {
        private IEventDispatcher _dispatcher;
        /// <summary>
        /// 记录
        /// </summary>
        private GameRecord _record;
        /// <summary>
        /// 自己的信息
        /// </summary>
        private GameRecordPlayerInfo _selfInfo;
        /// <summary>
        /// 胜负类型
        /// </summary>
        private Image _typeImage;
        /// <summary>
        /// Resized by SetWinTypeSprite to keep each sprite's aspect at a fixed height.
        /// </summary>
        private RectTransform _typeRect;
        /// <summary>
        /// 输赢筹码
        /// </summary>
        private Text _chipText;
        /// <summary>
        /// 最小票数
        /// </summary>
        private Text _minChipText;
        /// <summary>
        /// 时间
        /// </summary>
        private Text _timeText;

        /// <summary>
        /// 分享按钮
        /// </summary>
        private TFButton _shareBtn;
        /// <summary>
        /// 收起详情按钮
        /// </summary>
        private Button _detailBtn;

        /// <summary>
        /// 玩家详情预设体
        /// </summary>
        private GameObject _playerItemPrefab;
        /// <summary>
        /// 表单向上
        /// </summary>
        private GameObject _arrowUp;
        /// <summary>
        /// 表单向下
        /// </summary>
        private GameObject _arrowDown;

        /// <summary>
        /// 技能详情
        /// </summary>
        private GameRecordSkillDetailView _skillDetailView;

        /// <summary>
        /// 玩家详情列表
        /// </summary>
        private List<GameRecordPlayerItem> _playerList = new List<GameRecordPlayerItem>();
        /// <summary>
        /// 玩家详情列表显示索引（最后一个索引）
        /// </summary>
        private int _playerListShowIndex = -1;

        /// <summary>
        /// 自己的详情
        /// </summary>
        private GameRecordPlayerItem _mineItem;
        /// <summary>
        /// 帮助按钮
        /// </summary>
        private Transform _helpBtnTrans;

        /// <summary>
        /// Disabling the row is the only shown place where the pool index goes back to -1;
        /// RefreshView does not reset it, so a second RefreshView without a disable in between
        /// takes further items from the pool.
        /// </summary>
        private void OnDisable()
        {
            HidePlayerItem();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(IEventDispatcher dispatcher, GameRecordSkillDetailView view)
        {
            _dispatcher = dispatcher;
            _skillDetailView = view;
            // Loaded from the asset cache once per Init; GetPlayerItem instantiates it whenever
            // the pool runs out.
            _playerItemPrefab = AssetCacheManager.Instance().LoadGameObjectWithCache("Item_PlayerDetails");
            _typeImage = transform.Find("Record_Title/CompareType").GetComponent<Image>();
            _typeRect = transform.Find("Record_Title/CompareType").GetComponent<RectTransform>();
            _chipText = transform.Find("Record_Title/Text_Number").GetComponent<Text>();
            _minChipText = transform.Find("Record_Content/Text_GoldInfo/Text_Number").GetComponent<Text>();
            _timeText = transform.Find("Record_Content/Text_Time").GetComponent<Text>();
            _arrowUp = transform.Find("Record_Content/TFButton/Image_Arrow2").gameObject;
            _arrowDown = transform.Find("Record_Content/TFButton/Image_Arrow1").gameObject;

            // The own player's entry is a fixed child with its own component, not taken from the
            // pool.
            _mineItem = transform.Find("Details/Mine_Details").gameObject.AddComponent<GameRecordPlayerItem>();
            _mineItem.Init();
            _helpBtnTrans = transform.Find("Details/Mine_Details/Image_Help");
            _detailBtn = transform.Find("Details").GetComponent<Button>();
            // The listener reads the record and own info at click time, so it uses whatever
            // RefreshView last stored, and passes the help image's world position to the skill
            // view.
            _detailBtn.onClick.AddListener(() => 
            {
                _skillDetailView.RefreshView(_record._skillInfos, _selfInfo._chips, _helpBtnTrans.position);
            });

            // An active details object means the row is expanded, so passing true collapses it;
            // while collapsed, false is passed and the row expands.
            transform.Find("Record_Content/TFButton").GetComponent<TFButton>().onClick.AddListener(() =>
            {
                SwitchDetailView(_detailBtn.gameObject.activeSelf);
            });

            _shareBtn = transform.Find("Record_Title/Button_Share").GetComponent<TFButton>();
            _shareBtn.onClick.AddListener(() =>
            {
                // The whole record is sent as the event payload for the share view.
                _dispatcher.Dispatch(ViewEvent.ShowGameRecordShareView, _record);
            });
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        public void RefreshView(GameRecord record)
        {
            _record = record;
            //刷新胜负标签
            SetWinTypeSprite(_record._winType);
            //最小筹码
            _minChipText.text = FormatUtil.GetFormatSize(_record._minChips);
            //收益筹码
            _chipText.text = GameRecordUtil.GetChipString(_record._winChips);

            //设置时间
            SetTime();
            //设置玩家
            RefreshPlayerItem(_record._playerInfos);
        }

        /// <summary>
        /// 设置场次时间
        /// </summary>
        private void SetTime()
        {
            // The age is shown in the largest unit reached, followed directly by the localized
            // unit, a space and the localized word for ago; for 7200 the text starts with 2 and
            // the hour unit, and any negative age is shown as 0 seconds.
            var txt = " " + LocalizationManager.Instance().GetLocalizationText("Ago");
            var time = _record._agoTime;

            if (time >= 86400)
            {
                _timeText.text = time / 86400 + LocalizationManager.Instance().GetLocalizationText("Day") + txt;
            }
            else if (time >= 3600)
            {
                _timeText.text = time / 3600 + LocalizationManager.Instance().GetLocalizationText("Hour") + txt;
            }
            else if (time >= 60)
            {
                _timeText.text = time / 60 + LocalizationManager.Instance().GetLocalizationText("Minute") + txt;
            }
            else if (time >= 0)
            {
                _timeText.text = time + LocalizationManager.Instance().GetLocalizationText("Second") + txt;
            }
            else
            {
                _timeText.text = "0" + LocalizationManager.Instance().GetLocalizationText("Second") + txt;
            }
        }

        /// <summary>
        /// 设置胜负标签
        /// </summary>
        /// <param name="type"></param>
        private void SetWinTypeSprite(GameRecordType type)
        {
            // An unknown type logs an error and leaves the previous sprite and size unchanged.
            Sprite typeSprite = null;
            switch (type)
            {
                case GameRecordType.Lose:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Defeated");
                    break;
                case GameRecordType.CompareWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Winner");
                    break;
                case GameRecordType.FollowWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Knock2");
                    break;
                case GameRecordType.KnockWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Knock1");
                    break;
                case GameRecordType.ThreeOfKindWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_ThreeOfKind");
                    break;
                case GameRecordType.StraightWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_Straight");
                    break;
                case GameRecordType.FlushWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_Flush");
                    break;
                case GameRecordType.FullHouseWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_FullHouse");
                    break;
                case GameRecordType.FourOfKindWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_FourOfKind");
                    break;
                case GameRecordType.StraightFlushWin:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_StraightFlush");
                    break;
                case GameRecordType.Tied:
                    typeSprite = AssetCacheManager.Instance().LoadSpriteWithCache("Tied");
                    break;
                default:
                    Debug.LogError("SetWinTypeSprite: WinType Not Exist");
                    break;
            }
            if (typeSprite != null)
            {
                //生成标签
                float vY = 40;
                // Height is fixed at 40 and the width keeps the sprite's aspect: bounds of 2 by 1
                // give a scale of 1/40, so a width of 80 and a size of 80 by 40.
                float scale = typeSprite.bounds.size.y / vY;
                float vX = typeSprite.bounds.size.x / scale;
                _typeRect.sizeDelta = new Vector2(vX, vY);
                _typeImage.sprite = typeSprite;
            }
        }

        /// <summary>
        /// 刷新玩家视图
        /// </summary>
        private void RefreshPlayerItem(List<GameRecordPlayerInfo> _playerInfos)
        {
            float min = float.Parse(_record._minChips);

            // The own entry fills the fixed item and sets the info the details click uses; each
            // other entry takes the next pooled item in list order.
            for (int i = 0; i < _playerInfos.Count; i++)
            {
                var info = _playerInfos[i];
                if (info._isSelf)
                {
                    _selfInfo = info;
                    _mineItem.RefreshView(info);
                }
                else
                {
                    // Only a Lose record gives other players the lose color; every other outcome,
                    // Tied included, gives them the win color.
                    var item = GetPlayerItem();
                    //设置颜色
                    item.SetColor(_record._winType == GameRecordType.Lose ? GameRecordUtil.LoseColor : GameRecordUtil.WinColor);
                    item.RefreshView(info);
                }
            }
        }

        /// <summary>
        /// 获取玩家详情
        /// </summary>
        /// <returns></returns>
        private GameRecordPlayerItem GetPlayerItem()
        {
            GameRecordPlayerItem item;
            if (_playerListShowIndex == _playerList.Count - 1)
            {
                //新建
                var go = Object.Instantiate(_playerItemPrefab);
                // Passing false keeps the prefab's local layout instead of its world position when
                // parenting under the details object.
                go.transform.SetParent(_detailBtn.transform, false);
                item = go.AddComponent<GameRecordPlayerItem>();
                item.Init();
                _playerList.Add(item);
            }
            return _playerList[++_playerListShowIndex];
        }

        /// <summary>
        /// 隐藏玩家详情
        /// </summary>
        private void HidePlayerItem()
        {
            // Items are only hidden, not destroyed, so later rows reuse them.
            for (int i = 0; i < _playerList.Count; i++)
            {
                _playerList[i].gameObject.SetActive(false);
            }
            _playerListShowIndex = -1;
            // The row is also collapsed, so it reappears with the chip total showing.
            SwitchDetailView(true);
        }

        /// <summary>
        /// 切换详情视图
        /// </summary>
        /// <param name="contractView"></param>
        private void SwitchDetailView(bool contractView)
        {
            // True shows the chip total and down arrow; false shows the share button, details and
            // up arrow, and the two groups are always opposite.
            _chipText.gameObject.SetActive(contractView);
            _arrowDown.SetActive(contractView);
            _shareBtn.gameObject.SetActive(!contractView);
            _detailBtn.gameObject.SetActive(!contractView);
            _arrowUp.SetActive(!contractView);
        }
    }
}

/*
 * Shows an activity's ranking summary card: blind range, activity period, the first three reward
 * tiers with images and names, the player's score and rank, and when the ranking ends. Awake runs
 * Init, which caches child objects, records the reward images' original sizes, hides those images
 * and wires three buttons. SetRankViewData stores the data and calls RefreshView. The rank button
 * dispatches "ShowRankWindow" with the label id, the help button opens the score help, and the
 * play button dispatches "ShowRoomListView" with the label, blinds and play type.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ActivityRankListView : UIView
    {
        private Image _btnHightImage = null;
        private Image _rankFirstImage = null;
        private Image _rankSecondImage = null;
        private Image _rankThirdImage = null;
        private Text _chipRangeText = null;
        private Text _rankFirstText = null;
        private Text _rankSecondText = null;
        private Text _rankThirdText = null;
        private Text _rankFirstTopText = null;
        private Text _rankSecondTopText = null;
        private Text _rankThirdTopText = null;
        private Text _currentIntegralText = null;
        private Text _currentRankingText = null;
        private Text _rankTimeText = null;
        private Text _rankEndTimeText = null;
        private Text _integralHelpText = null;
        private Text _rewardHelpText = null;
        private Button _integralHelpBtn = null;
        private Button _rankBtn = null;
        private Button _playBtn = null;
        /// <summary>
        /// Sizes captured in Init, so RefreshView can restore each reward image before loading a
        /// new texture into it.
        /// </summary>
        private Vector2 _orignalLeftSizeDelta = new Vector2();
        private Vector2 _orignalMiddleSizeDelta = new Vector2();
        private Vector2 _orignalRightSizeDelta = new Vector2();
        private GameObject _noContent;
        private ActivityRankViewData _rankViewData;

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        public void Init()
        {
            _noContent = GetChildGameObject("NoContent");
            _rankFirstImage = GetChildUIImage("ActivityBar/NO1/Image");
            _rankSecondImage = GetChildUIImage("ActivityBar/NO2/Image");
            _rankThirdImage = GetChildUIImage("ActivityBar/NO3/Image");
            _btnHightImage = GetChildUIImage("Button_Play/Image_Highlight");
            _chipRangeText = GetChildUIText("Text_Round");
            _rankFirstText = GetChildUIText("ActivityBar/NO1/Text");
            _rankSecondText = GetChildUIText("ActivityBar/NO2/Text");
            _rankThirdText = GetChildUIText("ActivityBar/NO3/Text");
            _rankFirstTopText = GetChildUIText("Image_Rank_1/Text_Rank_1");
            _rankSecondTopText = GetChildUIText("Image_Rank_2/Text_Rank_1");
            _rankThirdTopText = GetChildUIText("Image_Rank_3/Text_Rank_1");
            _currentIntegralText = GetChildUIText("Text_IntegralNum");
            _currentRankingText = GetChildUIText("Text_RankingNum");
            _rankTimeText = GetChildUIText("Text_Day");
            _rankEndTimeText = GetChildUIText("Text_Time");
            _integralHelpText = GetChildUIText("Participatory/Text_Participatory");
            _rewardHelpText = GetChildUIText("Text_reward");
            _integralHelpBtn = GetChildUIButton("Participatory/Button_Illustrate");
            _rankBtn = GetChildUIButton("Button_Ranking");
            _playBtn = GetChildUIButton("Button_Play");
            _orignalLeftSizeDelta = _rankFirstImage.GetComponent<RectTransform>().sizeDelta;
            _orignalMiddleSizeDelta = _rankSecondImage.GetComponent<RectTransform>().sizeDelta;
            _orignalRightSizeDelta = _rankThirdImage.GetComponent<RectTransform>().sizeDelta;
            // Reward images stay hidden until their texture load succeeds.
            _rankFirstImage.gameObject.SetActive(false);
            _rankSecondImage.gameObject.SetActive(false);
            _rankThirdImage.gameObject.SetActive(false);
            InitClick();
        }

        /// <summary>
        /// Each button plays the open-window sound before its handler. A missing button is logged
        /// and the others are still wired.
        /// </summary>
        public void InitClick()
        {
            if (_rankBtn != null)
            {
                _rankBtn.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
                    OnRankBtnClick();
                });
            }
            else
            {
                Debug.LogError("ActivityRankListView#InitClick#_rankBtn = null");
            }
            if (_integralHelpBtn != null)
            {
                _integralHelpBtn.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
                    OnIntegralHelpBtnClick();
                });
            }
            else
            {
                Debug.LogError("ActivityRankListView#InitClick#_integralHelpBtn = null");
            }
            if (_playBtn != null)
            {
                _playBtn.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
                    OnPalyBtnClick();
                });
            }
            else
            {
                Debug.LogError("ActivityRankListView#InitClick#_playBtn = null");
            }
        }

        /// <summary>
        /// Hides the play button's highlight each time the card is enabled; Awake has already run
        /// Init, so the field is set by then.
        /// </summary>
        private void OnEnable()
        {
            if (_btnHightImage != null)
            {
                _btnHightImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// pIsRoom is stored on the data: 0 shows the play button and 1 hides it. Null data shows
        /// the no-content panel and hides the reward images but leaves the texts and the stored
        /// data as they were.
        /// </summary>
        public void SetRankViewData(ActivityRankViewData pData, int pIsRoom)
        {
            if (pData != null)
            {
                _rankViewData = pData;
                _rankViewData.isRoom = pIsRoom;
                RefreshView();
                _noContent.SetActive(false);
            }
            else
            {
                _noContent.SetActive(true);
                _rankFirstImage.gameObject.SetActive(false);
                _rankSecondImage.gameObject.SetActive(false);
                _rankThirdImage.gameObject.SetActive(false);
            }
        }

        public void RefreshView()
        {
            if (_rankViewData != null)
            {
                if (_rankViewData.isRoom == 0)
                {
                    _playBtn.gameObject.SetActive(true);
                }
                else if (_rankViewData.isRoom == 1)
                {
                    _playBtn.gameObject.SetActive(false);
                }
                // Sorts blindArray in place, so the first and last entries give the smallest and
                // largest blind, shown as min-max. With no blinds, the previous range text stays.
                if (_rankViewData.blindArray.Count > 0)
                {
                    _rankViewData.blindArray.Sort();
                    _chipRangeText.text = StringBuilderHelper.GetPathString(new string[]
                    {
                        FormatUtil.GetFormatSize(_rankViewData.blindArray[0].ToString()),
                        "-",
                        FormatUtil.GetFormatSize(_rankViewData.blindArray[_rankViewData.blindArray.Count - 1].ToString())
                    });
                }
                _rankTimeText.text = StringBuilderHelper.GetPathString(new string[] { _rankViewData.startTime, "~", _rankViewData.endTime });

                // The reward section needs at least three tiers, and each of the first three must
                // hold at least one award entry, since index 0 of its awardList is read. The
                // highest rewarded rank is the last tier's endRank. With fewer than three tiers,
                // all reward texts and images stay unchanged.
                if (_rankViewData.awardListData.Count >= 3)
                {
                    string _maxName = _rankViewData.awardListData[_rankViewData.awardListData.Count - 1].endRank.ToString();
                    _rewardHelpText.text = string.Format(LocalizationManager.Instance().GetLocalizationText("RankCanReward"), _maxName);

                    _rankFirstImage.GetComponent<RectTransform>().sizeDelta = _orignalLeftSizeDelta;
                    _rankSecondImage.GetComponent<RectTransform>().sizeDelta = _orignalMiddleSizeDelta;
                    _rankThirdImage.GetComponent<RectTransform>().sizeDelta = _orignalRightSizeDelta;

                    // Each image is shown only when the loader reports success with a non-null
                    // image; a failed load leaves it hidden.
                    LocalImageLoader.GetInstance().LoadImageTexture(_rankFirstImage, _rankViewData.awardListData[0].awardList[0].url, EM_LocalLoaderType.ActivityImg, delegate (Image img, bool ret)
                    {
                        if (ret && img != null)
                        {
                            img.gameObject.SetActive(true);
                        }

                    });
                    LocalImageLoader.GetInstance().LoadImageTexture(_rankSecondImage, _rankViewData.awardListData[1].awardList[0].url, EM_LocalLoaderType.ActivityImg, delegate (Image img, bool ret)
                    {
                        if (ret && img != null)
                        {
                            img.gameObject.SetActive(true);
                        }

                    });
                    LocalImageLoader.GetInstance().LoadImageTexture(_rankThirdImage, _rankViewData.awardListData[2].awardList[0].url, EM_LocalLoaderType.ActivityImg, delegate (Image img, bool ret)
                    {
                        if (ret && img != null)
                        {
                            img.gameObject.SetActive(true);
                        }

                    });

                    string left = LocalizationManager.Instance().GetLocalizationText("RankZone");
                    //如果rank min == max，只显示min
                    //第一排
                    if (_rankViewData.awardListData[0].startRank == _rankViewData.awardListData[0].endRank)
                    {
                        _rankFirstTopText.text = StringBuilderHelper.GetPathString(new string[]
                        { left, _rankViewData.awardListData[0].startRank.ToString() });
                    }
                    else
                    {
                        _rankFirstTopText.text = StringBuilderHelper.GetPathString(new string[]
                        { left, _rankViewData.awardListData[0].startRank.ToString(), "-", _rankViewData.awardListData[0].endRank.ToString() });
                    }
                    //第二排
                    if (_rankViewData.awardListData[1].startRank == _rankViewData.awardListData[1].endRank)
                    {
                        _rankSecondTopText.text = StringBuilderHelper.GetPathString(new string[]
                        { left, _rankViewData.awardListData[1].startRank.ToString() });
                    }
                    else
                    {
                        _rankSecondTopText.text = StringBuilderHelper.GetPathString(new string[]
                        { left, _rankViewData.awardListData[1].startRank.ToString(), "-", _rankViewData.awardListData[1].endRank.ToString() });
                    }
                    //第三排
                    if (_rankViewData.awardListData[2].startRank == _rankViewData.awardListData[2].endRank)
                    {
                        _rankThirdTopText.text = StringBuilderHelper.GetPathString(new string[]
                        { left, _rankViewData.awardListData[2].startRank.ToString() });
                    }
                    else
                    {
                        _rankThirdTopText.text = StringBuilderHelper.GetPathString(new string[]
                        { left, _rankViewData.awardListData[2].startRank.ToString(), "-", _rankViewData.awardListData[2].endRank.ToString() });
                    }

                    _rankFirstText.text = _rankViewData.awardListData[0].awardList[0].name;
                    _rankSecondText.text = _rankViewData.awardListData[1].awardList[0].name;
                    _rankThirdText.text = _rankViewData.awardListData[2].awardList[0].name;
                }

                // Only score types above 3 get the help button; GetIntegralText has texts for
                // types 1 to 5.
                if (_rankViewData.inteType > 3)
                {
                    _integralHelpBtn.gameObject.SetActive(true);
                }
                else
                {
                    _integralHelpBtn.gameObject.SetActive(false);
                }

                _integralHelpText.text = GetIntegralText(_rankViewData.inteType);

                // The score is shown in full format, while the rank comes from the rankCount
                // string as given.
                _currentIntegralText.text = FormatUtil.GetFullFormatSize(_rankViewData.simpleRankData.count);
                // isRank 0 shows rankCount with a plus sign, so 100 becomes 100+. Values other
                // than 0 and 1 keep the previous rank text.
                if (_rankViewData.simpleRankData.isRank == 0)//实名未参加
                {
                    _currentRankingText.text = StringBuilderHelper.GetPathString(new string[] {_rankViewData.simpleRankData.rankCount, "+"});
                }
                else if (_rankViewData.simpleRankData.isRank == 1)//实名参加
                {
                    _currentRankingText.text = _rankViewData.simpleRankData.rankCount;
                }

                // endType 1 and 2 pick the localized end text; other values leave it unchanged.
                if (_rankViewData.endType == 1)
                {
                    _rankEndTimeText.text = LocalizationManager.Instance().GetLocalizationText("RankZeroGet");
                }
                else if (_rankViewData.endType == 2)
                {
                    _rankEndTimeText.text = LocalizationManager.Instance().GetLocalizationText("RankEndGet");
                }
            }
        }

        /// <summary>
        /// Maps score types 1 to 5 to the keys IntegralType1 to IntegralType5; any other type gives
        /// an empty string.
        /// </summary>
        public string GetIntegralText(int type)
        {
            string result = "";

            if (type == 1)
            {
                result = LocalizationManager.Instance().GetLocalizationText("IntegralType1");
            }
            else if (type == 2)
            {
                result = LocalizationManager.Instance().GetLocalizationText("IntegralType2");
            }
            else if (type == 3)
            {
                result = LocalizationManager.Instance().GetLocalizationText("IntegralType3");
            }
            else if (type == 4)
            {
                result = LocalizationManager.Instance().GetLocalizationText("IntegralType4");
            }
            else if (type == 5)
            {
                result = LocalizationManager.Instance().GetLocalizationText("IntegralType5");
            }

            return result;
        }

        /// <summary>
        /// labelId must be an integer string, because int.Parse throws on anything else. Does
        /// nothing before data has been set.
        /// </summary>
        private void OnRankBtnClick()
        {
            if (_rankViewData != null)
            {
                dispatcher.Dispatch("ShowRankWindow", int.Parse(_rankViewData.labelId));
            }
        }

        private void OnIntegralHelpBtnClick()
        {
            dispatcher.Dispatch("ShowIntegralHelpWindow");
        }

        /// <summary>
        /// Sends the current label, the blinds (sorted if RefreshView has run) and the play type,
        /// with an empty activity id, to the room list as a dictionary.
        /// </summary>
        private void OnPalyBtnClick()
        {
            if (_rankViewData != null)
            {
                ActivityToRoomParam param = new ActivityToRoomParam();
                param.labelId = _rankViewData.labelId;
                param.activityId = string.Empty;
                param.blinds = _rankViewData.blindArray;
                param.type = _rankViewData.playType;

                dispatcher.Dispatch("ShowRoomListView", param.ToDictionary());

            }
        }

        /// <summary>
        /// Null until SetRankViewData receives non-null data; a later null call keeps the previous
        /// data.
        /// </summary>
        public ActivityRankViewData GetData()
        {
            return _rankViewData;
        }

        /// <summary>
        /// The help and rank buttons are switched by enabling or disabling their Button components,
        /// which stops clicks. The play button uses interactable, which also moves it to its
        /// disabled transition.
        /// </summary>
        public void RefreshBtnEnble(bool isShow)
        {
            if (_integralHelpBtn != null)
            {
                _integralHelpBtn.enabled = isShow;
            }
            if (_rankBtn != null)
            {
                _rankBtn.enabled = isShow;
            }
            if (_playBtn != null)
            {
                _playBtn.interactable = isShow;
            }
        }
    }
}

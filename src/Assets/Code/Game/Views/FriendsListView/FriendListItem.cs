using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using System.Collections;

namespace VELLAVO.Views
{
    public class FriendListItem : ScrollItem
    {
        CircleImage _headImage;
        Image _sexBoyImage;
        Image _sexGirlImage;
        Image _platformImage;
        Text _nickNameText;
        Text _coinsText;
        Text _stateRoomText;
        Text _stateLobbyText;
        Text _stateOfflineText;
        Text _recentOnline;
        Button _presentBtn; //present btn
        Button _deleteBtn;  //delete button
        Button _infoBtn;  //detailInfo view

        Animation deleteAnimation;
        AnimationClip _clips;
        public FriendInfo _item;

        public override void Init()
        {
            _headImage = transform.Find("Image_BG/Head_Info/Image_Head").GetComponent<CircleImage>();
           
            _sexBoyImage = GetChildUIImage("Image_BG/Head_Info/Image_SexBoy");
            _sexGirlImage = GetChildUIImage("Image_BG/Head_Info/Image_SexGirl");
            _platformImage = GetChildUIImage("Image_BG/Head_Info/Image_FB");
            _nickNameText = GetChildUIText("Image_BG/Head_Info/Text_Name");
            _coinsText = GetChildUIText("Image_BG/Head_Info/Text_Chip_Number");
            _stateRoomText = GetChildUIText("Image_BG/State/State_Table");
            _stateLobbyText = GetChildUIText("Image_BG/State/State_Lobby");
            _stateOfflineText = GetChildUIText("Image_BG/State/State_Offline");
            _recentOnline = GetChildUIText("Image_BG/Text_OnLineTime");
            deleteAnimation = GetComponent<Animation>();
            _clips = deleteAnimation.GetClip("Back");

            _presentBtn = GetChildUIButton("Image_BG/State/Button_Gift");
            _presentBtn.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow");
                OnPresentClick();
            });
            _deleteBtn = GetChildUIButton("Button_Delete");
            _deleteBtn.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("Common_DeleteItem");
                OnDeleteFriendItem();
            });
            _infoBtn = GetChildUIButton("Image_BG/Image_BG");
            _infoBtn.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                OnDetailInfoClick();
            });
        }

        public override void Show()
        {
            GetComponent<CanvasGroup>().alpha = 1;
            gameObject.SetActive(true);
        }
        /// <summary>
        /// ready to delete the friend
        /// </summary>
        public void OnReadyDeleteFriendItem()
        {
            if(deleteAnimation != null)
            {
                deleteAnimation.Play("Click");
            }
        }
        public void OnCancelDeleteFriendItem() {
            if (deleteAnimation != null && _clips != null) {
                deleteAnimation.Play("Back");
            }
        }
        /// <summary>
        /// delete the friend
        /// </summary>
        public void OnDeleteFriendItem()
        {
            StartCoroutine(DeleteFriend_i());
        }

        private IEnumerator DeleteFriend_i()
        {
            if (deleteAnimation != null)
            {
                deleteAnimation.Play("Delete");
                float duration = deleteAnimation.GetClip("Delete").length;
                yield return Yielders.GetWaitForSeconds(duration);

                dispatcher.Dispatch("DeleteFriend", this);
            }
        }

        /// <summary>
        /// detail information view (show user info)
        /// </summary>
        public void OnDetailInfoClick()
        {
            dispatcher.Dispatch("FriendDetailInfo", _item._userId);
        }

        /// <summary>
        /// prepare the presents
        /// </summary>
        public void OnPresentClick()
        {
            dispatcher.Dispatch("ShowShopView");
        }

        public override void SetItemData(object data)
        {
            if(data == null)
            {
                this.transform.gameObject.SetActive(false);
                return;
            }

            _item = data as FriendInfo;
            this.transform.gameObject.SetActive(true);
            LocalImageLoader.GetInstance().LoadImageTexture(_headImage, _item._headUrl, EM_LocalLoaderType.HeadImg, delegate (Image img, bool bRet) {
                if (!bRet)
                {
                    if(_item._sex == 0)
                    {
                        img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_female");
                    }
                    else
                    {
                        img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
                    }
                }
            });

            if(_item._sex == 0)
            {
                _sexBoyImage.gameObject.SetActive(false);
                _sexGirlImage.gameObject.SetActive(true);
            }
            else
            {
                _sexBoyImage.gameObject.SetActive(true);
                _sexGirlImage.gameObject.SetActive(false);
            }

            if(_item._platform == 1)
            {
                _platformImage.gameObject.SetActive(true);
                _deleteBtn.gameObject.SetActive(false);
            }
            else
            {
                _platformImage.gameObject.SetActive(false);
                _deleteBtn.gameObject.SetActive(true);
            }

            _nickNameText.StringIntercept(_item._name, "...");
            _recentOnline.text = ShowRecentOnlineTime(_item._lateOnLineTime);
            _coinsText.text = _item._chipCount.ToString().GetFormatSize();
            FriendState state = (FriendState) _item._state;
            switch(state)
            {
                case FriendState.OffLine:
                    _stateOfflineText.text = LocalizationManager.Instance().GetLocalizationText("FriendOffLine");
                    _stateLobbyText.gameObject.SetActive(false);
                    _stateRoomText.gameObject.SetActive(false);
                    _stateOfflineText.gameObject.SetActive(true);
                    _recentOnline.gameObject.SetActive(true);
                    break;
                case FriendState.OnLine:
                    _stateLobbyText.text = LocalizationManager.Instance().GetLocalizationText("FriendOnLobby");
                    _stateLobbyText.gameObject.SetActive(true);
                    _stateRoomText.gameObject.SetActive(false);
                    _stateOfflineText.gameObject.SetActive(false);
                    _recentOnline.gameObject.SetActive(false);
                    break;
                case FriendState.InAk:
                    _stateRoomText.text = LocalizationManager.Instance().GetLocalizationText("FriendLittle");
                    string d = _item._roomBet.ToString().GetFormatSize();
                    Text stateRoomValus = GetChildUIText("Image_BG/State/State_Table/Text");
                    stateRoomValus.text = string.Format(LocalizationManager.Instance().GetLocalizationText("FriendBottom") + ":" + d);
                    _stateLobbyText.gameObject.SetActive(false);
                    _stateRoomText.gameObject.SetActive(true);
                    _stateOfflineText.gameObject.SetActive(false);
                    _recentOnline.gameObject.SetActive(false);
                    break;
            }
        }
        public override void Reset()
        {
            _item = null;
            _coinsText.text = "";
            _nickNameText.text = "";
            _recentOnline.text = "";
            _headImage.sprite = null;

            _deleteBtn.gameObject.SetActive(true);
            _platformImage.gameObject.SetActive(false);
        }

        //***********************************  private method: *******************************
        private string ShowRecentOnlineTime(long timeStamp)
        {
            string strRet = "";

            if (timeStamp > 0)
            {
                long timeStampCompareValue = FormatUtil.GetTimeStamp() - timeStamp;
                if (timeStampCompareValue > 0)
                {
                    int diffValue = (int)(timeStampCompareValue / 86400L);
                    if (diffValue > 7)
                    {
                        strRet = string.Format(LocalizationManager.Instance().GetLocalizationText("FriendRecentDay"), "7");
                    }
                    else if (diffValue > 0 && diffValue <= 7)
                    {
                        strRet = string.Format(LocalizationManager.Instance().GetLocalizationText("FriendRecentDay"), diffValue.ToString());
                    }
                    else
                    {
                        int lastSlotsDiffValue = (int)(timeStampCompareValue % 86400L / 3600L);
                        if (lastSlotsDiffValue > 0)
                        {
                            strRet = string.Format(LocalizationManager.Instance().GetLocalizationText("FriendRecentHour"), lastSlotsDiffValue.ToString());
                        }
                        else
                        {
                            strRet = string.Format(LocalizationManager.Instance().GetLocalizationText("FriendRecentHour"), "1");
                        }
                    }
                }
            }
            return strRet;
        }
        public void RefreshBtnEnble(bool isShow)
        {
            if(_presentBtn != null)
            {
                _presentBtn.enabled = isShow;
            }
            if(_deleteBtn != null)
            {
                _deleteBtn.enabled = isShow;
            }

            if(_infoBtn != null)
            {
                _infoBtn.enabled = isShow;
            }
        }
    }
}

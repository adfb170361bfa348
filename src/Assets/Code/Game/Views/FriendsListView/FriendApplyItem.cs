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
    public class FriendApplyItem : ScrollItem
    {
        CircleImage _headImage;
        Image _sexBoyImage;
        Image _sexGirlImage;
        Image _platformImage;
        Text _nickNameText;
        Text _coinsText;
        Text _recentOnline;

        Button _refuseBtn; //refuse item btn
        Button _agreeBtn;  //agree button
        Button _infoBtn;  //detailInfo view

        public FriendApplyInfo _item;
        Animation deleteAnimation;

        public override void Init()
        {
            _headImage = transform.Find("Image_BG/Head_Info/Image_Head").GetComponent<CircleImage>();
           
            _sexBoyImage = GetChildUIImage("Image_BG/Head_Info/Image_SexBoy");
            _sexGirlImage = GetChildUIImage("Image_BG/Head_Info/Image_SexGirl");
            _platformImage = GetChildUIImage("Image_BG/Head_Info/Image_FB");
            _nickNameText = GetChildUIText("Image_BG/Head_Info/Text_Name");
            _coinsText = GetChildUIText("Image_BG/Head_Info/Text_Chip_Number");
            _recentOnline = GetChildUIText("Image_BG/Text_RecentOnline");
            _agreeBtn = GetChildUIButton("Image_BG/Button_ADD");
            _refuseBtn = GetChildUIButton("Image_BG/Button_Refuse");
            _infoBtn = GetChildUIButton("Image_BG/Image_BG");
            deleteAnimation = GetComponent<Animation>();

            _infoBtn.onClick.AddListener(() =>
            {
                OnDetailInfoClick();
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });
            _agreeBtn.onClick.AddListener(() => {
                OnDeleteApplyItem(true);
            });
            _refuseBtn.onClick.AddListener(() => {
                OnDeleteApplyItem(false);
            });
        }

        public override void Show()
        {
            GetComponent<CanvasGroup>().alpha = 1;
            GetComponent<CanvasGroup>().interactable = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// detail information view (show user info)
        /// </summary>
        public void OnDetailInfoClick()
        {
            dispatcher.Dispatch("FriendDetailInfo", _item._userId);
        }

        /// <summary>
        /// delete the apply item
        /// </summary>
        public void OnDeleteApplyItem(bool isAdd)
        {
            StartCoroutine(DeleteApplyItem_i(isAdd));
        }

        private IEnumerator DeleteApplyItem_i(bool isAdd)
        {
            if (deleteAnimation != null)
            {
                SoundManager.Instance().PlayActionSound("Common_DeleteItem");
                deleteAnimation.Play("ADDFriend");
                float duration = deleteAnimation.GetClip("ADDFriend").length;
                yield return Yielders.GetWaitForSeconds(duration);
                if (isAdd)
                {
                    dispatcher.Dispatch("AcceptAddFriend", this);
                }
                else
                {
                    dispatcher.Dispatch("RefuseAddFriend", this);
                }
            }
        }
        public override void SetItemData(object data)
        {
            if(data == null)
            {
                this.transform.gameObject.SetActive(false);
                return;
            }
            //if friendInfo is same as inner, we no need to update anymore
            if (_item == data)
            {
                return;
            }
            _item = data as FriendApplyInfo;
            this.transform.gameObject.SetActive(true);
            LocalImageLoader.GetInstance().LoadImageTexture(_headImage, _item._headUrl, EM_LocalLoaderType.HeadImg, delegate (Image img, bool bRet) {
                if (!bRet)
                {
                    if (_item._sex == 0)
                    {
                        img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_female");
                    }
                    else
                    {
                        img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
                    }
                }
            });

            if (_item._sex == 0)
            {
                _sexBoyImage.gameObject.SetActive(false);
                _sexGirlImage.gameObject.SetActive(true);
            }
            else
            {
                _sexBoyImage.gameObject.SetActive(true);
                _sexGirlImage.gameObject.SetActive(false);
            }
            _platformImage.gameObject.SetActive(false);
            _nickNameText.StringIntercept(_item._name, "...");
            _coinsText.text = _item._chipCount.ToString().GetFormatSize();
            _recentOnline.text = _ShowRecentOnlineTime(_item._lateOnLineTime);
        }
        public override void Reset()
        {
            _platformImage.gameObject.SetActive(false);
            _headImage.sprite = null;
            _item = null;
            _nickNameText.text = "";
            _coinsText.text = "";
            _recentOnline.text = "";
        }

        public string GetNiceName()
        {
            if(_item != null)
            {
                return _item._name;
            }
            return null;
        }

        //***********************************  private method: *******************************
        private string _ShowRecentOnlineTime(long timeStamp)
        {
            string strRet = "";

            if (timeStamp > 0)
            {
                long timeStampCompareValue = FormatUtil.GetTimeStamp() - timeStamp;
                if (timeStampCompareValue > 0)
                {
                    int diffValue = (int)(timeStampCompareValue / 86400L);

                    if(diffValue > 7)
                    {
                        strRet = string.Format(LocalizationManager.Instance().GetLocalizationText("FriendRecentDay"), "7");
                    }
                    else if(diffValue > 0 && diffValue <= 7)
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
            if (_refuseBtn != null)
            {
                _refuseBtn.interactable = isShow;
            }
            if (_agreeBtn != null)
            {
                _agreeBtn.interactable = isShow;
            }

            if (_infoBtn != null)
            {
                _infoBtn.enabled = isShow;
            }
        }
    }
}

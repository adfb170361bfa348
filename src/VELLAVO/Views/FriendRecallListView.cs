/*
 * Shows a scrolling list of friends to recall, two per row. FriendRecallListView wraps each
 * FriendReCallInfo array as one data-source entry of a ScrollView. A FriendRecallItemGroup takes
 * one such array and feeds its entries at index 0 and 1 to its two FriendReCallItem cells. Each
 * cell shows a head image, a sex icon, a name and a recall or get-award button chosen by the
 * recall state. A cell's Init must run before SetItemData or Reset, because those use the child
 * widgets that Init looks up.
 */
namespace VELLAVO.Views
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using VELLAVO;
    using VELLAVO.Common;
    using VELLAVO.Manager;
    using VELLAVO.ApiModel;
    using DG.Tweening;


    /// <summary>
    /// One friend cell. Every widget field is filled only by Init, so every other member except
    /// RefreshBtnEnble dereferences fields that are null until then.
    /// </summary>
    public class FriendReCallItem : UIView
    {
        CircleImage     _headImage;
        Image           _sexBoyImage;
        Image           _sexGirlImage;        
        Image           _platformImage;

        Image           _awardImage1;
        Image           _awardImage2;

        Text            _awardText1;
        Text            _awardText2;

        Text            _niceNameText;

        Button          _headBtn;
        Button          _getBtn;
        Button          _recallBtn;

        /// <summary>
        /// Last bound entry. SetItemData compares incoming data to it by reference to skip
        /// rebinding.
        /// </summary>
        public FriendReCallInfo _recallItemData = null;

        /// <summary>
        /// Looks up child widgets by hierarchy path. Each call adds another ButtonAudio to the head
        /// image and to each of the three buttons.
        /// </summary>
        public void Init()
        {
            _headImage = this.transform.Find("Image_Head").GetComponent<CircleImage>();
            _headImage.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
            _sexBoyImage = this.GetChildUIImage("Image_SexBoy");
            _sexGirlImage = this.GetChildUIImage("Image_SexGirl");
            _platformImage = this.GetChildUIImage("Image_FB");
            _awardImage1 = this.GetChildUIImage("Prize1/Image");
            _awardImage2 = this.GetChildUIImage("Prize2/Image");
            _awardText1 = this.GetChildUIText("Prize1/Text");
            _awardText2 = this.GetChildUIText("Prize2/Text");
            _niceNameText = this.GetChildUIText("Text_Name");
            _getBtn = this.GetChildUIButton("Button_Award");
            _getBtn.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
            _recallBtn = this.GetChildUIButton("Button_Recall");
            _recallBtn.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
            // Same child object as _headImage, so the head picture is also a clickable button.
            _headBtn = this.GetChildUIButton("Image_Head");
            _headBtn.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
        }

        public void SetItemData(object data)
        {
            // A null entry hides the whole cell instead of clearing it.
            if (data == null)
            {
                this.transform.gameObject.SetActive(false);
                return;
            }
            this.transform.gameObject.SetActive(true);
            // Reference comparison: passing the same instance again returns early, so changes made
            // to that instance's fields are not redrawn.
            if (_recallItemData == data)
            {
                return;
            }        
            // Data must be a FriendReCallInfo; any other type leaves the field null and the next
            // line throws.
            _recallItemData = data as FriendReCallInfo;
            
            // If loading fails, the callback falls back to a default head chosen by _sex, read
            // when the callback runs: 0 gives the female default, any other value the male one.
            LocalImageLoader.GetInstance().LoadImageTexture(_headImage, _recallItemData._headUrl, EM_LocalLoaderType.HeadImg, delegate (Image img, bool bRet) {
            // 默认头像
            if (!bRet)
            {
                if (_recallItemData._sex == 0)
                {
                    img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_female");
                }
                else
                {
                    img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
                }

            }
        });
           

            // _sex 0 shows the girl icon; any other value, e.g. 1 or 2, shows the boy icon.
            if (_recallItemData._sex == 0)
            {
                _sexBoyImage.gameObject.SetActive(false);
                _sexGirlImage.gameObject.SetActive(true);
            }
            else
            {
                _sexBoyImage.gameObject.SetActive(true);
                _sexGirlImage.gameObject.SetActive(false);
            }

            _platformImage.gameObject.SetActive(true);
 
            // The award labels are fixed text here, and the award images are left unchanged.
            _awardText1.text = "1";
            _awardText2.text = "2";
            TextExtension.StringIntercept(_niceNameText, _recallItemData._name, "...");
            // Recall and Invited both show the recall button with different labels; ReceiveAward
            // and GotAward both show the get button. Any other value leaves both buttons as they
            // were, e.g. both hidden after Reset.
            switch ((FriendReCallState)_recallItemData._reCallState)
            {
                case FriendReCallState.Recall:
                    _getBtn.gameObject.SetActive(false);
                    _recallBtn.gameObject.SetActive(true);
                    _recallBtn.GetComponentInChildren<Text>().text = LocalizationManager.Instance().GetLocalizationText("FriendRecall");
                    break;
                case FriendReCallState.Invited:
                    _getBtn.gameObject.SetActive(false);
                    _recallBtn.gameObject.SetActive(true);
                    _recallBtn.GetComponentInChildren<Text>().text = LocalizationManager.Instance().GetLocalizationText("FriendInvited");
                    break;
                case FriendReCallState.ReceiveAward:
                    _recallBtn.gameObject.SetActive(false);
                    _getBtn.gameObject.SetActive(true);
                    _getBtn.GetComponentInChildren<Text>().text = LocalizationManager.Instance().GetLocalizationText("FriendGet");
                    break;
                case FriendReCallState.GotAward:
                    _recallBtn.gameObject.SetActive(false);
                    _getBtn.gameObject.SetActive(true);
                    _getBtn.GetComponentInChildren<Text>().text = LocalizationManager.Instance().GetLocalizationText("FriendGot");
                    break;
                default:
                    break;
            } 
        }

        /// <summary>
        /// Hides the icons and buttons and blanks the images and texts. _recallItemData is left as
        /// is, so the same-reference check in SetItemData still applies afterwards.
        /// </summary>
        public void Reset()
        {
            _sexBoyImage.gameObject.SetActive(false);
            _sexGirlImage.gameObject.SetActive(false);
            _platformImage.gameObject.SetActive(false);
            _recallBtn.gameObject.SetActive(false);
            _getBtn.gameObject.SetActive(false);

            _headImage.sprite = null;
            _awardImage1.sprite = null;
            _awardImage2.sprite = null;
            _awardText1.text = "";
            _awardText2.text = "";
            _niceNameText.text = "";
        }


        /// <summary>
        /// Toggles only the Button components, not their visibility. The null checks let this run
        /// before Init.
        /// </summary>
        public void RefreshBtnEnble(bool isShow)
        {
            if (_headBtn != null)
            {
                _headBtn.enabled = isShow;
            }
            if (_getBtn != null)
            {
                _getBtn.enabled = isShow;
            }
            if (_recallBtn != null)
            {
                _recallBtn.enabled = isShow;
            }
        }
    }


    /// <summary>
    /// One scroll row holding two friend cells.
    /// </summary>
    public class FriendRecallItemGroup : ScrollItem
    {

        FriendReCallItem friendReCallItem1;
        FriendReCallItem friendReCallItem2;

        public FriendReCallInfo[] _recallItemDatas = null;
        public override void Init()
        {
            friendReCallItem1 = this.transform.Find("Item_Invitation1").GetComponent<FriendReCallItem>();
            friendReCallItem2 = this.transform.Find("Item_Invitation2").GetComponent<FriendReCallItem>();
            // If either child is missing, neither cell is initialised, and a later Reset or
            // SetItemData fails on the missing cell.
            if (friendReCallItem1 != null && friendReCallItem2 != null)
            {
                friendReCallItem1.Init();
                friendReCallItem2.Init();
            }
        } 
        
        public override void SetItemData(object data)
        {
            // Non-array data is ignored and both cells keep what they showed. Only indices 0 and 1
            // are used: a three-entry array drops its third entry, and a one-entry array leaves
            // the second cell untouched, with its old content and visibility.
            _recallItemDatas = data as FriendReCallInfo[];
            if (_recallItemDatas != null)
            {
                for (int i = 0; i < _recallItemDatas.Length; ++i)
                {
                    if (i == 0)
                    {
                        friendReCallItem1.SetItemData(_recallItemDatas[i]);
                    }
                    if (i == 1)
                    {
                        friendReCallItem2.SetItemData(_recallItemDatas[i]);
                    }
                }
            }
        } 

        /// <summary>
        /// Assumes both cells were found in Init.
        /// </summary>
        public override void Reset()
        {
            friendReCallItem1.Reset();
            friendReCallItem2.Reset();
        }
    }

    /// <summary>
    /// Holds the recall scroll view and passes list data and removals to it.
    /// </summary>
    public class FriendRecallListView : UIView
    {

        ScrollView _recallScrollView;
        protected override void Awake()
        {
            _recallScrollView = GetChildGameObject("Scroll_View").GetComponent<ScrollView>();
        }

        /// <summary>
        /// Each array becomes one scroll row. The arrays are copied into a List&lt;object&gt; for
        /// SetDataSource, and a null list throws in the loop. Without a scroll view the list is
        /// dropped.
        /// </summary>
        public void SetRecallList(List<FriendReCallInfo[]> list)
        {
            IList<object> tmpList = new List<object>();
            foreach (var item in list)
            {
                tmpList.Add(item);
            }
            if (_recallScrollView != null)
            {
                _recallScrollView.SetDataSource(tmpList);
            }
        }

        public void ShowLoadFailed()
        {
        }

        /// <summary>
        /// itemIndex counts rows, so one call removes a whole array, i.e. up to two friends.
        /// </summary>
        public void DeleteRequestItem(int itemIndex)
        {
            if (_recallScrollView != null)
            {
                _recallScrollView.RemoveItemAt(itemIndex);
            }
        }

        /// <summary>
        /// True when the scroll view reports zero items or fewer.
        /// </summary>
        public bool IsEmpty()
        {
            return _recallScrollView.GetItemCount() <= 0;
        }

        public void RefreshBtnEnble(bool isShow)
        {
        }
    }

}

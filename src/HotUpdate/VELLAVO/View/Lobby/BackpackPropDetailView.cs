/*
 * Shows the details of one backpack item and lets the player pick how many to use. RefreshView
 * fills in the name, description and image, and uses the item's type to decide whether the Use
 * button and the quantity controls appear. A null item switches to an empty-state panel instead.
 * The quantity lives only as text in the input field. The minus, plus and max buttons and
 * end-of-edit clamping keep it between 1 and PropCount, and CheckOperationButtonState hides
 * whichever step button has reached its bound. Use sends "EventUseProp" with the item and the
 * parsed count. Awake caches every child, so it must run before RefreshView.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using VELLAVO.Common;

namespace VELLAVO.Views
{
    /// <summary>
    /// 道具详情
    /// </summary>
    public partial class BackpackPropDetailView : UIView
    {
        /// <summary>
        /// Root of the detail widgets; it is hidden whenever the empty-state panel is shown.
        /// </summary>
        private GameObject _Content;
        private Image _Image_Icon;
        private Image _Image_Goods;
        private RectTransform _RectTra_Image_Goods;
        private Text _Text_Name;
        private Text _Text_Introduce;

        //加减金额操作区域
        private GameObject _Image_NubBg;
        private Button _Button_Minus;
        private Button _Button_Plus;
        private TFInputField _InputField;
        private Text _Text_Limit;
        private Button _Button_Max;

        //功能按钮设置
        private Button _Button_Sell;
        private Button _Button_Adorn;
        private Button _Button_Use;
        private Text _Text_Use;

        private GameObject _NoContent;
        private Text _noContentText;

        /// <summary>
        /// Item currently displayed; a null passed to RefreshView leaves the previous value here
        /// because that call returns before assigning.
        /// </summary>
        private TFPropData _PropData;
        /// <summary>
        /// Written into the input field on every refresh, so each newly shown item starts at a
        /// quantity of 1.
        /// </summary>
        private int _DefaultCount = 1;//道具默认的数量
        /// <summary>
        /// Size of the goods image as laid out when Awake ran; RefreshView restores it before every
        /// image load.
        /// </summary>
        private Vector2 _Image_Goods_sizeDelta = Vector2.zero;

        /// <summary>
        /// Looks up the children by path under Image_Bg. Sell and Adorn are hidden here and nothing
        /// in this view shows them again, while Use starts visible until RefreshView decides by
        /// type. The last step puts the view into its empty state.
        /// </summary>
        protected override void Awake()
        {
            _Content = GetChildGameObject("Image_Bg/Content");
            _Image_Goods = GetChildUIImage("Image_Bg/Content/Image_Goods");
            if (_Image_Goods != null)
            {
                _RectTra_Image_Goods = _Image_Goods.GetComponent<RectTransform>();
                _Image_Goods_sizeDelta = _RectTra_Image_Goods.sizeDelta;
            }

            _Image_Icon = GetChildUIImage("Image_Bg/Content/Image_Icon");
            _Text_Name = GetChildGameObject("Image_Bg/Content/Text_Name").GetComponent<Text>();
            _Text_Introduce = GetChildGameObject("Image_Bg/Content/Text_Introduce").GetComponent<Text>();

            _Image_NubBg = GetChildGameObject("Image_Bg/Content/Image_NubBg");
            _Button_Minus = GetChildUIButton("Image_Bg/Content/Image_NubBg/Button_Minus");
            _Button_Plus = GetChildUIButton("Image_Bg/Content/Image_NubBg/Button_Plus");
            _InputField = GetChildGameObject("Image_Bg/Content/Image_NubBg/InputField").GetComponent<TFInputField>();
            _Text_Limit = GetChildGameObject("Image_Bg/Content/Image_NubBg/InputField/Text_Limit").GetComponent<Text>();
            _Button_Max = GetChildUIButton("Image_Bg/Content/Image_NubBg/Button_Max");

            _Button_Sell = GetChildUIButton("Image_Bg/Content/Button_Sell");
            if (_Button_Sell != null)
            {
                _Button_Sell.gameObject.SetActive(false);
            }
            //暂时不上线功能
            _Button_Adorn = GetChildUIButton("Image_Bg/Content/Button_Adorn");
            if (_Button_Adorn != null)
            {
                _Button_Adorn.gameObject.SetActive(false);
            }

            _Button_Use = GetChildUIButton("Image_Bg/Content/Button_Use");
            if (_Button_Use != null)
            {
                _Button_Use.gameObject.SetActive(true);
            }
            GameObject useTextObj = GetChildGameObject("Image_Bg/Content/Button_Use/Text");
            if (useTextObj != null)
            {
                _Text_Use = useTextObj.GetComponent<Text>();
                if (_Text_Use != null)
                {
                    // The label is localized here and again on every RefreshView.
                    _Text_Use.text = LocalizationManager.Instance().GetLocalizationText("Use");
                }
            }

            _NoContent = GetChildGameObject("Image_Bg/NoContent");
            _noContentText = GetChildUIText("Image_Bg/NoContent/Text");

            InitClickEvent();

            ShowNoContent(true);
        }

        /// <summary>
        /// 监听点击
        /// </summary>
        private void InitClickEvent()
        {
            if (_Button_Use != null)
            {
                _Button_Use.onClick.AddListener(() =>
                {
                    OnClickedUse();
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                });
            }

            if (_Button_Minus != null)
            {
                _Button_Minus.onClick.AddListener(() =>
                {
                    OnClickedReduce();
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                });
            }
            if (_Button_Plus != null)
            {
                _Button_Plus.onClick.AddListener(() =>
                {
                    OnClickedAdd();
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                });
            }
            if (_Button_Max != null)
            {
                _Button_Max.onClick.AddListener(() =>
                {
                    OnClickedMax();
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                });
            }
            if (_Button_Sell != null)
            {
                _Button_Sell.onClick.AddListener(() =>
                {
                    OnClickedSell();
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                });
            }
            if (_Button_Adorn != null)
            {
                _Button_Adorn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                });
            }

            if (_InputField != null)
            {
                // Both finishing an edit and confirming go through OnEndEdit, so a typed value is
                // clamped either way.
                _InputField.onEndEdit.AddListener(OnEndEdit);
                _InputField.onConfirm = OnEndEdit;
            }
        }

        #region OnCliced
        /// <summary>
        /// 点击了减少个数
        /// </summary>
        private void OnClickedReduce()
        {
            if (_PropData == null)
            {
                Debug.LogError("BackpackPropModel | OnClickedReduce | _propInfo = null");
                return;
            }
            if (null == _InputField)
            {
                Debug.LogError("BackpackPropModel | OnClickedReduce | _InputField = null");
                return;
            }
            // Text that does not parse does nothing. Otherwise the count drops by one but never
            // below 1: "3" becomes "2" and minus stays visible, while "2" becomes "1" and minus is
            // hidden. At "1" the text is rewritten unchanged.
            int number = -1;
            if (int.TryParse(_InputField.text, out number))
            {
                if (number > 1)
                {
                    --number;
                }
                _InputField.text = number.ToString();
                CheckOperationButtonState(number);
            }
        }

        /// <summary>
        /// 点击了增加个数
        /// </summary>
        private void OnClickedAdd()
        {
            if (_PropData == null)
            {
                Debug.LogError("BackpackPropModel | OnClickedAdd | _propInfo = null");
                return;
            }
            if (null == _InputField)
            {
                Debug.LogError("BackpackPropModel | OnClickedAdd | _InputField = null");
                return;
            }
            int number = -1;
            if (int.TryParse(_InputField.text, out number))
            {
                // The count rises only while it is non-negative and below PropCount. With
                // PropCount 5, "4" becomes "5" and plus is hidden. At "5" nothing changes.
                if (number < _PropData.PropCount && number >= 0)
                {
                    ++number;
                    _InputField.text = number.ToString();
                    CheckOperationButtonState(number);
                }
            }
        }

        /// <summary>
        /// 点击了最大按钮
        /// </summary>
        private void OnClickedMax()
        {
            if (_PropData == null)
            {
                Debug.LogError("BackpackPropModel | OnClickedMax | _propData = null");
                return;
            }
            // Jumps straight to the full stack size; with PropCount 0 this writes "0" and hides
            // both step buttons.
            int maxCount = _PropData.PropCount;
            if (_InputField != null)
            {
                _InputField.text = maxCount.ToString();
            }
            CheckOperationButtonState(maxCount);
        }

        /// <summary>
        /// 点击出售：出售功能暂不上线(按钮已隐藏，服务器无出售接口)，同装扮按钮只响应点击音效
        /// </summary>
        private void OnClickedSell()
        {
        }

        /// <summary>
        /// 点击使用
        /// </summary>
        private void OnClickedUse()
        {
            if (null == _InputField)
            {
                Debug.LogError("BackpackPropModel | OnClickedUse | _InputField = null");
                return;
            }
            int number = -1;
            // Listeners receive an object array of the item and then the count, in that order.
            // Unparseable text dispatches nothing.
            if (int.TryParse(_InputField.text, out number))
            {
                dispatcher.Dispatch("EventUseProp", new object[] { _PropData, number });
            }
        }

        /// <summary>
        /// 检查当前数量打开关闭按钮
        /// </summary>
        private void CheckOperationButtonState(int propCount)
        {
            // Changes visibility, not interactability: plus shows while below PropCount and minus
            // while above 1. It reads _PropData, so an item must already be set.
            if (null != _Button_Plus)
            {
                _Button_Plus.gameObject.SetActive(propCount < _PropData.PropCount);
            }
            if (null != _Button_Minus)
            {
                _Button_Minus.gameObject.SetActive(propCount > 1);
            }
        }
        #endregion

        /// <summary>
        /// True only for Chip_Box_Prop, Experience_Prop and New_Role_Card. Every other listed type,
        /// any unlisted value and a null item give false, which hides the quantity controls.
        /// </summary>
        private bool IsShowUseDetail
        {
            get
            {
                if (_PropData == null)
                {
                    return false;
                }
                bool bRe = false;
                switch (_PropData.propType)
                {
                    case TFPropData.PropType.Chip_Box_Prop:
                        bRe = true;
                        break;
                    case TFPropData.PropType.Interactive_Prop:
                        bRe = false;
                        break;
                    case TFPropData.PropType.Expression_Prop:
                        bRe = false;
                        break;
                    case TFPropData.PropType.Experience_Prop:
                        bRe = true;
                        break;
                    case TFPropData.PropType.New_Role_Card:
                        bRe = true;
                        break;
                    case TFPropData.PropType.Rise_Start_Prop:
                        bRe = false;
                        break;
                    case TFPropData.PropType.Upgrade_Stuff_Prop:
                        bRe = false;
                        break;
                }
                return bRe;
            }
        }

        /// <summary>
        /// Like IsShowUseDetail, but it also shows Use for Rise_Start_Prop and Upgrade_Stuff_Prop.
        /// For those two the quantity controls stay hidden, and since the field still holds the
        /// default, Use sends a count of 1.
        /// </summary>
        private bool IsShowUseBtn
        {
            get
            {
                if (_PropData == null)
                {
                    return false;
                }
                bool bRe = false;
                switch (_PropData.propType)
                {
                    case TFPropData.PropType.Chip_Box_Prop:
                        bRe = true;
                        break;
                    case TFPropData.PropType.Interactive_Prop:
                        bRe = false;
                        break;
                    case TFPropData.PropType.Expression_Prop:
                        bRe = false;
                        break;
                    case TFPropData.PropType.Experience_Prop:
                        bRe = true;
                        break;
                    case TFPropData.PropType.New_Role_Card:
                        bRe = true;
                        break;
                    case TFPropData.PropType.Rise_Start_Prop:
                        bRe = true;
                        break;
                    case TFPropData.PropType.Upgrade_Stuff_Prop:
                        bRe = true;
                        break;
                }
                return bRe;
            }
        }

        /// <summary>
        /// Content and the empty panel are always set to opposite states, and the activity checks
        /// avoid redundant SetActive calls. The message depends on the model's selected index cast
        /// to int: 0 gives "NoNormalProp" and any other value gives "NoUpgradeProp".
        /// </summary>
        private void ShowNoContent(bool bIsShow)
        {
            if (_Content.activeSelf == bIsShow)
            {
                _Content.SetActive(!bIsShow);
            }

            if (_NoContent.gameObject.activeSelf != bIsShow)
            {
                _NoContent.SetActive(bIsShow);
            }

            if (bIsShow)
            {
                if ((int)TFPropModel.Instance._curSelectedIndex == 0)
                {
                    _noContentText.text = LocalizationManager.Instance().GetLocalizationText("NoNormalProp");
                }
                else
                {
                    _noContentText.text = LocalizationManager.Instance().GetLocalizationText("NoUpgradeProp");
                }
            }
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshView(TFPropData propData)
        {
            // A null item shows the empty panel and returns before any field is touched.
            if (propData == null)
            {
                ShowNoContent(true);
                return;
            }
            else
            {
                ShowNoContent(false);
            }

            _PropData = propData;
            if (null != _Text_Name)
            {
                _Text_Name.text = _PropData.ExperiencePropName;
            }
            if (null != _Text_Introduce)
            {
                _Text_Introduce.text = _PropData.PropDesc;
            }
            if (null != _Text_Use)
            {
                _Text_Use.text = LocalizationManager.Instance().GetLocalizationText("Use");
            }
            if (null != _Image_Goods)
            {
                // The goods image is hidden and the placeholder icon shown until LoadImgCallBack
                // reports success; the restored size keeps every item at the original layout size.
                _Image_Goods.gameObject.SetActive(false);
                _Image_Icon.gameObject.SetActive(true);
                _RectTra_Image_Goods.sizeDelta = _Image_Goods_sizeDelta;
                // The image comes from the item's PropUrl through the local loader, with the
                // item-image loader type.
                LocalImageLoader.GetInstance().LoadImageTexture(_Image_Goods, propData.PropUrl, EM_LocalLoaderType.ItemImg, LoadImgCallBack);
            }
            if (_Button_Use != null)
            {
                // Use visibility is decided by type alone, independent of the quantity controls.
                _Button_Use.gameObject.SetActive(IsShowUseBtn);
            }

            // This must run after _PropData is assigned, because it reads PropCount.
            ShowUseDetail();
        }

        /// <summary>
        /// 显示使用详情
        /// </summary>
        private void ShowUseDetail()
        {
            // Resets the quantity to the default even when the controls are hidden, which is the
            // count OnClickedUse then sends.
            if (_Image_NubBg != null)
            {
                _Image_NubBg.SetActive(IsShowUseDetail);
            }
            if (null != _InputField)
            {
                _InputField.text = _DefaultCount.ToString();
            }
            if (null != _Text_Limit)
            {
                // The limit label is built from "/ " and the stack size.
                _Text_Limit.text = StringBuilderHelper.GetPathString("/ ", _PropData.PropCount.ToString());
            }
            CheckOperationButtonState(_DefaultCount);
        }

        /// <summary>
        /// 加载图片结果回调
        /// </summary>
        private void LoadImgCallBack(Image img, bool isSuccessed)
        {
            //加载信息成功
            if (img != null && isSuccessed)
            {
                if (!img.gameObject.activeSelf)
                {
                    img.gameObject.SetActive(true);
                }
                if (_Image_Icon != null && _Image_Icon.gameObject.activeSelf)
                {
                    _Image_Icon.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 编辑结束回调
        /// </summary>
        private void OnEndEdit(string sValue)
        {
            if (null == _InputField)
            {
                return;
            }
            int number = -1;
            // Clamps the typed value into 1..PropCount. With PropCount 5, "9" becomes "5", and "0"
            // or "-2" becomes "1". Non-numeric text is left as typed and the buttons are not
            // updated.
            if (int.TryParse(sValue, out number))
            {
                int count = _PropData.PropCount;
                if (number > count)
                {
                    number = count;
                    _InputField.text = count.ToString();
                }
                else if (number < 1)
                {
                    _InputField.text = "1";
                    number = 1;
                }

                CheckOperationButtonState(number);
            }
        }

        /// <summary>
        /// 刷新按钮可交互状态
        /// </summary>
        /// <param name="isShow"></param>
        public void RefreshBtnEnble(bool isShow)
        {
            // Toggles interactability only; buttons hidden elsewhere stay hidden.
            if (_Button_Sell != null)
            {
                _Button_Sell.interactable = isShow;
            }
            if (_Button_Adorn != null)
            {
                _Button_Adorn.interactable = isShow;
            }
            if (_Button_Use != null)
            {
                _Button_Use.interactable = isShow;
            }
        }
    }
}

/*
 * Shows one theme scene as an item in the scene shop list: its picture, name, unlock state, price
 * or remaining trial time, and the in-use and selected outlines. Init must run first, because it
 * finds the child widgets by path and hooks the button; SetSceneInfo then assumes those widgets
 * exist. The owner sets the click and time-over callbacks and calls UpdateSceneExperienceInfo on
 * each timer tick. The stored ThemeSceneInfo is never changed here: remaining time is worked out
 * from the elapsed seconds passed in.
 */
using System;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    /// <summary>
	/// title:设置--商城--场景Item
	/// </summary>
    public class SceneExhibitionItem : MonoBehaviour
    {
        /// <summary>
        /// Child paths are relative to this item's transform; a missing child leaves its field
        /// null.
        /// </summary>
        private const string C_PATH_SCENE_IMG = "Image_Scene";
        private const string C_PATH_SCENE_NAME = "Image_Bg1/Text";

        private const string C_PATH_SCENE_DESC = "Image_Bg2/Time/Text_Number";
        private const string C_PATH_SCENE_TIME_ICON = "Image_Bg2/Time/Image_Icon";
        private const string C_PATH_SCENE_PRICE = "Image_Bg2/Diamonds/Text_Number";
        private const string C_PATH_SCENE_MONEY_ICON = "Image_Bg2/Diamonds/Image_Icon";

        private const string C_PATH_SCENE_LOCK_ICON = "Image_Lock";
        private const string C_PATH_SCENE_USE_TEXT = "Image_Bg3";
        private const string C_PATH_SCENE_USE_EDGE = "Image_Line2";
        private const string C_PATH_SCENE_SELECT = "Image_Line3";

        #region private member
        private Button v_Btn;
        private Image v_SceneImageTexture;
        private Text v_SceneName;

        private Text v_SceneDesc;
        private GameObject v_SceneTimeIcon;
        private Text v_SceneBuyPrice;
        private Image v_SceneMoneyIcon;

        private GameObject v_LockIcon;
        private GameObject v_UseText;
        private GameObject v_UseEdge;
        private GameObject v_SelectEdge;


        /// <summary>
        /// Gets the item's scene info when the item is clicked.
        /// </summary>
        private Action<ThemeSceneInfo> v_callback;
        /// <summary>
        /// Called when a trial scene's remaining time reaches zero.
        /// </summary>
        private Action v_TimeOverCallback;

        /// <summary>
        /// Set only by a non-null SetSceneInfo call; a null call keeps the previous value.
        /// </summary>
        private ThemeSceneInfo v_SceneInfo = null;

        /// <summary>
        /// Changed only when the select outline exists, so it stays false on items without that
        /// child.
        /// </summary>
        private bool v_IsSelect = false;
        #endregion

        #region public member

        /// <summary>
        /// Each field is looked up only while it is still null, so later calls keep widgets already
        /// found; the click listener, though, is added on every call.
        /// </summary>
        public void Init()
        {
            if (null == v_Btn)
            {
                v_Btn = this.gameObject.GetComponent<Button>();
            }

            if (null == v_SceneImageTexture)
            {
                Transform sceneTexObj = transform.Find(C_PATH_SCENE_IMG);
                if (null != sceneTexObj)
                {
                    v_SceneImageTexture = sceneTexObj.gameObject.GetComponent<Image>();
                }
            }

            if (null == v_SceneName)
            {
                Transform sceneNameObj = transform.Find(C_PATH_SCENE_NAME);
                if (null != sceneNameObj)
                {
                    v_SceneName = sceneNameObj.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_SceneDesc)
            {
                Transform sceneDescObj = transform.Find(C_PATH_SCENE_DESC);
                if (null != sceneDescObj)
                {
                    v_SceneDesc = sceneDescObj.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_SceneTimeIcon)
            {
                Transform sceneTimeIconObj = transform.Find(C_PATH_SCENE_TIME_ICON);
                if (null != sceneTimeIconObj)
                {
                    v_SceneTimeIcon = sceneTimeIconObj.gameObject;
                }
            }

            if (null == v_SceneBuyPrice)
            {
                Transform sceneBuyPriceObj = transform.Find(C_PATH_SCENE_PRICE);
                if (null != sceneBuyPriceObj)
                {
                    v_SceneBuyPrice = sceneBuyPriceObj.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_SceneMoneyIcon)
            {
                Transform sceneMoneyIconObj = transform.Find(C_PATH_SCENE_MONEY_ICON);
                if (null != sceneMoneyIconObj)
                {
                    v_SceneMoneyIcon = sceneMoneyIconObj.gameObject.GetComponent<Image>();
                }
            }

            if (null == v_LockIcon)
            {
                Transform lockIconObj = transform.Find(C_PATH_SCENE_LOCK_ICON);
                if (null != lockIconObj)
                {
                    v_LockIcon = lockIconObj.gameObject;
                }
            }

            if (null == v_UseText)
            {
                Transform usingTextObj = transform.Find(C_PATH_SCENE_USE_TEXT);
                if (null != usingTextObj)
                {
                    v_UseText = usingTextObj.gameObject;
                }
            }

            if (null == v_UseEdge)
            {
                Transform usingEdgeObj = transform.Find(C_PATH_SCENE_USE_EDGE);
                if (null != usingEdgeObj)
                {
                    v_UseEdge = usingEdgeObj.gameObject;
                }
            }

            if (null == v_SelectEdge)
            {
                Transform selectEdgeObj = transform.Find(C_PATH_SCENE_SELECT);
                if (null != selectEdgeObj)
                {
                    v_SelectEdge = selectEdgeObj.gameObject;
                }
            }

            InitClickEvent();
        }

        /// <summary>
        /// Init must have run: the widgets below are used without null checks.
        /// </summary>
        public void SetSceneInfo(ThemeSceneInfo pInfo)
        {
            ResetStatus();

            if (null == pInfo)
            {
                return;
            }

            v_SceneInfo = pInfo;

            // The picture stays hidden until the loader reports success; on failure it stays
            // hidden.
            v_SceneImageTexture.gameObject.SetActive(false);
            LocalImageLoader.GetInstance().LoadImageTexture(v_SceneImageTexture, pInfo._sceneImgUrl, EM_LocalLoaderType.ThemeScene, (Image img, bool ret) =>
            {
                if (ret)
                {
                    v_SceneImageTexture.preserveAspect = false;
                    v_SceneImageTexture.sprite = img.sprite;
                    v_SceneImageTexture.gameObject.SetActive(true);
                }
            });

            v_SceneName.text = pInfo._sceneName;
            v_UseText.SetActive(pInfo.IsUsing());
            v_UseEdge.SetActive(pInfo.IsUsing());

            // Unlocked scenes show the description line in place of the price; trial scenes show
            // the time left with a clock icon, and permanent ones show a localized label.
            if (pInfo.IsUnLock())
            {
                v_LockIcon.SetActive(false);
                v_SceneDesc.gameObject.SetActive(true);
                v_SceneBuyPrice.gameObject.SetActive(false);
                v_SceneMoneyIcon.gameObject.SetActive(false);

                if (pInfo.IsExperience())
                {
                    int expTime = pInfo._leftTime;
                    v_SceneDesc.text = FormatTime(expTime);

                    v_SceneTimeIcon.SetActive(true);
                }
                else
                {
                    v_SceneDesc.text = LocalizationManager.Instance().GetLocalizationText("SceneForever");

                    v_SceneTimeIcon.SetActive(false);
                }
            }
            else
            {
                // Locked scenes show the lock and either a price with a currency icon or the name
                // of the activity that unlocks them.
                v_LockIcon.SetActive(true);
                v_SceneTimeIcon.SetActive(false);

                if (pInfo.GetUnLockSceneType() == ThemeSceneInfo.UnLockSceneType.MoneyUnLock)
                {
                    v_SceneDesc.gameObject.SetActive(false);
                    v_SceneBuyPrice.gameObject.SetActive(true);
                    v_SceneMoneyIcon.gameObject.SetActive(true);

                    // Only the first sell entry is read, so the list must not be empty. A left
                    // time of -1 shows the full price; any other value shows the discounted price.
                    if (pInfo._sellInfoList[0]._leftTime == -1)
                    {
                        v_SceneBuyPrice.text = FormatUtil.GetFormatSize((long)pInfo._sellInfoList[0]._sellPrice);
                    }
                    else
                    {                        
                    // A discount of 0 counts as 100, meaning no discount. For example, a discount
                    // of 80 on a price of 500 gives 80 * 500 / 100 = 400. Integer division drops
                    // any fraction.
                    int tmp = (pInfo._sellInfoList[0]._discountInfo == 0 ? 100 : pInfo._sellInfoList[0]._discountInfo) * pInfo._sellInfoList[0]._sellPrice / 100;

                        v_SceneBuyPrice.text = FormatUtil.GetFormatSize(tmp.ToString());
                    }

                    // Any money type other than chips gets the diamond icon.
                    if (pInfo.GetUnLockMoneyType() == ThemeSceneInfo.UnLockMoneyType.Chip)
                    {
                        v_SceneMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ChipIcon");
                    }
                    else
                    {
                        v_SceneMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Diamonds");
                    }
                }
                else if (pInfo.GetUnLockSceneType() == ThemeSceneInfo.UnLockSceneType.ActivityUnLock)
                {
                    v_SceneDesc.gameObject.SetActive(true);
                    v_SceneBuyPrice.gameObject.SetActive(false);
                    v_SceneMoneyIcon.gameObject.SetActive(false);
                    v_SceneDesc.text = pInfo._sceneActivityName;
                }
            }


        }

        public ThemeSceneInfo GetSceneInfo()
        {
            return v_SceneInfo;
        }

        public void SetClickCallback(Action<ThemeSceneInfo> callback)
        {
            v_callback = callback;
        }

        public void SetTimeOverCallback(Action callback)
        {
            v_TimeOverCallback = callback;
        }


        /// <summary>
        /// Only toggles the outline and flag when the outline child was found.
        /// </summary>
        public void SetIsSelect(bool isSelect)
        {
            if (null != v_SelectEdge)
            {
                v_SelectEdge.SetActive(isSelect);
                v_IsSelect = isSelect;
            }
        }

        public bool GetIsSelect()
        {
            return v_IsSelect;
        }

        /// <summary>
        /// countSec is the number of seconds since the owner's timer started, taken from the stored
        /// left time. For example, _leftTime 7200 and countSec 30 shows 7170 as hours and minutes.
        /// At zero or below, the time-over callback runs in place of a text update. Locked and
        /// permanent scenes are ignored.
        /// </summary>
        public void UpdateSceneExperienceInfo(int countSec)
        {
            if (null != v_SceneInfo && (v_SceneInfo.IsUnLock() && v_SceneInfo.IsExperience()))
            {
                int leftTime = v_SceneInfo._leftTime - countSec;
                if (leftTime <= 0)
                {
                    if (null != v_TimeOverCallback)
                    {
                        v_TimeOverCallback();
                    }
                }
                else
                {
                    v_SceneDesc.text = FormatTime(leftTime);                    
                }
            }
        }

        #endregion

        #region private member

        private void InitClickEvent()
        {
            if (null != v_Btn)
            {
                // Plays the click sound on every click, but forwards the click only when a
                // callback and scene info are both set.
                v_Btn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                    if (null != v_callback && null != v_SceneInfo)
                    {
                        v_callback(v_SceneInfo);
                    }
                });
            }
        }

        /// <summary>
        /// Picks units by range: over 86400 seconds gives days and hours; over 3600 up to 86400
        /// gives hours and minutes; over 60 up to 3600 gives minutes and seconds; 60 or less (zero
        /// and negatives included) gives the raw number followed by the seconds label. For example,
        /// 90000 uses days and hours, and 45 gives "45" plus the label.
        /// </summary>
        private string FormatTime(int second)
        {
            string dayStr = LocalizationManager.Instance().GetLocalizationText("Day");
            string hourStr = LocalizationManager.Instance().GetLocalizationText("Hour");
            string minuteStr = LocalizationManager.Instance().GetLocalizationText("Minute");
            string secondStr = LocalizationManager.Instance().GetLocalizationText("Second");

            if (second > 24 * 3600)
            {
                return FormatUtil.SecondsToDH_WithUnit(second, dayStr, hourStr);
            }
            else if (second > 1 * 3600 && second <= 24 * 3600)
            {
                return FormatUtil.SecondsToHM_WithUnit(second, hourStr, minuteStr);
            }
            else if (second > 1 * 60 && second <= 1 * 3600)
            {
                return FormatUtil.SecondsToMS_WithUnit(second, minuteStr, secondStr);
            }
            else if (second <= 1 * 60)
            {
                return second + secondStr;
            }

            return "";
        }

        private void ResetStatus()
        {
        }
        #endregion
    }
}

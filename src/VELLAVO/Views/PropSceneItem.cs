/*
 * Displays one theme scene card. Init caches the child UI elements by fixed paths and hooks the
 * button. SetSceneInfo fills the image and name, the in-use marks, and one of four details chosen
 * by lock state: a countdown, a permanent label, a price or an activity name. The owner then calls
 * UpdateSceneExperienceInfo with elapsed seconds to refresh the countdown, and it fires the
 * time-over callback once the time runs out. Clicks play a sound and pass the current scene info
 * to the click callback. Init must run before SetSceneInfo, because SetSceneInfo uses the cached
 * elements without null checks.
 */
using System;
using DG.Tweening;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class PropSceneItem : MonoBehaviour
    {
        /// <summary>
        /// Paths are relative to this item's transform; if transform.Find misses a path, Init
        /// leaves the matching field null.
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

        private Button v_Btn = null;                        // 点击控件UI
        private Image v_SceneImageTexture = null;           // 场景图片纹理
        private Text v_SceneName = null;                    // 场景名称
        private Text v_SceneDesc = null;                    // 场景描述
        private GameObject v_SceneTimeIcon = null;          // 场景描述（时间）前图标
        private Text v_SceneBuyPrice = null;                // 场景解锁价格
        private Image v_SceneMoneyIcon = null;              // 场景解锁的货币类型
        private GameObject v_LockIcon = null;               // 场景解锁显示icon
        private GameObject v_UseText = null;                // 使用中
        private GameObject v_UseEdge = null;                // 描边
        /// <summary>
        /// Receives the scene info stored by the last successful SetSceneInfo; set by the owning
        /// row.
        /// </summary>
        private Action<ThemeSceneInfo> v_callback = null;   // 点击回调
        /// <summary>
        /// Invoked on each UpdateSceneExperienceInfo call that finds the trial time used up.
        /// </summary>
        private Action v_TimeOverCallback = null;           // 倒计时结束回调
        /// <summary>
        /// Last non-null info passed to SetSceneInfo; clicks and countdown updates read it.
        /// </summary>
        private ThemeSceneInfo v_SceneInfo;

        /// <summary>
        /// Each lookup is skipped when its field is already set, so repeated calls don't search
        /// again; the button listener, however, is added on every call.
        /// </summary>
        public void Init()
        {
            if(null == v_Btn)
            {
                v_Btn = gameObject.GetComponent<Button>();
            }

            if (null == v_SceneImageTexture)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_IMG);
                if (null != imgTransform)
                {
                    v_SceneImageTexture = imgTransform.gameObject.GetComponent<Image>();
                }
            }

            if (null == v_SceneName)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_NAME);
                if (null != imgTransform)
                {
                    v_SceneName = imgTransform.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_SceneDesc)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_DESC);
                if (null != imgTransform)
                {
                    v_SceneDesc = imgTransform.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_SceneTimeIcon)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_TIME_ICON);
                if (null != imgTransform)
                {
                    v_SceneTimeIcon = imgTransform.gameObject;
                }
            }

            if (null == v_SceneBuyPrice)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_PRICE);
                if (null != imgTransform)
                {
                    v_SceneBuyPrice = imgTransform.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_SceneMoneyIcon)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_MONEY_ICON);
                if (null != imgTransform)
                {
                    v_SceneMoneyIcon = imgTransform.gameObject.GetComponent<Image>();
                }
            }

            if (null == v_LockIcon)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_LOCK_ICON);
                if (null != imgTransform)
                {
                    v_LockIcon = imgTransform.gameObject;
                }
            }

            if (null == v_UseText)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_USE_TEXT);
                if (null != imgTransform)
                {
                    v_UseText = imgTransform.gameObject;
                }
            }

            if (null == v_UseEdge)
            {
                Transform imgTransform = transform.Find(C_PATH_SCENE_USE_EDGE);
                if (null != imgTransform)
                {
                    v_UseEdge = imgTransform.gameObject;
                }
            }

            // A second Init adds a second listener, so one click would then play the sound and
            // fire the callback twice.
            InitClickEvent();
        }

        //设置数据
        public void SetSceneInfo(ThemeSceneInfo pInfo)
        {
            ResetStatus();

            // A null info returns early, leaving the previous display and v_SceneInfo unchanged.
            if (pInfo == null)
                return;

            v_SceneInfo = pInfo;
            // The image stays hidden until the async load succeeds; on failure it stays hidden
            // rather than showing a stale sprite.
            v_SceneImageTexture.gameObject.SetActive(false);

            LocalImageLoader.GetInstance().LoadImageTexture(v_SceneImageTexture, pInfo._sceneImgUrl, EM_LocalLoaderType.ThemeScene, (img, ret) =>
                {
                    if (ret)
                    {
                        // Turning off preserveAspect stretches the loaded sprite to fill the image
                        // rect.
                        v_SceneImageTexture.preserveAspect = false;
                        v_SceneImageTexture.sprite = img.sprite;
                        v_SceneImageTexture.gameObject.SetActive(true);
                    }
                });


            v_SceneName.text = pInfo._sceneName;

            // The in-use label and the outline edge both follow IsUsing, so they always appear
            // together.
            v_UseText.SetActive(pInfo.IsUsing());
            v_UseEdge.SetActive(pInfo.IsUsing());

            if (pInfo.IsUnLock())
            {
                v_LockIcon.SetActive(false);
                v_SceneDesc.gameObject.SetActive(true);
                v_SceneBuyPrice.gameObject.SetActive(false);
                v_SceneMoneyIcon.gameObject.SetActive(false);

                // Trial scenes show the remaining time with the clock icon; permanently unlocked
                // scenes show the localized "SceneForever" text without it.
                if (pInfo.IsExperience())
                {
                    int leftTime = pInfo._leftTime;
                    v_SceneDesc.text = FormatTime(leftTime);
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
                v_SceneTimeIcon.SetActive(false);
                v_LockIcon.SetActive(true);

                // Only MoneyUnLock and ActivityUnLock are handled here; any other type changes
                // only the lock and time icons, so the description and price keep the visibility
                // that earlier data gave them.
                if (pInfo.GetUnLockSceneType() == ThemeSceneInfo.UnLockSceneType.MoneyUnLock)
                {
                    v_SceneDesc.gameObject.SetActive(false);
                    v_SceneBuyPrice.gameObject.SetActive(true);
                    v_SceneMoneyIcon.gameObject.SetActive(true);
                    //设置数据
                    if (pInfo._sellInfoList[0]._leftTime == -1)
                    {
                        // A first sell entry with _leftTime of -1 shows its undiscounted price.
                        v_SceneBuyPrice.text = FormatUtil.GetFormatSize((long)pInfo._sellInfoList[0]._sellPrice);
                    }
                    else
                    {
                        var rate = 100;
                        if (pInfo._sellInfoList[0]._discountInfo != 0)
                        {
                            rate = pInfo._sellInfoList[0]._discountInfo;
                        }
                        // Worked example: with _discountInfo 80 and _sellPrice 200, the shown
                        // price is 80 * 200 / 100 = 160; a zero _discountInfo keeps rate at 100,
                        // so the full price is shown.
                        var discountSellValue = rate * pInfo._sellInfoList[0]._sellPrice / 100;                        
                        v_SceneBuyPrice.text = FormatUtil.GetFormatSize(discountSellValue.ToString());

                    }

                    // The currency icon is the cached "ChipIcon" sprite for chip prices and the
                    // "Diamonds" sprite for every other money type.
                    if (pInfo.GetUnLockMoneyType() == ThemeSceneInfo.UnLockMoneyType.Chip)
                    {
                        v_SceneMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ChipIcon");
                    }
                    else
                    {
                        v_SceneMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Diamonds");
                    }

                }else if(pInfo.GetUnLockSceneType() == ThemeSceneInfo.UnLockSceneType.ActivityUnLock)
                {
                    // Activity-locked scenes show the activity's name in the description slot
                    // instead of a price.
                    v_SceneDesc.gameObject.SetActive(true);
                    v_SceneBuyPrice.gameObject.SetActive(false);
                    v_SceneMoneyIcon.gameObject.SetActive(false);
                    v_SceneDesc.text = pInfo._sceneActivityName;
                }
            }

        }

        /// <summary>
        /// countSec is subtracted from the stored _leftTime, which is never decremented here, so
        /// callers pass the total seconds elapsed since the data was set, not a per-tick delta.
        /// </summary>
        public void UpdateSceneExperienceInfo(int countSec)
        { 
            if (v_SceneInfo !=null && v_SceneInfo.IsUnLock() && v_SceneInfo.IsExperience())
            {
                // Example: _leftTime 120 and countSec 30 give 90, which FormatTime renders in
                // minutes and seconds.
                var leftTime = v_SceneInfo._leftTime - countSec;
                if (leftTime <= 0)
                {
                    // The text is left as is, and the callback fires again on every later call
                    // until new scene info arrives.
                    v_TimeOverCallback?.Invoke();

                }
                else
                {
                    v_SceneDesc.text = FormatTime(leftTime);
                }
            }

        }

        public void SetTimeOverCallback(Action callback)
        {
            v_TimeOverCallback = callback;
        }


        public void SetClickCallback(Action<ThemeSceneInfo> callback)
        {
            v_callback = callback;
        }

        private void InitClickEvent()
        {
            if (null != v_Btn)
            {
                // Before any SetSceneInfo, v_SceneInfo is null, so a click only plays the sound.
                v_Btn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                    if (null != v_callback)
                    {
                        if (null != v_SceneInfo)
                        {
                            v_callback.Invoke(v_SceneInfo);
                        }                        
                    }
                });
            }
        }

        /// <summary>
        /// Every int falls into one branch: more than 86400 gives days and hours, 3601 to 86400
        /// gives hours and minutes, 61 to 3600 gives minutes and seconds, and 60 or less gives
        /// plain seconds; for example 3600 takes the minutes branch because it is not greater than
        /// 3600.
        /// </summary>
        private string FormatTime(int second)
        {
            string dayString = LocalizationManager.Instance().GetLocalizationText("Day");
            string hourString = LocalizationManager.Instance().GetLocalizationText("Hour");
            string minuteString = LocalizationManager.Instance().GetLocalizationText("Minute");
            string secondString = LocalizationManager.Instance().GetLocalizationText("Second");
            
            if (second > (24 * 60 * 60)) //大于一天，显示天小时
            {
                return FormatUtil.SecondsToDH_WithUnit(second, dayString, hourString);
            }
            else if (second > (60 * 60 ) && second <= (24 * 60 * 60)) //大于一小时 小于一天，显示小时
            {
                return FormatUtil.SecondsToHM_WithUnit(second, hourString, minuteString);
            }
            else if (second > 60  && second <= 60 * 60) //大于一分钟，小于一小时，显示分钟
            {
                return FormatUtil.SecondsToMS_WithUnit(second, minuteString, secondString);
            }
            else if (second <= 60) //一分钟以内，显示秒
            {
                // Zero and negative values also land here, as in "0" followed by the seconds unit.
                return $"{second}{secondString}";
            }

            return "";
        }

        private void ResetStatus()
        {

        }
    }
}

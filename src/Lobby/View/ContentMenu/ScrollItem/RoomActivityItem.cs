/*
 * Scroll list entry for one room activity task, showing its reward image and amount, the condition
 * label, the achieved/needed counts, and a progress ring made of a fill image, a rotated marker
 * and a mask. Awake caches the child components by path. SetItemData stores new task data and
 * calls RefreshItemData, which derives one progress fraction that drives every progress element.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Views;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Common;

public class RoomActivityItem : ScrollItem
{
    /// <summary>
    /// Condition codes parsed from act_condation; ActCondationName also maps the codes 3 and 4,
    /// which have no member here.
    /// </summary>
    enum RoomActType 
    {
        Type_Play_Card = 1,         //打牌
        Type_Win_Card,              //赢牌
    }
    // 配置信息
    private Image       _Image_Icon;
    private Image       _Image_Chip;
    private Text        _Text_Chip;
    private Text        _Text_Play;
    private Text        _Text_Progress;
    private Image       _Image_Progress_1;
    private GameObject  _Progress_2;

    // 遮罩
    private GameObject  _Image_Progress_Mask;
    // 缓存数据
    private RoomActivityTaskInfo _taskInfo;
    /// <summary>
    /// 父类Awake会调用SetView方法
    /// </summary>
    protected override void Awake()
    {
        // Each lookup is checked, so a missing child leaves its field null and RefreshItemData
        // skips that part of the display.
        _Image_Progress_Mask = GetChildGameObject("Progress/Image_Progress_Mask");
        GameObject chip = GetChildGameObject("Activity_Reward/Image_Chip");
        if (chip != null)
        {
            _Image_Chip = chip.GetComponent<Image>();
        }
        GameObject icon = GetChildGameObject("Activity_Reward/Image_Icon");
        if (icon != null)
        {
            _Image_Icon = icon.GetComponent<Image>();
        }
        GameObject reward = GetChildGameObject("Activity_Reward/Text_Chip");
        if (reward != null)
        {
            _Text_Chip = reward.GetComponent<Text>();
        }
        GameObject play = GetChildGameObject("Text_Play");
        if (play != null)
        {
            _Text_Play = play.GetComponent<Text>();
        }
        GameObject percent = GetChildGameObject("Progress/Text_Progress");
        if (percent != null)
        {
            _Text_Progress = percent.GetComponent<Text>();
        }
        GameObject image1 = GetChildGameObject("Progress/Image_Progress_1");
        if (image1 != null)
        {
            _Image_Progress_1 = image1.GetComponent<Image>();
        }
        _Progress_2 = GetChildGameObject("Progress/Progress_2");

    }

    /// <summary>
    /// Empty overrides, so Hide and Show leave this item as it is.
    /// </summary>
    public override void Hide()
    {
    }

    public override void Show()
    {
    }

    public RoomActivityTaskInfo GetItemData
    {
        get { return _taskInfo; }
    }

    public override void SetItemData(object data)
    {
        RoomActivityTaskInfo obj = data as RoomActivityTaskInfo;
        // Data equal to the cached task, by RoomActivityTaskInfo.Equals, is ignored, so the
        // display is not rebuilt for the same task.
        if (_taskInfo != null && obj != null && _taskInfo.Equals(obj))
            return;
        _taskInfo = obj;
        this.RefreshItemData(obj);
    }

    public void RefreshItemData(RoomActivityTaskInfo data)
    {
        if (_Image_Chip != null)
        {
            String url = data.url;
            // Without a URL, the chip sprite is picked from the reward amount; if raward_count
            // does not parse, TryParse leaves bonus at 0, so the sprite for 0 is used.
            if (String.IsNullOrEmpty(url))
            {
                long bonus = -1;
                long.TryParse(data.raward_count, out bonus);
                String chipImgId = FormatUtil.ChipImgId(bonus);
                String spriteName = LocalImageLoader.GetSpiriteNameByRewardType("1", chipImgId);
                _Image_Chip.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spriteName);
            }
            else
            {
                // With a URL, the image is loaded through LocalImageLoader, and only a successful
                // load shows the chip and hides the separate icon.
                LocalImageLoader.GetInstance().LoadImageTexture(_Image_Chip, url, EM_LocalLoaderType.ActivityImg, delegate(Image img, bool ret)
                {
                    if (img != null && ret)
                    {
                        img.gameObject.SetActive(true);
                        if (_Image_Icon != null)
                        {
                            _Image_Icon.gameObject.SetActive(false);
                        }
                    }
                });
            }
        }
        if (_Text_Chip != null)
        {
            _Text_Chip.text = data.raward_count;
        }
        if (_Text_Play != null)
        {
            _Text_Play.text = this.ActCondationName(data.act_condation);
        }
        // Progress is achieve_count divided by achieve_need, left at 0 when achieve_need is 0 or
        // less; it is not clamped, so 3 of 4 gives 0.75 and 5 of 4 gives 1.25.
        float progress = 0f;
        if (data.achieve_need > 0)
        {
            progress = (float)data.achieve_count / (float)data.achieve_need;
        }
        if (_Text_Progress != null)
        {
            _Text_Progress.text = StringBuilderHelper.GetPathString(new string[]
            {
                data.achieve_count.ToString(),
                "/",
                data.achieve_need.ToString()
            });
        }
        if (_Image_Progress_1 != null)
        {
            // Below 1 the fill is drawn 0.025 short, so 0.75 fills 0.725, and 0 gives -0.025,
            // which Image.fillAmount clamps to 0.
            _Image_Progress_1.fillAmount = (progress >= 1.0f) ? progress : progress - 0.025f;
        }
        if (_Progress_2 != null)
        {
            // 按照progress计算旋转量
            float angle = - progress * 360;
            Transform tr = _Progress_2.transform;
            tr.localEulerAngles = new Vector3(tr.localRotation.x, tr.localRotation.y, angle);
            tr.gameObject.SetActive(progress < 1.0f);
        }
        // 遮罩
        if (_Image_Progress_Mask != null)
        {
            // The mask shows only while progress is under 0.5, for example at 0.4 but not at 0.5.
            _Image_Progress_Mask.SetActive(progress < 0.5f);
        }
    }

    private String ActCondationName(String actCondation)
    {
        // Null or empty input gives an empty name, a non-numeric string is returned as is, codes 1
        // to 4 map to localized texts, and any other number gives an empty name.
        String name = "";
        if (!String.IsNullOrEmpty(actCondation))
        {
            int actType = -1;
            if (int.TryParse(actCondation, out actType))
            {
                switch (actType) 
                {
                    case (int)RoomActType.Type_Play_Card:
                        name = LocalizationManager.Instance().GetLocalizationText("Play_Card");
                        break;
                    case (int)RoomActType.Type_Win_Card:
                        name = LocalizationManager.Instance().GetLocalizationText("Win_Card");
                        break;
                    case 3:
                        name = LocalizationManager.Instance().GetLocalizationText("First_Win");
                        break;
                    case 4:
                        name = LocalizationManager.Instance().GetLocalizationText("First_Special");
                        break;
                }
            }
            else
            {
                name = actCondation;
            }
        }
        return name;
    }
}

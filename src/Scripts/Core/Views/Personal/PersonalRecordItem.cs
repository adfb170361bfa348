/*
 * Fills one row of the personal game record list from a PersonalGameRecordInfo. Init looks up the
 * row's child UI elements by fixed relative paths and caches them, including up to five star
 * images. SetInfo then writes the level, stars, bet, chip result and portrait, colors the row by
 * whether the record is a loss, and ends with SetWinTypeSprite, which picks the result badge and
 * resizes it. Init must run before SetInfo, because SetInfo only touches the elements Init found
 * and skips each one that is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class PersonalRecordItem : MonoBehaviour
    {
        /// <summary>
        /// Loss rows use the LOSE colors and every other record type, Tied included, uses the WIN
        /// colors, because each color choice in SetInfo only tests for GameRecordType.Lose.
        /// </summary>
        private Color32 C_WIN_BG_COLOR = new Color32(255, 222, 120, 255);
        private Color32 C_LOSE_BG_COLOR = new Color32(195, 226, 245, 255);
        private Color32 C_DOWN_WIN_BG_COLOR = new Color32(211, 121, 13, 255);
        private Color32 C_DOWN_LOSE_BG_COLOR = new Color32(115, 131, 172, 255);
        private Color32 C_BET_TEXT_LOSE_COLOR = new Color32(72, 109, 192, 255);
        private Color32 C_BET_TEXT_WIN_COLOR = new Color32(157, 88, 55, 255);
        private Color32 C_CHIPS_TEXT_LOSE_COLOR = new Color32(50, 86, 167, 255);
        private Color32 C_CHIPS_TEXT_WIN_COLOR = new Color32(175, 65, 2, 255);

        /// <summary>
        /// Star images in order of their 1-based path index; each Init call rebuilds the list, so
        /// it holds only stars whose child exists and carries an Image.
        /// </summary>
        private List<Image> v_RoleStarList = new List<Image>();

        private const string C_PATH_ROLE_HEAD_IMG = "Mask/Image_Role";
        private const string C_PATH_ROLE_HEAD_DOWN_IMG = "Mask/Image_Bg";
        private const string C_PATH_LEVEL_TEXT = "Mask/Text_LV";
        private const string C_PATH_ROLE_STAR = "Mask/Image_Start";
        private const string C_PATH_ROLE_EXPERIENCE_TIP = "Mask/Text_Tips";
        private const string C_PATH_BET_TEXT = "Text_Bet1";
        private const string C_PATH_MULTIPLE_TEXT = "Text_Bet2";
        private const string C_PATH_KNOCK_IMG = "Image_Knock";
        private const string C_PATH_WIN_CHIP_COUNT_TEXT = "Text_Numble";
        /// <summary>
        /// Sprite names passed to AssetCacheManager: the first is used for an earned star, the
        /// second for an unearned one.
        /// </summary>
        private const string C_RES_SELECT_Star_IMG = "Start2";
        private const string C_RES_UNSELECT_Star_IMG = "Start1";

        private Image v_Bg;
        private Image v_RoleHeadImage;
        private Image v_RoleHeadDownImage;
        private Text v_Level_Text;
        private Text v_ExperienceText;
        private Text v_BetText;
        private Text v_MultipleText;
        private Image v_KnockImage;
        private RectTransform v_KnockRect;
        private Text v_WinChipsCountText;

        /// <summary>
        /// Each lookup only runs while its field is still null, so calling Init again keeps earlier
        /// references and only retries the missing ones; an absent child leaves its field null and
        /// SetInfo then skips it.
        /// </summary>
        public void Init()
        {
            if (null == v_Bg)
            {
                // The row's own Image is the background that SetInfo tints per result.
                v_Bg = gameObject.GetComponent<Image>();
            }

            if (null == v_RoleHeadImage)
            {
                Transform t = transform.Find(C_PATH_ROLE_HEAD_IMG);
                if (t != null)
                {
                    v_RoleHeadImage = t.gameObject.GetComponent<Image>();
                }
            }

            if (null == v_RoleHeadDownImage)
            {
                Transform t = transform.Find(C_PATH_ROLE_HEAD_DOWN_IMG);
                if (t != null)
                {
                    v_RoleHeadDownImage = t.gameObject.GetComponent<Image>();
                }
            }

            if (null == v_Level_Text)
            {
                Transform t = transform.Find(C_PATH_LEVEL_TEXT);
                if (t != null)
                {
                    v_Level_Text = t.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_BetText)
            {
                Transform t = transform.Find(C_PATH_BET_TEXT);
                if (t != null)
                {
                    v_BetText = t.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_MultipleText)
            {
                Transform t = transform.Find(C_PATH_MULTIPLE_TEXT);
                if (t != null)
                {
                    v_MultipleText = t.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_KnockImage)
            {
                Transform t = transform.Find(C_PATH_KNOCK_IMG);
                if (t != null)
                {
                    v_KnockImage = t.gameObject.GetComponent<Image>();
                    // The RectTransform is kept beside the Image because SetWinTypeSprite resizes
                    // the badge through it.
                    v_KnockRect = t.gameObject.GetComponent<RectTransform>();
                }
            }

            if (null == v_WinChipsCountText)
            {
                Transform t = transform.Find(C_PATH_WIN_CHIP_COUNT_TEXT);
                if (t != null)
                {
                    v_WinChipsCountText = t.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_ExperienceText)
            {
                Transform t = transform.Find(C_PATH_ROLE_EXPERIENCE_TIP);
                if (t != null)
                {
                    v_ExperienceText = t.gameObject.GetComponent<Text>();
                }
            }

            // Clearing first keeps a repeated Init from adding the same stars twice.
            v_RoleStarList.Clear();
            // Five star slots are probed; a slot with no matching child or no Image is left out,
            // so the list can hold fewer than five.
            int roleLevel = 5;
            for (int i = 0; i < roleLevel; i++)
            {
                // Child paths use the 1-based index, so the first slot is built from the star
                // prefix and "1".
                string path = StringBuilderHelper.GetPathString(C_PATH_ROLE_STAR, (i + 1).ToString());
                Transform t = transform.Find(path);
                if (null != t)
                {
                    Image img = t.gameObject.GetComponent<Image>();
                    if (null != img)
                        v_RoleStarList.Add(img);
                }

            }
        }

        public void SetInfo(PersonalGameRecordInfo pInfo)
        {
            // Null input leaves the row as it was.
            if (pInfo == null)
                return;

            if (null != v_Level_Text)
            {
                v_Level_Text.text = StringBuilderHelper.GetPathString("LV.", pInfo._roleLevel.ToString());
            }

            // A star is filled when its 1-based position is at most _roleStar: with _roleStar 3
            // and five stars, stars 1 to 3 get the selected sprite and stars 4 and 5 the
            // unselected one. Stars are hidden for an experience role.
            for (int i = 0; i < v_RoleStarList.Count; i++)
            {
                if (null != v_RoleStarList[i])
                {
                    if(pInfo._roleStar >= i + 1)
                    {
                        v_RoleStarList[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_SELECT_Star_IMG);
                    }
                    else
                    {
                        v_RoleStarList[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_UNSELECT_Star_IMG);
                    }
                    v_RoleStarList[i].gameObject.SetActive(!pInfo.IsExperienceRole);
                }
            }

            if (null != v_Bg)
            {
                v_Bg.color = (pInfo.GetGameRecordType == GameRecordType.Lose) ? C_LOSE_BG_COLOR : C_WIN_BG_COLOR;
            }

            if (null != v_RoleHeadDownImage)
            {
                v_RoleHeadDownImage.color = (pInfo.GetGameRecordType == GameRecordType.Lose) ? C_DOWN_LOSE_BG_COLOR : C_DOWN_WIN_BG_COLOR;
            }

            // The experience tip and the level text are switched to opposite states, so when both
            // exist exactly one of them is visible.
            if (null != v_ExperienceText)
            {
                v_ExperienceText.gameObject.SetActive(pInfo.IsExperienceRole);
            }

            if (null != v_Level_Text)
            {
                v_Level_Text.text = StringBuilderHelper.GetPathString("LV.", pInfo._roleLevel.ToString());
                v_Level_Text.gameObject.SetActive(!pInfo.IsExperienceRole);
            }

            if (null != v_BetText)
            {
                v_BetText.text = StringBuilderHelper.GetPathString("Bet ", FormatUtil.GetFormatSize(pInfo._roomSmallBlind.ToString()));
                v_BetText.color = (pInfo.GetGameRecordType == GameRecordType.Lose) ? C_BET_TEXT_LOSE_COLOR : C_BET_TEXT_WIN_COLOR;
            }

            if (null != v_WinChipsCountText)
            {
                v_WinChipsCountText.text = GameRecordUtil.GetChipString(pInfo._winChips);
                v_WinChipsCountText.color = (pInfo.GetGameRecordType == GameRecordType.Lose) ? C_CHIPS_TEXT_LOSE_COLOR : C_CHIPS_TEXT_WIN_COLOR;
            }
            // The multiplier text is always hidden here, whatever the record holds.
            if (null != v_MultipleText)
            {
                v_MultipleText.gameObject.SetActive(false);
            }

            // The portrait is only requested when a URL is present; with an empty URL the image
            // keeps whatever it showed before.
            if (null != v_RoleHeadImage && !string.IsNullOrEmpty(pInfo._roleImgUrl))
            {
                LocalImageLoader.GetInstance().LoadImageTexture(v_RoleHeadImage, pInfo._roleImgUrl, EM_LocalLoaderType.ItemImg);
            }
            SetWinTypeSprite(pInfo.GetGameRecordType);
        }

        /// <summary>
        /// Maps each record type to a badge sprite name; an unlisted type logs an error and leaves
        /// the badge unchanged.
        /// </summary>
        private void SetWinTypeSprite(GameRecordType type)
        {
            Sprite sprite = null;
            switch (type)
            {
                case GameRecordType.Lose:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Defeated");
                    break;
				case GameRecordType.CompareWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Winner");
                    break;
                case GameRecordType.FollowWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Knock2");
                    break;
                case GameRecordType.KnockWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Knock1");
                    break;
                case GameRecordType.ThreeOfKindWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_ThreeOfKind");
                    break;
                case GameRecordType.StraightWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_Straight");
                    break;
                case GameRecordType.FlushWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_Flush");
                    break;
                case GameRecordType.FullHouseWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_FullHouse");
                    break;
                case GameRecordType.FourOfKindWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_FourOfKind");
                    break;
                case GameRecordType.StraightFlushWin:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Myself_StraightFlush");
                    break;
                case GameRecordType.Tied:
                    sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Tied");
                    break;
                default:
                    Debug.LogError("SetWinTypeSprite: WinType Not Exist");
                    break;
            }
            if (null != sprite)
            {
                // Badge height is fixed at 80 and width follows the sprite's aspect ratio. For
                // example, bounds of 2 by 1 units give spriteGap 1/80 = 0.0125 and width 2/0.0125
                // = 160, so the badge becomes 160 by 80.
                float knockHeight = 80f;
                float spriteGap = sprite.bounds.size.y / knockHeight;
                float knockWidth = sprite.bounds.size.x / spriteGap;
                v_KnockRect.sizeDelta = new Vector2(knockWidth, knockHeight);
                v_KnockImage.sprite = sprite;
            }
        }
    }
}

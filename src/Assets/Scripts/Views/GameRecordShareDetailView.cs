/*
 * Fills one settlement card of the share screen from a GameRecord. It shows the role's level,
 * stars, name and picture, and a title sprite for how the hand ended. It also shows a row for the
 * local player, up to four rows for other players, the minimum chips, and the signed-in user's
 * avatar and name. Awake looks up every child once and turns the row slots into
 * GameRecordPlayerItem components. RefreshView clears the rows and resets the shared _otherIndex
 * cursor through HideItems, then fills the rows in the record's player order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class GameRecordShareDetailView : MonoBehaviour
    {
        /// <summary>
        /// Five star icons: index 0 is Star1 and index 4 is Star5. RefreshView turns on the first
        /// _roleStar of them.
        /// </summary>
        private List<GameObject> _stars = new List<GameObject>();
        private Text _level;

        private Text _roleName;
        private Image _roleImg;

        private GameRecordPlayerItem _selfItem;
        private List<GameRecordPlayerItem> _otherItem = new List<GameRecordPlayerItem>();
        /// <summary>
        /// Index of the last other-player slot filled in the current refresh. -1 means none has
        /// been filled, so the pre-increment in RefreshView writes the first other player to slot
        /// 0.
        /// </summary>
        private int _otherIndex = -1;

        private Text _minChips;

        private Image _avatar;
        private Text _userName;

        private Image _titleImg;

        private void Awake()
        {
            _level = transform.Find("Role_Level/Text").GetComponent<Text>();
            for (int i = 1; i <= 5; ++i)
                _stars.Add(transform.Find("Role_Level/Star" + i + "/Star").gameObject);

            _roleName = transform.Find("RoleName/Text").GetComponent<Text>();
            _roleImg = transform.Find("Role").GetComponent<Image>();

            _selfItem = transform.Find("Settlement/Mine").gameObject.AddComponent<GameRecordPlayerItem>();
            _selfItem.Init();
            // Moves the local player's row to the top of the Settlement children so it comes
            // first, whatever order the scene has.
            _selfItem.transform.SetAsFirstSibling();
            for (int i = 1; i <= 4; ++i)
            {
                GameObject obj = transform.Find("Settlement/Item_Other" + i).gameObject;
                // Other slots start hidden. Each refresh hides them again, and only the slots
                // handed a player are refreshed.
                obj.SetActive(false);
                GameRecordPlayerItem item = obj.AddComponent<GameRecordPlayerItem>();
                item.Init();
                _otherItem.Add(item);
            }

            _minChips = transform.Find("Text_GoldInfo/Number").GetComponent<Text>();

            _avatar = transform.Find("Down_Bar/Image_HeadMap").GetComponent<Image>();
            _userName = transform.Find("Down_Bar/Text_Name").GetComponent<Text>();
            _titleImg = transform.Find("Image_Type").GetComponent<Image>();
        }

        public void RefreshView(GameRecord record)
        {
            // Must run before the player loop because it rewinds _otherIndex to -1. Without it, a
            // second refresh would carry on from the slot after the last one used.
            HideItems();
            SetWinTypeSprite(record._winType);
            _level.text = "LV " + record._roleLevel;
            for (int i = 0; i < 5; ++i)
            {
                // Star i+1 shows once the star count reaches it. For example, _roleStar 3 lights
                // indices 0, 1 and 2. Values above 5 light all five, and 0 or below lights none.
                _stars[i].SetActive(record._roleStar >= i + 1);
            }
            _roleName.text = RoleManager.GetInstance().GetRoleName(record._roleId);
            // The role picture stays hidden until the loader reports success, so a failed load
            // never shows the picture from an earlier record.
            _roleImg.gameObject.SetActive(false);
            LocalImageLoader.GetInstance().LoadImageTexture(_roleImg, record._roleImgUrl, EM_LocalLoaderType.ItemImg, (Image img, bool ret) =>
            {
                if (ret)
                {
                    img.gameObject.SetActive(true);
                    // Sizes the image to the pixel size of the sprite just loaded.
                    _roleImg.SetNativeSize();
                }
            });

            // Players are routed by _isSelf. The self row gets the local player, and each other
            // player takes the next free slot in list order.
            for (int i = 0; i < record._playerInfos.Count; ++i)
            {
                GameRecordPlayerInfo info = record._playerInfos[i];
                if (info._isSelf)
                {
                    _selfItem.RefreshView(info);
                }
                else
                {
                    _otherItem[++_otherIndex].RefreshView(info);
                }
            }

            _minChips.text = FormatUtil.GetFormatSize(record._minChips);

            // Name and avatar come from the signed-in user's base info, not from the record.
            _userName.text = UserInfoManager.Instance()._selfBaseInfo._name;
            LocalImageLoader.GetInstance().LoadImageTexture(_avatar, UserInfoManager.Instance()._selfBaseInfo._headUrl, EM_LocalLoaderType.HeadImg);
        }

        private void SetWinTypeSprite(GameRecordType type)
        {
            // Maps the outcome to a title sprite by its cache name. A type with no case logs an
            // error and leaves the previous sprite in place.
            switch (type)
            {
                case GameRecordType.Lose:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Defeated");
                    break;
                case GameRecordType.CompareWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Winner");
                    break;
                case GameRecordType.FollowWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Knock2");
                    break;
                case GameRecordType.KnockWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Knock1");
                    break;
                case GameRecordType.ThreeOfKindWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Other_ThreeOfKind");
                    break;
                case GameRecordType.StraightWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Other_Straight");
                    break;
                case GameRecordType.FlushWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Other_Flush");
                    break;
                case GameRecordType.FullHouseWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Other_FullHouse");
                    break;
                case GameRecordType.FourOfKindWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("MOther_FourOfKind");
                    break;
                case GameRecordType.StraightFlushWin:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Other_StraightFlush");
                    break;
                case GameRecordType.Tied:
                    _titleImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Tied");
                    break;
                default:
                    Debug.LogError("GetWinTypeSprite: WinType Not Exist");
                    break;
            }
        }

        private void HideItems()
        {
            _selfItem.gameObject.SetActive(false);
            for (int i = 0; i < _otherItem.Count; ++i)
            {
                _otherItem[i].gameObject.SetActive(false);
            }
            // Rewinds the cursor so the next fill starts again at slot 0.
            _otherIndex = -1;
        }
    }
}

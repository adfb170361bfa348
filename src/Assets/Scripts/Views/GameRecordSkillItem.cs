/*
 * One row of the skill popup. It shows an icon, an optional name and a description made of a
 * localized label plus the signed chip amount. The text is coloured by whether the amount is a
 * gain or a loss. RefreshView activates the row, sets the colour and name visibility, then calls
 * SetDesc to choose the label key and icon for the entry's type. Rows are pooled by
 * GameRecordSkillDetailView, so anything a refresh does not set keeps its value from the row's
 * earlier use.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class GameRecordSkillItem : MonoBehaviour
    {
        private Image _roleIcon;
        private Text _nameText;
        private Text _descText;

        private void Awake()
        {
            // Child paths are looked up once, and the row prefab must contain them.
            _roleIcon = transform.Find("Image_Icon").GetComponent<Image>();
            _nameText = transform.Find("Obj_Name/Text_Name").GetComponent<Text>();
            _descText = transform.Find("Obj_Name/Text_Desc").GetComponent<Text>();
        }

        public void RefreshView(GameRecordSkillInfo info)
        {
            gameObject.SetActive(true);
            // Zero chips get the win colour.
            Color32 tempColor = info._chip >= 0 ? GameRecordUtil.WinColor : GameRecordUtil.LoseColor;
            _nameText.color = tempColor;
            _descText.color = tempColor;
            
            // Only skill entries show a name line. Every other type hides it, so a reused row
            // never shows an old name.
            if (info._descType == GameRecordType.Skill)
            {
                _nameText.gameObject.SetActive(true);
                _nameText.text = info._name;
            }
            else
            {
                _nameText.gameObject.SetActive(false);
            }
            
            SetDesc(info);
        }

        private void SetDesc(GameRecordSkillInfo info)
        {
            // Each case sets both text and icon. A type with no case leaves both from the row's
            // previous use. Lose and the two follow cases have their own icons, skills load the
            // entry's image, and all other types use the win icon.
            switch (info._descType)
            {
                case GameRecordType.Lose:
                    _descText.text = GetDesc("Lose", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordAfterIcon");
                    break;
                case GameRecordType.CompareWin:
                    _descText.text = GetDesc("CompareWin", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.FollowWin:
                    _descText.text = GetDesc("FollowWin", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.KnockWin:
                    _descText.text = GetDesc("KnockWin", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.ThreeOfKindWin:
                    // Hand-type wins use label keys without the "Win" suffix.
                    _descText.text = GetDesc("ThreeOfKind", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.StraightWin:
                    _descText.text = GetDesc("Straight", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.FlushWin:
                    _descText.text = GetDesc("Flush", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.FullHouseWin:
                    _descText.text = GetDesc("FullHouse", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.FourOfKindWin:
                    _descText.text = GetDesc("FourOfKind", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.StraightFlushWin:
                    _descText.text = GetDesc("StraightFlush", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.Tied:
                    _descText.text = GetDesc("Tied", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinIcon");
                    break;
                case GameRecordType.FollowedCard:
                    _descText.text = GetDesc("FollowedCard", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordAfterFollowIcon");
                    break;
                case GameRecordType.FollowCard:
                    _descText.text = GetDesc("FollowCard", info._chip);
                    _roleIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("RecordWinFollowIcon");
                    break;
                case GameRecordType.Skill:
                    _descText.text = GetDesc("RoleSkill", info._chip);
                    // Skill icons come from the entry's image URL through the local loader, not
                    // from the sprite cache.
                    LocalImageLoader.GetInstance().LoadImageTexture(_roleIcon, info._headUrl, EM_LocalLoaderType.ItemImg);
                    break;
            }
        }

        private string GetDesc(string textId, long chip)
        {
            // Builds "label: amount". For example, chip -200 gives the localized text, then ": ",
            // then "-" followed by the formatted 200.
            return LocalizationManager.Instance().GetLocalizationText(textId) + ": " + GameRecordUtil.GetChipString(chip);
        }
    }
}

/*
 * Fills one reward slot of a task item from a RewardData. Refresh first hides every optional part.
 * For types "1" and "2" it then shows the formatted amount; for other types it shows the raw
 * count, adding the role-time badge for type "4" and a material level sprite for type "8". Finally
 * it loads the icon from the reward's url.
 */
using UnityEngine;
using UnityEngine.UI;

using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class PlayActivityItemBox : MonoBehaviour
    {
        private Image _levelImg;
        private Image _icon;
        private Text _chipText;
        private Text _goodText;
        //角色卡
        private GameObject _roleTimeGo;
        private Text _roleTimeText;
        //装备等级
        private Image _matLevelImg;

        /// <summary>
        /// Must run before Refresh; each Find expects the named child to exist.
        /// </summary>
        public void Init()
        {
            _levelImg = transform.Find("Image_Level").GetComponent<Image>();
            _icon = transform.Find("Image_Icon").GetComponent<Image>();
            _chipText = transform.Find("Text_Number_Gold").GetComponent<Text>();
            _goodText = transform.Find("Text_Number_Goods").GetComponent<Text>();
            _roleTimeGo = transform.Find("Image_Role_Time").gameObject;
            _roleTimeText = transform.Find("Image_Role_Time/Text").GetComponent<Text>();
            // Uses the same Image_Level child as _levelImg.
            _matLevelImg = transform.Find("Image_Level").GetComponent<Image>();
        }

        public void Refresh(RewardData data)
        {
            // Every optional part is hidden first because the box is reused, and an earlier reward
            // may have turned parts on.
            _goodText.gameObject.SetActive(false);
            _chipText.gameObject.SetActive(false);
            _roleTimeGo.SetActive(false);
            _matLevelImg.gameObject.SetActive(false);

            if (data.type == "1" || data.type == "2")
            {
                _chipText.gameObject.SetActive(true);
                _chipText.text = FormatUtil.GetFormatSize(data.count);
            }
            else
            {
                _goodText.gameObject.SetActive(true);
                _goodText.text = data.count.ToString();
                switch (data.type)
                {
                    case "4":
                        _roleTimeGo.SetActive(true);
                        _roleTimeText.text = PropUtils.GetRoleCardInfo(data.roleCardType, data.roleCardTime, data.roleCardTime);
                        break;
                    case "8":
                        _matLevelImg.gameObject.SetActive(true);
                        _matLevelImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(PropUtils.GetMaterialLevelSpriteName(data.matLevel));
                        // Native size lets each level sprite keep its own pixel dimensions.
                        _matLevelImg.SetNativeSize();
                        break;
                }
            }
            // The icon is loaded for every reward type through the activity image loader.
            LocalImageLoader.GetInstance().LoadImageTexture(_icon, data.url, EM_LocalLoaderType.ActivityImg);
        }
    }
}

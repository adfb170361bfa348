/*
 * Shows one player's name and chip result in a record row. Init finds the two texts and must run
 * before RefreshView or SetColor. RefreshView activates the object, which is how a hidden pooled
 * item becomes visible again, and for the own entry takes the logged-in user's name instead of the
 * record's, shortened by FormatUtil.AbbrName with 10.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class GameRecordPlayerItem : MonoBehaviour
    {
        private Text _name;
        private Text _chip;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            _name = transform.Find("Text_Name").GetComponent<Text>();
            _chip = transform.Find("Text_Number2").GetComponent<Text>();
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        public void RefreshView(GameRecordPlayerInfo info)
        {
            gameObject.SetActive(true);

            _chip.text = GameRecordUtil.GetChipString(info._chips);
            string name;
            if (info._isSelf)
                name = UserInfoManager.Instance()._selfBaseInfo._name;
            else
                name = info._name;
            _name.text = FormatUtil.AbbrName(name, 10);
        }

        public void SetColor(Color32 color)
        {
            _name.color = color;
            _chip.color = color;
        }
    }
}

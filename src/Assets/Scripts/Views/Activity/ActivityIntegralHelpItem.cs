/*
 * One row of the integral help list. Init finds the two text labels, and SetText writes the first
 * string to the blind label and the second to the integration label, skipping any label that was
 * not found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ActivityIntegralHelpItem : UIView
    {
        private Text _blindText;//淡入淡出弹窗内容
        private Text _integrationText;//淡入淡出弹窗内容

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            _blindText = GetChildUIText("Text_Blind");
            _integrationText = GetChildUIText("Text_Integration");
        }

        public void SetText(string pText1,string pText2)
        {
            if(_blindText != null)
            {
                _blindText.text = pText1;
            }

            if(_integrationText != null)
            {
                _integrationText.text = pText2;
            }
        }
    }
}

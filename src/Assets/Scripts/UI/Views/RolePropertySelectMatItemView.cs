/*
 * Drives one material cell on the level-up selection page: it shows the material's quality, icon,
 * name, experience and stock, and lets the player select the whole stack or step the selected
 * count. Each click first changes the count in m_oneMatCfg and redraws the cell. It then reports
 * the change to the page view found six levels up and dispatches an experience delta to the
 * mediator, which may change the count again. SetSelectState keeps m_bSelect, the visible widgets
 * and select_mat_num in step, and RefreshView reads the starting count back from the page view.
 */
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    /// <summary>
    /// 升级选择的材料 Item
    /// </summary>
    public class RolePropertySelectMatItemView : UIView
    {
        /// <summary>
        /// 材料的品质的背景图
        /// </summary>
        private Image[] m_imgListBg2 = null;

        /// <summary>
        /// 材料的品质的等级前面的小圆点标识
        /// </summary>
        private Image[] m_imgListLevel = null;

        /// <summary>
        /// 材料图
        /// </summary>
        private Image m_imgIcon = null;

        /// <summary>
        /// 材料名字
        /// </summary>
        private Text m_textName = null;

        /// <summary>
        /// 材料经验
        /// </summary>
        private Text m_textExp = null;

        /// <summary>
        /// 材料总数量
        /// </summary>
        private Text m_textTotalNum = null;

        /// <summary>
        /// 已经选择的数量
        /// </summary>
        private Text m_textSelectNum = null;

        /// <summary>
        /// 已选择状态容器
        /// </summary>
        private GameObject m_goSelect = null;

        /// <summary>
        /// 加减按钮
        /// </summary>
        private Button m_btnReduce = null;
        private Button m_btnAdd = null;

        /// <summary>
        /// 禁用加减的容器
        /// </summary>
        private GameObject m_goNoReduce = null;
        private GameObject m_goNoAdd = null;

        /// <summary>
        /// 已选择的状态图
        /// </summary>
        private Image m_imgSelect = null;

        /// <summary>
        /// 选择按钮
        /// </summary>
        private Button m_btnSelect = null;

        /// <summary>
        /// 查看的材料配置
        /// </summary>
        public RoleGrowthMatCfgApi m_oneMatCfg = null;

        /// <summary>
        /// 是否已经被选择
        /// </summary>
        public bool m_bSelect = false;

        /// <summary>
        /// 上级
        /// </summary>
        public RolePropertySelectMatsView m_rootView = null;

        /// <summary>
        /// Widgets must be looked up before listeners can be attached to them, hence this order.
        /// </summary>
        internal void Init()
        {
            _initView();

            _initClickEvent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void _initView()
        {
            // The page view is looked up at a fixed ancestor depth, so only a view exactly six
            // levels up is found; the click handlers check it for null, but RefreshView calls it
            // directly.
            m_rootView = transform.parent.parent.parent.parent.parent.parent.GetComponent<RolePropertySelectMatsView>();

            // Both image arrays are indexed by quality; RefreshView shows entry i for level type i
            // + 1.
            Transform tfList = GetChildTransform("Bg/Bg2");
            if (null != tfList)
            {
                m_imgListBg2 = tfList.GetComponentsInChildren<Image>(true);
            }
            tfList = GetChildTransform("Level");
            if (null != tfList)
            {
                m_imgListLevel = tfList.GetComponentsInChildren<Image>(true);
            }

            m_imgIcon = GetChildUIImage("Image_Icon");
            m_textName = GetChildUIText("Text_Name");
            m_textExp = GetChildUIText("Text_Exp");
            m_textTotalNum = GetChildUIText("Text_TotalNum");

            m_goSelect = GetChildGameObject("Select");
            m_btnReduce = GetChildUIButton("Select/Button_Reduce");
            m_goNoReduce = GetChildGameObject("Select/Image_NoReduce");
            m_btnAdd = GetChildUIButton("Select/Button_Add");
            m_goNoAdd = GetChildGameObject("Select/Image_NoAdd");
            m_textSelectNum = GetChildUIText("Select/Text_SelectNum");

            m_imgSelect = GetChildUIImage("Image_Select");

            m_btnSelect = GetComponent<Button>();
        }

        /// <summary>
        /// 初始化按钮事件
        /// </summary>
        private void _initClickEvent()
        {
            // The count drops by one before the redraw, and the mediator receives -add_exp with
            // this cell so it can step the count back at the level cap. The stepper hides this
            // button at a count of 1, so it does not take the count below 1.
            m_btnReduce.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                m_oneMatCfg.select_mat_num--;
                int addExp = m_oneMatCfg.add_exp;
                SetSelectState(true, m_oneMatCfg.select_mat_num);

                if (null != m_rootView)
                {
                    m_rootView.UpdateCurSelectMatCfgList(true, m_oneMatCfg);
                }

                dispatcher.Dispatch("UpdateLevelInfoAfterChangeOneMat", new object[] { -addExp, this });
            });

            // Mirrors reduce with +add_exp; the button is hidden once the count reaches mat_num.
            m_btnAdd.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                m_oneMatCfg.select_mat_num++;
                SetSelectState(true, m_oneMatCfg.select_mat_num);

                if (null != m_rootView)
                {
                    m_rootView.UpdateCurSelectMatCfgList(true, m_oneMatCfg);
                }

                dispatcher.Dispatch("UpdateLevelInfoAfterChangeOneMat", new object[] { m_oneMatCfg.add_exp, this });
            });

            m_btnSelect.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                // Selecting uses the remembered count, or the full stack when that count is 0; for
                // example, mat_num 8 with select_mat_num 0 selects 8.
                int curSelectMatNum = 0;
                if (!m_bSelect)
                {
                    curSelectMatNum = (0 == m_oneMatCfg.select_mat_num) ? m_oneMatCfg.mat_num : m_oneMatCfg.select_mat_num;
                    SetSelectState(true, curSelectMatNum);

                    if (null != m_rootView)
                    {
                        // m_bSelect is read after SetSelectState, so the list update sees the new
                        // state. The last-operation list is reset to this material alone, and that
                        // list is what the mediator trims when the cap is passed.
                        m_rootView.UpdateCurSelectMatCfgList(m_bSelect, m_oneMatCfg);
                        m_rootView.ClearLastOperateAddMatCfg();
                        m_rootView.SetLastOperateAddMatCfg(true, m_oneMatCfg);
                    }

                    int addExp = m_oneMatCfg.GetAddTotalExp;
                    // The delta is the full GetAddTotalExp, and quick is false, so the mediator
                    // never hides a quick-select state because of this click.
                    dispatcher.Dispatch("UpdateLevelInfoAfterAddMat", new object[] { addExp, m_oneMatCfg.mat_level, false });
                }
                else
                {
                    // The removed experience is computed before SetSelectState(false, 0) sets
                    // select_mat_num to zero. A count above zero uses GetRealAddExp; otherwise
                    // GetAddTotalExp is used.
                    int addExp = -((0 < m_oneMatCfg.select_mat_num) ? m_oneMatCfg.GetRealAddExp : m_oneMatCfg.GetAddTotalExp);
                    SetSelectState(false, curSelectMatNum);

                    if (null != m_rootView)
                    {
                        m_rootView.UpdateCurSelectMatCfgList(m_bSelect, m_oneMatCfg);
                        m_rootView.ClearLastOperateAddMatCfg();
                    }

                    dispatcher.Dispatch("UpdateLevelInfoAfterAddMat", new object[] { addExp, m_oneMatCfg.mat_level, false });
                }
            });
        }

        /// <summary>
        /// 刷新选择物品数量按钮的状态
        /// </summary>
        private void _refreshChangeSelectNumBtnState()
        {
            if (null == m_oneMatCfg || null == m_btnReduce || null == m_btnAdd)
            {
                return;
            }

            m_btnReduce.gameObject.SetActive(true);
            m_btnAdd.gameObject.SetActive(true);
            m_goNoReduce.gameObject.SetActive(false);
            m_goNoAdd.gameObject.SetActive(false);
            // Bounds of the stepper: reduce is swapped for its disabled image at a count of 1 or
            // less, and add at mat_num or more. With mat_num 1, both are disabled.
            if (m_oneMatCfg.select_mat_num <= 1)
            {
                m_btnReduce.gameObject.SetActive(false);
                m_goNoReduce.gameObject.SetActive(true);
            }
            if (m_oneMatCfg.select_mat_num >= m_oneMatCfg.mat_num)
            {
                m_btnAdd.gameObject.SetActive(false);
                m_goNoAdd.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="data">数据</param>
        public void SetItemData(object data)
        {
            if (null == data)
            {
                return;
            }

            RoleGrowthMatCfgApi tmpData = data as RoleGrowthMatCfgApi;
            // Handing in the same config reference causes no redraw, which is why Reset clears
            // m_oneMatCfg on reused cells.
            if (tmpData == m_oneMatCfg)
            {
                return;
            }

            m_oneMatCfg = tmpData;
            RefreshView();
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        public void RefreshView()
        {
            if (null == m_oneMatCfg)
            {
                return;
            }

            // Quality images are switched only when both arrays exist and are the same length.
            // Index i is lit when i + 1 equals the level type's integer value; for example, level
            // type 2 lights index 1.
            if (null != m_imgListBg2 && null != m_imgListLevel && m_imgListBg2.Length == m_imgListLevel.Length)
            {
                for (int i = 0; i < m_imgListBg2.Length; i++)
                {
                    Image tmpImgObj = m_imgListBg2[i];
                    if (null == tmpImgObj)
                    {
                        continue;
                    }
                    bool bFind = (i + 1 == (int)m_oneMatCfg.GetMatLevelType);
                    tmpImgObj.gameObject.SetActive(bFind);
                    Image tmpLevelImgObj = m_imgListLevel[i];
                    if (null == tmpLevelImgObj)
                    {
                        continue;
                    }
                    tmpLevelImgObj.gameObject.SetActive(bFind);
                }
            }

            // The icon stays hidden until the loader reports success, so a failed load leaves it
            // hidden.
            m_imgIcon.gameObject.SetActive(false);
            LocalImageLoader.GetInstance().LoadImageTexture(m_imgIcon, m_oneMatCfg.mat_url, EM_LocalLoaderType.ItemImg, delegate (Image img, bool ret)
            {
                if (ret)
                {
                    m_imgIcon.gameObject.SetActive(true);
                }
            });

            m_textName.text = m_oneMatCfg.mat_name;
            m_textExp.text = string.Format("{0}:{1}", LocalizationManager.Instance().GetLocalizationText("Exp"), m_oneMatCfg.add_exp);
            m_textTotalNum.text = string.Format("{0}:{1}", LocalizationManager.Instance().GetLocalizationText("NeedNum"), m_oneMatCfg.mat_num);

            // The starting count is taken from the page view; a count of 0 or less draws the cell
            // unselected.
            int selectMatNum = m_rootView.GetCurSelectItemMatNum(m_oneMatCfg);
            SetSelectState((selectMatNum > 0), selectMatNum);
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        public void SetSelectState(bool bSelect, int selectNum = 0)
        {
            // If any of these widgets is missing, nothing changes, m_bSelect included.
            if (null == m_textTotalNum || null == m_textSelectNum || null == m_imgSelect || null == m_goSelect)
            {
                return;
            }

            // A count of 0 or less always means unselected, whatever bSelect says, and in that
            // case the config count is forced to 0.
            bSelect = (selectNum > 0) && bSelect;
            m_imgSelect.gameObject.SetActive(bSelect);
            m_bSelect = bSelect;

            m_textTotalNum.gameObject.SetActive(!bSelect);
            m_goSelect.SetActive(bSelect);
            m_textSelectNum.gameObject.SetActive(bSelect);

            if (null != m_oneMatCfg)
            {
                m_oneMatCfg.select_mat_num = bSelect ? selectNum : 0;
            }

            // Count text and stepper are refreshed only while selected, because their containers
            // are hidden otherwise; for example, 3 chosen of 8 reads 3/8.
            if (bSelect)
            {
                m_textSelectNum.text = string.Format("{0}/{1}", selectNum, m_oneMatCfg.mat_num);
                _refreshChangeSelectNumBtnState();
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Only drops the config; the widgets keep their last drawing until the next
            // SetItemData.
            m_oneMatCfg = null;
        }
    }
}

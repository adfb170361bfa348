/*
 * Runs a popup where the player picks growth materials for a role and previews the level and
 * experience they would add. Init caches UI references, wires the close, confirm and per-level
 * quick-select buttons, then resets state. FadeIn dispatches requests for the role's level info
 * and the material list, and the results come back through RefreshLevelInfo,
 * EnableQuickSelectMatBtn, SetAllData and the two RefreshXAfterQuickAddMat methods. The selection
 * is kept in m_listCurSelectMatCfg, keyed by mat_id plus same_mat_type, while the chosen count
 * lives on each config object's select_mat_num. Confirm packs the selection into a
 * GetQuickAddMatApi and dispatches it before FadeOut resets everything.
 */
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    /// <summary>
    /// Quick-select button i stands for material level i + 1 throughout this class, which matches
    /// the int keys of m_dicDifferentMatCfg.
    /// </summary>
    public class RolePropertySelectMatsView : UIView
    {
        /// <summary>
        /// SetAllData splits the flat material list into scroll view rows of this many items.
        /// </summary>
        private const int C_ColumnCount = 4;

        /// <summary>
        /// Event keys for the strange dispatcher: FadeIn sends RequestGetMaterialList and
        /// GetCurRoleLevelInfo, and the quick-select handler sends UpdateLevelInfoAfterAddMat.
        /// </summary>
        internal const string RequestGetMaterialList = "RequestGetMaterialList";
        internal const string GetCurRoleLevelInfo = "GetCurRoleLevelInfo";
        internal const string UpdateLevelInfoAfterAddMat = "UpdateLevelInfoAfterAddMat";
        internal const string UpdateLevelInfoAfterChangeOneMat = "UpdateLevelInfoAfterChangeOneMat";
        internal const string PreRequestQuickAddMat = "PreRequestQuickAddMat";

        private Text m_textCurLevel;
        private Text m_textAddLevel;
        private Text m_textMaxLevel;
   
        private Text m_textCurExp;
        private Text m_textAddExp;
        private Text m_textTotalExp;
        private Text m_textAddDesc;
        private Slider m_sliderCurExp;
        private Slider m_sliderAddExp;

        /// <summary>
        /// Every Button under Panel/Select, inactive ones included, in hierarchy order, so array
        /// index i maps to level i + 1.
        /// </summary>
        private Button[] m_listBtnQucikSelect;
        /// <summary>
        /// Whether each quick-select button's level is shown as wholly selected (tick visible);
        /// flipped on click and rewritten by ShowQuickSelectSingleLevelState.
        /// </summary>
        private Dictionary<Button, bool> m_btnDicQucikSelect;

        /// <summary>
        /// Highlight and tick objects are indexed in parallel with m_listBtnQucikSelect, so each
        /// button needs both children for the indexes to line up.
        /// </summary>
        private List<GameObject> m_goListCanSelectBg;
        private List<GameObject> m_goListSelectTick;


        private Button m_btnClose;
        private Button m_btnConfirm;

        private Text m_textTip;

        /// <summary>
        /// Each element is one row: a List&lt;RoleGrowthMatCfgApi&gt; of up to C_ColumnCount items.
        /// </summary>
        private IList<System.Object> _dataSource = new List<System.Object>();     //数据源
        /// <summary>
        /// Keys are (int)GetMatLevelType, filled by EnableQuickSelectMatBtn; the lists hold the
        /// same config objects whose select_mat_num is edited.
        /// </summary>
        private Dictionary<int, List<RoleGrowthMatCfgApi>> m_dicDifferentMatCfg = new Dictionary<int, List<RoleGrowthMatCfgApi>>();   //不同level 的所有猫配置
        /// <summary>
        /// UpdateCurSelectMatCfgList keeps at most one entry per mat_id and same_mat_type pair in
        /// this list.
        /// </summary>
        private List<RoleGrowthMatCfgApi> m_listCurSelectMatCfg = new List<RoleGrowthMatCfgApi>();  //当前选中的材料
        /// <summary>
        /// Cleared at the start of each quick-select click and each server quick-add, so it holds
        /// only what that operation added; read back through GetLastOperateAddMatCfg.
        /// </summary>
        private List<RoleGrowthMatCfgApi> m_listLastOperateSelectMatCfg = new List<RoleGrowthMatCfgApi>();   //最后操作选中的材料 
        public List<int> m_listNeedSelectQuickOperateIndex = new List<int>();
        /// <summary>
        /// Set by RefreshLevelInfo; supplies cur_level, max_level, cur_exp and max_exp for every
        /// preview calculation, so it must be set before them.
        /// </summary>
        public GetOneRoleGroupCfgApi m_oneGroupCfg;
        private ScrollView m_scrollView;
        private ScrollRect m_scrollRect;

        /// <summary>
        /// Experience the pending selection adds; never left negative by
        /// RefreshLevelInfoAfterOperate, and sent as add_exp on confirm.
        /// </summary>
        private int m_realLastChangeExp = 0;
        /// <summary>
        /// Preview level, clamped to cur_level..max_level; sent as target_level on confirm.
        /// </summary>
        public int m_targetLevel =0;

        /// <summary>
        /// The order matters: _initView fills the button dictionary that _initClickEvent subscribes
        /// to.
        /// </summary>
        internal void Init()
        {
            _initView();
            _initClickEvent();
           // _reset empties the level grouping, so the refresh below finds no levels, makes every
           // quick-select button non-interactable and clears their flags.
           _reset();
           _refreshQuickSelectMatBtn(true);
        }


        private void _initView()
        {
            m_textCurLevel = GetChildUIText("Panel/Level_Info/LevelText/Text_CurLevel");
            m_textAddLevel = GetChildUIText("Panel/Level_Info/LevelText/Text_AddLevel");
            m_textMaxLevel = GetChildUIText("Panel/Level_Info/LevelText/Text_TotalLevel");

            m_textCurExp = GetChildUIText("Panel/Exp_Info/Exp/Text_CurExp");
            m_textAddExp = GetChildUIText("Panel/Exp_Info/Exp/Text_AddExp");
            m_textTotalExp = GetChildUIText("Panel/Exp_Info/Exp/Text_TotalExp");
            m_textAddDesc = GetChildUIText("Panel/Exp_Info/Text_AddDesc");
            m_sliderCurExp = GetChildUISlider("Panel/Exp_Info/Slider_CurExp");
            m_sliderAddExp = GetChildUISlider("Panel/Exp_Info/Slider_AddExp");

            //收集一键选择按钮数据
            var selectTrans = this.transform.Find("Panel/Select");
            if (null != selectTrans)
            {
                m_listBtnQucikSelect = selectTrans.GetComponentsInChildren<Button>(true);
                if (null != m_listBtnQucikSelect)
                {
                    foreach (var btn in m_listBtnQucikSelect)
                    {
                        if (null == m_btnDicQucikSelect)
                        {
                            m_btnDicQucikSelect = new Dictionary<Button, bool>();
                        }
                        m_btnDicQucikSelect.Add(btn, false);

                        if (null == m_goListCanSelectBg)
                        {
                            m_goListCanSelectBg = new List<GameObject>();
                        }
                        var bgTrans = btn.transform.Find("Background/Image_Highlight");      //显示cell的底图
                        if (null == bgTrans)
                        {
                            // A button without a highlight is also skipped for the tick, which
                            // leaves the parallel lists shorter than the button array.
                            continue;
                        }
                        m_goListCanSelectBg.Add(bgTrans.gameObject);

                        var selectTickTrans = btn.transform.Find("Background/Image_Tick");
                        if (null == selectTickTrans)
                        {
                            continue;
                        }
                        if (null == m_goListSelectTick)
                        {
                            m_goListSelectTick = new List<GameObject>();
                        }
                        m_goListSelectTick.Add(selectTickTrans.gameObject);
                    }
                }
            }

            m_btnClose = GetChildUIButton("Panel/Button_Close");
            m_btnConfirm = GetChildUIButton("Panel/Button_Confirm");

            m_scrollView = this.GetChildGameObject("Panel/ScrollView").GetComponent<ScrollView>();
            m_scrollRect = this.GetChildUIScrollRect("Panel/ScrollView");

            // The scroll view items are later cast to RolePropertySelectMatItemGroup, so the row
            // under Content is hidden and given that component if it lacks one.
            var trans = this.GetChildTransform("Panel/ScrollView/Viewport/Content/Item_Mat_Root");
            if (null != trans)
            {
                trans.gameObject.SetActive(false);
                //将item的脚本附在其中
                var itemGroupScript = trans.GetComponent<RolePropertySelectMatItemGroup>();
                if (null == itemGroupScript)
                {
                    itemGroupScript = trans.gameObject.AddComponent<RolePropertySelectMatItemGroup>();
                }
                itemGroupScript.Init();
            }
            m_textTip = GetChildUIText("Panel/Text_Tip");
        }

        private void _initClickEvent()
        {
            //界面关闭
            //取消
            if (null != m_btnClose)
            {
                m_btnClose.onClick.AddListener(delegate ()
                {
                    //页面关闭
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0, true);
                    // Closing without confirming goes through FadeOut, whose _reset discards the
                    // current selection.
                    this.FadeOut();
                });
            }
            if (null != m_btnConfirm)
            {
                m_btnConfirm.onClick.AddListener(OnClickConfirm);
            }

            //快速选择按钮
            if (null != m_btnDicQucikSelect)
            {
                // Each listener captures its own btn, because the variable is declared inside the
                // loop body.
                var enumorator = m_btnDicQucikSelect.GetEnumerator();
                while (enumorator.MoveNext())
                {
                    var btn = enumorator.Current.Key;
                    btn.onClick.AddListener(delegate ()
                    {
                        SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);

                        // Sibling index 0 maps to level 1, so the buttons must be the only
                        // siblings and must be in level order.
                        var index = btn.transform.GetSiblingIndex();
                        List<RoleGrowthMatCfgApi> listCfg = null;
                        var level = index + 1;
                        // A level with no materials does nothing beyond the click sound;
                        // _refreshQuickSelectMatBtn also disables such buttons.
                        if (m_dicDifferentMatCfg.TryGetValue(level, out listCfg))
                        {
                            // changeExp grows when selecting and goes negative when deselecting;
                            // after the branch it is dispatched as { changeExp, level, true }.
                            var changeExp = 0;
                            var bSelect = !m_btnDicQucikSelect[btn];
                            m_btnDicQucikSelect[btn] = bSelect;
                            m_goListSelectTick[index].SetActive(bSelect);

                            // The last-operation list is emptied first, so it ends up holding only
                            // the materials this click adds.
                            this.ClearLastOperateAddMatCfg();
                            if (bSelect)
                            {
                                var listSelect = new List<RolePropertySelectMatItemView>();
                                foreach (var temp in listCfg)
                                {
                                    // For example, with A at 0 of 3 and B at 1 of 2, the click
                                    // takes all 3 of A and adds A's GetAddTotalExp, while B stays
                                    // at 1 and adds nothing.
                                    if (temp.select_mat_num == 0)     //还是选0个的才选中 因为可能在快速选择之前选择过一些
                                    {
                                        changeExp += temp.GetAddTotalExp;
                                        temp.select_mat_num = temp.mat_num;
                                        this.UpdateCurSelectMatCfgList(true, temp);
                                        this.SetLastOperateAddMatCfg(true, temp);

                                        // This only collects the item views showing the material;
                                        // the loop below changes their visuals once all data has
                                        // been updated.
                                        this.SelectMatItemByMatId(temp.mat_id, temp.same_mat_type, temp.mat_num, listSelect, false);
                                    }
                                }

                                for (int i = 0; i < listSelect.Count; i++)
                                {
                                    var matView = listSelect[i];
                                    matView.SetSelectState(true, matView.m_oneMatCfg.mat_num);
                                }
                            }
                            else
                            {
                                //取消整个等级所有猫的选择 先刷新item显示再刷新list
                                for (int i = m_listCurSelectMatCfg.Count - 1; i >= 0; i--)
                                {
                                    var temp = m_listCurSelectMatCfg[i];
                                    if (null != temp)
                                    {
                                        if (temp.GetMatLevelType.Equals((RoleGrowthMatCfgApi.Em_MatLevelType)level))
                                        {
                                            // A partly chosen material takes back GetRealAddExp
                                            // and a fully chosen one takes back GetAddTotalExp,
                                            // which mirrors what each contributed.
                                            if (temp.select_mat_num < temp.mat_num)
                                            {
                                                changeExp -= temp.GetRealAddExp;
                                            }
                                            else
                                            {
                                                changeExp -= temp.GetAddTotalExp;
                                            }
                                            this.UpdateCurSelectMatCfgList(false, temp);
                                        }
                                    }
                                }

                                var list = new List<RolePropertySelectMatItemView>();
                                // The selection data is cleared first, then every shown item of
                                // this level is collected and set to zero.
                                this.SelectMatItemByLevel((RoleGrowthMatCfgApi.Em_MatLevelType)level, list, true);

                                for (int i = 0; i < list.Count; i++)
                                {
                                    var matView = list[i];
                                    matView.SetSelectState(false, 0);
                                }
                            }

                            //算经验
                            dispatcher.Dispatch(UpdateLevelInfoAfterAddMat, new object[] { changeExp, level, true });
                        }
                   });
                }
            }
        }

        //显示下方更多提示
        public void ShowCurAddMatStateDesc(bool bMaxLevel)
        {
            if (null == m_textTip)
            {
                return;
            }
            // A full selection shows the max-experience tip; otherwise the tip invites adding more
            // materials.
            var key = bMaxLevel ? "ReachMaxExpTips" : "AddMatTips";
            m_textTip.text = LocalizationManager.Instance().GetLocalizationText(key);
        }

        /// <summary>
        /// Matching is by mat_id plus same_mat_type, not by reference; a material not selected
        /// yields 0.
        /// </summary>
        public int GetCurSelectItemMatNum(RoleGrowthMatCfgApi cfg)
        {
            if (null == m_listCurSelectMatCfg)
            {
                return 0;
            }
            foreach (var oneCfg in m_listCurSelectMatCfg)
            {
                if (oneCfg.mat_id.Equals(cfg.mat_id) && oneCfg.same_mat_type.Equals(cfg.same_mat_type))
                {
                    return oneCfg.select_mat_num;
                }
            }
            return 0;
        }

        //一键选择→刷新文字显示
        public void RefreshLevelInfoAfterQuickAddMat(GetQuickAddMatApi quickAddMatInfo)
        {
            // Text and slider refresh for a server quick-add; it relies on m_oneGroupCfg from an
            // earlier RefreshLevelInfo.
            if (null == m_scrollView)
            {
                return;
            }

            // Max level is reached only when the server's target equals max_level exactly.
            var bMaxLevel = quickAddMatInfo.target_level == m_oneGroupCfg.max_level;

            //刷新下方更多提示
            this.ShowCurAddMatStateDesc(bMaxLevel);
            this.RefreshLevelInfoAfterOperate(quickAddMatInfo.target_level, quickAddMatInfo.add_exp, bMaxLevel);
        }

        /// <summary>
        /// Applies a server quick-add result to the selection data and the item visuals, then
        /// recomputes the quick-select ticks.
        /// </summary>
        public void RefreshItemInfoAfterQuickAddMat(GetQuickAddMatApi quickAddMatInfo)
        {
            if (null == quickAddMatInfo || null == quickAddMatInfo.mat_info_list)
            {
                return;
            }

            // Clearing first makes the last-operation list hold exactly the materials in this
            // server result.
            this.ClearLastOperateAddMatCfg();

            var listSelect = new List<RolePropertySelectMatItemView>();
            for (int i = 0; i < quickAddMatInfo.mat_info_list.Count; i++)
            {
                var info = quickAddMatInfo.mat_info_list[i];
                if (null != info && info.mat_num > 0)   //为0的需求是深入到每一个cell中去设置
                {
                    this.SelectMatItemByMatId(info.mat_id, info.same_mat_type, info.mat_num, listSelect, false);
                    // Every level group is searched because the result gives no level; each
                    // matching config gets the server count and joins the current and
                    // last-operation lists.
                    var typeEnumorator = m_dicDifferentMatCfg.GetEnumerator();
                    while (typeEnumorator.MoveNext())
                    {    
                        //找到这个list下的
                        var listMatCfg = typeEnumorator.Current.Value;
                        foreach (var oneMatCfg in listMatCfg)
                        {
                            if (oneMatCfg.mat_id.Equals(info.mat_id) && oneMatCfg.same_mat_type.Equals(info.same_mat_type))
                            {
                                oneMatCfg.select_mat_num = info.mat_num;
                                this.UpdateCurSelectMatCfgList(true, oneMatCfg);
                                this.SetLastOperateAddMatCfg(true, oneMatCfg);
                            }
                        }
                    }
                }
            }

            // Visuals are set after all configs are updated, so each view reads its final
            // select_mat_num.
            for (int i = 0; i < listSelect.Count; i++)
            {
                var matView = listSelect[i];
                matView.SetSelectState(true, matView.m_oneMatCfg.select_mat_num);
            }

            // The server's add_exp replaces any locally computed delta.
            this.m_realLastChangeExp = quickAddMatInfo.add_exp;

            this.RefreshAllQuickSelectBtnState();
        }

        //获取
        public void UpdateCurSelectMatCfgList(bool bSelect, RoleGrowthMatCfgApi cfg)
        {
            // Selecting replaces an existing entry with the same mat_id and same_mat_type, or
            // appends cfg; deselecting zeroes cfg.select_mat_num and removes cfg from the list.
            if (null == m_listCurSelectMatCfg || null == cfg)
            {
                return;
            }
            for (int i = 0; i < m_listCurSelectMatCfg.Count; i++)
            {
                var curCfg = m_listCurSelectMatCfg[i];
                if (null == curCfg)
                {
                    return;
                }
                if (curCfg.mat_id.Equals(cfg.mat_id) && curCfg.same_mat_type.Equals(cfg.same_mat_type))
                {
                    if (bSelect)
                    {
                        this.m_listCurSelectMatCfg[i] = cfg;
                    }
                    else
                    {
                        cfg.select_mat_num = 0;
                        this.m_listCurSelectMatCfg.Remove(cfg);
                    }
                    return;
                }
            }
            if (bSelect)
            {
                this.m_listCurSelectMatCfg.Add(cfg);
            }
            else
            {
                // Deselecting a cfg that was never listed still resets its count to 0.
                cfg.select_mat_num = 0;
                this.m_listCurSelectMatCfg.Remove(cfg);
            }
        }

        /// <summary>
        /// Recomputes every level's tick from the current selection without forcing, after clearing
        /// m_listNeedSelectQuickOperateIndex.
        /// </summary>
        public void RefreshAllQuickSelectBtnState()
        {
            //快速选择按钮设置状态
            if (null == m_dicDifferentMatCfg)
            {
                return;
            }
            if (null == m_listNeedSelectQuickOperateIndex)
            {
                m_listNeedSelectQuickOperateIndex = new List<int>();
            }
            else
            {
                m_listNeedSelectQuickOperateIndex.Clear();
            }

            var basicEmnorator = m_dicDifferentMatCfg.GetEnumerator();
            while (basicEmnorator.MoveNext())
            {
                this.RefreshQuickSelectSingleBtnState(basicEmnorator.Current.Key, false);
            }
        }

        /// <summary>
        /// bAllTick ends true only if every config of the level is in the selection, whatever its
        /// count; an empty level leaves it false.
        /// </summary>
        public void RefreshQuickSelectSingleBtnState(int level, bool bForceShow)
        {
            if (null == m_dicDifferentMatCfg)
            {
                return;
            }

            List<RoleGrowthMatCfgApi> listCfg = null;
            if (!m_dicDifferentMatCfg.TryGetValue(level, out listCfg))
            {
                return;
            }

            var bChangeToSelect = false;
            bool bAllTick = false;
            // The scan stops at the first unselected config, so with bForceShow bChangeToSelect is
            // true only when a leading config matched: with A and B selected and C not, the tick
            // shows; if A is unselected, it does not.
            foreach (var cfg in listCfg)
            {
                bAllTick = false;
                foreach (var selectCfg in m_listCurSelectMatCfg)
                {
                    if (cfg.mat_id.Equals(selectCfg.mat_id) && cfg.same_mat_type.Equals(selectCfg.same_mat_type))
                    {
                        bAllTick = true;
                        if (!bForceShow)
                        {
                            break;
                        }
                        bChangeToSelect = true;           //部分选择（未选择，这个等级有一些猫的选择）→选择
                        break;
                    }
                }
                if (!bAllTick)
                {
                    break;
                }
            }
            this.ShowQuickSelectSingleLevelState(bAllTick || bChangeToSelect, level);
        }

        //选择一整个等级的猫状态
        public void ShowQuickSelectSingleLevelState(bool bShow, int level)
        {
            // Levels start at 1; a level with no matching button index is ignored.
            if (null == m_btnDicQucikSelect || null == m_listBtnQucikSelect)
            {
                return;
            }
            var index = level - 1;
            if (index < 0 || index >= m_listBtnQucikSelect.Length)
            {
                return;
            }
            var btn = m_listBtnQucikSelect[index];
            if (null != btn)
            {
                m_btnDicQucikSelect[btn] = bShow;
                m_goListSelectTick[index].SetActive(bShow);
            }
        }

        /// <summary>
        /// Unticks every quick-select button and zeroes its flag; called from _reset.
        /// </summary>
        private void _resetQuickSelectState()
        {
            if (null == m_btnDicQucikSelect || null == m_listBtnQucikSelect)
            {
                return;
            }
            for (int i = 0; i < m_listBtnQucikSelect.Length; i++)
            {
                var btn = m_listBtnQucikSelect[i];
                if (null != btn)
                {
                    m_btnDicQucikSelect[btn] = false;
                    m_goListSelectTick[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the live list itself, so later clears are visible to callers.
        /// </summary>
        public List<RoleGrowthMatCfgApi> GetLastOperateAddMatCfg()
        {
            return this.m_listLastOperateSelectMatCfg;
        }

        /// <summary>
        /// Duplicates are not filtered: adding the same cfg twice leaves two entries, and Remove
        /// takes out only one.
        /// </summary>
        public void SetLastOperateAddMatCfg(bool bSelect, RoleGrowthMatCfgApi cfg)
        {
            if (null == cfg)
            {
                return;
            }
            if (bSelect)
            {
                this.m_listLastOperateSelectMatCfg.Add(cfg);
            }
            else
            {
                this.m_listLastOperateSelectMatCfg.Remove(cfg);
            }
        }

        public void ClearLastOperateAddMatCfg()
        {
            if (null == m_listLastOperateSelectMatCfg)
            {
                m_listLastOperateSelectMatCfg = new List<RoleGrowthMatCfgApi>();
            }
            else
            {
                m_listLastOperateSelectMatCfg.Clear();
            }
        }

        public void SetRealChangeExp(int changeExp)
        {
            this.m_realLastChangeExp = changeExp;
        }

        public int GetRealChangeExp()
        {
            return this.m_realLastChangeExp;
        }

        //刷新猫咪添加导致的经验升级情况
        public void RefreshLevelInfoAfterOperate(int targetLevel, int changeExp, bool bReachMaxLevel)
        {
            if (null == m_oneGroupCfg || null == m_textAddDesc || null == m_textAddExp || 
                null == m_textAddLevel || null == m_sliderAddExp)
            {
                return;
            }

            //是否的等级不可以超过 不可以下降 
            if (targetLevel < m_oneGroupCfg.cur_level)
            {
                this.m_targetLevel = m_oneGroupCfg.cur_level;
            }
            else if (targetLevel > m_oneGroupCfg.max_level)
            {
                this.m_targetLevel = m_oneGroupCfg.max_level;
            }
            else
            {
                this.m_targetLevel = targetLevel;
            }
          
            this.m_realLastChangeExp = changeExp;

            // Taking back more than was added (a negative delta) records 0 instead.
            if (this.m_realLastChangeExp < 0)
            {
                this.m_realLastChangeExp = 0;
            }

            // Without a positive delta the add texts and slider are hidden; the description stays
            // hidden unless the level rises.
            var showAdd = (changeExp > 0);
            this.m_textAddExp.gameObject.SetActive(showAdd);
            this.m_sliderAddExp.gameObject.SetActive(showAdd);
            this.m_textAddLevel.gameObject.SetActive(showAdd);
            this.m_textAddDesc.gameObject.SetActive(false);
            if (showAdd)
            {
                this.m_textAddExp.text = string.Format("+{0}", this.m_realLastChangeExp);

                var levelAdd = targetLevel - m_oneGroupCfg.cur_level;
                this.m_textAddLevel.text = string.Format("+{0}", levelAdd);

                if (levelAdd > 0)
                {
                    this.m_textAddDesc.gameObject.SetActive(true);
                    // The description reads "Max" at max level, otherwise the level count such as
                    // "x2".
                    this.m_textAddDesc.text = bReachMaxLevel? "Max" : string.Format("x{0}", levelAdd);
                }

                if (null != m_sliderAddExp)
                {
                    // Any level gain fills the slider; otherwise it shows (changeExp + cur_exp) /
                    // max_exp, so 30 added to 40 of 100 gives 0.7.
                    if (levelAdd >= 1)
                    {
                        this.m_sliderAddExp.value = 1;
                    }
                    else
                    {
                        this.m_sliderAddExp.value = (float)(changeExp + m_oneGroupCfg.cur_exp) / (float)(m_oneGroupCfg.max_exp);
                    }
                }
            }
        }
        //获取当前选中的猫咪总经验
        private long _getCurSelectMatExp()
        {
            // Sums GetRealAddExp over the selection as a long, so a large total cannot overflow
            // int.
            if (null == m_listCurSelectMatCfg)
            {
                return 0;
            }
            long exp = 0;
            foreach (var cfg in m_listCurSelectMatCfg)
            {
                exp += cfg.GetRealAddExp;
            }

            return exp;
        }

        public void ShowMaxLevelTips()
        {
        }

        //刷新一键选择的状态
        public void EnableQuickSelectMatBtn(List<RoleGrowthMatCfgApi> datas)
        {
            if (null == m_dicDifferentMatCfg)
            {
                m_dicDifferentMatCfg = new Dictionary<int, List<RoleGrowthMatCfgApi>>();
            }
            else
            {
                m_dicDifferentMatCfg.Clear();
            }

            foreach (var temp in datas)
            {
                if (null != temp)
                {
                    List<RoleGrowthMatCfgApi> list = null;
                    // TryGetValue returns the stored list itself, so Add extends the dictionary
                    // entry in place; a new level gets a fresh list.
                    if (m_dicDifferentMatCfg.TryGetValue((int)temp.GetMatLevelType, out list))
                    {
                        if (null == list)
                        {
                            list = new List<RoleGrowthMatCfgApi>();
                        }

                        list.Add(temp);
                    }
                    else
                    {
                        if (null == list)
                        {
                            list = new List<RoleGrowthMatCfgApi>();
                        }

                        list.Add(temp);
                        m_dicDifferentMatCfg[(int)temp.GetMatLevelType] = list;
                    }
                }
            }

            this._refreshQuickSelectMatBtn();
        }

        private void _refreshQuickSelectMatBtn(bool bInit = false)
        {
            if (null == m_btnDicQucikSelect)
            {
                return;
            }
            // Button i is taken as level i + 1, so this relies on the Keys order of
            // m_btnDicQucikSelect following the array order it was filled in.
            var listKeys = new List<Button>(m_btnDicQucikSelect.Keys);
            for (int i = 0; i < listKeys.Count; i++)
            {
                var bHave = false;
                var level = (i + 1);        //放到字典中的idx是从1开始的
                var matTypeEnumorator = m_dicDifferentMatCfg.GetEnumerator();
                while (matTypeEnumorator.MoveNext())
                {
                    if (level == matTypeEnumorator.Current.Key)
                    {
                        bHave = true;
                        break;
                    }
                }

                var btn = listKeys[i];
                if (null != btn)
                {
                    btn.interactable = bHave;
                    // Only the Init call resets the selected flags; later refreshes keep them.
                    if (bInit)    //只有从Prepare一过来的初始化调用一次
                    {
                        m_btnDicQucikSelect[btn] = false;
                    }
                }

                // The highlight shows only for levels that have materials.
                var bgGo = m_goListCanSelectBg[i];
                if (null != bgGo)
                {
                    bgGo.gameObject.SetActive(bHave);
                }
            }
        }

        /// <summary>
        /// The group info is stored first because both updates and later previews read
        /// m_oneGroupCfg.
        /// </summary>
        public void RefreshLevelInfo(GetOneRoleGroupCfgApi groupInfo)
        {
            if (null == groupInfo)
            {
                return;
            }
            m_oneGroupCfg = groupInfo;

            _updateLevelInfo();
            _updateExpInfo();
        }

        /// <summary>
        /// Shows the server's current level, hides the add-level text and resets the preview target
        /// to cur_level.
        /// </summary>
        private void _updateLevelInfo()
        {
            if (null == m_oneGroupCfg || null == m_textCurLevel || null == m_textAddLevel || null == m_textMaxLevel)
            {
                return;
            }
            this.m_textCurLevel.text = string.Format("Lv.{0}", m_oneGroupCfg.cur_level);
            if (m_textAddLevel.gameObject.activeSelf)
            {
                this.m_textAddLevel.gameObject.SetActive(false);
            }
            this.m_textMaxLevel.text = string.Format("/{0}", m_oneGroupCfg.max_level);
            this.m_targetLevel = m_oneGroupCfg.cur_level;       //获取服务器等级信息的时候也要重新初始化目标等级为当前等级  这个规则属于方案
        }

        /// <summary>
        /// Shows the current experience and hides the add texts and slider; the current slider is
        /// hidden at 0 experience and otherwise set to cur_exp / max_exp.
        /// </summary>
        private void _updateExpInfo()
        {
            if (null == m_oneGroupCfg || null == m_textCurExp || null == m_textAddExp || null == m_textTotalExp)
            {
                return;
            }
            this.m_textCurExp.text = m_oneGroupCfg.cur_exp.ToString();
            if (m_textAddExp.gameObject.activeSelf)
            {
                this.m_textAddExp.gameObject.SetActive(false);
            }
            if (m_textAddDesc.gameObject.activeSelf)
            {
                this.m_textAddDesc.gameObject.SetActive(false);
            }
            this.m_textTotalExp.text = string.Format("/{0}", m_oneGroupCfg.max_exp);

            if (null != m_sliderCurExp)
            {
                m_sliderCurExp.gameObject.SetActive(this.m_oneGroupCfg.cur_exp > 0);
                this.m_sliderCurExp.value = (float)m_oneGroupCfg.cur_exp / (float)m_oneGroupCfg.max_exp;
            }
            
            if (null != m_sliderAddExp)
            {
                m_sliderAddExp.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Rows are counted by rounding up: 10 items give 3 rows of 4, 4 and 2, and 0 items give an
        /// empty source.
        /// </summary>
        public void SetAllData(List<RoleGrowthMatCfgApi> datas)
        {
            if (null == m_scrollView)
            {
                return;
            }

            var count = datas.Count;
            var rowCount = 0;
            if (count % C_ColumnCount == 0)
            {
                rowCount = count / C_ColumnCount;
            }
            else
            {
                rowCount = (count / C_ColumnCount) + 1;
            }
            _dataSource.Clear();
            var index = 0;
            for (int i = 0; i < rowCount; i++)
            {
                List<RoleGrowthMatCfgApi> list = new List<RoleGrowthMatCfgApi>();
                for (int row = 0; row < C_ColumnCount; row++)
                {
                    // Stops filling the last row once every item is placed.
                    if (index == count)
                    {
                        break;
                    }

                    var oneData = datas[index];
                    list.Add(oneData);
                    index++;
                }
                _dataSource.Add(list);
            }

            m_scrollView.SetDataSource(_dataSource);
        }

        //根据材料类型 进行选择操作
        public void SelectMatItemByLevel(RoleGrowthMatCfgApi.Em_MatLevelType type, List<RolePropertySelectMatItemView> list, bool bGetAlreadyShow = false)
        {
            // Forwards to each row group in the scroll view, which adds the matching item views to
            // list.
            var allItems = m_scrollView.GetAllItems();
            foreach (var item in allItems)
            {
                if (null == item)
                {
                    continue;
                }
                var itemGroup = (item as RolePropertySelectMatItemGroup);
                itemGroup.SelectMatItemByLevel(type, list, bGetAlreadyShow);
            }
        }

        public void SelectMatItemByMatId(string mat_id, string same_mat_type, int select_num, List<RolePropertySelectMatItemView> list, bool bGetAlreadyShow = false)
        {
            // Same forwarding as SelectMatItemByLevel but matched by material; select_num and
            // bGetAlreadyShow are passed through.
            var allItems = m_scrollView.GetAllItems();
            foreach (var item in allItems)
            {
                if (null == item)
                {
                    continue;
                }
                var itemGroup = (item as RolePropertySelectMatItemGroup);
                itemGroup.SelectMatItemByMatId(mat_id, same_mat_type, select_num, list, bGetAlreadyShow);
            }
        }

        /// <summary>
        /// On every open the tip resets to the non-max text and fresh level info and material list
        /// are requested.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();

            this.ShowCurAddMatStateDesc(false);

            dispatcher.Dispatch(GetCurRoleLevelInfo);
            dispatcher.Dispatch(RequestGetMaterialList);
        }

        /// <summary>
        /// Clears the selection, grouping and pending experience, returns the target to cur_level
        /// when known, scrolls to the top and unticks the buttons.
        /// </summary>
        private void _reset()
        {
            if (null != m_listCurSelectMatCfg)
            {
                m_listCurSelectMatCfg.Clear();
            }
            if (null != m_dicDifferentMatCfg)
            {
                m_dicDifferentMatCfg.Clear();
            }

            if (null != m_listNeedSelectQuickOperateIndex)
            {
                m_listNeedSelectQuickOperateIndex.Clear();
            }

            this.m_realLastChangeExp = 0;

            if (null != m_oneGroupCfg)     //初始化的时候还是之前等级的情况
            {
                this.m_targetLevel = m_oneGroupCfg.cur_level;
            }

            if (null != m_scrollRect)
            {
                m_scrollRect.verticalNormalizedPosition = 1f;
            }

            _resetQuickSelectState();
        }

        /// <summary>
        /// base.FadeOut always receives false whatever isNeedDestroy is, and the state is reset so
        /// reopening starts empty.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(false);

            _reset();
        }

        private void OnClickConfirm()
        {
            //页面关闭
            SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0, true);
            //存储猫喂食信息
            this._saveAddMatInfo();
            // Saving must come before FadeOut, because FadeOut's _reset clears the selection and
            // m_realLastChangeExp that the save reads.
            this.FadeOut();
            //发派宠物界面事件
            dispatcher.Dispatch("EventOpen");
        }

        /// <summary>
        /// Builds one MatInfoApi per selected material, with select_mat_num as the sum of counts; A
        /// at 2 and B at 3 give 5.
        /// </summary>
        private void _saveAddMatInfo()
        {
            GetQuickAddMatApi param = new GetQuickAddMatApi();
            

            var totalNum = 0;
            var infoList = new List<MatInfoApi>();
            foreach (var oneMatCfg in m_listCurSelectMatCfg)
            {
                if (null != oneMatCfg)
                {
                    MatInfoApi info = new MatInfoApi();
                    info.mat_id = oneMatCfg.mat_id;
                    info.same_mat_type = oneMatCfg.same_mat_type;
                    info.mat_num = oneMatCfg.select_mat_num;

                    infoList.Add(info);

                    totalNum += oneMatCfg.select_mat_num;
                }
            }
            param.select_mat_num = totalNum;
            param.add_exp = this.m_realLastChangeExp;
            param.target_level = this.m_targetLevel;
            param.mat_info_list = infoList;
            param.icon_url = "food/TomYamKung.png";           //投喂后返回图片的资源路径,没有访问路径 
            // The save event carries the built parameter, and a refresh request follows with null
            // data.
            dispatcher.Dispatch("SaveLevelInfoAfterAddMat", param);

            dispatcher.Dispatch("AppRequestRefreshAfterAddMat", null);
       }
    }
}

/*
 * Acts as the container screen for the role system. Init attaches a left-side exhibition component
 * to this object, instantiates the property panel prefab as a hidden child, looks up the return,
 * chips and diamonds buttons and their count texts, and then wires the button clicks. Most public
 * methods pass a refresh request on to one of those two child views and return quietly when that
 * child was never created. FadeIn shows the exhibition, enables the operation buttons and selects
 * tab 0. Escape and the return button both hide the middle tip and clear the exhibition, and the
 * return button also empties RoleManager's selected group ID.
 */
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
namespace VELLAVO.Views
{
    public class RoleSystemView : UIView
    {

        #region 数据
        /// <summary>
        /// Used both as the prefab name given to LoadPrefabSync and as the name of the spawned
        /// instance, so the child object carries the same name as its prefab.
        /// </summary>
        private const string Role_Property_Info = "Role_Info";

        private RoleExhibitionView m_ViewRoleExhibition = null; //角色系统左侧展示区域
        private RolePropertyView m_ViewRoleProperty = null;//角色系统性能页面
        private RolePropertyUnlockView m_ViewRoleUnlock = null;//解锁角色的界面
        private RoleUpgradeView m_ViewRoleUpgrade = null;//升级角色组件的界面

        private Button m_BtnReturn = null; //返回按钮
        private Button m_BtnChips = null;   //商城筹码按钮
        private Button m_BtnDiamonds = null;    //商城钻石按钮

        private Text m_TextChips = null;
        private Text m_TextDiamonds = null;

        #endregion

        #region 状态

        public override void FadeIn()
        {
            base.FadeIn();
            // After the base fade, the operation buttons are enabled and the exhibition is shown.
            // The property panel is then reset to tab 0 on every fade-in, whatever tab was open
            // before.
            EnableOperateBtn(true);
            if (null != m_ViewRoleExhibition)
            {
                m_ViewRoleExhibition.Show(true);
            }
            ShowRolePropertyDefaultTab(0);  // 添加默认显示的页签
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
            HideDataLoading(false);
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.Show(false);
            }
        }
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            // Runs the same cleanup as OnClickedBack before the base escape handling: it hides the
            // middle tip and clears the exhibition. Unlike the return button, this path does not
            // dispatch EventClose or reset RoleManager.SelectedGroupID.
            dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip);
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.Clear();
            }
            base.OnPressEscape(bPlayClosePopWindowAudio);
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// 初始化Role系统界面
        /// </summary>
        public void Init()
        {
            // Every creation and lookup in Init is guarded by a null check, so a repeated call
            // keeps the objects that were found or created the first time.
            if (null == m_ViewRoleExhibition)
            {
                m_ViewRoleExhibition = gameObject.AddComponent<RoleExhibitionView>();
                m_ViewRoleExhibition.Init();
            }
            if (null == m_ViewRoleProperty)
            {
                // The prefab is loaded synchronously and then cloned. If loading returns null,
                // m_ViewRoleProperty stays null, and every property-panel method below becomes a
                // no-op.
                GameObject goOb = LoadPrefabSync(Role_Property_Info);
                if (goOb != null)
                {
                    goOb = GameObject.Instantiate(goOb) as GameObject;
                    // The clone starts hidden. RefreshSkinView and the two RefreshDetailView
                    // wrappers activate it when they first need it.
                    if (goOb.activeSelf)
                    {
                        goOb.SetActive(false);
                    }
                    goOb.gameObject.name = Role_Property_Info;
                    // Reparenting, resetting the local position, rotation and scale, and zeroing
                    // offsetMin and offsetMax places the panel's edges exactly on its anchors
                    // inside this view, whatever transform was saved in the prefab.
                    goOb.transform.SetParent(transform);
                    goOb.transform.localPosition = Vector3.zero;
                    goOb.transform.localEulerAngles = Vector3.zero;
                    goOb.transform.localScale = Vector3.one;
                    RectTransform rectCoinPoolFX = goOb.GetComponent<RectTransform>();
                    rectCoinPoolFX.offsetMin = new Vector2(0, 0);
                    rectCoinPoolFX.offsetMax = new Vector2(0, 0);
                    // Uses the RolePropertyView already on the prefab when there is one and
                    // otherwise adds one. Either way it is initialized once here.
                    m_ViewRoleProperty = goOb.GetComponent<RolePropertyView>();
                    if (null == m_ViewRoleProperty)
                    {
                        m_ViewRoleProperty = goOb.AddComponent<RolePropertyView>();
                    }
                    m_ViewRoleProperty.Init();
                }
            }
            if (null == m_BtnReturn)
            {
                // Buttons and texts are found by child path under this view. InitClickEvent only
                // wires the buttons whose fields end up non-null.
                m_BtnReturn = GetChildUIButton("G_A_Button/TFButton");
            }
            if (m_BtnChips == null)
            {
                m_BtnChips = GetChildUIButton("G_A_Button/Chips");
            }
            if (m_BtnDiamonds == null)
            {
                m_BtnDiamonds = GetChildUIButton("G_A_Button/Diamonds");
            }
            if (m_TextDiamonds == null)
            {
                m_TextDiamonds = GetChildUIText("G_A_Button/Diamonds/Text_NUB");
            }
            if (m_TextChips == null)
            {
                m_TextChips = GetChildUIText("G_A_Button/Chips/Text_ChipsNUB");
            }
            InitClickEvent();
        }

        /// <summary>
        /// 刷新Group列表信息
        /// </summary>
        public void RefreshGroupList()
        {
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.SetAllGroupItems();
            }
        }

        public void RefreshGroupItemStatus(string groupID)
        {
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.RefreshGroupItemStatus(groupID);
            }
        }

        /// <summary>
        /// 更新角色界面的红点显示
        /// </summary>
        public void RefreshSkinRedPoint()
        {
            if (m_ViewRoleProperty != null)
            {
                m_ViewRoleProperty.RefreshSkinRedPoint();
            }
        }

        /// <summary>
        /// 显示角色界面的默认页签，0是属性界面，1是升级界面
        /// </summary>
        /// <param name="defalutIndex"></param>
        public void ShowRolePropertyDefaultTab(int defalutIndex)
        {
            if (m_ViewRoleProperty != null)
            {
                m_ViewRoleProperty.ShowDefaultTab(defalutIndex, true);
            }
        }

        /// <summary>
        /// The exhibition first rebuilds the role model for the given group. Only after that does
        /// it re-evaluate which group items show as selected.
        /// </summary>
        public void RefreshGroupInExhibitionView(string pGroupID)
        {
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.RefreshGroupRoleModel(pGroupID);
                m_ViewRoleExhibition.RefreshGroupItemsSelectState();
            }
        }

        public void UpdateGroupDataInExhibition()
        {
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.UpdateCurGroupInfo();
            }
        }

        /// <summary>
        /// 切换前后位
        /// </summary>
        public void SwitchRolePosInGroup()
        {
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.SwitchFrontBackPos();
            }
        }

        public void RefreshSelectedRoleSkinID(string pSkinID)
        {
            if (m_ViewRoleExhibition != null)
            {
                m_ViewRoleExhibition.RefreshSelectedRoleSkin(pSkinID);
            }
        } 

        public void ShowUpgradeDot(bool bShow)
        {
            if(null!= m_ViewRoleProperty)
            {
                m_ViewRoleProperty.ShowUpgradeDot(bShow);
            }
        }

        /// <summary>
        /// 操作添加升级材料刷新界面
        /// </summary>
        /// <param name="info"></param>
        public void RefreshAfterOperateAddMat(ApiModel.GetQuickAddMatApi info)
        {
            // A null response, or one whose select_mat_num is zero or below, is treated as
            // clearing the added materials. For example, select_mat_num = 3 takes the quick-add
            // refresh, while 0 takes the clear path.
            if (null == m_ViewRoleProperty)
            {
                return;
            }
            if (info != null && info.select_mat_num > 0)
            {
                m_ViewRoleProperty.RefreshAfterQuickAddMat(info);
            }
            else
            {
                m_ViewRoleProperty.RefreshAfterClearAddedMat();
            }
        }

        /// <summary>
        /// 刷新属性界面中的皮肤界面
        /// </summary>
        /// <param name="role_id"></param>
        public void RefreshSkinView(string role_id, ApiModel.RoleSkinCfgApi skinCfg)
        {
            if (null == m_ViewRoleProperty)
            {
                return;
            }
            // The panel is activated before refreshing because Init leaves it hidden.
            if (!m_ViewRoleProperty.gameObject.activeSelf)
            {
                m_ViewRoleProperty.gameObject.SetActive(true);
            }
            m_ViewRoleProperty.RefreshSkinView(role_id, skinCfg);
        }

        /// <summary>
        /// 更新皮肤界面的数据
        /// </summary>
        /// <param name="skinCfg"></param>
        public void UpdateSkinView(ApiModel.RoleSkinCfgApi skinCfg)
        {
            if (null == m_ViewRoleProperty)
            {
                return;
            }
            m_ViewRoleProperty.UpdateSkinDataInView(skinCfg);
        }

        /// <summary>
        /// 切换角色之后刷新详细界面
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="oneGroupInfo"></param>
        public void RefreshDetailViewAfterRoleSwitch(string roleId, ApiModel.GetOneRoleGroupCfgApi oneGroupInfo)
        {
            if (null == m_ViewRoleProperty)
            {
                return;
            }
            if (!m_ViewRoleProperty.gameObject.activeSelf)
            {
                m_ViewRoleProperty.gameObject.SetActive(true);
            }
            // Passes false for a role switch, while RefreshDetailViewAfterGroupChange passes true.
            // Apart from this flag, whose effect is handled inside RolePropertyView, both methods
            // share the same activate-then-refresh path.
            m_ViewRoleProperty.RefreshDetailView(roleId, oneGroupInfo, false);
        }

        public void RefreshDetailViewAfterGroupChange(string roleId, ApiModel.GetOneRoleGroupCfgApi oneGroupInfo)
        {
            if (null == m_ViewRoleProperty)
            {
                return;
            }
            if (!m_ViewRoleProperty.gameObject.activeSelf)
            {
                m_ViewRoleProperty.gameObject.SetActive(true);
            }
            m_ViewRoleProperty.RefreshDetailView(roleId, oneGroupInfo, true);
        }

        /// <summary>
        /// 刷新升级需求信息界面
        /// </summary>
        public void RefreshDetailViewExpInfo()
        {
            if (m_ViewRoleProperty != null)
            {
                m_ViewRoleProperty.RefreshDetailViewExpInfo();
            }
        }

        /// <summary>
        /// Enable操作相关按钮
        /// </summary>
        public void EnableOperateBtn(bool bEnable)
        {
            if (null == m_ViewRoleProperty)
            {
                return;
            }
            m_ViewRoleProperty.EnableOperateBtn(bEnable);
        }


        /// <summary>
        /// Each total is turned into its decimal string and passed through
        /// FormatUtil.GetFormatSize. A text is only written if Init found it.
        /// </summary>
        public void RefreshMoneyText(long diamonds, long chips)
        {
            if (m_TextDiamonds != null)
            {
                m_TextDiamonds.text = FormatUtil.GetFormatSize(diamonds.ToString());
            }
            if (m_TextChips != null)
            {
                m_TextChips.text = FormatUtil.GetFormatSize(chips.ToString());
            }
        }

        public void PlayUpgradeStarSuceessAnim()
        {
            this.m_ViewRoleExhibition.PlayUpgradeStarAnim();
        }

        public void PlayUpgradeLevelSuceessAnim()
        {
            this.m_ViewRoleExhibition.PlayUpgradeLevelAnim();
        }

        public void RefreshExhibitionRedPoint()
        {
            m_ViewRoleExhibition.RefreshExhibitionRedPoint();
        }

        public void RefreshGroupItemNewStatus()
        {
            m_ViewRoleExhibition.RefreshGroupItemNewStatus();
        }



        #endregion

        #region 与前后端交互
        /// <summary>
        /// 刷新解锁界面的数据
        /// </summary>
        public void SetUnlockView()
        {

        }
        /// <summary>
        /// 更新角色解锁界面
        /// </summary>
        public void ShowUnlockView()
        {

        }
        /// <summary>
        /// 刷新角色升级界面的数据
        /// </summary>
        public void SetUpgradeView()
        {

        }
        /// <summary>
        /// 更新角色升级界面
        /// </summary>
        public void ShowUpgradeView()
        {

        }
        /// <summary>
        /// 请求Role System 返回的协议
        /// </summary>
        public void RequestRoleSystemInfo()
        {

        }
        #endregion


        #region 辅助方法
        /// <summary>
        /// 约定的点击函数
        /// </summary>
        private void InitClickEvent()
        {
            // Each of the three listeners plays the same close-window sound right after its own
            // action.
            if (null != m_BtnReturn)
            {
                m_BtnReturn.onClick.AddListener(() =>
                {
                    this.OnClickedBack();
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                });
            }
            if (m_BtnDiamonds != null)
            {
                m_BtnDiamonds.onClick.AddListener(() =>
                {
                    this.OnClickedShop(ShopJumpAreaType.DIAMONDS_TYPE);
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                });
            }
            if (m_BtnChips != null)
            {
                m_BtnChips.onClick.AddListener(() =>
                {
                    this.OnClickedShop(ShopJumpAreaType.COINS_TYPE);
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                });
            }
        }

        /// <summary>
        /// 点击返回，退出Role系统界面
        /// </summary>
        private void OnClickedBack()
        {
            // Closing happens in this order: EventClose is sent, the middle tip is hidden, the
            // exhibition is cleared, and the view fades out without being destroyed. Last, the
            // selected group ID is emptied.
            dispatcher.Dispatch("EventClose");
            dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip);
            if (null != m_ViewRoleExhibition)
            {
                m_ViewRoleExhibition.Clear();
            }
            this.FadeOut(false);
            RoleManager.GetInstance().SelectedGroupID = string.Empty;          //关闭button时，清空选择界面的选中ID
        }

        private void OnClickedShop(ShopJumpAreaType shopType)
        {
            // Wraps the requested area type in a ShopOpenType and dispatches ShowShopView. The
            // receiver of that event decides what the shop does with the area.
            ShopOpenType shopOpenType = new ShopOpenType();
            shopOpenType._areaType = shopType;
            dispatcher.Dispatch("ShowShopView", shopOpenType);
        }
        #endregion
    }
}

/*
 * Holds one persistent in-memory cache of role data for the client: the role group list, detailed
 * configuration per group, level tables per group, role skin configuration, and the lists of role
 * IDs flagged as new, new skin or upgradable. Callers fill these caches through the Set methods
 * and read them back through the Get methods. After level, star, skill or skin changes, the cached
 * objects are patched in place, so every holder of the same object sees the new values. Init must
 * supply the event dispatcher before RequestAllGroupRole or RequestRefreshSingleGroup, which send
 * request events through it. SelectedGroupID decides which group's role list GetUsingRoleCfg
 * searches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;
using DG.Tweening;
using Image = UnityEngine.UI.Image;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class RoleManager : NetworkMediator
{
    /// <summary>
    /// Event name constants; each value equals its field name.
    /// </summary>
    public class RoleEvent
    {
        public const string UnlockRoleEvent = "UnlockRoleEvent";
        public const string UpdateUnlockedRoleState = "UpdateUnlockedRoleState";
    }

    private const string TimeExpCardTimer = "TimeExpCardTimer";

    private static RoleManager _instance;
    private Callback<int> _timerHandleCallback;
    private Callback _finishCallback;


    public IEventDispatcher _dispatcher;
    /// <summary>
    /// UTC timestamp written by OnApplicationPause when the app pauses while inited; Clear resets
    /// it to 0.
    /// </summary>
    private int _enterBackgroundTime;
    /// <summary>
    /// Not read or changed anywhere in this class except Clear, which sets it back to 0.
    /// </summary>
    private int _lastValidRoleIndex = 0;
    private RoleNewMessage _newMsg;
    private GetQuickAddMatApi m_lastQuickAddMat = null;  //上一次快速定阶数
    #region
    /// <summary>
    /// 所有角色配置
    /// </summary>
    private List<RoleCfgApi> roleCfg = new List<RoleCfgApi>();

    /// <summary>
    /// 角色升星消耗配置
    /// </summary>
    private List<RoleGrowthMatCfgApi> roleGrowthCfg = new List<RoleGrowthMatCfgApi>();

    /// <summary>
    /// 角色筹码
    /// </summary>
    private List<RoleJettonCfgApi> roleJettonCfg = new List<RoleJettonCfgApi>();

    private Dictionary<string, List<RoleSkillCfgApi>> dicRoleSkillCfg = new Dictionary<string, List<RoleSkillCfgApi>>();

    private List<RoleSkillGroupCfgApi> roleSkillGroupCfg = new List<RoleSkillGroupCfgApi>();

    //roleID对应换肤列表
    private Dictionary<string, RoleSkinCfgApi> dicRoleSkinCfg = new Dictionary<string, RoleSkinCfgApi>();

    //可切换的全部组
    private List<RoleGroupCfgApi> m_ListRoleGroupCfg = new List<RoleGroupCfgApi>();
    //是否Init
    public bool IsInited
    {
        get { return _inited; }
    }
    /// <summary>
    /// Set to true only by Init and back to false by Clear; OnApplicationPause does nothing while
    /// it is false.
    /// </summary>
    private bool _inited = false;

    //所在组
    public string SelectedGroupID { get; set; }


    /// <summary>
    /// 每个组的角色配置字典   key:group_id,Value:
    /// </summary>
    private Dictionary<string, GetOneRoleGroupCfgApi> m_dictGroupRoleCfg = new Dictionary<string, GetOneRoleGroupCfgApi>();

    //当前等级配置
    private Dictionary<string, List<RoleLevelCfgApi>> m_dicRoleLevelCfg = new Dictionary<string, List<RoleLevelCfgApi>>();

    //所有可上的角色
    private List<ValidRole> validRoles = new List<ValidRole>();

    //角色经验卡配置
    private List<RoleExpCardCfgApi> _roleExpCards = new List<RoleExpCardCfgApi>();

    //读条用的
    private List<UsedTimeRoleExpCard> _timeExpCards = new List<UsedTimeRoleExpCard>();

    //读条用的
    private List<UsedStageRoleExpCard> _stageExpCards = new List<UsedStageRoleExpCard>();

    //scene角色有新消息
    private List<string> m_ListNewRoleID = new List<string>();
    private List<string> m_ListSkinID = new List<string>();  //角色换肤新消息
    //角色可升级
    private List<string> m_ListCanUpgradeRoleID = new List<string>();

    #endregion

    //获取RoleManager
    public static RoleManager GetInstance()
    {
        // Created lazily on first call on a new GameObject, and DontDestroyOnLoad keeps it alive
        // across scene loads. If creation throws, the exception is logged and null is returned;
        // the next call tries again because _instance is still null.
        if (null == _instance)
        {
            try
            {
                GameObject go = new GameObject("RoleManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<RoleManager>();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        return _instance;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="dispatcher"></param>
    public void Init(IEventDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
        _inited = true;
    }

    /// <summary>
    /// Empties every configuration cache and drops the dispatcher, so Init must run again before
    /// any request method. The three new-message ID lists, m_lastQuickAddMat, m_CurRoleGrowthCfg
    /// and the RoleViewShowing properties are not touched and keep their values across a Clear.
    /// </summary>
    public void Clear()
    {
        _inited = false;
        _timerHandleCallback = null;
        _finishCallback = null;

        _dispatcher = null;
        _enterBackgroundTime = 0;

        //清空roleManager
        roleCfg.Clear();
        roleGrowthCfg.Clear();
        roleJettonCfg.Clear();
        dicRoleSkillCfg.Clear();
        roleSkillGroupCfg.Clear();
        dicRoleSkinCfg.Clear();

        //清空角色群组
        m_ListRoleGroupCfg.Clear();
        m_dictGroupRoleCfg.Clear();
        m_dicRoleLevelCfg.Clear();

        validRoles.Clear();
        _lastValidRoleIndex = 0;

        _roleExpCards.Clear();
        _timeExpCards.Clear();
        _stageExpCards.Clear();

        SelectedGroupID = string.Empty;
    }

    //发送事件
    private void DispatchEvent(string eventType, object data)
    {
        // Events are dropped without error when no dispatcher is set, which is the case before
        // Init and after Clear.
        if (_dispatcher != null)
        {
            _dispatcher.Dispatch(eventType, data);
        }
    }
    /// <summary>
    /// 获取角色名字
    /// </summary>
    public string GetRoleName(string roleId)
    {
        // The localization key is the role ID with a fixed prefix; for example, roleId "3" looks
        // up "RoleName3".
        string keyStr = "RoleName" + roleId;
        return LocalizationManager.Instance().GetLocalizationText(keyStr);
    }

    /// <summary>
    /// 获取上一次快速添加的数据
    /// </summary>
    /// <returns></returns>
    public GetQuickAddMatApi GetLastQuickAddMatData()
    {
        return m_lastQuickAddMat;
    }

    /// <summary>
    /// 保存快速添加的数据
    /// </summary>
    /// <param name="data"></param>
    public void SetLastQuickAddMatData(GetQuickAddMatApi data)
    {
        m_lastQuickAddMat = data;
    }

    /// <summary>
    /// 指定roleid的皮肤及加载状态
    /// </summary>
    public OneSkinCfgApi GetOneSkinCfg(string role_id, string skin_id)
    {
        if (dicRoleSkinCfg == null)
            return null;
        RoleSkinCfgApi onerole = null;
        if (dicRoleSkinCfg.TryGetValue(role_id, out onerole) == false)
            return null;

        // Linear search that returns the first entry with a matching skin_id. The result is null
        // when the role has no cached skin config or the skin is absent.
        foreach (var v in onerole.cur_role_skin_cfg_list)
        {
            if (v.skin_id.Equals(skin_id) == true)
            {
                return v;
            }
        }

        return null;
    }

    /// <summary>
    /// 指定roleid的皮肤
    /// </summary>
    public RoleSkinCfgApi GetRoleSkinCfg(string role_id)
    {
        if (dicRoleSkinCfg == null)
            return null;
        RoleSkinCfgApi onerole = null;
        if (dicRoleSkinCfg.TryGetValue(role_id, out onerole) == false)
            return null;

        return onerole;
    }

    /// <summary>
    /// 获取当前正在使用的皮肤ID
    /// </summary>
    /// <param name="pSkinID"></param>
    /// <returns></returns>
    public bool GetUsingRoleSkinID(string pRoleID, out string pSkinID)
    {
        // pSkinID is set to empty before the search so it has a defined value when false is
        // returned.
        pSkinID = string.Empty;

        RoleSkinCfgApi _RoleSkin = GetRoleSkinCfg(pRoleID);

        if (_RoleSkin != null)
        {
            List<OneSkinCfgApi> List = _RoleSkin.cur_role_skin_cfg_list;
            if (List != null)
            {
                // The first entry flagged isUsing wins; a role with no cached config, a null list
                // or no flagged entry yields false.
                for (int i = 0; i < List.Count; i++)
                {
                    if (List[i].isUsing == true)
                    {
                        pSkinID = List[i].skin_id;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 修改角色技能组的使用状态
    /// </summary>
    /// <param name="group_id"></param>
    /// <param name="using_skill"></param>
    public void UpdateCfgAfterSwitchSkill(string group_id, int using_skill)
    {
        //找到角色组
        GetOneRoleGroupCfgApi _oneRoleGroup = GetOneRoleGroupInfo(group_id);
        if (_oneRoleGroup != null)
        {
            // Only the cached group object changes. An unknown group is logged inside
            // GetOneRoleGroupInfo and otherwise ignored.
            _oneRoleGroup.using_skill = using_skill;   //修改使用技能
        }
    }

    /// <summary>
    /// 重置使用皮肤的状态
    /// </summary>
    public void UpdateRoleSkinCfgAfterUse(string role_id, string skinId)
    {
        if (string.IsNullOrEmpty(role_id) || string.IsNullOrEmpty(skinId))
            return;
        // Entries whose skin_id equals skinId get is_using 1 and every other non-null entry gets
        // 0, which moves the in-use mark from the old skin to the new one.
        foreach (var item in GetRoleSkinCfg(role_id).cur_role_skin_cfg_list)
        {
            if (item != null)
                item.is_using = item.skin_id.Equals(skinId)  ? 1 : 0;
        }
    }

    /// <summary>
    /// 解锁皮肤
    /// </summary>
    public void UpdateRoleSkinCfgAfterUnlock(string role_id, string skinId)
    {
        if (string.IsNullOrEmpty(role_id) || string.IsNullOrEmpty(skinId))
            return;

        OneSkinCfgApi oneskin = GetOneSkinCfg(role_id, skinId);
        // The unlocked skin is marked with own type 3 (owned, per the comment) and is not put in
        // use; UpdateRoleSkinCfgAfterUse does that separately.
        oneskin.skin_own_type = 3;//已拥有
        oneskin.is_using = 0;
    }

    public void SetRoleSkinCfg(string role_id, RoleSkinCfgApi list)
    {
        if (dicRoleSkinCfg == null)
            dicRoleSkinCfg = new Dictionary<string, RoleSkinCfgApi>();


        // Replaces an existing role entry or adds a new one, so repeated calls for the same role
        // keep only the latest config.
        if (dicRoleSkinCfg.ContainsKey(role_id) == true)
        {
            dicRoleSkinCfg[role_id] = list;
        }
        else
        {
            dicRoleSkinCfg.Add(role_id, list);
        }
    }

    /// <summary>
    /// 经过化消耗经验道具之后的等级,等级>level,Exp溢出，返回整级所需经验值
    /// </summary>
    /// <param name="curLevel">一开始的等级</param>
    /// <param name="curExp">一开始经验</param>
    /// <param name="changeExp">经过操作改变的经验</param>
    /// <param name="reachMaxLevelNeedExp">如果达到满等级，需要的经验</param>
    /// <returns>返回升级之后的等级值</returns>
    public int GetRoleLevelAfterOperate(string groupId, int curLevel, int curExp, int changeExp, ref bool bReachMaxLevel, ref int reachMaxLevelNeedExp)
    {
        if (null == m_dicRoleLevelCfg)
            return -1;
        List<RoleLevelCfgApi> levelList = null;
        if (!m_dicRoleLevelCfg.TryGetValue(groupId, out levelList))
        {
            Debug.LogErrorFormat("RoleManage.GetRoleLevelAfterOperate,groupId:{0},levelList is null!", groupId);
            return -1;
        }
        // Levels are 1-based and the list index is level minus 1. -1 is returned when the group
        // has no level table or the level is outside it.
        int curIndex = curLevel - 1;  //list索引
        if (curIndex < 0 || curIndex >= levelList.Count)
            return -1;
        // curExp is treated as progress inside the current level, and sumExp accumulates need_exp
        // from the current level onward until the new total no longer reaches it. Example:
        // need_exp [100, 200, 300], curLevel 2, curExp 50, changeExp 180: i=1 gives sumExp 200 and
        // 230 is not below it; i=2 gives sumExp 500 and 230 < 500, so level 3 is returned.
        int sumExp = 0;
        for (int i = curIndex; i < levelList.Count; i++)
        {
            var oneStarLv = levelList[i];
            if (oneStarLv == null)
                continue;
            sumExp += oneStarLv.need_exp;   //累计每个等级的升级经验                            
            #region 非满级
            if (curExp + changeExp < sumExp)
                return (i + 1);

            #endregion
        }
        #region 满级
        // Reached only when the total covers every remaining level. Continuing the example with
        // changeExp 500: 550 >= 500, so reachMaxLevelNeedExp = 500 - 50 = 450 and 0 is returned
        // instead of a level. The two ref outputs are written only here; otherwise they keep the
        // caller's values.
        reachMaxLevelNeedExp = sumExp - curExp;   //当升到满级的时候,当前经验值之后需要的
        bReachMaxLevel = true;
        return 0;
        #endregion
    }

    /// <summary>
    /// 更新升级后Group的信息
    /// </summary>
    /// <param name="info"></param>
    public void SetOneRoleGroupInfoAfterChangeLevel(UpgradeRoleLevelApi info)
    {
        if (info == null)
            return;

        // Copies level, star, exp and button state from the upgrade result into the cached group
        // object in place.
        GetOneRoleGroupCfgApi _roleInfo = GetOneRoleGroupInfo(info.group_id);
        if (_roleInfo != null)
        {
            _roleInfo.cur_level = info.cur_level;
            _roleInfo.max_level = info.max_level;
            _roleInfo.cur_exp = info.cur_exp;
            _roleInfo.max_exp = info.max_exp;
            _roleInfo.cur_star = info.cur_star;
            _roleInfo.max_star = info.max_star;
            _roleInfo.btn_state = info.btn_state;
            //Level 变化,如果技能配置相同就更新技能信息
            if (_roleInfo.listSkillCfg.Count == info.list_role_skill_desc.Count)
            {
                //如：老{1级，2级，、3级}，新{1级，2级}，就不需要更新
                for (int n = 0; n < (_roleInfo.listSkillCfg.Count); n++)
                {
                    // Skill descriptions are matched by position and copied only when both lists
                    // have the same length; a length mismatch leaves all skill text unchanged.
                    RoleSkillCfgApi oneSkillCfg = _roleInfo.listSkillCfg[n];
                    RoleSkillDescApi oneDetail = info.list_role_skill_desc[n];
                    if (oneSkillCfg != null && oneDetail != null)
                    {
                        oneSkillCfg.v_CurLvSkillDescDetail = oneDetail.v_CurSkillDesc;
                        oneSkillCfg.v_NextLvSkillDescDetail = oneDetail.v_NextSkillDesc;
                        oneSkillCfg.cur_skill_desc = oneDetail.cur_skill_desc;
                        oneSkillCfg.next_skill_desc = oneDetail.next_skill_desc;
                    }
                }
            }

            #region 等级提升经验道具数量
            // When btn_state is 2, own_mat_num goes to the star-material count and the star
            // material details are refreshed. When it is 1, own_mat_num goes to the level-material
            // count instead; any other state leaves the material fields alone.
            if (info.btn_state == 2)
            {
                _roleInfo.own_add_star_mat_num = info.own_mat_num;
                _roleInfo.mat_name = info.mat_name;
                _roleInfo.mat_url = info.mat_url;
                _roleInfo.add_star_need_num = info.add_star_need_num;
            }
            else if (info.btn_state == 1)
            {
                _roleInfo.own_add_level_mat_num = info.own_mat_num;
                // The level-material count is copied to every other cached group, following the
                // comment that all groups must show the same amount.
                Dictionary<string, GetOneRoleGroupCfgApi>.Enumerator iter = m_dictGroupRoleCfg.GetEnumerator();
                while (iter.MoveNext())
                {
                    //其他组数量要相同
                    if (!iter.Current.Key.Equals(info.group_id))
                    {
                        iter.Current.Value.own_add_level_mat_num = info.own_mat_num;
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// 升星之后,修改group信息
    /// </summary>
    /// <param name="info"></param>
    public void SetOneRoleGroupInfoAfterChangeStar(UpgradeRoleStarApi info)
    {
        if (info == null)
            return;

        GetOneRoleGroupCfgApi _roleInfo = GetOneRoleGroupInfo(info.group_id);
        if (_roleInfo != null)
        {
            // Same in-place update as the level path, except own_add_level_mat_num is always taken
            // from the result and copied to all other groups, whatever btn_state is.
            _roleInfo.cur_level = info.cur_level;
            _roleInfo.max_level = info.max_level;
            _roleInfo.cur_exp = info.cur_exp;
            _roleInfo.max_exp = info.max_exp;
            _roleInfo.cur_star = info.cur_star;
            _roleInfo.max_star = info.max_star;
            _roleInfo.own_add_level_mat_num = info.own_add_level_mat_num;
            _roleInfo.btn_state = info.btn_state;

            //Star提升技能名称、描述都发生变化|_roleInfo.listSkillCfg与info.list_role_skill_desc长度相同

            if (_roleInfo.listSkillCfg.Count == info.list_role_skill_desc.Count)
            {
                //如：老{1级，2级，、3级}，新{1级，2级}，就不需要更新
                for (int n = 0; n < (_roleInfo.listSkillCfg.Count); n++)
                {
                    RoleSkillCfgApi oneSkillCfg = _roleInfo.listSkillCfg[n];
                    RoleSkillDescApi oneDetail = info.list_role_skill_desc[n];
                    if (oneSkillCfg != null && oneDetail != null)
                    {
                        oneSkillCfg.v_CurLvSkillDescDetail = oneDetail.v_CurSkillDesc;
                        oneSkillCfg.v_NextLvSkillDescDetail = oneDetail.v_NextSkillDesc;
                        oneSkillCfg.cur_skill_desc = oneDetail.cur_skill_desc;
                        oneSkillCfg.next_skill_desc = oneDetail.next_skill_desc;
                    }
                }
            }

            //经验提升道具数量
            Dictionary<string, GetOneRoleGroupCfgApi>.Enumerator iter = m_dictGroupRoleCfg.GetEnumerator();
            while (iter.MoveNext())
            {
                //其他组数量要相同
                if (!iter.Current.Key.Equals(info.group_id))
                {
                    iter.Current.Value.own_add_level_mat_num = info.own_add_level_mat_num;
                }
            }
        }
    }

    /// <summary>
    ///  设置单个组信息
    /// </summary>
    /// <param name="pGroupID"></param>
    /// <param name="groupInfo"></param>
    public void SetOneRoleGroupInfo(string pGroupID, GetOneRoleGroupCfgApi groupInfo)
    {
        if (m_dictGroupRoleCfg == null)
            m_dictGroupRoleCfg = new Dictionary<string, GetOneRoleGroupCfgApi>();

        // Replaces or adds the group entry; callers that hold the old object do not see the
        // replacement.
        if (m_dictGroupRoleCfg.ContainsKey(pGroupID))
        {
            m_dictGroupRoleCfg[pGroupID] = groupInfo;
        }
        else
        {
            m_dictGroupRoleCfg.Add(pGroupID, groupInfo);
        }
    }

    /// <summary>
    /// 获取单个组信息
    /// </summary>
    /// <param name="pGroupID"></param>
    /// <returns></returns>
    public GetOneRoleGroupCfgApi GetOneRoleGroupInfo(string pGroupID)
    {
        // A null or empty ID, or an unknown group, logs an error and returns null, so callers only
        // need a null check.
        if (string.IsNullOrEmpty(pGroupID))
        {
            Debug.LogErrorFormat("RoleManager.GetOneRoleGroupInfo,pGroupID is null");
            return null;
        }

        if (m_dictGroupRoleCfg == null)
            return null;

        GetOneRoleGroupCfgApi _OneGroupInfo = null;

        if (m_dictGroupRoleCfg.TryGetValue(pGroupID, out _OneGroupInfo) == false)
        {
            Debug.LogErrorFormat("RoleManager.GetOneRoleGroupInfo,Cannot find Group:{0}", pGroupID);
            return null;
        }

        return _OneGroupInfo;
    }

    /// <summary>
    /// 根据RoleID获取所在群组信息
    /// </summary>
    /// <param name="pRoleID"></param>
    /// <returns></returns>
    public GetOneRoleGroupCfgApi GetOneRoleGroupInfoFromRoleID(string pRoleID)
    {
        if (string.IsNullOrEmpty(pRoleID))
        {
            Debug.LogErrorFormat("RoleManager.GetOneRoleGroupInfoFromRoleID, pRoleID is null");
            return null;
        }

        if (m_dictGroupRoleCfg == null)
            return null;

        GetOneRoleGroupCfgApi _Info = null;

        // Returns the first group found during enumeration whose role list contains the role ID.
        // The inner break plus the check after it exits both loops on the first match.
        Dictionary<string, GetOneRoleGroupCfgApi>.Enumerator _Iter = m_dictGroupRoleCfg.GetEnumerator();

        while (_Iter.MoveNext())
        {
            GetOneRoleGroupCfgApi _Group = _Iter.Current.Value;
            for (int i = 0; i < _Group.listRoleCfg.Count; i++)
            {
                if (_Group.listRoleCfg[i].role_id.Equals(pRoleID))
                {
                    _Info = _Group;
                    break;
                }
            }

            if (_Info != null)
                break;
        }

        return _Info;
    }

    /// <summary>
    /// 通过指定GroupID获取角色列表
    /// </summary>
    /// <param name="pGroupID"></param>
    /// <returns></returns>
    public List<RoleCfgApi> GetRoleListByGroupID(string pGroupID)
    {
        GetOneRoleGroupCfgApi _OneGroupInfo = null;
        // A missing group logs a warning and returns null. If the dictionary itself is null,
        // _OneGroupInfo stays null and the second check returns null the same way.
        if (m_dictGroupRoleCfg != null && m_dictGroupRoleCfg.TryGetValue(pGroupID, out _OneGroupInfo) == false)
        {
            Debug.LogWarningFormat("Cannot find Group:{0}", pGroupID);
            return null;
        }

        if (_OneGroupInfo == null)
        {
            Debug.LogWarningFormat("Cannot find Group:{0}", pGroupID);
            return null;
        }

        return _OneGroupInfo.listRoleCfg;
    }

    /// <summary>
    /// 获取正在使用的GroupID
    /// </summary>
    /// <returns></returns>
    public string GetUsingRoleCfgGroupID()
    {
        string _Info = string.Empty;

        if (m_dictGroupRoleCfg != null)
        {
            Dictionary<string, GetOneRoleGroupCfgApi>.Enumerator _Iter = m_dictGroupRoleCfg.GetEnumerator();

            // Returns the key of the first group flagged GetIsUsing, or an empty string when none
            // is flagged or nothing is cached.
            while (_Iter.MoveNext())
            {
                string _GroupID = _Iter.Current.Key;
                GetOneRoleGroupCfgApi _OneGroup = _Iter.Current.Value;

                if (string.IsNullOrEmpty(_GroupID) == false)
                {
                    if (_OneGroup != null)
                    {
                        if (_OneGroup.GetIsUsing == true)
                        {
                            _Info = _GroupID;
                            break;
                        }
                    }
                }
            }
        }

        return _Info;
    }

    /// <summary>
    /// 获取当前正在使用的角色信息
    /// </summary>
    public RoleCfgApi GetUsingRoleCfg()
    {
        // Depends on SelectedGroupID, which RequestAllGroupRole sets. Returns null when that group
        // is not cached or none of its roles is flagged as in use.
        List<RoleCfgApi> roleList = GetRoleListByGroupID(SelectedGroupID);
        if (roleList != null)
        {
            for (int i = 0; i < roleList.Count; i++)
            {
                if (roleList[i].GetIsUsing == true)
                {
                    return roleList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 设置组信息
    /// </summary>
    /// <param name="pList"></param>
    public void SetRoleGroupList(List<RoleGroupCfgApi> pList)
    {
        // Stores the caller's list reference; later changes made by UpdateRoleGroupUsingState or
        // RefreshRoleGroupStatusInfo are visible through that list.
        m_ListRoleGroupCfg = pList;
    }

    /// <summary>
    /// 获取所有的RoleGroup信息
    /// </summary>
    /// <returns></returns>
    public List<RoleGroupCfgApi> GetRoleGroupList()
    {
        return m_ListRoleGroupCfg;
    }

    /// <summary>
    /// 更新指定角色组的状态
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public bool RefreshRoleGroupStatusInfo(string groupId)
    {
        // Copies the have, using and news states from the detailed group cache into the matching
        // entry of the summary list and calls ResetState on it. Returns true only when at least
        // one state differed; unchanged entries are skipped and the scan continues.
        if (!m_dictGroupRoleCfg.ContainsKey(groupId))
            return false;

        bool result = false;
        for (int i = 0; i < m_ListRoleGroupCfg.Count; i++)
        {
            if (m_ListRoleGroupCfg[i].v_group_id.Equals(groupId))
            {
                if (m_ListRoleGroupCfg[i].group_haveState != m_dictGroupRoleCfg[groupId].group_haveState ||
                    m_ListRoleGroupCfg[i].group_UsingState != m_dictGroupRoleCfg[groupId].group_UsingState ||
                    m_ListRoleGroupCfg[i].group_NewsState != m_dictGroupRoleCfg[groupId].group_NewsState)
                {
                    m_ListRoleGroupCfg[i].group_haveState = m_dictGroupRoleCfg[groupId].group_haveState;
                    m_ListRoleGroupCfg[i].group_UsingState = m_dictGroupRoleCfg[groupId].group_UsingState;
                    m_ListRoleGroupCfg[i].group_NewsState = m_dictGroupRoleCfg[groupId].group_NewsState;
                    m_ListRoleGroupCfg[i].ResetState();
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 工具函数，请求所有Group下的角色信息
    /// </summary>
    public void RequestAllGroupRole()
    {
        if (m_ListRoleGroupCfg != null)
        {
            for (int i = 0; i < m_ListRoleGroupCfg.Count; i++)
            {
                //设置初始化组
                if (m_ListRoleGroupCfg[i].IsUsing && string.IsNullOrEmpty(SelectedGroupID))
                    SelectedGroupID = m_ListRoleGroupCfg[i].v_group_id;

                RequestSingleGroupInfo _Group = new RequestSingleGroupInfo();
                _Group.GroupID = m_ListRoleGroupCfg[i].v_group_id;
                _Group.IsRefreshView = true;
                // Dispatches directly on _dispatcher without the null check in DispatchEvent, so
                // Init must have run first. Each group gets two requests: its group info and its
                // level list.
                _dispatcher.Dispatch("AppRequestSingleGroupInfo", _Group);
                //请求经验
                this._dispatcher.Dispatch("RequestGetRoleLevelList", _Group.GroupID);
            }

            // When no group is flagged as in use, an error is logged and the first group is
            // selected; an empty list leaves SelectedGroupID empty.
            if (string.IsNullOrEmpty(SelectedGroupID))
            {
                Debug.LogErrorFormat("Cannot Get using groupID");
                if (m_ListRoleGroupCfg.Count > 0)
                    SelectedGroupID = m_ListRoleGroupCfg[0].v_group_id;
            }
        }
    }

    #region 请求服务器数据
    public void RequestRefreshSingleGroup(string pGroupID, bool pRefreshView, string needRefreshRoleId = "")
    {
        RequestSingleGroupInfo _Group = new RequestSingleGroupInfo();
        _Group.GroupID = pGroupID;
        _Group.IsRefreshView = pRefreshView;
        _Group.NeedRefreshRoleId = needRefreshRoleId;
        // Sends the same request event as RequestAllGroupRole but lets the caller choose view
        // refresh and an optional role to refresh; it also dispatches directly and needs Init
        // first.
        _dispatcher.Dispatch("AppRequestSingleGroupInfo", _Group);
    }
    #endregion

    #region 设置刷新信息
    //修改groupInfo中的Usingstate指为true
    public void UpdateRoleGroupUsingState(string pGroupID)
    {
        for (int i = 0; i < m_ListRoleGroupCfg.Count; i++)
        {
            // Each entry whose ID equals pGroupID is flagged in use and all others are cleared, so
            // an unknown ID leaves no group in use.
            if (m_ListRoleGroupCfg[i].v_group_id == pGroupID)
            {
                m_ListRoleGroupCfg[i].IsUsing = true;
            }
            else
            {
                m_ListRoleGroupCfg[i].IsUsing = false;
            }
        }
    }
    #endregion

    #region 同步显示相关内容
    /// <summary>
    /// 获取组总数
    /// </summary>
    /// <returns></returns>
    public int GetRoleGroupCount()
    {
        if (m_ListRoleGroupCfg != null)
            return m_ListRoleGroupCfg.Count;
        else
            return 0;
    }

    /// <summary>
    /// 通过索引获取参数
    /// </summary>
    /// <param name="pIndex"></param>
    /// <returns></returns>
    public RoleGroupCfgApi GetRoleGroupCfgByIndex(int pIndex)
    {
        if (m_ListRoleGroupCfg != null)
        {
            // Out-of-range indexes, including negative ones, return null instead of throwing.
            if (pIndex >= 0 && pIndex < m_ListRoleGroupCfg.Count)
            {
                return m_ListRoleGroupCfg[pIndex];
            }
        }

        return null;
    }

    #endregion

    #region 是否有新消息
    /// <summary>
    /// 是否有新消息
    /// </summary>
    public bool IsHaveNewMsg()
    {
        // True when any of the three lists (new roles, new skins, upgradable roles) has an entry.
        return (m_ListNewRoleID.Count + m_ListSkinID.Count + m_ListCanUpgradeRoleID.Count) > 0;
    }
    /// <summary>
    /// 是否有新角色
    /// </summary>
    public bool IsHaveNewRole()
    {
        return m_ListNewRoleID.Count > 0;
    }
    /// <summary>
    /// 是否有角色换肤新消息
    /// </summary>
    public bool IsHaveNewAvatar()
    {
        return m_ListSkinID.Count > 0;
    }
    /// <summary>
    /// 是否可以升级
    /// </summary>
    public bool IsCanUpgrade()
    {
        return m_ListCanUpgradeRoleID.Count > 0;
    }

    public bool IsContainsNewRoleID(string roleID)
    {
        if (m_ListNewRoleID == null)
            return false;

        return m_ListNewRoleID.Contains(roleID);
    }
    public bool IsContainsNewAvatarID(string roleID)
    {
        if (m_ListSkinID == null)
            return false;

        return m_ListSkinID.Contains(roleID);
    }
    public bool IsContainsCanUpgradeID(string pID)
    {
        if (m_ListCanUpgradeRoleID == null)
            return false;

        return m_ListCanUpgradeRoleID.Contains(pID);
    }

    /// <summary>
    /// 移除新角色ID
    /// </summary>
    /// <param name="pListNewRole"></param>
    public void RemoveNewRoleIDList(List<string> pListNewRole)
    {
        if (pListNewRole == null)
            return;

        foreach (string _ID in pListNewRole)
        {
            // Each ID in the input removes one matching occurrence from the stored list; IDs that
            // are not present are ignored.
            if (m_ListNewRoleID.Contains(_ID))
                m_ListNewRoleID.Remove(_ID);
        }
    }
    public void SetNewRoleIDList(List<string> pListNewRole)
    {
        // Stores the caller's list reference, so later Remove calls change the caller's list too.
        m_ListNewRoleID = pListNewRole;
    }
    public void RemoveNewAvatarIDList(List<string> pListNewRole)
    {
        if (pListNewRole == null)
            return;

        foreach (string _ID in pListNewRole)
        {
            if (m_ListSkinID.Contains(_ID))
                m_ListSkinID.Remove(_ID);
        }
    }
    public void SetNewAvatarIDList(List<string> pListAvatarID)
    {
        // Stores the caller's list reference; RemoveNewAvatarIDList later edits that same list.
        m_ListSkinID = pListAvatarID;
    }
    /// <summary>
    /// 移除可升级角色ID
    /// </summary>
    /// <param name="pListRoleID"></param>
    public void RemoveCanUpgradeRoleIDList(List<string> pListRoleID)
    {
        if (pListRoleID == null)
            return;

        foreach (string _ID in pListRoleID)
        {
            if (m_ListCanUpgradeRoleID.Contains(_ID))
                m_ListCanUpgradeRoleID.Remove(_ID);
        }
    }
    public void SetCanUpgradeRoleIDList(List<string> pListRoleID)
    {
        // Stores the caller's list reference; RemoveCanUpgradeRoleIDList later edits that same
        // list.
        m_ListCanUpgradeRoleID = pListRoleID;
    }

    #endregion

    protected override void OnApplicationPause(bool pause)
    {
        base.OnApplicationPause(pause);

        if (!IsInited)
            return;

        // Only the pause transition records the UTC timestamp into _enterBackgroundTime.
        if (pause)
        {
            // 记录操作时的时间戳
            _enterBackgroundTime = FormatUtil.GetUTCTimestamp();
        }
        else
        {
            FormatUtil.GetUTCTimestamp();
        }
    }

    /// <summary>
    /// 当前展示的角色
    /// </summary>
    public string RoleViewShowingRoleID { get; set; }
    public string RoleViewShowingSkinID { get; set; }

    /// <summary>
    /// 判断是否获得角色
    /// </summary>
    /// <param name="pRoleID"></param>
    /// <returns></returns>
    public bool IsRoleHaveOwn(string pRoleID)
    {
        // The first role entry with a matching ID, in any cached group, decides the result: owned
        // means it does not need unlocking. An ID found in no group returns false.
        foreach (GetOneRoleGroupCfgApi _OneRole in m_dictGroupRoleCfg.Values)
        {
            List<RoleCfgApi> _ListRoles = _OneRole.listRoleCfg;

            for (int j = 0; j < _ListRoles.Count; j++)
            {
                RoleCfgApi _OneInfo = _ListRoles[j];

                if (_OneInfo.role_id == pRoleID)
                {
                    return !_OneInfo.IsNeedUnlock;
                }
            }
        }

        return false;
    }

    #region 角色升星相关
    /// <summary>
    /// Read only by GetGrowthStarLevelDetail; Clear does not reset it.
    /// </summary>
    private RoleGrowthCfgApi m_CurRoleGrowthCfg = null;

    /// <summary>
    /// 设置角色升星配置
    /// </summary>
    /// <param name="pCfg"></param>
    public void SetRoleGrowthCfg(RoleGrowthCfgApi pCfg)
    {
        m_CurRoleGrowthCfg = pCfg;
    }

    /// <summary>
    /// Both fields are fractions made by dividing configured values by 1000; they stay 0 when no
    /// matching data is found.
    /// </summary>
    public struct StarDescDetail
    {
        public float v_Probability;
        public float v_Effect;
    }

    /// <summary>
    /// 获取升星相关信息
    /// </summary>
    /// <param name="pSkillID"></param>
    /// <param name="pStarLvl"></param>
    /// <param name="pSkillLevel"></param>
    /// <returns></returns>
    public StarDescDetail GetGrowthStarLevelDetail(string pSkillID, int pStarLvl, int pSkillLevel)
    {
        StarDescDetail _Detail = new StarDescDetail();

        if (m_CurRoleGrowthCfg != null)
        {
            List<RoleGrowthSkillCfg> _ListGrowth = m_CurRoleGrowthCfg.v_ListRoleGrowth;

            for (int i = 0; i < _ListGrowth.Count; i++)
            {
                RoleGrowthSkillCfg _OneGrowthInfo = _ListGrowth[i];

                if (_OneGrowthInfo.v_SkillID == pSkillID)
                {
                    // Star level and skill level are 1-based indexes into the star details and the
                    // effect group. Configured values are thousandths, so v_CurProbablity 250
                    // becomes 0.25. The loop does not break, so a later entry with the same skill
                    // ID overwrites an earlier match.
                    int _Index = pStarLvl - 1;

                    if (_OneGrowthInfo.v_ListStarDetails.Count > _Index)
                    {
                        RoleGrouthStarDetailCfg _OneStarDetail = _OneGrowthInfo.v_ListStarDetails[_Index];
                        _Detail.v_Probability = _OneStarDetail.v_CurProbablity / 1000.0f;

                        _Index = pSkillLevel - 1;

                        if (_OneStarDetail.v_CurEffectGroup.Count > _Index)
                        {
                            _Detail.v_Effect = _OneStarDetail.v_CurEffectGroup[_Index] / 1000.0f;
                        }
                    }
                }
            }
        }

        return _Detail;
    }
    #endregion

    #region 角色等级相关
    public void SetRoleLevelCfg(string groupId, List<RoleLevelCfgApi> _listRoleLevelCfg)
    {
        // The indexer replaces an existing group table or adds a new one.
        m_dicRoleLevelCfg[groupId] = _listRoleLevelCfg;
    }

    public List<RoleLevelCfgApi> GetRoleLevelCfg(string groupId)
    {
        List<RoleLevelCfgApi> olCfgs = null;
        // Returns null when the group has no level table, since TryGetValue leaves the out value
        // null.
        m_dicRoleLevelCfg.TryGetValue(groupId, out olCfgs);
        return olCfgs;
    }

    /// <summary>
    /// 到下一级所需经验
    /// </summary>
    /// <param name="pGroupID"></param>
    /// <param name="pCurLvl"></param>
    /// <returns></returns>
    public int GetNeedNextStarLvlExp(string pGroupID, int pCurLvl)
    {
        int _Nums = 0;
        List<RoleLevelCfgApi> _List = null;
        if (m_dicRoleLevelCfg.TryGetValue(pGroupID, out _List))
        {
            if (_List != null)
            {
                // Sums need_exp from the current level to the end of the table. For example,
                // need_exp [100, 200, 300] at level 2 gives 200 + 300 = 500. A missing table or an
                // out-of-range level returns 0.
                int _Index = pCurLvl - 1;
                if (_List.Count > _Index && _Index > -1)
                {
                    for (int n = _Index; n < _List.Count; n++)
                    {
                        _Nums += _List[n].need_exp;
                    }
                }
            }
        }
        return _Nums;
    }

    #endregion
}

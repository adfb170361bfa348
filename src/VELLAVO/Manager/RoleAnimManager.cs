/*
 * Holds per-model role configuration in a lazily created plain singleton and answers lookups by
 * model id. SetData stores the caller's dictionary and sorts a list's ids into role and avatar
 * lists, remembering the first role id. Every getter goes through GetRoleDataWithId, which falls
 * back to that first role's data when an id is unknown. Each getter has its own default for when
 * even the fallback fails.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Manager
{
    public class RoleAnimManager
    {
        private static RoleAnimManager m_Instance;

        /// <summary>
        /// This is the dictionary passed to SetData itself, not a copy, so Clear empties the
        /// caller's dictionary as well.
        /// </summary>
        private Dictionary<string, RoleAnimData> m_DicRoleAnimData;
        private List<string> m_ListRoleDataID = new List<string>();
        private List<string> m_ListAvatarDataID = new List<string>();

        public string m_FirstRoleID = string.Empty;

        public static RoleAnimManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new RoleAnimManager();
            }
            return m_Instance;
        }

        /// <summary>
        /// A null argument leaves the matching state as it was. The id lists are appended to, not
        /// reset, so a second call without Clear adds duplicates and keeps the earlier first role
        /// id.
        /// </summary>
        public void SetData(Dictionary<string, RoleAnimData> animDict, List<RoleAnimData> pDataList)
        {
            if (animDict != null)
            {
                m_DicRoleAnimData = animDict;
            }
            if (pDataList != null)
            {
                for (int i = 0; i < pDataList.Count; i++)
                {
                    RoleAnimData tmpData = pDataList[i];
                    if (tmpData.v_IsRoleType)
                    {
                        m_ListRoleDataID.Add(tmpData.v_ModelId);
                    }
                    else
                    {
                        m_ListAvatarDataID.Add(tmpData.v_ModelId);
                    }
                }

                // m_FirstRoleID is written only when at least one role-type id is listed; with
                // none it keeps its previous value.
                if (m_ListRoleDataID.Count > 0)
                {
                    m_FirstRoleID = m_ListRoleDataID[0];
                }
            }
        }

        public string GetRoleModelPathWithId(string pId)
        {
            RoleAnimData tmpData;
            if (GetRoleDataWithId(pId, out tmpData))
            {
                return tmpData.v_ModelPath;
            }
            return string.Empty;
        }

        public string GetRoleAnimatorControllerPath(string pId, AnimControllType pAnimType)
        {
            RoleAnimData tmpData;
            if (GetRoleDataWithId(pId, out tmpData))
            {
                if (pAnimType == AnimControllType.HallController)
                {
                    return tmpData.v_HallCtrlerRes;
                }
                else if (pAnimType == AnimControllType.RoomController)
                {
                    return tmpData.v_RoomCtrlerRes;
                }
                else
                {
                    // Controller types other than Hall and Room log an error and fall through to
                    // the empty result.
                    Debug.LogErrorFormat("当前动画类型没找到对应数据：{0}", pAnimType);
                }
            }
            return "";
        }
        public void GetCollider(string pId, out Vector3 pCenter, out Vector3 pSize)
        {
            RoleAnimData tmpData;
            if (GetRoleDataWithId(pId, out tmpData))
            {
                pCenter = tmpData.v_BoxColliderCenter;
                pSize = tmpData.v_BoxColliderSize;
                return;
            }
            // Default when no data is found: a unit box at the origin.
            pCenter = Vector3.zero;
            pSize = Vector3.one;
        }

        public bool GetPokerModelBodyRoot(string pId, out string pPath)
        {
            pPath = string.Empty;
            RoleAnimData tmpData;
            if (GetRoleDataWithId(pId, out tmpData))
            {
                pPath = tmpData.v_PokerModelBodyRoot;
                return true;
            }
            return false;
        }

        public EM_RoleSex GetRoleSex(string pId)
        {
            RoleAnimData tmpData;
            if (GetRoleDataWithId(pId, out tmpData))
            {
                return tmpData.v_RoleSex;
            }
            // When neither the id nor the fallback is found, the result is Male.
            return EM_RoleSex.Male;
        }
        
        public string GetRoleBundleName(string pId)
        {
            RoleAnimData tmpData;
            if (GetRoleDataWithId(pId, out tmpData))
            {
                return tmpData.v_RoleAssetBundleName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike the getters, this checks the exact id with no fallback, so it tells a real entry
        /// from the first-role substitute. A null id throws from ContainsKey.
        /// </summary>
        public bool IsRoleExist(string pId)
        {
            if (m_DicRoleAnimData != null && m_DicRoleAnimData.ContainsKey(pId))
            {
                return true;
            }
            return false;
        }

        public void Clear()
        {
            if (m_DicRoleAnimData != null)
            {
                m_DicRoleAnimData.Clear();
            }
            m_ListRoleDataID.Clear();
            m_ListAvatarDataID.Clear();
            m_FirstRoleID = string.Empty;
        }

        /// <summary>
        /// Lookup order is the exact id, then m_FirstRoleID. Both hits return true, so callers
        /// cannot tell a fallback apart, and an error is logged only when both miss. A null pId
        /// throws from TryGetValue. On failure pRAData is a new RoleAnimData rather than null.
        /// </summary>
        public bool GetRoleDataWithId(string pId, out RoleAnimData pRAData)
        {
            if (m_DicRoleAnimData != null)
            {
                if (m_DicRoleAnimData.TryGetValue(pId, out pRAData))
                {
                    return true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(m_FirstRoleID) && m_DicRoleAnimData.TryGetValue(m_FirstRoleID, out pRAData))
                    {
                        return true;
                    }
                    Debug.LogErrorFormat("ModelId cannot find: {0}  LastId is: {1}",pId, m_FirstRoleID);
                }
            }
            pRAData = new RoleAnimData();
            return false;
        }
    }
}

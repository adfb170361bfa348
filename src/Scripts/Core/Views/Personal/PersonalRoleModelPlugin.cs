/*
 * Shows a 3D role model for a role ID and skin ID under a shared scene object, and forwards clicks
 * on it. The parent is looked up by name through the global ModelRoot object and then cached. Each
 * role and skin pair gets its own child object, created once with a RoleView and reused
 * afterwards. Before a model is shown, all models this component has shown or created are hidden,
 * so only the requested one stays visible; Init only caches the raw image object that is activated
 * alongside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.Role;

namespace VELLAVO.Views
{
    public class PersonalRoleModelPlugin : MonoBehaviour
    {
        private Vector3 HallRawImageScale = new Vector3(1f, 1f, 1f);
        private Vector3 RoomRawImageScale = new Vector3(0.9f, 0.9f, 1f);

        private Vector3 MaleRoleScale = new Vector3(0.98f, 0.98f, 0.98f);

        private const string C_PATH_CAMERA_NAME = "Camera_PersonInfo_Model";
        private const string C_PATH_RAW_IMAGE = "RawImage_3D";
        private const string C_RES_MODEL_TEXTURE_PREFED = "ModelTextureLobbyPopup";

        private GameObject v_RoleRawGo;

        private RoleView v_RoleView;

        private GameObject v_RoleParentObj;
        private Transform v_Role_user;

        private Action v_clickRoleCallback;

        public void Init()
        {
            if (null == v_RoleRawGo)
            {
                Transform t = transform.Find(C_PATH_RAW_IMAGE);
                if (t != null)
                {
                    v_RoleRawGo = t.gameObject;
                }
            }
        }

        public void UpdateRoleModel(string roleID, string pSkinID)
        {
            // An empty role ID is ignored, and nothing is hidden or shown.
            if (string.IsNullOrEmpty(roleID))
                return;

            SetRole3DModel(roleID, pSkinID);
        }

        /// <summary>
        /// 设置角色状态显示
        /// </summary>
        /// <param name="isShow"></param>
        public void SetRoleStatus(bool isShow)
        {
            // The call toggles the whole shared parent, so it hides or shows every role under it,
            // not only the current one.
            if (v_RoleParentObj == null)
            {
                return;
            }
            v_RoleParentObj.SetActive(isShow);
        }

        /// <summary>
        /// Holds every role object shown or created here, for HideAllChildRoles; entries whose
        /// objects were destroyed stay in the list and are skipped as null.
        /// </summary>
        private List<GameObject> v_ListRoleObjs = new List<GameObject>();

        /// <summary>
        /// 觉得是否是房间里面显示
        /// </summary>
        /// <param name="flag"></param>
        public void SetInRoom(bool flag)
        {
            // Only a true flag does anything: it moves the avatar of v_RoleView to layer 0.
            // Because v_RoleView is only assigned when a role object is newly created, this acts
            // on the most recently created role.
            if(flag)
            {
                AvatarPlugin ap = v_RoleView.gameObject.GetComponent<AvatarPlugin>();
                if (ap != null)
                {
                    ap.SetLayer(0);
                }
            }
        }

        public void SetClickRoleCallback(Action callback)
        {
            v_clickRoleCallback = callback;
        }

        private GameObject GetRoleParent()
        {
            // GameObject.Find only finds active objects, so when ModelRoot is missing or inactive
            // the cached field is returned unchanged.
            GameObject parentGo = GameObject.Find("ModelRoot");
            if (parentGo != null)
            {
                v_RoleParentObj = parentGo.transform.Find("Personage_UserInfo").gameObject;
            }
            return v_RoleParentObj;
        }

        private void HideAllChildRoles()
        {
            if (v_ListRoleObjs != null && v_ListRoleObjs.Count > 0)
            {
                for (int i = 0; i < v_ListRoleObjs.Count; i++)
                {
                    if (v_ListRoleObjs[i] != null)
                    {
                        v_ListRoleObjs[i].SetActive(false);
                    }
                }
            }
        }

        private void SetRole3DModel(string roleID, string pSkinID)
        {
            if (v_RoleParentObj == null) // 避免切换场景时父物体销毁
            {
                GetRoleParent();
            }

            if (v_RoleParentObj != null)
            {
                HideAllChildRoles();

                if (v_RoleRawGo != null)
                {
                    v_RoleRawGo.gameObject.SetActive(true);
                }

                // The child name joins the fixed prefix with the role and skin, so each pair maps
                // to one object under the parent and is found again on later calls.
                string pathName = StringBuilderHelper.GetPathString("RoleView_UserInfo", roleID.ToString(), pSkinID.ToString());

                v_Role_user = v_RoleParentObj.transform.Find(pathName);

                if (null != v_Role_user)
                {
                    // Objects found under the parent are added to the list on first use, so later
                    // calls can hide them.
                    if (!v_ListRoleObjs.Contains(v_Role_user.gameObject))
                    {
                        v_ListRoleObjs.Add(v_Role_user.gameObject);
                    }
                    v_Role_user.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    var roleObj = new GameObject(pathName);
                    roleObj.transform.SetParent(v_RoleParentObj.transform);
                    roleObj.transform.localPosition = new Vector3(0, 0, 0);
                    EM_RoleSex roleSex = RoleAnimManager.GetInstance().GetRoleSex(roleID);
                    // Female roles keep unit scale while every other sex gets MaleRoleScale.
                    roleObj.transform.localScale = roleSex == EM_RoleSex.Female ? Vector3.one : MaleRoleScale;
                    roleObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                    v_ListRoleObjs.Add(roleObj);

                    if (roleObj != null)
                    {
                        v_RoleView = roleObj.GetComponent<RoleView>();
                        if (v_RoleView == null)
                        {
                            v_RoleView = roleObj.AddComponent<RoleView>();
                        }
                        // The RoleView is cleared, set up with the hall animation controller,
                        // given a collider and a click listener that points at OnClickRole, then
                        // shown.
                        v_RoleView.Clear();
                        v_RoleView.Init(roleID, pSkinID, AnimControllType.HallController);
                        v_RoleView.InitCollider();
                        v_RoleView.InitClickListener(OnClickRole);
                        v_RoleView.ShowRoleView();
                    }
                }
            }
        }

        /// <summary>
        /// 点击角色
        /// </summary>
        private void OnClickRole()
        {
            // The sound plays on every click, even when no callback is set.
            Debug.Log("PersonalRoleModelPlugin OnClickRole");
            SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            if (v_clickRoleCallback != null)
            {
                v_clickRoleCallback();
            }
        }
    }
}

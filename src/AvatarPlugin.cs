/*
 * Shows one role's body under this transform. Init resolves a model id, or a skin id mapped to
 * one, to a resource path, creates the body and assigns its animator controller. It then uses the
 * role's anim data to collect the poker objects and the send and receive prop anchors. The shadow,
 * enter effect and right-hand poker root are created or found only when first requested, then
 * cached in fields. Clear returns pooled objects under the keys they were allocated with,
 * restoring the body's layer before freeing it, and drops the cached transforms.
 */
using System;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;

/// <summary>
/// 角色动画（组件）
/// </summary>
public class AvatarPlugin : MonoBehaviour
{
    // 阴影资源标记
    private const string C_RES_SHADOW = "Role_Shadow";
    // 进入动画特效
    private const string C_ENTER_EFFECT_GIRL = "EF_Admission_Girl";
    private const string C_ENTER_EFFECT_BOY = "EF_Admission_Boy";
    // 进入动画个人信息显示时间
    private const float C_ENTEREFF_HIDETIME = 2.1f;
    // 扑克牌模型数量
    private const int C_POKER_NUM = 6;

    // 角色layer
    public const int C_ROLE_LAYER_INDEX = 8;
    // 角色UserInfo layer
    public const int C_USERINFO_LAYER_INDEX = 0;

    // 默认摄像机模型渲染Q
    public const int C_DEFAULT_MAT_RQ = 2000;
    // 观战模式摄像机模型渲染Q
    public const int C_WATCHSTYLE_MAT_RQ = 500;

    /// <summary>
    /// Lookup key for the model path, controller path, anim data and error logs, so it must match
    /// the id the current body was loaded from.
    /// </summary>
    private string m_ModelId = string.Empty;
    /// <summary>
    /// Filled only by LoadPokerModel when the role data is found; otherwise it stays empty.
    /// </summary>
    private string m_ModelName = string.Empty;
    // 这个模型资源的路径
    private string m_ModelRes = string.Empty;

    // 这个模型资源的路径,给新模型做替换的地址
    private string m_MaterialAvatarRes = string.Empty;
    /// <summary>
    /// Set true only by the skin overload of Init when the skin is found, and reset by Clear.
    /// </summary>
    private bool m_IsUsingModelAvatar = false;
    /// <summary>
    /// Layer name that ResetModelLayer restores on the body's descendants before the body is freed.
    /// </summary>
    private string m_DefaultRoleModelLayer = "Role";

    // 克隆的身体模型
    private GameObject[] m_ObjPokerModels;
    // 克隆的影子模型
    private GameObject m_ObjShadow;
    // 克隆的角色模型 
    private GameObject m_ObjModel;

    // 道具动作挂点 发送道具
    private Transform m_sendPropObj;
    // 道具动作挂点 获得道具 
    private Transform m_receivePropObj;

    // 动画状态机
    private AnimControllType m_ControllerType;
    // 进入时显示个人信息对应特效
    private GameObject m_goEnterEffect;
    // 入场特效名
    private string resEnterEffectName = string.Empty;

    //右手扑克落定根节点
    private Transform tfRightHandPokerRoot;
    // 这个模型阴影的Material
    private MeshRenderer m_matShadowRender;
    #region 初始化

    /// <summary>
    /// 载入模型
    /// </summary>
    /// <param name="pModelId"></param>
    public void Init(string pModelId, AnimControllType type)
    {
        // Stored before loading because LoadBodyModel and SetAnimatorController read these fields
        // rather than taking parameters.
        m_ModelId = pModelId;
        m_ControllerType = type;
        m_ModelRes = VELLAVO.Manager.RoleAnimManager.GetInstance().GetRoleModelPathWithId(m_ModelId);
        // With no path nothing is created, so the poker objects, prop anchors and model name are
        // left as they were.
        if (string.IsNullOrEmpty(m_ModelRes))
        {
            Debug.LogErrorFormat("ModelId cannot Find Res:{0}", m_ModelId);
            return;
        }

        // 身体模型
        LoadBodyModel(m_ModelRes);

        // Needs m_ObjModel, so it must run after LoadBodyModel; if the body failed to load it
        // returns without doing anything.
        LoadPokerModel();
    }

    /// <summary>
    /// 载入模型
    /// </summary>
    /// <param name="pModelID"></param>
    /// <param name="pSkinID"></param>
    public void Init(string pModelID, string pSkinID, AnimControllType pAnimCtrlType)
    {
        RoleSkinData pResultSkinData;
        // A found skin replaces the model id with its v_ResModelID; pModelID is used only when the
        // skin lookup fails.
        if (RoleSkinManager.GetInstance().GetSkinDataWithID(pSkinID, out pResultSkinData))
        {
            string roleModelId = pResultSkinData.v_ResModelID;
            // 默认使用的是服装资源
            m_IsUsingModelAvatar = true;
            Init(roleModelId, pAnimCtrlType);
        }
        else
        {
            Init(pModelID, pAnimCtrlType);
            Debug.LogWarningFormat("Cannot find skinID:{0}", pSkinID);
        }
    }

    /// <summary>
    /// 卸载模型
    /// </summary>
    public void Clear()
    {
        // Every Clear step checks for null first, so Clear can run twice or before any Init.
        ClearShadow();
        // 必须先归正层级再销毁模型
        ResetModelLayer();
        ClearRoleModel();
        ClearEffect();
        // Runs after the body is freed and only deactivates the cached poker objects; the array
        // itself keeps its references.
        ShowPokerModel(0);
        m_IsUsingModelAvatar = false;
    }
    /// <summary>
    /// 显示阴影
    /// </summary>
    public void ShowShadow()
    {
        // The shadow is created on first use; if creation fails nothing is shown and the next call
        // tries again.
        if (m_ObjShadow == null)
        {
            LoadShadowAsset();
        }

        if (m_ObjShadow != null)
        {
            m_ObjShadow.SetActive(true);
        }
    }

    /// <summary>
    /// 获取角色阴影meshrender
    /// </summary>
    /// <returns></returns>
    public MeshRenderer GetShadowRender()
    {
        // Cached after the first lookup, and ClearShadow drops it along with the shadow. Returns
        // null when no shadow can be created or it has no MeshRenderer.
        if (null == m_matShadowRender)
        {
            if (m_ObjShadow == null)
            {
                LoadShadowAsset();
            }

            if (m_ObjShadow != null)
            {
                m_matShadowRender = m_ObjShadow.GetComponentInChildren<MeshRenderer>();
            }
        }

        return m_matShadowRender;
    }

    /// <summary>
    /// 隐藏阴影
    /// </summary>
    public void HideShadow()
    {
        if (m_ObjShadow != null)
        {
            m_ObjShadow.SetActive(false);
        }
    }

    /// <summary>
    /// 获取模型名字
    /// </summary>
    /// <returns></returns>
    public string GetModelName()
    {
        return m_ModelName;
    }

    /// <summary>
    /// 播放进入动画特效
    /// </summary>
    public void PlayEnterEffect(EM_RoleSex sex)
    {
        // Male and Female choose the boy and girl effect; any other value logs an error and
        // returns before the effect fields are touched.
        if (sex.Equals(EM_RoleSex.Male))
        {
            m_goEnterEffect = GameObjectPool.Allocate(C_ENTER_EFFECT_BOY);
            // The name is kept because ClearEffect must free the object under the same key it was
            // allocated with.
            resEnterEffectName = C_ENTER_EFFECT_BOY;
        }
        else if (sex.Equals(EM_RoleSex.Female))
        {
            m_goEnterEffect = GameObjectPool.Allocate(C_ENTER_EFFECT_GIRL);
            resEnterEffectName = C_ENTER_EFFECT_GIRL;
        }
        else
        {
            Debug.LogError("AvatarPlugin:PlayEnterEffect,sex is none!");
            return;
        }

        if (m_goEnterEffect != null)
        {
            // Parented with an identity local transform so the effect sits at the avatar's origin
            // whatever placement the pooled object had before.
            m_goEnterEffect.transform.SetParent(this.transform);
            m_goEnterEffect.transform.localPosition = Vector3.zero;
            m_goEnterEffect.transform.localScale = Vector3.one;
            m_goEnterEffect.transform.localRotation = Quaternion.identity;
            AutoHideHelper pHideHelper = m_goEnterEffect.GetComponent<AutoHideHelper>();
            if (pHideHelper == null)
                pHideHelper = m_goEnterEffect.AddComponent<AutoHideHelper>();
            pHideHelper.InitFreeTime(C_ENTEREFF_HIDETIME, ClearEffect, false);
            // Turning an already active object off first makes the following SetActive(true) a
            // real activation, so components that react to being enabled run again.
            if (m_goEnterEffect.activeSelf)
                m_goEnterEffect.SetActive(false);
            m_goEnterEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Null until LoadPokerModel finds this anchor under the body.
    /// </summary>
    public Transform GetSendPropObj
    {
        get
        {
            return m_sendPropObj;
        }
    }

    /// <summary>
    /// Null until LoadPokerModel finds this anchor under the body.
    /// </summary>
    public Transform GetRecvPropObj
    {
        get
        {
            return m_receivePropObj;
        }
    }

    /// <summary>
    /// Null before a successful Init and after Clear.
    /// </summary>
    public GameObject GetModelObject
    {
        get
        {
            return m_ObjModel;
        }
    }
    /// <summary>
    /// 显示多少张扑克模型
    /// </summary>
    /// <param name="pNum"></param>
    public void ShowPokerModel(int pNum)
    {
        // Null when the body did not load, the role data was missing, or the poker root had the
        // wrong child count.
        if (m_ObjPokerModels == null)
        {
            return;
        }

        // pNum may range from 0 to the array length; for example 3 shows indices 0 to 2 and hides
        // 3 to 5, and 0 hides all of them.
        if (pNum < 0 || pNum > m_ObjPokerModels.Length)
        {
            Debug.LogError("num over range");
            return;
        }

        for (int i = 0; i < m_ObjPokerModels.Length; i++)
        {
            GameObject obj = m_ObjPokerModels[i];
            // Unity's null check also treats cached children that have been destroyed as null.
            if (null == obj)
                continue;

            bool isActive = i < pNum;
            obj.SetActive(isActive);
        }
    }

    /// <summary>
    /// 设置模型的Layer
    /// </summary>
    /// <param name="pLayerIndex"></param>
    public void SetLayer(int pLayerIndex)
    {
        // Only objects holding a SkinnedMeshRenderer get the new layer; the root and other
        // children keep theirs. Inactive children are skipped because includeInactive is not
        // passed.
        if (m_ObjModel != null)
        {
            SkinnedMeshRenderer[] pSkinMeshRenders = m_ObjModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer mesh in pSkinMeshRenders)
            {
                mesh.gameObject.layer = pLayerIndex;
            }
        }
        else
        {
            Debug.LogErrorFormat("Model Obj is null.ModelID is：{0}", m_ModelId);
        }
    }
    /// <summary>
    /// 设置模型的RenderQueue 材质层级
    /// </summary>
    /// <param name="pRenderQueue"></param>
    public void SetMaterialRenderQueue(int pRenderQueue)
    {
        if (m_ObjModel != null)
        {
            // Unlike SetLayer, this includes inactive children. Renderer.materials returns
            // per-renderer material instances, so shared materials keep their queue.
            SkinnedMeshRenderer[] pSkinMeshRenders = m_ObjModel.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer mesh in pSkinMeshRenders)
            {
                foreach(Material mat in mesh.materials)
                {
                    mat.renderQueue = pRenderQueue;
                }
            }
        }
        else
        {
            Debug.LogErrorFormat("Model Obj is null.ModelID is：{0}", m_ModelId);
        }
    }

    #endregion
    #region 私有函数
    /// <summary>
    /// 载入这个模型的Avatar类型材质
    /// </summary>
    private void LoadMaterialAvatar()
    {
        if (!m_IsUsingModelAvatar)
        {
            return;
        }
    }
    /// <summary>
    /// 载入身体模型
    /// </summary>
    /// <param name="pPath"></param>
    private void LoadBodyModel(string pPath)
    {
        // A body is created only when none is held, so Clear must run before an Init with another
        // model for that model to load.
        if (m_ObjModel == null)
        {
            m_ObjModel = GameObjectPool.CreateChildObj(pPath, this.transform);
            if (m_ObjModel != null)
            {
                // SetAnimatorController reads m_ObjModel, so it can only run once the field is
                // assigned.
                SetAnimatorController(m_ControllerType);
                m_ObjModel.SetActive(true);
            }
        }
    }

    private void SetAnimatorController(AnimControllType type)
    {
        // Each failed step returns early (the missing Animator is the only one logged) and leaves
        // the body's current controller in place.
        Animator roleModelAnimator = m_ObjModel.GetComponent<Animator>();
        if (roleModelAnimator == null)
        {
            Debug.LogError("GetComponent Animator failded");
            return;
        }

        // 角色动画是动态镶入，退出释放的.需要通过同步方式进行资源读取，使用图集和动画状态机动态切换.
        string controllerPath = RoleAnimManager.GetInstance().GetRoleAnimatorControllerPath(m_ModelId, type);
        if (string.IsNullOrEmpty(controllerPath))
        {
            return;
        }

        // Only the runtimeAnimatorController reference of the cached object's Animator is copied
        // onto the body's Animator.
        GameObject animCtrlerObj = AssetCacheManager.Instance().LoadGameObjectWithCache(controllerPath);
        if (null == animCtrlerObj)
        {
            return;
        }

        Animator animCtrler = animCtrlerObj.GetComponent<Animator>();
        if (null == animCtrler)
        {
            return;
        }

        // 角色动画控制器配置上去.---------设置动画资源
        roleModelAnimator.runtimeAnimatorController = animCtrler.runtimeAnimatorController;
    }
    // 获取右手扑克落定的位置根节点
    public Transform GetRightHandPokerPointTrans()
    {
        // Found once by path from the role data and cached, and ClearRoleModel resets the cache. A
        // failed Find leaves it null, so later calls search again.
        if (null == tfRightHandPokerRoot)
        {
            if (m_ObjModel == null)
            {
                return null;
            }

            RoleAnimData anim;
            if (RoleAnimManager.GetInstance().GetRoleDataWithId(m_ModelId, out anim))
            {
                tfRightHandPokerRoot = m_ObjModel.transform.Find(anim.v_RightHandRootPoint);
            }
        }
        return tfRightHandPokerRoot;
    }

    /// <summary>
    /// 载入扑克模型及道具挂点
    /// </summary>
    private void LoadPokerModel()
    {
        if (m_ObjModel == null)
        {
            return;
        }

        RoleAnimData anim;
        if (RoleAnimManager.GetInstance().GetRoleDataWithId(m_ModelId, out anim))
        {
            // Names in the anim data are looked up with Transform.Find relative to the body root,
            // so they may be slash-separated child paths.
            Transform root = m_ObjModel.transform.Find(anim.v_PokerModelBodyRoot);
            if (null != root)
            {
                // For example, a root with 5 children logs an error and leaves m_ObjPokerModels
                // unset. Sibling order becomes array order, which ShowPokerModel uses to decide
                // which objects are visible.
                if (root.childCount == C_POKER_NUM)
                {
                    m_ObjPokerModels = new GameObject[root.childCount];
                    for (int i = 0; i < root.childCount; i++)
                    {
                        m_ObjPokerModels[i] = root.GetChild(i).gameObject;
                    }
                }
                else
                {
                    Debug.LogError("Cannot Find Deserve PokerCount");
                }
            }
            else
            {
                Debug.LogError("Cannot Find Body Root");
            }

            // 发送道具挂点 坐标同样要更新
            m_sendPropObj = m_ObjModel.transform.Find(anim.v_SendPropBodyRoot);
            // The anchor's local position is replaced by the configured center, so the
            // configuration, not the model, decides where props attach.
            if (null != m_sendPropObj)
            {
                m_sendPropObj.localPosition = anim.v_SendPropCenter;
            }
            else
            {
                Debug.LogErrorFormat("Cannot Find Body Root SendProp,ModelId:{0}", m_ModelId);
            }

            // 接受道具挂点 坐标同样要更新
            m_receivePropObj = m_ObjModel.transform.Find(anim.v_RecvPropBodyRoot);
            if (null != m_receivePropObj)
            {
                m_receivePropObj.localPosition = anim.v_RecvPropCenter;
            }
            else
            {
                Debug.LogErrorFormat("Cannot Find Body Root ReceiveProp,ModelId:{0}", m_ModelId);
            }

            m_ModelName = anim.v_ModelName;

        }
    }

    /// <summary>
    /// 影子资源
    /// </summary>
    private void LoadShadowAsset()
    {
        if (m_ObjShadow == null)
        {
            // KeepRotation is added only when the pooled shadow does not already have one.
            m_ObjShadow = GameObjectPool.CreateChildObj(C_RES_SHADOW, this.transform);
            if (m_ObjShadow != null && m_ObjShadow.GetComponent<KeepRotation>() == null)
            {
                m_ObjShadow.AddComponent<KeepRotation>();
            }
        }
    }
    /// <summary>
    /// 影子卸载
    /// </summary>
    private void ClearShadow()
    {
        if (m_ObjShadow != null)
        {
            // Freed under C_RES_SHADOW, the key LoadShadowAsset used; the cached renderer belongs
            // to this object, so it is dropped as well.
            GameObjectPool.Free(C_RES_SHADOW, m_ObjShadow);
            m_ObjShadow = null;
            m_matShadowRender = null;
        }
    }

    /// <summary>
    /// 模型卸载
    /// </summary>
    private void ClearRoleModel()
    {
        if (m_ObjModel != null)
        {
            // Freed under m_ModelRes, so that field must still hold the path the body was created
            // from. The cached poker root lives inside the body, so it is dropped too.
            GameObjectPool.Free(m_ModelRes, m_ObjModel);
            m_ObjModel = null;
            tfRightHandPokerRoot = null;
        }
    }

    /// <summary>
    /// 特效卸载
    /// </summary>
    private void ClearEffect()
    {
        if (m_goEnterEffect != null)
        {
            // Also runs as the AutoHideHelper callback; because it checks for null first, a second
            // call after Clear does nothing.
            GameObjectPool.Free(resEnterEffectName, m_goEnterEffect);
            m_goEnterEffect = null;
            resEnterEffectName = string.Empty;
        }
    }

    /// <summary>
    /// 还原模型层级
    /// </summary>
    private void ResetModelLayer()
    {
        if (m_ObjModel != null)
        {
            // NameToLayer returns -1 for an unknown name; the reset is then skipped and the body
            // is freed with the layers it has.
            if (LayerMask.NameToLayer(m_DefaultRoleModelLayer) == -1)
            {
                Debug.LogFormat("targetLayer不存在,请手动添加LayerName:{0}", m_DefaultRoleModelLayer);
                return;
            }
            // When every node, root included, is already on the Role layer, nothing is changed.
            if (IsLayerInTree(m_ObjModel.transform, LayerMask.NameToLayer(m_DefaultRoleModelLayer)))
            {
                return;
            }

            Debug.LogWarning("ResetModelLayer already reset");
            // Passing true leaves the root's own layer alone and sets every descendant's layer.
            ChangeLayer(m_ObjModel.transform, m_DefaultRoleModelLayer, true);
        }
    }

    private bool IsLayerInTree(Transform trans, int layer)
    {
        // Depth-first search that returns false at the first node on a different layer.
        if (trans.gameObject.layer != layer)
            return false;
        foreach (Transform pChildTrans in trans)
        {
            if (!IsLayerInTree(pChildTrans, layer))
                return false;
        }
        return true;
    }

    /// <summary>
    /// 改变模型层级
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="targetLayer"></param>
    private void ChangeLayer(Transform trans, string targetLayer, bool bRootPoint)
    {
        if (LayerMask.NameToLayer(targetLayer) == -1)
        {
            Debug.LogFormat("targetLayer不存在,请手动添加LayerName:{0}", targetLayer);
            return;
        }
        // bRootPoint is true only for the top call, so recursive calls pass false and every node
        // below the root is changed.
        if (!bRootPoint)
            trans.gameObject.layer = LayerMask.NameToLayer(targetLayer);

        foreach(Transform pChildTrans in trans)
        {
            ChangeLayer(pChildTrans, targetLayer, false);
        }
    }
    #endregion
}

using System.Collections.Generic;
using UnityEngine;
namespace VELLAVO.Manager
{
	/// <summary>
	/// Male is 0, so default(EM_RoleSex) and a zero-initialized RoleAnimData report Male, not None.
	/// </summary>
	public enum EM_RoleSex               //形象性别
	{
		Male,
		Female,
		None
	}

	//形象动画类型
	public struct RoleAnimData
	{
		public string v_ModelId;				//形象ID号
		public string v_ModelName;              //名称
		public string v_ModelPath;              //形象位置信息
		public string v_HallCtrlerRes;          //大厅动画控制器名
		public string v_RoomCtrlerRes;          //房间动画控制器名
		public Vector3 v_BoxColliderSize;          //盒子碰撞器尺寸大小
		public Vector3 v_BoxColliderCenter;		//盒子碰撞器中心点
        public string v_PokerModelBodyRoot;     //卡牌和心情贴画的根节点
        public string v_RightHandRootPoint;     //右手，卡牌的父节点
        public string v_SendPropBodyRoot;       //送道具 发送点
        public Vector3 v_SendPropCenter;        //送道具发送点世界坐标偏移量
        public string v_RecvPropBodyRoot;       //送道具 接受点
        public Vector3 v_RecvPropCenter;        //送道具接受点 世界坐标偏移值
		public EM_RoleSex v_RoleSex;		//形象性别
		public Vector3 v_RoleScale;		//形象缩放
		public string v_RoleAssetBundleName;	//角色的ＡＳＳＥＴＢＵＮＤＬＥ 的名字

        /// <summary>
        /// RoleAnimData is a struct but holds a List reference. Copies share one skin list, and
        /// default leaves it null.
        /// </summary>
        public bool v_IsRoleType;// 模型类型是 Role or Prop
        public List<string> v_ListSkinID;//包含的皮肤信息ID 列表
    }

	//皮肤信息 
	public struct RoleSkinData
    {
		/// <summary>
		/// The resource model and the owning model are separate IDs and need not be equal.
		/// </summary>
		public string	v_SkinID;			//皮肤ID
		public string	v_ResModelID;		//资源所在的模型ID (英雄)
		public string	v_OwnerModelID;		//皮肤所属的模型ID (英雄)
		public bool 	v_IsDefaultSkin;	//是否是默认形象
	}
}

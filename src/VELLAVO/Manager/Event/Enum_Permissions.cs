/*
 * Permission groups and the starting status of a permission, both with implicit values counted
 * from zero.
 */
namespace VELLAVO.Manager
{
	public enum PermissionsGroup
	{
		EXTERNAL_STORAGE, 
		PHONE_STATUS,
		SMS,
		BOTH,
		/// <summary>
		/// NONE is 4, so default(PermissionsGroup) is EXTERNAL_STORAGE, whose value is 0.
		/// </summary>
		NONE,
	};
    //备注：IOS上 暂时就发现这两种状态就可以了

    public enum PermissionsStatus  //一个权限的初始化状态的三种情况
    {
        Allow,
        Deny,
		Deny_Anytime	//最近不再询问
    }
}

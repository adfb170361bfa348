/*
 * Pairs a role id with a skin id; both start empty, never null.
 */
namespace VELLAVO.Views
{
    // 预览的角色皮肤 ("PrewviewRoleSkin")
    public class PreviewSkinInfo
    {
        public string m_roleId = "";
        public string m_skin_id = "";
    }
}

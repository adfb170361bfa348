/*
 * Lazily created singleton that keeps the skin dictionary handed to SetData and looks skins up by
 * id, returning false with a fresh RoleSkinData on a miss.
 */
using System.Collections.Generic;

namespace VELLAVO.Manager
{
    public class RoleSkinManager
    {
        private static RoleSkinManager m_Instance;

        private Dictionary<string, RoleSkinData> m_DicRoleAvatarData;

        public static RoleSkinManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new RoleSkinManager();
            }
            return m_Instance;
        }

        public void SetData(Dictionary<string, RoleSkinData> pDict)
        {
            if (pDict != null)
            {
                m_DicRoleAvatarData = pDict;
            }
        }

        public bool GetSkinDataWithID(string pSkinID, out RoleSkinData pOutput)
        {
            if (m_DicRoleAvatarData != null && m_DicRoleAvatarData.TryGetValue(pSkinID, out pOutput))
            {
                return true;
            }
            pOutput = new RoleSkinData();
            return false;
        }
        
        public void Clear()
        {
            if (m_DicRoleAvatarData != null)
            {
                m_DicRoleAvatarData.Clear();
                // After Clear, the caller's dictionary is emptied and the reference dropped, so
                // lookups fail until SetData runs again.
                m_DicRoleAvatarData = null;
            }
        }
    }
}

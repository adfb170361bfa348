/*
 * Singleton cache of gashapon machines, filled from outside through the public list field; lookups
 * treat a null list as empty.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 扭蛋机信息的缓存单例
    public class NiudanModel
    {
        /// <summary>
        /// Eager initialisation means the null check in Instance is only a fallback.
        /// </summary>
        private static NiudanModel _instance = new NiudanModel();
        public static NiudanModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NiudanModel();
                }
                return _instance;
            }
        }

        public List<NiudanInfo> _niudanInfos;

        /// <summary>
        /// Linear search on the exact id string; with duplicate ids the first match wins, and null
        /// is returned when nothing matches.
        /// </summary>
        public NiudanInfo GetNiudanInfo(string niudanId)
        {
            if (_niudanInfos == null)
            {
                return null;
            }
            for (int i = 0; i < _niudanInfos.Count; i++)
            {
                if (_niudanInfos[i]._niudanId == niudanId)
                {
                    return _niudanInfos[i];
                }
            }
            return null;
        }

        // 有可免费扭的扭蛋机 (红点)
        public bool HaveFree()
        {
            if (_niudanInfos == null)
            {
                return false;
            }
            for (int i = 0; i < _niudanInfos.Count; i++)
            {
                if (_niudanInfos[i]._isFree)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

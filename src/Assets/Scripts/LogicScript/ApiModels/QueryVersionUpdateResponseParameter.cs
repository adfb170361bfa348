/*
 * Holds the newest version string, its description and the update route, and fills the first two
 * from the version query reply.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
	public class VersionInfo
	{
		public enum VersionUpdateType
		{
			GOOGLE_PLAY = 0,
			HOT_UPDATE = 1,
		};
		public string m_newestVersion;
		public string m_detailDesc;
		public VersionUpdateType m_versionUpdateType;

		public VersionInfo()
		{
			m_newestVersion = "";
			m_detailDesc = "";
			m_versionUpdateType = VersionUpdateType.GOOGLE_PLAY;
		}

		/// <summary>
		/// Restores the same defaults the constructor sets: empty strings and the GOOGLE_PLAY
		/// route.
		/// </summary>
		public void Clear()
		{
			m_newestVersion = "";
			m_detailDesc = "";
			m_versionUpdateType = VersionUpdateType.GOOGLE_PLAY;
		}
	}

	public class QueryVersionUpdateResponseParameter : ApiParameter
	{
		public VersionInfo info = new VersionInfo();
		public override bool FromDictionary(IDictionary dict)
		{
			// Both keys are required. Values are taken with ToString, so non-string values are
			// accepted, and m_versionUpdateType is never set from the reply, so it keeps whatever
			// it held.
			if(dict.Contains("v") && dict.Contains("c"))
			{
				info.m_newestVersion = dict["v"].ToString();
				info.m_detailDesc = dict["c"].ToString();
				return true;
			}

			return false;
		}
	}
}

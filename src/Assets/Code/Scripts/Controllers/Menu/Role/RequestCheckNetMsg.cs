/*
 * Plain data holders for role-menu requests: one names a single group to fetch with refresh flags,
 * the other collects new role, new skin and upgradeable role ID lists, each starting empty.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using UnityEngine;

namespace VELLAVO.Views
{
    public class RequestSingleGroupInfo
    {
        public string GroupID;
        public bool IsRefreshView;
        public string NeedRefreshRoleId;
    }

    public class RequestCheckRoleNewsMsgInfo
    {
        public List<string> NewRoleID = new List<string>();
        public List<string> NewSkinID = new List<string>();
        public List<string> CanUpgradeRoleID = new List<string>();
    }
}

/*
 * Defines activity payloads: parsers for play-task stages, rewards and rank rewards, plus small
 * request objects that turn ids into letter-keyed dictionaries. The strict parsers first check
 * that their required keys exist and hold strings, and return false without touching any field
 * otherwise. Reward lists are then filled through ApiParamHelper.TryGetListFromIDict. RewardData
 * reads every field with a default and always returns true. ActivityPlayTaskAward and
 * ActivityEvetData are plain holders with no parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
	public class ActivityPlayTaskData : ApiParameter
	{
		public string stageId;
		public string doneCount;
		public string totalCount;
		public int taskStage;
		public List<RewardData> taskRewards = new List<RewardData>();
		
		public override bool FromDictionary(IDictionary dict)
		{
			// All four keys "a" to "d" must be present and hold strings. For example, "d" sent as
			// the number 2 rejects the whole stage.
			if (!dict.Contains("a") || !(dict["a"] is string) ||
				!dict.Contains("b") || !(dict["b"] is string) ||
				!dict.Contains("c") || !(dict["c"] is string) ||
				!dict.Contains("d") || !(dict["d"] is string))
			{
				return false;
			}
			
			stageId = dict["a"] as string;
			doneCount = dict["b"] as string;
			totalCount = dict["c"] as string;
			// "d" has already been checked to be a string, and the helper converts it, so "2"
			// gives taskStage 2.
			taskStage = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
			
			// The list read's result is ignored, so an unreadable "e" does not fail the stage.
			ApiParamHelper.TryGetListFromIDict(dict, "e", taskRewards);
			
			return true;
		}
	}

	public class ActivityPlayTaskAward
	{
		public string activityId;
		public string stageId;
		public int labelId;
		public List<RewardData> taskRewards;
	}

	public class ActivityEvetData
	{
		public int labelId;
		public int isRoom;
		public bool isClick = true;
	}

	public class ActivityAwardParam : ApiParameter
	{
		public string activityId;
		public string stageId;
		public override IDictionary ToDictionary()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["a"] = activityId;
			dict["b"] = stageId;
			return dict;
		}
	}
	
	public class ActivityToRoomParam
	{
		public string labelId;
		public string activityId;
		public List<long> blinds;
		public string type;
		
		/// <summary>
		/// Uses readable key names rather than letter keys. The blinds list is put in the
		/// dictionary by reference.
		/// </summary>
		public Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object>
			{
				{ "LabelId", labelId },
				{ "ActId", activityId },
				{ "Blinds", blinds },
				{ "Type", type },
			};
		}
	}
  
	public class RewardData : ApiParameter
	{
		public string type;
		public string url;	// 图片地址
		public string name; // 名称
			
		public long count;	// 用于显示的数量
		public RoleCardType roleCardType;
		public int roleCardRound;
		public int roleCardTime;
		public MaterialLevel matLevel;
		
		/// <summary>
		/// There are no required keys: each field is read with a default and the method returns
		/// true for any dictionary. Key "e" is not read.
		/// </summary>
		public override bool FromDictionary(IDictionary dict)
		{
			type = ApiParamHelper.GetStringFromIDict(dict, "a", "");
			url = ApiParamHelper.GetStringFromIDict(dict, "b", "");
			name = ApiParamHelper.GetStringFromIDict(dict, "c", "");
			count = ApiParamHelper.GetInt64FromIDict(dict, "d", 0L);
			// Enum casts accept any int without a range check.
			roleCardType = (RoleCardType)ApiParamHelper.GetIntFromIDict(dict, "f", 0);
			roleCardRound = ApiParamHelper.GetIntFromIDict(dict, "g", 0);
			roleCardTime = ApiParamHelper.GetIntFromIDict(dict, "h", 0);
			matLevel = (MaterialLevel)ApiParamHelper.GetIntFromIDict(dict, "i", 0);

            return true;
		}
	}
	
	public class RankReward : ApiParameter
	{
		public List<RankRewardItem> rewardDatas = new List<RankRewardItem>();
		
		public string showText;
		public string mesageId;
		
		public override bool FromDictionary(IDictionary dict)
		{
			// "a" and "b" must both hold strings, or the reward is rejected before any field
			// changes. rewardDatas is then filled from "c" without affecting the result.
			if (!dict.Contains("a") || !(dict["a"] is string) ||
				!dict.Contains("b") || !(dict["b"] is string))
			{
				return false;
			}
			
			showText = dict["a"] as string;
			mesageId = dict["b"] as string;

			ApiParamHelper.TryGetListFromIDict(dict, "c", rewardDatas);

			return true;
		}
	}
	
	public class RankRewardItem : ApiParameter
	{
		public string iconUrl;
		public string name;

		public override bool FromDictionary(IDictionary dict)
		{
			// Both keys must hold strings; no other validation is done.
			if (!dict.Contains("a") || !(dict["a"] is string) ||
				!dict.Contains("b") || !(dict["b"] is string))
			{
				return false;
			}
			
			iconUrl = dict["a"] as string;
			name = dict["b"] as string;
			return true;
		}
	}
    
    public class ActivityId : ApiParameter
    {
		public string _activityId { get; set; }
		
		public override IDictionary ToDictionary()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["a"] = _activityId;
			return dict;
		}
    }
    
    public class ActivityLabelId : ApiParameter
    {
		public string _labelId { get; set; }
		
		public override IDictionary ToDictionary()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["a"] = _labelId;
			return dict;
		}
    }
    
    public class ActivityRankRequest : ApiParameter
    {
		public string _labelId { get; set; }
		public string _type { get; set; }
		
		public override IDictionary ToDictionary()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["a"] = _labelId;
			dict["b"] = _type;
			return dict;
		}
    }

    public class RankRewardId : ApiParameter
    {
		public string _msgId { get; set; }
		
		/// <summary>
		/// Wraps the single message id in a one-element list, so _msgId "m1" gives {"a": ["m1"]}.
		/// </summary>
		public override IDictionary ToDictionary()
		{
			List<string> lis = new List<string>();
			lis.Add(_msgId);
			
			Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
			dict["a"] = lis;
			return dict;
		}
    }

}

/*
 * A room list entry that shows one of two layouts, normal or recommended, depending on whether the
 * player's chip count falls inside the room's chip range. Init caches both layout children and
 * must run before SetItemData, which stores the room, switches the layouts and fills both through
 * SetPartData. SetPartData wires the play button, writes the bet and carry text and refreshes the
 * population indicator. The indicator uses the server's hot flag when it is 1 to 3 and otherwise
 * shows the online count. A button click dispatches "RequestEmptyDeskMatchGame" with the room's
 * blind.
 */
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	public class AKEmptyRoomListItem : UIView
	{
		private const string C_RES_NORMAL = "List_Item_Normal";

		private const string C_RES_RECOMMEND = "List_Item_Recommend";

		private const string C_RES_BUTTON = "TFButton";

		private const string C_RES_ROOM_INFO_TEXT = "Text_A";

		private const string C_RES_Heat_TEXT = "Text_B";

		private const string C_RES_POINT_GREEN = "Image_Point_Normal";

		private const string C_RES_POINT_YELLOW = "Image_Point_Crowding";

		private const string C_RES_POINT_RED = "Image_Point_Hot";

		private const string C_RES_POINT_MAN = "Image_Point_Man";

		private const string Image_Player_Icon = "Population_Icon";

		private const string Image_Point_Green = "Point_Green";

		private const string Image_Point_Yellow = "Point_Yellow";

		private const string Image_Point_Red = "Point_Red";

		/// <summary>
		/// Same RGB as Color_Text_Green; it is used when the raw online count is shown instead of a
		/// localized label.
		/// </summary>
		private Color Color_Player_Online_Count = new Color(65f / 255f, 166f / 255f, 66f / 255f);

		private Color Color_Text_Green = new Color(65f / 255f, 166f / 255f, 66f / 255f);

		private Color Color_Text_Yellow = new Color(214f / 255f, 118f / 255f, 47f / 255f);

		private Color Color_Text_Red = new Color(1, 34f / 255f, 0);

		private GameObject v_HotObject;

		private GameObject v_NormalObject;

		private GameObject v_RecommendObject;

		private AKBlindRoomInfo _roomInfo;

		private bool v_IsRecommendItem;

		/// <summary>
		/// None means the hot flag was not 1 to 3, and it makes RefreshPopulation fall back to the
		/// online count.
		/// </summary>
		private enum PopulationState
		{
			None,
			Fluent,
			Crowding,
			Fiery,
		}

		/// <summary>
		/// Only looks up children that are still null, so repeat calls do no new lookups;
		/// SetItemData calls SetActive on both objects without a null check, so this must run
		/// first.
		/// </summary>
		internal void Init()
		{
			if (null == v_NormalObject)
			{
				v_NormalObject = GetChildGameObject(C_RES_NORMAL);
			}
			if (null == v_RecommendObject)
			{
				v_RecommendObject = GetChildGameObject(C_RES_RECOMMEND);
			}
		}

		public void SetItemData(AKBlindRoomInfo param)
		{
			if (param == null)
			{
				return;
			}

			_roomInfo = param;
			long curChip = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
			bool isRecommend = false;
			// The range is half-open: with min 1000 and max 5000, a count of 1000 is recommended
			// and 5000 is not.
			if (curChip >= param._roomChipMin && curChip < param._roomChipMax)
			{
				isRecommend = true;
			}
			v_IsRecommendItem = isRecommend;
			v_NormalObject.SetActive(!isRecommend);
			v_RecommendObject.SetActive(isRecommend);
			// Both layouts are filled, not just the active one, so either holds the same room
			// data.
			SetPartData(v_NormalObject);
			SetPartData(v_RecommendObject);
		}

		public bool IsRecommend()
		{
			return v_IsRecommendItem;
		}

		void BtnClickHandle()
		{
			if (_roomInfo == null)
			{
				UnityEngine.Debug.LogError("AKEmptyRoomListItem _roomInfo is null");
				return;
			}
			// Only the blind value is sent as the payload, not the whole room info.
			dispatcher.Dispatch("RequestEmptyDeskMatchGame", _roomInfo._roomBlind);
		}

		/// <summary>
		/// Each child lookup is optional: a layout missing the button or text child just skips that
		/// step and still refreshes the population.
		/// </summary>
		void SetPartData(GameObject obj)
		{
			if (null == obj)
			{
				return;
			}
			Transform buttonTransform = obj.transform.Find(C_RES_BUTTON);
			if (buttonTransform != null)
			{
				Button button = buttonTransform.GetComponent<Button>();
				if (button != null)
				{
					button.onClick.AddListener(BtnClickHandle);
				}
			}
			Transform textTransform = obj.transform.Find(C_RES_ROOM_INFO_TEXT);
			if (textTransform != null)
			{
				Text text = textTransform.GetComponent<Text>();
				if (text != null)
				{
					text.text = GetRoomInfoText(_roomInfo);
				}
			}
			RefreshPopulation(obj);
		}


		void RefreshPopulation(GameObject obj)
		{
			if (null == obj)
			{
				return;
			}
			Transform imageHotTransform = obj.transform.Find(C_RES_POINT_RED);
			Transform imageWarmTransform = obj.transform.Find(C_RES_POINT_YELLOW);
			Transform imageFluentTransform = obj.transform.Find(C_RES_POINT_GREEN);
			Transform imageMan = obj.transform.Find(C_RES_POINT_MAN);

			Text textPopulationNum = null;
			Transform tf_Heat_text = obj.transform.Find(C_RES_Heat_TEXT);
			if (tf_Heat_text != null)
			{
				textPopulationNum = tf_Heat_text.GetComponent<Text>();
			}

			// The indicator needs all four images and the text; if any is missing, the layout
			// keeps its previous indicator state.
			if (imageHotTransform == null || imageWarmTransform == null || imageFluentTransform == null || imageMan == null || textPopulationNum == null)
			{
				return;
			}
			// The server flag takes priority; only when it gives None is the state worked out from
			// the online count, and useTextNum switches the display to the number.
			PopulationState state = GetPopulationStateByFlag(_roomInfo);
			bool useTextNum = false;
			if (state == PopulationState.None)
			{
				useTextNum = true;
				state = GetPopulationState(_roomInfo);
			}
			// In every case, flag mode shows a localized label in the state's color plus the
			// matching dot, while count mode shows the number in the online-count color with the
			// man icon and hides all three dots.
			switch (state)
			{
				case PopulationState.Fluent:
					{
						textPopulationNum.text = useTextNum ? _roomInfo._onlineCount.ToString() : LocalizationManager.Instance().GetLocalizationText("Fluent");
						textPopulationNum.color = useTextNum ? Color_Player_Online_Count : Color_Text_Green;
						imageMan.gameObject.SetActive(useTextNum);
						imageHotTransform.gameObject.SetActive(false);
						imageWarmTransform.gameObject.SetActive(false);
						imageFluentTransform.gameObject.SetActive(!useTextNum);
					}
					break;
				case PopulationState.Crowding:
					{
						textPopulationNum.text = useTextNum ? _roomInfo._onlineCount.ToString() : LocalizationManager.Instance().GetLocalizationText("Crowding");
						textPopulationNum.color = useTextNum ? Color_Player_Online_Count : Color_Text_Yellow;
						imageMan.gameObject.SetActive(useTextNum);
						imageHotTransform.gameObject.SetActive(false);
						imageWarmTransform.gameObject.SetActive(!useTextNum);
						imageFluentTransform.gameObject.SetActive(false);
					}
					break;
				case PopulationState.Fiery:
					{
						textPopulationNum.text = useTextNum ? _roomInfo._onlineCount.ToString() : LocalizationManager.Instance().GetLocalizationText("Fiery");
						textPopulationNum.color = useTextNum ? Color_Player_Online_Count : Color_Text_Red;
						imageMan.gameObject.SetActive(useTextNum);
						imageHotTransform.gameObject.SetActive(!useTextNum);
						imageWarmTransform.gameObject.SetActive(false);
						imageFluentTransform.gameObject.SetActive(false);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Maps flag 1, 2 and 3 to Fluent, Crowding and Fiery, and any other value to None; a null
		/// room gives Fluent, so it never triggers count mode.
		/// </summary>
		PopulationState GetPopulationStateByFlag(AKBlindRoomInfo roomInfo)
		{
			PopulationState result = PopulationState.Fluent;
			if (roomInfo == null)
			{
				return result;
			}
			switch (roomInfo._roomHotFlag)
			{
				case 1:
					result = PopulationState.Fluent;
					break;
				case 2:
					result = PopulationState.Crowding;
					break;
				case 3:
					result = PopulationState.Fiery;
					break;
				default:
					result = PopulationState.None;
					break;
			}
			return result;
		}
		/// <summary>
		/// Thresholds: 0 to 99 is Fluent, 100 to 2999 is Crowding and 3000 or more is Fiery; for
		/// example, 150 gives Crowding, and a negative count falls through to Fluent.
		/// </summary>
		PopulationState GetPopulationState(AKBlindRoomInfo roomInfo)
		{
			if (roomInfo == null)
			{
				return PopulationState.Fluent;
			}
			if (roomInfo._onlineCount >= 0 && roomInfo._onlineCount < 100)
			{
				return PopulationState.Fluent;
			}
			else if (roomInfo._onlineCount >= 100 && roomInfo._onlineCount < 3000)
			{
				return PopulationState.Crowding;
			}
			else if (roomInfo._onlineCount >= 3000)
			{
				return PopulationState.Fiery;
			}
			return PopulationState.Fluent;
		}

		/// <summary>
		/// Builds "Bet " with the formatted blind, then " / ", then the carry part, with each
		/// amount passed through FormatUtil.GetFormatSize. When carry max is above 0 and differs
		/// from min, the carry part is "min-max". When max equals min, or max is 0 or below, it is
		/// "Min " with the minimum. For example, blind 100 with carry 2000 to 10000 gives the
		/// pieces "Bet 100 / 2000-10000" before formatting.
		/// </summary>
		string GetRoomInfoText(AKBlindRoomInfo akRoomInfo)
		{
			if (akRoomInfo == null)
			{
				return string.Empty;
			}
			string minCarryText = string.Empty;
			string betText = string.Empty;
			string infoText = string.Empty;
			if (akRoomInfo != null)
			{
				string rangeMin = FormatUtil.GetFormatSize(akRoomInfo._roomCarryMin.ToString());
				string rangeMax = FormatUtil.GetFormatSize(akRoomInfo._roomCarryMax.ToString());
				if (akRoomInfo._roomCarryMax > 0)
				{
					if (akRoomInfo._roomCarryMin == akRoomInfo._roomCarryMax)
					{
						minCarryText = StringBuilderHelper.GetPathString("Min ", rangeMin);
					}
					else
					{
						minCarryText = StringBuilderHelper.GetPathString(rangeMin, "-", rangeMax);
					}
				}
				else
				{
					minCarryText = StringBuilderHelper.GetPathString("Min ", rangeMin);
				}
				betText = StringBuilderHelper.GetPathString("Bet ", FormatUtil.GetFormatSize(akRoomInfo._roomBlind.ToString()));
				infoText = StringBuilderHelper.GetPathString(betText, " / " , minCarryText);
			}

			return infoText;
		}
	}
}

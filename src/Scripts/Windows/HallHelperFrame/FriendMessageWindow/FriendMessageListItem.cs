/*
 * Renders one friend message row in a scroll list and runs its delete flow. SetItemData fills the
 * icon, title, abbreviated content and date from a FriendMessageInfo, and hides the row when given
 * null. The delete button plays a sound and starts a coroutine. The coroutine plays the "Delete"
 * clip, waits for its length, then dispatches "DeleteFriendMessage" with this item. FriendMediator
 * handles that event and sends the server request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
	public class FriendMessageListItem : ScrollItem
	{
		/// <summary>
		/// Static, so it is shared by every row; a name longer than this keeps only this many
		/// characters followed by "...".
		/// </summary>
		public static int maxNameLength = 7;

		private Image _mesImage;
		private Text _mesTitle;
		private Text _mesText;
		private Text _mesTime;
		private Button _deleteBtn;

		private Animation deleteAnimation;
		private AnimationClip _clips;

		public FriendMessageInfo _item;

		public override void Init()
		{
			base.Init();
			deleteAnimation = GetComponent<Animation>();
			// Cached so that OnCancelDeleteFriendMessage plays "Back" only when the clip exists.
			_clips = deleteAnimation.GetClip("Back");

			_mesImage = GetChildUIImage("Image_BG/Head_Info/Image_Ion");
			_mesTitle = GetChildUIText("Image_BG/Head_Info/Text1");
			_mesText = GetChildUIText("Image_BG/Head_Info/Text2");
			_mesTime = GetChildUIText("Image_BG/State/Text_Time");
			_deleteBtn = GetChildUIButton("Button_Delete");

			_deleteBtn.onClick.AddListener(() =>
			{
				SoundManager.Instance().PlayActionSound("Common_DeleteItem", 0f, true);
				OnDeleteFriendMessage();
			});
		}

		public override void SetItemData(object data)
		{
			if (data == null)
			{
				gameObject.SetActive(false);
				return;
			}
			_item = data as FriendMessageInfo;
			gameObject.SetActive(true);

			LocalImageLoader.GetInstance().LoadImageTexture(_mesImage, _item._iconUrl, EM_LocalLoaderType.ItemImg, null);
			_mesTitle.text = _item._title;
			_mesText.text = _FormatNameString(_item._content);
			// The timestamp must be a decimal integer string, because int.Parse throws on anything
			// else.
			_mesTime.text = FormatUtil.FormatTimestampToYMD(int.Parse(_item._timeStamp));
		}

		public override void Show()
		{
			// Needs a CanvasGroup on the row; the alpha is set back to fully opaque before the row
			// is shown.
			GetComponent<CanvasGroup>().alpha = 1.0f;
			gameObject.SetActive(true);
		}

		public void OnReadyDeleteFriendMessage()
		{
			if (deleteAnimation != null)
			{
				deleteAnimation.Play("Click");
			}
		}

		public void OnCancelDeleteFriendMessage()
		{
			if (deleteAnimation != null && _clips != null)
			{
				deleteAnimation.Play("Back");
			}
		}

		public void OnDeleteFriendMessage()
		{
			StartCoroutine(DeleteFriendMessage_i());
		}

		/// <summary>
		/// The dispatch waits until the "Delete" clip has had its full length to play. If the row
		/// has no Animation component, nothing is dispatched.
		/// </summary>
		private IEnumerator DeleteFriendMessage_i()
		{
			if (deleteAnimation != null)
			{
				deleteAnimation.Play("Delete");
				float time = deleteAnimation.GetClip("Delete").length;
				yield return Yielders.GetWaitForSeconds(time);
				dispatcher.Dispatch("DeleteFriendMessage", this);
			}
		}

		/// <summary>
		/// <Color=#CEFF00FF>小明| <Color=#ce7b04FF>开心的报告：事成了</Color>
		/// 将名字转换为小于7个字的兼容
		/// </summary>
		/// <param name="pContent"></param>
		/// <returns></returns>
		private string _FormatNameString(string pContent)
		{
			if (!string.IsNullOrEmpty(pContent))
			{
				// The name is the text between the first '>' and the next '|' or '<'. Example:
				// "<c>ABCDEFGHIJ|rest" gives start 3 and end 13, so the name is "ABCDEFGHIJ". It
				// is rebuilt from "<c>", "ABCDEFG" plus "...", and "|rest". With no '>', start is
				// 0.
				int start = pContent.IndexOf('>') + 1;
				int end = pContent.IndexOfAny(new char[]{'|', '<'}, start);
				// With no closing marker, the name runs to the end of the string.
				if (end < 0)
					end = pContent.Length;
				return StringBuilderHelper.GetPathString(pContent.Substring(0, start), AbbrName(pContent.Substring(start, end - start)), pContent.Substring(end));
			}
			return pContent;
		}
		
		private string AbbrName(string pName)
		{
			if (!string.IsNullOrEmpty(pName))
			{
				if (pName.Length > maxNameLength)
				{
					string s = pName.Substring(0, maxNameLength);
					return StringBuilderHelper.GetPathString(s, "...");
				}
				return pName;
			}
			return pName;
		}

	}
}

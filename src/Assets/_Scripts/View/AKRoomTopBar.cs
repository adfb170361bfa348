/*
 * Top bar of a room view. Init wires the menu and shop buttons to dispatch events and finds the
 * network indicator, and it must run before the show or hide methods. ShowNetworkLoading shows the
 * indicator, and AutoHideNetworkLoading rechecks it each second until five seconds have passed.
 */
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace VELLAVO
{
	namespace Views
	{
		public class AKRoomTopBar : UIView
		{
			private GameObject _networkLoading;

			private long _networkStopTimestamp;

			public void Init(AKRoomInfo roomInfo)
			{
				var menuView = this.transform.Find("MenuButton").gameObject.GetComponent<Button>();
				menuView.onClick.AddListener(delegate
				{
					dispatcher.Dispatch("ShowRoomMenu");
				});
				var chargeView = this.transform.Find("ShopButton").gameObject.GetComponent<Button>();
				chargeView.onClick.AddListener(delegate
				{
					dispatcher.Dispatch("ShowRoomShop");
				});
				chargeView.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
				_networkLoading = this.transform.Find("Internet").gameObject;
			}

			public void ShowNetworkLoading()
			{
				// Ticks divided by 10000 gives milliseconds, so adding 5000 sets a deadline five
				// seconds ahead. Each call moves the deadline forward.
				_networkStopTimestamp = (System.DateTime.Now.Ticks / 10000 + 5000);
				_networkLoading.SetActive(true);
				// Invoke uses the method name as a string, so renaming the method breaks this
				// call.
				Invoke("AutoHideNetworkLoading", 1.0f);
			}

			public void HideNetworkLoading()
			{
				_networkLoading.SetActive(false);
			}

			private void AutoHideNetworkLoading()
			{
				// Checks run once a second, so the indicator hides between five and about six
				// seconds after the last show.
				if (System.DateTime.Now.Ticks / 10000 > _networkStopTimestamp)
				{
					_networkLoading.SetActive(false);
				}
				else
				{
					Invoke("AutoHideNetworkLoading", 1.0f);
				}
			}
		}
	}
}

/*
 * Shows one clickable item per payment channel and reuses item instances between calls.
 * SetChannels hides every pooled item, creates new ones only when the list is longer than the
 * pool, then fills and shows the first list.Count items, leaving any extras hidden. Clicking an
 * item plays the click sound, dispatches its channel with LoadChannelGoods, then dispatches
 * HideBankruptChannelChoose, which the mediator uses to disable the dropdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class BankruptcyListview : UIView
    {
        private List<BankruptcyChannelItem> _payChannelList = new List<BankruptcyChannelItem>();
        
        internal void Init()
        {
            
        }

        public void SetChannels(List<Channel> list)
        {
            for (int i = 0; i < _payChannelList.Count; i++)
            {
                _payChannelList[i].Hide();
            }

            // The pool only grows; items are never destroyed.
            while (_payChannelList.Count < list.Count)
            {
                BankruptcyChannelItem channelItem = this.LoadChildWindowSync<BankruptcyChannelItem>("Item_BankruptMerchant");
                channelItem.Init();
                _payChannelList.Add(channelItem);
            }

            for (int i = 0; i < list.Count; i++)
            {
                _payChannelList[i].SetData(list[i]);
                _payChannelList[i].Show();
            }
        }

        public class BankruptcyChannelItem : UIView
        {
            private Button _ckickBtn;
            private Image _channelImg;
            private ApiModel.Channel _channel;

            internal void Init()
            {
                _channelImg = GetChildUIImage("Panel/Image_HighlightIcon");

                _ckickBtn = base.gameObject.GetComponent<Button>();
                if (null != _ckickBtn)
                {
                    _ckickBtn.onClick.AddListener(delegate ()
                    {
                        Manager.SoundManager.Instance().PlayActionSound(Manager.AudioClipType.Common_ClickBtn);
                        dispatcher.Dispatch(ViewEvent.LoadChannelGoods, _channel);
                        dispatcher.Dispatch(ViewEvent.HideBankruptChannelChoose);
                    });
                }
            }

            /// <summary>
            /// Shows the channel's selected-state icon at native size; a null channel or missing
            /// image leaves the previous sprite in place.
            /// </summary>
            public void SetData(ApiModel.Channel channel)
            {
                _channel = channel;
                if (_channel != null && _channelImg != null)
                {
                    _channelImg.sprite = BaseShopMediator.GetSelectedIcon(_channel._channelName);
                    _channelImg.SetNativeSize();
                }
            }
        }
    }
}

/*
 * Fills the chat popup's content area with one of two panels: a pool of quick-phrase items or a
 * lazily loaded emoji grid. RoomChatView calls SetChatType when its tab changes. That call records
 * the type, builds the phrase items on first use from the localized quotations, and toggles the
 * two panels so only one is visible. The phrase items and the emoji part are loaded synchronously
 * as child windows and kept for reuse until ClearAllChild or OnDestroy removes them.
 */
using System.Collections.Generic;
using VELLAVO.Manager;
using UnityEngine;

namespace VELLAVO.Views {

    public class RoomChatListview : UIView {

        // 快捷语列表
        private List<string> QuickChatQuotationList;
        // 当前聊天类型
        private ChatType _curChatType;

        // -- 快捷语列表
        private List<QuickChatItem> _quickChatList;

        // -- 表情
        private ExpressionPart _expressPart;

        /// <summary>
        /// Loads the eleven localized quotations once, so their order fixes each phrase's index and
        /// id.
        /// </summary>
        public RoomChatListview() {
            List<string> QuickChatList = new List<string>();
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_1"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_2"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_3"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_4"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_5"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_6"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_7"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_8"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_9"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_10"));
            QuickChatList.Add(LocalizationManager.Instance().GetLocalizationText("QuickChat_Quotation_11"));
            QuickChatQuotationList = QuickChatList;

            _quickChatList = new List<QuickChatItem>();
        }

        /// <summary>
        /// _curChatType is set before SetQuickChatData runs, because that method only shows new
        /// items while the type is QuickQuotations.
        /// </summary>
        public void SetChatType(ChatType type) {
            _curChatType = type;
            if (type == ChatType.QuickQuotations) {
                // Phrase items are built only while the pool is empty; later switches just
                // reactivate them.
                if (_quickChatList == null || (_quickChatList != null && _quickChatList.Count <= 0)) {
                    SetQuickChatData(QuickChatQuotationList);
                }
                for (int i = 0; i < _quickChatList.Count; i++) {
                    _quickChatList[i].gameObject.SetActive(true);
                }
                ShowExpression(false);
            } else if (type == ChatType.Expression) {
                ShowExpression(true);
                for (int i = 0; i < _quickChatList.Count; i++) {
                    _quickChatList[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 创建快捷语
        /// </summary>
        /// <param name="quickChatInfos"></param>
        public void SetQuickChatData(List<string> quickChatInfos) {
            // The pool works in three steps: all items are hidden, the pool grows only until it
            // matches the list, and only the first quickChatInfos.Count items get data and are
            // shown. For example, a pool of 11 given 5 phrases keeps items 5 to 10 hidden.
            for (int i = 0; i < _quickChatList.Count; i++) {
                _quickChatList[i].gameObject.SetActive(false);
            }
            while (_quickChatList.Count < quickChatInfos.Count) {
                QuickChatItem item = LoadChildWindowSync<QuickChatItem>(CustomWindowName.Communication_Quicklanguage);
                item.Init();
                _quickChatList.Add(item);
            }
            for (int i = 0; i < quickChatInfos.Count; i++) {
                // The list position becomes the item's local id.
                _quickChatList[i].SetData(quickChatInfos[i], i);
                if (_curChatType == ChatType.QuickQuotations) {
                    _quickChatList[i].Show();
                }
            }
        }
        /// <summary>
        /// 表情显示
        /// </summary>
        public void ShowExpression(bool status) {
            // The emoji part is loaded and initialised once, then only toggled.
            if (null == _expressPart) {
                _expressPart = LoadChildWindowSync<ExpressionPart>(CustomWindowName.Communication_ExpressionList);
                _expressPart.Init();
            }
            _expressPart.gameObject.SetActive(status);
        }

        /// <summary>
        /// 清理掉所有子节点。
        /// </summary>
        public void ClearAllChild() {
            foreach (var item in _quickChatList) {
                GameObject.Destroy(item.gameObject);
            }
            _quickChatList.Clear();

            // Nulling the field lets a later ShowExpression load a fresh emoji part.
            if (null != _expressPart) {
                GameObject.Destroy(_expressPart.gameObject);
                _expressPart = null;
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            ClearAllChild();
        }
    }
}

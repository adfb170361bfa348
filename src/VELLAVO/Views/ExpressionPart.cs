/*
 * Turns each child of this object into an emoji button. Init gathers the Button components by
 * 1-based child path, then InitClick wires each one to hide the chat popup and dispatch its own
 * emoji id.
 */
using System.Collections.Generic;
using VELLAVO.Manager;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views {
    public class ExpressionPart : UIView {

        // -- 存放表情
        private List<Button> _expressionBtnList = new List<Button>();

        internal void Init() {
            // -- 存放表情 
            int childCount = this.transform.childCount;
            // The children are looked up by consecutive numbers starting at 1, and an object with
            // no Button is left out of the list.
            for (int i = 0; i < childCount; i++) {
                string path = Utils.StringBuilderHelper.GetPathString("Expression", (i + 1).ToString());
                Button btn = this.transform.Find(path).gameObject.GetComponent<Button>();
                if (null != btn) {
                    _expressionBtnList.Add(btn);
                }
            }
            InitClick();
        }

        private void InitClick() {
            for (int i = 0; i < _expressionBtnList.Count; i++) {
                string btnName = _expressionBtnList[i].name;
                string index = btnName.Replace("Expression", "");
                // The id is built from the digits left after removing "Expression" from the
                // button's own name, and each lambda captures its own copy.
                string expressionId = Utils.StringBuilderHelper.GetPathString("Emoji_", index);
                _expressionBtnList[i].onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    dispatcher.Dispatch(ViewEvent.HideRoomChat);
                    dispatcher.Dispatch(ViewEvent.SendRoomEmoji, expressionId);
                });
            }
        }
    }
}

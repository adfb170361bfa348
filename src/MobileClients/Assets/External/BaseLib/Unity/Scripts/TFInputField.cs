/*
 * An InputField that hands text editing to a native Android dialog. A click ends Unity's own
 * editing, raises onClick and asks the current Android activity to open a dialog. The call passes
 * this object's name and the names of the two methods the native side reports back to.
 * OnGetTextCallback then stores the returned text and raises onConfirm, OnHideSelf raises onCanel,
 * and destroying the component asks the activity to close the dialog.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
namespace VELLAVO.Common
{
    public class TFInputField : InputField
    {
        /// <summary>
        /// Sent to the native dialog as the last argument, as a string, so the default is sent as
        /// "-1".
        /// </summary>
        public int CharacterSpacingMarkMax = -1;

        #region 事件
        /// <summary>
        /// 取消编辑框
        /// Cancel a editbox
        /// </summary>
        public delegate void CanelDelegate();

        /// <summary>
        /// 选择事件
        /// </summary>
        public delegate void VoidDelegate(GameObject go);

        /// <summary>
        /// Choice event
        /// </summary>
        public VoidDelegate onClick;


        public CanelDelegate onCanel;

        /// <summary>
        /// 确认编辑框有效字符串
        /// Confirm a valid string which from editbox
        /// </summary>
        public delegate void EndEditDelegate(string inputText);

        /// <summary>
        /// 确认结束之后处理 
        /// Treatment after determining end
        /// </summary>
        public EndEditDelegate onConfirm;


        #endregion


        #region 编辑框相关接口

        /// <summary>
        /// Android调用
        /// Call Android api
        /// </summary>
        void javaCallOpenEditBox()
        {
            Debug.Log("javaCallOpenEditBox");
            string text = this.text;
            string type = "0";
            // Keyboard codes by content type: Standard and Autocorrected give "0", EmailAddress
            // "1", IntegerNumber "2" and DecimalNumber "5"; any other content type keeps the
            // initial "0".
            if (this.contentType == ContentType.Standard || contentType == ContentType.Autocorrected)
            {
                type = "0";//文字类型
            }
            else if (contentType == ContentType.EmailAddress)
            {
                type = "1";
            }
            else if (contentType == ContentType.IntegerNumber)
            {
                type = "2";
            }
            else if (contentType == ContentType.DecimalNumber)
            {
                type = "5";
            }

            string[] callbackParam =
            {
            // callbackname
            this.gameObject.name,
            // 用户取消  
            "OnHideSelf",
            // 返回消息  
            "OnGetTextCallback",
            // 文字类型
            text,
            // 键盘类型
            type,
            CharacterSpacingMarkMax.ToString()
        };

            #region
            // 获取Android项目中的activity
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // A string[] converts to the object[] params parameter of Call, so the six strings
            // arrive as six separate arguments in array order, not as one array.
            jo.Call("StartEditBoxDialog", callbackParam);
            #endregion
        }

        public void javaCallHideView()
        {
            Debug.Log("javaCallHideView");
            string[] callbackParam =
            {
            // callbackname
            this.gameObject.name
        };

            #region
            // 获取Android项目中的activity
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // Same conversion as in the open call: the object name is the single argument.
            jo.Call("HideEditBoxDialog", callbackParam);
            #endregion
        }


        #endregion


        #region 系统回调 (System callback)
        protected override void Start()
        {

            base.Start();
            // The field is left non-interactable; editing goes through OnPointerClick and the
            // native dialog.
            this.interactable = false;
        }
        protected override void OnDestroy()
        {
            // Asks the activity to close any dialog opened for this object's name before the base
            // cleanup runs.
            javaCallHideView();
            base.OnDestroy();
        }

        /// <summary>
        /// 当点击这个InputField 按钮的时候 将会触发的方法 调用外部的VoidDelegate 委托  这样的话我们可以自定义这个响应方法。
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerClick(PointerEventData eventData)
        {
            // base.OnPointerClick is never called, so a click does not start Unity's own editing.
            // DeactivateInputField ends any editing that is active before onClick runs and the
            // native dialog opens.
            DeactivateInputField();
            Debug.Log("TFInputField OnPointerClick");
            if (onClick != null)
                onClick(this.gameObject);
            javaCallOpenEditBox();
        }

        public void OnHideSelf(string text)
        {
            // The text argument is only logged; onCanel receives no value.
            Debug.LogFormat("TFInputField:OnHideSelf {0}", text);
            if (onCanel != null)
                onCanel();
        }

        /// <summary>
        /// 被java调用,获取输入完毕的字符串
        /// </summary>
        public void OnGetTextCallback(string returnText)
        {
            Debug.LogFormat("TFInputField:OnGetTextCallback {0}", returnText);
            // The text is set before onConfirm runs, so handlers that read the field's text see
            // the returned value.
            this.text = returnText;
            if (onConfirm != null)
                onConfirm(returnText);
        }

        public void OnEditInitComplete(string returnText)
        {
            // Only logs; no state changes.
            Debug.LogFormat("TFInputField:OnEditInitComplete {0}", returnText);
        }
        #endregion
    }
}

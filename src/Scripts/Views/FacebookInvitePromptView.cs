/*
 * Shows a prompt whose close button fades it out and whose main button, when no Facebook login is
 * active, hooks this view's handlers onto FBUtils and starts a login. Once the player's own info
 * arrives, it dispatches FriendLoginSuccess and closes.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    class FacebookInvitePromptView : UIView
    {
        internal void Init()
        {
            InitClick();
        }

        private void InitClick()
        {
            GetChildUIButton("Panel/CloseBtn").onClick.AddListener(() =>
            {
                FadeOut();
            });

            GetChildUIButton("Panel/Button").onClick.AddListener(() =>
            {
                if (false == FBUtils.CheckIsLogin())
                {
                    // The handlers are set before FBLogin so the login results reach this view. If
                    // a login is already active, the click does nothing.
                    FBUtils.FBLoginSucced = FBLoginSuccess;
                    FBUtils.FBLoginFaild = FBLoginFaild;
                    FBUtils.FBGotMyInfo = FBGotMyInfo;
                    FBUtils.FBLogin();
                }
            });
        }

        private void FBLoginSuccess()
        {
            Debug.Log("FacebookInvitePromptView FBLoginSuccess");
        }

        private void FBGotMyInfo(string info)
        {
            Debug.Log("FacebookInvitePromptView FBGotMyInfo");
            dispatcher.Dispatch("FriendLoginSuccess");
            FadeOut();
        }

        /// <summary>
        /// Every error code is only logged as an error in either branch, and the prompt stays open.
        /// </summary>
        private void FBLoginFaild(int errCode)
        {
            Debug.Log("FacebookInvitePromptView FBLoginFaild");
            //界面不会显示，不会接受处理错误码
            if (101 == errCode || 103 == errCode || 104 == errCode || 105 == errCode || 106 == errCode || 107 == errCode || 108 == errCode || 109 == errCode)
            {
                Debug.LogError("FB Loginfailed. errCode: " + errCode);
            }
            else
            {
                Debug.LogError("FB Loginfailed. errCode: " + errCode);
            }
        }
    }
}

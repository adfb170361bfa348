/*
 * A full-screen loading view that looks up its cancel button once in Awake. Cancel and Ready both
 * just hide the view, and the cancel button can be switched off on its own.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    // 切场景/登录时盖在最上层的加载界面
    public class SceneLoadingView : UIView
    {
        private GameObject _cancelButton;

        protected override void Awake()
        {
            base.Awake();
            _cancelButton = GetChildGameObject("Button_Cancel");
        }

        public void HideCancelButton()
        {
            if (_cancelButton != null)
            {
                _cancelButton.SetActive(false);
            }
        }

        // 加载被取消
        public void Cancel()
        {
            Hide();
        }

        // 场景已准备好
        public void Ready()
        {
            Hide();
        }
    }
}

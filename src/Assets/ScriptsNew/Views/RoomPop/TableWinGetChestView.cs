/*
 * Shows the chest-won notice on the table. Init caches the icon and Animation and hides the view,
 * and UpdateInfo picks the icon by chest type. FadeIn plays the animation and starts a two-second
 * timer that fades out and dispatches PlayChestReactionAnim.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Basement;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 牌桌上赢得宝箱的提示动画，结束后宝箱入口按钮做一次反馈动画
    public class TableWinGetChestView : UIBaseView
    {
        private const float C_SHOW_TIME = 2f;

        private Image _chestIcon;
        private Animation _anim;

        public void Init()
        {
            _chestIcon = GetChildUIImage("Icon");
            _anim = GetComponent<Animation>();
            gameObject.SetActive(false);
        }

        public void UpdateInfo(ChestTypeParam param)
        {
            if (null != param && null != _chestIcon)
            {
                _chestIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(ChestRewardView.GetChestIconName(param._type));
            }
        }

        public override void FadeIn()
        {
            base.FadeIn();
            if (null != _anim)
            {
                _anim.Play();
            }
            // Stopping earlier coroutines first means a repeated FadeIn restarts the two-second
            // countdown instead of running two hides.
            StopAllCoroutines();
            StartCoroutine(DelayHide());
        }

        private IEnumerator DelayHide()
        {
            yield return Yielders.GetWaitForSeconds(C_SHOW_TIME);
            FadeOut();
            if (null != Dispatcher)
            {
                Dispatcher.Dispatch("PlayChestReactionAnim");
            }
        }
    }
}

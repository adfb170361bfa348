namespace VELLAVO.Views
{
    //揭示界面的状态类型
    public enum EBoxStageAnimationType
    {
        /// <summary>
        /// None is 0, so an unset stage means no animation.
        /// </summary>
        None, //无动画显示

        IntroPopup, //介绍部分显示

        BoxPopup, //弹出宝箱

        BoxBomb, //宝箱爆炸

        FingerClick, //手指点击的动画
    }
}

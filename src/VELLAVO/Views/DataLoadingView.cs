namespace VELLAVO.Views
{
    // 等待数据的加载圈 (UIView.ShowDataLoading 加载的 "DataLoadingView" 预制)
    public class DataLoadingView : UIView
    {
        // 断线重连或收到 "HideDataLoading" 时关闭自身
        public override void HideDataLoading(bool isStrongTurn = false)
        {
            // Base handling runs first, then this loading view hides itself.
            base.HideDataLoading(isStrongTurn);
            Hide();
        }
    }
}

/*
 * Names the feedback-screen events.
 */
namespace VELLAVO.CtrlEvent
{
    public static class FeedbackEvent
    {
        /// <summary>
        /// The value is QuickGetAnswer, not PlayerFeedback, and keys match on the value.
        /// </summary>
        public const string PlayerFeedback =
            "QuickGetAnswer";

        public const string ShowBigPicture = "ShowBigPicture"; //反馈大厅，表示预览大图

        public const string FeedbackReply = "FeedbackReply";
    }
}

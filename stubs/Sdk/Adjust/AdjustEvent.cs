// Stand-in for the Adjust SDK's tracked event.
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        private readonly string _eventToken;

        public AdjustEvent(string eventToken)
        {
            _eventToken = eventToken;
        }
    }
}

// Stand-in for Firebase Messaging's message.
namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public string From { get; set; }

        public string MessageId { get; set; }
    }
}

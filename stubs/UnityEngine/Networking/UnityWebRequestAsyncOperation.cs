// Stand-in for Unity's UnityWebRequestAsyncOperation: done when its request's response has arrived.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
        public override float progress => isDone ? 1f : 0f;
    }
}

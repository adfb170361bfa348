// Stand-in for Unity's Animator: holds its controller; no state machine runs.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }
}

// Stand-in for Unity's Animator: holds its controller and the state last played; no state machine runs.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The state last asked for by Play or CrossFade.</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { CurrentState = stateName; }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }

        public AnimationClip[] animationClips { get; } = new AnimationClip[0];
    }
}

// Stand-in for DOTween's Tweener: a tween that moves one value (see Core/TweenerCore for the value itself).
namespace DG.Tweening
{
    /// <summary>
    /// Tweeners start at OutQuad here, whatever DOTween.defaultEaseType is set to.
    /// </summary>
    public abstract class Tweener : Tween
    {
        internal bool _isRelative;

        // DOTween's default ease for tweeners; sequences default to Linear.
        internal Tweener() { _ease = Ease.OutQuad; }

        /// <summary>Turns the tween into a FROM tween: the target jumps to the end value now and moves back to where it was.</summary>
        internal abstract void MakeFrom(bool isRelative);
    }
}

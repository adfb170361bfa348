// Stand-in for DOTween's TweenCallback: the delegate of every tween callback.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

// Stand-in for DOTween's QuaternionOptions: names the kind of a quaternion tween in TweenerCore's type; no option is used.
namespace DG.Tweening.Plugins.Options
{
    public struct QuaternionOptions
    {
    }
}

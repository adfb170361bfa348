// Stand-in for DOTween's VectorOptions: names the kind of a vector tween in TweenerCore's type; no option is used.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}

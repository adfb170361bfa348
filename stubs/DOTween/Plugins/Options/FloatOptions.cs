// Stand-in for DOTween's FloatOptions: names the kind of a float tween in TweenerCore's type; no option is used.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }
}

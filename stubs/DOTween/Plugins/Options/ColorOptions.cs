// Stand-in for DOTween's ColorOptions: names the kind of a color tween in TweenerCore's type; no option is used.
namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions
    {
    }
}

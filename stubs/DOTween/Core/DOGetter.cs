// Stand-in for DOTween's DOGetter and DOSetter: how a generic tween reads and writes its value.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

// Stand-in for DOTween's RotateMode: how DORotate reaches its end angles.
namespace DG.Tweening
{
    public enum RotateMode
    {
        /// <summary>The shortest way, never beyond 360 degrees.</summary>
        Fast,
        /// <summary>The exact angles given, beyond 360 degrees if asked.</summary>
        FastBeyond360
    }
}

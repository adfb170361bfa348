/*
 * Holds the start and end scale that AKChipFlyingAnim reads. Both default to 1, which means no
 * size change.
 */
using UnityEngine;

/// <summary>
/// 挂在贝塞尔控制点上：筹码飞向该方向时的缩放
/// </summary>
public class AkChipFilyingScaleParameter : MonoBehaviour
{
    public float _startScale = 1f;
    public float _endScale = 1f;
}

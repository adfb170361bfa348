/*
 * Animates chips flying from a seat to a target along a Bezier path through a control point. Play
 * builds the path once, starting from the "PosCoin" child or from this object, and then starts one
 * coroutine per chip, each delayed a little more than the one before. Each coroutine takes a chip
 * from GameObjectPool under this transform, moves and scales it over C_FLY_TIME and returns it to
 * the pool.
 */
using System.Collections;
using UnityEngine;
using VELLAVO.Utils;

/// <summary>
/// 结算时筹码从本座位沿贝塞尔曲线飞向目标座位
/// </summary>
public class AKChipFlyingAnim : MonoBehaviour
{
    private const string C_RES_CHIP = "FlyingChip";
    private const string C_PATH_START = "PosCoin";
    private const float C_FLY_TIME = 0.6f;
    private const float C_CHIP_INTERVAL = 0.05f;
    private const int C_BEZIER_SEGMENTS = 20;

    /// <summary>
    /// 播放飞筹码
    /// </summary>
    /// <param name="pTargetPos">目标位置</param>
    /// <param name="pBezierPos">贝塞尔控制点</param>
    /// <param name="pScaleParam">缩放参数，可为空</param>
    /// <param name="pChipCount">筹码个数</param>
    public void Play(Vector3 pTargetPos, Vector3 pBezierPos, AkChipFilyingScaleParameter pScaleParam, int pChipCount)
    {
        // Coroutines cannot start on an inactive object, so the whole call is skipped.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        Transform tfStart = transform.Find(C_PATH_START);
        Vector3 startPos = null != tfStart ? tfStart.position : transform.position;
        Vector3[] path = BezierUtils.GetBeizerList(startPos, pBezierPos, pTargetPos, C_BEZIER_SEGMENTS);
        // A null scale parameter means scale 1 at both ends, so chip size does not change.
        float startScale = null != pScaleParam ? pScaleParam._startScale : 1f;
        float endScale = null != pScaleParam ? pScaleParam._endScale : 1f;
        // Example: 5 chips start after 0, 0.05, 0.1, 0.15 and 0.2 s. A count of zero or less
        // starts none.
        for (int i = 0; i < pChipCount; i++)
        {
            StartCoroutine(FlyChip(startPos, path, startScale, endScale, i * C_CHIP_INTERVAL));
        }
    }

    private IEnumerator FlyChip(Vector3 startPos, Vector3[] path, float startScale, float endScale, float delay)
    {
        if (delay > 0)
        {
            yield return Yielders.GetWaitForSeconds(delay);
        }
        // The chip is taken from the pool only after the delay, so waiting chips are not yet
        // visible.
        GameObject chip = GameObjectPool.CreateChildObj(C_RES_CHIP, transform);
        if (null == chip)
        {
            yield break;
        }
        chip.SetActive(true);
        chip.transform.position = startPos;
        float passed = 0f;
        while (passed < C_FLY_TIME)
        {
            passed += Time.deltaTime;
            float t = Mathf.Clamp01(passed / C_FLY_TIME);
            // The chip steps between precomputed points instead of interpolating. With N points it
            // is at index (int)(t*(N-1)), and Min keeps t of 1 on the last point.
            int idx = Mathf.Min(path.Length - 1, (int)(t * (path.Length - 1)));
            chip.transform.position = path[idx];
            // Scale moves linearly with the same t, from startScale to endScale.
            chip.transform.localScale = Vector3.one * Mathf.Lerp(startScale, endScale, t);
            yield return null;
        }
        GameObjectPool.Free(C_RES_CHIP, chip);
    }
}

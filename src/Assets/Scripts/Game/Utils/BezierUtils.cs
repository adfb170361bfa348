using UnityEngine;

/// <summary>
/// 贝塞尔曲线工具
/// </summary>
public class BezierUtils
{
    /// <summary>    
    /// 计算二阶贝塞尔曲线指定参数t位置的坐标位置    
    /// </summary>    
    /// <param name=”t”>参数t</param>>    
    /// <param name=”p0”>起使点位置</param>    
    /// <param name=”p1”>控制点位置</param>    
    /// <param name=”p2”>结束点位置</param>    
    private static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        // This evaluates the quadratic curve u²·p0 + 2ut·p1 + t²·p2, where u = 1 − t. For t = 0.5
        // that gives 0.25·p0 + 0.5·p1 + 0.25·p2.
        float u = 1 - t;
        float tt = t * t;

        return u * u * p0 + 2 * u * t * p1 + tt * p2;
    }

    /// <summary>    
    /// 将二阶贝塞尔曲线分割成n段折线后计算出每段折线的终点坐标位置    
    /// </summary>    
    /// <param name="startPoint">起使点位置</param>    
    /// <param name="controlPoint">控制点位置</param>    
    /// <param name="endPoint">结束点位置</param>    
    /// <param name="segmentNum">分段数</param>    
    public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint,
        Vector3 endPoint, int segmentNum)
    {
        Vector3[] path = new Vector3[segmentNum];
        // The loop starts at 1, so startPoint is excluded and the last entry is exactly endPoint.
        // For example, segmentNum 4 samples t = 0.25, 0.5, 0.75 and 1. A segmentNum of 0 returns
        // an empty array.
        for (int i = 1; i <= segmentNum; i++)
        {
            Vector3 point = CalculateCubicBezierPoint(i / (float)segmentNum,
                startPoint, controlPoint, endPoint);
            path[i - 1] = point;
        }

        return path;
    }
}

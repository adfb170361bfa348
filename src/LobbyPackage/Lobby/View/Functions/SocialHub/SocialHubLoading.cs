/*
 * Spins the Loading1 image about the world back axis at rotateSpeed degrees per second, stepping
 * in FixedUpdate. It repeats a cycle of rotateTimeForPasue seconds of turning followed by
 * pasueTime seconds of standing still, and disabling the object restarts the cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialHubLoading : MonoBehaviour
{
    // 转动的图片
    Image _loadingImage;
    // 频闭，公共计时器
    float _rotateTime = 0;
    // 转动速度
    public float rotateSpeed;
    // 暂停转动前计时
    public float rotateTimeForPasue;
    // 暂停转动时计时
    public float pasueTime;

    void Awake()
    {
        Transform loadingTf = transform.Find("Loading1");
        if (loadingTf != null)
            _loadingImage = loadingTf.GetComponent<Image>();
    }

    void OnDisable()
    {
        _rotateTime = 0;
    }

    void FixedUpdate()
    {
        _rotateTime += Time.fixedDeltaTime;
        if (_rotateTime >= rotateTimeForPasue)
        {
            if (_rotateTime >= (rotateTimeForPasue + pasueTime))
            {
                // Example: with 2 and 1, it turns from 0 to 2 s, holds from 2 to 3 s, then resets
                // and turns again in that same step.
                _rotateTime = 0;
            }
            else
            {
                return;
            }
        }
        if (_loadingImage != null)
        {
            _loadingImage.transform.Rotate(Vector3.back * Time.fixedDeltaTime * rotateSpeed, Space.World);
        }
    }
}

/*
 * Starts animations on a given Transform and returns their length in seconds, so callers can time
 * the work that follows. The two Spine methods use the SkeletonGraphic on that Transform. One
 * plays a frame range on a chosen track. The other reinitializes the graphic with a starting
 * animation and can jump it to its last frame. PlayAnimation drives a legacy Animation component
 * instead. Each returns 0 when the Transform, component or clip is missing, and the Spine methods
 * rename the Transform to the animation name.
 */
using DG.Tweening;
using UnityEngine;
using Spine;
using Spine.Unity;

public class CommonAnimManagerHelper
{
    #region 单例
    private static readonly CommonAnimManagerHelper _Instance = new CommonAnimManagerHelper();
    public static CommonAnimManagerHelper Instance
    {
        get
        {
            return _Instance;
        }
    }
    #endregion


   
  

    /// <summary>
    /// Spine播放部分动画
    /// </summary>
    /// <returns></returns>
    public static float PlaySpinePartAni(string aniName, Transform tfAni, float startFrame, float endFrame, bool isLoop = true, int trackIndex = 0)
    {
        if (null == tfAni)
        {
            Debug.LogError("CommonTool:PlaySpineAni,tfAni is null");
            return 0.0f;
        }
        tfAni.name = aniName;
        SkeletonGraphic anim = tfAni.GetComponent<SkeletonGraphic>();
        if (null == anim)
        {
            Debug.LogError("CommonTool:PlaySpineAni,anim is null");
            return 0.0f;
        }

        var trackEntry = anim.AnimationState.SetAnimation(trackIndex, aniName, isLoop);
        // Frame numbers are divided by 30, so they are read at 30 per second: startFrame 15 and
        // endFrame 45 give 0.5 to 1.5 seconds, and the method returns 1.0.
        trackEntry.AnimationStart = (startFrame / 30);
        trackEntry.AnimationEnd = (endFrame / 30);
        return trackEntry.AnimationEnd - trackEntry.AnimationStart; //返回实际时长
    }

    /// <summary>
    /// 播放spine动画
    /// </summary>
    /// <param name="aniName"></param>
    /// <param name="tfAni"></param>
    /// <param name="isLoop"></param>
    /// <param name="onCompleteCallback"></param>
    /// <param name="isFlipX"></param>
    /// <param name="isPlayAni">isPlayAni为false时数据还原到动画末尾（直接显示动画尾帧数据）</param>
    /// <returns></returns>
    public static float PlaySpineAni(string aniName, Transform tfAni, bool isLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallback = null
        , bool isFlipX = false, bool isPlayAni = true)
    {
        if (null == tfAni)
        {
            Debug.LogError("CommonTool:PlaySpineAni,tfAni is null");
            return 0.0f;
        }
        tfAni.name = aniName;
        SkeletonGraphic anim = tfAni.GetComponent<SkeletonGraphic>();
        if (null == anim)
        {
            Debug.LogError("CommonTool:PlaySpineAni,anim is null");
            return 0.0f;
        }
        anim.initialFlipX = isFlipX;
        anim.startingAnimation = aniName;
        anim.startingLoop = isLoop;
        // Passing true rebuilds the skeleton and animation state from the starting animation set
        // above, so the Complete handler is attached afterwards, to the new state.
        anim.Initialize(true);
        if (null != onCompleteCallback)
        {
            anim.AnimationState.Complete += onCompleteCallback;
        }

        var skeletonDataAsset = anim.skeletonDataAsset;
        if (null == skeletonDataAsset)
        {
            // The animation is already running at this point; only the returned duration falls
            // back to 0.
            return 0.0f;
        }
        var animation = skeletonDataAsset.GetSkeletonData(false).FindAnimation(aniName);
        if (null == animation)
        {
            return 0.0f;
        }

        // Initialize puts the starting animation on track 0, so setting that track's time to the
        // full duration makes the next update pose the skeleton at its last frame instead of
        // playing it through.
        if(!isPlayAni)
        {
            var trackEntry = anim.AnimationState.GetCurrent(0);
            if(null != trackEntry)
            {
                trackEntry.TrackTime = animation.duration;
            }
        }

        return animation.duration;
    }

    /// <summary>
    /// 播放Animation
    /// </summary>
    /// <param name="aniName"></param>
    /// <param name="tfAni"></param>
    public static float PlayAnimation(Transform tfAni,string aniName="")
    {
        if (null == tfAni)
        {
           
            return 0.0f;
        }
        UnityEngine.Animation anim = tfAni.GetComponent<UnityEngine.Animation>();
        if (null == anim)
        {
          
            return 0.0f;
        }
        float duration = 0;
        if (anim.isPlaying)
        {
            // Stopping first rewinds whatever was playing, so the following Play starts from the
            // beginning.
            anim.Stop();
        }
        if(string.IsNullOrEmpty(aniName))
        {
            // An empty name plays the component's default clip and reports that clip's length.
            duration = anim.clip.length;
            anim.Play();
        }
        else
        {
            var aniClip = anim.GetClip(aniName);
            if (null == aniClip)
            {
                // A name with no matching clip leaves the component stopped and returns 0.
                return 0.0f;
            }
            duration = aniClip.length;
            anim.Play(aniName);
        }
        return duration;
      
    }

  
}

/*
 * Shows and hides a UI element by driving its anchored position, local scale and CanvasGroup alpha
 * along one shared AnimationCurve over _animDurationTime seconds. ShowAnimation and HideAnimation
 * each start a coroutine and return a CoroutineSynTask that finishes when that run ends. Starting
 * one direction stops the other and finishes its pending task. The coroutine handles double as
 * busy flags, so a repeat call in the same direction returns null instead of restarting. Each
 * property animates only when its config is enabled, and alpha also needs a CanvasGroup on the
 * object.
 */
using System.Collections;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Common
{
    public class UICurveAnimation : UIAnimation
    {
        [SerializeField]
        public MovementConfig _movementConfig;
        /// <summary>
        /// Cached in Awake and used for both the position and the scale writes in the loops.
        /// </summary>
        private RectTransform rectTrans;

        [SerializeField]
        public ScaleConfig _scaleConfig;

        [SerializeField]
        public AlphaConfig _alphaConfig;
        /// <summary>
        /// Null when the object has no CanvasGroup; every alpha step checks for this.
        /// </summary>
        private CanvasGroup canvasGroup;

        //动画曲线
        public AnimationCurve _animationCurve;
        //动画持续时间
        public float _animDurationTime;

        /// <summary>
        /// Show-minus-hide deltas, recomputed at the start of each run and multiplied by the curve
        /// value every frame.
        /// </summary>
        private Vector3 moveTotalDistance;
        private Vector3 scaleTotalDistance;
        private float alphaTotalDistance;

        /// <summary>
        /// Non-null while the matching coroutine is running; each coroutine clears its own handle
        /// when it completes.
        /// </summary>
        private Coroutine _fadeInCoroutine;
        private Coroutine _fadeOutCoroutine;
        /// <summary>
        /// Kept so the opposite direction can finish this task when it cancels the run.
        /// </summary>
        private CoroutineSynTask _fadeInTask;
        private CoroutineSynTask _fadeOutTask;

        private void Awake()
        {
            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            rectTrans = gameObject.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Returns null when the object cannot become active in the hierarchy or a show is already
        /// running; otherwise returns a new task.
        /// </summary>
        public override CoroutineSynTask ShowAnimation(float delayTime = 0)
        {
            // Unity halts coroutines when their object is deactivated, so a handle left from that
            // case is stale; clearing it lets a new show start.
            if (this.gameObject.activeInHierarchy == false && _fadeInCoroutine != null)
            {
                StopCoroutine(_fadeInCoroutine);
                _fadeInCoroutine = null;
            }

            this.gameObject.SetActive(true);

            // SetActive(true) leaves the object inactive in the hierarchy while a parent is
            // inactive, and no coroutine can run then.
            if (this.gameObject.activeInHierarchy == false)
            {
                return null;
            }

            // Interrupting a hide finishes its task, so anything waiting on the hide is released.
            if (_fadeOutCoroutine != null)
            {
                StopCoroutine(_fadeOutCoroutine);
                _fadeOutCoroutine = null;
                _fadeOutTask.Finish();
            }

            CoroutineSynTask task = null;
            // A show already in progress keeps running, and this caller gets null rather than that
            // run's task.
            if (_fadeInCoroutine == null)
            {
                task = CoroutineSynTask.Create();
                _fadeInTask = task;
                _fadeInCoroutine = StartCoroutine(RunShowComboAnimation(task, delayTime));
            }

            return task;
        }
        /// <summary>
        /// Mirrors ShowAnimation. On an inactive object it only drops any stale hide handle and
        /// returns null, without animating.
        /// </summary>
        public override CoroutineSynTask HideAnimation(float delayTime = 0, bool isNeedDestroy = false)
        {
            if (this.gameObject.activeInHierarchy == false)
            {
                if (_fadeOutCoroutine != null)
                {
                    StopCoroutine(_fadeOutCoroutine);
                    _fadeOutCoroutine = null;
                }

                return null;
            }

            // Cancels an in-progress show and releases its waiters before the hide begins.
            if (_fadeInCoroutine != null)
            {
                StopCoroutine(_fadeInCoroutine);
                _fadeInCoroutine = null;
                _fadeInTask.Finish();
            }

            CoroutineSynTask task = null;
            // A hide already running is left alone, and the caller gets null.
            if (_fadeOutCoroutine == null)
            {
                task = CoroutineSynTask.Create();
                _fadeOutTask = task;
                _fadeOutCoroutine = StartCoroutine(RunHideComboAnimation(task, delayTime, isNeedDestroy));
            }

            return task;
        }
        /// <summary>
        /// Reports only the curve duration; a delay passed to Show or Hide is not included.
        /// </summary>
        public override float GetDurationTime()
        {
            return _animDurationTime;
        }

        private IEnumerator RunShowComboAnimation(CoroutineSynTask task, float delayTime)
        {
            // Enabled properties are snapped to their hide values before the delay, so the element
            // stays in its hidden pose while it waits.
            if (_movementConfig.enable)
            {
                rectTrans.anchoredPosition = _movementConfig.hidePos;
                moveTotalDistance = _movementConfig.showPos - _movementConfig.hidePos;
            }

            if (_scaleConfig.enable)
            {
                this.transform.localScale = _scaleConfig.hideSize;
                scaleTotalDistance = _scaleConfig.showSize - _scaleConfig.hideSize;
            }

            if ((canvasGroup != null) && _alphaConfig.enable)
            {
                canvasGroup.alpha = _alphaConfig.hideAlpha;
                alphaTotalDistance = _alphaConfig.showAlpha - _alphaConfig.hideAlpha;
            }

            if (delayTime > 0)
            {
                yield return Yielders.GetWaitForSeconds(delayTime);
            }

            // Progress x is elapsed scaled time divided by duration. With a duration of 0.5 s,
            // 0.25 s in gives x = 0.5, and each property becomes hide + delta * curve(0.5). The
            // frame where x first reaches 1 is still written, so the final pose is the curve's
            // value at x >= 1. A timeScale of 0 stops progress.
            float startTime = Time.time;
            float animCurveX = 0;
            float animCurveY = 0;
            while (animCurveX < 1)
            {
                animCurveX = (Time.time - startTime) / _animDurationTime;
                animCurveY = _animationCurve.Evaluate(animCurveX);

                // anchoredPosition is a Vector2, so the z of the Vector3 result is dropped.
                if(_movementConfig.enable)
                rectTrans.anchoredPosition = _movementConfig.hidePos + moveTotalDistance * animCurveY;

                if ((canvasGroup != null) && _alphaConfig.enable)
                {
                    canvasGroup.alpha = _alphaConfig.hideAlpha + alphaTotalDistance * animCurveY;
                }

                if (_scaleConfig.enable)
                {
                    rectTrans.localScale = _scaleConfig.hideSize + scaleTotalDistance * animCurveY;
                }

                yield return null;
            }

            // Clearing the handle lets the next ShowAnimation start a fresh run.
            task.Finish();
            _fadeInCoroutine = null;
        }

        /// <summary>
        /// Runs from the show values toward the hide values. The delta keeps its show-minus-hide
        /// sign, so each frame subtracts delta * curve value.
        /// </summary>
        private IEnumerator RunHideComboAnimation(CoroutineSynTask task, float delayTime, bool isNeedDestroy)
        {
            if (_movementConfig.enable)
            {
                rectTrans.anchoredPosition = _movementConfig.showPos;
                moveTotalDistance = _movementConfig.showPos - _movementConfig.hidePos;
            }

            if (_scaleConfig.enable)
            {
                this.transform.localScale = _scaleConfig.showSize;
                scaleTotalDistance = _scaleConfig.showSize - _scaleConfig.hideSize;
            }

            if ((canvasGroup != null) && _alphaConfig.enable)
            {
                canvasGroup.alpha = _alphaConfig.showAlpha;
                alphaTotalDistance = _alphaConfig.showAlpha - _alphaConfig.hideAlpha;
            }

            if (delayTime > 0)
            {
                yield return Yielders.GetWaitForSeconds(delayTime);
            }
            else
            {
                yield return null;
            }

            float startTime = Time.time;
            float animCurveX = 0;
            float animCurveY = 0;

            while (animCurveX < 1)
            {
                animCurveX = (Time.time - startTime) / _animDurationTime;
                animCurveY = _animationCurve.Evaluate(animCurveX);

                if (_movementConfig.enable)
                    rectTrans.anchoredPosition = _movementConfig.showPos - moveTotalDistance * animCurveY;

                if ((canvasGroup != null) && _alphaConfig.enable)
                {
                    canvasGroup.alpha = _alphaConfig.showAlpha - alphaTotalDistance * animCurveY;
                }

                if (_scaleConfig.enable)
                {
                    rectTrans.localScale = _scaleConfig.showSize - scaleTotalDistance * animCurveY;
                }

                yield return null;
            }

            // The task is finished and the handle cleared before the object is destroyed or
            // deactivated as this coroutine's last step.
            task.Finish();
            _fadeOutCoroutine = null;
            if (isNeedDestroy == true)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Anchored-position targets; enable gates whether position is touched at all.
        /// </summary>
        [System.Serializable]
        public class MovementConfig
        {
            public bool enable;
            public Vector3 showPos;
            public Vector3 hidePos;
        }

        /// <summary>
        /// Local-scale targets for the shown and hidden states.
        /// </summary>
        [System.Serializable]
        public class ScaleConfig
        {
            public bool enable;
            
            public Vector3 showSize;
            public Vector3 hideSize;
        }

        /// <summary>
        /// CanvasGroup alpha targets, used only when a CanvasGroup exists.
        /// </summary>
        [System.Serializable]
        public class AlphaConfig
        {
            public bool enable;
            public float showAlpha;
            public float hideAlpha;
        }
    }
}

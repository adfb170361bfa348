/*
 * Shows and hides a UI element by moving its anchored position, local scale and CanvasGroup alpha
 * toward target values at fixed per-second speeds, rather than along a curve. Awake puts each
 * enabled property at its hide value, so the element starts hidden. The single flag
 * isCoroutineFinish marks whether a run is active. While it is false, both ShowAnimation and
 * HideAnimation return null and start nothing, so a hide cannot interrupt a show. OnDisable resets
 * the flag because deactivation halts the running coroutine.
 */
using System.Collections;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Common
{
    public class UINormalAnimation : UIAnimation
    {
        [SerializeField]
        public MovementConfig _movementConfig;
        private RectTransform rectTrans;

        [SerializeField]
        private ScaleConfig _scaleConfig;

        [SerializeField]
        private AlphaConfig _alphaConfig;
        private CanvasGroup canvasGroup;

        /// <summary>
        /// True when no run is active; each run sets it to false at its start and back to true at
        /// its end.
        /// </summary>
        private bool isCoroutineFinish = true;

        private void Awake()
        {
            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            rectTrans = gameObject.GetComponent<RectTransform>();

            if (_movementConfig.enable)
            {
                rectTrans.anchoredPosition = _movementConfig.hidePos;
            }

            if (_scaleConfig.enable)
            {
                this.transform.localScale = _scaleConfig.hideSize;
            }

            if ((canvasGroup != null) && _alphaConfig.enable)
            {
                canvasGroup.alpha = _alphaConfig.hideAlpha;
            }

        }

        /// <summary>
        /// Deactivation stops this object's coroutines. Without this reset, a halted run would
        /// leave the flag false and block every later Show and Hide.
        /// </summary>
        private void OnDisable()
        {
            isCoroutineFinish = true;
        }

        /// <summary>
        /// Activates the object first so a coroutine can start. Returns null when any run is
        /// active, including a hide.
        /// </summary>
        public override CoroutineSynTask ShowAnimation(float delayTime = 0f)
        {
            this.gameObject.SetActive(true);

            CoroutineSynTask task = null;
            if (isCoroutineFinish)
            {
                task = CoroutineSynTask.Create();
                StartCoroutine(RunShowComboAnimation(task, delayTime));
            }

            return task;
        }
        /// <summary>
        /// Unlike ShowAnimation, this does not activate the object first. Returns null while a run
        /// is in progress.
        /// </summary>
        public override CoroutineSynTask HideAnimation(float delayTime = 0f, bool isNeedDestroy = false)
        {
            CoroutineSynTask task = null;
            if (isCoroutineFinish)
            {
                task = CoroutineSynTask.Create();
                StartCoroutine(RunHideComboAnimation(task, delayTime, isNeedDestroy));
            }

            return task;
        }

        private IEnumerator RunShowComboAnimation(CoroutineSynTask task, float delayTime)
        {
            // The flag is cleared before the delay, so calls made during the delay are rejected
            // too.
            isCoroutineFinish = false;

            if (delayTime > 0)
            {
                yield return Yielders.GetWaitForSeconds(delayTime);
            }

            bool moveFinished = false;
            bool scaleFinished = false;
            bool alphaFinished = false;

            // Each frame, every enabled property steps toward its show value by speed * deltaTime.
            // MoveTowards never overshoots, so alpha 0 at alphaSpeed 2 reaches 1 after about 0.5
            // s. A property counts as finished once it reaches its target or when it is disabled.
            while (true)
            {
                // float.Epsilon is the smallest positive float, so in practice this needs an exact
                // match, which MoveTowards gives by returning the target once it is within one
                // step.
                if ((_movementConfig.enable) && (Vector3.Distance(rectTrans.anchoredPosition, _movementConfig.showPos) > float.Epsilon))
                {
                    rectTrans.anchoredPosition = Vector3.MoveTowards(rectTrans.anchoredPosition, _movementConfig.showPos, _movementConfig._moveSpeed * Time.deltaTime);
                }
                else
                {
                    moveFinished = true;
                }

                if ((canvasGroup != null) && 
                    _alphaConfig.enable && 
                    Mathf.Abs(canvasGroup.alpha - _alphaConfig.showAlpha) > float.Epsilon)
                {
                    canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, _alphaConfig.showAlpha, _alphaConfig.alphaSpeed * Time.deltaTime);
                }
                else
                {
                    alphaFinished = true;
                }

                if ((_scaleConfig.enable) && 
                    (Vector3.Distance(this.transform.localScale, _scaleConfig.showSize) > float.Epsilon))
                {
                    this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, _scaleConfig.showSize, _scaleConfig._scaleSpeed * Time.deltaTime);
                }
                else
                {
                    scaleFinished = true;
                }

                // The finish check runs after the yield, so completion is detected one frame after
                // the last step.
                yield return null;

                if (scaleFinished && alphaFinished && moveFinished)
                {
                    break;
                }
            }

            // The flag is restored before the task finishes, so code resuming on the task can
            // start a new run.
            isCoroutineFinish = true;
            task.Finish();
        }

        private IEnumerator RunHideComboAnimation(CoroutineSynTask task, float delayTime, bool isNeedDestroy)
        {
            // Steps toward the hide values with the same speeds as the show run and the same
            // finish rules.
            isCoroutineFinish = false;

            if (delayTime > 0)
            {
                yield return Yielders.GetWaitForSeconds(delayTime);
            }

            bool moveFinished = false;
            bool scaleFinished = false;
            bool alphaFinished = false;

            while (true)
            {
                if ((_movementConfig.enable) && (Vector3.Distance(rectTrans.anchoredPosition, _movementConfig.hidePos) > float.Epsilon))
                {
                    rectTrans.anchoredPosition = Vector2.MoveTowards(rectTrans.anchoredPosition, _movementConfig.hidePos, _movementConfig._moveSpeed * Time.deltaTime);
                }
                else
                {
                    moveFinished = true;
                }

                if ((canvasGroup != null) && _alphaConfig.enable && Mathf.Abs(canvasGroup.alpha - _alphaConfig.hideAlpha) > float.Epsilon)
                {
                    canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, _alphaConfig.hideAlpha, _alphaConfig.alphaSpeed * Time.deltaTime);
                }
                else
                {
                    alphaFinished = true;
                }

                if (_scaleConfig.enable && (Vector3.Distance(this.transform.localScale, _scaleConfig.hideSize) > float.Epsilon))
                {
                    this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, _scaleConfig.hideSize, _scaleConfig._scaleSpeed * Time.deltaTime);
                }
                else
                {
                    scaleFinished = true;
                }

                yield return null;

                if (alphaFinished && moveFinished && scaleFinished)
                {
                    break;
                }
            }

            // A hide ends by destroying or deactivating the object; a later ShowAnimation
            // reactivates it only in the deactivated case.
            if (isNeedDestroy == true)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }

            isCoroutineFinish = true;
            task.Finish();
        }

        /// <summary>
        /// _moveSpeed is in anchored-position units per second; it must be positive for an enabled
        /// move to reach a different target.
        /// </summary>
        [System.Serializable]
        public class MovementConfig
        {
            public bool enable;
            public float _moveSpeed;
            public Vector3 showPos;
            public Vector3 hidePos;
        }

        /// <summary>
        /// _scaleSpeed is in scale units per second and must be positive for an enabled scale
        /// change to finish.
        /// </summary>
        [System.Serializable]
        public class ScaleConfig
        {
            public bool enable;
            public float _scaleSpeed;
            public Vector3 showSize;
            public Vector3 hideSize;
        }

        /// <summary>
        /// alphaSpeed is in alpha per second; 0.5 fades from 1 to 0 in 2 s.
        /// </summary>
        [System.Serializable]
        public class AlphaConfig
        {
            public bool enable;
            public float alphaSpeed;
            public float showAlpha;
            public float hideAlpha;
        }
    }
}

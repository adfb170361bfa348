/*
 * Rolls a number on a Text from the value last shown to a new one over _rollTime seconds, then
 * shows a final string given by the caller. _curNumber keeps the value last shown, so a new call
 * made during a roll starts from where the old roll stopped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 数字滚动的文本：从当前值滚到目标值，结束时显示给定的文字
    public class UIRollText : MonoBehaviour
    {
        public float _rollTime = 0.5f;

        private Text _text;
        private long _curNumber;
        private Coroutine _rollCoroutine;

        private Text TargetText
        {
            get
            {
                if (null == _text)
                {
                    _text = GetComponent<Text>();
                }
                return _text;
            }
        }

        public void SetChipNumber(long number, string finalText)
        {
            StopRollNumber("");
            // When the number is unchanged, or the object is inactive and so cannot start a
            // coroutine, the final text is set at once.
            if (number == _curNumber || !gameObject.activeInHierarchy)
            {
                _curNumber = number;
                SetText(finalText);
                return;
            }
            _rollCoroutine = StartCoroutine(RollNumber(_curNumber, number, finalText));
        }

        // 停止滚动；text 不为空时显示 text
        public void StopRollNumber(string text)
        {
            if (null != _rollCoroutine)
            {
                StopCoroutine(_rollCoroutine);
                _rollCoroutine = null;
            }
            if (!string.IsNullOrEmpty(text))
            {
                SetText(text);
            }
        }

        private IEnumerator RollNumber(long from, long to, string finalText)
        {
            float passed = 0f;
            while (passed < _rollTime)
            {
                passed += Time.deltaTime;
                // The roll is linear: from 1000 to 2000 with _rollTime 0.5, the text shows 1500
                // after 0.25 s. With _rollTime of 0 or less the loop is skipped and the final text
                // appears at once.
                _curNumber = from + (long)((to - from) * Mathf.Clamp01(passed / _rollTime));
                SetText(FormatUtil.GetFormatSize(_curNumber));
                yield return null;
            }
            _curNumber = to;
            SetText(finalText);
            _rollCoroutine = null;
        }

        private void SetText(string text)
        {
            if (null != TargetText)
            {
                TargetText.text = text;
            }
        }
    }
}

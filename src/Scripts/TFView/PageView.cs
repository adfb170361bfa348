/*
 * Turns a horizontal ScrollRect into fixed pages. SetEnable splits the normalized scroll range
 * into evenly spaced page positions, OnEndDrag picks the position nearest to where the drag
 * stopped, and Update eases the scroll toward it frame by frame. OnPageChanged fires when PageTo
 * changes the index, but not from SetEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    // 横向分页：加在ScrollRect上，拖动结束后吸附到最近的一页
    public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public Action<int> OnPageChanged;
        public Action OnBeginDragEvent;
        public Action OnEndDragEvent;

        public int currentPageIndex = 0;

        /// <summary>
        /// Higher values reach the target faster; the per-frame Lerp factor is deltaTime times this
        /// value, and Mathf.Lerp clamps it to 1.
        /// </summary>
        public float smoothing = 8f;

        private ScrollRect _rect;
        private List<float> _pagePositions = new List<float>();
        private float _targetHorizontal = 0f;
        private bool _isDrag = false;
        private bool _stopMove = true;

        void Awake()
        {
            _rect = GetComponent<ScrollRect>();
        }

        // contentWidth: 所有页加起来的宽度；startIndex: 起始页
        public void SetEnable(float contentWidth, int startIndex = 0)
        {
            if (_rect == null)
            {
                _rect = GetComponent<ScrollRect>();
            }

            // The page count is the content width divided by the view width, rounded: 2400 over
            // 800 gives 3 pages at positions 0, 0.5 and 1. When the view width is zero, the
            // content's child count is used instead, and the count is never less than 1.
            int pageCount = 1;
            float viewWidth = GetComponent<RectTransform>().rect.width;
            if (viewWidth > 0f)
            {
                pageCount = Mathf.Max(1, Mathf.RoundToInt(contentWidth / viewWidth));
            }
            else if (_rect != null && _rect.content != null)
            {
                pageCount = Mathf.Max(1, _rect.content.childCount);
            }

            _pagePositions.Clear();
            for (int i = 0; i < pageCount; i++)
            {
                _pagePositions.Add(pageCount > 1 ? (float)i / (pageCount - 1) : 0f);
            }
            // With a single page the component is disabled, so Update stops easing.
            enabled = pageCount > 1;

            // An out-of-range start index is clamped, so 5 with 3 pages becomes 2; the view then
            // jumps there at once without raising OnPageChanged.
            currentPageIndex = Mathf.Clamp(startIndex, 0, pageCount - 1);
            _targetHorizontal = _pagePositions[currentPageIndex];
            _stopMove = true;
            if (_rect != null)
            {
                _rect.horizontalNormalizedPosition = _targetHorizontal;
            }
        }

        public void PageTo(int index)
        {
            if (index < 0 || index >= _pagePositions.Count)
            {
                return;
            }
            _targetHorizontal = _pagePositions[index];
            _stopMove = false;
            SetPageIndex(index);
        }

        void Update()
        {
            if (_isDrag || _stopMove || _rect == null)
            {
                return;
            }
            // At 60 fps with smoothing 8, each frame covers about 13% of the remaining gap; once
            // the position is within 0.001 of the target, it snaps exactly and the easing stops.
            float pos = Mathf.Lerp(_rect.horizontalNormalizedPosition, _targetHorizontal, Time.deltaTime * smoothing);
            if (Mathf.Abs(pos - _targetHorizontal) < 0.001f)
            {
                pos = _targetHorizontal;
                _stopMove = true;
            }
            _rect.horizontalNormalizedPosition = pos;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDrag = true;
            if (OnBeginDragEvent != null)
            {
                OnBeginDragEvent();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDrag = false;
            if (OnEndDragEvent != null)
            {
                OnEndDragEvent();
            }
            if (_rect == null || _pagePositions.Count == 0)
            {
                return;
            }

            float pos = _rect.horizontalNormalizedPosition;
            int index = 0;
            float offset = Mathf.Abs(_pagePositions[0] - pos);
            for (int i = 1; i < _pagePositions.Count; i++)
            {
                float temp = Mathf.Abs(_pagePositions[i] - pos);
                // The strict less-than keeps the lower page on a tie. For example, with pages at
                // 0, 0.5 and 1, a release at 0.3 is 0.2 from page 1 and 0.3 from page 0, so it
                // goes to page 1.
                if (temp < offset)
                {
                    index = i;
                    offset = temp;
                }
            }
            PageTo(index);
        }

        private void SetPageIndex(int index)
        {
            if (currentPageIndex != index)
            {
                currentPageIndex = index;
                if (OnPageChanged != null)
                {
                    OnPageChanged(index);
                }
            }
        }
    }
}

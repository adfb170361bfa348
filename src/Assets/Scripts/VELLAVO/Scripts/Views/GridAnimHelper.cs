/*
 * Lays out the active children in one centred row and moves them there with DOTween. CalItemPos
 * builds the x positions from the number of active children, capped by the limit given to Init.
 * PlayGridAnim then moves each active child, in hierarchy order, to its slot.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace VELLAVO.Views
{
    // 横向排列的扑克：按显示的子节点个数居中排开，并以动画移动到位
    public class GridAnimHelper : MonoBehaviour
    {
        public float _cellSpacing = 60f;
        public float _animTime = 0.2f;

        private readonly List<float> _itemPosX = new List<float>();
        private int _maxNum;

        public void Init(int maxNum)
        {
            _maxNum = maxNum;
            _itemPosX.Clear();
        }

        // 根据当前显示的子节点计算每个位置的x坐标
        public void CalItemPos()
        {
            _itemPosX.Clear();
            int count = GetActiveChildren().Count;
            if (_maxNum > 0 && count > _maxNum)
            {
                count = _maxNum;
            }
            // This centres the row on 0. With 3 children and spacing 60, startX is -60 and the
            // slots are -60, 0 and 60.
            float startX = -(count - 1) * _cellSpacing * 0.5f;
            for (int i = 0; i < count; i++)
            {
                _itemPosX.Add(startX + i * _cellSpacing);
            }
        }

        public float GetXPosWithIndex(int index)
        {
            // An out-of-range index gives 0, the row centre, instead of throwing.
            if (index < 0 || index >= _itemPosX.Count)
            {
                return 0f;
            }
            return _itemPosX[index];
        }

        // 子节点移动到各自位置，返回动画时间
        public float PlayGridAnim()
        {
            CalItemPos();
            List<Transform> children = GetActiveChildren();
            // Active children past the cap get no slot and are not moved.
            for (int i = 0; i < children.Count && i < _itemPosX.Count; i++)
            {
                // Killing any running tween first keeps an earlier move from fighting the new one.
                children[i].DOKill();
                children[i].DOLocalMoveX(_itemPosX[i], _animTime);
            }
            return _animTime;
        }

        public void PlayRefreshAnim()
        {
            PlayGridAnim();
        }

        public void Clear()
        {
            foreach (Transform child in transform)
            {
                child.DOKill();
            }
            _itemPosX.Clear();
        }

        private List<Transform> GetActiveChildren()
        {
            List<Transform> children = new List<Transform>();
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    children.Add(child);
                }
            }
            return children;
        }
    }
}

/*
 * A Button that adds press feedback. While pressed it enables one GradientColor component on the
 * target graphic and shows the listed Text and Image objects; on pointer up it turns them off.
 * OnEnable copies the Selectable transition into m_transition and applies the resting state from
 * m_defaultHideTargetGrphic. Start, which Unity runs after the first OnEnable, then clears the
 * lists that the transition or press type does not use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VELLAVO.Views;

namespace VELLAVO.Common
{
    public class TFButton : Button
    {
        /// <summary>
        /// When true, the press visuals are off while the button is at rest; when false, OnEnable
        /// turns them on.
        /// </summary>
        public bool m_defaultHideTargetGrphic = true;

        [TFToolTip("Target Graphic按下状态GradientColor的下标", DefaultColor.red)]
        [Range(0, 10)]
        public int GradientColorIndex = 5;

        public Transition m_transition = Transition.None;
        public PressType m_pressType;
        public List<Text> m_pressTexts = new List<Text>();
        public List<Image> m_pressImages = new List<Image>();

        protected override void Start()
        {
            base.Start();
            // With an Animation transition neither list is used. m_transition already holds the
            // inspector transition here because OnEnable ran before Start.
            if (m_transition == Transition.Animation)
            {
                m_pressTexts.Clear();
                m_pressImages.Clear();
            }
            // TargetGrapgic keeps only the gradient, CustomTargetText keeps only the texts and
            // CustomTargetImage keeps only the images; any other value leaves both lists as set.
            switch (m_pressType)
            {
                case PressType.TargetGrapgic:
                    {
                        m_pressTexts.Clear();
                        m_pressImages.Clear();
                        break;
                    }
                case PressType.CustomTargetText:
                    {
                        m_pressImages.Clear();
                        break;
                    }
                case PressType.CustomTargetImage:
                    {
                        m_pressTexts.Clear();
                        break;
                    }
            }
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateState();
        }
        private void UpdateState()
        {
            m_transition = transition;
            PressTargetGrphic(!m_defaultHideTargetGrphic);
            PressTargetText(!m_defaultHideTargetGrphic);
            PressTargetImage(!m_defaultHideTargetGrphic);
        }
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);
            if (state == SelectionState.Pressed)
            {
                PressTargetGrphic(true);
                PressTargetText(true);
                PressTargetImage(true);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // Releasing always turns the visuals off, even when m_defaultHideTargetGrphic is
            // false; only a later OnEnable restores that resting state.
            PressTargetGrphic(false);
            PressTargetText(false);
            PressTargetImage(false);
        }

        private void PressTargetGrphic(bool bIsShow)
        {
            if (targetGraphic != null)
            {
                // GradientColorIndex counts among the GradientColor components on the target, in
                // GetComponents order. With the default 5 and fewer than six such components,
                // nothing changes.
                var t = targetGraphic.GetComponents<GradientColor>();
                if (t.Length > GradientColorIndex)
                {
                    t[GradientColorIndex].enabled = bIsShow;
                }
            }
        }
        private void PressTargetText(bool bIsShow)
        {
            for (int i = 0; i < m_pressTexts.Count; i++)
            {
                Text t = m_pressTexts[i];
                // Null entries in the list are skipped.
                if (t != null)
                {
                    t.gameObject.SetActive(bIsShow);
                }
            }
        }
        private void PressTargetImage(bool bIsShow)
        {
            for (int i = 0; i < m_pressImages.Count; i++)
            {
                if (m_pressImages[i] != null)
                {
                    m_pressImages[i].gameObject.SetActive(bIsShow);
                }
            }
        }
    }
}

/*
 * Animates a ring of 16 lights, named BigLoading0 through BigLoading15, as a rotating trail. Awake
 * attaches a SingleLight to each one in index order. Show starts a repeating tick every 0.1 s that
 * sets six consecutive lights to rising alpha and advances the start index by one, wrapping at 16.
 * Hide cancels the tick and deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Common
{
    public class InfiniteLoopLight : Views.UIView
    {
        private List<SingleLight> _list = new List<SingleLight>();
        private int startIndex;

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < 16; i++)
            {
                string strName = "BigLoading" + i;
                SingleLight light = AddComponent<SingleLight>(strName);
                _list.Add(light);
            }
        }

        public override void Show()
        {
            this.gameObject.SetActive(true);

            if ((IsInvoking("UpdateLightPoint") == false))
            {
                // The start position is reset only when the tick is not already running, so
                // repeated Show calls keep the current position.
                startIndex = 11;
                InvokeRepeating("UpdateLightPoint", 0f, 0.1f);
            }
        }

        public override void Hide()
        {
            if (IsInvoking("UpdateLightPoint"))
            {
                CancelInvoke("UpdateLightPoint");
            }

            this.gameObject.SetActive(false);
        }

        private void UpdateLightPoint()
        {
            // Six lights from startIndex get alpha 0, 0.2, 0.4, 0.6, 0.8 and 1.0. For example,
            // startIndex 13 covers lights 13, 14, 15, 0, 1 and 2, with light 2 brightest. Lights
            // outside this window keep their last alpha, which is 0 for the light just left
            // behind.
            for (int i = 0; i <= 5; i++)
            {
                int curIndex = startIndex + i;
                if (curIndex > 15)
                {
                    // Indices past 15 wrap to the start of the ring: 17 becomes 1.
                    curIndex %= 16;
                }

                _list[curIndex].SetImageAlpha(i * 0.2f);
            }

            startIndex++;
            if (startIndex > 15)
            {
                startIndex = 0;
            }
        }
    }
}

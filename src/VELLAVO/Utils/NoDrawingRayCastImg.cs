/*
 * A UI Graphic whose material and vertex dirty calls do nothing, so it requests no redraw, while
 * as a Graphic it can still take part in UI raycasts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace VELLAVO.Utils
{
    public class NoDrawingRayCastImg : Graphic
    {
        public override void SetMaterialDirty() { return; }
        public override void SetVerticesDirty() { return; }

        [System.Obsolete("Use OnPopulateMesh instead.", true)]
        protected override void OnFillVBO(List<UIVertex> vbo) { vbo.Clear(); }
    }
}

/*
 * Contract for a tab group: selecting a tab by index, reading the last selection and the item
 * objects, and callbacks for select, highlight, down, exit and up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Views
{
    public delegate void HighlightHandler(GameObject obj, int index, bool value);

    public interface IBaseTabControl
    {
        /// <summary>
        /// Calls made through this interface without the second argument pass true for
        /// bWithCallback.
        /// </summary>
        void SetSelectedTab(int curIndex, bool bWithCallback = true);

        int GetLastSelectedIndex();

        List<GameObject> GroupItems { get; }
        TabCallback ItemSelectedCallback { get; set; }

        HighlightHandler HighlightItemHandler { get; set; }

        TabCallback ItemOnDownCallback { get; set; }

        TabCallback ItemOnExitCallback { get; set; }

        TabUpCallback ItemOnUpCallback { get; set; }
    }
}

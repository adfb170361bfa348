/*
 * Forwards Unity's pointer enter, exit, down and up events on its GameObject to the public
 * delegate fields, skipping any that are null. Down and up pass the PointerEventData; enter and
 * exit pass nothing. BaseTabControl attaches this component to each tab and fills the fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
	/// <summary>
	/// TAB栏基础事件处理
	/// </summary>
	public class BaseTabEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
	{
		public delegate void TabBaseEventDelegate(BaseEventData evt);

		public delegate void TabEventDelegate(PointerEventData evt);

		public delegate void TabVoidDelegate();

		/// <summary>
		/// Assigned by BaseTabControl.InitItems; each field holds a single delegate that is
		/// replaced on every assignment.
		/// </summary>
		public TabEventDelegate _OnDown;
		public TabEventDelegate _OnUp;
        public TabVoidDelegate _OnExit;
        public TabVoidDelegate _OnEnter;

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (this._OnExit != null)
            {
                this._OnExit();
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (this._OnEnter != null)
            {
                this._OnEnter();
            }
        }

		public void OnPointerDown(PointerEventData eventData)
		{
			if (this._OnDown != null)
			{
				this._OnDown(eventData);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (this._OnUp != null)
			{
				this._OnUp(eventData);
			}
		}
	}
}

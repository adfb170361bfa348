/*
 * Attaches a BaseTabEventHandler to each non-null tab object in _Items, adding one if the object
 * has none. It forwards pointer down, up, enter and exit events to the matching item callbacks,
 * passing the tab's index. An up event that ends a drag starts the _mouseMove coroutine instead of
 * calling the up callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
	/// <summary>
	/// 活动Tab控件
	/// </summary>
    public class ActivityTabControl : BaseTabControl 
    {
		protected override void onItemOnDown(int index)
		{
			
		}

		public override void InitItems()
		{
			if (null == _Items || _Items.Count <=0)
				return;
			for (int i = 0; i < _Items.Count; i++)
			{
				var go = _Items[i];
				if (null==go)
					continue;
				// One false selection flag is appended for each non-null item, so _ItemSelectState
				// ends up shorter than _Items when some entries are null.
				_ItemSelectState.Add(false);
				var eventHandler = go.GetComponent<BaseTabEventHandler>();
				if (null == eventHandler)
				{
					eventHandler = go.AddComponent<BaseTabEventHandler>();
				}

				if (null != eventHandler)
				{
					eventHandler._OnDown = (PointerEventData evt) =>
					{
						if (null != ItemOnDownCallback)
						{
							// The index is looked up through GetIndex when the event fires rather
							// than taken from the loop variable i, so it follows the object's
							// position at that moment.
							int curIndex = GetIndex(eventHandler.gameObject);
							ItemOnDownCallback(curIndex);
						}
					};

					eventHandler._OnUp = (PointerEventData evt) =>
					{
						if (null != ItemOnUpCallback)
						{
							int curIndex = GetIndex(eventHandler.gameObject);
							if (evt.dragging)
							{
								StartCoroutine(_mouseMove(curIndex));
							}
							else
							{
								ItemOnUpCallback(curIndex);
							}
						}
					};

					eventHandler._OnExit = () =>
					{
						if (null != ItemOnExitCallback)
						{
							ItemOnExitCallback(GetIndex(eventHandler.gameObject));
						}
					};

					eventHandler._OnEnter = () =>
					{
						if (null != ItemOnEnterCallback)
						{
							ItemOnEnterCallback(GetIndex(eventHandler.gameObject));
						}
					};
				}
			}
		}
	}
}

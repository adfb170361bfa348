/*
 * Payload for touch events; Began fills distance, Move fills origin and direction.
 */
using UnityEngine;

namespace VELLAVO.Views
{
	//定义一个点击事件参数类
	public class TouchEventParam
	{
		public TouchEventType type;
		public float distance = 0f;
		public Vector3 origin;
		public Vector3 direction;
	}
}

/*
 * Registration record for TouchView; the selection flag persists between touch phases.
 */
using System;
using UnityEngine;

namespace VELLAVO.Views
{
	//可被点击的对象类
	public class TouchableObject
	{
		//一个对象是否被选中处于点击状态
		public bool _isObjectSelected = false;
		public GameObject _gameObject = null;
		public String _triggerEventName = null;
	}
}

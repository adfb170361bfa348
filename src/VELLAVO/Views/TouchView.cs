/*
 * Turns single-finger touches into events for registered 3D objects. Subclasses register objects
 * with AddTouchObject, each paired with an event name, and Update handles the one active touch
 * each frame. On Began, a ray from the main camera that hits the RayHitLayer layer selects the
 * matching registered object and dispatches its event. Move events go to whichever object is
 * selected, and End or Cancel clears the selection and dispatches once more. The selection lives
 * in each TouchableObject's flag, so it carries across frames until a touch ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Views
{
    public class TouchView : UIView
    {
        /// <summary>
        /// Objects are matched to raycast hits and removals by GameObject name, so two entries
        /// sharing a name resolve to whichever was registered first.
        /// </summary>
        private List<TouchableObject> _touchableObjectList = new List<TouchableObject>();
        private int _rayHitLayer;

        protected override void Start()
        {
            base.Start();
            _rayHitLayer = LayerMask.GetMask("RayHitLayer");
        }
        
        protected void AddTouchObject(GameObject go, String triggerEventName)
        {
            TouchableObject touchableObject = new TouchableObject();
            touchableObject._gameObject = go;
            touchableObject._triggerEventName = triggerEventName;

            _touchableObjectList.Add(touchableObject);
        }

        protected void RemoveTouchObject(GameObject go)
        {
            // A different object with the same name also matches, and only the first match is
            // removed.
            for (int i = 0; i < _touchableObjectList.Count; i++)
            {
                //如果存在待移除的对象，则移除
                if (_touchableObjectList[i]._gameObject.name ==  go.name)
                {
                    _touchableObjectList.RemoveAt(i);
                    return;
                }
            }
        }

        protected void RemoveAllTouchObjects()
        {
            _touchableObjectList.Clear();
        }
        
        private void Update()
        {
            TouchDetector();
        }

        //点击点检测器
        protected void TouchDetector()
        {
            //如果前后两帧之间产生一个点击点被检测到
            if (Input.touchCount == 1)
            {
                // Reached only with exactly one touch; zero or several touches are ignored, so a
                // selection made on Began stays set while a second finger is down.
                Touch touch = Input.GetTouch(0);
                Ray ray = Camera.main.ScreenPointToRay(touch.position);

                //该点击点处于起点状态
                if (touch.phase == TouchPhase.Began) // 点触开始
                {
                    OnTouchBegan(ray);
                }
                //该点击点处于移动状态
                else if (touch.phase == TouchPhase.Moved) // 接触点位置改变
                {
                    OnTouchMove(ray);
                }
                else if (touch.phase == TouchPhase.Ended ||
                         touch.phase == TouchPhase.Canceled)  // 点触结束 
                {
                    OnTouchEndAndCancel();
                }
            }
        }
        
        //点击点检测器开始状态处理器
        public void OnTouchBegan(Ray ray)
        {
            // The ray reaches 10000 units and only hits colliders on the RayHitLayer mask set in
            // Start.
            RaycastHit hit;

            //如果射线在指定的距离，碰到了一个obj
            if (Physics.Raycast(ray, out hit, 10000, _rayHitLayer))
            {
                //获得被碰撞的对象
                TouchableObject touchableObject = GetHitObject(hit);
                if (touchableObject != null)
                {
                    //标识该碰撞的对象被选中
                    touchableObject._isObjectSelected = true;
                    // Distance runs from the ray origin to the object's transform position, not to
                    // the hit point; an origin at (0,0,0) and an object at (0,0,5) give 5.
                    var distance = Vector3.Distance(ray.origin, touchableObject._gameObject.transform.position);
                    
                    //要返回给触发事件的参数
                    TouchEventParam evtParam = new TouchEventParam();
                    evtParam.distance = distance;
                    evtParam.type = TouchEventType.TouchEventTypeBegan;
                    //触发事件的事件名
                    dispatcher.Dispatch(touchableObject._triggerEventName, evtParam);
                }
            }
        }

        //定义一个获得碰撞对象的方法
        private TouchableObject GetHitObject(RaycastHit hit)
        {
            for (int i = 0; i < _touchableObjectList.Count; i++)
            {
                // Compares the hit transform's name, and also sets the selection flag as it
                // returns the match.
                TouchableObject touchableObject = _touchableObjectList[i];

                //如果碰撞对象和已有的对象名称相等
                if (hit.transform.name == touchableObject._gameObject.transform.name)
                {
                    touchableObject._isObjectSelected = true;
                    return touchableObject;
                }
            }

            return null;
        }
        
        //点击点检测器移动状态处理器
        public void OnTouchMove(Ray ray)
        {
            TouchableObject touchableObject = GetSelectedObject();

            //如果有被选中的对象，则派发移动事件
            if (touchableObject != null && touchableObject._isObjectSelected)
            {
                // Only the Move event carries the current ray, as origin and direction, so
                // listeners can follow the finger.
                TouchEventParam evtParam = new TouchEventParam();
                evtParam.type = TouchEventType.TouchEventTypeMove;
                evtParam.origin = ray.origin;
                evtParam.direction = ray.direction;
                dispatcher.Dispatch(touchableObject._triggerEventName, evtParam);
            }
        }
        
        //点击点检测器结束和取消状态处理器
        public void OnTouchEndAndCancel()
        {
            TouchableObject touchableObject = GetSelectedObject();

            //取消被选中对象的选中标记
            if (touchableObject != null)
            {
                // Dispatches End even when the touch ended outside the object, as long as it was
                // selected on Began.
                touchableObject._isObjectSelected = false;

                //要返回给触发事件的参数
                TouchEventParam evtParam = new TouchEventParam();
                evtParam.type = TouchEventType.TouchEventTypeEndAndCancel;
                dispatcher.Dispatch(touchableObject._triggerEventName, evtParam);
            }
        }

        //返回被点击的对象
        private TouchableObject GetSelectedObject()
        {
            for (int i = 0; i < _touchableObjectList.Count; i++)
            {
                TouchableObject touchableObject = _touchableObjectList[i];
                if (touchableObject._isObjectSelected)
                {
                    return touchableObject;
                }
            }

            return null;
        }
    }
}

/*
 * Manages one in/out animator per seat for players joining and leaving a game view. Init builds
 * _MaxSeatNum animators. ResetSeatsInfo then gives each animator a seat ID equal to its list
 * index, copies in the join/leave delegates and seat data, and starts a coroutine per animator
 * that keeps handling queued pre-commands and triggering the next animation. The Push*, SendPreCmd
 * and WaitPlayerJoinIn calls go to the animator whose seat ID matches, while the Update* calls go
 * to every animator. OnRemove stops all coroutines and empties the list, and most public entry
 * points catch and log exceptions instead of throwing.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class AKGameSubControlHelper : MonoBehaviour
    {
        /// <summary>
        /// Copied into every animator by ResetSeatsInfo, so it must be set after Init (whose _Clear
        /// nulls it) and before the reset; a later assignment does not reach animators that are
        /// already set up.
        /// </summary>
        public AKGamePlayerInOutAnimator.AnimationDelegate _JoinInDelegate;
        public AKGamePlayerInOutAnimator.AnimationDelegate _LeaveDelegate;
        /// <summary>
        /// After ResetSeatsInfo, an animator's index in this list equals its seat ID; before that,
        /// lookups by seat depend on the seat ID each animator was created with.
        /// </summary>
        public readonly List<AKGamePlayerInOutAnimator> _playerInOutAnimator = new List<AKGamePlayerInOutAnimator>();
        /// <summary>
        /// Static and shared by every instance; a changed value takes effect at the next Init.
        /// </summary>
        public static int _MaxSeatNum = 5;
        /// <summary>
        /// Only creates the animators; no coroutine runs and no seat data is set until
        /// ResetSeatsInfo is called.
        /// </summary>
        public void Init()
        {
            try
            {
                // Resets any animators from an earlier Init, so calling Init twice still leaves
                // exactly _MaxSeatNum entries, e.g. 5 rather than 10.
                _Clear();

                for (int i = 0; i < _MaxSeatNum; ++i)
                {
                    AKGamePlayerInOutAnimator nodeAnimator = AKGamePlayerInOutAnimator.Create();
                    _playerInOutAnimator.Add(    nodeAnimator);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("SubCtrlHelper | Init exception. ex:{0}", ex);
            }
        }

        public void OnRemove()
        {
            try
            {
                // Stops every _AnimatorRunning loop first, so none of them touches an animator
                // while _Clear resets it.
                StopAllCoroutines();

                _Clear();
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("SubCtrlHelper | OnRemove exception. ex:{0}", ex);
            }
        }

        /// <summary>
        /// Besides emptying the list, this drops both delegates, so callers must assign them again
        /// after Init or OnRemove.
        /// </summary>
        void _Clear()
        {
            foreach (var animator in this._playerInOutAnimator)
            {
                if (animator != null)
                {
                    animator.Reset();
                }
            }
            this._playerInOutAnimator.Clear();

            this._JoinInDelegate = null;
            this._LeaveDelegate = null;
        }

        /// <summary>
        /// Runs once per animator until StopCoroutine in ResetSeatsInfo or StopAllCoroutines in
        /// OnRemove ends it; the while loop never exits by itself.
        /// </summary>
        protected IEnumerator _AnimatorRunning(AKGamePlayerInOutAnimator animator)
        {
            if (animator == null) yield break;
            // Waits one frame before the first pass, so the first Trigger does not run in the
            // frame where ResetSeatsInfo started the coroutine.
            yield return null;
            while (true)
            {
                // Pre-commands are handled at the start of each pass, before the next Trigger.
                animator.HandlePreCmd();
                IEvent evt = null;
                VELLAVO.Utils.CoroutineSynTask animTask = animator.Trigger(out evt);
                // Suspends this loop on the task that Trigger returned, so each seat plays its
                // animations one at a time.
                yield return animTask;
                if (evt != null)
                {
                    // Clears the event's fields after its animation, dropping the references it
                    // held to its type, payload and target.
                    evt.type = null;
                    evt.data = null;
                    evt.target = null;
                }
                evt = null;
            }
        }
        /// <summary>
        /// Linear search that returns the first animator whose seat ID matches; a negative ID
        /// returns null at once, and an ID that is not found also gives null.
        /// </summary>
        private AKGamePlayerInOutAnimator _FindAnimatorBySeatId(int seatId)
        {
            if(seatId < 0)
            {
                return null;
            }
            AKGamePlayerInOutAnimator animator = null;
            foreach(var node in this._playerInOutAnimator )
            {
                if(node._seatID == seatId)
                {
                    animator = node;
                    break;
                }
            }
            return animator;
        }
        public void PushJoinEvent(int seatId, string userId, IEvent evt)
        {
            try
            {
                AKGamePlayerInOutAnimator animator = _FindAnimatorBySeatId(seatId);                
                if (animator == null)
                {
                    Debug.LogErrorFormat("SubCtrlHelper | PushJoinEvent failed. animator null. seat:{0} user:{1}", seatId, userId);
                    return;
                }
                Debug.LogFormat("SubCtrlHelper | PushJoinEvent  seat:{0} ------user:{1}", seatId, userId);
                // Called on the animator before the new join event is queued.
                animator.ScreenEventList();
                animator.PushEvent(evt);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("SubCtrlHelper | PushJoinEvent exception. seatId:{0} user:{1} ex:{2}", seatId, userId, e);
            }
        }
        private IEnumerator TryPushJoinEvent(int seatId, string userId, IEvent evt)
        {
            yield return 0;
            var animator = _FindAnimatorBySeatId(seatId);
            if (animator != null)
            {
                if (animator._apiEventList.Count == 0)
                {
                    Debug.LogError("&&&&&&&&&&&&&&&&&&&&&&&&&&&:PushJoinEvent" + Time.realtimeSinceStartup);
                    animator.PushEvent(evt);
                }
                else
                {
                    this.StartCoroutine(TryPushJoinEvent(seatId, userId, evt));
                }
            }
        }
        public void PushLeaveEvent(int seatId, string userId, IEvent evt)
        {
            if(userId == "100000001")
            {
                Debug.Log("");
            }
            try
            {
                AKGamePlayerInOutAnimator animator = _FindAnimatorBySeatId(seatId);
                if (animator == null)
                {
                    Debug.LogErrorFormat("SubCtrlHelper | PushLeaveEvent failed. animator null. seat:{0} userId:{1}", seatId, userId);
                    return;
                }
                // The check only logs; the event is queued either way.
                if (!animator.CheckValidLeaveEvtByUserId(userId))
                {
                    Debug.LogErrorFormat("SubCtrlHelper | PushLeaveEvent failed. invalid seatId:{0} userId:{1}", seatId, userId);
                }
                Debug.LogFormat("SubCtrlHelper | PushLeaveEvent  seat:{0} ------userId:{1}", seatId, userId);
                animator.PushEvent(evt);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("SubCtrlHelper | PushLeaveEvent exception. seatId:{0} userId:{1} ex:{2}", seatId, userId, e);
            }
        }
        private IEnumerator TryPushLeaveEvent(AKGamePlayerInOutAnimator animator, string userId, IEvent evt )
        {
            yield return 0;
            if(animator != null)
            {
                if (animator._apiEventList.Count == 0)
                {
                    Debug.LogError("&&&&&&&&&&&&&&&&&&&&&&&&&&&:PushLeaveEvent" + Time.realtimeSinceStartup);
                    animator.PushEvent(evt);
                }
                else
                {
                    this.StartCoroutine(TryPushLeaveEvent(animator,userId, evt));
                }
            }
        }
        public void SendPreCmd(int seatId, AKGamePlayerInOutAnimator.PreCmd cmd, object []param)
        {
            try
            {
                AKGamePlayerInOutAnimator animator = _FindAnimatorBySeatId(seatId);
                if (animator == null)
                {
                    Debug.LogErrorFormat("SubCtrlHelper | SendPreCmd failed. animator null. seat:{0}", seatId);
                    return;
                }
                animator.SendPreCmd(cmd, param);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("SubCtrlHelper | SendPreCmd exception. seatId:{0} ex:{1}", seatId, e);
            }
        }
        /// <summary>
        /// Validates the inputs straight away, but the seats are only reset when the returned task
        /// calls its callback. initJoinInfos may list fewer players than there are seats, while
        /// presentInfoList must have at least one entry per seat because it is indexed by seat.
        /// </summary>
        public CoroutineSynTask ResetSeatsInfo(List<AKPlayerJoin> initJoinInfos, List<AKJoinLeavePresentInfo> presentInfoList)
        {
            if(initJoinInfos == null || initJoinInfos.Count > this._playerInOutAnimator.Count)
            {
                Debug.LogError("SubCtrlHelper |  ResetSeatsInfo failed. joinInfos invalid");
                return null;
            }
            if(presentInfoList == null || presentInfoList.Count < this._playerInOutAnimator.Count)
            {
                Debug.LogError("SubCtrlHelper |  ResetSeatsInfo failed. presentInfoList invalid");
                return null;
            }
            CoroutineCustomTask task = CoroutineCustomTask.Create();
            task.SetTargetCallback((object param) =>
            {
                for (int i = 0; i < this._playerInOutAnimator.Count; ++i)
                {
                    AKGamePlayerInOutAnimator animator = this._playerInOutAnimator[i];
                    if (animator != null)
                    {
                        // Stops the old loop before Reset so that no previous coroutine keeps
                        // running on the animator after it is set up again.
                        if (animator._playInOutCoroutine != null)
                        {
                            StopCoroutine(animator._playInOutCoroutine);
                            animator._playInOutCoroutine = null;
                        }                        
                        animator.Reset();
                        // Seat ID is the list index: with 5 animators the seats are 0 to 4.
                        animator._seatID = i;

                        animator._JoinInAnimDelegate = this._JoinInDelegate;
                        animator._LeaveAnimDelegate = this._LeaveDelegate;

                        animator.SetPresentInfo(presentInfoList[i]);
                        // Gives the seat the first join entry with a matching seat ID, e.g. an
                        // entry with _seatID 3 goes to animator 3; seats with no entry keep
                        // whatever Reset left.
                        for(int j = 0; j < initJoinInfos.Count; ++j)
                        {
                            var node = initJoinInfos[j];
                            if(node._seatID == animator._seatID)
                            {
                                animator._currentSeatPlayer = node;
                                break;
                            }
                        }                        
                        animator._playInOutCoroutine = this.StartCoroutine(this._AnimatorRunning(animator));
                    }
                }
                // Returns 0.0f once all seats have been set up again.
                return 0.0f;
            });
            
            return task;

        }
        public CoroutineSynTask WaitPlayerJoinIn(AKPlayerJoin toJoinPlayer)
        {
            // Starts at -1 so the catch block still logs a seat when the exception comes before
            // the assignment.
            int seatId = -1;
            try
            {
                if (toJoinPlayer == null)
                {
                    Debug.LogError("SubCtrlHelper | WaitPlayerJoinIn param toJoinPlayer is null");
                    return null;
                }
                seatId = toJoinPlayer._seatID;
                AKGamePlayerInOutAnimator animator = this._FindAnimatorBySeatId(seatId);
                if (animator == null)
                {
                    Debug.LogErrorFormat("SubCtrlHelper | WaitPlayerJoinIn find animator failed .seat:{0}", seatId);
                    return null;
                }                
                return animator.WaitPlayerJoinInForGameStart(toJoinPlayer);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("SubCtrlHelper | WaitPlayerJoinIn exception.seat:{0} ex:{1}", seatId, e);
                return null;
            }
        }

        /// <summary>
        /// Gives the info to every animator rather than looking one up by userId. An exception from
        /// one animator ends the loop, so the animators after it are not updated.
        /// </summary>
        public void UpdateUserBaseInfo(string userId, OtherBaseInfo baseInfo)
        {
            if (baseInfo == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper | UpdateUserBaseInfo invalid info. user:{0}", userId);
                return;
            }
            try
            {
                for (int i = 0; i < this._playerInOutAnimator.Count; ++i)
                {
                    this._playerInOutAnimator[i].UpdateUserBaseInfo(baseInfo);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("SubCtrlHelper | UpdateUserBaseInfo exception userId:{0}, ex:{1}.", userId, e);
            }
            return;
        }
        public void UpdateUserModelInfo(List<AKNeedChangeRoleInfo> roleInfos)
        {        
            if(roleInfos == null)
            {
                Debug.LogError("SubCtrlHelper | UpdateUserModelInfo param null");
                return;
            }
            // An empty list is treated as nothing to do and returns without logging, unlike null.
            if (roleInfos.Count <= 0)
            {               
                return;
            }
            try
            {
                for (int i = 0; i < this._playerInOutAnimator.Count; ++i)
                {
                    this._playerInOutAnimator[i].UpdateUserModelInfo(roleInfos);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("SubCtrlHelper | UpdateUserModelInfo exception ex:{0}.", e);
            }
        }
    }
}

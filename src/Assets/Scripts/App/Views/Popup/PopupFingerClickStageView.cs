/*
 * Finger pointer for one novice-guide step. SetFingerTransform and SetFingeStage store the
 * placement, duration and stage before FadeIn, which reparents and shows the pointer, starts a
 * countdown and raises the shared finger-guide flag. When the countdown ends, the pointer fades
 * out. For the KnapsackStage or LobbyFeedbackStage, it then resets the current stage and
 * dispatches either the lobby-guide finish or the next lobby guide view. Recording the stage is a
 * separate call, SaveGuideStage.
 */
using UnityEngine;
using System.Collections;

namespace VELLAVO.Views
{
    public class PopupFingerClickStageView : UIView
    {
        float _showTime = 2.8f;
        Transform _parentTransform;
        Vector3 _localPostion;
        ENoviceGuideStage _guideStage;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void FadeIn()
        {
            base.FadeIn();
            Init ();
            ShowTime ();
            NoviceGuideData.GetInstance()._isFingerGuide = true;
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            NoviceGuideData.GetInstance()._isFingerGuide = false;
            base.FadeOut(isNeedDestroy);
        }

        public void SaveGuideStage()
        {
            // The play-now stage is never recorded or uploaded here.
            if(_guideStage == ENoviceGuideStage.PlayNowStage)
            {
                return;
            }

            if(!NoviceGuideData.GetInstance().HaveGuided (_guideStage))
            {
                NoviceGuideData.GetInstance().SetGuideData(_guideStage);
                dispatcher.Dispatch ("UpLoadingGuideData", NoviceGuideData.GetInstance().GetCurrentHavedGuideData(_guideStage));
            }
        }

        public void Init()
        {
            if (_parentTransform != null)
            {
                this.gameObject.transform.SetParent (_parentTransform);
                this.gameObject.transform.localPosition = _localPostion;
                this.gameObject.SetActive (true);
            }
        }

        public void ShowTime()
        {
            if (_showTime > 0)
            {
                // Earlier countdowns keep running; each FadeIn adds one more timer, and each timer
                // ends in FadeOut.
                StartCoroutine (GuideDownTime());
            }
        }

        IEnumerator GuideDownTime()
        {
            yield return Yielders.GetWaitForSeconds (_showTime);
            FadeOut ();

            // Reads the shared current stage, not _guideStage, so the branch depends on what the
            // guide data holds when the timer ends.
            if (NoviceGuideData.GetInstance()._currentGuideStage == ENoviceGuideStage.KnapsackStage) 
            {
                NoviceGuideData.GetInstance()._currentGuideStage = ENoviceGuideStage.None;

                // Resuming the newbie phase ends the lobby guide directly; any other reason shows
                // the lobby guide view next.
                if (NoviceGuideData.GetInstance()._lobbyFeedbackGuideReason == LobbyFeedbackGuideReason.Resume_NewbiePhase) 
                {
                    dispatcher.Dispatch ("LobbyGuideFinish");
                } 
                else 
                {
                    dispatcher.Dispatch ("ShowLobbyGuideView");
                }
            } 
            else if (NoviceGuideData.GetInstance()._currentGuideStage == ENoviceGuideStage.LobbyFeedbackStage) 
            {
                NoviceGuideData.GetInstance()._currentGuideStage = ENoviceGuideStage.None;
                dispatcher.Dispatch ("LobbyGuideFinish");
            }
        }

        public void SetFingerTransform(Transform pParentTransform, Vector3 pVector, float pShowTime)
        {
            // A null parent discards all three arguments, so the previous duration is kept as
            // well.
            if (pParentTransform != null) 
            {
                _parentTransform = pParentTransform;
                _localPostion = pVector;
                _showTime = pShowTime;
            }
        }

        public void SetFingeStage(ENoviceGuideStage pEGuideStage)
        {
            _guideStage = pEGuideStage;
        }

        public void HideFinger()
        {
            this.gameObject.SetActive (false);
        }
    }
}

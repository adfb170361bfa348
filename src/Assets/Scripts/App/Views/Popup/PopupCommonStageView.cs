/*
 * Timed dialogue bubble for one novice-guide stage. Before FadeIn, a caller stores the text,
 * parent, local offset and duration with SetDialogue and the stage with SetDialogueStage. FadeIn
 * then reparents and shows the bubble, starts the countdown, records the stage as guided and
 * raises the shared dialogue-guide flag, which FadeOut clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace VELLAVO.Views
{
    public class PopupCommonStageView : UIView
    {
        /// <summary>
        /// Default lifetime in seconds, used when SetDialogue is never called or rejects its input.
        /// </summary>
        float _showTime = 2.8f;
        ENoviceGuideStage _guideStage;
        Text _showText;
        Transform _parentTransform;
        Vector3 _localPostion;
        string _tips;

        public override void FadeIn()
        {
            base.FadeIn();
            Init ();
            ShowTime ();
            NoviceGuideData.GetInstance()._isDialogueGuide = true;
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            NoviceGuideData.GetInstance()._isDialogueGuide = false;
            base.FadeOut(isNeedDestroy);
        }

        public void Init()
        {
            _showText = GetChildUIText ("Text");
            // Both values are set only by SetDialogue, so without that call the view keeps its
            // current parent and text.
            if (_parentTransform != null && _tips != null)
            {
                this.gameObject.transform.SetParent (_parentTransform);
                this.gameObject.transform.localPosition = _localPostion;
                _showText.text = _tips;
                this.gameObject.SetActive (true);
            }
        }

        public void ShowTime()
        {
            // A zero or negative duration skips both the auto-close and the stage save.
            if (_showTime > 0)
            {
                // Stops any countdown left from an earlier FadeIn, so only the newest one can
                // close the view.
                StopAllCoroutines ();
                StartCoroutine (GuideDownTime());

                // Marks and uploads the stage once; a stage that is already guided is not
                // dispatched again.
                if(!NoviceGuideData.GetInstance ().HaveGuided (_guideStage))
                {
                    NoviceGuideData.GetInstance().SetGuideData(_guideStage);
                    dispatcher.Dispatch ("UpLoadingGuideData", NoviceGuideData.GetInstance().GetCurrentHavedGuideData(_guideStage));
                }
            }
        }

        IEnumerator GuideDownTime()
        {
            yield return Yielders.GetWaitForSeconds (_showTime);
            FadeOut ();
        }

        public void SetDialogueStage(ENoviceGuideStage pEGuideStage)
        {
            _guideStage = pEGuideStage;
        }

        public void SetDialogue(string pTips, Transform pParentTransform, Vector3 pVector, float pShowTime)
        {
            if (pParentTransform != null && pTips != null) 
            {   
                _parentTransform = pParentTransform;
                _tips = pTips;
                _localPostion = pVector;
                _showTime = pShowTime;
            }
        }

        public void HideDialogue()
        {
            this.gameObject.transform.position = Vector3.zero;
            _showText.text = "";
        }
    }     
}      

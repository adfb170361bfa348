/*
 * Plays the bankrupt-award popup as a timed chain once FadeIn is called. The tip animates in, then
 * slides toward Down_Panel in the AKGameRoom scene or toward Head_Panel elsewhere, snaps back and
 * hides; in AKGameRoom a coin-gain effect follows before FadeOut. Each step schedules the next
 * with Invoke, using clip lengths as delays, so the chain depends on the method names staying as
 * written. Init must run before FadeIn to cache the panels, animations and texts, and
 * SetBankruptAward fills both coin labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
namespace VELLAVO.Views
{
    public class BankruptAwardTipView : UIView
    {
        Vector3 _upVector;
        Vector3 _downVector;
        Vector3 _oldVector;
        GameObject _rewardAnimGo; //破产奖励隐藏显示的根节点
        Animation _insolvencyRewardAnim;//破产奖励动画组件
        Text _awardCountText;
        GameObject _coinChangeAnimGo;
        Animation _coinChangeAnim;
        Text _coinsText;
        /// <summary>
        /// Local positions for the tip in the hall and in AKGameRoom respectively.
        /// </summary>
        Vector3 _hallTipsViewPosX = new Vector3(-220.0f, 22.0f, 0.0f);
        Vector3 _roomTipsViewPosX = new Vector3(25.0f, 22.0f, 0.0f);

        internal void Init()
        {
            _upVector = GetChildGameObject("Head_Panel").transform.position;
            _downVector = GetChildGameObject("Down_Panel").transform.position;
            _rewardAnimGo = GetChildGameObject("InsolvencyRewardTips");
            // World position at Init time; HideSelf returns the tip here so the next run starts
            // from the same place.
            _oldVector = _rewardAnimGo.transform.position;
            _insolvencyRewardAnim = _rewardAnimGo.gameObject.GetComponent<Animation>();
            _awardCountText = GetChildUIText("InsolvencyRewardTips/Image_Bg/Text_Number");
            _coinChangeAnimGo = GetChildGameObject("InsolvencyReward_Effect");
            _coinChangeAnim = _coinChangeAnimGo.GetComponent<Animation>();
            _coinsText = GetChildUIText("InsolvencyReward_Effect/Text_number");
        }

        public void SetBankruptAward(BankruptAwardNotify awardinfo)
        {
            _awardCountText.text = FormatUtil.MoneyFormatFull(awardinfo._coinsCount);
            // The effect label shows the same amount joined with a "+" by
            // StringBuilderHelper.GetPathString.
            _coinsText.text = StringBuilderHelper.GetPathString("+", FormatUtil.MoneyFormatFull(awardinfo._coinsCount));
        }

        void StartRewardAnim()
        {
            if (null != _insolvencyRewardAnim)
            {
                _rewardAnimGo.SetActive(true);
                Scene curScene = SceneManager.GetActiveScene();
                if (curScene.name.Equals("AKGameRoom"))
                {
                    _rewardAnimGo.transform.localPosition = _roomTipsViewPosX;
                }
                else
                {
                    _rewardAnimGo.transform.localPosition = _hallTipsViewPosX;
                }
                // The first clip's length is the delay before the slide phase starts.
                float staySec = _insolvencyRewardAnim["InsolvencyRewardTips"].clip.length;
                _insolvencyRewardAnim.Play("InsolvencyRewardTips");
                Debug.Log(string.Format("staySec:{0}", staySec.ToString()));
                Invoke("DelayPlayAwardAnim", staySec);
            }
        }
 
        void StartCoinsChangeAnim()
        {
            if (SceneManager.GetActiveScene().name.Equals("AKGameRoom"))
            {
                if (null != _coinChangeAnim)
                {
                    _coinChangeAnimGo.SetActive(true);
                    _coinChangeAnim.Play("AddMoney");
                    // The coin effect is hidden and the view faded out 1.5 s after it starts.
                    Invoke("HideChangeCoinsAnim", 1.5f);
                }
            }
            else
            {
                FadeOut();
            }
        }

        void HideChangeCoinsAnim()
        {
            if (null != _coinChangeAnim)
            {
                _coinChangeAnim.gameObject.SetActive(false);
            }
            FadeOut();
        }

        void DelayPlayAwardAnim()
        {
            Vector3 destination;
            Scene curScene = SceneManager.GetActiveScene();
            if (curScene.name.Equals("AKGameRoom"))
            {
                destination = _downVector;
            }
            else
            {
                destination = _upVector;
            }
            Debug.Log("DelayPlayAwardAnim");
            float staySec = _insolvencyRewardAnim["InsolvencyRewardTips2"].clip.length;
            _insolvencyRewardAnim.Play("InsolvencyRewardTips2");
            // The slide lasts as long as the second clip; HideSelf waits 0.2 s more so the tween
            // has finished before the tip is reset.
            _rewardAnimGo.transform.DOMove(destination, staySec).SetEase(Ease.OutQuart);  
            Invoke("HideSelf", staySec + 0.2f);
        }

        void HideSelf()
        {
            // A zero-duration tween moves the tip back at once.
            _rewardAnimGo.transform.DOMove(_oldVector, 0).SetEase(Ease.Linear);  //回位
            _rewardAnimGo.SetActive(false);
            StartCoinsChangeAnim();
        }

        public override void FadeIn()
        {
            base.FadeIn();
            StartRewardAnim();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // Both branches of StartCoinsChangeAnim end here, so the RoomPopUpFadeOut notification
            // goes out at the end of each run.
            dispatcher.Dispatch("RoomPopUpFadeOut", RoomPopUpId.BankruptAward);    
            base.FadeOut(isNeedDestroy);
        }
    }
}

/*
 * Free-chip award panel with three mutually exclusive roots: countdown, prize ready to take, and
 * nothing accumulated. Init caches the children and wires the take button. RefreshInfo reads
 * LoginAwardModel to pick the root and the light effect. The countdown callbacks write minute and
 * second digits, and the end callback switches to the prize root. A roll animation shows the chip
 * amount: ResetRollView restores symbol texts before the prize root is shown, and PlayRollAnim
 * later writes the digits.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using VELLAVO;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;


namespace VELLAVO.Views
{
    public class AKFreeAwardInfo : UIView
    {
        private const string C_ROOT_COUNTDOWNING = "CountDown";                         //倒计时
        private const string C_ROOT_PRIZE_TOTAKE = "Reviece";                           //有奖可领取

        private const string C_ROOT_NO_PRIZE_TOTAKE = "NoReviece";                      //无奖积累中
        private const string C_TEXT_MINUTE_DECADE = "CountDown/Image_Number_BG1/Text"; //倒计时分钟十位数文本
        private const string C_TEXT_MINUTE_UNIT = "CountDown/Image_Number_BG2/Text"; //倒计时分钟个位数文本
        private const string C_TEXT_SEC_DECADE = "CountDown/Image_Number_BG3/Text"; //倒计时秒十位数文本
        private const string C_TEXT_SEC_UNIT = "CountDown/Image_Number_BG4/Text"; //倒计时秒个位数文本

        private GameObject m_RootCountingDown;
        private GameObject m_RootPrizeToTake;
        private GameObject m_RootNoPrizeToTake;

        private Text m_TextMinDecade;
        private Text m_TextMinUnit;
        private Text m_TextSecDecade;
        private Text m_TextSecUnit;

        private Transform tfFreeChipLight;
        private const string C_EF_Light = "EF_Light";

        //领取Free筹码
        private const string C_BTN_TAKE_PRIZE = "Reviece/Button_Reviece";               //按钮
        private Button m_btnTakePrize;

        private const string C_COUNTDOWN_KEY = "ActivityPrizeCountDown";
        private const int C_COUNTDOWN_TOTALNUM = -1;

        //有奖可领取界面动画
        private const int C_TEXT_NUM = 5;
        private const string C_ROLL_ANIM = "Reviece/Receive/Roller_Number";
        private Animation m_RollAnim;
        Text[] _text_Chip_Symbols;
        GameObject[] _go_Effect_Rolls;
        float _textNumPosY;
        float _textChipSymbolPosY;
        Text[] _textNums;
        enum EM_RootType
        {
            CountDown,
            Receive,
            NoReceive,
        };
        public void Init()
        {
            m_RootCountingDown = GetChildGameObject(C_ROOT_COUNTDOWNING);
            m_RootPrizeToTake = GetChildGameObject(C_ROOT_PRIZE_TOTAKE);
            m_RootNoPrizeToTake = GetChildGameObject(C_ROOT_NO_PRIZE_TOTAKE);

            m_TextMinDecade = GetChildUIText(C_TEXT_MINUTE_DECADE);
            m_TextMinUnit = GetChildUIText(C_TEXT_MINUTE_UNIT);
            m_TextSecDecade = GetChildUIText(C_TEXT_SEC_DECADE);
            m_TextSecUnit = GetChildUIText(C_TEXT_SEC_UNIT);

            m_btnTakePrize = GetChildUIButton(C_BTN_TAKE_PRIZE);
            if (m_btnTakePrize != null)
            {
                // The button turns itself non-interactable after dispatching, so repeated clicks
                // are ignored until RefreshInfo sets it interactable again.
                m_btnTakePrize.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                    dispatcher.Dispatch("ApplyTakeFreeAward");
                    m_btnTakePrize.interactable = false;
                });
            }
            tfFreeChipLight = transform.Find(C_EF_Light);
            m_RollAnim = GetChildAnimation(C_ROLL_ANIM);
            // Four digit texts, from Text_1_1 to Text_4_1 under the roller; _textNumPosY keeps the
            // y of the last one found and serves as the shared rest height in ResetRollView.
            _textNums = new Text[C_TEXT_NUM - 1];
            for (int i = 1; i <= _textNums.Length; i++)
            {
                string path = StringBuilderHelper.GetPathString(C_ROLL_ANIM, "/Text_", i.ToString(), "_1");
                Text textNum = GetChildUIText(path);
                if (textNum != null)
                {
                    _textNums[i - 1] = textNum;
                    _textNumPosY = textNum.transform.localPosition.y;
                }
            }
            //新初始化
            _text_Chip_Symbols = new Text[C_TEXT_NUM - 1];
            // Symbol texts Text_1 to Text_4, with their rest height kept in the same way in
            // _textChipSymbolPosY.
            for (int j = 1; j <= _text_Chip_Symbols.Length; j++)
            {
                string path = StringBuilderHelper.GetPathString(C_ROLL_ANIM, "/Text_", j.ToString());
                Text textNum = GetChildUIText(path);
                if (textNum != null)
                {
                    _text_Chip_Symbols[j - 1] = textNum;
                    _textChipSymbolPosY = textNum.transform.localPosition.y;
                }
            }
            // The roll effect objects start hidden; ResetRollView hides them again.
            _go_Effect_Rolls = new GameObject[C_TEXT_NUM - 1];
            for (int i = 1; i <= _go_Effect_Rolls.Length; i++)
            {
                string path = StringBuilderHelper.GetPathString(C_ROLL_ANIM, "/P_Roll_", i.ToString());
                GameObject go = GetChildGameObject(path);
                if (go != null)
                {
                    go.SetActive(false);
                    _go_Effect_Rolls[i - 1] = go;
                }
            }
        }

        /// <summary>
        /// 刷新免费筹码的领取信息
        /// </summary>
        public void RefreshInfo()
        {
            // With awards left and OutTime 0, the panel shows the prize root with the light and
            // resets the roller; with awards left and any other OutTime, it shows the countdown
            // without the light; with none left, it shows the empty root.
            LoginAwardInfo awardInfo = LoginAwardModel.Instance.GetLoginAwardInfo;
            if (awardInfo == null)
            {
                return;
            }
            if (awardInfo.LeftCount > 0)
            {
                int outTime = awardInfo.OutTime;
                bool b_needShow = outTime == 0;
                ShowLight(b_needShow);
                if (b_needShow)
                {
                    ResetRollView();
                    ShowChildRoot(EM_RootType.Receive);

                }
                else
                {
                    ShowChildRoot(EM_RootType.CountDown);
                }

            }
            else
            {
                ShowChildRoot(EM_RootType.NoReceive);
                ShowLight(false);
            }
            // Undoes the interactable lock set by the button's click handler.
            m_btnTakePrize.interactable = true;
        }
        public void ShowLight(bool bShow)
        {
            if (null == tfFreeChipLight)
            {
                return;
            }
            tfFreeChipLight.gameObject.SetActive(bShow);
        }

        //播放动画
        public void PlayRollAnim(string chip)
        {
            StartCoroutine(PlayRollAnim_i(chip));
        }
        /// <summary>
        /// Plays the roller animation, waits half a second, then writes the digits; chip must have
        /// at least four characters, and only the first four are read.
        /// </summary>
        IEnumerator PlayRollAnim_i(string chip)
        {
            m_RollAnim.Play();
            yield return Yielders.GetWaitForSeconds((float)0.5f);
            for (int i = 0; i < _textNums.Length; i++)
            {
                // Each character is turned into a digit by subtracting '0' and written in reverse
                // order; for example, "1250" puts 1 in the last text and 0 in the first.
                int chipValue = chip[i] - '0';
                string indexChip = chipValue.ToString();
                _textNums[_textNums.Length - i - 1].text = indexChip;
            }
        }
        /// <summary>
        /// Wraps the amount in a single reward entry of type "1" whose image comes from
        /// FormatUtil.ChipImgId, and dispatches it for the reward window.
        /// </summary>
        public void ShowTakeAwardSuccess(long pChipCount)
        {
            List<CommonRewardInfo> rewardList = new List<CommonRewardInfo> { };
            CommonRewardInfo rewardInfo = new CommonRewardInfo();

            rewardInfo.m_type = "1";
            rewardInfo.m_imgId = FormatUtil.ChipImgId(pChipCount);
            rewardInfo.count = pChipCount;
            rewardList.Add(rewardInfo);

            CommonRewardWindow commonRewardWindow = new CommonRewardWindow();
            commonRewardWindow.m_rewardList = rewardList;
            dispatcher.Dispatch("ShowReceiveRewardView", commonRewardWindow);
        }

        /// <summary>
        /// Toggles the Button component itself, which is separate from the interactable flag used
        /// by the click handler and RefreshInfo; both must allow clicks.
        /// </summary>
        public void RefreshBtnEnble(bool isShow)
        {
            if (m_btnTakePrize != null)
            {
                m_btnTakePrize.enabled = isShow;
            }
        }

        /// <summary>
        /// If any root is missing, nothing changes; otherwise all are hidden and then exactly one
        /// is shown.
        /// </summary>
        private void ShowChildRoot(EM_RootType pType)
        {
            if (null == m_RootCountingDown || null == m_RootPrizeToTake || null == m_RootNoPrizeToTake)
            {
                return;
            }
            m_RootCountingDown.SetActive(false);
            m_RootPrizeToTake.SetActive(false);
            m_RootNoPrizeToTake.SetActive(false);

            switch (pType)
            {
                case EM_RootType.CountDown:
                    m_RootCountingDown.SetActive(true);
                    break;
                case EM_RootType.Receive:
                    m_RootPrizeToTake.SetActive(true);
                    break;
                case EM_RootType.NoReceive:
                    m_RootNoPrizeToTake.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Reads the last five characters of the formatted time as two minute digits, a separator
        /// and two second digits. For example, "05:09" gives 0, 5, 0 and 9. A string shorter than
        /// five characters, or a count of 0 or below, leaves the digits unchanged.
        /// </summary>
        public void OnCountDownUpdateCallback(int curCountDownSecs)
        {
            Debug.Log("AKFreeAwardInfo.OnCountDownUpdateCallback");

            if (curCountDownSecs > 0)
            {
                char[] minutes = FormatUtil.SecondTimesToMS(curCountDownSecs).ToCharArray();
                if (minutes.Length < C_TEXT_NUM)
                {
                    return;
                }
                //分钟十位数
                m_TextMinDecade.text = minutes[minutes.Length - C_TEXT_NUM].ToString();
                //分钟个位数
                m_TextMinUnit.text = minutes[minutes.Length - C_TEXT_NUM + 1].ToString();
                //秒钟十位数
                m_TextSecDecade.text = minutes[minutes.Length - C_TEXT_NUM + 3].ToString();
                //秒钟个位数
                m_TextSecUnit.text = minutes[minutes.Length - C_TEXT_NUM + 4].ToString();
            }
        }

        /// <summary>
        /// Unlike RefreshInfo, this neither resets the roller nor changes the button state.
        /// </summary>
        public void OnCountDownEndCallback()
        {
            Debug.Log("AKFreeAwardInfo.OnCountDownEndCallback");

            ShowChildRoot(EM_RootType.Receive);
            ShowLight(true);//自己倒计时到了，不等服务器的消息，就显示闪光

        }
        /// <summary>
        /// Returns the roller to its start: the digit texts are hidden at their rest height with no
        /// rotation and unit scale, the symbol texts are shown, and all roll effects are hidden.
        /// </summary>
        private void ResetRollView()
        {
            for (int i = 0; i < _textNums.Length; i++)
            {
                Text text_num = _textNums[i];
                if (text_num != null)
                {
                    Transform transform_num = text_num.transform;
                    transform_num.gameObject.SetActive(false);
                    transform_num.localPosition = new Vector3(transform_num.localPosition.x, _textNumPosY, transform.localPosition.z);
                    transform_num.localEulerAngles = Vector3.zero;
                    transform_num.localScale = Vector3.one;
                    text_num.text = LocalizationManager.Instance().GetLocalizationText("ChipSymbol");
                }
            }

            for (int i = 0; i < _text_Chip_Symbols.Length; i++)
            {
                Text text_num = _text_Chip_Symbols[i];
                if (text_num != null)
                {
                    Transform transform_num = text_num.transform;
                    transform_num.gameObject.SetActive(true);
                    transform_num.localPosition = new Vector3(transform_num.localPosition.x, _textChipSymbolPosY, transform_num.localPosition.z);
                    transform_num.localEulerAngles = Vector3.zero;
                    transform_num.localScale = Vector3.one;
                    text_num.text = LocalizationManager.Instance().GetLocalizationText("ChipSymbol");
                }
            }
            for (int i = 0; i < _go_Effect_Rolls.Length; i++)
            {
                GameObject go = _go_Effect_Rolls[i];
                if (go != null)
                {
                    go.SetActive(false);
                }
            }
        }
    }
}

/*
 * Shows and hides five action buttons that are children of this view, and turns each click into
 * named dispatcher events. Init must run first: it finds each button child once, attaches a click
 * handler that plays the common click sound and then dispatches one or more action events followed
 * by "RoomCommonClickBtnEvent", and hides the button. The visibility setters then switch single
 * buttons on or off, and Reset hides them all. A button whose child is not found stays null, and
 * every method skips it.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO;

namespace VELLAVO.Views
{
    public class AKUISelfButton : VELLAVO.Basement.UIBaseView
    {            
        /// <summary>
        /// Child names looked up with transform.Find relative to this view, so renaming or moving a
        /// child in the hierarchy leaves its field null and the button silently unused.
        /// </summary>
        const string C_BTN_DISCARD = "Button_Post";
        const string C_BTN_FOLLOW = "Button_Follow";
        const string C_BTN_SMALL_DRAW = "Button_SmallDraw";
        const string C_BTN_DRAW = "Button_Draw";
        const string C_BTN_COMPARE = "Button_Compare";

        /// <summary>
        /// Each field stays null until InitButtonListeners finds the matching child.
        /// </summary>
        private GameObject m_ObjPostBtn;//出牌按钮
        private GameObject m_ObjComparePokerBtn;//比牌按钮
        private GameObject m_ObjDrawPokerBtn;//摸牌按钮
        private GameObject m_ObjFollowPokerBtn;//跟注按钮
        private GameObject m_ObjSmallDrawBtn;//小抽按钮

        /// <summary>
        /// Call this before any setter; until then every field is null and the setters do nothing.
        /// Calling it again adds no second listener, because each lookup only runs while its field
        /// is still null.
        /// </summary>
        public void Init()
        {
            InitButtonListeners();
        }

        //改变跟注按钮显示状态
        public void SetFollowBtnVisible(bool pbShow)
        {
            // Acts only when the state really changes, so a repeated call with the same value does
            // nothing. When hiding, the scale is put back to one, so a scale change made while the
            // button was visible is gone the next time it is shown.
            if (m_ObjFollowPokerBtn != null && m_ObjFollowPokerBtn.activeSelf != pbShow)
            {
                m_ObjFollowPokerBtn.SetActive(pbShow);
                if (!pbShow)
                {
                    m_ObjFollowPokerBtn.transform.localScale = Vector3.one;
                }
            }
        }
        //改变小抽按钮显示状态
        public void SetSmallDrawBtnVisible(bool pbShow)
        {
            // Same change-only guard and scale reset as the follow button.
            if (m_ObjSmallDrawBtn != null && m_ObjSmallDrawBtn.activeSelf != pbShow)
            {
                m_ObjSmallDrawBtn.SetActive(pbShow);
                if (!pbShow)
                {
                    m_ObjSmallDrawBtn.transform.localScale = Vector3.one;
                }
            }
        }
        //改变对比按钮显示状态
        public void SetCompareBtnVisible(bool pbShow)
        {
            // Same change-only guard and scale reset as the follow button.
            if (m_ObjComparePokerBtn != null && m_ObjComparePokerBtn.activeSelf != pbShow)
            {
                m_ObjComparePokerBtn.SetActive(pbShow);
                if (!pbShow)
                {
                    m_ObjComparePokerBtn.transform.localScale = Vector3.one;
                }
            }
        }
        //改变摸牌按钮显示状态
        public void SetDrawBtnVisible(bool pbShow)
        {
            // Same change-only guard and scale reset as the follow button.
            if (m_ObjDrawPokerBtn != null && m_ObjDrawPokerBtn.activeSelf != pbShow)
            {
                m_ObjDrawPokerBtn.SetActive(pbShow);
                if (!pbShow)
                {
                    m_ObjDrawPokerBtn.transform.localScale = Vector3.one;
                }
            }
        }
        //改变出牌按钮按钮显示状态
        public void SetDiscardBtnVisible(bool pbShow)
        {
            // Same change-only guard and scale reset as the follow button.
            if (m_ObjPostBtn != null && m_ObjPostBtn.activeSelf != pbShow)
            {
                m_ObjPostBtn.SetActive(pbShow);
                if (!pbShow)
                {
                    m_ObjPostBtn.transform.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Order does not matter, since each setter touches only its own button. A button that is
        /// already hidden is skipped by its guard, so its scale is not reset here.
        /// </summary>
        public void Reset()
        {
            SetCompareBtnVisible(false);
            SetDiscardBtnVisible(false);
            SetDrawBtnVisible(false);
            SetFollowBtnVisible(false);
            SetSmallDrawBtnVisible(false);
        }

        private void InitButtonListeners()
        {
            // This null check keeps a second Init from finding the child again and adding a
            // duplicate click listener.
            if (m_ObjFollowPokerBtn == null)
            {
                Transform transDiscard = transform.Find(C_BTN_FOLLOW);
                if (transDiscard != null)
                {
                    m_ObjFollowPokerBtn = transDiscard.gameObject;
                    m_ObjFollowPokerBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The sound plays first, then the action event, then the shared room click
                        // event.
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        Dispatcher.Dispatch("ApplyFollowCard");
                        Dispatcher.Dispatch("RoomCommonClickBtnEvent");
                    });
                    // Each button starts hidden and appears only after its visibility setter is
                    // called with true.
                    m_ObjFollowPokerBtn.SetActive(false);
                }
            }

            if (m_ObjSmallDrawBtn == null)
            {
                Transform transDiscard = transform.Find(C_BTN_SMALL_DRAW);
                if (transDiscard != null)
                {
                    m_ObjSmallDrawBtn = transDiscard.gameObject;
                    m_ObjSmallDrawBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        // Small draw sends CancelFollow before ApplyDrawCard; apart from that
                        // extra first event it dispatches the same events as the draw button.
                        Dispatcher.Dispatch("CancelFollow");
                        Dispatcher.Dispatch("ApplyDrawCard");
                        Dispatcher.Dispatch("RoomCommonClickBtnEvent");
                    });
                    m_ObjSmallDrawBtn.SetActive(false);
                }
            }

            if (m_ObjDrawPokerBtn == null)
            {
                Transform transDiscard = transform.Find(C_BTN_DRAW);
                if (transDiscard != null)
                {
                    m_ObjDrawPokerBtn = transDiscard.gameObject;
                    m_ObjDrawPokerBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        Dispatcher.Dispatch("ApplyDrawCard");
                        Dispatcher.Dispatch("RoomCommonClickBtnEvent");
                    });
                    m_ObjDrawPokerBtn.SetActive(false);
                }
            }

            if (m_ObjComparePokerBtn == null)
            {
                Transform transDiscard = transform.Find(C_BTN_COMPARE);
                if (transDiscard != null)
                {
                    m_ObjComparePokerBtn = transDiscard.gameObject;
                    m_ObjComparePokerBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        Dispatcher.Dispatch("ApplyCompareCard");
                        Dispatcher.Dispatch("RoomCommonClickBtnEvent");
                    });
                    m_ObjComparePokerBtn.SetActive(false);
                }
            }

            if (m_ObjPostBtn == null)
            {
                // The discard field is found through the "Button_Post" child, and its click
                // dispatches ApplyDiscardCard.
                Transform transDiscard = transform.Find(C_BTN_DISCARD);
                if (transDiscard != null)
                {
                    m_ObjPostBtn = transDiscard.gameObject;
                    m_ObjPostBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        Dispatcher.Dispatch("ApplyDiscardCard");
                        Dispatcher.Dispatch("RoomCommonClickBtnEvent");
                    });
                    m_ObjPostBtn.SetActive(false);
                }
            }
        }
    }//Class_End
}//Namespace_End

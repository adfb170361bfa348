/*
 * Shows one playing card in a hand and handles its selection, click and play animations. Init
 * stores the card's suit and point, and RefreshView then loads the point and suit sprites from the
 * asset cache by formatted names. A child Button hooked up in Start sends clicks through OnClick,
 * which passes v_HandCardIndex to the stored callback only while IsCanClick is true. The selection
 * and discard tweens move local Y with DOTween, and the discard and follow tweens switch
 * IsCanClick off while the card moves. Reset clears tweens, height, selection and the callback so
 * the item can be reused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using DG.Tweening;
using strange.extensions.mediation.impl;
using VELLAVO.ApiModel;
using VELLAVO.Manager;


/// <summary>
/// 单独的扑克牌
/// </summary>
namespace VELLAVO.Views
{
    public class AKUIPokerItem : MonoBehaviour
    {
        /// <summary>
        /// public variable
        /// </summary>
        public bool v_IsFollowing { get; set; }     //是否是跟牌

        public bool v_HasSelected { get; set; }

        /// <summary>
        /// This is the value given to the click callback; Init does not set it, so the owner must
        /// assign it.
        /// </summary>
        public int v_HandCardIndex { get; set; }

        public AKPokerCard v_Poker { get; set; }

        public int v_PokerColor { get; set; }

        public int v_PokerPoint { get; set; }

        /// <summary>
        /// Init sets this to true; the discard and follow animations clear it and set it again when
        /// their tween completes.
        /// </summary>
        public bool IsCanClick { get; set; }

        /// <summary>
        /// inspector variable
        /// </summary>
        [SerializeField]
        private Image[] m_ImgPoint = null;                          //扑克点数图片
        /// <summary>
        /// RefreshView loops to this array's length, so any entries of m_ImgPoint beyond that count
        /// are never updated.
        /// </summary>
        [SerializeField]
        private Image[] m_ImgBoardLogo = null;                      //扑克花色图片 两个负责边角 一个负责中间
        [SerializeField]
        private Image m_ImgCenterLogo = null;                        //普通卡牌中间是图标
        [SerializeField]
        private Image m_ImgSpecialCenterLogo = null;                 //除普通卡牌中间是Q、K、J之外的图标

        /// <summary>
        /// Points up to this value show the suit logo in the centre; higher points show a face
        /// image instead, e.g. point 12 loads C_RES_POKER_Q.
        /// </summary>
        private const int C_MAX_NORMALPOINT = 10;
        private const string C_RES_POKER_J = "PokerUI_Spade_Prince";
        private const string C_RES_POKER_Q = "PokerUI_Spade_Queen";
        private const string C_RES_POKER_K = "PokerUI_Spade_King";

        /// <summary>
        /// v_PokerColor is cast straight to this enum. Club starts at 1, so values 1 to 4 map in
        /// order, and ToString feeds C_LOGO_IMG, e.g. 3 gives "PokerUI_Heart".
        /// </summary>
        private enum EM_ColorType
        {
            Club = 1,
            Diamond,
            Heart,
            Spade
        };

        /// <summary>
        /// This is an absolute local Y target, not an offset added to the current height.
        /// </summary>
        private float m_YOffset = 30f;                              //牌选中时Y轴偏移
        private float m_DurationAnim = 0.09f;                        //选中和未选中的动画时长
        /// <summary>
        /// Used as an absolute local Y target by both the discard and follow tweens.
        /// </summary>
        private float m_discardYOffset = 200;                       //出牌上升的偏移量        

        private Animation m_aniDiscardPoker = null;

        /// <summary>
        /// {0} takes the raw point number, e.g. a Diamond 12 gives "PokerUI_Red_12".
        /// </summary>
        private const string C_RED_POINT_IMG = "PokerUI_Red_{0}";          //红色牌点数前缀
        private const string C_BLACK_POINT_IMG = "PokerUI_Black_{0}";       //黑色牌点数前缀
        private const string C_LOGO_IMG = "PokerUI_{0}";                    //1-Club 2-Diamond 3-Heart 4-Spade

        private Action<int> m_ClickAction;

        #region Monodevelop init
        private void Start()
        {
            // The true argument lets this find a Button on an inactive child as well.
            Button btn = transform.GetComponentInChildren<Button>(true);
            if (null != btn)
            {
                btn.onClick.AddListener(OnClick);
            }
        }

        private void OnDestroy()
        {
            Button btn = transform.GetComponentInChildren<Button>(true);
            if (null != btn)
            {
                btn.onClick.RemoveListener(OnClick);
            }
        }
        #endregion

		/// <summary>
		/// A null card returns before anything changes. A null pClick keeps any earlier callback;
		/// only Reset clears it.
		/// </summary>
		public void Init(AKPokerCard pPokerCard, Action<int> pClick = null)
		{
			if (null == pPokerCard)
				return;

			if (null != pClick)
			{
				m_ClickAction = pClick;
			}
			v_Poker = pPokerCard;
			v_PokerColor = pPokerCard._color;
			v_PokerPoint = pPokerCard._point;
			v_HasSelected = false;
			v_IsFollowing = false;

            RefreshView();

            IsCanClick = true;
        }

        /// <summary>
        /// Moves the card up by m_discardYOffset for a moment to read its world position there into
        /// pPos, then puts it back before the tween starts. The return value is pAnimTime
        /// unchanged.
        /// </summary>
        public float PlayDiscardAnim(float pAnimTime,ref Vector3 pPos)
        {
            float animTotalTime = pAnimTime;
            IsCanClick = false;
            Vector3 originalPos = transform.localPosition;

            Vector3 nowPos = transform.localPosition;
            nowPos.y += m_discardYOffset;
            transform.localPosition = nowPos;
            pPos = transform.position;

            transform.localPosition = originalPos;

            transform.DOLocalMoveY(m_discardYOffset, pAnimTime)
                .SetEase(Ease.InSine).OnComplete(() =>
                {
                    IsCanClick = true;
                });
            return animTotalTime;
        }

        public float PlayFollowAnim(float pAnimTime)
        {
            float animTotalTime = pAnimTime;
            IsCanClick = false;

            // The Animation component is looked up once and then cached for later calls.
            if (null == m_aniDiscardPoker)
            {
                m_aniDiscardPoker = GetComponent<Animation>();
            }

            transform.DOLocalMoveY(m_discardYOffset, pAnimTime)
                .SetEase(Ease.InSine).OnComplete(() =>
                {
                    if(null != m_aniDiscardPoker)
                    {
                        m_aniDiscardPoker.Play();
                    }
                    IsCanClick = true;
                });

            // The clip only starts after the tween completes, so its length is added, e.g. 0.2
            // plus a 0.5 clip returns 0.7.
            if (null != m_aniDiscardPoker)
            {
                animTotalTime += m_aniDiscardPoker.clip.length;
            }

            return animTotalTime;
        }

        public void PlaySelectedAnim()
        {
            if (!v_HasSelected)
            {
                // Finishes any running tween on this transform so the new move starts from its end
                // state. The v_HasSelected check makes repeated calls do nothing.
                transform.DOComplete();
                transform.DOLocalMoveY(m_YOffset, m_DurationAnim).
                    SetEase(Ease.InSine);
                v_HasSelected = true;
            }
        }

        public void PlayDisSelectedAnim()
        {
            if (v_HasSelected)
            {
                transform.DOComplete();
                transform.DOLocalMoveY(0, m_DurationAnim).
                    SetEase(Ease.InSine);
                v_HasSelected = false;
            }
        }

        /// <summary>
        /// IsCanClick and v_IsFollowing are left unchanged here; the next Init sets them again.
        /// </summary>
        public void Reset()
        {
            transform.DOComplete();
            Vector3 nowPos = transform.localPosition;
            nowPos.y = 0;
            transform.localPosition = nowPos;
            StopAllCoroutines();
            v_HasSelected = false;
            m_ClickAction = null;
        }

        #region Private Function
        private void RefreshView()
        {
            EM_ColorType emColorType = (EM_ColorType)v_PokerColor;
            // Heart and Diamond use the red prefix, and every other value, including values
            // outside 1 to 4, uses the black one.
            string strPointImageName = emColorType == EM_ColorType.Heart || emColorType == EM_ColorType.Diamond ? string.Format(C_RED_POINT_IMG, v_PokerPoint)
                        : string.Format(C_BLACK_POINT_IMG, v_PokerPoint);
            string strIconLogo = string.Format(C_LOGO_IMG, emColorType.ToString());

            for (int i = 0; i < m_ImgBoardLogo.Length; i++)
            {
                if (i < m_ImgPoint.Length)
                {
                    m_ImgPoint[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(strPointImageName);
                }

                if (i < m_ImgBoardLogo.Length)
                {
                    m_ImgBoardLogo[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(strIconLogo);
                }
            }

            // If either centre image is missing, only the corner images are updated.
            if (null == m_ImgCenterLogo || null == m_ImgSpecialCenterLogo)
                return;

            string strReleationImageName = string.Empty;
            bool isNormalPoint = v_PokerPoint <= C_MAX_NORMALPOINT;

            if (isNormalPoint)
            {
                strReleationImageName = strIconLogo;
                m_ImgCenterLogo.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(strReleationImageName);
            }
            else
            {
                // Points 11, 12 and 13 map to the J, Q and K face images.
                switch (v_PokerPoint)
                {
                    case 11:
                        strReleationImageName = C_RES_POKER_J;
                        break;
                    case 12:
                        strReleationImageName = C_RES_POKER_Q;
                        break;
                    case 13:
                        strReleationImageName = C_RES_POKER_K;
                        break;
                }
                m_ImgSpecialCenterLogo.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(strReleationImageName);
            }

            // Only one centre image is shown: the suit logo for normal points, or the face image
            // otherwise.
            m_ImgCenterLogo.gameObject.SetActive(isNormalPoint);
            m_ImgSpecialCenterLogo.gameObject.SetActive(!isNormalPoint);
        }

        private void OnClick()
        {
            // The click is ignored while an animation has IsCanClick off or when no callback is
            // set; the sound only plays for clicks that get through.
            if (IsCanClick && null != m_ClickAction)
            {
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
                m_ClickAction(v_HandCardIndex);
            }
        }

        #endregion
    }
}

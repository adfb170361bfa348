/*
 * Drives one player's panel in the card-comparison view. It lays out that player's hand, sizes the
 * backgrounds to the card count, and shows or hides the point, result, winner, chip-flying and
 * knock/follow effects. Most public methods only schedule a private show or hide step through
 * DelayPlayAction, so callers build a timeline by passing delays, and each step later runs as a
 * coroutine of this component. Init must run first, because several nodes are cached only there:
 * the result effects, the point node and its clips, the backgrounds and the panel's own Animation.
 * The rest are found on first use. SetPoker takes card items from a shared pool and
 * RecyclePokerItem returns them, while Reset returns everything to idle and cancels pending steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using System.Collections;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    /// <summary>
    /// 比牌UI的玩家UI
    /// </summary>
    public class AKOtherPlayerCompareView : MonoBehaviour
    {
        /// <summary>
        /// 卡牌根节点路径
        /// </summary>
        private const string C_PATH_POKER_ITEM_ROOT = "Panel";

        /// <summary>
        /// 資料夾路徑(比牌結果輸贏類型)
        /// </summary>
        private const string C_RES_COMPARE_TYPE = "Other_{0}";

        /// <summary>
        /// 碰牌型最終點数(玩家)
        /// </summary>
        private const string C_PATH_POKER_WINNER_POINT = "Point/WinnerPoint";

        /// <summary>
        /// 碰牌型最終點数(莊家)
        /// </summary>
        private const string C_PATH_POKER_BASE_POINT = "Point/BasePoint";

        /// <summary>
        /// 卡牌资源路径
        /// </summary>
        private const string C_RES_UIPOKE_ITEM = "PokerUI";

        /// <summary>
        /// 五张手牌
        /// </summary>
        private const int C_ALLPOKER_NUM = 5;

        /// <summary>
        /// 比牌底板背光节点
        /// </summary>
        private const string C_PATH_COMPARE_BASE_EFF = "Base";

        /// <summary>
        /// 比牌点数动画节点
        /// </summary>
        private const string C_PATH_COMPARE_POINT_ANIM = "Point";

        /// <summary>
        /// 比牌点数赢牌改变动画路径
        /// </summary>
        private const string C_ANIM_COMPARE_POINT_WIN = "Pointchange_2";

        /// <summary>
        /// 比牌点数重置动画路径
        /// </summary>
        private const string C_ANIM_COMPARE_POINT_RESET = "Pointrest_2";

        /// <summary>
        /// 比牌点数节点
        /// </summary>
        private const string C_PATH_COMPARE_POINT = "Point";

        /// <summary>
        /// 比牌结果图片节点
        /// </summary>
        private string[] C_PATH_COMPARE_WIN_TYPE = new string[] { "Winner/Winner/Panel/Image_Winner", "Winner/Winner/Panel/Image_WinnerGlow" };

        /// <summary>
        /// 跟枪赢牌玩家动画路径
        /// </summary>
        private const string C_PATH_FOLLOW_WIN = "Knock2";

        /// <summary>
        /// 打枪赢牌玩家动画路径
        /// </summary>
        private const string C_PATH_KNOCK_WIN = "Knock";

        /// <summary>
        /// 比牌赢牌玩家特效路径
        /// </summary>
        private const string C_RES_WINNER_EFF = "Winner";

        /// <summary>
        /// 比牌赢牌玩家特效路径(顺子,同花,三条,同花顺:大赢家则会有筹码飞感动画)
        /// </summary>
        private const string C_RES_SPECIAL_WINNER_EFF = "EF_BigWin";

        /// <summary>
        /// 比牌赢牌玩家偏移量
        /// </summary>
        private const float C_OFFSET_POKER = 60f;

        /// <summary>
        /// 比牌底板偏移量
        /// </summary>
        private const float C_BASE_OFFSET_POKER = 60f;

        /// <summary>
        /// 底板图片路径
        /// </summary>
        private const string C_PATH_BASE_BG = "Base/Panel/Image_Bg";

        /// <summary>
        /// 赢方底板图片路径
        /// </summary>
        private const string C_PATH_WINNER_BG = "Winner/Winner/Panel/Image_Bg";

        /// <summary>
        /// 比牌玩家牌面起始佔格
        /// </summary>
        private const float C_MIN_ADAPT_SIZE = 3f;

        /// <summary>
        /// 底板图片最小宽度
        /// </summary>
        private const float C_MIN_BACKGROUND_WIDTH = 230f;

        /// <summary>
        /// 通杀打枪动畫
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_X = "OtherWinner_Knock";

        /// <summary>
        /// 通杀跟枪动畫
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_Y = "OtherWinner_Knock2";

        /// <summary>
        /// 通杀特效动畫
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_Z = "OtherWinner_Knock3";

        /// <summary>
        /// 初始化动画
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_RESET = "OtherWinner_Knock4";

        /// <summary>
        /// 手牌资料
        /// </summary>
        private GameObject[] m_RootPokerObjs;

        /// <summary>
        /// 手牌根节点
        /// </summary>
        private GameObject m_RootPokerPanel;

        /// <summary>
        /// 組動畫顯示控制
        /// </summary>
        private GridAnimHelper m_GridAnimHelper;

        /// <summary>
        /// 比牌赢牌玩家特效节点
        /// </summary>
        private GameObject m_ObjWinnerEff = null;

        /// <summary>
        /// 比牌赢牌玩家特效节点(顺子,同花,三条,同花顺:大赢家则会有筹码飞感动画)
        /// </summary>
        private GameObject m_ObjSpecialWinnerEff = null;

        /// <summary>
        /// 跟枪赢牌玩家特效节点
        /// </summary>
        private GameObject m_ObjFollowWinEff = null;

        /// <summary>
        /// 打枪赢牌玩家特效节点
        /// </summary>
        private GameObject m_ObjKnockWinEff = null;

        /// <summary>
        /// 牌型基礎點數文本
        /// </summary>
        private Text m_TextBaseHandCardPoint;

        /// <summary>
        /// 牌型點數文本
        /// </summary>
        private Text m_TextWinnerHandCardPoint;

        /// <summary>
        /// 比牌底板背光节点
        /// </summary>
        private GameObject m_ObjCompareBaseEff;

        /// <summary>
        /// 比牌点数动画
        /// </summary>
        private Animation m_AnimComparePoint;

        /// <summary>
        /// 比牌点数文本
        /// </summary>
        private GameObject m_ObjComparePoint;

        /// <summary>
        /// 比牌结果文本UI
        /// </summary>
        private Image[] m_ImgCompareWinType;

        /// <summary>
        /// 比牌底板背景图片
        /// </summary>
        private RectTransform m_RtBaseCompareBG;

        /// <summary>
        /// 比牌赢牌方底板背景图片
        /// </summary>
        private RectTransform m_RtWinnerCompareBG;

        /// <summary>
        /// 通殺動畫
        /// </summary>
        private Animation m_AnimKnockCompare;

        /// <summary>
        /// 跟牌動畫
        /// </summary>
        private Animation m_AnimFollowCompare;

        /// <summary>
        /// 清牌状态动画
        /// </summary>
        private Animation m_Anim;

        /// <summary>
        /// 手牌列表
        /// </summary>
        private List<AKUIPokerItem> m_ListItems;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Caches child nodes once. Each block is skipped when its field is already set, so
            // calling Init again only fills in what an earlier call could not find.
            if (m_RootPokerObjs == null)
            {
                m_RootPokerObjs = new GameObject[C_ALLPOKER_NUM];
                for (int i = 0; i < C_ALLPOKER_NUM; i++)
                {
                    // The path does not vary with i, so each of the five entries holds the same
                    // Panel node when it exists, or stays null when it does not.
                    string objPath = C_PATH_POKER_ITEM_ROOT;
                    Transform pokerNode = transform.Find(objPath);
                    if (pokerNode != null)
                    {
                        m_RootPokerObjs[i] = pokerNode.gameObject;
                    }
                }
            }

            // The base and winner backgrounds are cached here only. AdaptBGImageWidth leaves a
            // background unchanged while its field is null.
            if (m_RtBaseCompareBG == null)
            {
                Transform imgBGNode = transform.Find(C_PATH_BASE_BG);
                if (imgBGNode != null)
                {
                    m_RtBaseCompareBG = imgBGNode.GetComponent<RectTransform>();
                }
            }

            if (m_RtWinnerCompareBG == null)
            {
                Transform imgBGNode = transform.Find(C_PATH_WINNER_BG);
                if (imgBGNode != null)
                {
                    m_RtWinnerCompareBG = imgBGNode.GetComponent<RectTransform>();
                }
            }

            // The same Point node yields both the GameObject toggled by the show and hide point
            // steps and, in the block below, the Animation that plays its reset and win clips.
            if (m_ObjComparePoint == null)
            {
                Transform pointNode = transform.Find(C_PATH_COMPARE_POINT);
                if (pointNode != null)
                {
                    m_ObjComparePoint = pointNode.gameObject;
                }
            }

            // The Animation on this object plays the fade-out clip and its idle state. Without it,
            // DelayPlayAlphaDisappear and the first step of Reset do nothing.
            if (m_Anim == null)
            {
                m_Anim = this.GetComponent<Animation>();
            }

            if (m_AnimComparePoint == null)
            {
                Transform pointNode = transform.Find(C_PATH_COMPARE_POINT);
                if (pointNode != null)
                {
                    m_AnimComparePoint = pointNode.gameObject.GetComponent<Animation>();
                }
            }

            // The Winner node is the parent of the result images, and it is cached only here.
            // ShowCompareWinnerAnim and HideCompareWinnerAnim do nothing if it was not found.
            if (m_ObjWinnerEff == null)
            {
                Transform nodeEff = transform.Find(C_RES_WINNER_EFF);
                if (nodeEff != null)
                {
                    m_ObjWinnerEff = nodeEff.gameObject;
                }
            }

            // The follow and knock effects each cache their node and its Animation together. If a
            // node is missing, its X, Y and Z steps do nothing.
            if (m_ObjFollowWinEff == null)
            {
                Transform nodeEff = transform.Find(C_PATH_FOLLOW_WIN);
                if (nodeEff != null)
                {
                    m_ObjFollowWinEff = nodeEff.gameObject;
                    m_AnimFollowCompare = nodeEff.GetComponent<Animation>();
                }
            }

            if (m_ObjKnockWinEff == null)
            {
                Transform nodeEff = transform.Find(C_PATH_KNOCK_WIN);
                if (nodeEff != null)
                {
                    m_ObjKnockWinEff = nodeEff.gameObject;
                    m_AnimKnockCompare = nodeEff.GetComponent<Animation>();
                }
            }
        }

        /// <summary>
        /// 刷新手牌点数
        /// </summary>
        /// <param name="pPoint"></param>
        public void RefreshHandPoint(string pPoint)
        {
            // Both point texts are found on the first call and then receive the same string, so
            // the base number and the winner number always match.
            if (m_TextWinnerHandCardPoint == null)
            {
                Transform textNode = transform.Find(C_PATH_POKER_WINNER_POINT);
                if (textNode != null)
                {
                    m_TextWinnerHandCardPoint = textNode.GetComponent<Text>();
                }
            }

            if (m_TextWinnerHandCardPoint != null)
            {
                m_TextWinnerHandCardPoint.text = pPoint;
            }

            if (m_TextBaseHandCardPoint == null)
            {
                Transform textNode = transform.Find(C_PATH_POKER_BASE_POINT);
                if (textNode != null)
                {
                    m_TextBaseHandCardPoint = textNode.GetComponent<Text>();
                }
            }

            if (m_TextBaseHandCardPoint != null)
            {
                m_TextBaseHandCardPoint.text = pPoint;
            }
        }
        
        /// <summary>
        /// 延迟播放透明动画
        /// </summary>
        /// <param name="pDelayTime"></param>
        public void DelayPlayAlphaDisappear(float pDelayTime)
        {
            // The clip starts after the delay unless Reset runs first, since Reset stops every
            // coroutine of this component.
            StartCoroutine(DelayPlayAction(pDelayTime, () =>
            {
                if (m_Anim != null)
                {
                    m_Anim.Play("ClearCardOther");
                }
            }));
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        public void Reset()
        {
            if (m_Anim != null)
            {
                // Returning to the idle clip undoes a fade started by DelayPlayAlphaDisappear.
                m_Anim.Play("ClearCardOtherIdle");
            }
            // Recycling first returns the pooled card items and nulls the list, so a later
            // SetPoker starts from an empty list.
            RecyclePokerItem();
            HideCompareBaseEff();
            HideCompareBasePoint();
            HideCompareWinnerAnim();
            HideComparePoker();
            HideChipFlyingAnim();
            HideKnockWinAnim();
            HideFollowWinAnim();
            // Stopping coroutines last cancels every delayed step still waiting, so a show step
            // scheduled before the reset cannot bring an effect back afterwards.
            StopAllCoroutines();
        }

        /// <summary>
        /// 设置卡牌
        /// </summary>
        /// <param name="pList"></param>
        public void SetPoker(List<AKPokerCard> pList)
        {
            // A null or empty list leaves the current cards and background widths untouched.
            if (pList == null || pList.Count == 0) return;

            // New items are appended to m_ListItems. Reset or a recycle is needed before a second
            // SetPoker, or the earlier items stay under the panel alongside the new ones.
            LoadPokerItemList(pList);

            // The width follows the number of cards passed in, not the number of items that
            // actually loaded.
            AdaptBGImageWidth(pList.Count);
        }

        /// <summary>
        /// 显示比牌玩家动画
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void ShowComparePokerAnim(float pWaitShowTime)
        {
            // The method group resolves to the parameterless private overload, the one that
            // matches System.Action. The cards and the base glow appear together after the same
            // delay.
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowComparePokerAnim));
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareBaseEff));
        }

        /// <summary>
        /// 显示比牌底注点数动画
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void ShowCompareBasePokerPoint(float pWaitShowTime)
        {
            // Activates the point node and plays its reset clip. The winner point step plays on
            // that node without activating it, so this step should be scheduled first.
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareBasePoint));
        }

        /// <summary>
        /// 显示比牌赢牌玩家点数动画
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void ShowCompareWinnerPokerPointAnim(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerPoint));
        }

        /// <summary>
        /// 显示比牌赢牌玩家动画
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        /// <param name="pExistTime"></param>
        public void ShowCompareWinnerAnim(float pWaitShowTime,float pExistTime)
        {
            // Hiding the base glow and showing the winner effect share one delay. The result image
            // is swapped at once, so it is already set when the effect becomes visible.
            StartCoroutine(DelayPlayAction(pWaitShowTime, HideCompareBaseEff));
            // The sprite name is the enum member's name, here Winner.
            SetCompareWinImageType(EM_AccountWinType.Winner.ToString());
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerAnim));
        }

        /// <summary>
        /// 显示比牌平局玩家动画
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        /// <param name="pExistTime"></param>
        public void ShowCompareDrawerAnim(float pWaitShowTime, float pExistTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, HideCompareBaseEff));
            // Same flow as the winner case, using the Tied member name as the sprite.
            SetCompareWinImageType(EM_AccountWinType.Tied.ToString());
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerAnim));
        }

        /// <summary>
        /// 显示比牌特殊赢牌玩家动画
        /// </summary>
        /// <param name="pGroupType"></param>
        /// <param name="pWaitShowTime"></param>
        public void ShowCompareSpecialWinnerAnim(int pGroupType, float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, HideCompareBaseEff));
            // The integer is cast straight to EM_AccountWinType, and a value with no named member
            // formats as its number. The sprite name becomes Other_ followed by that text; for
            // example, the member Winner would give Other_Winner.
            EM_AccountWinType winType = (EM_AccountWinType)pGroupType;
            string imgResName = string.Format(C_RES_COMPARE_TYPE, winType.ToString());
            SetCompareWinImageType(imgResName);
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerAnim));
        }

        /// <summary>
        /// 播放大赢家筹码飞感动画
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        /// <param name="pExistTime"></param>
        public void PlaySpecialTypeChipFlyingAnim(float pWaitShowTime,float pExistTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowChipFlyingAnim));
            // The effect stays visible for pExistTime after it appears. For example, a wait of 1.5
            // and an exist time of 2 show it at 1.5 s and hide it at 3.5 s.
            float delayTime = pWaitShowTime + pExistTime;
            StartCoroutine(DelayPlayAction(delayTime , HideChipFlyingAnim));
        }

        /// <summary>
        /// 播放跟枪动画X
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void PlayFollowWinnerAnimX(float pWaitShowTime)
        {
            // X is the step that activates and rewinds the follow effect. Y and Z only play
            // further clips on it, so X should be scheduled before them.
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowFollowWinAnim_X));
        }

        /// <summary>
        /// 播放跟枪动画Y
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void PlayFollowWinnerAnimY(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowFollowWinAnim_Y));
        }

        /// <summary>
        /// 播放跟枪动画Z
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void PlayFollowWinnerAnimZ(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowFollowWinAnim_Z));
        }

        /// <summary>
        /// 播放打枪动画X
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void PlayKnockWinnerAnimX(float pWaitShowTime)
        {
            // As with the follow effect, X activates and rewinds the knock node, and Y and Z only
            // play clips on it.
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowKnockWinAnim_X));
        }

        /// <summary>
        /// 播放打枪动画Y
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void PlayKnockWinnerAnimY(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowKnockWinAnim_Y));
        }

        /// <summary>
        /// 播放打枪动画Z
        /// </summary>
        /// <param name="pWaitShowTime"></param>
        public void PlayKnockWinnerAnimZ(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowKnockWinAnim_Z));
        }

        /// <summary>
        /// 隐藏比牌喜报特效动画
        /// </summary>
        /// <param name="pDelayTime"></param>
        public void HideAllComparePokerEff(float pDelayTime)
        {
            // Each hide step runs as its own coroutine with the same delay. Unlike Reset, this
            // neither hides the chip-flying effect, plays the idle clip nor cancels other pending
            // steps.
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareBaseEff));
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareBasePoint));
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareWinnerAnim));
            StartCoroutine(DelayPlayAction(pDelayTime, HideComparePoker));
            StartCoroutine(DelayPlayAction(pDelayTime, RecyclePokerItem));
            StartCoroutine(DelayPlayAction(pDelayTime, HideKnockWinAnim));
            StartCoroutine(DelayPlayAction(pDelayTime, HideFollowWinAnim));
        }

        /// <summary>
        /// 延迟回收所有牌
        /// </summary>
        /// <param name="pDelayTime"></param>
        public void DelayRecyclePoker(float pDelayTime)
        {
            // Only the card items go back to the pool; all visible effects stay as they are.
            StartCoroutine(DelayPlayAction(pDelayTime, RecyclePokerItem));
        }

        /// <summary>
        /// 延迟播放动作
        /// </summary>
        /// <param name="pTime"></param>
        /// <param name="pCallBack"></param>
        /// <returns></returns>
        private IEnumerator DelayPlayAction(float pTime,System.Action pCallBack)
        {
            // Waits pTime seconds on the object from Yielders, then calls back in a later frame.
            // The callback never runs if the coroutine is stopped, or the object is deactivated,
            // before the wait ends.
            yield return Yielders.GetWaitForSeconds(pTime);
            pCallBack.Invoke();
        }

        /// <summary>
        /// 设置比牌結果图片类型
        /// </summary>
        /// <param name="pImgResName"></param>
        private void SetCompareWinImageType(string pImgResName)
        {
            if (m_ImgCompareWinType == null)
            {
                // The two image references are looked up once, and a path that is not found leaves
                // its entry null.
                m_ImgCompareWinType = new Image[C_PATH_COMPARE_WIN_TYPE.Length];
                for (int i = 0; i < C_PATH_COMPARE_WIN_TYPE.Length; i++)
                {
                    string path = C_PATH_COMPARE_WIN_TYPE[i];
                    Transform textNode = transform.Find(path);
                    if (textNode != null)
                    {
                        Image textUI = textNode.GetComponent<Image>();
                        if (textUI != null)
                        {
                            m_ImgCompareWinType[i] = textUI;
                        }
                    }
                }
            }

            if (m_ImgCompareWinType != null)
            {
                for (int i = 0; i < m_ImgCompareWinType.Length; i++)
                {
                    // The result image and its glow get the same sprite, loaded from the cache by
                    // name. SetNativeSize then resizes each image to that sprite's own size.
                    m_ImgCompareWinType[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(pImgResName);
                    m_ImgCompareWinType[i].SetNativeSize();
                }
            }
        }

        /// <summary>
        /// 加载手牌列表
        /// </summary>
        /// <param name="pList"></param>
        private void LoadPokerItemList(List<AKPokerCard> pList)
        {
            // The list is created with room for five. RecyclePokerItem sets it back to null, so a
            // new list is made here on the next load.
            if (m_ListItems == null)
            {
                m_ListItems = new List<AKUIPokerItem>(C_ALLPOKER_NUM);
            }

            string strPath = C_PATH_POKER_ITEM_ROOT;
            Transform transRoot = transform.Find(strPath);
            if (transRoot != null)
            {
                for (int i = 0; i < pList.Count; i++)
                {
                    // Items come from the pool under the PokerUI key and are parented to the Panel
                    // node. If that node is missing, nothing is loaded.
                    GameObject obj = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_UIPOKE_ITEM, transRoot);
                    if (obj != null)
                    {
                        obj.SetActive(true);
                        AKUIPokerItem pokerItem = obj.GetComponent<AKUIPokerItem>();
                        if (pokerItem != null)
                        {
                            // Only items carrying an AKUIPokerItem are added to the list, and
                            // RecyclePokerItem hands back only listed items.
                            pokerItem.Init(pList[i], null);
                            m_ListItems.Add(pokerItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回收手牌
        /// </summary>
        private void RecyclePokerItem()
        {
            if (m_ListItems != null)
            {
                for (int i = 0; i < m_ListItems.Count; i++)
                {
                    // Items go back under the same PokerUI key they were created with.
                    VELLAVO.Utils.GameObjectPool.Free(C_RES_UIPOKE_ITEM, m_ListItems[i].gameObject);
                }
                m_ListItems.Clear();
                // After this, a null m_ListItems means no cards are loaded.
                m_ListItems = null;
            }
        }

        #region 跟牌打枪动画

        /// <summary>
        /// 播放跟牌动画X
        /// </summary>
        private void ShowFollowWinAnim_X()
        {
            if (m_ObjFollowWinEff != null)
            {
                m_ObjFollowWinEff.SetActive(true);
            }

            if (m_AnimFollowCompare != null)
            {
                // Before X plays, the reset clip's time is set to zero and Sample applies the
                // current animation state to the object. This makes the follow effect start from
                // that frame, not from where an earlier round left it.
                m_AnimFollowCompare[C_ANIM_NAME_KNOCK_RESET].time = 0f;
                m_AnimFollowCompare.Sample();
                m_AnimFollowCompare.Play(C_ANIM_NAME_KNOCK_X);
            }
        }

        /// <summary>
        /// 播放跟牌动画Y
        /// </summary>
        private void ShowFollowWinAnim_Y()
        {
            if (m_AnimFollowCompare != null)
            {
                // Y and Z do not activate the node; they only show anything after X has made it
                // visible.
                m_AnimFollowCompare.Play(C_ANIM_NAME_KNOCK_Y);
            }
        }

        /// <summary>
        /// 播放跟牌动画Z
        /// </summary>
        private void ShowFollowWinAnim_Z()
        {
            if (m_AnimFollowCompare != null)
            {
                m_AnimFollowCompare.Play(C_ANIM_NAME_KNOCK_Z);
            }
        }

        /// <summary>
        /// 隐藏跟枪动画
        /// </summary>
        private void HideFollowWinAnim()
        {
            if (m_ObjFollowWinEff != null)
            {
                // Only deactivates the node; the next X step rewinds the clip state.
                m_ObjFollowWinEff.SetActive(false);
            }
        }

        /// <summary>
        /// 播放打枪动画X
        /// </summary>
        private void ShowKnockWinAnim_X()
        {
            if (m_ObjKnockWinEff != null)
            {
                m_ObjKnockWinEff.SetActive(true);
            }

            if (m_AnimKnockCompare != null)
            {
                // The same rewind as for the follow effect, on the knock node's own Animation.
                m_AnimKnockCompare[C_ANIM_NAME_KNOCK_RESET].time = 0f;
                m_AnimKnockCompare.Sample();
                m_AnimKnockCompare.Play(C_ANIM_NAME_KNOCK_X);
            }
        }

        /// <summary>
        /// 播放打枪动画Y
        /// </summary>
        private void ShowKnockWinAnim_Y()
        {
            if (m_AnimKnockCompare != null)
            {
                m_AnimKnockCompare.Play(C_ANIM_NAME_KNOCK_Y);
            }
        }

        /// <summary>
        /// 播放打枪动画Z
        /// </summary>
        private void ShowKnockWinAnim_Z()
        {
            if (m_AnimKnockCompare != null)
            {
                m_AnimKnockCompare.Play(C_ANIM_NAME_KNOCK_Z);
            }
        }

        /// <summary>
        /// 隐藏打枪动画
        /// </summary>
        private void HideKnockWinAnim()
        {
            if (m_ObjKnockWinEff != null)
            {
                m_ObjKnockWinEff.SetActive(false);
            }
        }

        #endregion

        #region 大赢家筹码飞感动画

        /// <summary>
        /// 显示大赢家筹码飞感动画
        /// </summary>
        private void ShowChipFlyingAnim()
        {
            // The chip effect is not cached in Init but found here on first show, so
            // HideChipFlyingAnim does nothing until it has been shown once.
            if (m_ObjSpecialWinnerEff == null)
            {
                Transform nodeEff = transform.Find(C_RES_SPECIAL_WINNER_EFF);
                if (nodeEff != null)
                {
                    m_ObjSpecialWinnerEff = nodeEff.gameObject;
                }
            }

            if (m_ObjSpecialWinnerEff != null)
            {
                // Turning the node off and on restarts it, because its components run OnEnable
                // again, even when it was still active from an earlier show.
                m_ObjSpecialWinnerEff.SetActive(false);
                m_ObjSpecialWinnerEff.SetActive(true);
            }
        }

        /// <summary>
        /// 隐藏大赢家筹码飞感动画
        /// </summary>
        private void HideChipFlyingAnim()
        {
            if (m_ObjSpecialWinnerEff != null)
            {
                m_ObjSpecialWinnerEff.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// 显示比牌手牌动画
        /// </summary>
        private void ShowComparePokerAnim()
        {
            // The card panel is found here on first show, so HideComparePoker has no effect until
            // this step has run once.
            if (m_RootPokerPanel == null)
            {
                Transform panelNode = transform.Find(C_PATH_POKER_ITEM_ROOT);
                if (panelNode != null)
                {
                    m_RootPokerPanel = panelNode.gameObject;
                }
            }

            if (m_RootPokerPanel != null)
            {
                m_RootPokerPanel.SetActive(true);
            }

            if (m_GridAnimHelper == null)
            {
                // The search includes inactive children. Init with five slots runs only on this
                // first lookup.
                m_GridAnimHelper = transform.GetComponentInChildren<GridAnimHelper>(true);
                m_GridAnimHelper.Init(C_ALLPOKER_NUM);
            }

            if (m_GridAnimHelper != null)
            {
                // Replays the grid's reveal on every show.
                m_GridAnimHelper.PlayRefreshAnim();
            }
        }

        /// <summary>
        /// 隐藏比牌手牌
        /// </summary>
        private void HideComparePoker()
        {
            if (m_RootPokerPanel != null)
            {
                m_RootPokerPanel.SetActive(false);
            }
        }

        /// <summary>
        /// 显示比牌底板特效动画
        /// </summary>
        private void ShowCompareBaseEff()
        {
            // The base glow is found on first show; before that, its hide steps do nothing.
            if (m_ObjCompareBaseEff == null)
            {
                Transform nodeEff = transform.Find(C_PATH_COMPARE_BASE_EFF);
                if (nodeEff != null)
                {
                    m_ObjCompareBaseEff = nodeEff.gameObject;
                }
            }

            if (m_ObjCompareBaseEff != null)
            {
                m_ObjCompareBaseEff.SetActive(true);
            }
        }

        /// <summary>
        /// 隐藏比牌底板特效动画
        /// </summary>
        private void HideCompareBaseEff()
        {
            if (m_ObjCompareBaseEff != null)
            {
                m_ObjCompareBaseEff.SetActive(false);
            }
        }

        /// <summary>
        /// 显示比牌底板动画
        /// </summary>
        private void ShowCompareBasePoint()
        {
            if (m_ObjComparePoint != null)
            {
                m_ObjComparePoint.SetActive(true);
            }

            if (m_AnimComparePoint != null)
            {
                // The reset clip puts the point in its base state, ready for the win clip that may
                // follow.
                m_AnimComparePoint.Play(C_ANIM_COMPARE_POINT_RESET);
            }
        }

        /// <summary>
        /// 隐藏比牌底板动画
        /// </summary>
        private void HideCompareBasePoint()
        {
            if (m_ObjComparePoint != null)
            {
                m_ObjComparePoint.SetActive(false);
            }
        }

        /// <summary>
        /// 显示比牌赢牌玩家点数动画
        /// </summary>
        private void ShowCompareWinnerPoint()
        {
            if (m_AnimComparePoint != null)
            {
                // The winner sound depends on the clip: with no Animation on the Point node,
                // neither the clip nor the sound plays.
                m_AnimComparePoint.Play(C_ANIM_COMPARE_POINT_WIN);
                SoundManager.Instance().PlayActionSound("Table_MarkWinner", 0f, false);
            }
        }

        /// <summary>
        /// 显示比牌赢牌玩家动画
        /// </summary>
        private void ShowCompareWinnerAnim()
        {
            if (m_ObjWinnerEff != null)
            {
                // The result image set by SetCompareWinImageType sits under this node, so it
                // appears together with it.
                m_ObjWinnerEff.SetActive(true);
            }
        }

        /// <summary>
        /// 隐藏比牌赢牌玩家动画
        /// </summary>
        private void HideCompareWinnerAnim()
        {
            if (m_ObjWinnerEff != null)
            {
                m_ObjWinnerEff.SetActive(false);
            }
        }

        /// <summary>
        /// 自适配背景图片宽度
        /// </summary>
        /// <param name="pSize"></param>
        private void AdaptBGImageWidth(int pSize)
        {
            //比牌起始字數遵循原始设定：至少3个子单位(就是每一个牌组位置用一个子单位表示)
            float adaptWidth;
            // Up to three cards use the fixed minimum of 230. Above that, the width is 60 plus 60
            // per card, so 4 cards give 300 and 5 give 360. At 3 the formula would give 240, so
            // the minimum decides the width there.
            if (pSize <= C_MIN_ADAPT_SIZE)
            {
                adaptWidth = C_MIN_BACKGROUND_WIDTH;
            }
            else
            {
                adaptWidth = C_BASE_OFFSET_POKER + pSize * C_OFFSET_POKER;
            }

            if (m_RtBaseCompareBG != null)
            {
                // Only the width changes; each background keeps its current height, and both
                // backgrounds get the same width.
                m_RtBaseCompareBG.sizeDelta = new Vector2(adaptWidth, m_RtBaseCompareBG.sizeDelta.y);
            }

            if (m_RtWinnerCompareBG != null)
            {
                m_RtWinnerCompareBG.sizeDelta = new Vector2(adaptWidth, m_RtWinnerCompareBG.sizeDelta.y);
            }
        }


    }
}

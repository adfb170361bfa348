/*
 * Shows a popup of rewards split into pages of ten, with each page's boxes drawn from reusable
 * pools and revealed one by one by a coroutine after an enter animation. SetRewardWindowInfo must
 * run before FadeIn, because FadeIn picks the animation clip and builds the pages from the stored
 * list. The confirm button stays disabled until a page's reveal finishes. Pressing it moves to the
 * next page or, past the last page, fades out, which runs the caller's confirm callback and
 * dispatches "ShowLobbyGuideView". Boxes are cloned from a small and a big template and tracked in
 * dictionaries that map each clone to an in-use flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine.UI;
using UnityEngine.Events;

namespace VELLAVO.Views
{
  /// <summary>
  /// Reward kinds as string codes "1" to "9".
  /// </summary>
  public class CommonRewardType
  {
    //代幣
    public const string Chips = "1";
    //鑽石
    public const string Diamonds = "2";
    //英雄
    public const string Role = "3";
    //英雄資籤
    public const string RoleCard = "4";
    //代幣
    public const string Bean = "5";
    //技能書
    public const string SkinCard = "6";
    //升星材料
    public const string StarMat = "7";
    //升級材料
    public const string LevelMat = "8";
    //互動消耗品
    public const string InterProp = "9";
  }

  /// <summary>
  /// Settings handed in through SetRewardWindowInfo. The view keeps a reference to m_rewardList and
  /// does not copy it.
  /// </summary>
  public class CommonRewardWindow
  {
    //添加獎勵物品列表
    public List<CommonRewardInfo> m_rewardList = new List<CommonRewardInfo>();
    //確認按鈕事件
    public System.Action _confirmBtnEvent = null;
    /// <summary>
    /// When false, OnPressEscape ignores escape, so the popup can only close through the confirm
    /// path.
    /// </summary>
    public bool bCanUsePhysicEscape = true;
  }

  public class CommonRewardPopView : UIView
  {
    #region Base

    /// <summary>
    /// The clip is chosen by the total reward count: up to 3 uses _3, 4 to 5 uses _2, and more uses
    /// this one.
    /// </summary>
    private const string C_ENTER_ANI_CLIP_NAME = "Reward_Animation";
    private const string C_ENTER_ANI_CLIP2_NAME = "Reward_Animation_2";
    private const string C_ENTER_ANI_CLIP3_NAME = "Reward_Animation_3";

    public Button m_btnConfirm;
    public Button m_btnDirectionLeft;
    public Button m_btnDirectionRight;
      
    //寶箱
    public GameObject m_goRewardBox;
    public GameObject m_goRewardBigBox;
    public GameObject m_goFirstRow;
    public GameObject m_goSecondRow;
      
    public GameObject m_rewardBoxPool;

    /// <summary>
    /// Maps each cloned small box to whether the current page uses it. Entries are never removed,
    /// so the pool grows to the largest page shown.
    /// </summary>
    private Dictionary<GameObject, bool> m_arrBoxPools = new Dictionary<GameObject, bool>();
    private Dictionary<GameObject, bool> m_arrBigBoxPools = new Dictionary<GameObject, bool>();

    /// <summary>
    /// Zero-based index into dicRewardInfoListEveryPage. _showRewardBox sets it, and the click
    /// handlers step it.
    /// </summary>
    private int m_curPage = 0;

    /// <summary>
    /// Maps a page index to up to ten rewards. ShowRewardBox rebuilds it on each call.
    /// </summary>
    private Dictionary<int, List<CommonRewardInfo>> dicRewardInfoListEveryPage = new Dictionary<int, List<CommonRewardInfo>>();

    /// <summary>
    /// Default instance, so escape and FadeOut behave before any window info is set: escape is
    /// allowed and there is no callback.
    /// </summary>
    private CommonRewardWindow m_windowInfo = new CommonRewardWindow();

    //獎勵列表
    private List<CommonRewardInfo> m_rewardInfoList;

    private Animation aniOpenAni;

    /// <summary>
    /// Icon sizes taken from the templates in Awake. They are reapplied to every box before
    /// Refresh, so a reused box starts from the template's size.
    /// </summary>
    private Vector2 _originalBigBoxWH = Vector2.zero;
    private Vector2 _originalSmallBoxWH = Vector2.zero;
      
    #endregion Base

    protected override void Awake()
    {
      base.Awake();
      _popUpViewType = PopUpViewType.MiddleType;
      _initView();
      // Listeners are attached to the buttons that _initView looks up, so _initView must run
      // first.
      _initClickEvent();
    }

    public override void FadeIn()
    {
      base.FadeIn();
      //一開始為不可點擊狀態
      m_btnConfirm.interactable = false;

      // Starting the animation before ShowRewardBox lets the reveal coroutine see it playing and
      // wait for it to finish.
      _playEnterAni();

      ShowRewardBox();

      SoundManager.Instance().PlayActionSound("Common_OpenAwardPop");
    }

    public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
    {
      if (null != m_windowInfo && !m_windowInfo.bCanUsePhysicEscape) return;
      base.OnPressEscape(bPlayClosePopWindowAudio);
    }

    public override void FadeOut(bool isNeedDestroy = false)
    {
      // Always passes false, so the view is not destroyed whatever isNeedDestroy says. The confirm
      // callback runs after the base fade.
      base.FadeOut(false);
      if (null != m_windowInfo && null != m_windowInfo._confirmBtnEvent)
        m_windowInfo._confirmBtnEvent();
      dispatcher.Dispatch("ShowLobbyGuideView");
    }

    private void _initView()
    {
      // The confirm button is the Button on the popup's own object, not on a child.
      m_btnConfirm = GetComponent<Button>();
      m_btnDirectionLeft = GetChildUIButton("Panel/Button_Direction_Left");
      // Both arrows start hidden until the pages are known.
      _showLeftDirectionBtn(false);
      m_btnDirectionRight = GetChildUIButton("Panel/Button_Direction_Right");
      _showRightDirectionBtn(false);
         
      m_rewardBoxPool = GetChildGameObject("Panel/ScrollView/Viewport/Content/RewardBoxPool");
      m_goRewardBox = GetChildGameObject("Panel/ScrollView/Viewport/Content/RewardBoxPool/RewardBox");
      _initBoxSize(m_goRewardBox);
      m_goRewardBigBox = GetChildGameObject("Panel/ScrollView/Viewport/Content/RewardBoxPool/RewardBigBox");
      _initBoxSize(m_goRewardBigBox, true);
      m_goFirstRow = GetChildGameObject("Panel/ScrollView/Viewport/Content/FirstRow");
      m_goSecondRow = GetChildGameObject("Panel/ScrollView/Viewport/Content/SecondRow");

      aniOpenAni = GetComponent<Animation>();
    }

    private void _initClickEvent()
    {
      if (null != m_btnConfirm)
      {
        // Advances one page. With 23 rewards there are 3 pages, so the press on page 2 makes
        // m_curPage 3, which is at least the count, and the popup closes.
        m_btnConfirm.onClick.AddListener(() =>
        {
          m_curPage++;
          if (m_curPage >= dicRewardInfoListEveryPage.Count)
          {
            SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            FadeOut();
          }
          else
          {
            _showRewardBox(m_curPage);
          }
        });
      }
      if (null != m_btnDirectionLeft)
      {
        // Steps back one page. The early return keeps _showRewardBox from being asked for a
        // negative page.
        m_btnDirectionLeft.onClick.AddListener(() =>
        {
          m_curPage--;
          if (m_curPage < 0)
          {
            return;
          }
          _showRewardBox(m_curPage);
          SoundManager.Instance().PlayActionSound("Common_TurningPage");
        });
      }
      if (null != m_btnDirectionRight)
      {
        // Steps forward one page. The early return stops at the last page instead of closing,
        // unlike confirm.
        m_btnDirectionRight.onClick.AddListener(() =>
        {
          m_curPage++;
          if (m_curPage >= dicRewardInfoListEveryPage.Count)
          {
            return;
          }
          _showRewardBox(m_curPage);
          SoundManager.Instance().PlayActionSound("Common_TurningPage");
        });
      }
    }

    private void _playEnterAni()
    {
      if (null == aniOpenAni || null == m_rewardInfoList)
        return;

      int rewardCount = m_rewardInfoList.Count;
      string clipName = string.Empty;
      // Uses the total count, not the page size. For example, 4 rewards play CLIP2 and 12 rewards
      // play the plain clip.
      if (rewardCount <= 3)
      {
        clipName = C_ENTER_ANI_CLIP3_NAME;
      }
      else if (rewardCount > 3 && rewardCount <= 5)
      {
        clipName = C_ENTER_ANI_CLIP2_NAME;
      }
      else
      {
        clipName = C_ENTER_ANI_CLIP_NAME;
      }
      aniOpenAni.Play(clipName);
    }

    /// <summary>
    /// Records the sizeDelta of the template's Panel/Image_Icon. If any part is missing, the stored
    /// size stays zero.
    /// </summary>
    private void _initBoxSize(GameObject goBox, bool isBigBox = false)
    {
      if (null == goBox)
        return;

      Transform iconTf = goBox.transform.Find("Panel/Image_Icon");
      if (null == iconTf)
        return;

      RectTransform iconRTF = iconTf.GetComponent<RectTransform>();
      if (null == iconRTF)
        return;

      if (isBigBox)
      {
        _originalBigBoxWH = iconRTF.sizeDelta;
      }
      else
      {
        _originalSmallBoxWH = iconRTF.sizeDelta;
      }
    }

    public void SetRewardWindowInfo(CommonRewardWindow windowInfo)
    {
      // A null argument keeps the previous window info and list.
      if (windowInfo == null) return;
      m_windowInfo = windowInfo;
      m_rewardInfoList = windowInfo.m_rewardList;
    }

    /// <summary>
    /// On the first page only the right arrow shows, and only when there is more than one page. On
    /// the last page only the left arrow shows. Middle pages show both. With a single page, 0
    /// equals totalPage - 1, so both arrows stay hidden.
    /// </summary>
    private void _showDirectionBtn()
    {
      if (null == dicRewardInfoListEveryPage)
        return;

      int totalPage = dicRewardInfoListEveryPage.Count;
      if(m_curPage == 0 || m_curPage == totalPage - 1)
      {
        if(m_curPage == 0)
        {
          _showLeftDirectionBtn(false);
          _showRightDirectionBtn(totalPage > 1);
        }
        else
        {
          _showLeftDirectionBtn(totalPage > 1);
          _showRightDirectionBtn(false);
        }
      }
      else
      {
        _showLeftDirectionBtn(true);
        _showRightDirectionBtn(true);
      }
    }

    private void _showLeftDirectionBtn(bool bShow)
    {
      if(null == m_btnDirectionLeft)
      {
        return;
      }
      m_btnDirectionLeft.gameObject.SetActive(bShow);
    }

    private void _showRightDirectionBtn(bool bShow)
    {
      if (null == m_btnDirectionRight)
      {
        return;
      }
      m_btnDirectionRight.gameObject.SetActive(bShow);
    }

    public void ShowRewardBox()
    {
      // With nothing to show, confirm is enabled right away so the popup can still be dismissed.
      if (null == m_rewardInfoList || 0 == m_rewardInfoList.Count)
      {
        Debug.LogError("CommonRewardPopView::ShowRewardBox is error, m_rewardInfoList is null.");
        m_btnConfirm.interactable = true;
        return;
      }

      //完成每頁顯示物品列表
      if (null == dicRewardInfoListEveryPage)
        dicRewardInfoListEveryPage = new Dictionary<int, List<CommonRewardInfo>>();
      else
        dicRewardInfoListEveryPage.Clear();
      
      // This is the page count rounded up. For example, 23 rewards give 22 / 10 + 1 = 3 pages.
      int pageNum = (m_rewardInfoList.Count - 1) / 10 + 1;
      for (int i = 0; i < pageNum; i++)
      {
        // Every page holds 10 except the last, which holds count % 10 unless the count is an exact
        // multiple. So 23 gives 10, 10, 3, and 20 gives 10, 10.
        int boxRange = i != pageNum - 1 || m_rewardInfoList.Count % 10 == 0 ? 10 : m_rewardInfoList.Count % 10;
        List<CommonRewardInfo> infoList = m_rewardInfoList.GetRange(10 * i, boxRange);
        dicRewardInfoListEveryPage.Add(i, infoList);
      }

      _showLeftDirectionBtn(false);
      _showRightDirectionBtn(false);
      // Draws page 0, which also resets m_curPage.
      _showRewardBox();
    }

    private void _showRewardBox(int curPage = 0)
    {
      // Rejects a page index outside the built pages.
      if(null == dicRewardInfoListEveryPage || dicRewardInfoListEveryPage.Count <= curPage)
      {
        Debug.LogError("CommonRewardPopView::_showRewardBox is error, dicRewardInfoListEveryPage is null.");
        return;
      }
      List<CommonRewardInfo> rewardInfoList = dicRewardInfoListEveryPage[curPage];
      if(null == rewardInfoList)
      {
        Debug.LogError("CommonRewardPopView::_showRewardBox is error, rewardInfoList is null.");
        return;
      }
      m_curPage = curPage;

      //開啟第一組獎勵顯示物件
      _clearBoxPools(m_arrBoxPools);
      // A page uses only one box size, so both pools are freed and hidden.
      _clearBoxPools(m_arrBigBoxPools);
      // Stops the previous reveal so it cannot show old boxes or enable confirm partway through
      // the new page. StopCoroutine needs the same IEnumerator that was started.
      if (null != coroutine)
        StopCoroutine(coroutine);

      if (null == arrAwardBoxInfo)
        arrAwardBoxInfo = new List<CommonRewardBox>();
      else
        arrAwardBoxInfo.Clear();
      for (int i = 0; i < rewardInfoList.Count; i++)
      {
        CommonRewardInfo info = rewardInfoList[i];
        // Big boxes depend on the whole reward total, matching the animation choice: up to 3
        // rewards in all use big boxes.
        bool bShowBigBox = m_rewardInfoList.Count <= 3;
        GameObject goAwardBox = _getBox(bShowBigBox);
        // Aborts the page without starting a reveal, so confirm keeps its current state.
        if (null == goAwardBox)
        {
          Debug.LogError("CommonRewardPopView::_showRewardBox is error, goAwardBox is null.");
          return;
        }

        // Boxes 0 to 4 go in the first row, and boxes 5 to 9 in the second.
        if (i < 5)
        {
          if(null != m_goFirstRow)
            goAwardBox.transform.SetParent(m_goFirstRow.transform);
        }
        else
        {
          if(null != m_goSecondRow)
            goAwardBox.transform.SetParent(m_goSecondRow.transform);
        }
        // SetParent keeps the world position by default, so the local transform is reset to sit
        // the box in the row's layout.
        goAwardBox.transform.localPosition = UnityEngine.Vector3.zero;
        goAwardBox.transform.localEulerAngles = UnityEngine.Vector3.zero;
        goAwardBox.transform.localScale = UnityEngine.Vector3.one;

        if (null != info)
        {
          CommonRewardBox commonRewardBox = goAwardBox.GetComponent<CommonRewardBox>();
          // Clones from _getBox already carry the component. This covers a box without one.
          if (null == commonRewardBox)
          {
            commonRewardBox = goAwardBox.AddComponent<CommonRewardBox>();
            commonRewardBox.InitView();
          }
          // Hidden until the reveal coroutine shows it.
          commonRewardBox.Hide();

          Vector2 keepOriginalChildWH = bShowBigBox ? _originalBigBoxWH : _originalSmallBoxWH;
          commonRewardBox.ResetIconSize(keepOriginalChildWH);
          commonRewardBox.Refresh(info);

          // A null info still takes a pooled box in the row, but it is neither refreshed nor added
          // to the reveal list.
          arrAwardBoxInfo.Add(commonRewardBox);
        }
      }

      // Panels are revealed 0.05 s apart, so ten boxes take about 0.5 s after the animation.
      coroutine = _showAwardBox(arrAwardBoxInfo, 0.05f);
      StartCoroutine(coroutine);
    }

    /// <summary>
    /// If the animation is playing, waits once for the length of Animation.clip. Then it activates
    /// every box, opens their panels one per interval, and finally enables confirm.
    /// </summary>
    private IEnumerator _showAwardBox(List<CommonRewardBox> arrAwardBoxInfo, float interval)
    {
      //等待開頭動畫播放結束
      if(null != aniOpenAni && aniOpenAni.isPlaying)
      {
        yield return Yielders.GetWaitForSeconds(aniOpenAni.clip.length);
      }

      for (int i = 0; i < arrAwardBoxInfo.Count; i++)
      {
        arrAwardBoxInfo[i].Show();
      }

      for (int i = 0; i < arrAwardBoxInfo.Count; i++)
      {
        arrAwardBoxInfo[i].ShowPanel(true);
        yield return Yielders.GetWaitForSeconds(interval);
      }
      m_btnConfirm.interactable = true;
    }

    /// <summary>
    /// Marks every pooled box as free and inactive.
    /// </summary>
    private void _clearBoxPools(Dictionary<GameObject, bool> boxPool)
    {
      if (null == boxPool || boxPool.Count <= 0)
        return;
      // The keys are copied because assigning values while enumerating Keys would invalidate the
      // enumeration.
      List<GameObject> goList = new List<GameObject>(boxPool.Keys);
      for (int i = 0; i < goList.Count; i++)
      {
        goList[i].gameObject.SetActive(false);
        boxPool[goList[i]] = false;
      }
    }

    /// <summary>
    /// Returns the first free box from the pool for the requested size and marks it used. If none
    /// is free, it clones the template and registers the clone as already in use.
    /// </summary>
    private GameObject _getBox(bool bShowBigBox)
    {
      Dictionary<GameObject, bool> arrBoxPool = bShowBigBox ? m_arrBigBoxPools : m_arrBoxPools;
      Dictionary<GameObject, bool>.Enumerator enumerator = arrBoxPool.GetEnumerator();
      while (enumerator.MoveNext())
      {
        if (false == enumerator.Current.Value)
        {
          GameObject goBox = enumerator.Current.Key;
          // Changing the dictionary here is harmless because the method returns before the
          // enumerator advances again.
          arrBoxPool[goBox] = true;
          goBox.SetActive(true);
          return goBox;
        }
      }

      GameObject goBoxOriginal = bShowBigBox ? m_goRewardBigBox : m_goRewardBox;
      if(null == goBoxOriginal)
      {
        Debug.LogError("CommonRewardPopView::_getBox is error, goBox is null.");
        return null;
      }
      // The clone has no parent yet. _showRewardBox places it in a row.
      GameObject goBoxNew = UnityEngine.Object.Instantiate(goBoxOriginal);
      CommonRewardBox commonRewardBox = goBoxNew.AddComponent<CommonRewardBox>();
      commonRewardBox.InitView();
      if(bShowBigBox)
        m_arrBigBoxPools.Add(goBoxNew, true);
      else      
        m_arrBoxPools.Add(goBoxNew, true);
      return goBoxNew;
    }

    /// <summary>
    /// The one handle both StartCoroutine and StopCoroutine use.
    /// </summary>
    private IEnumerator coroutine; //Use this above two method StopCoroutine() must the same variable
    /// <summary>
    /// Shared list of boxes to reveal. It is cleared and refilled for each page after the previous
    /// coroutine has been stopped.
    /// </summary>
    private List<CommonRewardBox> arrAwardBoxInfo = null; //最特別的邏輯！僅為求Coroutine methid能清楚在font end停掉while loop
  }
}

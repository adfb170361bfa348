/*
 * Popup that plays a gacha result. Init gathers child objects, hooks the buttons and derives click
 * delays, SetRewardInfo stores the result, and FadeIn resets the view and starts PlaySpinAnim. A
 * single draw plays one machine spin, then a reward page. A multi draw plays the ten-spin clip,
 * steps through each draw on the same page with a remaining counter, then shows every reward in
 * one grid. _stage and the click buttons' interactable flags block clicks while clips play, and
 * FadeOut uses _stage to decide whether to close or advance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class EggRewardView : UIView
    {
        /// <summary>
        /// Spin covers the machine animation. ShowOnceReward is the per-draw page, and
        /// ShowAllReward is the combined grid.
        /// </summary>
        public enum RewardStage
        {
            Spin,
            ShowOnceReward,
            ShowAllReward
        }

        /// <summary>
        /// The coroutines wait these fixed times in seconds rather than for each clip to end, so
        /// changing a clip length needs a matching change here.
        /// </summary>
        private string _oneSpinClipName = "Niudan";
        private string _tenSpinClipName = "Niudan_10";
        private float _oneSpinTime = 1.7f;
        private float _tenSpinTime = 1.3f;
        
        /// <summary>
        /// Keyed by machine level. Only the entry for _info._level is shown per result.
        /// </summary>
        private Dictionary<NiudanLevel, Animation> _spinAnimDict;
        private Dictionary<NiudanLevel, SkeletonGraphic> _spinSpineDict;
        
        /// <summary>
        /// Boxes are pooled across results. The list only grows, and extra boxes are hidden rather
        /// than destroyed.
        /// </summary>
        private List<CommonRewardBox> _onceRewardBoxs = new List<CommonRewardBox>();
        /// <summary>
        /// Init overwrites any serialized value with half the page clip length.
        /// </summary>
        [SerializeField]
        private float _oneViewAnimTime;
        
        private string _onceViewClip1 = "PropShop_Reward";
        private string _onceViewClip2 = "PropShop_Reward_10";
        private Animation _onceViewAnim;
        private ScrollRect _onceScrollRect;
        private Transform _onceRewardContent;
        private GameObject _primaryOnceBg;
        private GameObject _intermediateOnceBg;
        private GameObject _advancedOnceBg;
        private Button _onceViewClick;

        private List<CommonRewardBox> _tenRewardBoxs = new List<CommonRewardBox>();
        [SerializeField]
        private float _tenViewAnimTime;
        private Animation _tenViewAnim;
        private ScrollRect _tenScrollRect;
        private Transform _tenRewardContent;
        private GameObject _primaryTenBg;
        private GameObject _intermediateTenBg;
        private GameObject _advancedTenBg;

        private GameObject _countGo;
        private Image _countIcon;
        private Text _countText;
        private GameObject _skipGo;
        private Button _tenViewClick;

        private NiudanSpinResult _info;
        /// <summary>
        /// -1 means no draw is shown yet. ShowTenRewardBox increments before indexing, so the first
        /// draw read is index 0.
        /// </summary>
        private int _rewardIndex = -1;
        private bool _isOnce = true;
        private RewardStage _stage;

        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            InitView();
            InitEvent();
            // Clicks come back halfway through each page clip. For example, a 1.2 s clip gives a
            // 0.6 s wait.
            _oneViewAnimTime = _onceViewAnim.clip.length * 0.5f;
            _tenViewAnimTime = _tenViewAnim.clip.length * 0.5f;
        }

        public override void FadeIn()
        {
            base.FadeIn();
            _stage = RewardStage.Spin;
            // Every machine is hidden so that only the current level's machine appears once its
            // coroutine enables it.
            foreach (var anim in _spinAnimDict.Values)
            {
                anim.gameObject.SetActive(false);
            }
            if(_onceViewAnim.gameObject.activeInHierarchy) _onceViewAnim.gameObject.SetActive(false);
            if(_tenViewAnim.gameObject.activeInHierarchy) _tenViewAnim.gameObject.SetActive(false);
            StartCoroutine(PlaySpinAnim());
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // A single result closes only in ShowOnceReward. During Spin the call is ignored.
            if (_isOnce)
            {
                if(_stage == RewardStage.ShowOnceReward) base.FadeOut(isNeedDestroy);
            }
            else
            {
                // A multi result on the per-draw page jumps to the full grid instead of closing.
                // It closes only from ShowAllReward.
                if (_stage == RewardStage.ShowOnceReward
                    && _onceViewAnim.gameObject.activeSelf)
                {
                    ShowAllRewardBox();
                }
                else if(_stage == RewardStage.ShowAllReward)
                    base.FadeOut(isNeedDestroy);
            }
        }

        public void SetRewardInfo(NiudanSpinResult result)
        {
            _info = result;
            // Each inner list of _result holds one draw's rewards. Exactly one list counts as a
            // single spin.
            _isOnce = _info._result.Count == 1;
        }

        private void InitView()
        {
            _spinAnimDict = new Dictionary<NiudanLevel, Animation>();
            _spinAnimDict.Add(NiudanLevel.Primary, GetChildAnimation("Niudan_1"));
            _spinAnimDict.Add(NiudanLevel.Intermediate, GetChildAnimation("Niudan_2"));
            _spinAnimDict.Add(NiudanLevel.Advanced, GetChildAnimation("Niudan_3"));

            _spinSpineDict = new Dictionary<NiudanLevel, SkeletonGraphic>();
            // Each Spine graphic is nested under its level's machine. ShowOnceRewardViewFirst
            // re-initializes it so the machine restarts from its first pose.
            _spinSpineDict.Add(NiudanLevel.Primary, transform.Find("Niudan_1/SkeletonGraphic (Niudanji)").GetComponent<SkeletonGraphic>());
            _spinSpineDict.Add(NiudanLevel.Intermediate, transform.Find("Niudan_2/SkeletonGraphic (Niudanji)").GetComponent<SkeletonGraphic>());
            _spinSpineDict.Add(NiudanLevel.Advanced, transform.Find("Niudan_3/SkeletonGraphic (Niudanji)").GetComponent<SkeletonGraphic>());

            _onceViewAnim = GetChildAnimation("PropShop_Reward");
            _onceScrollRect = GetChildUIScrollRect("PropShop_Reward/Panel/ScrollView");
            _onceRewardContent = GetChildTransform("PropShop_Reward/Panel/ScrollView/Viewport/Content");
            _primaryOnceBg = GetChildGameObject("PropShop_Reward/Panel/Image_BG1");
            _intermediateOnceBg = GetChildGameObject("PropShop_Reward/Panel/Image_BG2");
            _advancedOnceBg = GetChildGameObject("PropShop_Reward/Panel/Image_BG3");

            _tenViewAnim = GetChildAnimation("PropShop_Reward_2");
            _tenScrollRect = GetChildUIScrollRect("PropShop_Reward_2/Panel/ScrollView");
            _tenRewardContent = GetChildTransform("PropShop_Reward_2/Panel/ScrollView/Viewport/Content");
            _primaryTenBg = GetChildGameObject("PropShop_Reward_2/Panel/Image_BG1");
            _intermediateTenBg = GetChildGameObject("PropShop_Reward_2/Panel/Image_BG2");
            _advancedTenBg = GetChildGameObject("PropShop_Reward_2/Panel/Image_BG3");
            
            // The counter and skip button sit on the per-draw page. PlaySpinAnim shows them only
            // for multi results.
            _countGo = GetChildGameObject("PropShop_Reward/Panel/UI_Panel/Count_Icon");
            _countIcon = GetChildUIImage("PropShop_Reward/Panel/UI_Panel/Count_Icon");
            _countText = GetChildUIText("PropShop_Reward/Panel/UI_Panel/Count_Icon/Text_Number");
            _skipGo = GetChildGameObject("PropShop_Reward/Panel/UI_Panel/Button_Skip");
            _onceViewClick = GetChildUIButton("PropShop_Reward/Panel/Click");
            _tenViewClick = GetChildUIButton("PropShop_Reward_2/Panel/Click");
        }

        private void InitEvent()
        {
            // Skip goes straight to the grid, however many draws remain.
            _skipGo.GetComponent<Button>().onClick.AddListener(() => { ShowAllRewardBox(); });

            _onceViewClick.onClick.AddListener(() =>
            {
                if (_isOnce)
                {
                    FadeOut();
                }
                else
                {
                    // The page advances while fewer than ten draws (indices 0 to 9) have been
                    // shown. A click while index 9 is on screen opens the grid instead.
                    if (_rewardIndex < 9)
                    {
                        ShowTenRewardBox();
                        return;
                    }

                    ShowAllRewardBox();
                }
            });
            _tenViewClick.onClick.AddListener(() => { FadeOut(); });
        }

        IEnumerator PlaySpinAnim()
        {
            if (_isOnce)
            {
                _countGo.SetActive(false);
                _skipGo.SetActive(false);
                ChangeOnceViewBg();
                // A single result skips the ten-spin clip. ShowOnceRewardViewFirst plays the
                // single-spin clip itself.
                StartCoroutine(ShowOnceRewardViewFirst(_info._result[0]));
            }
            else
            {
                _countGo.SetActive(true);
                _skipGo.SetActive(true);
                ChangeOnceViewBg();
                ChangeTenViewBg();
                _countIcon.sprite = GetCountIcon();
                var anim = _spinAnimDict[_info._level];
                anim.gameObject.SetActive(true);
                // A multi result first plays the ten-spin clip for _tenSpinTime. It then resets
                // the index and shows draw 0.
                anim.Play(_tenSpinClipName);
                yield return Yielders.GetWaitForSeconds(_tenSpinTime);
                _rewardIndex = -1;
                ShowTenRewardBox();
            }
        }

        private Sprite GetCountIcon()
        {
            string spr = string.Empty;
            // Maps the machine level to its ball sprite for the counter icon.
            switch (_info._level)
            {
                case NiudanLevel.Primary:
                    spr = "Ball_1";
                    break;
                case NiudanLevel.Intermediate:
                    spr = "Ball_2";
                    break;
                case NiudanLevel.Advanced:
                    spr = "Ball_3";
                    break;
            }

            return AssetCacheManager.Instance().LoadSpriteWithCache(spr);
        }

        private void ShowTenRewardBox()
        {
            _rewardIndex++;
            // The counter counts the current draw as remaining. With 10 draws it reads x10 at
            // index 0 and x1 at index 9.
            _countText.text = "x" + (_info._result.Count - _rewardIndex);
            List<NiudanReward> list = _info._result[_rewardIndex];
            // Only the first draw plays the machine spin and the full opening. Later draws replay
            // just the page clip.
            if (_rewardIndex == 0)
            {
                StartCoroutine(ShowOnceRewardViewFirst(list));
            }
            else
            {
                StartCoroutine(ShowOnceRewardViewAfter(list));
            }
        }

        /// <summary>
        /// The click is disabled through the spin and half the page clip. _stage becomes
        /// ShowOnceReward only at the end, so FadeOut has no effect before then.
        /// </summary>
        private IEnumerator ShowOnceRewardViewFirst(List<NiudanReward> rewards)
        {
            LoadOnceReward(rewards);
            _onceViewClick.interactable = false;
            _spinSpineDict[_info._level].Initialize(true);
            var anim = _spinAnimDict[_info._level];
            anim.gameObject.SetActive(true);
            anim.Play(_oneSpinClipName);
            yield return Yielders.GetWaitForSeconds(_oneSpinTime);
            SoundManager.Instance().PlayActionSound("Niudan_Open",0,true);
            _onceViewAnim.gameObject.SetActive(true);
            _onceViewAnim.Play(_onceViewClip1);
            // Waits one frame so newly activated boxes are laid out before the scroll view is
            // reset to its left edge.
            yield return null;
            _onceScrollRect.horizontalNormalizedPosition = 0;
            yield return Yielders.GetWaitForSeconds(_oneViewAnimTime);
            _onceViewClick.interactable = true;
            _stage = RewardStage.ShowOnceReward;
        }
        
        /// <summary>
        /// Later draws leave _stage at ShowOnceReward, so FadeOut still moves to the grid.
        /// </summary>
        private IEnumerator ShowOnceRewardViewAfter(List<NiudanReward> rewards)
        {
            LoadOnceReward(rewards);
            _onceViewClick.interactable = false;
            SoundManager.Instance().PlayActionSound("Niudan_OpenAfter",0,true);
            _onceViewAnim.Play(_onceViewClip2);
            yield return null;
            _onceScrollRect.horizontalNormalizedPosition = 0;
            yield return Yielders.GetWaitForSeconds(_oneViewAnimTime);
            _onceViewClick.interactable = true;
        }

        private void LoadOnceReward(List<NiudanReward> rewards)
        {
            // Every pooled box is hidden first, then one box per reward is re-shown. Boxes left
            // over from a larger earlier draw stay hidden.
            for (int i = 0; i < _onceRewardBoxs.Count; i++)
            {
                _onceRewardBoxs[i].gameObject.SetActive(false);
            }
            
            for (int i = 0; i < rewards.Count; i++)
            {
                // The pool grows by one instantiated box whenever the reward index passes its end.
                if (i > _onceRewardBoxs.Count - 1)
                {
                    GameObject go = Instantiate(AssetCacheManager.Instance().LoadGameObjectWithCache("EggRewardBox"));
                    go.transform.SetParent(_onceRewardContent, false);
                    var rewardBox = go.AddComponent<CommonRewardBox>();
                    rewardBox.InitView();
                    _onceRewardBoxs.Add(rewardBox);
                }

                RefreshBox(_onceRewardBoxs[i], rewards[i]);
            }
        }

        private void ShowAllRewardBox()
        {
            // The grid's close click stays off until TenClickEnable finishes.
            _tenViewClick.interactable = false;
            _onceViewAnim.gameObject.SetActive(false);
            _tenViewAnim.gameObject.SetActive(true);
            
            for (int i = 0; i < _tenRewardBoxs.Count; i++)
            {
                _tenRewardBoxs[i].gameObject.SetActive(false);
            }
            
            // count is the running flat index over all draws. For example, draws of 2 and 3
            // rewards fill boxes 0 to 4 in order.
            var count = -1;
            for (int i = 0; i < _info._result.Count; i++)
            {
                for (int j = 0; j < _info._result[i].Count; j++)
                {
                    count++;
                    if (count > _tenRewardBoxs.Count - 1)
                    {
                        GameObject go = Instantiate(AssetCacheManager.Instance()
                            .LoadGameObjectWithCache("EggRewardBox"));
                        go.transform.SetParent(_tenRewardContent, false);
                        var rewardBox = go.AddComponent<CommonRewardBox>();
                        rewardBox.InitView();
                        _tenRewardBoxs.Add(rewardBox);
                    }

                    RefreshBox(_tenRewardBoxs[count], _info._result[i][j]);
                }
            }
            SoundManager.Instance().PlayActionSound("Niudan_OpenAfter",0,true);
            _tenViewAnim.Play();
            StartCoroutine(TenClickEnable());
        }

        private IEnumerator TenClickEnable()
        {
            yield return null;
            // After a one-frame layout wait, verticalNormalizedPosition 1 scrolls the grid to its
            // top.
            _tenScrollRect.verticalNormalizedPosition = 1;
            yield return Yielders.GetWaitForSeconds(_tenViewAnimTime);
            _tenViewClick.interactable = true;
            // From here on, FadeOut and the grid click close the popup.
            _stage = RewardStage.ShowAllReward;
        }

        private void RefreshBox(CommonRewardBox box, NiudanReward reward)
        {
            box.gameObject.SetActive(true);
            CommonRewardInfo info = new CommonRewardInfo();
            info.m_type = reward._type;
            info.m_url = reward._imgUrl;
            info.count = reward._count;
            info.m_matLevel = reward._matLevel;
            box.Refresh(info);
            // The extra effect is turned on only when the reward type string equals "7", and off
            // otherwise.
            box.ActiveExtraEffect(reward._type.Equals("7"));
        }

        private void ChangeOnceViewBg()
        {
            // At most one background is active, the one matching the result's level.
            // ChangeTenViewBg applies the same rule to the grid.
            _primaryOnceBg.SetActive(_info._level == NiudanLevel.Primary);
            _intermediateOnceBg.SetActive(_info._level == NiudanLevel.Intermediate);
            _advancedOnceBg.SetActive(_info._level == NiudanLevel.Advanced);
        }
        
        private void ChangeTenViewBg()
        {
            _primaryTenBg.SetActive(_info._level == NiudanLevel.Primary);
            _intermediateTenBg.SetActive(_info._level == NiudanLevel.Intermediate);
            _advancedTenBg.SetActive(_info._level == NiudanLevel.Advanced);
        }
    }
}

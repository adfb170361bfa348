/*
 * Holds the widgets of the chest detail popup and offers small setters that ChestDetailMediator
 * calls. Three action bars sit under Panel/Operation: each Show method makes exactly one of them
 * visible, and ResetBar hides all three and clears the description. Diamond cost texts get a
 * two-tone gradient with a green outline in the normal state and a flat red fill with a red
 * outline when the player is short of diamonds. Button clicks become UnlockChest or OpenChest
 * events that carry _index, and a guide dialogue can be loaded and destroyed on demand.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ChestDetailView : UIView
    {
        /// <summary>
        /// Chest slot index. It must be set before the popup opens, because the mediator and the
        /// button events both read it.
        /// </summary>
        public int _index { get; set; }

        private GameObject _unlockBar;                      // 白银和黄金的宝箱处于解锁倒计时，提示需要多久才能解锁
        private GameObject _unlockOpenBar;                  // 白银和黄金的宝箱处于解锁倒计时，如果有足够的钻石可以直接开启
        private GameObject _lockOpenBar;                    // 白银和黄金的宝箱处于不解锁状态，提示需要多少钻石可以直接开启
        private Text _rewardDesc;                           // 宝箱奖励描述
        private Text _unlockBarTimeText;                    // 解锁时间 unlock bar
        private Text _unlockOpenBarTimeText;                // 解锁时间 unlock open bar
        private Text _unlockOpenBarDiamondText;             // 需要钻石数量 unlock open bar
        private GradientColor _unlockOpenBarGradientColor;  // 渐变 unlock open bar
        private Outline _unlockOpenBarOutline;              // 描边 unlock open bar
        private Text _lockOpenBarDiamondText;               // 需要钻石数量 lock open bar
        private GradientColor _lockOpenBarGradientColor;    // 渐变 lock open bar
        private Outline _lockOpenBarOutline;                // 描边 lock open bar
        private Image _iconAfter;                           // 后置宝箱图标
        private Image _iconFront;                           // 前置宝箱图标
        private PopupCommonStageView dialogueView;          // 提示框view

        /// <summary>
        /// The normal state uses these two colours as the gradient's first and second colour; the
        /// red state below uses one colour for both.
        /// </summary>
        private Color32 _normalFisrtCenter = new Color32(252, 255, 227, 255);
        private Color32 _normalSecondCenter = new Color32(107, 236, 110, 255);
        // 没钱开箱子的颜色
        private Color32 _redCenter = new Color32(255, 87, 71, 255);
        // 轮廓
        private Color32 _normalOutline = new Color32(37, 128, 15, 255);
        private Color32 _redOutline = new Color32(166, 45, 45, 255);

        /// <summary>
        /// Full-screen popup. The gradient and outline components are taken from the two diamond
        /// text objects, so those objects must carry both components.
        /// </summary>
        internal void Init()
        {
            _popUpViewType = PopUpViewType.FullScreenType;
            _unlockBar = GetChildGameObject("Panel/Operation/UnlockBar");
            _unlockOpenBar = GetChildGameObject("Panel/Operation/UnlockOpenBar");
            _lockOpenBar = GetChildGameObject("Panel/Operation/LockOpenBar");
            _rewardDesc = GetChildUIText("Panel/Text");
            _unlockBarTimeText = GetChildUIText("Panel/Operation/UnlockBar/Button/Text_Time");
            _unlockOpenBarTimeText = GetChildUIText("Panel/Operation/UnlockOpenBar/Clock/Time_Label");
            _unlockOpenBarDiamondText = GetChildUIText("Panel/Operation/UnlockOpenBar/Button/Text_Number");
            _unlockOpenBarGradientColor = _unlockOpenBarDiamondText.gameObject.GetComponent<GradientColor>();
            _unlockOpenBarOutline = _unlockOpenBarDiamondText.gameObject.GetComponent<Outline>();
            _lockOpenBarDiamondText = GetChildUIText("Panel/Operation/LockOpenBar/Button/Text_Number");
            _lockOpenBarGradientColor = _lockOpenBarDiamondText.gameObject.GetComponent<GradientColor>();
            _lockOpenBarOutline = _lockOpenBarDiamondText.gameObject.GetComponent<Outline>();
            _iconAfter = GetChildUIImage("Panel/IconAfter");
            _iconFront = GetChildUIImage("Panel/IconFront");
            InitClickEvent();
        }

        /// <summary>
        /// Called on fade-out, so the next opening starts with no bar and an empty description
        /// until the mediator fills them in.
        /// </summary>
        public void ResetBar()
        {
            _rewardDesc.text = "";
            _unlockBar.SetActive(false);
            _unlockOpenBar.SetActive(false);
            _lockOpenBar.SetActive(false);
        }

        /// <summary>
        /// Each Show method sets all three bars, so calling them in any order leaves exactly one
        /// bar visible.
        /// </summary>
        public void ShowUnlockBar()
        {
            _unlockBar.SetActive(true);
            _unlockOpenBar.SetActive(false);
            _lockOpenBar.SetActive(false);
        }

        public void ShowUnlockOpenBar()
        {
            _unlockBar.SetActive(false);
            _unlockOpenBar.SetActive(true);
            _lockOpenBar.SetActive(false);
        }

        public void ShowLockOpenBar()
        {
            _unlockBar.SetActive(false);
            _unlockOpenBar.SetActive(false);
            _lockOpenBar.SetActive(true);
        }

        public void UpdateRewardDesc(string desc)
        {
            _rewardDesc.text = desc;
        }

        public void UpdateUnlockBarTime(string time)
        {
            _unlockBarTimeText.text = time;
        }

        public void UpdateUnlockOpenBarTime(string time)
        {
            _unlockOpenBarTimeText.text = time;
        }

        public void UpdateUnlockOpenBarDiamond(string diamond)
        {
            _unlockOpenBarDiamondText.text = diamond;
        }

        public void UpdateLockOpenBarDiamond(string diamond)
        {
            _lockOpenBarDiamondText.text = diamond;
        }

        public void UnlockOpenBarGradientColorNormal()
        {
            _unlockOpenBarGradientColor.firstColor = _normalFisrtCenter;
            _unlockOpenBarGradientColor.secondColor = _normalSecondCenter;
            _unlockOpenBarOutline.effectColor = _normalOutline;
        }

        /// <summary>
        /// Both gradient ends get the same red, which gives the text a flat fill.
        /// </summary>
        public void UnlockOpenBarGradientColorRed()
        {
            _unlockOpenBarGradientColor.firstColor = _redCenter;
            _unlockOpenBarGradientColor.secondColor = _redCenter;
            _unlockOpenBarOutline.effectColor = _redOutline;
        }

        public void LockOpenBarGradientColorNormal()
        {
            _lockOpenBarGradientColor.firstColor = _normalFisrtCenter;
            _lockOpenBarGradientColor.secondColor = _normalSecondCenter;
            _lockOpenBarOutline.effectColor = _normalOutline;
        }

        public void LockOpenBarGradientColorRed()
        {
            _lockOpenBarGradientColor.firstColor = _redCenter;
            _lockOpenBarGradientColor.secondColor = _redCenter;
            _lockOpenBarOutline.effectColor = _redOutline;
        }

        public void UpdateChestIcon(Sprite sprite)
        {
            _iconAfter.sprite = sprite;
            _iconFront.sprite = sprite;
        }

        // 展示新手提示
        public void ShowNewChestTip(string content)
        {
            // Loads the Dialogue_R window as a child of this view and passes it the text, this
            // transform, the offset (10, -300, 0) and 4f. Only the most recently loaded dialogue
            // is kept in the field.
            dialogueView = LoadChildWindowSync<PopupCommonStageView>("Dialogue_R");
            dialogueView.Init();
            dialogueView.SetDialogue(content, transform, new Vector3(10f, -300f, 0f), 4f);
            dialogueView.FadeIn();
        }

        // 销毁提示框
        public void DestroyGuideTip()
        {
            // DestroyImmediate removes the dialogue at once. If no tip was shown, the field is
            // null and nothing happens.
            if (dialogueView != null) {
                DestroyImmediate(dialogueView.gameObject);
            }
        }

        // 事件绑定
        private void InitClickEvent()
        {
            // The mask closes the popup. The unlock bar button asks to start unlocking this slot,
            // and both open bar buttons request a diamond open.
            GetChildUIButton("Mask").onClick.AddListener(delegate ()
            {
                FadeOut();
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });
            GetChildUIButton("Panel/Operation/UnlockBar/Button").onClick.AddListener(delegate ()
            {
                dispatcher.Dispatch("UnlockChest", _index);
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });
            GetChildUIButton("Panel/Operation/UnlockOpenBar/Button").onClick.AddListener(delegate ()
            {
                DiamondOpen();
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });
            GetChildUIButton("Panel/Operation/LockOpenBar/Button").onClick.AddListener(delegate ()
            {
                DiamondOpen();
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });
        }

        private void DiamondOpen()
        {
            // Both open bars send this one event; the flag marks the request as paid with
            // diamonds.
            var openChestParam = new OpenChestParam();
            openChestParam._isDiamondUnlock = true;
            openChestParam._index = _index;
            dispatcher.Dispatch("OpenChest", openChestParam);
        }
    }
}

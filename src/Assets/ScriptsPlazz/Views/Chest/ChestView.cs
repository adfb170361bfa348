/*
 * Lays out the chest list screen. Init binds up to four ChestItem slots, adding the component when
 * absent, with this view's Dispatcher and slot index. It also wires Close to fade out and Help to
 * dispatch ShowChestHelpView. Other code reads slots through GetChestItem, sets the tip text, and
 * shows or removes a single first-entry dialogue bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Basement;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 宝箱列表界面：4个宝箱位，一条提示文本，首次进入时的引导提示；宝箱项的事件发到上下文总线
    public class ChestView : UIBaseView
    {
        private const int C_CHEST_COUNT = 4;
        private const string C_PATH_CHEST_ITEM = "Panel/Chests/Chest_{0}";

        private ChestItem[] _chestItems;
        private Text _tipText;
        private PopupCommonStageView _dialogueView;

        public void Init()
        {
            _popUpViewType = PopUpViewType.FullScreenType;
            _tipText = GetChildUIText("Panel/Tip/Text");
            _chestItems = new ChestItem[C_CHEST_COUNT];
            for (int i = 0; i < C_CHEST_COUNT; i++)
            {
                GameObject goItem = GetChildGameObject(string.Format(C_PATH_CHEST_ITEM, i));
                if (null == goItem)
                {
                    // A missing slot leaves a null entry, which GetChestItem then returns.
                    continue;
                }
                ChestItem item = goItem.GetComponent<ChestItem>();
                if (null == item)
                {
                    item = goItem.AddComponent<ChestItem>();
                }
                // Each item gets the shared Dispatcher and its slot index, 0 to 3.
                item.InitItem(Dispatcher, i);
                _chestItems[i] = item;
            }

            Button btnClose = GetChildUIButton("Panel/Button_Close");
            if (null != btnClose)
            {
                btnClose.onClick.AddListener(delegate ()
                {
                    FadeOut();
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                });
            }

            // 宝箱规则说明 (ChestHelpView, shown by the pop window)
            Button btnHelp = GetChildUIButton("Panel/Button_Help");
            if (null != btnHelp)
            {
                btnHelp.onClick.AddListener(delegate ()
                {
                    Dispatcher.Dispatch("ShowChestHelpView");
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                });
            }
        }

        public ChestItem GetChestItem(int index)
        {
            // Out-of-range indices and an uninitialized view return null instead of throwing.
            if (null == _chestItems || index < 0 || index >= _chestItems.Length)
            {
                return null;
            }
            return _chestItems[index];
        }

        public void UpdateTipText(string tip)
        {
            if (null != _tipText)
            {
                _tipText.text = tip;
            }
        }

        // 首次进入的引导提示
        public void ShowFirstEnterTip(string content, Vector3 position)
        {
            // Any earlier bubble is destroyed first, so at most one tip exists at a time.
            DestroyFirstEnterTip();
            _dialogueView = LoadChildWindowSync<PopupCommonStageView>("Dialogue_R");
            if (null != _dialogueView)
            {
                _dialogueView.Init();
                _dialogueView.SetDialogue(content, transform, position, 4f);
                _dialogueView.FadeIn();
            }
        }

        public void DestroyFirstEnterTip()
        {
            if (null != _dialogueView)
            {
                // DestroyImmediate removes the object within this call, so a bubble loaded right
                // after never coexists with the old one. The field is then reset so a second call
                // does nothing.
                DestroyImmediate(_dialogueView.gameObject);
                _dialogueView = null;
            }
        }
    }
}

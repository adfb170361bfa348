/*
 * Renders one chest slot in four exclusive looks (no chest, locked, unlocking, openable) by
 * toggling the same set of child objects, and turns clicks into dispatcher events for the
 * mediator. InitItem must run first because it resolves every child by path and stores the
 * dispatcher and slot index. A single ClickReceiver button is rebound by the state methods, so a
 * click does what the most recently bound state offers: the detail view, an open request or, in
 * the Lobby, a go-play prompt. Text and color setters let the mediator update the countdown, the
 * cost and the cost color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Manager;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
public class ChestItem : MonoBehaviour
{
    /// <summary>
    /// Slot index that this item sends back in ShowChestDetailView and OpenChest events.
    /// </summary>
    private int _index;

    private IEventDispatcher dispatcher;
    
    private GameObject _defaultBG;
    private GameObject _activationBG;
    private GameObject _openBG;
    private GameObject _noChest;
    private GameObject _lockStatus;
    private GameObject _unlockStatus;
    private GameObject _treasureChest;
    private GameObject _unlockBtnGo;
    private GameObject _waitBtnGo;
    private GameObject _playBtnGo;
    private GameObject _atRoomGo;
    private Image _chestIcon;
    private Text _lockStatusTimeText;
    private Text _unlockStatusTimeText;
    private Text _unlockStatusDiamondText;
    private GradientColor _unlockStatusGradientColor;
    private Outline _outline;
    private Button _clickBtn;
    private Animation _openAnim;

    /// <summary>
    /// The normal cost color is a two-tone gradient with a green outline; the red variant uses one
    /// color for both gradient ends.
    /// </summary>
    private Color _normalFisrtCenter = new Color32(252, 255, 227, 255);
    private Color _normalSecondCenter = new Color32(107, 236, 110, 255);
    private Color _redCenter = new Color32(255, 87, 71, 255);
    private Color _normalOutline = new Color32(37, 128, 15, 255);
    private Color _redOutline = new Color32(166, 45, 45, 255);

    public void InitItem(IEventDispatcher dispatcher, int index)
    {
        this.dispatcher = dispatcher;
        _index = index;
        _defaultBG = transform.Find("DefaultBG").gameObject;
        _activationBG = transform.Find("ActivationBG").gameObject;
        _openBG = transform.Find("OpenBG").gameObject;
        _noChest = transform.Find("NoChest").gameObject;
        _lockStatus = transform.Find("LockStatus").gameObject;
        _unlockStatus = transform.Find("UnlockStatus").gameObject;
        _treasureChest = transform.Find("TreasureChest").gameObject;
        // The Unlock and Wait buttons sit under LockStatus, so they are visible only while the
        // locked state is shown.
        _unlockBtnGo = transform.Find("LockStatus/Unlock").gameObject;
        _waitBtnGo = transform.Find("LockStatus/Wait").gameObject;
        _chestIcon = transform.Find("TreasureChest/Icon").GetComponent<Image>();
        
        _openAnim = transform.Find("TreasureChest").GetComponent<Animation>();
        // Loop wrap mode makes the animation started by ShowOpenStatus repeat rather than play
        // once.
        _openAnim.clip.wrapMode = WrapMode.Loop;
        
        _lockStatusTimeText = transform.Find("LockStatus/Time_Label").GetComponent<Text>();
        _unlockStatusTimeText = transform.Find("UnlockStatus/Clock/Time_Label").GetComponent<Text>();
        _unlockStatusDiamondText = transform.Find("UnlockStatus/Diamond/Text").GetComponent<Text>();
        _unlockStatusGradientColor = transform.Find("UnlockStatus/Diamond/Text").GetComponent<GradientColor>();
        _outline = transform.Find("UnlockStatus/Diamond/Text").GetComponent<Outline>();
        _playBtnGo = transform.Find("NoChest/Play").gameObject;
        _atRoomGo = transform.Find("NoChest/AtRoom").gameObject;
        _clickBtn = transform.Find("ClickReceiver").GetComponent<Button>();

        // Every slot starts in the no-chest state until the mediator applies a server status.
        ShowNoChestStatus();
    }

    public void ShowNoChestStatus()
    {
        _defaultBG.SetActive(false);
        _activationBG.SetActive(false);
        _openBG.SetActive(false);
        _noChest.SetActive(true);
        _lockStatus.SetActive(false);
        _unlockStatus.SetActive(false);
        _treasureChest.SetActive(false);

        // Only in the Lobby does an empty slot show the play button and open a prompt to go play;
        // the confirm window's OK raises AKPlayNow.
        if (SceneManager.GetActiveScene().name.Equals("Lobby"))
        {
            _playBtnGo.SetActive(true);
            ClickButtonAddListener(
                () =>
                {
                    dispatcher.Dispatch("ShowConfirmWindow",
                        ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText("GoPlayWinChest"))
                            .OKText(LocalizationManager.Instance().GetLocalizationText("GoTo"))
                            .ShowTwoBtn(false)
                            .ShowClose(true)
                            .ShowBlackBg(true)
                            .OKEvent("AKPlayNow"));
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                });
        }
        else
        {
            _playBtnGo.SetActive(false);
        }
    }

    /// <summary>
    /// Locked and unlocking slots both open the detail view on click; only the background and the
    /// status block differ.
    /// </summary>
    public void ShowLockStatus()
    {
        _defaultBG.SetActive(true);
        _activationBG.SetActive(false);
        _openBG.SetActive(false);
        _noChest.SetActive(false);
        _lockStatus.SetActive(true);
        _unlockStatus.SetActive(false);
        _treasureChest.SetActive(true);
        ClickButtonAddListener(ShowChestDetailViewClick);
    }

    public void ShowUnlockStatus()
    {
        _defaultBG.SetActive(false);
        _activationBG.SetActive(true);
        _openBG.SetActive(false);
        _noChest.SetActive(false);
        _lockStatus.SetActive(false);
        _unlockStatus.SetActive(true);
        _treasureChest.SetActive(true);
        ClickButtonAddListener(ShowChestDetailViewClick);
    }

    /// <summary>
    /// An openable slot sends an open request on click and starts the looping animation.
    /// </summary>
    public void ShowOpenStatus()
    {
        _defaultBG.SetActive(false);
        _activationBG.SetActive(false);
        _openBG.SetActive(true);
        _noChest.SetActive(false);
        _lockStatus.SetActive(false);
        _unlockStatus.SetActive(false);
        _treasureChest.SetActive(true);
        ClickButtonAddListener(OpenChestClick);
        _openAnim.Play();
    }

    /// <summary>
    /// Only the two buttons are toggled; the surrounding locked state is set separately by
    /// ShowLockStatus.
    /// </summary>
    public void ShowUnlockButton()
    {
        _unlockBtnGo.SetActive(true);
        _waitBtnGo.SetActive(false);
    }
    
    public void ShowWaitButton()
    {
        _unlockBtnGo.SetActive(false);
        _waitBtnGo.SetActive(true);
    }

    public void InitLockStatusTime(string time)
    {
        _lockStatusTimeText.text = time;
    }
    
    public void UpdateUnLockStatusTime(string time)
    {
        _unlockStatusTimeText.text = time;
    }

    public void UpdateUnLockStatusDiamond(string diamond)
    {
        _unlockStatusDiamondText.text = diamond;
    }

    public void GradientColorNormal()
    {
        _unlockStatusGradientColor.firstColor = _normalFisrtCenter;
        _unlockStatusGradientColor.secondColor = _normalSecondCenter;
        _outline.effectColor = _normalOutline;
        
    }

    /// <summary>
    /// Using the same color on both gradient ends renders the cost in flat red with a dark red
    /// outline.
    /// </summary>
    public void GradientColorRed()
    {
        _unlockStatusGradientColor.firstColor = _redCenter;
        _unlockStatusGradientColor.secondColor = _redCenter;
        _outline.effectColor = _redOutline;
    }

    public void UpdateChestIcon(Sprite sprite)
    {
        _chestIcon.sprite = sprite;
    }

    private void ClickButtonAddListener(UnityEngine.Events.UnityAction call)
    {
        // RemoveAllListeners clears listeners added from code, so each state leaves one runtime
        // click handler instead of stacking them.
        _clickBtn.onClick.RemoveAllListeners();
        _clickBtn.onClick.AddListener(call);
    }

    private void ShowChestDetailViewClick()
    {
        // The slot index is sent boxed as the event data.
        dispatcher.Dispatch("ShowChestDetailView", _index);
        SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
    }
    
    private void OpenChestClick()
    {
        OpenChestParam param = new OpenChestParam();
        // Sent without diamond unlock, so the mediator passes the param on without filling in the
        // cost or time.
        param._isDiamondUnlock = false;
        param._index = _index;
        dispatcher.Dispatch("OpenChest", param);
        SoundManager.Instance().PlayActionSound("CommonClickBtn");
    }
}
}

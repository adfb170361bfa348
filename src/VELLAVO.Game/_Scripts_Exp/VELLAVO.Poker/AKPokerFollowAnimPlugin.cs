/*
 * Shows up to three poker cards in fixed slots and plays a follow animation chosen by how many
 * cards there are. SetPokerView creates the pooled card items on its first call, stores the card
 * list and count, turns on the matching slot groups, and picks the animation name. PlayAnim then
 * restarts the object and plays that name on the Animation found under "Panel", so SetPokerView
 * must run first or the cached Animation is still unset. Start attaches or reuses an
 * AutoHideHelper with the serialized duration, and OnDestroy returns the pooled items.
 */
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class AKPokerFollowAnimPlugin : MonoBehaviour
    {
        #region ResName
        private const string C_POST_CARD = "PlayCard";
        private const string C_FOLLOW_ONECARD = "Follow_OneCard";
        private const string C_FOLLOW_TWOCARD = "Follow_ThreeCard";
        private const string C_FOLLOW_THREECARD = "Follow_ThreeCard";
        private const string C_RES_UIPOKER_ITEM = "PokerUI";
        #endregion
        /// <summary>
        /// The slot index is appended to this prefix, giving "Panel/Poker/Poker_0" through
        /// "Panel/Poker/Poker_2".
        /// </summary>
        private const string C_PARENT_POKERITEM = "Panel/Poker/Poker_";
        /// <summary>
        /// Number of slots LoadPokerItemList tries to fill; UpdateObjsEnableState indexes items 0
        /// to 2.
        /// </summary>
        private const int C_ALLPOKE_NUM = 3;
        [SerializeField]
        private float m_DurationHideTime = 1f;

        /// <summary>
        /// Slot groups toggled by card count; indexes 0, 1 and 2 are used, so at least three
        /// entries are needed.
        /// </summary>
        [SerializeField]
        private GameObject[] m_GroupPokerObjs;

        //---------------------
        // Runtime variable
        //---------------------
        private System.Collections.Generic.List<AKUIPokerItem> m_ListItems;
        /// <summary>
        /// Selects between the post clip and a follow animation; SetPokerView sets it to false.
        /// </summary>
        private bool m_IsPostType = true;
        private System.Collections.Generic.List<AKPokerCard> m_ListPoker;
        private Animation m_Anim;
        private string m_CurPokerAnimName = string.Empty;
        /// <summary>
        /// Card count from the last SetPokerView, which picks both the visible slots and the
        /// animation.
        /// </summary>
        private int m_PokerCapacity = 0;
        // Use this for initialization
        void Start()
        {
            // An existing AutoHideHelper is reused rather than adding a second one.
            var autoHide = GetComponent<AutoHideHelper>();
            if (autoHide == null)
            {
                autoHide = this.gameObject.AddComponent<AutoHideHelper>();
            }
            autoHide.InitHideTime(m_DurationHideTime, true);
        }

        void OnDestroy()
        {
            if (m_ListItems != null)
            {
                for (int i = 0; i < m_ListItems.Count; i++)
                {
                    // Items came from the pool under this resource name, so they are freed back
                    // under the same name.
                    GameObjectPool.Free(C_RES_UIPOKER_ITEM, m_ListItems[i].gameObject);
                }
                m_ListItems.Clear();
                m_ListItems = null;
            }
        }
        public void PlayAnim()
        {
            // Toggling active off and on makes components on this object receive disable and
            // enable before the clip plays.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            m_Anim.Play(m_CurPokerAnimName);
        }

        public void SetPokerView(System.Collections.Generic.List<AKPokerCard> pList)
        {
            // A null list leaves the previous view unchanged.
            if (pList == null)
            {
                return;
            }
            // Items are created only once; later calls reuse them with new cards.
            if (m_ListItems == null)
            {
                LoadPokerItemList();
            }
            m_IsPostType = false;
            m_PokerCapacity = pList.Count;
            m_ListPoker = pList;
            // Slots are filled before the animation is chosen.
            UpdateObjsEnableState();
            UpdateAnimClip();
        }
        //region ------- indside function -------
        private void LoadPokerItemList()
        {
            if (m_ListItems == null)
            {
                m_ListItems = new System.Collections.Generic.List<AKUIPokerItem>(C_ALLPOKE_NUM);
            }
            for (int i = 0; i < C_ALLPOKE_NUM; i++)
            {
                // For i = 1 this builds "Panel/Poker/Poker_1".
                var path = StringBuilderHelper.GetString(StringBuilderHelper.SBU.SLOT_0, C_PARENT_POKERITEM, i.ToString());
                var parent = transform.Find(path);
                // An item is added only when the slot, the pooled object and its AKUIPokerItem all
                // exist, so the list can hold fewer than three.
                if (parent != null)
                {
                    var itemObj = GameObjectPool.CreateChildObj(C_RES_UIPOKER_ITEM, parent);
                    if (itemObj != null)
                    {
                        itemObj.SetActive(true);
                        var Item = itemObj.GetComponent<AKUIPokerItem>();
                        if (Item != null)
                        {
                            m_ListItems.Add(Item);
                        }
                    }
                }
                else
                {
                    Debug.LogErrorFormat("Path is null:{0}", path);
                }
            }

        }
        private void UpdateAnimClip()
        {
            if (m_Anim == null)
            {
                // The Animation on the "Panel" child is looked up once and cached.
                m_Anim = transform.Find("Panel").GetComponent<Animation>();
            }
            if (m_Anim != null)
            {
                // The post branch only assigns the default clip; the follow branch only sets the
                // name PlayAnim uses.
                if (m_IsPostType)
                {
                    m_Anim.clip = m_Anim.GetClip(C_POST_CARD);
                }
                else
                {
                    switch (m_PokerCapacity)
                    {
                        case 1:
                            m_CurPokerAnimName = C_FOLLOW_ONECARD;
                            break;
                        case 2:
                            m_CurPokerAnimName = C_FOLLOW_TWOCARD;
                            break;
                        case 3:
                            m_CurPokerAnimName = C_FOLLOW_THREECARD;
                            break;
                        // Counts outside 1 to 3 log an error and keep the previous animation name.
                        default:
                            {
                                Debug.LogErrorFormat("Over amount：{0}", m_PokerCapacity);
                            }
                            break;
                    }
                }
            }
        }

        private void UpdateObjsEnableState()
        {
            // Every group is hidden first so slots from an earlier, larger count do not stay
            // visible.
            for (int i = 0; i < m_GroupPokerObjs.Length; i++)
            {
                m_GroupPokerObjs[i].SetActive(false);
            }
            // A count of 0 or above 3 matches no case and leaves all groups hidden.
            switch (m_PokerCapacity)
            {
                // One card goes to the middle slot 1; for example a list of [A] shows A in group 1
                // only.
                case 1:
                    {
                        m_ListItems[1].Init(m_ListPoker[0], null);
                        m_GroupPokerObjs[1].SetActive(true);
                    }
                    break;
                // Two cards use the outer slots, card 0 in slot 0 and card 1 in slot 2, leaving
                // the middle empty.
                case 2:
                    {
                        m_ListItems[0].Init(m_ListPoker[0], null);
                        m_ListItems[2].Init(m_ListPoker[1], null);
                        m_GroupPokerObjs[0].SetActive(true);
                        m_GroupPokerObjs[2].SetActive(true);
                    }
                    break;
                case 3:
                    {
                        m_ListItems[0].Init(m_ListPoker[0], null);
                        m_ListItems[1].Init(m_ListPoker[1], null);
                        m_ListItems[2].Init(m_ListPoker[2], null);
                        m_GroupPokerObjs[0].SetActive(true);
                        m_GroupPokerObjs[1].SetActive(true);
                        m_GroupPokerObjs[2].SetActive(true);
                    }
                    break;
            }
        }
        //endregion
    }

}

/*
 * Moves a seat's UI sub-nodes (property, chat, dealer and trustee panels) to fixed anchored
 * positions. The positions are chosen by a seat index and one of three layout keys: "3To2", "4To3"
 * or "8To5". Init is the entry point: it skips repeat calls for the same seat, resolves the child
 * nodes by path through InitGo, then hands off to a per-layout switch that calls one method per
 * seat from 0 to 4. Each of those methods copies hard-coded Vector3 fields onto the nodes it
 * handles, and any node a method does not touch keeps its previous position. Missing nodes or
 * components are skipped without error.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    /// <summary>
    /// Keeps cached child references and a table of positions; positions are applied only when this
    /// component's transform has descendants at the "Panel/..." paths below.
    /// </summary>
    public class AKSeatUISpecialRatio : MonoBehaviour
    {
        /// <summary>
        /// Last seat index applied. It starts at -1, so the first Init with any seat of 0 or above
        /// runs, while a first call with -1 counts as a repeat and is skipped.
        /// </summary>
        private int _pSeatId = -1;


        // 节点
        private const string C_PLAYER_CHIP = "Panel/RootProperty";
	    /// <summary>
	    /// Child paths are relative to this component's transform and passed to Transform.Find, so
	    /// renaming or re-parenting a node in the prefab leaves the matching field null and that
	    /// node's moves are skipped.
	    /// </summary>
	    private const string C_PLAYER_DEALER = "Panel/RootDealer";
        private const string C_CHAT_EFF_ONE = "Panel/Chat";
        private const string C_TRUSTEE_EFF = "Panel/RootTrustee";


        /// <summary>
        /// Filled only by InitGo. These stay null until an Init call with a matching layout key
        /// runs, and they keep their old reference if a later lookup fails.
        /// </summary>
        private GameObject _rootPropertyGo;
        private GameObject _chatGo;
        private GameObject _rootDealerGo;
        private GameObject _rootTrusteeGo;

        /// <summary>
        /// Seat 0 entries for "3To2". Seat 0 is the only seat whose property node is moved in this
        /// layout and the only one whose trustee node is left alone. Unity serializes only public
        /// or [SerializeField] fields, so these private values come from code, not the Inspector.
        /// </summary>
        private Vector3  _rootProperty0_3To2 =new Vector3(-489.5f, -395f, 0);
        private Vector3 _chat0_3To2 = new Vector3(-410f, -183, 0);
        private Vector3 _RootDealer0_3To2 = new Vector3(-407f, -291f, 0);

        /// <summary>
        /// Seats 1 to 4 set dealer, trustee and chat. Each pair of side seats mirrors across x = 0,
        /// e.g. the dealer for seat 1 is at (-305, 42) and for seat 4 at (305, 42).
        /// </summary>
        private Vector3 _RootDealer1_3To2 =new Vector3(-305f, 42, 0);
        private Vector3 _RootTrustee1_3To2 =new Vector3(-390f, 105, 0);
        private Vector3 _chat1_3To2 =new Vector3(-419, 288, 0);

        /// <summary>
        /// Seats 2 and 3 form the same mirror pair: dealer (-82, 122) becomes (82, 122) and trustee
        /// (-136, 212) becomes (136, 212).
        /// </summary>
        private Vector3 _RootDealer2_3To2 =new Vector3(-82f, 122, 0);
        private Vector3 _RootTrustee2_3To2 =new Vector3(-136f, 212, 0);
        private Vector3 _chat2_3To2 =new Vector3(-168, 364, 0);

        private Vector3 _RootDealer3_3To2 =new Vector3(82f, 122, 0);
        private Vector3 _RootTrustee3_3To2 =new Vector3(136f, 212, 0);
        private Vector3 _chat3_3To2 =new Vector3(168, 364, 0);

        private Vector3 _RootDealer4_3To2 =new Vector3(305f, 42, 0);
        private Vector3 _RootTrustee4_3To2 =new Vector3(390f, 105, 0);
        private Vector3 _chat4_3To2 =new Vector3(419, 288, 0);





        /// <summary>
        /// "4To3" table, with the same node set per seat as "3To2" and the same mirror rule, e.g.
        /// seat 1 chat (-476, 310) against seat 4 chat (476, 310).
        /// </summary>
        private Vector3  _rootProperty0_4To3 =new Vector3(-489.5f, -445, 0);
        private Vector3 _chat0_4To3 = new Vector3(-481f, -247, 0);
        private Vector3 _RootDealer0_4To3 = new Vector3(-407f, -318.3f, 0);

        private Vector3 _RootDealer1_4To3 =new Vector3(-374, 32, 0);
        private Vector3 _RootTrustee1_4To3 =new Vector3(-430f, 114, 0);
        private Vector3 _chat1_4To3 =new Vector3(-476f, 310, 0);

        private Vector3 _RootDealer2_4To3 =new Vector3(-131f, 132, 0);
        private Vector3 _RootTrustee2_4To3 =new Vector3(-153f, 225, 0);
        private Vector3 _chat2_4To3 =new Vector3(-170f, 407, 0);

        private Vector3 _RootDealer3_4To3 =new Vector3(131f, 132, 0);
        private Vector3 _RootTrustee3_4To3 =new Vector3(153f, 225, 0);
        private Vector3 _chat3_4To3 =new Vector3(170f, 407, 0);

        private Vector3 _RootDealer4_4To3 =new Vector3(374f, 32f, 0);
        private Vector3 _RootTrustee4_4To3 =new Vector3(430f, 114, 0);
        private Vector3 _chat4_4To3 =new Vector3(476, 310, 0);




        /// <summary>
        /// The "8To5" table differs in shape: seats 1 to 4 also get a property position, while
        /// seats 1 and 4 have no chat entry, so their chat node stays where it was.
        /// </summary>
        private Vector3  _rootProperty0_8To5 =new Vector3(-453.6f, -371.03f, 0);
        private Vector3 _chat0_8To5 = new Vector3(-427f, -157f, 0);
        private Vector3 _RootDealer0_8To5 = new Vector3(-364f, -229f, 0);

        private Vector3 _RootDealer1_8To5 =new Vector3(-273f, 49, 0);
        private Vector3 _RootTrustee1_8To5 =new Vector3(-342f, 121, 0);
        /// <summary>
        /// Property for the side seats mirrors too: seat 1 (-460, -5) and seat 4 (460, -5). Seats 2
        /// and 3 use (-240, 135) and (240, 135).
        /// </summary>
        private Vector3 _rootProperty1_8To5 =new Vector3(-460f, -5f, 0);

        private Vector3 _RootDealer2_8To5 =new Vector3(-49f, 116, 0);
        private Vector3 _RootTrustee2_8To5 =new Vector3(-115f, 200, 0);
        private Vector3 _chat2_8To5 =new Vector3(-146, 358, 0);
        private Vector3 _rootProperty2_8To5 =new Vector3(-240f, 135f, 0);

        private Vector3 _RootDealer3_8To5 =new Vector3(49f, 116, 0);
        private Vector3 _RootTrustee3_8To5 =new Vector3(115f, 200, 0);
        private Vector3 _chat3_8To5 =new Vector3(146, 358, 0);
        private Vector3 _rootProperty3_8To5 =new Vector3(240f, 135f, 0);

        private Vector3 _RootDealer4_8To5 =new Vector3(273f, 49f, 0);
        private Vector3 _RootTrustee4_8To5 =new Vector3(342, 121, 0);
        private Vector3 _rootProperty4_8To5 =new Vector3(460f, -5f, 0);


        //动态设置展示位置
        internal void Init(int pSeatIndex, string special)
	    {
	   
            // Re-entry guard: a second call with the same seat returns before the key is read, so
            // changing only the layout key for an unchanged seat has no effect.
            if (_pSeatId == pSeatIndex)
	        {
                return;
	        }
            // The seat is stored before the key is matched. A call with a key outside the three
            // known ones, or with null, records the seat and moves nothing, and the next call for
            // that same seat then returns early.
            _pSeatId = pSeatIndex;

            // Keys are compared with ==, an exact case-sensitive match, so "3to2" falls through
            // every branch.
            if(special == "3To2")
            {
                // Node lookup must come before positioning in each branch, because the position
                // methods read only the cached fields.
                InitGo();
                InitPlayerPos3To2(pSeatIndex);
            }
            else if (special == "4To3")
            {
                InitGo();
                InitPlayerPos4To3(pSeatIndex);

            }
            else if (special == "8To5")
            {
                InitGo();
                InitPlayerPos8To5(pSeatIndex);

            }
	    }



        /// <summary>
        /// Resolves the four child nodes on every Init that matches a key, so a node found at its
        /// path now is picked up even if an earlier lookup missed it.
        /// </summary>
        private void InitGo()
        {

            Transform TC_rootProperty = transform.Find(C_PLAYER_CHIP);
            // A missing path leaves the field untouched rather than clearing it, so a reference
            // from a prior lookup can remain.
            if (TC_rootProperty != null)
            {
                this._rootPropertyGo = TC_rootProperty.gameObject;
            }

            Transform TC_chat = transform.Find(C_CHAT_EFF_ONE);
            if (TC_chat != null)
            {
                this._chatGo = TC_chat.gameObject;
            }
            Transform TC_rootDealerGo = transform.Find(C_PLAYER_DEALER);
            if (TC_rootDealerGo != null)
            {
                this._rootDealerGo = TC_rootDealerGo.gameObject;
            }
            Transform TC_rootTrusteeGo = transform.Find(C_TRUSTEE_EFF);
            if (TC_rootTrusteeGo != null)
            {
                this._rootTrusteeGo = TC_rootTrusteeGo.gameObject;
            }
        }



        /// <summary>
        /// Dispatches seats 0 to 4. Any other index, including negatives or 5 and up, falls through
        /// and changes nothing. The two other layout switches have the same shape.
        /// </summary>
        private void InitPlayerPos3To2(int seatId)
        {
	        // 位置信息
	        if (seatId == 0)
	        {
	            InitPlayer0Pos3To2();
	        }
		    else if (seatId == 1)
		    {
                InitPlayer1Pos3To2();
		    }
            else if (seatId == 2)
		    {
                InitPlayer2Pos3To2();
            }
            else if (seatId == 3)
		    {
                InitPlayer3Pos3To2();
            }
            else if (seatId == 4)
            {
                InitPlayer4Pos3To2();
		    }
        }


        /// <summary>
        /// Same seat range as the "3To2" switch; only the set of target fields differs.
        /// </summary>
        private void InitPlayerPos4To3(int seatId)
        {
            // 位置信息
            if (seatId == 0)
            {
                InitPlayer0Pos4To3();
            }
            else if (seatId == 1)
            {
                InitPlayer1Pos4To3();
            }
            else if (seatId == 2)
            {
                InitPlayer2Pos4To3();
            }
            else if (seatId == 3)
            {
                InitPlayer3Pos4To3();
            }
            else if (seatId == 4)
            {
                InitPlayer4Pos4To3();
            }
        }


        /// <summary>
        /// Same 0 to 4 range; seats 1 and 4 route to methods that do not touch chat.
        /// </summary>
        private void InitPlayerPos8To5(int seatId)
        {
            // 位置信息
            if (seatId == 0)
            {
                InitPlayer0Pos8To5();
            }
            else if (seatId == 1)
            {
                InitPlayer1Pos8To5();
            }
            else if (seatId == 2)
            {
                InitPlayer2Pos8To5();
            }
            else if (seatId == 3)
            {
                InitPlayer3Pos8To5();
            }
            else if (seatId == 4)
            {
                InitPlayer4Pos8To5();
            }
        }









        /// <summary>
        ///  3个节点位置数据 0-4 seat3 to seat2
        /// </summary>
        private void InitPlayer0Pos3To2()
	    {
	       
            // Each node is checked twice. The GameObject may be unresolved, and
            // GetComponent<RectTransform> returns null when the node is not a UI element. In
            // either case only that node is skipped and the rest still move.
            if (_rootPropertyGo != null)
	        {
                RectTransform rootProperty = _rootPropertyGo.GetComponent<RectTransform>();
                if (rootProperty != null)
	            {
	                // anchoredPosition3D places the pivot relative to the anchor reference point,
	                // so the same numbers land elsewhere if the node's anchors are changed in the
	                // prefab.
	                rootProperty.anchoredPosition3D = _rootProperty0_3To2;
	            }
	        }

	        if (_chatGo != null)
	        {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
	            if (chatGo != null)
	            {
	                chatGo.anchoredPosition3D = _chat0_3To2;
	            }
	        }
            // Seat 0 leaves the trustee node where it is, so after an earlier Init for another
            // seat it keeps that seat's trustee position.
            if (_rootDealerGo != null)
	        {

                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
	            {
	                rootDealerGo.anchoredPosition3D = _RootDealer0_3To2;
	            }
	        }

	      


	    }



        /// <summary>
        /// Same three nodes as the "3To2" seat 0 method, with the "4To3" values. For example, the
        /// property node goes to (-489.5, -445) instead of (-489.5, -395).
        /// </summary>
        private void InitPlayer0Pos4To3()
	    {
	       
            if (_rootPropertyGo != null)
	        {
                RectTransform rootProperty = _rootPropertyGo.GetComponent<RectTransform>();
                if (rootProperty != null)
	            {
	                rootProperty.anchoredPosition3D = _rootProperty0_4To3;
	            }
	        }

	        if (_chatGo != null)
	        {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
	            if (chatGo != null)
	            {
	                chatGo.anchoredPosition3D = _chat0_4To3;
	            }
	        }

            if (_rootDealerGo != null)
	        {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
	            {
	                rootDealerGo.anchoredPosition3D = _RootDealer0_4To3;
	            }
	        }
	    }



         /// <summary>
         /// Seat 0 under "8To5" moves property, chat and dealer only, like the other two seat 0
         /// methods.
         /// </summary>
         private void InitPlayer0Pos8To5()
	    {
	       
            if (_rootPropertyGo != null)
	        {
                RectTransform rootProperty = _rootPropertyGo.GetComponent<RectTransform>();
                if (rootProperty != null)
	            {
	                rootProperty.anchoredPosition3D = _rootProperty0_8To5;
	            }
	        }

	        if (_chatGo != null)
	        {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
	            if (chatGo != null)
	            {
	                chatGo.anchoredPosition3D = _chat0_8To5;
	            }
	        }
            if (_rootDealerGo != null)
	        {

                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
	            {
	                rootDealerGo.anchoredPosition3D = _RootDealer0_8To5;
	            }
	        }
	    }









        /// <summary>
        /// 1节点的位置数据 0-4 seat3 to seat2
        /// </summary>
        private void InitPlayer1Pos3To2()
        {
            // Seat 1 moves dealer and chat by anchored position. The property node is not set
            // here, so it keeps its earlier value, e.g. (-489.5, -395) if this object was last set
            // up as seat 0 under "3To2".
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer1_3To2;
                }
            }
            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat1_3To2;
                }
            }
            // The trustee node is placed through Transform.localPosition instead of
            // anchoredPosition3D. Its numbers are therefore offsets in the parent's local space
            // and ignore the node's anchors.
            if (_rootTrusteeGo != null)
	        {
                // GetComponent<Transform> returns the GameObject's transform, which every
                // GameObject has, so only the outer null check decides whether this step runs.
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee1_3To2;
	            }
	        }
	    }


        /// <summary>
        /// "4To3" counterpart of the seat 1 method: dealer, chat and trustee, with the trustee
        /// again set by localPosition.
        /// </summary>
        private void InitPlayer1Pos4To3()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer1_4To3;
                }
            }
            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat1_4To3;
                }
            }
            if (_rootTrusteeGo != null)
	        {
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee1_4To3;
	            }
	        }
	    }


        /// <summary>
        /// Seat 1 under "8To5" moves dealer, trustee and property but not chat, so chat keeps its
        /// earlier position or the prefab default.
        /// </summary>
        private void InitPlayer1Pos8To5()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer1_8To5;
                }
            }
            if (_rootTrusteeGo != null)
	        {
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee1_8To5;
	            }
	        }
            // Property uses anchoredPosition3D here, giving (-460, -5) for this seat.
            if (_rootPropertyGo != null)
            {
                RectTransform rootProperty = _rootPropertyGo.GetComponent<RectTransform>();
                if (rootProperty != null)
                {
                    rootProperty.anchoredPosition3D = _rootProperty1_8To5;
                }
            }
	    }












        /// <summary>
        /// 2节点的位置数据 0-4 seat3 to seat2
        /// </summary>
        private void InitPlayer2Pos3To2()
        {
            // Seat 2 mirrors seat 3: each value here has its x negated in the seat 3 method, so an
            // edit to one side needs the matching edit on the other to keep the layout symmetric.
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer2_3To2;
                }
            }
            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat2_3To2;
                }
            }
            if (_rootTrusteeGo != null)
	        {
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee2_3To2;
	            }
	        }
	    }


        /// <summary>
        /// Seat 2 under "4To3": dealer (-131, 132), chat (-170, 407), trustee (-153, 225).
        /// </summary>
        private void InitPlayer2Pos4To3()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer2_4To3;
                }
            }
            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat2_4To3;
                }
            }
            if (_rootTrusteeGo != null)
	        {
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee2_4To3;
	            }
	        }
	    }


         /// <summary>
         /// Seat 2 under "8To5" is one of only two seats that move all four nodes.
         /// </summary>
         private void InitPlayer2Pos8To5()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer2_8To5;
                }
            }
            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat2_8To5;
                }
            }
            if (_rootTrusteeGo != null)
	        {
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee2_8To5;
	            }
	        }

            // Property is set last. Each assignment touches only its own node, so the order of
            // these blocks does not change the result.
            if (_rootPropertyGo != null)
            {
                RectTransform rootPropertyGo = _rootPropertyGo.GetComponent<RectTransform>();
	            if (rootPropertyGo != null)
	            {
	                rootPropertyGo.anchoredPosition3D = _rootProperty2_8To5;
	            }
            }
	    }








        /// <summary>
        /// 3节点的位置数据 0-4 seat3 to seat2
        /// </summary>
        private void InitPlayer3Pos3To2()
        {
            // Mirror of the seat 2 "3To2" method: dealer (82, 122), chat (168, 364), trustee (136,
            // 212).
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer3_3To2;
                }
            }

            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat3_3To2;
                }
            }

            if (_rootTrusteeGo != null)
	        {


                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee3_3To2;
	            }
	        }

	    }

        /// <summary>
        /// Mirror of seat 2 under "4To3", with positive x values.
        /// </summary>
        private void InitPlayer3Pos4To3()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer3_4To3;
                }
            }

            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat3_4To3;
                }
            }

            if (_rootTrusteeGo != null)
	        {


                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee3_4To3;
	            }
	        }
	    }

        /// <summary>
        /// Mirror of seat 2 under "8To5". Like seat 2 it sets all four nodes, with property going
        /// to (240, 135).
        /// </summary>
        private void InitPlayer3Pos8To5()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer3_8To5;
                }
            }

            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat3_8To5;
                }
            }

            if (_rootTrusteeGo != null)
	        {
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee3_8To5;
	            }
	        }

            if (_rootPropertyGo != null)
	        {
                RectTransform rootPropertyGo = _rootPropertyGo.GetComponent<RectTransform>();
	            if (rootPropertyGo != null)
	            {
	                rootPropertyGo.anchoredPosition3D = _rootProperty3_8To5;
	            }
	        }
	    }






        /// <summary>
        /// 4节点的位置数据 0-4 seat3 to seat2
        /// </summary>
        private void InitPlayer4Pos3To2()
        {
            // Mirror of seat 1 under "3To2": dealer (305, 42), chat (419, 288), trustee (390,
            // 105).
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer4_3To2;
                }
            }

            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat4_3To2;
                }
            }


            if (_rootTrusteeGo != null)
	        {   
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee4_3To2;
	            }
	        }
	    }


        /// <summary>
        /// Mirror of seat 1 under "4To3": dealer (374, 32), chat (476, 310), trustee (430, 114).
        /// </summary>
        private void InitPlayer4Pos4To3()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer4_4To3;
                }
            }

            if (_chatGo != null)
            {
                RectTransform chatGo = _chatGo.GetComponent<RectTransform>();
                if (chatGo != null)
                {
                    chatGo.anchoredPosition3D = _chat4_4To3;
                }
            }


            if (_rootTrusteeGo != null)
	        {   
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee4_4To3;
	            }
	        }
	    }

        /// <summary>
        /// Mirror of seat 1 under "8To5": there is no chat move, and property goes to (460, -5).
        /// </summary>
        private void InitPlayer4Pos8To5()
        {
            if (_rootDealerGo != null)
            {
                RectTransform rootDealerGo = _rootDealerGo.GetComponent<RectTransform>();
                if (rootDealerGo != null)
                {
                    rootDealerGo.anchoredPosition3D = _RootDealer4_8To5;
                }
            }


            // Trustee for this seat is (342, 121) as a local offset, mirroring seat 1's (-342,
            // 121).
            if (_rootTrusteeGo != null)
	        {   
                Transform rootTrusteeGo = _rootTrusteeGo.GetComponent<Transform>();
	            if (rootTrusteeGo != null)
	            {
	                rootTrusteeGo.localPosition = _RootTrustee4_8To5;
	            }
	        }

            if (_rootPropertyGo != null)
	        {
                RectTransform rootPropertyGo = _rootPropertyGo.GetComponent<RectTransform>();
	            if (rootPropertyGo != null)
	            {
	                rootPropertyGo.anchoredPosition3D = _rootProperty4_8To5;
	            }
	        }
	    }
    }
}

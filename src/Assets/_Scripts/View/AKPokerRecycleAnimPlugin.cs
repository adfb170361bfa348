/*
 * Plays the recycling animation for up to four dealt cards. SetPokerView stores card data, and
 * PlayRecycleAnim returns a three-step sequence task. The first step hides the moving cards and
 * binds the data to pooled card items, then places each recycle object on its moving counterpart.
 * The second step tweens each recycle object to the end position, rotation and scale with
 * staggered random delays. The third hides every recycle object. m_StartIndex and
 * m_CurDisplayCardNum are set by RefreshView in the first step and read by the later steps, while
 * Reset returns the pooled items and clears the data.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using VELLAVO.Utils;
using VELLAVO.ApiModel;

namespace VELLAVO
{
	namespace Views
	{
		// 卡牌回收动画类
		public class AKPokerRecycleAnimPlugin : MonoBehaviour
		{
			/// <summary>
			/// RefreshView binds no card data when the stored card count is above this cap or is
			/// zero.
			/// </summary>
			private const int C_MAX_POSTNUM = 4;

			/// <summary>
			/// The same pool key is used to create and to free card items, so both calls must keep
			/// it in step.
			/// </summary>
			private const string C_RES_POKERITEM = "Pfb_ModelPokerItem";

			//回收结束物体的移动缓动类型
			[SerializeField] Ease m_MoveEaseType = Ease.InOutSine;

			//回收结束物体的旋转缓动类型
			[SerializeField] Ease m_RotEaseType = Ease.InOutSine;

			//回收动画结束物体的缩放缓动类型
			[SerializeField] Ease m_ScaleEaseType = Ease.InOutSine;

			/// <summary>
			/// Dealt card objects whose transforms the recycle objects copy before animating,
			/// indexed in parallel with m_ObjRecyclePokers.
			/// </summary>
			[SerializeField] GameObject[] m_ObjMovingPokers;

			/// <summary>
			/// Objects that are actually tweened, and each one gets a pooled card item child.
			/// </summary>
			[SerializeField] GameObject[] m_ObjRecyclePokers;

			//回收结束物体的位置（世界坐标）
			[SerializeField] Vector3 m_WorldPosEnd;

			//回收结束物体的旋转（世界坐标）
			[SerializeField] Vector3 m_WorldRotEnd;

			//回收结束物体的Scale
			[SerializeField] float m_EndLocalScale;

			//回收动画执行时间
			[SerializeField] float m_AnimDuration;

			//延迟多少时间执行回收动画
			[SerializeField] float m_DelayPlayGroupTime;

			//庄家最后一张卡牌延迟多少时间隐藏
			[SerializeField] float m_DelayHideTime;

			//后一项预设体动画播放用时间间隔
			[SerializeField] float m_DelayPlayItemTime;

			//值越大，相邻两张牌动画播放时间相隔越长
			[SerializeField] float m_MinDelayDeviation;

			//值越大，相邻两张牌动画播放时间相隔越长
			[SerializeField] float m_MaxDelayDeviation = 1f;

			//回收终点物体的各个默认坐标
			[SerializeField] Vector3[] m_PosDefault;

			//是否作用于下方玩家
			[SerializeField] bool m_IsSelfPart;

			//当前显示多少张卡牌
			private int m_CurDisplayCardNum;

			//显示回收的卡牌对象列表
			private List<AKModelPokerItem> m_ListRecyclingItem;

			//当前播放移动动画完成卡牌个数
			private int m_CurMovingCompleteIndex;

			//开始显示卡牌索引
			private int m_StartIndex;

			/// <summary>
			/// RefreshView consumes and clears this list, so each PlayRecycleAnim needs a new
			/// SetPokerView call before it to have cards to show.
			/// </summary>
			private List<AKPokerCard> m_ListAKPokerCard = new List<AKPokerCard>();

			//--------------------------------------------------------------------------
			void OnEnable()
			{
				// The two arrays are indexed together, but a mismatch is only logged and playback
				// is not stopped.
				if (m_ObjMovingPokers.Length != m_ObjRecyclePokers.Length)
				{
					Debug.LogError("Length is not equal");
				}
			}

			//--------------------------------------------------------------------------
			void OnDisable()
			{
				StopAllCoroutines();
			}

			//------------------------------------------------------------
			/// <summary>
			/// 设置回收卡牌数据
			/// </summary>
			public void SetPokerView(List<AKPokerCard> pList)
			{
				// Copies the elements, so later changes to the caller's list don't change the
				// stored data.
				m_ListAKPokerCard.Clear();
				for (int i = 0; i < pList.Count; i++)
				{
					m_ListAKPokerCard.Add(pList[i]);
				}
			}


			//------------------------------------------------------------
			/// <summary>
			/// 清除当前游戏桌发牌卡片
			/// </summary>
			public void Reset()
			{
				StopAllCoroutines();
				// Freeing sets m_ListRecyclingItem to null, which makes the next RefreshView load
				// fresh pooled items.
				FreePokerItemAsset();
				m_CurDisplayCardNum = 0;
				if (null != m_ListAKPokerCard)
				{
					m_ListAKPokerCard.Clear();
				}
			}

			//------------------------------------------------------------
			public CoroutineSynTask PlayRecycleAnim()
			{
				MultiSequenceSyncTask multiSequenceSyncTask = MultiSequenceSyncTask.Create();
				CoroutineCustomTask preparePokerTask = CoroutineCustomTask.Create();
				preparePokerTask.SetTargetCallback((object param) =>
				{
					for (int i = 0; i < m_ObjMovingPokers.Length; i++)
					{
						m_ObjMovingPokers[i].SetActive(false);
					}
					// RefreshView must run here, at play time, because it sets m_StartIndex and
					// m_CurDisplayCardNum for this and the later steps.
					RefreshView();
					if (m_CurDisplayCardNum > 0)
					{
						HidePokerObjs();
						for (int i = m_StartIndex; i < m_CurDisplayCardNum; i++)
						{
							GameObject recyclePoker = m_ObjRecyclePokers[i];
							GameObject movingPoker = m_ObjMovingPokers[i];
							if (null != recyclePoker && null != movingPoker)
							{
								// Kills leftover tweens from a previous play, so they don't
								// overwrite the position copied next.
								recyclePoker.transform.DOKill();
								recyclePoker.transform.position = movingPoker.transform.position;
								recyclePoker.transform.rotation = movingPoker.transform.rotation;
								recyclePoker.transform.localScale = Vector3.one;
								recyclePoker.SetActive(true);
							}
						}

						// With no cards, the step returns 0 instead of the group delay.
						return m_DelayPlayGroupTime;
					}
					else
					{
						return 0;
					}
				});
				
				// Both tasks are built now, but their callbacks read the index fields only when
				// they run, after the prepare step has set them.
				CoroutineSynTask DelayPlayMovingAnimTask = DelayPlayMovingAnim();
				CoroutineSynTask DelayHidePokerObjsTask = DelayHidePokerObjs();
				multiSequenceSyncTask
					.Append(preparePokerTask)
					.Append(DelayPlayMovingAnimTask)
					.Append(DelayHidePokerObjsTask);

				return multiSequenceSyncTask;
			}

			//------------------------------------------------------------
			/// <summary>
			/// 刷新显示
			/// </summary>
			private void RefreshView()
			{
				if (null == m_ListAKPokerCard)
				{
					return;
				}

				m_CurDisplayCardNum = m_ListAKPokerCard.Count;
				if (m_CurDisplayCardNum > C_MAX_POSTNUM || 0 == m_CurDisplayCardNum)
				{
					return;
				}

				if (null == m_ListRecyclingItem)
				{
					LoadPokerItemAsset();
				}

				if (m_IsSelfPart)
				{
					m_StartIndex = 0;
					for (int i = m_StartIndex; i < m_CurDisplayCardNum; i++)
					{
						// m_StartIndex is 0 here, so card i goes to slot i.
						m_ListRecyclingItem[i].Init(m_ListAKPokerCard[m_StartIndex + i]);
					}
				}
				else
				{
					// For other players, 3 or 4 cards fill from slot 0, while 1 or 2 cards shift
					// one slot to the right. For example, 2 cards give m_StartIndex 1 and
					// m_CurDisplayCardNum 3, so slots 1 and 2 get cards 0 and 1.
					switch (m_CurDisplayCardNum)
					{
						case (3):
						case (4):
							m_StartIndex = 0;
							for (int i = m_StartIndex; i < m_CurDisplayCardNum; i++)
							{
								m_ListRecyclingItem[i].Init(m_ListAKPokerCard[i]);
							}
							break;
						case (1):
						case (2):
							m_StartIndex = 1;
							m_CurDisplayCardNum = m_CurDisplayCardNum + 1;
							for (int i = m_StartIndex; i < m_CurDisplayCardNum; i++)
							{
								m_ListRecyclingItem[i].Init(m_ListAKPokerCard[i - 1]);
							}
							break;
					}
				}
				// The data is cleared once bound, so the same cards aren't shown again without a
				// new SetPokerView.
				if (null != m_ListAKPokerCard)
				{
					m_ListAKPokerCard.Clear();
				}
			}

			//------------------------------------------------------------
			/// <summary>
			/// 延迟播放各个移动动画
			/// </summary>
			private CoroutineSynTask DelayPlayMovingAnim()
			{
				CoroutineCustomTask recycleTask = CoroutineCustomTask.Create();
				recycleTask.SetTargetCallback((object param) =>
				{
					// Tracks the latest finish time across all cards.
					float lastDelayWaitTime = 0;
					for (int i = m_StartIndex; i < m_CurDisplayCardNum; i++)
					{
						float curDeviation = Random.Range(m_MinDelayDeviation, m_MaxDelayDeviation);
						// The delay grows with the slot index, not the card index. For example,
						// slot 2 with an item time of 0.1 and a deviation of 0.3 waits 0.5.
						float curDelayWaitTime = i * m_DelayPlayItemTime  + curDeviation;
						Vector3 worldPosEnd = m_WorldPosEnd;
						GameObject recyclePoker = m_ObjRecyclePokers[i];
						// Only x and z move to the end point, and each card keeps its own height.
						worldPosEnd.y = recyclePoker.transform.position.y;

						recyclePoker.transform
							.DOMove(worldPosEnd, m_AnimDuration)
							.SetEase(m_MoveEaseType)
							.SetDelay(curDelayWaitTime)
							.OnComplete(() =>
							{
								// The card is hidden when its move tween completes.
								recyclePoker.SetActive(false);
							});

						recyclePoker.transform
							.DORotate(m_WorldRotEnd, m_AnimDuration, RotateMode.Fast)
							.SetEase(m_RotEaseType)
							.SetDelay(curDelayWaitTime);

						recyclePoker.transform
							.DOScale(m_EndLocalScale, m_AnimDuration)
							.SetEase(m_ScaleEaseType)
							.SetDelay(curDelayWaitTime);


						// 播放透明度动画
						float alphaTime = m_ListRecyclingItem[i].GetAlphaAniTime();
						// The argument is the duration plus the delay minus the alpha time, for
						// example 0.5 + 0.5 - 0.2 = 0.8.
						m_ListRecyclingItem[i].PlayAlphaAnim(m_AnimDuration + curDelayWaitTime - alphaTime);

						// The finish time adds the alpha time after the tween, for example 0.5 +
						// 0.5 + 0.2 = 1.2.
						float tmp = m_AnimDuration + curDelayWaitTime + alphaTime;

						if (tmp > lastDelayWaitTime)
						{
							lastDelayWaitTime = tmp;
						}
					}

					return lastDelayWaitTime;
				});

				return recycleTask;
			}

			//------------------------------------------------------------
			/// <summary>
			/// 延迟隐藏扑克牌，放到回收动画播放完后再调
			/// </summary>
			private CoroutineSynTask DelayHidePokerObjs()
			{
				CoroutineCustomTask delayTask = CoroutineCustomTask.Create();
				delayTask.SetTargetCallback((object param) =>
				{
					// Hides any recycle object still active once the tweens should be done.
					HidePokerObjs();
					return 0;
				});

				return delayTask;
			}

			//------------------------------------------------------------
			/// <summary>
			/// 隐藏扑克牌，放到回收动画播放完后再调
			/// </summary>
			private void HidePokerObjs()
			{
				// Loops over every slot, not just the displayed range, so unused slots are hidden
				// too.
				for (int i = 0, n = m_ObjRecyclePokers.Length; i < n; i++)
				{
					GameObject recyclePoker = m_ObjRecyclePokers[i];
					if (null != recyclePoker && recyclePoker.activeSelf)
					{
						recyclePoker.SetActive(false);
					}
				}
			}

			//------------------------------------------------------------
			private void LoadPokerItemAsset()
			{
				// One item per recycle object, so list indices match slot indices.
				m_ListRecyclingItem = new List<AKModelPokerItem>(m_ObjRecyclePokers.Length);
				for (int i = 0; i < m_ObjRecyclePokers.Length; ++i)
				{
					// The item is parented under the recycle object, so it follows that object's
					// tweens.
					GameObject pokerItem = GameObjectPool.CreateChildObj(C_RES_POKERITEM, m_ObjRecyclePokers[i].transform);
					pokerItem.SetActive(true);
					if (null != pokerItem)
					{
						AKModelPokerItem comPokerItem = pokerItem.GetComponent<AKModelPokerItem>();
						m_ListRecyclingItem.Add(comPokerItem);
					}
				}
			}

			//------------------------------------------------------------
			private void FreePokerItemAsset()
			{
				if (null != m_ListRecyclingItem)
				{
					for (int i = 0; i < m_ListRecyclingItem.Count; ++i)
					{
						GameObjectPool.Free(C_RES_POKERITEM, m_ListRecyclingItem[i].gameObject);
					}
					m_ListRecyclingItem.Clear();
					// Setting the list to null is what makes RefreshView reload the items.
					m_ListRecyclingItem = null;
				}
			}
		}
	}
}

/*
 * Drives a theme-scene browser: a list of scene items cloned from a template child, left and right
 * arrows that cycle the selection, and four action buttons whose visibility follows the selected
 * scene's lock and use state. Init must run first: it finds the children by path and wires the
 * buttons, and SetSceneInfo then fills the item pool and selects the scene in use. Every selection
 * change, whether from an item click, an arrow or ShowSelectSceneInfo, goes through
 * RefreshCurrentExhibitionScene. That method sets the items' selection flags, updates the buttons
 * and requests the background texture. The selection lives only in those flags, and the action
 * buttons read it back through GetCurShowSceneInfo before dispatching on v_Dispatcher.
 */
namespace VELLAVO.Views {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using strange.extensions.dispatcher.eventdispatcher.api;
	using VELLAVO.ApiModel;
	using Newtonsoft.Json.Linq;
	using Newtonsoft.Json;
	using DG.Tweening;
	using VELLAVO.Manager;
	using UnityEngine.EventSystems;
	using System.Security.Cryptography;
	
	public class SceneExhibitionPlugin : MonoBehaviour {
		
		/// <summary>
		/// Every dispatch in this class checks this for null, so with none assigned, clicks only
		/// play a sound and no event is sent.
		/// </summary>
		public IEventDispatcher 				v_Dispatcher						{ get; set; }


		//=============路径=================
		private const string 					C_PATH_RIGHT_BTN 					= "Button_Right";
		private const string 					C_PATH_LEFT_BTN 					= "Button_Left";
		private const string 					C_PATH_SCROLLVIEW_PARENT 			= "Scroll View/Viewport/Content";
		private const string 					C_PATH_SCROLLVIEW_MODEL_ITEM 		= "Scroll View/Viewport/Content/Scene1";
		private const string 					C_PATH_UNCLOCK_BTN 					= "Button/Button1";
		private const string 					C_PATH_ACTIVITY_LIMIT_BTN 			= "Button/Button2";
		private const string 					C_PATH_USE_SCENE_BTN 				= "Button/Button3";
		private const string 					C_PATH_USING_BTN 					= "Button/Button4";

		//==============UI对象===============
		private GameObject 						v_ScrviewParent 					= null;
		private Button 							v_Right_Btn 						= null;
		private Button 							v_Left_Btn 							= null;
		private Button 							v_UnlockSceneBtn 					= null;
		private Button 							v_UseSceneBtn 						= null;
		private Button 							v_UsingBtn 							= null;
		private Button 							v_ActivityLimitBtn 					= null;
		private GameObject 						v_SceneItemModel 					= null;

		//================相关数据===============
		private List<ThemeSceneInfo> 			v_CurThemeSceneList 				= new List<ThemeSceneInfo>();
		//每个场景的item对象
		private List<SceneExhibitionItem> 		v_ExhibitionItemList				= new List<SceneExhibitionItem>();



		/// <summary>
		/// Each lookup runs only while its field is still null, so a repeated Init keeps references
		/// found earlier; a missing child leaves its field null.
		/// </summary>
		public void Init(){
			if(null == v_ScrviewParent){
				Transform tempTransform = this.transform.Find(C_PATH_SCROLLVIEW_PARENT);
				if(null != tempTransform){
					v_ScrviewParent = tempTransform.gameObject;
				}
			}

			if(null == v_Right_Btn){
				Transform tempTransform = this.transform.Find(C_PATH_RIGHT_BTN);
				if(null != tempTransform){
					v_Right_Btn = tempTransform.gameObject.GetComponent<Button>();
				}
			}

			if(null == v_Left_Btn){
				Transform tempTransform = this.transform.Find(C_PATH_LEFT_BTN);
				if(null != tempTransform){
					v_Left_Btn = tempTransform.gameObject.GetComponent<Button>();
				}
			}

			if(null == v_SceneItemModel){
				Transform tempTransform = this.transform.Find(C_PATH_SCROLLVIEW_MODEL_ITEM);
				if(null != tempTransform){
					v_SceneItemModel = tempTransform.gameObject;
				}
			}

			if(null == v_UnlockSceneBtn){
				Transform tempTransform = this.transform.Find(C_PATH_UNCLOCK_BTN);
				if(null != tempTransform){
					v_UnlockSceneBtn = tempTransform.gameObject.GetComponent<Button>();
				}
			}

			if(null == v_UseSceneBtn){
				Transform tempTransform = this.transform.Find(C_PATH_USE_SCENE_BTN);
				if(null != tempTransform){
					v_UseSceneBtn = tempTransform.gameObject.GetComponent<Button>();
				}
			}

			if(null == v_UsingBtn){
				Transform tempTransform = this.transform.Find(C_PATH_USING_BTN);
				if(null != tempTransform){
					v_UsingBtn = tempTransform.gameObject.GetComponent<Button>();
				}
			}


			if(null == v_ActivityLimitBtn){
				Transform tempTransform = this.transform.Find(C_PATH_ACTIVITY_LIMIT_BTN);
				if(null != tempTransform){
					v_ActivityLimitBtn = tempTransform.gameObject.GetComponent<Button>();
				}
			}

			InitClickEvent();
		}

		/// <summary>
		/// This matches by _sceneID against the stored list and shows the list's own entry rather
		/// than pInfo; an ID absent from the list changes nothing.
		/// </summary>
		public void ShowSelectSceneInfo(ThemeSceneInfo pInfo){
			if(null == pInfo){
				Debug.LogWarning("SceneExhibitionPlugin ShowSelectSceneInfo pInfo is nULL");
				return;
			}

			if(null == v_CurThemeSceneList || v_CurThemeSceneList.Count <= 0){
				Debug.LogWarning("SceneExhibitionPlugin ShowSelectSceneInfo v_CurThemeSceneList is nULL");
				return;
			}

			ThemeSceneInfo curThemeSceneInfo = null;
			for(int i = 0; i < v_CurThemeSceneList.Count; i ++){
				if(null != v_CurThemeSceneList[i] && v_CurThemeSceneList[i]._sceneID.Equals(pInfo._sceneID)){
					curThemeSceneInfo = v_CurThemeSceneList[i];
					break;
				}
			}

			if(null != curThemeSceneInfo){
				RefreshCurrentExhibitionScene(curThemeSceneInfo);
			}

		}

		public void SetSceneInfo(List<ThemeSceneInfo> pInfo){
			if(null == pInfo){
				Debug.LogWarning("SceneExhibitionPlugin SetSceneInfo pInfo is nULL");
				return;
			}
			if(pInfo.Count == 0){
				Debug.LogWarning("SceneExhibitionPlugin SetSceneInfo pInfo.Count = 0");
				return;
			}
			// If no scene reports IsUsing, no item is selected, and the arrows and action buttons
			// keep their previous state.
			v_CurThemeSceneList = pInfo;
			SetDownScrollviewList(pInfo);
			
			ThemeSceneInfo curThemeSceneInfo = null;
			for(int i = 0; i < pInfo.Count; i ++){
				if(null != pInfo[i]  && pInfo[i].IsUsing()){
					curThemeSceneInfo = pInfo[i];
					break;
				}
			}

			if(null != curThemeSceneInfo){
				RefreshCurrentExhibitionScene(curThemeSceneInfo);
			}

		}

		/// <summary>
		/// This hides every pooled item without destroying it, so the next SetDownScrollviewList
		/// can reuse it.
		/// </summary>
		public void ClearAllData(){

			for(int i = 0; i < v_ExhibitionItemList.Count; i ++){
				if(null != v_ExhibitionItemList[i]){
					v_ExhibitionItemList[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// The count is forwarded to every pooled item, hidden ones included.
		/// </summary>
		public void UpdateSceneExperienceInfo(int countSec){
			for(int i = 0; i < v_ExhibitionItemList.Count; i ++){
				if(null != v_ExhibitionItemList[i]){
					v_ExhibitionItemList[i].UpdateSceneExperienceInfo(countSec);
				}
			}
		}


		//==========================================
		//左边箭头键
		//右边箭头键
		//场景解锁键
		//使用场景键
		//使用中
		//活动限时解锁
		//========================================== 
		private void InitClickEvent(){
			// Left passes true and right passes false; SelectBtnClick wraps around at both ends.
			if(null != v_Left_Btn){
				v_Left_Btn.onClick.AddListener(()=>{
					SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f);
					SelectBtnClick(true);
				});
			}

			if(null != v_Right_Btn){
				v_Right_Btn.onClick.AddListener(()=>{
					SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f);
					SelectBtnClick(false);
				});	
			}

			if(null != v_UnlockSceneBtn){
				v_UnlockSceneBtn.onClick.AddListener(()=>{
					SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f);
					
					ThemeSceneInfo curShowInfo = GetCurShowSceneInfo();
					if(null != curShowInfo && null != v_Dispatcher){
						v_Dispatcher.Dispatch("ShowSceneUnlockView", curShowInfo);
					}
				});	
			}

			if(null != v_UseSceneBtn){
				v_UseSceneBtn.onClick.AddListener(()=>{
					SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f);
					ThemeSceneInfo curShowInfo = GetCurShowSceneInfo();
					if(null != curShowInfo && null != v_Dispatcher){
						// The request carries only the selected scene's ID; no button state is
						// changed here.
						UseSceneApiParameter param = new UseSceneApiParameter();
						param._sceneID = curShowInfo._sceneID;
						v_Dispatcher.Dispatch("RequestUseScene", param);
					}
				});	
			}

			if(null != v_UsingBtn){
				// The in-use button only gives click feedback and dispatches nothing.
				v_UsingBtn.onClick.AddListener(()=>{
					SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f);
				});	
			}

			if(null != v_ActivityLimitBtn){
				v_ActivityLimitBtn.onClick.AddListener(()=>{
					SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f);
					ThemeSceneInfo curShowInfo = GetCurShowSceneInfo();
					
					if(null != curShowInfo && null != v_Dispatcher){
						// Shows the scene's activity description in a single-button confirm window
						// with a localized OK label.
						v_Dispatcher.Dispatch("ShowConfirmWindow",
							 ConfirmWindow
							 .WindowInfo()
							 .ShowBlackBg(true)
							 .Content(curShowInfo._sceneActivityDesc)
							 .ShowTwoBtn(false).OKText (LocalizationManager.Instance().GetLocalizationText("OK")));
					}
				});	
			}
		}


		//==========================================
		//设置下面的滚动条
		//========================================== 
		private void SetDownScrollviewList(List<ThemeSceneInfo> pInfo){
			if(null == v_SceneItemModel){
				return;
			}

			// The template stays hidden, so only its clones appear in the list.
			v_SceneItemModel.SetActive(false);

			ClearAllData();

			if(null == pInfo || pInfo.Count <= 0){
				return;
			}

			// The pool grows to the list size: with 2 items and 5 scenes, 3 clones are added under
			// the scroll content, each with a fresh SceneExhibitionItem; with 5 items and 3
			// scenes, nothing is added.
			while(v_ExhibitionItemList.Count < pInfo.Count){
				GameObject tempItem = GameObject.Instantiate(v_SceneItemModel);
				if(null != tempItem){
					// Passing false keeps the clone's local layout values instead of its world
					// position.
					tempItem.transform.SetParent(v_ScrviewParent.transform, false);
					SceneExhibitionItem tempScItem = tempItem.AddComponent<SceneExhibitionItem>();
					tempScItem.Init();
					v_ExhibitionItemList.Add(tempScItem);
				}
			}

			//激活
			for(int i = 0; i < v_ExhibitionItemList.Count; i ++){
				// Items at index pInfo.Count and beyond are hidden and the rest shown; with 5
				// items and 3 scenes, indexes 3 and 4 are hidden.
				if(pInfo.Count > 0 && i > pInfo.Count - 1){
					v_ExhibitionItemList[i].gameObject.SetActive(false);
				}
				else if(pInfo.Count == 0){
					v_ExhibitionItemList[i].gameObject.SetActive(false);
				}
				else{
					v_ExhibitionItemList[i].gameObject.SetActive(true);
				}
			}

			
			// Only the first pInfo.Count items get new data and callbacks; hidden items keep the
			// scene info they held before.
			for(int i = 0; i < pInfo.Count; i ++){
				if(null != v_ExhibitionItemList[i]){
					v_ExhibitionItemList[i].SetSceneInfo(pInfo[i]);
					v_ExhibitionItemList[i].SetClickCallback(OnSceneItemClick);
					v_ExhibitionItemList[i].SetTimeOverCallback(OnTimerOverCallback);
				}
			}
		}

		private void OnSceneItemClick(ThemeSceneInfo param){
			if(null == param){
				Debug.LogWarning("ExhibitionScene OnSceneItemClick'S param IS NULL");
				return;
			}
			RefreshCurrentExhibitionScene(param);
		}


		//==========================================
		//请求时间刷新场景列表的回调方法
		//========================================== 
		private void OnTimerOverCallback(){
			// When an item's timer runs out, the whole scene list is requested again.
			if(null != v_Dispatcher){
				v_Dispatcher.Dispatch("RequestThemeSceneInfo");
			}
		}

		//==========================================
		//设置当前展示
		//========================================== 
		private void RefreshCurrentExhibitionScene(ThemeSceneInfo pInfo){
			// Selection flags come first because the arrows and action buttons read the current
			// scene back from them; the background is requested last.
			RefreshSelectScView(pInfo);
			RefreshBtnStatus(pInfo);
			SetCurrentBgExhibitionScene(pInfo);
		}

		//设置背景
		private void SetCurrentBgExhibitionScene(ThemeSceneInfo pInfo){
			
			// This is skipped while the panel is inactive in the hierarchy, so a selection made
			// while it is hidden requests no background.
			if(!gameObject.activeInHierarchy){
				return;
			}

			if(null == pInfo){
				return;
			}

			// The texture loads through a callback; a failed load or a null texture dispatches
			// nothing.
			SceneInfoManager.Instance().LoadSceneTexture(pInfo._sceneImgUrl, (Texture tempTexture, bool ret) =>{
				if(ret && null != tempTexture){
					if(null != v_Dispatcher){
						v_Dispatcher.Dispatch("SetBackgroundScene", tempTexture);
					}
				}
			});
		}

		//刷新滚动条的按钮状态
		private void RefreshSelectScView(ThemeSceneInfo pInfo){
			for(int i = 0; i < v_ExhibitionItemList.Count; i ++){
				if(null != v_ExhibitionItemList[i]){
					// Every item whose scene has this _sceneID is flagged, hidden pooled items
					// included, and all others are cleared.
					if(v_ExhibitionItemList[i].GetSceneInfo()._sceneID.Equals(pInfo._sceneID)){
						v_ExhibitionItemList[i].SetIsSelect(true);
					}else{
						v_ExhibitionItemList[i].SetIsSelect(false);
					}
				}
			}
		}

		//根据当前选择的场景，刷新选择按钮和按钮状态(包括主按钮，和特许按钮)
		private void RefreshBtnStatus(ThemeSceneInfo pInfo){
			for(int i = 0; i < v_ExhibitionItemList.Count; i ++){
				// This uses the first item matching by ID; if none matches, the buttons keep their
				// current state.
				if(null != v_ExhibitionItemList[i] && v_ExhibitionItemList[i].GetSceneInfo()._sceneID.Equals(pInfo._sceneID)){
					UpdateSelectBtn(i);
					UpdateFeaturesBtns(v_ExhibitionItemList[i].GetSceneInfo());
					return;
				}
			}
		}

		//刷新选择按钮状态
		private void UpdateSelectBtn(int selectIndex){
			
			// Arrow visibility depends only on pool size, not on selectIndex: with one item or
			// none, both arrows are hidden.
			if(v_ExhibitionItemList.Count <= 1){
				v_Left_Btn.gameObject.SetActive(false);
				v_Right_Btn.gameObject.SetActive(false);
			}else{
				v_Left_Btn.gameObject.SetActive(true);
				v_Right_Btn.gameObject.SetActive(true);
			}
		}

	
		//==========================================
		//选择点击
		//========================================== 
		private void SelectBtnClick(bool isLeft){
			int selectIndex = -1;
	

			// The range is capped by both lists, so an index is valid for the pool and the stored
			// list alike; the first selected item within it is the starting point.
			int count = Math.Min(v_ExhibitionItemList.Count, v_CurThemeSceneList.Count);
			ThemeSceneInfo selIstItem = null;
			for (int i = 0; i < count; i++){
				if(null != v_ExhibitionItemList[i] && v_ExhibitionItemList[i].GetIsSelect()){
					selectIndex = i;
					break;
				}
			}

			// This moves one step with wrap-around: with count 4, left from index 0 goes to 3, and
			// right from 3 goes to 0; with no selected item in range, nothing changes and an error
			// is logged.
			if (selectIndex != -1){
				if(isLeft){
					if (selectIndex - 1 >= 0 && selectIndex < count){
						selIstItem = v_ExhibitionItemList[selectIndex - 1].GetSceneInfo();
					}else if (selectIndex == 0){
						//如果当前在最左边，那么向左移动变成最右边
						selIstItem = v_ExhibitionItemList[count - 1].GetSceneInfo();
					}
				}else{
					if (selectIndex + 1 < count && selectIndex >= 0){
						selIstItem = v_ExhibitionItemList[selectIndex + 1].GetSceneInfo();
					}else if(selectIndex == count - 1){
						selIstItem = v_ExhibitionItemList[0].GetSceneInfo();
					}
				}
			}

			if(null != selIstItem){
				RefreshCurrentExhibitionScene(selIstItem);
			}
			else{
				Debug.LogError("SceneExhibitionPlugin SelectBtnClick curSelectInfo is null");
			}
		}


		//==========================================
		//设置按键的按钮
		//========================================== 
		private void UpdateFeaturesBtns(ThemeSceneInfo pInfo){
			if(null == pInfo){
				return;
			}
			// A locked scene shows Unlock, the in-use scene shows Using, and an unlocked scene not
			// in use shows Use; the activity button is independent and appears whenever the unlock
			// type is ActivityUnLock.
			v_UnlockSceneBtn.gameObject.SetActive(!pInfo.IsUnLock());
			v_UsingBtn.gameObject.SetActive(pInfo.IsUsing());

			if(pInfo.IsUnLock() && !pInfo.IsUsing())
			{
				v_UseSceneBtn.gameObject.SetActive(true);
			}
			else{
				v_UseSceneBtn.gameObject.SetActive(false);
			}

			v_ActivityLimitBtn.gameObject.SetActive(pInfo.GetUnLockSceneType() == ThemeSceneInfo.UnLockSceneType.ActivityUnLock);

		}

		//获取当前展示的场景
		private ThemeSceneInfo GetCurShowSceneInfo(){
			// This scans the whole pool, hidden items included, and returns the first selected
			// item's scene, or null when none is selected.
			ThemeSceneInfo curShowItem = null;
			for(int i = 0; i < v_ExhibitionItemList.Count; i ++){
				if(null != v_ExhibitionItemList[i] && v_ExhibitionItemList[i].GetIsSelect()){
					curShowItem = v_ExhibitionItemList[i].GetSceneInfo();
					break;
				}
			}
			return curShowItem;
		}

	}



}

/*
 * Gift-pack detail popup that shows the pack's total price and its roles, and offers a buy button
 * only when at least one role is not owned. FadeIn resets the display, SetGiftPackageInfo
 * dispatches the load, and the mediator answers with SetDetailInfo. That method sums the prices,
 * lays out the roles, and rebuilds _noOwnedRoleList: up to three roles go in a centred row of
 * cloned tiles, and more go in the BoxsListview scroll list. _noOwnedRoleList is the shared state
 * here: the buy button checks it, and after a purchase SeparateShowRoleInfoView takes roles from
 * its front, one popup per call, until it is empty and the popup closes and asks for the shop
 * lists to reload.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using VELLAVO.Utils;
using VELLAVO.Define;

namespace VELLAVO.Views
{
    public class RoleGiftPackDetailView : UIView
    {
        #region 成员变量

        private Button _closeBtn;       // 关闭按鈕
        private Text _priceText;
        private Button _comfirmBtn;    //确认按钮
        /// <summary>
        /// Scroll-list content controller, used when a pack has more than three roles.
        /// </summary>
        private BoxsListview _boxsList;
        /// <summary>
        /// Container for the centred row used when a pack has three roles or fewer.
        /// </summary>
        private GameObject _smallAmountRoleParent;
        /// <summary>
        /// Template tile for the row; it stays hidden and only its clones are shown.
        /// </summary>
        private GameObject _roleModelGo;
        private GameObject _roleScView;
        /// <summary>
        /// The row container's width is measured once in Init and used to centre the tiles.
        /// </summary>
        private float _roleViewWidth;

        #endregion

        /// <summary>
        /// 窗口参数对象
        /// </summary>
        private VELLAVO.ApiModel.GiftPackageInfo _packageInfo;
        /// <summary>
        /// Roles in the current pack that the user does not own, in pack order; it is rebuilt by
        /// SetDetailInfo and drained by SeparateShowRoleInfoView.
        /// </summary>
        private List<VELLAVO.ApiModel.TFShopRoleInfo> _noOwnedRoleList = new List<VELLAVO.ApiModel.TFShopRoleInfo>();
        public static IRoleGiftPackDetailWindowInfo WindowInfo()
        {
            return new RoleGiftPackDetailInfo();
        }

        /// <summary>
        /// Clones currently in the row; they are destroyed and recreated on each
        /// ShowSmallAmountInfo.
        /// </summary>
        private List<GameObject> _roleGoPoolList = new List<GameObject>();
        /// <summary>
        /// Horizontal gap, in UI units, between tiles in the row.
        /// </summary>
        private float _itemSpace = 10f;
        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;

            _priceText = GetChildUIText("Image_Price_BG/Text/Text_Number");

            _closeBtn = GetChildUIButton("button_Close");
            _closeBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow);
                this.FadeOut();
            });

            _comfirmBtn = GetChildUIButton("button_Buy");    
            // The buy click does nothing until a package has been set.
            _comfirmBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
                if (_packageInfo != null)
                {
                    // If every role is already owned, the click just closes the popup.
                    if (_noOwnedRoleList.Count == 0)
                    {
                        this.FadeOut();
                        return;
                    }
                    // The balance check runs only when the package price parses as a long; for
                    // example, 500 chips against a price of 800 shows the not-enough-money tip and
                    // stops. An unparsable price skips the check and dispatches the purchase.
                    long price = 0;
                    if (long.TryParse(_packageInfo._pacageprice, out price))
                    {
                        if (UserInfoManager.Instance()._selfBaseInfo._chipsCount < price)
                        {
                            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                            param.Content = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("NotEnoughMoneyToBuyRole");
                            param.ShowTime = 2;
                            dispatcher.Dispatch(CEvent.ShowCommonTip, param);
                            return;
                        }
                    }

                    dispatcher.Dispatch(CEvent.RequestBuyGiftPackage, _packageInfo);
                   
                }
            });
            // Hidden until SetDetailInfo finds an unowned role.
            _comfirmBtn.gameObject.SetActive(false);

            // The scroll controller is attached to the scroll view's Content object at runtime.
            _boxsList = GetChildGameObject("Role_Scorll_View/Viewport/Content").AddComponent<BoxsListview>();
            _boxsList.Init();

            _roleModelGo = GetChildGameObject("Role_View/Role");
            _roleModelGo.SetActive(false);
            _smallAmountRoleParent = GetChildGameObject("Role_View");
            _roleViewWidth = GetChildGameObject("Role_View").GetComponent<RectTransform>().rect.width;
            _roleScView = GetChildGameObject("Role_Scorll_View");
        }

        /// <summary>
        /// Hides both layouts and sets the price to "0", so the previous pack is not shown before
        /// the new detail arrives.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
           
            _smallAmountRoleParent.SetActive(false);
            _roleScView.SetActive(false);
            _priceText.text = "0";
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
        }

        /// <summary>
        /// A null info is stored but triggers no load.
        /// </summary>
        public void SetGiftPackageInfo(GiftPackageInfo info)
        {
            _packageInfo = info;
            if (_packageInfo != null)
            {
                dispatcher.Dispatch(CEvent.LoadGiftPackageDetailInfo, _packageInfo);
            }
        }

        /// <summary>
        /// info._roleList must be non-null, because its role list is read directly.
        /// </summary>
        public void SetDetailInfo(GiftPackageDetailInfo info)
        {
            Debug.Log("SetDetailInfo");
            int count = 0;
            // The displayed total is the sum of the roles' DiscountPrice values that parse as int,
            // and unparsable entries are skipped; for example, "100", "abc" and "250" give 350.
            // This total is separate from _pacageprice, which the buy check uses.
            for(int i = 0; i < info._roleList._baseRoleInfoList.Count; i++)
            {
                int price = 0;
                if(int.TryParse(info._roleList._baseRoleInfoList[i].DiscountPrice, out price))
                {
                    count += price;
                }
            }
            _priceText.text = count.ToString();
            // Four or more roles use the scroll list; zero to three use the centred row.
            if(info._roleList._baseRoleInfoList.Count > 3)
            {
                ShowScrollListInfo(info._roleList._baseRoleInfoList);
            }
            else
            {
                ShowSmallAmountInfo(info._roleList._baseRoleInfoList);
            }

            // judge whether to show comfirm Btn
            _noOwnedRoleList.Clear(); 
            // Unowned roles are collected in list order, so the popups after a purchase appear in
            // pack order.
            for (int i = 0; i < info._roleList._baseRoleInfoList.Count; i++)
            {
                if (!info._roleList._baseRoleInfoList[i].isOwned)
                    _noOwnedRoleList.Add(info._roleList._baseRoleInfoList[i]);
            }
            _comfirmBtn.gameObject.SetActive(_noOwnedRoleList.Count != 0);
            
        }

        private void ShowScrollListInfo(List<TFShopRoleInfo> list)
        {
            _smallAmountRoleParent.SetActive(false);
            _roleScView.SetActive(true);
            _boxsList.SetBoxs(list);
        }

        /// <summary>
        /// Shows the row, removes the previous clones, then clones the template once per role.
        /// </summary>
        private void ShowSmallAmountInfo(List<TFShopRoleInfo> list)
        {
            _smallAmountRoleParent.SetActive(true);
            _roleScView.SetActive(false);
            clearSmallAmountInfo();

            // Without a template the row container is shown empty.
            if (null == _roleModelGo)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                GameObject newGo = GameObject.Instantiate(_roleModelGo);
                newGo.transform.SetParent(_smallAmountRoleParent.transform, false);
                newGo.transform.localScale = Vector3.one;
                newGo.transform.localRotation = Quaternion.identity;
                // Adds the tile component, initialises it, then fetches the same component to fill
                // it.
                newGo.AddComponent<RoleGiftPackBox>().Init();
                newGo.GetComponent<RoleGiftPackBox>().SetBoxsInfo(list[i]);
                newGo.SetActive(true);
                _roleGoPoolList.Add(newGo);
            }
            float width = _roleModelGo.GetComponent<RectTransform>().rect.width;
            // Left edge of a centred block: (600 - 2*10 - 3*150) / 2 = 65 for a 600-wide container
            // with three 150-wide tiles, which puts tile centres at 140, 300 and 460.
            float startX = (_roleViewWidth - (list.Count - 1) * _itemSpace - width * list.Count) / 2;
            // The pool holds only this call's clones, because it was cleared above; the y position
            // is fixed at 20.
            for(int i = 0; i < _roleGoPoolList.Count; i++)
            {
                _roleGoPoolList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(startX + width * i + _itemSpace * i + width / 2, 20);
            }
        }

        /// <summary>
        /// Returns early when there is nothing to remove; otherwise it destroys every clone and
        /// empties the pool.
        /// </summary>
        private void clearSmallAmountInfo()
        {
            if(null == _roleModelGo || _roleGoPoolList.Count == 0)
            {
                return;
            }
            foreach(GameObject go in _roleGoPoolList)
            {
                GameObject.Destroy(go);
            }
            _roleGoPoolList.Clear();
        }

        /// <summary>
        /// Called after a purchase and from the role popups. When no unowned roles remain, it
        /// closes and requests fresh gift-pack and role lists.
        /// </summary>
        public void SeparateShowRoleInfoView()
        {
            if (_noOwnedRoleList.Count <= 0)
            {
                this.FadeOut();
                dispatcher.Dispatch(CEvent.LoadGiftPackageListInfo);
                dispatcher.Dispatch(CEvent.LoadRoleListInfo);
                return;
            }
            List<TFBaseRoleInfo> listTmp = new List<TFBaseRoleInfo>();
            listTmp.Add(_noOwnedRoleList[0]);
            // Opens a role popup for the first unowned role: button one leads to
            // SeparateShowRoleInfoSure, and button two sends RequestUseRole with this role as its
            // parameter.
            dispatcher.Dispatch(CEvent.ShowRoleShowView, CommonRoleShowView.WindowInfo().RoleInfos(listTmp).SetTitleType(RoleShowTitleType.GetRoleTitle).BtnOneEvent(CEvent.SeparateShowRoleInfoSure).BtnTwoEvent(CEvent.RequestUseRole).BtnTwoParameter(_noOwnedRoleList[0]).ShowTwiceBtn(true));

            // Passes the role ID to SignInAwardModel's IsNeedLoadExchangeData.
            VELLAVO.ApiModel.SignInAwardModel.Instance.IsNeedLoadExchangeData(_noOwnedRoleList[0].RoleID);

            // Drops the role just shown from the front of the list, so the next call shows the
            // following one.
            _noOwnedRoleList.Remove(_noOwnedRoleList[0]);
        }
        #region 构造窗口参数对象类
        /// <summary>
        /// Builder returned by WindowInfo, with the same chaining and lazy TmEvent creation as the
        /// builder in RoleDetailView.
        /// </summary>
        private class RoleGiftPackDetailInfo : IRoleGiftPackDetailWindowInfo
        {
            public TFShopRoleInfo _roleBaseInfo { get; set; }
            public IEvent _confirmEvent { get; set; }

            public RoleGiftPackDetailInfo()
            {
                _roleBaseInfo = null;
            }

            public IRoleGiftPackDetailWindowInfo SetRoleInfo(TFShopRoleInfo info)
            {
                _roleBaseInfo = info;
                return this;
            }

            public IRoleGiftPackDetailWindowInfo OKEvent(string strEventName)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }

                _confirmEvent.type = strEventName;

                return this;
            }

            public IRoleGiftPackDetailWindowInfo OKParameter(object eventData)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }

                _confirmEvent.data = eventData;
                return this;
            }
        }
        #endregion

        #region other class
        /// <summary>
        /// Pool of RoleGiftPackBox tiles under the scroll Content; the pool grows as needed and no
        /// shown code ever removes tiles from it.
        /// </summary>
        public class BoxsListview : UIView
        {
            private GameObject m_roleBox;

            private List<RoleGiftPackBox> _boxsList = new List<RoleGiftPackBox>();

            internal void Init()
            {

                // Template tile found under the Content object.
                m_roleBox = GetChildGameObject("Role");
            }

            /// <summary>
            /// Hides every pooled tile without destroying it.
            /// </summary>
            public void HideAllBoxs()
            {
                if (null == _boxsList || _boxsList.Count <= 0)
                {
                    return;
                }

                for (int i = 0; i < _boxsList.Count; i++)
                {
                    _boxsList[i].gameObject.SetActive(false);
                }
            }
            /// <summary>
            /// 设置礼包状态
            /// </summary>
            /// <param name="list"></param>
            public void SetBoxs(List<TFShopRoleInfo> list)
            {
                // Without a template, the list is left unchanged.
                if (null == m_roleBox)
                {
                    return;
                }
                // All tiles are hidden first, so tiles beyond the new list's length stay hidden.
                for(int i = 0; i < _boxsList.Count; i++)
                {
                    _boxsList[i].gameObject.SetActive(false);
                }
                // Only the shortfall is cloned; for example, 5 pooled tiles and 7 roles make 2 new
                // tiles, while 3 roles show 3 tiles and leave 2 hidden.
                while (_boxsList.Count < list.Count)
                {
                    GameObject newGo = GameObject.Instantiate(m_roleBox);
                    newGo.transform.SetParent(transform, false);
                    newGo.transform.localScale = Vector3.one;
                    newGo.transform.localRotation = Quaternion.identity;
                    RoleGiftPackBox box = newGo.AddComponent<RoleGiftPackBox>();
                    box.Init();
                    _boxsList.Add(box);
                }

                for(int i = 0; i < list.Count; i++)
                {
                    _boxsList[i].gameObject.SetActive(true);
                    _boxsList[i].SetBoxsInfo(list[i]);
                }
            }
        }
        #endregion
    }
}

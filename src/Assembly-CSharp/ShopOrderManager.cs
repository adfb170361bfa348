/*
 * Settles Google Play purchases on an Android build by calling the current Java activity and
 * taking results back on this GameObject. RequestCheckPurchasedOrders asks Java for purchased
 * items, and HandlePurchasedOrders stores each one locally through Java. RequestBacklog then reads
 * the stored orders back into ReqLocalOrderSendGoods, which posts each order to the payment
 * server. When the server accepts an order, Java is told it changed and the purchase is consumed,
 * and the bankruptcy offer data is refreshed after any outcome. A second order list kept in
 * UserInfoManager is read and written by OnGoogleOrderGet, OnGoogleOrderSave and
 * SetAllGoogleOrder, apart from the Java store.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;
using UnityEngine;

namespace VELLAVO.Manager
{
    public class ShopOrderManager : NetworkMediator
    {
        /// <summary>
        /// Receives the same OrderInfo that was passed to RequestSendGoods.
        /// </summary>
        public delegate void ReqSendGoodsSuccessDelegate(OrderInfo infos);

        public delegate void ReqSendGoodsFailedDelegate(OrderInfo infos);

        /// <summary>
        /// Holds one purchase as its raw purchase data and signature strings; _coinsType is carried
        /// along but ToDictionary does not serialize it.
        /// </summary>
        public class OrderInfo : ApiParameter
        {
            public string _purchaseData;

            public string _dataSignature;

            public MoneyType _coinsType;

            /// <summary>
            /// Emits only the keys "purchaseData" and "dataSignature", which are the keys
            /// ReqLocalOrderSendGoods and OnGoogleOrderGet require when they read orders back, so
            /// renaming them breaks both readers.
            /// </summary>
            public override IDictionary ToDictionary()
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary["purchaseData"] = _purchaseData;
                dictionary["dataSignature"] = _dataSignature;
                return dictionary;
            }
        }

        private static ShopOrderManager _instance;

        /// <summary>
        /// Creates the manager lazily on a new GameObject named "ShopOrderManager" and keeps it
        /// across scene loads. The Java calls route their results to base.gameObject.name, so that
        /// name is the callback target.
        /// </summary>
        public static ShopOrderManager Instance()
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("ShopOrderManager");
                _instance = gameObject.AddComponent<ShopOrderManager>();
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
            return _instance;
        }

        /// <summary>
        /// Stores the dispatcher in the field inherited from NetworkMediator.
        /// </summary>
        public void Init(strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher disp)
        {
            dispatcher = disp;
        }

        /// <summary>
        /// AndroidJavaClass only works in an Android player. Java gets this object's name and
        /// "HandlePurchasedOrders" so it can return its result as one string to that method.
        /// </summary>
        public void RequestCheckPurchasedOrders()
        {
            Debug.Log("GetCheckPurchasedOrders");
            object[] args = new object[2]
            {
            base.gameObject.name,
            "HandlePurchasedOrders"
            };
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("checkGooglePurchasedItems", args);
        }

        /// <summary>
        /// Expects a JSON list whose entries are themselves JSON lists of at least two strings,
        /// with purchase data first and signature second. Shorter entries are skipped and extra
        /// items are ignored; for example, with two entries of lengths 2 and 1, only one order is
        /// saved. Null or empty data still calls RequestBacklog at once, so previously stored
        /// orders are sent either way.
        /// </summary>
        public void HandlePurchasedOrders(string data)
        {
            Debug.Log("HandlePurchasedOrders");
            Debug.LogFormat("HandlePurchasedOrders data = {0}", data);
            List<string> list = FormatUtil.DeserializeJsonInfo(data);
            if (list != null && list.Count > 0)
            {
                Debug.LogFormat("GoogleBuy dataList != null adn dataList.Count= {0}", list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    List<string> list2 = FormatUtil.DeserializeJsonInfo(list[i]);
                    if (list2 != null && list2.Count >= 2)
                    {
                        OrderInfo orderInfo = new OrderInfo();
                        orderInfo._purchaseData = list2[0];
                        orderInfo._dataSignature = list2[1];
                        Debug.LogFormat("google _purchaseData:{0}", orderInfo._purchaseData);
                        Debug.LogFormat("google _dataSignature:{0}", orderInfo._dataSignature);
                        SaveGoogleOrder(orderInfo);
                    }
                }
                // After saving, the backlog read waits 0.5 seconds instead of running in the same
                // frame as the SaveLocalGoogleOrder calls.
                StartCoroutine(WaitforRequestBacklog());
            }
            else
            {
                Debug.Log("GoogleBuy dataList == null or dataList.Count <= 0");
                RequestBacklog();
            }
        }

        private IEnumerator WaitforRequestBacklog()
        {
            yield return Yielders.GetWaitForSeconds(0.5f);
            RequestBacklog();
        }

        /// <summary>
        /// A null or empty purchaseData is only logged, and Java is not called.
        /// </summary>
        public void ConsumePurchasedOrder(string purchaseData)
        {
            if (string.IsNullOrEmpty(purchaseData))
            {
                Debug.LogError("ConsumePurchasedOrder purchaseData is empty");
            }
            else
            {
                Debug.LogFormat("ConsumePurchasedOrder:purchaseData = {0}", purchaseData);
                object[] args = new object[1] { purchaseData };
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("consumeGooglePurchasedItem", args);
            }
        }

        /// <summary>
        /// Runs only after the server has accepted the order and RequestSendGoods has already
        /// called OnGoogleOrderChange. The purchase is consumed here, and the bankruptcy info
        /// refresh follows two seconds later.
        /// </summary>
        private void OnReqSendGoodsSuccess(OrderInfo order)
        {
            if (order == null)
            {
                Debug.LogError("ShopOrderManager OnReqSendGoodsSuccess order = null");
                return;
            }
            Debug.LogFormat("OnReqSendGoodsSuccess _purchaseData={0}", order._purchaseData);
            Debug.LogFormat("OnReqSendGoodsSuccess _dataSignature={0}", order._dataSignature);
            ConsumePurchasedOrder(order._purchaseData);
            StartCoroutine(WaitForRequestBankruptcyInfo());
        }

        /// <summary>
        /// Refreshes the bankruptcy info straight away, even when order is null. A failed order is
        /// neither consumed nor reported to Java as changed.
        /// </summary>
        private void OnReqSendGoodsFailed(OrderInfo order)
        {
            RequestBankruptcyInfo();
            if (order == null)
            {
                Debug.LogErrorFormat("ShopOrderManager OnReqSendGoodsFailed order == null");
                return;
            }
            Debug.LogFormat("OnReqSendGoodsFailed _purchaseData={0}", order._purchaseData);
            Debug.LogFormat("OnReqSendGoodsFailed _dataSignature={0}", order._dataSignature);
        }

        /// <summary>
        /// order must not be null because its fields are read at once. The call goes to the payment
        /// host with the user's token and id, a 5 second timeout and 3 retries. A transport failure
        /// and a failing server result both go to failCallback. On success, OnGoogleOrderChange
        /// runs before successCallback, and either callback may be null.
        /// </summary>
        public void RequestSendGoods(OrderInfo order, bool isSeconedRequest, ReqSendGoodsSuccessDelegate successCallback = null, ReqSendGoodsFailedDelegate failCallback = null)
        {
            Debug.Log("RequestSendGoods");
            GoogleSuccessParameter googleSuccessParameter = new GoogleSuccessParameter();
            googleSuccessParameter._purchaseData = order._purchaseData;
            googleSuccessParameter._dataSignature = order._dataSignature;
            googleSuccessParameter._user_id = UserInfoManager.Instance()._userId;
            IWWWPackage package = SamplePackage.Builder().Url(WWWManager.Instance().GetPaymentHost()).ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(googleSuccessParameter)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(package, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("SamplePackage RequestSendGoods | net failed");
                    if (failCallback != null)
                    {
                        failCallback(order);
                    }
                }
                else if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("SamplePackage RequestSendGoods | load failed,  SamplePackage code = {0}", apiResponse.ApiResultCode());
                    if (failCallback != null)
                    {
                        failCallback(order);
                    }
                }
                else
                {
                    Debug.Log("request server success, remove the order localy");
                    OnGoogleOrderChange(order);
                    if (successCallback != null)
                    {
                        successCallback(order);
                    }
                }
            });
        }

        /// <summary>
        /// Sends Java one JSON object such as {"purchaseData":..., "dataSignature":...}, in the
        /// same shape that OnGoogleOrderChange sends.
        /// </summary>
        public void SaveGoogleOrder(OrderInfo order)
        {
            string text = Json.Serialize(order.ToDictionary());
            Debug.LogFormat("JavaCallSaveGoogleOrder data is {0}", text);
            object[] args = new object[1] { text };
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("SaveLocalGoogleOrder", args);
        }

        /// <summary>
        /// Reads the whole stored list, appends the new order and writes the list back as a JSON
        /// array of objects. There is no duplicate check, so saving the same order twice stores it
        /// twice.
        /// </summary>
        public void OnGoogleOrderSave(OrderInfo order)
        {
            List<OrderInfo> list = OnGoogleOrderGet();
            if (list == null)
            {
                list = new List<OrderInfo>();
            }
            list.Add(order);
            List<IDictionary> list2 = new List<IDictionary>();
            for (int i = 0; i < list.Count; i++)
            {
                list2.Add(list[i].ToDictionary());
            }
            UserInfoManager.Instance().SaveGoogleOrder(Json.Serialize(list2));
        }

        /// <summary>
        /// Replaces the whole stored list. A null or empty list does nothing, so this method cannot
        /// clear the store.
        /// </summary>
        private void SetAllGoogleOrder(List<OrderInfo> orderList)
        {
            if (orderList != null && orderList.Count > 0)
            {
                List<IDictionary> list = new List<IDictionary>();
                for (int i = 0; i < orderList.Count; i++)
                {
                    list.Add(orderList[i].ToDictionary());
                }
                UserInfoManager.Instance().SaveGoogleOrder(Json.Serialize(list));
            }
        }

        /// <summary>
        /// Reports to Java, through changeLocalGoogleOrder, an order the server has accepted.
        /// </summary>
        public void OnGoogleOrderChange(OrderInfo order)
        {
            string text = Json.Serialize(order.ToDictionary());
            Debug.LogFormat("OnGoogleOrderChange data is{0}", text);
            object[] args = new object[1] { text };
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("changeLocalGoogleOrder", args);
        }

        public void RequestBacklog()
        {
            Debug.Log("RequestBacklog");
            JavaCallGetGoogleOrder();
        }

        /// <summary>
        /// Java gets this object's name and "ReqLocalOrderSendGoods" so that the stored orders come
        /// back as one string to that method.
        /// </summary>
        private void JavaCallGetGoogleOrder()
        {
            object[] args = new object[2]
            {
            base.gameObject.name,
            "ReqLocalOrderSendGoods"
            };
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("getLocalSavedGoogleOrder", args);
        }

        /// <summary>
        /// Expects a JSON array whose elements, turned into strings with ToString, are each a JSON
        /// object; elements missing either key are skipped. If an element is not an object, the
        /// dictionary is null and the exception lands in the catch block. Because sending only
        /// starts after parsing, nothing is sent in that case. An empty string, a non-array or zero
        /// valid orders all end in ReqLocalOrderFailed.
        /// </summary>
        public void ReqLocalOrderSendGoods(string orderInfo)
        {
            Debug.LogFormat("ReqLocalOrderSendGoods order = {0}", orderInfo);
            if ("".Equals(orderInfo))
            {
                Debug.LogWarning("orderInfo = empty");
                ReqLocalOrderFailed();
                return;
            }
            List<OrderInfo> list = new List<OrderInfo>();
            try
            {
                List<object> list2 = Json.Deserialize(orderInfo) as List<object>;
                if (list2 == null)
                {
                    Debug.Log("Json.Deserialize failed");
                    Debug.LogErrorFormat("{0} invalid orderInfo", DateTime.Now.TimeOfDay);
                    ReqLocalOrderFailed();
                    return;
                }
                Debug.LogFormat("list 's count = {0}", list2.Count);
                for (int i = 0; i < list2.Count; i++)
                {
                    IDictionary dictionary = Json.Deserialize(list2[i].ToString()) as IDictionary;
                    if (dictionary.Contains("purchaseData") && dictionary.Contains("dataSignature"))
                    {
                        OrderInfo orderInfo2 = new OrderInfo();
                        orderInfo2._purchaseData = ApiParamHelper.GetStringFromIDict(dictionary, "purchaseData", "");
                        orderInfo2._dataSignature = ApiParamHelper.GetStringFromIDict(dictionary, "dataSignature", "");
                        Debug.LogFormat("order._purchaseData = {0}", orderInfo2._purchaseData);
                        Debug.LogFormat(" order._dataSignature = {0}", orderInfo2._dataSignature);
                        list.Add(orderInfo2);
                    }
                }
                Debug.Log("go on req send goods");
                if (list.Count == 0)
                {
                    Debug.Log("ReqLocalOrder orderList.Count == 0");
                    ReqLocalOrderFailed();
                    return;
                }
                // Each order is sent independently with both internal callbacks. Three valid
                // orders make three server calls, and each success schedules its own bankruptcy
                // refresh two seconds later.
                for (int j = 0; j < list.Count; j++)
                {
                    OrderInfo orderInfo3 = list[j];
                    if (orderInfo3 != null)
                    {
                        RequestSendGoods(orderInfo3, isSeconedRequest: true, OnReqSendGoodsSuccess, OnReqSendGoodsFailed);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("{0} ReqLocalOrderSendGoods failed.{1}", DateTime.Now.TimeOfDay, ex.ToString());
                ReqLocalOrderFailed();
            }
        }

        /// <summary>
        /// Returns null for an empty stored string, for a non-array and for any exception. Casting
        /// an element that is not an object to IDictionary throws and also yields null. A value
        /// that is present but not a string becomes a null field through the as casts.
        /// </summary>
        public List<OrderInfo> OnGoogleOrderGet()
        {
            string saveGoogleOrder = UserInfoManager.Instance().GetSaveGoogleOrder();
            Debug.LogFormat("GetSaveGoogleOrder order = {0}", saveGoogleOrder);
            if ("".Equals(saveGoogleOrder))
            {
                return null;
            }
            List<OrderInfo> list = new List<OrderInfo>();
            try
            {
                IList list2 = Json.Deserialize(saveGoogleOrder) as IList;
                if (list2 == null)
                {
                    Debug.LogErrorFormat("{0} invalid orderInfo", DateTime.Now.TimeOfDay);
                    return null;
                }
                foreach (IDictionary item in list2)
                {
                    if (item.Contains("purchaseData") && item.Contains("dataSignature"))
                    {
                        OrderInfo orderInfo = new OrderInfo();
                        orderInfo._purchaseData = (item["purchaseData"] as string);
                        orderInfo._dataSignature = (item["dataSignature"] as string);
                        Debug.LogFormat("order._purchaseData = {0}", orderInfo._purchaseData);
                        Debug.LogFormat(" order._dataSignature = {0}", orderInfo._dataSignature);
                        list.Add(orderInfo);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("{0} OnGoogleOrderGet failed.{1}", DateTime.Now.TimeOfDay, ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Every failed backlog read still refreshes the bankruptcy info, so the refresh happens
        /// whether or not any order was sent.
        /// </summary>
        private void ReqLocalOrderFailed()
        {
            Debug.Log("ReqLocalOrderFailed");
            RequestBankruptcyInfo();
        }

        private IEnumerator WaitForRequestBankruptcyInfo()
        {
            yield return Yielders.GetWaitForSeconds(2f);
            RequestBankruptcyInfo();
        }

        /// <summary>
        /// Calls freecoins get_bankrupt_info_new on the API host with a 5 second timeout and 3
        /// retries. Every non-success path clears the stored notify, and code "811" differs from
        /// the other result failures only in skipping the error log. A parsed
        /// BankruptRecommendPayNotify is stored with true.
        /// </summary>
        private void RequestBankruptcyInfo()
        {
            Debug.Log("OnRequestBankruptcyInfo");
            IWWWPackage package = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_bankrupt_info_new")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new BankruptRecommendPayNotify())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(package, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestBankruptcyInfo | NET FAILED");
                    UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                }
                else if (!apiResponse.ApiResultSuccess())
                {
                    if (apiResponse.ApiResultCode().Equals("811"))
                    {
                        UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                    }
                    else
                    {
                        Debug.LogErrorFormat("RequestBankruptcyInfo load FAILED, code = {0}", apiResponse.ApiResultCode());
                        UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                    }
                }
                else
                {
                    BankruptRecommendPayNotify bankruptRecommendPayNotify = apiResponse._apiResponse as BankruptRecommendPayNotify;
                    if (bankruptRecommendPayNotify == null)
                    {
                        Debug.LogErrorFormat("RequestBankruptcyInfo parse failed, resp:{0}", apiResponse._apiResponseData);
                        UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                    }
                    else
                    {
                        UserInfoManager.Instance().SetBankruptPayNtfy(bankruptRecommendPayNotify, true);
                    }
                }
            });
        }
    }
}

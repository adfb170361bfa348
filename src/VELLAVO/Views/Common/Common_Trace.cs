/*
 * Sets up a shop trace by chaining calls: the exchange and consume strings, a TraceHandler
 * callback, and a flag for removing the open view first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    public delegate void TraceHandler();//追踪处理

    //追踪数据设置
    public interface IShopTraceInfo
    {
        string _ExchangeStr { get; set; }
        string _ConsumeStr { get; set; }
        bool _IsRemoveOldTrace { get; set; } //是否先移除掉当前的打开的界面才执行后面的事件数据

        IShopTraceInfo CurrencyInfo(string strExchange, string strConsume);
        IShopTraceInfo CallBack(TraceHandler hadler);//请求后的回调函数
        IShopTraceInfo RemoveOldTrace(bool isRemove);
    }
}

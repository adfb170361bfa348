/*
 * Contract for a chip and diamond exchange helper that is set up by chaining calls. Each
 * setter-style method returns ICommonExchange, so calls can be written as one expression. Amounts
 * are passed as strings, and both callbacks are parameterless ComExchangeCoinsDelegate values.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    public delegate void ComExchangeCoinsDelegate();

    public interface ICommonExchange
    {
        ICommonExchange ExchangeValue(string strExchangeInt);

        ICommonExchange ConsumeValue(string strConsumeInt);

        ICommonExchange ExchangeDiamond(bool isChip2Diamond);


        ComExchangeCoinsDelegate _ConsumeComfirmCallback { get; set; }

        ComExchangeCoinsDelegate _ExchangeCallback { get; set; }

        ICommonExchange ConsumeCallback(ComExchangeCoinsDelegate ceDelegate);
        ICommonExchange ExchangeCallback(ComExchangeCoinsDelegate ceDelegate);
    }
}

/*
 * Collects the string constants that the payment code uses to name channels and businesses and to
 * read BluePay result codes. Each value is a C# const, so any code that references it gets the
 * literal compiled into it. Callers compare the string value, not the constant name, and several
 * names differ from their values.
 */
namespace VELLAVO.Views
{
    /// <summary>
    /// Channel identifiers grouped by provider. Some names do not match their values: INDOSAT is
    /// "ISAT", UNIPIN is "CREDITCARD" and ATM is "IPAYMENT". Code that matches a channel must use
    /// the value, not a string built from the name.
    /// </summary>
    internal class ChannelNames
    {
        /// <summary>
        /// IAP渠道
        /// IAPBusiness
        /// </summary>
        public const string TELKOMSEL = "TELKOMSEL";
        public const string XL2 = "XL2";
        public const string INDOSAT = "ISAT";

        // UniPin渠道
        // UnipinBusiness
        public const string UNIPIN = "CREDITCARD";

        // CodaPay渠道
        // CodaPayBusiness
        public const string ATM = "IPAYMENT";
        public const string H3L_CODA = "H3L_CODA";
        public const string XL_CODA = "XL_CODA";
        public const string INDOSAT_CODA = "INDOSAT_CODA";
        public const string TELKOMSEL_CODA = "TELKOMSEL_CODA";
        public const string TRANSFER_CODA = "TRANSFER_CODA";

        // 印尼Mimo渠道
        // MimoPayBusiness
        public const string TELKOMSEL_MIMOPAY = "TELKOMSEL_MIMOPAY";
        public const string INDOSAT_MIMOPAY = "INDOSAT_MIMOPAY";
        public const string XL_MIMOPAY = "XL_MIMOPAY";
        public const string THREE_MIMOPAY = "THREE_MIMOPAY";
        public const string ATM_BCA_MIMOPAY = "ATM_BCA_MIMOPAY";
        public const string ATM_BERSAMA_MIMOPAY = "ATM_BERSAMA_MIMOPAY";
        public const string CLICK_MIMOPAY = "CLICK_MIMOPAY";
        public const string ECASH_MIMOPAY = "ECASH_MIMOPAY";

        // 泰国BluePay渠道
        // BluePayBusiness
        public const string BLUE_PAY = "BluePay";
        public const string AIS12ALL_BLUEPAY = "12C_BLUE";
        public const string TRUEMONEY_BLUEPAY = "TRUE_BLUE";
        public const string BLUECOIN_BLUEPAY = "COINS_BLUE";
        public const string DATC_BLUEPAY = "DATC_BLUE";
        public const string SMS_AIS_BLUE = "SMS_AIS_BLUE";
        public const string SMS_DTAC_BLUE = "SMS_DTAC_BLUE";
        public const string SMS_TRUE_BLUE = "SMS_TRUE_BLUE";

        // GooglePlay渠道
        // GoogleBusiness
        public const string GOOGLE_PAY = "GOOGLE";
        public const string GOOGLE_CREDIT = "GOOGLE_CREDIT";

        // AppleStore渠道
        public const string APPLE_PAY = "APPLE";
    }

    /// <summary>
    /// Business identifiers are numeric strings from "1" to "6", and "5" is not defined here. They
    /// compare as text, so "06" would not equal Google.
    /// </summary>
    internal class BusinessNames
    {
        public const string Unipin = "1";
        public const string CodaPay = "2";
        public const string Bluepay = "3";
        public const string Mimopay = "4";
        public const string Google = "6";
    }
    
    /// <summary>
    /// BluePay result codes kept as strings ("200", "400", and so on). A response code has to be
    /// compared as a string and not parsed to an int before these checks.
    /// </summary>
    internal class BluePayErrorCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        public const string SuccessCode = "200";
        /// <summary>
        /// 提交数据不符合
        /// </summary>
        public const string RequestParamError = "400";
        /// <summary>
        /// 双卡机错误
        /// </summary>
        public const string DoubleSimCardError = "402";
        /// <summary>
        /// Sits next to DoubleSimCardError ("402"); the two SIM card failures are kept as separate
        /// codes.
        /// </summary>
        public const string SimCardError = "403";
        /// <summary>
        /// 卡号已经被使用
        /// </summary>
        public const string CrashCardAlreadyUsed = "508";
        /// <summary>
        /// 卡号错误
        /// </summary>
        public const string CrashCardIDError = "509";
    }
}

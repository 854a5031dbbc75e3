/*
 * Public value types that subscribers receive from the quote wrapper. ContractInfo holds one
 * downloaded contract with its codes already turned into text, and MsgOrderBook holds a copy of a
 * five-level order book. Both are structs, so assigning or passing one copies all its fields.
 */
using System;

namespace talroLor
{
    /// <summary>
    /// 商品結構
    /// </summary>
    public struct ContractInfo
    {
        public string Exchange;         //交易所
        public string Symbol;         //商品代號
        public string DisplayName;     //商品顯示名稱
        public string MaturityDate;    //到期日
        public string Category;        //類別
        public double BullPx;
        public double BearPx;
        public double RefPx;
        public double ContractMultiplier;
        public double StrikePx;
        public string Market;  //fut(期貨), opt(選擇權), tse(上市), otc(上櫃), ffut, fopt, unknown
        public Int32 TradeUnit;
        /// <summary>
        /// Holds "Yes", "OnlyBuy" or "No", derived from the native code.
        /// </summary>
        public string DayTrade;
        public Int32 WarningStock;
        public Boolean TradeFlag;
        public Boolean IsWarrant;
        /// <summary>
        /// Holds "Call", "Put" or "None", derived from the native character code.
        /// </summary>
        public string CallPut;
    }

    /// <summary>
    /// 5檔資訊
    /// </summary>
    public struct MsgOrderBook
    {
        public double BidPrice1;
        public double BidPrice2;
        public double BidPrice3;
        public double BidPrice4;
        public double BidPrice5;
        /// <summary>
        /// Quantities follow all five bid prices rather than pairing with them, matching the order
        /// of the native struct.
        /// </summary>
        public Int32 BidQty1;
        public Int32 BidQty2;
        public Int32 BidQty3;
        public Int32 BidQty4;
        public Int32 BidQty5;
        public double AskPrice1;
        public double AskPrice2;
        public double AskPrice3;
        public double AskPrice4;
        public double AskPrice5;
        public Int32 AskQty1;
        public Int32 AskQty2;
        public Int32 AskQty3;
        public Int32 AskQty4;
        public Int32 AskQty5;
        public double DerivedBidPrice;                //委賣一的衍生委買價
        public Int32 DerivedBidQty;                   //委賣一的衍生委買量
        public double DerivedAskPrice;                //委買一的衍生委賣價
        public Int32 DerivedAskQty;                   //委買一的衍生委賣量
        public Boolean IsTestMatch;                   //是否試搓
    }
}

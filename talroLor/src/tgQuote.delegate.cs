using System;

namespace talroLor
{
    /// <summary>
    /// 收到報價成交時會被呼叫
    /// </summary>
    /// <param name="Exchange"></param>
    /// <param name="Symbol"></param>
    /// <param name="MatchTime"></param>
    /// <param name="MatchPrice"></param>
    /// <param name="MatchQty"></param>
    /// <param name="isTestMatch"></param>
    public delegate void OnQuoteTrade(string Exchange, string Symbol, string MatchTime, double MatchPrice, Int32 MatchQty, Boolean isTestMatch);
    
    /// <summary>
    /// 收到5檔委買委賣報價時會被呼叫
    /// </summary>
    /// <param name="Symbol"></param>
    /// <param name="OrderBook"></param>
    public delegate void OnQuoteOrderBook(string Exchange, string Symbol, string MsgTime, MsgOrderBook OrderBook);


    /// <summary>
    /// 收到登入回應訊息時會被呼叫
    /// </summary>
    /// <param name="isLogonOK"></param>
    /// <param name="ReplyMsg"></param>
    public delegate void OnQuoteLogonResponse(Boolean isLogonOK, string ReplyMsg);

    /// <summary>
    /// 報價連線成功時會被呼叫
    /// </summary>
    public delegate void OnQuoteConnected();

    /// <summary>
    /// 報價連線斷線時會被呼叫
    /// </summary>
    public delegate void OnQuoteDisconnected();

    /// <summary>
    /// 商品資訊下載完成時會被呼叫
    /// </summary>
    public delegate void OnQuoteContractDownloadComplete(Int32 TotalContracts);
}

using System;

namespace talroLor
{
    /// <summary>
    /// 下單連線成功時會被呼叫
    /// </summary>
    public delegate void OnOrderConnected();
    /// <summary>
    /// 下單連線斷線會被呼叫
    /// </summary>
    public delegate void OnOrderDisconnected();
    /// <summary>
    /// 收到下單編號，下單時會收到此回報
    /// </summary>
    /// <param name="nid"></param>
    /// <param name="UDD"></param>
    /// <param name="OrderID"></param>
    public delegate void OnOrderReplyNewOrder(Int64 nid, String UDD, String Symbol, double Price, String Side, Int32 OrderQty, String OrderType, String TimeinForce, String OrderID);
    /// <summary>
    /// 收到取消編號，取消委託單時會收到此回報
    /// </summary>
    /// <param name="nid"></param>
    /// <param name="UDD"></param>
    /// <param name="OrderID"></param>
    public delegate void OnOrderReplyCancelOrder(Int64 nid, String UDD, String Symbol, double Price, String Side, String OrderID);
    /// <summary>
    /// 收到改單編號，收到改單委託時回報
    /// </summary>
    /// <param name="nid"></param>
    /// <param name="UDD"></param>
    /// <param name="OrderID"></param>
    public delegate void OnOrderReplyReplaceOrder(Int64 nid, String UDD, String Symbol, double Price, String Side, Int32 OrderQty, String OrderType, String TimeInForce, String OrderID);
    /// <summary>
    /// 收到錯誤訊息
    /// </summary>
    /// <param name="nid"></param>
    /// <param name="UDD"></param>
    /// <param name="ActionFrom"></param>
    /// <param name="ErrCode"></param>
    /// <param name="ErrMsg"></param>
    public delegate void OnOrderRejectOrder(Int64 nid, String UDD, String ActionFrom, String ErrCode, String ErrMsg);
    /// <summary>
    /// 收到成交回報
    /// </summary>
    /// <param name="nid"></param>
    /// <param name="UDD"></param>
    /// <param name="OrderID"></param>
    /// <param name="ReportSeq"></param>
    /// <param name="FillPrice"></param>
    /// <param name="FillQty"></param>
    /// <param name="FillTime"></param>
    public delegate void OnOrderFill(Int64 nid, String UDD, String OrderID, Int32 ReportSeq, double FillPrice, Int32 FillQty, String FillTime);
    /// <summary>
    /// 登入下單主機，會收到此回報
    /// </summary>
    /// <param name="isLogonOK"></param>
    /// <param name="replyMsg"></param>
    public delegate void OnOrderLogonResponse(Boolean isLogonOK, String replyMsg);
}

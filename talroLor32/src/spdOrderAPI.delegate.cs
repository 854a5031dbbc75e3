/*
 * Declares the handler signatures for order-session events: connection changes, logon outcome,
 * acknowledgements of new, replaced and cancelled orders, rejections and fills. Every order event
 * begins with a long nid and a UDD string.
 */
namespace talroLor
{
    // --- events ---
    public delegate void OnOrderConnected();
    public delegate void OnOrderDisconnected();
    public delegate void OnOrderLogonResponse(bool isLogonOK, string replyMsg);
    public delegate void OnOrderReplyNewOrder(long nid, string UDD, string Symbol, double Price,
        string Side, int OrderQty, string OrderType, string TimeinForce, string OrderID);
    public delegate void OnOrderReplyReplaceOrder(long nid, string UDD, string Symbol, double Price,
        string Side, int OrderQty, string OrderType, string TimeInForce, string OrderID);
    public delegate void OnOrderReplyCancelOrder(long nid, string UDD, string Symbol, double Price,
        string Side, string OrderID);
    /// <summary>
    /// A rejection carries no symbol, price or quantity, only the ActionFrom string with an error
    /// code and message.
    /// </summary>
    public delegate void OnOrderRejectOrder(long nid, string UDD, string ActionFrom, string ErrCode, string ErrMsg);
    public delegate void OnOrderFill(long nid, string UDD, string OrderID, int ReportSeq, double FillPrice, int FillQty, string FillTime);
}

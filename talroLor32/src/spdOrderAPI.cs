/*
 * Wraps a native order adapter in a managed class through P/Invoke. The constructor creates the
 * native object, allocates a GCHandle to the instance and registers eight static callbacks with
 * that handle as the user pointer. Each callback turns the pointer back into the instance and
 * forwards its arguments to the matching public ev delegate field. Order methods forward their
 * arguments and return the native 64-bit request id. Query and download methods copy dictionary
 * entries into a native parameter list, run the request, copy the returned text and free both
 * native objects. Dispose must be the last call, since it deletes the native object and frees the
 * handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace talroLor
{
    /// <summary>
    /// Owns one native adapter handle and one GCHandle to itself. A normal GCHandle keeps its
    /// target reachable, so an instance stays alive until Dispose frees the handle. Every public
    /// method uses orderObj, so none of them should run after Dispose.
    /// </summary>
    public class spdOrderAPI : IDisposable
    {
        // cb functions
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderConnected(IntPtr user_defined);
        /// <summary>
        /// Carries no payload besides the user pointer. It only signals a state change; IsConnected
        /// can be polled for the current state at any time.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderDisconnected(IntPtr user_defined);
        /// <summary>
        /// Fill report for an order; nid is the same 64-bit id returned by the Send methods, and
        /// ReportSeq numbers the fill reports.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderFill(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] long nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string OrderID, [MarshalAs(UnmanagedType.I4)] int ReportSeq, double FillPrice, [MarshalAs(UnmanagedType.I4)] int FillQty, [MarshalAs(UnmanagedType.LPStr)] string FillTime);
        /// <summary>
        /// isLogonOK is read as one byte, like the bool returns of the imports. replyMsg is
        /// converted from an ANSI pointer into a managed string, so a handler may keep it after the
        /// callback returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderLogonResponse(IntPtr user_defined, [MarshalAs(UnmanagedType.I1)] bool isLogonOK, [MarshalAs(UnmanagedType.LPStr)] string replyMsg);
        /// <summary>
        /// Rejection of a new, cancel or replace request; ActionFrom tells which request the error
        /// belongs to.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderRejectOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] long nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string ActionFrom, [MarshalAs(UnmanagedType.LPStr)] string ErrCode, [MarshalAs(UnmanagedType.LPStr)] string ErrMsg);
        /// <summary>
        /// The order id is marshalled as U8 into a signed long here while the other callbacks use
        /// I8; values above long.MaxValue would appear negative.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderReplyCancelOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.U8)] long nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol,  double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.LPStr)] string OrderID);
        /// <summary>
        /// Arguments of a function pointer are matched by position, not by name, so the order of
        /// parameters here must stay in step with the native caller. Any reorder would shift values
        /// into the wrong slots without any error being raised.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderReplyNewOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] long nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.I4)] int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeinForce, [MarshalAs(UnmanagedType.LPStr)] string OrderID);
        /// <summary>
        /// Has the same parameter list as the new-order reply, but it is a separate type because
        /// each slot of RegEvents is declared with its own delegate type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbOnOrderReplyReplaceOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] long nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.I4)] int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeInForce, [MarshalAs(UnmanagedType.LPStr)] string OrderID);


        /// <summary>
        /// Returns an opaque native pointer; UIntPtr keeps the full pointer width on both 32- and
        /// 64-bit processes.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_New();

        /// <summary>
        /// Releases the native adapter. Dispose calls it once and then zeroes orderObj, so later
        /// calls pass zero rather than the old pointer.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_Delete(UIntPtr obj);

        /// <summary>
        /// The native functions return a one-byte bool, so I1 is needed; the default four-byte
        /// marshalling would read garbage in the upper bytes.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool pyOrderAdapter_IsConnected(UIntPtr obj);
        
        /// <summary>
        /// Returns nothing. IP is marshalled as an ANSI string, and Port and TimeoutSec pass
        /// through unchanged as 32-bit ints.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_Connect(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string IP, int Port, int TimeoutSec);

        /// <summary>
        /// Uses the same one-byte bool return marshalling as IsConnected; without I1 the result
        /// could read as true when the native byte is false.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool pyOrderAdapter_LogonProxy(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string ID, [MarshalAs(UnmanagedType.LPStr)] string Password, [MarshalAs(UnmanagedType.LPStr)] string Account);

        /// <summary>
        /// Also returns a one-byte bool. All three strings are passed as ANSI.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool pyOrderAdapter_SetAccount(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string BrokerID, [MarshalAs(UnmanagedType.LPStr)] string Account);
        
        /// <summary>
        /// Takes only the adapter. It does not delete the native object or undo the callback
        /// registration.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_Disconnect(UIntPtr obj);

        /// <summary>
        /// Parameters are bound by position. Price is passed by value as a double, and the 64-bit
        /// return value becomes the managed long given back by SendNewOrderEx.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendNewOrderEx(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Market, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeInForce, 
            [MarshalAs(UnmanagedType.LPStr)] string TradingSession, [MarshalAs(UnmanagedType.LPStr)] string PositionEffect, [MarshalAs(UnmanagedType.LPStr)] string TWSEOrdType);

        /// <summary>
        /// The first string is named Exchange here, but SendNewForeignOrder passes its Market
        /// argument into this slot. Only the position matters for the call.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendNewForeignOrder(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, double Price, double StopPrice, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeInForce, 
            [MarshalAs(UnmanagedType.LPStr)] string Currency, [MarshalAs(UnmanagedType.LPStr)] string ExecInst);


        /// <summary>
        /// The native parameter is named SymbolMaturityMonthYear, while the wrapper calls it
        /// MaturityMonthYear. PriceBase is a plain int placed between StopPrice and Side.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendNewForeignFOrder(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, [MarshalAs(UnmanagedType.LPStr)] string SymbolMaturityMonthYear, double Price, double StopPrice, int PriceBase, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, 
            [MarshalAs(UnmanagedType.LPStr)] string PositionEffect);


        /// <summary>
        /// Unlike the new-order call, there is no quantity here. Price and Side come before
        /// OrderID.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendCancelOrderEx(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Market, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.LPStr)] string OrderID, 
            [MarshalAs(UnmanagedType.LPStr)] string TradingSession, [MarshalAs(UnmanagedType.LPStr)] string TWSEOrdType);


        /// <summary>
        /// Has no price parameter. Identification rests on Symbol, Side and OrderID.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendCancelForeignOrder(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.LPStr)] string OrderID);


        /// <summary>
        /// OrderID comes before UDD here, unlike every other send call. SendCancelForeignFOrder
        /// keeps this same order in its own signature.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendCancelForeignFOrder(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string OrderID, [MarshalAs(UnmanagedType.LPStr)] string UDD);


        /// <summary>
        /// OrderID and Side come before Price in this call, the reverse of the new-order layout.
        /// Callers of SendReplaceOrderEx must pass arguments in this order.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendReplaceOrderEx(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Market, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, [MarshalAs(UnmanagedType.LPStr)] string OrderID, [MarshalAs(UnmanagedType.LPStr)] string Side,
            double Price, int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeInForce, [MarshalAs(UnmanagedType.LPStr)] string TradingSession, [MarshalAs(UnmanagedType.LPStr)] string TWSEOrdType);


        /// <summary>
        /// Mirrors the foreign F new-order call but inserts OrderID after Symbol. It has no
        /// PositionEffect argument.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern long pyOrderAdapter_SendReplaceForeignFOrder(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol, 
            [MarshalAs(UnmanagedType.LPStr)] string OrderID, [MarshalAs(UnmanagedType.LPStr)] string MaturityMonthYear, double Price, double StopPrice, int PriceBase, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType);

        

        /// <summary>
        /// Only function pointers are passed; the native side does not keep the delegates alive,
        /// which is why the caller keeps them in fields.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_RegEvents(UIntPtr Obj, IntPtr user_defined, cbOnOrderConnected PtrOnConnected, cbOnOrderDisconnected PtrOnDisconnected, cbOnOrderLogonResponse PtrOnLogonResponse, cbOnOrderReplyNewOrder PtrOnReplyNewOrder, cbOnOrderReplyCancelOrder PtrOnReplyCancelOrder, cbOnOrderReplyReplaceOrder PtrOnReplyReplaceOrder, cbOnOrderRejectOrder PtrOnRejectOrder, cbOnOrderFill PtrOnFill);

        /// <summary>
        /// Returns a pointer to a native string that is read but not freed here, so the native
        /// library keeps ownership of it.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr pyOrderAdapter_GetLastErrorMessage(UIntPtr Obj);

        /// <summary>
        /// Forwards three ANSI strings and returns a one-byte bool.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool pyOrderAdapter_EnableMegaCA(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string pfx_path,
            [MarshalAs(UnmanagedType.LPStr)] string pfx_id, [MarshalAs(UnmanagedType.LPStr)] string pfx_pwd);

        /// <summary>
        /// Creates a native parameter list. Each query method below frees it with FreeQueryParam
        /// after the request has run.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_CreateQueryParam();

        /// <summary>
        /// Frees a list made by CreateQueryParam. Each query method calls it once, after the result
        /// text has been copied.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_FreeQueryParam(UIntPtr obj);

        /// <summary>
        /// Adds one name and value pair to the list. Dictionary keys are unique, so a list built
        /// from a Dictionary never receives the same name twice.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_AddQueryParam(UIntPtr obj, 
            [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string value);

        /// <summary>
        /// The second argument selects the encoding of the returned text; the queries below pass 0
        /// and the chart calls pass 1.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr pyOrderAdapter_GetStringFromQueryResult(UIntPtr obj, Int32 encoding);

        /// <summary>
        /// Releases a result object. The string pointer taken from it is not used afterwards in any
        /// method here.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void pyOrderAdapter_FreeQueryResult(UIntPtr obj);

        /// <summary>
        /// This and every query import below take the adapter and a parameter list and return a
        /// result object. The caller reads that object with GetStringFromQueryResult and then frees
        /// it.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_ChangePassword(UIntPtr Obj, UIntPtr query_param);

        /// <summary>
        /// The export name is bound exactly as spelled, so renaming this method would break the
        /// lookup in the native library. The wrapper keeps the same spelling.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_MakeStockAccountInquriy(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryStkOrder(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryStkMatch(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryFutOrder(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryFutMatch(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryFutUncoverRT(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryMargin(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryForeignStockInventory(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryForeignStockOrder(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_QueryForeignStockFilled(UIntPtr Obj, UIntPtr query_param);

        /// <summary>
        /// The only query import with an extra argument. gzfname_prefix is passed as an ANSI string
        /// next to the parameter list.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_DownloadForeignStockProductData(UIntPtr Obj, UIntPtr query_param, [MarshalAs(UnmanagedType.LPStr)] string gzfname_prefix);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_DownloadForeignStockCurrencyData(UIntPtr Obj, UIntPtr query_param);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_DownloadForeignStockMarketData(UIntPtr Obj, UIntPtr query_param);

        /// <summary>
        /// The chart imports take just a symbol string and build no parameter list. They still
        /// return a result object that must be freed.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_GetMKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_GetWKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_GetDKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_GetAdjustedMKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_GetAdjustedWKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);

        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UIntPtr pyOrderAdapter_GetAdjustedDKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);

        #region "Event Definitions"
        /* Event - OnSpeedyConnected. */
        cbOnOrderConnected cbOnConnected = new cbOnOrderConnected(OnSpeedyConnected);
        /// <summary>
        /// Static, so the delegate in the field above can wrap it without capturing an instance.
        /// The instance is recovered from user_defined on each call instead.
        /// </summary>
        internal static void OnSpeedyConnected(IntPtr user_defined)
        {
            // The native side hands back the pointer that was passed to RegEvents; casting it back
            // to a GCHandle recovers this instance, so the handle must stay allocated for as long
            // as the native object can raise events.
            GCHandle h = (GCHandle)user_defined;
            // If the handle target were not an spdOrderAPI the cast yields null and the next line
            // throws inside a native callback.
            spdOrderAPI c = h.Target as spdOrderAPI;
            // An unassigned ev field means nobody is listening, and the native event is dropped.
            c.evOnConnected?.Invoke();
        }
        /* Event - OnSpeedyDisconnected  */
        cbOnOrderDisconnected cbOnDisconnected = new cbOnOrderDisconnected(OnSpeedyDisconnected);
        /// <summary>
        /// Follows the same routing as OnSpeedyConnected: the handle gives the instance, and the
        /// call does nothing when evOnDisconnected is null.
        /// </summary>
        internal static void OnSpeedyDisconnected(IntPtr user_defined)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnDisconnected?.Invoke();
        }
        /* Event - OnSpeedyLogonResponse */
        cbOnOrderLogonResponse cbOnLogon = new cbOnOrderLogonResponse(OnSpeedyLogonResponse);
        /// <summary>
        /// Forwards both values unchanged. The bool is already a managed bool because of the I1
        /// marshalling on the delegate.
        /// </summary>
        internal static void OnSpeedyLogonResponse(IntPtr user_defined, bool isLogonOK, string replyMsg)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnLogonResponse?.Invoke(isLogonOK, replyMsg);
        }
        /* Event - OnSpeedyReplyNewOrder */
        cbOnOrderReplyNewOrder cbOnNewOrder = new cbOnOrderReplyNewOrder(OnSpeedyReplyNewOrder);
        /// <summary>
        /// Passes all nine values through in their received order. The signature must stay in step
        /// with cbOnOrderReplyNewOrder, since the field above binds this method to that delegate
        /// type.
        /// </summary>
        internal static void OnSpeedyReplyNewOrder(IntPtr user_defined, long nid, string UDD, string Symbol, 
            double Price, string Side, int OrderQty, string OrderType, string TimeinForce, string OrderID)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnNewOrder?.Invoke(nid, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeinForce, OrderID);
        }
        /* Event - OnSpeedyReplyCancelOrder */
        cbOnOrderReplyCancelOrder cbOnCancelOrder = new cbOnOrderReplyCancelOrder(OnSpeedyReplyCancelOrder);
        /// <summary>
        /// nid has already passed through the U8 marshalling of its delegate before it reaches
        /// here. It is handed on to evOnOrderCanceled as the same long.
        /// </summary>
        internal static void OnSpeedyReplyCancelOrder(IntPtr user_defined, long nid, string UDD, string Symbol, 
            double Price, string Side, string OrderID)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnOrderCanceled?.Invoke(nid, UDD, Symbol, Price, Side, OrderID);
        }
        /* Event - OnSpeedyReplyReplaceOrder */
        cbOnOrderReplyReplaceOrder cbOnReplaceOrder = new cbOnOrderReplyReplaceOrder(OnSpeedyReplyReplaceOrder);
        /// <summary>
        /// Forwards the replace reply the same way as the new-order reply, through
        /// evOnOrderReplaced.
        /// </summary>
        internal static void OnSpeedyReplyReplaceOrder(IntPtr user_defined, long nid, string UDD, string Symbol, 
            double Price, string Side, int OrderQty, string OrderType, string TimeInForce, string OrderID)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnOrderReplaced?.Invoke(nid, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeInForce, OrderID);
        }
        /* Event - OnSpeedyRejectOrder */
        cbOnOrderRejectOrder cbOnRejectOrder = new cbOnOrderRejectOrder(OnSpeedyRejectOrder);
        /// <summary>
        /// ActionFrom is passed on untouched, so handlers must look at it to tell which kind of
        /// request failed.
        /// </summary>
        internal static void OnSpeedyRejectOrder(IntPtr user_defined, long nid, string UDD, string ActionFrom, string ErrCode, string ErrMsg)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnOrderRejected?.Invoke(nid, UDD, ActionFrom, ErrCode, ErrMsg);
        }
        /* Event - OnSpeedyOrderFill */
        cbOnOrderFill cbOnFilled = new cbOnOrderFill(OnSpeedyOrderFill);
        /// <summary>
        /// Each fill report arrives as a separate callback. ReportSeq and FillQty are forwarded as
        /// ints, and FillTime as a managed string.
        /// </summary>
        internal static void OnSpeedyOrderFill(IntPtr user_defined, long nid, string UDD, string OrderID, int ReportSeq, double FillPrice, int FillQty, string FillTime)
        {
            GCHandle h = (GCHandle)user_defined;
            spdOrderAPI c = h.Target as spdOrderAPI;
            c.evOnOrderFilled?.Invoke(nid, UDD, OrderID, ReportSeq, FillPrice, FillQty, FillTime);
        }
        #endregion

        #region "Event Callbacks"
        /// <summary>
        /// Public delegate fields that the static callbacks invoke; an event whose field is null is
        /// dropped.
        /// </summary>
        public OnOrderConnected evOnConnected;
        /// <summary>
        /// These are plain fields, not events. Assigning one with = replaces any handler already
        /// there, while += chains handlers into one multicast delegate that the callback invokes in
        /// turn.
        /// </summary>
        public OnOrderDisconnected evOnDisconnected;
        public OnOrderLogonResponse evOnLogonResponse;
        /// <summary>
        /// Receives the nid returned by the matching Send call, which lets a handler match the
        /// reply to its request.
        /// </summary>
        public OnOrderReplyNewOrder evOnNewOrder;
        public OnOrderReplyCancelOrder evOnOrderCanceled;
        public OnOrderReplyReplaceOrder evOnOrderReplaced;
        /// <summary>
        /// Receives rejects for new, cancel and replace requests alike.
        /// </summary>
        public OnOrderRejectOrder evOnOrderRejected;
        /// <summary>
        /// Can fire more than once for one nid, once for each fill report.
        /// </summary>
        public OnOrderFill evOnOrderFilled;

        #endregion

        #region "Public Method"

        /// <summary>
        /// Allocated in the constructor and passed to native code as the user pointer for every
        /// callback.
        /// </summary>
        private GCHandle self;
        /// <summary>
        /// Native adapter handle returned by pyOrderAdapter_New; every call below passes it as the
        /// first argument.
        /// </summary>
        UIntPtr orderObj = UIntPtr.Zero;
        /// <summary>
        /// Creates the native adapter and registers all eight callbacks at once; events are
        /// delivered through the ev fields.
        /// </summary>
        public spdOrderAPI()
        {
            // Runs first because RegEvents below needs the native handle.
            orderObj = pyOrderAdapter_New();
            // The handle is a normal (not pinned) GCHandle; it keeps this object alive and
            // reachable from native code through an IntPtr, even though the object itself may
            // move.
            self = GCHandle.Alloc(this);
            // Registration happens last, after both the native object and the handle exist,
            // because callbacks receive the handle and route through it; the ev fields are still
            // unassigned at this point, so the caller sets them before connecting.
            pyOrderAdapter_RegEvents(orderObj, (IntPtr)self, cbOnConnected, cbOnDisconnected, cbOnLogon, cbOnNewOrder, cbOnCancelOrder, cbOnReplaceOrder, cbOnRejectOrder, cbOnFilled);
        }
        /// <summary>
        /// Deletes the native adapter and frees the handle, so this object can be collected; no
        /// other call may follow.
        /// </summary>
        public void Dispose()
        {
            // Free clears IsAllocated, so a second Dispose returns here and the native object is
            // not deleted twice.
            if (!self.IsAllocated) return;
            // The native object is deleted before the handle is freed, so the handle it was given
            // stays valid for as long as that object exists.
            pyOrderAdapter_Delete(orderObj);
            // Zeroing the field means any later call passes a zero handle instead of the deleted
            // pointer.
            orderObj = UIntPtr.Zero;
            // After this the instance is no longer held by the handle and can be collected once no
            // managed references remain.
            self.Free();
        }
        /// <summary>
        /// Forwards the three strings unchanged and returns the native result.
        /// </summary>
        public bool EnableMEGACA(string pfx_path, string pfx_id, string pfx_pwd)
        {
            return pyOrderAdapter_EnableMegaCA(orderObj, pfx_path, pfx_id, pfx_pwd);
        }
        /// <summary>
        /// Asks the native object on each call. Nothing is cached on the managed side.
        /// </summary>
        public bool IsConnected()
        {
            return pyOrderAdapter_IsConnected(orderObj);
        }
        /// <summary>
        /// Connection status is reported through evOnConnected and evOnDisconnected callbacks
        /// rather than by a return value.
        /// </summary>
        public void Connect(string IP, int Port, int TimeoutSec)
        {
            pyOrderAdapter_Connect(orderObj, IP, Port, TimeoutSec);
        }
        /// <summary>
        /// Returns whether the request was sent; the actual logon result arrives later through
        /// evOnLogonResponse.
        /// </summary>
        public bool LogonProxy(string ID, string Password, string Account)
        {
            return pyOrderAdapter_LogonProxy(orderObj, ID, Password, Account);
        }
        /// <summary>
        /// Returns the native result directly. Like every wrapper here, it does no managed check on
        /// its arguments.
        /// </summary>
        public bool SetAccount(string Exchange, string BrokerID, string Account)
        {
            return pyOrderAdapter_SetAccount(orderObj, Exchange, BrokerID, Account);
        }
        /// <summary>
        /// Leaves orderObj and the registered callbacks in place; only Dispose releases them.
        /// </summary>
        public void Disconnect()
        {
            pyOrderAdapter_Disconnect(orderObj);
        }
        /// <summary>
        /// Returns the native request id; the same value comes back as nid in the reply, reject and
        /// fill callbacks so the caller can match them.
        /// </summary>
        public long SendNewOrderEx(string Market, string UDD, string Symbol, double Price, string Side, int OrderQty, string OrderType, string TimeInForce,
            string TradingSession, string PositionEffect, string TWSEOrdType)
        {
            return pyOrderAdapter_SendNewOrderEx(orderObj, Market, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeInForce, TradingSession, PositionEffect, TWSEOrdType);
        }
        /// <summary>
        /// Market is passed into the native Exchange slot. StopPrice and the Currency and ExecInst
        /// strings go straight through after the other order fields.
        /// </summary>
        public long SendNewForeignOrder(string Market, string UDD, string Symbol, double Price, double StopPrice, string Side, int OrderQty, string OrderType, string TimeInForce, string Currency, string ExecInst)
        {
            return pyOrderAdapter_SendNewForeignOrder(orderObj, Market, UDD, Symbol, Price, StopPrice, Side, OrderQty, OrderType, TimeInForce, Currency, ExecInst);
        }
        /// <summary>
        /// Keeps the native parameter order exactly, including PriceBase between StopPrice and
        /// Side.
        /// </summary>
        public long SendNewForeignFOrder(string Exchange, string UDD, string Symbol, string MaturityMonthYear, double Price, double StopPrice, int PriceBase, string Side, int OrderQty, string OrderType, string PositionEffect)
        {
            return pyOrderAdapter_SendNewForeignFOrder(orderObj, Exchange, UDD, Symbol, MaturityMonthYear, Price, StopPrice, PriceBase, Side, OrderQty, OrderType, PositionEffect);
        }
        /// <summary>
        /// OrderID is declared as String, which is the same type as string. Price comes before Side
        /// and OrderID, as in the import.
        /// </summary>
        public long SendCancelOrderEx(string Market, string UDD, string Symbol, double Price, string Side, String OrderID, string TradingSession, string TWSEOrdType)
        {
            return pyOrderAdapter_SendCancelOrderEx(orderObj, Market, UDD, Symbol, Price, Side, OrderID, TradingSession, TWSEOrdType);
        }
        /// <summary>
        /// Returns the native request id, like the other send methods.
        /// </summary>
        public long SendCancelForeignOrder(string Exchange, string UDD, string Symbol, string Side, string OrderID)
        {
            return pyOrderAdapter_SendCancelForeignOrder(orderObj, Exchange, UDD, Symbol, Side, OrderID);
        }
        /// <summary>
        /// Keeps OrderID ahead of UDD to match the import. Swapping the two at a call site would
        /// still compile, because both are strings.
        /// </summary>
        public long SendCancelForeignFOrder(string Exchange, string OrderID, string UDD)
        {
            return pyOrderAdapter_SendCancelForeignFOrder(orderObj, Exchange, OrderID, UDD);
        }
        /// <summary>
        /// OrderID sits between Symbol and MaturityMonthYear. This is the parameter order the
        /// import expects.
        /// </summary>
        public long SendReplaceForeignFOrder(string Exchange, string UDD, string Symbol, string OrderID, string MaturityMonthYear, double Price, double StopPrice, int PriceBase, string Side, int OrderQty, string OrderType)
        {
            return pyOrderAdapter_SendReplaceForeignFOrder( orderObj, Exchange, UDD, Symbol, OrderID, MaturityMonthYear, Price, StopPrice, PriceBase, Side, OrderQty, OrderType);
        }
        /// <summary>
        /// OrderID and Side precede Price here. A caller copying the argument order of
        /// SendNewOrderEx would still compile, but its values would land in the wrong slots.
        /// </summary>
        public long SendReplaceOrderEx(string Market, string UDD, string Symbol, string OrderID, string Side, double Price, int OrderQty, string OrderType, string TimeInForce, string TradingSession, string TWSEOrdType)
        {
            return pyOrderAdapter_SendReplaceOrderEx( orderObj, Market, UDD, Symbol, OrderID, Side, Price, OrderQty, OrderType, TimeInForce, TradingSession, TWSEOrdType);
        }       
        /// <summary>
        /// Copies the native message into a managed string as ANSI; a null native pointer yields
        /// null.
        /// </summary>
        public string GetLastErrorMsg()
        {
            return Marshal.PtrToStringAnsi(pyOrderAdapter_GetLastErrorMessage(orderObj));
        }

        /* 
         * change login password
         */
        public string ChangePassword(Dictionary<string, string> query_param)
        {
            // Each query builds a native parameter list from the dictionary; an empty dictionary
            // sends a request with no parameters.
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                // Each entry becomes one native call, so a dictionary with two entries makes two
                // AddQueryParam calls before the request runs. A null value is marshalled as a
                // null pointer, and a null dictionary throws at the foreach.
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // The result is a native object that must be released with FreeQueryResult after its
            // text is copied.
            UIntPtr query_result = pyOrderAdapter_ChangePassword(orderObj, p_query_param);

            // The text is copied into a managed string before both native objects are freed,
            // because the pointer from GetStringFromQueryResult is no longer valid after
            // FreeQueryResult.
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            // If any native call above throws, neither native object is freed, since there is no
            // try/finally.
            pyOrderAdapter_FreeQueryParam(p_query_param);
            // The parameter list is freed first and the result second; both run only after the
            // text has been copied.
            pyOrderAdapter_FreeQueryResult(query_result);

            // PtrToStringAnsi returns null for a null pointer, so this can be null if the native
            // side gives no text.
            return result;
        }

        /* 
         * stock account inquiry
         */
        public string MakeStockAccountInquriy(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // The same create, fill, query, copy and free sequence as ChangePassword. Only the
            // native query function differs.
            UIntPtr query_result = pyOrderAdapter_MakeStockAccountInquriy(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query unfinished/finished orders in TW
         */
        public string QueryStkOrder(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Follows the same steps. The dictionary contents are sent as given, with no keys
            // added or checked here.
            UIntPtr query_result = pyOrderAdapter_QueryStkOrder(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query TW filled orders
         */
        public string QueryStkMatch(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Follows the same pattern. The result is whatever text the native result holds,
            // copied with encoding selector 0.
            UIntPtr query_result = pyOrderAdapter_QueryStkMatch(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query futures unfinished/finished orders
         */
        public string QueryFutOrder(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence; both native objects are freed before returning.
            UIntPtr query_result = pyOrderAdapter_QueryFutOrder(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query futures filled orders
         */
        public string QueryFutMatch(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence as the other queries, with the futures match export.
            UIntPtr query_result = pyOrderAdapter_QueryFutMatch(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query futures un-settled information
         */
        public string QueryFutUncoverRT(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence; the text is copied before FreeQueryResult runs.
            UIntPtr query_result = pyOrderAdapter_QueryFutUncoverRT(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query futures margin information
         */
        public string QueryMargin(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence as the other queries.
            UIntPtr query_result = pyOrderAdapter_QueryMargin(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query foreign stock holded inventory
         */
        public string QueryForeignStockInventory(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence, using the foreign stock inventory export.
            UIntPtr query_result = pyOrderAdapter_QueryForeignStockInventory(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query foreign stock orders in un-filled/filled status
         */
        public string QueryForeignStockOrder(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence; an empty dictionary sends the request with no parameters.
            UIntPtr query_result = pyOrderAdapter_QueryForeignStockOrder(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * query foreign stock orders in filled status
         */
        public string QueryForeignStockFilled(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence, using the foreign stock filled export.
            UIntPtr query_result = pyOrderAdapter_QueryForeignStockFilled(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * download foreign stock product data
         */
        public string DownloadForeignStockProductData(Dictionary<string, string> query_param, String gzfname_prefix)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // The only wrapper that passes an extra argument. gzfname_prefix goes to the native
            // call as given, while the parameter list is built and freed as in the queries.
            UIntPtr query_result = pyOrderAdapter_DownloadForeignStockProductData(orderObj, p_query_param, gzfname_prefix);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * download foreign stock currency data
         */
        public string DownloadForeignStockCurrencyData(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence as the queries; no extra argument.
            UIntPtr query_result = pyOrderAdapter_DownloadForeignStockCurrencyData(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * download foreign stock market data
         */
        public string DownloadForeignStockMarketData(Dictionary<string, string> query_param)
        {
            UIntPtr p_query_param = pyOrderAdapter_CreateQueryParam();
            foreach (KeyValuePair<string, string> pair in query_param)
            {
                pyOrderAdapter_AddQueryParam(p_query_param, pair.Key, pair.Value);
            }

            // Same sequence; the returned text is read with selector 0, like the other
            // dictionary-based requests.
            UIntPtr query_result = pyOrderAdapter_DownloadForeignStockMarketData(orderObj, p_query_param);

            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 0));
            pyOrderAdapter_FreeQueryParam(p_query_param);
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * output MK K-Chart data
         */
        public string GetMKChartData(string symbol)
        {
            // Chart calls take only a symbol and create no parameter list, so only the result
            // needs freeing.
            UIntPtr query_result = pyOrderAdapter_GetMKChartData(orderObj, symbol);
            // Reads the chart text with encoding selector 1, unlike the account queries, which use
            // 0.
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 1));
            // Only the result is freed here, because no parameter list was created.
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * output WK K-Chart data
         */
        public string GetWKChartData(string symbol)
        {
            // Same steps as GetMKChartData, with selector 1 and a single free.
            UIntPtr query_result = pyOrderAdapter_GetWKChartData(orderObj, symbol);
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 1));
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * output DK K-Chart data
         */
        public string GetDKChartData(string symbol)
        {
            // Same steps; symbol is passed as an ANSI string.
            UIntPtr query_result = pyOrderAdapter_GetDKChartData(orderObj, symbol);
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 1));
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * output adjusted MK K-Chart data
         */
        public string GetAdjustedMKChartData(string symbol)
        {
            // Uses the adjusted export but otherwise has the same steps as the plain chart calls.
            UIntPtr query_result = pyOrderAdapter_GetAdjustedMKChartData(orderObj, symbol);
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 1));
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * output adjusted WK K-Chart data
         */
        public string GetAdjustedWKChartData(string symbol)
        {
            // Same steps as the other chart calls.
            UIntPtr query_result = pyOrderAdapter_GetAdjustedWKChartData(orderObj, symbol);
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 1));
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }

        /* 
         * output adjusted DK K-Chart data
         */
        public string GetAdjustedDKChartData(string symbol)
        {
            // Same steps: read with selector 1, free the result, return the copy.
            UIntPtr query_result = pyOrderAdapter_GetAdjustedDKChartData(orderObj, symbol);
            String result = Marshal.PtrToStringAnsi(pyOrderAdapter_GetStringFromQueryResult(query_result, 1));
            pyOrderAdapter_FreeQueryResult(query_result);

            return result;
        }
        #endregion
    }
}

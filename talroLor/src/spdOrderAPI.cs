/*
 * Wraps a native order adapter, reached through P/Invoke, in a disposable managed object. The
 * constructor creates the native adapter, allocates a GCHandle to this object and registers eight
 * static cdecl callbacks with that handle as user data. Each callback turns the handle back into
 * the instance and forwards its arguments to the matching public delegate field. Order, cancel and
 * replace calls pass straight through and return the native Int64 unchanged. Query, download and
 * chart calls read one string from a native result and then free the native objects they made.
 * Dispose deletes the adapter and frees the handle; the orderObj pointer is shared by every call
 * in between.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace talroLor
{
	/// <summary>
	/// Owns one native adapter pointer and one GCHandle to itself. Both live from the constructor
	/// until Dispose, and every public method hands the same orderObj pointer to the native side.
	/// </summary>
	public class spdOrderAPI : IDisposable
	{
		/// <summary>
		/// A normal, not pinned, handle to this instance. Its IntPtr form is the user_defined value
		/// that native code passes back to each static callback, which is how a static method finds
		/// the right instance. While allocated, it also keeps this object, and so its delegate
		/// fields, from being collected.
		/// </summary>
		private GCHandle self;

		/// <summary>
		/// The eight delegate types describe the native callback signatures. Cdecl must match how
		/// the library calls them. Each takes user_defined first so the static handlers can recover
		/// their instance.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderConnected(IntPtr user_defined);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderDisconnected(IntPtr user_defined);
		/// <summary>
		/// LPStr arguments are marshalled from native null-terminated ANSI text into new managed
		/// strings for the duration of the call, so handlers may keep them after returning. I8 and
		/// I4 fix the integer widths at 64 and 32 bits.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderFill(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] Int64 nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string OrderID, [MarshalAs(UnmanagedType.I4)] int ReportSeq, Double FillPrice, [MarshalAs(UnmanagedType.I4)] int FillQty, [MarshalAs(UnmanagedType.LPStr)] string FillTime);
		/// <summary>
		/// isLogonOK is marshalled as a single byte (I1), not the default four-byte Win32 BOOL, so
		/// the native side must pass a one-byte boolean.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderLogonResponse(IntPtr user_defined, [MarshalAs(UnmanagedType.I1)]bool isLogonOK, [MarshalAs(UnmanagedType.LPStr)]string replyMsg);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderRejectOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] Int64 nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string ActionFrom, [MarshalAs(UnmanagedType.LPStr)] string ErrCode, [MarshalAs(UnmanagedType.LPStr)] string ErrMsg);
		/// <summary>
		/// The cancel reply carries symbol, price, side and order ID but no quantity, order type or
		/// time in force, unlike the new and replace replies.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderReplyCancelOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.U8)] Int64 nid, [MarshalAs(UnmanagedType.LPStr)] string UDD,
			[MarshalAs(UnmanagedType.LPStr)] string Symbol, double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.LPStr)] string OrderID);
		/// <summary>
		/// New-order and replace replies share one argument layout: price, then side, quantity,
		/// order type, time in force and finally the order ID.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderReplyNewOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] Int64 nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol,
			double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.I4)] int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeinForce, [MarshalAs(UnmanagedType.LPStr)] string OrderID);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void cbOnOrderReplyReplaceOrder(IntPtr user_defined, [MarshalAs(UnmanagedType.I8)] Int64 nid, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol,
			double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.I4)] int OrderQty, [MarshalAs(UnmanagedType.LPStr)] string OrderType, [MarshalAs(UnmanagedType.LPStr)] string TimeInForce, [MarshalAs(UnmanagedType.LPStr)] string OrderID);

		//---- order API ----
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_New();
		/// <summary>
		/// Releases the native adapter. Dispose is its only caller and zeroes orderObj right after.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_Delete(UIntPtr obj);
		/// <summary>
		/// Booleans returned here and in the other imports are marked I1, so each is read as one
		/// byte.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal extern static bool pyOrderAdapter_IsConnected(UIntPtr obj);
		/// <summary>
		/// Returns nothing, so the wrapper surfaces no error from the connect attempt. Callers can
		/// check IsConnected afterwards or handle evOnConnected.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_Connect(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string IP, int Port, int TimeoutSec);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal extern static bool pyOrderAdapter_LogonProxy(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string ID, [MarshalAs(UnmanagedType.LPStr)] string Password, [MarshalAs(UnmanagedType.LPStr)] string Account);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal extern static bool pyOrderAdapter_SetAccount(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string BrokerID, [MarshalAs(UnmanagedType.LPStr)] string Account);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_Disconnect(UIntPtr obj);
		/// <summary>
		/// Every Send import returns a 64-bit value, and the public wrappers pass it back
		/// unchanged. The parameter order here is the order the public wrapper uses.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendNewOrderEx(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Market, [MarshalAs(UnmanagedType.LPStr)] string UDD,
			[MarshalAs(UnmanagedType.LPStr)] string Symbol, Double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty,
			[MarshalAs(UnmanagedType.LPStr)] string OrderType,
			[MarshalAs(UnmanagedType.LPStr)] string TimeInForce,
			[MarshalAs(UnmanagedType.LPStr)] string TradingSession,
			[MarshalAs(UnmanagedType.LPStr)] string PositionEffect,
			[MarshalAs(UnmanagedType.LPStr)] string TWSEOrdType
			);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendNewForeignOrder(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD,
			[MarshalAs(UnmanagedType.LPStr)] string Symbol, Double Price, Double StopPrice, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty,
			[MarshalAs(UnmanagedType.LPStr)] string OrderType,
			[MarshalAs(UnmanagedType.LPStr)] string TimeInForce,
			[MarshalAs(UnmanagedType.LPStr)] string Currency,
			[MarshalAs(UnmanagedType.LPStr)] string ExecInst);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendNewForeignFOrder(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD,
			[MarshalAs(UnmanagedType.LPStr)] string Symbol, [MarshalAs(UnmanagedType.LPStr)] string SymbolMaturityMonthYear,
			Double Price, Double StopPrice, int PriceBase, [MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty,
			[MarshalAs(UnmanagedType.LPStr)] string OrderType,
			[MarshalAs(UnmanagedType.LPStr)] string PositionEffect);
		/// <summary>
		/// Cancel needs the original order's symbol, price, side and order ID, plus the trading
		/// session and order-type strings used when placing it.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendCancelOrderEx(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Market, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol,
			Double Price, [MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.LPStr)] string OrderID,
			[MarshalAs(UnmanagedType.LPStr)] string TradingSession,
			[MarshalAs(UnmanagedType.LPStr)] string TWSEOrdType
			);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendCancelForeignOrder(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD, [MarshalAs(UnmanagedType.LPStr)] string Symbol,
			[MarshalAs(UnmanagedType.LPStr)] string Side, [MarshalAs(UnmanagedType.LPStr)] string OrderID);

		/// <summary>
		/// The argument order here is Exchange, OrderID, UDD. The other send imports take UDD right
		/// after the market or exchange, and the public wrapper keeps this differing order.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendCancelForeignFOrder(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange,
			[MarshalAs(UnmanagedType.LPStr)] string OrderID, [MarshalAs(UnmanagedType.LPStr)] string UDD
			);
		/// <summary>
		/// Replace takes OrderID and Side before Price, while new-order takes Price before Side.
		/// Several neighbouring parameters are strings, so swapping them still compiles.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendReplaceOrderEx(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Market, [MarshalAs(UnmanagedType.LPStr)] string UDD,
			[MarshalAs(UnmanagedType.LPStr)] string Symbol, [MarshalAs(UnmanagedType.LPStr)] string OrderID,
			[MarshalAs(UnmanagedType.LPStr)] string Side, Double Price, int OrderQty,
			[MarshalAs(UnmanagedType.LPStr)] string OrderType,
			[MarshalAs(UnmanagedType.LPStr)] string TimeInForce,
			[MarshalAs(UnmanagedType.LPStr)] string TradingSession,
			[MarshalAs(UnmanagedType.LPStr)] string TWSEOrdType
			);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static Int64 pyOrderAdapter_SendReplaceForeignFOrder(
			UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string Exchange, [MarshalAs(UnmanagedType.LPStr)] string UDD,
			[MarshalAs(UnmanagedType.LPStr)] string Symbol, [MarshalAs(UnmanagedType.LPStr)] string OrderID,
			[MarshalAs(UnmanagedType.LPStr)] string MaturityMonthYear, Double Price, Double StopPrice, int PriceBase,
			[MarshalAs(UnmanagedType.LPStr)] string Side, int OrderQty,
			[MarshalAs(UnmanagedType.LPStr)] string OrderType
			);
		/// <summary>
		/// The user_defined pointer is stored natively and handed back unchanged in every callback.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_RegEvents(
			UIntPtr Obj, IntPtr user_defined,
			cbOnOrderConnected PtrOnConnected,
			cbOnOrderDisconnected PtrOnDisconnected,
			cbOnOrderLogonResponse PtrOnLogonResponse,
			cbOnOrderReplyNewOrder PtrOnReplyNewOrder,
			cbOnOrderReplyCancelOrder PtrOnReplyCancelOrder,
			cbOnOrderReplyReplaceOrder PtrOnReplyReplaceOrder,
			cbOnOrderRejectOrder PtrOnRejectOrder,
			cbOnOrderFill PtrOnFill
		);

		/// <summary>
		/// Returns a pointer to native text. GetLastErrorMsg copies it into a managed string and
		/// does not free it.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static IntPtr pyOrderAdapter_GetLastErrorMessage(UIntPtr Obj);

		/// <summary>
		/// Takes a pfx file path, id and password and returns a one-byte success flag.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal extern static bool pyOrderAdapter_EnableMegaCA(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string pfx_path, [MarshalAs(UnmanagedType.LPStr)] string pfx_id, [MarshalAs(UnmanagedType.LPStr)] string pfx_pwd);

		
		/// <summary>
		/// Parameter bags and query results are native objects. The wrappers below pair each
		/// CreateQueryParam with FreeQueryParam, and each query call's result with FreeQueryResult.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_CreateQueryParam();
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_FreeQueryParam(UIntPtr obj);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_AddQueryParam(UIntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string value);
		/// <summary>
		/// The int argument selects how the native result is turned into a string. Query and
		/// download wrappers pass 0; chart wrappers pass 1.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static IntPtr pyOrderAdapter_GetStringFromQueryResult(UIntPtr obj, int encoding);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static void pyOrderAdapter_FreeQueryResult(UIntPtr obj);
		/// <summary>
		/// Each query and download import takes the adapter and a parameter bag and returns a
		/// native result handle, which is read with GetStringFromQueryResult.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_ChangePassword(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_MakeStockAccountInquriy(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryStkOrder(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryStkMatch(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryFutOrder(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryFutMatch(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryFutUncoverRT(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryMargin(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryForeignStockInventory(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryForeignStockOrder(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_QueryForeignStockFilled(UIntPtr Obj, UIntPtr query_param);
		/// <summary>
		/// This is the only download that takes an extra argument: a file name prefix passed as
		/// ANSI text.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_DownloadForeignStockProductData(UIntPtr Obj, UIntPtr query_param, [MarshalAs(UnmanagedType.LPStr)] string gzfname_prefix);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_DownloadForeignStockCurrencyData(UIntPtr Obj, UIntPtr query_param);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_DownloadForeignStockMarketData(UIntPtr Obj, UIntPtr query_param);

		/// <summary>
		/// Chart imports take a symbol string directly instead of a parameter bag, and return a
		/// result handle like the queries.
		/// </summary>
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_GetMKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_GetWKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_GetDKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_GetAdjustedMKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_GetAdjustedWKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);
		[DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal extern static UIntPtr pyOrderAdapter_GetAdjustedDKChartData(UIntPtr Obj, [MarshalAs(UnmanagedType.LPStr)] string symbol);
		
		/// <summary>
		/// Each static callback casts user_defined back to a GCHandle and reads its Target. This
		/// works only while the handle allocated in the constructor is still allocated, which
		/// Dispose preserves by deleting the native adapter before freeing it.
		/// </summary>
		internal static void OnSpeedyConnected(IntPtr user_defined)
		{
			GCHandle gc = (GCHandle)user_defined;
			// Target is always this instance, because the constructor allocates the handle on
			// this, so the as cast yields the owning spdOrderAPI.
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// The ?. operator drops the notification when no handler is assigned. Any handler runs
			// synchronously inside the native call, so native code waits until it returns.
			self.evOnConnected?.Invoke();
		}
		internal static void OnSpeedyDisconnected(IntPtr user_defined)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// Same lookup as the connected callback; the disconnect notice carries nothing beyond
			// the user data.
			self.evOnDisconnected?.Invoke();
		}
		internal static void OnSpeedyLogonResponse(IntPtr user_defined, bool isLogonOK, string replyMsg)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// The logon flag and the reply message are forwarded unchanged.
			self.evOnLogonResponse?.Invoke(isLogonOK, replyMsg);
		}
		internal static void OnSpeedyReplyNewOrder(IntPtr user_defined, Int64 nid, string UDD, string Symbol, double Price, string Side, int OrderQty, string OrderType, string TimeinForce, string OrderID)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// Forwards all nine reply fields in the native order, so a handler receives price
			// before side, as in the delegate signature.
			self.evOnNewOrder?.Invoke(nid, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeinForce, OrderID);
		}
		internal static void OnSpeedyReplyCancelOrder(IntPtr user_defined, Int64 nid, string UDD, string Symbol, double Price, string Side, string OrderID)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// Forwards the cancel reply as received; there is no quantity to pass on.
			self.evOnOrderCanceled?.Invoke(nid, UDD, Symbol, Price, Side, OrderID);
		}
		internal static void OnSpeedyReplyReplaceOrder(IntPtr user_defined, Int64 nid, string UDD, string Symbol, double Price, string Side, int OrderQty, string OrderType, string TimeInForce, string OrderID)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// Same field layout as the new-order reply, forwarded to evOnOrderReplaced.
			self.evOnOrderReplaced?.Invoke(nid, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeInForce, OrderID);
		}
		internal static void OnSpeedyRejectOrder(IntPtr user_defined, Int64 nid, string UDD, string ActionFrom, string ErrCode, string ErrMsg)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// ActionFrom, ErrCode and ErrMsg reach the handler as the native side sent them; this
			// layer does not interpret the error code.
			self.evOnOrderRejected?.Invoke(nid, UDD, ActionFrom, ErrCode, ErrMsg);
		}
		internal static void OnSpeedyOrderFill(IntPtr user_defined, Int64 nid, string UDD, string OrderID, int ReportSeq, double FillPrice, int FillQty, string FillTime)
		{
			GCHandle gc = (GCHandle)user_defined;
			spdOrderAPI self = gc.Target as spdOrderAPI;
			// ReportSeq, FillPrice, FillQty and FillTime are forwarded as received. This layer
			// does no de-duplication or reordering by ReportSeq.
			self.evOnOrderFilled?.Invoke(nid, UDD, OrderID, ReportSeq, FillPrice, FillQty, FillTime);
		}

		
		/// <summary>
		/// These are public delegate fields, not events, so any caller can replace or clear them. A
		/// callback reads the field at the moment it fires, so a change applies to the next native
		/// notification; += combines handlers.
		/// </summary>
		public OnOrderConnected evOnConnected = null;
		public OnOrderDisconnected evOnDisconnected = null;
		public OnOrderLogonResponse evOnLogonResponse = null;
		public OnOrderReplyNewOrder evOnNewOrder = null;
		public OnOrderReplyCancelOrder evOnOrderCanceled = null;
		public OnOrderReplyReplaceOrder evOnOrderReplaced = null;
		public OnOrderRejectOrder evOnOrderRejected = null;
		public OnOrderFill evOnOrderFilled = null;

		/// <summary>
		/// Each native callback is held in an instance field so the delegate stays reachable as
		/// long as this object does. Native code keeps only a function pointer, and a collected
		/// delegate would leave that pointer dangling. The self handle keeps the object, and so
		/// these fields, alive until Dispose.
		/// </summary>
		private cbOnOrderConnected cbOnConnected = new cbOnOrderConnected(OnSpeedyConnected);
		private cbOnOrderDisconnected cbOnDisconnected = new cbOnOrderDisconnected(OnSpeedyDisconnected);
		private cbOnOrderLogonResponse cbOnLogon = new cbOnOrderLogonResponse(OnSpeedyLogonResponse);
		private cbOnOrderReplyNewOrder cbOnNewOrder = new cbOnOrderReplyNewOrder(OnSpeedyReplyNewOrder);
		private cbOnOrderReplyCancelOrder cbOnCancelOrder = new cbOnOrderReplyCancelOrder(OnSpeedyReplyCancelOrder);
		private cbOnOrderReplyReplaceOrder cbOnReplaceOrder = new cbOnOrderReplyReplaceOrder(OnSpeedyReplyReplaceOrder);
		private cbOnOrderRejectOrder cbOnRejectOrder = new cbOnOrderRejectOrder(OnSpeedyRejectOrder);
		private cbOnOrderFill cbOnFilled = new cbOnOrderFill(OnSpeedyOrderFill);

		/// <summary>
		/// Zero until the constructor runs and again after Dispose. Every public method forwards it
		/// as it stands.
		/// </summary>
		private UIntPtr orderObj = UIntPtr.Zero;

		public spdOrderAPI()
		{
			// The adapter must exist before RegEvents, which registers the callbacks against it.
			orderObj = pyOrderAdapter_New();
			// The handle is allocated before registration because its IntPtr form is the user data
			// that native code will return to the callbacks.
			self = GCHandle.Alloc(this);

			// Passes the delegate fields rather than fresh delegates, so the function pointers
			// given to native code come from objects this instance keeps alive.
			pyOrderAdapter_RegEvents(orderObj, (IntPtr)self, cbOnConnected, cbOnDisconnected, cbOnLogon, cbOnNewOrder, cbOnCancelOrder, cbOnReplaceOrder, cbOnRejectOrder, cbOnFilled);
		}

		/// <summary>
		/// Deletes the native adapter and frees the handle, so this object can be collected. No
		/// other call may follow.
		/// </summary>
		public void Dispose()
		{
			// IsAllocated turns a second Dispose into a no-op, because Free has already cleared
			// the handle after the first call.
			if (!self.IsAllocated) return;
			// The adapter is deleted before the handle is freed, so the user data stored natively
			// stays valid for as long as the adapter exists.
			pyOrderAdapter_Delete(orderObj);
			orderObj = UIntPtr.Zero;
			// Freeing the handle removes the root held on this object's behalf, so the object and
			// its callback delegates can then be collected.
			self.Free();
		}

		/// <summary>
		/// Copies the adapter's last error text into a managed string. PtrToStringAnsi returns null
		/// for a zero pointer and otherwise reads up to the terminating null.
		/// </summary>
		public string GetLastErrorMsg()
		{
			return Marshal.PtrToStringAnsi(pyOrderAdapter_GetLastErrorMessage(orderObj));
		}



		/// <summary>
		/// Forwards the pfx path, id and password and returns the native one-byte result.
		/// </summary>
		public bool EnableMEGACA(string pfx_path, string pfx_id, string pfx_pwd)
		{
			return pyOrderAdapter_EnableMegaCA(orderObj, pfx_path, pfx_id, pfx_pwd);
		}




		public bool IsConnected()
		{
			// Asks the native adapter directly; this class keeps no connection state of its own.
			return pyOrderAdapter_IsConnected(orderObj);
		}
		public void Connect(string IP, int Port, int TimeoutSec)
		{
			// IP is sent as ANSI text; Port and TimeoutSec are passed as 32-bit ints without
			// checks.
			pyOrderAdapter_Connect(orderObj, IP, Port, TimeoutSec);
		}
		public bool LogonProxy(string ID, string Password, string Account)
		{
			// Returns the native one-byte result. Any logon callback the adapter fires reaches
			// evOnLogonResponse separately.
			return pyOrderAdapter_LogonProxy(orderObj, ID, Password, Account);
		}
		public bool SetAccount(string Exchange, string BrokerID, string Account)
		{
			// Passes exchange, broker ID and account through and returns the native flag.
			return pyOrderAdapter_SetAccount(orderObj, Exchange, BrokerID, Account);
		}
		public void Disconnect()
		{
			// Only asks the native adapter to disconnect. The adapter and handle stay alive, so
			// Connect may be called again before Dispose.
			pyOrderAdapter_Disconnect(orderObj);
		}

		/// <summary>
		/// The send wrappers add only orderObj: there are no argument checks, and the native Int64
		/// is returned as is. The argument order matches the import one for one.
		/// </summary>
		public Int64 SendNewOrderEx(string Market, string UDD, string Symbol, double Price, string Side, int OrderQty,
			string OrderType,
			string TimeInForce,
			string TradingSession, string PositionEffect, string TWSEOrdType)
		{
			return pyOrderAdapter_SendNewOrderEx(orderObj, Market, UDD, Symbol, Price, Side, OrderQty,
				OrderType, TimeInForce, TradingSession, PositionEffect, TWSEOrdType);
				
		}

		/// <summary>
		/// The Market parameter is passed in the import's Exchange position; all other arguments
		/// keep their order.
		/// </summary>
		public Int64 SendNewForeignOrder(string Market, string UDD, string Symbol, double Price, double StopPrice, string Side, int OrderQty,
			string OrderType,
			string TimeInForce,
			string Currency,
			string ExecInst)
		{
			return pyOrderAdapter_SendNewForeignOrder(orderObj, Market, UDD, Symbol, Price, StopPrice, Side, OrderQty,
				OrderType, TimeInForce, Currency, ExecInst);
		}
		/// <summary>
		/// MaturityMonthYear fills the import's SymbolMaturityMonthYear slot. PriceBase is an int
		/// passed unchanged alongside Price and StopPrice.
		/// </summary>
		public Int64 SendNewForeignFOrder(string Exchange, string UDD,
			string Symbol, string MaturityMonthYear,
			double Price, double StopPrice, int PriceBase, string Side, int OrderQty,
			string OrderType,
			string PositionEffect)
		{
			return pyOrderAdapter_SendNewForeignFOrder(orderObj, Exchange, UDD,
				Symbol, MaturityMonthYear,
				Price, StopPrice, PriceBase, Side, OrderQty,
				OrderType, PositionEffect);
		}

		/// <summary>
		/// Argument order matches the cancel import. The wrapper adds only orderObj.
		/// </summary>
		public Int64 SendCancelOrderEx(string Market, string UDD, string Symbol, double Price, string Side, string OrderID, string TradingSession, string TWSEOrdType)
		{
			return pyOrderAdapter_SendCancelOrderEx(orderObj, Market, UDD, Symbol, Price, Side, OrderID, TradingSession, TWSEOrdType);
		}
		public Int64 SendCancelForeignOrder(string Exchange, string UDD, string Symbol, string Side, string OrderID)
		{
			// Foreign cancel takes no price, trading session or order-type strings; only exchange,
			// UDD, symbol, side and order ID.
			return pyOrderAdapter_SendCancelForeignOrder(orderObj, Exchange, UDD, Symbol, Side, OrderID);
		}

		/// <summary>
		/// OrderID comes before UDD here, the reverse of the other send wrappers, so a positional
		/// call must follow this order.
		/// </summary>
		public Int64 SendCancelForeignFOrder(string Exchange, string OrderID, string UDD)
		{
			return pyOrderAdapter_SendCancelForeignFOrder(orderObj, Exchange, OrderID, UDD);
		}

		public Int64 SendReplaceForeignFOrder(string Exchange, string UDD, string Symbol, string OrderID,
			string MaturityMonthYear,
			double Price, double StopPrice, int PriceBase, string Side, int OrderQty, string OrderType)
		{
			// Same shape as the new foreign futures order, with OrderID inserted after Symbol and
			// no PositionEffect.
			return pyOrderAdapter_SendReplaceForeignFOrder(orderObj, Exchange, UDD, Symbol, OrderID,
				MaturityMonthYear, Price, StopPrice, PriceBase, Side, OrderQty, OrderType);
		}
		
		/// <summary>
		/// Side comes before Price here, unlike SendNewOrderEx. Symbol, OrderID and Side are
		/// adjacent strings, so a swap would still compile.
		/// </summary>
		public Int64 SendReplaceOrderEx(string Market, string UDD, string Symbol, string OrderID,
			string Side, double Price, int OrderQty,
			string OrderType, string TimeInForce,
			string TradingSession,
			string TWSEOrdType)
		{
			return pyOrderAdapter_SendReplaceOrderEx(orderObj, Market, UDD, Symbol, OrderID, Side, Price, OrderQty,
				OrderType, TimeInForce, TradingSession, TWSEOrdType);
		}

		/// <summary>
		/// Each query wrapper follows the same steps: create a bag, copy every dictionary entry
		/// into it, run the query, copy the result string, then free the bag and the result. An
		/// empty dictionary sends an empty bag; keys are unique, and entries are added in
		/// enumeration order.
		/// </summary>
		public string ChangePassword(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_ChangePassword(orderObj, qp);

			// resp is a native pointer, so the text is copied into a managed string before the
			// result is freed. When resp is zero, the method returns null.
			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			// Both native objects are released only after the copy: the bag first, then the
			// result.
			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same create, fill, query, copy and free sequence as ChangePassword; only the native
		/// query differs.
		/// </summary>
		public string MakeStockAccountInquriy(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_MakeStockAccountInquriy(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence; the bag's entries are passed to the stock order query.
		/// </summary>
		public string QueryStkOrder(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryStkOrder(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, sent to the stock match query.
		/// </summary>
		public string QueryStkMatch(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryStkMatch(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, sent to the futures order query.
		/// </summary>
		public string QueryFutOrder(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryFutOrder(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, sent to the futures match query.
		/// </summary>
		public string QueryFutMatch(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryFutMatch(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, sent to the QueryFutUncoverRT import.
		/// </summary>
		public string QueryFutUncoverRT(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryFutUncoverRT(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, sent to the margin query.
		/// </summary>
		public string QueryMargin(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryMargin(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, sent to the foreign stock inventory query.
		/// </summary>
		public string QueryForeignStockInventory(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryForeignStockInventory(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}
		/// <summary>
		/// Same sequence, sent to the foreign stock order query.
		/// </summary>
		public string QueryForeignStockOrder(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryForeignStockOrder(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}
		/// <summary>
		/// Same sequence, sent to the foreign stock filled query.
		/// </summary>
		public string QueryForeignStockFilled(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_QueryForeignStockFilled(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}

		/// <summary>
		/// Same sequence, with gzfname_prefix passed to the native download alongside the bag. The
		/// returned string is decoded with encoding argument 0, like the queries.
		/// </summary>
		public string DownloadForeignStockProductData(Dictionary<string, string> query_param, string gzfname_prefix)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_DownloadForeignStockProductData(orderObj, qp, gzfname_prefix);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}
		/// <summary>
		/// Same sequence for the currency download, with no file prefix argument.
		/// </summary>
		public string DownloadForeignStockCurrencyData(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_DownloadForeignStockCurrencyData(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}
		/// <summary>
		/// Same sequence for the market download, again without a file prefix.
		/// </summary>
		public string DownloadForeignStockMarketData(Dictionary<string, string> query_param)
		{
			UIntPtr qp = pyOrderAdapter_CreateQueryParam();
			foreach (var kv in query_param)
			{
				pyOrderAdapter_AddQueryParam(qp, kv.Key, kv.Value);
			}
			UIntPtr result = pyOrderAdapter_DownloadForeignStockMarketData(orderObj, qp);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 0);
			String value = Marshal.PtrToStringAnsi(resp);

			pyOrderAdapter_FreeQueryParam(qp);
			pyOrderAdapter_FreeQueryResult(result);
			return value;
		}
		/// <summary>
		/// Chart wrappers build no parameter bag. They pass the symbol directly and decode the
		/// result with encoding argument 1 instead of 0.
		/// </summary>
		public string GetMKChartData(string symbol)
		{
			UIntPtr result = pyOrderAdapter_GetMKChartData(orderObj, symbol);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 1);
			String value = Marshal.PtrToStringAnsi(resp);
			// The result is freed after the copy; with no bag created, nothing else needs freeing.
			pyOrderAdapter_FreeQueryResult(result);

			return value;
		}

		public string GetWKChartData(string symbol)
		{
			// Same steps as GetMKChartData against the WK chart import.
			UIntPtr result = pyOrderAdapter_GetWKChartData(orderObj, symbol);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 1);
			String value = Marshal.PtrToStringAnsi(resp);
			pyOrderAdapter_FreeQueryResult(result);

			return value;
		}

		public string GetDKChartData(string symbol)
		{
			// Same steps against the DK chart import.
			UIntPtr result = pyOrderAdapter_GetDKChartData(orderObj, symbol);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 1);
			String value = Marshal.PtrToStringAnsi(resp);
			pyOrderAdapter_FreeQueryResult(result);

			return value;
		}
		public string GetAdjustedMKChartData(string symbol)
		{
			// Same steps against the adjusted MK chart import.
			UIntPtr result = pyOrderAdapter_GetAdjustedMKChartData(orderObj, symbol);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 1);
			String value = Marshal.PtrToStringAnsi(resp);
			pyOrderAdapter_FreeQueryResult(result);

			return value;
		}
		public string GetAdjustedWKChartData(string symbol)
		{
			// Same steps against the adjusted WK chart import.
			UIntPtr result = pyOrderAdapter_GetAdjustedWKChartData(orderObj, symbol);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 1);
			String value = Marshal.PtrToStringAnsi(resp);
			pyOrderAdapter_FreeQueryResult(result);

			return value;
		}
		public string GetAdjustedDKChartData(string symbol)
		{
			// Same steps against the adjusted DK chart import; the copied string is returned after
			// the result is freed.
			UIntPtr result = pyOrderAdapter_GetAdjustedDKChartData(orderObj, symbol);

			IntPtr resp = pyOrderAdapter_GetStringFromQueryResult(result, 1);
			String value = Marshal.PtrToStringAnsi(resp);
			pyOrderAdapter_FreeQueryResult(result);

			return value;
		}
	}
}

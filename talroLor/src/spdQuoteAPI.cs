/*
 * Wraps a native quote adapter library through P/Invoke, turning its callbacks into managed
 * delegate calls and contract dictionaries. The constructor creates a native adapter, allocates a
 * GCHandle to itself, and registers seven static callbacks with that handle as the user-defined
 * pointer. Each callback turns the pointer back into the instance. It then forwards the data to a
 * public delegate field or, for contract records, converts the data and stores it in Stocks,
 * Futures or Options. Every public method passes the stored adapter number to its native call, and
 * Dispose deletes the adapter before it frees the handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace talroLor
{
    /// <summary>
    /// Owns one native adapter instance and one GCHandle to itself. Both stay alive until Dispose
    /// releases them.
    /// </summary>
    public class spdQuoteAPI : IDisposable
    {
        /// <summary>
        /// 報價連線成功時到訪
        /// </summary>
        /// <param name="user_defined"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnConnected(IntPtr user_defined);

        /// <summary>
        /// 商品資訊下載，每筆商品資訊下載時到訪
        /// </summary>
        /// <param name="user_defined"></param>
        /// <param name="Exchange"></param>
        /// <param name="Symbol"></param>
        /// <param name="Name"></param>
        /// <param name="MaturityDate"></param>
        /// <param name="Category"></param>
        /// <param name="Contract"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnContract(IntPtr user_defined, 
                                                 [MarshalAs(UnmanagedType.LPStr)] string Exchange,
                                                 [MarshalAs(UnmanagedType.LPStr)] string Symbol,
                                                 [MarshalAs(UnmanagedType.LPStr)] string Name, 
                                                 [MarshalAs(UnmanagedType.LPStr)] string MaturityDate, 
                                                 [MarshalAs(UnmanagedType.LPStr)] string Category, 
                                                 [MarshalAs(UnmanagedType.Struct)] ref spdContract Contract);

        /// <summary>
        /// 商品資訊下載，全部商品資訊下載完成時到訪
        /// </summary>
        /// <param name="user_defined"></param>
        /// <param name="TotalContracts"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnContractDownloadComplete(IntPtr user_defined, int TotalContracts);

        /// <summary>
        /// 報價連線斷線時到訪
        /// </summary>
        /// <param name="user_defined"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnDisconnected(IntPtr user_defined);

        /// <summary>
        /// 登入回應訊息
        /// </summary>
        /// <param name="user_defined"></param>
        /// <param name="isLogonOK"></param>
        /// <param name="ReplyMsg"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnLogonResponse(IntPtr user_defined, 
                                                      [MarshalAs(UnmanagedType.I1)] bool isLogonOK,
                                                      [MarshalAs(UnmanagedType.LPStr)] string ReplyMsg);


        /// <summary>
        /// 監控報價回報
        /// </summary>
        /// <param name="user_defined"></param>
        /// <param name="Exchange"></param>
        /// <param name="Symbol"></param>
        /// <param name="MsgTime"></param>
        /// <param name="OrderBook"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnOrderBook(IntPtr user_defined,
                                                  [MarshalAs(UnmanagedType.LPStr)] string Exchange,
                                                  [MarshalAs(UnmanagedType.LPStr)] string Symbol,
                                                  [MarshalAs(UnmanagedType.LPStr)] string MsgTime,
                                                  [MarshalAs(UnmanagedType.Struct)] ref spdMsgOrderBook OrderBook);


        /// <summary>
        /// 監控成交回報
        /// </summary>
        /// <param name="user_defined"></param>
        /// <param name="Exchange"></param>
        /// <param name="Symbol"></param>
        /// <param name="MatchTime"></param>
        /// <param name="MatchPrice"></param>
        /// <param name="MatchQty"></param>
        /// <param name="isTestMatch"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnTrade(IntPtr user_defined,
                                              [MarshalAs(UnmanagedType.LPStr)] string Exchange,
                                              [MarshalAs(UnmanagedType.LPStr)] string Symbol,
                                              [MarshalAs(UnmanagedType.LPStr)] string MatchTime,
                                              double MatchPrice,
                                              Int32 MatchQty,
                                              [MarshalAs(UnmanagedType.I1)] bool isTestMatch);

        /// <summary>
        /// Mirrors the native contract record passed by reference to the contract callback. C#
        /// structs default to sequential layout, so the field order and types here must match the
        /// native declaration exactly.
        /// </summary>
        internal struct spdContract
        {
            public double BullPx;
            public double BearPx;
            public double RefPx;
            public double ContractMultiplier;
            public double StrikePx;          //履約價
            /// <summary>
            /// Raw market code. OnStarwaveContract turns it into a text name and uses it to pick
            /// the target dictionary.
            /// </summary>
            public Int32 Market;              //0=fut, 1=opt, 2=tse, 3=otc, 4=ffut, 5=fopt
            public Int32 TradeUnit;           //交易單位
            public Int32 DayTrade;           //0=No, 1=Yes, 2=OnlyBuy
            public Int32 WarningStock;
            /// <summary>
            /// Each Boolean in this struct is marshalled as a single byte, so it takes one byte in
            /// the layout instead of the default four-byte Win32 BOOL.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public Boolean TradeFlag;
            [MarshalAs(UnmanagedType.I1)]
            public Boolean IsWarrant;
            /// <summary>
            /// Holds a character code as a signed byte. OnStarwaveContract compares it with the 'C'
            /// and 'P' literals.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public SByte CallPut;  //'C'=Call, 'P'=Put
        }                                 

        /// <summary>
        /// Native order book layout: five bid levels and five ask levels, with prices and
        /// quantities in separate runs, then the derived quotes. OnStarwaveOrderBook copies it
        /// field by field into the public MsgOrderBook.
        /// </summary>
        internal struct spdMsgOrderBook
        {
            public double BidPrice1;
            public double BidPrice2;
            public double BidPrice3;
            public double BidPrice4;
            public double BidPrice5;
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
            [MarshalAs(UnmanagedType.I1)]
            public Boolean IsTestMatch;                   //是否試搓
        }

        // 介接至DLL
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern UIntPtr pyQuoteAdapter_New();  //創建新的quoteadapter 實例，回到編號; return 0 代表參數錯誤

        /// <summary>
        /// The native instance is released only through this call, which Dispose makes before it
        /// frees the GCHandle to this object.
        /// </summary>
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_Delete(UIntPtr obj);  //依實例編號刪除實例物件

        /// <summary>
        /// Returns the native connection state for the adapter number. The marshalled result is a
        /// one-byte boolean.
        /// </summary>
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern Boolean pyQuoteAdapter_IsConnected(UIntPtr Obj); //傳回連線狀態

        /// <summary>
        /// The final DownloadContract flag has no MarshalAs, so it uses the default Boolean
        /// marshalling, unlike the one-byte returns.
        /// </summary>
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern Boolean pyQuoteAdapter_Logon(UIntPtr Obj, 
                                                            [MarshalAs(UnmanagedType.LPStr)]String IP, 
                                                            Int32 Port, 
                                                            [MarshalAs(UnmanagedType.LPStr)]String ID, 
                                                            [MarshalAs(UnmanagedType.LPStr)]String Password, 
                                                            Boolean DownloadContract);  
        //登入Starwave server, Return 0 代表參數或程序錯誤

        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]  
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern Boolean pyQuoteAdapter_Subscribe(UIntPtr Obj, 
                                                                [MarshalAs(UnmanagedType.LPStr)]String Exchange, 
                                                                [MarshalAs(UnmanagedType.LPStr)]String Symbol);
        //訂閱報價及成交資訊;return 0 代表參數或程序錯誤

        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_UnsubscribeAll(UIntPtr Obj);   //取消所有訂閱

        /// <summary>
        /// Starts a contract download. The records arrive through the contract callback, one call
        /// per contract, then the completion callback runs.
        /// </summary>
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_DownloadContracts(UIntPtr Obj); //下載商品資訊

        //註冊事件處理程序(user_defined可以存放任何資訊，回調訊息時會被遞回來)
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_RegEvents(UIntPtr Obj, 
                                                             IntPtr user_defined, 
                                                             cbQuoteOnConnected PtrOnConnected, 
                                                             cbQuoteOnDisconnected PtrOnDisconnected,
                                                             cbQuoteOnLogonResponse PtrOnLogon, 
                                                             cbQuoteOnContract PtrOnContract, 
                                                             cbQuoteOnContractDownloadComplete PtrOnComplete, 
                                                             cbQuoteOnOrderBook PtrOnOrderBook, 
                                                             cbQuoteOnTrade PtrOnTrade);

        //取得最後錯誤訊息
        [DllImport("talroLor_64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern IntPtr pyQuoteAdapter_GetLastErrorMessage(UIntPtr Obj);


        /// <summary>
        /// 報價連線成功時回報
        /// </summary>
        /// <param name="user_defined"></param>
        internal static void OnStarWaveConnected(IntPtr user_defined)
        {
            // Casting the pointer back to a GCHandle recovers the handle allocated in the
            // constructor. Its Target is the spdQuoteAPI that registered the callbacks, so every
            // callback needs that handle to still be allocated.
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;
            // An unassigned delegate field makes the callback a no-op, so events arriving before a
            // subscriber sets the field are dropped.
            if (quote.evOnConnected != null)
                quote.evOnConnected();
        }


        /// <summary>
        /// 報價連線斷線時回報
        /// </summary>
        /// <param name="user_defined"></param>
        internal static void OnStarWaveDisconnected(IntPtr user_defined)
        {
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;
            if (quote.evOnDisconnected != null)
                quote.evOnDisconnected();
        }

        /// <summary>
        /// 監控報價回報
        /// </summary>
        /// <param name="user_defined"></param>
        /// <param name="Exchange"></param>
        /// <param name="Symbol"></param>
        /// <param name="MsgTime"></param>
        /// <param name="OrderBook"></param>
        internal static void OnStarwaveOrderBook(IntPtr user_defined, string Exchange, string Symbol, string MsgTime, ref spdMsgOrderBook OrderBook)
        {
            // Same handle-to-instance recovery as the other callbacks. The conversion below runs
            // only when evOnOrderBook is set.
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;
            if (quote.evOnOrderBook != null)
            {
                // Copies the internal marshalled struct into the public MsgOrderBook so
                // subscribers never see the internal type. Because MsgOrderBook is a struct passed
                // by value, each subscriber gets its own copy.
                MsgOrderBook msg = new MsgOrderBook();
                msg.BidPrice1 = OrderBook.BidPrice1;
                msg.BidPrice2 = OrderBook.BidPrice2;
                msg.BidPrice3 = OrderBook.BidPrice3;
                msg.BidPrice4 = OrderBook.BidPrice4;
                msg.BidPrice5 = OrderBook.BidPrice5;
                msg.BidQty1 = OrderBook.BidQty1;
                msg.BidQty2 = OrderBook.BidQty2;
                msg.BidQty3 = OrderBook.BidQty3;
                msg.BidQty4 = OrderBook.BidQty4;
                msg.BidQty5 = OrderBook.BidQty5;

                msg.AskPrice1 = OrderBook.AskPrice1;
                msg.AskPrice2 = OrderBook.AskPrice2;
                msg.AskPrice3 = OrderBook.AskPrice3;
                msg.AskPrice4 = OrderBook.AskPrice4;
                msg.AskPrice5 = OrderBook.AskPrice5;
                msg.AskQty1 = OrderBook.AskQty1;
                msg.AskQty2 = OrderBook.AskQty2;
                msg.AskQty3 = OrderBook.AskQty3;
                msg.AskQty4 = OrderBook.AskQty4;
                msg.AskQty5 = OrderBook.AskQty5;

                // The derived quotes and the test-match flag are copied unchanged, after the five
                // levels.
                msg.DerivedBidPrice = OrderBook.DerivedBidPrice;
                msg.DerivedBidQty = OrderBook.DerivedBidQty;
                msg.DerivedAskPrice = OrderBook.DerivedAskPrice;
                msg.DerivedAskQty = OrderBook.DerivedAskQty;
                msg.IsTestMatch = OrderBook.IsTestMatch;

                // Exchange, Symbol and MsgTime reach the subscriber as the marshaller produced
                // them from the native ANSI strings.
                quote.evOnOrderBook(Exchange, Symbol, MsgTime, msg);  
            }
        }

        /// <summary>
        /// Forwards every trade argument unchanged. Price and quantity are plain values, so they
        /// need no conversion.
        /// </summary>
        internal static void OnStarwaveTrade(IntPtr user_defined, string Exchange, string Symbol, string MatchTime, double MatchPrice, int MatchQty, bool isTestMatch)
        {
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;
            if (quote.evOnTrade != null)
                quote.evOnTrade(Exchange, Symbol, MatchTime, MatchPrice,MatchQty, isTestMatch);
        }

        /// <summary>
        /// Delivers the result of a Logon request: isLogonOK plus the server's reply text, as a
        /// one-byte boolean and an ANSI string.
        /// </summary>
        internal static void OnStarwaveLogonResponse(IntPtr user_defined, bool isLogonOK, string ReplyMsg)
        {
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;
            if (quote.evOnLogonResponse != null)
                quote.evOnLogonResponse(isLogonOK, ReplyMsg);
        }

        /// <summary>
        /// Runs once per downloaded contract. It raises no public event; each record becomes a
        /// ContractInfo stored in one of the three dictionaries.
        /// </summary>
        internal static void OnStarwaveContract(IntPtr user_defined, string Exchange, string Symbol, string Name, string MaturityDate, string Category, ref spdContract Contract)
        {
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;

            //市場類別
            string market = "unknown";
            // Example: Market 3 gives "otc", while any code outside 0 to 5 leaves "unknown".
            if (Contract.Market == 0) market = "fut";
            else if (Contract.Market == 1) market = "opt";
            else if (Contract.Market == 2) market = "tse"; //上市
            else if (Contract.Market == 3) market = "otc"; //上櫃
            else if (Contract.Market == 4) market = "ffut";
            else if (Contract.Market == 5) market = "fopt";

            // DayTrade 1 gives "Yes" and 2 gives "OnlyBuy". Any other value, including 0, stays
            // "No".
            string daytrade = "No";
            if (Contract.DayTrade == 1) daytrade = "Yes";
            else if (Contract.DayTrade == 2) daytrade = "OnlyBuy";

            //買權或賣權
            string callput = "None";
            // A CallPut byte equal to the 'C' character code gives "Call", and 'P' gives "Put".
            // Any other byte, including 0 for contracts that are not options, stays "None".
            if (Contract.CallPut == 'C') callput = "Call";
            else if (Contract.CallPut == 'P') callput = "Put";

            // Every field is filled before the market check below, so the conversion runs even for
            // records that are then not stored.
            ContractInfo info = new ContractInfo();
            info.Exchange = Exchange;
            info.Symbol = Symbol;
            info.DisplayName = Name;
            info.MaturityDate = MaturityDate;
            info.Category = Category;
            info.BullPx = Contract.BullPx;
            info.BearPx = Contract.BearPx;
            info.RefPx = Contract.RefPx;
            info.ContractMultiplier = Contract.ContractMultiplier;
            info.StrikePx = Contract.StrikePx;
            info.Market = market;
            info.TradeUnit = Contract.TradeUnit;
            info.DayTrade = daytrade;
            info.WarningStock = Contract.WarningStock;
            info.TradeFlag = Contract.TradeFlag;
            info.IsWarrant = Contract.IsWarrant;
            info.CallPut = callput;

            // Routing: code 0 goes to Futures, 1 to Options, and 2 or 3 to Stocks. Codes 4 and 5
            // and unknown codes are converted but not added to any dictionary.
            if (Contract.Market == 0)
            {
                // Keys are the Symbol alone, without the Exchange. The first record for a symbol
                // is kept and later duplicates are skipped, so repeated downloads never make Add
                // throw.
                if (!quote.Futures.ContainsKey(Symbol))
                    quote.Futures.Add(Symbol, info);
            }

            else if (Contract.Market == 1)
            {
                if (!quote.Options.ContainsKey(Symbol))
                    quote.Options.Add(Symbol, info);
            }

            else if (Contract.Market == 2 || Contract.Market == 3)
            {
                if (!quote.Stocks.ContainsKey(Symbol))
                    quote.Stocks.Add(Symbol, info);
            }
        }

        /// <summary>
        /// Passes the native total count to the subscriber. It can differ from the number of stored
        /// entries, since the contract callback skips some markets and duplicate symbols.
        /// </summary>
        internal static void OnStarwaveContractDownloadComplete(IntPtr user_defined, int TotalContracts)
        {
            GCHandle handle = (GCHandle)user_defined;
            spdQuoteAPI quote = handle.Target as spdQuoteAPI;
            if (quote.evOnContractDownloadComplete != null)
                quote.evOnContractDownloadComplete(TotalContracts);
        }

        /// <summary>
        /// 傳回錯誤訊息
        /// </summary>
        /// <returns></returns>
        public string GetLastErrorMsg()
        {
            // PtrToStringAnsi copies the native ANSI text into a new managed string and returns
            // null when the native pointer is zero.
            return Marshal.PtrToStringAnsi(pyQuoteAdapter_GetLastErrorMessage(quoteObj));
        }

        /// <summary>
        /// Public delegate fields that the static callbacks check and invoke. Assigning one
        /// replaces any earlier handler, while += chains handlers.
        /// </summary>
        public OnQuoteConnected evOnConnected = null; //報價連線 connected
        public OnQuoteDisconnected evOnDisconnected = null;  //報價連線 disconnected
        public OnQuoteOrderBook evOnOrderBook = null; //5檔委買委賣回報
        public OnQuoteTrade evOnTrade = null;  //成交價量回報
        public OnQuoteLogonResponse evOnLogonResponse = null; //登入訊息回報
        public OnQuoteContractDownloadComplete evOnContractDownloadComplete = null; //商品資訊下載完成通知


        /// <summary>
        /// Filled only by OnStarwaveContract, keyed by Symbol. Entries from earlier downloads stay,
        /// since nothing here clears these dictionaries.
        /// </summary>
        public Dictionary<string, ContractInfo> Stocks = new Dictionary<string, ContractInfo>();
        public Dictionary<string, ContractInfo> Futures = new Dictionary<string, ContractInfo>();
        public Dictionary<string, ContractInfo> Options = new Dictionary<string, ContractInfo>();

        //將函數指針轉為C#的delegate
        cbQuoteOnConnected cb_connected = OnStarWaveConnected;         //連線成功時到訪
        /// <summary>
        /// The native library holds function pointers made from these delegate instances. Storing
        /// them as fields of this object keeps them reachable while the GCHandle keeps the object
        /// alive, so the pointers do not point at collected delegates.
        /// </summary>
        cbQuoteOnDisconnected cb_disconnected = OnStarWaveDisconnected;//斷線通知
        cbQuoteOnOrderBook cb_onorderbook = OnStarwaveOrderBook;       //發回5檔委買委賣價量
        cbQuoteOnTrade cb_ontrade = OnStarwaveTrade;                   //發回最新價量
        cbQuoteOnLogonResponse cb_onlogon = OnStarwaveLogonResponse;   //登入時回報訊息
        cbQuoteOnContract cb_oncontract = OnStarwaveContract;          //收到商品資訊時回報
        cbQuoteOnContractDownloadComplete cb_oncomplete = OnStarwaveContractDownloadComplete;  //下載商品資訊完成時回報

        /// <summary>
        /// This handle is a normal, non-pinned handle. It keeps this object alive and lets it be
        /// found again from the IntPtr, and until Dispose frees it the object can never be
        /// collected.
        /// </summary>
        GCHandle self;  //此物件的指標傳遞給dll, 以便dll 指回此物件
        /// <summary>
        /// Zero until the constructor stores the number from pyQuoteAdapter_New, and zero again
        /// after Dispose. Every public method passes it to the native library.
        /// </summary>
        UIntPtr quoteObj = UIntPtr.Zero;    //內部報價物件編號

        /// <summary>
        /// 創建內部報價物件時建構
        /// </summary>
        public spdQuoteAPI()
        {
            //取得uintptr編號
            quoteObj = pyQuoteAdapter_New();
            //取得指向此實體的handle
            self = GCHandle.Alloc(this);
            //註冊事件處理程序
            pyQuoteAdapter_RegEvents(quoteObj, (IntPtr)self, this.cb_connected, this.cb_disconnected,
                                     this.cb_onlogon, this.cb_oncontract,
                                     this.cb_oncomplete, this.cb_onorderbook, this.cb_ontrade);
        }

        /// <summary>
        /// Deletes the native adapter and frees the handle, so this object can be collected. No
        /// other call may follow.
        /// </summary>
        public void Dispose()
        {
            // The handle is allocated only by the constructor and freed below, so a second Dispose
            // call returns here and does nothing.
            if (!self.IsAllocated) return;
            // Deleting the native adapter first means it no longer holds the handle pointer when
            // that handle is freed. After Free, turning the pointer back into an object would no
            // longer find this instance.
            pyQuoteAdapter_Delete(quoteObj);
            // Resetting the number keeps the later calls from passing the deleted adapter's
            // number.
            quoteObj = UIntPtr.Zero;
            // Freeing the handle removes the root that kept this object and its callback delegates
            // alive, so the object can now be collected.
            self.Free();
        }

        /// <summary>
        /// 傳回報價連線狀態
        /// </summary>
        /// <returns></returns>
        public Boolean IsConnected()
        {
            // Reports the current native state. Connection changes are also pushed through
            // evOnConnected and evOnDisconnected.
            return pyQuoteAdapter_IsConnected(quoteObj);
        }

        /// <summary>
        /// 登入報價主機
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="Port"></param>
        /// <param name="ID"></param>
        /// <param name="Password"></param>
        /// <param name="DownloadContracts"></param>
        /// <returns></returns>
        public Boolean Logon(String IP, Int32 Port, String ID, String Password, Boolean DownloadContracts)
        {
            // A true return only means the native call accepted the request. The logon result,
            // with isLogonOK and a reply message, reaches evOnLogonResponse through the logon
            // callback.
            return pyQuoteAdapter_Logon(quoteObj, IP, Port, ID, Password, DownloadContracts);
        }

        /// <summary>
        /// 訂閱報價及成交資訊
        /// </summary>
        /// <param name="Exchange"></param>
        /// <param name="Symbol"></param>
        /// <returns></returns>
        public Boolean Subscribe(String Exchange, String Symbol)
        {
            // Once subscribed, order book and trade updates for the symbol arrive through
            // evOnOrderBook and evOnTrade.
            return pyQuoteAdapter_Subscribe(quoteObj, Exchange, Symbol);
        }

        public Boolean SubscribeContract(ContractInfo contract)
        {
            // Uses only the Exchange and Symbol of the contract, for example an entry taken from
            // Stocks or Futures, and is the same native call as Subscribe.
            return pyQuoteAdapter_Subscribe(quoteObj, contract.Exchange, contract.Symbol);
        }

        /// <summary>
        /// 取消所有訂閱
        /// </summary>
        public void UnsubscribeAll()
        {
            // Removes every subscription held by this adapter; there is no per-symbol unsubscribe
            // here.
            pyQuoteAdapter_UnsubscribeAll(quoteObj);
        }

        /// <summary>
        /// 下載所有商品資訊
        /// </summary>
        public void DownloadContracts()
        {
            // The records fill Stocks, Futures and Options through OnStarwaveContract, and
            // evOnContractDownloadComplete then reports the total count.
            pyQuoteAdapter_DownloadContracts(quoteObj);
        }
    }
}

/*
 * Wraps a native quote adapter exported by talroLor.dll. The constructor creates the native
 * object, allocates a GCHandle to this instance and registers static callbacks, passing the handle
 * as the user_defined pointer that the native side hands back on every callback. Each callback
 * turns that pointer back into the instance. It either forwards data to a public delegate field
 * or, for contracts, converts native codes into a ContractInfo stored in the Stocks, Futures or
 * Options dictionary. Public methods pass the stored native handle to the matching export, and
 * Dispose deletes the native object and frees the GCHandle.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
namespace talroLor
{
    /// <summary>
    /// Public copy of the order-book message: five bid and five ask price and quantity pairs, a
    /// derived bid and ask pair, and a test-match flag. OnBraderiaOrderBook fills it field by field
    /// from spdMsgOrderBook and hands it to evOnOrderBook, so its layout need not match the native
    /// struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MsgOrderBook
    {
        public double BidPrice1;
        public double BidPrice2;
        public double BidPrice3;
        public double BidPrice4;
        public double BidPrice5;
        public int BidQty1;
        public int BidQty2;
        public int BidQty3;
        public int BidQty4;
        public int BidQty5;
        public double AskPrice1;
        public double AskPrice2;
        public double AskPrice3;
        public double AskPrice4;
        public double AskPrice5;
        public int AskQty1;
        public int AskQty2;
        public int AskQty3;
        public int AskQty4;
        public int AskQty5;
        public double DerivedBidPrice;
        public int DerivedBidQty;
        public double DerivedAskPrice;
        public int DerivedAskQty;
        public bool IsTestMatch;
    }

    /// <summary>
    /// Managed form of a downloaded contract, built in OnBraderiaContract. Market, DayTrade and
    /// CallPut hold strings translated from the native numeric codes rather than the codes
    /// themselves.
    /// </summary>
    public struct ContractInfo
    {
        public string Exchange;
        public string Symbol;
        public string DisplayName;
        public string MaturityDate;
        public string Category;
        public double BullPx;
        public double BearPx;
        public double RefPx;
        public double ContractMultiplier;
        public double StrikePx;
        public string Market;
        public int TradeUnit;
        public string DayTrade;
        public int WarningStock;
        public bool TradeFlag;
        public bool IsWarrant;
        public string CallPut;
    }

    // -- events ---
    public delegate void OnQuoteConnected();
    public delegate void OnQuoteDisconnected();
    public delegate void OnQuoteLogonResponse(bool isLogonOK, string ReplyMsg);
    /// <summary>
    /// TotalContracts is the count reported by the native side, not the number of entries stored in
    /// the dictionaries.
    /// </summary>
    public delegate void OnQuoteContractDownloadComplete(int TotalContracts);
    public delegate void OnQuoteOrderBook(string Exchange, string Symbol, string MsgTime, MsgOrderBook OrderBook);
    public delegate void OnQuoteTrade(string Exchange, string Symbol, string MatchTime, double MatchPrice, int MatchQty,
                                  bool isTestMatch);

    public class spdQuoteAPI : IDisposable
    {
        /// <summary>
        /// The native side keeps only function pointers to these delegates, so each must stay
        /// reachable while callbacks can arrive. Holding them in instance fields ties their
        /// lifetime to this object, which the GCHandle keeps alive until Dispose.
        /// </summary>
        private cbQuoteOnConnected cb_connected = OnBradeRiaConnected;
        private cbQuoteOnDisconnected cb_disconnected = OnBradeRiaDisconnected;
        private cbQuoteOnOrderBook cb_onorderbook = OnBraderiaOrderBook;
        private cbQuoteOnTrade cb_ontrade = OnBraderiaTrade;
        private cbQuoteOnLogonResponse cb_onlogon = OnBraderiaLogonResponse;
        private cbQuoteOnContract cb_oncontract = OnBraderiaContract;
        private cbQuoteOnContractDownloadComplete cb_oncomplete = OnBraderiaContractDownloadComplete;

        /// <summary>
        /// Native adapter handle, set once in the constructor and passed to every call. Dispose
        /// deletes it and frees the GCHandle.
        /// </summary>
        private UIntPtr quoteObj = UIntPtr.Zero;
        /// <summary>
        /// Its IntPtr form is the user_defined value registered with the native adapter, and
        /// Dispose uses IsAllocated to tell whether cleanup has already run.
        /// </summary>
        private GCHandle self;


        /// <summary>
        /// Each dictionary is keyed by Symbol and filled by OnBraderiaContract. Market codes 0 go
        /// to Futures, 1 to Options, and 2 or 3 to Stocks. Contracts with any other code are
        /// converted but not stored anywhere.
        /// </summary>
        public Dictionary<string, ContractInfo> Stocks = new Dictionary<string, ContractInfo>();
        public Dictionary<string, ContractInfo> Futures = new Dictionary<string, ContractInfo>();
        public Dictionary<string, ContractInfo> Options = new Dictionary<string, ContractInfo>();

        // ---- functions ---
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern UIntPtr pyQuoteAdapter_New();
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_Delete(UIntPtr obj);
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool pyQuoteAdapter_IsConnected(UIntPtr Obj);
        /// <summary>
        /// The I1 return attribute reads the native result as a one-byte bool instead of the
        /// default four-byte one.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool pyQuoteAdapter_Logon(UIntPtr Obj,
            [MarshalAs(UnmanagedType.LPStr)] string IP,
            int Port,
            [MarshalAs(UnmanagedType.LPStr)] string ID,
            [MarshalAs(UnmanagedType.LPStr)] string Password,
            bool DownloadContract);
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool pyQuoteAdapter_Subscribe(UIntPtr Obj,
            [MarshalAs(UnmanagedType.LPStr)] string Exchange,
            [MarshalAs(UnmanagedType.LPStr)] string Symbol);
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_UnsubscribeAll(UIntPtr Obj);
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_DownloadContracts(UIntPtr Obj);

        /// <summary>
        /// Each delegate is marshaled to a cdecl function pointer. The parameter order must match
        /// the native registration function, since the pointers are matched by position.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern void pyQuoteAdapter_RegEvents(UIntPtr Obj, IntPtr user_defined,
            cbQuoteOnConnected PtrOnConnected,
            cbQuoteOnDisconnected PtrOnDisconnected,
            cbQuoteOnLogonResponse PtrOnLogon,
            cbQuoteOnContract PtrOnContract,
            cbQuoteOnContractDownloadComplete PtrOnComplete,
            cbQuoteOnOrderBook PtrOnOrderBook,
            cbQuoteOnTrade PtrOnTrade);

        /// <summary>
        /// Returns a pointer to an ANSI string. GetLastErrorMsg copies it with PtrToStringAnsi,
        /// which gives null for a zero pointer.
        /// </summary>
        [DllImport("talroLor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern IntPtr pyQuoteAdapter_GetLastErrorMessage(UIntPtr Obj);

        // --- events ---
        public OnQuoteConnected evOnConnected;
        /// <summary>
        /// These public delegate fields stay null until a caller assigns them. Each callback checks
        /// for null first, so events with no handler are simply dropped.
        /// </summary>
        public OnQuoteDisconnected evOnDisconnected;
        public OnQuoteOrderBook evOnOrderBook;
        public OnQuoteTrade evOnTrade;
        public OnQuoteLogonResponse evOnLogonResponse;
        public OnQuoteContractDownloadComplete evOnContractDownloadComplete;

        // --- callbacks from Unmanaged side ---
        internal static void OnBradeRiaConnected(IntPtr user_defined)
        {
            // user_defined is the GCHandle allocated in the constructor. Casting it back and
            // reading Target recovers the instance the callback belongs to, since the callbacks
            // themselves are static.
            GCHandle self = (GCHandle)user_defined;
            spdQuoteAPI Q = self.Target as spdQuoteAPI;
            if (Q.evOnConnected != null)
            {
                Q.evOnConnected();
            }
        }

        internal static void OnBradeRiaDisconnected(IntPtr user_defined)
        {
            GCHandle self = (GCHandle)user_defined;
            spdQuoteAPI Q = self.Target as spdQuoteAPI;
            if (Q.evOnDisconnected != null)
            {
                Q.evOnDisconnected();
            }
        }

        /// <summary>
        /// OrderBook arrives by reference as the internal native-layout struct and is converted to
        /// the public MsgOrderBook before handlers see it.
        /// </summary>
        internal static void OnBraderiaOrderBook(IntPtr user_defined, string Exchange,
                                                string Symbol,
                                                string MsgTime,
                                                [MarshalAs(UnmanagedType.Struct)]ref spdMsgOrderBook OrderBook)
        {
            GCHandle self = (GCHandle)user_defined;
            spdQuoteAPI Q = self.Target as spdQuoteAPI;
            if (Q.evOnOrderBook != null)
            {
                // The copy is made only when a handler is set. Subscribers receive a managed value
                // of their own instead of the ref parameter that came from the native call.
                MsgOrderBook o = new MsgOrderBook
                {
                    BidPrice1 = OrderBook.BidPrice1,
                    BidPrice2 = OrderBook.BidPrice2,
                    BidPrice3 = OrderBook.BidPrice3,
                    BidPrice4 = OrderBook.BidPrice4,
                    BidPrice5 = OrderBook.BidPrice5,
                    BidQty1 = OrderBook.BidQty1,
                    BidQty2 = OrderBook.BidQty2,
                    BidQty3 = OrderBook.BidQty3,
                    BidQty4 = OrderBook.BidQty4,
                    BidQty5 = OrderBook.BidQty5,
                    AskPrice1 = OrderBook.AskPrice1,
                    AskPrice2 = OrderBook.AskPrice2,
                    AskPrice3 = OrderBook.AskPrice3,
                    AskPrice4 = OrderBook.AskPrice4,
                    AskPrice5 = OrderBook.AskPrice5,
                    AskQty1 = OrderBook.AskQty1,
                    AskQty2 = OrderBook.AskQty2,
                    AskQty3 = OrderBook.AskQty3,
                    AskQty4 = OrderBook.AskQty4,
                    AskQty5 = OrderBook.AskQty5,
                    DerivedBidPrice = OrderBook.DerivedBidPrice,
                    DerivedBidQty = OrderBook.DerivedBidQty,
                    DerivedAskPrice = OrderBook.DerivedAskPrice,
                    DerivedAskQty = OrderBook.DerivedAskQty,
                    IsTestMatch = OrderBook.IsTestMatch
                };
                Q.evOnOrderBook(Exchange, Symbol, MsgTime, o);
            }
        }
        /// <summary>
        /// Arguments are forwarded unchanged; the strings are already marshaled from LPStr by the
        /// cbQuoteOnTrade signature.
        /// </summary>
        internal static void OnBraderiaTrade(IntPtr user_defined, string Exchange,
                                        string Symbol,
                                        string MatchTime,
                                        double MatchPrice, int MatchQty, bool isTestMatch)
        {
            GCHandle self = (GCHandle)user_defined;
            spdQuoteAPI Q = self.Target as spdQuoteAPI;
            if (Q.evOnTrade != null)
            {
                Q.evOnTrade(Exchange, Symbol, MatchTime, MatchPrice, MatchQty, isTestMatch);
            }
        }

        /// <summary>
        /// Forwards the logon outcome and the reply text to evOnLogonResponse, if one is set.
        /// </summary>
        internal static void OnBraderiaLogonResponse(IntPtr user_defined, bool isLogonOK, string ReplyMsg)
        {
            GCHandle self = (GCHandle)user_defined;
            spdQuoteAPI Q = self.Target as spdQuoteAPI;
            if (Q.evOnLogonResponse != null)
            {
                Q.evOnLogonResponse(isLogonOK, ReplyMsg);
            }
        }

        /// <summary>
        /// Raises no event; the only effect is adding the contract to one of the three
        /// dictionaries. Progress is visible to callers only through those dictionaries and the
        /// later download-complete event.
        /// </summary>
        internal static void OnBraderiaContract(IntPtr user_defined,
                                            string Exchange,
                                            string Symbol,
                                            string Name,
                                            string MaturityDate,
                                            string Category,
                                            [MarshalAs(UnmanagedType.Struct)]ref spdContract Contract)
        {
                GCHandle self = (GCHandle)user_defined;
                spdQuoteAPI Q = self.Target as spdQuoteAPI;

                // For example, Market 3 becomes "otc" and the contract lands in Stocks. Market 4
                // becomes "ffut" but matches no storage branch below. A code such as 7 stays
                // "unknown".
                string mkt = "unknown";
                if (Contract.Market == 0) mkt = "fut";
                else if (Contract.Market == 1) mkt = "opt";
                else if (Contract.Market == 2) mkt = "tse"; // stock
                else if (Contract.Market == 3) mkt = "otc"; // stock
                else if (Contract.Market == 4) mkt = "ffut"; // forex
                else if (Contract.Market == 5) mkt = "fopt"; // forex option

                // A DayTrade code of 0, or any code other than 1 and 2, reads as "No".
                string day_trade = "No";
                if (Contract.DayTrade == 1)
                {
                    day_trade = "Yes";
                }
                else if (Contract.DayTrade == 2)
                {
                    day_trade = "OnlyBuy";
                }

                // CallPut is a signed byte compared against character codes. Any byte other than
                // 'C' or 'P' gives "None".
                string callput = "None";
                if (Contract.CallPut == 'C') callput = "Call";
                else if (Contract.CallPut == 'P') callput = "Put";

                ContractInfo contract = new ContractInfo
                {
                    Exchange = Exchange,
                    Symbol = Symbol,
                    DisplayName = Name,
                    MaturityDate = MaturityDate,
                    Category = Category,
                    BullPx = Contract.BullPx,
                    BearPx = Contract.BearPx,
                    RefPx = Contract.RefPx,
                    ContractMultiplier = Contract.ContractMultiplier,
                    StrikePx = Contract.StrikePx,
                    Market = mkt,
                    TradeUnit = Contract.TradeUnit,
                    DayTrade = day_trade,
                    WarningStock = Contract.WarningStock,
                    TradeFlag = Contract.TradeFlag,
                    IsWarrant = Contract.IsWarrant,
                    CallPut = callput
                };
                // The ContainsKey checks make repeated symbols keep their first entry.
                // Dictionary.Add would otherwise throw on a duplicate key, for example if
                // contracts are delivered a second time. Later data for a known symbol therefore
                // does not update the stored ContractInfo.
                if (Contract.Market == 0) // Futures
                {
                    if (!Q.Futures.ContainsKey(Symbol)) Q.Futures.Add(Symbol, contract);
                }
                else if (Contract.Market == 1) // Options
                {
                    if (!Q.Options.ContainsKey(Symbol)) Q.Options.Add(Symbol, contract);
                }
                else if (Contract.Market == 2 || Contract.Market == 3) // stock
                {
                    if (!Q.Stocks.ContainsKey(Symbol)) Q.Stocks.Add(Symbol, contract);
                }
        }

        /// <summary>
        /// TotalContracts comes from the native side. The dictionaries can hold fewer entries,
        /// because contracts with market codes other than 0 to 3 and repeated symbols are not
        /// stored.
        /// </summary>
        internal static void OnBraderiaContractDownloadComplete(IntPtr user_defined, int TotalContracts)
        {
            GCHandle self = (GCHandle)user_defined;
            spdQuoteAPI Q = self.Target as spdQuoteAPI;

            if (Q.evOnContractDownloadComplete != null)
            {
                Q.evOnContractDownloadComplete(TotalContracts);
            }
        }

        // ---
        public string GetLastErrorMsg()
        {
            // Reads the adapter's last error text through the stored native handle.
            return Marshal.PtrToStringAnsi(pyQuoteAdapter_GetLastErrorMessage(quoteObj));
        }

        // ---- structs ----
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct spdContract
        {
            /// <summary>
            /// Sequential layout maps these fields to the native struct by position, so their order
            /// and types must match it exactly. The bools are marshaled as single bytes.
            /// </summary>
            public double BullPx;
            public double BearPx;
            public double RefPx;
            public double ContractMultiplier;
            public double StrikePx;
            public int Market;
            public int TradeUnit;
            public int DayTrade;
            public int WarningStock;
            [MarshalAs(UnmanagedType.I1)]
            public bool TradeFlag;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsWarrant;
            /// <summary>
            /// CallPut holds a one-byte character code, which OnBraderiaContract maps to "Call",
            /// "Put" or "None".
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public sbyte CallPut;
        }

        /// <summary>
        /// Native-layout counterpart of MsgOrderBook, received by reference in the order-book
        /// callback. Field order and sizes must match the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct spdMsgOrderBook
        {
            public double BidPrice1;
            public double BidPrice2;
            public double BidPrice3;
            public double BidPrice4;
            public double BidPrice5;
            public int BidQty1;
            public int BidQty2;
            public int BidQty3;
            public int BidQty4;
            public int BidQty5;
            public double AskPrice1;
            public double AskPrice2;
            public double AskPrice3;
            public double AskPrice4;
            public double AskPrice5;
            public int AskQty1;
            public int AskQty2;
            public int AskQty3;
            public int AskQty4;
            public int AskQty5;
            public double DerivedBidPrice;
            public int DerivedBidQty;
            public double DerivedAskPrice;
            public int DerivedAskQty;
            /// <summary>
            /// Marshaled as one byte to match the native bool; the public MsgOrderBook copy needs
            /// no such attribute.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool IsTestMatch;
        }


        /// <summary>
        /// The cdecl signatures must match the native callback types, since RegEvents passes them
        /// as raw function pointers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnConnected(IntPtr user_defined);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnDisconnected(IntPtr user_defined);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnTrade(IntPtr user_defined,
                                [MarshalAs(UnmanagedType.LPStr)]string Exchange,
                                [MarshalAs(UnmanagedType.LPStr)]string Symbol,
                                [MarshalAs(UnmanagedType.LPStr)]string MatchTime,
                                Double MatchPrice, int MatchQty, [MarshalAs(UnmanagedType.I1)] bool isTestMatch);
        /// <summary>
        /// The order book comes by reference to the native struct and is copied before handlers see
        /// it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnOrderBook(IntPtr user_defined,
                                [MarshalAs(UnmanagedType.LPStr)]string Exchange,
                                [MarshalAs(UnmanagedType.LPStr)]string Symbol,
                                [MarshalAs(UnmanagedType.LPStr)]string MsgTime,
                                [MarshalAs(UnmanagedType.Struct)]ref spdMsgOrderBook OrderBook);

        /// <summary>
        /// Five ANSI strings plus a native contract struct per call, one call for each contract the
        /// native side delivers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnContract(IntPtr user_defined,
            [MarshalAs(UnmanagedType.LPStr)]string Exchange,
            [MarshalAs(UnmanagedType.LPStr)]string Symbol,
            [MarshalAs(UnmanagedType.LPStr)]string Name,
            [MarshalAs(UnmanagedType.LPStr)]string MaturityDate,
            [MarshalAs(UnmanagedType.LPStr)]string Category,
            [MarshalAs(UnmanagedType.Struct)]ref spdContract Contract);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnContractDownloadComplete(IntPtr user_defined, int TotalContracts);
        /// <summary>
        /// isLogonOK is read as one byte, matching the I1 return convention used by the imports.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cbQuoteOnLogonResponse(IntPtr user_defined,
                        [MarshalAs(UnmanagedType.I1)]bool isLogonOK,
                        [MarshalAs(UnmanagedType.LPStr)]string ReplyMsg);

        /// <summary>
        /// Order matters: RegEvents needs both the native object and the handle, so the handle is
        /// allocated after creation and before registration. The ev fields are still null at this
        /// point, so anything raised before the caller assigns them is dropped.
        /// </summary>
        public spdQuoteAPI()
        {
            quoteObj = pyQuoteAdapter_New();
            self = GCHandle.Alloc(this);
            pyQuoteAdapter_RegEvents(quoteObj, (IntPtr)self, cb_connected, cb_disconnected, cb_onlogon,
                cb_oncontract, cb_oncomplete, cb_onorderbook, cb_ontrade);
        }
        /// <summary>
        /// Deletes the native adapter and frees the handle, so this object can be collected; no
        /// other call may follow.
        /// </summary>
        public void Dispose()
        {
            // Free clears IsAllocated, so a second Dispose returns here without touching the
            // native side again. The native object is deleted before the handle is freed, so it is
            // gone before the user_defined value it holds stops resolving.
            if (!self.IsAllocated) return;
            pyQuoteAdapter_Delete(quoteObj);
            quoteObj = UIntPtr.Zero;
            self.Free();
        }
        /// <summary>
        /// Queries the native connection state directly rather than tracking connect and disconnect
        /// events.
        /// </summary>
        public bool IsConnected()
        {
            return pyQuoteAdapter_IsConnected(quoteObj);
        }
        /// <summary>
        /// Returns the native result of the call. The logon outcome and reply text are also
        /// delivered through evOnLogonResponse.
        /// </summary>
        public bool Logon(string IP, int Port, string ID, string Password, bool DownloadContracts)
        {
            return pyQuoteAdapter_Logon(quoteObj, IP, Port, ID, Password, DownloadContracts);
        }

        public bool Subscribe(string Exchange, string Symbol)
        {
            return pyQuoteAdapter_Subscribe(quoteObj, Exchange, Symbol);
        }

        /// <summary>
        /// Uses only the Exchange and Symbol of the contract, so an entry taken from Stocks,
        /// Futures or Options can be passed as is.
        /// </summary>
        public bool SubscribeContract(ContractInfo contract)
        {
            return pyQuoteAdapter_Subscribe(quoteObj, contract.Exchange, contract.Symbol);
        }

        /// <summary>
        /// Clears every subscription on the native side in one call.
        /// </summary>
        public void UnsubscribeAll()
        {
            pyQuoteAdapter_UnsubscribeAll(quoteObj);
        }

        /// <summary>
        /// Contracts from the download come back through OnBraderiaContract, which fills the
        /// dictionaries. Completion is reported through evOnContractDownloadComplete.
        /// </summary>
        public void DownloadContracts()
        {
            pyQuoteAdapter_DownloadContracts(quoteObj);
        }
    }
}

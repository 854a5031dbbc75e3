/*
 * A console test harness that drives an order API object through connect, logon and then an
 * interactive menu of orders, queries and downloads. MainLoop builds the API, wires its event
 * delegates to this class's On* handlers, enables a signing certificate and connects. From then on
 * the handlers drive the flow: OnConnected sends the logon, OnLogonResponse marks success and sets
 * accounts, and OnDisconnected ends everything. Meanwhile MainLoop polls two flags the handlers
 * set, first until logon finishes and then to keep the menu running. Each menu choice reads its
 * fields from the console, calls one API method and prints the returned ID error or result string.
 */
using System;
using System.Collections.Generic;
using talroLor;

namespace testPyOrderAPI {
    class Program {
        /// <summary>
        /// Created in MainLoop; every handler below dereferences it, so the handlers must not fire
        /// before it is assigned there.
        /// </summary>
        spdOrderAPI orderAPI = null;

        /// <summary>
        /// Ends both polling loops in MainLoop once true; OnDisconnected sets it, and menu choice 0
        /// returns without touching it.
        /// </summary>
        bool exit = false;
        /// <summary>
        /// Set only by OnLogonResponse on a successful logon and cleared by OnDisconnected;
        /// MainLoop's first wait loop polls it once a second.
        /// </summary>
        bool FIsLogon = false;
        /// <summary>
        /// Runs the whole session on one instance; MainLoop returns on certificate failure, on
        /// choice 0 or after a disconnect, and "Bye!" is printed in every one of those cases.
        /// </summary>
        static void Main(string[] args) {

            Program pgm = new Program();

            pgm.MainLoop();

            Console.WriteLine("Bye!");
        }

        /// <summary>
        /// Handler for evOnConnected: as soon as the link is up it asks for logon, and the outcome
        /// arrives through OnLogonResponse, not through this method's return.
        /// </summary>
        public void OnConnected() {
            Console.WriteLine("-------------- OnConnected() --------------");


            // A false return only means the logon request could not be issued; GetLastErrorMsg
            // supplies the reason. FIsLogon stays false in that case, so MainLoop keeps waiting
            // until a disconnect sets exit.
            if (!orderAPI.LogonProxy("A123456789", "<password>", "1234567")) {
                string strMsg = orderAPI.GetLastErrorMsg();
                Console.WriteLine("登入驗證失敗! " + strMsg);
            }
        }

        /// <summary>
        /// Clearing FIsLogon and setting exit together stops both of MainLoop's loops: the wait
        /// loop at its next one second check, and the menu loop after the choice now being entered
        /// finishes.
        /// </summary>
        public void OnDisconnected() {
            Console.WriteLine("-------------- OnDisConnected() --------------");

            FIsLogon = false;
            exit = true;

        }

        /// <summary>
        /// Handler for evOnLogonResponse; it is the only place FIsLogon becomes true, which is what
        /// releases MainLoop's first wait loop.
        /// </summary>
        public void OnLogonResponse(bool isLogonOK, string replyMsg) {
            Console.WriteLine("-------------- OnLogonResponse() --------------");
            // With a successful logon and reply "OK" this prints "--- IsSucceed:True
            // ReplyString:OK"; string.Format renders the bool as True or False.
            Console.WriteLine(string.Format("--- IsSucceed:{0} ReplyString:{1}", isLogonOK, replyMsg));

            // Accounts are set only after logon succeeds, one call per market code, so the order
            // and query menu items run against these accounts.
            if (isLogonOK) {
                FIsLogon = true;
                orderAPI.SetAccount("TAIFEX", "F030000", "0123457"); //期貨
                orderAPI.SetAccount("TWSE", "7000", "1234567");    //台股
                orderAPI.SetAccount("US", "7000", "012345");   //複委託
            } else {
                // On failure neither flag changes, so MainLoop's wait loop keeps polling until a
                // disconnect sets exit.
                Console.WriteLine("登入失敗. " + replyMsg);
            }
        }

        /// <summary>
        /// Handler for evOnNewOrder; it only prints the fields it receives, split over two lines,
        /// and keeps no state.
        /// </summary>
        public void OnReplyNewOrder(long nid, string UDD, string Symbol, double Price, string Side, int OrderQty, string OrderType, string TimeinForce, string OrderID) {
            Console.WriteLine("-------------- OnReplyNewOrder() --------------");
            Console.WriteLine(string.Format("--- NID:{0} UDD:{1} Symbol:{2} Price:{3} Side:{4}", nid, UDD, Symbol, Price, Side));
            Console.WriteLine(string.Format("--- OrderQty:{0} OrderType:{1} TimeInForce:{2} OrderID:{3}", OrderQty, OrderType, TimeinForce, OrderID));
        }

        /// <summary>
        /// Handler for evOnOrderCanceled; it prints the reported fields on one line and keeps no
        /// state.
        /// </summary>
        public void OnReplyCancelOrder(long nid, string UDD, string Symbol, double Price, string Side, string OrderID) {
            Console.WriteLine("-------------- OnReplyCancelOrder() --------------");
            Console.WriteLine(string.Format("--- NID:{0} UDD:{1} Symbol:{2} Price:{3} Side:{4} OrderID:{5}", nid, UDD, Symbol, Price, Side, OrderID));
        }

        /// <summary>
        /// Handler for evOnOrderReplaced; same two line layout as OnReplyNewOrder, with the
        /// quantity and type fields on the second line.
        /// </summary>
        public void OnReplyReplaceOrder(long nid, string UDD, string Symbol, double Price, string Side, int OrderQty, string OrderType, string TimeInForce, string OrderID) {
            Console.WriteLine("-------------- OnReplyReplaceOrder() --------------");
            Console.WriteLine(string.Format("--- NID:{0} UDD:{1} Symbol:{2} Price:{3} Side:{4}", nid, UDD, Symbol, Price, Side));
            Console.WriteLine(string.Format("--- OrderQty:{0} OrderType:{1} TimeInForce:{2} OrderID:{3}", OrderQty, OrderType, TimeInForce, OrderID));
        }

        /// <summary>
        /// Handler for evOnOrderRejected; prints the error code and message together with the nid
        /// and UDD so a rejection can be matched to the request that caused it.
        /// </summary>
        public void OnOrderReject(long nid, string UDD, string ActionFrom, string ErrCode, string ErrMsg) {
            Console.WriteLine("-------------- OnOrderReject() --------------");
            Console.WriteLine(string.Format("--- NID:{0} UDD:{1} Actionfrom:{2} ErrCode:{3} ErrMsg:{4}", nid, UDD, ActionFrom, ErrCode, ErrMsg));
        }

        /// <summary>
        /// Handler for evOnOrderFill; prints the report sequence with the order fields, then the
        /// fill price, quantity and time.
        /// </summary>
        public void OnOrderFill(long nid, string UDD, string OrderID, int ReportSeq, double FillPrice, int FillQty, string FillTime) {
            Console.WriteLine("-------------- OnOrderFill() --------------");
            Console.WriteLine(string.Format("--- NID:{0} UDD:{1} OrderID:{2} ReportSequence:{3}", nid, UDD, OrderID, ReportSeq));
            Console.WriteLine(string.Format("--- FillPrice:{0} FillQty:{1} FillTime:{2}", FillPrice, FillQty, FillTime));
        }

        /// <summary>
        /// Sets up the API, then waits for logon, then runs the menu until choice 0 or a
        /// disconnect; every step after Connect depends on the handlers wired here updating the two
        /// flags.
        /// </summary>
        public void MainLoop() {

            //////建立Order API
            orderAPI = new spdOrderAPI();
            // All handlers are assigned before EnableMEGACA and Connect, so no connect or logon
            // event can fire while its delegate is still unassigned.
            orderAPI.evOnConnected = new OnOrderConnected(OnConnected);
            orderAPI.evOnDisconnected = new OnOrderDisconnected(OnDisconnected);
            orderAPI.evOnLogonResponse = new OnOrderLogonResponse(OnLogonResponse);
            orderAPI.evOnNewOrder = new OnOrderReplyNewOrder(OnReplyNewOrder);
            orderAPI.evOnOrderCanceled = new OnOrderReplyCancelOrder(OnReplyCancelOrder);
            orderAPI.evOnOrderReplaced = new OnOrderReplyReplaceOrder(OnReplyReplaceOrder);
            orderAPI.evOnOrderRejected = new OnOrderRejectOrder(OnOrderReject);     //下單失敗會有這個回覆
            orderAPI.evOnOrderFilled = new OnOrderFill(OnOrderFill);            //成交會有此回報

            // Reset before connecting so the loops below start from a running state.
            exit = false;

            // If the certificate cannot be enabled, the method returns before Connect, so no
            // handler ever runs and Main goes straight to "Bye!".
            if (!orderAPI.EnableMEGACA("A123456789.pfx", "A123456789", "<cert-password>")) {
                string strMsg = orderAPI.GetLastErrorMsg();
                Console.WriteLine(strMsg);
                return;
            } else {
                Console.WriteLine("已成功設定簽章憑證");
            }

            // The logon is not done here; it starts in OnConnected once the connection event
            // arrives.
            orderAPI.Connect("spapitest.example", 56789, 10);

            // wait login done.
            while (!FIsLogon && !exit) {
                // Polls once a second instead of blocking, so it ends as soon as either handler
                // flips a flag: FIsLogon after a good logon, exit after a disconnect.
                System.Threading.Thread.Sleep(1000);
            }

            // Each pass shows the menu, reads one choice and runs at most one branch; exit is
            // checked only between passes, so a disconnect during input is noticed after that
            // choice finishes.
            while (!exit) {

                Console.WriteLine("[Select function]");
                Console.WriteLine(" 1:新單");
                Console.WriteLine(" 2:刪單委託");
                Console.WriteLine(" 3:改單");
                Console.WriteLine(" 4:複委託新單");
                Console.WriteLine(" 5:複委託刪單");
                Console.WriteLine(" 6.Stock-即時帳務查詢");
                Console.WriteLine(" 7.Stock-委託查詢");
                Console.WriteLine(" 8.Stock-成交查詢");
                Console.WriteLine(" 9.Future-委託查詢");
                Console.WriteLine("10.Future-成交查詢");
                Console.WriteLine("11.Future-即時未平倉查詢");
                Console.WriteLine("12.Future-即時權益暨保證金查詢");
                Console.WriteLine("13.密碼變更");
                Console.WriteLine("14.複委託庫存查詢");
                Console.WriteLine("15.複委託委託查詢");
                Console.WriteLine("16.複委託成交查詢");
                Console.WriteLine("17.複委託商品資料下載");
                Console.WriteLine("18.複委託幣別資料下載");
                Console.WriteLine("19.複委託市場資料下載");
                Console.WriteLine("20.取得開高低收成交量/月K線資料");
                Console.WriteLine("21.取得開高低收成交量/周K線資料");
                Console.WriteLine("22.取得日K/技術指標/價量資料-個股多期");
                Console.WriteLine("23.取得還原月K(個股、ETF、大盤)資料 - 單股單期");
                Console.WriteLine("24.取得還原周K(個股、ETF、大盤)資料 - 單股單期");
                Console.WriteLine("25.取得還原日K(個股、ETF、大盤)資料 - 單股單期");


                Console.Write(" 0:Quit ->");
                string str = Console.ReadLine();
                // ReadLine already drops the line break, so this TrimEnd only matters if stray CR
                // or LF characters remain; other whitespace is kept, and int.TryParse below still
                // accepts " 7" as 7.
                str = str.TrimEnd('\n', '\r');
                // Numbers outside 0 to 25 match no branch and simply show the menu again, as does
                // text that is no number.
                if (!int.TryParse(str, out int test_func)) continue;

                // New order: all eleven arguments come from prompts except the second, a fixed
                // literal. Market, side, type, time in force, session, position effect and
                // TWSEOrdTyp are passed through as typed, without checking them against the hints.
                if (test_func == 1) {
                    Console.Write("[Market] (fut:futures opt:options tse:stock otc:otc_stock) ->");
                    string Market = Console.ReadLine();
                    Market = Market.TrimEnd('\n', '\r');
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');
                    Console.Write("[Price] ->");
                    string Price = Console.ReadLine();
                    Price = Price.TrimEnd('\n', '\r');
                    Console.Write("[Quantity] ->");
                    string Quantity = Console.ReadLine();
                    Quantity = Quantity.TrimEnd('\n', '\r');
                    Console.Write("[Side] (B:Buy S:Sell) ->");
                    string Side = Console.ReadLine();
                    Side = Side.TrimEnd('\n', '\r');
                    Console.Write("[OrderType] (L:限價 M:市價 P:Market with protection) ->");
                    string OrderType = Console.ReadLine();
                    OrderType = OrderType.TrimEnd('\n', '\r');
                    Console.Write("[TimeInForce] (R:ROD I:IOC F:FOK) ->");
                    string TimeInForce = Console.ReadLine();
                    TimeInForce = TimeInForce.TrimEnd('\n', '\r');

                    Console.Write("[TadingSession] (N:普通 I:盤中零股 O:盤後零股 A:盤後定價) ->");
                    string TradingSession = Console.ReadLine();
                    TradingSession = TradingSession.TrimEnd('\n', '\r');

                    Console.Write("[PositionEffect] (A:Auto(證券用A、期貨自動) D:DayTrade(期貨當沖)) ->");
                    string PositionEffect = Console.ReadLine();
                    PositionEffect = PositionEffect.TrimEnd('\n', '\r');

                    Console.Write("[TWSEOrdTyp] (空白:期貨下單 0:證券一般 3:證券融資 4:證券融劵 A:證券當沖) ->");
                    string TWSEOrdTyp = Console.ReadLine();
                    TWSEOrdTyp = TWSEOrdTyp.TrimEnd('\n', '\r');

                    // Parsing happens after all prompts, so bad input costs a full re-entry; the
                    // || short-circuits, so a bad price skips the quantity parse. double.TryParse
                    // uses the current culture, so whether "12.5" or "12,5" parses depends on it.
                    // On failure nothing is sent and the menu is shown again.
                    if (!double.TryParse(Price, out double dPrice) || !int.TryParse(Quantity, out int nQty)) {
                        Console.WriteLine("Price and Quantity must be numbers.");
                        continue;
                    }
                    // The return value is a request ID; here only 0 is treated as an error, and a
                    // nonzero ID is not printed.
                    long nReqID = orderAPI.SendNewOrderEx(Market, "1A2B34C", Symbol, dPrice, Side, nQty,
                                            OrderType, TimeInForce, TradingSession, PositionEffect, TWSEOrdTyp);

                    // if error
                    if (nReqID == 0) {
                        // GetLastErrorMsg is read right after the failed call, so it describes
                        // this send and not an earlier one.
                        string strMsg = orderAPI.GetLastErrorMsg();
                        Console.WriteLine(strMsg);
                    }

                } else if (test_func == 2) {
                    // Cancel: needs the OrderID of an existing order plus its market, symbol,
                    // price, side, session and TWSEOrdTyp; there is no quantity prompt.
                    Console.Write("[Market] (fut:futures opt:options tse:stock otc:otc_stock) ->");
                    string Market = Console.ReadLine();
                    Market = Market.TrimEnd('\n', '\r');
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');
                    Console.Write("[Price] ->");
                    string Price = Console.ReadLine();
                    Price = Price.TrimEnd('\n', '\r');
                    Console.Write("[Side] (B:Buy S:Sell) ->");
                    string Side = Console.ReadLine();
                    Side = Side.TrimEnd('\n', '\r');

                    Console.Write("[TadingSession] (N:普通 I:盤中零股 O:盤後零股 A:盤後定價) ->");
                    string TradingSession = Console.ReadLine();
                    Console.Write("[OrderID] ->");
                    string OrderID = Console.ReadLine();
                    OrderID = OrderID.TrimEnd('\n', '\r');
                    // TradingSession is trimmed after OrderID is read, but both are trimmed before
                    // SendCancelOrderEx, so the order of these steps does not change what is sent.
                    TradingSession = TradingSession.TrimEnd('\n', '\r');
                    Console.Write("[TWSEOrdTyp] (空白:期貨下單 0:證券一般 3:證券融資 4:證券融劵 A:證券當沖) ->");
                    string TWSEOrdTyp = Console.ReadLine();
                    TWSEOrdTyp = TWSEOrdTyp.TrimEnd('\n', '\r');

                    // Only the price is parsed here; a failure skips the send and shows the menu
                    // again.
                    if (!double.TryParse(Price, out double dPrice)) {
                        Console.WriteLine("Price must be a number.");
                        continue;
                    }
                    // The second argument is a fixed literal for cancels, different from the one
                    // used for new orders.
                    long nReqID = orderAPI.SendCancelOrderEx(Market, "testUDD_Cancel", Symbol, dPrice, Side, OrderID, TradingSession, TWSEOrdTyp);


                    // if error
                    if (nReqID == 0) {
                        string strMsg = orderAPI.GetLastErrorMsg();
                        Console.WriteLine(strMsg);
                    }
                } else if (test_func == 3) {
                    // Replace: reads the same fields as a new order plus the OrderID of the order
                    // to change; PositionEffect is read but is not among the arguments passed to
                    // SendReplaceOrderEx.
                    Console.Write("[Market] (fut:futures opt:options tse:stock otc:otc_stock) ->");
                    string Market = Console.ReadLine();
                    Market = Market.TrimEnd('\n', '\r');
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');
                    Console.Write("[Price] ->");
                    string Price = Console.ReadLine();
                    Price = Price.TrimEnd('\n', '\r');
                    Console.Write("[Quantity] ->");
                    string Quantity = Console.ReadLine();
                    Quantity = Quantity.TrimEnd('\n', '\r');
                    Console.Write("[Side] (B:Buy S:Sell) ->");
                    string Side = Console.ReadLine();
                    Side = Side.TrimEnd('\n', '\r');
                    Console.Write("[OrderID] ->");
                    string OrderID = Console.ReadLine();
                    OrderID = OrderID.TrimEnd('\n', '\r');
                    Console.Write("[OrderType] (L:限價 M:市價 P:Market with protection) ->");
                    string OrderType = Console.ReadLine();
                    OrderType = OrderType.TrimEnd('\n', '\r');
                    Console.Write("[TimeInForce] (R:ROD I:IOC F:FOK) ->");
                    string TimeInForce = Console.ReadLine();
                    TimeInForce = TimeInForce.TrimEnd('\n', '\r');

                    Console.Write("[TadingSession] (N:普通 I:盤中零股 O:盤後零股 A:盤後定價) ->");
                    string TradingSession = Console.ReadLine();
                    TradingSession = TradingSession.TrimEnd('\n', '\r');

                    Console.Write("[PositionEffect] (A:Auto(證券用A、期貨自動) D:DayTrade(期貨當沖)) ->");
                    string PositionEffect = Console.ReadLine();
                    PositionEffect = PositionEffect.TrimEnd('\n', '\r');

                    Console.Write("[TWSEOrdTyp] (空白:期貨下單 0:證券一般 3:證券融資 4:證券融劵 A:證券當沖) ->");
                    string TWSEOrdTyp = Console.ReadLine();
                    TWSEOrdTyp = TWSEOrdTyp.TrimEnd('\n', '\r');

                    if (!double.TryParse(Price, out double dPrice) || !int.TryParse(Quantity, out int nQty)) {
                        Console.WriteLine("Price and Quantity must be numbers.");
                        continue;
                    }
                    // Argument order differs from SendNewOrderEx: OrderID and Side come before
                    // price and quantity, so moving fields between these calls needs care.
                    long nReqID = orderAPI.SendReplaceOrderEx(Market, "testUDD_Replace", Symbol, OrderID, Side, dPrice, nQty,
                                            OrderType, TimeInForce, TradingSession, TWSEOrdTyp);


                    // if error
                    if (nReqID == 0) {
                        string strMsg = orderAPI.GetLastErrorMsg();
                        Console.WriteLine(strMsg);
                    }

                } else if (test_func == 4) {
                    // Foreign new order: takes an exchange instead of a market and adds a stop
                    // price, currency and ExecInst, with no session, position effect or
                    // TWSEOrdTyp.
                    Console.Write("[Exchange] ->");
                    string Exchange = Console.ReadLine();
                    Exchange = Exchange.TrimEnd('\n', '\r');
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');
                    Console.Write("[Price] ->");
                    string Price = Console.ReadLine();
                    Price = Price.TrimEnd('\n', '\r');

                    Console.Write("[StopPrice] ->");
                    string StopPrice = Console.ReadLine();
                    StopPrice = StopPrice.TrimEnd('\n', '\r');

                    Console.Write("[Quantity] ->");
                    string Quantity = Console.ReadLine();
                    Quantity = Quantity.TrimEnd('\n', '\r');

                    Console.Write("[Side] (B:Buy S:Sell) ->");
                    string Side = Console.ReadLine();
                    Side = Side.TrimEnd('\n', '\r');

                    // The order type codes are printed as a list because they are two letters
                    // long; whatever is typed is passed on unchecked.
                    Console.WriteLine("[OrderType]");
                    Console.WriteLine("    L: 限價");
                    Console.WriteLine("    M: 市價");
                    Console.WriteLine("   SL: 停損限價");
                    Console.WriteLine("   OL: 開盤LMT");
                    Console.WriteLine("   CL: 收盤LMT");
                    Console.WriteLine("   OM: 開盤MKT");
                    Console.WriteLine("   CM: 收盤MKT");
                    Console.WriteLine("   VL: VWAP LMT");
                    Console.WriteLine("   TL: TWAP LMT");
                    Console.WriteLine("   VM: VWAP MKT");
                    Console.WriteLine("   TM: TWAP MKT");
                    Console.Write(" ->");

                    string OrderType = Console.ReadLine();
                    OrderType = OrderType.TrimEnd('\n', '\r');
                    Console.Write("[TimeInForce] (R:ROD I:IOC F:FOK) ->");
                    string TimeInForce = Console.ReadLine();
                    TimeInForce = TimeInForce.TrimEnd('\n', '\r');



                    Console.Write("[Currency] (1:TWD 2:NON-TWD ->");
                    string Currency = Console.ReadLine();
                    Currency = Currency.TrimEnd('\n', '\r');

                    Console.Write("[ExecInst] (G:All or None) ->");
                    string ExecInst = Console.ReadLine();
                    ExecInst = ExecInst.TrimEnd('\n', '\r');

                    // Three parses chained with ||: price, stop price, quantity. The first one
                    // that fails stops the chain, so for input "10", "x", "5" the quantity is
                    // never parsed and no order is sent.
                    if (!double.TryParse(Price, out double dPrice) || !double.TryParse(StopPrice, out double dStopPrice) || !int.TryParse(Quantity, out int nQty)) {
                        Console.WriteLine("Price, StopPrice and Quantity must be numbers.");
                        continue;
                    }
                    // Returns a request ID like the domestic sends; 0 is handled as an error the
                    // same way.
                    long nReqID = orderAPI.SendNewForeignOrder(Exchange, "1A2B34C", Symbol, dPrice, dStopPrice,
                        Side, nQty, OrderType, TimeInForce, Currency, ExecInst);


                    // if error
                    if (nReqID == 0) {
                        string strMsg = orderAPI.GetLastErrorMsg();
                        Console.WriteLine(strMsg);
                    }
                } else if (test_func == 5) {
                    // Foreign cancel: only exchange, symbol, side and OrderID are read; no price
                    // is needed, so there is no numeric parsing and this call is always made.
                    Console.Write("[Exchange] ->");
                    string Exchange = Console.ReadLine();
                    Exchange = Exchange.TrimEnd('\n', '\r');
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');
                    Console.Write("[Side] (B:Buy S:Sell) ->");
                    string Side = Console.ReadLine();
                    Side = Side.TrimEnd('\n', '\r');
                    Console.Write("[OrderID] ->");
                    string OrderID = Console.ReadLine();
                    OrderID = OrderID.TrimEnd('\n', '\r');

                    // The second argument is a fixed literal for foreign cancels.
                    long nReqID = orderAPI.SendCancelForeignOrder(Exchange, "CxllForeign", Symbol, Side, OrderID);


                    // if error
                    if (nReqID == 0) {
                        string strMsg = orderAPI.GetLastErrorMsg();
                        Console.WriteLine(strMsg);
                    }

                } else if (test_func == 6) {
                    // Stock account query: from here to choice 19 each branch packs its prompts
                    // into a string dictionary and prints the string the API returns, with no
                    // request ID or GetLastErrorMsg check.
                    Console.Write("[branch_id] ->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');
                    // The dictionary keys are the parameter names the query receives; values are
                    // passed as typed, so an empty line becomes an empty string value, not a
                    // missing key.
                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id} };

                    string result = orderAPI.MakeStockAccountInquriy(args);
                    Console.WriteLine(result);
                } else if (test_func == 7) {
                    // Stock order query: five parameters, all passed as strings without checks.
                    Console.Write("[branch_id] ->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');

                    Console.Write("[apcode] ->");
                    string apcode = Console.ReadLine();
                    apcode = apcode.TrimEnd('\n', '\r');

                    Console.Write("[market] ->");
                    string market = Console.ReadLine();
                    market = market.TrimEnd('\n', '\r');

                    Console.Write("[qry_type] ->");
                    string qry_type = Console.ReadLine();
                    qry_type = qry_type.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id },
                        { "apcode", apcode },
                        { "market", market },
                        { "qry_type", qry_type} };

                    string result = orderAPI.QueryStkOrder(args);
                    Console.WriteLine(result);
                } else if (test_func == 8) {
                    // Stock fill query: like choice 7 but without apcode and market.
                    Console.Write("[branch_id] ->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');

                    Console.Write("[qry_type] ->");
                    string qry_type = Console.ReadLine();
                    qry_type = qry_type.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id },
                        { "qry_type", qry_type} };

                    string result = orderAPI.QueryStkMatch(args);
                    Console.WriteLine(result);
                } else if (test_func == 9) {
                    // Futures order query; the prompt hint is shown only, and the branch_id typed
                    // is sent unchanged.
                    Console.Write("[branch_id] (固定傳098)->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');

                    Console.Write("[type] ->");
                    string type = Console.ReadLine();
                    type = type.TrimEnd('\n', '\r');

                    Console.Write("[apcode] ->");
                    string apcode = Console.ReadLine();
                    apcode = apcode.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id },
                        { "type", type },
                        { "apcode", apcode } };

                    string result = orderAPI.QueryFutOrder(args);
                    Console.WriteLine(result);
                } else if (test_func == 10) {
                    // Futures fill query with just branch_id and cust_id.
                    Console.Write("[branch_id] 固定傳098->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');


                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id } };

                    string result = orderAPI.QueryFutMatch(args);
                    Console.WriteLine(result);
                } else if (test_func == 11) {
                    // Futures open position query with just branch_id and cust_id.
                    Console.Write("[branch_id] 固定傳098->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');


                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id } };

                    string result = orderAPI.QueryFutUncoverRT(args);
                    Console.WriteLine(result);
                } else if (test_func == 12) {
                    // Futures margin query; adds a type parameter to branch_id and cust_id.
                    Console.Write("[branch_id] 固定傳098->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');

                    Console.Write("[type] ->");
                    string type = Console.ReadLine();
                    type = type.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id },
                        { "type", type } };

                    string result = orderAPI.QueryMargin(args);
                    Console.WriteLine(result);
                } else if (test_func == 13) {
                    // Password change: cust_id and func go into the initializer, then the old and
                    // new values are read and appended.
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');
                    Console.Write("[func] ->");
                    string func = Console.ReadLine();
                    func = func.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "cust_id", cust_id },
                        { "func", func} };

                    Console.Write("[oldpwd] ->");
                    string oldpwd = Console.ReadLine();
                    oldpwd = oldpwd.TrimEnd('\n', '\r');
                    Console.Write("[newpwd] ->");
                    string newpwd = Console.ReadLine();
                    newpwd = newpwd.TrimEnd('\n', '\r');

                    // Dictionary.Add throws on a key already present; these two keys differ from
                    // the two set in the initializer, so both adds succeed.
                    args.Add("oldpwd", oldpwd);
                    args.Add("newpwd", newpwd);
                    
                    string result = orderAPI.ChangePassword(args);
                    Console.WriteLine(result);
                } else if (test_func == 14) {
                    // Foreign stock holdings query, keyed by cust_id alone.
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "cust_id", cust_id }};

                    string result = orderAPI.QueryForeignStockInventory(args);
                    Console.WriteLine(result);
                } else if (test_func == 15) {
                    // Foreign order query; qry_kind is printed as a menu of nine codes, but the
                    // typed text is sent without checking it is one of them.
                    Console.Write("[branch_id] ->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');
                    Console.WriteLine("[qry_kind]");
                    Console.WriteLine("0:全部委託單");
                    Console.WriteLine("1:委託處理中");
                    Console.WriteLine("2:委託成功");
                    Console.WriteLine("3:全部成交");
                    Console.WriteLine("4:部分成交");
                    Console.WriteLine("5:刪單成功");
                    Console.WriteLine("6:刪單處理中");
                    Console.WriteLine("7:預約單");
                    Console.WriteLine("8:委託失敗");
                    Console.Write("->");


                    string qry_kind = Console.ReadLine();
                    qry_kind = qry_kind.TrimEnd('\n', '\r');


                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id },
                        { "qry_kind", qry_kind} };

                    string result = orderAPI.QueryForeignStockOrder(args);
                    Console.WriteLine(result);
                } else if (test_func == 16) {
                    // Foreign fill query with branch_id and cust_id only.
                    Console.Write("[branch_id] ->");
                    string branch_id = Console.ReadLine();
                    branch_id = branch_id.TrimEnd('\n', '\r');
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');



                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "branch_id", branch_id },
                        { "cust_id", cust_id } };

                    string result = orderAPI.QueryForeignStockFilled(args);
                    Console.WriteLine(result);
                } else if (test_func == 17) {
                    // Product data download: the file name is passed as a separate argument, not
                    // inside the dictionary, and it is not checked for existence or validity here.
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');

                    Console.Write("[keyword] ->");
                    string keyword = Console.ReadLine();
                    keyword = keyword.TrimEnd('\n', '\r');

                    Console.Write("[gz file name] ->");
                    string gz_file_name = Console.ReadLine();
                    gz_file_name = gz_file_name.TrimEnd('\n', '\r');

                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "cust_id", cust_id },
                        { "keyword", keyword } };

                    string result = orderAPI.DownloadForeignStockProductData(args, gz_file_name);
                    Console.WriteLine(result);
                } else if (test_func == 18) {
                    // Currency data download with cust_id only; unlike choice 17 no file name is
                    // given.
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');


                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "cust_id", cust_id }};

                    string result = orderAPI.DownloadForeignStockCurrencyData(args);
                    Console.WriteLine(result);
                } else if (test_func == 19) {
                    // Market data download with cust_id only.
                    Console.Write("[cust_id] ->");
                    string cust_id = Console.ReadLine();
                    cust_id = cust_id.TrimEnd('\n', '\r');


                    Dictionary<string, string> args = new Dictionary<string, string>() {
                        { "cust_id", cust_id }};

                    string result = orderAPI.DownloadForeignStockMarketData(args);
                    Console.WriteLine(result);
                }else if (test_func == 20) {
                    // Monthly bar data: choices 20 to 25 each take only a symbol and print the
                    // string result, with no parameter dictionary.
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');

                    string result = orderAPI.GetMKChartData(Symbol);
                    Console.WriteLine(result);

                } else if (test_func == 21) {
                    // Weekly bar data for one symbol.
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');

                    string result = orderAPI.GetWKChartData(Symbol);
                    Console.WriteLine(result);

                } else if (test_func == 22) {
                    // Daily bar and indicator data for one symbol.
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');

                    string result = orderAPI.GetDKChartData(Symbol);
                    Console.WriteLine(result);

                } else if (test_func == 23) {
                    // Adjusted monthly bars for one symbol.
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');

                    string result = orderAPI.GetAdjustedMKChartData(Symbol);
                    Console.WriteLine(result);

                } else if (test_func == 24) {
                    // Adjusted weekly bars for one symbol.
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');

                    string result = orderAPI.GetAdjustedWKChartData(Symbol);
                    Console.WriteLine(result);

                } else if (test_func == 25) {
                    // Adjusted daily bars for one symbol.
                    Console.Write("[Symbol] ->");
                    string Symbol = Console.ReadLine();
                    Symbol = Symbol.TrimEnd('\n', '\r');

                    string result = orderAPI.GetAdjustedDKChartData(Symbol);
                    Console.WriteLine(result);

                } else if (test_func == 0) {
                    // Returns straight out of MainLoop without setting exit or disconnecting; Main
                    // then prints "Bye!" and ends.
                    return;
                }


            }
        }
    }
}

/*
 * Connects to a quote feed through talroLor.spdQuoteAPI and prints every callback it receives
 * until the feed disconnects. Main creates a Program and runs MainLoop, which assigns six handlers
 * to the API's delegate fields, calls Logon, and then polls the exit flag. OnDisconnected sets
 * that flag, which ends the loop and lets Main print its farewell. OnContractDownloadComplete
 * reads the API's contract collections and subscribes to up to three keys when they are present.
 * Quote and trade data then arrive through OnOrderBook and OnTrade.
 */
using System;
using System.Linq;

namespace testPyQuoteAPI
{
    class Program
    {
        static void Main(string[] args)
        {
            Program p = new Program();
            p.MainLoop();
            // Reached only after MainLoop returns, which happens once OnDisconnected has set exit.
            Console.WriteLine("Bye!");
        }


        /// <summary>
        /// Stays null until MainLoop creates it, so OnContractDownloadComplete depends on being
        /// called after that assignment. exit is written by OnDisconnected and read by MainLoop's
        /// wait loop.
        /// </summary>
        talroLor.spdQuoteAPI quoteAPI = null;
        bool exit = false;
        Program()
        {

        }

        public void OnConnected()
        {
            Console.WriteLine("-------------- OnConnected() --------------");
        }
        public void OnDisconnected()
        {
            Console.WriteLine("-------------- OnDisConnected() --------------");
            // Setting the flag ends MainLoop's wait within about one second, at the next wake-up
            // from Sleep.
            exit = true;
        }
        public void OnOrderBook(string Exchange, string Symbol, string MsgTime, talroLor.MsgOrderBook OrderBook)
        {
            Console.WriteLine("-------------- OnOrderBook() --------------");
            Console.WriteLine("--- Exchange[" + Exchange +
                "]  Symbol[" + Symbol + "]  MsgTime[" + MsgTime + "]");
            // Prints five bid levels as price(quantity) pairs, with ten format arguments in index
            // order.
            Console.WriteLine(string.Format("--- Bid1={0}({1})  Bid2={2}({3})  Bid3={4}({5})  Bid4={6}({7})  Bid5={8}({9})",
                OrderBook.BidPrice1, OrderBook.BidQty1, OrderBook.BidPrice2, OrderBook.BidQty2,
                OrderBook.BidPrice3, OrderBook.BidQty3, OrderBook.BidPrice4, OrderBook.BidQty4, OrderBook.BidPrice5, OrderBook.BidQty5));
            Console.WriteLine(string.Format("--- Ask1={0}({1})  Ask2={2}({3})  Ask3={4}({5})  Ask4={6}({7})  Ask5={8}({9})",
                OrderBook.AskPrice1, OrderBook.AskQty1, OrderBook.AskPrice2, OrderBook.AskQty2,
                OrderBook.AskPrice3, OrderBook.AskQty3, OrderBook.AskPrice4, OrderBook.AskQty4, OrderBook.AskPrice5, OrderBook.AskQty5));
            Console.WriteLine(string.Format("--- DerivedBid={0}({1})  DerivedAsk={2}({3})",
                OrderBook.DerivedBidPrice, OrderBook.DerivedBidQty, OrderBook.DerivedAskPrice, OrderBook.DerivedAskQty));
            Console.WriteLine(string.Format("--- IsTestMatch={0}", OrderBook.IsTestMatch));

        }

        public void OnTrade(string Exchange, string Symbol, string MatchTime, double MatchPrice, int MatchQty, bool isTestMatch)
        {
            Console.WriteLine("--------OnTrade---------------");
            Console.WriteLine("---Exchange[" + Exchange + "] symbol[" + Symbol + "]");
            Console.WriteLine(string.Format("---MatchTime={0} MatchPrice={1} MatchQty={2}", MatchTime, MatchPrice, MatchQty));
            Console.WriteLine(string.Format("---isTestMatch={0}", isTestMatch));
        }


        public void OnLogonResponse(bool isLogonOK, string ReplyMsg)
        {
            Console.WriteLine("-------------- OnLogonResponse() --------------");
            Console.WriteLine(string.Format("--- IsSucceed:{0} ReplyString:{1}", isLogonOK, ReplyMsg));

        }
        public void OnContractDownloadComplete(int TotalContracts)
        {
            Console.WriteLine(string.Format("-------------- OnContractDownloadComplete({0}) --------------", TotalContracts));
            // These counts come directly from the API's collections and are separate from the
            // TotalContracts argument printed above.
            Console.WriteLine(string.Format("已下載股票商品{0}筆", quoteAPI.Stocks.Count));
            Console.WriteLine(string.Format("已下載期貨商品{0}筆", quoteAPI.Futures.Count));
            Console.WriteLine(string.Format("已下載選擇權商品{0}筆", quoteAPI.Options.Count));

            // Each subscription is guarded by ContainsKey, so an absent key is skipped rather than
            // looked up with the indexer.
            if (quoteAPI.Stocks.ContainsKey("2330"))
                quoteAPI.SubscribeContract(quoteAPI.Stocks["2330"]);

            if (quoteAPI.Futures.ContainsKey("MXFE4"))
                quoteAPI.SubscribeContract(quoteAPI.Futures["MXFE4"]);
            if (quoteAPI.Futures.ContainsKey("TXFE4"))
                quoteAPI.SubscribeContract(quoteAPI.Futures["TXFE4"]);
        }


        public void MainLoop()
        {
            quoteAPI = new talroLor.spdQuoteAPI();
            // All handlers are assigned before Logon so that early callbacks reach them, and plain
            // assignment replaces any delegate already held in each field.
            quoteAPI.evOnConnected = OnConnected;
            quoteAPI.evOnDisconnected = OnDisconnected;
            quoteAPI.evOnLogonResponse = OnLogonResponse;
            quoteAPI.evOnContractDownloadComplete = OnContractDownloadComplete;
            quoteAPI.evOnOrderBook = OnOrderBook;
            quoteAPI.evOnTrade = OnTrade;
            exit = false;
            quoteAPI.Logon("0.0.0.0", 34567, "A123456789", "1234", true);
            // The loop ends only when OnDisconnected runs, so MainLoop never returns if no
            // disconnect arrives.
            while (!exit)
            {
                System.Threading.Thread.Sleep(1000);
            }

        }
    }
}

/*
 * Tests the quote API. A logon with contract download fills the Stocks, Futures and Options maps.
 * Subscribe replays a stored book and trades through the callbacks once per symbol, until
 * UnsubscribeAll resets that. Failures leave a GetLastErrorMsg text. The file also checks the
 * chart calls of an order API and runs the quote console as a process.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace talroLor.Tests
{
    public class QuoteTests
    {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so every test starts with a
        /// fresh api and an empty events list.
        /// </summary>
        readonly spdQuoteAPI api = new spdQuoteAPI();
        readonly List<string> events = new List<string>();

        public QuoteTests()
        {
            api.evOnConnected = () => events.Add("Connected");
            api.evOnLogonResponse = (ok, msg) => events.Add($"Logon {ok} {msg}");
            api.evOnContractDownloadComplete = total => events.Add($"Complete {total}");
            // The book line lists five bid prices, five bid quantities, five ask prices and five
            // ask quantities. These are followed by the derived bid price and quantity, the
            // derived ask price and quantity, and the test-match flag.
            api.evOnOrderBook = (exchange, symbol, time, b) => events.Add(
                $"Book {exchange} {symbol} {time} {b.BidPrice1} {b.BidPrice2} {b.BidPrice3} {b.BidPrice4} {b.BidPrice5} " +
                $"{b.BidQty1} {b.BidQty2} {b.BidQty3} {b.BidQty4} {b.BidQty5} {b.AskPrice1} {b.AskPrice2} {b.AskPrice3} {b.AskPrice4} {b.AskPrice5} " +
                $"{b.AskQty1} {b.AskQty2} {b.AskQty3} {b.AskQty4} {b.AskQty5} {b.DerivedBidPrice} {b.DerivedBidQty} {b.DerivedAskPrice} {b.DerivedAskQty} {b.IsTestMatch}");
            api.evOnTrade = (exchange, symbol, time, price, qty, test) => events.Add($"Trade {exchange} {symbol} {time} {price} {qty} {test}");
        }

        /// <summary>
        /// MaturityDate and Category are placed between bars, so an empty maturity shows as two
        /// bars in a row.
        /// </summary>
        static string Describe(ContractInfo c) =>
            $"{c.Exchange} {c.Symbol} {c.DisplayName}|{c.MaturityDate}|{c.Category} {c.BullPx} {c.BearPx} {c.RefPx} {c.ContractMultiplier} {c.StrikePx} " +
            $"{c.Market} {c.TradeUnit} {c.DayTrade} {c.WarningStock} {c.TradeFlag} {c.IsWarrant} {c.CallPut}";

        [Fact]
        public void ContractDownload_FillsStocksFuturesAndOptions()
        {
            // The last argument true downloads contracts during logon, which adds the Complete
            // event after Connected and Logon.
            Assert.True(api.Logon("localhost", 34567, "A123456789", "1234", true));
            Assert.True(api.IsConnected());
            Assert.Equal(new[] { "Connected", "Logon True logon of A123456789 succeeded", "Complete 11" }, events);
            // The keys are compared as an ordered sequence, so the order in which they were added
            // matters.
            Assert.Equal(new[] { "2330", "6488", "030012" }, api.Stocks.Keys);
            Assert.Equal(new[] { "MXFE4", "TXFE4" }, api.Futures.Keys);
            Assert.Equal(new[] { "TXO20000E4", "TXO20000Q4" }, api.Options.Keys);
            // Stocks have an empty maturity. The warrant 030012 has a maturity, IsWarrant True and
            // a strike price of 650.
            Assert.Equal("TWSE 2330 TSMC||Semiconductor 660 540 600 1 0 tse 1000 Yes 0 True False None", Describe(api.Stocks["2330"]));
            Assert.Equal("TPEX 6488 GlobalWafers||Semiconductor 495 405 450 1 0 otc 1000 OnlyBuy 1 True False None", Describe(api.Stocks["6488"]));
            Assert.Equal("TWSE 030012 TSMC Call Warrant|20241231|Warrant 2.2 1.8 2 1 650 tse 1000 No 0 False True None", Describe(api.Stocks["030012"]));
            Assert.Equal("TAIFEX MXFE4 Mini-TAIEX 2024/05|20240515|Index 22000 18000 20000 50 0 fut 1 Yes 0 True False None", Describe(api.Futures["MXFE4"]));
            Assert.Equal("TAIFEX TXO20000E4 TAIEX Call 20000|20240515|Index 2150 0.1 150 50 20000 opt 1 No 0 True False Call", Describe(api.Options["TXO20000E4"]));
            Assert.Equal("Put", api.Options["TXO20000Q4"].CallPut);
        }

        [Fact]
        public void Subscribe_ReplaysTheBookAndTheTrades()
        {
            // A logon with false skips the contract download; Subscribe still works without it.
            api.Logon("localhost", 34567, "A123456789", "1234", false);
            events.Clear();
            Assert.True(api.Subscribe("TAIFEX", "MXFE4"));
            // MXFE4 replays one book and then two trades. The derived fields are zero, and the
            // first trade is flagged as a test match.
            Assert.Equal(new[] {
                "Book TAIFEX MXFE4 2024/04/29 08:44:58 20000 19999 19998 19997 19996 5 6 7 8 9 20001 20002 20003 20004 20005 4 5 6 7 8 0 0 0 0 False",
                "Trade TAIFEX MXFE4 2024/04/29 08:44:59 20000 3 True",
                "Trade TAIFEX MXFE4 2024/04/29 08:45:00 20001 2 False" }, events);
            events.Clear();
            Assert.True(api.Subscribe("TWSE", "2330"));
            // The 2330 book has non-zero derived bid and ask and is a test match. In all, nine
            // lines are replayed.
            Assert.Equal("Book TWSE 2330 2024/04/29 08:59:50 598 597 596 595 594 10 20 30 40 50 600 601 602 603 604 15 25 35 45 55 599 5 599.5 6 True", events[0]);
            Assert.Equal(9, events.Count);
        }

        [Fact]
        public void Subscribe_OfUnknownSymbolOrBeforeLogon_Fails()
        {
            // The empty password fails the logon, so Subscribe then fails with "not logged on".
            Assert.False(api.Logon("localhost", 34567, "A123456789", "", true));
            Assert.False(api.Subscribe("TWSE", "2330"));
            Assert.Equal("not logged on", api.GetLastErrorMsg());
            // A DownloadContracts call before any successful logon leaves Stocks empty, and the
            // later logon with false does not fill it either.
            api.DownloadContracts();
            api.Logon("localhost", 34567, "A123456789", "1234", false);
            Assert.False(api.Subscribe("TWSE", "9999"));
            Assert.Equal("no quotes for TWSE 9999", api.GetLastErrorMsg());
            Assert.Empty(api.Stocks);
        }

        [Fact]
        public void UnsubscribeAll_LetsASubscriptionReplayAgain()
        {
            api.Logon("localhost", 34567, "A123456789", "1234", false);
            api.Subscribe("TAIFEX", "TXFE4");
            // A second subscribe to the same symbol returns true but replays nothing. The count
            // stays at four: Connected, Logon, one book and one trade.
            Assert.True(api.Subscribe("TAIFEX", "TXFE4"));
            Assert.Equal(4, events.Count);
            api.UnsubscribeAll();
            // After UnsubscribeAll, the same subscribe replays the book and the trade again,
            // adding two lines.
            api.Subscribe("TAIFEX", "TXFE4");
            Assert.Equal(6, events.Count);
            // A download after logon appends the Complete event at index 6.
            api.DownloadContracts();
            Assert.Equal("Complete 11", events[6]);
        }

        [Fact]
        public void Charts_HaveMonthWeekAndDayBars()
        {
            // The chart calls work on an order API that never connected.
            spdOrderAPI order = new spdOrderAPI();
            // Month bars merge day bars. The first month's two day bars give open 600, high 605,
            // low 598, close 598 and volume 300 + 130 = 430.
            Assert.Equal("Date,Open,High,Low,Close,Volume\n2024/04/01,600,605,598,598,430\n2024/05/01,610,620,610,615,250", order.GetMKChartData("2330"));
            // The first week bar merges the first three day bars: high 610, low 598, close 610
            // from the last of them, and volume 300 + 130 + 120 = 550.
            Assert.Equal("Date,Open,High,Low,Close,Volume\n2024/04/29,600,610,598,610,550\n2024/05/06,612,620,612,615,130", order.GetWKChartData("2330"));
            Assert.Equal("Date,Open,High,Low,Close,Volume\n2024/04/29,600,605,600,605,300\n2024/04/30,603,603,598,598,130\n" +
                "2024/05/02,610,610,610,610,120\n2024/05/06,612,620,612,615,130", order.GetAdjustedDKChartData("2330"));
            // An unknown symbol returns only the header.
            Assert.Equal("Date,Open,High,Low,Close,Volume", order.GetDKChartData("9999"));
        }

        [Fact]
        public void QuoteConsole_PrintsTheBookAndTradesOf2330()
        {
            using var p = Programs.Start("testPyQuoteAPI", "testPyQuoteAPI", System.IO.Path.GetTempPath());
            List<string> lines = new List<string>();
            // Reading runs on its own task, so the wait can time out. The loop stops at the first
            // line that starts with the TWSE marker and then adds that line; at the end of output
            // it adds null instead.
            Task reading = Task.Run(() =>
            {
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null && !line.StartsWith("---Exchange[TWSE]"))
                    lines.Add(line);
                lines.Add(line);
            });
            bool done = reading.Wait(30000);
            // The process is killed whether or not the marker arrived, so it never outlives the
            // test.
            p.Kill();
            Assert.True(done);
            Assert.Contains("已下載股票商品3筆", lines);
            Assert.Contains("--- Exchange[TWSE]  Symbol[2330]  MsgTime[2024/04/29 08:59:50]", lines);
            // The last line read must be the marker itself; if the output ended first, that line
            // is null and the check fails.
            Assert.Equal("---Exchange[TWSE] symbol[2330]", lines[^1]);
        }
    }
}

/*
 * Runs the order and quote scenarios again from the talroLor32 test project, using the talroLor
 * classes. One events list per test instance collects shorter lines. The tests check order replies
 * and fills, that a callback without a handler is skipped, that a disposed API can be collected,
 * that nids count up within one API, and the results of contract download and subscription.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xunit;

namespace talroLor32.Tests
{
    /// <summary>
    /// talroLor32's own classes against the stand-in built as libtalroLor.dll.so.
    /// </summary>
    public class Variant32Tests
    {
        readonly List<string> events = new List<string>();

        /// <summary>
        /// Wires every order callback into events, then connects, logs on and sets only the TWSE
        /// account. Events are cleared afterwards, so each test sees only its own replies.
        /// </summary>
        talroLor.spdOrderAPI LoggedOnOrderAPI()
        {
            talroLor.spdOrderAPI api = new talroLor.spdOrderAPI();
            api.evOnConnected = () => events.Add("Connected");
            api.evOnDisconnected = () => events.Add("Disconnected");
            // The logon line keeps only the result, and the replace and reject lines keep only the
            // nid and, for rejects, the source.
            api.evOnLogonResponse = (ok, msg) => events.Add($"Logon {ok}");
            api.evOnNewOrder = (nid, udd, symbol, price, side, qty, type, tif, id) => events.Add($"New {nid} {udd} {symbol} {price} {side} {qty} {type} {tif} {id}");
            api.evOnOrderCanceled = (nid, udd, symbol, price, side, id) => events.Add($"Cancel {nid} {udd} {symbol} {price} {side} {id}");
            api.evOnOrderReplaced = (nid, udd, symbol, price, side, qty, type, tif, id) => events.Add($"Replace {nid}");
            api.evOnOrderRejected = (nid, udd, from, code, msg) => events.Add($"Reject {nid} {from}");
            api.evOnOrderFilled = (nid, udd, id, seq, price, qty, time) => events.Add($"Fill {nid} {udd} {id} {seq} {price} {qty}");
            api.Connect("localhost", 56789, 10);
            api.LogonProxy("A123456789", "pw", "1234567");
            api.SetAccount("TWSE", "7000", "1234567");
            events.Clear();
            return api;
        }

        [Fact]
        public void NewOrder_IsRepliedAndAMarketOrderFilled()
        {
            talroLor.spdOrderAPI api = LoggedOnOrderAPI();
            long nid = api.SendNewOrderEx("tse", "u", "2330", 600, "B", 2, "M", "R", "N", "A", "0");
            // A market order gives a New line and an immediate Fill for the full quantity at the
            // order price, with fill sequence 1.
            Assert.Equal(new[] { $"New {nid} u 2330 600 B 2 M R O000001", $"Fill {nid} u O000001 1 600 2" }, events);
        }

        [Fact]
        public void Events_WithoutAHandler_AreDropped()
        {
            using talroLor.spdOrderAPI api = new talroLor.spdOrderAPI();
            // Only the fill handler is set. The New reply for the same order produces no line and
            // no error, so events holds the fill alone.
            api.evOnOrderFilled = (nid, udd, id, seq, price, qty, time) => events.Add($"Fill {nid}");
            api.Connect("localhost", 56789, 10);
            api.LogonProxy("A123456789", "pw", "1234567");
            api.SetAccount("TWSE", "7000", "1234567");
            long nid = api.SendNewOrderEx("tse", "u", "2330", 600, "B", 2, "M", "R", "N", "A", "0");
            Assert.Equal(new[] { $"Fill {nid}" }, events);
        }

        /// <summary>
        /// NoInlining keeps the reference local to this frame, so after the method returns only the
        /// WeakReference points at the API when GC.Collect runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference DisposedOrderAPI()
        {
            // This API is disposed without connecting, unlike the logged-on case in OrderTests.
            talroLor.spdOrderAPI api = new talroLor.spdOrderAPI();
            api.Dispose();
            return new WeakReference(api);
        }

        [Fact]
        public void Dispose_LetsTheOrderAPIBeCollected()
        {
            WeakReference api = DisposedOrderAPI();
            GC.Collect();
            Assert.False(api.IsAlive);
        }

        [Fact]
        public void Cancel_ReplyCarriesTheNid()
        {
            talroLor.spdOrderAPI api = LoggedOnOrderAPI();
            api.SendNewOrderEx("tse", "u", "2330", 600, "S", 1, "L", "R", "N", "A", "0");
            long nid = api.SendCancelOrderEx("tse", "c", "2330", 600, "S", "O000001", "N", "0");
            // The new order is the first request on this fresh API, so the cancel, as the second
            // request, gets nid 2.
            Assert.Equal(2, nid);
            Assert.Equal("Cancel 2 c 2330 600 S O000001", events[1]);
        }

        [Fact]
        public void ContractDownload_FillsStocksFuturesAndOptions()
        {
            talroLor.spdQuoteAPI api = new talroLor.spdQuoteAPI();
            int total = 0;
            api.evOnContractDownloadComplete = n => total = n;
            Assert.True(api.Logon("localhost", 34567, "A123456789", "1234", true));
            // The total reported by the Complete event is 11.
            Assert.Equal(11, total);
            Assert.Equal(new[] { "2330", "6488", "030012" }, api.Stocks.Keys);
            Assert.Equal(new[] { "MXFE4", "TXFE4" }, api.Futures.Keys);
            talroLor.ContractInfo call = api.Options["TXO20000E4"];
            Assert.Equal("TAIFEX TXO20000E4 TAIEX Call 20000 opt 20000 150 No True Call",
                $"{call.Exchange} {call.Symbol} {call.DisplayName} {call.Market} {call.StrikePx} {call.RefPx} {call.DayTrade} {call.TradeFlag} {call.CallPut}");
            talroLor.ContractInfo otc = api.Stocks["6488"];
            // 6488 is on otc, with trade unit 1000, DayTrade OnlyBuy, WarningStock 1, and it is
            // not a warrant.
            Assert.Equal("otc 1000 OnlyBuy 1 False", $"{otc.Market} {otc.TradeUnit} {otc.DayTrade} {otc.WarningStock} {otc.IsWarrant}");
            Assert.Equal("Put", api.Options["TXO20000Q4"].CallPut);
        }

        [Fact]
        public void Subscribe_ReplaysTheBookAndTheTrade()
        {
            talroLor.spdQuoteAPI api = new talroLor.spdQuoteAPI();
            api.evOnOrderBook = (exchange, symbol, time, b) => events.Add(
                $"Book {symbol} {time} {b.BidPrice1} {b.BidQty5} {b.AskPrice5} {b.AskQty1} {b.DerivedBidPrice} {b.DerivedBidQty} {b.DerivedAskPrice} {b.DerivedAskQty} {b.IsTestMatch}");
            api.evOnTrade = (exchange, symbol, time, price, qty, test) => events.Add($"Trade {exchange} {symbol} {time} {price} {qty} {test}");
            // The logon with false skips the contract download; Subscribe works without it.
            api.Logon("localhost", 34567, "A123456789", "1234", false);
            Assert.True(api.Subscribe("TAIFEX", "TXFE4"));
            // TXFE4 replays one book and one trade. Neither is a test match, and the derived
            // fields are zero.
            Assert.Equal(new[] {
                "Book TXFE4 2024/04/29 08:45:01 20001 15 20006 21 0 0 0 0 False",
                "Trade TAIFEX TXFE4 2024/04/29 08:45:02 20002 1 False" }, events);
        }
    }
}

/*
 * Exercises the order API through OrderSession: certificate loading, disposal, connect and logon,
 * and the replies to new, cancel and replace requests for local and foreign stocks and futures.
 * Events are read in arrival order, so an index such as Events[1] depends on every earlier reply.
 * Order IDs and nids count up from the first request of a session. A refusal shows up either as
 * nid 0 with a GetLastErrorMsg text or as a Reject event.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

namespace talroLor.Tests
{
    public class OrderTests
    {
        [Fact]
        public void Certificate_IsEnabledFromAReadableFile()
        {
            // GetTempFileName creates an empty file, so the first call sees a readable path. After
            // the delete the same path fails, and the error text names it.
            string pfx = Path.GetTempFileName();
            OrderSession s = new OrderSession();
            Assert.True(s.Api.EnableMEGACA(pfx, "A123456789", "pwd"));
            File.Delete(pfx);
            Assert.False(s.Api.EnableMEGACA(pfx, "A123456789", "pwd"));
            Assert.Contains(pfx, s.Api.GetLastErrorMsg());
        }

        /// <summary>
        /// NoInlining keeps the local reference inside this frame. Once the method returns, only
        /// the WeakReference points at the object, so GC.Collect can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference DisposedOrderAPI()
        {
            // The session is logged on first, so the check covers an API that has connected and
            // received callbacks.
            spdOrderAPI api = OrderSession.LoggedOn().Api;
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
        public void Connect_LogonAndAccounts()
        {
            OrderSession s = new OrderSession();
            s.Api.Connect("localhost", 56789, 10);
            Assert.True(s.Api.IsConnected());
            Assert.True(s.Api.LogonProxy("A123456789", "pw", "1234567"));
            Assert.True(s.Api.SetAccount("TWSE", "7000", "1234567"));
            Assert.Equal("Connected", s.Events[0]);
            Assert.StartsWith("Logon True", s.Events[1]);
            Assert.Contains("A123456789", s.Events[1]);
        }

        [Fact]
        public void Disconnect_LogsOff()
        {
            OrderSession s = OrderSession.LoggedOn();
            s.Api.Disconnect();
            // LoggedOn already cleared Events, so Disconnected is the only line. The later order
            // gets nid 0 because the session is no longer connected.
            Assert.Equal(new[] { "Disconnected" }, s.Events);
            Assert.False(s.Api.IsConnected());
            Assert.Equal(0, s.NewStock("2330", 600, 1));
        }

        [Fact]
        public void NewOrder_IsRepliedAndAMarketOrderFilled()
        {
            OrderSession s = OrderSession.LoggedOn();
            long limit = s.NewStock("2330", 600.5, 2);
            long market = s.Api.SendNewOrderEx("fut", "m", "TXFE4", 20000, "S", 3, "M", "I", "N", "A", "");
            // nids go up by one per request, so the market order's nid is the limit order's nid
            // plus one.
            Assert.Equal(limit + 1, market);
            Assert.Equal($"New {limit} u 2330 600.5 B 2 L R O000001", s.Events[0]);
            Assert.Equal($"New {market} m TXFE4 20000 S 3 M I O000002", s.Events[1]);
            // Only the market order fills: at once, for its whole quantity, with fill sequence 1.
            // The limit order stays open, which is why there are exactly three lines.
            Assert.Equal($"Fill {market} m O000002 1 20000 3", s.Events[2]);
            Assert.Equal(3, s.Events.Count);
        }

        [Fact]
        public void Cancel_IsRepliedWithTheOrder()
        {
            OrderSession s = OrderSession.LoggedOn();
            s.NewStock("2330", 600, 1, side: "S");
            // Symbol, price and side are passed empty or zero. The reply still carries 2330, 600
            // and S, taken from the order that LastOrderID names.
            long nid = s.Api.SendCancelOrderEx("tse", "c", "", 0, "", s.LastOrderID, "N", "0");
            Assert.Equal($"Cancel {nid} c 2330 600 S O000001", s.Events[1]);
        }

        [Fact]
        public void Replace_SetsPriceAndQuantity()
        {
            OrderSession s = OrderSession.LoggedOn();
            s.NewStock("2330", 600, 1);
            // The reply keeps the original order ID and shows the new price 598 and quantity 5.
            long nid = s.Api.SendReplaceOrderEx("tse", "r", "2330", s.LastOrderID, "B", 598, 5, "L", "R", "N", "0");
            Assert.Equal($"Replace {nid} r 2330 598 B 5 L R O000001", s.Events[1]);
        }

        [Fact]
        public void ForeignStock_NewAndCancel()
        {
            OrderSession s = OrderSession.LoggedOn();
            long nid = s.Api.SendNewForeignOrder("US", "f", "AAPL", 190.25, 0, "B", 10, "L", "R", "2", "");
            Assert.Equal($"New {nid} f AAPL 190.25 B 10 L R O000001", s.Events[0]);
            long cancel = s.Api.SendCancelForeignOrder("US", "fc", "AAPL", "B", s.LastOrderID);
            Assert.Equal($"Cancel {cancel} fc AAPL 190.25 B O000001", s.Events[1]);
        }

        [Fact]
        public void ForeignFutures_NewReplaceAndCancel()
        {
            OrderSession s = OrderSession.LoggedOn();
            long nid = s.Api.SendNewForeignFOrder("US", "ff", "ES", "202406", 5200, 0, 1, "B", 1, "L", "");
            // The futures reply has an empty time-in-force, which leaves two spaces between L and
            // the order ID.
            Assert.Equal($"New {nid} ff ES 5200 B 1 L  O000001", s.Events[0]);
            long replace = s.Api.SendReplaceForeignFOrder("US", "fr", "ES", s.LastOrderID, "202406", 5190, 0, 1, "B", 2, "L");
            Assert.Equal($"Replace {replace} fr ES 5190 B 2 L  O000001", s.Events[1]);
            // LastOrderID is still O000001 after the replace, and the cancel reply shows the
            // replaced price 5190.
            long cancel = s.Api.SendCancelForeignFOrder("US", s.LastOrderID, "fx");
            Assert.Equal($"Cancel {cancel} fx ES 5190 B O000001", s.Events[2]);
        }

        [Fact]
        public void NotLoggedOn_RequestsAreRefused()
        {
            OrderSession s = new OrderSession();
            // Before Connect, logon fails with "not connected". An empty host makes Connect raise
            // Disconnected instead of Connected.
            Assert.False(s.Api.LogonProxy("A123456789", "pw", "1234567"));
            Assert.Equal("not connected", s.Api.GetLastErrorMsg());
            s.Api.Connect("", 56789, 10);
            Assert.Equal(new[] { "Disconnected" }, s.Events);
            Assert.False(s.Api.IsConnected());
            s.Api.Connect("localhost", 56789, 10);
            // An empty password fails the logon, so the session is connected but not logged on.
            // Account, order and foreign cancel requests are then refused with nid 0 and "not
            // logged on".
            Assert.False(s.Api.LogonProxy("A123456789", "", "1234567"));
            Assert.False(s.Api.SetAccount("TWSE", "7000", "1234567"));
            Assert.Equal("not logged on", s.Api.GetLastErrorMsg());
            Assert.Equal(0, s.NewStock("2330", 600, 1));
            Assert.Equal(0, s.Api.SendCancelForeignFOrder("US", "O000001", "x"));
            Assert.Equal("not logged on", s.Api.GetLastErrorMsg());
        }

        [Fact]
        public void CancelOrReplace_OfAnOrderNotOpen_IsRejected()
        {
            OrderSession s = OrderSession.LoggedOn();
            long unknown = s.Api.SendCancelOrderEx("tse", "c", "2330", 600, "B", "O999999", "N", "0");
            s.NewStock("2330", 600, 1, "M");
            string filled = s.LastOrderID;
            long replace = s.Api.SendReplaceOrderEx("tse", "r", "2330", filled, "B", 601, 1, "L", "R", "N", "0");
            s.NewStock("2330", 600, 1);
            s.Api.SendCancelOrderEx("tse", "c", "2330", 600, "B", s.LastOrderID, "N", "0");
            long again = s.Api.SendCancelOrderEx("tse", "c", "2330", 600, "B", s.LastOrderID, "N", "0");
            // Index trace: 0 is the unknown-ID reject; 1 and 2 are the New and Fill of the market
            // order; 3 rejects the replace of the filled order; 4 is the New limit order; 5 is its
            // Cancel; 6 rejects the second cancel.
            Assert.Equal($"Reject {unknown} c Cancel", s.Events[0]);
            Assert.Equal($"Reject {replace} r Replace", s.Events[3]);
            Assert.Equal($"Reject {again} c Cancel", s.Events[6]);
        }

        [Fact]
        public void NewOrder_WithoutSymbolQuantityOrAccount_IsRejected()
        {
            OrderSession s = OrderSession.LoggedOn();
            long noSymbol = s.NewStock("", 600, 1);
            long noQty = s.NewStock("2330", 600, 0);
            // LoggedOn sets accounts only for TAIFEX, TWSE and US, so the HK order has no account.
            long noAccount = s.Api.SendNewForeignOrder("HK", "h", "0700", 300, 0, "B", 100, "L", "R", "2", "");
            // Each rejected request still gets a nid, and no New line appears for any of them.
            Assert.Equal(new[] { $"Reject {noSymbol} u New", $"Reject {noQty} u New", $"Reject {noAccount} h New" }, s.Events);
        }
    }
}

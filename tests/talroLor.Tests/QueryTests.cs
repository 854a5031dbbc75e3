/*
 * Checks the query calls, which return CSV text for stock, futures and foreign-stock orders, fills
 * and positions, plus margin, password change and the foreign product downloads. Each result is a
 * header line, then one row per line, joined by \n with no trailing newline. Rows are filtered by
 * cust_id, so a customer with no activity gets only the header.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace talroLor.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// Builds query arguments with branch 7000; only cust_id changes between calls.
        /// </summary>
        static Dictionary<string, string> Cust(string cust_id) =>
            new Dictionary<string, string>() { { "branch_id", "7000" }, { "cust_id", cust_id } };

        [Fact]
        public void StockQueries_ListOrdersFillsAndPositions()
        {
            OrderSession s = OrderSession.LoggedOn();
            s.NewStock("2330", 600, 2, "M");
            s.NewStock("2330", 610, 1, "M", "S");
            s.NewStock("2317", 150, 3);
            s.Api.SendCancelOrderEx("tse", "c", "2317", 150, "B", s.LastOrderID, "N", "0");
            // Both market orders fill. Buying 2 at 600 and selling 1 at 610 leaves NetQty 2 - 1 =
            // 1. AvgFillPrice is (2×600 + 1×610) / 3 = 1810 / 3 = 603.3333333, taken over all
            // fills whatever their side. The cancelled 2317 limit order adds nothing.
            Assert.Equal("Symbol,NetQty,AvgFillPrice\n2330,1,603.3333333", s.Api.MakeStockAccountInquriy(Cust("1234567")));
            string orders = s.Api.QueryStkOrder(Cust("1234567"));
            Assert.Contains("O000001,tse,2330,B,600,2,M,filled,2", orders);
            Assert.Contains("O000003,tse,2317,B,150,3,L,cancelled,0", orders);
            string[] fills = s.Api.QueryStkMatch(Cust("1234567")).Split('\n');
            // The three lines are the header plus the two market fills. The cancelled limit order
            // never filled, so fills[2] is the second order's fill.
            Assert.Equal(3, fills.Length);
            Assert.StartsWith("O000002,2330,S,610,1,", fills[2]);
            Assert.Equal("Symbol,NetQty,AvgFillPrice", s.Api.MakeStockAccountInquriy(Cust("7654321")));
            Assert.Single(s.Api.QueryStkOrder(Cust("7654321")).Split('\n'));
        }

        [Fact]
        public void FuturesQueries_ListOrdersFillsPositionsAndMargin()
        {
            OrderSession s = OrderSession.LoggedOn();
            s.Api.SendNewOrderEx("fut", "f", "TXFE4", 20000, "S", 2, "M", "I", "N", "A", "");
            s.Api.SendNewOrderEx("opt", "o", "TXO20000E4", 150, "B", 1, "L", "R", "N", "A", "");
            s.NewStock("2330", 600, 1, "M");
            // 0123457 is the customer set for TAIFEX in OrderSession.LoggedOn, so the stock order
            // on the TWSE account is not listed here.
            Dictionary<string, string> cust = Cust("0123457");
            // The three lines are the header plus the futures order and the options order.
            Assert.Equal(3, s.Api.QueryFutOrder(cust).Split('\n').Length);
            Assert.Contains("O000002,opt,TXO20000E4,B,150,1,L,open,0", s.Api.QueryFutOrder(cust));
            // The two lines are the header plus one fill, since only the market TXFE4 order
            // filled; the options limit order is still open.
            Assert.Equal(2, s.Api.QueryFutMatch(cust).Split('\n').Length);
            Assert.Equal("Symbol,NetQty,AvgFillPrice\nTXFE4,-2,20000", s.Api.QueryFutUncoverRT(cust));
            // Selling 2 at 20000 gives SoldValue 2 × 20000 = 40000 and BoughtValue 0. Difference
            // is SoldValue minus BoughtValue, so 40000.
            Assert.Equal("BoughtValue,SoldValue,Difference\n0,40000,40000", s.Api.QueryMargin(cust));
            Assert.Equal("BoughtValue,SoldValue,Difference\n0,0,0", s.Api.QueryMargin(Cust("1234567")));
        }

        [Fact]
        public void ForeignStockQueries_ListOrdersFillsAndInventory()
        {
            OrderSession s = OrderSession.LoggedOn();
            s.Api.SendNewForeignOrder("US", "a", "AAPL", 190, 0, "B", 10, "M", "R", "2", "");
            s.Api.SendNewForeignOrder("US", "m", "MSFT", 400, 0, "B", 5, "L", "R", "2", "");
            Dictionary<string, string> cust = Cust("012345");
            // Only the market AAPL order filled. The MSFT limit order is open, so it appears in
            // the order list but not in the inventory.
            Assert.Equal("Symbol,NetQty,AvgFillPrice\nAAPL,10,190", s.Api.QueryForeignStockInventory(cust));
            Assert.Contains("O000002,fstk,MSFT,B,400,5,L,open,0", s.Api.QueryForeignStockOrder(cust));
            Assert.StartsWith("OrderID,Symbol,Side,FillPrice,FillQty,FillTime\nO000001,AAPL,B,190,10,", s.Api.QueryForeignStockFilled(cust));
            Assert.Single(s.Api.QueryForeignStockOrder(Cust("1234567")).Split('\n'));
        }

        [Fact]
        public void ChangePassword_NeedsTheOldOneAndRulesLaterLogons()
        {
            OrderSession s = OrderSession.LoggedOn("old");
            Dictionary<string, string> change = new Dictionary<string, string>() {
                { "cust_id", "1234567" }, { "func", "1" }, { "oldpwd", "wrong" }, { "newpwd", "new" } };
            Assert.Contains("old password is wrong", s.Api.ChangePassword(change));
            change["oldpwd"] = "old";
            Assert.Contains("changed", s.Api.ChangePassword(change));
            s.Events.Clear();
            // After the change the old password is refused and the new one accepted, as the two
            // Logon lines show in order.
            s.Api.LogonProxy("A123456789", "old", "1234567");
            s.Api.LogonProxy("A123456789", "new", "1234567");
            Assert.StartsWith("Logon False", s.Events[0]);
            Assert.StartsWith("Logon True", s.Events[1]);
        }

        [Fact]
        public void ProductDownload_WritesTheMatchingRowsGzipped()
        {
            OrderSession s = OrderSession.LoggedOn();
            string gz = Path.Combine(Directory.CreateTempSubdirectory().FullName, "products.gz");
            Dictionary<string, string> args = new Dictionary<string, string>() { { "cust_id", "012345" }, { "keyword", "Holdings" } };
            // The keyword picks the two rows whose name contains Holdings, and the returned text
            // gives the row count and the path.
            Assert.Equal("wrote 2 rows to " + gz, s.Api.DownloadForeignStockProductData(args, gz));
            using var reader = new StreamReader(new GZipStream(File.OpenRead(gz), CompressionMode.Decompress));
            // Unlike query results, the file ends every line with a newline, the header included.
            Assert.Equal("Exchange,Symbol,Name,Currency\nHK,0700,Tencent Holdings,HKD\nHK,0005,HSBC Holdings,HKD\n", reader.ReadToEnd());
        }

        [Fact]
        public void CurrencyAndMarketLists_AreDistinct()
        {
            OrderSession s = OrderSession.LoggedOn();
            Assert.Equal("Currency\nHKD\nJPY\nUSD", s.Api.DownloadForeignStockCurrencyData(Cust("012345")));
            Assert.Equal("Exchange\nHK\nJP\nUS", s.Api.DownloadForeignStockMarketData(Cust("012345")));
            // A session that never logged on gets the error text back as the query result instead
            // of CSV.
            Assert.Equal("not logged on", new OrderSession().Api.QueryStkOrder(Cust("1234567")));
        }
    }
}

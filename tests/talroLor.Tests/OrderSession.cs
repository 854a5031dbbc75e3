/*
 * Turns each order API callback into a text line, so assertions can compare whole event sequences.
 * It also offers a logged-on session and a shortcut for a Taiwan stock order. Tests read Events by
 * index, so each test depends on LoggedOn clearing the setup lines first.
 */
using System.Collections.Generic;
using talroLor;

namespace talroLor.Tests
{
    /// <summary>
    /// One spdOrderAPI with every event written down as a line, in the order the events came.
    /// </summary>
    sealed class OrderSession
    {
        public readonly spdOrderAPI Api = new spdOrderAPI();
        public readonly List<string> Events = new List<string>();
        /// <summary>
        /// Only new-order replies set this field. After a replace or cancel it still holds the ID
        /// of the latest new order, which tests then pass to the next cancel or replace.
        /// </summary>
        public string LastOrderID;

        public OrderSession()
        {
            Api.evOnConnected = () => Events.Add("Connected");
            Api.evOnDisconnected = () => Events.Add("Disconnected");
            Api.evOnLogonResponse = (ok, msg) => Events.Add($"Logon {ok} {msg}");
            Api.evOnNewOrder = (nid, udd, symbol, price, side, qty, type, tif, id) =>
            {
                LastOrderID = id;
                Events.Add($"New {nid} {udd} {symbol} {price} {side} {qty} {type} {tif} {id}");
            };
            Api.evOnOrderCanceled = (nid, udd, symbol, price, side, id) => Events.Add($"Cancel {nid} {udd} {symbol} {price} {side} {id}");
            Api.evOnOrderReplaced = (nid, udd, symbol, price, side, qty, type, tif, id) =>
                Events.Add($"Replace {nid} {udd} {symbol} {price} {side} {qty} {type} {tif} {id}");
            // Rejection lines record only the nid, the user data and the request kind in from. The
            // code and message are left out of the text.
            Api.evOnOrderRejected = (nid, udd, from, code, msg) => Events.Add($"Reject {nid} {udd} {from}");
            Api.evOnOrderFilled = (nid, udd, id, seq, price, qty, time) => Events.Add($"Fill {nid} {udd} {id} {seq} {price} {qty}");
        }

        /// <summary>Connects, logs on and sets the three accounts, as the order program does.</summary>
        public static OrderSession LoggedOn(string password = "pw")
        {
            OrderSession s = new OrderSession();
            s.Api.Connect("localhost", 56789, 10);
            s.Api.LogonProxy("A123456789", password, "1234567");
            s.Api.SetAccount("TAIFEX", "F030000", "0123457");
            s.Api.SetAccount("TWSE", "7000", "1234567");
            // There are three accounts: TAIFEX for futures and options, TWSE for local stocks and
            // US for foreign orders. A market with no account set, such as HK, is rejected.
            s.Api.SetAccount("US", "7000", "012345");
            // This drops the Connected and Logon lines, so a test's Events[0] is its first order
            // reply.
            s.Events.Clear();
            return s;
        }

        /// <summary>
        /// Returns the nid from SendNewOrderEx. A refused request, such as one made after a
        /// disconnect or before logon, returns 0.
        /// </summary>
        public long NewStock(string symbol, double price, int qty, string type = "L", string side = "B") =>
            Api.SendNewOrderEx("tse", "u", symbol, price, side, qty, type, "R", "N", "A", "0");
    }
}

// Stand-in for the vendor's native trading library (talroLor.dll / talroLor_64.dll) and for the
// broker's order and quote servers behind it. It exports, with C linkage, the functions that the
// C# wrappers call, and plays the servers in-process: no network (host and port are only
// recorded), state kept per adapter, every event raised synchronously on the calling thread
// during the call that causes it. Market data comes from the CSV files in the data folder beside
// this library file.
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <time.h>
#include <zlib.h>

#include <fstream>
#include <map>
#include <set>
#include <sstream>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

using std::string;
using std::vector;
typedef vector<string> Row;

// ---------------------------------------------------------------- data files

static string dataDir()
{
    Dl_info info;
    string path = dladdr((void *)&dataDir, &info) && info.dli_fname ? info.dli_fname : "";
    size_t slash = path.rfind('/');
    return (slash == string::npos ? string(".") : path.substr(0, slash)) + "/data/";
}

static Row splitCsv(const string &line)
{
    Row cells;
    std::stringstream ss(line);
    string cell;
    while (std::getline(ss, cell, ','))
        cells.push_back(cell);
    if (!line.empty() && line.back() == ',')
        cells.push_back("");
    return cells;
}

// Rows of a CSV file in the data folder, header left out.
static vector<Row> readCsv(const char *name, string *header = nullptr)
{
    vector<Row> rows;
    std::ifstream in(dataDir() + name);
    string line;
    bool first = true;
    while (std::getline(in, line)) {
        if (!line.empty() && line.back() == '\r')
            line.pop_back();
        if (first) {
            first = false;
            if (header)
                *header = line;
        } else if (!line.empty()) {
            rows.push_back(splitCsv(line));
        }
    }
    return rows;
}

static string joinCsv(const Row &cells)
{
    string out;
    for (size_t i = 0; i < cells.size(); i++)
        out += (i ? "," : "") + cells[i];
    return out;
}

static string num(double value)
{
    char buf[64];
    snprintf(buf, sizeof buf, "%g", value);
    return buf;
}

static string now()
{
    char buf[32];
    time_t t = time(nullptr);
    strftime(buf, sizeof buf, "%Y/%m/%d %H:%M:%S", localtime(&t));
    return buf;
}

// ---------------------------------------------------------------- order side

typedef void (*cbVoid)(void *);
typedef void (*cbLogon)(void *, bool, const char *);
typedef void (*cbNewOrReplace)(void *, int64_t, const char *, const char *, double, const char *, int,
                               const char *, const char *, const char *);
typedef void (*cbCancel)(void *, int64_t, const char *, const char *, double, const char *, const char *);
typedef void (*cbReject)(void *, int64_t, const char *, const char *, const char *, const char *);
typedef void (*cbFill)(void *, int64_t, const char *, const char *, int, double, int, const char *);

struct Order {
    string id, account, market, symbol, side, type, tif;
    double price;
    int qty, filled;
    bool cancelled;
};

struct Fill {
    string orderId, account, market, symbol, side, time;
    double price;
    int qty;
};

struct OrderAdapter {
    void *user = nullptr;
    cbVoid onConnected = nullptr, onDisconnected = nullptr;
    cbLogon onLogon = nullptr;
    cbNewOrReplace onNew = nullptr, onReplace = nullptr;
    cbCancel onCancel = nullptr;
    cbReject onReject = nullptr;
    cbFill onFill = nullptr;
    string error, host, id, password;
    int port = 0;
    bool connected = false, loggedOn = false;
    std::map<string, string> accounts;  // exchange -> account
    int64_t lastNid = 0;
    vector<Order> orders;
    vector<Fill> fills;
};

static OrderAdapter *order(uintptr_t obj) { return (OrderAdapter *)obj; }

EXPORT uintptr_t pyOrderAdapter_New() { return (uintptr_t) new OrderAdapter(); }

EXPORT void pyOrderAdapter_RegEvents(uintptr_t obj, void *user, cbVoid onConnected, cbVoid onDisconnected,
                                     cbLogon onLogon, cbNewOrReplace onNew, cbCancel onCancel,
                                     cbNewOrReplace onReplace, cbReject onReject, cbFill onFill)
{
    OrderAdapter *a = order(obj);
    a->user = user;
    a->onConnected = onConnected;
    a->onDisconnected = onDisconnected;
    a->onLogon = onLogon;
    a->onNew = onNew;
    a->onCancel = onCancel;
    a->onReplace = onReplace;
    a->onReject = onReject;
    a->onFill = onFill;
}

EXPORT const char *pyOrderAdapter_GetLastErrorMessage(uintptr_t obj) { return order(obj)->error.c_str(); }

// Stand-in for the certificate service: any readable file serves.
EXPORT bool pyOrderAdapter_EnableMegaCA(uintptr_t obj, const char *pfx_path, const char *, const char *)
{
    if (std::ifstream(pfx_path).good())
        return true;
    order(obj)->error = string("cannot read certificate file ") + pfx_path;
    return false;
}

EXPORT bool pyOrderAdapter_IsConnected(uintptr_t obj) { return order(obj)->connected; }

EXPORT void pyOrderAdapter_Connect(uintptr_t obj, const char *IP, int Port, int)
{
    OrderAdapter *a = order(obj);
    if (!*IP || Port <= 0) {
        a->error = "cannot connect: no host or port";
        a->connected = false;
        if (a->onDisconnected)
            a->onDisconnected(a->user);
        return;
    }
    a->host = IP;
    a->port = Port;
    a->connected = true;
    if (a->onConnected)
        a->onConnected(a->user);
}

EXPORT void pyOrderAdapter_Disconnect(uintptr_t obj)
{
    OrderAdapter *a = order(obj);
    a->connected = a->loggedOn = false;
    if (a->onDisconnected)
        a->onDisconnected(a->user);
}

EXPORT bool pyOrderAdapter_LogonProxy(uintptr_t obj, const char *ID, const char *Password, const char *)
{
    OrderAdapter *a = order(obj);
    if (!a->connected) {
        a->error = "not connected";
        return false;
    }
    if (!*ID || !*Password) {
        a->error = "ID and password are required";
        return false;
    }
    bool ok = a->password.empty() || a->password == Password;
    string reply = ok ? string("logon of ") + ID + " succeeded" : string("wrong password for ") + ID;
    if (ok) {
        a->id = ID;
        a->password = Password;
        a->loggedOn = true;
    }
    if (a->onLogon)
        a->onLogon(a->user, ok, reply.c_str());
    return true;
}

EXPORT bool pyOrderAdapter_SetAccount(uintptr_t obj, const char *Exchange, const char *, const char *Account)
{
    OrderAdapter *a = order(obj);
    if (!a->loggedOn) {
        a->error = "not logged on";
        return false;
    }
    a->accounts[Exchange] = Account;
    return true;
}

// The next nid of a request, or 0 with the error set when not logged on.
static int64_t nextNid(OrderAdapter *a)
{
    if (!a->loggedOn) {
        a->error = "not logged on";
        return 0;
    }
    return ++a->lastNid;
}

static void reject(OrderAdapter *a, int64_t nid, const char *UDD, const char *action, const char *code,
                   const string &why)
{
    if (a->onReject)
        a->onReject(a->user, nid, UDD, action, code, why.c_str());
}

// Domestic markets trade on the account of their exchange; a foreign order on that of its Exchange.
static string accountExchange(const string &market, const string &exchange)
{
    if (market == "fut" || market == "opt")
        return "TAIFEX";
    if (market == "tse" || market == "otc")
        return "TWSE";
    return exchange;
}

static int64_t newOrder(OrderAdapter *a, const string &market, const string &exchange, const char *UDD,
                        const char *Symbol, double Price, const char *Side, int OrderQty, const char *OrderType,
                        const char *TimeInForce)
{
    int64_t nid = nextNid(a);
    if (!nid)
        return 0;
    std::map<string, string>::iterator account = a->accounts.find(accountExchange(market, exchange));
    if (!*Symbol)
        reject(a, nid, UDD, "New", "E01", "symbol is empty");
    else if (OrderQty <= 0)
        reject(a, nid, UDD, "New", "E02", "quantity must be positive");
    else if (account == a->accounts.end())
        reject(a, nid, UDD, "New", "E03", "no account for market " + market);
    else {
        char id[16];
        snprintf(id, sizeof id, "O%06zu", a->orders.size() + 1);
        Order o = {id, account->second, market, Symbol, Side, OrderType, TimeInForce, Price, OrderQty, 0, false};
        size_t index = a->orders.size();
        a->orders.push_back(o);
        if (a->onNew)
            a->onNew(a->user, nid, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeInForce, id);
        if (o.type == "M" || o.type == "P") {
            Fill f = {id, o.account, market, Symbol, Side, now(), Price, OrderQty};
            a->orders[index].filled = OrderQty;
            a->fills.push_back(f);
            if (a->onFill)
                a->onFill(a->user, nid, UDD, id, 1, Price, OrderQty, f.time.c_str());
        }
    }
    return nid;
}

// The open order with this OrderID, or null after raising the reject for ActionFrom.
static Order *openOrder(OrderAdapter *a, int64_t nid, const char *UDD, const char *action, const char *OrderID)
{
    for (Order &o : a->orders)
        if (o.id == OrderID) {
            if (!o.cancelled && o.filled < o.qty)
                return &o;
            reject(a, nid, UDD, action, "E05", string("order ") + OrderID + " is no longer open");
            return nullptr;
        }
    reject(a, nid, UDD, action, "E04", string("unknown order ") + OrderID);
    return nullptr;
}

static int64_t cancelOrder(OrderAdapter *a, const char *UDD, const char *OrderID)
{
    int64_t nid = nextNid(a);
    Order *o = nid ? openOrder(a, nid, UDD, "Cancel", OrderID) : nullptr;
    if (o) {
        o->cancelled = true;
        Order copy = *o;
        if (a->onCancel)
            a->onCancel(a->user, nid, UDD, copy.symbol.c_str(), copy.price, copy.side.c_str(), OrderID);
    }
    return nid;
}

static int64_t replaceOrder(OrderAdapter *a, const char *UDD, const char *OrderID, double Price, int OrderQty)
{
    int64_t nid = nextNid(a);
    Order *o = nid ? openOrder(a, nid, UDD, "Replace", OrderID) : nullptr;
    if (o) {
        o->price = Price;
        o->qty = OrderQty;
        Order copy = *o;
        if (a->onReplace)
            a->onReplace(a->user, nid, UDD, copy.symbol.c_str(), copy.price, copy.side.c_str(), copy.qty,
                         copy.type.c_str(), copy.tif.c_str(), OrderID);
    }
    return nid;
}

EXPORT int64_t pyOrderAdapter_SendNewOrderEx(uintptr_t obj, const char *Market, const char *UDD, const char *Symbol,
                                             double Price, const char *Side, int OrderQty, const char *OrderType,
                                             const char *TimeInForce, const char *, const char *, const char *)
{
    return newOrder(order(obj), Market, "", UDD, Symbol, Price, Side, OrderQty, OrderType, TimeInForce);
}

EXPORT int64_t pyOrderAdapter_SendNewForeignOrder(uintptr_t obj, const char *Exchange, const char *UDD,
                                                  const char *Symbol, double Price, double, const char *Side,
                                                  int OrderQty, const char *OrderType, const char *TimeInForce,
                                                  const char *, const char *)
{
    return newOrder(order(obj), "fstk", Exchange, UDD, Symbol, Price, Side, OrderQty, OrderType, TimeInForce);
}

EXPORT int64_t pyOrderAdapter_SendNewForeignFOrder(uintptr_t obj, const char *Exchange, const char *UDD,
                                                   const char *Symbol, const char *, double Price, double, int,
                                                   const char *Side, int OrderQty, const char *OrderType,
                                                   const char *)
{
    return newOrder(order(obj), "ffut", Exchange, UDD, Symbol, Price, Side, OrderQty, OrderType, "");
}

EXPORT int64_t pyOrderAdapter_SendCancelOrderEx(uintptr_t obj, const char *, const char *UDD, const char *, double,
                                                const char *, const char *OrderID, const char *, const char *)
{
    return cancelOrder(order(obj), UDD, OrderID);
}

EXPORT int64_t pyOrderAdapter_SendCancelForeignOrder(uintptr_t obj, const char *, const char *UDD, const char *,
                                                     const char *, const char *OrderID)
{
    return cancelOrder(order(obj), UDD, OrderID);
}

EXPORT int64_t pyOrderAdapter_SendCancelForeignFOrder(uintptr_t obj, const char *, const char *OrderID,
                                                      const char *UDD)
{
    return cancelOrder(order(obj), UDD, OrderID);
}

EXPORT int64_t pyOrderAdapter_SendReplaceOrderEx(uintptr_t obj, const char *, const char *UDD, const char *,
                                                 const char *OrderID, const char *, double Price, int OrderQty,
                                                 const char *, const char *, const char *, const char *)
{
    return replaceOrder(order(obj), UDD, OrderID, Price, OrderQty);
}

EXPORT int64_t pyOrderAdapter_SendReplaceForeignFOrder(uintptr_t obj, const char *, const char *UDD, const char *,
                                                       const char *OrderID, const char *, double Price, double, int,
                                                       const char *, int OrderQty, const char *)
{
    return replaceOrder(order(obj), UDD, OrderID, Price, OrderQty);
}

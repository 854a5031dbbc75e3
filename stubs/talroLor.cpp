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

#include <algorithm>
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

// Rows of a CSV file in the data folder, its header line (if it has one) left out.
static vector<Row> readCsv(const char *name, string *header = nullptr, bool headed = true)
{
    vector<Row> rows;
    std::ifstream in(dataDir() + name);
    string line;
    bool first = headed;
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
    snprintf(buf, sizeof buf, "%.10g", value);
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

EXPORT void pyOrderAdapter_Delete(uintptr_t obj) { delete order(obj); }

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

// ---------------------------------------------------------------- account queries

typedef vector<std::pair<string, string>> QueryParam;

struct QueryResult {
    string text;
};

EXPORT uintptr_t pyOrderAdapter_CreateQueryParam() { return (uintptr_t) new QueryParam(); }

EXPORT void pyOrderAdapter_FreeQueryParam(uintptr_t obj) { delete (QueryParam *)obj; }

EXPORT void pyOrderAdapter_AddQueryParam(uintptr_t obj, const char *name, const char *value)
{
    ((QueryParam *)obj)->push_back(std::make_pair(string(name), string(value)));
}

// The text is UTF-8 for either encoding value.
EXPORT const char *pyOrderAdapter_GetStringFromQueryResult(uintptr_t obj, int encoding)
{
    return ((QueryResult *)obj)->text.c_str();
}

EXPORT void pyOrderAdapter_FreeQueryResult(uintptr_t obj) { delete (QueryResult *)obj; }

static uintptr_t result(const string &text) { return (uintptr_t) new QueryResult{text}; }

static string param(uintptr_t query_param, const char *name)
{
    for (const std::pair<string, string> &p : *(QueryParam *)query_param)
        if (p.first == name)
            return p.second;
    return "";
}

enum QueryKind { ORDERS, FILLS, POSITIONS, MARGIN };
static const std::set<string> STOCK = {"tse", "otc"}, FUTURES = {"fut", "opt"}, FOREIGN_STOCK = {"fstk"};
static const char *NOT_LOGGED_ON = "not logged on";

// Answers a query from the adapter's own orders and fills of the markets given, for the account
// whose number is the cust_id parameter: a header line and one line per record.
static uintptr_t query(uintptr_t obj, uintptr_t query_param, QueryKind kind, const std::set<string> &markets)
{
    OrderAdapter *a = order(obj);
    if (!a->loggedOn)
        return result(NOT_LOGGED_ON);
    string cust = param(query_param, "cust_id"), text;
    if (kind == ORDERS) {
        text = "OrderID,Market,Symbol,Side,Price,OrderQty,OrderType,Status,FilledQty";
        for (const Order &o : a->orders)
            if (o.account == cust && markets.count(o.market))
                text += "\n" + joinCsv({o.id, o.market, o.symbol, o.side, num(o.price), num(o.qty), o.type,
                                        o.cancelled ? "cancelled" : o.filled < o.qty ? "open" : "filled",
                                        num(o.filled)});
        return result(text);
    }
    if (kind == FILLS)
        text = "OrderID,Symbol,Side,FillPrice,FillQty,FillTime";
    std::map<string, double> net, value, volume;
    double bought = 0, sold = 0;
    for (const Fill &f : a->fills) {
        if (f.account != cust || !markets.count(f.market))
            continue;
        if (kind == FILLS)
            text += "\n" + joinCsv({f.orderId, f.symbol, f.side, num(f.price), num(f.qty), f.time});
        bool buy = f.side == "B";
        net[f.symbol] += buy ? f.qty : -f.qty;
        value[f.symbol] += f.price * f.qty;
        volume[f.symbol] += f.qty;
        (buy ? bought : sold) += f.price * f.qty;
    }
    if (kind == POSITIONS) {
        text = "Symbol,NetQty,AvgFillPrice";
        for (const std::pair<const string, double> &n : net)
            text += "\n" + joinCsv({n.first, num(n.second), num(value[n.first] / volume[n.first])});
    } else if (kind == MARGIN) {
        text = "BoughtValue,SoldValue,Difference\n" + joinCsv({num(bought), num(sold), num(sold - bought)});
    }
    return result(text);
}

#define QUERY(name, kind, markets) \
    EXPORT uintptr_t pyOrderAdapter_##name(uintptr_t obj, uintptr_t qp) { return query(obj, qp, kind, markets); }
QUERY(MakeStockAccountInquriy, POSITIONS, STOCK)
QUERY(QueryStkOrder, ORDERS, STOCK)
QUERY(QueryStkMatch, FILLS, STOCK)
QUERY(QueryFutOrder, ORDERS, FUTURES)
QUERY(QueryFutMatch, FILLS, FUTURES)
QUERY(QueryFutUncoverRT, POSITIONS, FUTURES)
QUERY(QueryMargin, MARGIN, FUTURES)
QUERY(QueryForeignStockInventory, POSITIONS, FOREIGN_STOCK)
QUERY(QueryForeignStockOrder, ORDERS, FOREIGN_STOCK)
QUERY(QueryForeignStockFilled, FILLS, FOREIGN_STOCK)

EXPORT uintptr_t pyOrderAdapter_ChangePassword(uintptr_t obj, uintptr_t query_param)
{
    OrderAdapter *a = order(obj);
    if (!a->loggedOn)
        return result(NOT_LOGGED_ON);
    if (param(query_param, "oldpwd") != a->password)
        return result("the old password is wrong; the password is unchanged");
    a->password = param(query_param, "newpwd");
    return result("the password of " + a->id + " changed");
}

// Foreign-stock data, from foreign.csv: Exchange,Symbol,Name,Currency.
EXPORT uintptr_t pyOrderAdapter_DownloadForeignStockProductData(uintptr_t obj, uintptr_t query_param,
                                                                 const char *gzfname_prefix)
{
    if (!order(obj)->loggedOn)
        return result(NOT_LOGGED_ON);
    string header, keyword = param(query_param, "keyword");
    vector<Row> rows = readCsv("foreign.csv", &header);
    string text = header + "\n";
    int count = 0;
    for (const Row &row : rows)
        if (row.size() == 4 && (row[1].find(keyword) != string::npos || row[2].find(keyword) != string::npos)) {
            text += joinCsv(row) + "\n";
            count++;
        }
    gzFile gz = gzopen(gzfname_prefix, "wb");
    if (!gz || gzwrite(gz, text.data(), text.size()) != (int)text.size() || gzclose(gz) != Z_OK)
        return result(string("cannot write ") + gzfname_prefix);
    return result("wrote " + std::to_string(count) + " rows to " + gzfname_prefix);
}

// The distinct values of one column of foreign.csv, under its name.
static uintptr_t foreignColumn(uintptr_t obj, size_t column, const char *name)
{
    if (!order(obj)->loggedOn)
        return result(NOT_LOGGED_ON);
    std::set<string> values;
    for (const Row &row : readCsv("foreign.csv"))
        if (row.size() == 4)
            values.insert(row[column]);
    string text = name;
    for (const string &v : values)
        text += "\n" + v;
    return result(text);
}

EXPORT uintptr_t pyOrderAdapter_DownloadForeignStockCurrencyData(uintptr_t obj, uintptr_t)
{
    return foreignColumn(obj, 3, "Currency");
}

EXPORT uintptr_t pyOrderAdapter_DownloadForeignStockMarketData(uintptr_t obj, uintptr_t)
{
    return foreignColumn(obj, 0, "Exchange");
}

// ---------------------------------------------------------------- K charts

enum Period { MONTH, WEEK, DAY };

// The first day of the period (a month, a week from Monday to Sunday, a day) of a quote time.
static string periodStart(const string &time, Period period)
{
    struct tm t = {};
    if (sscanf(time.c_str(), "%d/%d/%d", &t.tm_year, &t.tm_mon, &t.tm_mday) != 3)
        return "";
    t.tm_year -= 1900;
    t.tm_mon -= 1;
    t.tm_hour = 12;
    if (period == MONTH)
        t.tm_mday = 1;
    time_t day = timegm(&t);
    gmtime_r(&day, &t);
    if (period == WEEK) {
        day -= (time_t)((t.tm_wday + 6) % 7) * 86400;
        gmtime_r(&day, &t);
    }
    char buf[16];
    strftime(buf, sizeof buf, "%Y/%m/%d", &t);
    return buf;
}

// Bars made from the trade rows of quotes.csv, which come in time order.
static uintptr_t chart(const char *symbol, Period period)
{
    string text = "Date,Open,High,Low,Close,Volume", start;
    double open = 0, high = 0, low = 0, close = 0, volume = 0;
    auto addBar = [&]() {
        if (!start.empty())
            text += "\n" + joinCsv({start, num(open), num(high), num(low), num(close), num(volume)});
    };
    for (const Row &row : readCsv("quotes.csv", nullptr, false)) {
        if (row.size() != 7 || row[0] != "T" || row[2] != symbol)
            continue;
        string rowStart = periodStart(row[3], period);
        double price = atof(row[4].c_str());
        if (rowStart != start) {
            addBar();
            start = rowStart;
            open = high = low = price;
            volume = 0;
        }
        high = std::max(high, price);
        low = std::min(low, price);
        close = price;
        volume += atof(row[5].c_str());
    }
    addBar();
    return result(text);
}

// The stand-in has no corporate-action data, so the adjusted bars are the same bars.
#define CHART(name, period) \
    EXPORT uintptr_t pyOrderAdapter_##name(uintptr_t, const char *symbol) { return chart(symbol, period); }
CHART(GetMKChartData, MONTH)
CHART(GetWKChartData, WEEK)
CHART(GetDKChartData, DAY)
CHART(GetAdjustedMKChartData, MONTH)
CHART(GetAdjustedWKChartData, WEEK)
CHART(GetAdjustedDKChartData, DAY)

// ---------------------------------------------------------------- quote side

struct spdContract {
    double BullPx, BearPx, RefPx, ContractMultiplier, StrikePx;
    int32_t Market, TradeUnit, DayTrade, WarningStock;
    bool TradeFlag, IsWarrant;
    signed char CallPut;
};

struct spdMsgOrderBook {
    double BidPrice[5];
    int32_t BidQty[5];
    double AskPrice[5];
    int32_t AskQty[5];
    double DerivedBidPrice;
    int32_t DerivedBidQty;
    double DerivedAskPrice;
    int32_t DerivedAskQty;
    bool IsTestMatch;
};

typedef void (*cbContract)(void *, const char *, const char *, const char *, const char *, const char *,
                           spdContract *);
typedef void (*cbComplete)(void *, int);
typedef void (*cbOrderBook)(void *, const char *, const char *, const char *, spdMsgOrderBook *);
typedef void (*cbTrade)(void *, const char *, const char *, const char *, double, int, bool);

struct QuoteAdapter {
    void *user = nullptr;
    cbVoid onConnected = nullptr, onDisconnected = nullptr;
    cbLogon onLogon = nullptr;
    cbContract onContract = nullptr;
    cbComplete onComplete = nullptr;
    cbOrderBook onOrderBook = nullptr;
    cbTrade onTrade = nullptr;
    string error, host;
    int port = 0;
    bool loggedOn = false;
    std::set<std::pair<string, string>> subscribed;
};

static QuoteAdapter *quote(uintptr_t obj) { return (QuoteAdapter *)obj; }

EXPORT uintptr_t pyQuoteAdapter_New() { return (uintptr_t) new QuoteAdapter(); }

EXPORT void pyQuoteAdapter_Delete(uintptr_t obj) { delete quote(obj); }

EXPORT void pyQuoteAdapter_RegEvents(uintptr_t obj, void *user, cbVoid onConnected, cbVoid onDisconnected,
                                     cbLogon onLogon, cbContract onContract, cbComplete onComplete,
                                     cbOrderBook onOrderBook, cbTrade onTrade)
{
    QuoteAdapter *a = quote(obj);
    a->user = user;
    a->onConnected = onConnected;
    a->onDisconnected = onDisconnected;
    a->onLogon = onLogon;
    a->onContract = onContract;
    a->onComplete = onComplete;
    a->onOrderBook = onOrderBook;
    a->onTrade = onTrade;
}

EXPORT bool pyQuoteAdapter_IsConnected(uintptr_t obj) { return quote(obj)->loggedOn; }

EXPORT const char *pyQuoteAdapter_GetLastErrorMessage(uintptr_t obj) { return quote(obj)->error.c_str(); }

// Sends every row of contracts.csv, then the number of rows sent.
static void downloadContracts(QuoteAdapter *a)
{
    int count = 0;
    for (const Row &r : readCsv("contracts.csv")) {
        if (r.size() != 17)
            continue;
        spdContract c = {atof(r[5].c_str()), atof(r[6].c_str()), atof(r[7].c_str()), atof(r[8].c_str()),
                         atof(r[9].c_str()), atoi(r[10].c_str()), atoi(r[11].c_str()), atoi(r[12].c_str()),
                         atoi(r[13].c_str()), r[14] == "1", r[15] == "1", (signed char)(r[16].empty() ? 0 : r[16][0])};
        count++;
        if (a->onContract)
            a->onContract(a->user, r[0].c_str(), r[1].c_str(), r[2].c_str(), r[3].c_str(), r[4].c_str(), &c);
    }
    if (a->onComplete)
        a->onComplete(a->user, count);
}

EXPORT bool pyQuoteAdapter_Logon(uintptr_t obj, const char *IP, int Port, const char *ID, const char *Password,
                                 int DownloadContract)
{
    QuoteAdapter *a = quote(obj);
    if (!*ID || !*Password) {
        a->error = "ID and password are required";
        return false;
    }
    a->host = IP;
    a->port = Port;
    a->loggedOn = true;
    if (a->onConnected)
        a->onConnected(a->user);
    string reply = string("logon of ") + ID + " succeeded";
    if (a->onLogon)
        a->onLogon(a->user, true, reply.c_str());
    if (DownloadContract)
        downloadContracts(a);
    return true;
}

EXPORT void pyQuoteAdapter_DownloadContracts(uintptr_t obj)
{
    QuoteAdapter *a = quote(obj);
    if (!a->loggedOn)
        a->error = NOT_LOGGED_ON;
    else
        downloadContracts(a);
}

// Remembers the pair and replays its rows of quotes.csv: a book row as OnOrderBook, a trade row as
// OnTrade.
EXPORT bool pyQuoteAdapter_Subscribe(uintptr_t obj, const char *Exchange, const char *Symbol)
{
    QuoteAdapter *a = quote(obj);
    if (!a->loggedOn) {
        a->error = NOT_LOGGED_ON;
        return false;
    }
    vector<Row> rows;
    for (const Row &row : readCsv("quotes.csv", nullptr, false))
        if (row.size() >= 7 && row[1] == Exchange && row[2] == Symbol)
            rows.push_back(row);
    if (rows.empty()) {
        a->error = string("no quotes for ") + Exchange + " " + Symbol;
        return false;
    }
    if (!a->subscribed.insert(std::make_pair(string(Exchange), string(Symbol))).second)
        return true;
    for (const Row &r : rows) {
        if (r[0] == "B" && r.size() == 29) {
            spdMsgOrderBook book;
            for (int i = 0; i < 5; i++) {
                book.BidPrice[i] = atof(r[4 + i].c_str());
                book.BidQty[i] = atoi(r[9 + i].c_str());
                book.AskPrice[i] = atof(r[14 + i].c_str());
                book.AskQty[i] = atoi(r[19 + i].c_str());
            }
            book.DerivedBidPrice = atof(r[24].c_str());
            book.DerivedBidQty = atoi(r[25].c_str());
            book.DerivedAskPrice = atof(r[26].c_str());
            book.DerivedAskQty = atoi(r[27].c_str());
            book.IsTestMatch = r[28] == "1";
            if (a->onOrderBook)
                a->onOrderBook(a->user, Exchange, Symbol, r[3].c_str(), &book);
        } else if (r[0] == "T" && r.size() == 7 && a->onTrade) {
            a->onTrade(a->user, Exchange, Symbol, r[3].c_str(), atof(r[4].c_str()), atoi(r[5].c_str()), r[6] == "1");
        }
    }
    return true;
}

EXPORT void pyQuoteAdapter_UnsubscribeAll(uintptr_t obj) { quote(obj)->subscribed.clear(); }

/*
 * Turns a set of HTTP report endpoints into typed async C# calls, with one login that holds a
 * bearer token in memory for the calls that follow. LoginAsync posts the credentials and, on
 * success, stores the token and profile fields on the shared Instance. Each report method then
 * builds a GET URL from a query object and hands it to the private GetAsync, which attaches the
 * token, throws on a non-success status and parses the JSON body into the requested row or result
 * type. One static HttpClient and one set of web-style JSON options serve every request. Login
 * must therefore run on Instance before report calls carry credentials. Login and the password
 * change are the only POSTs, and they report failure as a false result, whereas every report call
 * throws on a failed status.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using SylaFen.Core;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// Quatafen.NetApi(HTTP API, /swagger) 클라이언트.
/// 매출/매입 조회 SQL은 서버가 단일 보유.
/// </summary>
public sealed class QuatafenApiClient
{
    /// <summary>
    /// This single shared instance is what makes the login state visible to every form. Creating
    /// another instance would give that instance its own empty token, though it still shares the
    /// static HttpClient.
    /// </summary>
    public static QuatafenApiClient Instance { get; } = new();

    /// <summary>API 서버 주소(로컬 빌드 기본).</summary>
    public string BaseUrl { get; set; } = "http://localhost:5299";

    // HttpClient 는 앱 수명 동안 인스턴스를 하나만 만들어 재사용한다.
    // (매번 new HttpClient() 로 만들면 소켓이 비워지기 전 고갈(SocketException)됨)
    private static readonly HttpClient _http = new();
    /// <summary>
    /// JsonSerializerDefaults.Web sets camelCase names and case-insensitive reading. It is shared
    /// so every call serializes and parses the same way.
    /// </summary>
    private static readonly JsonSerializerOptions _json = new(JsonSerializerDefaults.Web);
    /// <summary>
    /// The token is held only in this field. It is never written to disk, and it is gone when the
    /// process ends.
    /// </summary>
    private string? _token;

    /// <summary>
    /// All three conditions must hold. A non-empty token alone is not enough, so a stored token
    /// still reads as logged out unless ScopeCol.Sacd equals "sacd_030" and AppGlobals.IsStore is
    /// false.
    /// </summary>
    public bool IsLoggedIn => !string.IsNullOrEmpty(_token) && ScopeCol.Sacd == "sacd_030" && !AppGlobals.IsStore;
    /// <summary>
    /// Set only by a successful LoginAsync, from the empCd in the reply body rather than from the
    /// argument the caller passed, and set back to null by Logout.
    /// </summary>
    public string? EmpCd { get; private set; }
    /// <summary>
    /// Filled from saNm in the login reply on success and cleared by Logout, so it is null both
    /// before the first login and after logging out.
    /// </summary>
    public string? SaNm { get; private set; }
    /// <summary>
    /// Assigned from the login reply's mainDb object on success. It is null when that reply carries
    /// no mainDb key, because the property is nullable and the parser leaves it unset.
    /// </summary>
    public MainDbInfo? MainDb { get; private set; }

    /// <summary>
    /// This holds the database connection fields as the login reply returns them. The property
    /// names are lower-case so they bind to the reply; the web options make that matching
    /// case-insensitive.
    /// </summary>
    public sealed class MainDbInfo
    {
        /// <summary>
        /// Every field is a nullable string, so a key missing from the reply leaves that field null
        /// instead of failing the whole parse.
        /// </summary>
        public string? uid { get; set; }
        public string? pw { get; set; }
        public string? database { get; set; }
        public string? datasource { get; set; }
        public string? catalog { get; set; }
        public string? provider { get; set; }
        public string? security { get; set; }
    }

    /// <summary>
    /// The shape of the login reply. It is private because only LoginAsync reads it.
    /// </summary>
    private sealed class LoginResponse
    {
        /// <summary>
        /// A plain bool, so a reply without this key parses as false and LoginAsync takes the
        /// failure path even when the status is 200.
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// Copied into _token as it is. A null or empty token after a reported success makes
        /// IsLoggedIn false and leaves GetAsync sending requests with no Authorization header.
        /// </summary>
        public string? token { get; set; }
        public string? empCd { get; set; }
        public string? saNm { get; set; }
        /// <summary>
        /// Returned to the caller on both paths. On failure a null message is replaced by text
        /// built from the numeric HTTP status.
        /// </summary>
        public string? message { get; set; }
        /// <summary>
        /// Binds to the nested MainDbInfo type and is exposed through the MainDb property once
        /// login succeeds.
        /// </summary>
        public MainDbInfo? mainDb { get; set; }
    }

    /// <summary>
    /// The success/message reply used by the password change.
    /// </summary>
    private sealed class SimpleResult
    {
        /// <summary>
        /// A missing success key reads as false, which makes ChangePasswordAsync report failure
        /// even when the HTTP status is a success.
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// When this is null, ChangePasswordAsync falls back to a message made from the status
        /// code, for example "HTTP 400".
        /// </summary>
        public string? message { get; set; }
    }

    // ============================================================
    // 로그인 / 로그아웃
    // ============================================================

    /// <summary>로그인. 토큰은 메모리에만 보관(디스크에 두지 않음).</summary>
    public async Task<(bool ok, string message)> LoginAsync(
        string custId, string saupCd, string empCd, string password)
    {
        // The payload always sends isStoreUser = true, whatever the caller passes. An anonymous
        // object is serialized with the web options, so the JSON names match the C# names as
        // written here.
        var resp = await _http.PostAsJsonAsync(BaseUrl + "/api/auth/login",
            new { custId, saupCd, empCd, password, isStoreUser = true }, _json)
            .ConfigureAwait(false);
        // The body is read before the status check, so a failed login can still show the server's
        // own message. If the body is empty or not JSON, this line throws rather than returning
        // false.
        var body = await resp.Content.ReadFromJsonAsync<LoginResponse>(_json).ConfigureAwait(false);
        // Both the HTTP status and the body's success flag must be true. A 200 reply with success
        // false still takes the failure path.
        if (resp.IsSuccessStatusCode && body?.success == true)
        {
            // The session fields are only assigned on success. A failed retry leaves an earlier
            // session untouched.
            _token = body.token;
            // EmpCd, SaNm and MainDb are all taken from the reply body, not from the login
            // arguments, and they are assigned together with the token so the session fields stay
            // in step.
            EmpCd = body.empCd;
            SaNm = body.saNm;
            MainDb = body.mainDb;
            return (true, body.message!);
        }
        // The server message is preferred. The status-code text is used only when the body is null
        // or has no message, for example "로그인 실패 (HTTP 401)".
        return (false, body?.message ?? $"로그인 실패 (HTTP {(int)resp.StatusCode})");
    }

    /// <summary>
    /// Logout clears the token, EmpCd and SaNm. The next call through GetAsync then has no
    /// Authorization header.
    /// </summary>
    public void Logout()
    {
        // Clearing the token is what removes the Authorization header from later calls, because
        // GetAsync and ChangePasswordAsync both read _token afresh before each request.
        _token = null;
        EmpCd = null;
        SaNm = null;
    }

    // ============================================================
    // 매출(Sale) — 조회 SQL은 서버가 단일 보유
    // ============================================================

    public Task<SalesResult?> GetSalesAsync(SalesQuery q)
    {
        // Saup, StartYmd and EndYmd are inserted as they are, with no escaping. Every other string
        // filter goes through Uri.EscapeDataString, and a null becomes an empty value. For
        // example, CustCd "A&B" is sent as "custCd=A%26B", and a null VatGb is sent as "vatGb=".
        var url = $"{BaseUrl}/api/sales" +
                  $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
                  $"&vatGb={Uri.EscapeDataString(q.VatGb ?? "")}" +
                  $"&custCd={Uri.EscapeDataString(q.CustCd ?? "")}" +
                  $"&sacd={Uri.EscapeDataString(q.Sacd ?? "")}" +
                  $"&buse={Uri.EscapeDataString(q.Buse ?? "")}" +
                  $"&car={Uri.EscapeDataString(q.Car ?? "")}";
        // GetAsync throws HttpRequestException on any non-success status, so callers of every
        // report method must be ready to catch it. A null result comes back only when the server
        // sends the JSON literal null.
        return GetAsync<SalesResult>(url);
    }

    /// <summary>
    /// Uses the byproduct path and sends jpCd, but not vatGb, buse or car, so those SalesQuery
    /// fields have no effect on this report.
    /// </summary>
    public Task<SalesResult?> GetSalesByProductAsync(SalesQuery q)
    {
        var url = $"{BaseUrl}/api/sales/byproduct" +
                  $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
                  $"&jpCd={Uri.EscapeDataString(q.JpCd ?? "")}" +
                  $"&saup={q.Saup}" +
                  $"&custCd={Uri.EscapeDataString(q.CustCd ?? "")}" +
                  $"&sacd={Uri.EscapeDataString(q.Sacd ?? "")}";
        return GetAsync<SalesResult>(url);
    }

    /// <summary>
    /// Sends the widest SalesQuery filter set of the three sale calls: the GetSalesAsync filters
    /// plus jpCd and orgb, all through the local helper.
    /// </summary>
    public Task<SalesResult?> GetProductLedgerAsync(SalesQuery q)
    {
        // E turns null into "" before escaping. An unset filter is therefore always sent as an
        // empty parameter, never left out, and the server sees "car=" rather than no car key at
        // all.
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // With every string filter null, the query after the dates and saup reads
        // buse=&car=&orgb=&vatGb=&custCd=&jpCd=&sacd=, with every key present and empty.
        var url = $"{BaseUrl}/api/sales/productledger" +
                  $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
                  $"&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}" +
                  $"&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}&sacd={E(q.Sacd)}";
        return GetAsync<SalesResult>(url);
    }

    /// <summary>
    /// custCd and custCdEnd are sent as a pair, so a range of customers can be given.
    /// </summary>
    public Task<List<GaReceiptLedgerRow>?> GetGaReceiptLedgerAsync(LedgerQuery q)
    {
        // Each method declares its own copy of this local helper. Being static, it captures
        // neither q nor this, and a change to the escaping rule has to be made in every copy.
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Unlike the three calls above, this returns a bare list rather than a result wrapper, and
        // the path uses the singular sale segment instead of sales.
        return GetAsync<List<GaReceiptLedgerRow>>(
            $"{BaseUrl}/api/sale/ga-receiptledger" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
            $"&custCd={E(q.CustCd)}&custCdEnd={E(q.CustCdEnd)}&sacd={E(q.Sacd)}");
    }

    /// <summary>
    /// The bool is lower-cased because bool.ToString gives "True" or "False". The query then
    /// carries "true" or "false".
    /// </summary>
    public Task<List<DeliveryProfitRow>?> GetSaleProfitSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // The LedgerQuery flag read here is BuyOccurredOnly, sent under the name occurredOnly. For
        // true, the query ends with occurredOnly=true.
        return GetAsync<List<DeliveryProfitRow>>(
            $"{BaseUrl}/api/sale/profitsummary" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}" +
            $"&occurredOnly={q.BuyOccurredOnly.ToString().ToLowerInvariant()}");
    }

    /// <summary>
    /// Returns profit line detail as plain SalesRow items, filtered over the period by custCd,
    /// buse, car and vatGb.
    /// </summary>
    public Task<List<SalesRow>?> GetSaleProfitLinesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/sale/profitlines" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}" +
            $"&buse={E(q.Buse)}&car={E(q.Car)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// Adds jpCd to the profit-lines filter set and drops vatGb, so a VatGb set on the query is
    /// ignored here.
    /// </summary>
    public Task<List<SalesRow>?> GetSaleProfitLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/sale/profitledger" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}" +
            $"&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// Per-product profit filtered by jpCd, buse and car. No customer filter is sent.
    /// </summary>
    public Task<List<CarProductProfitRow>?> GetSaleProductProfitAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarProductProfitRow>>(
            $"{BaseUrl}/api/sale/productprofit" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&jpCd={E(q.JpCd)}&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// Reuses CarProductProfitRow but filters by buse and custCd, with no jpCd or car.
    /// </summary>
    public Task<List<CarProductProfitRow>?> GetSaleSupplierProductProfitAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarProductProfitRow>>(
            $"{BaseUrl}/api/sale/supplierproductprofit" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Only ym, saup and custCd are sent. StartYmd and EndYmd on the query play no part in this
    /// report.
    /// </summary>
    public Task<List<Pbs001DayRow>?> GetSalePurchaseDailyByCustAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // This report takes a single month, Ym, instead of a start and end date.
        return GetAsync<List<Pbs001DayRow>>(
            $"{BaseUrl}/api/sale/salepurchasedailybycust" +
            $"?ym={E(q.Ym)}&saup={q.Saup}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Returns a single PbsLedgerData object rather than a list, so a null result means the server
    /// sent JSON null.
    /// </summary>
    public Task<PbsLedgerData?> GetSalesPurchaseLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // GiYmd is sent alongside the period as its own date parameter.
        return GetAsync<PbsLedgerData>(
            $"{BaseUrl}/api/sale/salespurchaseledger" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&giYmd={E(q.GiYmd)}&saup={q.Saup}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Sends the full product filter set: custCd, jpCd, buse, car, orgb and vatGb over the period.
    /// </summary>
    public Task<List<ProductBuySaleRow>?> GetProductBuySalePbsAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<ProductBuySaleRow>>(
            $"{BaseUrl}/api/sale/productbuysalepbs" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}" +
            $"&jpCd={E(q.JpCd)}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// The move reports filter by center and jpCd only, with no customer or buse filter.
    /// MoveOutBase picks the outBase flag, so false gives outBase=false at the end of the URL.
    /// </summary>
    public Task<List<MoveLedgerRow>?> GetMoveLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // outBase goes out as a lower-case bool. The three move reports send the same parameter
        // set and differ only in path.
        return GetAsync<List<MoveLedgerRow>>(
            $"{BaseUrl}/api/move/ledger" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&center={E(q.Center)}&jpCd={E(q.JpCd)}" +
            $"&outBase={q.MoveOutBase.ToString().ToLowerInvariant()}");
    }

    /// <summary>
    /// Same parameters as GetMoveLedgerAsync, sent to the ledger-loc path and parsed into the same
    /// row type.
    /// </summary>
    public Task<List<MoveLedgerRow>?> GetMoveLedgerByLocationAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<MoveLedgerRow>>(
            $"{BaseUrl}/api/move/ledger-loc" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&center={E(q.Center)}&jpCd={E(q.JpCd)}" +
            $"&outBase={q.MoveOutBase.ToString().ToLowerInvariant()}");
    }

    /// <summary>
    /// Same parameter set again, sent to the product-summary path, and also parsed as
    /// MoveLedgerRow.
    /// </summary>
    public Task<List<MoveLedgerRow>?> GetMoveProductSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<MoveLedgerRow>>(
            $"{BaseUrl}/api/move/product-summary" +
            $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&center={E(q.Center)}&jpCd={E(q.JpCd)}" +
            $"&outBase={q.MoveOutBase.ToString().ToLowerInvariant()}");
    }

    // ---- AS(2026-07-03 추가) ----

    public Task<string?> GetAsLatestNoticeTipAsync()
        => GetAsync<string>(BaseUrl + "/api/as/latestnoticetip");

    /// <summary>
    /// Takes no query and sends no parameters. The bearer token, when one is held, is the only
    /// context the server receives.
    /// </summary>
    public Task<List<As030Row>?> GetAsBranchDbListAsync()
        => GetAsync<List<As030Row>>(BaseUrl + "/api/as/branchdb");

    /// <summary>
    /// Also parameterless, and it parses the reply as As040Row items.
    /// </summary>
    public Task<List<As040Row>?> GetAsBranchConn040Async()
        => GetAsync<List<As040Row>>(BaseUrl + "/api/as/conn040");

    // --- GA (2026-07-03 추가) ---
    public Task<List<GaItemListRow>?> GetGaItemListAsync(GaItemQuery q)
    {
        // A null keyword or customer still appears in the URL as kw= or custCd=. Only SortByCode
        // is turned into a lower-case bool.
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // The GA lists send three sort levels plus a stopGb filter. sortByCode goes as a
        // lower-case bool.
        return GetAsync<List<GaItemListRow>>(
            $"{BaseUrl}/api/ga/itemlist?saup={q.Saup}&kw={E(q.Kw)}&custCd={E(q.CustCd)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&stopGb={E(q.StopGb)}&sortByCode={q.SortByCode.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// This one sends no saup, unlike the other GA lists.
    /// </summary>
    public Task<List<JpListRow>?> GetGaJpListAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<JpListRow>>(
            $"{BaseUrl}/api/ga/jplist?kw={E(q.Kw)}&custCd={E(q.CustCd)}&stCd={E(q.StCd)}&edCd={E(q.EdCd)}&stopGb={E(q.StopGb)}&sortByCode={q.SortByCode.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// The master list is filtered by saup, kw and stopGb only, with no customer or code range.
    /// </summary>
    public Task<List<JpMasterRow>?> GetGaJpMasterListAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<JpMasterRow>>(
            $"{BaseUrl}/api/ga/jpmaster?saup={q.Saup}&kw={E(q.Kw)}&stopGb={E(q.StopGb)}&sortByCode={q.SortByCode.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// Same parameters as the jplist call, with saup added, sent to the jpspecial path and parsed
    /// into the same JpListRow type.
    /// </summary>
    public Task<List<JpListRow>?> GetGaJpPriceSpecialListAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<JpListRow>>(
            $"{BaseUrl}/api/ga/jpspecial?saup={q.Saup}&kw={E(q.Kw)}&custCd={E(q.CustCd)}&stCd={E(q.StCd)}&edCd={E(q.EdCd)}&stopGb={E(q.StopGb)}&sortByCode={q.SortByCode.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// Sends danGb, chgFromDate and the three sort levels, but no saup, keyword or customer.
    /// </summary>
    public Task<List<JpPriceChangeRow>?> GetGaJpPriceChangeListAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<JpPriceChangeRow>>(
            $"{BaseUrl}/api/ga/jppricechange?danGb={E(q.DanGb)}&chgFromDate={E(q.ChgFromDate)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&sortByCode={q.SortByCode.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// A single item is looked up by saup and jpCd. The result is one object, not a list.
    /// </summary>
    public Task<GaItemInfo?> GetGaItemInfoAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // A null JpCd still sends jpCd= with an empty value, so the server receives the key with
        // nothing in it.
        return GetAsync<GaItemInfo>($"{BaseUrl}/api/ga/iteminfo?saup={q.Saup}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// Stock for one item over StartYmd to EndYmd. The two dates are inserted as they are, while
    /// jpCd is escaped.
    /// </summary>
    public Task<GaItemStockData?> GetGaItemStockAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<GaItemStockData>($"{BaseUrl}/api/ga/itemstock?saup={q.Saup}&jpCd={E(q.JpCd)}&startYmd={q.StartYmd}&endYmd={q.EndYmd}");
    }
    /// <summary>
    /// Returns GaBuyRow items for the JpCd on the query. Every other GaItemQuery field is ignored.
    /// </summary>
    public Task<List<GaBuyRow>?> GetGaItemBuyAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // These item-history calls filter by jpCd alone.
        return GetAsync<List<GaBuyRow>>(BaseUrl + "/api/ga/itembuy?jpCd=" + E(q.JpCd));
    }
    /// <summary>
    /// Same jpCd-only pattern as the buy history, sent to the itemsale path.
    /// </summary>
    public Task<List<GaSaleRow>?> GetGaItemSaleAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<GaSaleRow>>(BaseUrl + "/api/ga/itemsale?jpCd=" + E(q.JpCd));
    }
    /// <summary>
    /// Same jpCd-only pattern, to the itemmove path.
    /// </summary>
    public Task<List<GaMoveRow>?> GetGaItemMoveAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<GaMoveRow>>(BaseUrl + "/api/ga/itemmove?jpCd=" + E(q.JpCd));
    }
    /// <summary>
    /// Same jpCd-only pattern, to the itemsilsa path.
    /// </summary>
    public Task<List<GaSilsaRow>?> GetGaItemSilsaAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<GaSilsaRow>>(BaseUrl + "/api/ga/itemsilsa?jpCd=" + E(q.JpCd));
    }
    /// <summary>
    /// Same jpCd-only pattern, to the itemclasshist path.
    /// </summary>
    public Task<List<GaClassHistRow>?> GetGaItemClassHistAsync(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<GaClassHistRow>>(BaseUrl + "/api/ga/itemclasshist?jpCd=" + E(q.JpCd));
    }
    /// <summary>
    /// Takes the three sort codes directly. The reply is read as a JSON string, so the server must
    /// send a quoted string, not bare text.
    /// </summary>
    public Task<string?> GetGaSortNameAsync(string? s1, string? s2, string? s3)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // For s1 "A" with s2 and s3 null, the URL ends with sortname?s1=A&s2=&s3=.
        return GetAsync<string>($"{BaseUrl}/api/ga/sortname?s1={E(s1)}&s2={E(s2)}&s3={E(s3)}");
    }
    /// <summary>
    /// Saup is appended without escaping, as it is everywhere else in this class.
    /// </summary>
    public Task<List<GaCodeNameRow>?> GetGaClassSort1Async(GaItemQuery q)
        => GetAsync<List<GaCodeNameRow>>(BaseUrl + "/api/ga/classsort1?saup=" + q.Saup);
    /// <summary>
    /// Level 2 is filtered by sort1 only, and level 3 by sort1 and sort2. They are meant to be
    /// called in that order.
    /// </summary>
    public Task<List<GaCodeNameRow>?> GetGaClassSort2Async(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // With Sort1 "01", the URL ends with classsort2?sort1=01. Sort2 and Sort3 on the query are
        // not sent.
        return GetAsync<List<GaCodeNameRow>>(BaseUrl + "/api/ga/classsort2?sort1=" + E(q.Sort1));
    }
    public Task<List<GaCodeNameRow>?> GetGaClassSort3Async(GaItemQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Both parent codes go out. An empty Sort2 still appears as sort2= with no value.
        return GetAsync<List<GaCodeNameRow>>($"{BaseUrl}/api/ga/classsort3?sort1={E(q.Sort1)}&sort2={E(q.Sort2)}");
    }

    // ============================================================
    // 매입(Purchase) — 조회 SQL은 서버가 단일 보유
    // ============================================================

    public Task<PurchaseResult?> GetPurchasesAsync(LedgerQuery q)
    {
        // Purchases take only VatGb and CustCd besides the period and saup.
        var url = $"{BaseUrl}/api/purchase" +
                  $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
                  $"&vatGb={Uri.EscapeDataString(q.VatGb ?? "")}" +
                  $"&custCd={Uri.EscapeDataString(q.CustCd ?? "")}";
        return GetAsync<PurchaseResult>(url);
    }

    /// <summary>
    /// Same shape as GetSalesByProductAsync, against the purchase path, taking a LedgerQuery
    /// instead of a SalesQuery.
    /// </summary>
    public Task<PurchaseResult?> GetPurchasesByProductAsync(LedgerQuery q)
    {
        var url = $"{BaseUrl}/api/purchase/byproduct" +
                  $"?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
                  $"&jpCd={Uri.EscapeDataString(q.JpCd ?? "")}" +
                  $"&saup={q.Saup}" +
                  $"&custCd={Uri.EscapeDataString(q.CustCd ?? "")}";
        return GetAsync<PurchaseResult>(url);
    }

    public Task<List<AnnualSalePurchaseRow>?> GetSaleAnnualSalePurchaseAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Here StartYmd and EndYmd are escaped, unlike in the ledger calls. Both styles send the
        // same text when the dates contain only digits.
        return GetAsync<List<AnnualSalePurchaseRow>>(
            $"{BaseUrl}/api/sale/annualsalepurchase?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}");
    }

    /// <summary>
    /// Annual amounts filtered by buse and custCd, with the dates escaped like the other annual
    /// calls.
    /// </summary>
    public Task<List<AnnualSaleAmtRow>?> GetSaleAnnualAmountAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<AnnualSaleAmtRow>>(
            $"{BaseUrl}/api/sale/annualamount?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Adds jpCd to the annual filter set, next to custCd.
    /// </summary>
    public Task<List<AnnualSaleRow>?> GetSaleAnnualByProductAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // qtyMode picks quantity or amount on the server side and goes as a lower-case bool.
        return GetAsync<List<AnnualSaleRow>>(
            $"{BaseUrl}/api/sale/annualbyproduct" +
            $"?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&qtyMode={q.QtyMode.ToString().ToLowerInvariant()}&saup={q.Saup}" +
            $"&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }

    public Task<List<TaxExemptSalesSummaryRow>?> GetSaleQuarterlyTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Quarterly tax-exempt reports send three months, ym0 through ym2. Quarter reports further
        // down send ym1 through ym3 instead.
        return GetAsync<List<TaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/sale/quarterlytaxexempt" +
            $"?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Purchase-side counterpart of the quarterly tax-exempt summary, with the same ym0 through ym2
    /// parameters and the same row type.
    /// </summary>
    public Task<List<TaxExemptSalesSummaryRow>?> GetSaleQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/sale/quarterlytaxexemptbuy" +
            $"?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Sends a single ym and saup only, with no buse or customer filter.
    /// </summary>
    public Task<List<InvoiceMonthlyRow>?> GetTaxInvoicePurchaseMonthlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceMonthlyRow>>(
            $"{BaseUrl}/api/sale/taxinvoicepurchasemonthly?ym={E(q.Ym)}&saup={q.Saup}");
    }

    /// <summary>
    /// Same parameters as the tax invoice purchase call, sent to the bill path.
    /// </summary>
    public Task<List<InvoiceMonthlyRow>?> GetBillPurchaseMonthlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceMonthlyRow>>(
            $"{BaseUrl}/api/sale/billpurchasemonthly?ym={E(q.Ym)}&saup={q.Saup}");
    }

    /// <summary>
    /// Monthly tax-exempt sales filtered by buse, custCd and billGb.
    /// </summary>
    public Task<List<MonthlyTaxExemptSalesSummaryRow>?> GetSaleMonthlyTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<MonthlyTaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/sale/monthlytaxexempt?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}&billGb={E(q.BillGb)}");
    }

    /// <summary>
    /// Same parameters as the monthly tax-exempt sales call, sent to the purchase-side path.
    /// </summary>
    public Task<List<MonthlyTaxExemptPurchaseRow>?> GetSaleMonthlyTaxExemptPurchaseAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<MonthlyTaxExemptPurchaseRow>>(
            $"{BaseUrl}/api/sale/monthlytaxexemptbuy" +
            $"?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}&billGb={E(q.BillGb)}");
    }

    /// <summary>
    /// Uses the purchase path with ym0 through ym2, parsed as TaxExemptPurchaseSummaryRow.
    /// </summary>
    public Task<List<TaxExemptPurchaseSummaryRow>?> GetSegTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxExemptPurchaseSummaryRow>>(
            $"{BaseUrl}/api/purchase/segtaxexempt" +
            $"?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// No saup is sent. The report is scoped by month, customer and buse only.
    /// </summary>
    public Task<List<InvoiceReconcileRow>?> GetSalesInvoiceReconcileAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // This endpoint names the customer filter "cd", not "custCd".
        return GetAsync<List<InvoiceReconcileRow>>(
            $"{BaseUrl}/api/sale/invoicereconcile?ym={E(q.Ym)}&cd={E(q.CustCd)}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// Same parameters as the sales reconcile, including the short cd name for the customer.
    /// </summary>
    public Task<List<InvoiceReconcileRow>?> GetPurchaseInvoiceReconcileAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceReconcileRow>>(
            $"{BaseUrl}/api/purchase/invoicereconcile?ym={E(q.Ym)}&cd={E(q.CustCd)}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// A purchase book for one day, ymd, filtered by buse, orgb and custCd.
    /// </summary>
    public Task<List<PurchaseBookItemRow>?> GetPurchaseBookAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<PurchaseBookItemRow>>(
            $"{BaseUrl}/api/sale/purchasebook?ymd={E(q.Ymd)}&saup={q.Saup}&buse={E(q.Buse)}&orgb={E(q.Orgb)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Works over a period with a customer range from CustCd to CustCdEnd, plus buse and orgb.
    /// </summary>
    public Task<List<PackingListRow>?> GetPackingListAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // orgbGroup goes as a lower-case bool.
        return GetAsync<List<PackingListRow>>(
            $"{BaseUrl}/api/sale/packinglist?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&custCd={E(q.CustCd)}&custCdEnd={E(q.CustCdEnd)}&buse={E(q.Buse)}&orgb={E(q.Orgb)}&orgbGroup={q.OrgbGroup.ToString().ToLowerInvariant()}");
    }

    /// <summary>
    /// A single-day summary filtered by orgb and custCd.
    /// </summary>
    public Task<List<MarketOrderRow>?> GetMarketOrderSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<MarketOrderRow>>(
            $"{BaseUrl}/api/sale/marketordersummary?ymd={E(q.Ymd)}&saup={q.Saup}&orgb={E(q.Orgb)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// A single-day picking list filtered by car and orgb.
    /// </summary>
    public Task<List<DeliveryPickingRow>?> GetDeliveryPickingAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // PrtChul is inserted with no escaping or lower-casing. Its plain ToString form is what
        // goes on the wire.
        return GetAsync<List<DeliveryPickingRow>>(
            $"{BaseUrl}/api/sale/deliverypicking?ymd={E(q.Ymd)}&saup={q.Saup}&prtchul={q.PrtChul}&car={E(q.Car)}&orgb={E(q.Orgb)}");
    }

    /// <summary>
    /// A period summary by buse and custCd, with the dates escaped.
    /// </summary>
    public Task<List<ChulSectionRow>?> GetChulSectionSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<ChulSectionRow>>(
            $"{BaseUrl}/api/sale/chulsection?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// A single-day quantity summary that sends sort1 as a filter alongside buse and custCd.
    /// </summary>
    public Task<List<ChulQtySummaryRow>?> GetChulQtySummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<ChulQtySummaryRow>>(
            $"{BaseUrl}/api/sale/chulqtysummary?ymd={E(q.Ymd)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}&sort1={E(q.Sort1)}");
    }

    /// <summary>
    /// No period or date is sent. The report is chosen by seq, danGb and saup.
    /// </summary>
    public Task<List<EventBoxSalesRow>?> GetEventBoxSalesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Seq is inserted as its plain ToString form.
        return GetAsync<List<EventBoxSalesRow>>(
            $"{BaseUrl}/api/sale/eventboxsales?seq={q.Seq}&danGb={E(q.DanGb)}&saup={q.Saup}");
    }

    /// <summary>
    /// billGubun and billCheck go through the helper, while billDateType is inserted as it is.
    /// </summary>
    public Task<List<BillStatusRow>?> GetBillStatusAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // BillDateType is sent as its plain ToString form. If it were an enum, that would be the
        // member name, not the number.
        return GetAsync<List<BillStatusRow>>(
            $"{BaseUrl}/api/sale/billstatus?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&billDateType={q.BillDateType}&billGubun={E(q.BillGubun)}&billCheck={E(q.BillCheck)}");
    }

    /// <summary>
    /// Only ym is sent, with no saup or other filter.
    /// </summary>
    public Task<List<DayCloseStatusRow>?> GetSaleDayCloseStatusAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<DayCloseStatusRow>>(
            $"{BaseUrl}/api/sale/dayclosestatus?ym={E(q.Ym)}");
    }

    /// <summary>
    /// A quote ledger filtered by sangho, three sort levels and vatGb.
    /// </summary>
    public Task<List<QuoteLedgerRow>?> GetQuoteLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<QuoteLedgerRow>>(
            $"{BaseUrl}/api/sale/quoteledger?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&sangho={E(q.Sangho)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// An expense ledger filtered by buse and acctCd.
    /// </summary>
    public Task<List<ExpenseLedgerRow>?> GetExpenseLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<ExpenseLedgerRow>>(
            $"{BaseUrl}/api/expense/ledger?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&buse={E(q.Buse)}&acctCd={E(q.AcctCd)}");
    }

    /// <summary>
    /// Same parameters as the expense ledger, but the reply is a single summary object rather than
    /// a list.
    /// </summary>
    public Task<ExpenseAcctSummaryResult?> GetExpenseAcctSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<ExpenseAcctSummaryResult>(
            $"{BaseUrl}/api/expense/acctsummary?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&saup={q.Saup}&buse={E(q.Buse)}&acctCd={E(q.AcctCd)}");
    }

    /// <summary>
    /// A tax invoice work list for one month, by saup and buse.
    /// </summary>
    public Task<List<TaxInvoiceWorkRow>?> GetTaxInvoiceWorkAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxInvoiceWorkRow>>(
            $"{BaseUrl}/api/sale/taxinvoicework?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// Same parameters as the tax invoice work call, sent to the bill path.
    /// </summary>
    public Task<List<BillWorkRow>?> GetBillWorkAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<BillWorkRow>>(
            $"{BaseUrl}/api/sale/billwork?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// Monthly invoice rows filtered by buse, car and sacd.
    /// </summary>
    public Task<List<InvoiceMonthlyRow>?> GetTaxInvoiceMonthlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceMonthlyRow>>(
            $"{BaseUrl}/api/sale/taxinvoicemonthly?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}");
    }

    /// <summary>
    /// Same parameters as the monthly tax invoice call, sent to the bill path.
    /// </summary>
    public Task<List<InvoiceMonthlyRow>?> GetBillMonthlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceMonthlyRow>>(
            $"{BaseUrl}/api/sale/billmonthly?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}");
    }

    /// <summary>
    /// The quarter view sends three months, ym1 through ym3, plus buse, car and sacd.
    /// </summary>
    public Task<List<InvoiceQuarterRow>?> GetTaxInvoiceQuarterAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceQuarterRow>>(
            $"{BaseUrl}/api/sale/taxinvoicequarter?ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}");
    }

    /// <summary>
    /// Same parameters as the tax invoice quarter, sent to the bill path.
    /// </summary>
    public Task<List<InvoiceQuarterRow>?> GetBillQuarterAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceQuarterRow>>(
            $"{BaseUrl}/api/sale/billquarter?ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}");
    }

    /// <summary>
    /// The purchase quarter sends only the three months and saup.
    /// </summary>
    public Task<List<InvoiceQuarterRow>?> GetTaxInvoicePurchaseQuarterAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceQuarterRow>>(
            $"{BaseUrl}/api/sale/taxinvoicepurchasequarter?ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}&saup={q.Saup}");
    }

    /// <summary>
    /// Same parameters as the tax invoice purchase quarter, sent to the bill path.
    /// </summary>
    public Task<List<InvoiceQuarterRow>?> GetBillPurchaseQuarterAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<InvoiceQuarterRow>>(
            $"{BaseUrl}/api/sale/billpurchasequarter?ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}&saup={q.Saup}");
    }

    /// <summary>
    /// Returns one MonthlyVisitData object for a month, filtered by buse, custCd and sacd.
    /// </summary>
    public Task<MonthlyVisitData?> GetMonthlyVisitAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<MonthlyVisitData>(
            $"{BaseUrl}/api/sale/visit?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}&sacd={E(q.Sacd)}");
    }

    /// <summary>
    /// A month-level summary that sends up to two sort codes along with the level.
    /// </summary>
    public Task<List<SortSumRow>?> GetSortSumAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // SortLevel picks how many sort levels the server groups by. It is sent as its plain
        // ToString form.
        return GetAsync<List<SortSumRow>>(
            $"{BaseUrl}/api/sale/sortsum?ym={E(q.Ym)}&sortLevel={q.SortLevel}&saup={q.Saup}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}");
    }

    // --- 신규 매출 엔드포인트 ---

    public Task<List<ProductBuySaleRow>?> GetProductBuySaleAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Same filter set as GetProductBuySalePbsAsync, sent to productbuysale with the dates left
        // unescaped.
        return GetAsync<List<ProductBuySaleRow>>(
            $"{BaseUrl}/api/sale/productbuysale?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}" +
            $"&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }

    /// <summary>
    /// Sale013Row rows for the period, filtered by buse and costFilter.
    /// </summary>
    public Task<List<Sale013Row>?> GetBelowCostAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // CostFilter is sent as its plain ToString form.
        return GetAsync<List<Sale013Row>>(
            $"{BaseUrl}/api/sale/belowcost?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&costFilter={q.CostFilter}&saup={q.Saup}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// A single-day report with a week index and a car filter, but no customer filter.
    /// </summary>
    public Task<List<DailySaleRow>?> GetDailySalesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // WeekIdx is sent as its plain ToString form.
        return GetAsync<List<DailySaleRow>>(
            $"{BaseUrl}/api/sale/daily?ymd={E(q.Ymd)}&weekIdx={q.WeekIdx}&saup={q.Saup}&car={E(q.Car)}");
    }

    /// <summary>
    /// Settlement rows over the period, by buse and custCd.
    /// </summary>
    public Task<List<SettlementRow>?> GetSettlementAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SettlementRow>>(
            $"{BaseUrl}/api/sale/settlement?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// The growth report compares two months, ym0 and ym1.
    /// </summary>
    public Task<List<Sale015Row>?> GetSaleMonthlyGrowthAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale015Row>>(
            $"{BaseUrl}/api/sale/monthlygrowth?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// The quarterly sale view sends four months, ym0 through ym3, unlike the three-month
    /// tax-exempt reports.
    /// </summary>
    public Task<List<Sale016Row>?> GetSaleQuarterlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale016Row>>(
            $"{BaseUrl}/api/sale/quarterly?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// A tax-exempt summary with three months, ym0 through ym2.
    /// </summary>
    public Task<List<TaxExemptSalesSummaryRow>?> GetSaleTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/sale/taxexempt?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Annual sale rows, with qtyMode lower-cased and a custCd filter.
    /// </summary>
    public Task<List<AnnualSaleRow>?> GetSaleAnnualAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<AnnualSaleRow>>(
            $"{BaseUrl}/api/sale/annual?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}" +
            $"&qtyMode={q.QtyMode.ToString().ToLowerInvariant()}&saup={q.Saup}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// A product summary with the full product filter set plus sacd.
    /// </summary>
    public Task<List<SaleProductSummaryRow>?> GetSaleProductSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SaleProductSummaryRow>>(
            $"{BaseUrl}/api/sale/productsummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}" +
            $"&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}&sacd={E(q.Sacd)}");
    }

    // --- CarSale(차량매출/매입) ---

    public Task<Sale002Result?> GetCarSaleSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Returns one Sale002Result, the same type as GetSaleSummaryAsync, filtered by buse and
        // car over the period.
        return GetAsync<Sale002Result>(
            $"{BaseUrl}/api/carsale/summary?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// Returns Sale003Result, the type shared with the sale-side daily-by-customer report.
    /// </summary>
    public Task<Sale003Result?> GetCarSaleDailyByCustAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<Sale003Result>(
            $"{BaseUrl}/api/carsale/dailybycust?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&custCd={E(q.CustCd)}&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// A customer ledger for car sales, filtered by custCd only.
    /// </summary>
    public Task<CarSaleLedgerData?> GetCarSaleLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<CarSaleLedgerData>(
            $"{BaseUrl}/api/carsale/custledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&custCd={E(q.CustCd)}&saup={q.Saup}");
    }

    /// <summary>
    /// A car sale list filtered by buse, car and vatGb.
    /// </summary>
    public Task<List<SalesRow>?> GetCarSalesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carsale/list?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// Same parameters as the car sale list, sent to productledger.
    /// </summary>
    public Task<List<SalesRow>?> GetCarSalesProductLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carsale/productledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// By-product car sales with jpCd, custCd and buse, but no car filter.
    /// </summary>
    public Task<List<SalesRow>?> GetCarSalesByProductAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carsale/byproduct?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&jpCd={E(q.JpCd)}&saup={q.Saup}&custCd={E(q.CustCd)}&buse={E(q.Buse)}");
    }

    /// <summary>
    /// A car product summary with the same filters as the car sale list.
    /// </summary>
    public Task<List<CarProductSummaryRow>?> GetCarSaleProductSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarProductSummaryRow>>(
            $"{BaseUrl}/api/carsale/productsummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// A receipt ledger with custCd, buse and car.
    /// </summary>
    public Task<List<CarReceiptLedgerRow>?> GetCarSaleReceiptLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarReceiptLedgerRow>>(
            $"{BaseUrl}/api/carsale/receiptledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&custCd={E(q.CustCd)}&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// Single-item car sales by jpCd, buse and car.
    /// </summary>
    public Task<List<SingleItemSaleRow>?> GetCarSaleSingleItemSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SingleItemSaleRow>>(
            $"{BaseUrl}/api/carsale/singleitem?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&jpCd={E(q.JpCd)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// The same full filter set as the sale-side productbuysale call.
    /// </summary>
    public Task<List<ProductBuySaleRow>?> GetCarProductBuySaleAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<ProductBuySaleRow>>(
            $"{BaseUrl}/api/carsale/productbuysale?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}" +
            $"&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }

    /// <summary>
    /// The car quarterly view, with four months ym0 through ym3.
    /// </summary>
    public Task<List<Sale016Row>?> GetCarSaleQuarterlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale016Row>>(
            $"{BaseUrl}/api/carsale/quarterly?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Tax-exempt car sales with three months, ym0 through ym2.
    /// </summary>
    public Task<List<TaxExemptSalesSummaryRow>?> GetCarSaleTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/carsale/taxexempt?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Annual car sales, with qtyMode lower-cased.
    /// </summary>
    public Task<List<AnnualSaleRow>?> GetCarSaleAnnualAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<AnnualSaleRow>>(
            $"{BaseUrl}/api/carsale/annual?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}" +
            $"&qtyMode={q.QtyMode.ToString().ToLowerInvariant()}&saup={q.Saup}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// Annual car sale amounts, by buse and custCd.
    /// </summary>
    public Task<List<AnnualSaleAmtRow>?> GetCarSaleAnnualAmountAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<AnnualSaleAmtRow>>(
            $"{BaseUrl}/api/carsale/annualamount?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    /// <summary>
    /// TopN is inserted as its plain ToString text, next to the escaped end date.
    /// </summary>
    public Task<List<AnnualSalePurchaseRow>?> GetCarSaleAnnualSalePurchaseAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // This sends only the end date and TopN, with no start date.
        return GetAsync<List<AnnualSalePurchaseRow>>(
            $"{BaseUrl}/api/carsale/annualsalepurchase?endYmd={E(q.EndYmd)}&topN={q.TopN}&saup={q.Saup}");
    }

    /// <summary>
    /// Same parameters as GetSortSumAsync, on the carsale path.
    /// </summary>
    public Task<List<SortSumRow>?> GetCarSaleSortSumAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SortSumRow>>(
            $"{BaseUrl}/api/carsale/sortsum?ym={E(q.Ym)}&sortLevel={q.SortLevel}&saup={q.Saup}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}");
    }

    /// <summary>
    /// A period summary at the chosen sortLevel. No sort codes are sent.
    /// </summary>
    public Task<List<CarSortQtyAmtRow>?> GetCarSaleSortQtyAmtAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarSortQtyAmtRow>>(
            $"{BaseUrl}/api/carsale/sortqtyamt?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&sortLevel={q.SortLevel}&saup={q.Saup}");
    }

    // --- 2026-07-03 GAP 보완 신규 GET ---

    public Task<List<AnnualSaleRow>?> GetCarSaleAnnualByProductAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Annual car sales by product, with qtyMode and jpCd.
        return GetAsync<List<AnnualSaleRow>>(
            $"{BaseUrl}/api/carsale/annualbyproduct?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}" +
            $"&qtyMode={q.QtyMode.ToString().ToLowerInvariant()}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }

    /// <summary>
    /// Quarterly tax-exempt car sales with three months.
    /// </summary>
    public Task<List<TaxExemptSalesSummaryRow>?> GetCarSaleQuarterlyTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/carsale/quarterlytaxexempt?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}" +
            $"&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }

    public Task<Sale002Result?> GetCarPurchaseSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // The car purchase calls add logCust, which the car sale calls do not send.
        return GetAsync<Sale002Result>(
            $"{BaseUrl}/api/carpurchase/summary?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&logCust={E(q.LogCust)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}");
    }

    /// <summary>
    /// A car purchase ledger with logCust, buse, car, two sort codes and vatGb.
    /// </summary>
    public Task<List<SalesRow>?> GetCarPurchaseLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carpurchase/ledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&logCust={E(q.LogCust)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// Adds jpCd and orgb to the logCust ledger filters.
    /// </summary>
    public Task<List<SalesRow>?> GetCarPurchaseProductLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carpurchase/productledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&logCust={E(q.LogCust)}&saup={q.Saup}&jpCd={E(q.JpCd)}&buse={E(q.Buse)}&car={E(q.Car)}" +
            $"&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}");
    }

    /// <summary>
    /// A receipt ledger with logCust and a customer range from CustCd to CustCdEnd.
    /// </summary>
    public Task<List<CarHqReceiptLedgerRow>?> GetCarPurchaseReceiptLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarHqReceiptLedgerRow>>(
            $"{BaseUrl}/api/carpurchase/receiptledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}" +
            $"&logCust={E(q.LogCust)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&custCd={E(q.CustCd)}&custCdEnd={E(q.CustCdEnd)}");
    }

    // CarDay
    public Task<List<CarSaleDailySummaryRow>?> GetCarSaleDailySummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // A summary for one day, ymd, and saup only.
        return GetAsync<List<CarSaleDailySummaryRow>>(
            $"{BaseUrl}/api/carsale/dailysummary?ymd={E(q.Ymd)}&saup={q.Saup}");
    }
    public Task<List<SaleMisuRow>?> GetCarSaleMisuAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // misuOnly goes as a lower-case bool.
        return GetAsync<List<SaleMisuRow>>(
            $"{BaseUrl}/api/carsale/misu?endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&misuOnly={q.MisuOnly.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// Sends only the period and saup, so no helper is needed and nothing in the query is escaped.
    /// </summary>
    public Task<List<CarBelowCostRow>?> GetCarSaleBelowCostAsync(LedgerQuery q)
        => GetAsync<List<CarBelowCostRow>>($"{BaseUrl}/api/carsale/belowcost?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");
    /// <summary>
    /// Car settlement by custCd and buse.
    /// </summary>
    public Task<List<SettlementRow>?> GetCarSaleSettlementAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SettlementRow>>(
            $"{BaseUrl}/api/carsale/settlement?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&buse={E(q.Buse)}");
    }
    public Task<List<Sale015Row>?> GetCarSaleMonthlyGrowthAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // This sends ym1 before ym0. Parameter order does not matter to query-string binding.
        return GetAsync<List<Sale015Row>>(
            $"{BaseUrl}/api/carsale/monthlygrowth?ym1={E(q.Ym1)}&ym0={E(q.Ym0)}&saup={q.Saup}&buse={E(q.Buse)}");
    }

    // CarDay 2026-07-03 GAP 추가
    public Task<List<CarDailySaleRow>?> GetCarSaleDailySalesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Daily car sales for one day and saup.
        return GetAsync<List<CarDailySaleRow>>(
            $"{BaseUrl}/api/carsale/daily?ymd={E(q.Ymd)}&saup={q.Saup}");
    }
    // CarMonth 2026-07-03 GAP 추가
    public Task<MonthlyVisitData?> GetCarSaleMonthlyVisitAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Monthly visit data for car sales, filtered by buse and car rather than by custCd or
        // sacd.
        return GetAsync<MonthlyVisitData>(
            $"{BaseUrl}/api/carsale/monthlyvisit?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}");
    }
    // CarMonth 2026-07-03 GAP 추가
    public Task<List<CarSupplierProfitRow>?> GetCarSaleSupplierProfitAsync(LedgerQuery q)
        => GetAsync<List<CarSupplierProfitRow>>(
            $"{BaseUrl}/api/carsale/supplierprofit?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");

    // CarBuy
    public Task<CarBuy001Result?> GetCarBuyDailyReportAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Returns one CarBuy001Result for the period, filtered by custCd.
        return GetAsync<CarBuy001Result>(
            $"{BaseUrl}/api/carsale/purchasedailyreport?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}");
    }
    /// <summary>
    /// Sends the period and saup only, with no escaping.
    /// </summary>
    public Task<List<CarDailyPurchaseSummaryRow>?> GetCarSaleDailyPurchaseSummaryAsync(LedgerQuery q)
        => GetAsync<List<CarDailyPurchaseSummaryRow>>(
            $"{BaseUrl}/api/carsale/dailypurchasesummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");
    /// <summary>
    /// Purchase ledger rows by custCd, parsed as PurchaseRow.
    /// </summary>
    public Task<List<PurchaseRow>?> GetCarBuyLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<PurchaseRow>>(
            $"{BaseUrl}/api/carsale/purchaseledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}");
    }
    /// <summary>
    /// A single-item purchase ledger filtered by jpCd.
    /// </summary>
    public Task<List<PurchaseRow>?> GetCarSingleItemPurchaseLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<PurchaseRow>>(
            $"{BaseUrl}/api/carsale/singleitempurchaseledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// Sends the period and saup only, and reuses PurchaseProductSummaryRow.
    /// </summary>
    public Task<List<PurchaseProductSummaryRow>?> GetCarSalePurchaseProductSummaryAsync(LedgerQuery q)
        => GetAsync<List<PurchaseProductSummaryRow>>(
            $"{BaseUrl}/api/carsale/purchaseproductsummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");

    // CarInvoice
    public Task<List<CarTaxInvoiceMonthlySummaryRow>?> GetCarTaxInvoiceMonthlySummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // A monthly tax invoice summary for one month and saup.
        return GetAsync<List<CarTaxInvoiceMonthlySummaryRow>>(
            $"{BaseUrl}/api/carsale/taxinvoicemonthly?ym={E(q.Ym)}&saup={q.Saup}");
    }
    /// <summary>
    /// A monthly bill summary for one month and saup.
    /// </summary>
    public Task<List<CarBillMonthlySummaryRow>?> GetCarSaleMonthlyBillSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarBillMonthlySummaryRow>>(
            $"{BaseUrl}/api/carsale/monthlybillsummary?ym={E(q.Ym)}&saup={q.Saup}");
    }
    /// <summary>
    /// This is read as daily summary rows, even though the path names a quarter summary.
    /// </summary>
    public Task<List<CarSaleDailySummaryRow>?> GetCarTaxInvoiceQuarterSummaryAsync(LedgerQuery q)
        => GetAsync<List<CarSaleDailySummaryRow>>(
            $"{BaseUrl}/api/carsale/taxinvoicequartersummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");
    /// <summary>
    /// The bill quarter summary takes a start and end date rather than three months, and is parsed
    /// into the monthly bill row type.
    /// </summary>
    public Task<List<CarBillMonthlySummaryRow>?> GetCarSaleBillQuarterSummaryAsync(LedgerQuery q)
        => GetAsync<List<CarBillMonthlySummaryRow>>(
            $"{BaseUrl}/api/carsale/billquartersummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");

    // MonthlyTaxExempt
    public Task<MonthlyTaxExemptSalesSummary?> GetCarMonthlyTaxExemptSalesSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Returns one MonthlyTaxExemptSalesSummary object for a month.
        return GetAsync<MonthlyTaxExemptSalesSummary>(
            $"{BaseUrl}/api/carsale/monthlytaxexemptsales?ym={E(q.Ym)}&saup={q.Saup}");
    }
    /// <summary>
    /// Quarter totals take a period, not month parameters.
    /// </summary>
    public Task<List<CarQuarterTaxExemptTotalRow>?> GetCarQuarterTaxExemptTotalAsync(LedgerQuery q)
        => GetAsync<List<CarQuarterTaxExemptTotalRow>>(
            $"{BaseUrl}/api/carsale/quartertaxexempttotal?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");
    /// <summary>
    /// Same period parameters, broken down per customer.
    /// </summary>
    public Task<List<CarQuarterTaxExemptByCustRow>?> GetCarQuarterTaxExemptByCustAsync(LedgerQuery q)
        => GetAsync<List<CarQuarterTaxExemptByCustRow>>(
            $"{BaseUrl}/api/carsale/quartertaxexemptbycust?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");

    // Statement
    public Task<List<CarBatchStatementRow>?> GetCarBatchStatementSummaryAsync(LedgerQuery q)
        => GetAsync<List<CarBatchStatementRow>>(
            $"{BaseUrl}/api/carsale/batchstatement?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");
    public Task<List<CarShipRow>?> GetCarShipAllAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // A ship list for one day.
        return GetAsync<List<CarShipRow>>(
            $"{BaseUrl}/api/carsale/shipall?ymd={E(q.Ymd)}&saup={q.Saup}");
    }
    /// <summary>
    /// Delivery note rows for one day, parsed as SalesRow.
    /// </summary>
    public Task<List<SalesRow>?> GetCarSaleDeliveryNoteAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carsale/deliverynote?ymd={E(q.Ymd)}&saup={q.Saup}");
    }
    /// <summary>
    /// The statement summary reuses the monthly tax invoice row type.
    /// </summary>
    public Task<List<CarTaxInvoiceMonthlySummaryRow>?> GetCarStatementSummaryAsync(LedgerQuery q)
        => GetAsync<List<CarTaxInvoiceMonthlySummaryRow>>(
            $"{BaseUrl}/api/carsale/statementsummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");
    /// <summary>
    /// Price change rows over the period, with no item filter.
    /// </summary>
    public Task<List<CarJpPriceRow>?> GetCarJpPriceChangeAsync(LedgerQuery q)
        => GetAsync<List<CarJpPriceRow>>(
            $"{BaseUrl}/api/carsale/jppricechange?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}");

    // CarDelivery
    public Task<List<DeliveryPurchaseRow>?> GetDeliverySaupPurchaseAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Per-saup delivery purchases for one day, with car, orgb and custCd.
        return GetAsync<List<DeliveryPurchaseRow>>(
            $"{BaseUrl}/api/delivery/saup-purchase?ymd={E(q.Ymd)}&saup={q.Saup}&car={E(q.Car)}&orgb={E(q.Orgb)}&custCd={E(q.CustCd)}");
    }
    /// <summary>
    /// Same parameters as GetSaleProfitSummaryAsync without the occurredOnly flag, on the delivery
    /// path.
    /// </summary>
    public Task<List<DeliveryProfitRow>?> GetDeliveryProfitSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<DeliveryProfitRow>>(
            $"{BaseUrl}/api/delivery/profit-summary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}");
    }
    /// <summary>
    /// Adds a product code range, jpCd to jpCdEnd, to the period and buse and car filters.
    /// </summary>
    public Task<List<DeliveryProductProfitRow>?> GetDeliveryProductProfitAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<DeliveryProductProfitRow>>(
            $"{BaseUrl}/api/delivery/product-profit?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&jpCd={E(q.JpCd)}&jpCdEnd={E(q.JpCdEnd)}");
    }

    // 2026-07-03 GAP 보완 신규 GET 추가
    public Task<List<SaleMisuRow>?> GetCarPurchaseHqMisuAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Sends only endYmd for the date, plus logCust and the lower-cased misuOnly flag.
        return GetAsync<List<SaleMisuRow>>(
            $"{BaseUrl}/api/carpurchase/hqmisu?endYmd={q.EndYmd}&logCust={E(q.LogCust)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&misuOnly={q.MisuOnly.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// Purchase-side quarterly tax-exempt for car sales, with three months.
    /// </summary>
    public Task<List<TaxExemptSalesSummaryRow>?> GetCarSaleQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<TaxExemptSalesSummaryRow>>(
            $"{BaseUrl}/api/carsale/quarterlytaxexemptbuy?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}");
    }
    /// <summary>
    /// Monthly car purchase figures with billGb, buse and custCd.
    /// </summary>
    public Task<List<MonthlyTaxExemptPurchaseRow>?> GetCarSaleMonthlyTaxExemptPurchaseAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<MonthlyTaxExemptPurchaseRow>>(
            $"{BaseUrl}/api/carsale/monthlytaxexemptbuy?ym={E(q.Ym)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}&billGb={E(q.BillGb)}");
    }
    /// <summary>
    /// A car profit summary by buse only, with no car filter.
    /// </summary>
    public Task<List<CarProfitSummaryRow>?> GetCarSaleProfitSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarProfitSummaryRow>>(
            $"{BaseUrl}/api/carsale/profitsummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}");
    }
    /// <summary>
    /// The same filters as GetSaleProfitLinesAsync, on the carsale path.
    /// </summary>
    public Task<List<SalesRow>?> GetCarSaleProfitLinesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carsale/profitlines?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
            $"&custCd={E(q.CustCd)}&buse={E(q.Buse)}&car={E(q.Car)}&vatGb={E(q.VatGb)}");
    }
    /// <summary>
    /// The same filters as GetSaleProfitLedgerAsync, on the carsale path.
    /// </summary>
    public Task<List<SalesRow>?> GetCarSaleProfitLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SalesRow>>(
            $"{BaseUrl}/api/carsale/profitledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}&buse={E(q.Buse)}&car={E(q.Car)}");
    }
    /// <summary>
    /// The same filters as GetSaleProductProfitAsync, on the carsale path.
    /// </summary>
    public Task<List<CarProductProfitRow>?> GetCarSaleProductProfitAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarProductProfitRow>>(
            $"{BaseUrl}/api/carsale/productprofit?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&jpCd={E(q.JpCd)}&buse={E(q.Buse)}&car={E(q.Car)}");
    }
    public Task<CarSale001Result?> GetCarSaleDailyReportAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Returns one CarSale001Result for the period and custCd.
        return GetAsync<CarSale001Result>(
            $"{BaseUrl}/api/carsale/dailyreport?startYmd={q.StartYmd}&endYmd={q.EndYmd}&custCd={E(q.CustCd)}&saup={q.Saup}");
    }
    /// <summary>
    /// Sale029Row history filtered by custCd and jpCd.
    /// </summary>
    public Task<List<Sale029Row>?> GetCarDistributionHistoryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale029Row>>(
            $"{BaseUrl}/api/carsale/disthistory?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// Same parameters as the first history call, parsed as Sale030Row from disthistory2.
    /// </summary>
    public Task<List<Sale030Row>?> GetCarDistributionHistory2Async(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale030Row>>(
            $"{BaseUrl}/api/carsale/disthistory2?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// A change ledger with a customer range, buse, center and vatGb.
    /// </summary>
    public Task<List<CarChangeLedgerRow>?> GetCarSaleChangeLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<CarChangeLedgerRow>>(
            $"{BaseUrl}/api/carsale/changeledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
            $"&custCd={E(q.CustCd)}&custCdEnd={E(q.CustCdEnd)}&buse={E(q.Buse)}&center={E(q.Center)}&vatGb={E(q.VatGb)}");
    }

    // AccountingTraining
    public Task<MonthStockSettlementData?> GetMonthStockSettlementAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // These settlement reports send GiYmd next to the period.
        return GetAsync<MonthStockSettlementData>(
            $"{BaseUrl}/api/sale/monthstocksettlement?startYmd={q.StartYmd}&endYmd={q.EndYmd}&giYmd={E(q.GiYmd)}&saup={q.Saup}");
    }
    /// <summary>
    /// A single-day settlement with ymd and giYmd, both escaped.
    /// </summary>
    public Task<DaySettlementData?> GetDaySettlementAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<DaySettlementData>(
            $"{BaseUrl}/api/sale/daysettlement?ymd={E(q.Ymd)}&giYmd={E(q.GiYmd)}&saup={q.Saup}");
    }
    /// <summary>
    /// The sale-side counterpart of the car distribution history, with the same parameters.
    /// </summary>
    public Task<List<Sale029Row>?> GetDistributionHistoryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale029Row>>(
            $"{BaseUrl}/api/sale/disthistory?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// The sale-side counterpart of the second car distribution history.
    /// </summary>
    public Task<List<Sale030Row>?> GetDistributionHistory2Async(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Sale030Row>>(
            $"{BaseUrl}/api/sale/disthistory2?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// Row037 rows for one day and one customer.
    /// </summary>
    public Task<List<Row037>?> GetItemInspectionAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<Row037>>(
            $"{BaseUrl}/api/sale/iteminspection?ymd={E(q.Ymd)}&custCd={E(q.CustCd)}&saup={q.Saup}");
    }
    /// <summary>
    /// Same parameters as the month stock settlement, on the monthsettlement path.
    /// </summary>
    public Task<MonthSettlementData?> GetMonthSettlementAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<MonthSettlementData>(
            $"{BaseUrl}/api/sale/monthsettlement?startYmd={q.StartYmd}&endYmd={q.EndYmd}&giYmd={E(q.GiYmd)}&saup={q.Saup}");
    }
    /// <summary>
    /// Sends only endYmd for the date, with buse, car and misuOnly.
    /// </summary>
    public Task<List<SaleMisuRow>?> GetSaleMisuTaxAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SaleMisuRow>>(
            $"{BaseUrl}/api/sale/misutax?endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&misuOnly={q.MisuOnly.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// The full product filter set, sent to the quantity path.
    /// </summary>
    public Task<List<ProductBuySaleRow>?> GetProductBuySaleQtyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<ProductBuySaleRow>>(
            $"{BaseUrl}/api/sale/productbuysaleqty?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// Returns one BalanceConfirmData object for a month and a customer.
    /// </summary>
    public Task<BalanceConfirmData?> GetBalanceConfirmAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<BalanceConfirmData>(
            $"{BaseUrl}/api/sale/balanceconfirm?ym={E(q.Ym)}&custCd={E(q.CustCd)}&saup={q.Saup}");
    }
    public Task<List<SaleLineDaily>?> GetDailySalesLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // This ledger sends the widest filter set of the sale reports, including a customer range
        // and two sort levels.
        return GetAsync<List<SaleLineDaily>>(
            $"{BaseUrl}/api/sale/dailyledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&custCdEnd={E(q.CustCdEnd)}&buse={E(q.Buse)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&vatGb={E(q.VatGb)}&car={E(q.Car)}&sacd={E(q.Sacd)}");
    }
    /// <summary>
    /// Same filters as GetProductBuySaleQtyAsync, parsed as SaleProductSummaryByPriceRow.
    /// </summary>
    public Task<List<SaleProductSummaryByPriceRow>?> GetSaleProductSummaryByPriceAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SaleProductSummaryByPriceRow>>(
            $"{BaseUrl}/api/sale/productsummarybyprice?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}");
    }

    // AccountingTraining 2026-07-03 GAP 보완 신규
    public Task<List<Sale034Row>?> GetSaleChangeLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Sale034Row rows filtered by buse, orgb and jpCd.
        return GetAsync<List<Sale034Row>>(
            $"{BaseUrl}/api/sale/changeledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&orgb={E(q.Orgb)}&jpCd={E(q.JpCd)}");
    }
    /// <summary>
    /// Single-item sale rows by jpCd, buse, car and sacd.
    /// </summary>
    public Task<List<SingleItemSaleRow>?> GetSingleItemSaleAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SingleItemSaleRow>>(
            $"{BaseUrl}/api/sale/singleitem?startYmd={q.StartYmd}&endYmd={q.EndYmd}&jpCd={E(q.JpCd)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}");
    }

    // CustomerMgmt(거래처)
    public Task<List<ReceiptLedgerRow>?> GetReceiptLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // A receipt ledger by buse, car, custCd and sacd.
        return GetAsync<List<ReceiptLedgerRow>>(
            $"{BaseUrl}/api/sale/receiptledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&custCd={E(q.CustCd)}&sacd={E(q.Sacd)}");
    }
    /// <summary>
    /// Sends only endYmd for the date. Compared with GetCarSaleMisuAsync, it adds sacd.
    /// </summary>
    public Task<List<SaleMisuRow>?> GetSaleMisuAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<List<SaleMisuRow>>(
            $"{BaseUrl}/api/sale/misu?endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}&misuOnly={q.MisuOnly.ToString().ToLowerInvariant()}");
    }

    // SaleMonth/SaleProduct/SaleData
    public Task<Sale001Result?> GetSaleDailyReportAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Returns one Sale001Result for the period, custCd and sacd.
        return GetAsync<Sale001Result>(
            $"{BaseUrl}/api/sale/dailyreport?startYmd={q.StartYmd}&endYmd={q.EndYmd}&custCd={E(q.CustCd)}&saup={q.Saup}&sacd={E(q.Sacd)}");
    }
    public Task<Sale002Result?> GetSaleSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // The LedgerQuery flag is sent as occurredOnly here, and as buyOccurredOnly by the
        // purchase summary.
        return GetAsync<Sale002Result>(
            $"{BaseUrl}/api/sale/summary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&sacd={E(q.Sacd)}&occurredOnly={q.BuyOccurredOnly.ToString().ToLowerInvariant()}");
    }
    /// <summary>
    /// Adds sacd to the car daily-by-customer filters and drops car.
    /// </summary>
    public Task<Sale003Result?> GetSaleDailyByCustAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<Sale003Result>(
            $"{BaseUrl}/api/sale/dailybycust?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&buse={E(q.Buse)}&sacd={E(q.Sacd)}");
    }
    /// <summary>
    /// A customer ledger with sacd, returned as one SaleLedgerData.
    /// </summary>
    public Task<SaleLedgerData?> GetSaleLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        return GetAsync<SaleLedgerData>(
            $"{BaseUrl}/api/sale/custledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&custCd={E(q.CustCd)}&saup={q.Saup}&sacd={E(q.Sacd)}");
    }

    // ============================================================
    // 2026-07-03 GAP 보완 — Buy/ProperPurchase/PurchaseMonth (서버가 Quatafen.NetDb 로 SQL 보유)
    // ============================================================

    public Task<List<Buy012Row>?> GetSingleItemSalesAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // These purchase calls build the URL in a local first. The escaping rules are the same as
        // in the sale calls.
        var url = $"{BaseUrl}/api/purchase/singleitemsales?startYmd={q.StartYmd}&endYmd={q.EndYmd}&jpCd={E(q.JpCd)}&saup={q.Saup}&buse={E(q.Buse)}";
        return GetAsync<List<Buy012Row>>(url);
    }

    /// <summary>
    /// Two-month growth on the purchase path, ym0 and ym1.
    /// </summary>
    public Task<List<Buy015Row>?> GetMonthlyGrowthAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/monthlygrowth?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&saup={q.Saup}&buse={E(q.Buse)}";
        return GetAsync<List<Buy015Row>>(url);
    }

    /// <summary>
    /// The purchase quarterly view, with four months ym0 through ym3.
    /// </summary>
    public Task<List<Buy016Row>?> GetQuarterlyAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/quarterly?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&ym3={E(q.Ym3)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}";
        return GetAsync<List<Buy016Row>>(url);
    }

    /// <summary>
    /// Three months, parsed into the same TaxExemptPurchaseSummaryRow as
    /// GetSegTaxExemptSummaryAsync.
    /// </summary>
    public Task<List<TaxExemptPurchaseSummaryRow>?> GetTaxExemptSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/taxexempt?ym0={E(q.Ym0)}&ym1={E(q.Ym1)}&ym2={E(q.Ym2)}&saup={q.Saup}&buse={E(q.Buse)}&custCd={E(q.CustCd)}";
        return GetAsync<List<TaxExemptPurchaseSummaryRow>>(url);
    }

    /// <summary>
    /// Annual purchases, with qtyMode lower-cased and custCd.
    /// </summary>
    public Task<List<AnnualPurchaseRow>?> GetAnnualAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/annual?startYmd={E(q.StartYmd)}&endYmd={E(q.EndYmd)}&qtyMode={q.QtyMode.ToString().ToLowerInvariant()}&saup={q.Saup}&custCd={E(q.CustCd)}";
        return GetAsync<List<AnnualPurchaseRow>>(url);
    }

    /// <summary>
    /// Returns one Buy001Result for the period and custCd.
    /// </summary>
    public Task<Buy001Result?> GetDailyReportAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/dailyreport?startYmd={q.StartYmd}&endYmd={q.EndYmd}&custCd={E(q.CustCd)}&saup={q.Saup}";
        return GetAsync<Buy001Result>(url);
    }

    public Task<Buy002Result?> GetPurchaseSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // The parameter name differs from the sale summary's occurredOnly, though the value comes
        // from the same field.
        var url = $"{BaseUrl}/api/purchase/summary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&buyOccurredOnly={q.BuyOccurredOnly.ToString().ToLowerInvariant()}";
        return GetAsync<Buy002Result>(url);
    }

    /// <summary>
    /// Returns Buy003Result, filtered by custCd and buse.
    /// </summary>
    public Task<Buy003Result?> GetDailyByCustAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/dailybycust?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&custCd={E(q.CustCd)}&buse={E(q.Buse)}";
        return GetAsync<Buy003Result>(url);
    }

    /// <summary>
    /// A customer ledger, returned as one BuyLedgerData.
    /// </summary>
    public Task<BuyLedgerData?> GetBuyLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/custledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&custCd={E(q.CustCd)}&saup={q.Saup}";
        return GetAsync<BuyLedgerData>(url);
    }

    /// <summary>
    /// A purchase product summary with the full product filter set.
    /// </summary>
    public Task<List<PurchaseProductSummaryRow>?> GetPurchaseProductSummaryAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/productsummary?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}";
        return GetAsync<List<PurchaseProductSummaryRow>>(url);
    }

    /// <summary>
    /// A single-item purchase report with buse and car.
    /// </summary>
    public Task<List<SingleItemPurchaseRow>?> GetSingleItemPurchaseAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/singleitem?startYmd={q.StartYmd}&endYmd={q.EndYmd}&jpCd={E(q.JpCd)}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}";
        return GetAsync<List<SingleItemPurchaseRow>>(url);
    }

    /// <summary>
    /// A payment ledger by buse, car and custCd.
    /// </summary>
    public Task<List<PaymentLedgerRow>?> GetPaymentLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/paymentledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&custCd={E(q.CustCd)}";
        return GetAsync<List<PaymentLedgerRow>>(url);
    }

    /// <summary>
    /// Sends only endYmd for the date, plus the lower-cased misuOnly flag.
    /// </summary>
    public Task<List<BuyMisuRow>?> GetBuyMisuAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/misu?endYmd={q.EndYmd}&saup={q.Saup}&buse={E(q.Buse)}&car={E(q.Car)}&misuOnly={q.MisuOnly.ToString().ToLowerInvariant()}";
        return GetAsync<List<BuyMisuRow>>(url);
    }

    /// <summary>
    /// Returns PurchaseResult, the same wrapper as GetPurchasesAsync, but with the full filter set.
    /// </summary>
    public Task<PurchaseResult?> GetPurchaseLedgerAsync(LedgerQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        var url = $"{BaseUrl}/api/purchase/ledger?startYmd={q.StartYmd}&endYmd={q.EndYmd}&saup={q.Saup}" +
                  $"&buse={E(q.Buse)}&car={E(q.Car)}&orgb={E(q.Orgb)}&vatGb={E(q.VatGb)}" +
                  $"&custCd={E(q.CustCd)}&jpCd={E(q.JpCd)}";
        return GetAsync<PurchaseResult>(url);
    }

    // ============================================================
    // 재고(Stock)
    // ============================================================

    public Task<StockResult?> GetStockAsync(StockQuery q)
    {
        // Every string field of StockQuery goes through the helper here, the dates included,
        // unlike most LedgerQuery calls, which insert their dates as they are.
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Mode is cast to int, so its numeric value goes on the wire, not its name. AsOfYmd is the
        // end of the period and PeriodStartYmd its start.
        var url = $"{BaseUrl}/api/stock" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}&mode={(int)q.Mode}" +
                  $"&startJpCd={E(q.StartJpCd)}&endJpCd={E(q.EndJpCd)}&startJpNm={E(q.StartJpNm)}&endJpNm={E(q.EndJpNm)}" +
                  $"&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&lot={E(q.Lot)}";
        return GetAsync<StockResult>(url);
    }

    /// <summary>월별 재고수불부(Stock018).</summary>
    public Task<MonthlyStockResult?> GetMonthlyStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Same parameters as GetStockAsync, sent to the monthly path.
        var url = $"{BaseUrl}/api/stock/monthly" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}&mode={(int)q.Mode}" +
                  $"&startJpCd={E(q.StartJpCd)}&endJpCd={E(q.EndJpCd)}&startJpNm={E(q.StartJpNm)}&endJpNm={E(q.EndJpNm)}" +
                  $"&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&lot={E(q.Lot)}";
        return GetAsync<MonthlyStockResult>(url);
    }

    /// <summary>현재고 감사(Stock011).</summary>
    public Task<StockAuditResult?> GetStockAuditAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // 서버는 품목 필터로 jpCd 하나만 받으므로 StartJpCd 를 보낸다
        var url = $"{BaseUrl}/api/stock/audit" +
                  $"?asOfYmd={E(q.AsOfYmd)}&center={E(q.Center)}&jpCd={E(q.StartJpCd)}" +
                  $"&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&mode={(int)q.Mode}";
        return GetAsync<StockAuditResult>(url);
    }

    /// <summary>적정재고 조회.</summary>
    public Task<ProperStockResult?> GetProperStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Adds custCd, silsa and stop, and sends StartJpCd as the single jpCd. EndJpCd is not
        // sent.
        var url = $"{BaseUrl}/api/stock/proper" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}" +
                  $"&jpCd={E(q.StartJpCd)}&lot={E(q.Lot)}&custCd={E(q.CustCd)}&silsa={E(q.Silsa)}&stop={E(q.Stop)}&mode={(int)q.Mode}";
        return GetAsync<ProperStockResult>(url);
    }

    /// <summary>재고수불부(Stock022) — 단일 품목의 일자별 입고·출고·재고량.</summary>
    public Task<InventoryLedgerResult?> GetInventoryLedgerAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // The period is renamed on the wire: PeriodStartYmd goes as startYmd and AsOfYmd as
        // endYmd. Only StartJpCd is sent, as the single item.
        var url = $"{BaseUrl}/api/stock/inventoryledger" +
                  $"?startYmd={E(q.PeriodStartYmd)}&endYmd={E(q.AsOfYmd)}&center={E(q.Center)}&jpCd={E(q.StartJpCd)}";
        return GetAsync<InventoryLedgerResult>(url);
    }

    /// <summary>전체실사(Stock021).</summary>
    public Task<StockSurveyResult?> GetStockSurveyAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Uses a lot range, LotStart to LotEnd, instead of Lot, and sends no mode.
        var url = $"{BaseUrl}/api/stock/survey" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}" +
                  $"&custCd={E(q.CustCd)}&silsa={E(q.Silsa)}&lotStart={E(q.LotStart)}&lotEnd={E(q.LotEnd)}";
        return GetAsync<StockSurveyResult>(url);
    }

    /// <summary>품목별재고원장(Stock028) — 단일 품목.</summary>
    public Task<ItemLedgerData?> GetItemLedgerAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Same mapping as the inventory ledger: PeriodStartYmd to startYmd, AsOfYmd to endYmd and
        // StartJpCd to jpCd.
        var url = $"{BaseUrl}/api/stock/itemledger" +
                  $"?startYmd={E(q.PeriodStartYmd)}&endYmd={E(q.AsOfYmd)}&center={E(q.Center)}&jpCd={E(q.StartJpCd)}";
        return GetAsync<ItemLedgerData>(url);
    }

    /// <summary>미실사재고(Stock024).</summary>
    public Task<StockResult?> GetUnauditedStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Sends the code and name ranges and a lot range, but no sort levels or mode, and parses
        // into StockResult like GetStockAsync.
        var url = $"{BaseUrl}/api/stock/unaudited" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}" +
                  $"&startJpCd={E(q.StartJpCd)}&endJpCd={E(q.EndJpCd)}&startJpNm={E(q.StartJpNm)}&endJpNm={E(q.EndJpNm)}" +
                  $"&custCd={E(q.CustCd)}&lotStart={E(q.LotStart)}&lotEnd={E(q.LotEnd)}";
        return GetAsync<StockResult>(url);
    }

    /// <summary>자가품목 입고현황(Stock045).</summary>
    public Task<ProcurementStockResult?> GetProcurementStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Also maps the period to startYmd and endYmd, and sends the widest filter set of the
        // stock calls, including typeCd and orgb.
        var url = $"{BaseUrl}/api/stock/procurement" +
                  $"?startYmd={E(q.PeriodStartYmd)}&endYmd={E(q.AsOfYmd)}&center={E(q.Center)}" +
                  $"&startJpCd={E(q.StartJpCd)}&endJpCd={E(q.EndJpCd)}&startJpNm={E(q.StartJpNm)}&endJpNm={E(q.EndJpNm)}" +
                  $"&custCd={E(q.CustCd)}&sacd={E(q.Sacd)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}" +
                  $"&lot={E(q.Lot)}&typeCd={E(q.TypeCd)}&orgb={E(q.Orgb)}&mode={(int)q.Mode}";
        return GetAsync<ProcurementStockResult>(url);
    }

    /// <summary>재고조정. 결과는 MonthlyStockResult 형식을 재사용한다.</summary>
    public Task<MonthlyStockResult?> GetAdjustmentStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Sends a code range and sort levels, but no name range, lot or mode.
        var url = $"{BaseUrl}/api/stock/adjustment" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}" +
                  $"&startJpCd={E(q.StartJpCd)}&endJpCd={E(q.EndJpCd)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}";
        return GetAsync<MonthlyStockResult>(url);
    }

    /// <summary>창고별재고(Stock032).</summary>
    public Task<CenterStockResult?> GetCenterStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Adds lot and mode to the adjustment filters.
        var url = $"{BaseUrl}/api/stock/bycenter" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}" +
                  $"&startJpCd={E(q.StartJpCd)}&endJpCd={E(q.EndJpCd)}&sort1={E(q.Sort1)}&sort2={E(q.Sort2)}&sort3={E(q.Sort3)}&lot={E(q.Lot)}&mode={(int)q.Mode}";
        return GetAsync<CenterStockResult>(url);
    }

    /// <summary>재고자산.</summary>
    public Task<AssetStockResult?> GetAssetStockAsync(StockQuery q)
    {
        static string E(string? s) => Uri.EscapeDataString(s ?? "");
        // Sends only the period, center and mode.
        var url = $"{BaseUrl}/api/stock/asset" +
                  $"?asOfYmd={E(q.AsOfYmd)}&periodStartYmd={E(q.PeriodStartYmd)}&center={E(q.Center)}&mode={(int)q.Mode}";
        return GetAsync<AssetStockResult>(url);
    }

    /// <summary>비밀번호 변경.</summary>
    public async Task<(bool ok, string message)> ChangePasswordAsync(string oldPwd, string newPwd)
    {
        // This is the only POST besides login. The token is attached inline here rather than
        // through GetAsync, because GetAsync only issues GET requests.
        using var req = new HttpRequestMessage(HttpMethod.Post, BaseUrl + "/api/account/changepassword");
        // JsonContent uses the same web options, so the body keys go out as oldPassword and
        // newPassword, just as written.
        req.Content = JsonContent.Create(new { oldPassword = oldPwd, newPassword = newPwd }, options: _json);
        // Without a token, the request is sent with no Authorization header. How the server
        // answers that is up to the server.
        if (!string.IsNullOrEmpty(_token))
        {
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
        }
        // Connection failures surface as exceptions from SendAsync. Only replies that actually
        // arrive reach the status and body checks below.
        var resp = await _http.SendAsync(req).ConfigureAwait(false);
        // Unlike GetAsync, this method does not throw on a failed status. The body is read first
        // so a server message can come back alongside ok = false.
        var r = await resp.Content.ReadFromJsonAsync<SimpleResult>(_json).ConfigureAwait(false);
        // ok requires both a success status and success true in the body. The message falls back
        // to the numeric status, for example "HTTP 500", when the body carries none.
        return (resp.IsSuccessStatusCode && (r?.success ?? false), r?.message ?? $"HTTP {(int)resp.StatusCode}");
    }

    /// <summary>
    /// Every report call goes through here. It attaches the bearer token only when one is held, so
    /// a call made before login or after Logout goes out with no Authorization header. Any
    /// non-success status throws HttpRequestException from EnsureSuccessStatusCode before the body
    /// is read, so callers never get an error payload parsed as T. A null result means only that
    /// the success body held JSON null.
    /// </summary>
    private async Task<T?> GetAsync<T>(string url)
    {
        // The request message is disposed when the method ends. The static client is never
        // disposed, so no per-call state may be put on it.
        using var req = new HttpRequestMessage(HttpMethod.Get, url);
        // An empty string counts as no token, the same test IsLoggedIn applies to the token part.
        if (!string.IsNullOrEmpty(_token))
        {
            // The header is set on each request, not on the shared client's DefaultRequestHeaders.
            // A token change then takes effect on the next call without touching the client other
            // calls are using.
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
        }
        // With ConfigureAwait(false), the code after each await may run on any thread, so nothing
        // in this method may touch UI state. Callers that await the returned task resume on their
        // own context.
        var resp = await _http.SendAsync(req).ConfigureAwait(false);
        // This check must stay ahead of the read. A failed reply is usually not shaped like T, and
        // reading it first would fail as a JSON error instead of as an HTTP error.
        resp.EnsureSuccessStatusCode();
        // The web defaults in _json give case-insensitive, camelCase property matching. That is
        // why the lower-case response properties and the PascalCase report types both bind.
        return await resp.Content.ReadFromJsonAsync<T>(_json).ConfigureAwait(false);
    }
}

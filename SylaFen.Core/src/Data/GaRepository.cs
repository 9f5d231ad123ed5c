/*
 * Read-only SQL Server queries for the product lookup screen, mapped to row models through Dapper.
 * Each public query has an async method that builds or holds its SQL, opens its own connection and
 * returns a materialized list, plus a synchronous twin that blocks on it. The list queries append
 * optional filters to fixed SQL based on which GaItemQuery fields are non-empty. The detail
 * queries cover one product: master data with resolved customer, class, location and user names,
 * daily stock, purchase, sale, move and count history. They also serve the cascading class code
 * lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

/// <summary>상품조회(WJ020) 데이터</summary>
public class GaRepository
{
    /// <summary>
    /// Source of the main connection string; the class holds no other state, so instances keep no
    /// data between calls.
    /// </summary>
    private readonly IDbConnectionProvider _db;
    public GaRepository(IDbConnectionProvider db) { _db = db; }

    /// <summary>
    /// Every call gets a fresh, unopened connection; callers own it and dispose it through await
    /// using, and Dapper opens it on first use.
    /// </summary>
    private SqlConnection Cn() => new(_db.GetMainConnectionString());

    /// <summary>전일자 yyyyMMdd (재고 기초재고 = 조회시작일 전일)</summary>
    private static string PrevYmd(string ymd)
    {
        // Null, empty or non-8-character input is returned unchanged, so a caller passing null
        // gets null back.
        if (string.IsNullOrEmpty(ymd) || ymd.Length != 8) return ymd;
        // Parsed with the invariant culture and an exact format, so the first day of a month
        // yields the last day of the previous month, including across a year boundary.
        if (System.DateTime.TryParseExact(ymd, "yyyyMMdd",
              System.Globalization.CultureInfo.InvariantCulture,
              System.Globalization.DateTimeStyles.None, out var d))
            return d.AddDays(-1).ToString("yyyyMMdd");
        // A string of length 8 that is not a real date (for example, month 13) falls through and
        // is returned unchanged rather than throwing.
        return ymd;
    }

    /// <summary>품목 목록 (grid/조회 공용)</summary>
    public async Task<IReadOnlyList<GaItemListRow>> GetItemListAsync(GaItemQuery q)
    {
        // The WHERE 1=1 base lets every optional filter start with AND, regardless of which ones
        // are present.
        var p = new System.Text.StringBuilder();
        p.Append("SELECT jpcd_020 AS jpcd, jpnm_020 AS jpnm, yakname_020 AS yakname, ");
        p.Append("       carname_020 AS carname, unit_020 AS unit, danwi_020 AS danwi, cnt_020 AS cnt ");
        p.Append("  FROM WJ020 WHERE 1=1 ");
        // The keyword matches product codes by prefix (Kw + "%") but names anywhere (wrapped in
        // %), so one search box finds either.
        if (!string.IsNullOrEmpty(q.Kw))
            p.Append("   AND (jpcd_020 LIKE @KwC OR jpnm_020 LIKE @KwN) ");
        if (!string.IsNullOrEmpty(q.CustCd)) p.Append("   AND custcd_020 = @Cust ");
        if (!string.IsNullOrEmpty(q.Sort1)) p.Append("   AND sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) p.Append("   AND sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) p.Append("   AND sort3_020 = @S3 ");
        if (!string.IsNullOrEmpty(q.StopGb)) p.Append("   AND stop_020 = @StopV ");
        // SortByCode false falls back to name order; there is no unordered case.
        p.Append(q.SortByCode ? " ORDER BY jpcd_020 ASC" : " ORDER BY jpnm_020 ASC");

        await using var cn = Cn();
        var r = await cn.QueryAsync<GaItemListRow>(p.ToString(), new
        {
            Saup = q.Saup,
            KwC = q.Kw + "%", KwN = "%" + q.Kw + "%",
            Cust = q.CustCd,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3,
            StopV = q.StopGb
        });
        return r.AsList();
    }

    /// <summary>
    /// Running the async method on the thread pool and blocking keeps its continuations off any
    /// captured synchronization context of the caller; every synchronous twin below follows this
    /// pattern.
    /// </summary>
    public IReadOnlyList<GaItemListRow> GetItemList(GaItemQuery q) =>
        Task.Run(() => GetItemListAsync(q)).GetAwaiter().GetResult();

    /// <summary>살균제 기본리스트 (동적 SQL, grid/키로드 공용)</summary>
    public async Task<IReadOnlyList<JpListRow>> GetJpListAsync(GaItemQuery q)
    {
        var p = new System.Text.StringBuilder();
        p.Append("SELECT j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, ");
        p.Append("       j.eagaa_020, j.eagab_020, j.eagac_020, j.eagad_020, ");
        p.Append("       j.eagae_020, j.eagaf_020, j.eagag_020, j.eagah_020, ");
        p.Append("       j.boxgaa_020, j.boxgab_020, j.boxgac_020, j.boxgad_020, ");
        p.Append("       j.boxgae_020, j.boxgaf_020, j.boxgag_020, j.boxgah_020, ");
        p.Append("       j.silsa_020, j.vat_020, j.sort1_020, j.sort2_020, j.sort3_020, ");
        // The class and location names come from LEFT JOINs, so products with missing or unmatched
        // codes still appear with null names.
        p.Append("       w21.name_021 AS dae_nm, w22.name_022 AS mid_nm, w23.name_023 AS sm_nm, ");
        p.Append("       j.ancnt_020, j.stop_020, j.memo_020, j.lot_020, w10.name_010 AS loc_nm ");
        p.Append("  FROM WJ020 j ");
        p.Append("  LEFT JOIN WJ021 w21 ON w21.code_021 = j.sort1_020 ");
        p.Append("  LEFT JOIN WJ022 w22 ON w22.sort_022 = j.sort1_020 AND w22.code_022 = j.sort2_020 ");
        // Small-class names are keyed by all three levels, matching how WJ023 codes are scoped
        // under their parent codes.
        p.Append("  LEFT JOIN WJ023 w23 ON w23.sort1_023 = j.sort1_020 AND w23.sort2_023 = j.sort2_020 AND w23.code_023 = j.sort3_020 ");
        p.Append("  LEFT JOIN WJ010 w10 ON w10.gubun_010 = 'L' AND w10.code_010 = j.lot_020 ");
        p.Append(" WHERE 1 = 1 ");
        if (!string.IsNullOrEmpty(q.Kw))
            p.Append("   AND j.jpnm_020 LIKE @Search ");
        // The code range is applied only when EdCd is set; StCd alone adds no filter.
        if (!string.IsNullOrEmpty(q.EdCd))
            p.Append("   AND j.jpcd_020 BETWEEN @StCd AND @EdCd ");
        if (!string.IsNullOrEmpty(q.StopGb))
            p.Append("   AND j.stop_020 = @Stop ");
        if (!string.IsNullOrEmpty(q.CustCd))
            p.Append("   AND j.custcd_020 = @CustCd ");
        p.Append(q.SortByCode ? " ORDER BY j.jpcd_020 ASC" : " ORDER BY j.jpnm_020 ASC");

        await using var cn = Cn();
        var r = await cn.QueryAsync<JpListRow>(p.ToString(), new
        {
            Search = "%" + q.Kw + "%",
            StCd = q.StCd,
            EdCd = q.EdCd,
            Stop = q.StopGb,
            CustCd = q.CustCd
        });
        return r.AsList();
    }

    public IReadOnlyList<JpListRow> GetJpList(GaItemQuery q) =>
        Task.Run(() => GetJpListAsync(q)).GetAwaiter().GetResult();

    /// <summary>살균제 마스터조회</summary>
    public async Task<IReadOnlyList<JpMasterRow>> GetJpMasterListAsync(GaItemQuery q)
    {
        var p = new System.Text.StringBuilder();
        p.Append("SELECT j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, ");
        p.Append("       j.vat_020, j.boxbarcode_020, j.eabarcode_020, ");
        // Only grade B box and each prices are returned here, under the short aliases boxga and
        // eaga.
        p.Append("       j.boxgab_020 AS boxga, j.eagab_020 AS eaga ");
        p.Append("  FROM WJ020 j WHERE 1=1 ");
        if (!string.IsNullOrEmpty(q.Kw))
            p.Append("   AND (j.jpnm_020 LIKE @Kw OR j.boxbarcode_020 LIKE @Kw OR j.eabarcode_020 LIKE @Kw) ");
        if (!string.IsNullOrEmpty(q.StopGb))
            p.Append("   AND j.stop_020 = @Stop ");
        p.Append(q.SortByCode ? " ORDER BY j.jpcd_020 ASC" : " ORDER BY j.jpnm_020 ASC");

        await using var cn = Cn();
        var r = await cn.QueryAsync<JpMasterRow>(p.ToString(), new
        {
            Saup = q.Saup,
            Kw = "%" + q.Kw + "%",
            Stop = q.StopGb
        });
        return r.AsList();
    }

    public IReadOnlyList<JpMasterRow> GetJpMasterList(GaItemQuery q) =>
        Task.Run(() => GetJpMasterListAsync(q)).GetAwaiter().GetResult();

    /// <summary>특정거래처단가리스트</summary>
    public async Task<IReadOnlyList<JpListRow>> GetJpPriceSpecialListAsync(GaItemQuery q)
    {
        var p = new System.Text.StringBuilder();
        p.Append("SELECT a.jpcd_020, a.jpnm_020, a.unit_020, a.danwi_020, a.cnt_020, ");
        p.Append("       a.eagaa_020, a.eagab_020, a.eagac_020, a.eagad_020, ");
        p.Append("       a.eagae_020, a.eagaf_020, a.eagag_020, a.eagah_020, ");
        // Each correlated subquery picks one WJ060 row for this product and customer: the latest
        // sys_update, ties broken by the highest seq_060. If none exists, the column is null.
        p.Append("       (SELECT TOP 1 b.boxga_060 FROM WJ060 b WHERE b.jpcd_060 = a.jpcd_020 AND b.custcd_060 = @CustCd ORDER BY b.sys_update DESC, b.seq_060 DESC) AS tboxga_060, ");
        p.Append("       (SELECT TOP 1 b.eaga_060  FROM WJ060 b WHERE b.jpcd_060 = a.jpcd_020 AND b.custcd_060 = @CustCd ORDER BY b.sys_update DESC, b.seq_060 DESC) AS teaga_060 ");
        p.Append("  FROM WJ020 a WHERE 1=1 ");
        if (!string.IsNullOrEmpty(q.Kw))
            p.Append("   AND a.jpnm_020 LIKE @Search ");
        if (!string.IsNullOrEmpty(q.EdCd))
            p.Append("   AND a.jpcd_020 BETWEEN @StCd AND @EdCd ");
        if (!string.IsNullOrEmpty(q.StopGb))
            p.Append("   AND a.stop_020 = @Stop ");
        // The same @CustCd drives both the special-price subqueries and this optional owner
        // filter, so a set CustCd narrows the list as well as pricing it.
        if (!string.IsNullOrEmpty(q.CustCd))
            p.Append("   AND a.custcd_020 = @CustCd ");
        p.Append(q.SortByCode ? " ORDER BY a.jpcd_020 ASC" : " ORDER BY a.jpnm_020 ASC");

        await using var cn = Cn();
        var r = await cn.QueryAsync<JpListRow>(p.ToString(), new
        {
            Saup = q.Saup,
            CustCd = q.CustCd ?? "",
            Search = "%" + q.Kw + "%",
            StCd = q.StCd,
            EdCd = q.EdCd,
            Stop = q.StopGb
        });
        return r.AsList();
    }

    public IReadOnlyList<JpListRow> GetJpPriceSpecialList(GaItemQuery q) =>
        Task.Run(() => GetJpPriceSpecialListAsync(q)).GetAwaiter().GetResult();

    /// <summary>단가변동내역리스트</summary>
    public async Task<IReadOnlyList<JpPriceChangeRow>> GetJpPriceChangeListAsync(GaItemQuery q)
    {
        // 단가구분(DanGb) a~h, 그 외는 a
        var p = (q.DanGb ?? "").Trim().ToLowerInvariant();
        // Only one letter a–h survives. " B " trims and lowercases to "b", giving oldeagab_020 and
        // eagab_020, while null, "ab" or "z" become "a". The column names spliced into the SQL are
        // therefore limited to eight known pairs.
        if (p.Length != 1 || p[0] < 'a' || p[0] > 'h')
            p = "a";

        var oldCol = "oldeaga" + p + "_020";
        var newCol = "eaga" + p + "_020";

        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT edymd_020, jpcd_020, jpnm_020, unit_020, danwi_020, eabarcode_020, ");
        sql.Append($"       {oldCol} AS old_dan, {newCol} AS new_dan ");
        // The first 10 characters of edymd_020 are compared as text with FromDate, so both must
        // share one sortable date format for >= to mean "on or after".
        sql.Append("  FROM WJ020 WHERE SUBSTRING(edymd_020, 1, 10) >= @FromDate ");

        if (!string.IsNullOrEmpty(q.Sort1))
            sql.Append("   AND sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND sort3_020 = @S3 ");
        // Without code ordering, the most recent price changes come first, and products within the
        // same change date are ordered by code.
        sql.Append(q.SortByCode ? " ORDER BY jpcd_020 ASC" : " ORDER BY edymd_020 DESC, jpcd_020 ASC");

        await using var cn = Cn();
        var r = await cn.QueryAsync<JpPriceChangeRow>(sql.ToString(), new
        {
            FromDate = q.ChgFromDate,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3
        });
        return r.AsList();
    }

    public IReadOnlyList<JpPriceChangeRow> GetJpPriceChangeList(GaItemQuery q) =>
        Task.Run(() => GetJpPriceChangeListAsync(q)).GetAwaiter().GetResult();


    // ================================================================
    // 한 품목 상세
    // ================================================================

    public async Task<GaItemInfo?> GetItemInfoAsync(GaItemQuery q)
    {
        // One connection serves the master row and every follow-up lookup, which run one after
        // another on it.
        await using var cn = Cn();

        // ---- 품목 본체 (WJ020)
        var raw = await cn.QueryFirstOrDefaultAsync(
            "SELECT * FROM WJ020 WHERE jpcd_020 = @J",
            new { Saup = q.Saup, J = q.JpCd });
        // An unknown product code gives null instead of an empty GaItemInfo.
        if (raw is null) return null;

        // dynamic 행(IDictionary 노출) 값 읽기
        var r = (IDictionary<string, object>)raw;

        // Missing columns, null and DBNull all read as "", and other values are trimmed, so padded
        // fixed-width text compares cleanly.
        string objGet(string k) =>
            r.TryGetValue(k, out var o) && o is not null && o is not System.DBNull ? o.ToString()!.Trim() : "";

        // Any value that is not null and whose text form parses as a decimal is returned;
        // unparseable text becomes null instead of throwing.
        decimal? objGetDecN(string k) =>
            r.TryGetValue(k, out var o) && o is not null && o is not System.DBNull && decimal.TryParse(o.ToString(), out var d) ? d : null;

        var v = new GaItemInfo
        {
            jpcd = objGet("jpcd_020"), jpnm = objGet("jpnm_020"),
            yakname = objGet("yakname_020"), carname = objGet("carname_020"),
            unit = objGet("unit_020"), danwi = objGet("danwi_020"),
            cnt = objGetDecN("cnt_020"),
            stop = objGet("stop_020"), vat = objGet("vat_020"),
            silsa = objGet("silsa_020"), ancnt = objGetDecN("ancnt_020"),
            boxbarcode = objGet("boxbarcode_020"), eabarcode = objGet("eabarcode_020"),
            lastymd = objGet("lastymd_020")
        };

        // 거래처 (WJ030 sangho_030 조회)
        var custCd = objGet("custcd_020");
        // The customer name is looked up only when the product has a customer code.
        if (custCd.Length > 0)
        {
            var sang = await cn.ExecuteScalarAsync<string?>(
                "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C", new { C = custCd });
            // Produces "code  name". If no WJ030 row matches, the trailing spaces are trimmed so
            // only the code remains.
            v.custInfo = (custCd + "  " + (sang ?? "")).Trim();
        }
        else v.custInfo = "";

        // 종류 (WJ021/022/023 code->name 조합)
        v.sortInfo = await BuildSortNameAsync(cn,
            objGet("sort1_020"), objGet("sort2_020"), objGet("sort3_020"));

        // 지역구분 (WJ010 gubun='L')
        var loc = objGet("lot_020");
        if (loc.Length > 0)
        {
            var nm = await cn.ExecuteScalarAsync<string?>(
                "SELECT name_010 FROM WJ010 WHERE gubun_010 = 'L' AND code_010 = @C", new { C = loc });
            // Same "code  name" shape as the customer, using the WJ010 row whose type is 'L'.
            v.lotInfo = (loc + "  " + (nm ?? "")).Trim();
        }
        else v.lotInfo = "";

        // 등록자/수정자·수정시각 (WJ050)
        var su = objGet("sys_user");
        // Stays empty when sys_user is blank or has no WJ050 row in this business unit.
        var sanm = "";
        if (su.Length > 0)
        {
            var nm = await cn.ExecuteScalarAsync<string?>(
                "SELECT sanm_050 FROM WJ050 WHERE saup_050=@Saup AND sacd_050 = @S", new { Saup = q.Saup, S = su });
            sanm = nm ?? "";
        }
        // With user U and name N this gives "[U N]   " followed by sys_update. With both blank it
        // starts "[ ]". Trim only strips the outer ends.
        v.sysInfo = $"[{su} {sanm}]   {objGet("sys_update")}".Trim();

        // 매입단가 A~H
        foreach (var gb in new[] { "a", "b", "c", "d", "e", "f", "g", "h" })
        {
            v.Prices.Add(new GaPriceRow
            {
                grade = gb.ToUpperInvariant(),
                box = objGetDecN($"boxga{gb}_020"),
                ea = objGetDecN($"eaga{gb}_020")
            });
        }

        // 거래처별 특별단가 - 매출처 (WJ060)
        v.SalePrices = (await cn.QueryAsync<GaSpecialPriceRow>(
            @"SELECT s.custcd_060 AS custcd, c.sangho_030 AS sangho, s.boxga_060 AS box, s.eaga_060 AS ea
              FROM WJ060 s INNER JOIN WJ030 c ON c.custcd_030 = s.custcd_060
             WHERE s.saup_060 = @Saup AND s.jpcd_060 = @J AND (c.custgb_030 = '매출처' OR c.custgb_030 = '매출입')
             ORDER BY s.custcd_060 ASC",
            new { Saup = q.Saup, J = q.JpCd })).AsList();

        // 거래처별 특별단가 - 매입처 (WJ070)
        v.BuyPrices = (await cn.QueryAsync<GaSpecialPriceRow>(
            @"SELECT b.custcd_070 AS custcd, c.sangho_030 AS sangho, b.boxga_070 AS box, b.eaga_070 AS ea
              FROM WJ070 b INNER JOIN WJ030 c ON c.custcd_030 = b.custcd_070
             WHERE b.saup_070 = @Saup AND b.jpcd_070 = @J AND (c.custgb_030 = '매입처' OR c.custgb_030 = '매출입')
             ORDER BY b.custcd_070 ASC",
            new { Saup = q.Saup, J = q.JpCd })).AsList();

        return v;
    }

    public GaItemInfo? GetItemInfo(GaItemQuery q) => Task.Run(() => GetItemInfoAsync(q)).GetAwaiter().GetResult();

    /// <summary>종류 코드->이름 조합</summary>
    private static async Task<string> BuildSortNameAsync(SqlConnection cn, string s1, string s2, string s3)
    {
        var parts = new List<string>();
        if (!string.IsNullOrEmpty(s1))
        {
            var nm = await cn.ExecuteScalarAsync<string?>("SELECT name_021 FROM WJ021 WHERE code_021 = @C", new { C = s1 });
            // A missing or empty name falls back to the raw code, so every non-empty level
            // contributes something.
            parts.Add(string.IsNullOrEmpty(nm) ? s1 : nm!.Trim());
        }
        if (!string.IsNullOrEmpty(s2))
        {
            // Middle and small names are looked up under their parent codes, so the same child
            // code under different parents resolves separately.
            var nm = await cn.ExecuteScalarAsync<string?>("SELECT name_022 FROM WJ022 WHERE sort_022 = @S1 AND code_022 = @C", new { S1 = s1, C = s2 });
            parts.Add(string.IsNullOrEmpty(nm) ? s2 : nm!.Trim());
        }
        if (!string.IsNullOrEmpty(s3))
        {
            var nm = await cn.ExecuteScalarAsync<string?>("SELECT name_023 FROM WJ023 WHERE sort1_023 = @S1 AND sort2_023 = @S2 AND code_023 = @C", new { S1 = s1, S2 = s2, C = s3 });
            parts.Add(string.IsNullOrEmpty(nm) ? s3 : nm!.Trim());
        }
        // Empty levels are skipped. Names found for levels 1 and 2 with level 3 empty give "N1  >
        // N2", and all levels empty give "".
        return string.Join("  >  ", parts);
    }

    /// <summary>품목 재고/일자 (일별)</summary>
    public async Task<GaItemStockData> GetItemStockAsync(GaItemQuery q)
    {
        // 기초재고 집계 시작 = 조회시작월 00일
        var si = q.StartYmd;
        // An 8-character start keeps its year and month and takes day "00", which sorts before
        // every real day of that month. A null or other-length start is used unchanged.
        var gi = si != null && si.Length == 8 ? si[..6] + "00" : si;

        await using var cn = Cn();
        // 기초재고 = 조회시작일 전일까지의 eahun 합
        var ajun = await cn.ExecuteScalarAsync<decimal?>(
            @"SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310 = @SAUP AND jpcd_310 = @J AND ymd_310 BETWEEN @GI AND @PRE",
            new { SAUP = q.Saup, J = q.JpCd, GI = gi, PRE = PrevYmd(si) });
        // A null sum, whether from no rows or an empty range, becomes an opening stock of 0.
        var eajun = ajun ?? 0m;

        // Units per box falls back to 1 when the product is missing, the value is null or it is
        // zero or negative, so BoxCnt is always at least 1.
        var cnt = await cn.ExecuteScalarAsync<decimal?>("SELECT cnt_020 FROM WJ020 WHERE jpcd_020 = @J", new { SAUP = q.Saup, J = q.JpCd }) ?? 1m;
        if (cnt <= 0) cnt = 1m;

        // 일자별 재고(WJ310 일 마감)
        var days = (await cn.QueryAsync<GaStockDayRow>(
            @"SELECT ymd_310 AS ymd, SUM(eaibgo_310) AS eaibgo, SUM(eamvibgo_310) AS eamvibgo,
                     SUM(eaibbp_310) AS eaibbp, SUM(easale_310) AS easale, SUM(easlbp_310) AS easlbp,
                     SUM(eamvchulgo_310) AS eamvchulgo, SUM(easilsa_310) AS easilsa, SUM(eahun_310) AS eajun
                FROM WJ310 WHERE saup_310 = @SAUP AND jpcd_310 = @J AND ymd_310 BETWEEN @ST AND @ED
                GROUP BY ymd_310 ORDER BY ymd_310 ASC",
            new { SAUP = q.Saup, J = q.JpCd, ST = q.StartYmd, ED = q.EndYmd })).AsList();

        return new GaItemStockData
        {
            PrevStock = eajun,
            BoxCnt = cnt,
            Days = days
        };
    }

    public GaItemStockData GetItemStock(GaItemQuery q) => Task.Run(() => GetItemStockAsync(q)).GetAwaiter().GetResult();

    /// <summary>매입내역(WJ110)</summary>
    public async Task<IReadOnlyList<GaBuyRow>> GetItemBuyAsync(GaItemQuery q)
    {
        await using var cn = Cn();
        // The LEFT JOIN keeps purchase lines whose customer is not in WJ030, leaving sangho null.
        var r = await cn.QueryAsync<GaBuyRow>(
            @"SELECT t.ymd_110 AS ymd, t.custcd_110 AS custcd, c.sangho_030 AS sangho,
                     t.boxqty_110 AS boxqty, t.eaqty_110 AS eaqty, t.totqty_110 AS totqty,
                     t.boxga_110 AS boxga, t.eaga_110 AS eaga, t.amt_110 AS amt, t.hap_110 AS hap, t.gubun_110 AS gubun
                FROM WJ110 t LEFT JOIN WJ030 c ON c.custcd_030 = t.custcd_110
               WHERE t.jpcd_110 = @J ORDER BY t.ymd_110 DESC, t.junno_110 DESC, t.seq_110 ASC",
            new { J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<GaBuyRow> GetItemBuy(GaItemQuery q) => Task.Run(() => GetItemBuyAsync(q)).GetAwaiter().GetResult();

    /// <summary>매출내역(WJ120)</summary>
    public async Task<IReadOnlyList<GaSaleRow>> GetItemSaleAsync(GaItemQuery q)
    {
        await using var cn = Cn();
        var r = await cn.QueryAsync<GaSaleRow>(
            @"SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd, c.sangho_030 AS sangho,
                     t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.totqty_120 AS totqty,
                     t.slboxga_120 AS boxga, t.sleaga_120 AS eaga, t.amt_120 AS amt, t.hap_120 AS hap, t.gubun_120 AS gubun
                FROM WJ120 t LEFT JOIN WJ030 c ON c.custcd_030 = t.custcd_120
               WHERE t.jpcd_120 = @J ORDER BY t.ymd_120 DESC, t.junno_120 DESC, t.seq_120 ASC",
            new { J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<GaSaleRow> GetItemSale(GaItemQuery q) => Task.Run(() => GetItemSaleAsync(q)).GetAwaiter().GetResult();

    /// <summary>창고이동내역(WJ160)</summary>
    public async Task<IReadOnlyList<GaMoveRow>> GetItemMoveAsync(GaItemQuery q)
    {
        await using var cn = Cn();
        var r = await cn.QueryAsync<GaMoveRow>(
            @"SELECT t.ymd_160 AS ymd, t.frcenter_160 AS frc, t.tocenter_160 AS toc,
                     t.boxqty_160 AS boxqty, t.eaqty_160 AS eaqty, t.totqty_160 AS totqty,
                     t.boxga_160 AS boxga, t.eaga_160 AS eaga, t.amt_160 AS amt
                FROM WJ160 t WHERE t.jpcd_160 = @J ORDER BY t.ymd_160 DESC, t.junno_160 DESC, t.seq_160 ASC",
            new { J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<GaMoveRow> GetItemMove(GaItemQuery q) => Task.Run(() => GetItemMoveAsync(q)).GetAwaiter().GetResult();

    /// <summary>실사내역(WJ180)</summary>
    public async Task<IReadOnlyList<GaSilsaRow>> GetItemSilsaAsync(GaItemQuery q)
    {
        await using var cn = Cn();
        var r = await cn.QueryAsync<GaSilsaRow>(
            @"SELECT t.ymd_180 AS ymd, t.center_180 AS center, t.hunbox_180 AS hunbox, t.hunea_180 AS hunea,
                     t.silsabox_180 AS sbox, t.silsaea_180 AS sea, t.bubox_180 AS bubox, t.buea_180 AS buea, t.memo_180 AS memo
                FROM WJ180 t WHERE t.saup_180 = @SAUP AND t.jpcd_180 = @J ORDER BY t.ymd_180 DESC, t.junno_180 DESC, t.seq_180 ASC",
            new { SAUP = q.Saup, J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<GaSilsaRow> GetItemSilsa(GaItemQuery q) => Task.Run(() => GetItemSilsaAsync(q)).GetAwaiter().GetResult();

    /// <summary>품목 분류변경 내역 (WJ024)</summary>
    public async Task<IReadOnlyList<GaClassHistRow>> GetItemClassHistAsync(GaItemQuery q)
    {
        await using var cn = Cn();
        return (await cn.QueryAsync<GaClassHistRow>(
            @"SELECT sort1_024 AS s1, sort2_024 AS s2, sort3_024 AS s3, chk_024 AS chk, sys_user AS suser, sys_update AS supd
                FROM WJ024 WHERE jpcd_024 = @J ORDER BY sort1_024, sort2_024, sort3_024 ASC",
            new { J = q.JpCd })).AsList();
    }

    public IReadOnlyList<GaClassHistRow> GetItemClassHist(GaItemQuery q) =>
        Task.Run(() => GetItemClassHistAsync(q)).GetAwaiter().GetResult();

    /// <summary>분류 코드->이름 조합 (WJ021/022/023)</summary>
    public async Task<string> GetSortNameAsync(string s1, string s2, string s3)
    {
        await using var cn = Cn();
        // Null inputs become "" and padding is trimmed before the lookup, since BuildSortNameAsync
        // only skips levels that are null or empty.
        return await BuildSortNameAsync(cn, (s1 ?? "").Trim(), (s2 ?? "").Trim(), (s3 ?? "").Trim());
    }

    public string GetSortName(string s1, string s2, string s3) =>
        Task.Run(() => GetSortNameAsync(s1, s2, s3)).GetAwaiter().GetResult();

    /// <summary>
    /// The three class-list queries feed cascading choices. Level 1 is filtered by business unit,
    /// level 2 adds the level-1 code, and level 3 adds both parent codes.
    /// </summary>
    public async Task<IReadOnlyList<GaCodeNameRow>> GetClassSort1Async(GaItemQuery q)
    {
        await using var cn = Cn();
        var r = await cn.QueryAsync<GaCodeNameRow>(
            "SELECT code_021 AS code, name_021 AS name FROM WJ021 WHERE saup_021 = @S ORDER BY name_021, code_021 ASC", new { S = q.Saup });
        return r.AsList();
    }

    public IReadOnlyList<GaCodeNameRow> GetClassSort1(GaItemQuery q) => Task.Run(() => GetClassSort1Async(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<GaCodeNameRow>> GetClassSort2Async(GaItemQuery q)
    {
        await using var cn = Cn();
        var r = await cn.QueryAsync<GaCodeNameRow>(
            "SELECT code_022 AS code, name_022 AS name FROM WJ022 WHERE saup_022=@S AND sort_022 = @S1 ORDER BY name_022 ASC", new { S = q.Saup, S1 = q.Sort1 });
        return r.AsList();
    }

    public IReadOnlyList<GaCodeNameRow> GetClassSort2(GaItemQuery q) => Task.Run(() => GetClassSort2Async(q)).GetAwaiter().GetResult();

    /// <summary>
    /// A null Sort1 or Sort2 leaves its parameter null, so the equality test matches no rows and
    /// the list comes back empty.
    /// </summary>
    public async Task<IReadOnlyList<GaCodeNameRow>> GetClassSort3Async(GaItemQuery q)
    {
        await using var cn = Cn();
        var r = await cn.QueryAsync<GaCodeNameRow>(
            "SELECT code_023 AS code, name_023 AS name FROM WJ023 WHERE saup_023=@S AND sort1_023 = @S1 AND sort2_023 = @S2 ORDER BY code_023 ASC", new { S = q.Saup, S1 = q.Sort1, S2 = q.Sort2 });
        return r.AsList();
    }

    public IReadOnlyList<GaCodeNameRow> GetClassSort3(GaItemQuery q) => Task.Run(() => GetClassSort3Async(q)).GetAwaiter().GetResult();
}

/*
 * Builds one customer's daily sales report from five queries run one after another on a single
 * SqlConnection. Before the detail lines, it reads the carryover balance over the giymd-to-acymd
 * span. Then it takes that day's detail lines, the day's totals, the balance carried in on giymd,
 * and the totals from after giymd through acymd. The results go into a SalesDailyReport without
 * further arithmetic.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Contracts;
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>'일보' 미리보기 서비스 — Python _build_daily_sales 이식 (스냅샷: 매입일보의 매출 미러).</summary>
public class SalesDailyReportService
{
    /// <summary>
    /// Used only to get the main connection string, so each report call opens and disposes its own
    /// connection.
    /// </summary>
    private readonly IDbConnectionProvider _db;
    public SalesDailyReportService(IDbConnectionProvider db) { _db = db; }
    // Python _build_daily_sales

    public async Task<SalesDailyReport> GetForCustomerAsync(string saup, string acymd, string giymd, string custCd)
    {
        // Declared with await using, so the connection is disposed when the method returns or
        // throws. Dapper opens and closes it around each query while it is closed. The first query
        // covers ymd_320 from giymd inclusive to acymd exclusive. It sums slhap plus slbphap minus
        // the cash, card, bank, bill and halin columns, and ISNULL makes it 0 when no rows match.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // 전전일 이월 (일월 전체 profit)
        var prevCarry = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320), 0) " +
            "  FROM WJ320 WHERE saup_320=@S AND ymd_320>=@G AND ymd_320<@A AND custcd_320=@C",
            new { S = saup, G = giymd, A = acymd, C = custCd }) ?? 0;

        // Filters on date and customer only, in junno then seq order. Because of the inner join,
        // lines whose jpcd_120 has no WJ020 row are left out.
        var details = (await cn.QueryAsync<SalesDailyDetail>(
            "SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, " +
            "       t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.totqty_120 AS totqty, " +
            "       t.slboxga_120 AS slboxga, t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, " +
            "       t.vatgb_120 AS vatgb, t.memo_120 AS memo, t.gubun_120 AS gubun " +
            "  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.ymd_120 = @A AND t.custcd_120 = @C " +
            " ORDER BY t.junno_120, t.seq_120 ASC", new { A = acymd, C = custCd })).AsList();

        // Grouping by customer under a single-customer filter yields at most one row. When the
        // customer has no WJ320 row for acymd, the result is null.
        var daySum = await cn.QueryFirstOrDefaultAsync<SalesDailyHap>(
            "SELECT SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, " +
            "       SUM(slhap_320) AS slhap, SUM(slbphap_320) AS bphap, " +
            "       SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS ibgum, " +
            "       SUM(slhalin_320) AS halin " +
            "  FROM WJ320 WHERE saup_320=@S AND ymd_320=@A AND custcd_320=@C GROUP BY custcd_320",
            new { S = saup, A = acymd, C = custCd });

        // 매장등록 금월 이월 — profit 과 동일 관계식
        var monthCarry = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 - ibhap_320), 0) " +
            "  FROM WJ320 WHERE saup_320=@S AND ymd_320=@G AND custcd_320=@C",
            new { S = saup, G = giymd, C = custCd }) ?? 0;

        // Covers ymd_320 after giymd up to and including acymd. It returns one row for each
        // six-character ymd_320 prefix; the first is kept, and the result is null when nothing
        // matches.
        var monthSum = await cn.QueryFirstOrDefaultAsync<SalesDailyHap>(
            "SELECT SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, " +
            "       SUM(slhap_320) AS slhap, SUM(slbphap_320) AS bphap, " +
            "       SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS ibgum, " +
            "       SUM(slhalin_320) AS halin " +
            "  FROM WJ320 WHERE saup_320=@S AND ymd_320>@G AND ymd_320<=@A AND custcd_320=@C " +
            " GROUP BY SUBSTRING(ymd_320,1,6)",
            new { S = saup, G = giymd, A = acymd, C = custCd });

        // DaySum and MonthSum may be null here, while both carryover values are always numbers.
        return new SalesDailyReport
        {
            CustCd = custCd, PrevCarryover = prevCarry,
            Details = details, DaySum = daySum, MonthCarryIn = monthCarry, MonthSum = monthSum,
        };
    }
}

/*
 * Builds SQL text for per-customer monthly and quarterly ledger selects and gives blocking
 * versions of the async quarterly queries. Each slot builder emits the same twelve value columns:
 * vat, amt, card and bank for slots one, two and three. Only the requested slot's columns get sums
 * and every other column is 0, so each month's select has the same column layout. The caller
 * supplies the customer and department conditions as ready-made SQL fragments, and it binds @S at
 * execution.
 */
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public partial class SalesRepository
{
    /// <summary>
    /// Runs the async query on a thread-pool thread and blocks until it finishes;
    /// GetAwaiter().GetResult() rethrows the original exception rather than an AggregateException.
    /// </summary>
    public IReadOnlyList<InvoiceQuarterRow> GetBillQuarter(LedgerQuery q)
    {
        return Task.Run(() => GetBillQuarterAsync(q)).GetAwaiter().GetResult();
    }
    /// <summary>
    /// Delegates to QuarterlyAsync with code "230" as a purchase query; the sync wrapper below
    /// blocks on it the same way.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetTaxInvoicePurchaseQuarterAsync(LedgerQuery q) =>
        QuarterlyAsync(q, "230", isPurchase: true);

    public IReadOnlyList<InvoiceQuarterRow> GetTaxInvoicePurchaseQuarter(LedgerQuery q)
    {
        return Task.Run(() => GetTaxInvoicePurchaseQuarterAsync(q)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Same path as the "230" query, but with code "240".
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetBillPurchaseQuarterAsync(LedgerQuery q) =>
        QuarterlyAsync(q, "240", isPurchase: true);

    public IReadOnlyList<InvoiceQuarterRow> GetBillPurchaseQuarter(LedgerQuery q)
    {
        return Task.Run(() => GetBillPurchaseQuarterAsync(q)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Holds SQL condition fragments that are appended verbatim after the join conditions; custF120
    /// is used by the sales select, custF130 by the collection select and buseF by both. Each must
    /// be empty or a complete "AND ..." clause.
    /// </summary>
    private record struct SalesFilter(string custF120, string buseF, string custF130);
    private static string SalesSlotSql(string slot, string ymP, ref SalesFilter k)
    {
        var parts = new List<string>();
        foreach (var x in new[] { "vat_one","amt_one","card_one","bank_one",
            "vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three" })
        {
            // Example with slot "two": vat_two is SUM(hap_120) for rows where vatgb_120 = '과세',
            // amt_two is the sum for other rows, and the other ten columns are 0. Because
            // vatgb_120 is in GROUP BY, a customer can yield one row per vatgb_120 value.
            if (x == $"vat_{slot}") parts.Add("CASE WHEN vatgb_120='과세' THEN SUM(hap_120) ELSE 0 END AS " + x);
            else if (x == $"amt_{slot}") parts.Add("CASE WHEN vatgb_120<>'과세' THEN SUM(hap_120) ELSE 0 END AS " + x);
            else parts.Add("0 AS " + x);
        }
        // ymP is inserted as raw SQL, so it must be an expression or quoted literal comparable to
        // the first six characters of ymd_120.
        return "SELECT custcd_120, sangho_030, " + string.Join(", ", parts)
            + " FROM WJ120, WJ020, WJ030 WHERE saup_030=@S AND SUBSTRING(ymd_120,1,6)=" + ymP
            + " AND custcd_120=custcd_030 AND jpcd_120=jpcd_020 " + k.custF120 + k.buseF
            + " GROUP BY custcd_120, sangho_030, vatgb_120 ";
    }

    private static string CollectionSlotSql(string slot, string ymP, ref SalesFilter k)
    {
        var parts = new List<string>();
        foreach (var x in new[] { "vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three" })
        {
            // Only the slot's card and bank columns carry sums; vat and amt are 0 for every slot.
            if (x == $"card_{slot}") parts.Add("SUM(card_130) AS " + x);
            else if (x == $"bank_{slot}") parts.Add("SUM(bank_130) AS " + x);
            else parts.Add("0 AS " + x);
        }
        // Aliasing custcd_130 to custcd_120 keeps the first column name identical to the sales
        // select's.
        return "SELECT custcd_130 AS custcd_120, sangho_030, " + string.Join(", ", parts)
            + " FROM WJ130, WJ030 WHERE saup_030=@S AND SUBSTRING(ymd_130,1,6)=" + ymP
            + " AND custcd_130=custcd_030 " + k.custF130 + k.buseF
            + " GROUP BY custcd_130, sangho_030 ";
    }

    private record struct TaxSalesFilter(string custF, string buseF);

    // 세금계산서 매출(WJ325)
    private static string TaxSalesSlotSql(string slot, string ymP, ref TaxSalesFilter k)
    {
        var parts = new List<string>();
        foreach (var x in new[] {
            "vat_one","amt_one","card_one","bank_one",
            "vat_two","amt_two","card_two","bank_two",
            "vat_three","amt_three","card_three","bank_three" })
        {
            // Unlike the sales select, all four columns of the chosen slot are filled from WJ325.
            // The key columns are aliased custcd and sangho, not custcd_120 and sangho_030.
            if (x == $"vat_{slot}")   parts.Add("SUM(slamt_325) AS " + x);
            else if (x == $"amt_{slot}")   parts.Add("SUM(slvat_325) AS " + x);
            else if (x == $"card_{slot}")  parts.Add("SUM(card_325) AS " + x);
            else if (x == $"bank_{slot}")  parts.Add("SUM(bank_325) AS " + x);
            else parts.Add("0 AS " + x);
        }
        return
            "SELECT custcd_325 AS custcd, sangho_030 AS sangho, " + string.Join(", ", parts)
            + " FROM WJ325, WJ030 WHERE saup_030 = @S AND SUBSTRING(ymd_325,1,6) = " + ymP
            + " AND custcd_325 = custcd_030 " + k.custF + k.buseF
            + " GROUP BY custcd_325, sangho_030 ";
    }

    private record struct TaxPurchaseFilter(string custF, string buseF);

    // 세금계산서 매입(WJ324)
    private static string TaxPurchaseSlotSql(string slot, string ymP, ref TaxPurchaseFilter k)
    {
        var parts = new List<string>();
        foreach (var x in new[] {
            "vat_one","amt_one","card_one","bank_one",
            "vat_two","amt_two","card_two","bank_two",
            "vat_three","amt_three","card_three","bank_three" })
        {
            // Same layout as the WJ325 builder, with the four slot columns summed from WJ324.
            if (x == $"vat_{slot}")   parts.Add("SUM(ibamt_324) AS " + x);
            else if (x == $"amt_{slot}")   parts.Add("SUM(ibvat_324) AS " + x);
            else if (x == $"card_{slot}")  parts.Add("SUM(card_324) AS " + x);
            else if (x == $"bank_{slot}")  parts.Add("SUM(bank_324) AS " + x);
            else parts.Add("0 AS " + x);
        }
        return
            "SELECT custcd_324 AS custcd, sangho_030 AS sangho, " + string.Join(", ", parts)
            + " FROM WJ324, WJ030 WHERE saup_030 = @S AND SUBSTRING(ymd_324,1,6) = " + ymP
            + " AND custcd_324 = custcd_030 " + k.custF + k.buseF
            + " GROUP BY custcd_324, sangho_030 ";
    }

    // 일자별 품목 입고 집계: op 로 시장사입 품목 포함/제외
    private record struct MarketFilter(LedgerQuery q); // 필터 패키지

    private static string MarketPurchaseSql(int seqNo, string op, ref MarketFilter k) =>
        $@"SELECT {seqNo} AS seq, t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020,
                      j.unit_020 AS unit_020, j.danwi_020 AS danwi_020,
                      SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty
                 FROM WJ120 t
                 INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S
                 INNER JOIN WJ020 j ON j.jpcd_020  = t.jpcd_120  
                WHERE t.ymd_120 = @Y " +
                                       (!string.IsNullOrEmpty(k.q.Buse) ? " AND t.buse_120 = @B " : "") +
                                       (!string.IsNullOrEmpty(k.q.CustCd) ? " AND t.custcd_120 = @C " : "") +
                                       (!string.IsNullOrEmpty(k.q.Sort1) ? " AND j.sort1_020 = @SORT " : "") +
                                       $@" AND j.orgb_020 {op} N'시장사입'  GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020 ";
}

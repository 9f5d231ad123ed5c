/*
 * Builds read-only sales report queries against SQL Server with Dapper and returns the mapped
 * rows. Each async method opens its own connection and composes SQL text, adding a filter clause
 * only when the matching LedgerQuery field is non-empty. Dates are compared as YYYYMMDD strings,
 * and a day part of "00" marks a month carry-forward row: period queries exclude those rows, while
 * opening-balance queries start from the YYYYMM00 row of the start month. Each async method has a
 * synchronous twin that runs it through Task.Run and blocks on the result. Filter values are
 * passed as parameters; only the ScopeCol.Sacd column name is spliced into the text.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Text;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

/// <summary>매출 보고서 데이터 — 회사별(sangho) 합계, 일계, 거래장, 품목별·단품별 판매, 수금장.</summary>
public partial class SalesRepository
{
    /// <summary>일자별·회사별 합계 + 월계/누계</summary>
    public async Task<Sale002Result> GetSummaryAsync(LedgerQuery q)
    {
        string st = q.StartYmd, ed = q.EndYmd;
        // Replaces the day part of the start date with "00", so YYYYMM15 becomes YYYYMM00 and the
        // opening range covers the carry-forward row plus every day of the month before the start;
        // a null start, or one shorter than six characters, passes through unchanged.
        string gi = st?.Length >= 6 ? st.Substring(0, 6) + "00" : st;   // 전월누계 기준(YYYYMM00)

        // Optional filters on the customer master alias bb, appended to the inner WHERE so they
        // apply before grouping; the values bind to parameters B, C and SA in the object built
        // below.
        string p = "";
        if (!string.IsNullOrEmpty(q.Buse)) p += " AND bb.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  p += " AND bb.car_030 = @C ";
        if (!string.IsNullOrEmpty(q.Sacd)) p += $" AND bb.{ScopeCol.Sacd} = @SA ";

        var sb = new StringBuilder();
        // The grouped query is wrapped in an outer SELECT so the non-zero test after it can refer
        // to the aggregated aliases by name.
        sb.Append("SELECT busecd, busenm, custcd, sangho, jun, sale, bpsale, sunsale, slcash, slcard, slbank, slbill, slkum, halin, hun FROM ( ");
        sb.Append("  SELECT buse_030 AS busecd, dbo.fnGetSearch(@S, 'P', buse_030) AS busenm, custcd_320 AS custcd, sangho_030 AS sangho, ");
        sb.Append("         SUM(jun) AS jun, SUM(sale) AS sale, SUM(bpsale) AS bpsale, SUM(sale + bpsale) AS sunsale, ");
        sb.Append("         SUM(slcash) AS slcash, SUM(slcard) AS slcard, SUM(slbank) AS slbank, SUM(slbill) AS slbill, ");
        sb.Append("         SUM(slcash + slcard + slbank + slbill) AS slkum, SUM(halin) AS halin, ");
        sb.Append("         SUM(jun + sale + bpsale - slcash - slcard - slbank - slbill - halin) AS hun ");
        sb.Append("    FROM ( ");
        // Opening branch: every row from the YYYYMM00 carry-forward up to, but not including, the
        // start date contributes only its net balance (sales plus add-on sales minus all
        // collections and discount) as jun, with every period column zero.
        sb.Append("      SELECT saup_320, custcd_320, (slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS jun, ");
        sb.Append("             0 AS sale, 0 AS bpsale, 0 AS sunsale, 0 AS slcash, 0 AS slcard, 0 AS slbank, 0 AS slbill, 0 AS slkum, 0 AS halin ");
        sb.Append("        FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @G AND ymd_320 < @ST ");
        sb.Append("      UNION ALL ");
        // Period branch: rows from the start date to the end date inclusive, with their sale and
        // collection amounts and jun set to zero.
        sb.Append("      SELECT saup_320, custcd_320, 0 AS jun, slhap_320 AS sale, slbphap_320 AS bpsale, (slhap_320 + slbphap_320) AS sunsale, ");
        sb.Append("             slcash_320 AS slcash, slcard_320 AS slcard, slbank_320 AS slbank, slbill_320 AS slbill, ");
        sb.Append("             (slcash_320 + slcard_320 + slbank_320 + slbill_320) AS slkum, slhalin_320 AS halin ");
        // The day part "00" is excluded here because that carry-forward row is already counted in
        // the opening branch when it falls before the start.
        sb.Append("        FROM WJ320 WHERE saup_320 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED ");
        // The inner join keeps only customers typed 매출처 or 매출입 in the same business unit, so rows
        // for other customer types never reach the sums.
        sb.Append("    ) aa INNER JOIN WJ030 bb ON aa.saup_320 = bb.saup_030 AND aa.custcd_320 = bb.custcd_030 ");
        sb.Append("   WHERE bb.saup_030 = @S AND bb.custgb_030 IN ('매출처', '매출입') " + p);
        // One row per department, customer and name. hun is the running balance, for example jun
        // 100 + sale 50 + bpsale 5 − cash 30 − halin 5 = 120.
        sb.Append("   GROUP BY buse_030, custcd_320, sangho_030 ");
        sb.Append(") cc ");
        // With BuyOccurredOnly set, jun and hun are left out of the test, so a customer that has
        // only a carried balance and no activity in the period is dropped.
        if (q.BuyOccurredOnly)
            // BuyYn Y: 0이 아닌 값이 하나라도 있는 행만(전월누계 jun 단독 행 제외)
            sb.Append(" WHERE sale <> 0 OR bpsale <> 0 OR slcash <> 0 OR slcard <> 0 OR slbank <> 0 OR slbill <> 0 OR halin <> 0 ");
        else
            sb.Append(" WHERE jun <> 0 OR sale <> 0 OR bpsale <> 0 OR slcash <> 0 OR slcard <> 0 OR slbank <> 0 OR slbill <> 0 OR halin <> 0 OR hun <> 0 ");
        sb.Append(" ORDER BY busecd, sangho ASC");

        // The connection is disposed when the method returns and is shared by the detail query and
        // the three monthly-total queries below.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var dp = new { S = q.Saup, G = gi, ST = st, ED = ed, B = q.Buse, C = q.Car, SA = q.Sacd };
        var rows = (await cn.QueryAsync<SaleReportRow>(sb.ToString(), dp)).AsList();

        // 월계(해당월 합계): 전월누계는 기준월(YYYYMM00) 행, 판매·수금은 해당월 1일~종료일
        string stMon = st?.Length >= 6 ? st.Substring(0, 6) + "01" : st;
        // Same filters as p, but without the bb prefix, because the monthly queries join WJ320 and
        // WJ030 implicitly and their column names do not clash.
        string mflt = "";
        if (!string.IsNullOrEmpty(q.Buse)) mflt += " AND buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car)) mflt += " AND car_030 = @C ";
        if (!string.IsNullOrEmpty(q.Sacd)) mflt += $" AND {ScopeCol.Sacd} = @SA ";
        // The monthly opening takes only the YYYYMM00 row itself (equality on @G), not the days
        // between the first of the month and the start date, so it can differ from the sum of jun
        // across the detail rows.
        decimal mJun = (await cn.ExecuteScalarAsync<decimal?>("SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320), 0) FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND ymd_320 = @G AND custcd_320 = custcd_030 AND custgb_030 IN ('매출처','매출입') " + mflt,
            new { S = q.Saup, G = gi, B = q.Buse, C = q.Car, SA = q.Sacd })) ?? 0;
        // Monthly sales run from the first day of the start month (stMon) to the end date, so a
        // start on day 15 still counts days 01–14. If the end date is in a later month, the range
        // spans those months.
        var mSale = await cn.QueryFirstOrDefaultAsync<(decimal? sale, decimal? bpsale)>("SELECT ISNULL(SUM(slhap_320),0) AS sale, ISNULL(SUM(slbphap_320),0) AS bpsale FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED AND custcd_320 = custcd_030 AND custgb_030 IN ('매출처','매출입') " + mflt,
            new { S = q.Saup, ST = stMon, ED = ed, B = q.Buse, C = q.Car, SA = q.Sacd });
        // Collections and discount use the same month-to-end range and filters as the sales query
        // above; slkum is the sum of the four collection types.
        var mKum = await cn.QueryFirstOrDefaultAsync<(decimal? slcash, decimal? slcard, decimal? slbank, decimal? slbill, decimal? slkum, decimal? halin)>("SELECT ISNULL(SUM(slcash_320),0) AS slcash, ISNULL(SUM(slcard_320),0) AS slcard, ISNULL(SUM(slbank_320),0) AS slbank, ISNULL(SUM(slbill_320),0) AS slbill, ISNULL(SUM(slcash_320+slcard_320+slbank_320+slbill_320),0) AS slkum, ISNULL(SUM(slhalin_320),0) AS halin FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED AND custcd_320 = custcd_030 AND custgb_030 IN ('매출처','매출입') " + mflt,
            new { S = q.Saup, ST = stMon, ED = ed, B = q.Buse, C = q.Car, SA = q.Sacd });
        // Each nullable part falls back to zero. QueryFirstOrDefault returns a default tuple if no
        // row comes back, and ISNULL already turns empty sums into 0.
        var monthly = new SaleMonthlyTotal
        {
            jun = mJun, sale = mSale.sale ?? 0, bpsale = mSale.bpsale ?? 0,
            sunsale = (mSale.sale ?? 0) + (mSale.bpsale ?? 0),
            slcash = mKum.slcash ?? 0, slcard = mKum.slcard ?? 0, slbank = mKum.slbank ?? 0, slbill = mKum.slbill ?? 0,
            slkum = mKum.slkum ?? 0, halin = mKum.halin ?? 0,
        };
        // 순계 = 전월누계 + 판매 + 부가세 - 현금 - 카드 - 계좌 - 어음 - 할인
        monthly.hun = monthly.jun + monthly.sale + monthly.bpsale - monthly.slcash - monthly.slcard - monthly.slbank - monthly.slbill - monthly.halin;

        // Rows carry the per-customer period figures and Monthly carries the whole-month figures;
        // the two cover different date ranges.
        return new Sale002Result { Rows = rows, Monthly = monthly };
    }

    /// <summary>동기 호환(내보내기 어댑터용)</summary>
    public Sale002Result GetSummary(LedgerQuery q) => Task.Run(() => GetSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>거래처별 일별(SALE003): 일별 판매액·부가세·합계·부가판매·현금·카드·계좌·어음·수금합계·할인 + 전일 누계잔액.</summary>
    public async Task<Sale003Result> GetDailyByCustAsync(LedgerQuery q)
    {
        // Same YYYYMM00 derivation as the summary, so the opening balance is taken from the
        // month's carry-forward row up to the day before the start.
        string st = q.StartYmd, ed = q.EndYmd;
        string gi = st?.Length >= 6 ? st.Substring(0, 6) + "00" : st;   // 전월누계 기준(YYYYMM00)
        // The filters use aliases t and c, which both queries below share, so the opening balance
        // and the daily rows are always restricted in the same way.
        string flt = "";
        if (!string.IsNullOrEmpty(q.CustCd)) flt += " AND t.custcd_320 = @C ";
        if (!string.IsNullOrEmpty(q.Buse)) flt += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car)) flt += " AND c.car_030 = @CR ";
        if (!string.IsNullOrEmpty(q.Sacd)) flt += $" AND c.{ScopeCol.Sacd} = @SA ";
        var p = new { S = q.Saup, G = gi, ST = st, ED = ed, C = q.CustCd, B = q.Buse, CR = q.Car, SA = q.Sacd };

        // Unlike the summary, neither query here restricts custgb_030, so customers of any type
        // are included.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // 기초잔액(전일누계) = 기준월(YYYYMM00)~조회 시작전일 순계합
        decimal opening = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320), 0) " +
            "FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 " +
            "WHERE t.saup_320 = @S AND t.ymd_320 >= @G AND t.ymd_320 < @ST " + flt, p)) ?? 0;
        // One row per date that has data; days with no WJ320 rows are absent, and carry-forward
        // rows are excluded by the day-part test.
        var sql = new StringBuilder();
        sql.Append("SELECT t.ymd_320, SUM(t.slamt_320) AS slamt, SUM(t.slvat_320) AS slvat, SUM(t.slhap_320) AS slhap, ");
        sql.Append("       SUM(t.slbphap_320) AS bphap, SUM(t.slcash_320) AS slcash, SUM(t.slcard_320) AS slcard, ");
        sql.Append("       SUM(t.slbank_320) AS slbank, SUM(t.slbill_320) AS slbill, ");
        sql.Append("       SUM(t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320) AS slkum, SUM(t.slhalin_320) AS halin ");
        sql.Append("  FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sql.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @ST AND t.ymd_320 <= @ED " + flt);
        sql.Append(" GROUP BY t.ymd_320 ORDER BY t.ymd_320");
        // The caller gets the opening balance separately and can build the running balance by
        // adding each day's net amounts to it.
        var days = (await cn.QueryAsync<Sale003DayRow>(sql.ToString(), p)).AsList();

        return new Sale003Result { OpeningBalance = opening, Rows = days };
    }

    /// <summary>동기 호환(내보내기 어댑터용)</summary>
    public Sale003Result GetDailyByCust(LedgerQuery q) => Task.Run(() => GetDailyByCustAsync(q)).GetAwaiter().GetResult();

    /// <summary>거래처 매출 거래장(SALE008): 기준월(YYYYMM00)~시작전일 순계 = 전일누계 → 기간 내 판매 명세(일숫자 ≠ 00, ymd ASC).</summary>
    public async Task<SaleLedgerData> GetSaleLedgerAsync(LedgerQuery q)
    {
        string st = q.StartYmd, ed = q.EndYmd;
        string gi = st?.Length >= 6 ? st.Substring(0, 6) + "00" : st;   // 전월누계 기준(YYYYMM00)
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // If CustOwnedAsync returns false, an empty SaleLedgerData is returned at once and no
        // balance or detail query runs.
        if (!await CustOwnedAsync(cn, q.Saup, q.CustCd, q.Sacd)) // 담당 범위 밖 거래처 — 화면 직접호출 가드
            return new SaleLedgerData();

        // The previous balance reads WJ320 for this customer alone, with no join to the customer
        // master, from the YYYYMM00 row up to the day before the start.
        decimal prev = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320), 0) " +
            "FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @G AND ymd_320 < @ST AND custcd_320 = @C",
            new { S = q.Saup, G = gi, ST = st, C = q.CustCd })) ?? 0;

        // Detail lines come from WJ120 joined to item master WJ020; rows whose item code has no
        // WJ020 entry are dropped by the inner join.
        string sql =
            "SELECT t.ymd_120, t.junno_120, t.seq_120, t.gubun_120, t.jpcd_120, " +
            "       j.jpnm_020, j.unit_020, j.danwi_020, " +
            "       t.boxqty_120, t.eaqty_120, t.totqty_120, t.slboxga_120, t.sleaga_120, " +
            "       t.amt_120, t.vat_120, t.hap_120, t.vatgb_120, t.memo_120 " +
            "  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.custcd_120 = @C AND t.ymd_120 >= @ST AND t.ymd_120 <= @ED AND SUBSTRING(t.ymd_120,7,2) <> '00' " +
            " ORDER BY t.ymd_120, t.gubun_120, t.junno_120, j.jpnm_020 ASC";
        // Lines are ordered by date, then gubun, slip number and item name, so lines of one slip
        // stay together within a day.
        var lines = (await cn.QueryAsync<SaleLedgerLine>(sql, new { S = q.Saup, ST = st, ED = ed, C = q.CustCd })).AsList();

        return new SaleLedgerData { PrevBalance = prev, Lines = lines };
    }

    /// <summary>동기 호환(내보내기 어댑터용)</summary>
    public SaleLedgerData GetSaleLedger(LedgerQuery q)
        => Task.Run(() => GetSaleLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>Form_SALE004: 거래처별 품목 판매현황(판매=출고).
    /// WJ120 INNER JOIN WJ020 ON jpcd. 필터: 사업자·기간·부서·차종·원적지(orgb)·부가세구분·거래처·품목·담당.
    /// 그룹: jpcd, jpnm, unit, danwi, cnt + gubun(부가세구분) 합산.
    /// ORDER BY jpnm ASC.</summary>
    public async Task<IReadOnlyList<SaleProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q)
    {
        // One row per item and gubun value, so an item sold under two gubun values appears twice;
        // hapms_120 sums hap only for rows whose vatgb_120 is '면세'.
        var sb = new StringBuilder();
        sb.Append("SELECT t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, ");
        sb.Append("       SUM(t.totqty_120) AS totqty_120, SUM(t.amt_120) AS amt_120, ");
        sb.Append("       SUM(t.vat_120) AS vat_120, SUM(t.hap_120) AS hap_120, t.gubun_120, ");
        sb.Append("       SUM(CASE WHEN t.vatgb_120 = '면세' THEN t.hap_120 ELSE 0 END) AS hapms_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        // The business unit appears only in the join condition, so sales rows count when their
        // customer code exists in WJ030 under @S.
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        // BETWEEN includes both ends, and day "00" rows are not excluded here, unlike the WJ320
        // queries.
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))
            sb.Append(" AND c.car_030  = @CR ");
        if (!string.IsNullOrEmpty(q.Orgb))
            sb.Append(" AND j.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.VatGb))
            sb.Append(" AND t.vatgb_120 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd))
            sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))
            sb.Append(" AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd))
            sb.Append($" AND c.{ScopeCol.Sacd} = @SA ");
        // Every non-aggregated column in the select list is repeated in GROUP BY; adding a column
        // to the select list requires adding it here as well.
        sb.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, t.gubun_120 ");
        sb.Append(" ORDER BY j.jpnm_020 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SaleProductSummaryRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            B = q.Buse, CR = q.Car, OG = q.Orgb, VG = q.VatGb,
            C = q.CustCd, J = q.JpCd, SA = q.Sacd
        });
        return rows.AsList();
    }

    /// <summary>동기 호환(내보내기 어댑터용)</summary>
    public IReadOnlyList<SaleProductSummaryRow> GetProductSummary(LedgerQuery q)
        => Task.Run(() => GetProductSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>Form_SALE005: 단품발주현황(판매) — 특정 품목(JpCd)의 거래처별 판매 집계.
    /// WJ120 INNER JOIN WJ020 ON jpcd. INNER JOIN WJ030 ON saup·custcd.
    /// 필터: 사업자·기간·품목(JpCd 필수)·부서(Buse)·차종(Car)·담당(Sacd).
    /// 그룹: custcd, sangho, cnt + gubun. ORDER BY sangho ASC. orgb/거래처/부가세/범위/요약 없음.</summary>
    public async Task<IReadOnlyList<SingleItemSaleRow>> GetSingleItemSummaryAsync(LedgerQuery q)
    {
        // Sums one item's sales per customer; the summed total quantity is returned under the
        // eaqty_120 alias.
        var sb = new StringBuilder();
        sb.Append("SELECT t.custcd_120, c.sangho_030, j.cnt_020, ");
        sb.Append("       SUM(t.totqty_120) AS eaqty_120, SUM(t.amt_120) AS amt_120, ");
        sb.Append("       SUM(t.vat_120) AS vat_120, SUM(t.hap_120) AS hap_120, t.gubun_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        // The item filter is always present: if JpCd is null, the comparison with NULL matches
        // nothing and the result is empty.
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))
            sb.Append(" AND c.car_030  = @CR ");
        if (!string.IsNullOrEmpty(q.Sacd))
            sb.Append($" AND c.{ScopeCol.Sacd} = @SA ");
        // One row per customer, item count and gubun, so a customer with sales under two gubun
        // values gets two rows.
        sb.Append(" GROUP BY t.custcd_120, c.sangho_030, j.cnt_020, t.gubun_120 ORDER BY c.sangho_030 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SingleItemSaleRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            J = q.JpCd, B = q.Buse, CR = q.Car, SA = q.Sacd
        });
        return rows.AsList();
    }

    /// <summary>동기 호환(내보내기 어댑터용)</summary>
    public IReadOnlyList<SingleItemSaleRow> GetSingleItemSummary(LedgerQuery q)
        => Task.Run(() => GetSingleItemSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>Form_SALE006: 수금장 — 기간 내 수금 내역 조회.
    /// WJ140(수금) INNER JOIN WJ030 ON saup·custcd.
    /// 필터: 사업자·기간·부서(buse_030)·차종(car_030)·거래처(custcd_140)·담당.
    /// 컬럼: 일자·거래처·상호·현금·카드·계좌·할인·메모 + busecd(buse_030) +
    ///       busenm(WJ010 'P' 코드명, 없으면 buse_030).
    /// ORDER BY ymd_140, buse_030, sangho_030 ASC.</summary>
    public async Task<IReadOnlyList<ReceiptLedgerRow>> GetReceiptLedgerAsync(LedgerQuery q)
    {
        // No grouping: each WJ140 receipt row in range becomes one result row with the customer's
        // name and department.
        var sb = new StringBuilder();
        sb.Append("SELECT t.ymd_140 AS ymd, t.custcd_140 AS custcd, c.sangho_030 AS sangho, ");
        sb.Append("       t.cash_140 AS cash, t.card_140 AS card, t.bank_140 AS bank, ");
        sb.Append("       t.halin_140 AS halin, t.memo_140 AS memo, c.buse_030 AS busecd, ");
        // The department name is the first matching 'P' code entry in WJ010 for this business
        // unit; with no match, the department code itself is shown.
        sb.Append("       ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030) AS busenm ");
        sb.Append("  FROM WJ140 t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_140 ");
        sb.Append(" WHERE t.ymd_140 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))
            sb.Append(" AND c.car_030 = @CR ");
        if (!string.IsNullOrEmpty(q.CustCd))
            sb.Append(" AND t.custcd_140 = @C ");
        if (!string.IsNullOrEmpty(q.Sacd))
            sb.Append($" AND c.{ScopeCol.Sacd} = @SA ");
        // Ordering by date, then department, then name groups each day's receipts by department.
        sb.Append(" ORDER BY t.ymd_140, c.buse_030, c.sangho_030 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ReceiptLedgerRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            B = q.Buse, CR = q.Car, C = q.CustCd, SA = q.Sacd
        });
        // AsList materializes the rows so the caller receives a list rather than a deferred
        // sequence.
        return rows.AsList();
    }

    /// <summary>동기 호환(내보내기 어댑터용)</summary>
    public IReadOnlyList<ReceiptLedgerRow> GetReceiptLedger(LedgerQuery q)
        => Task.Run(() => GetReceiptLedgerAsync(q)).GetAwaiter().GetResult();
}

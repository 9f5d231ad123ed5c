/*
 * Adapts the base sales entry form to the car tables by overriding its hooks: feature flags,
 * customer and product search, registration gates and cost lookup. For 직판 and 영업 customers,
 * product search tries the customer's own WJ060 or WJ061 rows before the general search, and opens
 * a picker when several rows match. Before writing, CanWriteGate requires three AppGlobals
 * settings, and ExtraSaveGate blocks dates marked closed in WJ960. LoadCostBatch takes each item's
 * unit cost from WJ060 in the database named by AppGlobals.BonDatabase and otherwise from a grade
 * column of WJ020; the box count also comes from WJ020.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// SylaFen.frmCAR1200 — 매출등록(차량).
    /// 차량 테이블(SaleTables.Car)로 저장. 품명 조회 시 직판/영업 거래처는
    /// 거래처 특정가(WJ060/WJ061) 우선 검색, 원가는 본사 단가 우선.
    /// </summary>
    public class frmCAR1200 : frmDN1200
    {
        public frmCAR1200()
        {
            Text = "매출등록(차량)";
            Tag = "FRMCAR1200";
            // 폼이 화면에 뜬 뒤 '중상사업자 정보' 점검 (폼당 1회)
            Shown += (s, e) => BeginInvoke((Action)WarnIfNoCarSaup);
        }

        protected override SaleTables Tables => SaleTables.Car;
        protected override string LogPgId => "frmCAR1200";
        protected override bool ShowOrderNappumButtons => false;
        protected override bool RefBoxPriceOnlyBoxEa => true;
        protected override bool HideOrgCombos => true;
        protected override bool HideBillBox => true;
        protected override bool NoticeDefaultOnClear => true;
        protected override bool SaveNotice2 => true;
        // 공란=직판
        protected override string NormCustMg(string mg)
        {
            // A null or blank customer class is treated as "직판".
            string m = (mg ?? "").Trim();
            return m.Length == 0 ? "직판" : m;
        }
        protected override bool SaveSpecialOnGridSave => true;

        protected override DealSearchResult PickDeal(string acYmd, bool unpublishedOnly)
        {
            string saup = (AppGlobals.CarSaupCD ?? "").Trim();
            // Without a car saup code, the user gets a message and null is returned, so no deal
            // search runs.
            if (saup.Length == 0) { CarErr("중상사업자 정보"); return null; }
            return DealSearchCarHelper.Search(acYmd, saup, unpublishedOnly, this);
        }

        protected override string RefPriceGb1
        {
            get { return GradeOrH(AppGlobals.LogIBGoGb); }
        }
        protected override string RefPriceGb2
        {
            get { return GradeOrH(AppGlobals.LogSaleGb); }
        }
        private static string GradeOrH(string g)
        {
            g = (g ?? "").Trim().ToUpperInvariant();
            // Accepts one letter from A to H in any case; anything else becomes "H". For example,
            // " b " gives "B", while "AB" and null give "H".
            return (g.Length == 1 && "ABCDEFGH".IndexOf(g[0]) >= 0) ? g : "H";
        }
        // 품명 검색 시 도매가/출고가 단가군 지정
        protected override IDisposable SearchPriceScope()
        {
            string a = RefPriceGb1.ToUpperInvariant();
            string b = RefPriceGb2.ToUpperInvariant();
            // SearchJepum disposes the returned scope in its using block, so these price group
            // labels apply only for one search.
            return JepumSearchHelper.UsePriceGroups(a, "도매가(" + a + ")", b, "출고가(" + b + ")");
        }

        protected override List<System.ValueTuple<string, string>> CodeList(string gubun, bool useSaup = true)
            => ReferenceCache.Car010(gubun);

        protected override CustSearchResult SearchCust(string kw)
        {
            string saup = SaupOf("WJ030");
            // An empty saup code for WJ030 stops the customer search with a message and returns
            // null.
            if (saup.Length == 0) { CarErr("중상사업자 정보"); return null; }
            return CustSearchHelper.Search(kw, "매출처", "중단", this, saup, null, Tb("WJ030"), false);
        }

        protected override JepumSearchResult SearchJepum(string kw, string custCd, string custMg,
            string dangb, bool masterFirstForCode)
        {
            using (SearchPriceScope()) return SearchJepumCore(kw, custCd, custMg, dangb, masterFirstForCode);
        }

        private JepumSearchResult SearchJepumCore(string kw, string custCd, string custMg,
            string dangb, bool masterFirstForCode)
        {
            custMg = (custMg ?? "").Trim();
            // Only 직판 and 영업 customers get the special price table step; any other class goes
            // straight to the general search.
            if (custMg != "직판" && custMg != "영업")
                return JepumSearchHelper.Search(kw, custCd, "매출처", "", "거래", dangb, this, false);

            kw = (kw ?? "").Trim();
            // A blank keyword returns null without running a query.
            if (kw.Length == 0) return null;

            // When requested, a single match in the item master wins before the customer table is
            // checked; several master matches fall through to the next step.
            if (masterFirstForCode)
            {
                var masterOnly = JepumSearchHelper.QueryRows(kw, "매출처", "", custCd, "거래", dangb, true);
                if (masterOnly.Count == 1) return JepumSearchHelper.BuildResult(masterOnly[0]);
            }

            // The code step is a prefix match, so "A1" also finds "A10" and "A11". Two or more
            // hits open the picker instead of picking one.
            var carExact = QueryCarSpecialRows(kw, custCd, custMg, true);
            if (carExact.Count == 1) return JepumSearchHelper.BuildResult(carExact[0]);
            if (carExact.Count > 1) return ShowCarJepumPopup(kw, custCd, custMg, carExact);

            // Name and barcode matching runs only after no code hit. If it also finds nothing, the
            // general search runs; a query error here returns an empty list, so it also leads to
            // that search.
            var carLike = QueryCarSpecialRows(kw, custCd, custMg, false);
            if (carLike.Count == 1) return JepumSearchHelper.BuildResult(carLike[0]);
            if (carLike.Count > 1) return ShowCarJepumPopup(kw, custCd, custMg, carLike);

            return JepumSearchHelper.Search(kw, custCd, "매출처", "", "거래", dangb, this, false);
        }

        private List<Wj020Row> QueryCarSpecialRows(string kw, string custCd, string custMg, bool byCode)
        {
            // 직판 reads WJ060; the only other class that reaches this method, 영업, reads WJ061.
            string gb = custMg == "직판" ? "060" : "061";
            // WJ061 rows carry no prices here, so box and unit prices both come back as 0. For
            // WJ060, a null box price becomes 0.
            string priceExpr = custMg == "직판"
                ? "ISNULL(t.boxga_060,0) AS boxga, t.eaga_060 AS eaga, t.sys_update"
                : "CAST(0 AS DECIMAL(18,2)) AS boxga, CAST(0 AS DECIMAL(18,2)) AS eaga, t.sys_update";
            string fields = $"j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.vat_020, " +
                            $"j.boxbarcode_020, j.eabarcode_020, j.stop_020, {priceExpr}, {JepumSearchHelper.SalePopupGroupFields("j")}";
            string sql = "SELECT " + fields + " " +
                         $" FROM {Tb("WJ" + gb)} t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_{gb}" +
                         $" WHERE t.saup_{gb} = @S AND t.custcd_{gb} = @C ";
            if (byCode) sql += $" AND t.jpcd_{gb} LIKE @Kw";
            else sql += " AND (j.jpnm_020 LIKE @KwNm OR j.boxbarcode_020 LIKE @Kw OR j.eabarcode_020 LIKE @Kw)";
            // Stopped items are excluded, and the newest sys_update comes first, so the first row
            // is the most recently changed entry.
            sql += " AND j.stop_020 <> '중단' ORDER BY t.sys_update DESC";

            bool chosungMode = Chosung.IsQuery(kw);
            // A chosung keyword cannot match a code, so the code step returns nothing and the name
            // step runs instead.
            if (chosungMode && byCode) return new List<Wj020Row>();

            // In chosung mode every row is fetched with "%" and filtered in memory below.
            // Otherwise codes match by prefix, and barcodes match anywhere in the value.
            string kwParam = chosungMode ? "%" : (byCode ? kw + "%" : "%" + kw + "%");
            // The name pattern follows the like rule configured in AppSetting rather than a fixed
            // wildcard.
            string kwNmParam = chosungMode ? "%" : AppSetting.LikeParam(AppSetting.JepumLikeRule(false), kw);
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query<Wj020Row>(sql,
                    new { S = SaupOf("WJ" + gb), C = custCd, Kw = kwParam, KwNm = kwNmParam }).ToList();
                if (chosungMode)
                    rows = rows.FindAll(r => Chosung.Match(r.jpnm_020, kw, AppSetting.JepumLikeRule(false)));
                return rows;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as no rows, so SearchJepumCore moves on to its
                // next step.
                ErrorLogger.Log("frmCAR1200.QueryCarSpecialRows", ex);
                return new List<Wj020Row>();
            }
        }

        private JepumSearchResult ShowCarJepumPopup(string kw, string custCd, string custMg, List<Wj020Row> rows)
        {
            try
            {
                // The dialog gets the rows already found and the saup code for WJ060.
                using var f = new frmJPCUST(kw, "매출처", custMg, custCd, "거래", "", rows, "CAR", SaupOf("WJ060"));
                f.ShowDialog(this);
                return f.SelectedResult;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR1200.ShowCarJepumPopup", ex);
                // If the dialog fails, the first row, which is the most recently updated one, is
                // used; with no rows the result is null.
                return rows != null && rows.Count > 0 ? JepumSearchHelper.BuildResult(rows[0]) : null;
            }
        }

        protected override bool CanWriteGate()
        {
            // 중상사업자·본사주문코드·본사주문단가 중 하나라도 없으면 등록 거부
            if ((AppGlobals.CarSaupCD ?? "").Trim().Length == 0) return CarErr("중상사업자 정보");
            if ((AppGlobals.LogCustCd ?? "").Trim().Length == 0) return CarErr("본사주문코드");
            // The || calls CarErr only when the price grade is blank, and CarErr's false then
            // becomes the gate result. The checks run in order, so only the first missing setting
            // is reported.
            return (AppGlobals.LogIBGoGb ?? "").Trim().Length > 0 || CarErr("본사주문단가 정보");
        }

        /// <summary>
        /// Always returns false after the stop message, so callers can write return CarErr(...) as
        /// their result.
        /// </summary>
        private bool CarErr(string what)
        {
            MessageBox.Show(this,
                "실행한 프로그램은 중상차량용입니다." + System.Environment.NewLine + System.Environment.NewLine +
                "사원정보에 " + what + "가 반드시 등록되어야 합니다." + System.Environment.NewLine + System.Environment.NewLine +
                "전산 관리자에게 문의해 주시기 바랍니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        /// <summary>
        /// 폼이 보인 뒤 1회 — CarSaupCD 가 비어 있으면 안내.
        /// </summary>
        private bool _carWarned;
        /// <summary>
        /// The flag is set only when a warning is actually shown, so a form opened with the code
        /// present never warns later.
        /// </summary>
        private void WarnIfNoCarSaup()
        {
            if (_carWarned) return;
            if ((AppGlobals.CarSaupCD ?? "").Trim().Length > 0) return;
            _carWarned = true;
            CarErr("중상사업자 정보");
        }

        // 일자별 주문 마감(WJ960) 확인
        protected override bool ExtraSaveGate(string acymd)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // When no row exists, the default tuple's null magam reads as 0, so a date with no
                // WJ960 entry stays open. The lookup uses AppGlobals.SaupCd, not CarSaupCD.
                var m = cn.QueryFirstOrDefault<(int? magam, string sysUpdate)>(
                    "SELECT magam_960, sys_update FROM WJ960 WHERE saup_960=@SP AND ymd_960=@Y",
                    new { SP = AppGlobals.SaupCd, Y = acymd });
                // Only magam 1 blocks the save, and the message includes the stored sys_update
                // text.
                if (m.magam.GetValueOrDefault(0) == 1)
                {
                    MessageBox.Show(this,
                        (m.sysUpdate ?? "").Trim() + " 시간 주문 마감되었습니다. 이후 등록이 불가합니다. 본사에 문의하세요.",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // A lookup failure is logged, and the method still returns true, so the save goes
                // ahead.
                ErrorLogger.Log("frmCAR1200.ExtraSaveGate", ex);
            }
            return true;
        }

        protected override void ReadCost(SqlConnection cn, SqlTransaction tx, string jpcd,
            ref decimal ibeaga, ref decimal boxCnt)
        {
            // The single-code path reuses the batch loader inside the same transaction. A code
            // missing from the result gets cost 0 and box count 1.
            var dict = LoadCostBatch(cn, tx, new List<string> { jpcd });
            if (dict.TryGetValue((jpcd ?? "").Trim(), out var t)) { ibeaga = t.Item1; boxCnt = t.Item2; }
            else { ibeaga = 0; boxCnt = 1; }
        }

        protected override Dictionary<string, (decimal, decimal)> LoadCostBatch(
            SqlConnection cn, SqlTransaction tx, List<string> jpcds)
        {
            // 원가 = 본사 DB(BonDatabase) WJ060 의 본사코드(LogCustCd) 낱개가 우선,
            //   없거나 0이면 WJ020 등급별 낱개가
            var res = new Dictionary<string, (decimal, decimal)>();
            // Null and empty codes are dropped, and the rest are trimmed and de-duplicated, so
            // Dapper's IN @J expansion gets each code once.
            var codes = jpcds.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()).Distinct().ToList();
            if (codes.Count == 0) return res;
            string gradeCol = DangbCol(AppGlobals.LogIBGoGb);
            var hqMap = new Dictionary<string, decimal>();
            // Doubling "]" keeps the database name inside the brackets of the three-part table
            // name.
            string db = (AppGlobals.BonDatabase ?? "").Trim().Replace("]", "]]");
            string hq = (AppGlobals.LogCustCd ?? "").Trim();
            if (db.Length > 0 && hq.Length > 0)
            {
                // Any failure in this lookup is logged and empties hqMap, so every code uses WJ020
                // costs instead of a partial set.
                try
                {
                    foreach (var r in cn.Query<(string jpcd_060, decimal? eaga_060)>(
                        $"SELECT jpcd_060, eaga_060 FROM [{db}].dbo.WJ060 WHERE saup_060=@S AND custcd_060=@C AND jpcd_060 IN @J",
                        new { S = AppGlobals.SaupCd, C = hq, J = codes }, tx))
                    {
                        var key = (r.jpcd_060 ?? "").Trim();
                        // If WJ060 returns duplicates, only the first row per code is kept. A null
                        // unit price is stored as 0, which later triggers the WJ020 fallback.
                        if (!hqMap.ContainsKey(key)) hqMap[key] = r.eaga_060 ?? 0;
                    }
                }
                catch (Exception ex) { ErrorLogger.Log("frmCAR1200.LoadCostBatch.bon", ex); hqMap.Clear(); }
            }
            // A failure here is logged, and the method returns whatever entries were added before
            // it.
            try
            {
                // Codes missing from WJ020 get no entry at all, even if WJ060 had a price, so
                // ReadCost falls back to 0 and 1 for them.
                foreach (var r in cn.Query<(string jpcd_020, decimal? e, decimal? cnt_020)>(
                    $"SELECT jpcd_020, {gradeCol}, cnt_020 FROM WJ020 WHERE jpcd_020 IN @J",
                    new { J = codes }, tx))
                {
                    var key = (r.jpcd_020 ?? "").Trim();
                    decimal ib;
                    // If WJ060 has a price of 0 or no row, and the grade column holds 1200, the
                    // cost is 1200. If WJ060 has 1100, the cost is 1100 whatever WJ020 holds.
                    if (!hqMap.TryGetValue(key, out ib) || ib == 0) ib = r.e ?? 0;
                    decimal bx = r.cnt_020 ?? 0;
                    // A null, zero or negative box count becomes 1, the same default ReadCost
                    // uses.
                    if (bx <= 0) bx = 1;
                    res[key] = (ib, bx);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR1200.LoadCostBatch", ex); }
            return res;
        }

        private static string DangbCol(string dangb)
        {
            string d = (dangb ?? "").Trim().ToUpper();
            // Same A to H rule as GradeOrH, so the column name is built only from these letters:
            // "b" gives eagab_020, and "X" gives eagah_020.
            if (d.Length != 1 || "ABCDEFGH".IndexOf(d, StringComparison.Ordinal) < 0) d = "H";
            return "eaga" + d.ToLower() + "_020";
        }
    }
}

/*
 * Fills the grid for the chosen date and purchase customer. ProSearch checks the inputs and runs
 * one aggregate query on a short-lived connection. It then recomputes supply amount and VAT per
 * row in C# and adds the formatted values in the fifteen column positions that SnapshotRows reads
 * back. The grid text, not the query result, is what DoConvert converts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    // ===== ProSearch =====
    //
    // 매입처가 공급하는 상품(custcd_020)의 해당 일자 출고(WJ120)를 품목별로 집계한다.
    //   eagah_020  → 낱개가  (단가)
    //   eaqty_120  → 낱개수  (수량)
    //   totqty_120 → 총수량
    //   vat_030    → 과세/면세 판정
    //
    // 조회 후 합계 기준으로 공급가·부가세를 재계산하여 그리드를 구성한다.
    //   vatgb(WJ030.vat_030) = "과세" → amt=round(hap/1.1), vat=hap-amt
    //                        그 외  → amt=hap (면세), vat=0
    public partial class frmDN1207
    {
        private void ProSearch()
        {
            string acymd = CurYmd();
            if (!IsYmd8(acymd))
            {
                MessageBox.Show("일자를 확인하세요.", Text);
                return;
            }
            string buyCustCd = CdText(cboBuyCd);
            string saleCustCd = CdText(cboSaleCd);
            // Both customers are required, even though only the purchase code filters the query.
            if (buyCustCd.Length == 0)
            {
                MessageBox.Show("매입처를 먼저 입력하세요.", Text);
                return;
            }
            if (saleCustCd.Length == 0)
            {
                MessageBox.Show("매출처를 먼저 입력하세요.", Text);
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before the query, so a failed search leaves an empty grid, and
                // DoConvert then refuses to run.
                dgv.Rows.Clear();

                // Lines are the WJ120 rows of the business unit and date whose product's WJ020
                // supplier is the purchase customer, leaving out products marked '시장사입'. The VAT
                // flag comes from WJ030 of the customer on each WJ120 row, so one product can
                // appear twice when sold to taxable and non-taxable customers. Rows also split by
                // unit price and 구분, and are ordered by product code, then unit.
                const string search_sql =
                    "SELECT jpcd, jpnm, unit, danwi, gubun, cnt, outdanwi, " +
                    "       boxqty, eaqty, totqty, eaga, " +
                    "       CASE WHEN vatgb='과세' THEN ROUND(hap/1.1,0) " +
                    "              ELSE hap END AS amt, " +
                    "       CASE WHEN vatgb='과세' THEN (hap - ROUND(hap/1.1,0)) " +
                    "              ELSE 0 END AS vat, " +
                    "       hap, vatgb " +
                    "  FROM (" +
                    "    SELECT jpcd, jpnm, unit, danwi, gubun, cnt, outdanwi, " +
                    "           SUM(boxqty) AS boxqty, SUM(eaqty) AS eaqty, SUM(totqty) AS totqty, eaga, " +
                    "           CAST(0 AS numeric(18,3)) AS amt, CAST(0 AS numeric(18,3)) AS vat, " +
                    "           SUM(hap) AS hap, vatgb " +
                    "      FROM (" +
                    "        SELECT jpcd_120 AS jpcd, jpnm_020 AS jpnm, " +
                    "               unit_020 AS unit, danwi_020 AS danwi, " +
                    "               gubun_120 AS gubun, " +
                    "               CASE WHEN cnt_020>0 THEN cnt_020 ELSE 1 END AS cnt, 'EA' AS outdanwi, " +
                    "               boxqty_120 AS boxqty, eaqty_120 AS eaqty, totqty_120 AS totqty, " +
                    "               eagah_020 AS eaga, 0 AS amt, 0 AS vat, " +
                    "               (eagah_020 * totqty_120) AS hap, vat_030 AS vatgb " +
                    "          FROM WJ120, WJ020, WJ030 " +
                    "         WHERE saup_120=@SAUP AND ymd_120 = @YMD " +
                    "           AND jpcd_120 = jpcd_020 " +
                    "           AND orgb_020 <> '시장사입' " +
                    "           AND custcd_120 = custcd_030 " +
                    "           AND custcd_020 = @BUYCD" +
                    "      ) aa " +
                    "      GROUP BY jpcd, jpnm, unit, danwi, gubun, cnt, outdanwi, eaga, vatgb" +
                    "  ) bb " +
                    "  ORDER BY 1, 4 ASC";

                List<ConvRow> rows;
                using (var cn = DbHelper.GetMainConnection())
                {
                    rows = cn.Query<ConvRow>(search_sql,
                        new { SAUP = AppGlobals.SaupCd, YMD = acymd, BUYCD = buyCustCd }).AsList();
                }

                foreach (var r in rows)
                {
                    // The SQL amt and vat columns are not used for the grid. For example, hap
                    // 11,000 on a taxable row gives supply 10,000 before rounding and VAT as the
                    // remainder.
                    decimal hap = QtyRule.Won(r.hap ?? 0m);
                    decimal amt = hap;
                    decimal vat = 0m;
                    if (SS(r.vatgb) == "과세")
                    {
                        amt = QtyRule.Won(hap / 1.1m);
                        vat = hap - amt;
                    }
                    // Cell order must match the column definitions and the indexes used by
                    // SnapshotRows. Zero numbers render blank through FmtN.
                    dgv.Rows.Add(
                        SS(r.jpcd), SS(r.jpnm), SS(r.unit), SS(r.danwi), SS(r.gubun),
                        FmtN(r.cnt), SS(r.outdanwi),
                        FmtN(r.boxqty), FmtN(r.eaqty), FmtN(r.totqty), FmtN(r.eaga),
                        WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                        SS(r.vatgb));
                }

                // YmdDash shows the date as yy-MM-dd. The status line is updated even when nothing
                // is found.
                lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}건  /  {YmdDash(acymd)}";
                if (rows.Count == 0)
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1207.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }
    }
}

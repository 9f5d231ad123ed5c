/*
 * Shows one day's CAR115 orders joined with WJ020 item data, optionally narrowed to one chasu,
 * with a subtotal row after each chasu and a grand total row. BuildFilters sets the date to today
 * and calls ProMaxNo, which fills the chasu combo from CAR1151 for the entered date. Enter in the
 * day box refreshes that list, and choosing or typing a chasu runs ProSearch. ProSearch relies on
 * the query's chasu-then-slip ordering, so a single pass can write a subtotal whenever the chasu
 * value changes. The _filling flag stops the combo's selection handler from searching while
 * ProMaxNo rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// SylaFen.frmCAR1151 — 주문현황(차량).
    /// 주문일자 + 차수(CAR1151 차수 목록) 기준, CAR115 자료를 차수/전표 순으로
    /// 표시하고 차수별 소계 + 전체 합계(BackColor 강조) + 자료수 회신.
    /// </summary>
    public class frmCAR1151 : CarReportBase
    {
        private readonly TextBox txtSTYY = new TextBox();
        private readonly TextBox txtSTMM = new TextBox();
        private readonly TextBox txtSTDD = new TextBox();
        private readonly Button btnStPick = new Button();
        private readonly ComboBox cboChaSu = new ComboBox();
        /// <summary>
        /// True only while ProMaxNo rewrites the combo items, so CboChaSu_SelectionChangeCommitted
        /// ignores the selection changes that rebuild causes.
        /// </summary>
        private bool _filling;

        /// <summary>
        /// Background for the per-chasu subtotal rows; TotBack below marks the single grand total
        /// row.
        /// </summary>
        private static readonly Color SubBack = Color.FromArgb(255, 250, 220);
        private static readonly Color TotBack = Color.FromArgb(232, 240, 252);

        public frmCAR1151()
            : base("frmCAR1151", "주문현황(차량)")
        {
        }

        /// <summary>
        /// Builds the date key used by both queries. Month and day are padded to two digits, then
        /// the whole string is left-padded with zeros, so a short or blank year still yields at
        /// least 8 characters.
        /// </summary>
        private string CurYmdStr =>
            (txtSTYY.Text.Trim() + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0'))
            .PadLeft(8, '0');

        /// <summary>
        /// Blank or non-numeric combo text gives 0, which ProSearch treats as all chasu and leaves
        /// the chasu filter off.
        /// </summary>
        private int CurChasu =>
            int.TryParse(cboChaSu.Text.Trim(), out var n) ? n : 0;

        // ---------- 조건 ----------
        protected override void BuildFilters(Panel p)
        {
            p.Height = 48;
            p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;

            // Today is the default date, so the ProMaxNo call at the end of this method lists
            // today's chasu values.
            txtSTYY.Text = DateTime.Today.ToString("yyyy");
            txtSTMM.Text = DateTime.Today.ToString("MM");
            txtSTDD.Text = DateTime.Today.ToString("dd");
            SaleReportHelper.PlaceDateInline(p, "주문일자", 2, 1, 23,
                txtSTYY, txtSTMM, txtSTDD, btnStPick);
            DateInputFormatter.Attach(txtSTYY, txtSTMM, txtSTDD);

            // DropDown style lets the user type a chasu that is not in the list; MaxLength caps
            // the entry at three characters.
            cboChaSu.DropDownStyle = ComboBoxStyle.DropDown;
            cboChaSu.MaxLength = 3;
            SaleReportHelper.PlaceComboInline(p, "차수", 156, 1, 23, cboChaSu, 80);
            txtSTDD.KeyDown += TxtSTDD_KeyDown;
            cboChaSu.SelectionChangeCommitted += CboChaSu_SelectionChangeCommitted;
            cboChaSu.KeyDown += CboChaSu_KeyDown;

            ProMaxNo();
        }

        // ---------- 컬럼 ----------
        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(
                CarFormHelper.ColTxt("차수", 50, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("전표", 50, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("코드", 100, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품명", 260, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("규격", 120, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("관리단위", 80, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("박스수", 80, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개수", 80, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개가", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("금액", 120, true, DataGridViewContentAlignment.MiddleRight));
        }

        protected override string BuildCondition()
        {
            string d = CurYmdStr;
            // Hyphens are inserted only when the key is exactly 8 characters long; otherwise the
            // raw key is shown as is.
            string cond = "주문일:" + (d.Length == 8
                ? d.Substring(0, 4) + "-" + d.Substring(4, 2) + "-" + d.Substring(6, 2) : d);
            if (cboChaSu.Text.Trim().Length > 0) cond += "  차수:" + cboChaSu.Text.Trim();
            return cond;
        }

        // ---------- 차수 MaxNo ----------
        private void ProMaxNo()
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // DISTINCT and GROUP BY both collapse duplicates, so each chasu appears once. The
                // decimal values are rendered with the "0" format below, so 3 shows as "3".
                List<decimal> chasu = cn.Query<decimal>(
                    "SELECT DISTINCT chasu_1151 FROM CAR1151 WHERE saup_1151 = @S AND ymd_1151 = @Y " +
                    "GROUP BY chasu_1151",
                    new { S = CarSaup, Y = CurYmdStr }).AsList();
                // The flag is cleared in finally, so a failure while filling cannot leave the
                // selection handler disabled.
                _filling = true;
                try
                {
                    cboChaSu.Items.Clear();
                    cboChaSu.Items.Add(""); // 전체(차수 미지정)
                    foreach (decimal v in chasu)
                        cboChaSu.Items.Add(v.ToString("0"));
                    // Clearing the text resets the filter to all chasu after every refresh, so a
                    // chasu chosen for one date is not carried over to another.
                    cboChaSu.Text = "";
                }
                finally { _filling = false; }
            }
            catch (Exception ex)
            {
                // On a query failure the error is logged and shown, and the combo keeps its
                // previous items.
                ErrorLogger.Log("frmCAR1151.ProMaxNo", ex);
                MessageBox.Show("차수 조회 오류: " + ex.Message, Text);
            }
        }

        private static string CarSaup => (AppGlobals.CarSaupCD ?? "").Trim();

        protected override void ProSearch()
        {
            try
            {
                // The grid and summary are cleared first, so an empty or failed search leaves no
                // stale rows behind.
                dgv.Rows.Clear();
                ClearSum();
                int chasu = CurChasu;
                string sql =
                    "SELECT chasu_115,junno_115,jpcd_115,jpnm_020,unit_020,danwi_115, "
                    + "boxga_115,eaga_115, boxqty_115,eaqty_115, hap_115 "
                    + "FROM CAR115,WJ020 "
                    + "WHERE saup_115  = @S AND ymd_115     = @Y AND jpcd_115    = jpcd_020";
                // CH is still passed as a parameter when the filter is left out; the SQL simply
                // does not reference it.
                if (chasu != 0) sql += " AND chasu_115   = @CH";
                // Ordering by chasu and then slip number keeps the rows of one chasu together,
                // which the subtotal logic below depends on. Without it, one chasu could produce
                // several subtotal rows.
                sql += " ORDER BY 1,2";

                using var cn = DbHelper.GetMainConnection();
                List<dynamic> rows = cn.Query(sql,
                    new { S = CarSaup, Y = CurYmdStr, CH = chasu }).AsList();

                if (rows.Count == 0)
                {
                    // With no rows, the chasu list is reloaded for the entered date, because the
                    // chosen chasu may not exist on that date.
                    ProMaxNo();
                    lblStatus.Text = "  조회 — 총 0건";
                    MessageBox.Show("조건에 해당하는 자료가 없습니다. 차수 확인하세요.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                decimal cB = 0, cE = 0, cH = 0;   // 차수 소계
                decimal allB = 0, allE = 0, allH = 0;   // 전체 합계
                // Null for the first row, so no subtotal is written before any data. After the
                // loop it holds the last chasu, and it cannot be null there because rows is not
                // empty.
                string lastChasu = null;

                foreach (dynamic r in rows)
                {
                    IDictionary<string, object> d = r;
                    string cs = S(d, "chasu_115");
                    // Control break: for rows with chasu 1, 1, 2, the third row first writes "1차
                    // 소계" with the sums of the first two rows and then resets the counters.
                    if (lastChasu != null && lastChasu != cs)
                    {
                        AddSub(lastChasu, cB, cE, cH);
                        cB = 0; cE = 0; cH = 0;
                    }
                    decimal box = Dec(d, "boxqty_115");
                    decimal ea = Dec(d, "eaqty_115");
                    decimal hap = Dec(d, "hap_115");
                    dgv.Rows.Add(cs, S(d, "junno_115"), S(d, "jpcd_115"),
                        S(d, "jpnm_020"), S(d, "unit_020"), S(d, "danwi_115"),
                        Fmt(box), Fmt(ea), Fmt(Dec(d, "eaga_115")), Fmt(hap));
                    // Each row adds to both the running chasu subtotal and the grand total.
                    cB += box; cE += ea; cH += hap;
                    allB += box; allE += ea; allH += hap;
                    lastChasu = cs;
                }
                // 마지막 차수 소계
                AddSub(lastChasu, cB, cE, cH);
                // 전체 합계
                AddSumRow(new object[]
                {
                    "", "", "", "합계", "", "", Fmt(allB), Fmt(allE), "", Fmt(allH)
                }, TotBack);

                // The count covers data rows only; subtotal and total rows are not included.
                lblStatus.Text = $"    ▷전체자료수:{rows.Count:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Tag + ".ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// The label goes in the item name column, and the unit price column stays blank because
        /// prices are not summed.
        /// </summary>
        private void AddSub(string chasu, decimal box, decimal ea, decimal hap)
        {
            AddSumRow(new object[]
            {
                "", "", "", chasu + "차 소계", "", "", Fmt(box), Fmt(ea), "", Fmt(hap)
            }, SubBack);
        }

        private static decimal Dec(IDictionary<string, object> d, string k)
        {
            // Missing keys, null and DBNull all count as 0, and so does text that does not parse
            // as a decimal.
            if (!d.TryGetValue(k, out object v) || v == null || v == DBNull.Value) return 0;
            return decimal.TryParse(v.ToString(), out decimal x) ? x : 0;
        }

        /// <summary>
        /// Zero prints as blank. Other values get thousands separators and up to two decimals, e.g.
        /// 1234.5 gives "1,234.5" and 1234 gives "1,234".
        /// </summary>
        private static string Fmt(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        private void TxtSTDD_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Handled and SuppressKeyPress keep the text box from processing the Enter key
            // further.
            e.Handled = true;
            e.SuppressKeyPress = true;
            // Reloads the chasu list for the date just finished, then moves focus to the combo so
            // the user can pick one.
            ProMaxNo();
            cboChaSu.Focus();
        }

        private void CboChaSu_SelectionChangeCommitted(object s, EventArgs e)
        {
            if (_filling) return; // 목록 채움에 의한 변경 차단
            BeginInvoke((Action)ProSearch); // 콤보 드롭다운이 닫힌 뒤 조회
        }

        private void CboChaSu_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            if (cboChaSu.DroppedDown) cboChaSu.DroppedDown = false; // 드롭다운 먼저 닫기
            // The search runs at once on Enter, using whatever chasu text is typed or selected.
            ProSearch();
        }
    }
}

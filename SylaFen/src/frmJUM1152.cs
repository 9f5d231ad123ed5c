/*
 * Builds a daily order matrix for one purchase supplier and date: ProSet rebuilds both grids with
 * one column per active product of that supplier and one row per customer with sales that day,
 * then ProSearch fills each cell with that customer's sales quantity and derives a four-row
 * summary per product. The lists _jpCd and _ctCd hold product and customer codes in the same order
 * as the grid columns and rows, so ProSet must run before any cell is written. The close and
 * release buttons write a flag per date to WJ960, and the window bounds are kept in the current
 * user's registry.
 */
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    // frmJUM1152 — 일일식품주문
    //   거래처별 + 상품별 + 주문량 매트릭스 — ORGB = 일일식품 고정
    //   데이터: WJ120(매출) → WJ030(거래처) → WJ020(상품; ORGB=일일식품), WJ115(주문·재고)
    //   마감: WJ960
    public partial class frmJUM1152 : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJUM1152";
        private const string ORGB     = "일일식품";
        private bool _formShown;

        // ===== HAP 행 인덱스 =====
        private const int HAP_SO   = 0; // 소요량
        /// <summary>
        /// Row indexes into dgvHap; ProSet adds rows 0 through HAP_DANG, so these constants must
        /// stay contiguous and HAP_DANG must remain the largest.
        /// </summary>
        private const int HAP_HUN  = 1; // 현재고
        private const int HAP_OR   = 2; // 주문량
        /// <summary>
        /// For example, 10 in stock plus 5 ordered against 12 required gives 3.
        /// </summary>
        private const int HAP_DANG = 3; // 여유량 (= 현재고 + 주문량 − 소요량)

        // ===== COLUMN MAP =====
        private readonly List<string> _jpCd = new(), _jpNm = new(), _ctCd = new();

        // ===== Ctor =====
        public frmJUM1152()
        {
            // The generated InitializeComponent is empty here, so InitializeComponent_Impl is what
            // actually creates and lays out the controls, and it must run before the event hookups
            // touch them.
            InitializeComponent();
            InitializeComponent_Impl();
            Load          += Form_Load;
            Shown         += Form_Shown;
            FormClosed    += Form_FormClosed;
            Resize        += Form_Resize;
        }

        // ===== EVENTS =====
        private void Form_Load(object sender, EventArgs e)
        {
            // RestoreSettings calls SetBounds, which raises Resize; the _formShown flag stays
            // false until Shown, so that resize does not write the bounds straight back.
            RestoreSettings();
            var d = DateTime.Now;
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on, every resize saves the window bounds.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports bounds that should not be restored next time, so they are
            // not saved.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMJUM1152");
        }

        private void Form_Resize(object sender, EventArgs e)
        { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled at form level so Esc and F6 work whichever control has focus; returning true
            // stops further key processing.
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6)     { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ===== DATE / CUST KEY =====
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus from year to month to day and then to the customer box.
            // SuppressKeyPress keeps the key from reaching the text box.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            if      (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            else                      { txtCUST.Focus(); txtCUST.SelectAll(); }
        }

        private void txtCUST_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:  e.SuppressKeyPress = true; DoCustSearch(); break;
                case Keys.F1:      e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            }
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string kw = (txtCUST.Text ?? "").Trim();
            // An empty keyword does not open the search; focus simply returns to the input.
            if (kw.Length == 0) { txtCUST.Focus(); return; }
            try
            {
                var r = CustSearchHelper.Search(kw, "매입처", "중단", this);
                // A null result leaves code, name and phone unchanged.
                if (r == null) return;
                txtCODE.Text = r.CustCd;
                txtCUST.Text = r.Sangho;
                using var conn = SylaFen.DbHelper.GetMainConnection();
                // The phone is the two parts joined by a hyphen; no matching row yields an empty
                // string.
                txtTelNo.Text = conn.ExecuteScalar<string>(
                    "SELECT (telno1_030 + '-' + telno2_030) FROM WJ030 WHERE custcd_030=@C",
                    new { C = r.CustCd }) ?? "";
                // Picking a supplier refreshes the matrix immediately, as ProSearch reads txtCODE,
                // not txtCUST.
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmJUM1152.DoCustSearch", ex); }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        // ===== 조회 =====
        private void ProSearch()
        {
            string ymd = Combine();
            string cust = (txtCODE.Text ?? "").Trim();
            // The date parts are padded and must form a valid yyyyMMdd date, so month "3" becomes
            // "03".
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("작성일을 확인하세요.", Text);
                return;
            }
            if (cust.Length == 0)
            {
                MessageBox.Show("매입처를 입력하세요.", Text);
                txtCUST.Focus();
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                ProSet(ymd, cust);

                // With no products, ProSet added no summary rows, so returning here avoids
                // indexing empty dgvHap rows.
                if (_jpCd.Count == 0)
                {
                    lblStatus.Text = "  조회 — 해당 상품이 없습니다.";
                    return;
                }

                using var conn = SylaFen.DbHelper.GetMainConnection();

                // ── 거래처별 상품 매트릭스 ───────────────────────────
                const string SQL_QTY =
                    "SELECT SUM(boxqty_120 * cnt_120 + eaqty_120) " +
                    " FROM WJ120 WHERE ymd_120=@Y AND custcd_120=@C " +
                    "   AND jpcd_120=@J AND gubun_120='매출'";

                // One query per customer and product pair, so a 20×30 matrix runs 600 queries.
                // Cell columns start at 1 because column 0 holds the customer name, hence _jpCd[c
                // - 1].
                for (int r = 0; r < _ctCd.Count; r++)
                {
                    string ctCd = _ctCd[r];
                    for (int c = 1; c <= _jpCd.Count; c++)
                    {
                        // A quantity is boxes times units per box plus loose units; a null SUM (no
                        // rows) becomes 0 and is shown blank.
                        decimal v = conn.ExecuteScalar<decimal?>(SQL_QTY,
                            new { Y = ymd, C = ctCd, J = _jpCd[c - 1] }) ?? 0m;
                        dgvView.Rows[r].Cells[c].Value = v != 0 ? FmtN(v) : "";
                    }
                }

                // ── HAP — 소요/현재/주문/여유 ─────────────────────
                const string SQL_ORDER =
                    "SELECT (orbox_115 + orea_115) AS orea, (hunbox_115 + hunea_115) AS hunea " +
                    " FROM WJ115 WHERE saup_115=@SP AND ymd_115=@Y " +
                    "   AND custcd_115=@C AND jpcd_115=@J AND junno_115=@N";

                for (int c = 1; c <= _jpCd.Count; c++)
                {
                    string jpCd = _jpCd[c - 1];
                    // Required amount is the column total of what dgvView currently shows, so it
                    // depends on the loop above having filled every row first.
                    decimal so   = ColSum(c);  // 세로 합계 = 소요량
                    decimal hunE = 0, orE = 0;

                    // Stock and order come from WJ115 for the selected supplier, not per customer,
                    // with the document number fixed at 1; if no row exists both stay 0.
                    var dr = conn.QueryFirstOrDefault(SQL_ORDER,
                        new { SP = AppGlobals.SaupCd, Y = ymd, C = cust,
                              J = jpCd, N = 1 });

                    if (dr is not null)
                    {
                        // Dapper returns the untyped row as a dictionary keyed by the SQL aliases
                        // orea and hunea.
                        var d = (IDictionary<string, object>)dr;
                        orE  = ToDec(d["orea"]);
                        hunE = ToDec(d["hunea"]);
                    }

                    dgvHap.Rows[HAP_SO].Cells[c].Value   = FmtN(so);
                    dgvHap.Rows[HAP_HUN].Cells[c].Value  = FmtN(hunE);
                    dgvHap.Rows[HAP_OR].Cells[c].Value   = FmtN(orE);
                    dgvHap.Rows[HAP_DANG].Cells[c].Value = FmtN(hunE + orE - so);
                }

                lblStatus.Text = $"  조회 완료 — 거래처 {_ctCd.Count}  /  상품 {_jpCd.Count}  /  {ymd}";
            }
            catch (Exception ex)
            {
                // Errors are both logged and shown; the finally block still restores the cursor on
                // every path, including the early return.
                ErrorLogger.Log("frmJUM1152.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>col 1..N 세로 합계 (excluding new row).</summary>
        private decimal ColSum(int col)
        {
            // Cells hold formatted text, so each value is parsed back: "1,234" adds 1234 and a
            // blank cell adds 0.
            decimal total = 0;
            foreach (DataGridViewRow r in dgvView.Rows)
                if (!r.IsNewRow) total += ParseN(Conversions.ToString(r.Cells[col].Value));
            return total;
        }

        private void ProSet(string ymd, string cust)
        {
            // Clears both code lists and both grids, then removes every column after index 0,
            // keeping the frozen name column in dgvView and the hidden placeholder in dgvHap.
            _jpCd.Clear(); _jpNm.Clear(); _ctCd.Clear();
            dgvView.Rows.Clear(); dgvHap.Rows.Clear();
            while (dgvView.Columns.Count > 1) dgvView.Columns.RemoveAt(dgvView.Columns.Count - 1);
            while (dgvHap.Columns.Count > 1)  dgvHap.Columns.RemoveAt(dgvHap.Columns.Count - 1);

            using (var conn = SylaFen.DbHelper.GetMainConnection())
            {
                // Each product adds one code, one name and a matching column to both grids, so
                // column index c in either grid maps to _jpCd[c - 1].
                foreach (var r in conn.Query<(string JpCd, string CarName)>(
                    "SELECT jpcd_020, carname_020 FROM WJ020 " +
                    " WHERE orgb_020=@O AND custcd_020=@C " +
                    "   AND seq_020>0 AND stop_020<>'중단' " +
                    " ORDER BY seq_020, carname_020 ASC",
                    new { O = ORGB, C = cust }))
                {
                    _jpCd.Add(SS(r.JpCd));
                    _jpNm.Add(SS(r.CarName));
                    dgvView.Columns.Add(NewMxCol(SS(r.CarName)));
                    dgvHap.Columns.Add(NewMxCol(SS(r.CarName)));
                }

                // Customers are those with WJ120 rows on the date for any of this supplier's
                // active products; DISTINCT keeps one row per code and name pair, ordered by name.
                foreach (var r in conn.Query<(string CustCd, string Sangho)>(
                    "SELECT DISTINCT custcd_120, sangho_030 " +
                    " FROM WJ120, WJ030, WJ020 " +
                    " WHERE ymd_120=@Y AND custcd_120=custcd_030 AND jpcd_120=jpcd_020 " +
                    "   AND custcd_020=@C AND orgb_020=@O " +
                    "   AND seq_020>0 AND stop_020<>'중단' " +
                    " ORDER BY sangho_030 ASC",
                    new { Y = ymd, C = cust, O = ORGB }))
                {
                    _ctCd.Add(SS(r.CustCd));
                    int idx = dgvView.Rows.Add();
                    dgvView.Rows[idx].Cells[0].Value = SS(r.Sangho);
                }
            }

            // Summary rows are only created when there is at least one product column to show.
            if (_jpCd.Count > 0)
            {
                for (int i = 0; i <= HAP_DANG; i++) dgvHap.Rows.Add();
                dgvHap.Rows[HAP_SO].HeaderCell.Value   = "소요량";
                dgvHap.Rows[HAP_HUN].HeaderCell.Value  = "현재고";
                dgvHap.Rows[HAP_OR].HeaderCell.Value   = "주문량";
                dgvHap.Rows[HAP_DANG].HeaderCell.Value = "여유분";
            }
        }

        // ===== SAVE — 주문마감 =====
        private void btnMaGam_Click(object sender, EventArgs e)
        {
            string ymd = Combine();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("작성일을 확인하세요.", Text);
                return;
            }

            try
            {
                // Flag 1 marks the date closed; SaveMaGam rethrows after logging, so on failure
                // the success message is skipped and the error is logged a second time here.
                SaveMaGam(ymd, 1);
                MessageBox.Show("정상적으로 마감 되었습니다.", Text);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJUM1152.btnMaGam", ex); }
        }

        // ===== SAVE — 마감해제 =====
        private void btnMaGamUn_Click(object sender, EventArgs e)
        {
            string ymd = Combine();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("작성일을 확인하세요.", Text);
                return;
            }

            try
            {
                // Flag 0 reopens the date using the same write path as closing.
                SaveMaGam(ymd, 0);
                MessageBox.Show("정상적으로 해제 되었습니다.", Text);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJUM1152.btnMaGamUn", ex); }
        }

        private void SaveMaGam(string ymd, int flag)
        {
            try
            {
                using var conn = SylaFen.DbHelper.GetMainConnection();
                // Update first; if no row exists for this site and date, the insert below creates
                // it, so exactly one call decides the stored flag.
                int n = conn.Execute(
                    "UPDATE WJ960 SET magam_960=@F, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                    " WHERE saup_960=@SP AND ymd_960=@Y",
                    new { F = flag, U = AppGlobals.EmpCd, SP = AppGlobals.SaupCd, Y = ymd });
                if (n <= 0)
                {
                    conn.Execute(
                        "INSERT INTO WJ960 (saup_960,ymd_960,magam_960,sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@SP,@Y,@F,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                        new { SP = AppGlobals.SaupCd, Y = ymd, F = flag, U = AppGlobals.EmpCd });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJUM1152.SaveMaGam", ex); throw; }
        }

        // ===== BUTTONS =====
        private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ===== HELPERS =====
        private string Combine()
            => txtYY.Text.Trim().PadLeft(4, '0') +
               txtMM.Text.Trim().PadLeft(2, '0') +
               txtDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Null becomes empty, and surrounding spaces from fixed-width database columns are
        /// removed.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();

        private static bool IsYmd8(string s)
            => DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows as blank; other values get thousands separators and at most two decimals, so
        /// 1234.5 becomes "1,234.5".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        private static decimal ParseN(string s)
            => decimal.TryParse((s ?? "").Replace(",", "").Trim(), out var v) ? v : 0m;

        private static decimal ToDec(object? o)
        {
            // Null and DBNull both count as 0, as does any text that does not parse.
            if (o == null || o == DBNull.Value) return 0m;
            return decimal.TryParse(o.ToString(), out var v) ? v : 0m;
        }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it, so the first save works without an
                // existing entry.
                using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk is null) return;
                rk.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk is null) return;
                // Missing values fall back to 20, 20, 1320 and 760, and width and height are
                // raised to at least MinimumSize; any registry or conversion failure keeps the
                // designer size.
                SetBounds(
                    Conversions.ToInteger(rk.GetValue("FORM_LEFT",   20)),
                    Conversions.ToInteger(rk.GetValue("FORM_TOP",    20)),
                    Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1320)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT",  760)), MinimumSize.Height));
            }
            catch { }
        }
    }
}

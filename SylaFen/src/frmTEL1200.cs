/*
 * Shows one delivery slip for a chosen date and slip number. Entering a date refills the
 * slip-number combo from TELORD140. Picking a number loads that slip's header into the customer
 * boxes and its item lines from TELORD120 joined to WJ020 into a read-only grid, ending with a
 * bold total row. Loading a customer, either from a slip or from a name search (which also reads
 * phone, address and memo from WJ030), recomputes four balance amounts from WJ320, WJ120 and
 * WJ140. The grid feeds print and Excel export, and the window bounds persist in the current
 * user's registry; _loadingJunNo stops the combo rebuild from triggering a search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    [DesignerGenerated]
    public class frmTEL1200 : Form
    {
        /// <summary>
        /// Key under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads; it holds
        /// only the four bounds values.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTEL1200";
        /// <summary>
        /// Set once Form_Shown runs, so Form_Resize ignores the resizes caused by construction and
        /// by RestoreSettings' SetBounds during Load.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// True only while ProMaxNo clears and refills cboJunNo, including its final SelectedIndex
        /// assignment, so that rebuild never runs ProSearch.
        /// </summary>
        private bool _loadingJunNo;

        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private Button btnDatePick;
        private ComboBox cboJunNo;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private TextBox txtTelNo1;
        private TextBox txtTelNo2;
        private TextBox txtAddr;
        private TextBox txtMemo;
        private TextBox txtJunMisu;
        private TextBox txtSlAmt;
        private TextBox txtIbAmt;
        private TextBox txtHunMisu;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmTEL1200()
        {
            InitializeComponent();
            // Creates every control and wires its events; the handlers below all dereference those
            // fields, so this must run before any event can fire.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ── 폼 이벤트 ──
        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored first, then the date boxes get today's date and the header is
            // blanked. The slip combo stays empty until ProMaxNo runs from Enter in the day box,
            // the date picker or a customer pick.
            RestoreSettings();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From this point each resize writes the bounds.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Minimized bounds are not stored, so the next open doesn't restore a collapsed
            // window; the tab key matches the Tag set in InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMTEL1200");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Saves on every resize after the form is shown, except while minimized.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Returning true consumes the key, so F6, F9, F10 and Escape reach neither the focused
        /// control nor its KeyDown handler; Escape closes the form even mid-edit.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:  ProSearch();     return true;
                case Keys.F9:  DoPrint();       return true;
                case Keys.F10: DoExcel();       return true;
                case Keys.Escape: Close();      return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ── 초기화 ──
        private void InitDefaults()
        {
            // Each part carries leading zeros, so month 3 and day 5 become "03" and "05".
            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            txtDD.Text = today.ToString("dd");
            ClearHeader();
        }

        // ── 날짜 입력 ──
        private void date_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter steps YY to MM to DD. Enter in DD rebuilds the slip list for the typed date
            // and moves to the combo; other keys pass through untouched.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var fields = new[] { txtYY, txtMM, txtDD };
            // IndexOf gives -1 for a sender outside the array, which falls to the else branch like
            // the last box.
            int i = Array.IndexOf(fields, sender);
            if (i >= 0 && i < fields.Length - 1)
            {
                fields[i + 1].Focus();
                fields[i + 1].SelectAll();
            }
            else
            {
                ProMaxNo();
                cboJunNo.Focus();
            }
        }

        private void txt_Enter(object? sender, EventArgs e)
        {
            // BeginInvoke queues SelectAll until the current focus handling finishes, so a mouse
            // click that gave focus doesn't replace the selection with a caret.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void btnDatePick_Click(object? sender, EventArgs e)
        {
            // Whatever date the three boxes hold after the picker closes, the slip list is rebuilt
            // for it.
            SaleReportHelper.ShowDatePicker(btnDatePick, txtYY, txtMM, txtDD);
            ProMaxNo();
        }

        // ── 전표번호 콤보 ──
        private void cboJunNo_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // A user pick runs the search at once. Choosing the blank first item makes JunNoVal
            // return 0, so ProSearch only shows its "select a slip" message.
            if (_loadingJunNo) return;
            ProSearch();
        }

        private void cboJunNo_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter re-runs the search for the current number even when the selection hasn't
            // changed.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        // ── 매출처 검색 ──
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both open the search; F1 is also marked Handled so no other key
            // processing acts on it.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Clearing the name also clears the read-only code box. Typing a different name leaves
            // the old code until a search replaces it.
            if (txtCustNm.Text.Trim().Length == 0)
                txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // A blank name returns focus without querying.
            string searchText = (txtCustNm.Text ?? "").Trim();
            if (searchText.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                // A null result leaves every field as it was.
                var result = CustSearchHelper.Search(
                    searchText,
                    "매출처",
                    "",
                    this);
                if (result is null) return;

                txtCustCd.Text = result.CustCd;
                txtCustNm.Text = result.Sangho;
                // After a pick, the code and trading name fill the boxes, WJ030 details and the
                // balance amounts load, and the slip list is rebuilt for the current date.
                LoadCustInfo(result.CustCd);
                ProMaxNo();
            }
            catch (Exception ex) { ErrorLogger.Log("frmTEL1200.DoCustSearch", ex); }
        }

        // ── 거래처 상세 ──
        private void LoadCustInfo(string custCd)
        {
            // A null or blank code blanks the whole header, amounts included, and stops there.
            custCd = (custCd ?? "").Trim();
            if (custCd.Length == 0) { ClearHeader(); return; }

            try
            {
                using var conn = DbHelper.GetMainConnection();
                // With no matching row, Dapper returns the default tuple: all four fields are null
                // and SS turns them into empty strings. The lookup is restricted to
                // AppGlobals.SaupCd.
                var r = conn.QueryFirstOrDefault<(string? t1, string? t2, string? ad, string? me)>(
                    "SELECT telno1_030, telno2_030, addr12_030, memo_030 " +
                    "FROM WJ030 WHERE custcd_030=@C AND saup_030=@S",
                    new { C = custCd, S = AppGlobals.SaupCd });

                txtTelNo1.Text = SS(r.t1); txtTelNo2.Text = SS(r.t2);
                txtAddr.Text   = SS(r.ad); txtMemo.Text   = SS(r.me);
            }
            catch (Exception ex) { ErrorLogger.Log("frmTEL1200.LoadCustInfo", ex); }

            // Runs even when the lookup failed and was logged, so the amounts follow the code and
            // the date currently in the boxes.
            UpdateCustView(AcYmd(), custCd);
        }

        // ── 조회 ──
        private void ProSearch()
        {
            // The date is checked before the slip number. Both early exits happen before the try,
            // so the cursor and grid are left untouched.
            string ymd  = AcYmd();
            if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", Text); return; }

            long junno = JunNoVal();
            if (junno <= 0) { MessageBox.Show("전표번호를 선택하세요.", Text); return; }

            try
            {
                Cursor = Cursors.WaitCursor;
                // Rows are cleared before any query, so a failure leaves an empty or partly filled
                // grid. The finally block restores layout and cursor on every path through the
                // try.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                string custCd = "";

                using var conn = DbHelper.GetMainConnection();

                // 헤더
                var h = conn.QueryFirstOrDefault<(string? c, string? n, string? t1, string? t2, string? ad, string? me)>(
                    "SELECT custcd_140, name_140, telno1_140, telno2_140, addr_140, memo_140 " +
                    "FROM TELORD140 WHERE ymd_140=@Y AND junno_140=@J",
                    new { Y = ymd, J = junno });

                // The header is keyed by date and slip number only. With no TELORD140 row, every
                // tuple field is null: the boxes blank out, custCd is empty, the item query
                // filters on an empty customer code and UpdateCustView clears the amounts.
                custCd           = SS(h.c);
                txtCustCd.Text   = custCd;
                txtCustNm.Text   = SS(h.n);
                txtTelNo1.Text   = SS(h.t1);
                txtTelNo2.Text   = SS(h.t2);
                txtAddr.Text     = SS(h.ad);
                txtMemo.Text     = SS(h.me);

                // 품목
                const string vbSql =
                    "SELECT t.jpcd_120, j.eabarcode_020, t.jpnm_120, j.unit_020, j.danwi_020, t.gubun_120, " +
                    "CASE WHEN t.boxqty_120 <> 0 THEN 'BOX' ELSE 'EA' END AS danwi_120, " +
                    "CASE WHEN t.boxqty_120 <> 0 THEN t.boxqty_120 ELSE t.eaqty_120 END AS eaqty_120, " +
                    "CASE WHEN t.boxqty_120 <> 0 THEN t.slboxga_120 ELSE t.sleaga_120 END AS sleaga_120, " +
                    "t.hap_120 " +
                    "FROM TELORD120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
                    "WHERE t.ymd_120=@Y AND t.custcd_120=@C AND t.junno_120=@J " +
                    "ORDER BY t.seq_120 ASC";

                // Per line, a nonzero boxqty_120 selects unit BOX with the box quantity and box
                // price; otherwise unit EA with the each quantity and price. For example, boxqty 3
                // shows BOX, 3 and slboxga_120. The inner join drops lines without a WJ020 item.
                // Aliases reuse the _120 names so Dapper maps them onto DeliveryLine.
                var items = conn.Query<DeliveryLine>(vbSql, new
                {
                    S = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno
                }).ToList();

                decimal hap = 0;
                foreach (var item in items)
                {
                    // The barcode column falls back to the item code when the item has no barcode.
                    string jpbar = SS(item.eabarcode_020);
                    if (jpbar.Length == 0) jpbar = SS(item.jpcd_120);
                    // A null line amount adds 0 to the total; FmtN shows both null and zero as
                    // blank cells.
                    decimal rowHap = item.hap_120 ?? 0;
                    dgv.Rows.Add(
                        jpbar,
                        SS(item.jpcd_120),
                        SS(item.jpnm_120),
                        SS(item.unit_020),
                        SS(item.danwi_120),
                        SS(item.gubun_120),
                        FmtN(item.eaqty_120),
                        FmtN(item.sleaga_120),
                        FmtN(item.hap_120));
                    hap += rowHap;
                }

                // The total row is added only when lines exist, so an empty result leaves zero
                // rows and DoPrint/DoExcel refuse to run.
                if (items.Count > 0)
                    AddSumRow(hap);

                // Counts and total are formatted with thousands separators, e.g. 12 lines
                // totalling 1234500 show "12건" and "1,234,500".
                lblStatus.Text = $"  조회 완료 — {items.Count:#,##0}건  /  {ymd}  전표 {junno}  합계 {hap:#,##0}";

                if (items.Count == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Amounts use the slip's own customer code, not whatever was in the name box
                // before the search.
                UpdateCustView(ymd, custCd);
            }
            catch (Exception ex)
            {
                // Logged and shown. The cursor and layout are still reset by the finally block.
                ErrorLogger.Log("frmTEL1200.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void AddSumRow(decimal hap)
        {
            // Nine values match the nine columns: the label goes in the name column and the total
            // in the amount column. The row's DefaultCellStyle outranks the alternating-row style,
            // so the tint shows on odd and even positions alike.
            int ri      = dgv.Rows.Add("", "", "합계", "", "", "", "", "", FmtN(hap));
            var style   = dgv.Rows[ri].DefaultCellStyle;
            style.BackColor = Color.FromArgb(255, 245, 220);
            style.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            style.ForeColor = Color.Black;
        }

        private void ProMaxNo()
        {
            // An invalid date leaves the combo and the flag untouched.
            string ymd = AcYmd();
            if (!IsYmd8(ymd)) return;

            _loadingJunNo = true;
            // Remembers the current number so it can be reselected if it still exists for the new
            // date.
            string prev = (cboJunNo.Text ?? "").Trim();
            cboJunNo.Items.Clear();
            // The blank first entry is the fallback selection; JunNoVal reads it as 0.
            cboJunNo.Items.Add("");

            try
            {
                using var conn = DbHelper.GetMainConnection();
                // GROUP BY yields each number once, highest first. Values are read as decimal and
                // rounded to long text, e.g. 15.0 becomes "15", so JunNoVal's long.TryParse
                // accepts them.
                decimal[] vals = conn.Query<decimal>(
                    "SELECT junno_140 FROM TELORD140 WHERE ymd_140=@Y GROUP BY junno_140 ORDER BY junno_140 DESC",
                    new { Y = ymd }).ToArray();
                foreach (decimal v in vals)
                    cboJunNo.Items.Add(((long)Math.Round(v)).ToString());
            }
            catch (Exception ex)
            {
                // On failure, only the blank entry remains.
                ErrorLogger.Log("frmTEL1200.ProMaxNo", ex);
            }

            // If the old number, e.g. "15", exists for the new date, it is reselected; otherwise
            // the blank entry is chosen. Both happen under the flag, so neither searches.
            int idx = cboJunNo.Items.IndexOf(prev);
            cboJunNo.SelectedIndex = idx >= 0 ? idx : 0;
            _loadingJunNo = false;
        }

        private void UpdateCustView(string ymd, string custCd)
        {
            custCd = (custCd ?? "").Trim();
            // Without a code or a valid 8-digit date, the four amount boxes are blanked and no
            // query runs.
            if (custCd.Length == 0 || !IsYmd8(ymd))
            {
                txtJunMisu.Text = ""; txtSlAmt.Text = ""; txtIbAmt.Text = ""; txtHunMisu.Text = "";
                return;
            }

            decimal junmisu = 0, slAmt = 0, ibAmt = 0, dch = 0;

            try
            {
                using var conn = DbHelper.GetMainConnection();

                // Balance carried in: WJ320 rows for this customer and business unit in the same
                // month (first six characters) strictly before the date, as slhap plus slbphap
                // minus cash, card, bank, bill and halin. For the 15th, that covers the 1st to the
                // 14th. No rows yields null, which becomes 0; ymd[..6] is safe because IsYmd8
                // passed.
                junmisu = conn.ExecuteScalar<decimal?>(
                    "SELECT SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) " +
                    "FROM WJ320 WHERE ymd_320 LIKE @YM + '%' AND ymd_320 < @Y AND custcd_320=@C AND saup_320=@S " +
                    "GROUP BY custcd_320",
                    new { YM = ymd[..6], Y = ymd, C = custCd, S = AppGlobals.SaupCd }) ?? 0;

                // That day's sales total for the customer from WJ120.
                slAmt = conn.ExecuteScalar<decimal?>(
                    "SELECT SUM(hap_120) FROM WJ120 WHERE ymd_120=@Y AND custcd_120=@C",
                    new { Y = ymd, C = custCd }) ?? 0;

                // That day's collections from WJ140.
                ibAmt = conn.ExecuteScalar<decimal?>(
                    "SELECT SUM(kum_140) FROM WJ140 WHERE ymd_140=@Y AND custcd_140=@C",
                    new { Y = ymd, C = custCd }) ?? 0;

                // That day's halin_140 from the same WJ140 rows, subtracted separately below.
                dch = conn.ExecuteScalar<decimal?>(
                    "SELECT SUM(halin_140) FROM WJ140 WHERE ymd_140=@Y AND custcd_140=@C",
                    new { Y = ymd, C = custCd }) ?? 0;
            }
            catch (Exception ex)
            {
                // If a query fails, the values fetched before it stay and the rest remain 0, and
                // the boxes are still filled.
                ErrorLogger.Log("frmTEL1200.UpdateCustView", ex);
            }

            // Carried 100,000 plus sales 50,000 minus collected 30,000 minus halin 5,000 gives
            // 115,000. A zero result displays blank through FmtN.
            decimal hunmisu = junmisu + slAmt - ibAmt - dch;
            txtJunMisu.Text = FmtN(junmisu);
            txtSlAmt.Text   = FmtN(slAmt);
            txtIbAmt.Text   = FmtN(ibAmt);
            txtHunMisu.Text = FmtN(hunmisu);
        }

        private void ClearHeader()
        {
            // Blanks all ten header and amount boxes; the grid and the slip combo are left as they
            // are.
            txtCustCd.Text = ""; txtCustNm.Text = "";
            txtTelNo1.Text = ""; txtTelNo2.Text = "";
            txtAddr.Text   = ""; txtMemo.Text   = "";
            txtJunMisu.Text = ""; txtSlAmt.Text = "";
            txtIbAmt.Text   = ""; txtHunMisu.Text = "";
        }

        // ── 출력 / 엑셀 ──
        private void btnSearch_Click(object? sender, EventArgs e)   => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e)    => DoPrint();
        private void btnExcel_Click(object? sender, EventArgs e)    => DoExcel();
        /// <summary>
        /// The dialog is owned by AppGlobals; nothing here reads its result.
        /// </summary>
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e)    => Close();

        private void DoPrint()
        {
            // Rows.Count includes the total row, so it is zero only when the last search returned
            // no lines or failed before adding any.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "배송전표", BuildCond());
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The export title is the form title plus the padded date and slip number, e.g. "-15"
            // for slip 15.
            GridReportHelper.ExcelExport(this, dgv, $"배송전표 {AcYmd()}-{JunNoVal()}", BuildCond(), "");
        }

        /// <summary>
        /// The date appears as typed in the three boxes, not padded. An empty name prints as "전체".
        /// Parts are joined with three spaces and wrapped in brackets.
        /// </summary>
        private string BuildCond()
        {
            var parts = new List<string>();
            parts.Add($"일자 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            parts.Add($"전표 : {JunNoVal()}");
            string custNm = (txtCustNm.Text ?? "").Trim();
            parts.Add(custNm.Length > 0 ? "매출처 : " + custNm : "매출처 : 전체");
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ── 유틸 ──
        private string AcYmd()  => (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        /// <summary>
        /// A blank or non-numeric combo text gives 0, which ProSearch treats as "no slip selected".
        /// </summary>
        private long JunNoVal() => long.TryParse((cboJunNo.Text ?? "").Trim(), out long v) ? v : 0L;

        /// <summary>
        /// Null becomes "", and everything else is trimmed.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Checks AcYmd's output, which pads month and day to two digits and the whole string to
        /// eight. The exact yyyyMMdd parse rejects other lengths, non-digits, month 13 or day 31 in
        /// a 30-day month.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Thousands separators with up to two decimals: 1234.5 shows "1,234.5" and 1234 shows
        /// "1,234". Null and zero show blank.
        /// </summary>
        private static string FmtN(decimal? v) =>
            (v == null || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");

        // ── 폼 설정 저장/복원 ──
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. All four values are DWORDs, and any
                // registry error is swallowed so resizing and closing never fail because of it.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // If the key was never written, OpenSubKey returns null and the designer size of
                // 1180x720 stays. A missing single value falls back to its default below.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1180));
                int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT",  720));
                int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT",    50));
                int t = Conversions.ToInteger(rk.GetValue("FORM_TOP",     50));
                // Width and height are raised to MinimumSize, so a stored width of 800 opens at
                // 1000. The position is applied as stored.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose runs in the finally block even if disposing components throws.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
        }

        // ─────────────────────────────────────────────────────────────
        // 폼 초기화
        // ─────────────────────────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Every control is created first, because the event wiring and styling below
            // dereference them.
            tsMain        = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            pnlSearch     = new Panel();
            txtYY         = new TextBox();
            txtMM         = new TextBox();
            txtDD         = new TextBox();
            btnDatePick   = new Button();
            cboJunNo      = new ComboBox();
            txtCustNm     = new TextBox();
            txtCustCd     = new TextBox();
            btnPickCust   = new Button();
            txtTelNo1     = new TextBox();
            txtTelNo2     = new TextBox();
            txtAddr       = new TextBox();
            txtMemo       = new TextBox();
            txtJunMisu    = new TextBox();
            txtSlAmt      = new TextBox();
            txtIbAmt      = new TextBox();
            txtHunMisu    = new TextBox();
            dgv           = new DataGridView();
            stBar         = new StatusStrip();
            lblStatus     = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            // The three date boxes share one Enter-key and one focus handler; the read-only code
            // box also gets select-on-focus.
            txtYY.KeyDown       += date_KeyDown;
            txtYY.Enter         += txt_Enter;
            txtMM.KeyDown       += date_KeyDown;
            txtMM.Enter         += txt_Enter;
            txtDD.KeyDown       += date_KeyDown;
            txtDD.Enter         += txt_Enter;
            btnDatePick.Click   += btnDatePick_Click;
            cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged;
            cboJunNo.KeyDown    += cboJunNo_KeyDown;
            txtCustNm.KeyDown   += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustCd.Enter     += txt_Enter;
            btnPickCust.Click   += btnPickCust_Click;

            // Layout is suspended while bounds and docking are set, and applied once at the end.
            SuspendLayout();

            // Form
            Text          = "배송전표";
            // This tag is the same key Form_FormClosed passes to RemoveMenuTab.
            Tag           = "FRMTEL1200";
            BackColor     = Color.FromArgb(240, 242, 248);
            // With no auto-scaling, the fixed pixel positions below are used exactly at every DPI
            // and font setting.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize   = new Size(1000, 600);
            KeyPreview    = true;
            Size          = new Size(1180, 720);

            // ToolStrip
            tsMain.BackColor     = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle     = ToolStripGripStyle.Hidden;
            // The renderer paints the strip's gradient and border in the same colour as its
            // BackColor.
            tsMain.Renderer      = new DarkRenderer();

            SetTsBtn(btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));

            // The toolbar order is search, then print, setup and Excel, then close.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // 조회조건 패널
            pnlSearch.Dock      = DockStyle.Top;
            // The 176-pixel height fits three header/box pairs at y 1/23, 64/88 and 122/146; the
            // last box ends at 170.
            pnlSearch.Height    = 176;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // ── 헤더행 ──
            // 1열: 일자
            AddHdr(pnlSearch, "일자", 2, 1, 152);
            // The date boxes sit side by side under one 152-wide header: 2–50, 50–84, 84–118, then
            // the picker at 120–154.
            StyleNum(txtYY, 2,   23, 48);
            StyleNum(txtMM, 50,  23, 34);
            StyleNum(txtDD, 84,  23, 34);
            btnDatePick.SetBounds(120, 23, 34, 24);
            btnDatePick.Text      = "📅";
            btnDatePick.Font      = new Font("Segoe UI Symbol", 10);
            btnDatePick.FlatStyle = FlatStyle.Flat;

            // 2열: 전표
            AddHdr(pnlSearch, "전표", 154, 1, 110);
            StyleCbo(cboJunNo, 154, 23, 110);

            // 3열: 매출처
            AddHdr(pnlSearch, "매출처", 264, 1, 330);
            // The code box sits to the right of the name: name 264–494, code 494–564 and button
            // 564–594, spanning the 330-wide header.
            txtCustCd.SetBounds(494, 23, 70, 24);
            txtCustCd.Font        = _tbFont;
            txtCustCd.BorderStyle = BorderStyle.FixedSingle;
            txtCustCd.ReadOnly    = true;
            txtCustCd.BackColor   = Color.FromArgb(245, 245, 245);
            txtCustCd.TabStop     = false;
            txtCustNm.SetBounds(264, 23, 230, 24);
            txtCustNm.Font        = _tbFont;
            txtCustNm.BorderStyle = BorderStyle.FixedSingle;
            // The Hangul input mode is switched on when the name box gets focus.
            txtCustNm.ImeMode     = ImeMode.Hangul;
            btnPickCust.SetBounds(564, 23, 30, 24);
            btnPickCust.Text      = "…";
            btnPickCust.Font      = new Font("굴림", 9, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;

            // 2행 시작
            // 전화1, 전화2, 주소
            AddHdr(pnlSearch, "전화1", 2, 64, 150);
            StyleRO(txtTelNo1, 2,  88, 150);
            AddHdr(pnlSearch, "전화2", 152, 64, 150);
            StyleRO(txtTelNo2, 152, 88, 150);
            AddHdr(pnlSearch, "주소", 302, 64, 320);
            StyleRO(txtAddr, 302, 88, 320);

            // 참고사항 (3행)
            AddHdr(pnlSearch, "참고사항", 2, 122, 728);
            StyleRO(txtMemo, 2, 146, 728);

            // 전미수(594), 매출액(704), 수금액(814), 현미수(924)
            AddHdr(pnlSearch, "전미수", 594, 1, 110); StyleAmt(txtJunMisu, 594, 23, 110);
            AddHdr(pnlSearch, "매출액", 704, 1, 110); StyleAmt(txtSlAmt,   704, 23, 110);
            AddHdr(pnlSearch, "수금액", 814, 1, 110); StyleAmt(txtIbAmt,   814, 23, 110);
            AddHdr(pnlSearch, "현미수", 924, 1, 110); StyleAmt(txtHunMisu, 924, 23, 110);

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnDatePick,
                cboJunNo, txtCustCd, txtCustNm, btnPickCust,
                txtTelNo1, txtTelNo2, txtAddr,
                txtMemo,
                txtJunMisu, txtSlAmt, txtIbAmt, txtHunMisu
            });

            // 그리드
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // Nine columns, in the order ProSearch and AddSumRow pass their values; adding or
            // reordering a column means changing both Rows.Add calls.
            dgv.Columns.Add(NewCol("바코드", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번",   110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",   280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",   110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",    60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분",    60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("수량",    80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가",   100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",   120, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Not sortable, so the total row always stays last.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            // StatusStrip
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;

            lblStatus.ForeColor  = Color.White;
            lblStatus.Font       = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize   = true;
            // Spring lets the label take the status strip's remaining width.
            lblStatus.Spring     = true;
            lblStatus.TextAlign  = ContentAlignment.MiddleLeft;

            stBar.Items.Add(lblStatus);

            // 컨트롤 추가 (Fill 먼저, Top 나중 순서 — WinForms Dock 규칙)
            Controls.Add(dgv);
            // Docking runs from the last added control to the first: the status bar takes the
            // bottom, then the toolbar the top, then the panel below it, and the grid fills what
            // is left.
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동 포맷
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            // ResumeLayout(false) skips an immediate pass; PerformLayout then applies all docking
            // once.
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 레이아웃 헬퍼 ──
        private void AddLbl(Control parent, string text, int x, int y)
        {
            // Text label sized to its measured text plus 14 pixels of padding, 20 high.
            var lbl = new Label
            {
                Text      = text,
                Font      = _lblFont,
                AutoSize  = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        // 헤더행 (회색 배경, 폰트 굴림 9, 가운데 정렬)
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            // Column header label with a caller-given width and a fixed height of 22, so the boxes
            // at y + 22 sit directly under it.
            var lbl = new Label
            {
                Text      = text,
                Font      = _lblFont,
                AutoSize  = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Static fonts shared by every instance of the form and never disposed per form.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10, FontStyle.Bold);

        /// <summary>
        /// Editable date box: white, left-aligned, 24 high.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Read-only display box skipped by Tab.
        /// </summary>
        private static void StyleRO(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.ReadOnly    = true;
            tb.BackColor   = Color.FromArgb(245, 245, 245);
            tb.TabStop     = false;
        }

        /// <summary>
        /// Read-only amount box, right-aligned and tinted, skipped by Tab.
        /// </summary>
        private static void StyleAmt(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.ReadOnly    = true;
            tb.TabStop     = false;
            tb.TextAlign   = HorizontalAlignment.Right;
            tb.BackColor   = Color.FromArgb(255, 252, 235);
        }

        /// <summary>
        /// DropDownList blocks typed text, so the combo's Text is always one of ProMaxNo's entries.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font          = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Read-only, single full-row selection, with no add/delete row and fixed column widths.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor          = Color.White;
            g.BorderStyle              = BorderStyle.None;
            g.RowHeadersVisible        = false;
            g.AllowUserToAddRows       = false;
            g.AllowUserToDeleteRows    = false;
            g.SelectionMode            = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect              = false;
            g.ReadOnly                 = true;
            g.Font                     = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor                = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode      = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight      = 28;
            g.RowTemplate.Height       = 24;
            var hdrStyle               = g.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor         = Color.FromArgb(51, 68, 100);
            hdrStyle.ForeColor         = Color.White;
            hdrStyle.Font              = AppFontManager.GridRowFont(FontStyle.Bold);
            hdrStyle.Alignment         = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor =
                Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Only MiddleRight and MiddleCenter are mapped; every other ContentAlignment value becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(
            string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment dgAlign = align switch
            {
                ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                _                             => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width      = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = dgAlign,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// Fixed 110x36, text-only button with white bold text on the given colour.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text             = txt;
            btn.AutoSize         = false;
            btn.Size             = new Size(110, 36);
            btn.Font             = new Font("굴림", 10, FontStyle.Bold);
            btn.ForeColor        = Color.White;
            btn.BackColor        = bg;
            btn.DisplayStyle     = ToolStripItemDisplayStyle.Text;
        }

        /// <summary>
        /// Property names equal the item query's column names and aliases, so Dapper fills them by
        /// name.
        /// </summary>
        private class DeliveryLine
        {
            public string? jpcd_120 { get; set; }
            public string? eabarcode_020 { get; set; }
            public string? jpnm_120 { get; set; }
            public string? unit_020 { get; set; }
            public string? danwi_020 { get; set; }
            public string? gubun_120 { get; set; }
            public string? danwi_120 { get; set; }
            public decimal? eaqty_120 { get; set; }
            public decimal? sleaga_120 { get; set; }
            public decimal? hap_120 { get; set; }
        }

        // Dark renderer
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passing the custom colour table makes the professional renderer use those colours.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// The gradient's begin, middle and end and the border share one colour, so the toolbar
        /// paints flat.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder        => Color.FromArgb(51, 68, 100);
        }
    }
}

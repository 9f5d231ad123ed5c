/*
 * Shows a purchase ledger for one supplier over a date range, in a form that is closed by removing
 * its tab from the frmMain MDI parent. On load it restores the window bounds from the registry and
 * fills the dates with the current month up to today. A customer is chosen from the name box
 * through a database existence check and then a picker popup. ProSearch fetches the ledger from
 * the API client when logged in, or from the local purchase service otherwise. It writes an
 * opening-balance row, detail rows with a running balance and per-date subtotal rows to dgv, and
 * the period totals to dgvHap. F6, F9, F10 and Escape run search, print, Excel export and close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using SylaFen.Core.Models;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [DesignerGenerated]
    public class frmBUY004 : Form
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes the window position and
        /// size and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY004";

        private System.ComponentModel.IContainer components;

        public frmBUY004()
        {
            // This method is empty, so every control, column and event hookup comes from
            // InitializeComponent_Impl on the next line.
            InitializeComponent();
            InitializeComponent_Impl();
            // Must run after InitializeComponent_Impl, because it finds the column groups by
            // scanning dgv's header texts, and those columns only exist once AddMainCols has run.
            ApplyGridGroupHeader(dgv);

            Load           += Form_Load;
            Shown          += Form_Shown;
            FormClosed     += Form_FormClosed;
            Resize         += Form_Resize;
        }

        /// <summary>
        /// Stays false until the form is first shown. Resize events raised while the form is built
        /// or while RestoreSettings calls SetBounds therefore do not write to the registry.
        /// </summary>
        private bool _formShown = false;

        // ══════════════ 폼 이벤트 ══════════════
        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored before the dates are filled. Both happen in Load, before the
            // window is first painted.
            RestoreSettings();
            InitDateInputs();
        }
        private void Form_Shown(object? sender, EventArgs e)
        {
            _formShown = true;
            txtCustNm.Focus();
        }
        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // 위치/크기 창별 레지스트리 저장 (재오픈 시 복원)
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // 탭 제거 (frmMain)
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY004");
        }
        private void Form_Resize(object? sender, EventArgs e)
        {
            // Shown 이후, 최소화 상태가 아닐 때의 크기 변화만 저장 (리사이즈 드래그 대응)
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            // Runs on every Resize event once the form has been shown, so dragging an edge writes
            // the registry many times. The last write leaves the final bounds.
            SaveSettings();
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled so the focused control does not also process
            // it. Because KeyPreview is set, these keys work from any child control. Any other key
            // falls through to the base handler.
            switch (keyData)
            {
                case Keys.F6:     ProSearch();  return true;
                case Keys.F9:     GridReportHelper.PrintBuy004Report(this, dgv, dgvHap,
                                    "매입처원장", BuildPeriodStr(), BuildCustDisplay()); return true;
                case Keys.F10:    GridReportHelper.ExcelExportBuy004(this, dgv, dgvHap,
                                    "매입처원장", BuildPeriodStr(), BuildCustDisplay()); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>외부 호출용 — 필드 세팅 후 조회</summary>
        internal void SearchFrom(string sy, string sm, string sd,
                                  string ey, string em, string ed,
                                  string custCd, string custNm)
        {
            txtStYY.Text = sy;  txtStMM.Text = sm;  txtStDD.Text = sd;
            txtEdYY.Text = ey;  txtEdMM.Text = em;  txtEdDD.Text = ed;
            // The name must be set before the code. Setting the name raises TextChanged, which
            // empties txtCustCd, so reversing the two lines would leave the code blank and
            // ProSearch would refuse to run.
            txtCustNm.Text = custNm;  txtCustCd.Text = custCd;
            // Runs the same search as F6. If custCd is empty, the search stops at the
            // missing-customer message.
            ProSearch();
        }

        private void InitDateInputs()
        {
            var today   = DateTime.Now;
            // The start date is the first day of the current month and the end date is today. The
            // start day is always written as "01".
            var firstDay = new DateTime(today.Year, today.Month, 1);
            txtStYY.Text = firstDay.ToString("yyyy");
            txtStMM.Text = firstDay.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = today.ToString("yyyy");
            txtEdMM.Text = today.ToString("MM");
            txtEdDD.Text = today.ToString("dd");
        }

        // ══════════════ 거래처 KEY 제어 ══════════════
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both open the customer search. SuppressKeyPress keeps the key from
            // reaching the text box as input.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true; DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Any change of the name also clears the code, so a stale code cannot drive a search after
            // the name is erased or changed.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // A blank or whitespace-only name does not query anything and only returns focus to
            // the name box.
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                // 1) 일치하는 거래처가 없으면 안내 후 중단
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }

                // 2) 존재하면 팝업으로 선택
                var selected = CustSearchHelper.Search(kw, "매입처", "", this);
                if (selected == null) return;
                // The name is set before the code. Setting the name raises TextChanged, which
                // clears the code.
                txtCustNm.Text = selected.Sangho;
                txtCustCd.Text = selected.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY004.DoCustSearch", ex); }
        }

        /// <summary>
        /// Returns true when at least one customer of this business matches the keyword. A match is
        /// either an exact code or a name containing the keyword, and only the two customer types
        /// named in the query count. Blank input returns false without touching the database.
        /// </summary>
        private bool CustExists(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // The keyword is bound as parameters and wrapped in % for the name test, so "abc"
                // matches any name with "abc" anywhere in it. The connection is disposed when the
                // method returns.
                int cnt = conn.ExecuteScalar<int>(
                    "SELECT COUNT(*) FROM WJ030 WHERE saup_030 = @S " +
                    " AND (custcd_030 = @K OR sangho_030 LIKE @KL) " +
                    " AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                    new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                return cnt > 0;
            }
            catch { return true; } // 오류 시 팝업 흐름 유지
        }


        // ══════════════ 조회 ══════════════
        private void ProSearch()
        {
            // The year, month and day boxes are joined, then left-padded to eight characters. The
            // month and day are each padded to two digits first, so a one-digit month typed as
            // "3" becomes "03".
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2,'0') + txtStDD.Text.Trim().PadLeft(2,'0')).PadLeft(8,'0');
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2,'0') + txtEdDD.Text.Trim().PadLeft(2,'0')).PadLeft(8,'0');
            // The search is keyed on the code box only. The name box is used for display and for
            // picking.
            string custCd = txtCustCd.Text.Trim();

            // Editing the name empties the code, so a code is only present after a pick from the
            // popup or a call to SearchFrom.
            if (custCd.Length == 0)
            {
                MessageBox.Show("거래처를 입력 후 조회하세요.", Text);
                txtCustNm.Focus(); return;
            }

            string saup   = AppGlobals.SaupCd;
            // Running balance. It starts at the balance carried in before the period, and each
            // detail line's total is added to it in display order.
            decimal rB = 0; // 기초 잔액

            try
            {
                // Layout is suspended while rows are added. The cursor and layout are restored in
                // the finally block whether the query succeeds or throws.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgvHap.SuspendLayout();
                // Both grids are emptied before the fetch. If the fetch fails they stay empty, and
                // if a later step throws, the rows already added stay visible.
                dgv.Rows.Clear();
                dgvHap.Rows.Clear();

                var q = new SylaFen.Core.Models.LedgerQuery { Saup = saup, StartYmd = stDate, EndYmd = edDate, CustCd = custCd };
                // When the API client reports a logged-in session, its async call is waited on
                // synchronously, which blocks the UI thread until the ledger arrives. Otherwise
                // the ledger is read through PurchaseService over the WinForms connection
                // provider. Both paths take the same LedgerQuery.
                BuyLedgerData ledger = QuatafenApiClient.Instance.IsLoggedIn ? QuatafenApiClient.Instance.GetBuyLedgerAsync(q).GetAwaiter().GetResult() : new PurchaseService(new PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetBuyLedger(q);
                // The opening balance is shown in the first row before any detail, so every later
                // balance cell builds on it.
                rB = ledger.PrevBalance;

                // ① 기초 잔액 행 (이월잔액)
                AddInitialRow(rB);

                // ② 일자별 소계 그룹화
                var groupedByDate = (from d in ledger.Lines
                    group d by d.ymd_110 into g
                    orderby g.Key
                    select g).ToList();

                // Period totals of supply amount, VAT and line total across all dates. They end up
                // in dgvHap.
                decimal hapGonGupJa = 0, hapBuAGa = 0, hapGeumAek = 0;
                foreach (var group in groupedByDate)
                {
                    string currentDate = group.Key;
                    List<BuyLedgerLine> dateDataList = group.ToList();

                    decimal dayGonGupJa = 0, dayBuAGa = 0, dayGeumAek = 0;

                    // 상세 행 출력
                    string dateShort = YmdShort(currentDate);
                    // Lines keep their order from ledger.Lines within a date. The dates themselves
                    // are ordered by comparing the date strings.
                    foreach (var r in dateDataList)
                    {
                        // A missing total counts as zero. For example, an opening balance of 1,000
                        // followed by lines totalling 500 and -200 shows 1,500 and then 1,300 in
                        // the balance column.
                        rB += r.hap_110 ?? 0m;
                        // Only the exact trimmed values are shown in these columns. Any other kind
                        // or tax value leaves the cell blank.
                        string gubun = (r.gubun_110 ?? "").Trim() == "반품" ? "반품" : "";
                        string vatgb = (r.vatgb_110 ?? "").Trim() == "면세" ? "면세" : "";

                        // The fifteen values follow the column order from AddMainCols: date, item
                        // code, name, spec, box qty, unit qty, total qty, box price, unit price,
                        // supply, VAT, total, balance, kind and tax type.
                        dgv.Rows.Add(
                            dateShort,
                            (r.jpcd_110 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(),
                            (r.unit_020 ?? "").Trim(),
                            FmtN(r.boxqty_110), FmtN(r.eaqty_110), FmtN(r.totqty_110),
                            FmtN(r.boxga_110),  FmtN(r.ibeaga_110),
                            FmtN(r.amt_110),    FmtN(r.vat_110),
                            FmtN(r.hap_110),    FmtN(rB),
                            gubun, vatgb
                        );

                        decimal amt = r.amt_110 ?? 0m;
                        decimal vat = r.vat_110 ?? 0m;
                        decimal hap = r.hap_110 ?? 0m;

                        // The day sums use the same null-as-zero rule as the running balance, so a
                        // date's total sum equals how far the balance moved over that date.
                        dayGonGupJa += amt;
                        dayBuAGa    += vat;
                        dayGeumAek  += hap;
                    }

                    // ③ 소계 행 출력
                    if (dateDataList.Count > 0)
                    {
                        // The subtotal label goes in the item-name column and the day sums in the
                        // supply, VAT and total columns. The balance column shows the running
                        // balance after the date's last line.
                        int hRowIdx = dgv.Rows.Add("", "", $"[소계 {FormatYmd(currentDate)}]",
                            "", "", "", "", "", "",
                            FmtN(dayGonGupJa), FmtN(dayBuAGa), FmtN(dayGeumAek), FmtN(rB),
                            "", "");
                        // Subtotal rows share the opening row's light blue fill so they stand
                        // apart from the detail rows.
                        var hRowStyle = dgv.Rows[hRowIdx].DefaultCellStyle;
                        hRowStyle.BackColor = Color.FromArgb(232, 240, 252);
                        hRowStyle.ForeColor = Color.Black;
                    }

                    // Each date's sums are added to the period totals only after its subtotal row
                    // is written.
                    hapGonGupJa += dayGonGupJa;
                    hapBuAGa    += dayBuAGa;
                    hapGeumAek  += dayGeumAek;
                }

                // ④ 합계 그리드
                dgvHap.Rows.Add(FmtN(hapGonGupJa), FmtN(hapBuAGa), FmtN(hapGeumAek), FmtN(rB));
                // Labels the single totals row through its row header cell.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "매입합";

                // The final balance is formatted with N0, which rounds any fraction, while the
                // grid cells keep up to two decimals.
                lblStatus.Text = $"  조회 완료 — 매입액 {FmtN(0m)}  /  최종잔액 {rB:N0}";
            }
            catch (Exception ex)
            {
                // The error is both logged and shown. The grids keep whatever rows were added
                // before the failure.
                ErrorLogger.Log("frmBUY004.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success and on failure, so the grids never stay in suspended layout and
                // the wait cursor is always cleared.
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void AddInitialRow(decimal bal)
        {
            // The label sits in the item-name column and the balance in the balance column. A zero
            // balance shows as an empty cell because of FmtN.
            int r = dgv.Rows.Add("", "", "기초", "", "", "", "", "", "", "", "", "", FmtN(bal), "", "");
            var s = dgv.Rows[r].DefaultCellStyle;
            s.BackColor = Color.FromArgb(232, 240, 252);
            s.ForeColor = Color.Black;
        }

        // YYYYMMDD → YY-MM-DD (08 컬럼 표시용)
        private static string YmdShort(string? ymd)
        {
            // Takes characters 2–3, 4–5 and 6–7 of an eight-character YYYYMMDD key, so "abcdefgh"
            // becomes "cd-ef-gh". Shorter input is returned unchanged and null becomes an empty
            // string.
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        // YYYYMMDD → YYYY년MM월DD일 (소계 라벨용)
        private static string FormatYmd(string? ymd)
        {
            // Uses the full four-digit year. Strings shorter than eight characters, including
            // null, are returned as they came.
            if (ymd == null || ymd.Length < 8) return ymd;
            return ymd.Substring(0, 4) + "년" + ymd.Substring(4, 2) + "월" + ymd.Substring(6, 2) + "일";
        }

        /// <summary>
        /// Null and zero both give an empty cell. Other values get thousands separators and at most
        /// two decimals, so 1234.5 shows as "1,234.5" and 1234 as "1,234".
        /// </summary>
        private static string FmtN(decimal? v) => v.HasValue && v.Value != 0 ? v.Value.ToString("#,##0.##") : "";

        /// <summary>
        /// Same format as the nullable overload, used for running balances and sums that are never
        /// null.
        /// </summary>
        private static string FmtN(decimal v) => v != 0 ? v.ToString("#,##0.##") : "";

        // ══════════════ 리포트용 헬퍼 ══════════════
        private string BuildPeriodStr()
        {
            // The month and day are padded to two digits as in ProSearch, but the year is not
            // padded and the parts are joined with dashes. The result is the period caption passed
            // to print and Excel export.
            string stY = txtStYY.Text.Trim(), stM = txtStMM.Text.Trim().PadLeft(2,'0'), stD = txtStDD.Text.Trim().PadLeft(2,'0');
            string edY = txtEdYY.Text.Trim(), edM = txtEdMM.Text.Trim().PadLeft(2,'0'), edD = txtEdDD.Text.Trim().PadLeft(2,'0');
            return $"{stY}-{stM}-{stD} ~ {edY}-{edM}-{edD}";
        }

        private string BuildCustDisplay()
        {
            // Shows "name (code)" when both are set, and whichever one is set otherwise. It
            // returns an empty string when neither is set.
            string nm = (txtCustNm.Text ?? "").Trim();
            string cd = (txtCustCd.Text ?? "").Trim();
            if (nm.Length == 0 && cd.Length == 0) return "";
            if (cd.Length > 0 && nm.Length > 0)   return nm + " (" + cd + ")";
            return nm.Length > 0 ? nm : cd;
        }
        // ══════════════ 버튼 이벤트 ══════════════
        private void btnSearch_Click(object? sender, EventArgs e)   => ProSearch();
        /// <summary>
        /// The toolbar buttons call the same helpers as F9 and F10 with the same title, period and
        /// customer captions, so both routes give identical output.
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e)    => GridReportHelper.PrintBuy004Report(this, dgv, dgvHap,
                                                                            "매입처원장", BuildPeriodStr(), BuildCustDisplay());
        private void btnExcel_Click(object? sender, EventArgs e)    => GridReportHelper.ExcelExportBuy004(this, dgv, dgvHap,
                                                                            "매입처원장", BuildPeriodStr(), BuildCustDisplay());
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e)    => Close();

        // ══════════════ 날짜 TextBox KEY 공통 제어 ══════════════
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Only Enter is handled here. Other keys pass through to the text box unchanged.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Fixed tab order for Enter: start year, month, day, end year, month, day, then the
            // customer boxes. txtCustNm has its own KeyDown handler, so it never reaches this one
            // as sender.
            var tbs = new[]{ txtStYY,txtStMM,txtStDD,txtEdYY,txtEdMM,txtEdDD,txtCustNm,txtCustCd };
            for (int i = 0; i < tbs.Length; i++)
            {
                if (sender == tbs[i])
                {
                    // Enter in the code box runs the search instead of moving on, because it is
                    // the last box in the order.
                    if (sender == txtCustCd) { ProSearch(); break; }
                    if (i + 1 < tbs.Length) { tbs[i+1].Focus(); tbs[i+1].SelectAll(); }
                    break;
                }
            }
        }

        private void txt_Enter(object? sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after focus handling finishes.
            // Otherwise a mouse click could place the caret and drop the selection.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ══════════════ 폼 위치/크기 레지스트리 저장 ══════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if missing. Values are stored as
                // DWORDs, and any registry error is ignored so closing or resizing never fails
                // because of it.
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
                // If the key has never been written, the method returns and the designer size of
                // 1500×800 stays in effect.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1500));
                int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT",   60));
                int t = Conversions.ToInteger(rk.GetValue("FORM_TOP",    60));
                // Width and height are raised to MinimumSize (1400×700) if smaller. A stored width
                // of 1200, for example, is restored as 1400. Position is applied as stored.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════ 컨트롤 초기화 ══════════════
        private void InitializeComponent_Impl()
        {
            // Every control is created before any property is set. Assigning through the wrapper
            // properties below also attaches their event handlers.
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
            dgvHap = new DataGridView(); splitter = new Splitter(); dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text            = "매입처원장";
            Tag             = "FRMBUY004";
            BackColor       = Color.FromArgb(240, 242, 248);
            // With auto-scaling turned off, the fixed pixel sizes and column widths here are used
            // as written, whatever the display DPI.
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1400, 700);
            // Lets ProcessCmdKey see the function keys before the focused control does.
            KeyPreview      = true;
            Size            = new Size(1500, 800);

            // 툴스트립
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)", Color.FromArgb(0,100,180));
            SetTsBtn(btnPrint,     "인쇄(F9)", Color.FromArgb(80,90,120));
            SetTsBtn(btnExcel,     "엑셀(F10)", Color.FromArgb(0,130,80));
            SetTsBtn(btnPrintSetup,"설정(F12)", Color.FromArgb(80,90,120));
            SetTsBtn(btnClose,     "종료(ESC)", Color.FromArgb(180,60,60));
            // The items are added in display order, so Print, Setup and Excel appear between two
            // separators.
            tsMain.Items.AddRange(new ToolStripItem[]{ btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // 검색 패널
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Lays out the date range boxes and their pick buttons inline in the search panel. The
            // customer boxes are placed to the right at x 328.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간",
                0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매입처",
                328, 1, 23,
                txtCustNm, txtCustCd, btnPickCust,
                200, 60, false);

            // 합계 그리드 DGB1
            ConfigGrid(dgvHap, 30);
            // The totals grid is docked at the bottom, 60 pixels high, above the status bar.
            dgvHap.Dock = DockStyle.Bottom; dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가",    160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세",    140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("금액",      160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미지급",  180, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // The totals grid cannot be sorted by header click.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // Splitter
            splitter.Dock = DockStyle.Bottom; splitter.Height = 4;
            splitter.BackColor = Color.FromArgb(180, 190, 220);

            // 메인 그리드 DGB2
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            AddMainCols(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With Programmatic mode a header click does not reorder rows. An automatic sort would
            // scatter the opening, detail and subtotal rows and break the running-balance order.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is resolved from the last-added control back to the first. The status bar
            // and toolbar take the outer edges, then the search panel, the totals grid and the
            // splitter, and dgv, added first, fills what is left.
            Controls.Add(dgv); Controls.Add(splitter); Controls.Add(dgvHap);
            Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            // Layout resumes only after all controls are in place, then a single PerformLayout
            // applies the docking.
            ResumeLayout(false); PerformLayout();
        }
        private void AddMainCols(DataGridView g)
        {
            // The column indices 0 to 14 set here are the positions ProSearch relies on when it
            // adds rows by value order. Columns 4–6 and 7–8 are the pairs that
            // ApplyGridGroupHeader groups.
            g.Columns.Add(NewCol("일자",     70,  ContentAlignment.MiddleCenter));
            g.Columns.Add(NewCol("품번",     60,  ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("품명",     240, ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("규격",     80,  ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("박스수",   50,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("낱개수",   50,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("총수량",   60,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("박스가",   85,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("낱개가",   85,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("공급가",   100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("부가세",   80,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("금액",     100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("현미지급",  100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("구분",     60,  ContentAlignment.MiddleCenter));
            g.Columns.Add(NewCol("과세",     55,  ContentAlignment.MiddleCenter));
        }
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            // 박스수+낱개수(+총수량) -> '수량' 그룹
            // 박스가+낱개가          -> '단가' 그룹
            try
            {
                // Each index stays -1 until a column with the matching trimmed header is found. If
                // a header appears twice, the later column wins.
                int iBox = -1, iEa = -1, iTot = -1, iGbox = -1, iGea = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    switch (h)
                    {
                        case "박스수":   iBox  = c.Index; break;
                        case "낱개수":   iEa   = c.Index; break;
                        // Either header text counts as the total-quantity column.
                        case "총수량":
                        case "수량":     iTot  = c.Index; break;
                        case "박스가":   iGbox = c.Index; break;
                        case "낱개가":   iGea  = c.Index; break;
                    }
                }

                var groups = new System.Collections.Generic.List<(string parent, int[] cols)>();
                var subBy  = new System.Collections.Generic.Dictionary<int, string>();

                // 수량 그룹: 하위 '박스','낱개' (바로 뒤에 총수량이 있으면 포함)
                if (iBox >= 0 && iEa == iBox + 1)
                {
                    // Total quantity joins the group only if it sits right after the unit column.
                    // With this form's columns 4, 5 and 6 that gives a three-column quantity
                    // group.
                    bool withTot = iTot == iEa + 1;
                    groups.Add(("수량", withTot ? new[] { iBox, iEa, iTot } : new[] { iBox, iEa }));
                    subBy[iBox] = "박스";  subBy[iEa] = "낱개";
                    if (withTot) subBy[iTot] = "총수량";
                }
                // 단가 그룹: 하위 '박스','낱개'
                if (iGbox >= 0 && iGea == iGbox + 1)
                {
                    // The price group forms only when box price and unit price are adjacent, which
                    // makes columns 7 and 8 here.
                    groups.Add(("단가", new[] { iGbox, iGea }));
                    subBy[iGbox] = "박스";  subBy[iGea] = "낱개";
                }

                // Passes the parent labels and the per-column sub-labels when at least one group
                // formed, and detaches otherwise. Any exception is logged and the grid keeps its
                // plain headers.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, subBy);
                else
                    GridGroupHeader.Detach(g);
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY004.ApplyGridGroupHeader", ex); }
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            // Both grids are read-only, with full-row single selection and no user-added or
            // deleted rows. The row height comes from the caller: 30 for totals and 28 for the
            // ledger.
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210,215,230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width,
            ContentAlignment align, bool isLabel = false)
        {
            // Any alignment other than MiddleRight or MiddleCenter becomes MiddleLeft.
            var aln = DataGridViewContentAlignment.MiddleLeft;
            switch(align){
                case ContentAlignment.MiddleRight:    aln=DataGridViewContentAlignment.MiddleRight;  break;
                case ContentAlignment.MiddleCenter:   aln=DataGridViewContentAlignment.MiddleCenter; break;
            }
            var s = new DataGridViewCellStyle { Alignment=aln, ForeColor=Color.Black };
            if (isLabel) { s.BackColor = Color.FromArgb(230,235,248); s.Font = new Font("굴림",10,FontStyle.Bold); }
            return new DataGridViewTextBoxColumn { HeaderText=text, Width=width, DefaultCellStyle=s };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // AutoSize is turned off so the fixed 110×36 size sticks for every toolbar button.
            btn.Text=txt; btn.AutoSize=false; btn.Size=new Size(110,36);
            btn.Font=new Font("굴림",10,FontStyle.Bold); btn.ForeColor=Color.White;
            btn.BackColor=bg; btn.DisplayStyle=ToolStripItemDisplayStyle.Text;
        }
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The designer components container is disposed only on explicit disposal. The base
            // form is disposed even if that throws.
            try { if (disposing && components!=null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }
        /// <summary>
        /// Left empty. The form's controls are built by InitializeComponent_Impl instead.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() { }

        // ─ 컨트롤 선언 ─
        private ToolStrip _tsMain;
        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }
        private ToolStripButton _btnSearch;
        /// <summary>
        /// The setter moves the Click handler from the old button to the new one, so assigning a
        /// new button keeps exactly one btnSearch_Click subscription. The getter and setter are
        /// synchronized on the form instance.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }
        /// <summary>
        /// Plain field. The search panel has no event wiring.
        /// </summary>
        private Panel pnlSearch;
        private TextBox _txtStYY;
        private TextBox txtStYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Each date box gets the Enter-key navigation and the select-on-focus handler, and
                // both are removed from any previous box first.
                if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
                _txtStYY = value;
                if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
            }
        }
        private TextBox _txtStMM;
        private TextBox txtStMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
                _txtStMM = value;
                if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
            }
        }
        private TextBox _txtStDD;
        private TextBox txtStDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
                _txtStDD = value;
                if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
            }
        }
        private TextBox _txtEdYY;
        private TextBox txtEdYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEdYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
                _txtEdYY = value;
                if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
            }
        }
        private TextBox _txtEdMM;
        private TextBox txtEdMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEdMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
                _txtEdMM = value;
                if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
            }
        }
        private TextBox _txtEdDD;
        private TextBox txtEdDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEdDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
                _txtEdDD = value;
                if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
            }
        }
        private Button _btnStPick;
        private Button btnStPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnStPick;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _btnStPick = value;
        }
        private Button _btnEdPick;
        private Button btnEdPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnEdPick;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _btnEdPick = value;
        }
        private TextBox _txtCustNm;
        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustNm;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The name box carries three handlers: its own key handler for search, TextChanged
                // to empty the code, and select-on-focus.
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
                }
            }
        }
        private TextBox _txtCustCd;
        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The code box uses the shared date-box key handler, which is how Enter there
                // starts a search.
                if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; }
                _txtCustCd = value;
                if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; }
            }
        }
        private Button _btnPickCust;
        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPickCust;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }
        /// <summary>
        /// Plain wrapper with no events. ProSearch writes the period totals row into this grid.
        /// </summary>
        private DataGridView _dgvHap;
        private DataGridView dgvHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgvHap;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgvHap = value;
        }
        private Splitter splitter;
        private DataGridView _dgv;
        /// <summary>
        /// Plain wrapper with no events. The ledger rows are added here by ProSearch, and the group
        /// header is attached to it in the constructor.
        /// </summary>
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
    }
}

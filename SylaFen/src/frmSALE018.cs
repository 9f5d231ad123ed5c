/*
 * Shows, for a chosen base year and month, a grid of sales per customer over the twelve months
 * ending with that month, with a grand-total row at the bottom, in either amount or quantity mode.
 * Toolbar buttons and function keys lead to the same handlers. Search fills the grid through
 * ProSearch, while print and Excel export pass the grid and a condition line from BuildCond to a
 * shared report helper. DoCustSearch resolves a typed customer name to a code, and that code then
 * narrows the query. The sales-rep scope limits both the customer lookup and the query, and it
 * decides whether the data comes from the API client or the database service.
 */
namespace SylaFen;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

/// <summary>
///  [년간매출처현황] frmSALE018
///
///  기준년월(직전 12개월) · 매출처 조건으로 매출처×월(12개월) 매출현황을 표로 조회한다.
///  금액 집계(기본) / 수량 집계 토글.
///  인라인 편집은 없고 조회 · 인쇄 · 엑셀만 한다.
///    조회(F6)  인쇄(F9)  엑셀(F10)  설정(F12)  종료(ESC)
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSALE018 : Form
{
    /// <summary>
    /// Registry key under HKEY_CURRENT_USER that holds this form's last left, top, width and
    /// height.
    /// </summary>
    const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE018";
    /// <summary>
    /// Stays false until the form is first shown, so Resize events raised while Load restores the
    /// saved bounds do not write those bounds straight back.
    /// </summary>
    bool _formShown;
    System.ComponentModel.IContainer components;

    /// <summary>
    /// Static, so every instance shares these fonts. Header labels use the 9-point font and the
    /// input boxes use the 10-point one.
    /// </summary>
    static readonly Font _lblFont = new("굴림", 9, FontStyle.Bold);
    static readonly Font _tbFont = new("굴림", 10, FontStyle.Bold);

    /// <summary>
    ///  영업사원 관할 권한 범위 — 조회를 이 범위로 제한하고
    ///  인쇄·엑셀의 조건 표시줄에도 같은 문구를 붙인다.
    /// </summary>
    readonly SalesScope Scope = SalesScope.ForUser();

    ///   화면 컨트롤  ───────────────────────────────────────────────────────
    ToolStrip _tsMain;
    /// <summary>
    /// Backing fields for the properties at the end of the class. Handlers are attached only when a
    /// control is assigned through its property, not through the field.
    /// </summary>
    ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
    Panel pnlSearch;
    TextBox _txtYY, _txtMM;
    Button _btnCal;
    TextBox _txtCust, _txtCode;
    CheckBox _chkQty;
    DataGridView _dgv;
    StatusStrip stBar;
    ToolStripStatusLabel lblStatus;

    public frmSALE018()
    {
        // InitializeComponent is empty, so InitializeComponent_Impl creates the controls. The form
        // events are hooked afterwards, so Load can rely on every control already existing.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    ///  폼 이벤트  ─────────────────────────────────────────────────────
    void Form_Load(object sender, EventArgs e)
    {
        // Restores the saved bounds first. The year and month are then always reset to the current
        // month, never to a saved value.
        RestoreSettings();

        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Skipped while minimized so that the minimized window's position and size are not stored.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        // The key passed here matches the Tag set in InitializeComponent_Impl.
        if (MdiParent is frmMain m) m.RemoveMenuTab("FRMSALE018");
    }

    void Form_Resize(object sender, EventArgs e)
    {
        // Saving on every resize once the form is visible means the last normal size is already
        // stored, even when FormClosed skips saving because the window is minimized.
        if (!_formShown || WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }


    ///   버튼/조회 핸들러  ──────────────────────────────────────────────────

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // ProcessCmdKey sees these keys whichever control has focus. Returning true consumes the
        // key, so the focused box never receives it. F9 and F10 do the same as the print and Excel
        // buttons.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, _dgv, "년간매출처현황",
                    BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, _dgv, "년간매출처현황",
                    BuildCond());
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    void btnCal_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    void chkQty_CheckedChanged(object sender, EventArgs e)
    {
        // Only the caption changes here. The grid keeps the old figures until the next search,
        // which reads Checked again.
        chkQty.Text = chkQty.Checked ? "수량집계" : "금액집계";
    }

    void txtYY_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // SuppressKeyPress keeps the Enter keystroke from reaching the box. Enter moves focus
            // from year to month to customer name, and F3 moves it back.
            e.SuppressKeyPress = true;
            txtMM.Focus(); txtMM.SelectAll();
        }
    }

    void txtMM_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtCust.Focus(); txtCust.SelectAll();
        }
        else if (e.KeyCode == Keys.F3)
        {
            // F3 steps back to the previous box. Unlike Enter, the key is not suppressed.
            txtYY.Focus(); txtYY.SelectAll();
        }
    }

    void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Enter in the customer box resolves the typed name instead of moving focus. A
            // successful pick also runs the search.
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F3)
        {
            txtMM.Focus(); txtMM.SelectAll();
        }
    }

    void txtCust_TextChanged(object sender, EventArgs e)
    {
        // Changing the name also clears the code, so the next search is not limited to the
        // previously picked customer.
        txtCode.Text = "";
    }

    void txt_Enter(object sender, EventArgs e)
    {
        // BeginInvoke queues SelectAll to run after the Enter event has finished, rather than
        // inside it.
        if (sender is TextBox tb)
            BeginInvoke((System.Action)(() => tb.SelectAll()));
    }

    /// <summary>매출처명으로 조회 — 단건이면 바로 채우고, 여럿이면 선택창으로 넘긴다.</summary>
    void DoCustSearch()
    {
        string key = txtCust.Text.Trim();
        // A blank name clears both boxes, so the next search is sent with no customer code.
        if (key.Length == 0)
        {
            txtCode.Text = "";
            txtCust.Text = "";
            txtCust.Focus();
            return;
        }

        try
        {
            // 영업사원 관할(SACD) 범위 안에서만 검색한다
            CustSearchResult r = CustSearchHelper.Search(key, "매출처", "", this,
                null, Scope.Sacd);
            if (r == null)
            {
                // 선택 없이 닫으면 코드를 비우고 입력칸으로 돌아간다
                txtCode.Text = "";
                txtCust.Focus();
                txtCust.SelectAll();
                return;
            }
            // Order matters here. Setting the name raises txtCust_TextChanged, which clears the
            // code, so the code has to be written after the name or it would be wiped.
            txtCust.Text = r.Sangho;
            txtCode.Text = r.CustCd;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE018.DoCustSearch", ex);
            // The code is cleared on any failure, so no earlier customer stays in the search
            // conditions.
            txtCode.Text = "";
            MessageBox.Show("조회 오류: " + ex.Message, Text);
            txtCust.Focus();
            txtCust.SelectAll();
        }
    }


    /// <summary>[년간매출처현황] 조회 → 매출처×월 표 채우기</summary>
    void ProSearch()
    {
        // ── 기준년월(기준월 포함 직전 12개월) 계산 ────────────────────────
        int yy = (int)System.Math.Round(Conversion.Val(txtYY.Text.Trim()));
        // Conversion.Val reads a leading number and yields 0 for text without one, so a blank or
        // non-numeric year fails the 1900 check below. Rounding turns a value such as 3.6 into 4.
        int mm = (int)System.Math.Round(Conversion.Val(txtMM.Text.Trim()));

        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("년월을 확인하세요.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }

        // 기준월 포함 12개월의 첫 달
        int curYY = yy;
        int curMm = mm;
        // Finds the first month of the window. For base 2024-03 the year goes back one and the
        // month forward one, giving 2023-04. For base month 12 the window is January to December
        // of that same year.
        if (curMm == 12)
        {
            curMm = 1;
        }
        else
        {
            curYY = curYY - 1;
            curMm = curMm + 1;
        }

        // 첫 달(curYY/curMm)부터 기준월까지 12개월 목록
        var yms = new List<string>();
        int yr = curYY, m = curMm;
        // Steps forward twelve months with a year rollover. From 2023-04 this gives 202304 through
        // 202312, then 202401 through 202403, each as a six-digit yyyyMM string.
        for (int k = 0; k < 12; k++)
        {
            yms.Add($"{yr:0000}{m:00}");
            m = m + 1;
            if (m > 12)
            {
                m = 1;
                yr = yr + 1;
            }
        }
        // 년월 → 월 열 위치
        var ymIndex = new Dictionary<string, int>();
        // Maps each yyyyMM to 0..11. That index is also the month's offset from grid column 2.
        for (int k = 0; k < 12; k++) ymIndex[yms[k]] = k;

        bool isQty = chkQty.Checked;
        // Quantities show up to three decimals and amounts show none. For example, a quantity of
        // 1234.5 prints as "1,234.5".
        string fmt = isQty ? "#,##0.###" : "#,##0";
        // Empty when no customer has been picked, or when the name was edited after a pick. An
        // empty code is sent as null.
        string cust = txtCode.Text.Trim();

        try
        {
            Cursor = Cursors.WaitCursor;
            _dgv.SuspendLayout();
            // Rows are cleared before the query runs. After an error, an empty result or a refused
            // scope, the grid is therefore left empty.
            _dgv.Rows.Clear();

            // 월 열 머리글 갱신 (열 1..12 : YYYY-MM)
            for (int k = 0; k < 12; k++)
                _dgv.Columns[2 + k].HeaderText = yms[k].Substring(0, 4) + "-" + yms[k].Substring(4, 2);

            // StartYmd and EndYmd receive the yyyyMM strings of the first and last months, not
            // full dates.
            var q = new SylaFen.Core.Models.LedgerQuery
            {
                Saup      = AppGlobals.SaupCd,
                StartYmd  = yms[0],
                EndYmd    = yms[11],
                QtyMode   = isQty,
                CustCd    = cust.Length > 0 ? cust : null,
            };
            // 영업사원 관할 권한 범위를 조건에 싣는다 — 실을 수 없으면 조회하지 않는다
            if (!Scope.Apply(q, this, Text)) { return; }

            // API 로그인 상태이고 관할 제한이 없으면 API로, 그 외에는 DB 서비스로 조회
            IReadOnlyList<SylaFen.Core.Models.AnnualSaleRow> rowsAnnual;
            // The API client is used only when it is logged in and the scope carries no SACD
            // limit. Otherwise a new SalesService over the WinForms connection provider queries
            // the database. The API task is waited on synchronously on the UI thread.
            if (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)
                rowsAnnual = QuatafenApiClient.Instance.GetSaleAnnualAsync(q).GetAwaiter().GetResult();
            else
            {
                var salesSvc = new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance));
                rowsAnnual = salesSvc.GetAnnual(q);
            }
            var rows = rowsAnnual;

            // With no rows, the grid stays empty but its headers already show the new months.
            if (rows.Count == 0)
            {
                MessageBox.Show("조회 데이타가 없습니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                lblStatus.Text = "  조회 데이타가 없습니다.";
                return;
            }

            // 매출처별 묶음
            var byCust = new Dictionary<string, Cust>();
            foreach (var r in rows)
            {
                // Codes are trimmed and a null code becomes "", so rows without a code fall into
                // one group. The name kept for a group is the one on the first row seen for that
                // code.
                string code = (r.cust ?? "").Trim();
                if (!byCust.TryGetValue(code, out Cust c))
                {
                    c = new Cust { nm = r.nm ?? "" };
                    byCust[code] = c;
                }

                decimal qty = r.qty ?? 0M;
                // A row whose ym is outside the window adds to the customer's total but to no
                // month cell. For example, code A001 with 202304 qty 10 and 202403 qty 5 gives
                // q[0]=10, q[11]=5 and tot=15.
                if (ymIndex.TryGetValue((r.ym ?? "").Trim(), out int idx))
                    c.q[idx] += qty;
                c.tot += qty;
            }

            // 상호 가나다순 (코드 보조정렬)
            var ordered = new List<KeyValuePair<string, Cust>>(byCust);
            // Compares names by ordinal code units rather than culture rules, with ties broken by
            // code. Precomposed Hangul syllables are encoded in 가나다 order, so Korean names sort
            // that way.
            ordered.Sort((a, b) =>
            {
                int cmp = string.CompareOrdinal(a.Value.nm, b.Value.nm);
                return cmp != 0 ? cmp : string.CompareOrdinal(a.Key, b.Key);
            });

            // Column sums and the grand total are added from the decimal values, not from the
            // formatted strings.
            var colSum = new decimal[12];
            decimal tot = 0;
            foreach (var kv in ordered)
            {
                Cust c = kv.Value;
                var cells = new object[15];
                cells[0] = kv.Key;
                cells[1] = c.nm;
                for (int k = 0; k < 12; k++)
                {
                    cells[2 + k] = c.q[k].ToString(fmt);
                    colSum[k] += c.q[k];
                }
                cells[14] = c.tot.ToString(fmt);
                tot += c.tot;
                _dgv.Rows.Add(cells);
            }

            // 하단 합계행
            var tcells = new object[15];
            tcells[0] = "";
            tcells[1] = "합계";
            for (int k = 0; k < 12; k++)
                tcells[2 + k] = colSum[k].ToString(fmt);
            tcells[14] = tot.ToString(fmt);

            // The total row is an ordinary grid row, set apart only by its background colour and
            // bold font. Because it is appended last, it always sits at the bottom.
            int idxR = _dgv.Rows.Add(tcells);
            var trow = _dgv.Rows[idxR];
            trow.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
            trow.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);

            // Reports the window, the mode, the number of customer groups and the grand total.
            lblStatus.Text =
                $"  조회 완료 — {yms[0]} ~ {yms[11]}   {(isQty ? "수량" : "금액")}집계   " +
                $"매출처 {byCust.Count:#,##0}건   총합 {tot.ToString(fmt)}";
        }
        catch (SqlException se)
        {
            ErrorLogger.Log("frmSALE018.ProSearch", se);
            MessageBox.Show("조회 오류: " + se.Message, Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE018.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs on every exit path, including the early returns for a refused scope and an
            // empty result.
            _dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>조건표시줄 문구 구성</summary>
    string BuildCond()
    {
        // Uses the raw text of the year and month boxes, not the validated numbers. The customer
        // name is added only while a code is set, that is, after a pick that has not been edited
        // since.
        string s = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   집계 : {(chkQty.Checked ? "수량" : "금액")}";
        if (txtCode.Text.Trim().Length > 0)
            s += "   매출처 : " + txtCust.Text.Trim();
        return Scope.AppendTo(s);
    }

    void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
    void btnPrint_Click(object sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, _dgv, "년간매출처현황", BuildCond());
    }
    void btnExcel_Click(object sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, _dgv, "년간매출처현황", BuildCond());
    }
    void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
    void btnClose_Click(object sender, EventArgs e) { Close(); }

    ///  레지스트리 설정  ───────────────────────────────────────────────
    void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry error is swallowed, so a
            // resize or close never fails because of it.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
            {
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
        }
        catch { }
    }

    void RestoreSettings()
    {
        try
        {
            // If the key is missing, the form keeps the 1300x760 size set in
            // InitializeComponent_Impl. Otherwise each missing value falls back to its default,
            // and width and height are raised to MinimumSize, so a stored width of 900 becomes
            // 1100. A value ToInteger cannot convert throws, and the catch then leaves the bounds
            // unchanged.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
            {
                if (key == null) return;
                int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1300));
                int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760));
                SetBounds(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 30)),
                          Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 30)),
                          Math.Max(w, MinimumSize.Width),
                          Math.Max(h, MinimumSize.Height));
            }
        }
        catch { }
    }

    ///  프로그래밍으로 폼 UI 빌드  ───────────────────────────────────────
    void InitializeComponent_Impl()
    {
        // Controls are assigned through the properties, whose setters attach the event handlers.
        // _dgv is assigned straight to its field, and its property has no handlers anyway.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        txtCust = new TextBox();
        txtCode = new TextBox();
        chkQty = new CheckBox();
        _dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text = "년간매출처현황";
        Tag = "FRMSALE018";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 620);
        KeyPreview = true;
        Size = new Size(1300, 760);

        // ── ToolStrip 버튼바 ─────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        // Each icon is a letter drawn by Ic. The colour argument becomes the button's BackColor.
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose
        });

        // ── 조건 패널 ────────────────────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 년월
        AddHdr(pnlSearch, "년월", 2, 1, 118);
        // StyleNum and StyleRo take x, width, y in that order. Here txtYY sits at x 2, is 48 wide,
        // and sits at y 23, under the header label at y 1.
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        // Overrides the right alignment that StyleNum sets.
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;

        btnCal.SetBounds(84, 23, 36, 24);
        btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10);
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.Cursor = Cursors.Hand;
        btnCal.TabStop = false;

        // 매출처명
        AddHdr(pnlSearch, "매출처", 120, 1, 280);
        txtCust.SetBounds(120, 23, 220, 24);
        txtCust.Font = _tbFont;
        txtCust.BorderStyle = BorderStyle.FixedSingle;
        txtCust.BackColor = Color.White;
        txtCust.ImeMode = ImeMode.Hangul;

        // 매출처코드 (보조)
        StyleRo(txtCode, 340, 60, 23);

        // 금액/수량 집계 토글
        AddHdr(pnlSearch, "집계", 400, 1, 110);
        var pnlTog = new Panel
        {
            BackColor = Color.White,
            BorderStyle = BorderStyle.FixedSingle
        };
        pnlTog.SetBounds(400, 23, 110, 24);

        // Uses the field directly. The chkQty property setter already attached CheckedChanged when
        // the check box was created above.
        _chkQty.SetBounds(10, 1, 94, 20);
        _chkQty.Text = "금액집계";
        _chkQty.Font = _tbFont;
        _chkQty.ForeColor = Color.FromArgb(40, 50, 70);
        pnlTog.Controls.Add(_chkQty);

        pnlSearch.Controls.AddRange(new Control[]
        {
            txtYY, txtMM, _btnCal,
            txtCust, txtCode,
            pnlTog
        });

        // ── 결과 그리드 ──────────────────────────────────────────────────
        ConfigGrid(_dgv, 24);
        _dgv.Dock = DockStyle.Fill;

        // This column order fixes the indices ProSearch writes: 0 code, 1 name, 2..13 months, 14
        // total.
        _dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        _dgv.Columns.Add(NewCol("상호", 170, ContentAlignment.MiddleLeft));
        // 월 열 12개 — 헤더는 조회 시 YYYY-MM로 바꾼다
        for (int k = 1; k <= 12; k++)
            _dgv.Columns.Add(NewCol("월" + k, 80, ContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("합계", 100, ContentAlignment.MiddleRight));

        _dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off, so clicking a header cannot move the total row out of last place
        // or reorder the months.
        foreach (DataGridViewColumn col in _dgv.Columns)
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 상태바 ────────────────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── 추가 (DockStyle.Fill → Top → ToolStrip) ──────────────────────
        Controls.Add(_dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Width follows the measured text plus 14 px, at a fixed height of 20, unlike AddHdr, which
    /// takes an explicit width and a height of 22.
    /// </summary>
    void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    /// <summary>[조회조건 헤더] 지정한 폭의 가운데 정렬 헤더 라벨</summary>
    void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// A read-only box outside the tab order. In this class only DoCustSearch fills it, and the
    /// clears in DoCustSearch and txtCust_TextChanged empty it.
    /// </summary>
    static void StyleRo(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.ReadOnly = true;
        tb.TabStop = false;
        tb.BackColor = Color.FromArgb(245, 247, 252);
        tb.TextAlign = HorizontalAlignment.Left;
    }

    static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }


    /// <summary>
    /// Makes the grid read-only, with no placeholder new row, single full-row selection and fixed
    /// column widths. rowH sets the row template height, which is 24 on this form.
    /// </summary>
    void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 9, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;

        var headerStyle = g.ColumnHeadersDefaultCellStyle;
        headerStyle.BackColor = Color.FromArgb(51, 68, 100);
        headerStyle.ForeColor = Color.White;
        headerStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped. Any other ContentAlignment falls back to
        // MiddleLeft.
        DataGridViewContentAlignment dga = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft,
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = dga,
                ForeColor = Color.Black
            }
        };
    }

    /// <summary>
    /// Per-customer accumulator. q holds one sum per month, indexed like the window list, and tot
    /// sums every row for the customer, including rows outside the window.
    /// </summary>
    class Cust
    {
        public string nm;
        public decimal tot;
        public decimal[] q = new decimal[12];
    }

    class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// All three gradient stops and the border share the strip's BackColor, so the toolbar paints
    /// as one flat band.
    /// </summary>
    class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    /// <summary>
    /// AutoSize is off, so every button is a fixed 110x32 whatever the length of its caption.
    /// </summary>
    static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>단색 영문 글자를 그린 20x20 아이콘 생성</summary>
    static Image Ic(string letter)
    {
        // The bitmap goes to the caller and is not disposed here. Only the Graphics, Font and
        // StringFormat are disposed.
        var bmp = new Bitmap(20, 20);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using Font f = new("굴림", 10, FontStyle.Bold);
            using StringFormat sf = new()
            { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }

    #region Designer-style properties + Dispose
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    void InitializeComponent()
    {
    }

    ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    /// <summary>
    /// Each setter detaches the handler from the old control before attaching it to the new one, so
    /// reassigning a control never leaves it wired twice. Synchronized makes each accessor lock the
    /// form instance.
    /// </summary>
    ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnClose;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            // The year box gets Enter and F3 navigation and select-all on focus. The month box
            // below gets the same.
            if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }

    TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }

    Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnCal;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }

    TextBox txtCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCust;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.TextChanged -= txtCust_TextChanged; _txtCust.Enter -= txt_Enter; }
            _txtCust = value;
            // Besides navigation and select-all, the customer box hooks TextChanged, which clears
            // the code whenever the name changes.
            if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.TextChanged += txtCust_TextChanged; _txtCust.Enter += txt_Enter; }
        }
    }

    /// <summary>
    /// No handlers are attached, so this setter only stores the field. The same holds for dgv.
    /// </summary>
    TextBox txtCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCode;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtCode = value;
    }

    CheckBox chkQty
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _chkQty;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_chkQty != null) _chkQty.CheckedChanged -= chkQty_CheckedChanged;
            _chkQty = value;
            if (_chkQty != null) _chkQty.CheckedChanged += chkQty_CheckedChanged;
        }
    }

    DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }
    #endregion
}

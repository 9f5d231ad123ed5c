/*
 * Modal grid that shows a prepared DealRow list for one day and returns the picked row as a
 * DealSearchResult. The constructor stores the rows and list kind and builds a grid whose first
 * two headers depend on the kind; Load styles it, restores saved layout, fills it and selects the
 * first row. Enter or a double-click set SelectedResult with DialogResult.OK, while Escape or the
 * close button leave it null with Cancel. Bounds and column widths live in the current user's
 * registry under a key per kind and are written back on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>거래일자(ymd) 기준 명세서 목록 검색창.
/// 모달(DialogResult.OK = 선택, Cancel = 취소). 호출 후 SelectedResult 로 선택값 확인.
/// kind: All=거래명세서 / Unpublished=미발행 / OrderCar=중상주문자료 / Purchase=매입명세서.</summary>
public class frmSearchDeal : Form
{
    private readonly string _ymd;
    private readonly List<DealRow> _rows;
    private readonly DealListKind _kind;

    /// <summary>창 성격에 맞는 레지스트리 이력 경로.
    ///   All(거래명세서)=frmSearchDeal, Unpublished=frmSearchDealPrn, OrderCar=frmSearchOrderCar, Purchase=frmSearchIBGO.</summary>
    private string RegRoot => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + (_kind switch
    {
        DealListKind.Unpublished => "frmSearchDealPrn",
        DealListKind.OrderCar => "frmSearchOrderCar",
        DealListKind.Purchase => "frmSearchIBGO",
        _ => "frmSearchDeal",
    });

    // ── 컨트롤 ────────────────────────────────────────────────
    private readonly Panel pnlTop      = new();
    private readonly DataGridView dgv  = new();
    private readonly StatusStrip stBar = new();
    private readonly ToolStripStatusLabel lblCount = new();
    private readonly Button btnClose   = new();

    /// <summary>선택 결과 — 일련번호 + 거래처코드 + 거래처명 + 전표번호.
    /// 선택 없이 닫히면 null.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DealSearchResult SelectedResult { get; set; }

    internal frmSearchDeal(string ymd, List<DealRow> rows, DealListKind kind = DealListKind.All)
    {
        _ymd  = ymd;
        _rows = rows ?? new List<DealRow>();
        // _kind must be set before InitializeComponent, because the column headers read Col1Header
        // and Col2Header.
        _kind = kind;
        InitializeComponent();
        // Replaces the generic title set in InitializeComponent with the kind's title.
        Text = DealSearchHelper.TitleOf(_kind);
        Load            += frmSearchDeal_Load;
        FormClosed      += frmSearchDeal_FormClosed;
        dgv.CellDoubleClick += dgv_CellDoubleClick;
        dgv.KeyDown     += dgv_KeyDown;
        btnClose.Click  += btnClose_Click;
    }

    // ── Load / ESC / Enter ───────────────────────────────────
    private void frmSearchDeal_Load(object sender, EventArgs e)
    {
        GridStyleHelper.ApplyPopup(this);
        ApplyFont();
        RestoreSettings();
        FillGrid();

        if (dgv.Rows.Count == 0)
        {
            DialogResult = DialogResult.Cancel;   // ShowDialog 미체결 방지
            Close();
            return;
        }
        // ClearSelection 후 첫 행 선택 + 셀 포커스
        dgv.ClearSelection();
        dgv.Rows[0].Selected = true;
        // Setting CurrentCell as well as Selected lets Enter pick the first row straight away.
        dgv.CurrentCell = dgv.Rows[0].Cells[0];
        dgv.Focus();
    }

    private void frmSearchDeal_FormClosed(object sender, FormClosedEventArgs e) => SaveSettings();

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Enter is handled at form level and returns true, so it chooses the selected row rather
        // than being passed on.
        if (keyData == Keys.Enter)
        {
            SelectCurrentRow();
            return true;
        }
        if (keyData == Keys.Escape)
        {
            SelectedResult = null;
            DialogResult = DialogResult.Cancel;
            Close();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 그리드 ────────────────────────────────────────────────
    private void FillGrid()
    {
        dgv.Rows.Clear();
        foreach (var r in _rows)
        {
            // Cell values follow the six columns built in InitializeComponent, in order; Seq and
            // JunNo are rounded to whole numbers, e.g. 12.0 shows as "12".
            int i = dgv.Rows.Add(
                ((int)Math.Round(r.Seq)).ToString(),
                r.Sangho?.Trim() ?? "",
                ((int)Math.Round(r.JunNo)).ToString(),
                r.Item?.Trim() ?? "",
                FmtMoney(r.Kum),
                r.Gubun?.Trim() ?? "");
            // The row object is kept in Tag so SelectCurrentRow reads the original values, not the
            // formatted text.
            dgv.Rows[i].Tag = r;
        }
        // Shows the day as YYYY/MM/DD and the count with thousands separators, e.g. 1234 rows as
        // 1,234.
        lblCount.Text = $"  {_ymd[..4]}/{_ymd.Substring(4, 2)}/{_ymd.Substring(6, 2)}   DataCount : {_rows.Count:#,##0}";
    }

    /// <summary>
    /// Thousands separators with up to two decimals: 1000 gives "1,000", 1234.5 gives "1,234.5";
    /// null gives an empty cell.
    /// </summary>
    private static string FmtMoney(decimal? v) => v.HasValue ? v.Value.ToString("#,##0.##") : "";

    private void SelectCurrentRow()
    {
        // Full-row single selection allows at most one selected row; with none, nothing happens
        // and the dialog stays open.
        if (dgv.SelectedRows.Count == 0) return;
        var item = dgv.SelectedRows[0].Tag as DealRow;
        if (item == null) return;
        SelectedResult = new DealSearchResult
        {
            Seq    = (int)Math.Round(item.Seq),
            CustCd = item.CustCd?.Trim() ?? "",
            CustNm = item.Sangho?.Trim() ?? "",   // 목록 행에서 거래처명까지 확보(원장 재조회 불필요)
            JunNo  = (int)Math.Round(item.JunNo),
        };
        DialogResult = DialogResult.OK;
        Close();
    }

    private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // RowIndex is -1 on the header row, so double-clicking a header selects nothing.
        if (e.RowIndex >= 0) SelectCurrentRow();
    }

    private void dgv_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { SelectCurrentRow(); e.Handled = true; }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        SelectedResult = null;
        DialogResult = DialogResult.Cancel;
        Close();
    }

    // ── 폰트 ──────────────────────────────────────────────────
    private void ApplyFont()
    {
        AppFontManager.Apply(this);   // 중앙 폰트 정책
        dgv.RowTemplate.Height = 30;
    }

    // ── 레지스트리 ────────────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            using var rk = Registry.CurrentUser.CreateSubKey(RegRoot);
            // Bounds are saved only in the normal state so a minimized or maximized size is never
            // stored.
            if (WindowState == FormWindowState.Normal)
            {
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            // Widths are stored by column index as COL_W_0, COL_W_1 and so on, and read back by
            // the same index.
            for (int i = 0; i < dgv.Columns.Count; i++)
                rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
        }
        catch (Exception ex) { ErrorLogger.Log("frmSearchDeal.SaveSettings", ex); }
    }

    private void RestoreSettings()
    {
        try
        {
            // With no key yet, the designer size and centred start position stay unchanged.
            using var rk = Registry.CurrentUser.OpenSubKey(RegRoot);
            if (rk == null) return;
            int left   = RegGetInt(rk, "FORM_LEFT",  200);
            int top    = RegGetInt(rk, "FORM_TOP",   200);
            int width  = RegGetInt(rk, "FORM_WIDTH", 900);
            int height = RegGetInt(rk, "FORM_HEIGHT", 520);
            // Sizes below the form's minimum fall back to the 900×520 default.
            if (width  < 600) width  = 900;
            if (height < 380) height = 520;
            var wa = Screen.PrimaryScreen!.WorkingArea;
            // A position outside the primary working area is reset; e.g. with a 1920-pixel-wide
            // area, left 1800 exceeds 1720 and becomes 200.
            if (left < 0 || left > wa.Width  - 200) left = 200;
            if (top  < 0 || top  > wa.Height - 200) top  = 200;
            SetBounds(left, top, width, height);

            // Widths are applied only when the first one was saved; saved widths of 10 or less are
            // skipped.
            if (rk.GetValue("COL_W_0") != null)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    int w = RegGetInt(rk, $"COL_W_{i}", 0);
                    if (w > 10) dgv.Columns[i].Width = w;
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmSearchDeal.RestoreSettings", ex); }
    }

    private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
    {
        var val = rk.GetValue(name);
        if (val == null) return defaultVal;
        // Reading through ToString lets a DWord or a numeric string parse; anything else gives the
        // default.
        return int.TryParse(val.ToString(), out int r) ? r : defaultVal;
    }

    // ── UI 구성 ──────────────────────────────────────────────
    // C# 폼: 900×520 (MinimumSize 600×380)
    private string Col1Header => _kind == DealListKind.OrderCar ? "차수" : "일련번호";
    /// <summary>
    /// Col1Header above names the first column 차수 for OrderCar because that list's Seq is read from
    /// chasu_1151.
    /// </summary>
    private string Col2Header => _kind == DealListKind.OrderCar ? "상호"
                                : _kind == DealListKind.Purchase ? "매입처" : "매출처";

    /// <summary>
    /// Builds the fixed six-column layout once. The close button starts 98 pixels left of the
    /// panel's current width and is anchored right, so it keeps its right margin as the panel
    /// widens. The grid is added first so it docks last and fills the space left by the top panel
    /// and status bar.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();

        // 폼 기본
        Text = "거래명세서목록";
        Font = new Font("굴림", 10F, FontStyle.Bold);
        BackColor = Color.FromArgb(240, 242, 248);

        MinimumSize = new Size(600, 380);
        Size = new Size(900, 520);
        StartPosition = FormStartPosition.CenterParent;

        KeyPreview = true;
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox     = false;

        // ── 상단 패널 ────────────────────────────────────────
        pnlTop.Dock      = DockStyle.Top;
        pnlTop.Height    = 42;
        pnlTop.BackColor = Color.FromArgb(51, 68, 100);
        pnlTop.Padding   = new Padding(6, 6, 6, 4);

        var lblHint = new Label
        {
            Text      = "더블클릭 또는 Enter : 선택",
            ForeColor = Color.White,
            Font      = new Font("굴림", 10F, FontStyle.Bold),
            Size      = new Size(260, 26),
            Location  = new Point(8, 8),
            TextAlign = ContentAlignment.MiddleLeft,
        };

        btnClose.Text                                  = "종료 (ESC)";
        btnClose.FlatStyle                             = FlatStyle.Flat;
        btnClose.FlatAppearance.BorderColor            = Color.FromArgb(100, 120, 160);
        btnClose.BackColor                             = Color.FromArgb(180, 60, 60);
        btnClose.ForeColor                             = Color.White;
        btnClose.Font                                  = new Font("굴림", 9F, FontStyle.Bold);
        btnClose.Size                                  = new Size(90, 26);
        btnClose.Anchor                                = AnchorStyles.Top | AnchorStyles.Right;
        btnClose.Location                              = new Point(pnlTop.Width - 98, 8);

        pnlTop.Controls.AddRange(new Control[] { lblHint, btnClose });

        // ── 하단 상태바 ──────────────────────────────────────
        stBar.BackColor    = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip   = false;

        lblCount.ForeColor = Color.White;
        lblCount.Font      = new Font("굴림", 10F, FontStyle.Bold);
        lblCount.AutoSize  = true;
        lblCount.Spring    = true;
        lblCount.TextAlign = ContentAlignment.MiddleLeft;

        stBar.Items.Add(lblCount);

        // ── 그리드 ───────────────────────────────────────────
        dgv.Dock                      = DockStyle.Fill;
        dgv.BackgroundColor           = Color.White;
        dgv.BorderStyle               = BorderStyle.None;
        dgv.RowHeadersVisible         = false;
        dgv.AllowUserToAddRows        = false;
        dgv.AllowUserToDeleteRows     = false;
        dgv.ReadOnly                  = true;
        dgv.SelectionMode             = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect               = false;
        dgv.GridColor                 = Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle           = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight               = 28;
        dgv.ColumnHeadersHeightSizeMode       = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgv.RowTemplate.Height                = 30;
        dgv.AllowUserToResizeColumns          = true;

        var hs = dgv.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);  // 그리드 행 폰트 정책
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.DefaultCellStyle.SelectionBackColor       = Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor       = Color.Black;

        var colDefs = new[]
        {
            (Col1Header,            DataGridViewContentAlignment.MiddleCenter, 80),
            (Col2Header,            DataGridViewContentAlignment.MiddleLeft,  220),
            ("전표번호",             DataGridViewContentAlignment.MiddleCenter, 80),
            ("항목",                DataGridViewContentAlignment.MiddleLeft,  250),
            ("금액",                DataGridViewContentAlignment.MiddleRight,  110),
            ("구분",                DataGridViewContentAlignment.MiddleCenter, 80),
        };

        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;   // 수동 폭(colDefs) 유지
        foreach (var (hdr, align, w) in colDefs)
        {
            dgv.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText     = hdr,
                ReadOnly       = true,
                SortMode       = DataGridViewColumnSortMode.NotSortable,
                Width          = w,
                MinimumWidth   = 30,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding   = new Padding(4, 0, 4, 0),
                },
            });
        }

        // ── 폼에 추가 (Dock 역순) ────────────────────────────
        Controls.Add(dgv);
        Controls.Add(pnlTop);
        Controls.Add(stBar);

        ResumeLayout(false);
        PerformLayout();
    }
}

/*
 * Shows a product search popup that lists product rows in a read-only grid and hands the chosen
 * product back to the caller. The constructor works out the layout before any control exists: buy
 * or sale side, price titles, whether prices split into box and each columns, whether the second
 * price shows, and whether the first price is hidden. Those flags then set which price columns are
 * visible and whether a grouped header is drawn. Double-click or Enter fills SelectedResult and
 * closes the form; the end button, Escape or Alt+E clear it and close. Window bounds and column
 * widths are restored from the registry on Load and saved on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.Information;
using static Microsoft.VisualBasic.Interaction;
using static Microsoft.VisualBasic.Strings;
namespace SylaFen
{
    /// <summary>frmSearchJepum — 상품 검색 팝업 (타닉Wj: frmSearchJepum).</summary>
    public class frmSearchJepum : Form
    {
        // 방안: 입력-조회 팝업 색상 통일 — 배경 연노랑 + 그리드 헤드 주황(요청 팔레트).
        internal static readonly Color PopupBackColor = Color.FromArgb(0xFF, 0xFF, 0xE6);
        /// <summary>
        /// Shared by the status strip and the band label above the grid.
        /// </summary>
        private static readonly Color BandColor = Color.FromArgb(0xE1, 0x73, 0x19);
        /// <summary>
        /// Column header background, set in the constructor and again in ApplyPopupColors.
        /// </summary>
        private static readonly Color GridHeadColor = Color.FromArgb(0x8C, 0x50, 0x1E);
        private Panel pnlTop = new Panel();
        private Label lblTitle = new Label();
        private Button btnEnd = new Button();
        private DataGridView dgv = new DataGridView();
        private StatusStrip stBar = new StatusStrip();
        private ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();

        /// <summary>
        /// Column indexes into dgv.Columns; they must follow the order of the AddRange call in the
        /// constructor and the value order in FillGrid.
        /// </summary>
        private const int CCODE = 0;
        private const int CNAME = 1;
        private const int CSPEC = 2;
        private const int CUNIT = 3;
        private const int CCNT = 4;
        private const int CVAT = 5;
        private const int CBBAR = 6;
        private const int CEBAR = 7;
        private const int CP1BOX = 8;
        private const int CP1EA = 9;
        private const int CP2BOX = 10;
        private const int CP2EA = 11;

        private readonly string _keyword;
        private readonly string _custGb;
        private readonly string _custMg;
        private readonly string _custCd;
        private readonly string _jpStop;
        private readonly string _dangb;
        private readonly bool _buy;
        /// <summary>
        /// Quantity rule read from settings, defaulting to '2' on the buy side and '3' on the sale
        /// side; only '2' can turn on the box/each split.
        /// </summary>
        private readonly char _rule;
        /// <summary>
        /// True when each price shows as separate box and each columns with a grouped header.
        /// </summary>
        private readonly bool _boxEa;
        /// <summary>
        /// Whether the second price group is shown.
        /// </summary>
        private readonly bool _show2;
        /// <summary>
        /// Set only on the sale side when prices are hidden, and then hides the first each-price
        /// column.
        /// </summary>
        private readonly bool _hideP1;
        private readonly string _t1;
        private readonly string _t2;

        /// <summary>
        /// Coloured band docked above the grid.
        /// </summary>
        private readonly Label lblBand = new Label();

        /// <summary>호출측 폼에서 읽는 결과(OK 시점에 채움). 취소 시 null.</summary>
        /// <remarks>
        /// WinForms 디자이너 직렬화 방지(Browsable false).
        /// </remarks>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public JepumSearchResult? SelectedResult { get; set; }

        /// <summary>초기 목록으로 그리드를 채운 상품 검색 팝업을 만든다.</summary>
        /// <remarks>
        /// 연노랑 배경 + 주황 그리드 헤드(요청 팔레트).
        /// </remarks>
        internal frmSearchJepum(string keyword, string custGb, string custMg,
            string custCd, string jpStop, string dangb, List<Wj020Row>? initialList)
        {
            // Null arguments become empty strings, so the settings lookups below never receive
            // null.
            _keyword = keyword ?? "";
            _custGb = custGb ?? "";
            _custMg = custMg ?? "";
            _custCd = custCd ?? "";
            _jpStop = jpStop ?? "";
            _dangb = dangb ?? "";
            _buy = JepumSearchHelper.IsBuySide(_custGb);
            _rule = _buy ? AppSetting.QtyRuleOf("QTY_BUY", '2') : AppSetting.QtyRuleOf("QTY_SALE", '3');
            _t1 = AppSetting.SearchPriceTitle(_buy, 1);
            _t2 = AppSetting.SearchPriceTitle(_buy, 2);
            // An empty configured title falls back to the default title for that price slot.
            if (_t1.Length == 0) _t1 = AppSetting.SearchPriceTitleDefault(1);
            if (_t2.Length == 0) _t2 = AppSetting.SearchPriceTitleDefault(2);
            _show2 = AppSetting.SearchPriceGroup(_buy, 2) != 'N';
            // The sale-side override replaces the first title; the second group shows only if the
            // override has a second price, otherwise _t2 keeps its configured title but stays
            // hidden.
            if (JepumSearchHelper.HasPriceOverride && !_buy)
            {
                _t1 = JepumSearchHelper.PriceOverrideTitle;
                _show2 = JepumSearchHelper.HasPriceOverride2;
                if (_show2) _t2 = JepumSearchHelper.PriceOverrideTitle2;
            }
            // A list is flat only when it is non-empty and every row has a null pgrp; an empty or
            // null list is never flat.
            bool flat = initialList != null && initialList.Count > 0
                        && initialList.TrueForAll(x => x.pgrp == null);
            if (flat)
                _show2 = true; // 평면 단가 — 항상 2칸.
            // Flat lists never split, whatever the rule. Example: rule '2' with grouped rows gives
            // _boxEa true, while rule '2' with a flat list gives false.
            _boxEa = !flat && _rule == '2';
            // 단가 숨김 — 매출측에만 적용.
            if (JepumSearchHelper.HidePrice && !_buy)
            {
                _hideP1 = true;
                _show2 = false;
                _boxEa = false;
            }

            SuspendLayout();
            Text = "상품 검색";
            AutoScaleMode = AutoScaleMode.None;
            StartPosition = FormStartPosition.CenterParent;
            MinimumSize = new Size(760, 420);
            Size = new Size(1000, 600);
            BackColor = PopupBackColor;
            Font = new Font("굴림", 10F, FontStyle.Bold);
            KeyPreview = true;

            MaximizeBox = true;
            MinimizeBox = false;
            ImeMode = ImeMode.Hangul;

            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 40;
            pnlTop.BackColor = PopupBackColor;
            pnlTop.Padding = new Padding(6, 6, 6, 6);

            lblTitle.Text = "상품 검색";
            lblTitle.AutoSize = false;
            lblTitle.Location = new Point(8, 8);
            lblTitle.Size = new Size(360, 24);
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.Font = new Font("굴림", 11F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(0x28, 0x37, 0x5A);

            btnEnd.Text = "종료(&E)";
            btnEnd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnEnd.Location = new Point(ClientSize.Width - 116, 6);
            btnEnd.Size = new Size(100, 28);
            btnEnd.Font = new Font("굴림", 9F, FontStyle.Bold);
            btnEnd.FlatStyle = FlatStyle.Flat;
            btnEnd.BackColor = Color.FromArgb(0x5A, 0x64, 0x78);
            btnEnd.ForeColor = Color.White;
            pnlTop.Controls.AddRange(new Control[] { lblTitle, btnEnd });

            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(0xD2, 0xD7, 0xE6);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // 헤더 ForeColor/BackColor 반영.
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 30;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = GridHeadColor;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // 단가 컬럼 폭 — 박스/낱개 분할 시 80, 아니면 95.
            int priceW = _boxEa ? 80 : 95;
            // Column names change with the layout, e.g. the first box column is P1BOX when split
            // and P1BOX_X when not, so the widths saved under COLW_ plus the name are kept apart
            // for each layout.
            dgv.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("JPCD", "품번", 90, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("JPNM", "품명", 260, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("SPEC", "규격", 120, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("DANWI", "관리단위", 60, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("CNT", "입수", 55, DataGridViewContentAlignment.MiddleRight),
                ColTxt("VAT", "과세", 55, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("BBAR", "박스바코드", 120, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("EBAR", "낱개바코드", 120, DataGridViewContentAlignment.MiddleLeft),
                ColTxt(_boxEa ? "P1BOX" : "P1BOX_X", _t1 + " 박스", priceW, DataGridViewContentAlignment.MiddleRight),
                ColTxt(_boxEa ? "P1EA_B" : "P1EA", _boxEa ? _t1 + " 낱개" : _t1, priceW, DataGridViewContentAlignment.MiddleRight),
                ColTxt(_boxEa ? "P2BOX" : "P2BOX_X", _t2 + " 박스", priceW, DataGridViewContentAlignment.MiddleRight),
                ColTxt(_boxEa ? "P2EA_B" : "P2EA", _boxEa ? _t2 + " 낱개" : _t2, priceW, DataGridViewContentAlignment.MiddleRight)
            });
            // Hidden columns still carry their values, and SelectAndClose reads the bar codes from
            // them.
            dgv.Columns[CBBAR].Visible = false; // 바코드 컬럼 숨김
            dgv.Columns[CEBAR].Visible = false;

            // Example: with _boxEa false and _show2 true, only P1EA and P2EA stay visible among
            // the price columns.
            dgv.Columns[CP1BOX].Visible = _boxEa;
            dgv.Columns[CP2BOX].Visible = _boxEa && _show2;
            dgv.Columns[CP2EA].Visible = _show2;
            if (_hideP1) dgv.Columns[CP1EA].Visible = false;

            stBar.BackColor = BandColor;
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            lblBand.Dock = DockStyle.Top;
            lblBand.Height = 32;
            lblBand.BackColor = BandColor;
            lblBand.ForeColor = Color.White;
            lblBand.Font = new Font("굴림", 13F, FontStyle.Bold);
            lblBand.TextAlign = ContentAlignment.MiddleLeft;
            lblBand.Padding = new Padding(10, 0, 0, 0);
            lblBand.Text = "상품 검색 (전체 상품)";

            // The Fill grid is added first, so the later-added band and status strip take their
            // edges and the grid fills what remains.
            Controls.Add(dgv);
            Controls.Add(lblBand);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();

            // Filled before Load, so the first row exists when Load sets the current cell.
            FillGrid(initialList);

            Load += frmSearchJepum_Load;
            FormClosed += frmSearchJepum_FormClosed;
            dgv.CellDoubleClick += dgv_CellDoubleClick;
            dgv.KeyDown += dgv_KeyDown;
            btnEnd.Click += btnEnd_Click;
        }

        /// <summary>
        /// Builds a fixed-width, read-only, unsortable text column with padded cells; MinimumWidth
        /// 24 bounds how narrow the user can drag it.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string name, string header, int width, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = header,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = width,
                MinimumWidth = 24,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding = new Padding(4, 0, 4, 0)
                }
            };
            return c;
        }

        /// <summary>
        /// Palette and group header are applied after the shared style and font helpers, so their
        /// settings are the last ones set; saved bounds and widths come after that.
        /// </summary>
        private void frmSearchJepum_Load(object? sender, EventArgs e)
        {
            GridStyleHelper.ApplyPopup(this);
            AppFontManager.Apply(this);
            ApplyPopupColors();
            ApplyPriceHeader();
            RestoreSettings();
            if (dgv.Rows.Count > 0)
            {
                // Starts on the name column of the first row so Enter picks it at once.
                dgv.CurrentCell = dgv.Rows[0].Cells[1];
                dgv.Focus();
            }
        }

        /// <summary>팝업 팔레트 — 폼·그리드 색상 재적용.</summary>
        private void ApplyPopupColors()
        {
            // Repeats the constructor colours for the form, panel, grid and bars.
            BackColor = PopupBackColor;
            pnlTop.BackColor = PopupBackColor;
            dgv.BackgroundColor = Color.White;
            dgv.DefaultCellStyle.BackColor = Color.White;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = GridHeadColor;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            stBar.BackColor = BandColor;
            lblBand.BackColor = BandColor;
        }

        private void frmSearchJepum_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized window's bounds are not its normal size and place, so nothing is saved
            // then.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // Pairs with the Attach in ApplyPriceHeader.
            GridGroupHeader.Detach(dgv);
        }

        /// <summary>헤더 그룹 위로 올리기 — P1/P2×박스/낱개일 때(태그 고정, 제목은 설정 타이틀).</summary>
        private void ApplyPriceHeader()
        {
            // Without the split there is nothing to group, so any attached header is removed.
            if (!_boxEa)
            {
                GridGroupHeader.Detach(dgv);
                return;
            }
            // Each group is a title over the box and each column indexes, with sub-labels for each
            // column; the second group is added only when its columns are visible.
            var groups = new List<(string, int[])> { (_t1, new[] { CP1BOX, CP1EA }) };
            var sub = new Dictionary<int, string> { [CP1BOX] = "박스", [CP1EA] = "낱개" };
            if (_show2)
            {
                groups.Add((_t2, new[] { CP2BOX, CP2EA }));
                sub[CP2BOX] = "박스";
                sub[CP2EA] = "낱개";
            }
            GridGroupHeader.Attach(dgv, groups, sub);
        }

        /// <summary>Wj020 조회 행으로 그리드 표시 — 거래처 특가는 단가1 셀 강조.</summary>
        private void FillGrid(List<Wj020Row>? rows)
        {
            // Clears old rows first; an empty or null list leaves the grid empty and the status
            // shows no results.
            dgv.Rows.Clear();
            if (rows == null || rows.Count == 0)
            {
                lblStatus.Text = "  결과 없음";
                return;
            }
            bool anySpecial = false;
            foreach (var r in rows)
            {
                // A missing or non-positive pack count shows as 1, e.g. null or 0 displays "1".
                decimal cnt = r.cnt_020 ?? 0;
                if (cnt <= 0m) cnt = 1m;
                decimal p1box;
                decimal p1ea;
                decimal p2box;
                decimal p2ea;
                // Grouped rows take all four prices; flat rows show boxga in the first each column
                // and eaga in the second, with the box prices left at zero so they display blank.
                if (r.pgrp != null)
                {
                    p1box = r.p1box ?? 0m;
                    p1ea = r.p1ea ?? 0m;
                    p2box = r.p2box ?? 0m;
                    p2ea = r.p2ea ?? 0m;
                }
                else
                {
                    p1box = 0m;
                    p1ea = r.boxga ?? 0m;
                    p2box = 0m;
                    p2ea = r.eaga ?? 0m;
                }
                // Values follow the column order, so the unit_020 value lands in the spec column
                // and the danwi_020 value in the unit column.
                int idx = dgv.Rows.Add(
                    (r.jpcd_020 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(), (r.unit_020 ?? "").Trim(),
                    (r.danwi_020 ?? "").Trim(), cnt.ToString("N0"), (r.vat_020 ?? "").Trim(),
                    (r.boxbarcode_020 ?? "").Trim(), (r.eabarcode_020 ?? "").Trim(),
                    Money(p1box), Money(p1ea), Money(p2box), Money(p2ea));
                // Rows with spflag 1 colour both first-price cells blue on light yellow, and the
                // status line then adds a legend for that colour.
                if ((r.spflag ?? 0) == 1)
                {
                    anySpecial = true;
                    foreach (int c in new[] { CP1BOX, CP1EA })
                    {
                        var st = dgv.Rows[idx].Cells[c].Style;
                        st.ForeColor = Color.Blue;
                        st.BackColor = Color.FromArgb(0xFF, 0xFA, 0xCD);
                    }
                }
            }
            lblStatus.Text = $"  상품 — 총 {dgv.Rows.Count:#,##0}건 · 더블클릭/Enter 로 선택"
                             + (anySpecial ? "   ※ 파란 단가 = 거래처 특가" : "");
        }

        /// <summary>
        /// Zero and null both show as an empty cell; otherwise N0 gives whole numbers with group
        /// separators, e.g. 12500 becomes "12,500".
        /// </summary>
        private static string Money(decimal? v)
            => (v ?? 0m) == 0m ? "" : (v ?? 0m).ToString("N0");

        private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Header double-clicks arrive with RowIndex -1 and are ignored.
            if (e.RowIndex >= 0) SelectAndClose(e.RowIndex);
        }

        private void dgv_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // The key is marked handled so no KeyPress follows it; the row current at the time
                // of the press is the one chosen.
                e.SuppressKeyPress = true;
                if (dgv.CurrentRow != null) SelectAndClose(dgv.CurrentRow.Index);
            }
        }

        /// <summary>선택 — 결과 채우고 폼을 닫는다.</summary>
        private void SelectAndClose(int rowIndex)
        {
            // An out-of-range index or a row with an empty code leaves SelectedResult untouched
            // and the form open.
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
            var row = dgv.Rows[rowIndex];
            string jpCd = Conversions.ToString(row.Cells[CCODE].Value ?? "").Trim();
            if (jpCd.Length == 0) return;
            decimal cnt = 0m;
            // The count cell holds N0 text, so commas are removed before parsing, e.g. "1,200"
            // becomes 1200; a failed parse leaves 0, which then becomes 1.
            decimal.TryParse(Conversions.ToString(row.Cells[CCNT].Value ?? "0").Replace(",", ""), out cnt);
            if (cnt <= 0m) cnt = 1m;
            SelectedResult = new JepumSearchResult
            {
                JpCd = jpCd,
                JpNm = Conversions.ToString(row.Cells[CNAME].Value ?? "").Trim(),
                Unit = Conversions.ToString(row.Cells[CSPEC].Value ?? "").Trim(), // 폼 2열 "규격"
                Danwi = Conversions.ToString(row.Cells[CUNIT].Value ?? "").Trim(),
                BoxCnt = cnt,
                VatGb = Conversions.ToString(row.Cells[CVAT].Value ?? "").Trim(),
                BoxBarcode = Conversions.ToString(row.Cells[CBBAR].Value ?? "").Trim(),
                EaBarcode = Conversions.ToString(row.Cells[CEBAR].Value ?? "").Trim()
            };
            Close();
        }

        private void btnEnd_Click(object? sender, EventArgs e)
        {
            // A cancelled search always leaves the caller a null result.
            SelectedResult = null;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled at form level before the grid sees the key, so Escape and Alt+E close the
            // popup from any control, matching the button's &E mnemonic.
            if (keyData == Keys.Escape || keyData == (Keys.Alt | Keys.E))
            {
                btnEnd_Click(btnEnd, EventArgs.Empty);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ---- 창 크기·위치·컬럼폭 저장/복원 (레지스트리)
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSearchJepum";

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it; any registry error is swallowed, and
                // the form closes without saving.
                using (RegistryKey? rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("LEFT", Left, RegistryValueKind.DWord);
                    rk.SetValue("TOP", Top, RegistryValueKind.DWord);
                    rk.SetValue("WIDTH", Width, RegistryValueKind.DWord);
                    rk.SetValue("HEIGHT", Height, RegistryValueKind.DWord);
                    foreach (DataGridViewColumn col in dgv.Columns)
                        rk.SetValue("COLW_" + col.Name, col.Width, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey? rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // No saved key means the constructor size and centred start position stay as
                    // they are.
                    if (rk == null) return;
                    int w = RegInt(rk, "WIDTH", 1000), h = RegInt(rk, "HEIGHT", 600);
                    int l = RegInt(rk, "LEFT", Left), t = RegInt(rk, "TOP", Top);
                    // Saved sizes below MinimumSize are raised to it, e.g. a stored width of 500
                    // becomes 760.
                    w = Math.Max(w, MinimumSize.Width);
                    h = Math.Max(h, MinimumSize.Height);
                    SetBounds(l, t, w, h);
                    foreach (DataGridViewColumn col in dgv.Columns)
                    {
                        int cw = RegInt(rk, "COLW_" + col.Name, 0);
                        // A missing value reads as 0, and anything up to 10 is ignored, so the
                        // ColTxt width stays.
                        if (cw > 10) col.Width = cw;
                    }
                }
            }
            catch { }
        }

        private static int RegInt(RegistryKey rk, string name, int defaultVal)
        {
            object? v = rk.GetValue(name);
            // Reads through ToString, so both DWORD and string values parse; a missing or
            // non-numeric value returns the default.
            return v != null && int.TryParse(v.ToString(), out int i) ? i : defaultVal;
        }
    }
}

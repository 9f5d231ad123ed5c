/*
 * Shows a popup grid of the products and unit prices registered under one customer's contract, and
 * lets the user either pick one row as the result or delete contract rows from the database. The
 * constructor builds every control, fills the grid from the list the caller passes in and wires
 * the events. Load then applies shared styling and restores the saved window bounds and column
 * widths, which FormClosed writes back. Picking a row copies its cells into SelectedResult and
 * closes the form, while closing by button or key leaves it null. Deletion picks its table from
 * the customer kind and management fields, runs in one transaction, then removes and renumbers the
 * grid rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;

namespace SylaFen
{
    // 계약단가 정보 — 거래처별 등록된 상품·단가 팝업.
    public class frmJPCUST : Form
    {
        // ── 팝업 공통 색상
        private static readonly System.Drawing.Color PopupBackColor = System.Drawing.Color.FromArgb(222, 234, 250);
        /// <summary>
        /// Shared by the status strip and the top band label, and set on both again in
        /// ApplyPopupColors after Load.
        /// </summary>
        private static readonly System.Drawing.Color BandColor      = System.Drawing.Color.FromArgb(35, 95, 175);
        /// <summary>
        /// Header background, re-applied in ApplyPopupColors after the shared styling helpers run
        /// in Load, so this value is the one left in effect.
        /// </summary>
        private static readonly System.Drawing.Color GridHeadColor  = System.Drawing.Color.FromArgb(51, 68, 100);

        // ── 입력 ─────────────────────────────────────────────────────────────
        private readonly string _custGb;
        /// <summary>
        /// Only compared with "영업" when choosing the delete table; any other value selects the
        /// other table of the pair.
        /// </summary>
        private readonly string _custMg;
        /// <summary>
        /// Customer code used for the band caption lookup and as the customer key in every delete
        /// statement; an empty code leaves the band showing only the title.
        /// </summary>
        private readonly string _custCd;
        private readonly string _jpStop;
        private readonly string _dangb;
        private readonly string _keyword;
        /// <summary>
        /// Table-name prefix that every query puts before a numeric suffix, e.g. "WJ" + "030" gives
        /// WJ030; a non-blank tblPrefix argument replaces it, trimmed.
        /// </summary>
        private string _pfx = "WJ";
        private string _saup = AppGlobals.SaupCd;

        // ── 출력 ─────────────────────────────────────────────────────────────
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public JepumSearchResult? SelectedResult { get; set; }

        // ── 컨트롤 ───────────────────────────────────────────────────────────
        private Panel            pnlTop;
        /// <summary>
        /// The literal text here is replaced in the constructor by the form title, so the caption
        /// follows the 매입처 check.
        /// </summary>
        private Label            lblTitle     = new() { Text = "매출계약단가", AutoSize = false,
            TextAlign = ContentAlignment.MiddleLeft,
            Font      = new Font("굴림", 11f, FontStyle.Bold) };
        private Button           btnEnd;
        private Button           btnDel;
        /// <summary>
        /// Read-only grid with single full-row selection; after construction its cells are the only
        /// store of the listed data, so selection and deletion read values back from them.
        /// </summary>
        private DataGridView     dgv;
        private StatusStrip      stBar;
        /// <summary>
        /// Shows either the empty message or the row count with key hints; UpdateStatus rewrites it
        /// after filling and after each delete.
        /// </summary>
        private ToolStripStatusLabel lblStatus = new() { ForeColor = Color.White,
            Font      = new Font("굴림", 10f, FontStyle.Bold), Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        /// <summary>
        /// Replaced by a new docked label in the constructor; only that instance is added to the
        /// form.
        /// </summary>
        private Label            lblBand = new Label();
        /// <summary>
        /// Per-user registry key under HKEY_CURRENT_USER holding the window bounds and one width
        /// value per grid column.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPCUST";

        // ── 열 번호 ──────────────────────────────────────────────────────────
        private const int CMARK = 0;
        /// <summary>
        /// These indexes must match the order of columns added in the constructor; cells are read
        /// back by index, so reordering the AddRange list without updating them would feed wrong
        /// values into SelectedResult and the delete keys.
        /// </summary>
        private const int CCODE = 1;
        private const int CNAME = 2;
        /// <summary>
        /// CSPEC holds the 규격 text filled from unit_020 and is returned as Unit, while CUNIT holds
        /// danwi_020 and is returned as Danwi.
        /// </summary>
        private const int CSPEC = 3;
        private const int CUNIT = 4;
        /// <summary>
        /// Holds the N0-formatted 입수 count, at least 1, which SelectAndClose parses back after
        /// removing thousands separators.
        /// </summary>
        private const int CCNT  = 5;
        private const int CVAT  = 6;
        /// <summary>
        /// Display only; SelectAndClose does not copy the 낱개가 price into the result.
        /// </summary>
        private const int CEAGA = 7;
        /// <summary>
        /// Shows the trimmed sys_update text and is not returned in the result.
        /// </summary>
        private const int CTIME = 8;

        // ── 생성자 ───────────────────────────────────────────────────────────
        internal frmJPCUST(string keyword, string custGb, string custMg,
            string custCd, string jpStop, string dangb, List<Wj020Row> initialList, string? tblPrefix = null,
            string? saup = null)
        {
            // Blank or whitespace-only prefixes keep the default; others are trimmed before they
            // are used in table names.
            if (!string.IsNullOrWhiteSpace(tblPrefix)) _pfx = tblPrefix.Trim();
            // A null saup keeps the default, but any non-null value, even an empty one, is stored
            // as given.
            if (saup != null) _saup = saup;
            // Null arguments become empty strings, so later comparisons and Trim calls need no
            // null checks.
            _keyword= keyword  ?? "";
            _custGb = custGb   ?? "";
            _custMg = custMg   ?? "";
            _custCd = custCd   ?? "";
            _jpStop = jpStop   ?? "";
            _dangb  = dangb    ?? "";

            // Layout stays suspended while controls are created and is resumed with PerformLayout
            // before the grid is filled.
            this.SuspendLayout();

            // 팝업 형식
            this.Text            = _custGb == "매입처" ? "매입계약단가" : "매출계약단가";
            // Scaling is off, so the fixed pixel sizes below are used as given.
            this.AutoScaleMode   = AutoScaleMode.None;
            this.StartPosition   = FormStartPosition.CenterParent;
            this.MinimumSize     = new System.Drawing.Size(760, 420);
            this.Size            = new System.Drawing.Size(1040, 640);
            this.BackColor       = PopupBackColor;
            this.Font            = new Font("굴림", 10f, FontStyle.Bold);
            // Lets the form see keys before the focused control; Escape, Alt+E and Alt+D are
            // handled in ProcessCmdKey.
            this.KeyPreview      = true;
            this.MaximizeBox     = true;
            this.MinimizeBox     = false;
            this.ImeMode         = ImeMode.Hangul;

            // 상단 패널
            pnlTop = new Panel
            {
                Dock      = DockStyle.Top,
                Size      = new System.Drawing.Size(this.ClientSize.Width, 40),
                BackColor = PopupBackColor,
                Padding   = new Padding(6, 6, 6, 6),
            };
            // Copies the title chosen above, so the caption reads 매입계약단가 only when _custGb is 매입처.
            lblTitle.Text = this.Text;
            lblTitle.Location = new System.Drawing.Point(8, 8);
            lblTitle.Size     = new System.Drawing.Size(360, 24);
            lblTitle.ForeColor = Color.FromArgb(40, 55, 90);

            // Right-anchored at a location computed from the current client width, so both buttons
            // keep their offsets of 224 and 116 pixels from the right edge when the form is
            // resized.
            btnEnd = new Button
            {
                Text      = "종료(&E)",
                Anchor    = AnchorStyles.Top | AnchorStyles.Right,
                Location  = new System.Drawing.Point(this.ClientSize.Width - 224, 6),
                Size      = new System.Drawing.Size(100, 28),
                Font      = new Font("굴림", 9.0f, FontStyle.Bold),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(90, 100, 120),
                ForeColor = Color.White,
            };
            btnDel = new Button
            {
                Text      = "삭제(&D)",
                Anchor    = AnchorStyles.Top | AnchorStyles.Right,
                Location  = new System.Drawing.Point(this.ClientSize.Width - 116, 6),
                Size      = new System.Drawing.Size(100, 28),
                Font      = new Font("굴림", 9.0f, FontStyle.Bold),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(150, 55, 55),
                ForeColor = Color.White,
            };

            pnlTop.Controls.AddRange(new Control[] { lblTitle, btnEnd, btnDel });

            // 그리드
            dgv = new DataGridView
            {
                Dock                        = DockStyle.Fill,
                BackgroundColor             = Color.White,
                BorderStyle                 = BorderStyle.None,
                RowHeadersVisible           = false,
                AllowUserToAddRows          = false,
                AllowUserToDeleteRows       = false,
                ReadOnly                    = true,
                SelectionMode               = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect                 = false,
                Font                        = new Font("굴림", 10f, FontStyle.Bold),
                GridColor                   = Color.FromArgb(210, 215, 230),
                CellBorderStyle             = DataGridViewCellBorderStyle.Single,
                AutoSizeColumnsMode         = DataGridViewAutoSizeColumnsMode.None,
                EnableHeadersVisualStyles   = false,
                ColumnHeadersHeight         = 28,
                RowTemplate                 =
                {
                    Height                  = 30,
                },
            };
            dgv.ColumnHeadersDefaultCellStyle.BackColor     = GridHeadColor;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor     = Color.White;
            // Header font comes from AppFontManager rather than the form's own font.
            dgv.ColumnHeadersDefaultCellStyle.Font          = AppFontManager.GridRowFont(FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment     = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor   = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor         = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor         = Color.Black;
            // Nine read-only, unsortable text columns; their order defines the CMARK through CTIME
            // indexes.
            dgv.Columns.AddRange(
                ColTxt("",     44,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번",  90,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명",  260, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격",  120, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",  55,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",  55,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("과세",  55,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("낱개가", 100, DataGridViewContentAlignment.MiddleRight),
                ColTxt("최근일자", 150, DataGridViewContentAlignment.MiddleCenter)
            );
            // Tints the mark column so the sequence or 삭제 cell stands apart from the data.
            dgv.Columns[CMARK].DefaultCellStyle.BackColor = Color.FromArgb(238, 240, 246);

            // 하단 상태바 + 파랑 밴드
            stBar = new StatusStrip
            {
                BackColor   = BandColor,
                SizingGrip  = false,
            };
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // BandText runs here, so the constructor queries the database for the customer name
            // before the form is shown; a failure there only logs and falls back to the code.
            lblBand = new Label
            {
                Dock      = DockStyle.Top,
                Height    = 32,
                BackColor = BandColor,
                ForeColor = Color.White,
                Font      = new Font("굴림", 13f, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleLeft,
                Padding   = new Padding(10, 0, 0, 0),
                Text      = BandText(),
            };

            // Docked controls are laid out from the last added backwards: stBar takes the bottom,
            // lblBand then pnlTop take the top with the band above the panel, and dgv fills what
            // remains.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlTop);
            this.Controls.Add(lblBand);
            this.Controls.Add(stBar);
            this.ResumeLayout(false);
            this.PerformLayout();

            // Filling happens after layout, with the columns already present; Load later sets the
            // current cell on the first row.
            FillGrid(initialList);

            // 이벤트
            this.Load         += frmJPCUST_Load;
            this.FormClosed   += frmJPCUST_FormClosed;
            dgv.CellDoubleClick += dgv_CellDoubleClick;
            dgv.KeyDown         += dgv_KeyDown;
            btnDel.Click        += btnDel_Click;
            btnEnd.Click        += btnEnd_Click;
        }

        /// <summary>읽기 전용 텍스트 열 생성</summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            // Each column has a fixed width, no sorting, a 24-pixel minimum width and 4 pixels of
            // side padding.
            return new DataGridViewTextBoxColumn
            {
                HeaderText      = header,
                ReadOnly        = true,
                SortMode        = DataGridViewColumnSortMode.NotSortable,
                Width           = width,
                MinimumWidth    = 24,
                AutoSizeMode    = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding   = new Padding(4, 0, 4, 0),
                },
            };
        }

        /// <summary>
        /// Shared style helpers run first, then ApplyPopupColors re-asserts this popup's colours,
        /// then the saved bounds and widths are restored.
        /// </summary>
        private void frmJPCUST_Load(object? sender, EventArgs e)
        {
            GridStyleHelper.ApplyPopup(this);
            AppFontManager.Apply(this);
            GridStyleHelper.CenterHeaders(dgv);
            GridSortHelper.Exclude(dgv);
            ApplyPopupColors();
            RestoreSettings();
            // Starts on the 품번 cell of the first row so Enter can select at once; an empty grid
            // gets no current cell.
            if (dgv.Rows.Count > 0) { dgv.CurrentCell = dgv.Rows[0].Cells[CCODE]; dgv.Focus(); }
        }

        private void ApplyPopupColors()
        {
            this.BackColor       = PopupBackColor;
            pnlTop.BackColor     = PopupBackColor;
            dgv.BackgroundColor  = Color.White;
            dgv.DefaultCellStyle.BackColor                = Color.White;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.EnableHeadersVisualStyles                 = false;
            dgv.ColumnHeadersDefaultCellStyle.BackColor   = GridHeadColor;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor   = Color.White;
            stBar.BackColor      = BandColor;
            lblBand.BackColor    = BandColor;
        }

        /// <summary>
        /// Builds the caption as the title followed by the customer name and code, e.g. 매출계약단가 —
        /// name (A100); with no name found it shows only the code, and with an empty code only the
        /// title.
        /// </summary>
        private string BandText()
        {
            string tag = _custGb == "매입처" ? "매입계약단가" : "매출계약단가";
            string cd = (_custCd ?? "").Trim();
            if (cd.Length == 0) return tag;
            string sangho = "";
            try
            {
                // Looks up sangho_030 in the prefixed 030 table by site and customer; a null value
                // or a missing row gives an empty name.
                using var cn = DbHelper.GetMainConnection();
                sangho = (cn.QueryFirstOrDefault<string>(
                              $"SELECT sangho_030 FROM {_pfx}030 WHERE saup_030=@S AND custcd_030=@C",
                              new { S = _saup, C = cd }) ?? "").Trim();
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPCUST.BandText", ex); }
            return sangho.Length > 0 ? $"{tag} — {sangho} ({cd})" : $"{tag} — {cd}";
        }

        /// <summary>
        /// Bounds are not saved when the form closes minimized, because a minimized window does not
        /// have its normal size and position.
        /// </summary>
        private void frmJPCUST_FormClosed(object? sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); }

        /// <summary>
        /// Clears the grid and adds one row per item, with a 1-based sequence number in the mark
        /// column.
        /// </summary>
        private void FillGrid(List<Wj020Row> rows)
        {
            dgv.Rows.Clear();
            // A null or empty list leaves the grid empty and shows the no-result message without
            // calling UpdateStatus.
            if (rows == null || rows.Count == 0)
            {
                lblStatus.Text = "  결과 없음";
                return;
            }
            int idx = 0;
            foreach (var r in rows)
            {
                idx++;
                // A missing or non-positive 입수 count is shown as 1, e.g. null or 0 becomes "1"
                // while 12 stays "12".
                decimal cnt = r.cnt_020.HasValue ? r.cnt_020.Value : 0m;
                if (cnt <= 0m) cnt = 1m;
                // A missing or zero 낱개가 price is shown as a blank cell rather than 0.
                decimal egaga = r.eaga.HasValue ? r.eaga.Value : 0m;
                // Cell order must match the column indexes; unit_020 goes into 규격 and danwi_020
                // into 단위.
                dgv.Rows.Add(new object[]
                {
                    idx.ToString(),
                    (r.jpcd_020   ?? "").Trim(),
                    (r.jpnm_020   ?? "").Trim(),
                    (r.unit_020   ?? "").Trim(),
                    (r.danwi_020  ?? "").Trim(),
                    cnt.ToString("N0"),
                    (r.vat_020    ?? "").Trim(),
                    egaga == 0m ? "" : egaga.ToString("N0"),
                    (r.sys_update ?? "").Trim(),
                });
            }
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            if (dgv.Rows.Count == 0)
            {
                lblStatus.Text = "  결과 없음";
                return;
            }
            // The count is formatted with thousands separators, e.g. 1234 rows shows 1,234건.
            lblStatus.Text = $"  {this.Text} — 총 {dgv.Rows.Count:#,##0}건 · Enter=선택, 삭제(Alt+D)=선택행(또는 좌측칸 \"삭제\" 표시행) 계약단가 삭제";
        }

        // ── 이벤트 ─────────────────────────────────────────────────────────────
        private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Header clicks carry row index -1 and are ignored.
            if (e.RowIndex < 0) return;
            // 더블클릭: 좌측칸은 삭제표시 토글, 그 외는 선택
            if (e.ColumnIndex == CMARK) { ToggleMark(e.RowIndex); return; }
            SelectAndClose(e.RowIndex);
        }

        private void dgv_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marks the key handled so the grid does not process Enter itself after this
                // handler.
                e.SuppressKeyPress = true;
                // Enter = 현재행 선택 후 닫기
                if (dgv.CurrentRow != null) SelectAndClose(dgv.CurrentRow.Index);
            }
            else if (e.KeyCode == Keys.Space)
            {
                e.SuppressKeyPress = true;
                // Space toggles the delete mark on the current row instead of selecting it.
                if (dgv.CurrentRow != null) ToggleMark(dgv.CurrentRow.Index);
            }
        }

        /// <summary>좌측칸 토글: 순번 ↔ 삭제</summary>
        private void ToggleMark(int rowIndex)
        {
            // Out-of-range indexes are ignored.
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
            var row = dgv.Rows[rowIndex];
            // A row marked 삭제 returns to its number rowIndex + 1 in black; any other value becomes
            // 삭제 in red, e.g. toggling row index 2 twice shows 삭제 and then 3.
            if (Conversions.ToString(row.Cells[CMARK].Value ?? "").Trim() == "삭제")
            {
                row.Cells[CMARK].Value = (rowIndex + 1).ToString();
                row.DefaultCellStyle.ForeColor = Color.Black;
            }
            else
            {
                row.Cells[CMARK].Value = "삭제";
                row.DefaultCellStyle.ForeColor = Color.Red;
            }
        }

        /// <summary>선택행을 결과로 넘기고 닫기</summary>
        private void SelectAndClose(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
            var row = dgv.Rows[rowIndex];
            string jpcd = Conversions.ToString(row.Cells[CCODE].Value ?? "").Trim();
            // Rows without a 품번 are not returned, and the form stays open.
            if (jpcd.Length == 0) return;
            decimal cnt = 0m;
            // The count text was formatted with N0, so commas are removed before parsing; e.g.
            // "1,200" parses to 1200, and text that is not a number or not positive becomes 1.
            decimal.TryParse(Conversions.ToString(row.Cells[CCNT].Value ?? "0").Replace(",", ""), out cnt);
            if (cnt <= 0m) cnt = 1m;
            // Barcodes are left empty, and the price and date columns are not carried into the
            // result.
            SelectedResult = new JepumSearchResult
            {
                JpCd       = jpcd,
                JpNm       = Conversions.ToString(row.Cells[CNAME].Value ?? "").Trim(),
                Unit       = Conversions.ToString(row.Cells[CSPEC].Value ?? "").Trim(),
                Danwi      = Conversions.ToString(row.Cells[CUNIT].Value ?? "").Trim(),
                BoxCnt     = cnt,
                VatGb      = Conversions.ToString(row.Cells[CVAT].Value ?? "").Trim(),
                BoxBarcode = "",
                EaBarcode  = "",
            };
            this.Close();
        }

        /// <summary>좌측칸 '삭제' 표시행이 있으면 그 행들을, 없으면 현재 선택행을
        /// 계약단가 테이블에서 삭제.</summary>
        private void btnDel_Click(object? sender, EventArgs e)
        {
            // Rows marked 삭제 that also have a 품번 are collected first and take priority over the
            // current row.
            var rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow &&
                    Conversions.ToString(r.Cells[CMARK].Value ?? "").Trim() == "삭제" &&
                    Conversions.ToString(r.Cells[CCODE].Value ?? "").Trim().Length > 0)
                    rows.Add(r);
            // 좌측 '삭제' 표시 없음 → 화면 선택행(1행만) 지정 삭제
            if (rows.Count == 0 && dgv.CurrentRow != null &&
                Conversions.ToString(dgv.CurrentRow.Cells[CCODE].Value ?? "").Trim().Length > 0)
                rows.Add(dgv.CurrentRow);
            // With nothing marked and no current row holding a code, the user is asked to choose a
            // product and nothing is deleted.
            if (rows.Count == 0)
            {
                MessageBox.Show("삭제할 상품을 선택하세요.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The suffix depends on two inputs: 매입처 picks the 07x pair and any other kind the 06x
            // pair, and 영업 picks the member ending in 1; e.g. prefix WJ, 매출 and 영업 gives WJ061.
            string table  = _custGb == "매입처"
                ? _pfx + (_custMg == "영업" ? "071" : "070")
                : _pfx + (_custMg == "영업" ? "061" : "060");
            // The suffix after the prefix, e.g. 061 for WJ061, names the columns such as
            // custcd_061 and jpcd_061.
            string letter = table.Substring(_pfx.Length);
            string sql;

            string msg = "선택한 상품을 계약단가에서 삭제하시겠습니까?";
            // One row shows its code and name in the prompt; several show only the count.
            if (rows.Count == 1)
            {
                var r0 = rows[0];
                msg += "\n\n" + Conversions.ToString(r0.Cells[CCODE].Value ?? "").Trim() + "  "
                              + Conversions.ToString(r0.Cells[CNAME].Value ?? "").Trim();
            }
            else
                msg += $"\n\n({rows.Count}건)";

            // No is the default button, so an accidental Enter does not delete.
            var dr = MessageBox.Show(msg, this.Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (dr != DialogResult.Yes) return;

            try
            {
                this.Cursor = Cursors.WaitCursor;              // 대기 커서
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Opens the connection when needed, since BeginTransaction requires an open
                    // connection.
                    if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                    // COL_LENGTH returns NULL when the table has no saup_ column, so the site
                    // condition is added only for tables that have one.
                    bool hasSaup = cn.ExecuteScalar<int?>(
                        $"SELECT COL_LENGTH('{table}', 'saup_{letter}')") != null;
                    sql = hasSaup
                        ? $"DELETE FROM {table} WHERE saup_{letter} = @S AND custcd_{letter} = @C AND jpcd_{letter} = @J"
                        : $"DELETE FROM {table} WHERE custcd_{letter} = @C AND jpcd_{letter} = @J";

                    // All deletes share one transaction; if a statement throws, Commit is skipped,
                    // disposing the transaction rolls it back, and the grid rows stay in place.
                    using var tran = cn.BeginTransaction();        // 단일 트랜잭션
                    foreach (var r in rows)
                    {
                        string jpcd = Conversions.ToString(r.Cells[CCODE].Value ?? "").Trim();
                        // Each statement uses the form's _custCd and _saup with the row's 품번 as
                        // @J.
                        cn.Execute(sql, new { S = _saup, C = _custCd, J = jpcd }, transaction: tran);
                    }
                    tran.Commit();
                }

                // Rows are sorted by descending index before they are removed from the grid.
                rows.Sort((a, b) => b.Index.CompareTo(a.Index));     // 역순 제거
                foreach (var r in rows) dgv.Rows.Remove(r);          // 삭제된 행 제거
                // Runs after removal so the remaining unmarked rows get consecutive numbers.
                RenumberMarks();                                     // 표시번호(나머지) 재부여
                UpdateStatus();
                if (dgv.Rows.Count > 0) dgv.Focus();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and the grid is left as it was before the delete.
                ErrorLogger.Log("frmJPCUST.btnDel_Click", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success, failure or error so the wait cursor never stays.
                this.Cursor = Cursors.Default;                        // 커서 복원
            }
        }

        /// <summary>행 제거 후 표시번호 재부여(삭제 행 '삭제' 유지, 나머지 순번)</summary>
        private void RenumberMarks()
        {
            // Rows still marked 삭제 keep the mark and the others get index + 1, e.g. after removing
            // the second of rows 1, 2, 3 the old third row becomes 2.
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                var row = dgv.Rows[i];
                if (Conversions.ToString(row.Cells[CMARK].Value ?? "").Trim() != "삭제")
                    row.Cells[CMARK].Value = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Clears any result, so the caller sees null after closing with 종료, Escape or Alt+E.
        /// </summary>
        private void btnEnd_Click(object? sender, EventArgs e)
        {
            SelectedResult = null;
            this.Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled here so Escape and the Alt shortcuts work wherever focus is; returning true
            // stops further processing of the key.
            if (keyData == Keys.Escape || keyData == (Keys.Alt | Keys.E))
            { btnEnd_Click(btnEnd, EventArgs.Empty); return true; }
            if (keyData == (Keys.Alt | Keys.D))
            { btnDel_Click(btnDel, EventArgs.Empty); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes the bounds and one COL_W_n DWORD per column index; any registry error is
        /// swallowed.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                rk.SetValue("LEFT",    this.Left,   RegistryValueKind.DWord);
                rk.SetValue("TOP",     this.Top,    RegistryValueKind.DWord);
                rk.SetValue("WIDTH",   this.Width,  RegistryValueKind.DWord);
                rk.SetValue("HEIGHT",  this.Height, RegistryValueKind.DWord);
                for (int i = 0; i < dgv.Columns.Count; i++)
                    rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Missing values fall back to the 1040×640 design size and the current position; width and
        /// height are raised to at least the 760×420 minimum, e.g. a stored width of 500 becomes
        /// 760.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                int w  = RegInt(rk, "WIDTH",  1040);
                int h  = RegInt(rk, "HEIGHT", 640);
                int l  = RegInt(rk, "LEFT",   this.Left);
                int t  = RegInt(rk, "TOP",    this.Top);
                w = Math.Max(w, this.MinimumSize.Width);
                h = Math.Max(h, this.MinimumSize.Height);
                this.SetBounds(l, t, w, h);
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    int cw = RegInt(rk, $"COL_W_{i}", 0);
                    // Stored widths of 10 or less, including the 0 default for a missing value,
                    // leave the column at its designed width.
                    if (cw > 10) dgv.Columns[i].Width = cw;
                }
            }
            catch { }
        }

        /// <summary>
        /// Converts the stored value's text to int; a missing value or text that is not an integer
        /// returns defaultVal.
        /// </summary>
        private static int RegInt(RegistryKey rk, string name, int defaultVal)
        {
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int n) ? n : defaultVal;
        }
    }
}

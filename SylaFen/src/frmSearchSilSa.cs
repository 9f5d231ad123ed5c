/*
 * Shows a list of SilSaRow search results in a read-only popup grid and returns the row the user
 * picks. The constructor turns a null list into an empty one, builds the controls and attaches the
 * handlers. On Load the grid is filled, with each grid row tagged with its source SilSaRow, and
 * the dialog closes at once with Cancel if there are no rows. Enter or a double-click copies the
 * selected row's trimmed fields into SelectedResult and closes with OK. Escape or the close button
 * clears SelectedResult and closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 실사전표 검색 결과 그리드 폼
    /// - 매퍼로부터 만들어진 SilSaRow 리스트를 그리드에 표시
    /// - 더블클릭 / Enter로 선택 → SelectedResult 노출 + DialogResult.OK 후 Close
    /// - ESC: DialogResult.Cancel
    /// </summary>
    public class frmSearchSilSa : Form
    {
        private readonly List<SilSaRow> _rows;

        internal frmSearchSilSa(List<SilSaRow> rows)
        {
            // A null list becomes an empty one, so FillGrid and the count label need no null
            // checks.
            _rows = rows ?? new List<SilSaRow>();
            InitializeComponent();

            // Handlers are attached only after InitializeComponent, because dgv and btnClose are
            // created there and would be null before it.
            Load += frmSearchSilSa_Load;
            dgv.CellDoubleClick += dgv_CellDoubleClick;
            dgv.KeyDown += dgv_KeyDown;
            dgv.GotFocus += dgv_GotFocus;
            btnClose.Click += btnClose_Click;
        }
        private void frmSearchSilSa_Load(object sender, EventArgs e)
        {

            GridStyleHelper.ApplyPopup(this);
            AppFontManager.Apply(this);
            dgv.RowTemplate.Height = 30;
            FillGrid();

            // With no rows the dialog closes before the user can interact with it, leaving
            // SelectedResult null.
            if (dgv.Rows.Count == 0)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            // Selecting row 0 and making it current lets Enter pick the first result without any
            // navigation.
            dgv.ClearSelection();
            dgv.Rows[0].Selected = true;
            dgv.CurrentCell = dgv.Rows[0].Cells[0];
            dgv.Focus();
        }

        // ============================================================
        // 검색 결과 (외부에서 읽힘)
        // ============================================================

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SilSaResult? SelectedResult { get; set; }

        // ============================================================
        // 키 처리
        // ============================================================

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey runs before the grid handles the key, and returning true consumes it,
            // so Enter confirms the selection instead of moving the grid to the next row.
            switch (keyData)
            {
                case Keys.Enter:
                    SelectCurrentRow();
                    return true;
                case Keys.Escape:
                    SelectedResult = null;
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ============================================================
        // 그리드 채우기
        // ============================================================

        private void FillGrid()
        {
            dgv.Rows.Clear();
            foreach (SilSaRow r in _rows)
            {
                // Cell order must match the column definitions in InitializeComponent. Cnt is
                // shown as "#,##0.##": 1234.5 appears as "1,234.5" and 12 as "12".
                int idx = dgv.Rows.Add(new object[]
                {
                    YmdDash(r.Ymd),
                    (r.CenterCd ?? "").Trim(),
                    (r.CenterNm ?? "").Trim(),
                    r.Junno.ToString(),
                    r.Cnt.ToString("#,##0.##")
                });
                // The Tag keeps the source row, so selection reads the raw values instead of the
                // reformatted cell text.
                dgv.Rows[idx].Tag = r;
            }
            // For example, 1234 rows are shown as "  DataCount : 1,234".
            lblCount.Text = $"  DataCount : {_rows.Count:#,##0}";
        }

        /// <summary>yyyyMMdd → yy-MM-dd</summary>
        private static string YmdDash(string s)
        {
            s = (s ?? "").Trim();
            // Any trimmed value that is not exactly 8 characters is returned unchanged; "12345678"
            // becomes "34-56-78".
            if (s.Length != 8) return s;
            return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
        }

        // ============================================================
        // 선택
        // ============================================================

        private void SelectCurrentRow()
        {
            // With nothing selected this does nothing, and the dialog stays open.
            if (dgv.SelectedRows.Count == 0) return;
            SilSaRow? r = dgv.SelectedRows[0].Tag as SilSaRow;
            if (r == null) return;

            // Ymd is copied in its raw trimmed form, not the dashed form shown in the grid.
            SelectedResult = new SilSaResult
            {
                Ymd = (r.Ymd ?? "").Trim(),
                CenterCd = (r.CenterCd ?? "").Trim(),
                CenterNm = (r.CenterNm ?? "").Trim(),
                Junno = r.Junno
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header, so a double-click there selects nothing.
            if (e.RowIndex < 0) return;
            SelectCurrentRow();
        }

        private void dgv_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SelectCurrentRow();
                e.Handled = true;
            }
        }

        private void dgv_GotFocus(object? sender, EventArgs e)
        {
            // If the grid regains focus with no current cell, the first row is selected again so
            // that Enter still has a target.
            if (dgv.Rows.Count > 0 && dgv.CurrentCell == null)
            {
                dgv.Rows[0].Selected = true;
                dgv.CurrentCell = dgv.Rows[0].Cells[0];
            }
        }

        private void btnClose_Click(object? sender, EventArgs e)
        {
            SelectedResult = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        // ============================================================
        // UI
        // ============================================================

        private Panel pnlTop = new Panel();
        /// <summary>
        /// dgv and btnClose are assigned in InitializeComponent rather than where they are
        /// declared.
        /// </summary>
        private DataGridView dgv;
        private StatusStrip stBar = new StatusStrip();
        private ToolStripStatusLabel lblCount = new ToolStripStatusLabel();
        private Button btnClose;

        /// <summary>
        /// Builds the controls in code. Adding dgv before pnlTop and stBar lets its Fill dock take
        /// only the space the top panel and status strip leave.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            // ------- Form -------
            Text = "실사전표 검색";
            Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            //  팝업 표준 = 짙은 네이비 상단 + 페이지 배경 연한 블루(240,242,248)
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            MinimumSize = new System.Drawing.Size(560, 380);
            Size = new System.Drawing.Size(720, 520);
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
            FormBorderStyle = FormBorderStyle.Sizable; // 가변 크기 정책
            MaximizeBox = false;

            // ------- TopPanel (안내문 + 종료 버튼) -------
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 42;
            pnlTop.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            pnlTop.Padding = new Padding(6, 6, 6, 4);

            Label lblHint = new Label
            {
                Text = "더블클릭 또는 Enter : 선택",
                ForeColor = System.Drawing.Color.White,
                Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                Size = new System.Drawing.Size(260, 26),
                Location = new System.Drawing.Point(8, 8),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft
            };

            // ------- 종료 버튼 -------
            btnClose = new Button
            {
                Text = "종료 (ESC)",
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderColor = System.Drawing.Color.FromArgb(100, 120, 160) },
                BackColor = System.Drawing.Color.FromArgb(180, 60, 60),   // 적색 — 팝업 종료
                ForeColor = System.Drawing.Color.White,
                Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold),
                Size = new System.Drawing.Size(90, 26),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new System.Drawing.Point(pnlTop.Width - 98, 8)
            };

            pnlTop.Controls.AddRange(new Control[] { lblHint, btnClose });

            // ------- StatusStrip (DataCount 교체) -------
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;

            lblCount.ForeColor = System.Drawing.Color.White;
            lblCount.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            lblCount.AutoSize = true;
            lblCount.Spring = true;
            lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            stBar.Items.Add(lblCount);

            // ------- DataGridView -------
            dgv = new DataGridView
            {
                Dock = DockStyle.Fill,
                BackgroundColor = System.Drawing.Color.White,
                BorderStyle = BorderStyle.None,
                RowHeadersVisible = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                GridColor = System.Drawing.Color.FromArgb(210, 215, 230),
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
                EnableHeadersVisualStyles = false,
                ColumnHeadersHeight = 28,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                RowTemplate = { Height = 30 },
                AllowUserToResizeColumns = true
            };

            dgv.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;

            // ------- 컬럼 정의 -------
            (string header, DataGridViewContentAlignment align, int width)[] defs =
            {
                ("실사일",   DataGridViewContentAlignment.MiddleCenter,  110),
                ("센터코드", DataGridViewContentAlignment.MiddleCenter,   90),
                ("센터명",   DataGridViewContentAlignment.MiddleLeft,    240),
                ("전표",     DataGridViewContentAlignment.MiddleCenter,   70),
                ("품목수",   DataGridViewContentAlignment.MiddleRight,    80),
            };
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            foreach (var d in defs)
            {
                dgv.Columns.Add(new DataGridViewTextBoxColumn
                {
                    HeaderText = d.header,
                    ReadOnly = true,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Width = d.width,
                    MinimumWidth = 30,
                    DefaultCellStyle = new DataGridViewCellStyle
                    {
                        Alignment = d.align,
                        Padding = new Padding(4, 0, 4, 0)
                    }
                });
            }

            // ------- Compose -------
            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }
    }
}

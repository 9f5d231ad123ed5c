/*
 * Lays out three parts of the form in code: the location tab (two rows of labels, combos and
 * buttons above a grid with a checkbox column), the purchase price tab (a read-only grid under a
 * note label), and the main product grid. The methods do not create the controls. They position,
 * style and add existing form members to their parents. The column names assigned here ("jpcd",
 * "chk", "boxga_070" and so on) are the keys used to address cells by name. SetupMainGrid creates
 * all 23 product columns and then hides all but three through ApplyMainGridColumnView.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using SylaFen;

namespace SylaFen
{
    public partial class frmDN0019 : Form
    {
        /// <summary>
        /// Places controls in two 24-px-high rows at y=4 and y=30, with the grid starting at y=60.
        /// Controls run left to right with a 2-px gap. For example, the label spans 4–64 and the
        /// combo spans 64–144, so the next button starts at 146.
        /// </summary>
        private void SetupTabLot()
        {
            tabLot.BackColor = Color.FromArgb(240, 242, 248);
            tabLot.Padding = new Padding(4);
            // One Font instance is shared by every label, button, combo, text box and grid header
            // on this tab.
            var gridFont = new Font("굴림", 10f, FontStyle.Bold);
            var darkBlue = Color.FromArgb(51, 68, 100);
            var btnColor = Color.FromArgb(80, 100, 140);

            // 라벨 / 위치 + 위치분류
            var lbl1 = new Label { Text = "위치", AutoSize = false, Size = new Size(60, 24), Location = new Point(4, 4), TextAlign = ContentAlignment.MiddleCenter, Font = gridFont, BackColor = darkBlue, ForeColor = Color.White };
            tabLot.Controls.Add(lbl1);
            cboSearchLotNm1.Location = new Point(64, 4); cboSearchLotNm1.Size = new Size(80, 24);
            cboSearchLotNm1.Font = gridFont; cboSearchLotNm1.DropDownStyle = ComboBoxStyle.DropDown;
            tabLot.Controls.Add(cboSearchLotNm1);
            // The code combo is added to the tab but kept hidden, so only the name combo is
            // visible at that spot.
            cboSearchLotCd1.Visible = false;
            tabLot.Controls.Add(cboSearchLotCd1);

            // x=146 follows the 80-px combo that ends at 144, plus the 2-px gap.
            btnLotSearch.Text = "위치 상품조회"; btnLotSearch.Location = new Point(146, 4); btnLotSearch.Size = new Size(98, 24);
            btnLotSearch.Font = gridFont; btnLotSearch.FlatStyle = FlatStyle.Flat; btnLotSearch.BackColor = btnColor; btnLotSearch.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotSearch);

            // 버튼 / 위치 전체선택, 반전선택, 위치 전체해제
            btnLotAll.Text = "전체선택"; btnLotAll.Location = new Point(246, 4); btnLotAll.Size = new Size(70, 24);
            btnLotAll.Font = gridFont; btnLotAll.FlatStyle = FlatStyle.Flat; btnLotAll.BackColor = btnColor; btnLotAll.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotAll);

            btnLotRev.Text = "반전선택"; btnLotRev.Location = new Point(318, 4); btnLotRev.Size = new Size(70, 24);
            btnLotRev.Font = gridFont; btnLotRev.FlatStyle = FlatStyle.Flat; btnLotRev.BackColor = btnColor; btnLotRev.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotRev);

            btnLotClear.Text = "전체해제"; btnLotClear.Location = new Point(390, 4); btnLotClear.Size = new Size(70, 24);
            btnLotClear.Font = gridFont; btnLotClear.FlatStyle = FlatStyle.Flat; btnLotClear.BackColor = btnColor; btnLotClear.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotClear);

            // 라벨 / 위치세팅 + 위치분류
            var lbl2 = new Label { Text = "위치세팅", AutoSize = false, Size = new Size(60, 24), Location = new Point(4, 30), TextAlign = ContentAlignment.MiddleCenter, Font = gridFont, BackColor = darkBlue, ForeColor = Color.White };
            tabLot.Controls.Add(lbl2);
            cboSearchLotNm2.Location = new Point(64, 30); cboSearchLotNm2.Size = new Size(80, 24);
            cboSearchLotNm2.Font = gridFont; cboSearchLotNm2.DropDownStyle = ComboBoxStyle.DropDown;
            tabLot.Controls.Add(cboSearchLotNm2);
            cboSearchLotCd2.Visible = false;
            tabLot.Controls.Add(cboSearchLotCd2);

            // 버튼 / 일괄세팅, 위치 저장 + 상품
            btnLotIlgwal.Text = "일괄세팅"; btnLotIlgwal.Location = new Point(146, 30); btnLotIlgwal.Size = new Size(90, 24);
            btnLotIlgwal.Font = gridFont; btnLotIlgwal.FlatStyle = FlatStyle.Flat; btnLotIlgwal.BackColor = btnColor; btnLotIlgwal.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotIlgwal);

            btnLotSave.Text = "위치 저장"; btnLotSave.Location = new Point(238, 30); btnLotSave.Size = new Size(120, 24);
            // The save button uses a darker blue than the shared btnColor, which sets it apart
            // from the other buttons in the row.
            btnLotSave.Font = gridFont; btnLotSave.FlatStyle = FlatStyle.Flat; btnLotSave.BackColor = Color.FromArgb(20, 40, 120); btnLotSave.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotSave);

            var lbl3 = new Label { Text = "상품", AutoSize = false, Size = new Size(50, 24), Location = new Point(362, 30), TextAlign = ContentAlignment.MiddleCenter, Font = gridFont, BackColor = darkBlue, ForeColor = Color.White };
            tabLot.Controls.Add(lbl3);

            txtLotJp.Location = new Point(412, 30); txtLotJp.Size = new Size(130, 24);
            txtLotJp.Font = gridFont;
            // Opens the product box in Korean input mode, so typed letters arrive as Hangul
            // without the user switching.
            txtLotJp.ImeMode = ImeMode.Hangul;
            txtLotJp.KeyDown += txtLotJp_KeyDown;
            tabLot.Controls.Add(txtLotJp);

            // 그리드
            dgvLot.Location = new Point(4, 60);
            // Anchoring on all four sides lets the grid grow and shrink with the tab. The 545x600
            // size below is only the starting size.
            dgvLot.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            dgvLot.Size = new Size(545, 600);
            dgvLot.AllowUserToAddRows = false;
            dgvLot.AllowUserToDeleteRows = false;
            dgvLot.Font = gridFont;
            dgvLot.BackgroundColor = Color.White;
            dgvLot.RowHeadersWidth = 30;
            dgvLot.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLot.ColumnHeadersDefaultCellStyle.BackColor = darkBlue;
            dgvLot.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvLot.ColumnHeadersDefaultCellStyle.Font = gridFont;
            dgvLot.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvLot.EnableHeadersVisualStyles = false;
            dgvLot.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgvLot.RowTemplate.Height = 30;
            // Every column except "chk" is read-only, so the only cell a user can change is the
            // selection tick. The "lot" (변경위치) column can only be filled by code.
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "jpcd", HeaderText = "코드", Width = 70, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "jpnm", HeaderText = "품명", Width = 210, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "curlot", HeaderText = "현재위치", Width = 100, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "lot", HeaderText = "변경위치", Width = 110, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewCheckBoxColumn { Name = "chk", HeaderText = "선택", Width = 50 });
            tabLot.Controls.Add(dgvLot);
        }

        /// <summary>
        /// Builds the purchase price tab: a grid docked to Fill and a note label docked to Top. The
        /// grid is read-only as a whole.
        /// </summary>
        private void SetupTabBuyPrice()
        {
            tabBuyPrice.BackColor = Color.FromArgb(240, 242, 248);
            tabBuyPrice.Padding = new Padding(4);
            dgvBuyPrice.Dock = DockStyle.Fill;
            dgvBuyPrice.ReadOnly = true;
            dgvBuyPrice.AllowUserToAddRows = false;
            dgvBuyPrice.AllowUserToDeleteRows = false;
            dgvBuyPrice.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgvBuyPrice.BackgroundColor = Color.White;
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvBuyPrice.EnableHeadersVisualStyles = false;
            dgvBuyPrice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvBuyPrice.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            // Each tuple is (column name, header text, width, ReadOnly flag), read below as Item1
            // to Item4.
            var defs = new[]
            {
                ("custcd_070", "거래처코드", 80, false),
                ("sangho_070", "상호", 120, true),
                ("jpcd_070", "코드", 80, true),
                ("jpnm_070", "품명", 120, true),
                ("unit_070", "규격", 80, true),
                ("danwi_070", "단위", 50, true),
                ("boxga_070", "박스가", 80, false),
                ("eaga_070", "낱개가", 80, false),
            };
            foreach (var d in defs)
            {
                var c = new DataGridViewTextBoxColumn { Name = d.Item1, HeaderText = d.Item2, Width = d.Item3, ReadOnly = d.Item4 };
                dgvBuyPrice.Columns.Add(c);
            }
            tabBuyPrice.Controls.Add(dgvBuyPrice);
            var lblBpNote = new Label
            {
                Text = "매입특별단가는 매입특가 화면에서 관리합니다.",
                Dock = DockStyle.Top,
                Height = 24,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.FromArgb(160, 40, 40),
                Font = new Font("굴림", 9f, FontStyle.Bold),
                Padding = new Padding(4, 0, 0, 0)
            };
            // The label is added after the Fill-docked grid, so it sits later in Controls and is
            // docked first. It takes the top 24 px and the grid fills the rest. Swapping the two
            // Add calls would let the grid cover the label.
            tabBuyPrice.Controls.Add(lblBpNote);
        }

        /// <summary>
        /// Configures the main product list: read-only, one full row selected at a time, no row
        /// headers and fixed column widths. Selected rows show light gray with black text instead
        /// of the default highlight.
        /// </summary>
        private void SetupMainGrid()
        {
            dgv.Dock = DockStyle.Fill;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly          = true;
            dgv.SelectionMode     = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect       = false;
            dgv.BackgroundColor   = Color.White;
            dgv.BorderStyle       = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.Font              = new Font("굴림", 10F, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.BackColor   = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor   = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font        = new Font("굴림", 10F, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment   = DataGridViewContentAlignment.MiddleCenter;
            dgv.EnableHeadersVisualStyles                 = false;
            dgv.DefaultCellStyle.SelectionBackColor       = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor       = Color.Black;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // 입수/박스가A~H/낱개가A~H 는 오른쪽 정렬
            
            // 전체 컬럼
            var defs = new[]
            {
                ("jpcd",    "코드",     70), ("jpnm",    "품명",  140), ("yakname","약칭", 100), ("carname","차명", 80),
                ("unit",    "규격",      80), ("danwi",   "단위",   50), ("cnt",    "입수",   50),
                ("boxgaa",  "박스가A",   70), ("boxgab",  "박스가B",70), ("boxgac", "박스가C",70), ("boxgad", "박스가D",70),
                ("boxgae",  "박스가E",   70), ("boxgaf",  "박스가F",70), ("boxgag", "박스가G",70), ("boxgah", "박스가H",70),
                ("eagaa",   "낱개가A",   70), ("eagab",   "낱개가B",70), ("eagac",  "낱개가C",70), ("eagad",  "낱개가D",70),
                ("eagae",   "낱개가E",   70), ("eagaf",   "낱개가F",70), ("eagag",  "낱개가G",70), ("eagah",  "낱개가H",70),
            };
            // These 17 columns hold numbers: the pack count plus eight box prices and eight unit
            // prices.
            var numericCols = new HashSet<string> { "cnt", "boxgaa", "boxgab", "boxgac", "boxgad", "boxgae", "boxgaf", "boxgag", "boxgah",
                                                    "eagaa", "eagab", "eagac", "eagad", "eagae", "eagaf", "eagag", "eagah" };
            foreach (var d in defs)
            {
                var col = new DataGridViewTextBoxColumn
                {
                    Name       = d.Item1,
                    HeaderText = d.Item2,
                    Width      = d.Item3,
                    SortMode   = DataGridViewColumnSortMode.Programmatic,
                };
                // For example, "boxgaa" is in the set, so it is right-aligned with 4 px of right
                // padding. "jpnm" is not, so it keeps the default alignment.
                if (numericCols.Contains(d.Item1))
                {
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    col.DefaultCellStyle.Padding = new Padding(0, 0, 4, 0);
                }
                dgv.Columns.Add(col);
            }
            // 화면에 보여줄 컬럼은 jpcd/jpnm/unit만, 나머지는 숨김(jpcd만 60폭)
            ApplyMainGridColumnView();
        }

        /// <summary>
        /// Shows only jpcd, jpnm and unit. The other columns stay in the grid, hidden, so their
        /// values can still be read by name. Each call resets visibility for every column, so it
        /// can be run again after columns change.
        /// </summary>
        private void ApplyMainGridColumnView()
        {
            var keep = new HashSet<string> { "jpcd", "jpnm", "unit" };
            foreach (DataGridViewColumn c in dgv.Columns)
                c.Visible = keep.Contains(c.Name);

            // Narrows the code column from its 70-px definition to 60. The Contains check skips
            // this when the grid has no "jpcd" column, such as before SetupMainGrid has added
            // columns.
            if (dgv.Columns.Contains("jpcd"))
                dgv.Columns["jpcd"].Width = 60;
        }
    }
}

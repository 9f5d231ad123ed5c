/*
 * Lays out three tab pages of the form in code: a barcode and memo tab, a special sale price tab,
 * and an area assignment tab. Coordinates come from fixed pixel constants, and the tabs share one
 * navy and white colour scheme and a bold 10 pt font. Control fields such as txtBoxBar,
 * dgvSalePrice and dgvOrder are not constructed in these methods. They are only positioned, styled
 * and added to a parent, while panels, labels and some buttons are created locally. The sale price
 * grid reports every edit through MarkSalePriceDirty. Its two-row top panel is wired to
 * ApplyDangaGagam and btnDangaIlgwal_Click.
 */
using Dapper;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Data.SqlClient;

namespace SylaFen;

public partial class frmDN0019 : Form
{
    // === 담당구역 탭 ===

    private void SetupTabBarcode()
    {
        // 6px 여백, 88px 입력 시작점, 26px 행간격, 200px 기본 입력폭
        tabBarcode.BackColor = Color.FromArgb(240, 242, 248);
        // AutoScroll lets the tab scroll when it is shorter than the memo box, which runs from y
        // 52 down to y 172.
        tabBarcode.AutoScroll = true;
        tabBarcode.Padding = new Padding(4);

        // x0 is the label column and x1 is where inputs start. Row r sits at y = r * y0, so rows
        // 0, 1 and 2 land at y 0, 26 and 52.
        int x0 = 6, x1 = 88, y0 = 26;
        // A 78 px label starting at x 6 ends at x 84, which leaves a 4 px gap before the inputs at
        // x 88.
        int c3W = 78;   // 라벨폭

        int fw = 200;   // 기본 입력폭

        // 행1: 박스바코드
        int r = 0;
        // Row 0 is at y 0, and AddLbl receives the tab, text, x, y and width.
        AddLbl(tabBarcode, "박스바코드", x0, r * y0, c3W);
        txtBoxBar.Location = new Point(x1, r * y0); txtBoxBar.Size = new Size(fw, 22);
        txtBoxBar.Font = new("굴림", 10f, FontStyle.Bold);
        tabBarcode.Controls.Add(txtBoxBar);
        btnBoxBar.Text = "...";
        // The button sits 4 px right of the 200 px input, at x 88 + 200 + 4 = 292, and is 28 px
        // wide.
        btnBoxBar.Location = new Point(x1 + fw + 4, r * y0);
        btnBoxBar.Size = new Size(28, 22);
        btnBoxBar.Font = new("굴림", 8f);
        btnBoxBar.FlatStyle = FlatStyle.Flat;
        btnBoxBar.BackColor = Color.FromArgb(51, 68, 100);
        btnBoxBar.ForeColor = Color.White;
        tabBarcode.Controls.Add(btnBoxBar);

        // 행2: 낱개바코드
        r++;
        // r is now 1, so this row is at y 26.
        AddLbl(tabBarcode, "낱개바코드", x0, r * y0, c3W);
        txtEaBar.Location = new Point(x1, r * y0); txtEaBar.Size = new Size(fw, 22);
        txtEaBar.Font = new("굴림", 10f, FontStyle.Bold);
        tabBarcode.Controls.Add(txtEaBar);
        btnEaBar.Text = "...";
        btnEaBar.Location = new Point(x1 + fw + 4, r * y0);
        btnEaBar.Size = new Size(28, 22);
        btnEaBar.Font = new("굴림", 8f);
        btnEaBar.FlatStyle = FlatStyle.Flat;
        btnEaBar.BackColor = Color.FromArgb(51, 68, 100);
        btnEaBar.ForeColor = Color.White;
        tabBarcode.Controls.Add(btnEaBar);

        // 행3: 참고사항
        r++;
        AddLbl(tabBarcode, "참고사항", x0, r * y0, c3W);
        // r is now 2, so the memo starts at y 52. At 300 x 120 it is wider and taller than the
        // single-line inputs.
        txtMEMO.Location = new Point(x1, r * y0); txtMEMO.Size = new Size(300, 120);
        txtMEMO.Font = new("굴림", 10f, FontStyle.Bold);
        // With AcceptsReturn, Enter inserts a line break in the memo instead of reaching the
        // form's default button.
        txtMEMO.Multiline = true; txtMEMO.AcceptsReturn = true; txtMEMO.ScrollBars = ScrollBars.Vertical;
        tabBarcode.Controls.Add(txtMEMO);
    }

    /// <summary>
    /// Builds a 58 px top panel with two rows of price tools above the special price grid, and
    /// places both in pnlCenter.
    /// </summary>
    private void SetupTabSalePrice()
    {
        // 상단 패널: 2행 컨트롤 배치
        var pnlTop = new Panel { Dock = DockStyle.Top, Height = 58, BackColor = Color.FromArgb(240, 242, 248) };
        // One Font instance is shared by every control on this tab, including the grid and its
        // headers.
        var font = new Font("굴림", 10f, FontStyle.Bold);
        var dkBlue = Color.FromArgb(51, 68, 100);
        var ltBlue = Color.FromArgb(80, 100, 140);

        // 행1: 단가가감 | 박스가 | 낱개가 | 특별단가조회
        var btnGagam = new Button { Text = "단가가감", Size = new Size(72, 24), Location = new Point(4, 4), Font = font, FlatStyle = FlatStyle.Flat, BackColor = ltBlue, ForeColor = Color.White };
        // The lambda drops the event arguments and runs ApplyDangaGagam, which adds the txtBGa and
        // txtGa differences to every row.
        btnGagam.Click += (s2, e2) => ApplyDangaGagam();
        pnlTop.Controls.Add(btnGagam);
        // txtBGa covers x 80 to 130 and txtGa starts exactly at 130, so the two boxes touch with
        // no gap.
        txtBGa.Location = new Point(80, 4); txtBGa.Size = new Size(50, 24); txtBGa.Font = font; txtBGa.TextAlign = HorizontalAlignment.Right;
        pnlTop.Controls.Add(txtBGa);
        txtGa.Location = new Point(130, 4); txtGa.Size = new Size(50, 24); txtGa.Font = font; txtGa.TextAlign = HorizontalAlignment.Right;
        txtGa.Visible = true; pnlTop.Controls.Add(txtGa);

        // 특별단가조회/저장 버튼을 위아래로 배치
        btnDangaSearch.Text = "특별단가조회"; btnDangaSearch.Location = new Point(184, 4); btnDangaSearch.Size = new Size(100, 24);
        btnDangaSearch.Font = font; btnDangaSearch.FlatStyle = FlatStyle.Flat; btnDangaSearch.BackColor = ltBlue; btnDangaSearch.ForeColor = Color.White;
        pnlTop.Controls.Add(btnDangaSearch);

        btnDangaSave.Text = "특별단가저장"; btnDangaSave.Location = new Point(184, 30); btnDangaSave.Size = new Size(100, 24);
        btnDangaSave.Font = font; btnDangaSave.FlatStyle = FlatStyle.Flat; btnDangaSave.BackColor = ltBlue; btnDangaSave.ForeColor = Color.White;
        pnlTop.Controls.Add(btnDangaSave);

        // 행2: 단가일괄 | 박스가 | 낱개가 — 단가일괄 클릭은 btnDangaIlgwal_Click 으로 연결
        var btnGagam2 = new Button { Text = "단가일괄", Size = new Size(72, 24), Location = new Point(4, 30), Font = font, FlatStyle = FlatStyle.Flat, BackColor = ltBlue, ForeColor = Color.White };
        // The visible 단가일괄 button forwards its own sender and args to btnDangaIlgwal_Click. That
        // click therefore runs even though the btnDangaIlgwal field is hidden below.
        btnGagam2.Click += (s2, e2) => btnDangaIlgwal_Click(s2, e2);
        pnlTop.Controls.Add(btnGagam2);
        txtBoxGa.Location = new Point(80, 30); txtBoxGa.Size = new Size(50, 24); txtBoxGa.Font = font; txtBoxGa.TextAlign = HorizontalAlignment.Right;
        pnlTop.Controls.Add(txtBoxGa);
        txtEaGa.Location = new Point(130, 30); txtEaGa.Size = new Size(50, 24); txtEaGa.Font = font; txtEaGa.TextAlign = HorizontalAlignment.Right;
        txtEaGa.Visible = true; pnlTop.Controls.Add(txtEaGa);
        // btnDangaIlgwal 은 숨김
        btnDangaIlgwal.Location = new Point(0, 0); btnDangaIlgwal.Size = new Size(0, 0); btnDangaIlgwal.Visible = false;

        // DataGridView
        dgvSalePrice.Dock = DockStyle.Fill;

        // === 특별단가 DGV 시각 세팅 (DarkBlue 헤더 + 공용 폰트) ===
        dgvSalePrice.AllowUserToAddRows = false;
        dgvSalePrice.AllowUserToDeleteRows = false;
        dgvSalePrice.Font = font;                                 // font = 굴림, 10f, Bold
        dgvSalePrice.BackgroundColor = Color.White;
        dgvSalePrice.RowHeadersVisible = false;
        dgvSalePrice.Tag = "NOROWNO";
        dgvSalePrice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.BackColor = dkBlue;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.Font = font;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvSalePrice.EnableHeadersVisualStyles = false;
        dgvSalePrice.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        // 30 px rows match the 30 px row height used by dgvOrder on the area tab.
        dgvSalePrice.RowTemplate.Height = 30;

        (string name, string header, int width, bool ro, DataGridViewContentAlignment align)[] spCols =
        {
            ("custcd_060", "코드", 70, true, DataGridViewContentAlignment.MiddleLeft),
            ("sangho_060", "상호", 120, true, DataGridViewContentAlignment.MiddleLeft),
            ("boxga_060",  "박스가", 66, false, DataGridViewContentAlignment.MiddleRight),
            ("eaga_060",   "낱개가", 66, false, DataGridViewContentAlignment.MiddleRight),
        };
        foreach (var c in spCols)
        {
            // ReadOnly comes from the tuple, so the code and name cells are locked and only the
            // two price columns are editable.
            var col = new DataGridViewTextBoxColumn { Name = c.name, HeaderText = c.header, Width = c.width, ReadOnly = c.ro };
            col.DefaultCellStyle.Alignment = c.align;
            dgvSalePrice.Columns.Add(col);
        }
        // The hidden code column still holds each row's customer code, which can be read by column
        // name.
        dgvSalePrice.Columns["custcd_060"].Visible = false;

        // 마지막 컬럼 우측 빈 영역 방지 + 열폭 비율 배분
        dgvSalePrice.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvSalePrice.Columns["sangho_060"].FillWeight = 56;   dgvSalePrice.Columns["sangho_060"].MinimumWidth = 70;
        dgvSalePrice.Columns["boxga_060"].FillWeight = 22;    dgvSalePrice.Columns["boxga_060"].MinimumWidth = 56;
        dgvSalePrice.Columns["eaga_060"].FillWeight = 22;     dgvSalePrice.Columns["eaga_060"].MinimumWidth = 56;
        dgvSalePrice.ScrollBars = ScrollBars.Vertical;

        // The Fill grid is added before the Top panel. During docking the panel therefore takes
        // its 58 px strip first, and the grid fills only the remaining space instead of sliding
        // under the panel.
        pnlCenter.Controls.Add(dgvSalePrice);  // Fill 먼저
        // RowIndex -1 is the header row and is ignored. Any cell edit sets the dirty flag that
        // unsaved-change prompts check.
        dgvSalePrice.CellValueChanged += (s, e) => { if (e.RowIndex >= 0) MarkSalePriceDirty(); };
        // Adding and deleting rows also count as changes, so the flag covers every kind of grid
        // edit.
        dgvSalePrice.UserAddedRow += (s, e) => MarkSalePriceDirty();
        dgvSalePrice.UserDeletedRow += (s, e) => MarkSalePriceDirty();
        pnlCenter.Controls.Add(pnlTop);        // Top 을 그 다음에 추가
    }

    /// <summary>
    /// Builds two control rows on the area tab: a product input with selection buttons, and an area
    /// picker with a bulk-set and a save button. The order grid is placed below them.
    /// </summary>
    private void SetupTabDsArea()
    {
        // 상품 입력행 + 2행 컨트롤 배치
        tabDsArea.BackColor = Color.FromArgb(240, 242, 248);
        tabDsArea.Padding = new Padding(4);
        var font = new Font("굴림", 10f, FontStyle.Bold);
        var dkBlue = Color.FromArgb(51, 68, 100);
        var ltBlue = Color.FromArgb(80, 100, 140);

        // 행1: 상품 입력 | 전체선택/반전선택/전체해제
        var lbl = new Label { Text = "상품", AutoSize = false, Size = new Size(60, 24), Location = new Point(4, 4), TextAlign = ContentAlignment.MiddleCenter, Font = font, BackColor = dkBlue, ForeColor = Color.White };
        tabDsArea.Controls.Add(lbl);
        // ImeMode.Hangul starts the product box in Korean input, and txtDsJp_KeyDown handles its
        // keys.
        txtDsJp.Location = new Point(64, 4); txtDsJp.Size = new Size(180, 24); txtDsJp.Font = font; txtDsJp.ImeMode = ImeMode.Hangul;
        txtDsJp.KeyDown += txtDsJp_KeyDown;
        tabDsArea.Controls.Add(txtDsJp);
        // The three selection buttons are 70 px wide at x 246, 318 and 390, each 2 px from the
        // previous one.
        btnDsAll.Text = "전체선택"; btnDsAll.Location = new Point(246, 4); btnDsAll.Size = new Size(70, 24); btnDsAll.Font = font; btnDsAll.FlatStyle = FlatStyle.Flat; btnDsAll.BackColor = ltBlue; btnDsAll.ForeColor = Color.White;
        tabDsArea.Controls.Add(btnDsAll);
        btnDsRev.Text = "반전선택"; btnDsRev.Location = new Point(318, 4); btnDsRev.Size = new Size(70, 24); btnDsRev.Font = font; btnDsRev.FlatStyle = FlatStyle.Flat; btnDsRev.BackColor = ltBlue; btnDsRev.ForeColor = Color.White;
        tabDsArea.Controls.Add(btnDsRev);
        btnDsClear.Text = "전체해제"; btnDsClear.Location = new Point(390, 4); btnDsClear.Size = new Size(70, 24); btnDsClear.Font = font; btnDsClear.FlatStyle = FlatStyle.Flat; btnDsClear.BackColor = ltBlue; btnDsClear.ForeColor = Color.White;
        tabDsArea.Controls.Add(btnDsClear);

        // 행2: 담당구역 combo | 일괄세팅/담당구역저장
        var lbl2 = new Label { Text = "담당구역", AutoSize = false, Size = new Size(60, 24), Location = new Point(4, 30), TextAlign = ContentAlignment.MiddleCenter, Font = font, BackColor = dkBlue, ForeColor = Color.White };
        tabDsArea.Controls.Add(lbl2);
        // DropDown style accepts typed text as well as list picks. btnDsIlgwal_Click reads Text
        // for the name but takes the code only through SelectedIndex.
        cboSvDsNm.Location = new Point(64, 30); cboSvDsNm.Size = new Size(80, 24); cboSvDsNm.Font = font; cboSvDsNm.DropDownStyle = ComboBoxStyle.DropDown;
        tabDsArea.Controls.Add(cboSvDsNm);
        // The hidden cboSvDsCd is a parallel list, and the item at cboSvDsNm's SelectedIndex gives
        // the area code.
        cboSvDsCd.Visible = false; tabDsArea.Controls.Add(cboSvDsCd);
        btnDsIlgwal.Text = "일괄세팅"; btnDsIlgwal.Location = new Point(146, 30); btnDsIlgwal.Size = new Size(90, 24); btnDsIlgwal.Font = font; btnDsIlgwal.FlatStyle = FlatStyle.Flat; btnDsIlgwal.BackColor = ltBlue; btnDsIlgwal.ForeColor = Color.White;
        tabDsArea.Controls.Add(btnDsIlgwal);
        // The save button uses a darker blue than the other buttons on the tab.
        btnDsSave.Text = "담당구역저장"; btnDsSave.Location = new Point(238, 30); btnDsSave.Size = new Size(120, 24); btnDsSave.Font = font; btnDsSave.FlatStyle = FlatStyle.Flat; btnDsSave.BackColor = Color.FromArgb(20, 40, 120); btnDsSave.ForeColor = Color.White;
        tabDsArea.Controls.Add(btnDsSave);

        // DataGridView: 탭 내부에 여유 공간을 모두 사용
        dgvOrder.Location = new Point(4, 60);
        // Anchoring to all four sides makes the initial 545 x 600 size grow and shrink with the
        // tab while keeping its offsets.
        dgvOrder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        dgvOrder.Size = new Size(545, 600);

        // === 담당구역 DGV 시각 세팅 (DarkBlue 헤더 + 공용 폰트) ===
        dgvOrder.AllowUserToAddRows = false;
        dgvOrder.AllowUserToDeleteRows = false;
        dgvOrder.Font = font;
        dgvOrder.BackgroundColor = Color.White;
        // Unlike the sale price grid, this grid shows 30 px row headers.
        dgvOrder.RowHeadersWidth = 30;
        dgvOrder.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvOrder.ColumnHeadersDefaultCellStyle.BackColor = dkBlue;
        dgvOrder.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgvOrder.ColumnHeadersDefaultCellStyle.Font = font;
        dgvOrder.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvOrder.EnableHeadersVisualStyles = false;
        dgvOrder.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgvOrder.RowTemplate.Height = 30;

        // 컬럼: 코드 | 품명 | 현재담당구역 | 변경담당구역명 | 선택(체크)
        dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "jpcd", HeaderText = "코드", Width = 70, ReadOnly = true });
        dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "jpnm", HeaderText = "품명", Width = 210, ReadOnly = true });
        dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "curds", HeaderText = "현재담당구역", Width = 100, ReadOnly = true });
        // The new-area column is read-only, so its value changes only through the bulk-set button.
        dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "dslot", HeaderText = "변경담당구역명", Width = 110, ReadOnly = true });
        // The checkbox is the only editable column, and the select-all, invert and clear buttons
        // act on it.
        dgvOrder.Columns.Add(new DataGridViewCheckBoxColumn { Name = "chk", HeaderText = "선택", Width = 50 });

        tabDsArea.Controls.Add(dgvOrder);
    }
}

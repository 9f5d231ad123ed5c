using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace SylaFen;

public partial class frmDN00201 : System.Windows.Forms.Form
{
    /// <summary>
    /// 박스바코드 탭: 바코드 입력 + 바코드 출력 버튼
    /// </summary>
    private void SetupTabBarcode()
    {
        tabBarcode.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        // AutoScroll lets the user reach the tall memo when the tab is short.
        tabBarcode.AutoScroll = true;
        tabBarcode.Padding = new System.Windows.Forms.Padding(4);

        // The label column spans 6..84 and the value column starts at 88. Rows step 26 px, so 22
        // px controls get a 4 px gap.
        int lx = 6, vx = 88, rowH = 26, lw = 78, txtW = 200;
        int row = 0;

        AddLbl(tabBarcode, "박스바코드", lx, row * rowH, lw);
        txtBoxBar.Location = new System.Drawing.Point(vx, row * rowH);
        txtBoxBar.Size = new System.Drawing.Size(txtW, 22);
        txtBoxBar.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        tabBarcode.Controls.Add(txtBoxBar);
        btnBoxBar.Text = "...";
        // The "..." button sits 4 px right of the text box, at x 292.
        btnBoxBar.Location = new System.Drawing.Point(vx + txtW + 4, row * rowH);
        btnBoxBar.Size = new System.Drawing.Size(28, 22);
        btnBoxBar.Font = new System.Drawing.Font("굴림", 8f);
        btnBoxBar.FlatStyle = FlatStyle.Flat;
        btnBoxBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        btnBoxBar.ForeColor = System.Drawing.Color.White;
        tabBarcode.Controls.Add(btnBoxBar);
        row++;

        AddLbl(tabBarcode, "낱개바코드", lx, row * rowH, lw);
        txtEaBar.Location = new System.Drawing.Point(vx, row * rowH);
        txtEaBar.Size = new System.Drawing.Size(txtW, 22);
        txtEaBar.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        tabBarcode.Controls.Add(txtEaBar);
        btnEaBar.Text = "...";
        btnEaBar.Location = new System.Drawing.Point(vx + txtW + 4, row * rowH);
        btnEaBar.Size = new System.Drawing.Size(28, 22);
        btnEaBar.Font = new System.Drawing.Font("굴림", 8f);
        btnEaBar.FlatStyle = FlatStyle.Flat;
        btnEaBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        btnEaBar.ForeColor = System.Drawing.Color.White;
        tabBarcode.Controls.Add(btnEaBar);
        row++;

        AddLbl(tabBarcode, "참고사항", lx, row * rowH, lw);
        txtMEMO.Location = new System.Drawing.Point(vx, row * rowH);
        // The memo is the last row and is 120 px tall, so any row added after it would overlap it.
        txtMEMO.Size = new System.Drawing.Size(300, 120);
        txtMEMO.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        txtMEMO.Multiline = true;
        txtMEMO.ScrollBars = ScrollBars.Vertical;
        tabBarcode.Controls.Add(txtMEMO);
    }


    /// <summary>
    /// 특별단가 탭
    /// 행1: [단가가감] [박스가: txtBGa] [낱개가: txtGa] [특별단가조회]
    /// 행2: [단가일괄] [박스가: txtBoxGa] [낱개가: txtEaGa] [특별단가저장]
    /// DataGridView: custcd / sangho / boxga / eaga
    /// </summary>
    private void SetupTabSalePrice()
    {
        // A height of 58 fits two 24 px rows at y=4 and y=30 with a 4 px bottom margin.
        var topPanel = new System.Windows.Forms.Panel
        {
            Dock = System.Windows.Forms.DockStyle.Top,
            Height = 58,
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248)
        };
        var btnFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        var btnBack = System.Drawing.Color.FromArgb(51, 68, 100);
        var btnFore = System.Drawing.Color.FromArgb(80, 100, 140);
        {
            var pc = topPanel;

            // 행1: [단가가감][박스가 txtBGa][낱개가 txtGa][특별단가조회]
            var btnGagam = new System.Windows.Forms.Button
            {
                Text = "단가가감", Size = new System.Drawing.Size(72, 24), Location = new System.Drawing.Point(4, 4),
                Font = btnFont, FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                BackColor = btnFore, ForeColor = System.Drawing.Color.White
            };
            btnGagam.Click += (s2, e2) => ApplyDangaGagam();
            pc.Controls.Add(btnGagam);

            // The two price boxes sit edge to edge at x 80 and 130, each 50 wide, with a 4 px gap
            // before the button at 184.
            txtBGa.Location = new System.Drawing.Point(80, 4);
            txtBGa.Size = new System.Drawing.Size(50, 24);
            txtBGa.Font = btnFont;
            txtBGa.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            pc.Controls.Add(txtBGa);

            txtGa.Location = new System.Drawing.Point(130, 4);
            txtGa.Size = new System.Drawing.Size(50, 24);
            txtGa.Font = btnFont;
            txtGa.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtGa.Visible = true;
            pc.Controls.Add(txtGa);

            // btnDangaSearch as "특별단가조회" in Row1
            btnDangaSearch.Text = "특별단가조회";
            btnDangaSearch.Location = new System.Drawing.Point(184, 4);
            btnDangaSearch.Size = new System.Drawing.Size(100, 24);
            btnDangaSearch.Font = btnFont;
            btnDangaSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnDangaSearch.BackColor = btnFore;
            btnDangaSearch.ForeColor = System.Drawing.Color.White;
            pc.Controls.Add(btnDangaSearch);

            // btnDangaSave as "특별단가저장" in Row2
            btnDangaSave.Text = "특별단가저장";
            btnDangaSave.Location = new System.Drawing.Point(184, 30);
            btnDangaSave.Size = new System.Drawing.Size(100, 24);
            btnDangaSave.Font = btnFont;
            btnDangaSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnDangaSave.BackColor = btnFore;
            btnDangaSave.ForeColor = System.Drawing.Color.White;
            pc.Controls.Add(btnDangaSave);

            // 행2: [단가일괄][박스가 txtBoxGa][낱개가 txtEaGa]
            // its click handler is btnDangaIlgwal_Click
            var btnIlgwal2 = new System.Windows.Forms.Button
            {
                Text = "단가일괄", Size = new System.Drawing.Size(72, 24), Location = new System.Drawing.Point(4, 30),
                Font = btnFont, FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                BackColor = btnFore, ForeColor = System.Drawing.Color.White
            };
            // This visible button forwards to btnDangaIlgwal_Click. btnDangaIlgwal itself is
            // hidden, zero-sized and not added to the panel.
            btnIlgwal2.Click += (s2, e2) => btnDangaIlgwal_Click(s2, e2);
            pc.Controls.Add(btnIlgwal2);

            txtBoxGa.Location = new System.Drawing.Point(80, 30);
            txtBoxGa.Size = new System.Drawing.Size(50, 24);
            txtBoxGa.Font = btnFont;
            txtBoxGa.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            pc.Controls.Add(txtBoxGa);

            txtEaGa.Location = new System.Drawing.Point(130, 30);
            txtEaGa.Size = new System.Drawing.Size(50, 24);
            txtEaGa.Font = btnFont;
            txtEaGa.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtEaGa.Visible = true;
            pc.Controls.Add(txtEaGa);

            // btnDangaIlgwal: 숨김
            btnDangaIlgwal.Location = new System.Drawing.Point(0, 0);
            btnDangaIlgwal.Size = new System.Drawing.Size(0, 0);
            btnDangaIlgwal.Visible = false;
        }

        // DataGridView
        dgvSalePrice.Dock = System.Windows.Forms.DockStyle.Fill;
        dgvSalePrice.AllowUserToAddRows = false;
        dgvSalePrice.AllowUserToDeleteRows = false;
        dgvSalePrice.Font = btnFont;
        dgvSalePrice.BackgroundColor = System.Drawing.Color.White;
        dgvSalePrice.RowHeadersVisible = false;
        dgvSalePrice.Tag = "NOROWNO";
        dgvSalePrice.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.BackColor = btnBack;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.Font = btnFont;
        dgvSalePrice.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        dgvSalePrice.EnableHeadersVisualStyles = false;
        dgvSalePrice.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        dgvSalePrice.RowTemplate.Height = 30;

        // 컬럼 4개: custcd, sangho, boxga, eaga
        foreach (var (name, hdr, width, ro, rightAlign) in new[]
        {
            ("custcd_060", "코드",   70, true,  System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft),
            ("sangho_060", "상호",  120, true,  System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft),
            ("boxga_060",  "박스가", 66, false, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight),
            ("eaga_060",   "낱개가", 66, false, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight),
        })
        {
            var col = new System.Windows.Forms.DataGridViewTextBoxColumn
            {
                Name = name, HeaderText = hdr, Width = width, ReadOnly = ro
            };
            col.DefaultCellStyle.Alignment = rightAlign;
            dgvSalePrice.Columns.Add(col);
        }
        // custcd: 숨김 (코드 저장용)
        dgvSalePrice.Columns["custcd_060"].Visible = false;
        // 상호: 열 너비 배분 - Fill 모드
        dgvSalePrice.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        // In Fill mode the Width values above only seed the columns. The visible columns share the
        // space 56:22:22, so 300 px gives about 168, 66 and 66, never below the minimum widths.
        // Hidden custcd takes no share.
        dgvSalePrice.Columns["sangho_060"].FillWeight = 56f;
        dgvSalePrice.Columns["sangho_060"].MinimumWidth = 70;
        dgvSalePrice.Columns["boxga_060"].FillWeight = 22f;
        dgvSalePrice.Columns["boxga_060"].MinimumWidth = 56;
        dgvSalePrice.Columns["eaga_060"].FillWeight = 22f;
        dgvSalePrice.Columns["eaga_060"].MinimumWidth = 56;

        dgvSalePrice.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        pnlCenter.Controls.Add(dgvSalePrice);

        // RowIndex >= 0 keeps header changes from marking the prices dirty.
        dgvSalePrice.CellValueChanged += (s, e) => { if (e.RowIndex >= 0) MarkSalePriceDirty(); };
        dgvSalePrice.UserAddedRow += (s, e) => MarkSalePriceDirty();
        dgvSalePrice.UserDeletedRow += (s, e) => MarkSalePriceDirty();
        // The panel is added after the Fill grid, so the Top-docked panel is docked first and
        // takes the top 58 px. In the reverse order, the grid would spread under the panel.
        pnlCenter.Controls.Add(topPanel);
    }

    /// <summary>
    /// 담당구역 탭
    /// 버튼: [위치 상품조회][전체선택][반전선택][전체해제] + [일괄세팅][담당구역저장]
    /// 콤보: 위치(cboSearchLotNm) + 담당구역(cboSvDsNm)
    /// DataGridView: jpcd / jpnm / dslot / chk(선택)
    /// </summary>
    private void SetupTabDsArea()
    {
        tabDsArea.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        tabDsArea.Padding = new System.Windows.Forms.Padding(4);
        var btnFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        var btnBack = System.Drawing.Color.FromArgb(51, 68, 100);
        var btnFore = System.Drawing.Color.FromArgb(80, 100, 140);

        // 행1 y=4: "위치" 라벨 + [위치 상품조회] + [전체선택] + [반전선택] + [전체해제]
        var lblLoc = new System.Windows.Forms.Label { Text = "위치", AutoSize = false, Size = new System.Drawing.Size(60, 24), Location = new System.Drawing.Point(4, 4), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = btnFont, BackColor = btnBack, ForeColor = System.Drawing.Color.White };
        tabDsArea.Controls.Add(lblLoc);

        // cboSearchLotNm: 위치 이름 콤보
        cboSearchLotNm.Location = new System.Drawing.Point(64, 4);
        cboSearchLotNm.Size = new System.Drawing.Size(80, 24);
        cboSearchLotNm.Font = btnFont;
        // The DropDown style also accepts a typed name that is not in the list.
        cboSearchLotNm.DropDownStyle = ComboBoxStyle.DropDown;
        tabDsArea.Controls.Add(cboSearchLotNm);

        // cboSearchLotCd: 위치 코드 (hidden)
        cboSearchLotCd.Visible = false;
        tabDsArea.Controls.Add(cboSearchLotCd);

        btnDsSearch.Text = "위치 상품조회";
        btnDsSearch.Location = new System.Drawing.Point(146, 4);
        btnDsSearch.Size = new System.Drawing.Size(98, 24);
        btnDsSearch.Font = btnFont;
        btnDsSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnDsSearch.BackColor = btnFore;
        btnDsSearch.ForeColor = System.Drawing.Color.White;
        tabDsArea.Controls.Add(btnDsSearch);

        btnDsAll.Text = "전체선택";
        btnDsAll.Location = new System.Drawing.Point(246, 4);
        btnDsAll.Size = new System.Drawing.Size(70, 24);
        btnDsAll.Font = btnFont;
        btnDsAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnDsAll.BackColor = btnFore;
        btnDsAll.ForeColor = System.Drawing.Color.White;
        tabDsArea.Controls.Add(btnDsAll);

        btnDsRev.Text = "반전선택";
        btnDsRev.Location = new System.Drawing.Point(318, 4);
        btnDsRev.Size = new System.Drawing.Size(70, 24);
        btnDsRev.Font = btnFont;
        btnDsRev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnDsRev.BackColor = btnFore;
        btnDsRev.ForeColor = System.Drawing.Color.White;
        tabDsArea.Controls.Add(btnDsRev);

        btnDsClear.Text = "전체해제";
        btnDsClear.Location = new System.Drawing.Point(390, 4);
        btnDsClear.Size = new System.Drawing.Size(70, 24);
        btnDsClear.Font = btnFont;
        btnDsClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnDsClear.BackColor = btnFore;
        btnDsClear.ForeColor = System.Drawing.Color.White;
        tabDsArea.Controls.Add(btnDsClear);

        // 행2 y=30: "담당구역" 라벨 + cboSvDsNm + cboSvDsCd + [일괄세팅] + [담당구역저장]
        var lblDs = new System.Windows.Forms.Label { Text = "담당구역", AutoSize = false, Size = new System.Drawing.Size(60, 24), Location = new System.Drawing.Point(4, 30), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = btnFont, BackColor = btnBack, ForeColor = System.Drawing.Color.White };
        tabDsArea.Controls.Add(lblDs);

        // cboSvDsNm: 담당구역 이름 콤보
        cboSvDsNm.Location = new System.Drawing.Point(64, 30);
        cboSvDsNm.Size = new System.Drawing.Size(80, 24);
        cboSvDsNm.Font = btnFont;
        cboSvDsNm.DropDownStyle = ComboBoxStyle.DropDown;
        tabDsArea.Controls.Add(cboSvDsNm);

        // cboSvDsCd: 담당구역 코드 (hidden)
        cboSvDsCd.Visible = false;
        tabDsArea.Controls.Add(cboSvDsCd);

        btnDsIlgwal.Text = "일괄세팅";
        btnDsIlgwal.Location = new System.Drawing.Point(146, 30);
        btnDsIlgwal.Size = new System.Drawing.Size(90, 24);
        btnDsIlgwal.Font = btnFont;
        btnDsIlgwal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnDsIlgwal.BackColor = btnFore;
        btnDsIlgwal.ForeColor = System.Drawing.Color.White;
        tabDsArea.Controls.Add(btnDsIlgwal);

        btnDsSave.Text = "담당구역저장";
        btnDsSave.Location = new System.Drawing.Point(238, 30);
        btnDsSave.Size = new System.Drawing.Size(120, 24);
        btnDsSave.Font = btnFont;
        btnDsSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        // The save button uses a darker blue than the other buttons.
        btnDsSave.BackColor = System.Drawing.Color.FromArgb(20, 40, 120);
        btnDsSave.ForeColor = System.Drawing.Color.White;
        tabDsArea.Controls.Add(btnDsSave);

        // DataGridView: 4 columns
        dgvOrder.Location = new System.Drawing.Point(4, 60);
        // Anchored on all four sides, the grid grows with the tab from its initial 545 by 600.
        dgvOrder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        dgvOrder.Size = new System.Drawing.Size(545, 600);
        dgvOrder.AllowUserToAddRows = false;
        dgvOrder.AllowUserToDeleteRows = false;
        dgvOrder.Font = btnFont;
        dgvOrder.BackgroundColor = System.Drawing.Color.White;
        dgvOrder.RowHeadersWidth = 30;
        dgvOrder.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        dgvOrder.ColumnHeadersDefaultCellStyle.BackColor = btnBack;
        dgvOrder.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
        dgvOrder.ColumnHeadersDefaultCellStyle.Font = btnFont;
        dgvOrder.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        dgvOrder.EnableHeadersVisualStyles = false;
        dgvOrder.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        dgvOrder.RowTemplate.Height = 30;
        // jpcd 70 / jpnm 250 / dslot 130 / chk 50
        dgvOrder.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "jpcd", HeaderText = "코드", Width = 70, ReadOnly = true });
        dgvOrder.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "jpnm", HeaderText = "품명", Width = 250, ReadOnly = true });
        dgvOrder.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "dslot", HeaderText = "담당구역명", Width = 130, ReadOnly = true });
        // The checkbox column is the only editable one; code, name and area stay read-only.
        dgvOrder.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "chk", HeaderText = "선택", Width = 50 });
        tabDsArea.Controls.Add(dgvOrder);

    }
}

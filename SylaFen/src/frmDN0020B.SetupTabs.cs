using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN0020B : global::System.Windows.Forms.Form
    {
        private void SetupTabOption()
        {
            this.tabOption.BackColor = Color.FromArgb(240, 242, 248);
            this.tabOption.AutoScroll = true;
            this.tabOption.Padding = new Padding(4);
            const int lx = 6, rx = 88, rh = 26, lw = 78, iw = 80;
            int r = 0;

            AddLbl(tabOption, "수율", lx, r*rh, lw);
            this.txtSuYul.Location   = new Point(rx, r*rh); this.txtSuYul.Size  = new Size(iw, 22);
            this.txtSuYul.Font       = new Font("굴림", 10.0f, FontStyle.Bold);
            this.tabOption.Controls.Add(this.txtSuYul);
            AddLbl(tabOption, "포인트", rx+iw+4, r*rh, 44);
            this.txtPoint.Location   = new Point(rx+iw+52, r*rh); this.txtPoint.Size = new Size(iw, 22);
            this.txtPoint.Font       = new Font("굴림", 10.0f, FontStyle.Bold);
            this.tabOption.Controls.Add(this.txtPoint);
            r++;

            AddLbl(tabOption, "단가구분", lx, r*rh, lw);
            this.cboDanGb.Location    = new Point(rx, r*rh); this.cboDanGb.Size = new Size(60, 22);
            this.cboDanGb.Font        = new Font("굴림", 10.0f, FontStyle.Bold);
            this.cboDanGb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tabOption.Controls.Add(this.cboDanGb);
            r++;

            this.chkGong.Text      = "공용";
            this.chkGong.Location  = new Point(rx, r*rh);    this.chkGong.Size   = new Size(60, 22);
            this.chkGong.Font      = new Font("굴림", 10.0f, FontStyle.Bold);
            this.tabOption.Controls.Add(this.chkGong);
            this.chkChange.Text     = "변경";
            this.chkChange.Location = new Point(rx+66, r*rh); this.chkChange.Size = new Size(60, 22);
            this.chkChange.Font     = new Font("굴림", 10.0f, FontStyle.Bold);
            this.tabOption.Controls.Add(this.chkChange);
            r++;

            AddLbl(tabOption, "시작일", lx, r*rh, lw);
            this.mskStYmd.Location  = new Point(rx, r*rh);      this.mskStYmd.Size = new Size(80, 22);
            this.mskStYmd.Font      = new Font("굴림", 10.0f, FontStyle.Bold);
            this.mskStYmd.MaxLength = 8;
            this.tabOption.Controls.Add(this.mskStYmd);
            AddLbl(tabOption, "종료일", rx+86, r*rh, 44);
            this.mskEdYmd.Location  = new Point(rx+134, r*rh);  this.mskEdYmd.Size = new Size(80, 22);
            this.mskEdYmd.Font      = new Font("굴림", 10.0f, FontStyle.Bold);
            this.mskEdYmd.MaxLength = 8;
            this.tabOption.Controls.Add(this.mskEdYmd);
            r++;

            AddLbl(tabOption, "거래시작일", lx, r*rh, lw);
            this.mskdealStYmd.Location  = new Point(rx, r*rh);     this.mskdealStYmd.Size = new Size(80, 22);
            this.mskdealStYmd.Font      = new Font("굴림", 10.0f, FontStyle.Bold);
            this.mskdealStYmd.MaxLength = 8;
            this.tabOption.Controls.Add(this.mskdealStYmd);
            AddLbl(tabOption, "거래종료일", rx+86, r*rh, 66);
            this.mskdealEdYmd.Location  = new Point(rx+156, r*rh);  this.mskdealEdYmd.Size = new Size(80, 22);
            this.mskdealEdYmd.Font      = new Font("굴림", 10.0f, FontStyle.Bold);
            this.mskdealEdYmd.MaxLength = 8;
            this.tabOption.Controls.Add(this.mskdealEdYmd);
            r++;

            AddLbl(tabOption, "최종거래일", lx, r*rh, lw);
            this.txtLastYmd.Location = new Point(rx, r*rh); this.txtLastYmd.Size = new Size(80, 22);
            this.txtLastYmd.Font     = new Font("굴림", 10.0f, FontStyle.Bold);
            this.txtLastYmd.ReadOnly  = true;
            this.tabOption.Controls.Add(this.txtLastYmd);
        }

        private void SetupTabBarcode()
        {
            this.tabBarcode.BackColor   = Color.FromArgb(240, 242, 248);
            this.tabBarcode.AutoScroll = true;
            this.tabBarcode.Padding   = new Padding(4);
            const int lx = 6, rx = 88, rh = 26, lw = 78, tw = 200;
            int r = 0;

            AddLbl(tabBarcode, "박스바코드", lx, r*rh, lw);
            this.txtBoxBar.Location = new Point(rx, r*rh);       this.txtBoxBar.Size = new Size(tw, 22);
            this.txtBoxBar.Font     = new Font("굴림", 10.0f, FontStyle.Bold);
            this.tabBarcode.Controls.Add(this.txtBoxBar);
            this.btnBoxBar.Text     = "...";
            this.btnBoxBar.Location = new Point(rx+tw+4, r*rh);  this.btnBoxBar.Size = new Size(28, 22);
            this.btnBoxBar.Font     = new Font("굴림", 8.0f);
            this.btnBoxBar.FlatStyle = FlatStyle.Flat;
            this.btnBoxBar.BackColor = Color.FromArgb(0x33,0x44,0x64);
            this.btnBoxBar.ForeColor = Color.White;
            this.tabBarcode.Controls.Add(this.btnBoxBar);
            r++;

            AddLbl(tabBarcode, "낱개바코드", lx, r*rh, lw);
            this.txtEaBar.Location  = new Point(rx, r*rh);       this.txtEaBar.Size = new Size(tw, 22);
            this.txtEaBar.Font      = new Font("굴림", 10.0f, FontStyle.Bold);
            this.tabBarcode.Controls.Add(this.txtEaBar);
            this.btnEaBar.Text      = "...";
            this.btnEaBar.Location  = new Point(rx+tw+4, r*rh);  this.btnEaBar.Size = new Size(28, 22);
            this.btnEaBar.Font      = new Font("굴림", 8.0f);
            this.btnEaBar.FlatStyle = FlatStyle.Flat;
            this.btnEaBar.BackColor = Color.FromArgb(0x33,0x44,0x64);
            this.btnEaBar.ForeColor = Color.White;
            this.tabBarcode.Controls.Add(this.btnEaBar);
            r++;

            AddLbl(tabBarcode, "참고사항", lx, r*rh, lw);
            this.txtMEMO.Location = new Point(rx, r*rh);         this.txtMEMO.Size = new Size(300, 120);
            this.txtMEMO.Font     = new Font("굴림", 10.0f, FontStyle.Bold);
            this.txtMEMO.Multiline  = true;
            this.txtMEMO.ScrollBars = ScrollBars.Vertical;
            this.tabBarcode.Controls.Add(this.txtMEMO);
        }

        private void SetupTabSalePrice()
        {
            var f10b = new Font("굴림", 10.0f, FontStyle.Bold);
            var hdr  = Color.FromArgb(0x33,0x44,0x64);
            var btnB = Color.FromArgb(0x50,0x64,0x8C);

            this.pnlDanga = new Panel();
            this.pnlDanga.BackColor   = Color.FromArgb(240, 242, 248);
            this.pnlDanga.Padding   = new Padding(4);
            this.pnlDanga.BorderStyle = BorderStyle.FixedSingle;

            var l1 = new Label { Text="단가가감", AutoSize=false, Size=new Size(72,24),
                  Location=new Point(4, 4), TextAlign=ContentAlignment.MiddleCenter, Font=f10b, BackColor=hdr, ForeColor=Color.White };
            this.pnlDanga.Controls.Add(l1);

            this.txtBGa.Location = new Point(80, 4);  this.txtBGa.Size = new Size(110, 24);
            this.txtBGa.Font = f10b; this.txtBGa.TextAlign = HorizontalAlignment.Right;
            this.pnlDanga.Controls.Add(this.txtBGa);
            this.txtGa.Location  = new Point(192, 4);  this.txtGa.Size  = new Size(110, 24);
            this.txtGa.Font  = f10b; this.txtGa.TextAlign  = HorizontalAlignment.Right;
            this.pnlDanga.Controls.Add(this.txtGa);
            this.btnDangaSearch.Text = "특별단가조회"; this.btnDangaSearch.Location = new Point(308,4); this.btnDangaSearch.Size=new Size(96,24);
            this.btnDangaSearch.Font = f10b; this.btnDangaSearch.FlatStyle = FlatStyle.Flat;
            this.btnDangaSearch.BackColor = btnB; this.btnDangaSearch.ForeColor = Color.White;
            this.pnlDanga.Controls.Add(this.btnDangaSearch);
            this.btnDangaSave.Text = "특별단가저장";   this.btnDangaSave.Location   = new Point(406,4); this.btnDangaSave.Size=new Size(96,24);
            this.btnDangaSave.Font = f10b; this.btnDangaSave.FlatStyle = FlatStyle.Flat;
            this.btnDangaSave.BackColor = btnB; this.btnDangaSave.ForeColor = Color.White;
            this.pnlDanga.Controls.Add(this.btnDangaSave);

            var l2 = new Label { Text="단가일괄", AutoSize=false, Size=new Size(72,24),
                  Location=new Point(4,30), TextAlign=ContentAlignment.MiddleCenter, Font=f10b, BackColor=hdr, ForeColor=Color.White };
            this.pnlDanga.Controls.Add(l2);

            this.txtBoxGa.Location  = new Point(80,30);  this.txtBoxGa.Size  = new Size(110,24);
            this.txtBoxGa.Font  = f10b; this.txtBoxGa.TextAlign  = HorizontalAlignment.Right;
            this.pnlDanga.Controls.Add(this.txtBoxGa);
            this.txtEaGa.Location   = new Point(192,30); this.txtEaGa.Size   = new Size(110,24);
            this.txtEaGa.Font   = f10b; this.txtEaGa.TextAlign   = HorizontalAlignment.Right;
            this.pnlDanga.Controls.Add(this.txtEaGa);
            this.btnDangaIlgwal.Text = "일괄세팅"; this.btnDangaIlgwal.Location = new Point(308,30); this.btnDangaIlgwal.Size=new Size(96,24);
            this.btnDangaIlgwal.Font = f10b; this.btnDangaIlgwal.FlatStyle = FlatStyle.Flat;
            this.btnDangaIlgwal.BackColor = btnB; this.btnDangaIlgwal.ForeColor = Color.White;
            this.pnlDanga.Controls.Add(this.btnDangaIlgwal);

            this.dgvSalePrice.Location = new Point(4, 60);
            this.dgvSalePrice.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            this.dgvSalePrice.Size     = new Size(495, 600);
            this.dgvSalePrice.AllowUserToAddRows = false; this.dgvSalePrice.AllowUserToDeleteRows = false;
            this.dgvSalePrice.Font = f10b;
            this.dgvSalePrice.BackgroundColor = Color.White; this.dgvSalePrice.RowHeadersVisible = true; this.dgvSalePrice.RowHeadersWidth = 30;
            this.dgvSalePrice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvSalePrice.ColumnHeadersDefaultCellStyle.BackColor = hdr;
            this.dgvSalePrice.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            this.dgvSalePrice.ColumnHeadersDefaultCellStyle.Font      = f10b;
            this.dgvSalePrice.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dgvSalePrice.EnableHeadersVisualStyles = false;
            this.dgvSalePrice.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            this.dgvSalePrice.RowTemplate.Height = 30;
            var spCols = new (string n, string h, int w, bool ro, DataGridViewContentAlignment a)[]
            {
                ("custcd_060","코드",    70,  true,  DataGridViewContentAlignment.MiddleLeft),
                ("sangho_060","상호",   230, true,  DataGridViewContentAlignment.MiddleLeft),
                ("boxga_060","박스매출가", 80,  false, DataGridViewContentAlignment.MiddleRight),
                ("eaga_060","개당매출가",  80,  false, DataGridViewContentAlignment.MiddleRight)
            };
            foreach (var (name,hdr2,cw,ro,align) in spCols)
            { var col = new DataGridViewTextBoxColumn { Name=name, HeaderText=hdr2, Width=cw, ReadOnly=ro };
              col.DefaultCellStyle.Alignment = align; this.dgvSalePrice.Columns.Add(col); }
            ApplyPriceGroupHeaders();
            this.pnlDanga.Controls.Add(this.dgvSalePrice);
            this.dgvSalePrice.CellValueChanged += (_,e) => { if (e.RowIndex >= 0) MarkSalePriceDirty(); };
            this.dgvSalePrice.UserAddedRow     += (_,_) => MarkSalePriceDirty();
            this.dgvSalePrice.UserDeletedRow   += (_,_) => MarkSalePriceDirty();
        }

        private void SetupTabDsArea()
        {
            this.tabDsArea.BackColor = Color.FromArgb(240, 242, 248);
            this.tabDsArea.Padding = new Padding(4);

            var f10b = new Font("굴림", 10.0f, FontStyle.Bold);
            var hdr  = Color.FromArgb(0x33,0x44,0x64);
            var btnB = Color.FromArgb(0x50,0x64,0x8C);

            var lDs = new Label { Text="위치", AutoSize=false, Size=new Size(60,24), Location=new Point(4,4),
                TextAlign=ContentAlignment.MiddleCenter, Font=f10b, BackColor=hdr, ForeColor=Color.White };
            this.tabDsArea.Controls.Add(lDs);
            this.cboSearchLotNm.Location = new Point(68,4);   this.cboSearchLotNm.Size  = new Size(160,24);
            this.cboSearchLotNm.Font = f10b; this.cboSearchLotNm.DropDownStyle = ComboBoxStyle.DropDown;
            this.tabDsArea.Controls.Add(this.cboSearchLotNm);
            this.cboSearchLotCd.Visible = false;
            this.tabDsArea.Controls.Add(this.cboSearchLotCd);
            this.btnDsSearch.Text="위치 상품조회"; this.btnDsSearch.Location=new Point(232,4); this.btnDsSearch.Size=new Size(98,24);
            this.btnDsSearch.Font=f10b; this.btnDsSearch.FlatStyle=FlatStyle.Flat; this.btnDsSearch.BackColor=btnB; this.btnDsSearch.ForeColor=Color.White;
            this.tabDsArea.Controls.Add(this.btnDsSearch);
            this.btnDsAll.Text="전체선택";  this.btnDsAll.Location=new Point(334,4);  this.btnDsAll.Size=new Size(70,24);
            this.btnDsAll.Font=f10b; this.btnDsAll.FlatStyle=FlatStyle.Flat; this.btnDsAll.BackColor=btnB; this.btnDsAll.ForeColor=Color.White;
            this.tabDsArea.Controls.Add(this.btnDsAll);
            this.btnDsRev.Text="반전선택";  this.btnDsRev.Location=new Point(406,4);  this.btnDsRev.Size=new Size(70,24);
            this.btnDsRev.Font=f10b; this.btnDsRev.FlatStyle=FlatStyle.Flat; this.btnDsRev.BackColor=btnB; this.btnDsRev.ForeColor=Color.White;
            this.tabDsArea.Controls.Add(this.btnDsRev);
            this.btnDsClear.Text="전체해제"; this.btnDsClear.Location=new Point(478,4); this.btnDsClear.Size=new Size(70,24);
            this.btnDsClear.Font=f10b; this.btnDsClear.FlatStyle=FlatStyle.Flat; this.btnDsClear.BackColor=btnB; this.btnDsClear.ForeColor=Color.White;
            this.tabDsArea.Controls.Add(this.btnDsClear);

            var lSv = new Label { Text="담당구역", AutoSize=false, Size=new Size(60,24), Location=new Point(4,30),
                TextAlign=ContentAlignment.MiddleCenter, Font=f10b, BackColor=hdr, ForeColor=Color.White };
            this.tabDsArea.Controls.Add(lSv);
            this.cboSvDsNm.Location = new Point(68,30);   this.cboSvDsNm.Size  = new Size(160,24);
            this.cboSvDsNm.Font = f10b; this.cboSvDsNm.DropDownStyle = ComboBoxStyle.DropDown;
            this.tabDsArea.Controls.Add(this.cboSvDsNm);
            this.cboSvDsCd.Visible = false;
            this.tabDsArea.Controls.Add(this.cboSvDsCd);
            this.btnDsIlgwal.Text="일괄세팅";     this.btnDsIlgwal.Location=new Point(232,30); this.btnDsIlgwal.Size=new Size(120,24);
            this.btnDsIlgwal.Font=f10b; this.btnDsIlgwal.FlatStyle=FlatStyle.Flat; this.btnDsIlgwal.BackColor=btnB; this.btnDsIlgwal.ForeColor=Color.White;
            this.tabDsArea.Controls.Add(this.btnDsIlgwal);
            this.btnDsSave.Text="담당구역저장"; this.btnDsSave.Location=new Point(356,30); this.btnDsSave.Size=new Size(192,24);
            this.btnDsSave.Font=f10b; this.btnDsSave.FlatStyle=FlatStyle.Flat; this.btnDsSave.BackColor=Color.FromArgb(0x14,0x28,0x78); this.btnDsSave.ForeColor=Color.White;
            this.tabDsArea.Controls.Add(this.btnDsSave);

            this.dgvOrder.Location = new Point(4, 60);
            this.dgvOrder.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            this.dgvOrder.Size     = new Size(545, 600);
            this.dgvOrder.AllowUserToAddRows = false; this.dgvOrder.AllowUserToDeleteRows = false;
            this.dgvOrder.Font = f10b;
            this.dgvOrder.BackgroundColor = Color.White; this.dgvOrder.RowHeadersWidth = 30;
            this.dgvOrder.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvOrder.ColumnHeadersDefaultCellStyle.BackColor = hdr;
            this.dgvOrder.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            this.dgvOrder.ColumnHeadersDefaultCellStyle.Font      = f10b;
            this.dgvOrder.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dgvOrder.EnableHeadersVisualStyles = false;
            this.dgvOrder.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            this.dgvOrder.RowTemplate.Height = 30;
            this.dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name="jpcd", HeaderText="코드", Width=70, ReadOnly=true });
            this.dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name="jpnm", HeaderText="품명", Width=250, ReadOnly=true });
            this.dgvOrder.Columns.Add(new DataGridViewTextBoxColumn { Name="dslot", HeaderText="담당구역명", Width=130, ReadOnly=true });
            this.dgvOrder.Columns.Add(new DataGridViewCheckBoxColumn { Name="chk", HeaderText="선택", Width=50 });
            this.tabDsArea.Controls.Add(this.dgvOrder);
        }
    }
}

/*
 * Builds the controls of a product screen and handles its form events, keys and buttons. It lays
 * out a location tab (name combos, selection and batch-set buttons, and a grid with a checkbox
 * column), a read-only purchase special-price grid with grouped headers, and the main product
 * grid, whose A–H box and piece price columns start hidden. Load fills combos, applies
 * permissions, restores saved settings and starts a background database warm-up query. Shown sets
 * _formShown, which lets later resizes save settings. Buttons and function keys check visibility
 * and enabled state, confirm where needed, then call ProSearch, ProSave, ProDelete and the other
 * actions, and the supplier name box resolves a supplier before searching.
 */
using System.Data.Common;
using Dapper;
using ClosedXML.Excel;
using SylaFen.Contracts;
using SylaFen.Core;

namespace SylaFen
{
    public partial class frmDN0020B
    {
        // ================================================================
        // 위치 탭 구축
        // ================================================================
        private void SetupTabLot()
        {
            tabLot.BackColor  = Color.FromArgb(240, 242, 248);
            tabLot.Padding    = new Padding(4);

            // One bold font is shared by every label, combo, button and the grid in this tab, and
            // hdrBg is the same header colour used on the other two grids.
            var lblFont = new Font("굴림", 10f, FontStyle.Bold);
            var hdrBg   = Color.FromArgb(51, 68, 100);
            var btnBg   = Color.FromArgb(80, 100, 140);

            // The first row sits at y=4 and the second at y=30, each 24 pixels high with a 2 pixel
            // gap, so the grid at y=60 starts just below the second row.
            var lbl1 = new Label { Text="위치", AutoSize=false,
                Size=new Size(60,24), Location=new Point(4,4), TextAlign=ContentAlignment.MiddleCenter,
                Font=lblFont, BackColor=hdrBg, ForeColor=Color.White };
            tabLot.Controls.Add(lbl1);

            cboSearchLotNm1.Location = new Point(68, 4);
            cboSearchLotNm1.Size     = new Size(160, 24);
            cboSearchLotNm1.Font     = lblFont;
            // DropDown style lets the user type a location name as well as pick one from the list.
            cboSearchLotNm1.DropDownStyle = ComboBoxStyle.DropDown;
            tabLot.Controls.Add(cboSearchLotNm1);

            // The code combo is added to the tab but hidden, so only the name combo is shown on
            // this row.
            cboSearchLotCd1.Visible = false;
            tabLot.Controls.Add(cboSearchLotCd1);

            btnLotSearch.Text     = "위치 상품조회";
            // Buttons are chained left to right with small gaps, for example this one spans x=232
            // to 330 and the next starts at 334.
            btnLotSearch.Location = new Point(232, 4);
            btnLotSearch.Size     = new Size(98, 24);
            btnLotSearch.Font     = lblFont;
            btnLotSearch.FlatStyle = FlatStyle.Flat;
            btnLotSearch.BackColor = btnBg;
            btnLotSearch.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotSearch);

            btnLotAll.Text     = "전체선택";
            btnLotAll.Location = new Point(334, 4);
            btnLotAll.Size     = new Size(70, 24);
            btnLotAll.Font     = lblFont;
            btnLotAll.FlatStyle = FlatStyle.Flat;
            btnLotAll.BackColor = btnBg;
            btnLotAll.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotAll);

            btnLotRev.Text     = "반전선택";
            btnLotRev.Location = new Point(406, 4);
            btnLotRev.Size     = new Size(70, 24);
            btnLotRev.Font     = lblFont;
            btnLotRev.FlatStyle = FlatStyle.Flat;
            btnLotRev.BackColor = btnBg;
            btnLotRev.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotRev);

            btnLotClear.Text     = "전체해제";
            btnLotClear.Location = new Point(478, 4);
            btnLotClear.Size     = new Size(70, 24);
            btnLotClear.Font     = lblFont;
            btnLotClear.FlatStyle = FlatStyle.Flat;
            btnLotClear.BackColor = btnBg;
            btnLotClear.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotClear);

            var lbl2 = new Label { Text="위치세팅", AutoSize=false,
                Size=new Size(60,24), Location=new Point(4,30), TextAlign=ContentAlignment.MiddleCenter,
                Font=lblFont, BackColor=hdrBg, ForeColor=Color.White };
            tabLot.Controls.Add(lbl2);

            cboSearchLotNm2.Location = new Point(68, 30);
            cboSearchLotNm2.Size     = new Size(160, 24);
            cboSearchLotNm2.Font     = lblFont;
            cboSearchLotNm2.DropDownStyle = ComboBoxStyle.DropDown;
            tabLot.Controls.Add(cboSearchLotNm2);

            cboSearchLotCd2.Visible = false;
            tabLot.Controls.Add(cboSearchLotCd2);

            btnLotIlgwal.Text     = "일괄세팅";
            btnLotIlgwal.Location = new Point(232, 30);
            btnLotIlgwal.Size     = new Size(120, 24);
            btnLotIlgwal.Font     = lblFont;
            btnLotIlgwal.FlatStyle = FlatStyle.Flat;
            btnLotIlgwal.BackColor = btnBg;
            btnLotIlgwal.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotIlgwal);

            btnLotSave.Text     = "위치 저장";
            btnLotSave.Location = new Point(356, 30);
            btnLotSave.Size     = new Size(192, 24);
            btnLotSave.Font     = lblFont;
            btnLotSave.FlatStyle = FlatStyle.Flat;
            // The save button gets a darker blue than btnBg so it stands apart from the other tab
            // buttons.
            btnLotSave.BackColor = Color.FromArgb(20, 40, 120);
            btnLotSave.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotSave);

            // 그리드
            dgvLot.Location   = new Point(4, 60);
            // Anchored on all four sides, so the grid grows with the tab; its starting width of
            // 545 lines up with the last button's right edge at 478+70=548.
            dgvLot.Anchor     = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvLot.Size       = new Size(545, 600);
            dgvLot.AllowUserToAddRows    = false;
            dgvLot.AllowUserToDeleteRows = false;
            dgvLot.Font       = lblFont;
            dgvLot.BackgroundColor        = Color.White;
            dgvLot.RowHeadersWidth        = 30;
            dgvLot.SelectionMode          = DataGridViewSelectionMode.FullRowSelect;
            dgvLot.ColumnHeadersDefaultCellStyle.BackColor  = hdrBg;
            dgvLot.ColumnHeadersDefaultCellStyle.ForeColor  = Color.White;
            dgvLot.ColumnHeadersDefaultCellStyle.Font       = lblFont;
            dgvLot.ColumnHeadersDefaultCellStyle.Alignment  = DataGridViewContentAlignment.MiddleCenter;
            dgvLot.EnableHeadersVisualStyles = false;
            dgvLot.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgvLot.RowTemplate.Height = 30;

            // The code, name and location columns are read-only, so on this grid the user can only
            // toggle the chk column; rows are addressed by these column names.
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name="jpcd",  HeaderText="코드",  Width=70,  ReadOnly=true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name="jpnm",  HeaderText="품명",  Width=250, ReadOnly=true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name="lot",   HeaderText="위치명", Width=130, ReadOnly=true });
            dgvLot.Columns.Add(new DataGridViewCheckBoxColumn { Name="chk",  HeaderText="선택",  Width=50  });
            tabLot.Controls.Add(dgvLot);
        }

        // ================================================================
        // 매입특가 탭 구축
        // ================================================================
        private void SetupTabBuyPrice()
        {
            tabBuyPrice.BackColor = Color.FromArgb(240, 242, 248);
            tabBuyPrice.Padding   = new Padding(4);

            // The grid fills the tab, and the info label added later docks to the top above it.
            dgvBuyPrice.Dock = DockStyle.Fill;
            // With the grid-level ReadOnly set, all cells display as read-only whatever the
            // per-column Ro flags in the table below say.
            dgvBuyPrice.ReadOnly = true;
            dgvBuyPrice.AllowUserToAddRows    = false;
            dgvBuyPrice.AllowUserToDeleteRows = false;
            dgvBuyPrice.Font                  = new Font("굴림", 10f, FontStyle.Bold);
            dgvBuyPrice.BackgroundColor        = Color.White;
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.BackColor  = Color.FromArgb(51, 68, 100);
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.ForeColor  = Color.White;
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.Font       = new Font("굴림", 10f, FontStyle.Bold);
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.Alignment  = DataGridViewContentAlignment.MiddleCenter;
            dgvBuyPrice.EnableHeadersVisualStyles = false;
            dgvBuyPrice.SelectionMode            = DataGridViewSelectionMode.FullRowSelect;
            dgvBuyPrice.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // Each tuple gives column name, header text, width and read-only flag; every name
            // carries the _070 suffix.
            var cols = new (string Name, string Hdr, int W, bool Ro)[]
            {
                ("custcd_070","거래처코드",80,false),  ("sangho_070","상호",120,true),
                ("jpcd_070","코드",80,true),           ("jpnm_070","품명",120,true),
                ("unit_070","규격",80,true),           ("danwi_070","단위",50,true),
                ("boxga_070","박스가",80,false),       ("eaga_070","낱개가",80,false),
            };
            foreach (var c in cols)
                dgvBuyPrice.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name=c.Name, HeaderText=c.Hdr, Width=c.W, ReadOnly=c.Ro
                });

            // Runs after all eight columns exist, since the group headers are applied over them,
            // and before the grid is placed on the tab.
            ApplyPriceGroupHeaders();
            tabBuyPrice.Controls.Add(dgvBuyPrice);

            // The label tells the user that purchase special prices are maintained on the
            // special-price screen, so this tab only displays them.
            var infoLabel = new Label
            {
                Text = "매입특별단가는 매입특가 화면에서 관리합니다.",
                Dock = DockStyle.Top,
                Height = 24,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                ForeColor = System.Drawing.Color.FromArgb(160, 40, 40),
                Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold),
                Padding = new Padding(4, 0, 0, 0)
            };
            // Added after the Fill-docked grid, so it lies lower in z-order and is docked first,
            // taking the top 24 pixels while the grid fills the rest.
            tabBuyPrice.Controls.Add(infoLabel);
        }

        // ================================================================
        // 메인 그리드
        // ================================================================
        private void SetupMainGrid()
        {
            dgv.Dock              = DockStyle.Fill;
            dgv.AllowUserToAddRows    = false;
            dgv.AllowUserToDeleteRows = false;
            // The main grid is display-only, one row selected at a time, with no row headers.
            dgv.ReadOnly          = true;
            dgv.SelectionMode     = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect        = false;
            dgv.BackgroundColor   = Color.White;
            dgv.BorderStyle       = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            // No auto-sizing, so each column keeps the width given in the table below.
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.Font              = new Font("굴림", 10f, FontStyle.Bold);

            dgv.ColumnHeadersDefaultCellStyle.BackColor  = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor  = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font       = new Font("굴림", 10f, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment  = DataGridViewContentAlignment.MiddleCenter;
            dgv.EnableHeadersVisualStyles                = false;
            // Selected rows show light gray with black text instead of the default highlight
            // colours.
            dgv.DefaultCellStyle.SelectionBackColor      = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor      = Color.Black;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // Twenty-four columns: product details, eight box price tiers A–H, eight piece price
            // tiers A–H, and the order type.
            var cols = new (string Name, string Hdr, int W)[]
            {
                ("jpcd","코드",70),         ("jpnm","품명",140),
                ("yakname","일배명",100),   ("carname","배송명",80),
                ("unit","규격",80),         ("danwi","단위",50),
                ("cnt","입수",50),          ("boxgaa","박스가A",70),
                ("boxgab","박스가B",70),    ("boxgac","박스가C",70),
                ("boxgad","박스가D",70),    ("boxgae","박스가E",70),
                ("boxgaf","박스가F",70),    ("boxgag","박스가G",70),
                ("boxgah","박스가H",70),    ("eagaa","낱개가A",70),
                ("eagab","낱개가B",70),     ("eagac","낱개가C",70),
                ("eagad","낱개가D",70),     ("eagae","낱개가E",70),
                ("eagaf","낱개가F",70),     ("eagag","낱개가G",70),
                ("eagah","낱개가H",70),     ("orgb","주문구분",70),
            };
            // Only the pack count and the sixteen price columns are treated as numeric; names,
            // specs, units and orgb stay left-aligned.
            var numericCols = new HashSet<string> {
                "cnt","boxgaa","boxgab","boxgac","boxgad","boxgae","boxgaf","boxgag","boxgah",
                "eagaa","eagab","eagac","eagad","eagae","eagaf","eagag","eagah"
            };

            foreach (var (name, hdr, w) in cols)
            {
                var col = new DataGridViewTextBoxColumn
                {
                    Name        = name,
                    HeaderText  = hdr,
                    Width       = w,
                    SortMode    = DataGridViewColumnSortMode.Programmatic
                };
                if (numericCols.Contains(name))
                {
                    // Numbers are right-aligned with 4 pixels of right padding so digits do not
                    // touch the cell border.
                    col.DefaultCellStyle.Alignment  = DataGridViewContentAlignment.MiddleRight;
                    col.DefaultCellStyle.Padding    = new Padding(0, 0, 4, 0);
                }
                dgv.Columns.Add(col);
            }

            // 박스가/낱개가 컬럼 숨김
            foreach (var colName in new string[]{"boxgaa","boxgab","boxgac","boxgad","boxgae","boxgaf","boxgag","boxgah",
                               "eagaa","eagab","eagac","eagad","eagae","eagaf","eagag","eagah"})
                if (dgv.Columns.Contains(colName))
                    dgv.Columns[colName].Visible = false;
        }
        // ================================================================
        // Load / Shown
        // ================================================================
        private void frmDN0020B_Load(object sender, EventArgs e)
        {
            // Runs in this order: combos filled, menu permissions applied, saved settings
            // restored, then focus highlighting attached to the form's controls.
            ProSetCombo();
            ApplyMenuPermission();
            RestoreSettings();
            FocusHighlight.Wire(this);

            // 서버 warmup
            Task.Run(() =>
            {
                // The warm-up runs on a thread-pool task so Load returns without waiting; its
                // result is discarded and every exception is swallowed, so a failed connection
                // never affects the form.
                try
                {
                    // The using declaration disposes the connection when the lambda ends.
                    using var conn = DbHelper.GetMainConnection();
                    conn.Execute("SELECT TOP 1 jpcd_020 FROM WJ020", new { saupcd = AppGlobals.SaupCd });
                }
                catch { }
            });
        }

        private void frmDN0020B_Shown(object sender, EventArgs e)
        {
            ApplyFont();
            // Set only once the form is first shown, so resize events raised during construction
            // and loading do not save settings.
            _formShown = true;
        }

        private void frmDN0020B_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved before the menu tab is removed; the null-conditional call does
            // nothing when the form is not an MDI child of frmMain.
            SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN0020");
        }

        private void frmDN0020B_Resize(object? sender, EventArgs e)
        {
            // Guards against saving layout before the form has been shown.
            if (!_formShown) return;
            // A minimized window is skipped so its minimized size and state are not stored as the
            // saved layout.
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        private void frmDN0020B_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter is turned into a Tab keystroke so focus moves to the next control, and Handled
            // stops the Enter character itself.
            if (e.KeyChar == Convert.ToChar(Keys.Enter))
            {
                SendKeys.Send("{TAB}");
                e.Handled = true;
            }
        }

        // ================================================================
        // 키 처리
        // ================================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key acts only when its button is visible and enabled, so permissions
            // that hide or disable a button also block its shortcut.
            switch (keyData)
            {
                // F6 and F7 return true only when they act; otherwise break passes the key on to
                // the base handler.
                case Keys.F6: if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; } break;
                case Keys.F7: if (btnNew.Visible    && btnNew.Enabled)    { ProNew();    return true; } break;
                // F8 through F12 and Escape always return true, so the key is consumed even when
                // the button is hidden or disabled.
                case Keys.F8: if (btnSave.Visible   && btnSave.Enabled)
                        { if (MessageBox.Show("저장 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ProSave(); }
                    return true;
                // F9 prints with no confirmation and F12 opens printer setup with none either.
                case Keys.F9: if (btnPrint.Visible  && btnPrint.Enabled)  { ProPrint();  } return true;
                // F10 calls ExportToExcel, not the Excel button handler, so the empty-grid check
                // in btnExcel_Click is not run on this path.
                case Keys.F10: if (btnExcel.Visible && btnExcel.Enabled)
                        { if (MessageBox.Show("엑셀 변환 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ExportToExcel(); }
                    return true;
                // Delete uses DeleteConfirm.Show rather than MessageBox.Show, both here and in the
                // delete button handler.
                case Keys.F11: if (btnDelete.Visible&& btnDelete.Enabled)
                        { if (DeleteConfirm.Show("삭제 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ProDelete(); }
                    return true;
                case Keys.F12: if (btnPrintSetup.Visible && btnPrintSetup.Enabled) ShowPrinterSetup(); return true;
                case Keys.Escape:
                    if (MessageBox.Show(this.Text + " 종료 하시겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
                        this.Close();
                    return true;
            }
            // Keys not handled above go to the base class.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ================================================================
        // 버튼 핸들러
        // ================================================================
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnNew_Click(object sender, EventArgs e) => ProNew();
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
                ProSave();
        }
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (DeleteConfirm.Show("삭제 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
                ProDelete();
        }
        private void btnExcel_Click(object sender, EventArgs e)
        {
            // An empty grid stops the export with a warning before any file work starts.
            if (dgv.Rows.Count == 0) { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            GridReportHelper.ExcelExport(this, dgv, "상품정보", "", "");
        }
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("조회된 데이터가 없습니다.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // Collects the non-empty search conditions for the print header line.
            var p = new List<string>();
            if (!string.IsNullOrEmpty(txtSearchNm.Text.Trim())) p.Add("검색: " + txtSearchNm.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))   p.Add("매입처: " + txtCustCd.Text.Trim() + " " + txtCustNm.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))   p.Add("중단구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(cboSearchOrGb.Text.Trim())) p.Add("주문구분: " + cboSearchOrGb.Text.Trim());
            // Parts are joined with three spaces and bracketed, for example search "abc" and
            // supplier "C01 Acme" give "[ 검색: abc   매입처: C01 Acme ]"; with no conditions the
            // header text is empty.
            string pi = p.Count > 0 ? "[ " + string.Join("   ", p) + " ]" : "";
            GridReportHelper.PrintGrid(this, dgv, "상품정보", pi);
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            try
            {
                // UseEXDialog requests the newer print dialog style, and the using declaration
                // disposes the dialog.
                using var pd = new PrintDialog { UseEXDialog = true };
                var gName = AppGlobals.PrinterFor(this);
                // The inner try ignores a saved printer name the settings object rejects, so the
                // dialog still opens with its default.
                if (!string.IsNullOrEmpty(gName)) { try { pd.PrinterSettings.PrinterName = gName; } catch { } }
                if (pd.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen printer is saved for this form and then read back for the
                    // confirmation message.
                    AppGlobals.SavePrinterName(pd.PrinterSettings.PrinterName, this);
                    MessageBox.Show("프린터: " + AppGlobals.PrinterFor(this), "프린터",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch { }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this.Text + " 종료 하시겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
                this.Close();
        }

        // ================================================================
        // 검색 텍스트박스
        // ================================================================
        private void txtSearchNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ProSearch();
                // SuppressKeyPress keeps the Enter character from reaching the text box after the
                // search runs.
                e.Handled = true; e.SuppressKeyPress = true;
            }
        }

        // 하단거래처 핸들러
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Enter and F1 both run the same supplier lookup; F1 also sets Handled.
                    e.SuppressKeyPress = true;   // Windows Beep 방지
                    DoCustSearch20();
                    break;
                case Keys.F1:                     // F1 조회
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch20();
                    break;
            }
        }

        /// <summary>
        /// Any change to the name, including one made by code, clears the supplier code, so a stale
        /// code never stays paired with an edited name.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // 거래처명이 바뀌면 코드 초기화
            txtCustCd.Text = "";
        }

        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            // 하단 거래처코드: Enter → 조회
            if (e.KeyCode == Keys.Enter)
            {
                // Enter in the code box searches with whatever code is currently typed.
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            // With a blank name the button only returns focus to the name box.
            if (txtCustNm.Text.Trim().Length == 0) { txtCustNm.Focus(); return; }
            DoCustSearch20();
        }

        // ================================================================
        // DoCustSearch20 — Enter/F1 공용
        // ================================================================
        private void DoCustSearch20()
        {
            // Null text is treated as empty, and surrounding spaces are trimmed before the checks.
            string nm = (txtCustNm.Text ?? "").Trim();
            if (nm.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // 매입처 상호명 부분일치 건 없으면 CustSearchHelper 미호출 → '매입처' 다이얼로그 미노출
                if (!CustExistsForPurchase(nm, null))
                {
                    // Shown when CustExistsForPurchase finds no purchaser for the typed name; the
                    // text is selected for retyping and no picker dialog opens.
                    MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                // Opens the supplier picker filtered to purchasers, starting from the typed name.
                var result = CustSearchHelper.Search(nm, "매입처", "", this);
                // A null result means the picker was cancelled and both text boxes keep their
                // current values.
                if (result == null) return;    // 취소
                // The name must be set before the code, since setting the name triggers
                // txtCustNm_TextChanged, which clears the code box.
                txtCustNm.Text = result.Sangho;
                txtCustCd.Text = result.CustCd;
                // A blank code in the result gets an information message and no search; a
                // non-blank code starts ProSearch.
                if (string.IsNullOrWhiteSpace(result.CustCd))
                    System.Windows.Forms.MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                else
                    ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.DoCustSearch20", ex); }
        }
    }
}

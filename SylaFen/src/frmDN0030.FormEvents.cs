/*
 * Builds the tax-contact and order-sequence tabs and the main customer list grid, and handles the
 * form's lifecycle, keys, toolbar buttons and field events. Load fills the combos, applies
 * permissions, restores saved settings and wires focus highlighting. Shown sets _formShown, which
 * Resize checks before saving settings. Function keys and toolbar buttons call the same Pro*
 * methods, and every function key except Escape first checks that its button is visible and
 * enabled. Grid selection changes restart a 150 ms timer, so fast navigation loads only the final
 * row: LoadCurrentRow, like Enter in the code box, sets _fdsCustCd and then calls ProSearchOne.
 */
using System.Text.RegularExpressions;
using Dapper;

namespace SylaFen;

public partial class frmDN0030 : Form
{
    #region SetupTabTax - 세금계산서 담당자 탭

    /// <summary>
    /// Stacks three label/text-box rows 26px apart from y=8, giving rows at y=8, 34 and 60, with
    /// labels at x=6 (112 wide) and boxes at x=118 (412 wide).
    /// </summary>
    private void SetupTabTax()
    {
        tabTax.BackColor = Color.FromArgb(240, 242, 248);
        tabTax.Padding = new Padding(4);
        int lx = 6;
        int tx = 118;
        int rowH = 26;
        int th = 24;
        int lw = 112;
        int tw = 412;
        int y = 8;
        // Each tuple gives the label text, an existing text box, its input mode and a 50-character
        // limit; a new row only needs a new tuple because y advances per row.
        var rows = new (string lbl, TextBox tb, ImeMode ime, int maxLen)[] {
            ("담당자", txtDamName, ImeMode.Hangul, 50),
            ("담당 전화번호", txtDamTelNo, ImeMode.Off, 50),
            ("e-mail", txtDamEmail, ImeMode.Off, 50),
        };
        foreach (var (lbl, tb, ime, maxLen) in rows)
        {
            AddLbl(tabTax, lbl, lx, y, lw);
            tb.Location = new Point(tx, y);
            tb.Size = new Size(tw, th);
            tb.Font = new Font("굴림", 10F, FontStyle.Bold);
            tb.ImeMode = ime;
            tb.MaxLength = maxLen;
            tabTax.Controls.Add(tb);
            y += rowH;
        }
    }

    #endregion

    #region SetupTabOrder - 주문순번 탭

    /// <summary>
    /// Puts the search and save buttons and the department combo in a 30px strip at the top and the
    /// grid below it at y=34; cboOrderNm is paired through SyncComboIndex with cboOrderCd, which is
    /// added to the tab but hidden.
    /// </summary>
    private void SetupTabOrder()
    {
        tabOrder.BackColor = Color.FromArgb(240, 242, 248);
        tabOrder.Padding = new Padding(4);

        btnOrderSearch.Text = "주문순번조회";
        btnOrderSearch.Location = new Point(6, 4);
        btnOrderSearch.Size = new Size(100, 26);
        btnOrderSearch.Font = new Font("굴림", 10F, FontStyle.Bold);
        btnOrderSearch.FlatStyle = FlatStyle.Standard;
        btnOrderSearch.UseVisualStyleBackColor = true;
        tabOrder.Controls.Add(btnOrderSearch);

        btnOrderSave.Text = "주문순번저장";
        btnOrderSave.Location = new Point(112, 4);
        btnOrderSave.Size = new Size(100, 26);
        btnOrderSave.Font = new Font("굴림", 10F, FontStyle.Bold);
        btnOrderSave.FlatStyle = FlatStyle.Standard;
        btnOrderSave.UseVisualStyleBackColor = true;
        tabOrder.Controls.Add(btnOrderSave);

        var lbl = new Label
        {
            Text = "영업부서", Font = new Font("굴림", 10F, FontStyle.Bold), AutoSize = false,
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227),
            ForeColor = Color.FromArgb(50, 60, 80), BorderStyle = BorderStyle.FixedSingle,
            Location = new Point(224, 4), Size = new Size(76, 26),
        };
        tabOrder.Controls.Add(lbl);
        cboOrderNm.Location = new Point(306, 4);
        cboOrderNm.Size = new Size(120, 22);
        cboOrderNm.DropDownStyle = ComboBoxStyle.DropDown;
        cboOrderNm.Font = new Font("굴림", 10F, FontStyle.Bold);
        tabOrder.Controls.Add(cboOrderNm);
        cboOrderCd.Visible = false;
        tabOrder.Controls.Add(cboOrderCd);

        dgvOrder.Location = new Point(0, 34);
        dgvOrder.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        dgvOrder.Size = new Size(480, 400);
        // The grid is anchored only Top|Left, so without this handler it would keep its initial
        // 480x400 size when the tab changes size.
        tabOrder.Resize += (_, _) => FitOrderGrid();
        dgvOrder.AllowUserToAddRows = false;
        dgvOrder.AllowUserToDeleteRows = false;
        dgvOrder.Font = new Font("굴림", 10F, FontStyle.Bold);
        dgvOrder.BackgroundColor = Color.White;
        dgvOrder.RowHeadersVisible = true;
        dgvOrder.RowHeadersWidth = 30;
        dgvOrder.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        dgvOrder.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgvOrder.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
        dgvOrder.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvOrder.EnableHeadersVisualStyles = false;
        dgvOrder.RowTemplate.Height = 24;
        dgvOrder.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvOrder.Columns.Add("custcd", "코드");
        dgvOrder.Columns["custcd"].Width = 70;
        dgvOrder.Columns["custcd"].ReadOnly = true;
        dgvOrder.Columns.Add("sangho", "상호");
        dgvOrder.Columns["sangho"].Width = 160;
        dgvOrder.Columns["sangho"].ReadOnly = true;
        // orderseq is the only column left editable; the code and name columns are read-only.
        dgvOrder.Columns.Add("orderseq", "순번");
        dgvOrder.Columns["orderseq"].Width = 60;
        dgvOrder.Columns["orderseq"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        // In Fill mode the widths set above give way to fill weights 22/56/22, so the name column
        // gets 56% of the width left after the row headers.
        dgvOrder.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvOrder.Columns["custcd"].FillWeight = 22;
        dgvOrder.Columns["sangho"].FillWeight = 56;
        dgvOrder.Columns["orderseq"].FillWeight = 22;
        tabOrder.Controls.Add(dgvOrder);
        FitOrderGrid();
    }

    /// <summary>
    /// Sizes the grid to the tab's client area less 4px in width and 38px in height, with a minimum
    /// of 120x100. For example, a 500x300 area gives bounds (0,34,496,262), while a 100x120 area
    /// gives 120x100, which runs past the tab's edges. It returns early if either control field is
    /// null.
    /// </summary>
    private void FitOrderGrid()
    {
        if (dgvOrder == null || tabOrder == null) return;
        var cw = tabOrder.ClientSize.Width - 4;
        var ch = tabOrder.ClientSize.Height - 38;
        if (cw < 120) cw = 120;
        if (ch < 100) ch = 100;
        dgvOrder.Bounds = new Rectangle(0, 34, cw, ch);
    }

    #endregion

    #region SetupMainGrid

    /// <summary>
    /// The customer list is read-only, shows no row headers and allows one selected row at a time;
    /// its header colours match the order grid.
    /// </summary>
    private void SetupMainGrid()
    {
        dgv.Dock = DockStyle.Fill;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.ReadOnly = true;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        dgv.BackgroundColor = Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
        dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgv.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
        dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.EnableHeadersVisualStyles = false;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.RowTemplate.Height = 24;

        // Each entry is column name, header text and width; LoadCurrentRow reads the "custcd" cell
        // by name and stops if that column is missing.
        var cols = new[]
        {
            ("custcd", "코드", 60),
            ("sangho", "상호", 120),
            ("name", "대표자", 70),
            ("upte", "업태", 60),
            ("jong", "종목", 60),
            ("taxno", "사업자번호", 90),
            ("juminno", "주민번호", 80),
            ("telno1", "매장전화", 90),
            ("telno2", "휴대폰", 90),
            ("faxno", "팩스", 80),
            ("stymd", "시작일", 70),
            ("edymd", "종료일", 70),
            ("ibgb", "매입", 35),
            ("slgb", "매출", 35),
            ("gbvat", "세금", 50),
            ("myung", "명의", 50),
            ("centernm", "센터", 60),
            ("busenm", "영업부서", 60),
            ("sanm", "사원", 60),
            ("zip1", "우편1", 50),
            ("addr1", "주소1", 120),
            ("zip2", "우편2", 50),
            ("addr2", "주소2", 120),
            ("custgb", "구분", 50),
            ("hankum", "한도", 80),
            ("memo", "참고사항", 100),
            ("stop", "중단", 40),
            ("carnm", "차량", 60),
            ("danwi", "단위", 40),
            ("vat", "과세", 40),
        };
        foreach (var (name, header, width) in cols)
        {
            // FillWeight equals the width, so Fill mode keeps the listed proportions: sangho (120)
            // gets twice custcd's (60) share. Programmatic sort mode means a header click does not
            // sort on its own.
            var col = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = header,
                Width = width,
                FillWeight = width,
                SortMode = DataGridViewColumnSortMode.Programmatic,
            };
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.Columns.Add(col);
        }

        // Only these six of the thirty columns are shown; the rest are created but hidden.
        var visibleCols = new HashSet<string>
        {
            "custcd", "sangho", "name",
            "telno1", "telno2", "busenm",
        };
        foreach (DataGridViewColumn col in dgv.Columns)
            col.Visible = visibleCols.Contains(col.Name);
    }

    #endregion

    #region Form Events

    private void frmDN0030_Load(object? sender, EventArgs e)
    {
        ProSetCombo();
        ApplyMenuPermission();
        RestoreSettings();
        FocusHighlight.Wire(this);
    }

    private void frmDN0030_Shown(object? sender, EventArgs e)
    {
        ApplyFont();
        // Resize events raised before this point return early, so layout changes during loading
        // are not saved as settings.
        _formShown = true;
        // BeginInvoke queues the tab switch and focus to run after the current message is handled.
        // Exceptions are swallowed, so a failure here does not stop the form from opening.
        BeginInvoke(() =>
        {
            try
            {
                if (tcMain != null && tabBasic != null)
                    tcMain.SelectedTab = tabBasic;
                txtCustCd.Focus();
                txtCustCd.SelectAll();
            }
            catch { }
        });
    }

    private void frmDN0030_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Settings are saved before the menu tab is removed; RemoveMenuTab is skipped when the MDI
        // parent is not a frmMain.
        SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0030");
    }

    private void frmDN0030_Resize(object? sender, EventArgs e)
    {
        if (!_formShown) return;
        // Skipping the save while minimized keeps the minimized size out of the saved settings.
        if (WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Enter moves focus forward and Shift+Enter moves it back in tab order. Grids, multiline
        // text boxes and the three search fields are excluded; their Enter falls through to base
        // handling and reaches their own KeyDown handlers.
        if (keyData == Keys.Enter || keyData == (Keys.Shift | Keys.Enter))
        {
            var ctrl = ActiveControl;
            if (ctrl != null && ctrl is not DataGridView)
            {
                if (ctrl is not TextBox txt || !txt.Multiline)
                {
                    if (ctrl != txtMSearch && ctrl != txtCustCd && ctrl != txtSaUpNm)
                    {
                        bool forward = keyData == Keys.Enter;
                        // Passes tabStopOnly, nested and wrap, so pressing Enter on the last tab
                        // stop goes back to the first.
                        SelectNextControl(ctrl, forward, true, true, true);
                        return true;
                    }
                }
            }
        }

        // F6 and F7 fall through to base handling when their buttons are hidden or disabled. F8
        // and F10–F12 return true even when nothing runs, so those keys are always consumed, and
        // Escape always asks before closing.
        switch (keyData)
        {
            case Keys.F6 when btnSearch.Visible && btnSearch.Enabled:
                ProSearch();
                return true;
            case Keys.F7 when btnNew.Visible && btnNew.Enabled:
                ProNew();
                return true;
            case Keys.F8:
                if (btnSave.Visible && btnSave.Enabled
                    && MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
                return true;
            case Keys.F10:
                if (btnExcel.Visible && btnExcel.Enabled
                    && MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ExportToExcel();
                return true;
            case Keys.F11:
                // Deletion is confirmed through DeleteConfirm, not MessageBox, as the toolbar
                // delete does.
                if (btnDelete.Visible && btnDelete.Enabled
                    && DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProDelete();
                return true;
            case Keys.F12:
                if (btnPrintSetup.Visible && btnPrintSetup.Enabled)
                    ShowPrinterSetup();
                return true;
            case Keys.Escape:
                if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    #endregion

    #region Main Toolbar Events

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnNew_Click(object? sender, EventArgs e) => ProNew();
    /// <summary>
    /// Save, delete, Excel and close ask for confirmation first with the same prompts as their
    /// function keys; search and new run at once.
    /// </summary>
    private void btnSave_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }
    private void btnDelete_Click(object? sender, EventArgs e)
    {
        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProDelete();
    }
    private void btnExcel_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ExportToExcel();
    }
    private void btnClose_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            Close();
    }

    #endregion

    #region 기본 탭 Events

    private void txtMSearch_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            ProSearch();
            // SuppressKeyPress stops the Enter keystroke from reaching the text box after the
            // search.
            e.Handled = e.SuppressKeyPress = true;
        }
    }

    private void txtCustCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Sets _fdsCustCd to the trimmed code before ProSearchOne, as LoadCurrentRow does.
            // Focus then moves to the name box whether or not a record was found.
            _fdsCustCd = txtCustCd.Text.Trim();
            ProSearchOne();
            txtSangho.Focus();
            e.Handled = e.SuppressKeyPress = true;
        }
    }

    /// <summary>
    /// Looks up one workplace in WJ000. Input that int.TryParse accepts is matched against the
    /// code, and anything else against the name, both as a substring LIKE. For example, "12"
    /// matches any code containing 12, while "12345678901" is past the int range and so searches
    /// names. TOP 1 has no ORDER BY, so with several matches the database decides which row is
    /// returned. Empty input does nothing, and errors are only logged.
    /// </summary>
    private void txtSaUpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        try
        {
            var kw = txtSaUpNm.Text.Trim();
            if (string.IsNullOrEmpty(kw)) return;
            using var conn = DbHelper.GetMainConnection();
            var sql = "SELECT TOP 1 code_000, sangho_000 FROM WJ000 WHERE ";
            object param;
            if (int.TryParse(kw, out _))
            {
                sql += "code_000 LIKE @kw";
                param = new { kw = $"%{kw}%" };
            }
            else
            {
                sql += "sangho_000 LIKE @kw";
                param = new { kw = $"%{kw}%" };
            }
            var row = conn.QueryFirstOrDefault<SaupSearchRow>(sql, param);
            // Both boxes are filled only when the found code is non-blank; otherwise a message is
            // shown and the boxes stay as they were.
            if (row != null && !string.IsNullOrWhiteSpace(row.code_000))
            {
                txtSaUpCd.Text = row.code_000.Trim();
                txtSaUpNm.Text = (row.sangho_000 ?? "").Trim();
            }
            else
            {
                MessageBox.Show("해당 사업장을 찾을 수 없습니다.", "사업장검색", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0030.txtSaUpNm_KeyDown", ex); }
    }

    /// <summary>
    /// Shows the address dialog and, on OK, reads its results from AppGlobals. The detail box is
    /// overwritten only when a detail came back, so text already typed there is kept. Cancel
    /// changes nothing, and focus goes to the detail box.
    /// </summary>
    private void OpenAddrSearch(TextBox zip, TextBox addr1, TextBox addr2, string initialQuery = "")
    {
        try
        {
            using var dlg = new frmSearchJuSo();
            dlg.InitialQuery = initialQuery;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                zip.Text = (AppGlobals.PopAddrZip ?? "").Trim();
                addr1.Text = (AppGlobals.PopAddrRoad ?? "").Trim();
                if (!string.IsNullOrEmpty(AppGlobals.PopAddrDetail))
                    addr2.Text = AppGlobals.PopAddrDetail.Trim();
                addr2.Focus();
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0030.OpenAddrSearch", ex); }
    }

    private void txtTaxNo_GotFocus(object? sender, EventArgs e)
    {
        // Strips everything but digits for editing, e.g. "123-45-67890" becomes "1234567890".
        var digits = System.Text.RegularExpressions.Regex.Replace(txtTaxNo.Text, @"[^0-9]", "");
        txtTaxNo.Text = digits;
        txtTaxNo.SelectAll();
    }

    private void txtTaxNo_LostFocus(object? sender, EventArgs e)
    {
        // Ten digits are formatted 3-2-5, e.g. "1234567890" becomes "123-45-67890". Other
        // non-empty digit strings stay as bare digits, and text with no digits at all is left as
        // typed.
        var digits = System.Text.RegularExpressions.Regex.Replace(txtTaxNo.Text, @"[^0-9]", "");
        if (digits.Length == 10)
            txtTaxNo.Text = $"{digits[..3]}-{digits[3..5]}-{digits[5..]}";
        else if (digits.Length > 0)
            txtTaxNo.Text = digits;
    }

    #endregion

    #region Combo Selection

    /// <summary>
    /// Each handler passes a visible name combo and its code counterpart to SyncComboIndex whenever
    /// the selection changes.
    /// </summary>
    private void cboBunmSearch_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboBunmSearch, cboBucdSearch);
    private void cboSearchCarNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboSearchCarNm, cboSearchCarCd);
    private void cboSearchSaNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboSearchSaNm, cboSearchSaCd);
    private void cboSearchCenterNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboSearchCenterNm, cboSearchCenterCd);
    private void cboOrderNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboOrderNm, cboOrderCd);
    private void cboCenterNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboCenterNm, cboCenterCd);
    private void cboBuseNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboBuseNm, cboBuseCd);
    private void cboSaNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboSaNm, cboSaCd);
    private void cboGroupNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboGroupNm, cboGroupCd);
    private void cboCarNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboCarNm, cboCarCd);
    private void cboTeamNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboTeamNm, cboTeamCd);
    private void cboJogun_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboJogun, cboJogunCd);
    private void cboGCode_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboGCode, cboGCodeCd);
    private void cboWay_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboWay, cboWayCd);
    private void cboBank_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboBank, cboBankCd);
    private void cboSuGbNm_SelectedIndexChanged(object? sender, EventArgs e) => SyncComboIndex(cboSuGbNm, cboSuGbCd);

    private void cboCustGb_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Choosing 매입처 as the customer type sets 구분 to 영업; any other choice leaves 구분 unchanged.
        if (cboCustGb.Text.Trim() == "매입처")
            cboGubun.Text = "영업";
    }

    #endregion

    #region Grid Row Navigation

    /// <summary>
    /// The timer acts as a debounce: each selection change restarts the 150 ms countdown, and the
    /// tick stops the timer before loading, so it fires once. For example, arrowing through five
    /// rows 50 ms apart loads only the last row.
    /// </summary>
    private void WireGridRowNav()
    {
        _rowLoadTimer = new System.Windows.Forms.Timer { Interval = 150 };
        _rowLoadTimer.Tick += (_, _) =>
        {
            _rowLoadTimer!.Stop();
            LoadCurrentRow();
        };
        dgv.SelectionChanged += (_, _) => ScheduleRowLoad();
    }

    private void ScheduleRowLoad()
    {
        // _suppressRowLoad lets code change the selection without loading a record; a null timer
        // means WireGridRowNav has not run yet.
        if (_suppressRowLoad || _rowLoadTimer == null) return;
        // Stop followed by Start resets the countdown, because Start alone does not restart a
        // running timer.
        _rowLoadTimer.Stop();
        _rowLoadTimer.Start();
    }

    private void LoadCurrentRow()
    {
        try
        {
            var row = dgv.CurrentRow;
            // Returns with no row, a new-row placeholder, or a blank code, so a blank or missing
            // code never reaches ProSearchOne.
            if (row == null || row.Index < 0 || row.IsNewRow) return;
            if (!dgv.Columns.Contains("custcd")) return;
            var cd = row.Cells["custcd"].Value?.ToString();
            if (string.IsNullOrWhiteSpace(cd)) return;
            _fdsCustCd = cd.Trim();
            ProSearchOne();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0030.LoadCurrentRow", ex); }
    }

    private void dgv_CellClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Clicking the row that is already current raises no SelectionChanged, so the click
        // schedules the reload itself; header clicks have RowIndex -1 and are ignored.
        if (e.RowIndex < 0) return;
        ScheduleRowLoad();
    }

    #endregion
}

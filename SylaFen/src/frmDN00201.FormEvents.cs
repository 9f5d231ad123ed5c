/*
 * Builds this form's tab and grid layouts in code and handles its form-level events. The location
 * tab and the purchase special-price tab are laid out by hand. The main grid gets its full set of
 * price columns, but only code, name and spec are shown. On load the combos, menu permissions and
 * saved settings are applied, and a background task runs a one-row query on the main connection.
 * The box/each price rule is applied in Load and again after Shown, where `_formShown` is set so
 * that Resize may start saving settings. Function keys and Escape lead to the same actions as the
 * toolbar buttons, with a confirmation before save, Excel export, delete and close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;
using Dapper;

namespace SylaFen
{
    public partial class frmDN00201 : System.Windows.Forms.Form
    {
        // ═══════════════════════════ 위치별 상품정보 관리 ═══════════════════════════

        #region ── 탭 UI 동적 구성 (Designer 밖) ──────────────────────────────────────────────

        /// <summary>위치별탭 UI를 동적으로 구성한다.</summary>
        private void SetupTabLot()
        {
            tabLot.BackColor = Color.FromArgb(240, 242, 248);
            tabLot.Padding = new Padding(4);

            // One bold font instance and two colours are shared by every label, combo, button and
            // the grid in this tab, so changing them here restyles the whole tab at once.
            var labelFont = new Font("굴림", 10F, FontStyle.Bold);
            var darkBlue = Color.FromArgb(51, 68, 100);
            var blueBtn = Color.FromArgb(80, 100, 140);

            // 1행 - 위치 컨트롤 + 버튼
            var lbl1 = new Label { Text = "위치", AutoSize = false, Size = new Size(60, 24), Location = new Point(4, 4), TextAlign = ContentAlignment.MiddleRight, Font = labelFont, BackColor = darkBlue, ForeColor = Color.White };
            tabLot.Controls.Add(lbl1);

            // Row 1 sits at y=4 with fixed x positions: each control starts 2px after the previous
            // one ends (label 4+60=64, combo 64+80=144, button at 146). Widening one control means
            // shifting every x value after it.
            cboSearchLotNm1.Location = new Point(64, 4); cboSearchLotNm1.Size = new Size(80, 24); cboSearchLotNm1.Font = labelFont;
            // DropDown style lets the user type a value as well as pick from the list.
            cboSearchLotNm1.DropDownStyle = ComboBoxStyle.DropDown;
            tabLot.Controls.Add(cboSearchLotNm1);

            // The code combo is added to the tab but kept invisible, so only the name combo
            // appears on screen.
            cboSearchLotCd1.Visible = false;
            tabLot.Controls.Add(cboSearchLotCd1);

            btnLotSearch.Text = "위치 상품조회"; btnLotSearch.Location = new Point(146, 4); btnLotSearch.Size = new Size(98, 24); btnLotSearch.Font = labelFont; btnLotSearch.FlatStyle = FlatStyle.Flat; btnLotSearch.BackColor = blueBtn; btnLotSearch.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotSearch);

            btnLotAll.Text = "전체선택"; btnLotAll.Location = new Point(246, 4); btnLotAll.Size = new Size(70, 24); btnLotAll.Font = labelFont; btnLotAll.FlatStyle = FlatStyle.Flat; btnLotAll.BackColor = blueBtn; btnLotAll.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotAll);

            btnLotRev.Text = "반전선택"; btnLotRev.Location = new Point(318, 4); btnLotRev.Size = new Size(70, 24); btnLotRev.Font = labelFont; btnLotRev.FlatStyle = FlatStyle.Flat; btnLotRev.BackColor = blueBtn; btnLotRev.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotRev);

            btnLotClear.Text = "전체해제"; btnLotClear.Location = new Point(390, 4); btnLotClear.Size = new Size(70, 24); btnLotClear.Font = labelFont; btnLotClear.FlatStyle = FlatStyle.Flat; btnLotClear.BackColor = blueBtn; btnLotClear.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotClear);

            // 2행 - 위치세팅
            var lbl2 = new Label { Text = "위치세팅", AutoSize = false, Size = new Size(60, 24), Location = new Point(4, 30), TextAlign = ContentAlignment.MiddleRight, Font = labelFont, BackColor = darkBlue, ForeColor = Color.White };
            tabLot.Controls.Add(lbl2);

            // Row 2 uses y=30, which is row 1's y of 4 plus its 24px height plus a 2px gap; the
            // grid below starts at y=60 by the same spacing.
            cboSearchLotNm2.Location = new Point(64, 30); cboSearchLotNm2.Size = new Size(80, 24); cboSearchLotNm2.Font = labelFont;
            cboSearchLotNm2.DropDownStyle = ComboBoxStyle.DropDown;
            tabLot.Controls.Add(cboSearchLotNm2);

            cboSearchLotCd2.Visible = false;
            tabLot.Controls.Add(cboSearchLotCd2);

            btnLotIlgwal.Text = "일괄세팅"; btnLotIlgwal.Location = new Point(146, 30); btnLotIlgwal.Size = new Size(90, 24); btnLotIlgwal.Font = labelFont; btnLotIlgwal.FlatStyle = FlatStyle.Flat; btnLotIlgwal.BackColor = blueBtn; btnLotIlgwal.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotIlgwal);

            // The save button uses a darker blue than the other buttons and is wider, at 120px.
            btnLotSave.Text = "위치 저장"; btnLotSave.Location = new Point(238, 30); btnLotSave.Size = new Size(120, 24); btnLotSave.Font = labelFont; btnLotSave.FlatStyle = FlatStyle.Flat; btnLotSave.BackColor = Color.FromArgb(20, 40, 120); btnLotSave.ForeColor = Color.White;
            tabLot.Controls.Add(btnLotSave);

            // 상품 그리드
            dgvLot.Location = new Point(4, 60);
            // With all four anchors set, the grid stretches with the tab, and 545×600 is only its
            // starting size.
            dgvLot.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            dgvLot.Size = new Size(545, 600);
            dgvLot.AllowUserToAddRows = false;
            dgvLot.AllowUserToDeleteRows = false;
            dgvLot.Font = labelFont;
            dgvLot.BackgroundColor = Color.White;
            dgvLot.RowHeadersWidth = 30;
            dgvLot.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLot.ColumnHeadersDefaultCellStyle.BackColor = darkBlue;
            dgvLot.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvLot.ColumnHeadersDefaultCellStyle.Font = labelFont;
            dgvLot.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvLot.EnableHeadersVisualStyles = false;
            dgvLot.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgvLot.RowTemplate.Height = 30;

            // The column names jpcd, jpnm, lot and chk are the keys other code uses to find cells.
            // Only the chk checkbox column is left editable; the other three are read-only.
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "jpcd", HeaderText = "코드", Width = 70, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "jpnm", HeaderText = "품명", Width = 250, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewTextBoxColumn { Name = "lot", HeaderText = "위치명", Width = 130, ReadOnly = true });
            dgvLot.Columns.Add(new DataGridViewCheckBoxColumn { Name = "chk", HeaderText = "선택", Width = 50 });

            tabLot.Controls.Add(dgvLot);
        }

        /// <summary>매입특가탭 UI를 동적으로 구성한다(특별단가 그리드).</summary>
        private void SetupTabBuyPrice()
        {
            tabBuyPrice.BackColor = Color.FromArgb(240, 242, 248);
            tabBuyPrice.Padding = new Padding(4);

            // The grid fills the tab, and the note label added after it docks Top. WinForms docks
            // the last-added control first, so the label takes the top strip and the grid fills
            // the rest. Reversing the two Add calls would change this layout.
            dgvBuyPrice.Dock = DockStyle.Fill;
            dgvBuyPrice.ReadOnly = true;
            dgvBuyPrice.AllowUserToAddRows = false;
            dgvBuyPrice.AllowUserToDeleteRows = false;
            dgvBuyPrice.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgvBuyPrice.BackgroundColor = Color.White;
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgvBuyPrice.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvBuyPrice.EnableHeadersVisualStyles = false;
            dgvBuyPrice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvBuyPrice.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // Each tuple is (column name, header text, width, read-only flag). The names carry the
            // _070 suffix.
            var buyCols = new (string name, string header, int w, bool ro)[]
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
            // Columns are created in array order, so the tuple order is the on-screen column
            // order.
            foreach (var c in buyCols)
                dgvBuyPrice.Columns.Add(new DataGridViewTextBoxColumn { Name = c.name, HeaderText = c.header, Width = c.w, ReadOnly = c.ro });

            tabBuyPrice.Controls.Add(dgvBuyPrice);

            // The red note tells users that special purchase prices are edited on the separate
            // 매입특가 screen.
            var note = new Label
            {
                Text = "매입특별단가는 매입특가 화면에서 관리합니다.",
                Dock = DockStyle.Top,
                Height = 24,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.FromArgb(160, 40, 40),
                Font = new Font("굴림", 9F, FontStyle.Bold),
                Padding = new Padding(4, 0, 0, 0)
            };
            tabBuyPrice.Controls.Add(note);
        }

        #endregion

        #region ── 메인 그리드 초기화 ────────────────────────────────────────────────────────

        /// <summary>
        /// Creates all 23 main-grid columns: code, name, short name, car name, spec, unit, pack
        /// count, and eight box prices and eight each prices (A–H). It then narrows the visible
        /// set.
        /// </summary>
        private void SetupMainGrid()
        {
            dgv.Dock = DockStyle.Fill;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            // The grid is read-only with single full-row selection, so it is only used to pick one
            // product at a time.
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            // AutoSizeColumnsMode None keeps the widths given in the tuples instead of letting the
            // grid resize them.
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.EnableHeadersVisualStyles = false;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // 메인 그리드 컬럼
            var cols = new (string name, string header, int width)[]
            {
                ("jpcd", "코드", 70),
                ("jpnm", "품명", 140),
                ("yakname", "약칭", 100),
                ("carname", "차명", 80),
                ("unit", "규격", 80),
                ("danwi", "단위", 50),
                ("cnt", "입수", 50),
                ("boxgaa", "박스가A", 70),
                ("boxgab", "박스가B", 70),
                ("boxgac", "박스가C", 70),
                ("boxgad", "박스가D", 70),
                ("boxgae", "박스가E", 70),
                ("boxgaf", "박스가F", 70),
                ("boxgag", "박스가G", 70),
                ("boxgah", "박스가H", 70),
                ("eagaa", "낱개가A", 70),
                ("eagab", "낱개가B", 70),
                ("eagac", "낱개가C", 70),
                ("eagad", "낱개가D", 70),
                ("eagae", "낱개가E", 70),
                ("eagaf", "낱개가F", 70),
                ("eagag", "낱개가G", 70),
                ("eagah", "낱개가H", 70),
            };

            // The pack count and the 16 price columns are right-aligned. A new numeric column has
            // to be listed here as well as in cols.
            var rightAlign = new HashSet<string> { "cnt", "boxgaa", "boxgab", "boxgac", "boxgad", "boxgae", "boxgaf", "boxgag", "boxgah",
                                                   "eagaa", "eagab", "eagac", "eagad", "eagae", "eagaf", "eagag", "eagah" };
            foreach (var c in cols)
            {
                // Programmatic sort mode means a header click does not sort by itself. Sorting
                // happens only when code calls Sort and sets the glyph.
                var col = new DataGridViewTextBoxColumn { Name = c.name, HeaderText = c.header, Width = c.width, SortMode = DataGridViewColumnSortMode.Programmatic };
                if (rightAlign.Contains(c.name))
                {
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    // A 4px right padding keeps right-aligned numbers off the cell border.
                    col.DefaultCellStyle.Padding = new Padding(0, 0, 4, 0);
                }
                dgv.Columns.Add(col);
            }

            // This is called last so that every column exists before visibility is applied.
            ApplyMainGridColumnView();
        }

        // 코드·품명·규격만 표시
        private void ApplyMainGridColumnView()
        {
            // Every column except these three is hidden. The hidden columns stay in the Columns
            // collection, so lookups by name still find them.
            var visible = new HashSet<string> { "jpcd", "jpnm", "unit" };
            foreach (DataGridViewColumn col in dgv.Columns)
                col.Visible = visible.Contains(col.Name);
            // The Contains guard avoids an indexer failure if jpcd is absent; the code column is
            // narrowed from 70 to 60.
            if (dgv.Columns.Contains("jpcd")) dgv.Columns["jpcd"].Width = 60;
        }

        #endregion

        #region ── 폼 이벤트 ────────────────────────────────────────────────────────────────

        /// <summary>
        /// Load order matters: combos are filled before saved settings are restored, and the price
        /// rule is applied last, after focus highlighting has been wired.
        /// </summary>
        private void frmDN00201_Load(object sender, System.EventArgs e)
        {
            ProSetCombo();
            ApplyMenuPermission();
            RestoreSettings();
            FocusHighlight.Wire(this);
            ApplySalePriceQtyRule();
            // 백그라운드에서 DB 연결 미리 열기
            _ = Task.Run(() =>
            {
                // The warm-up task is discarded with `_` and never awaited. Any exception inside
                // it is swallowed, so a database problem here cannot stop the form from loading.
                try
                {
                    // `using var` disposes the connection when the lambda ends.
                    using var conn = DbHelper.GetMainConnection();
                    conn.Execute("SELECT TOP 1 jpcd_020 FROM WJ020", new { SaupCd = AppGlobals.SaupCd });
                }
                catch { }
            });
        }

        private void frmDN00201_Shown(object sender, System.EventArgs e)
        {
            // ApplySalePriceQtyRule runs in Load and once more here. BeginInvoke posts it to the
            // message queue, so it runs after the Shown handler returns. `_formShown` is set in
            // the same handler.
            ApplyFont();
            _formShown = true;
            // Shown 이후 지연 시점에 재적용
            BeginInvoke(new Action(ApplySalePriceQtyRule));
        }

        /// <summary>
        /// Reads the QTY_SALE rule, with a default of '3', and turns it into `_useBoxGa`. That flag
        /// then drives both the sale-price grid columns and the layout of the two price text-box
        /// pairs. Any exception is logged rather than shown, so a rule failure leaves the form
        /// usable.
        /// </summary>
        private void ApplySalePriceQtyRule()
        {
            try
            {
                var rule = AppSetting.QtyRuleOf("QTY_SALE", '3');
                _useBoxGa = QtyRule.UseBoxGa(rule);

                // The null and Contains checks let this method run even when the sale-price grid
                // or its box-price column is not present.
                if (dgvSalePrice != null && dgvSalePrice.Columns.Contains("boxga_060"))
                {
                    // The box-price column is hidden when the rule says box prices are not used.
                    GridColumnChooser.SetSystemHidden(dgvSalePrice.Columns["boxga_060"], !_useBoxGa);
                    if (_useBoxGa && dgvSalePrice.Columns.Contains("eaga_060"))
                    {
                        // Column indexes are read at call time, so the group header follows the
                        // current column positions.
                        int bi = dgvSalePrice.Columns["boxga_060"].Index;
                        int ei = dgvSalePrice.Columns["eaga_060"].Index;
                        // Adds a group header titled 매출단가 spanning the box and each columns, with
                        // the sub-labels 박스 and 낱개.
                        GridGroupHeader.Attach(dgvSalePrice,
                            new (string, int[])[] { ("매출단가", new[] { bi, ei }) },
                            new System.Collections.Generic.Dictionary<int, string>
                            {
                                [bi] = "박스",
                                [ei] = "낱개"
                            });
                    }
                    else
                    {
                        // When box prices are off, or the each-price column is missing, the group
                        // header is removed.
                        GridGroupHeader.Detach(dgvSalePrice);
                    }
                }

                // Lays out the two box/each text-box pairs, one on the row at y=4 and one at y=30.
                SetDangaBox(txtBGa, txtGa, 4);
                SetDangaBox(txtBoxGa, txtEaGa, 30);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.ApplySalePriceQtyRule", ex);
            }
        }

        /// <summary>
        /// With box prices on, the box field takes x=80..130 and the each field x=130..180. With
        /// them off, the box field is hidden and the each field widens to 100px at x=80, covering
        /// the same 80..180 span. The box field's bounds are left unchanged while it is hidden.
        /// </summary>
        private void SetDangaBox(TextBox boxGa, TextBox eaGa, int y)
        {
            if (boxGa == null || eaGa == null) return;
            boxGa.Visible = _useBoxGa;
            if (_useBoxGa)
            {
                boxGa.SetBounds(80, y, 50, 24);
                eaGa.SetBounds(130, y, 50, 24);
            }
            else
            {
                eaGa.SetBounds(80, y, 100, 24);
            }
        }

        /// <summary>
        /// Saves settings first, then removes this form's menu tab from the MDI parent. The `as`
        /// cast yields null when there is no frmMain parent, and `?.` then skips the call.
        /// </summary>
        private void frmDN00201_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN00201");
        }

        // ── 리사이즈 시 설정 저장 ─────────────────────────────────────────────────────────
        private void frmDN00201_Resize(object sender, System.EventArgs e)
        {
            if (!_formShown) return; // Shown 이전 이벤트 무시
            // Sizes are not saved while minimized. Otherwise this saves on every resize event
            // after Shown, including those fired during a drag.
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ── Enter 키 → SendKeys 처리 ────────────────────────
        private void frmDN00201_KeyPress(object sender, KeyPressEventArgs e)
        {
            // (char)13 is the Enter key. It is turned into a Tab so that Enter moves focus to the
            // next control, and Handled stops the Enter from reaching the focused control.
            if (e.KeyChar == (char)13)
            {
                SendKeys.Send("{TAB}");
                e.Handled = true;
            }
        }

        // ── 키 이벤트 처리 ───────────────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees keys before the focused control does, and returning true consumes
            // the key. F6 and F7 return true only when their action ran; otherwise they fall
            // through to base. F8–F12 and Escape always return true, so pressing F8 with the save
            // button hidden still swallows the key.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                    break;
                case Keys.F7:
                    if (btnNew.Visible && btnNew.Enabled) { ProNew(); return true; }
                    break;
                case Keys.F8:
                    if (btnSave.Visible && btnSave.Enabled)
                    {
                        if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
                    }
                    return true;
                case Keys.F9:
                    if (btnPrint.Visible && btnPrint.Enabled) { ProPrint(); }
                    return true;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled)
                    {
                        if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ExportToExcel();
                    }
                    return true;
                case Keys.F11:
                    if (btnDelete.Visible && btnDelete.Enabled)
                    {
                        // Delete confirmation goes through DeleteConfirm.Show rather than
                        // MessageBox.Show, with the same arguments as the other prompts.
                        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
                    }
                    return true;
                case Keys.F12: if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ShowPrinterSetup(); } return true;
                case Keys.Escape:
                    // Escape asks before closing, using the form's title in the prompt, the same
                    // as the close button.
                    if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) this.Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            ProNew();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The save button shows the same prompt as F8 before calling ProSave.
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProDelete();
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // Export is refused when the grid has no rows; otherwise the grid is exported with the
            // title 상품정보.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            GridReportHelper.ExcelExport(this, dgv, "상품정보", "", "");
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Builds the filter summary printed above the grid from non-empty filters only. For
            // example, search "abc" plus stop type "중단" gives "[ 검색: abc   중단구분: 중단 ]"; with no
            // filters it is an empty string.
            var filterLines = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(txtSearchNm.Text.Trim()))
                filterLines.Add("검색: " + txtSearchNm.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
                filterLines.Add("매입처: " + txtCustCd.Text.Trim() + " " + txtCustNm.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
                filterLines.Add("중단구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(cboSearchOrGb.Text.Trim()))
                filterLines.Add("주문구분: " + cboSearchOrGb.Text.Trim());
            // For the cboF* combos, FilterCode decides whether the filter is included, while the
            // printed value is the combo's display text.
            if (!string.IsNullOrEmpty(FilterCode(cboFDsLot)))
                filterLines.Add("담당구역: " + cboFDsLot.Text.Trim());
            if (!string.IsNullOrEmpty(FilterCode(cboFLot)))
                filterLines.Add("위치: " + cboFLot.Text.Trim());
            if (!string.IsNullOrEmpty(FilterCode(cboFSort1)))
                filterLines.Add("대분류: " + cboFSort1.Text.Trim());
            if (!string.IsNullOrEmpty(FilterCode(cboFSort2)))
                filterLines.Add("중분류: " + cboFSort2.Text.Trim());
            if (!string.IsNullOrEmpty(FilterCode(cboFSort3)))
                filterLines.Add("소분류: " + cboFSort3.Text.Trim());
            string filterStr = filterLines.Count > 0
                ? "[ " + string.Join("   ", filterLines) + " ]"
                : "";
            GridReportHelper.PrintGrid(this, dgv, "상품정보", filterStr);
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            try
            {
                using var pd = new PrintDialog { UseEXDialog = true };
                // The dialog starts on the printer already stored for this form, if one is stored.
                var printer = AppGlobals.PrinterFor(this);
                if (!string.IsNullOrEmpty(printer))
                {
                    try
                    {
                        // Setting the name sits in its own try, so a stored name that cannot be
                        // applied still lets the dialog open.
                        pd.PrinterSettings.PrinterName = printer;
                    }
                    catch { }
                }
                if (pd.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen printer is saved for this form. The message reads it back through
                    // PrinterFor, so it shows the stored value.
                    AppGlobals.SavePrinterName(pd.PrinterSettings.PrinterName, this);
                    MessageBox.Show("프린터: " + AppGlobals.PrinterFor(this), "프린터", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch
            {
                /* 출력 설정 실패 무시 */
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Same confirm-then-close path as the Escape key.
            if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                this.Close();
        }
        #endregion
    }
}

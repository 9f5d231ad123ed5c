using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class menuSCC010 : System.Windows.Forms.Form
    {
        // ─────────────────────────────────────────
        // 기본 상수 / 상태
        // ─────────────────────────────────────────
        private const   string REG_ROOT   = @"SOFTWARE\QUATAFEN\SETTINGS\menuSCC010";
        private         bool   _formShown = false;
        private         string _ccode1Cur = "00";

        private System.Windows.Forms.ToolStrip      _tsMain;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton _btnNew;
        private System.Windows.Forms.ToolStripButton _btnSave;
        private System.Windows.Forms.ToolStripButton _btnDelete;
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton _btnClose;

        private System.Windows.Forms.Panel           pnlRet;
        private System.Windows.Forms.Button          _btnRet;

        private System.Windows.Forms.DataGridView    _sh1;
        private System.Windows.Forms.DataGridView    _sh2;
        private System.Windows.Forms.StatusStrip     stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblMode;

        private System.ComponentModel.IContainer components;

        private const string TagNew = "__NEW__";

        private System.Windows.Forms.ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _tsMain;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }
        private System.Windows.Forms.ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch;
            // Unhooking from the old button before hooking the new one means a reassignment never
            // leaves two handlers, or a handler on a discarded control.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnNew
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnNew;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnNew != null) _btnNew.Click -= btnNew_Click; _btnNew = value; if (_btnNew != null) _btnNew.Click += btnNew_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnSave
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSave;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnDelete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnDelete;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click; _btnDelete = value; if (_btnDelete != null) _btnDelete.Click += btnDelete_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }
        private System.Windows.Forms.Button btnRet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnRet;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnRet != null) _btnRet.Click -= btnRet_Click; _btnRet = value; if (_btnRet != null) _btnRet.Click += btnRet_Click; }
        }
        private System.Windows.Forms.DataGridView sh1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _sh1;
            // sh1 is the only grid with a double-click handler. It is what opens the detail view.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_sh1 != null) _sh1.CellDoubleClick -= sh1_CellDoubleClick; _sh1 = value; if (_sh1 != null) _sh1.CellDoubleClick += sh1_CellDoubleClick; }
        }
        private System.Windows.Forms.DataGridView sh2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _sh2;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _sh2 = value; }
        }

        public menuSCC010()
        {
            InitializeComponent();
            // InitializeComponent is empty. All controls and their handlers are created here,
            // through the property setters, so this call must come before any event can fire.
            InitializeComponent_Impl();
            // Load runs before Shown, so RestoreSettings sets the bounds before _formShown turns
            // true.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, System.EventArgs e) => RestoreSettings();
        private void Form_Shown(object sender, System.EventArgs e)
        {
            // From here on, resizes are saved. The SetBounds call in RestoreSettings during Load
            // happens before this and is not written back.
            _formShown = true;
            ProSearch();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are saved only for a normal or maximized window, for the same reason as in
            // Form_Resize.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("menuSCC010");
        }
        private void Form_Resize(object sender, System.EventArgs e)
        {
            // Skipping minimized windows keeps the minimized position and size out of the
            // registry. Before Shown, the restored bounds would otherwise be written straight back
            // during startup.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// KeyPreview is true, so these keys reach the form even while a grid cell has focus.
        /// Returning true stops the key from also reaching that control.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                case System.Windows.Forms.Keys.F6:  ProSearch();  return true;
                case System.Windows.Forms.Keys.F7:  ProNew();     return true;
                case System.Windows.Forms.Keys.F8:
                    // F8 asks for the same confirmation as the save button.
                    if (MessageBox.Show("저장 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
                    return true;
                case System.Windows.Forms.Keys.F11: ProDelete();  return true;
                case System.Windows.Forms.Keys.F9:
                    GridReportHelper.PrintGrid(this, ActiveGrid(), Text); return true;
                case System.Windows.Forms.Keys.F10:
                    GridReportHelper.ExcelExport(this, ActiveGrid(), Text); return true;
                case System.Windows.Forms.Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Every toolbar and key action works on whichever grid is visible. sh2 being visible means
        /// detail mode.
        /// </summary>
        private System.Windows.Forms.DataGridView ActiveGrid() => sh2.Visible ? sh2 : sh1;

        // ─────────────────────────────────────────
        // DB 로드
        // ─────────────────────────────────────────
        private void LoadSh1()
        {
            try
            {
                // The grid is cleared before the query runs, so after a failure it stays empty or
                // holds only the rows added before the error.
                sh1.Rows.Clear();
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query<MenuRow1>(
                    "SELECT ccode2, ccdnm, ccdsnm, remark " +
                    "FROM menu010 " +
                    " WHERE substring(ccode1,1,2)='00' " +
                    " ORDER BY ccode2");
                foreach (var r in rows)
                {
                    int i = sh1.Rows.Add(r.ccode2, r.ccdnm, r.ccdsnm, r.remark);
                    // Tag holds the trimmed ccode2 read from the database. SaveSh1Row uses it as
                    // the WHERE key (oldKey), so renaming a code updates the existing row instead
                    // of inserting a new one.
                    sh1.Rows[i].Tag = r.ccode2?.Trim() ?? "";
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("menuSCC010.LoadSh1", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Fills the detail grid with the rows whose ccode1 equals the given master code. Detail
        /// rows link to their master only through this value.
        /// </summary>
        private void LoadSh2(string ccode1)
        {
            try
            {
                sh2.Rows.Clear();
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query<MenuRow2>(
                    "SELECT ccode2, CAST(seq AS varchar(20)) AS seq, ccdnm, ccdsnm, remark " +
                    "  FROM menu010 " +
                    " WHERE ccode1=@C " +
                    " ORDER BY ccode2, seq", new { C = ccode1 });
                foreach (var r in rows)
                {
                    int i = sh2.Rows.Add(r.ccode2, r.seq, r.ccdnm, r.ccdsnm, r.remark);
                    // This is the same key rule as the master grid: Tag is the loaded ccode2, and
                    // SaveSh2Row uses it as oldKey.
                    sh2.Rows[i].Tag = r.ccode2?.Trim() ?? "";
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("menuSCC010.LoadSh2", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
        }

        // ─────────────────────────────────────────
        // 조회
        // ─────────────────────────────────────────
        private void ProSearch()
        {
            ShowMaster();
            LoadSh1();
            // The count uses a thousands separator. For example, 1234 rows shows as "1,234건".
            lblStatus.Text = $"  대분류 — {sh1.Rows.Count:#,##0}건";
        }

        // ─────────────────────────────────────────
        // 신규
        // ─────────────────────────────────────────
        private void ProNew()
        {
            var g = ActiveGrid();
            int r = g.Rows.Add();
            g.Rows[r].Tag = TagNew;
            for (int c = 0; c < g.Columns.Count; c++) g.Rows[r].Cells[c].Value = "";
            g.CurrentCell = g.Rows[r].Cells[0];
            g.BeginEdit(true);
        }

        // ─────────────────────────────────────────
        // 저장
        // ─────────────────────────────────────────
        private void ProSave()
        {
            var g = ActiveGrid();
            // Commits the cell still in edit mode so its typed value is read below.
            g.EndEdit();
            try
            {
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();
                foreach (System.Windows.Forms.DataGridViewRow row in g.Rows)
                {
                    if (g == sh1) SaveSh1Row(cn, row);
                    else          SaveSh2Row(cn, row);
                }
                MessageBox.Show("저장 완료.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The reload is required. It resets every Tag to the saved code and clears TagNew.
                // Without it, a second save would insert the new rows again or update a renamed
                // row by a key that no longer exists.
                if (g == sh1) LoadSh1();
                else          LoadSh2(_ccode1Cur);
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("menuSCC010.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        private void SaveSh1Row(Microsoft.Data.SqlClient.SqlConnection cn, DataGridViewRow row)
        {
            string ccode2  = (row.Cells[0].Value?.ToString() ?? "").Trim();
            // Rows with a blank code are skipped without notice, including new rows the user left
            // empty.
            if (ccode2.Length == 0) return;
            string ccdnm   = row.Cells[1].Value?.ToString() ?? "";
            string ccdsnm  = row.Cells[2].Value?.ToString() ?? "";
            string remark  = row.Cells[3].Value?.ToString() ?? "";

            // Rows from ProNew carry TagNew. Every loaded row carries its original code, which the
            // else branch uses.
            if (row.Tag is string t && t == TagNew)
            {
                // Master rows are always stored with ccode1 '00' and seq '00', which is what
                // LoadSh1 filters on.
                cn.Execute(
                    "INSERT INTO menu010 (ccode1, ccode2, seq, ccdnm, ccdsnm, remark) " +
                    "VALUES ('00', @C, '00', @N, @S, @R)",
                    new { C = ccode2, N = ccdnm, S = ccdsnm, R = remark });
            }
            else
            {
                // oldKey is the code as it was at load time. ccode2 may now hold an edited value,
                // and the SET clause writes that value.
                string oldKey = Conversions.ToString(row.Tag);
                cn.Execute(
                    "UPDATE menu010 SET ccode2=@C, ccdnm=@N, ccdsnm=@S, remark=@R " +
                    " WHERE ccode1='00' AND ccode2=@O",
                    new { C = ccode2, N = ccdnm, S = ccdsnm, R = remark, O = oldKey });
            }
        }

        /// <summary>
        /// Saves a detail row under the master code in _ccode1Cur, which the last double-click on
        /// the master grid set.
        /// </summary>
        private void SaveSh2Row(Microsoft.Data.SqlClient.SqlConnection cn, DataGridViewRow row)
        {
            string ccode2  = (row.Cells[0].Value?.ToString() ?? "").Trim();
            if (ccode2.Length == 0) return;
            // A blank or null sequence is stored as "0". For example, a cell holding "  " is
            // trimmed to "" and then becomes "0".
            string seq     = (row.Cells[1].Value?.ToString() ?? "0").Trim();
            if (seq.Length == 0) seq = "0";
            string ccdnm   = row.Cells[2].Value?.ToString() ?? "";
            string ccdsnm  = row.Cells[3].Value?.ToString() ?? "";
            string remark  = row.Cells[4].Value?.ToString() ?? "";

            // This is the same Tag rule as SaveSh1Row: TagNew means insert, anything else is the
            // loaded code used as the update key.
            if (row.Tag is string t && t == TagNew)
            {
                cn.Execute(
                    "INSERT INTO menu010 (ccode1, ccode2, seq, ccdnm, ccdsnm, remark) " +
                    "VALUES (@P, @C, @Q, @N, @S, @R)",
                    new { P = _ccode1Cur, C = ccode2, Q = seq, N = ccdnm, S = ccdsnm, R = remark });
            }
            else
            {
                string oldKey = Conversions.ToString(row.Tag);
                cn.Execute(
                    "UPDATE menu010 SET ccode2=@C, seq=@Q, ccdnm=@N, ccdsnm=@S, remark=@R " +
                    " WHERE ccode1=@P AND ccode2=@O",
                    new { P = _ccode1Cur, C = ccode2, Q = seq, N = ccdnm, S = ccdsnm, R = remark, O = oldKey });
            }
        }

        // ─────────────────────────────────────────
        // 삭제
        // ─────────────────────────────────────────
        private void ProDelete()
        {
            var g = ActiveGrid();
            if (g.CurrentRow == null) return;
            string ccode2 = (g.CurrentRow.Cells[0].Value?.ToString() ?? "").Trim();
            if (ccode2.Length == 0) return;
            if (DeleteConfirm.Show("[" + ccode2 + "] 항목을 삭제하시겠습니까?") != DialogResult.Yes) return;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                if (g == sh1)
                {
                    // Master rows are matched with ccode1='00'. Only rows stored under that exact
                    // value are deleted here.
                    cn.Execute("DELETE FROM menu010 WHERE ccode1='00' AND ccode2=@C", new { C = ccode2 });
                    LoadSh1();
                }
                else
                {
                    cn.Execute("DELETE FROM menu010 WHERE ccode1=@P AND ccode2=@C",
                        new { P = _ccode1Cur, C = ccode2 });
                    LoadSh2(_ccode1Cur);
                }
                lblStatus.Text = "  삭제 완료 — " + ccode2;
            }
            catch (System.Exception ex) { ErrorLogger.Log("menuSCC010.ProDelete", ex); }
        }

        // ─────────────────────────────────────────
        // 그리드 이벤트
        // ─────────────────────────────────────────
        private void sh1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            string ccode2 = (sh1.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? "").Trim();
            if (ccode2.Length == 0) return;
            // Set before ShowDetail, because ShowDetail shows this code in lblMode, and because
            // ProNew, ProSave and ProDelete use it while the detail grid is visible.
            _ccode1Cur = ccode2;
            ShowDetail();
            LoadSh2(ccode2);
            lblStatus.Text = $"  소분류 [{ccode2}] — {sh2.Rows.Count:#,##0}건";
        }

        private void btnRet_Click(object sender, System.EventArgs e)
        {
            ShowMaster();
            LoadSh1();
            lblStatus.Text = $"  대분류 — {sh1.Rows.Count:#,##0}건";
        }

        private void ShowMaster()
        {
            sh1.Visible     = true;
            sh2.Visible     = false;
            pnlRet.Visible  = false;
            lblMode.Text    = "  [대분류]";
        }

        private void ShowDetail()
        {
            sh1.Visible     = false;
            sh2.Visible     = true;
            pnlRet.Visible  = true;
            lblMode.Text    = "  [소분류 / 대분류=" + _ccode1Cur + "]";
        }

        private void btnSearch_Click(object sender, System.EventArgs e) => ProSearch();
        private void btnNew_Click(object    sender, System.EventArgs e) => ProNew();
        private void btnSave_Click(object   sender, System.EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
        }
        private void btnDelete_Click(object sender, System.EventArgs e) => ProDelete();
        private void btnPrint_Click(object  sender, System.EventArgs e) => GridReportHelper.PrintGrid(this, ActiveGrid(), Text);
        private void btnExcel_Click(object  sender, System.EventArgs e) => GridReportHelper.ExcelExport(this, ActiveGrid(), Text);
        private void btnPrintSetup_Click(object sender, System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object  sender, System.EventArgs e) => Close();

        // ─────────────────────────────────────────
        // 위치 저장/복원
        // ─────────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the path under HKCU if it does not exist. Registry errors
                // are swallowed so a failed save never blocks a resize or close.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // If the key is missing, nothing changes and the form keeps the 1300x800 size set
                // in InitializeComponent_Impl.
                var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1100));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  660));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",    60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP",     60));
                // Width and height are raised to MinimumSize. With the defaults, 1100x660 becomes
                // 1300x800. A stored 1500x900 is kept as is.
                SetBounds(l, t, System.Math.Max(w, MinimumSize.Width), System.Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ─────────────────────────────────────────
        // 디자이너 코드
        // ─────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            this.tsMain     = new System.Windows.Forms.ToolStrip();
            this.btnSearch  = new System.Windows.Forms.ToolStripButton();
            this.btnNew     = new System.Windows.Forms.ToolStripButton();
            this.btnSave    = new System.Windows.Forms.ToolStripButton();
            this.btnDelete  = new System.Windows.Forms.ToolStripButton();
            this.pnlRet     = new Panel();
            this.btnRet     = new Button();
            this.btnPrint   = new System.Windows.Forms.ToolStripButton();
            this.btnExcel   = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose   = new System.Windows.Forms.ToolStripButton();
            this.sh1        = new System.Windows.Forms.DataGridView();
            this.sh2        = new System.Windows.Forms.DataGridView();
            this.stBar      = new System.Windows.Forms.StatusStrip();
            this.lblStatus  = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblMode    = new System.Windows.Forms.ToolStripStatusLabel();
            this.SuspendLayout();

            // Form
            this.Text            = "업무분류";
            this.Tag             = "menuSCC010";
            this.BackColor       = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode   = System.Windows.Forms.AutoScaleMode.None;
            // Size equals MinimumSize, so the form can never be made smaller than its starting
            // size. RestoreSettings clamps to this value.
            this.MinimumSize     = new Size(1300, 800);
            this.KeyPreview      = true;
            this.Size            = new Size(1300, 800);

            // ToolStrip
            this.tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new Size(20, 20);
            this.tsMain.Renderer     = new DarkRenderer();

            ToolBarHelper.SetTsBtn(this.btnSearch, "조회(F6)",  Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(this.btnNew,    "입력(F7)",  Ic("N"), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(this.btnSave,   "저장(F8)",  Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(this.btnDelete, "삭제(F11)", Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(this.btnPrint,  "인쇄(F9)",  Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(this.btnExcel,  "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);

            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.btnSearch, new System.Windows.Forms.ToolStripSeparator(),
                this.btnNew, this.btnSave, this.btnDelete, new System.Windows.Forms.ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel, new System.Windows.Forms.ToolStripSeparator(), this.btnClose
            });

            // 복귀 패널 (소분류 보일 때만)
            this.pnlRet.Dock      = DockStyle.Top;
            this.pnlRet.Height    = 36;
            this.pnlRet.BackColor = Color.FromArgb(220, 226, 240);
            this.pnlRet.Padding   = new Padding(6, 4, 6, 4);
            this.pnlRet.Visible   = false;
            this.btnRet.Text      = "↩  복귀 (대분류로 돌아가기)";
            this.btnRet.Location  = new Point(6, 4);
            this.btnRet.Size      = new Size(220, 28);
            this.btnRet.FlatStyle = FlatStyle.Flat;
            this.btnRet.FlatAppearance.BorderColor = Color.FromArgb(100, 130, 180);
            this.btnRet.BackColor = Color.FromArgb(80, 100, 140);
            this.btnRet.ForeColor = Color.White;
            this.btnRet.Font      = new Font("굴림", 10f, FontStyle.Bold);
            this.btnRet.Cursor    = Cursors.Hand;
            this.pnlRet.Controls.Add(this.btnRet);

            // sh1 (대분류)
            ConfigureGrid(this.sh1);
            this.sh1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
            {
                ColTxt("코드ID", 80), ColTxt("코드명", 220), ColTxt("약식명", 140), ColTxt("참고사항", 360)
            });
            this.sh1.Dock = DockStyle.Fill;

            // sh2 (소분류)
            ConfigureGrid(this.sh2);
            this.sh2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
            {
                ColTxt("코드ID", 80), ColTxt("순번", 60), ColTxt("코드명", 220), ColTxt("약식명", 140), ColTxt("참고사항", 320)
            });
            this.sh2.Dock    = DockStyle.Fill;
            // The form starts in master mode. ShowMaster and ShowDetail switch the visibility of
            // the two grids and the return panel together.
            this.sh2.Visible = false;

            // StatusBar
            this.stBar.BackColor    = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip   = false;
            this.lblMode.ForeColor  = Color.LightYellow;
            this.lblMode.Font       = new Font("굴림", 10f, FontStyle.Bold);
            this.lblMode.Text       = "  [대분류]";
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            this.lblStatus.AutoSize  = true;
            this.lblStatus.Spring    = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblMode);
            this.stBar.Items.Add(this.lblStatus);

            // Add
            this.Controls.Add(this.sh2);
            this.Controls.Add(this.sh1);
            this.Controls.Add(this.pnlRet);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ConfigureGrid(System.Windows.Forms.DataGridView g)
        {
            g.BackgroundColor            = System.Drawing.Color.White;
            g.BorderStyle                = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible          = false;
            g.AllowUserToAddRows         = false;
            g.AllowUserToDeleteRows      = false;
            g.SelectionMode              = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            g.Font                       = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            g.GridColor                  = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode        = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles  = false;
            g.ColumnHeadersHeight        = 28;
            g.RowTemplate.Height         = 24;
            g.ColumnHeadersDefaultCellStyle.BackColor  = System.Drawing.Color.FromArgb(51, 68, 100);
            g.ColumnHeadersDefaultCellStyle.ForeColor  = System.Drawing.Color.White;
            g.ColumnHeadersDefaultCellStyle.Font       = SylaFen.AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            g.ColumnHeadersDefaultCellStyle.Alignment  = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Columns are not sortable, so rows stay in the ORDER BY order from the query.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ColTxt(string header, int width)
            => new System.Windows.Forms.DataGridViewTextBoxColumn()
            {
                HeaderText   = header,
                SortMode     = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable,
                Width        = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Padding = new System.Windows.Forms.Padding(4, 0, 4, 0) }
            };

        /// <summary>
        /// Draws a 16x16 white glyph. Any kind without its own case, such as "X", gets the diagonal
        /// cross from default.
        /// </summary>
        private System.Drawing.Image Ic(string kind)
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    switch (kind)
                    {
                        case "S": g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14); break;
                        case "N": g.DrawLine(pen, 8, 2, 8, 14); g.DrawLine(pen, 2, 8, 14, 8); break;
                        case "V":
                            g.DrawRectangle(pen, 2, 2, 11, 11);
                            g.DrawLine(pen, 5, 2, 5, 6); g.DrawLine(pen, 10, 2, 10, 6);
                            g.DrawLine(pen, 5, 6, 10, 6);
                            g.DrawRectangle(pen, 4, 9, 7, 4);
                            break;
                        case "P":
                            g.DrawRectangle(pen, 3, 2, 9, 4);
                            g.DrawRectangle(pen, 1, 6, 13, 6);
                            g.DrawRectangle(pen, 4, 9, 7, 5);
                            break;
                        case "R":
                            g.DrawLine(pen, 12, 4, 4, 4);
                            g.DrawLine(pen, 4, 4, 8, 1);
                            g.DrawLine(pen, 4, 4, 8, 7);
                            g.DrawLine(pen, 12, 4, 12, 12);
                            break;
                        default:
                            g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12);
                            break;
                    }
                }
            }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Dapper maps query columns to these properties by name, so renaming a property breaks the
        /// mapping unless the SQL alias is renamed too.
        /// </summary>
        private class MenuRow1
        {
            public string ccode2  { get; set; }
            public string ccdnm   { get; set; }
            public string ccdsnm  { get; set; }
            public string remark  { get; set; }
        }

        private class MenuRow2
        {
            public string ccode2  { get; set; }
            public string seq     { get; set; }
            public string ccdnm   { get; set; }
            public string ccdsnm  { get; set; }
            public string remark  { get; set; }
        }
    }
}

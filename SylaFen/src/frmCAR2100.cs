/*
 * Lets the user enter quote lines for one date and an optional customer, loads the matching CAR260
 * rows into a grid, and saves by deleting those rows and reinserting every grid row with a part
 * number in one transaction. On Load, toolbar buttons are shown or hidden from a permission key
 * and the window bounds are restored from the registry. After Shown, every non-minimized resize
 * and the close write the bounds back. Function keys repeat the toolbar buttons. A row deleted
 * from the grid reaches the database only on the next save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.Win32;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCAR2100 : Form
    {
        /// <summary>
        /// Per-form key under HKEY_CURRENT_USER, shared by SaveSettings and RestoreSettings.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR2100";
        /// <summary>
        /// Set only in Form_Shown, so resizes raised while the form is built and while
        /// RestoreSettings calls SetBounds during Load do not write bounds.
        /// </summary>
        bool _shown = false;

        System.ComponentModel.IContainer components;

        /// <summary>
        /// Joins the year text with the month and day padded to two digits, so "2024", "3", "5"
        /// parse as 20240305. Any text that does not parse, such as month "13", silently falls back
        /// to today, and search and save then use today's date.
        /// </summary>
        DateTime CurYmd
        {
            get
            {
                DateTime d;
                return DateTime.TryParseExact(
                    txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0'),
                    "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out d) ? d : DateTime.Today;
            }
        }

        /// <summary>
        /// Created at field initialization, so they already exist when InitializeComponent_Impl
        /// sets their text and places them on the panel.
        /// </summary>
        TextBox txtYY = new TextBox(), txtMM = new TextBox(), txtDD = new TextBox();
        Button btnCal = new Button();

        /// <summary>
        /// The designer InitializeComponent is empty; InitializeComponent_Impl builds every
        /// control, and the lifecycle handlers are attached after that.
        /// </summary>
        public frmCAR2100()
        {
            InitializeComponent(); InitializeComponent_Impl();
            Load += Form_Load; Shown += Form_Shown; Resize += Form_Resize; FormClosed += Form_FormClosed;
        }

        void Form_Load(object s, EventArgs e) { ApplyPerm(); RestoreSettings(); }
        void Form_Shown(object s, EventArgs e) { AppFontManager.Apply(this); _shown = true; }
        /// <summary>
        /// Bounds are not saved while minimized, because Left and Top would then hold the minimized
        /// position. The menu tab is removed only when the MDI parent is a frmMain.
        /// </summary>
        void Form_FormClosed(object s, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("frmCAR2100"); }
        void Form_Resize(object s, EventArgs e) { if (_shown && WindowState != FormWindowState.Minimized) SaveSettings(); }

        /// <summary>
        /// Keys are seen here before the focused control gets them, since KeyPreview is on. A
        /// function key returns true even when its button is hidden, so that key is consumed
        /// without action.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys k)
        {
            switch (k)
            {
                case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
                case Keys.F7: if (btnNew.Available) dgv.Rows.Add(); return true;
                case Keys.F8: if (btnSave.Available && Confirm("저장 하겠습니까?")) ProSave(); return true;
                case Keys.F11: if (btnDelete.Available && Confirm("삭제 하겠습니까?")) ProDelete(); return true;
                case Keys.F9: if (btnPrint.Available) GridReportHelper.PrintGrid(this, dgv, Text, ""); return true;
                case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExport(this, dgv, Text, "", ""); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, k);
        }

        bool Confirm(string m) =>
            MessageBox.Show(m, "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        /// <summary>
        /// An empty permission key leaves every button visible as the toolbar built it. Bits 1 to 6
        /// map to search, new, save, delete, print and Excel, and print setup shares bit 5 with
        /// print.
        /// </summary>
        void ApplyPerm()
        {
            string use = CarFormHelper.GetUseKey("frmCAR2100");
            if (string.IsNullOrEmpty(use)) return;
            btnSearch.Visible = CarFormHelper.HasBit(use, 1); btnNew.Visible    = CarFormHelper.HasBit(use, 2);
            btnSave.Visible   = CarFormHelper.HasBit(use, 3); btnDelete.Visible = CarFormHelper.HasBit(use, 4);
            btnPrint.Visible  = CarFormHelper.HasBit(use, 5); btnPrintSetup.Visible = CarFormHelper.HasBit(use, 5);
            btnExcel.Visible  = CarFormHelper.HasBit(use, 6);
        }

        /// <summary>
        /// A missing key, null or DBNull all give an empty string; anything else is trimmed.
        /// </summary>
        string S(IDictionary<string, object> d, string k) {
            object o = null; d.TryGetValue(k, out o);
            return (o != null && o != System.DBNull.Value) ? o.ToString().Trim() : "";
        }
        /// <summary>
        /// Zero and unparsable values give an empty cell. Quantities use "#,##0.##", so 1234.5
        /// shows as "1,234.5", and amounts go through WonInput.Fmt.
        /// </summary>
        string N(IDictionary<string, object> d, string k, bool qty = false) {
            object o = null; d.TryGetValue(k, out o);
            if (o == null || o == System.DBNull.Value) return "";
            decimal v; decimal.TryParse(o.ToString(), out v);
            return v == 0 ? "" : (qty ? v.ToString("#,##0.##") : WonInput.Fmt(v));
        }

        /// <summary>
        /// Strips thousands separators before parsing, so "1,234.5" gives 1234.5; null or
        /// unparsable text gives 0.
        /// </summary>
        decimal ParseDec(object v)
        {
            if (v == null) return 0m;
            decimal d; decimal.TryParse(v.ToString().Replace(",", "").Trim(), out d);
            return d;
        }

        /// <summary>
        /// The grid is cleared before the query, so a failed query leaves it empty. Values are
        /// added in column order, and Dapper's dynamic rows are read through IDictionary.
        /// </summary>
        void ProSearch()
        {
            try
            {
                dgv.Rows.Clear();
                using (var conn = DbHelper.GetMainConnection())
                {
                    string sql = @"SELECT a.junno_260 AS junno, a.custcd_260 AS custcd, ISNULL(c.sangho_030,'') AS sangho,
 a.jpcd_260 AS jpcd, ISNULL(j.jpnm_020,'') AS jpnm,
 a.totqty_260 AS qty, a.amt_260 AS amt
FROM CAR260 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_260 AND c.custcd_030=a.custcd_260
 LEFT JOIN CAR020 j ON j.saup_020=a.saup_260 AND j.jpcd_020=a.jpcd_260
WHERE a.saup_260=@S AND a.ymd_260=@Y ";
                    // The @C parameter is always passed but is only referenced when this clause is
                    // appended.
                    if (txtCust.Text.Trim().Length > 0) sql += "AND a.custcd_260=@C ";
                    sql += "ORDER BY a.junno_260";
                    var rows = conn.Query(sql, new { S = AppGlobals.CarSaupCD, C = txtCust.Text.Trim(), Y = CurYmd.ToString("yyyyMMdd") });
                    foreach (var r in rows)
                    {
                        IDictionary<string, object> d = r;
                        dgv.Rows.Add(S(d, "junno"), S(d, "custcd"), S(d, "sangho"), S(d, "jpcd"), S(d, "jpnm"),
                            N(d, "qty", true), N(d, "amt"));
                    }
                }
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        }

        /// <summary>
        /// Stops unless CarFormHelper.CheckCarSaup allows it. With a blank customer box the delete
        /// removes every customer's rows for the date, and each inserted row takes its customer
        /// from grid column 1. Rows with no part number are skipped, and junno is renumbered from 1
        /// over the saved rows only, so rows A, blank, B get 1 and 2. If any statement fails, the
        /// transaction is disposed without Commit and the delete does not persist.
        /// </summary>
        void ProSave()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                using (var tx = conn.BeginTransaction())
                {
                    string ymd = CurYmd.ToString("yyyyMMdd");
                    string cust = txtCust.Text.Trim();
                    // 같은 (사업장,일자,거래처) 전체를 지우고 다시 저장
                    conn.Execute("DELETE FROM CAR260 WHERE saup_260=@S AND ymd_260=@Y AND (@C='' OR custcd_260=@C)",
                        new { S = AppGlobals.CarSaupCD, Y = ymd, C = cust }, tx);
                    int junno = 0;
                    foreach (DataGridViewRow r in dgv.Rows)
                    {
                        string jp = (r.Cells[3].Value?.ToString() ?? "").Trim();
                        if (string.IsNullOrEmpty(jp)) continue;
                        // A non-empty customer box overrides the customer cell of every row.
                        string rc = cust.Length > 0 ? cust : (r.Cells[1].Value?.ToString() ?? "").Trim();
                        junno++;
                        // Quantity goes into boxqty and totqty; eaqty is always written as 0. seq is
                        // always 1. All three sys timestamps get the same server time, formatted
                        // as style 20 text.
                        conn.Execute(@"INSERT INTO CAR260 (saup_260, ymd_260, custcd_260, junno_260, seq_260,
 jpcd_260, boxqty_260, eaqty_260, totqty_260, amt_260, sys_user, sys_insert, sys_update, sys_delete)
VALUES (@S, @Y, @C, @Q, 1, @J, @BX, 0, @BX, @AM, @U,
 convert(varchar(50),cast(getdate() as datetime),20),
 convert(varchar(50),cast(getdate() as datetime),20),
 convert(varchar(50),cast(getdate() as datetime),20))",
                            new { S = AppGlobals.CarSaupCD, Y = ymd, C = rc, Q = junno,
                                  J = jp, BX = ParseDec(r.Cells[5].Value),
                                  AM = WonInput.Parse(r.Cells[6].Value), U = AppGlobals.EmpCd }, tx);
                    }
                    tx.Commit();
                }
                // Reloads after the commit so the grid shows the renumbered junno values and the
                // joined names.
                ProSearch();
                MessageBox.Show("저장 되었습니다.", Text);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, Text); }
        }

        /// <summary>
        /// Removes only the current grid row; the database row goes away when the next save deletes
        /// and reinserts the set.
        /// </summary>
        void ProDelete()
        {
            if (dgv.CurrentRow != null) dgv.Rows.RemoveAt(dgv.CurrentRow.Index);
        }

        void btnSearch_Click(object s, EventArgs e) => ProSearch();
        void btnNew_Click(object s, EventArgs e) => dgv.Rows.Add();
        void btnSave_Click(object s, EventArgs e) { if (Confirm("저장 하겠습니까?")) ProSave(); }
        void btnDelete_Click(object s, EventArgs e) { if (Confirm("선택행 삭제?")) ProDelete(); }
        void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, Text, "");
        void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text, "", "");
        void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        void btnClose_Click(object s, EventArgs e) => Close();

        /// <summary>
        /// Creates the key if needed and writes all four bounds as DWORDs; any registry error is
        /// ignored.
        /// </summary>
        void SaveSettings()
        {
            try { using (RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT)) { if (k == null) return; k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord); k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord); } } catch { }
        }
        void RestoreSettings()
        {
            // A missing key keeps the designer size. Missing values fall back to 60, 60, 1100 and
            // 660, and width and height are raised to at least MinimumSize, 1000 by 600.
            try { using (RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT)) { if (k == null) return; SetBounds(Convert.ToInt32(k.GetValue("FORM_LEFT", 60)), Convert.ToInt32(k.GetValue("FORM_TOP", 60)), Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1100)), MinimumSize.Width), Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 660)), MinimumSize.Height)); } } catch { }
        }

        #region 디자이너
        /// <summary>
        /// Builds and wires the toolbar buttons, which must exist before Form_Load runs ApplyPerm.
        /// </summary>
        void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnNew = new ToolStripButton(); btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            btnSearch.Click += btnSearch_Click; btnNew.Click += btnNew_Click; btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
            pnl = new Panel();
            txtCust = new TextBox();
            dgv = new DataGridView();
            SuspendLayout();

            Text = "견적등록(차량)";
            Tag = "frmCAR2100";
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new System.Drawing.Size(1000, 600);
            KeyPreview = true;
            ImeMode = ImeMode.Hangul;
            Size = new System.Drawing.Size(1100, 660);

            CarFormHelper.BuildStandardToolbar(tsMain, btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);

            pnl.Dock = DockStyle.Top; pnl.Height = 48; pnl.BackColor = SaleReportHelper.PanelBg;
            // The date boxes start at today, so a first search with no edits queries today.
            txtYY.Text = DateTime.Today.ToString("yyyy"); txtMM.Text = DateTime.Today.ToString("MM"); txtDD.Text = DateTime.Today.ToString("dd");
            SaleReportHelper.PlaceDateInline(pnl, "견적일", 2, 1, 23, txtYY, txtMM, txtDD, btnCal);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            txtCust.Font = new Font("굴림", 10f, FontStyle.Bold); txtCust.BorderStyle = BorderStyle.FixedSingle; txtCust.BackColor = Color.White;
            SaleReportHelper.PlaceInfoInline(pnl, "매출처", 154, 1, 23, txtCust, 140);

            CarFormHelper.ConfigureGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            // ProSave reads cells by index: 1 customer, 3 part number, 5 quantity and 6 amount.
            // Reordering or inserting columns changes what is saved.
            dgv.Columns.AddRange(new DataGridViewColumn[] {
                CarFormHelper.ColTxt("순번", 60, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("거래처", 100, false, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호", 200, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품번", 100, false, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품명", 240, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("수량", 90, false, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("금액", 130, false, DataGridViewContentAlignment.MiddleRight) });
            // Attaches WonInput to column 6, the amount column that ProSave reads back with
            // WonInput.Parse.
            WonInput.AttachGrid(dgv, new int[] { 6 });

            // Fills the lblStatus field through ref; ProSearch writes the row count there.
            StatusStrip stBar = CarFormHelper.MakeStatusBar(ref lblStatus);
            // The grid is added first, so it is docked last and fills the space left by the panel,
            // the toolbar and the status bar.
            Controls.Add(dgv); Controls.Add(pnl); Controls.Add(tsMain); Controls.Add(stBar);
            ResumeLayout(false); PerformLayout();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when present, and the finally block always runs base
            // disposal.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        void InitializeComponent() { }
        #endregion
        #region 필드
        ToolStrip tsMain; ToolStripButton btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose;
        Panel pnl;
        TextBox txtCust;
        DataGridView dgv;
        StatusStrip stBar; ToolStripStatusLabel lblStatus;
        #endregion
    }
}

/*
 * Shows CAR120 records for the current AppGlobals.CarSaupCD within a date range, lets the user
 * edit the amount column, writes amounts back or deletes one record, prints or exports the grid,
 * and remembers the window bounds in the registry. The constructor builds every control in code,
 * and the button property setters attach the click handlers as they are assigned. Load applies
 * button permissions and then restores the bounds; Shown sets _shown, and only after that do
 * resizes save the bounds. Save and delete both finish by running the search again, so the grid
 * always shows freshly loaded values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace SylaFen
{
    [DesignerGenerated()]
    public class frmCAR1207 : Form
    {
        /// <summary>
        /// False until Shown fires, so the Resize events raised while the form is built and
        /// RestoreSettings calls SetBounds do not write the registry.
        /// </summary>
        private bool _shown;
        /// <summary>
        /// One HKCU key, shared by SaveSettings and RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR1207";

        public frmCAR1207()
        {
            InitializeComponent();
            // InitializeComponent is empty; this call creates every control, and assigning each
            // btn* property here subscribes its Click handler.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            Resize += Form_Resize;
            FormClosed += Form_FormClosed;
        }

        /// <summary>
        /// Runs after the constructor, so the buttons exist before ApplyPerm hides any of them.
        /// </summary>
        private void Form_Load(object s, EventArgs e) { ApplyPerm(); RestoreSettings(); }
        private void Form_Shown(object s, EventArgs e) { AppFontManager.Apply(this); _shown = true; }
        /// <summary>
        /// Bounds are not saved while minimized, because Left and Top then hold the minimized
        /// position, which RestoreSettings would bring back on the next open. The as-cast yields
        /// null without an frmMain parent, and then no tab is removed.
        /// </summary>
        private void Form_FormClosed(object s, FormClosedEventArgs e)
        { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("frmCAR1207"); }
        private void Form_Resize(object s, EventArgs e)
        { if (_shown && WindowState != FormWindowState.Minimized) SaveSettings(); }

        /// <summary>
        /// F8/F11 ask for confirmation here, as the toolbar buttons do, and each handled key
        /// returns true so the form consumes it. Other keys go on to the base handler. F8 and F11
        /// do nothing when ApplyPerm has hidden the matching button.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys k)
        {
            switch (k)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: if (btnSave.Available && Confirm("저장 하겠습니까?")) ProSave(); return true;
                case Keys.F11: if (btnDelete.Available && Confirm("삭제 하겠습니까?")) ProDelete(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, Text); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, Text); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, k);
        }
        private bool Confirm(string m) =>
            MessageBox.Show(m, "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        /// <summary>
        /// A null or empty permission string leaves every button visible. Otherwise bit 1 controls
        /// search, bit 3 save, bit 4 delete, bit 5 both print buttons and bit 6 Excel; the close
        /// button is never hidden.
        /// </summary>
        private void ApplyPerm()
        {
            string perm = CarFormHelper.GetUseKey("frmCAR1207");
            if (string.IsNullOrEmpty(perm)) return;
            btnSearch.Visible   = CarFormHelper.HasBit(perm, 1);
            btnSave.Visible     = CarFormHelper.HasBit(perm, 3);
            btnDelete.Visible   = CarFormHelper.HasBit(perm, 4);
            btnPrint.Visible    = CarFormHelper.HasBit(perm, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(perm, 5);
            btnExcel.Visible    = CarFormHelper.HasBit(perm, 6);
        }

        /// <summary>
        /// The grid is cleared first, so a failed query leaves it empty. The LEFT JOINs keep a row
        /// whose customer or item has no match, and ISNULL then shows ''. Both dates are sent as
        /// yyyyMMdd strings, and BETWEEN includes both ends.
        /// </summary>
        private void ProSearch()
        {
            try {
                dgv.Rows.Clear();
                using var conn = DbHelper.GetMainConnection();
                var rows = conn.Query<dynamic>(@"
SELECT a.ymd_120 AS ymd, a.junno_120 AS junno, a.custcd_120 AS custcd,
       ISNULL(c.sangho_030,'') AS sangho, a.jpcd_120 AS jpcd,
       ISNULL(j.jpnm_020,'') AS jpnm, a.totqty_120 AS qty, a.amt_120 AS amt
FROM CAR120 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_120 AND c.custcd_030=a.custcd_120
LEFT JOIN CAR020 j ON j.saup_020=a.saup_120 AND j.jpcd_020=a.jpcd_120
WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED
ORDER BY a.ymd_120, a.junno_120",
                    new { S = AppGlobals.CarSaupCD,
                          ST = dtpSt.Value.ToString("yyyyMMdd"),
                          ED = dtpEd.Value.ToString("yyyyMMdd") });
                // Dapper's dynamic rows are read through IDictionary so each column can be looked
                // up by its alias.
                foreach (var r in rows)
                {
                    IDictionary<string, object> d = (IDictionary<string, object>)r;
                    // Values go into grid columns 0 to 7 in this order; ProSave and ProDelete read
                    // cells back by these indexes.
                    dgv.Rows.Add(S(d,"ymd"), S(d,"junno"), S(d,"custcd"), S(d,"sangho"),
                        S(d,"jpcd"), S(d,"jpnm"), N(d,"qty",true), N(d,"amt"));
                }
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            } catch (Exception ex) { ErrorLogger.Log("frmCAR1207.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        }
        /// <summary>
        /// A missing key, null or DBNull gives "", and any other value is trimmed.
        /// </summary>
        private string S(IDictionary<string,object> d, string k) =>
            d.TryGetValue(k, out var v) && v != null && v != DBNull.Value ? v.ToString().Trim() : "";
        /// <summary>
        /// Gives "" for a missing, null, DBNull, unparsable or zero value. A quantity uses
        /// "#,##0.##", so 1234.5 shows as "1,234.5"; an amount is formatted by WonInput.Fmt.
        /// </summary>
        private string N(IDictionary<string,object> d, string k, bool qty=false)
        {
            if (!d.TryGetValue(k, out var v) || v == null || v == DBNull.Value) return "";
            if (decimal.TryParse(v.ToString(), out decimal n) && n != 0m)
                return qty ? n.ToString("#,##0.##") : WonInput.Fmt(n);
            return "";
        }
        /// <summary>
        /// Commas are stripped before parsing, so "1,234" gives 1234; null or unparsable text gives
        /// 0.
        /// </summary>
        private decimal ParseDec(object v)
        {
            if (v == null) return 0m;
            return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out decimal d) ? d : 0m;
        }

        /// <summary>
        /// Runs one UPDATE per grid row on a shared connection with no transaction, so an exception
        /// partway through keeps the rows already written and skips the rest.
        /// </summary>
        private void ProSave()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;

            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    string ymd  = row.Cells[0].Value?.ToString() ?? "";
                    string junno= row.Cells[1].Value?.ToString() ?? "";
                    string cust = row.Cells[2].Value?.ToString() ?? "";
                    string jpcd = row.Cells[4].Value?.ToString() ?? "";
                    // Rows without a date or item code are skipped. For the others, only amt_120
                    // is written, and the row is matched on business code, date, slip number,
                    // customer code and item code. sys_update gets the server time as text in
                    // style 20 (yyyy-mm-dd hh:mi:ss).
                    if (ymd.Length == 0 || jpcd.Length == 0) continue;

                    // 금액만 수정
                    conn.Execute(@"
UPDATE CAR120 SET amt_120=@A, 
    sys_update=convert(varchar(50),cast(getdate() as datetime),20)
WHERE saup_120=@S AND ymd_120=@Y AND junno_120=@J AND custcd_120=@C AND jpcd_120=@P",
                        new { S = AppGlobals.CarSaupCD, Y=ymd, J=junno, C=cust, P=jpcd,
                              A = WonInput.Parse(row.Cells[7].Value) });
                }
                // The reload shows the amounts as stored and reformatted. ProSearch handles its
                // own errors, so the success message below still appears if the reload fails.
                ProSearch();
                MessageBox.Show("저장 되었습니다.", Text);
            } catch (Exception ex) { ErrorLogger.Log("frmCAR1207.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, Text); }
        }
        /// <summary>
        /// Deletes only the record behind the current row, matched on the same five key values as
        /// ProSave. It asks for no confirmation itself, since its callers do that, and an error is
        /// only logged, with no message shown.
        /// </summary>
        private void ProDelete()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;

            if (dgv.CurrentRow == null) return;
            var row = dgv.CurrentRow;
            try {
                using var conn = DbHelper.GetMainConnection();
                conn.Execute("DELETE FROM CAR120 WHERE saup_120=@S AND ymd_120=@Y AND junno_120=@J " +
                    " AND custcd_120=@C AND jpcd_120=@P",
                    new { S=AppGlobals.CarSaupCD, Y=row.Cells[0].Value?.ToString() ?? "", J=row.Cells[1].Value?.ToString() ?? "",
                          C=row.Cells[2].Value?.ToString() ?? "", P=row.Cells[4].Value?.ToString() ?? "" });
                ProSearch();
            } catch (Exception ex) { ErrorLogger.Log("frmCAR1207.ProDelete", ex); }
        }

        // ── 이벤트 ────────────────────────────────────────────────
        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        /// <summary>
        /// These handlers ask the same questions that F8 and F11 ask in ProcessCmdKey.
        /// </summary>
        private void btnSave_Click(object s, EventArgs e) { if (Confirm("저장 하겠습니까?")) ProSave(); }
        private void btnDelete_Click(object s, EventArgs e) { if (Confirm("삭제 하겠습니까?")) ProDelete(); }
        private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, Text);
        private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text);
        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e) => Close();

        /// <summary>
        /// CreateSubKey opens the key or creates it. Any registry error is swallowed so that
        /// resizing or closing never fails because of it.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }
        /// <summary>
        /// Without the key, the form keeps the 1200x700 size set in code. A missing value falls
        /// back to 60, 60, 1100 or 660, and the width and height are raised to MinimumSize; for
        /// example, a stored width of 800 becomes 1100.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 660)), MinimumSize.Height));
            }
            catch { }
        }

        /// <summary>
        /// Creates the controls before any Load handling, because ApplyPerm, ProSearch and the key
        /// handling all use these fields.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton(); btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnl = new Panel(); dtpSt = new DateTimePicker(); dtpEd = new DateTimePicker();
            dgv = new DataGridView();

            SuspendLayout();
            Text = "전표수정-시장사입(차량)"; Tag = "frmCAR1207";
            BackColor = Color.FromArgb(240, 242, 248); MinimumSize = new Size(1100, 600);
            KeyPreview = true; ImeMode = ImeMode.Hangul; Size = new Size(1200, 700);

            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", CarFormHelper.Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", CarFormHelper.Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", CarFormHelper.Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", CarFormHelper.Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", CarFormHelper.Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", CarFormHelper.Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", CarFormHelper.Ic("X"), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(),
                btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose });

            pnl.Dock = DockStyle.Top; pnl.Height = 50; pnl.BackColor = Color.FromArgb(230, 235, 248);
            pnl.Controls.Add(CarFormHelper.MakeLabel("매입기간", new Point(10, 18), 70));
            dtpSt.Location = new Point(64, 16); dtpSt.Size = new Size(110, 24);
            dtpSt.Format = DateTimePickerFormat.Custom; dtpSt.CustomFormat = "yyyy-MM-dd";
            dtpSt.Font = new Font("굴림", 10f, FontStyle.Bold); pnl.Controls.Add(dtpSt);
            pnl.Controls.Add(new Label { Text = "~", Location = new Point(180, 18), Size = new Size(20, 22),
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10f, FontStyle.Bold) });
            dtpEd.Location = new Point(202, 16); dtpEd.Size = new Size(110, 24);
            dtpEd.Format = DateTimePickerFormat.Custom; dtpEd.CustomFormat = "yyyy-MM-dd";
            dtpEd.Font = new Font("굴림", 10f, FontStyle.Bold); pnl.Controls.Add(dtpEd);

            // ConfigureGrid runs first, so the CellSelect set next overrides whatever selection
            // mode it applied.
            CarFormHelper.ConfigureGrid(dgv); dgv.Dock = DockStyle.Fill;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.Columns.AddRange(
                CarFormHelper.ColTxt("일자", 90, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("전표", 70, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("거래처", 100, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호", 200, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품번", 100, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품명", 220, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("수량", 90, false, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("금액", 130, false, DataGridViewContentAlignment.MiddleRight));
            // Only column 7, the amount that ProSave writes, gets the WonInput editing behaviour.
            WonInput.AttachGrid(dgv, new int[] { 7 });

            // lblStatus is assigned through the ref parameter, and ProSearch writes the row count
            // into it.
            StatusStrip st = CarFormHelper.MakeStatusBar(ref lblStatus);
            // WinForms docks controls in reverse order of addition. The status strip takes the
            // bottom, the toolstrip the top, the panel sits below it, and the grid, added first,
            // fills the remaining space.
            Controls.Add(dgv); Controls.Add(pnl); Controls.Add(tsMain); Controls.Add(st);
            ResumeLayout(false); PerformLayout();
        }

        /// <summary>
        /// base.Dispose runs in finally, so it still happens if disposing components throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Does nothing; every control is created in InitializeComponent_Impl.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private IContainer components;

        // 폼 버튼
        private ToolStrip tsMain;
        /// <summary>
        /// Backing fields for the button properties below. Each setter removes the Click handler
        /// from the old button, stores the new one and subscribes the handler, with the accessors
        /// synchronized on the instance.
        /// </summary>
        private ToolStripButton _btnSearch, _btnSave, _btnDelete, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
        private ToolStripButton btnSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton btnSave { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSave; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; } }
        private ToolStripButton btnDelete { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnDelete; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click; _btnDelete = value; if (_btnDelete != null) _btnDelete.Click += btnDelete_Click; } }
        private ToolStripButton btnPrint { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton btnExcel { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        private Panel pnl;
        private DateTimePicker dtpSt;
        private DateTimePicker dtpEd;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
    }
}

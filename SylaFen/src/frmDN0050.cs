/*
 * Maintains the employee records of the current business (AppGlobals.SaupCd) in table WJ050. A
 * left panel edits one record and a grid on the right lists them, while the toolbar or the keys
 * F6–F12 and Esc search, clear, save, delete, print, export to Excel, pick a printer or close. On
 * load the form fills the department, position and bank combos from WJ010, hides fields this
 * screen doesn't use, sets the toolbar buttons from the MENU021 permission string, and restores
 * window bounds and column widths from the registry. On Shown it applies the app font and runs
 * ProSearch, which fills the grid and loads the first row. Every later row selection calls
 * ProSearchOne to load that full record into the panel. ProSave inserts or updates WJ050, gives a
 * new record the next code when the code box is empty, and then updates or inserts matching rows
 * in SEP010 and SEP020.
 */
using System;
using ClosedXML.Excel;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// Runs inside an MDI parent: on close the form asks frmMain to drop the menu tab keyed
    /// "FRMDN0050", the same string InitializeComponent_Impl sets as the form's Tag. All controls
    /// are created in code by InitializeComponent_Impl, because InitializeComponent is empty.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmDN0050 : Form
    {
        /// <summary>
        /// Being an expression-bodied property, this is re-evaluated on every read. ProSave reads
        /// it to decide whether scope_050 appears in its UPDATE and INSERT, so saving still works
        /// against a WJ050 table that has no such column.
        /// </summary>
        private static bool HasScopeCol => SaleTables.HasColumn("WJ050", "scope_050");
        /// <summary>
        /// Turns the scope combo's index into the stored scope_050 number. Index 1 or 2 passes
        /// through unchanged; anything else, including -1 when nothing is selected, becomes 0.
        /// ProSearchOne maps the stored value back the other way, so the combo index and the stored
        /// value are always the same number.
        /// </summary>
        private int ScopeValue => (cboScope.SelectedIndex == 1 || cboScope.SelectedIndex == 2)
            ? cboScope.SelectedIndex : 0;

        readonly SalesScope Scope = SalesScope.ForUser();

        // 등록/수정 권한 콤보 (권한 DB: 전체권한 "0", 직영사원 "1", 프렌차이즈 "2")
        private static readonly string[] ScopeItems = { "전체권한", "직영사원", "프렌차이즈" };
        /// <summary>
        /// Created here rather than through a property, so no event handler is attached to it.
        /// InitializeComponent_Impl places it in the left panel and fills it with ScopeItems, whose
        /// positions 0, 1 and 2 equal the scope_050 values.
        /// </summary>
        readonly ComboBox cboScope = new ComboBox();

        /// <summary>
        /// Stays false until frmDN0050_Shown has applied the font. While it is false, the Resize
        /// and ColumnWidthChanged handlers skip SaveAllSettings, so the bounds restored in Load are
        /// not written back before the form is on screen.
        /// </summary>
        private bool   _formShown     = false;
        /// <summary>
        /// True when the logged-in employee code, upper-cased and trimmed, is one of the two
        /// privileged codes tested in frmDN0050_Load. It turns off masking of the ID and password
        /// boxes. It also makes ProSearchOne load the business, customer and price-grade fields and
        /// makes ProSave's UPDATE write them.
        /// </summary>
        private bool   _isQuatafen      = false;
        private int    _sortCol       = -1;
        private bool   _sortAsc       = true;
        /// <summary>
        /// Item list shared by cboDanGB and cboIBDanGB. ProSave upper-cases the cboDanGB text
        /// before storing it in slgb_050.
        /// </summary>
        private readonly string[] _dangbItems = { "B","C","D","E","F","G","H" };
        /// <summary>
        /// Items of cboBGB, whose text ProSave stores in gubun_050 and ProSearchOne reloads from
        /// it.
        /// </summary>
        private readonly string[] _bgbItems   = { "M","F" };

        // F3(되돌리기): 사원 입력란에서 - 이전(위) 입력란으로 (WJ050 레이아웃 기준)
        private readonly Dictionary<Control, Control> _f3Back = new();

        // 인쇄
        private PrintDocument  _printDoc = new PrintDocument();
        /// <summary>
        /// Used by PrintDoc_PrintPage for the date line, the data cells and the page number.
        /// </summary>
        private Font  _printFont    = new Font("굴림", 9, FontStyle.Bold);
        /// <summary>
        /// Font for the column header text that PrintDoc_PrintPage draws on the dark header band.
        /// </summary>
        private Font _printHdrFont = new Font("굴림", 9, FontStyle.Bold);
        /// <summary>
        /// Index of the next grid row to print. PrintDoc_PrintPage advances it once per printed row
        /// and keeps it between pages, so each page resumes where the previous one stopped.
        /// </summary>
        private int    _printRowIdx = 0;
        /// <summary>
        /// Page counter drawn at the foot of each page as "- n -". PrintDoc_PrintPage sets it back
        /// to 0 after the last page.
        /// </summary>
        private int    _printPageNo = 0;

        // 레지스트리
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0050";

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        [System.Runtime.CompilerServices.AccessedThroughProperty("tsMain")]
        private ToolStrip _tsMain;

        /// <summary>
        /// Backing field for btnSearch. The btnSearch property setter moves the Click handler
        /// whenever a new button is assigned. The other AccessedThroughProperty fields that carry
        /// event handlers follow the same pattern through their own properties.
        /// </summary>
        [System.Runtime.CompilerServices.AccessedThroughProperty("btnSearch")]
        private ToolStripButton _btnSearch;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnNew")]
        private ToolStripButton _btnNew;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnSave")]
        private ToolStripButton _btnSave;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnDelete")]
        private ToolStripButton _btnDelete;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnPrint")]
        private ToolStripButton _btnPrint;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnExcel")]
        private ToolStripButton _btnExcel;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnPrintSetup")]
        private ToolStripButton _btnPrintSetup;

        [System.Runtime.CompilerServices.AccessedThroughProperty("btnClose")]
        private ToolStripButton _btnClose;

        [System.Runtime.CompilerServices.AccessedThroughProperty("pnlLeft")]
        private Panel pnlLeft;

        /// <summary>
        /// Backing field for dgv. Assigning through the dgv property attaches dgv_SelectionChanged
        /// and dgv_ColumnWidthChanged, which drive record loading and layout saving.
        /// </summary>
        [System.Runtime.CompilerServices.AccessedThroughProperty("dgv")]
        private DataGridView _dgv;

        [System.Runtime.CompilerServices.AccessedThroughProperty("splitter")]
        private Splitter splitter;

        [System.Runtime.CompilerServices.AccessedThroughProperty("stBar")]
        private StatusStrip stBar;

        [System.Runtime.CompilerServices.AccessedThroughProperty("lblStatus")]
        private ToolStripStatusLabel lblStatus;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtSaCd")]
        private TextBox _txtSaCd;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtSaNm")]
        private TextBox txtSaNm;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtTelNo1")]
        private TextBox txtTelNo1;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtTelNo2")]
        private TextBox txtTelNo2;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtJumin1")]
        private TextBox txtJumin1;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtJumin2")]
        private TextBox txtJumin2;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtPass")]
        private TextBox txtPass;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtStYY")]
        private TextBox txtStYY;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtStMM")]
        private TextBox txtStMM;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtStDD")]
        private TextBox txtStDD;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtEdYY")]
        private TextBox txtEdYY;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtEdMM")]
        private TextBox txtEdMM;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtEdDD")]
        private TextBox txtEdDD;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtBYY")]
        private TextBox txtBYY;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtBMM")]
        private TextBox txtBMM;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtBDD")]
        private TextBox txtBDD;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboBuseNm")]
        private ComboBox _cboBuseNm;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboBuseCd")]
        private ComboBox cboBuseCd;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboJikwiNm")]
        private ComboBox _cboJikwiNm;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboJikwiCd")]
        private ComboBox cboJikwiCd;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboBankNm")]
        private ComboBox _cboBankNm;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboBankCd")]
        private ComboBox cboBankCd;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtBankNo")]
        private TextBox txtBankNo;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboBGB")]
        private ComboBox _cboBGB;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtZip")]
        private TextBox txtZip;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtAddr1")]
        private TextBox txtAddr1;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtAddr2")]
        private TextBox txtAddr2;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtCarNo")]
        private TextBox txtCarNo;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtSaUpNm")]
        private TextBox _txtSaUpNm;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtSaUpCd")]
        private TextBox txtSaUpCd;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtCust")]
        private TextBox _txtCust;

        [System.Runtime.CompilerServices.AccessedThroughProperty("txtCode")]
        private TextBox txtCode;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboDanGB")]
        private ComboBox _cboDanGB;

        [System.Runtime.CompilerServices.AccessedThroughProperty("cboIBDanGB")]
        private ComboBox _cboIBDanGB;

        /// <summary>
        /// Builds every control in InitializeComponent_Impl before hooking the form events, so no
        /// handler runs against a control that doesn't exist yet.
        /// </summary>
        public frmDN0050()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load         += frmDN0050_Load;
            Shown        += frmDN0050_Shown;
            FormClosed   += frmDN0050_FormClosed;
            Resize       += frmDN0050_Resize;
        }

        /// <summary>
        /// The order of these calls matters. _isQuatafen must be set before SetupQuatafenFields
        /// reads it. The combos must be filled before ProSearch turns codes into names.
        /// RestoreSettings runs while _formShown is still false, so the SetBounds it calls does not
        /// save half-restored values. Permissions are applied here rather than on Shown so the
        /// toolbar is correct from the first paint.
        /// </summary>
        private void frmDN0050_Load(object sender, EventArgs e)
        {
            // Upper-casing and trimming make the test ignore case and surrounding spaces, so a
            // lower-case or space-padded entry of the letter code still matches.
            string empCd = AppGlobals.EmpCd.ToUpper().Trim();
            _isQuatafen = empCd == "QUATAFEN" || empCd == "1000";

            LoadComboData();
            SetupQuatafenFields();
            ApplyMenuPermission();   // ← Shown 대신 여기서 (toolbar 즉시 설정)
            RestoreSettings();
            SetupTabOrder();
            WireF3Handlers();
            WireFocusHighlight();
        }

        /// 사원 입력 폼 F3 되돌리기: 각 입력란에서 F3 → 이전(위) 입력란으로 포커스 + 전체 선택
        private void WireF3Handlers()
        {
            // Each pair maps a field to the one F3 should return to, following the panel from top
            // to bottom. txtSaUpNm and txtCust are not sources here because their own KeyDown
            // handlers move focus on F3, to txtAddr2 and txtSaUpNm respectively. cboDanGB points
            // back to txtCust.
            var chain = new (Control from, Control to)[]
            {
                (txtSaNm,   txtSaCd),
                (txtTelNo1, txtSaNm),
                (txtTelNo2, txtTelNo1),
                (txtJumin1, txtTelNo2),
                (txtJumin2, txtJumin1),
                (txtPass,   txtJumin2),
                (txtStYY,   txtPass),
                (txtStMM,   txtStYY),
                (txtStDD,   txtStMM),
                (txtEdYY,   txtStDD),
                (txtEdMM,   txtEdYY),
                (txtEdDD,   txtEdMM),
                (txtBYY,    txtEdDD),
                (txtBMM,    txtBYY),
                (txtBDD,    txtBMM),
                (cboBGB,    txtBDD),
                (cboBuseNm, cboBGB),
                (cboJikwiNm, cboBuseNm),
                (cboBankNm, cboJikwiNm),
                (txtBankNo, cboBankNm),
                (txtZip,    txtBankNo),
                (txtAddr1,  txtZip),
                (txtAddr2,  txtAddr1),
                (txtCarNo,  txtAddr2),
                (cboDanGB,  txtCust),
                (cboIBDanGB, cboDanGB),
            };
            // Cleared first so that a repeat call rebuilds the map instead of mixing in old
            // entries. Pairs with a null end are left out.
            _f3Back.Clear();
            foreach (var (from, to) in chain)
                if (from != null && to != null) _f3Back[from] = to;

            // The handler finds its target through F3Prev when the key is pressed, so it reflects
            // which fields are visible at that moment, not when it was wired.
            foreach (var (from, _) in chain)
            {
                from.KeyDown += (s, ev) =>
                {
                    if (ev.KeyCode != Keys.F3) return;
                    // Setting both flags stops F3 from reaching the field itself or any other
                    // handler once focus has moved.
                    ev.SuppressKeyPress = true;
                    ev.Handled = true;
                    Control prev = F3Prev(from);
                    if (prev != null)
                    {
                        prev.Focus();
                        // Only text boxes have their contents selected; a combo simply receives
                        // focus.
                        if (prev is TextBox tb) tb.SelectAll();
                    }
                };
            }
        }

        /// <summary>
        /// Follows the _f3Back chain from the given field until it reaches a control that is both
        /// Visible and Enabled. For example, from txtStYY the chain gives txtPass, txtJumin2 and
        /// txtJumin1, all hidden by SetupQuatafenFields, so the walk continues to txtTelNo2 and
        /// returns it. A field with no entry, or a chain that ends in hidden controls, yields null.
        /// The guard stops the walk after 50 steps if the map ever forms a loop.
        /// </summary>
        private Control F3Prev(Control from)
        {
            Control cur = from;
            for (int guard = 0; guard < 50 && cur != null; guard++)
            {
                if (!_f3Back.TryGetValue(cur, out Control to) || to == null)
                    return null;
                if (to.Visible && to.Enabled) return to;
                cur = to;
            }
            return null;
        }

        /// <summary>
        /// Hands the whole form to FocusHighlight.Wire, which does the highlighting.
        /// </summary>
        private void WireFocusHighlight()
        {
            FocusHighlight.Wire(this);
        }

        /// <summary>
        /// ApplyFont runs before _formShown is set, so any layout change it causes is not saved.
        /// ProSearch then fills the grid and loads its first row into the panel.
        /// </summary>
        private void frmDN0050_Shown(object sender, EventArgs e)
        {
            ApplyFont();
            _formShown = true;
            ProSearch();
        }

        /// <summary>
        /// Saves bounds, window state and column widths one last time. It then removes this form's
        /// tab when the MDI parent is a frmMain.
        /// </summary>
        private void frmDN0050_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0050");
        }

        /// <summary>
        /// Saves on every resize once the form is shown. Minimizing is ignored here, so a resize to
        /// the minimized state does not overwrite the stored state.
        /// </summary>
        private void frmDN0050_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>
        /// Each shortcut runs only if its toolbar button is both Visible and Enabled, so
        /// ApplyMenuPermission governs keys as well as clicks. F6 and F7 fall through to the base
        /// handler when not allowed. F8 to F12 and Esc are always reported as handled, so the key
        /// is consumed even when nothing runs. Save, print, Excel and delete ask for confirmation
        /// first. Esc asks before closing regardless of permissions.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                    break;
                case Keys.F7:
                    if (btnNew.Visible && btnNew.Enabled) { ProNew(); return true; }
                    break;
                case Keys.F8:
                    if (btnSave.Visible && btnSave.Enabled &&
                        MessageBox.Show("저장 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.F9:
                    if (btnPrint.Visible && btnPrint.Enabled &&
                        MessageBox.Show("출력 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProPrint();
                    return true;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled &&
                        MessageBox.Show("엑셀 변환 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ExportToExcel();
                    return true;
                case Keys.F11:
                    // Delete confirmation goes through DeleteConfirm.Show rather than
                    // MessageBox.Show, here and in btnDelete_Click.
                    if (btnDelete.Visible && btnDelete.Enabled &&
                        DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProDelete();
                    return true;
                case Keys.F12:
                    // F12 opens the printer dialog without a confirmation prompt.
                    if (btnPrintSetup.Visible && btnPrintSetup.Enabled) ShowPrinterSetup();
                    return true;
                case Keys.Escape:
                    if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // =====================================================================
        // 권한체크 (WJSYSTEM)
        // =====================================================================
        private void ApplyMenuPermission()
        {
            // Every action button starts hidden and disabled, and each path below then decides
            // which ones to show. btnClose is never touched, so closing stays available in every
            // case.
            HidePermBtn(btnSearch);
            HidePermBtn(btnNew);
            HidePermBtn(btnSave);
            HidePermBtn(btnDelete);
            HidePermBtn(btnPrint);
            HidePermBtn(btnExcel);
            HidePermBtn(btnPrintSetup);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // MENU021 holds a use_key string per permission employee and program id. TOP 1
                // takes a single row if several match.
                string useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE EMPCD  = @emp  AND   ProgID = @prog ",
                    new { emp = AppGlobals.PermEmpCd, prog = "frmDN0050" });

                // No row, or an empty key, means no restriction, and every action button is shown.
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                    ShowPermBtn(btnSave, true);   ShowPermBtn(btnDelete, true);
                    ShowPermBtn(btnPrint, true);  ShowPermBtn(btnExcel, true);
                    ShowPermBtn(btnPrintSetup, true);
                    return;
                }
                // Positions 1 to 6 of the key map to search, new, save, delete, print and Excel.
                // For example, key "110100" shows search, new and delete, and hides save, print
                // and Excel. Because print is hidden, the printer-setup button is hidden too.
                ShowPermBtn(btnSearch,     GetPermBit(useKey, 1));
                ShowPermBtn(btnNew,        GetPermBit(useKey, 2));
                ShowPermBtn(btnSave,       GetPermBit(useKey, 3));
                ShowPermBtn(btnDelete,     GetPermBit(useKey, 4));
                ShowPermBtn(btnPrint,      GetPermBit(useKey, 5));
                ShowPermBtn(btnExcel,      GetPermBit(useKey, 6));
                // The printer-setup button has no position of its own and simply follows the print
                // button.
                if (!btnPrint.Visible)
                    HidePermBtn(btnPrintSetup);
                else
                    ShowPermBtn(btnPrintSetup, true);
            }
            catch (Exception ex)
            {
                // When the permission lookup throws, search, new, save and delete are hidden,
                // while print, Excel and printer setup stay available. The error is logged.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
                ShowPermBtn(btnSave, false);   ShowPermBtn(btnDelete, false);
                ShowPermBtn(btnPrint, true);  ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                ErrorLogger.Log("frmDN0050.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Hides and disables together, because ProcessCmdKey checks both flags.
        /// </summary>
        private static void HidePermBtn(ToolStripButton btn)
        {
            btn.Visible = false;
            btn.Enabled = false;
        }

        private static void ShowPermBtn(ToolStripButton btn, bool hasPermission)
        {
            btn.Visible = hasPermission;
            btn.Enabled = hasPermission;
        }

        /// <summary>
        /// Reads position pos of the key, counting from 1. A key shorter than pos denies, and any
        /// character other than '0' grants. For example, with key "1X", position 2 is 'X', which
        /// grants, and position 3 is past the end, which denies.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos) return false;
            return useKey[pos - 1] != '0';
        }

        // =====================================================================
        // Quatafen 전용 필드 처리
        // =====================================================================
        private void SetupQuatafenFields()
        {
            // These six business, customer and price-grade controls are hidden on every run,
            // whatever _isQuatafen is. Their caption labels are hidden by the tag test below.
            var hideControls = new Control[]
            {
                txtSaUpNm, txtSaUpCd, txtCust, txtCode, cboDanGB, cboIBDanGB
            };
            foreach (var ctrl in hideControls)
                ctrl.Visible = false;

            // cboBGB, the two ID boxes and the password box are hidden as well, and txtPass also
            // leaves the tab order.
            cboBGB.Visible   = false;
            txtJumin1.Visible = false;
            txtJumin2.Visible = false;
            txtPass.Visible   = false;
            txtPass.TabStop   = false;

            // The ID boxes, the password box and the start-date boxes all share this row top,
            // because InitializeComponent_Impl places them without advancing its row counter.
            int juminRow = txtJumin1.Top;
            foreach (Control c in pnlLeft.Controls)
            {
                // Any control tagged QUATAFEN_LBL is hidden here, whether it is a label or a
                // field.
                if (c.Tag != null && c.Tag.ToString() == "QUATAFEN_LBL")
                {
                    c.Visible = false;
                    continue;
                }
                // Labels are also matched by caption. The 구분, 주민번호 and 비밀번호 captions sit at the
                // same spots as the department and start-date captions, which stay visible. Any
                // "-" label within 4 pixels of the ID row is hidden too. Since the start-date
                // boxes sit on that same row, this hides both dashes between the start date's
                // year, month and day along with the ID dash.
                if (c is Label lbl)
                {
                    string t = (lbl.Text ?? "").Trim();
                    if (t == "구분" || t == "주민번호" || t == "비밀번호")
                        lbl.Visible = false;
                    else if (t == "-" && Math.Abs(lbl.Top - juminRow) <= 4)
                        lbl.Visible = false;
                }
            }

            // Masking follows _isQuatafen: the privileged codes see the ID and password text
            // plainly, and everyone else sees '*'.
            if (_isQuatafen)
            {
                txtJumin1.PasswordChar = '\0';
                txtJumin2.PasswordChar = '\0';
                txtPass.PasswordChar   = '\0';
            }
            else
            {
                txtJumin1.PasswordChar = '*';
                txtJumin2.PasswordChar = '*';
                txtPass.PasswordChar   = '*';
            }

            // Removing before adding keeps exactly one Leave handler on each phone box, even if
            // this method runs again.
            txtTelNo1.Leave -= TelNo_Leave;
            txtTelNo1.Leave += TelNo_Leave;
            txtTelNo2.Leave -= TelNo_Leave;
            txtTelNo2.Leave += TelNo_Leave;
        }

        /// <summary>
        /// Re-formats the phone text through PhoneFormatter.Format when focus leaves the box.
        /// </summary>
        private void TelNo_Leave(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                tb.Text = PhoneFormatter.Format(tb.Text);
        }

        // =====================================================================
        // 콤보 데이터
        // =====================================================================
        private void LoadComboData()
        {
            try
            {
                // One connection serves all three queries and is disposed at the end of the try
                // block.
                using var conn = DbHelper.GetMainConnection();

                // Departments (gubun_010 'P'), positions ('J') and banks ('B') all come from WJ010
                // for the current business, each ordered by code.
                var buses = conn.Query<Wj010Row>(
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010=@saup AND gubun_010='P' ORDER BY code_010",
                    new { saup = AppGlobals.SaupCd });
                cboBuseCd.Items.Clear(); cboBuseNm.Items.Clear();
                // A blank item at index 0 of both the code and the name list keeps the two lists
                // aligned by index. With departments 01 and 02, for example, index 1 is "01" in
                // cboBuseCd and that department's name in cboBuseNm. This alignment lets
                // GetComboName, SetComboByCode and SyncComboByName translate by position.
                cboBuseCd.Items.Add("");  cboBuseNm.Items.Add("");
                foreach (var r in buses)
                {
                    cboBuseCd.Items.Add(r.code_010?.Trim() ?? "");
                    cboBuseNm.Items.Add(r.name_010?.Trim() ?? "");
                }

                var jobs = conn.Query<Wj010Row>(
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010=@saup AND gubun_010='J' ORDER BY code_010",
                    new { saup = AppGlobals.SaupCd });
                cboJikwiCd.Items.Clear(); cboJikwiNm.Items.Clear();
                cboJikwiCd.Items.Add("");  cboJikwiNm.Items.Add("");
                foreach (var r in jobs)
                {
                    cboJikwiCd.Items.Add(r.code_010?.Trim() ?? "");
                    cboJikwiNm.Items.Add(r.name_010?.Trim() ?? "");
                }

                var banks = conn.Query<Wj010Row>(
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010=@saup AND gubun_010='B' ORDER BY code_010",
                    new { saup = AppGlobals.SaupCd });
                cboBankCd.Items.Clear(); cboBankNm.Items.Clear();
                cboBankCd.Items.Add("");  cboBankNm.Items.Add("");
                foreach (var r in banks)
                {
                    cboBankCd.Items.Add(r.code_010?.Trim() ?? "");
                    cboBankNm.Items.Add(r.name_010?.Trim() ?? "");
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged. The combos keep whatever was added before it, and grid
                // cells for codes that can't be found show the raw code.
                ErrorLogger.Log("frmDN0050.LoadComboData", ex);
            }
        }

        // =====================================================================
        // 조회 / 신규 / 저장 / 삭제
        // =====================================================================
        public void ProSearch()
        {
            try
            {
                // The wait cursor is reset in finally, even when the query throws.
                Cursor = Cursors.WaitCursor;
                // If clearing the rows raises SelectionChanged, the handler finds no selected row
                // and returns without loading anything.
                dgv.Rows.Clear();
                lblStatus.Text = "";

                using var conn = DbHelper.GetMainConnection();
                // Codes whose first character is '9' are left out of the list. ProDelete and the
                // automatic numbering in ProSave exclude them the same way.
                var rows = conn.Query<Wj050Row>(
                    "SELECT sacd_050, sanm_050, telno1_050, telno2_050, " +
                    "       stymd_050, edymd_050, " +
                    "       bank_050, bankno_050, zip_050, addr1_050, addr2_050, " +
                    "       buse_050, jikwi_050 " +
                    "FROM WJ050 WHERE saup_050 = @saup " +
                    "  AND SUBSTRING(sacd_050,1,1) <> '9' " +
                    (Scope.HasSacd ? " AND sacd_050 = @me " : "") +
                    "ORDER BY sacd_050 ASC",
                    new { saup = AppGlobals.SaupCd, me = Scope.Sacd });

                int count = 0;
                foreach (var row in rows)
                {
                    // Values are added in the column order built in InitializeComponent_Impl, all
                    // twelve of them, though only code, name, both phones and address are visible.
                    // Bank, department and position codes become names through the combos that
                    // LoadComboData fills. The address joins addr1 and addr2 with a space and
                    // trims the result, so a missing addr2 leaves just addr1, and two missing
                    // parts give an empty cell.
                    int ri = dgv.Rows.Add(
                        row.sacd_050?.Trim()   ?? "",
                        row.sanm_050?.Trim()   ?? "",
                        row.telno1_050?.Trim() ?? "",
                        row.telno2_050?.Trim() ?? "",
                        FormatYmd(row.stymd_050),
                        FormatYmd(row.edymd_050),
                        GetComboName(cboBankCd, cboBankNm, row.bank_050?.Trim()  ?? ""),
                        row.bankno_050?.Trim() ?? "",
                        row.zip_050?.Trim()    ?? "",
                        (row.addr1_050?.Trim() + " " + row.addr2_050?.Trim()).Trim(),
                        GetComboName(cboBuseCd, cboBuseNm, row.buse_050?.Trim()  ?? ""),
                        GetComboName(cboJikwiCd, cboJikwiNm, row.jikwi_050?.Trim() ?? ""));
                    // The trimmed code is kept in the row's Tag. dgv_SelectionChanged and
                    // txtSaCd_KeyDown read it from there rather than from the cell text.
                    dgv.Rows[ri].Tag = row.sacd_050?.Trim() ?? "";
                    count++;
                }
                // Shows the row count with thousands separators, so 1234 rows display as
                // "DataCount : 1,234".
                lblStatus.Text = $"DataCount : {count:#,##0}";

                // The first row is selected and its full record loaded directly, so the panel
                // matches the grid after every search.
                if (dgv.Rows.Count > 0)
                {
                    dgv.ClearSelection();
                    dgv.Rows[0].Selected = true;
                    dgv.CurrentCell = dgv.Rows[0].Cells[0];
                    ProSearchOne(dgv.Rows[0].Tag?.ToString());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0050.ProSearch", ex);
                // Errors are logged and shown, and the grid stays cleared.
                MessageBox.Show("조회 오류: " + ex.Message, "사용자등록",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Loads one WJ050 row by business and code into the panel. Because it uses SELECT *, every
        /// mapped property of Wj050Row is filled, unlike ProSearch's shorter column list. A blank
        /// code does nothing, and a code with no row clears the form through ProNew. Any exception
        /// is only logged, which can leave the panel partly filled.
        /// </summary>
        public void ProSearchOne(string sacd)
        {
            if (string.IsNullOrWhiteSpace(sacd)) return;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                var row = conn.QueryFirstOrDefault<Wj050Row>(
                    "SELECT * FROM WJ050 WHERE saup_050 = @saup AND sacd_050 = @sacd",
                    new { saup = AppGlobals.SaupCd, sacd = sacd.Trim() });

                if (row == null) { ProNew(); return; }

                txtSaCd.Text    = row.sacd_050?.Trim();
                txtSaNm.Text    = row.sanm_050?.Trim();
                txtTelNo1.Text  = row.telno1_050?.Trim();
                txtTelNo2.Text  = row.telno2_050?.Trim();

                string jumin = row.juminno_050?.Trim() ?? "";
                // The stored ID number is split into a first part of 6 characters and a second of
                // up to 7. For example, 13 characters give 6 and 7; "123456789" gives "123456" and
                // "789"; and 4 characters all go to the first box, leaving the second empty.
                txtJumin1.Text = jumin.Length >= 6  ? jumin.Substring(0, 6) : jumin;
                txtJumin2.Text = jumin.Length >= 13 ? jumin.Substring(6, 7) : (jumin.Length > 6 ? jumin.Substring(6) : "");
                // The stored password is only displayed here; ProSave's UPDATE never writes
                // pass_050 back.
                txtPass.Text   = row.pass_050?.Trim();

                // Dates stored as yyyyMMdd are split into year, month and day boxes. Values
                // shorter than 8 characters clear the boxes, including the "0000" that ProSave
                // writes for an empty date.
                SplitYmd(row.stymd_050, txtStYY, txtStMM, txtStDD);
                SplitYmd(row.edymd_050, txtEdYY, txtEdMM, txtEdDD);
                SplitYmd(row.bymd_050,  txtBYY,  txtBMM,  txtBDD);
                cboBGB.Text = row.gubun_050?.Trim();

                // Code columns are mapped back to their combo pair, so the visible name combo
                // shows the matching entry.
                SetComboByCode(cboBankCd, cboBankNm, row.bank_050?.Trim()  ?? "");
                txtBankNo.Text  = row.bankno_050?.Trim();
                txtZip.Text     = row.zip_050?.Trim();
                txtAddr1.Text   = row.addr1_050?.Trim();
                txtAddr2.Text   = row.addr2_050?.Trim();
                txtCarNo.Text   = row.carno_050?.Trim();

                SetComboByCode(cboBuseCd, cboBuseNm, row.buse_050?.Trim()  ?? "");
                SetComboByCode(cboJikwiCd, cboJikwiNm, row.jikwi_050?.Trim() ?? "");

                // 등록/수정 권한 (scope_050): 0=전체권한, 1=직영사원, 2=프렌차이즈
                decimal sv = row.scope_050 ?? 0;
                // Stored scope values other than 1 or 2, including null, select index 0.
                cboScope.SelectedIndex = sv == 1 ? 1 : sv == 2 ? 2 : 0;

                // The business, customer and price-grade fields are loaded only for _isQuatafen
                // users. Their names are looked up on the same open connection through GetSaupName
                // and GetCustName.
                if (_isQuatafen)
                {
                    txtSaUpCd.Text = row.saupcd_050?.Trim();
                    txtSaUpNm.Text = GetSaupName(conn, row.saupcd_050?.Trim());
                    txtCust.Text   = GetCustName(conn, row.cust_050?.Trim());
                    txtCode.Text   = row.cust_050?.Trim();
                    cboDanGB.Text  = row.slgb_050?.Trim();
                    cboIBDanGB.Text = row.ibgb_050?.Trim();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0050.ProSearchOne", ex); }
        }

        /// <summary>
        /// Empties every input, hidden ones included, sets the scope combo to index 0 and puts the
        /// cursor in the code box. A save that follows with the code still empty gets an
        /// automatically numbered code.
        /// </summary>
        public void ProNew()
        {
            txtSaCd.Text    = "";
            txtSaNm.Text    = "";
            txtTelNo1.Text  = "";
            txtTelNo2.Text  = "";
            txtJumin1.Text  = "";
            txtJumin2.Text  = "";
            txtPass.Text    = "";
            txtStYY.Text    = "";
            txtStMM.Text    = "";
            txtStDD.Text    = "";
            txtEdYY.Text    = "";
            txtEdMM.Text    = "";
            txtEdDD.Text    = "";
            txtBYY.Text     = "";
            txtBMM.Text     = "";
            txtBDD.Text     = "";
            cboBGB.Text     = "";
            cboBuseCd.Text  = "";
            cboBuseNm.Text  = "";
            cboJikwiCd.Text = "";
            cboJikwiNm.Text = "";
            cboScope.SelectedIndex = 0;
            cboBankCd.Text  = "";
            cboBankNm.Text  = "";
            txtBankNo.Text  = "";
            txtZip.Text     = "";
            txtAddr1.Text   = "";
            txtAddr2.Text   = "";
            txtCarNo.Text   = "";
            txtSaUpNm.Text  = "";
            txtSaUpCd.Text  = "";
            txtCust.Text    = "";
            txtCode.Text    = "";
            cboDanGB.Text   = "";
            cboIBDanGB.Text = "";
            txtSaCd.Focus();
        }

        public void ProSave()
        {
            // 코드가 비어 있으면 다음 코드 자동 채번
            string sacd = txtSaCd.Text.Trim();
            // With an empty code, the next number comes from the highest existing code outside the
            // '9' range. For example, if MAX is "0041", then 41 + 1 gives "0042", which is also
            // written back to the code box. MAX compares text, so codes sort numerically only
            // while they all have the same width. A non-numeric maximum parses as 0 and yields
            // "0001".
            if (string.IsNullOrWhiteSpace(sacd))
            {
                try
                {
                    using var connAuto = DbHelper.GetMainConnection();
                    string maxCd = connAuto.QueryFirstOrDefault<string>(
                        "SELECT ISNULL(MAX(sacd_050),'0000') FROM WJ050 WHERE saup_050=@saup " +
                        "  AND SUBSTRING(sacd_050,1,1) <> '9'",
                        new { saup = AppGlobals.SaupCd });
                    int next = 0;
                    int.TryParse(maxCd, out next);
                    next = next + 1;
                    sacd = next.ToString("0000");
                    txtSaCd.Text = sacd;
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("frmDN0050.ProSave.AutoNo", ex);
                    // If numbering fails, the user is asked to type a code and the save stops.
                    MessageBox.Show("사원코드를 입력하세요.", "저장",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtSaCd.Focus();
                    return;
                }
            }

            int sacdVal = 0;
            // The code must parse as an integer, so "A01" is refused. ProSave does not pad the
            // code, so a typed "12" is stored as "12" unless pressing Enter in the code box has
            // already padded it to "0012".
            if (!int.TryParse(sacd.ToString(),out sacdVal))
            {
                MessageBox.Show("코드는 숫자만 사용하세요.","저장",
                    MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    txtSaCd.Focus(); return;
            }

            // Each date is the year as typed plus month and day padded to two digits, so "2024",
            // "3" and "5" give "20240305". Empty boxes still produce "0000", which SplitYmd and
            // FormatYmd read back as empty because it is shorter than 8 characters.
            string stymd = txtStYY.Text.Trim() +
                txtStMM.Text.Trim().PadLeft(2,'0') +
                txtStDD.Text.Trim().PadLeft(2,'0');
            string edymd = txtEdYY.Text.Trim() +
                txtEdMM.Text.Trim().PadLeft(2,'0') +
                txtEdDD.Text.Trim().PadLeft(2,'0');
            string bymd  = txtBYY.Text.Trim() +
                txtBMM.Text.Trim().PadLeft(2,'0') +
                txtBDD.Text.Trim().PadLeft(2,'0');
            // The two ID parts are joined without a separator, matching the split in ProSearchOne.
            string juminno = txtJumin1.Text.Trim() + txtJumin2.Text.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                using var conn = DbHelper.GetMainConnection();

                // One parameter object serves both the UPDATE and the INSERT. pass_050 is the code
                // itself, so a new row starts with its code as password. slgb_050 is upper-cased.
                var p = new
                {
                    saup_050   = AppGlobals.SaupCd,
                    sacd_050   = sacd,
                    sanm_050   = txtSaNm.Text.Trim(),
                    telno1_050 = txtTelNo1.Text.Trim(),
                    telno2_050 = txtTelNo2.Text.Trim(),
                    zip_050    = txtZip.Text.Trim(),
                    addr1_050  = txtAddr1.Text.Trim(),
                    addr2_050  = txtAddr2.Text.Trim(),
                    carno_050  = txtCarNo.Text.Trim(),
                    stymd_050  = stymd,
                    edymd_050  = edymd,
                    juminno_050= juminno,
                    bymd_050   = bymd,
                    gubun_050  = cboBGB.Text.Trim(),
                    bank_050   = cboBankCd.Text.Trim(),
                    bankno_050 = txtBankNo.Text.Trim(),
                    pass_050   = sacd,
                    buse_050   = cboBuseCd.Text.Trim(),
                    jikwi_050  = cboJikwiCd.Text.Trim(),
                    saupcd_050 = txtSaUpCd.Text.Trim(),
                    cust_050   = txtCode.Text.Trim(),
                    slgb_050   = cboDanGB.Text.Trim().ToUpper(),
                    ibgb_050   = cboIBDanGB.Text.Trim(),
                    scope_050  = ScopeValue,
                    sys_user   = AppGlobals.EmpCd
                };

                // Whether to update or insert is decided by a count on business and code.
                bool exists = conn.QueryFirstOrDefault<int>(
                    "SELECT COUNT(1) FROM WJ050 WHERE saup_050=@saup AND sacd_050=@sacd",
                    new { saup = AppGlobals.SaupCd, sacd }) > 0;

                if (exists)
                {
                    // 타인 사원정보 수정 차단 (자기 코드거나 관리자 1000/QUATAFEN 만 허용)
                    string empCd0 = AppGlobals.EmpCd.Trim().ToUpper();
                    // An existing record may be changed only by the employee whose own code it is,
                    // or by the two privileged codes. The own-code test compares against the raw
                    // trimmed login code, so case matters there. A code that doesn't exist yet is
                    // not checked at this point.
                    if ((sacd ?? "") != (AppGlobals.EmpCd.Trim() ?? "")
                        && empCd0 != "1000" && empCd0 != "QUATAFEN")
                    {
                        MessageBox.Show("자료 수정 할 권한이 없습니다.", "경고",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // scope_050 is written only when that column exists. The update leaves
                    // pass_050 untouched and writes the four business, customer and price-grade
                    // columns only for _isQuatafen users. It stamps sys_update with the server
                    // time in SQL Server style 20 (yyyy-mm-dd hh:mi:ss) and puts the current user
                    // into sys_delete.
                    string scopeSql = HasScopeCol ? " scope_050=@scope_050," : "";
                    conn.Execute(
                        "UPDATE WJ050 SET " + scopeSql + " sanm_050=@sanm_050, telno1_050=@telno1_050, telno2_050=@telno2_050, " +
                        "zip_050=@zip_050, addr1_050=@addr1_050, addr2_050=@addr2_050, carno_050=@carno_050, " +
                        "stymd_050=@stymd_050, edymd_050=@edymd_050, juminno_050=@juminno_050, bymd_050=@bymd_050, " +
                        "gubun_050=@gubun_050, bank_050=@bank_050, bankno_050=@bankno_050, " +
                        "buse_050=@buse_050, jikwi_050=@jikwi_050, " +
                        (_isQuatafen ? "saupcd_050=@saupcd_050, cust_050=@cust_050, slgb_050=@slgb_050, ibgb_050=@ibgb_050, " : "") +
                        "sys_delete=@sys_user, sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                        "WHERE saup_050=@saup_050 AND sacd_050=@sacd_050", p);
                }
                else
                {
                    // The insert writes every column, hidden ones included, and stamps sys_insert,
                    // sys_update and sys_delete with the same server time.
                    string scopeCol = HasScopeCol ? "scope_050," : "";
                    string scopeVal = HasScopeCol ? "@scope_050," : "";
                    conn.Execute(
                        "INSERT INTO WJ050 (" + scopeCol + "saup_050,sacd_050,sanm_050,telno1_050,telno2_050, " +
                        "zip_050,addr1_050,addr2_050,carno_050, " +
                        "stymd_050,edymd_050,juminno_050,bymd_050, " +
                        "gubun_050,bank_050,bankno_050,pass_050, " +
                        "buse_050,jikwi_050,saupcd_050,cust_050, " +
                        "slgb_050,ibgb_050, " +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (" + scopeVal + "@saup_050,@sacd_050,@sanm_050,@telno1_050,@telno2_050, " +
                        "@zip_050,@addr1_050,@addr2_050,@carno_050, " +
                        "@stymd_050,@edymd_050,@juminno_050,@bymd_050, " +
                        "@gubun_050,@bank_050,@bankno_050,@pass_050, " +
                        "@buse_050,@jikwi_050,@saupcd_050,@cust_050, " +
                        "@slgb_050,@ibgb_050, " +
                        "@sys_user, convert(varchar(50),cast(getdate() as datetime),20), " +
                        "convert(varchar(50),cast(getdate() as datetime),20), " +
                        "convert(varchar(50),cast(getdate() as datetime),20))", p);
                }

                // SEP010 저장
                int upd10 = conn.Execute(
                    "UPDATE SEP010 SET " +
                    "  empnm=@nm, empsnm=@nm " +
                    "WHERE saupgb=@saup AND empcd=@cd",
                    new { nm = txtSaNm.Text.Trim(), saup = AppGlobals.SaupCd, cd = sacd });
                // When no SEP010 row matched, one is inserted with the name in both name columns
                // and the code as its password.
                if (upd10 <= 0)
                    conn.Execute(
                        "INSERT INTO SEP010 (saupgb,empcd,empnm,empsnm,password) " +
                        "VALUES (@saup,@cd,@nm,@nm,@pw)",
                        new { saup = AppGlobals.SaupCd, cd = sacd,
                              nm = txtSaNm.Text.Trim(), pw = sacd });

                // SEP020 저장 (없으면 기본값 0으로 INSERT)
                int upd20 = conn.Execute(
                    "UPDATE SEP020 SET " +
                    "  sys_delete=@user,  " +
                    "  sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                    "WHERE saup_020=@saup AND sacd_020=@cd",
                    new { user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd, cd = sacd });
                // Likewise, a missing SEP020 row is created with its five flag columns set to 0.
                // An existing row only gets new user and time stamps.
                if (upd20 <= 0)
                    conn.Execute(
                        "INSERT INTO SEP020 (saup_020,sacd_020,magam_020,junsave_020,junprt_020,outsave_020,outprt_020, " +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@saup,@cd,0,0,0,0,0,@user, " +
                        "convert(varchar(50),cast(getdate() as datetime),20), " +
                        "convert(varchar(50),cast(getdate() as datetime),20), " +
                        "convert(varchar(50),cast(getdate() as datetime),20))",
                        new { saup = AppGlobals.SaupCd, cd = sacd, user = AppGlobals.EmpCd });

                // The grid keeps its current rows here; running a search reloads them.
                MessageBox.Show("저장 되었습니다.", "저장",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0050.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "사용자등록",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Deleting needs a code in the box and a login with one of the two privileged codes.
        /// Everyone else is refused before any query runs.
        /// </summary>
        public void ProDelete()
        {
            string sacd = txtSaCd.Text.Trim();
            if (string.IsNullOrWhiteSpace(sacd))
            {
                MessageBox.Show("삭제할 사원을 먼저 선택하세요.", "삭제",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string empCd = AppGlobals.EmpCd.Trim().ToUpper();
            if (empCd != "1000" && empCd != "QUATAFEN")
            {
                MessageBox.Show("자료 삭제 할 권한이 없습니다.", "경고",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Rows whose code starts with '9' are never deleted. The SEP010 row is removed
                // only when a WJ050 row was actually deleted.
                int result = conn.Execute(
                    "DELETE FROM WJ050 WHERE saup_050 = @saup AND sacd_050 = @sacd " +
                    "  AND SUBSTRING(sacd_050,1,1) <> '9'",
                    new { saup = AppGlobals.SaupCd, sacd });
                if (result >= 1)
                    conn.Execute(
                        "DELETE FROM SEP010 WHERE saupgb = @saup AND empcd = @cd",
                        new { saup = AppGlobals.SaupCd, cd = sacd });
                if (result >= 1)
                {
                    MessageBox.Show($"{sacd} 코드 사원 정보가 삭제 되었습니다.", "삭제",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // After a successful delete the panel is cleared and the grid reloaded, which
                    // then loads the first remaining row.
                    ProNew();
                    ProSearch();
                }
                else
                {
                    // Zero affected rows ends in this message, as happens for a code already
                    // removed or one starting with '9'.
                    MessageBox.Show($"{sacd} 코드 사원 정보가 삭제 중 오류가 발생했습니다." +
                        Environment.NewLine + Environment.NewLine +
                        "조회 후 다시 삭제 바랍니다.", "삭제",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0050.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "사용자등록",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // =====================================================================
        // Grid 이벤트
        // =====================================================================
        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            // With MultiSelect off there is at most one selected row, and its Tag code drives
            // ProSearchOne.
            if (dgv.SelectedRows.Count == 0) return;
            string sacd = dgv.SelectedRows[0].Tag?.ToString();
            if (!string.IsNullOrWhiteSpace(sacd)) ProSearchOne(sacd);
        }

        private void dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // After Shown, column widths are saved on every change, together with the window
            // bounds.
            if (!_formShown) return;
            SaveAllSettings();
        }

        /// <summary>
        /// Choosing a name moves the hidden code combo to the same index. ProSave reads the code
        /// combo, not the name combo.
        /// </summary>
        private void cboBuseNm_SelectedIndexChanged(object sender, EventArgs e) { SyncComboByName(cboBuseNm, cboBuseCd); }
        private void cboJikwiNm_SelectedIndexChanged(object sender, EventArgs e) { SyncComboByName(cboJikwiNm, cboJikwiCd); }
        private void cboBankNm_SelectedIndexChanged(object sender, EventArgs e) { SyncComboByName(cboBankNm, cboBankCd); }

        /// <summary>
        /// Handles Enter in the code box. A blank code jumps to the name box. A numeric code is
        /// left-padded to four digits, so "7" becomes "0007" and "12345" stays as it is; the code
        /// is then looked up. A found code loads the record and selects its grid row if the row is
        /// present. An unknown code clears every other field but keeps the code for a new entry.
        /// Either way, focus moves to the name box.
        /// </summary>
        private void txtSaCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            string sacd = txtSaCd.Text.Trim();
            if (string.IsNullOrWhiteSpace(sacd))
            {
                txtSaNm.Focus();
                return;
            }
            int sacdVal = 0;
            if (int.TryParse(sacd,out sacdVal))
                {
                    sacd = sacd.PadLeft(4,'0');
                    txtSaCd.Text = sacd;
                }

            try
            {
                Cursor = Cursors.WaitCursor;
                using var conn = DbHelper.GetMainConnection();
                bool exists = conn.QueryFirstOrDefault<int>(
                    "SELECT COUNT(1) FROM WJ050 WHERE saup_050 = @saup AND sacd_050 = @sacd",
                    new { saup = AppGlobals.SaupCd, sacd }) > 0;

                if (exists)
                {
                    ProSearchOne(sacd);
                    // Selecting the matching row also raises SelectionChanged, which loads the
                    // same record again through ProSearchOne.
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if ((row.Tag?.ToString() ?? "") == sacd)
                        {
                            dgv.ClearSelection();
                            row.Selected = true;
                            dgv.CurrentCell = row.Cells[0];
                            break;
                        }
                    }
                    txtSaNm.Focus();
                }
                else
                {
                    ClearInputFieldsExceptSaCd();
                    txtSaNm.Focus();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the cursor is restored in finally.
                ErrorLogger.Log("frmDN0050.txtSaCd_KeyDown", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>코드 존재 여부 체크 후 입력 폼만 비우기 (코드 필드는 유지)</summary>
        private void ClearInputFieldsExceptSaCd()
        {
            // Same clearing as ProNew, but without touching the code box or moving focus.
            txtSaNm.Text      = "";
            txtTelNo1.Text   = "";
            txtTelNo2.Text   = "";
            txtJumin1.Text   = "";
            txtJumin2.Text   = "";
            txtPass.Text     = "";
            txtStYY.Text     = "";
            txtStMM.Text     = "";
            txtStDD.Text     = "";
            txtEdYY.Text     = "";
            txtEdMM.Text     = "";
            txtEdDD.Text     = "";
            txtBYY.Text      = "";
            txtBMM.Text      = "";
            txtBDD.Text      = "";
            cboBGB.Text      = "";
            cboBuseCd.Text   = "";
            cboBuseNm.Text   = "";
            cboJikwiCd.Text  = "";
            cboJikwiNm.Text  = "";
            cboScope.SelectedIndex = 0;
            cboBankCd.Text   = "";
            cboBankNm.Text   = "";
            txtBankNo.Text   = "";
            txtZip.Text      = "";
            txtAddr1.Text    = "";
            txtAddr2.Text    = "";
            txtCarNo.Text    = "";
            txtSaUpNm.Text   = "";
            txtSaUpCd.Text   = "";
            txtCust.Text     = "";
            txtCode.Text     = "";
            cboDanGB.Text    = "";
            cboIBDanGB.Text  = "";
        }

        /// <summary>
        /// F3 sends focus back to txtAddr2, because this box is not in the _f3Back map. Enter
        /// searches WJ000 with a contains match: an all-digit hint is matched against code_000 and
        /// any other hint against sangho_000, so "12" finds codes such as "0120". With several
        /// matches, TOP 1 takes the first row the server returns. No match, or an empty hint,
        /// clears both the name and the code box.
        /// </summary>
        private void txtSaUpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; txtAddr2.Focus(); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            string hint = txtSaUpNm.Text.Trim();
            if (string.IsNullOrWhiteSpace(hint))
            {
                txtSaUpCd.Text = "";
                txtSaUpNm.Text = "";
                return;
            }

            try
            {
                using var conn = DbHelper.GetMainConnection();
                string sql = "SELECT TOP 1 code_000, sangho_000 FROM WJ000 WHERE ";
                object prm;
                if (int.TryParse(hint, out _))
                {
                    sql += "code_000 LIKE @kw";
                    prm = new { kw = "%" + hint + "%" };
                }
                else
                {
                    sql += "sangho_000 LIKE @kw";
                    prm = new { kw = "%" + hint + "%" };
                }

                var r = conn.QueryFirstOrDefault<SaupSearchRow>(sql, prm);
                if (r != null && !string.IsNullOrWhiteSpace(r.code_000))
                {
                    txtSaUpCd.Text = r.code_000.Trim();
                    txtSaUpNm.Text = r.sangho_000.Trim();
                }
                else
                {
                    txtSaUpCd.Text = "";
                    txtSaUpNm.Text = "";
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0050.txtSaUpNm_KeyDown", ex); }
        }

        /// <summary>
        /// Enter and F1 both start the customer search, and F3 returns focus to the business name
        /// box.
        /// </summary>
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
                case Keys.F3:
                    e.SuppressKeyPress = true;
                    txtSaUpNm.Focus();
                    break;
            }
        }

        /// <summary>
        /// Any edit of the customer text clears the stored code, so a code is kept only when it is
        /// set after the text, as DoCustSearch does.
        /// </summary>
        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            txtCode.Text = "";
        }

        private void DoCustSearch()
        {
            string kw = (txtCust.Text ?? "").Trim();
            // An empty keyword just returns focus to the box.
            if (kw.Length == 0) { txtCust.Focus(); return; }

            Cursor = Cursors.WaitCursor;
            try
            {
                // A count query runs first, so the search dialog does not open for a keyword with
                // no match.
                if (!CustExistsCheck(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCust.SelectAll();
                    return;
                }

                var result = CustSearchHelper.Search(kw, "매출처", "", this);
                // A null result returns here and leaves both fields as they were.
                if (result == null) return;

                // The text must be assigned before the code, because setting txtCust.Text raises
                // txtCust_TextChanged, which empties txtCode.
                txtCust.Text = result.Sangho;
                txtCode.Text = result.CustCd;

                // A result without a code keeps the chosen text and warns that the customer is not
                // registered.
                if (string.IsNullOrWhiteSpace(result.CustCd))
                    MessageBox.Show("등록된 거래처가 아닙니다.",
                        "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);

                txtCust.Focus();
                txtCust.SelectAll();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0050.DoCustSearch", ex);
                MessageBox.Show("거래처 검색 오류: " + ex.Message,
                    "거래처검색", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Counts customers of the current business whose code equals the keyword or whose name
        /// contains it, limited to the types 매출처 and 매출입. A blank keyword gives false. A query
        /// error is logged and gives true, so DoCustSearch still opens the search.
        /// </summary>
        private bool CustExistsCheck(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                int cnt = conn.ExecuteScalar<int>(
                    "SELECT COUNT(*) FROM WJ030 " +
                    " WHERE saup_030 = @S " +
                    "   AND (custcd_030 = @K OR sangho_030 LIKE @KL) " +
                    "   AND (custgb_030 = '매출처' OR custgb_030 = '매출입')",
                    new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                return cnt > 0;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0050.CustExistsCheck", ex);
                return true;
            }
        }

        // 버튼
        private void btnSearch_Click(object sender, EventArgs e)     { ProSearch(); }
        private void btnNew_Click(object sender, EventArgs e)        { ProNew(); }
        /// <summary>
        /// Asks the same confirmation as F8 does in ProcessCmdKey, so the two paths must be changed
        /// together.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProDelete();
        }
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("출력 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProPrint();
        }
        private void btnPrintSetup_Click(object sender, EventArgs e) { ShowPrinterSetup(); }
        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ExportToExcel();
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                Close();
        }

        // =====================================================================
        // 인쇄
        // =====================================================================
        public void ProPrint()
        {
            // Printing needs at least one grid row; the layout and output are handled by
            // GridReportHelper.PrintGrid.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("출력할 사원 자료가 없습니다.", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            GridReportHelper.PrintGrid(
                owner: this,
                dgv: dgv,
                title: "사원현황"
            );
        }

        /// <summary>
        /// Adds a non-sortable text column to the given grid, with the given header and width and a
        /// minimum width of 20.
        /// </summary>
        private static void AddPrintCol(DataGridView g, string hdr, int w)
        {
            g.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = hdr, Width = w, MinimumWidth = 20,
                SortMode = DataGridViewColumnSortMode.NotSortable
            });
        }

        /// <summary>
        /// Draws one page of the grid: the date and the printing employee's name, the title, a
        /// header band and as many rows as fit. It resumes from _printRowIdx and asks for another
        /// page while rows remain. Brushes, pens and the title font are created for each page and
        /// disposed at the end, while _printFont and _printHdrFont are shared fields that stay
        /// alive.
        /// </summary>
        private void PrintDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            var  g = e.Graphics;
            g.SmoothingMode     = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // All positions come from the page's margin bounds, in the page graphics' units.
            var mb = e.MarginBounds;
            int curX = mb.Left,  curY = mb.Top;
            int availW = mb.Width, pageBottom = mb.Bottom;

            var visible = new List<int>();
            // Columns are taken in index order rather than display order, and only the visible
            // ones. With no visible column, no page is drawn.
            for (int i = 0; i < dgv.Columns.Count; i++)
                if (dgv.Columns[i].Visible) visible.Add(i);
            if (visible.Count == 0) { e.HasMorePages = false; return; }

            int[] wOrig = new int[visible.Count];
            long totalW = 0;
            for (int i = 0; i < visible.Count; i++)
            {
                var col = dgv.Columns[visible[i]];
                // A zero width falls back to the column's minimum width, and a value that is still
                // not positive falls back to 60.
                int w   = col.Width > 0 ? col.Width : col.MinimumWidth;
                if (w <= 0) w = 60;
                wOrig[i] = w; totalW += w;
            }

            int[] scaW = new int[visible.Count];
            int[] edges = new int[visible.Count + 1];
            edges[0] = curX;
            int actualSum = 0;
            for (int i = 0; i < visible.Count; i++)
            {
                // Widths are scaled to fill the printable width, and the last column takes the
                // rounding remainder so the edges end exactly at the margin. For example, widths
                // 60, 100, 110, 110 and 200 (total 580) on 700 units become 72, 121, 133 and 133,
                // and the last column gets 700 - 459 = 241.
                int w = (int)Math.Round(availW * ((double)wOrig[i] / totalW));
                if (i == visible.Count - 1) w = availW - actualSum;
                scaW[i] = w; actualSum += w; edges[i+1] = edges[i] + w;
            }

            var fTitle  = new Font("굴림", 16, FontStyle.Bold);
            var fDate   = _printFont;
            var fHeader = _printHdrFont;
            var fRow    = _printFont;
            var penBorder = new Pen(Color.FromArgb(120,120,120), 0.7f);
            var penHdr  = new Pen(Color.FromArgb(51,68,100), 1.2f);
            var brushDark  = new SolidBrush(Color.Black);
            var brushGray  = new SolidBrush(Color.FromArgb(90,90,90));
            var brushHdr   = new SolidBrush(Color.FromArgb(51,68,100));
            var brushHdrFg = new SolidBrush(Color.White);
            var brushAlt   = new SolidBrush(Color.FromArgb(245,247,253));
            var sfCenter = new StringFormat { Alignment=StringAlignment.Center,  LineAlignment=StringAlignment.Center, Trimming=StringTrimming.EllipsisCharacter, FormatFlags=StringFormatFlags.NoWrap };
            var sfLeft   = new StringFormat { Alignment=StringAlignment.Near,    LineAlignment=StringAlignment.Center, Trimming=StringTrimming.EllipsisCharacter, FormatFlags=StringFormatFlags.NoWrap };

            // Row and header heights are fixed in page units rather than taken from the grid.
            int rowH = 26, hdrH = 30;
            int dataY = curY;
            string dateStr = $"출력일: {DateTime.Now:yyyy-MM-dd}";
            string corpStr = "출력사원: " + AppGlobals.SaNm;
            // The date is drawn left-aligned and the printing employee's name right-aligned, both
            // in the same 16-unit strip.
            g.DrawString(dateStr, fDate, brushGray, new RectangleF(curX, dataY, availW, 16), sfLeft);
            g.DrawString(corpStr, fDate, brushGray, new RectangleF(curX, dataY, availW, 16),
                new StringFormat { Alignment=StringAlignment.Far, LineAlignment=StringAlignment.Center });
            dataY += 20;
            string title = "사원현황";
            var tsz = g.MeasureString(title, fTitle);
            g.DrawString(title, fTitle, brushDark, new RectangleF(curX, dataY, availW, tsz.Height), sfCenter);
            // The table starts 10 units below the measured title height.
            dataY += (int)Math.Round(tsz.Height) + 10;

            int tableTop = dataY;
            g.FillRectangle(brushHdr, curX, tableTop, availW, hdrH);
            for (int i = 0; i < visible.Count; i++)
            {
                var hdrRect = new RectangleF(edges[i]+2, tableTop, scaW[i]-4, hdrH);
                g.DrawString(dgv.Columns[visible[i]].HeaderText, fHeader, brushHdrFg, hdrRect, sfCenter);
            }
            dataY += hdrH;

            int tableDataTop = dataY;
            int rowsOnPage   = 0;
            // A row is drawn only if it ends at least 24 units above the bottom margin, which
            // leaves room for the page number. For example, with the bottom margin at 1000, a row
            // may start at 950 (ending at 976) but not at 951.
            while (_printRowIdx < dgv.Rows.Count && dataY + rowH <= pageBottom - 24)
            {
                var row  = dgv.Rows[_printRowIdx];
                for (int ci = 0; ci < visible.Count; ci++)
                {
                    int  colIdx = visible[ci];
                    string cell = row.Cells[colIdx].Value?.ToString() ?? "";
                    var align = dgv.Columns[colIdx].DefaultCellStyle.Alignment;
                    // A cell keeps its column's alignment only for the three centered settings;
                    // every other alignment prints left-aligned.
                    var sf = (align == DataGridViewContentAlignment.MiddleCenter ||
                              align == DataGridViewContentAlignment.TopCenter    ||
                              align == DataGridViewContentAlignment.BottomCenter) ? sfCenter : sfLeft;
                    var rect = new RectangleF(edges[ci]+4, dataY, scaW[ci]-8, rowH);
                    g.DrawString(cell, fRow, brushDark, rect, sf);
                }
                dataY += rowH; _printRowIdx++; rowsOnPage++;
            }

            int tableDataBot = dataY;
            // Vertical lines run from the top of the header band down to the last printed row.
            // Horizontal lines mark each row boundary from the first data row downward.
            for (int i = 0; i <= visible.Count; i++)
                g.DrawLine(penBorder, edges[i], tableTop, edges[i], tableDataBot);
            for (int hy = tableDataTop; hy <= tableDataBot; hy += rowH)
            {
                if (hy > tableDataBot) break;
                g.DrawLine(penBorder, curX, hy, edges[visible.Count], hy);
            }
            g.DrawLine(penBorder, curX, tableDataBot, edges[visible.Count], tableDataBot);
            // A heavier frame in the header colour surrounds the header and rows, with a second
            // heavy line under the header.
            g.DrawRectangle(penHdr, curX, tableTop, edges[visible.Count]-curX, tableDataBot-tableTop);
            g.DrawLine(penHdr, curX, tableDataTop, edges[visible.Count], tableDataTop);

            _printPageNo++;
            g.DrawString($"- {_printPageNo} -", fDate, brushGray,
                new RectangleF(curX, pageBottom-20, availW, 16), sfCenter);

            // Another page is requested while rows remain. After the last page the counter returns
            // to 0 for the next print job.
            e.HasMorePages = _printRowIdx < dgv.Rows.Count;
            if (!e.HasMorePages) _printPageNo = 0;

            fTitle.Dispose(); penBorder.Dispose(); penHdr.Dispose();
            brushDark.Dispose(); brushGray.Dispose(); brushHdr.Dispose(); brushHdrFg.Dispose(); brushAlt.Dispose();
        }

        /// <summary>
        /// Opens the printer dialog on _printDoc with the printer saved for this form preselected.
        /// A saved name that the system rejects is ignored, and the dialog keeps its default. On OK
        /// the choice is stored per form through AppGlobals.SavePrinterName and then read back for
        /// the confirmation message.
        /// </summary>
        public void ShowPrinterSetup()
        {
            using var dlg = new PrintDialog
            {
                Document         = _printDoc,
                AllowSomePages   = false,
                AllowSelection   = false,
                UseEXDialog      = true
            };
            string printerKey = AppGlobals.PrinterFor(this);
            if (!string.IsNullOrEmpty(printerKey))
            {
                try { dlg.PrinterSettings.PrinterName = printerKey; }
                catch { }
            }
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                AppGlobals.SavePrinterName(dlg.PrinterSettings.PrinterName, this);
                MessageBox.Show(
                    "프린터가 설정되었습니다." + Environment.NewLine +
                    "선택 프린터 : " + AppGlobals.PrinterFor(this),
                    "프린터", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Writes the visible grid columns to a new .xlsx file: the title merged across row 2,
        /// headers in row 4 and data from row 5 on. Nothing happens when the grid has no rows or
        /// the save dialog is cancelled. The default file sits in an excel folder under the
        /// application directory and is named with the current date and time.
        /// </summary>
        private void ExportToExcel()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string excelFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            // The folder is created when missing, so the dialog can open in it.
            if (!Directory.Exists(excelFolder)) Directory.CreateDirectory(excelFolder);

            using var sfd = new SaveFileDialog
            {
                Filter       = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName     = $"사원현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = excelFolder,
                Title        = "엑셀 저장"
            };
            if (sfd.ShowDialog() != DialogResult.OK) return;

            try
            {
                Cursor = Cursors.WaitCursor;
                using var wb = new ClosedXML.Excel.XLWorkbook();
                var ws = wb.Worksheets.Add("사원현황");

                // 표시 열 수 계산
                int visibleCols = dgv.Columns.Cast<DataGridViewColumn>()
                    .Count(c => c.Visible);

                // R1: 빈 행 (1번째 줄)
                // R2: 제목 (2번째 줄)
                var r2 = ws.Cell(2, 1);
                r2.Value = "사원현황";
                r2.Style.Font.Bold = true;
                r2.Style.Font.FontSize = 16;
                r2.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                // The title is merged across as many columns as are visible; a single visible
                // column needs no merge.
                if (visibleCols > 1) { ws.Range(2, 1, 2, visibleCols).Merge(); }

                // ───── 컬럼 헤더 (4행) ─────
                int col = 1;
                // Column order comes from GridReportHelper.OrderedVisibleIndexes. The Visible test
                // keeps the header cells in step with the data loop below, which applies the same
                // test.
                foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv))
                {
                    if (dgv.Columns[i].Visible)
                    {
                        var h = ws.Cell(4, col);
                        h.Value = dgv.Columns[i].HeaderText;
                        h.Style.Font.Bold = true;
                        h.Style.Fill.BackgroundColor = XLColor.FromArgb(51, 68, 100);
                        h.Style.Font.FontColor = XLColor.White;
                        h.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                        h.Style.Border.BottomBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;
                        col++;
                    }
                }

                // ───── 데이터 (5행부터) ─────
                for (int r = 0; r < dgv.Rows.Count; r++)
                {
                    col = 1;
                    foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv))
                    {
                        if (dgv.Columns[i].Visible)
                        {
                            // Grid row r goes to sheet row r + 5, so the first grid row lands in
                            // row 5. Odd values of r, which are sheet rows 6, 8 and so on, get the
                            // light fill.
                            var cell = ws.Cell(r + 5, col);
                            // Each value is converted with ToString before being written, and an
                            // empty cell gives null.
                            cell.Value = dgv.Rows[r].Cells[i].Value?.ToString();
                            cell.Style.Border.BottomBorder = XLBorderStyleValues.Hair;
                            if (r % 2 == 1)
                                cell.Style.Fill.BackgroundColor = XLColor.FromArgb(245, 247, 253);
                            col++;
                        }
                    }
                }

                // ───── 열 너비 ─────
                col = 1;
                // Widths are converted from grid pixels to Excel character units at 7.5 pixels per
                // unit and capped at 40. So 60 pixels give 8, 200 give about 26.7, and 400 would
                // give 53.3 but is held at 40.
                foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv))
                {
                    // ClosedXML 열 너비: 픽셀 → 문자 단위 (대략 7.5px/단위)
                    ws.Column(col++).Width = Math.Min(dgv.Columns[i].Width / 7.5, 40);
                }

                // NotifySavedAndMaybeOpen receives the saved path after the workbook has been
                // written.
                wb.SaveAs(sfd.FileName);
                GridReportHelper.NotifySavedAndMaybeOpen(sfd.FileName);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0050.ExportToExcel", ex);
                MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        // =====================================================================
        // 폰트
        // =====================================================================
        public void ApplyFont()
        {
            // Any failure while applying the font is logged, and the form keeps its current fonts.
            try
            {
                string fn = AppFontManager.FontName;
                float  fs = AppFontManager.FontSize;
                // The data font follows the app-wide bold setting, while headers and toolbar items
                // always use the bold variant.
                FontStyle fs2 = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
                var fontData = new Font(fn, fs,  fs2);
                var fontBold = new Font(fn, fs,  FontStyle.Bold);

                foreach (ToolStripItem item in tsMain.Items) item.Font = fontBold;

                dgv.ColumnHeadersDefaultCellStyle.Font       = fontBold;
                dgv.DefaultCellStyle.Font                    = fontData;
                dgv.AlternatingRowsDefaultCellStyle.Font     = fontData;
                dgv.Font         = fontData;
                // Row height is pinned at 24 for existing and future rows, whatever the font size.
                dgv.RowTemplate.Height = 24;
                foreach (DataGridViewRow r in dgv.Rows) r.Height = 24;

                foreach (Control c in pnlLeft.Controls)
                {
                    // Hidden controls keep their design-time font.
                    if (!c.Visible) continue;
                    if ((c is ComboBox || c is TextBox || c is Label))
                    {
                        // Bounds are captured before the font change and put back afterwards, so a
                        // new font cannot move or resize the hand-placed fields.
                        int ox=c.Left, oy=c.Top, ow=c.Width, oh=c.Height;
                        c.Font = fontData;
                        if (c.Left   != ox) c.Left   = ox;
                        if (c.Top    != oy) c.Top    = oy;
                        if (c.Width  != ow) c.Width  = ow;
                        if (c.Height != oh) c.Height = oh;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0050.ApplyFont", ex); }
        }

        // =====================================================================
        // 레지스트리
        // =====================================================================
        private void SaveAllSettings()
        {
            // Errors are only logged, so closing or resizing never fails because of the registry.
            try
            {
                using RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // Bounds are stored only in the normal state, so a maximized window does not
                // overwrite the remembered normal size.
                if (WindowState == FormWindowState.Normal)
                {
                    rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
                // FORM_STATE holds the FormWindowState number: 0 for normal, 1 for minimized, 2
                // for maximized. RestoreSettings maximizes only for 2.
                rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
                // Each column width is stored by column index, as COL_W_0, COL_W_1 and so on.
                for (int i = 0; i < dgv.Columns.Count; i++)
                    rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0050.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // With no saved key, the size set in InitializeComponent_Impl remains.
                if (rk == null) return;
                int left   = RegGetInt(rk, "FORM_LEFT",   100);
                int top    = RegGetInt(rk, "FORM_TOP",    100);
                int width  = RegGetInt(rk, "FORM_WIDTH",  1100);
                int height = RegGetInt(rk, "FORM_HEIGHT", 700);
                // Sizes below 900 by 600 are treated as invalid and replaced with 1100 by 700.
                if (width  < 900) width  = 1100;
                if (height < 600) height = 700;
                var wa = Screen.PrimaryScreen.WorkingArea;
                // A position is reset to 100 when it is negative or within 200 pixels of the
                // primary screen's right or bottom edge. For example, on a 1920-pixel-wide work
                // area, a left of 1800 becomes 100.
                if (left < 0 || left > wa.Width  - 200) left = 100;
                if (top  < 0 || top  > wa.Height - 200) top  = 100;
                SetBounds(left, top, width, height);
                int state = RegGetInt(rk, "FORM_STATE", 0);
                // Only a stored 2 restores the form maximized; any other value opens it normal.
                if (state == 2) WindowState = FormWindowState.Maximized;
                else            WindowState = FormWindowState.Normal;
                // Widths are applied only if at least the first one was saved. Values of 10 or
                // less are skipped, so a collapsed column keeps its default width.
                if (rk.GetValue("COL_W_0") != null)
                {
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        int w = RegGetInt(rk, $"COL_W_{i}", 0);
                        if (w > 10) dgv.Columns[i].Width = w;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0050.RestoreSettings", ex); }
        }

        /// <summary>
        /// Reads a registry value through its text form, so both a DWORD and a numeric string work.
        /// Missing or non-numeric values give the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object val = rk.GetValue(name);
            if (val == null) return defaultVal;
            if (int.TryParse(val.ToString(), out int v)) return v;
            return defaultVal;
        }

        // =====================================================================
        // 유틸
        // =====================================================================
        private static string FormatYmd(string raw)
        {
            // Turns yyyyMMdd into yyyy-MM-dd, so "20240305" becomes "2024-03-05". A blank value,
            // or one shorter than 8 characters, gives an empty string.
            if (string.IsNullOrWhiteSpace(raw) || raw.Trim().Length < 8) return "";
            string s = raw.Trim();
            return s.Substring(0,4) + "-" + s.Substring(4,2) + "-" + s.Substring(6,2);
        }

        /// <summary>
        /// Builds yyyy-MM-dd from three boxes, padding month and day, so "2024", "3" and "5" give
        /// "2024-03-05". An empty year gives an empty string, while an empty month or day becomes
        /// "00".
        /// </summary>
        private static string FormatYmdDisplay(TextBox ty, TextBox tm, TextBox td)
        {
            string y = ty.Text.Trim(), m = tm.Text.Trim(), d = td.Text.Trim();
            if (string.IsNullOrWhiteSpace(y)) return "";
            return $"{y}-{m.PadLeft(2,'0')}-{d.PadLeft(2,'0')}";
        }

        private static void SplitYmd(string raw, TextBox ty, TextBox tm, TextBox td)
        {
            // Fills the three boxes from the first eight characters; anything shorter clears all
            // three.
            string s = raw?.Trim() ?? "";
            if (s.Length >= 8) { ty.Text = s.Substring(0,4); tm.Text = s.Substring(4,2); td.Text = s.Substring(6,2); }
            else               { ty.Text = ""; tm.Text = ""; td.Text = ""; }
        }

        /// <summary>
        /// Finds the code's position in the code combo and returns the name at the same position in
        /// the name combo. An unknown code is returned as it is, and a blank one as empty text.
        /// </summary>
        private static string GetComboName(ComboBox cboCode, ComboBox cboName, string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return "";
            int idx = cboCode.Items.IndexOf(code);
            if (idx >= 0 && idx < cboName.Items.Count) return cboName.Items[idx]?.ToString();
            return code;
        }

        /// <summary>
        /// For a known code, selects the same index in both combos. An unknown code is written into
        /// the code combo's text and the name is blanked. A blank code clears both combos.
        /// </summary>
        private static void SetComboByCode(ComboBox cboCode, ComboBox cboName, string code)
        {
            if (string.IsNullOrWhiteSpace(code)) { cboCode.Text = ""; cboName.Text = ""; return; }
            int idx = cboCode.Items.IndexOf(code);
            if (idx >= 0) { cboCode.SelectedIndex = idx; cboName.SelectedIndex = idx; }
            else          { cboCode.Text = code;         cboName.Text = ""; }
        }

        /// <summary>
        /// Copies the name combo's index onto the code combo when that index is in range. A cleared
        /// selection (-1) leaves the code combo unchanged.
        /// </summary>
        private static void SyncComboByName(ComboBox cboName, ComboBox cboCode)
        {
            int idx = cboName.SelectedIndex;
            if (idx >= 0 && idx < cboCode.Items.Count) cboCode.SelectedIndex = idx;
        }

        /// <summary>
        /// Looks up the business name for a code in WJ000 on the caller's open connection. A blank
        /// code, no matching row or any error gives an empty string.
        /// </summary>
        private static string GetSaupName(SqlConnection conn, string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return "";
            try
            {
                return conn.QueryFirstOrDefault<string>(
                    "SELECT ISNULL(sangho_000,'') FROM WJ000 WHERE code_000=@c", new { c = code }) ?? "";
            }
            catch { return ""; }
        }

        /// <summary>
        /// Same pattern as GetSaupName, for a customer name in WJ030.
        /// </summary>
        private static string GetCustName(SqlConnection conn, string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return "";
            try
            {
                return conn.QueryFirstOrDefault<string>(
                    "SELECT ISNULL(sangho_030,'') FROM WJ030 WHERE custcd_030=@c", new { c = code }) ?? "";
            }
            catch { return ""; }
        }

        /// <summary>
        /// Opens frmSearchJuSo with the current road address as its starting query. On OK, the zip
        /// and road address are read from AppGlobals.PopAddrZip and PopAddrRoad. The detail line is
        /// replaced only when PopAddrDetail is non-empty, and focus then goes to the detail box for
        /// further typing.
        /// </summary>
        private void OpenAddrSearch(TextBox zip, TextBox addr1, TextBox addr2, string initialQuery = "")
        {
            try
            {
                using var frm = new frmSearchJuSo();
                frm.InitialQuery = initialQuery;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    zip.Text = (AppGlobals.PopAddrZip ?? "").Trim();
                    addr1.Text = (AppGlobals.PopAddrRoad ?? "").Trim();
                    if (!string.IsNullOrEmpty(AppGlobals.PopAddrDetail))
                        addr2.Text = AppGlobals.PopAddrDetail.Trim();
                    addr2.Focus();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0050.OpenAddrSearch", ex); }
        }

        // =====================================================================
        // UI 초기화
        // =====================================================================
        private void InitializeComponent_Impl()
        {
            // Controls are assigned through their properties, so the setters attach the Click,
            // KeyDown, TextChanged and SelectionChanged handlers as each control is created.
            tsMain = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnNew        = new ToolStripButton();
            btnSave       = new ToolStripButton();
            btnDelete     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();

            pnlLeft   = new Panel();
            dgv       = new DataGridView();
            splitter  = new Splitter();
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            txtSaCd   = new TextBox();
            txtSaNm   = new TextBox();
            txtTelNo1 = new TextBox();
            txtTelNo2 = new TextBox();
            txtJumin1 = new TextBox();
            txtJumin2 = new TextBox();
            txtPass   = new TextBox();
            txtStYY   = new TextBox();
            txtStMM   = new TextBox();
            txtStDD   = new TextBox();
            txtEdYY   = new TextBox();
            txtEdMM   = new TextBox();
            txtEdDD   = new TextBox();
            txtBYY    = new TextBox();
            txtBMM    = new TextBox();
            txtBDD    = new TextBox();
            cboBuseNm = new ComboBox();
            cboBuseCd = new ComboBox();
            cboJikwiNm= new ComboBox();
            cboJikwiCd= new ComboBox();
            cboBankNm = new ComboBox();
            cboBankCd = new ComboBox();
            txtBankNo = new TextBox();
            cboBGB    = new ComboBox();
            txtZip    = new TextBox();
            txtAddr1  = new TextBox();
            txtAddr2  = new TextBox();
            txtCarNo  = new TextBox();
            txtSaUpNm = new TextBox();
            txtSaUpCd = new TextBox();
            txtCust   = new TextBox();
            txtCode   = new TextBox();
            cboDanGB  = new ComboBox();
            cboIBDanGB= new ComboBox();

            // Layout is suspended until every control is configured and added, then resumed once
            // at the end.
            SuspendLayout();
            Text            = "사용자등록";
            // The Tag is the key that frmDN0050_FormClosed passes to RemoveMenuTab.
            Tag             = "FRMDN0050";
            Font            = new Font("굴림", 10, FontStyle.Bold);
            BackColor       = Color.FromArgb(240,242,248);
            // Auto-scaling is off, so the fixed pixel positions used in the left panel are not
            // rescaled.
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(800, 500);
            KeyPreview      = true;
            // Input fields start in Hangul input mode.
            ImeMode         = ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            Size            = new Size(1300, 800);

            // ═══════════════════════════ 툴바 ═══════════════════════════
            tsMain.BackColor    = Color.FromArgb(51,68,100);
            tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            tsMain.Padding      = new Padding(2,0,0,0);
            tsMain.ImageScalingSize = new Size(20,20);
            tsMain.Renderer     = new DarkRenderer();
            // Captions show the function keys that ProcessCmdKey maps. The printer-setup button
            // reuses the print icon.
            ToolBarHelper.SetTsBtn(btnSearch,      "조회(F6)", DrawIcon_Search(),  ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,         "입력(F7)", DrawIcon_New(),     ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,        "저장(F8)", DrawIcon_Save(),    ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete,      "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,       "인쇄(F9)", DrawIcon_Print(),   ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,       "엑셀(F10)",DrawIcon_Excel(),   ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup,  "설정(F12)",DrawIcon_Print(),   ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,       "종료(ESC)",DrawIcon_Close(),   ToolBarHelper.TbColorClose);
            btnSearch.BackColor     = Color.FromArgb(30,100,200);
            btnNew.BackColor        = Color.FromArgb(40,140,60);
            btnSave.BackColor       = Color.FromArgb(20,40,120);
            btnDelete.BackColor     = Color.FromArgb(190,30,30);
            btnPrint.BackColor      = Color.FromArgb(100,110,120);
            btnExcel.BackColor      = Color.FromArgb(33,115,70);
            btnPrintSetup.BackColor = Color.FromArgb(90,100,110);
            btnClose.BackColor      = Color.FromArgb(140,30,30);
            // Toolbar order: search; then new, save and delete; then print, printer setup and
            // Excel; then close, with a separator between groups.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnNew, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ═══════════════════════ 왼쪽 패널 ═════════════════════════
            const int lblH  = 24;
            // Every field row sits at row * gap, 26 pixels apart. Labels are 100 pixels wide
            // starting at x 6, so fields start at x 106.
            const int txtH  = 24;
            const int gap   = 26;
            const int lw    = 100;
            const int lx    = 6;
            int       tx    = lx + lw;   // = 106

            pnlLeft.Dock       = DockStyle.Left;
            pnlLeft.Width      = 460;
            pnlLeft.BackColor  = Color.FromArgb(240,242,248);
            pnlLeft.Padding    = new Padding(0);
            pnlLeft.AutoScroll = true;

            int r = 0;
            // Adds a right-aligned caption at the given row. Its tag lets SetupQuatafenFields find
            // and hide whole rows.
            Action<string,int,string> AddLbl = (text, row, tag) =>
            {
                var l = new Label { Text=text,
                    Location=new Point(lx, row*gap), Size=new Size(lw, lblH),
                    TextAlign=ContentAlignment.MiddleRight,
                    Font=new Font("굴림", 10, FontStyle.Bold),
                    Tag=tag };
                pnlLeft.Controls.Add(l);
            };

            AddLbl("사원코드", r, "");
            txtSaCd.Location = new Point(tx, r*gap); txtSaCd.Size = new Size(90, txtH);
            txtSaCd.Font = new Font("굴림",10,FontStyle.Bold);
            // Up to 6 characters may be typed, though automatic numbering and Enter padding both
            // produce 4 digits.
            txtSaCd.BackColor = Color.White; txtSaCd.MaxLength = 6;
            pnlLeft.Controls.Add(txtSaCd); r++;

            AddLbl("사원명", r, "");
            txtSaNm.Location = new Point(tx, r*gap); txtSaNm.Size = new Size(160, txtH);
            txtSaNm.Font = new Font("굴림",10,FontStyle.Bold);
            txtSaNm.BackColor = Color.White; txtSaNm.MaxLength = 30;
            pnlLeft.Controls.Add(txtSaNm); r++;

            AddLbl("전화번호1", r, "");
            txtTelNo1.Location = new Point(tx, r*gap); txtTelNo1.Size = new Size(160, txtH);
            txtTelNo1.Font = new Font("굴림",10,FontStyle.Bold);
            txtTelNo1.BackColor = Color.White; txtTelNo1.MaxLength = 14;
            pnlLeft.Controls.Add(txtTelNo1); r++;

            AddLbl("전화번호2", r, "");
            txtTelNo2.Location = new Point(tx, r*gap); txtTelNo2.Size = new Size(160, txtH);
            txtTelNo2.Font = new Font("굴림",10,FontStyle.Bold);
            txtTelNo2.BackColor = Color.White; txtTelNo2.MaxLength = 14;
            pnlLeft.Controls.Add(txtTelNo2); r++;

            // The ID number is entered as 6 and 7 characters, with a dash label between the two
            // boxes.
            AddLbl("주민번호", r, "");
            txtJumin1.Location = new Point(tx, r*gap); txtJumin1.Size = new Size(72, txtH);
            txtJumin1.Font = new Font("굴림",10,FontStyle.Bold);
            txtJumin1.BackColor = Color.White; txtJumin1.MaxLength = 6;
            pnlLeft.Controls.Add(txtJumin1);
            var lblDash1 = new Label { Text="-",
                Location=new Point(tx+76, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) };
            pnlLeft.Controls.Add(lblDash1);
            txtJumin2.Location = new Point(tx+90, r*gap); txtJumin2.Size = new Size(80, txtH);
            txtJumin2.Font = new Font("굴림",10,FontStyle.Bold);
            txtJumin2.BackColor = Color.White; txtJumin2.MaxLength = 7;
            pnlLeft.Controls.Add(txtJumin2);
            // The password caption and box go on the ID row without advancing the row counter, and
            // so does the start-date row that follows. SetupQuatafenFields hides the ID and
            // password controls, which leaves the start date in that place.
            AddLbl("비밀번호", r, "");
            txtPass.Location = new Point(tx, r*gap); txtPass.Size = new Size(70, txtH);
            txtPass.Font = new Font("굴림",10,FontStyle.Bold);
            txtPass.BackColor = Color.White; txtPass.MaxLength = 4;
            pnlLeft.Controls.Add(txtPass);

            AddLbl("입사일", r, "");
            txtStYY.Location = new Point(tx, r*gap); txtStYY.Size = new Size(48, txtH);
            txtStYY.Font = new Font("굴림",10,FontStyle.Bold);
            txtStYY.BackColor = Color.White; txtStYY.MaxLength = 4;
            pnlLeft.Controls.Add(txtStYY);
            pnlLeft.Controls.Add(new Label { Text="-",
                Location=new Point(tx+52, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) });
            txtStMM.Location = new Point(tx+62, r*gap); txtStMM.Size = new Size(30, txtH);
            txtStMM.Font = new Font("굴림",10,FontStyle.Bold);
            txtStMM.BackColor = Color.White; txtStMM.MaxLength = 2;
            pnlLeft.Controls.Add(txtStMM);
            pnlLeft.Controls.Add(new Label { Text="-",
                Location=new Point(tx+96, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) });
            txtStDD.Location = new Point(tx+106, r*gap); txtStDD.Size = new Size(30, txtH);
            txtStDD.Font = new Font("굴림",10,FontStyle.Bold);
            txtStDD.BackColor = Color.White; txtStDD.MaxLength = 2;
            pnlLeft.Controls.Add(txtStDD); r++;

            AddLbl("퇴사일", r, "");
            txtEdYY.Location = new Point(tx, r*gap); txtEdYY.Size = new Size(48, txtH);
            txtEdYY.Font = new Font("굴림",10,FontStyle.Bold);
            txtEdYY.BackColor = Color.White; txtEdYY.MaxLength = 4;
            pnlLeft.Controls.Add(txtEdYY);
            pnlLeft.Controls.Add(new Label { Text="-",
                Location=new Point(tx+52, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) });
            txtEdMM.Location = new Point(tx+62, r*gap); txtEdMM.Size = new Size(30, txtH);
            txtEdMM.Font = new Font("굴림",10,FontStyle.Bold);
            txtEdMM.BackColor = Color.White; txtEdMM.MaxLength = 2;
            pnlLeft.Controls.Add(txtEdMM);
            pnlLeft.Controls.Add(new Label { Text="-",
                Location=new Point(tx+96, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) });
            txtEdDD.Location = new Point(tx+106, r*gap); txtEdDD.Size = new Size(30, txtH);
            txtEdDD.Font = new Font("굴림",10,FontStyle.Bold);
            txtEdDD.BackColor = Color.White; txtEdDD.MaxLength = 2;
            pnlLeft.Controls.Add(txtEdDD);
            r++;

            AddLbl("생년월일", r, "");
            txtBYY.Location = new Point(tx, r*gap); txtBYY.Size = new Size(48, txtH);
            txtBYY.Font = new Font("굴림",10,FontStyle.Bold);
            txtBYY.BackColor = Color.White; txtBYY.MaxLength = 4;
            pnlLeft.Controls.Add(txtBYY);
            pnlLeft.Controls.Add(new Label { Text="-",
                Location=new Point(tx+52, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) });
            txtBMM.Location = new Point(tx+62, r*gap); txtBMM.Size = new Size(30, txtH);
            txtBMM.Font = new Font("굴림",10,FontStyle.Bold);
            txtBMM.BackColor = Color.White; txtBMM.MaxLength = 2;
            pnlLeft.Controls.Add(txtBMM);
            pnlLeft.Controls.Add(new Label { Text="-",
                Location=new Point(tx+96, r*gap), Size=new Size(10,lblH),
                TextAlign=ContentAlignment.MiddleCenter,
                Font=new Font("굴림",10,FontStyle.Bold) });
            txtBDD.Location = new Point(tx+106, r*gap); txtBDD.Size = new Size(30, txtH);
            txtBDD.Font = new Font("굴림",10,FontStyle.Bold);
            txtBDD.BackColor = Color.White; txtBDD.MaxLength = 2;
            pnlLeft.Controls.Add(txtBDD); r++;

            // cboBGB and the department combo share one row. SetupQuatafenFields hides cboBGB and
            // its caption.
            AddLbl("구분", r, "");
            cboBGB.Location = new Point(tx, r*gap); cboBGB.Size = new Size(70, txtH);
            cboBGB.Font = new Font("굴림",10,FontStyle.Bold);
            cboBGB.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBGB.BackColor = Color.White;
            foreach (string b in _bgbItems) cboBGB.Items.Add(b);
            pnlLeft.Controls.Add(cboBGB);

            AddLbl("영업부서", r, "");
            cboBuseNm.Location = new Point(tx, r*gap); cboBuseNm.Size = new Size(170, txtH);
            cboBuseNm.Font = new Font("굴림",10,FontStyle.Bold);
            cboBuseNm.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBuseNm.BackColor = Color.White;
            pnlLeft.Controls.Add(cboBuseNm);
            // The code combo is never shown. It mirrors the name combo by index and supplies the
            // value that ProSave stores.
            cboBuseCd.Visible = false;
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            pnlLeft.Controls.Add(cboBuseCd); r++;

            AddLbl("직위", r, "");
            cboJikwiNm.Location = new Point(tx, r*gap); cboJikwiNm.Size = new Size(170, txtH);
            cboJikwiNm.Font = new Font("굴림",10,FontStyle.Bold);
            cboJikwiNm.DropDownStyle = ComboBoxStyle.DropDownList;
            cboJikwiNm.BackColor = Color.White;
            pnlLeft.Controls.Add(cboJikwiNm);
            cboJikwiCd.Visible = false;
            cboJikwiCd.DropDownStyle = ComboBoxStyle.DropDownList;
            pnlLeft.Controls.Add(cboJikwiCd); r++;

            AddLbl("거래처조회권한", r, "");
            cboScope.Location = new Point(tx, r*gap); cboScope.Size = new Size(170, txtH);
            cboScope.Font = new Font("굴림",10,FontStyle.Bold);
            cboScope.DropDownStyle = ComboBoxStyle.DropDownList;
            cboScope.BackColor = Color.White;
            cboScope.Items.AddRange(ScopeItems);
            // Index 0 is selected from the start, so ScopeValue reads 0 before any record loads.
            cboScope.SelectedIndex = 0;
            pnlLeft.Controls.Add(cboScope); r++;

            AddLbl("은행", r, "");
            cboBankNm.Location = new Point(tx, r*gap); cboBankNm.Size = new Size(170, txtH);
            cboBankNm.Font = new Font("굴림",10,FontStyle.Bold);
            cboBankNm.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBankNm.BackColor = Color.White;
            pnlLeft.Controls.Add(cboBankNm);
            cboBankCd.Visible = false;
            cboBankCd.DropDownStyle = ComboBoxStyle.DropDownList;
            pnlLeft.Controls.Add(cboBankCd); r++;

            AddLbl("계좌번호", r, "");
            txtBankNo.Location = new Point(tx, r*gap); txtBankNo.Size = new Size(270, txtH);
            txtBankNo.Font = new Font("굴림",10,FontStyle.Bold);
            txtBankNo.BackColor = Color.White; txtBankNo.MaxLength = 40;
            pnlLeft.Controls.Add(txtBankNo); r++;

            // The address button is tall enough (gap * 2 + lblH = 76) to span the zip,
            // road-address and detail rows. Clicking it starts the search with the current road
            // address.
            var btnAddr = new Button { Text="주소", Font=new Font("굴림",10,FontStyle.Bold),
                FlatStyle=FlatStyle.Standard, UseVisualStyleBackColor=false,
                BackColor=Color.FromArgb(255,255,200),
                Location=new Point(lx, r*gap), Size=new Size(lw, gap*2 + lblH) };
            btnAddr.Click += (s,e) => OpenAddrSearch(txtZip, txtAddr1, txtAddr2, txtAddr1.Text.Trim());
            pnlLeft.Controls.Add(btnAddr);
            txtZip.Location = new Point(tx, r*gap); txtZip.Size = new Size(80, txtH);
            txtZip.Font = new Font("굴림",10,FontStyle.Bold);
            txtZip.BackColor = Color.White; txtZip.MaxLength = 7;
            pnlLeft.Controls.Add(txtZip); r++;
            txtAddr1.Location = new Point(tx, r*gap); txtAddr1.Size = new Size(270, txtH);
            txtAddr1.Font = new Font("굴림",10,FontStyle.Bold);
            txtAddr1.BackColor = Color.White; txtAddr1.MaxLength = 40;
            pnlLeft.Controls.Add(txtAddr1); r++;
            txtAddr2.Location = new Point(tx, r*gap); txtAddr2.Size = new Size(270, txtH);
            txtAddr2.Font = new Font("굴림",10,FontStyle.Bold);
            txtAddr2.BackColor = Color.White; txtAddr2.MaxLength = 40;
            pnlLeft.Controls.Add(txtAddr2); r++;

            AddLbl("차량번호", r, "");
            txtCarNo.Location = new Point(tx, r*gap); txtCarNo.Size = new Size(160, txtH);
            txtCarNo.Font = new Font("굴림",10,FontStyle.Bold);
            txtCarNo.BackColor = Color.White; txtCarNo.MaxLength = 20;
            // Enter in the car number box is swallowed, so the key triggers nothing further.
            txtCarNo.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; } };
            pnlLeft.Controls.Add(txtCarNo); r++;

            // Rows from here down carry the QUATAFEN_LBL tag and are hidden by
            // SetupQuatafenFields.
            AddLbl("사업장", r, "QUATAFEN_LBL");
            txtSaUpNm.Location = new Point(tx, r*gap); txtSaUpNm.Size = new Size(160, txtH);
            txtSaUpNm.Font = new Font("굴림",10,FontStyle.Bold);
            txtSaUpNm.BackColor = Color.White; txtSaUpNm.MaxLength = 40;
            txtSaUpNm.Tag = "QUATAFEN_LBL";
            pnlLeft.Controls.Add(txtSaUpNm);
            txtSaUpCd.Location = new Point(tx+164, r*gap); txtSaUpCd.Size = new Size(80, txtH);
            txtSaUpCd.Font = new Font("굴림",10,FontStyle.Bold);
            // The code boxes are read-only and grey. They are filled only by the business search
            // and the customer search.
            txtSaUpCd.BackColor = Color.FromArgb(224,224,224); txtSaUpCd.ReadOnly = true;
            txtSaUpCd.Tag = "QUATAFEN_LBL";
            pnlLeft.Controls.Add(txtSaUpCd); r++;

            AddLbl("거래처", r, "QUATAFEN_LBL");
            txtCust.Location = new Point(tx, r*gap); txtCust.Size = new Size(160, txtH);
            txtCust.Font = new Font("굴림",10,FontStyle.Bold);
            txtCust.BackColor = Color.White; txtCust.MaxLength = 40;
            txtCust.Tag = "QUATAFEN_LBL";
            pnlLeft.Controls.Add(txtCust);
            txtCode.Location = new Point(tx+164, r*gap); txtCode.Size = new Size(80, txtH);
            txtCode.Font = new Font("굴림",10,FontStyle.Bold);
            txtCode.BackColor = Color.FromArgb(224,224,224); txtCode.ReadOnly = true;
            txtCode.Tag = "QUATAFEN_LBL";
            pnlLeft.Controls.Add(txtCode); r++;

            AddLbl("매출단가", r, "QUATAFEN_LBL");
            cboDanGB.Location = new Point(tx, r*gap); cboDanGB.Size = new Size(90, txtH);
            cboDanGB.Font = new Font("굴림",10,FontStyle.Bold);
            cboDanGB.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDanGB.BackColor = Color.White;
            cboDanGB.Tag = "QUATAFEN_LBL";
            foreach (string d in _dangbItems) cboDanGB.Items.Add(d);
            pnlLeft.Controls.Add(cboDanGB); r++;

            AddLbl("매입단가", r, "QUATAFEN_LBL");
            cboIBDanGB.Location = new Point(tx, r*gap); cboIBDanGB.Size = new Size(90, txtH);
            cboIBDanGB.Font = new Font("굴림",10,FontStyle.Bold);
            cboIBDanGB.DropDownStyle = ComboBoxStyle.DropDownList;
            cboIBDanGB.BackColor = Color.White;
            cboIBDanGB.Tag = "QUATAFEN_LBL";
            foreach (string d in _dangbItems) cboIBDanGB.Items.Add(d);
            pnlLeft.Controls.Add(cboIBDanGB);
            r++;

            // ★ 모든 텍스트박스/라벨 AutoSize 강제 비활성화 + 높이 지정
            foreach (Control c in pnlLeft.Controls)
            {
                // AutoSize is turned off so single-line text boxes and labels keep the 24-pixel
                // height instead of sizing to their font.
                if (c is TextBox tb && !tb.Multiline)
                {
                    tb.AutoSize = false;
                    tb.Height   = txtH;
                }
                else if (c is Label lb)
                {
                    lb.AutoSize = false;
                    lb.Height   = lblH;
                }
            }

            // ═══════════════════════ 구분선 + 그리드 ═════════════════
            splitter.Dock      = DockStyle.Left;
            splitter.Width     = 5;
            splitter.BackColor = Color.FromArgb(180,190,210);
            splitter.Cursor    = Cursors.VSplit;

            // The grid is read-only and selects one whole row at a time, so dgv_SelectionChanged
            // always deals with a single record.
            dgv.Dock                    = DockStyle.Fill;
            dgv.BackgroundColor         = Color.White;
            dgv.BorderStyle             = BorderStyle.None;
            dgv.RowHeadersVisible       = false;
            dgv.AllowUserToAddRows      = false;
            dgv.AllowUserToDeleteRows   = false;
            dgv.ReadOnly                = true;
            dgv.SelectionMode           = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect             = false;
            dgv.Font                    = new Font("굴림",10,FontStyle.Bold);
            dgv.GridColor               = Color.FromArgb(210,215,230);
            dgv.CellBorderStyle         = DataGridViewCellBorderStyle.SingleHorizontal;
            // Fill mode is replaced by None before the columns are added, so the widths below and
            // those restored from the registry are kept.
            dgv.AutoSizeColumnsMode     = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight     = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height      = 24;
            dgv.AllowUserToResizeColumns = true;

            var hdrStyle = dgv.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51,68,100);
            hdrStyle.ForeColor = Color.White;
            hdrStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224,224,224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // The column order here must match the value order in ProSearch's Rows.Add and the
            // COL_W_n indexes stored in the registry.
            var cols = new[]
            {
                ("코드",       DataGridViewContentAlignment.MiddleCenter, 60),
                ("사원명",     DataGridViewContentAlignment.MiddleLeft,   100),
                ("전화번호1",  DataGridViewContentAlignment.MiddleCenter, 110),
                ("전화번호2",  DataGridViewContentAlignment.MiddleCenter, 110),
                ("입사일",     DataGridViewContentAlignment.MiddleCenter, 90),
                ("퇴사일",     DataGridViewContentAlignment.MiddleCenter, 90),
                ("은행",       DataGridViewContentAlignment.MiddleLeft,   80),
                ("계좌번호",   DataGridViewContentAlignment.MiddleLeft,   160),
                ("우편번호",   DataGridViewContentAlignment.MiddleCenter, 70),
                ("주소",       DataGridViewContentAlignment.MiddleLeft,   200),
                ("영업부서",   DataGridViewContentAlignment.MiddleLeft,   80),
                ("직위",       DataGridViewContentAlignment.MiddleLeft,   70)
            };
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            foreach (var (hdr, align, w) in cols)
            {
                var col = new DataGridViewTextBoxColumn { HeaderText = hdr };
                col.ReadOnly         = true;
                // With Programmatic sort mode, clicking a header does not sort the grid by itself.
                col.SortMode         = DataGridViewColumnSortMode.Programmatic;
                col.Width            = w;
                col.MinimumWidth     = 30;
                col.DefaultCellStyle = new DataGridViewCellStyle
                    { Alignment = align, Padding = new Padding(4,0,4,0) };
                dgv.Columns.Add(col);
            }
            foreach (DataGridViewColumn c in dgv.Columns) c.Visible = false;
            // Only code, name, both phone numbers and address (indexes 0, 1, 2, 3 and 9) are
            // visible. The other columns still hold values but are left out of printing and the
            // Excel export.
            foreach (int i in new[]{0,1,2,3,9}) dgv.Columns[i].Visible = true;

            // 상태바
            stBar.BackColor    = Color.FromArgb(51,68,100);
            stBar.SizingGrip   = false;
            lblStatus.ForeColor= Color.White;
            lblStatus.Font     = new Font("굴림",10,FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label take the whole bar width for the DataCount text.
            lblStatus.Spring   = true;
            lblStatus.TextAlign= ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last-added control backward. The status bar and toolbar
            // claim the bottom and top first, then the left panel and splitter take the left side,
            // and the grid fills what remains.
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(pnlLeft);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        // =====================================================================
        // 탭 순서
        // =====================================================================
        private void SetupTabOrder()
        {
            // Tab order follows the visual layout. The hidden code combos and the read-only code
            // boxes are taken out of tabbing.
            txtSaCd.TabIndex   = 0;
            txtSaNm.TabIndex   = 1;
            txtTelNo1.TabIndex = 2;
            txtTelNo2.TabIndex = 3;
            txtJumin1.TabIndex = 4;
            txtJumin2.TabIndex = 5;
            txtPass.TabIndex   = 6;
            txtStYY.TabIndex   = 7;
            txtStMM.TabIndex   = 8;
            txtStDD.TabIndex   = 9;
            txtEdYY.TabIndex   = 10;
            txtEdMM.TabIndex   = 11;
            txtEdDD.TabIndex   = 12;
            txtBYY.TabIndex    = 13;
            txtBMM.TabIndex    = 14;
            txtBDD.TabIndex    = 15;
            cboBGB.TabIndex    = 16;
            cboBuseNm.TabIndex = 17;
            cboBuseCd.TabStop  = false;
            cboJikwiNm.TabIndex= 18;
            cboJikwiCd.TabStop = false;
            cboBankNm.TabIndex = 19;
            cboBankCd.TabStop  = false;
            txtBankNo.TabIndex = 20;
            txtZip.TabIndex    = 21;
            txtAddr1.TabIndex  = 22;
            txtAddr2.TabIndex  = 23;
            txtCarNo.TabIndex  = 24;
            txtSaUpNm.TabIndex = 25;
            txtSaUpCd.TabStop  = false;
            txtCust.TabIndex   = 26;
            txtCode.TabStop    = false;
            cboDanGB.TabIndex  = 27;
            cboIBDanGB.TabIndex= 28;

            foreach (var tb in new[] { txtSaCd, txtSaNm, txtTelNo1, txtTelNo2, txtJumin1, txtJumin2,
                txtPass, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                txtBYY, txtBMM, txtBDD, txtBankNo, txtZip, txtAddr1, txtAddr2,
                txtCarNo, txtSaUpNm, txtCust })
            {
                // Entering any of these text boxes selects its whole content, so typing replaces
                // the old value.
                tb.Enter += (s, ev) => ((TextBox)s).SelectAll();
            }
        }

        // =====================================================================
        // 툴바 아이콘
        // =====================================================================
        private Image DrawIcon_Search()
        {
            // Each icon is a 16 by 16 bitmap on a transparent background. The graphics object is
            // disposed, and the bitmap is returned for the toolbar button to show. This one draws
            // a magnifier: a circle with a handle.
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,2);
            g.DrawEllipse(p,1,1,9,9); g.DrawLine(p,9,9,14,14);
            return b;
        }
        /// <summary>
        /// A white plus sign for a new entry.
        /// </summary>
        private Image DrawIcon_New()
        {
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,2);
            g.DrawLine(p,8,2,8,14); g.DrawLine(p,2,8,14,8);
            return b;
        }
        /// <summary>
        /// A white square with two dark blocks for save.
        /// </summary>
        private Image DrawIcon_Save()
        {
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var bW = new SolidBrush(Color.White);
            g.FillRectangle(bW,2,2,12,12);
            using var bK = new SolidBrush(Color.FromArgb(51,68,100));
            g.FillRectangle(bK,4,2,6,5); g.FillRectangle(bK,3,9,10,5);
            return b;
        }
        /// <summary>
        /// A white cross for delete.
        /// </summary>
        private Image DrawIcon_Delete()
        {
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,2);
            g.DrawLine(p,3,3,13,13); g.DrawLine(p,13,3,3,13);
            return b;
        }
        /// <summary>
        /// Three stacked rectangle outlines for print.
        /// </summary>
        private Image DrawIcon_Print()
        {
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,1.5f);
            g.DrawRectangle(p,2,5,12,7); g.DrawRectangle(p,4,2,8,4); g.DrawRectangle(p,4,10,8,4);
            return b;
        }
        /// <summary>
        /// A white cross on a green square for Excel.
        /// </summary>
        private Image DrawIcon_Excel()
        {
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var bg = new SolidBrush(Color.FromArgb(33,115,70));
            g.FillRectangle(bg,1,1,14,14);
            using var p = new Pen(Color.White,1.5f);
            g.DrawLine(p,4,4,12,12); g.DrawLine(p,12,4,4,12);
            return b;
        }
        /// <summary>
        /// A light red cross for close.
        /// </summary>
        private Image DrawIcon_Close()
        {
            var b = new Bitmap(16,16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.FromArgb(255,120,120),2);
            g.DrawLine(p,3,3,13,13); g.DrawLine(p,13,3,3,13);
            return b;
        }

        // =====================================================================
        // disposing
        // =====================================================================
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // components is disposed before the base form, and the base Dispose runs even if that
            // throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }
        /// <summary>
        /// Left empty; all controls are built in InitializeComponent_Impl, which the constructor
        /// calls right after this.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // =====================================================================
        // 프로퍼티
        // =====================================================================
        private ToolStrip tsMain
        {
            // The synchronized accessors lock on the form instance. This property wires no events.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }

        /// <summary>
        /// Assigning a button detaches btnSearch_Click from the old button and attaches it to the
        /// new one. The other toolbar properties follow the same pattern with their own handlers.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnNew
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnNew; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnNew != null) _btnNew.Click -= btnNew_Click;
                _btnNew = value;
                if (_btnNew != null) _btnNew.Click += btnNew_Click;
            }
        }

        private ToolStripButton btnSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSave; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave != null) _btnSave.Click -= btnSave_Click;
                _btnSave = value;
                if (_btnSave != null) _btnSave.Click += btnSave_Click;
            }
        }

        private ToolStripButton btnDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnDelete; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
                _btnDelete = value;
                if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPrintSetup; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// Replacing the grid moves both handlers, so record loading on selection and width saving
        /// follow the new grid.
        /// </summary>
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _dgv; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv != null)
                {
                    _dgv.SelectionChanged -= dgv_SelectionChanged;
                    _dgv.ColumnWidthChanged -= dgv_ColumnWidthChanged;
                }
                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.SelectionChanged += dgv_SelectionChanged;
                    _dgv.ColumnWidthChanged += dgv_ColumnWidthChanged;
                }
            }
        }

        /// <summary>
        /// Carries the Enter lookup handler, txtSaCd_KeyDown.
        /// </summary>
        private TextBox txtSaCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtSaCd; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSaCd != null) _txtSaCd.KeyDown -= txtSaCd_KeyDown;
                _txtSaCd = value;
                if (_txtSaCd != null) _txtSaCd.KeyDown += txtSaCd_KeyDown;
            }
        }

        private ComboBox cboBuseNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboBuseNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBuseNm != null) _cboBuseNm.SelectedIndexChanged -= cboBuseNm_SelectedIndexChanged;
                _cboBuseNm = value;
                if (_cboBuseNm != null) _cboBuseNm.SelectedIndexChanged += cboBuseNm_SelectedIndexChanged;
            }
        }

        private ComboBox cboJikwiNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboJikwiNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboJikwiNm != null) _cboJikwiNm.SelectedIndexChanged -= cboJikwiNm_SelectedIndexChanged;
                _cboJikwiNm = value;
                if (_cboJikwiNm != null) _cboJikwiNm.SelectedIndexChanged += cboJikwiNm_SelectedIndexChanged;
            }
        }

        private ComboBox cboBankNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboBankNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBankNm != null) _cboBankNm.SelectedIndexChanged -= cboBankNm_SelectedIndexChanged;
                _cboBankNm = value;
                if (_cboBankNm != null) _cboBankNm.SelectedIndexChanged += cboBankNm_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// cboBGB, cboDanGB and cboIBDanGB have no handlers, so their setters only store the value.
        /// </summary>
        private ComboBox cboBGB
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboBGB; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _cboBGB = value; }
        }
        private TextBox txtSaUpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtSaUpNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSaUpNm != null) _txtSaUpNm.KeyDown -= txtSaUpNm_KeyDown;
                _txtSaUpNm = value;
                if (_txtSaUpNm != null) _txtSaUpNm.KeyDown += txtSaUpNm_KeyDown;
            }
        }

        /// <summary>
        /// Both the search-key handler and the code-clearing TextChanged handler move along with
        /// the box.
        /// </summary>
        private TextBox txtCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtCust; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.TextChanged -= txtCust_TextChanged; }
                _txtCust = value;
                if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.TextChanged += txtCust_TextChanged; }
            }
        }

        private ComboBox cboDanGB
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboDanGB; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _cboDanGB = value; }
        }

        private ComboBox cboIBDanGB
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboIBDanGB; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _cboIBDanGB = value; }
        }

        // =====================================================================
        // 데이터 행
        // =====================================================================
        private class Wj050Row
        {
            /// <summary>
            /// Dapper fills these properties by matching column names. ProSearch selects only some
            /// columns and leaves the rest null, while ProSearchOne's SELECT * fills every mapped
            /// column.
            /// </summary>
            public string sacd_050    { get; set; }
            public string sanm_050    { get; set; }
            public string telno1_050  { get; set; }
            public string telno2_050  { get; set; }
            public string juminno_050 { get; set; }
            public string pass_050    { get; set; }
            public string stymd_050   { get; set; }
            public string edymd_050   { get; set; }
            public string bymd_050    { get; set; }
            public string gubun_050   { get; set; }
            public string bank_050    { get; set; }
            public string bankno_050  { get; set; }
            public string zip_050     { get; set; }
            public string addr1_050   { get; set; }
            public string addr2_050   { get; set; }
            public string carno_050   { get; set; }
            public string buse_050    { get; set; }
            public string jikwi_050   { get; set; }
            public string saupcd_050  { get; set; }
            public string cust_050    { get; set; }
            public string slgb_050    { get; set; }
            public string ibgb_050    { get; set; }
            /// <summary>
            /// Nullable decimal, so a NULL scope_050 arrives as null, which ProSearchOne treats as
            /// 0.
            /// </summary>
            public decimal? scope_050 { get; set; }
        }

        private class Wj010Row
        {
            /// <summary>
            /// A code and name pair from WJ010, used to fill the parallel combos.
            /// </summary>
            public string code_010 { get; set; }
            public string name_010 { get; set; }
        }

        private class SaupSearchRow
        {
            /// <summary>
            /// The single row returned by the business search in txtSaUpNm_KeyDown.
            /// </summary>
            public string code_000   { get; set; }
            public string sangho_000 { get; set; }
        }

        private class Wj000Row
        {
            public string sangho_000 { get; set; }
            public string taxno_000  { get; set; }
            public string addr1_000  { get; set; }
            public string addr2_000  { get; set; }
            public string telno1_000 { get; set; }
        }
    }
}

using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using System.Windows.Forms;

namespace SylaFen;

[DesignerGenerated]
public class frmJPLIST08 : Form
{
    private bool _formShown;

    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmJPLIST08";

    /// <summary>
    /// Number of dan combos shown; LoadCboDan and the layout use the literal 6 for the same count.
    /// </summary>
    private const int NUM_VISIBLE_DAN = 6;

    /// <summary>
    /// Index of the first price column in the grid; ApplyDanColumnHeaders and ProSearch use the
    /// literal 6 for the same position.
    /// </summary>
    private const int DAN_FIRST = 6;

    /// <summary>
    /// DAN_NAMES, DAN_COLS and DAN_BOX_COLS share one index per slot letter, and combo item k+1
    /// stands for index k.
    /// </summary>
    private static readonly string[] DAN_NAMES = new string[8] { "A", "B", "C", "D", "E", "F", "G", "H" };

    private static readonly string[] DAN_COLS = new string[8] { "eagaa_020", "eagab_020", "eagac_020", "eagad_020", "eagae_020", "eagaf_020", "eagag_020", "eagah_020" };

    private static readonly string[] DAN_BOX_COLS = new string[8] { "boxgaa_020", "boxgab_020", "boxgac_020", "boxgad_020", "boxgae_020", "boxgaf_020", "boxgag_020", "boxgah_020" };

    private IContainer components;

    private ToolStrip _tsMain;

    private ToolStripButton _btnSearch;

    private ToolStripButton _btnPrint;

    private ToolStripButton _btnExcel;

    private ToolStripButton _btnPrintSetup;

    private ToolStripButton _btnClose;

    private Panel pnlSearch;

    private TextBox _txtSearch;

    private TextBox _txtStJpCd;

    private TextBox _txtEdJpCd;

    private TextBox _txtCustCd;

    private TextBox _txtCustNm;

    private ComboBox _cboStopGb;

    private RadioButton _optSortCode;

    private RadioButton _optSortName;

    private Button _btnPickCust;

    private ComboBox _cboDan1;

    private ComboBox _cboDan2;

    private ComboBox _cboDan3;

    private ComboBox _cboDan4;

    private ComboBox _cboDan5;

    private ComboBox _cboDan6;

    private ComboBox _cboDan7;

    private ComboBox _cboDan8;

    private DataGridView _dgv;

    private StatusStrip stBar;

    private ToolStripStatusLabel lblStatus;

    private int _sortCol = -1;

    private bool _sortAsc = true;

    public frmJPLIST08()
    {
        InitializeComponent();
        // InitializeComponent is empty; the controls and their handlers come from
        // InitializeComponent_Impl, which must run before Load.
        InitializeComponent_Impl();
        base.Load += frmJPLIST08_Load;
        base.Shown += frmJPLIST08_Shown;
        base.FormClosed += frmJPLIST08_FormClosed;
        base.Resize += frmJPLIST08_Resize;
    }

    private void frmJPLIST08_Load(object sender, EventArgs e)
    {
        ApplyMenuPermission();
        RestoreSettings();
        LoadCboStopGb();
        LoadCboDan();
    }

    private void frmJPLIST08_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        ApplyDanColumnHeaders();
        txtSearch.Focus();
    }

    private void frmJPLIST08_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized form reports off-screen placeholder bounds, so settings are saved only when
        // it is normal or maximized.
        if (base.WindowState != FormWindowState.Minimized)
            SaveAllSettings();
        (base.MdiParent as frmMain)?.RemoveMenuTab("frmJPLIST08");
    }

    private void frmJPLIST08_Resize(object sender, EventArgs e)
    {
        // The form is resized while loading, including by SetBounds in RestoreSettings. Saving
        // only after Shown keeps those intermediate bounds from overwriting the stored ones.
        if (_formShown && base.WindowState != FormWindowState.Minimized)
        {
            SaveAllSettings();
        }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                // Function keys follow the same Visible and Enabled state as the buttons, so a
                // button hidden by menu permission also disables its key. Returning true keeps the
                // key from reaching the focused control.
                if (btnSearch.Visible && btnSearch.Enabled)
                {
                    ProSearch();
                    return true;
                }

                break;
            case Keys.F9:
                if (btnPrint.Visible && btnPrint.Enabled)
                {
                    ProPrint();
                    return true;
                }

                break;
            case Keys.F10:
                if (btnExcel.Visible && btnExcel.Enabled)
                {
                    ProExcel();
                    return true;
                }

                break;
            case Keys.F12:
                if (btnPrintSetup.Visible && btnPrintSetup.Enabled)
                {
                    ProPrintSetup();
                    return true;
                }

                break;
            // Escape always closes the form, with no permission check.
            case Keys.Escape:
                Close();
                return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Sets toolbar button visibility from the use_key flags stored for this program and the
    /// current permission employee.
    /// </summary>
    private void ApplyMenuPermission()
    {
        try
        {
            string useKey = "";
            using (Microsoft.Data.SqlClient.SqlConnection sqlConnection = DbHelper.GetMainConnection())
            {
                useKey = sqlConnection.QueryFirstOrDefault<string>("SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog", new
                {
                    saup = AppGlobals.SaupCd,
                    emp = AppGlobals.PermEmpCd,
                    prog = "frmJPLIST08"
                });
            }

            // With no row for this user and program, or if the lookup throws, the buttons keep
            // their default visible state.
            if (!string.IsNullOrEmpty(useKey))
            {
                btnSearch.Visible = GetBit(useKey, 1);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJPLIST08.ApplyMenuPermission", ex);
        }
    }

    /// <summary>
    /// useKey is a string of flags, with position idx counted from 1, and only a '0' hides. An
    /// empty key, or a position past its end, counts as allowed. With "111101", print and print
    /// setup (position 5) are hidden and Excel (position 6) stays visible.
    /// </summary>
    private static bool GetBit(string useKey, int idx)
    {
        if (string.IsNullOrEmpty(useKey))
        {
            return true;
        }

        if (idx < 1 || idx > useKey.Length)
        {
            return true;
        }

        return useKey[idx - 1] != '0';
    }

    private void LoadCboStopGb()
    {
        cboStopGb.Items.Clear();
        cboStopGb.Items.Add("");
        cboStopGb.Items.Add("거래");
        cboStopGb.Items.Add("중단");
        // Item 0 is the empty choice; the list opens on "거래".
        cboStopGb.SelectedIndex = 1;
    }

    private void LoadCboDan()
    {
        ComboBox[] cboDans = GetCboDans();
        for (int i = 0; i <= 7; i++)
        {
            cboDans[i].Items.Clear();
            cboDans[i].Items.Add("(없음)");
            string[] dAN_NAMES = DAN_NAMES;
            foreach (string item in dAN_NAMES)
            {
                cboDans[i].Items.Add(item);
            }
        }

        for (int j = 0; j <= 7; j++)
        {
            if (j < 6)
            {
                // The first six combos default to A through F (item j+1). The seventh and eighth
                // start at "(없음)", so their grid columns stay hidden.
                cboDans[j].SelectedIndex = j % 8 + 1;
            }
            else
            {
                cboDans[j].SelectedIndex = 0;
            }
        }
    }

    private ComboBox[] GetCboDans()
    {
        return new ComboBox[8] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };
    }

    private void cboDan_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Setting the defaults in LoadCboDan fires this event during Load. The guard skips those
        // calls, and Shown applies the headers once all combos hold their defaults.
        if (_formShown)
        {
            ApplyDanColumnHeaders();
        }
    }

    private void ApplyDanColumnHeaders()
    {
        ComboBox[] cboDans = GetCboDans();
        for (int i = 0; i <= 7; i++)
        {
            string dan = cboDans[i].Text;
            // Grid columns 0 to 5 are No, code, name, spec, unit and count. Slot i owns the pair
            // 6+2i (box price) and 7+2i (unit price). So slot 0 uses columns 6 and 7, and slot 7
            // uses 20 and 21, the last of the 22 columns.
            int boxCol = 6 + i * 2;
            int eaCol = 6 + i * 2 + 1;
            // A slot set to "(없음)" hides both its price columns. Otherwise the headers take the
            // slot's letter, e.g. "박스가B" and "낱개가B".
            if (string.IsNullOrEmpty(dan) || dan == "(없음)")
            {
                dgv.Columns[boxCol].Visible = false;
                dgv.Columns[eaCol].Visible = false;
                continue;
            }

            dgv.Columns[boxCol].HeaderText = "박스가" + dan;
            dgv.Columns[eaCol].HeaderText = "낱개가" + dan;
            // The box price column also follows ProductPriceRule.HideBoxPrice, while the unit
            // price column is always shown for a chosen slot.
            dgv.Columns[boxCol].Visible = !ProductPriceRule.HideBoxPrice;
            dgv.Columns[eaCol].Visible = true;
        }
    }

    private void ProSearch()
    {
        static decimal? DanVal(JpListRow q, string col)
        {
            return col switch
            {
                "eagaa_020" => q.eagaa_020,
                "eagab_020" => q.eagab_020,
                "eagac_020" => q.eagac_020,
                "eagad_020" => q.eagad_020,
                "eagae_020" => q.eagae_020,
                "eagaf_020" => q.eagaf_020,
                "eagag_020" => q.eagag_020,
                "eagah_020" => q.eagah_020,
                "boxgaa_020" => q.boxgaa_020,
                "boxgab_020" => q.boxgab_020,
                "boxgac_020" => q.boxgac_020,
                "boxgad_020" => q.boxgad_020,
                "boxgae_020" => q.boxgae_020,
                "boxgaf_020" => q.boxgaf_020,
                "boxgag_020" => q.boxgag_020,
                "boxgah_020" => q.boxgah_020,
                _ => null,
            };
        }

        try
        {
            // Clearing first means an empty result or an exception leaves the grid empty rather
            // than still showing the previous search.
            dgv.Rows.Clear();
            string[] danCols = new string[8];
            ComboBox[] cboDans = GetCboDans();
            for (int i = 0; i <= 7; i++)
            {
                int selectedIndex = cboDans[i].SelectedIndex;
                // Combo item 0 is "(없음)" and item k is DAN_NAMES[k-1], hence the minus one. Both
                // -1 (nothing selected) and 0 end as an empty column name, which blanks that
                // slot's cells.
                int danIdx = selectedIndex - 1;
                if (danIdx < 0 || danIdx > 7)
                {
                    danCols[i] = "";
                }
                else
                {
                    danCols[i] = DAN_COLS[danIdx];
                }
            }

            GaItemQuery query = new GaItemQuery
            {
                Kw = txtSearch.Text.Trim(),
                CustCd = txtCustCd.Text.Trim(),
                StCd = txtStJpCd.Text.Trim(),
                EdCd = txtEdJpCd.Text.Trim(),
                StopGb = cboStopGb.Text.Trim(),
                SortByCode = optSortCode.Checked
            };
            // When logged in to the API client, the list comes from the service and the call
            // blocks the UI thread until it returns. Otherwise it is read through the local
            // repository. Both paths must yield the same JpListRow fields.
            List<JpListRow> list = (QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList());
            // An empty result shows a message and returns before the cursor is changed, so this
            // path never leaves the busy cursor behind.
            if (list.Count == 0)
            {
                MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                lblStatus.Text = "  조회 결과 없음";
                return;
            }

            Cursor = Cursors.AppStarting;
            dgv.SuspendLayout();
            try
            {
                int rowNo = 0;
                foreach (JpListRow item in list)
                {
                    rowNo++;
                    // The array length must equal the 22 grid columns. The slot loop below fills
                    // indices 6 to 21 with the same 6+2j and 7+2j layout used for the headers.
                    object[] cells = new object[22];
                    cells[0] = rowNo;
                    cells[1] = (item.jpcd_020 ?? "").Trim();
                    cells[2] = (item.jpnm_020 ?? "").Trim();
                    cells[3] = (item.unit_020 ?? "").Trim();
                    cells[4] = (item.danwi_020 ?? "").Trim();
                    cells[5] = FmtN(item.cnt_020);
                    for (int j = 0; j <= 7; j++)
                    {
                        int boxCol = 6 + j * 2;
                        int eaCol = 6 + j * 2 + 1;
                        if (!string.IsNullOrEmpty(danCols[j]))
                        {
                            // DAN_COLS and DAN_BOX_COLS are parallel: the index found here in the
                            // unit price names picks the box price name at the same position. For
                            // a combo set to "C", SelectedIndex 3 gives index 2, which maps to
                            // "eagac_020" and "boxgac_020".
                            int boxIdx = Array.IndexOf(DAN_COLS, danCols[j]);
                            cells[boxCol] = ((boxIdx >= 0) ? FmtN(DanVal(item, DAN_BOX_COLS[boxIdx])) : "");
                            cells[eaCol] = FmtN(DanVal(item, danCols[j]));
                        }
                        else
                        {
                            cells[boxCol] = "";
                            cells[eaCol] = "";
                        }
                    }

                    int index = dgv.Rows.Add(cells);
                    // Rows whose stop flag is "중단" are drawn in red, and the trimmed item code is
                    // kept in the row Tag.
                    if ((item.stop_020 ?? "").Trim() == "중단")
                    {
                        dgv.Rows[index].DefaultCellStyle.ForeColor = Color.Red;
                    }

                    dgv.Rows[index].Tag = (item.jpcd_020 ?? "").Trim();
                }
            }
            finally
            {
                // Restores layout and cursor even if adding a row throws.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }

            // AllowUserToAddRows is off, so Rows.Count counts only data rows.
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJPLIST08.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private static string SafeStr(IDictionary<string, object> d, string key)
    {
        object value = null;
        // A missing key or null gives an empty string; other values are trimmed.
        if (!d.TryGetValue(key, out value) || value == null)
        {
            return "";
        }

        return value.ToString().Trim();
    }

    private static decimal? SafeDec(IDictionary<string, object> d, string key)
    {
        object value = null;
        // A missing key, null or DBNull gives null, as does any value Convert.ToDecimal rejects.
        if (!d.TryGetValue(key, out value) || value == null || value == DBNull.Value)
        {
            return null;
        }

        try
        {
            return Convert.ToDecimal(value);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Null and zero both show as an empty cell. Whole values get group separators and no decimals,
    /// so 12345 gives "12,345". Other values are rounded to at least four decimals and stripped of
    /// trailing zeros, so 12.5 gives "12.5" and 1.23456 gives "1.2346".
    /// </summary>
    private static string FmtN(decimal? v, int dec = 0)
    {
        if (!v.HasValue || v.Value == 0m)
        {
            return "";
        }

        decimal value = v.Value;
        if (value == decimal.Truncate(value))
        {
            return value.ToString("N0");
        }

        // dec can only raise the decimal count above four; the default 0 still yields four.
        int digits = Math.Max(dec, 4);
        string s = value.ToString("N" + digits).TrimEnd('0');
        if (s.EndsWith("."))
        {
            s = s.TrimEnd('.');
        }

        return s;
    }

    private void ProExcel()
    {
        GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
    }

    private void ProPrint()
    {
        GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition(), true, 35, 10f);
    }

    private string BuildReportCondition()
    {
        List<string> list = new List<string>();
        if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
        {
            list.Add("검색: " + txtSearch.Text.Trim());
        }

        if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
        {
            list.Add("구분: " + cboStopGb.Text.Trim());
        }

        if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
        {
            list.Add("거래처: " + txtCustCd.Text.Trim());
        }

        if (list.Count == 0)
        {
            return "";
        }

        // Conditions are joined by three spaces inside brackets, e.g. "[ 검색: abc   구분: 거래 ]". With
        // none set the caption is empty, but since cboStopGb defaults to "거래" the bracket usually
        // appears.
        return "[ " + string.Join("   ", list) + " ]";
    }

    private void ProPrintSetup()
    {
        try
        {
            using PrintDialog printDialog = new PrintDialog();
            printDialog.ShowDialog(this);
        }
        catch
        {
        }
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        ProPrint();
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        ProExcel();
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        ProPrintSetup();
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void btnPickCust_Click(object sender, EventArgs e)
    {
        // The customer code is preferred as the search keyword, falling back to the name when the
        // code is blank.
        string keyword = txtCustCd.Text;
        if (string.IsNullOrWhiteSpace(keyword))
        {
            keyword = txtCustNm.Text;
        }

        OpenCustPick(keyword);
    }

    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return:
            {
                // Suppressing the key keeps Enter from reaching the text box.
                e.SuppressKeyPress = true;
                string custNm = (txtCustNm.Text ?? "").Trim();
                if (custNm.Length == 0)
                {
                    txtCustNm.Focus();
                    break;
                }

                try
                {
                    // A null result clears the customer code and reselects the name for retyping.
                    // A result with a blank code is reported, and only a real code triggers the
                    // search.
                    CustSearchResult custSearchResult = CustSearchHelper.Search(custNm, "매입처", "중단", this);
                    if (custSearchResult == null)
                    {
                        txtCustCd.Text = "";
                        txtCustNm.Focus();
                        txtCustNm.SelectAll();
                        break;
                    }

                    txtCustCd.Text = custSearchResult.CustCd;
                    txtCustNm.Text = custSearchResult.Sangho;
                    if (string.IsNullOrWhiteSpace(custSearchResult.CustCd))
                    {
                        MessageBox.Show("등록된 고객이 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        ProSearch();
                    }
                }
                catch (Exception ex2)
                {
                    ErrorLogger.Log(Name + ".txtCustNm_KeyDown", ex2);
                }

                break;
            }

            // F3 moves focus back to the item name search box.
            case Keys.F3:
                e.SuppressKeyPress = true;
                if (txtSearch != null)
                {
                    txtSearch.Focus();
                }

                break;
        }
    }

    private void OpenCustPick(string keyword)
    {
        try
        {
            string kw = (keyword ?? "").Trim();
            // An empty keyword clears both customer fields instead of searching; a null result
            // leaves them unchanged.
            if (kw.Length == 0)
            {
                txtCustCd.Text = "";
                txtCustNm.Text = "";
                txtCustNm.Focus();
                return;
            }

            CustSearchResult custSearchResult = CustSearchHelper.Search(kw, "매입처", "중단", this);
            if (custSearchResult != null)
            {
                txtCustCd.Text = custSearchResult.CustCd;
                txtCustNm.Text = custSearchResult.Sangho;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(Name + ".OpenCustPick", ex);
        }
    }

    private void txtSearch_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            ProSearch();
            e.SuppressKeyPress = true;
        }
    }

    /// <summary>
    /// Saves bounds, window state, every column width and each combo's selected index under the
    /// current user's key.
    /// </summary>
    private void SaveAllSettings()
    {
        try
        {
            using Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmJPLIST08");
            if (registryKey == null)
            {
                return;
            }

            registryKey.SetValue("FORM_LEFT", base.Left, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_TOP", base.Top, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_WIDTH", base.Width, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_HEIGHT", base.Height, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_STATE", (int)base.WindowState, Microsoft.Win32.RegistryValueKind.DWord);
            int lastCol = dgv.Columns.Count - 1;
            for (int i = 0; i <= lastCol; i++)
            {
                registryKey.SetValue($"COL_W_{i}", dgv.Columns[i].Width, Microsoft.Win32.RegistryValueKind.DWord);
            }

            ComboBox[] cboDans = GetCboDans();
            for (int j = 0; j <= 7; j++)
            {
                registryKey.SetValue($"DAN_SEL_{j}", cboDans[j].SelectedIndex, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJPLIST08.SaveAllSettings", ex);
        }
    }

    private void RestoreSettings()
    {
        try
        {
            using Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmJPLIST08");
            if (registryKey == null)
            {
                return;
            }

            int width = RegGetInt(registryKey, "FORM_WIDTH", 1300);
            int height = RegGetInt(registryKey, "FORM_HEIGHT", 720);
            int left = RegGetInt(registryKey, "FORM_LEFT", 60);
            int top = RegGetInt(registryKey, "FORM_TOP", 60);
            // Stored sizes never go below MinimumSize (1300 x 800), so the 720 default height
            // becomes 800.
            width = Math.Max(width, MinimumSize.Width);
            height = Math.Max(height, MinimumSize.Height);
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // A negative position, or one greater than the working area size minus 200, falls back
            // to 60. On a 1920-wide area, left may be at most 1720.
            if (left < 0 || left > workingArea.Width - 200)
            {
                left = 60;
            }

            if (top < 0 || top > workingArea.Height - 200)
            {
                top = 60;
            }

            SetBounds(left, top, width, height);
            int state = RegGetInt(registryKey, "FORM_STATE", 0);
            // Only Maximized is restored; any other stored state opens as Normal.
            base.WindowState = ((state == (int)FormWindowState.Maximized) ? FormWindowState.Maximized : FormWindowState.Normal);
            // Column widths are applied only if a previous save wrote them. A missing value, or
            // one of 10 pixels or less, keeps the default width.
            if (registryKey.GetValue("COL_W_0") != null)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                int lastCol = dgv.Columns.Count - 1;
                for (int i = 0; i <= lastCol; i++)
                {
                    int colWidth = RegGetInt(registryKey, $"COL_W_{i}");
                    if (colWidth > 10)
                    {
                        dgv.Columns[i].Width = colWidth;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJPLIST08.RestoreSettings", ex);
        }
    }

    private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal = 0)
    {
        // Accepts DWord values or strings that parse as an int. Anything else, or a missing value,
        // returns defaultVal.
        object value = rk.GetValue(name);
        if (value == null)
        {
            return defaultVal;
        }

        if (int.TryParse(value.ToString(), out var result))
        {
            return result;
        }

        return defaultVal;
    }

    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtSearch = new TextBox();
        txtStJpCd = new TextBox();
        txtEdJpCd = new TextBox();
        txtCustCd = new TextBox();
        txtCustNm = new TextBox();
        cboStopGb = new ComboBox();
        optSortCode = new RadioButton();
        optSortName = new RadioButton();
        btnPickCust = new Button();
        cboDan1 = new ComboBox();
        cboDan2 = new ComboBox();
        cboDan3 = new ComboBox();
        cboDan4 = new ComboBox();
        cboDan5 = new ComboBox();
        cboDan6 = new ComboBox();
        cboDan7 = new ComboBox();
        cboDan8 = new ComboBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();
        base.Text = "상품단가6";
        base.Tag = "frmJPLIST08";
        BackColor = Color.FromArgb(240, 242, 248);
        // The layout below uses fixed pixel coordinates, which AutoScaleMode.None leaves unscaled.
        base.AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1300, 800);
        base.KeyPreview = true;
        base.ImeMode = ImeMode.Hangul;
        base.WindowState = FormWindowState.Normal;
        base.Size = new Size(1300, 800);
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
        tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 50;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding = new Padding(0, 2, 4, 2);
        Font font = new Font("굴림", 10f, FontStyle.Bold);
        Color color = Color.FromArgb(214, 219, 227);
        int lblY = 2;
        int boxY = 24;
        int row2LblY = 56;
        int row2BoxY = 80;
        int searchX = 0;
        int searchW = 130;
        int danW = 80;
        int danGap = 4;
        // Room for six combos: 6 x (80 + 4) = 504 pixels. With searchW 130 and custW 260, the dan
        // area starts at 390 and the trade-type field at 894.
        int danAreaW = 6 * (danW + danGap);
        int custNmW = 200;
        int custCdW = 60;
        int custX = searchX + searchW;
        int custW = custNmW + custCdW;
        int danX = custX + custW;
        int stopX = danX + danAreaW;
        int stopW = 65;
        Label lblSearch = new Label
        {
            Text = "품명검색",
            AutoSize = false,
            Size = new Size(searchW, 22),
            Location = new Point(searchX, lblY),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = font,
            BackColor = color,
            BorderStyle = BorderStyle.FixedSingle
        };
        txtSearch.Location = new Point(searchX, boxY);
        txtSearch.Size = new Size(searchW, 24);
        txtSearch.MaxLength = 20;
        txtSearch.Font = font;
        txtSearch.BackColor = Color.White;
        Label lblDan = new Label
        {
            Text = "단가",
            AutoSize = false,
            Size = new Size(danAreaW, 22),
            Location = new Point(danX, lblY),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = font,
            BackColor = color,
            BorderStyle = BorderStyle.FixedSingle
        };
        ComboBox[] cboDans = new ComboBox[8] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };
        for (int i = 0; i <= 7; i++)
        {
            ref ComboBox cbo = ref cboDans[i];
            int width = danW;
            cbo.Location = new Point(danX + i * (width + danGap), boxY);
            width = danW;
            cbo.Size = new Size(width, 24);
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
            cbo.Font = font;
            // Only six combos fit the 504-pixel area. The seventh would sit at 390 + 6 x 84 = 894,
            // on top of cboStopGb, so the last two stay hidden.
            cbo.Visible = i < 6;
        }

        Label lblStopGb = new Label
        {
            Text = "거래구분",
            AutoSize = false,
            Size = new Size(stopW, 22),
            Location = new Point(stopX, lblY),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = font,
            BackColor = color,
            BorderStyle = BorderStyle.FixedSingle
        };
        cboStopGb.Location = new Point(stopX, boxY);
        cboStopGb.Size = new Size(stopW, 24);
        cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
        cboStopGb.Font = font;
        int codeLblW = 320;
        Label lblCode = new Label
        {
            Text = "",
            Visible = false,
            AutoSize = false,
            Size = new Size(codeLblW, 22),
            Location = new Point(searchX, row2LblY),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = font,
            BackColor = color,
            BorderStyle = BorderStyle.FixedSingle
        };
        txtStJpCd.Location = new Point(searchX, row2BoxY);
        txtStJpCd.Size = new Size(120, 22);
        txtStJpCd.Visible = false;
        txtEdJpCd.Location = new Point(searchX + 130, row2BoxY);
        txtEdJpCd.Size = new Size(120, 22);
        txtEdJpCd.Visible = false;
        Label lblCust = new Label
        {
            Text = "매입처",
            AutoSize = false,
            Size = new Size(custW, 22),
            Location = new Point(custX, lblY),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = font,
            BackColor = color,
            BorderStyle = BorderStyle.FixedSingle
        };
        txtCustNm.Location = new Point(custX, boxY);
        txtCustNm.Size = new Size(custNmW, 24);
        txtCustNm.ReadOnly = false;
        txtCustNm.BackColor = Color.White;
        txtCustNm.Font = font;
        txtCustNm.TabStop = true;
        txtCustCd.Location = new Point(custX + custNmW, boxY);
        txtCustCd.Size = new Size(custCdW, 24);
        txtCustCd.MaxLength = 20;
        txtCustCd.Font = font;
        txtCustCd.BackColor = Color.White;
        btnPickCust.Text = "…";
        btnPickCust.Location = new Point(custX + custNmW + custCdW, boxY);
        btnPickCust.Size = new Size(0, 0);
        btnPickCust.Visible = false;
        btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnPickCust.FlatStyle = FlatStyle.Flat;
        btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
        btnPickCust.ForeColor = Color.White;
        optSortCode.Text = "코드";
        optSortCode.Location = new Point(stopX + stopW + 8, boxY + 2);
        optSortCode.Size = new Size(56, 20);
        optSortCode.Font = new Font("굴림", 9f, FontStyle.Bold);
        optSortCode.Checked = true;
        optSortName.Text = "상품명";
        optSortName.Location = new Point(stopX + stopW + 64, boxY + 2);
        optSortName.Size = new Size(70, 20);
        optSortName.Font = new Font("굴림", 9f, FontStyle.Bold);
        pnlSearch.Controls.AddRange(new Control[22]
        {
            lblSearch, txtSearch, lblDan, cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7,
            cboDan8, lblStopGb, cboStopGb, lblCode, txtStJpCd, txtEdJpCd, lblCust, txtCustNm, txtCustCd, btnPickCust,
            optSortCode, optSortName
        });
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor = Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.ReadOnly = true;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
        dgv.GridColor = Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgv.RowTemplate.Height = 30;
        DataGridViewCellStyle columnHeadersDefaultCellStyle = dgv.ColumnHeadersDefaultCellStyle;
        columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        columnHeadersDefaultCellStyle.ForeColor = Color.White;
        columnHeadersDefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
        columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
        DataGridViewColumnCollection columns = dgv.Columns;
        DataGridViewColumn[] values = new DataGridViewColumn[22]
        {
            ColTxt("No", 40, DataGridViewContentAlignment.MiddleCenter), ColTxt("품번", 110, DataGridViewContentAlignment.MiddleLeft), ColTxt("품명", 240, DataGridViewContentAlignment.MiddleLeft), ColTxt("규격", 100, DataGridViewContentAlignment.MiddleLeft), ColTxt("단위", 60, DataGridViewContentAlignment.MiddleCenter), ColTxt("입수", 60, DataGridViewContentAlignment.MiddleRight), ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
            ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
            ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight), ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight)
        };
        columns.AddRange(values);
        // Column 0 still receives the row number in ProSearch but is not shown.
        dgv.Columns[0].Visible = false;
        GridStyleHelper.ShowRowNumbers(dgv);
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);
        // Docking is laid out in reverse of this order. The status bar and toolbar claim their
        // edges first, the search panel sits below the toolbar, and the grid fills what remains.
        base.Controls.Add(dgv);
        base.Controls.Add(pnlSearch);
        base.Controls.Add(tsMain);
        base.Controls.Add(stBar);
        ResumeLayout(false);
        PerformLayout();
    }

    private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
    {
        return new DataGridViewTextBoxColumn
        {
            HeaderText = header,
            ReadOnly = true,
            SortMode = DataGridViewColumnSortMode.Programmatic,
            Width = width,
            MinimumWidth = 30,
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding = new Padding(4, 0, 4, 0)
            }
        };
    }

    private Image DrawIcon_Search()
    {
        Bitmap bitmap = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.Clear(Color.Transparent);
            using Pen pen = new Pen(Color.White, 2f);
            graphics.DrawEllipse(pen, 1, 1, 9, 9);
            graphics.DrawLine(pen, 9, 9, 14, 14);
        }

        return bitmap;
    }

    private Image DrawIcon_Print()
    {
        Bitmap bitmap = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.Clear(Color.Transparent);
            using Pen pen = new Pen(Color.White, 1.5f);
            graphics.DrawRectangle(pen, 3, 2, 9, 4);
            graphics.DrawRectangle(pen, 1, 6, 13, 6);
            graphics.DrawRectangle(pen, 4, 9, 7, 5);
        }

        return bitmap;
    }

    private Image DrawIcon_Excel()
    {
        Bitmap bitmap = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.Clear(Color.Transparent);
            using Pen pen = new Pen(Color.White, 2f);
            graphics.DrawLine(pen, 3, 3, 12, 12);
            graphics.DrawLine(pen, 12, 3, 3, 12);
        }

        return bitmap;
    }

    private Image DrawIcon_Close()
    {
        Bitmap bitmap = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.Clear(Color.Transparent);
            using Pen pen = new Pen(Color.White, 2f);
            graphics.DrawLine(pen, 3, 3, 12, 12);
            graphics.DrawLine(pen, 12, 3, 3, 12);
        }

        return bitmap;
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private ToolStrip tsMain
    {
        get => _tsMain;
        set => _tsMain = value;
    }

    /// <summary>
    /// Each control property moves its event handler from the old control to the new one. The
    /// assignments in InitializeComponent_Impl are therefore what wire the events, and reassigning
    /// never leaves a stale or duplicate subscription.
    /// </summary>
    private ToolStripButton btnSearch
    {
        get => _btnSearch;
        set
        {
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private ToolStripButton btnPrint
    {
        get => _btnPrint;
        set
        {
            if (_btnPrint != null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint != null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }

    private ToolStripButton btnExcel
    {
        get => _btnExcel;
        set
        {
            if (_btnExcel != null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private ToolStripButton btnPrintSetup
    {
        get => _btnPrintSetup;
        set
        {
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            }

            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
    }

    private ToolStripButton btnClose
    {
        get => _btnClose;
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private TextBox txtSearch
    {
        get => _txtSearch;
        set
        {
            if (_txtSearch != null)
            {
                _txtSearch.KeyDown -= txtSearch_KeyDown;
            }

            _txtSearch = value;
            if (_txtSearch != null)
            {
                _txtSearch.KeyDown += txtSearch_KeyDown;
            }
        }
    }

    private TextBox txtStJpCd
    {
        get => _txtStJpCd;
        set => _txtStJpCd = value;
    }

    private TextBox txtEdJpCd
    {
        get => _txtEdJpCd;
        set => _txtEdJpCd = value;
    }

    private TextBox txtCustCd
    {
        get => _txtCustCd;
        set => _txtCustCd = value;
    }

    private TextBox txtCustNm
    {
        get => _txtCustNm;
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
            }

            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
            }
        }
    }

    private ComboBox cboStopGb
    {
        get => _cboStopGb;
        set => _cboStopGb = value;
    }

    private RadioButton optSortCode
    {
        get => _optSortCode;
        set => _optSortCode = value;
    }

    private RadioButton optSortName
    {
        get => _optSortName;
        set => _optSortName = value;
    }

    private Button btnPickCust
    {
        get => _btnPickCust;
        set
        {
            if (_btnPickCust != null)
            {
                _btnPickCust.Click -= btnPickCust_Click;
            }

            _btnPickCust = value;
            if (_btnPickCust != null)
            {
                _btnPickCust.Click += btnPickCust_Click;
            }
        }
    }

    private ComboBox cboDan1
    {
        get => _cboDan1;
        set
        {
            if (_cboDan1 != null)
            {
                _cboDan1.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan1 = value;
            if (_cboDan1 != null)
            {
                _cboDan1.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan2
    {
        get => _cboDan2;
        set
        {
            if (_cboDan2 != null)
            {
                _cboDan2.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan2 = value;
            if (_cboDan2 != null)
            {
                _cboDan2.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan3
    {
        get => _cboDan3;
        set
        {
            if (_cboDan3 != null)
            {
                _cboDan3.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan3 = value;
            if (_cboDan3 != null)
            {
                _cboDan3.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan4
    {
        get => _cboDan4;
        set
        {
            if (_cboDan4 != null)
            {
                _cboDan4.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan4 = value;
            if (_cboDan4 != null)
            {
                _cboDan4.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan5
    {
        get => _cboDan5;
        set
        {
            if (_cboDan5 != null)
            {
                _cboDan5.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan5 = value;
            if (_cboDan5 != null)
            {
                _cboDan5.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan6
    {
        get => _cboDan6;
        set
        {
            if (_cboDan6 != null)
            {
                _cboDan6.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan6 = value;
            if (_cboDan6 != null)
            {
                _cboDan6.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan7
    {
        get => _cboDan7;
        set
        {
            if (_cboDan7 != null)
            {
                _cboDan7.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan7 = value;
            if (_cboDan7 != null)
            {
                _cboDan7.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboDan8
    {
        get => _cboDan8;
        set
        {
            if (_cboDan8 != null)
            {
                _cboDan8.SelectedIndexChanged -= cboDan_SelectedIndexChanged;
            }

            _cboDan8 = value;
            if (_cboDan8 != null)
            {
                _cboDan8.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            }
        }
    }

    private DataGridView dgv
    {
        get => _dgv;
        set => _dgv = value;
    }
}

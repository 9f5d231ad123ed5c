using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmBUY012 : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY012";
        private bool _formShown = false;

        public frmBUY012()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }
        #region Form Events
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtJpNm.Focus();   
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY012");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }
        #endregion

        #region Keyboard
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: DoPrint(); return true;
                case Keys.F10: DoExcel(); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region Init
        private void InitDateInputs()
        {
            DateTime now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy");
            txtStMM.Text = now.ToString("MM");
            txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }
        #endregion

        #region LoadCombos
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

        private void LoadCombos()
        {
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            try
            {
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    var rows = cn.Query<(string Code, string Name)>(
                        @"SELECT code_010, name_010 FROM WJ010
                               WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd });

                    foreach (var r in rows)
                    {
                        string disp = (r.Code + " " + r.Name).Trim();
                        cboBuseCd.Items.Add(disp);
                        if (!_buseMap.ContainsKey(disp))
                            _buseMap.Add(disp, r.Code);
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY012.LoadCombos", ex); }
            cboBuseCd.SelectedIndex = 0;
        }

        private string GetBuseCd()
        {
            string t = (cboBuseCd.Text ?? "").Trim();
            if (t.Length == 0)
                return "";
            string code;
            if (_buseMap.TryGetValue(t, out code))
                return code;
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }
        #endregion

        #region Jepum search / validation
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoJepumSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJepumSearch();
                    break;
            }
        }

        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            txtJpCd.Text = "";      
        }

        private void btnPickJp_Click(object sender, EventArgs e) => DoJepumSearch();

        private void DoJepumSearch()
        {
            string nm = (txtJpNm.Text ?? "").Trim();
            if (nm.Length == 0) { txtJpNm.Focus(); return; }
            try
            {
                var res = JepumSearchHelper.SearchAll(nm, this);
                if (res == null) { txtJpNm.SelectAll(); return; }
                txtJpNm.Text = res.JpNm;
                txtJpCd.Text = res.JpCd;
                ProSearch();          
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY012.DoJepumSearch", ex); }
        }
        #endregion
        private void ProSearch()
        {
            string stY = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string enD = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            if (!IsYmd8(stY) || !IsYmd8(enD))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }

            string jpCd = txtJpCd.Text.Trim();
            if (jpCd.Length == 0)
            {
                MessageBox.Show("상품을 반드시 입력 후 조회하세요.", Text);
                txtJpNm.Focus();
                return;
            }

            string buseCd = GetBuseCd();

            try
            {
                Cursor = Cursors.WaitCursor;

                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                decimal tEaqty = 0, tAmt = 0, tVat = 0, tHap = 0;
                int cnt = 0;

                var query = new LedgerQuery
                {
                    Saup    = AppGlobals.SaupCd,
                    StartYmd = stY,
                    EndYmd   = enD,
                    JpCd     = jpCd,
                    Buse     = buseCd.Length > 0 ? buseCd : null
                };

                IReadOnlyList<SylaFen.Core.Models.Buy012Row> rows;
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var req = new PurchaseRepository(WinFormsDbConnectionProvider.Instance);
                    rows = new SylaFen.Core.Services.PurchaseService(req).GetSingleItemSales(query);
                }
                else
                    rows = QuatafenApiClient.Instance.GetSingleItemSalesAsync(query).GetAwaiter().GetResult();

                foreach (var r in rows)
                {
                    decimal eaqty = r.eaqty_120.GetValueOrDefault(0);
                    decimal amt   = r.amt_120.GetValueOrDefault(0);
                    decimal vat   = r.vat_120.GetValueOrDefault(0);
                    decimal hap   = r.hap_120.GetValueOrDefault(0);
                    string gubun  = (r.gubun_120 ?? "").Trim();
                    string gubunDisp = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
                    dgv.Rows.Add(
                        (r.custcd_120 ?? "").Trim(),
                        (r.sangho_030 ?? "").Trim(),
                        FmtN(eaqty), FmtN(amt), FmtN(vat), FmtN(hap), gubunDisp);
                    tEaqty += eaqty;
                    tAmt   += amt;
                    tVat   += vat;
                    tHap   += hap;
                    cnt++;
                }
                if (cnt > 0)
                {
                    dgvHap.Rows.Add(FmtN(tEaqty), FmtN(tAmt), FmtN(tVat), FmtN(tHap), "");
                    dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                    var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
                    hapStyle.BackColor = Color.FromArgb(255, 245, 220);
                    hapStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                    hapStyle.ForeColor = Color.Black;
                    int ti = dgv.Rows.Add("", "합계",
                        FmtN(tEaqty), FmtN(tAmt), FmtN(tVat), FmtN(tHap), "");
                    var totStyle = dgv.Rows[ti].DefaultCellStyle;
                    totStyle.BackColor = Color.FromArgb(220, 226, 240);
                    totStyle.Font      = new Font("굴림", 10f, FontStyle.Bold);
                }
                lblStatus.Text = $"  조회 완료 — 거래처 {cnt:#,##0}곳  /  {stY}~{enD}";
                if (cnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY012.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); dgvHap.ResumeLayout(); Cursor = Cursors.Default; }
        }

        #region Toolbar button handlers / event wiring
        private void btnStPick_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
        private void btnEdPick_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => DoPrint();
        private void btnExcel_Click(object sender, EventArgs e) => DoExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();
        private void DoPrint()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.PrintGrid(this, dgv, "단품매출집계", BuildCondStr());
        }
        private void DoExcel()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.ExcelExport(this, dgv, "단품매출집계 " + StYmd() + "~" + EdYmd(), BuildCondStr());
        }
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            TextBox[] flow = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd };
            for (int i = 0; i < flow.Length; i++)
            {
                if (sender == flow[i])
                {
                    if (sender == txtJpCd) { ProSearch(); return; }
                    if (i + 1 < flow.Length) { flow[i + 1].Focus(); flow[i + 1].SelectAll(); }
                    return;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                BeginInvoke((Action)(() => tb.SelectAll()));
        }

        #endregion

        #region Helpers
        private string StYmd() => txtStYY.Text.Trim().PadLeft(4, '0') + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
        private string EdYmd() => txtEdYY.Text.Trim().PadLeft(4, '0') + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');

        private string BuildCondStr()
        {
            List<string> parts = new List<string>();
            parts.Add("매출일 : " + StYmd() + " ~ " + EdYmd());
            string jp = (txtJpNm.Text ?? "").Trim();
            string jpc = (txtJpCd.Text ?? "").Trim();
            if (jp.Length > 0)
                parts.Add(jpc.Length > 0 ? $"상품 : {jp} ({jpc})" : "상품 : " + jp);
            string bu = (cboBuseCd.Text ?? "").Trim();
            if (bu.Length > 0)
                parts.Add("영업부서 : " + bu);
            return string.Join("    ", parts);
        }

        private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

        private static string FmtN(decimal? v) => (v == null || v == 0m) ? "" : v.Value.ToString("#,##0.##");
        private static string FmtN(decimal v) => (v == 0m) ? "" : v.ToString("#,##0.##");

        #endregion

        #region Settings
        private void SaveSettings()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null)
                        return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null)
                        return;
                    int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1200));
                    int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760));
                    int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 50));
                    int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 50));
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }
        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmSAIP01 : System.Windows.Forms.Form
    {
        public frmSAIP01() : base()
        {
            InitializeComponent();
            InitializeComponent_Impl();
        }

        private bool _formShown;
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSAIP01";

        private IContainer components;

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

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1180, 720);
            this.Name = "frmSAIP01";
            this.Text = "사입품매입장";
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
            this.ResumeLayout(false);
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtSTYY.Focus();
            txtSTYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSAIP01");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:  ProSearch(); return true;
                case Keys.F9:  DoPrint();   return true;
                case Keys.F10: DoExcel();   return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            DateTime n = DateTime.Now;
            txtSTYY.Text = n.ToString("yyyy");
            txtSTMM.Text = n.ToString("MM");
            txtSTDD.Text = n.ToString("dd");
        }

        /// <summary>주문구분 · 영업부서(P) · 배송부서(C)</summary>
        private void LoadCombos()
        {
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                foreach (var n in cn.Query<string>(@"
                    SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O'
                    GROUP BY name_010 ORDER BY MIN(code_010) ASC", new { S = AppGlobals.SaupCd }).AsList())
                    if (SS(n).Length > 0) cboOrGb.Items.Add(SS(n));
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP01.LoadCombos(orgb)", ex); }
            int oi = cboOrGb.Items.IndexOf("시장사입");
            cboOrGb.SelectedIndex = oi >= 0 ? oi : 0;

            cboBuse.Items.Clear();
            cboBuse.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                foreach (var r in cn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd }).AsList())
                    cboBuse.Items.Add((r.Code + " " + r.Name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP01.LoadCombos(buse)", ex); }
            cboBuse.SelectedIndex = 0;

            cboCar.Items.Clear();
            cboCar.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                foreach (var r in cn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd }).AsList())
                    cboCar.Items.Add((r.Code + " " + r.Name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP01.LoadCombos(car)", ex); }
            cboCar.SelectedIndex = 0;
        }

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox[] order = { txtSTYY, txtSTMM, txtSTDD };
            int idx = Array.IndexOf(order, sender);
            if (idx >= 0 && idx < order.Length - 1)
            {
                order[idx + 1].Focus();
                order[idx + 1].SelectAll();
            }
            else txtCustNm.Focus();
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtSTYY, txtSTMM, txtSTDD);
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // 바뀌면 code 초기화 — 미입력이면 전체 대상 조회.
            txtCustCd.Text = "";
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoCustSearch();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
            }
        }

        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var res = CustSearchHelper.Search(key, "매입처", "", this);
                if (res == null) return;
                txtCustNm.Text = res.Sangho;
                txtCustCd.Text = res.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP01.DoCustSearch", ex); }
        }

        #region 조회 — 매입처별 그룹/중계 구조

        private void ProSearch()
        {
            string ymd = StYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("매입일을 확인하세요.", Text);
                txtSTYY.Focus();
                return;
            }
            string saup    = AppGlobals.SaupCd;
            string orgb    = SS(cboOrGb.Text);
            string busecd  = CodeOf(cboBuse);
            string carcd   = CodeOf(cboCar);
            string custcd  = SS(txtCustCd.Text);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvDetail.Rows.Clear();

                int itemCount = 0;
                int storeCount = 0;
                decimal grandQty = 0;

                using (var cn = DbHelper.GetMainConnection())
                {
                    string extra = "";
                    if (custcd.Length > 0) extra += " AND m.custcd_020 = @C";
                    if (orgb.Length > 0)   extra += " AND m.orgb_020 = @O";
                    if (busecd.Length > 0) extra += " AND a.buse_120 = @B";
                    if (carcd.Length > 0)  extra += " AND a.custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND car_030 = @CR)";

                    // 상단 요약 그리드.
                    // 매출 행을 JOIN WJ020 (orgb='시장사입') 로 매입처+상품별 SUM(totqty) 집계.
                    string sql = @"
SELECT m.custcd_020, ISNULL(c.sangho_030,'') AS sangho,
       a.jpcd_120, m.jpnm_020, m.danwi_020,
       SUM(a.totqty_120) AS totqty
  FROM WJ120 a
  INNER JOIN WJ020 m ON a.jpcd_120 = m.jpcd_020
  LEFT  JOIN WJ030 c ON m.custcd_020 = c.custcd_030 AND c.saup_030 = @S
 WHERE a.saup_120=@S AND a.ymd_120 = @Y
   AND RTRIM(m.orgb_020) = N'시장사입'
   AND ISNULL(a.totqty_120,0) <> 0
   AND a.gubun_120 = N'매출' " + extra + @"
 GROUP BY m.custcd_020, c.sangho_030, a.jpcd_120, m.jpnm_020, m.danwi_020
 ORDER BY c.sangho_030, m.jpnm_020 ASC";

                    var items = cn.Query<ItemRow>(sql,
                        new { S = saup, Y = ymd, C = custcd, O = orgb, B = busecd, CR = carcd }).AsList();

                    // 수량내역 — 매입처|상품별 매출 수량을 슬래시 문자열로 모은 딕셔너리.
                    var qtyDetail = LoadQtyDetail(cn, saup, ymd, orgb, busecd, custcd, carcd);

                    // 상품별 상단 요약 행 — 수량내역 열에 슬래시 내역 표시.
                    string prevStoreKey = null;
                    string prevStoreName = "";
                    decimal subtotal = 0;
                    foreach (var row in items)
                    {
                        string storeKey = SS(row.custcd_020);
                        string storeName = SS(row.sangho);
                        decimal qty = row.totqty ?? 0;

                        if (prevStoreKey == null || storeKey != prevStoreKey)
                        {
                            if (prevStoreKey != null)
                                AddSubtotalRow(prevStoreName, subtotal);
                            AddHeaderRow(storeName);
                            storeCount++;
                            subtotal = 0;
                            prevStoreKey = storeKey;
                            prevStoreName = storeName;
                        }

                        string qtyKey = storeKey + "|" + SS(row.jpcd_120);
                        qtyDetail.TryGetValue(qtyKey, out string qtyText);
                        qtyText = qtyText ?? "";

                        int ri = dgv.Rows.Add(SS(row.jpcd_120), SS(row.jpnm_020), SS(row.danwi_020), FmtQ(qty), qtyText);
                        dgv.Rows[ri].Tag = SS(row.jpcd_120);
                        subtotal += qty;
                        grandQty += qty;
                        itemCount++;
                    }

                    if (prevStoreKey != null)
                    {
                        AddSubtotalRow(prevStoreName, subtotal);
                        AddTotalRow(grandQty);
                    }
                }

                lblStatus.Text = $"  조회 완료 — 매입처 {storeCount:#,##0}개 / 상품 {itemCount:#,##0}건  /  매입일 {FmtYmd(ymd)}";
                if (itemCount == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSAIP01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>매출 수량 슬래시 문자열(/1/1001/2) 딕셔너리 — key = custcd|jpcd, value = 슬래시 문자열.</summary>
        private static System.Collections.Generic.Dictionary<string, string> LoadQtyDetail(
            SqlConnection cn, string saup, string ymd, string orgb, string busecd, string custcd, string carcd)
        {
            var dict = new System.Collections.Generic.Dictionary<string, string>(StringComparer.Ordinal);
            try
            {
                string extra = "";
                if (custcd.Length > 0) extra += " AND m.custcd_020 = @C";
                if (orgb.Length > 0)   extra += " AND m.orgb_020 = @O";
                if (busecd.Length > 0) extra += " AND a.buse_120 = @B";
                if (carcd.Length > 0)  extra += " AND a.custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND car_030 = @CR)";

                string sql = @"
SELECT m.custcd_020, a.jpcd_120, a.totqty_120
  FROM WJ120 a
  INNER JOIN WJ020 m ON a.jpcd_120 = m.jpcd_020
 WHERE a.saup_120=@S AND a.ymd_120 = @Y
   AND RTRIM(m.orgb_020) = N'시장사입'
   AND ISNULL(a.totqty_120,0) <> 0
   AND a.gubun_120 = N'매출' " + extra + @"
 ORDER BY m.custcd_020, a.jpcd_120 ASC";

                var sb = new System.Text.StringBuilder();
                string prevKey = null;
                foreach (var r in cn.Query<QtyDetailRow>(sql,
                    new { S = saup, Y = ymd, C = custcd, O = orgb, B = busecd, CR = carcd }).AsList())
                {
                    string k = SS(r.custcd_020) + "|" + SS(r.jpcd_120);
                    if (k != prevKey)
                    {
                        if (prevKey != null) dict[prevKey] = sb.ToString();
                        sb.Clear();
                        prevKey = k;
                    }
                    sb.Append('/').Append((r.totqty_120 ?? 0).ToString("#,##0.##"));
                }
                if (prevKey != null) dict[prevKey] = sb.ToString();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP01.LoadQtyDetail", ex); }
            return dict;
        }

        private void AddHeaderRow(string sangho)
        {
            int ri = dgv.Rows.Add("", "▣ " + sangho, "", "", "");
            var st = dgv.Rows[ri].DefaultCellStyle;
            st.BackColor = Color.FromArgb(222, 230, 244);
            st.ForeColor = Color.Black;
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        private void AddSubtotalRow(string sangho, decimal qty)
        {
            int ri = dgv.Rows.Add("", "소계", "", FmtQ(qty), "");
            var st = dgv.Rows[ri].DefaultCellStyle;
            st.BackColor = Color.FromArgb(236, 240, 248);
            st.ForeColor = Color.Black;
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        private void AddTotalRow(decimal qty)
        {
            // 수량 열에만 총합계 표시.
            int ri = dgv.Rows.Add("", "총합계", "", FmtQ(qty), "");
            var st = dgv.Rows[ri].DefaultCellStyle;
            st.BackColor = Color.FromArgb(210, 218, 235);
            st.ForeColor = Color.Black;
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            var tag = dgv.Rows[e.RowIndex].Tag as string;
            if (string.IsNullOrEmpty(tag)) { dgvDetail.Rows.Clear(); return; }
            LoadDetail(tag);
        }

        /// <summary>상품 행 선택 시 하단 전표 상세(일자, 전표, 상호, 수량) 로딩.</summary>
        private void LoadDetail(string jpcd)
        {
            string ymd = StYmd();
            if (!IsYmd8(ymd)) return;
            string saup = AppGlobals.SaupCd;
            string busecd = CodeOf(cboBuse);
            string carcd  = CodeOf(cboCar);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgvDetail.SuspendLayout();
                dgvDetail.Rows.Clear();

                using var cn = DbHelper.GetMainConnection();
                string extra = "";
                if (busecd.Length > 0) extra += " AND a.buse_120 = @B";
                if (carcd.Length > 0)  extra += " AND c.car_030 = @CR";

                string sql = @"
SELECT DISTINCT
       SUBSTRING(a.ymd_120,1,4)+'-'+SUBSTRING(a.ymd_120,5,2)+'-'+SUBSTRING(a.ymd_120,7,2) AS ymd,
       a.junno_120, a.custcd_120, ISNULL(c.sangho_030,'') AS sangho_030, a.totqty_120
  FROM WJ120 a
  INNER JOIN WJ030 c ON a.custcd_120 = c.custcd_030 AND c.saup_030 = @S
 WHERE a.saup_120=@S AND a.ymd_120 = @Y
   AND a.jpcd_120 = @J
   AND a.gubun_120 = N'매출' " + extra + @"
 ORDER BY a.junno_120 ASC";

                int cnt = 0;
                foreach (var r in cn.Query<DetailRow>(sql,
                    new { S = saup, Y = ymd, J = jpcd, B = busecd, CR = carcd }).AsList())
                {
                    dgvDetail.Rows.Add(SS(r.ymd),
                        r.junno_120.HasValue ? r.junno_120.Value.ToString("0") : "",
                        SS(r.custcd_120), SS(r.sangho_030), FmtQ(r.totqty_120 ?? 0));
                    cnt++;
                }
                lblDetail.Text = $"  전표 상세 — 상품 {jpcd}  ({cnt:#,##0}건)";
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP01.LoadDetail", ex); }
            finally
            {
                dgvDetail.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // Dapper 매핑용 DTO.
        private class ItemRow
        {
            public string custcd_020 { get; set; }
            public string sangho     { get; set; }
            public string jpcd_120   { get; set; }
            public string jpnm_020   { get; set; }
            public string danwi_020  { get; set; }
            public decimal? totqty   { get; set; }
        }
        private class DetailRow
        {
            public string ymd       { get; set; }
            public decimal? junno_120 { get; set; }
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public decimal? totqty_120 { get; set; }
        }
        private class QtyDetailRow
        {
            public string custcd_020 { get; set; }
            public string jpcd_120   { get; set; }
            public decimal? totqty_120 { get; set; }
        }
        #endregion

        #region 버튼 — 인쇄/엑셀/설정/닫기

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e)  { DoPrint(); }
        private void btnExcel_Click(object sender, EventArgs e)  { DoExcel(); }
        private void btnSettings_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e)  { this.Close(); }

        private void DoPrint()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "사입품매입장", BuildCond());
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
            GridReportHelper.ExcelExport(this, dgv, "사입품매입장 " + FmtYmd(StYmd()), BuildCond());
        }

        private string BuildCond()
        {
            var parts = new System.Collections.Generic.List<string>();
            parts.Add("매입일 : " + FmtYmd(StYmd()));
            string orgb = SS(cboOrGb.Text);
            parts.Add(orgb.Length > 0 ? "주문구분 : " + orgb : "주문구분 : 전체");
            string busecd = SS(cboBuse.Text);
            if (busecd.Length > 0) parts.Add("영업부서 : " + busecd);
            string carcd = SS(cboCar.Text);
            if (carcd.Length > 0) parts.Add("배송부서 : " + carcd);
            string custNm = SS(txtCustNm.Text);
            if (custNm.Length > 0) parts.Add("매입처 : " + custNm);
            return "[ " + string.Join("   ", parts) + " ]";
        }

        #endregion

        #region 유틸

        /// <summary>txtSTYY/MM/DD 를 "yyyyMMdd" 로 조립.</summary>
        private string StYmd()
        {
            return txtSTYY.Text.Trim().PadLeft(4, '0')
                 + txtSTMM.Text.Trim().PadLeft(2, '0')
                 + txtSTDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>콤보 값에서 선두 코드 추출. 공백 포함시 첫 공백 앞, 없으면 전체.</summary>
        private static string CodeOf(ComboBox cbo)
        {
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int sp = s.IndexOf(' ');
            return (sp > 0 ? s.Substring(0, sp) : s).Trim();
        }

        private static string SS(string s) => (s ?? "").Trim();

        private static bool IsYmd8(string s)
        {
            DateTime t;
            return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out t);
        }

        private static string FmtYmd(string ymd)
        {
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>수량 → "#,##0.##" 표시. 0 이면 빈 문자열(품목 행의 수량 열 공백).</summary>
        private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        #endregion

        #region 폼 설정 레지스트리 저장/복원 (표준 패턴)

        private void SaveSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                this.SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 30)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 30)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1180)), this.MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)), this.MinimumSize.Height));
            }
            catch { }
        }

        #endregion
    }
}

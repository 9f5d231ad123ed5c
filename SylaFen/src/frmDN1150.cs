/*
 * Runs a Windows Forms screen that builds one order for a supplier, with a header of date,
 * supplier and codes above an item grid. On load it restores saved settings, fills the code combos
 * from WJ010 and WJ050 (keeping code-to-text maps for later selection), sets today's date and
 * applies the quantity rule. Picking a supplier, either by name search or from the order-list
 * dialog, fills the header, pulls the supplier's salesperson and department from WJ030 and calls
 * ProMaxNo. Function keys drive search, save, print, Excel, delete and printer setup. Closing
 * saves window settings and runs pg_WJ310_summary for the header date.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// frmDN1150 — 발주 등록·수정.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN1150 : Form
    {
        public frmDN1150()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            dgv.CellBeginEdit += dgv_CellBeginEditLock;
            Load += Form_Load;
            Shown += Form_Shown;
            WireF3Back();
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Registry key path for this form.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1150";
        /// <summary>
        /// Set to true in Form_Shown; Form_Resize saves nothing until then.
        /// </summary>
        bool _formShown;
        /// <summary>
        /// True only while LoadFromOrderList is setting the order-number combo; a finally block
        /// resets it, so an exception cannot leave it set.
        /// </summary>
        bool _suppressJun;
        Button btnOrdList;

        // 격자 컬럼 인덱스
        const int G_JPCD = 0;
        /// <summary>
        /// Fixed grid column positions; a column added or moved in the grid must be matched here,
        /// or reads and writes will land in the wrong cell.
        /// </summary>
        const int G_BAR = 1;
        const int G_JPNM = 2;
        const int G_UNIT = 3;
        const int G_DANWI020 = 4;
        const int G_GUBUN = 5;
        const int G_DANWI = 6;
        const int G_M3 = 7;
        const int G_M2 = 8;
        const int G_M1 = 9;
        const int G_AVG = 10;
        const int G_PREVSALE = 11;
        const int G_HUN = 12;
        const int G_DANGSALE = 13;
        const int G_SO = 14;
        const int G_OR = 15;
        const int G_OUT = 16;
        const int G_OUTYMD = 17;
        const int G_IB = 18;
        const int G_INYMD = 19;
        const int G_VATGB = 20;
        const int G_MEMO = 21;
        const int G_ORBOX = 22;
        const int G_OUTMEMO = 23;
        const int G_CNT = 24;
        const int G_AVG_B = 25;
        const int G_AVG_E = 26;
        const int G_PREV_B = 27;
        const int G_PREV_E = 28;
        const int G_DANG_B = 29;
        const int G_DANG_E = 30;
        const int G_HUN_B = 31;
        const int G_HUN_E = 32;
        const int G_SO_B = 33;
        const int G_SO_E = 34;
        const int G_OUT_B = 35;
        const int G_OUT_E = 36;
        const int G_IB_B = 37;
        const int G_IB_E = 38;

        decimal _jpCnt;
        Label _hdOrBox;
        Label _hdOrQty;
        Label _hdJp;
        Label _hdUnit;
        Label _hdDanwi;
        Label _hdSo;
        Label _hdVat;
        Label _hdMemo;
        TextBox txtBar;
        TextBox txtM3;
        TextBox txtM2;
        TextBox txtM1;
        TextBox txtAvg;
        TextBox txtPrev;
        TextBox txtHun;
        TextBox txtDang;
        TextBox txtAvgB;
        TextBox txtPrevB;
        TextBox txtDangB;
        TextBox txtHunB;
        TextBox txtSoB;
        Label _hdBar;
        Label _hdM3;
        Label _hdM2;
        Label _hdM1;
        Label _hdAvg;
        Label _hdPrev;
        Label _hdHun;
        Label _hdDang;
        StockCalc _lastStock;

        System.ComponentModel.IContainer components;
        ToolStrip _tsMain;
        ToolStripButton _btnSearch;
        ToolStripButton _btnSave;
        ToolStripButton _btnDelete;
        ToolStripButton _btnPrint;
        ToolStripButton _btnExcel;
        ToolStripButton _btnSettings;
        ToolStripButton _btnClose;
        Panel pnlHdr;
        TextBox _txtYY;
        TextBox _txtMM;
        TextBox _txtDD;
        TextBox _txtCustNm;
        TextBox _txtCustCd;
        Button _btnPickCust;
        ComboBox _cboDanGb;
        ComboBox _cboJUNNO;
        ComboBox _cboCENTER;
        ComboBox _cboBuse;
        ComboBox _cboSacd;
        Label lblCustMg;
        TextBox _txtJpCd;
        TextBox _txtJEPUM;
        Button _btnPickJp;
        TextBox _txtUNIT;
        TextBox _txtJpDanwi;
        ComboBox _cboGUBUN;
        ComboBox _cboDANWI;
        TextBox _txtSoQty;
        TextBox txtOrBox;
        TextBox _txtOrQty;
        TextBox _txtVatGb;
        TextBox _txtMEMO;
        Button _btnAdd;
        DataGridView _dgv;
        StatusStrip stBar;
        ToolStripStatusLabel lblStatus;

        // 발주서 출력
        OrderCo _oCo;
        List<OrderLine> _oLines;
        int _oPageIdx;
        int _oTotalPages;
        const float O_HDR_T = 238f;
        const float O_HDR_B = 254f;
        const float O_ROW_H = 15f;
        const float O_SUM_H = 15f;
        const float O_FOOT_H = 34f;
        const float O_PAGE_BM = 26f;

        /// <summary>
        /// Since _qtyRule starts at '2', this is true until something assigns a different rule
        /// character.
        /// </summary>
        bool SplitQtyView => _qtyRule == '2';

        string _jpVatGb = "과세";
        char _qtyRule = '2';
        string _oCustNm = "";
        int _oRowsPerPage = 30;
        float _oPageHpt = 842f;

        /// <summary>
        /// Gives F3 a step back to the previous entry field, and gives Enter in the box-quantity
        /// field a step forward to the piece quantity.
        /// </summary>
        private void WireF3Back()
        {
            // Each target is a lambda evaluated when the key is pressed, so the piece-quantity
            // entry goes back to the box field only if that field is visible at that moment and
            // otherwise to the product field.
            var map = new List<(Control c, Func<Control> back)>
            {
                (txtMM,     () => txtYY),
                (txtDD,     () => txtMM),
                (txtCustNm, () => txtDD),
                (cboJUNNO,  () => txtCustNm),
                (txtJEPUM,  () => cboJUNNO),
                (cboDANWI,  () => txtJEPUM),
                (txtOrBox,  () => txtJEPUM),
                (txtOrQty,  () => txtOrBox.Visible ? (Control)txtOrBox : txtJEPUM),
                (txtMEMO,   () => txtOrQty),
            };
            // Each control gets its own handler; any key other than F3 passes through untouched.
            foreach (var (c, back) in map)
                c.KeyDown += (s, e) =>
                {
                    if (e.KeyCode != Keys.F3) return;
                    // Suppressing the key keeps F3 from also reaching the control that had focus.
                    e.SuppressKeyPress = true; e.Handled = true;
                    Control to = back();
                    to.Focus();
                    // Selecting the whole text lets the user type over it; combo targets only
                    // receive focus.
                    if (to is TextBox tb) ((TextBoxBase)tb).SelectAll();
                };

            // Enter in the box-quantity field moves to the piece-quantity field with its text
            // selected.
            txtOrBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                e.SuppressKeyPress = true;
                txtOrQty.Focus(); txtOrQty.SelectAll();
            };
        }

        /// <summary>
        /// LoadCombos must run before InitDefaults, because InitDefaults sets SelectedIndex to 0 on
        /// the type and unit combos, which throws if their items are not yet filled.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
            ApplyQtyRule();
        }

        // 폼이 완전히 표시된 뒤 초점
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }

        /// <summary>
        /// Settings are saved only when the window is not minimized.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The summary procedure gets the business code, the header date from Combine, "00" and
            // the employee code, with a 300-second timeout. Any failure is swallowed, so the menu
            // tab is still removed.
            try
            {
                using var cn = DbHelper.GetMainConnection();
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U",
                    new { S = AppGlobals.SaupCd, Y = Combine(), Ce = "00", U = AppGlobals.EmpCd },
                    commandTimeout: 300);
            }
            catch { }
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN1150");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown)            // 최초 지오메트리 적용(Shown 전) 무시 → 리셋 방지
                return;
            // Each resize after the form is shown saves settings, unless the window is minimized.
            if (WindowState != FormWindowState.Minimized) SaveSettings();
        }

        /// <summary>
        /// Handling function keys at form level makes them work whatever control has focus. Each
        /// handled key returns true even when the user answers No, so the key never reaches that
        /// control. F6 searches without asking, and delete uses DeleteConfirm instead of
        /// MessageBox.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();              // 조회
                    return true;
                case Keys.F8:
                    if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();            // 저장
                    return true;
                case Keys.F9:
                    if (MessageBox.Show("출력 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        DoPrint();            // 인쇄
                    return true;
                case Keys.F10:
                    if (MessageBox.Show("엑셀 변환 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        DoExcel();            // 엑셀 변환
                    return true;
                case Keys.F11:
                    if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProDelete();          // 삭제
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this); // 프린터 설정
                    return true;
                case Keys.Escape:
                    Close();                  // 닫기
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ────────────────────────────────────────────────────────────────────
        // 초기화·초기값
        // ────────────────────────────────────────────────────────────────────
        void InitDefaults()
        {
            // The parts are zero-padded, so the fifth day of a month becomes "05".
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            cboGUBUN.SelectedIndex = 0;
            cboDANWI.SelectedIndex = 0;
            SetPeriodHeaders(Combine());
        }

        // ────────────────────────────────────────────────────────────────────
        // 공용 WJ010/050 콤보 (TEXT = "코드 명칭")
        // ────────────────────────────────────────────────────────────────────
        readonly Dictionary<string, string> _centerMap = new Dictionary<string, string>();
        /// <summary>
        /// Each map goes from code to the full "code name" item text, so SelectByCode can select an
        /// item by code alone.
        /// </summary>
        readonly Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        readonly Dictionary<string, string> _saMap = new Dictionary<string, string>();

        /// <summary>
        /// Every code combo gets a blank first item, so index 0 means no code. If the query fails,
        /// the error is logged and the combos keep the blank entry plus whatever rows were already
        /// added.
        /// </summary>
        void LoadCombos()
        {
            cboCENTER.Items.Clear(); _centerMap.Clear();
            cboBuse.Items.Clear(); _buseMap.Clear();
            cboSacd.Items.Clear(); _saMap.Clear();
            cboCENTER.Items.Add("");
            cboBuse.Items.Add("");
            cboSacd.Items.Add("");
            cboDanGb.Items.Clear(); cboDanGb.Items.AddRange(new object[] { "", "A", "B", "C", "D", "E", "F", "G", "H" });
            cboGUBUN.Items.Clear(); cboGUBUN.Items.AddRange(new object[] { "매입", "반품", "폐기", "샘플" });
            cboDANWI.Items.Clear(); cboDANWI.Items.AddRange(new object[] { "EA", "BOX" });
            try
            {
                using var cn = DbHelper.GetMainConnection();
                FillCode(cn, cboCENTER, _centerMap, "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010");
                FillCode(cn, cboBuse, _buseMap, "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010");
                // Salespeople are sorted by name, unlike the WJ010 lists, which are sorted by
                // code.
                foreach (var r in cn.Query<(string cd, string nm)>("SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050=@S ORDER BY sanm_050 ASC", new { S = AppGlobals.SaupCd }).AsList())
                {
                    string txt = (r.cd + " " + r.nm).Trim();
                    cboSacd.Items.Add(txt);
                    // A repeated code still adds a list item, but the map keeps the text of the
                    // first row.
                    if (!_saMap.ContainsKey(r.cd)) _saMap.Add(r.cd, txt);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1150.LoadCombos", ex); }
            // The selections are reset after the try block, so they run even when loading fails;
            // index 0 exists because the blank item was added before the query.
            cboCENTER.SelectedIndex = 0;
            cboBuse.SelectedIndex = 0;
            cboSacd.SelectedIndex = 0;
            cboGUBUN.SelectedIndex = 0;
            cboDANWI.SelectedIndex = 0;
        }

        void FillCode(Microsoft.Data.SqlClient.SqlConnection cn, ComboBox cbo, Dictionary<string, string> map, string sql)
        {
            foreach (var r in cn.Query<(string cd, string nm)>(sql, new { S = AppGlobals.SaupCd }).AsList())
            {
                string txt = (r.cd + " " + r.nm).Trim();
                cbo.Items.Add(txt);
                if (!map.ContainsKey(r.cd)) map.Add(r.cd, txt);
            }
        }

        /// <summary>
        /// A blank or null code selects index 0 (the blank entry), or -1 when the list is empty. A
        /// code found in the map selects its item, and any other code is put into the combo text as
        /// typed.
        /// </summary>
        static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string code)
        {
            code = (code ?? "").Trim();
            if (code.Length == 0) { cbo.SelectedIndex = cbo.Items.Count > 0 ? 0 : -1; return; }
            if (map.TryGetValue(code, out string txt)) cbo.SelectedItem = txt; else cbo.Text = code;
        }

        /// <summary>콤보 TEXT("코드 명칭")에서 코드 부분만 추출.</summary>
        static string CodeOf(ComboBox cbo)
        {
            // Trim removes leading spaces, so a space can never be at index 0. For example, "M01
            // Head" yields "M01", and text with no space is returned whole.
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // ────────────────────────────────────────────────────────────────────
        // 발주일자 (Enter = 다음 칸 전진)
        // ────────────────────────────────────────────────────────────────────
        void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves year to month, month to day, and any other sender (the day field) to the
            // supplier name.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            else { txtCustNm.Focus(); txtCustNm.SelectAll(); }
        }

        void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter and F1 both start the supplier search.
                case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            }
        }

        // 거래처명이 바뀌면 거래처코드도 초기화
        void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code too, so a stale supplier code is never saved
            // under a blank or different name.
            txtCustCd.Text = "";
        }

        void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        /// <summary>
        /// A blank name starts no search and just returns focus to the name field.
        /// </summary>
        void DoCustSearch()
        {
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // The grid is cleared before the search, so even a cancelled search (null result)
                // leaves it empty.
                dgv.Rows.Clear();
                var r = CustSearchHelper.Search(kw, "매입처", "중단", this, null, null, null, false);
                if (r == null) return;
                ApplyCust(r);
                cboJUNNO.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1150.DoCustSearch", ex); }
        }

        /// <summary>
        /// The name must be set before the code: setting the name fires TextChanged, which blanks
        /// the code.
        /// </summary>
        void ApplyCust(CustSearchResult r)
        {
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
            // A supplier with no value here gets "A".
            cboDanGb.Text = string.IsNullOrEmpty(r.IbGb) ? "A" : r.IbGb.Trim();
            SelectByCode(cboCENTER, _centerMap, r.CenterCd);
            lblCustMg.Text = (r.CustMg ?? "").Trim();
            LoadCustSaBuse(r.CustCd);
            ProMaxNo();
        }

        // 발주목록 선택 → 해당 건 자동 로드.
        void btnOrdList_Click(object sender, EventArgs e)
        {
            // If the header date does not parse as yyyyMMdd, today is used. The list then opens
            // over the month up to that date.
            DateTime d;
            if (!DateTime.TryParseExact(Combine(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out d))
                d = DateTime.Today;
            using (var f = new frmDN1150List(d.AddMonths(-1), d, "", "", "발주목록", true))
            {
                // Cancelling the dialog leaves the form as it was.
                if (f.ShowDialog(this) != DialogResult.OK) return;
                LoadFromOrderList(f.SelYmd, f.SelCustCd, f.SelSangho, f.SelJunno);
            }
        }

        void LoadFromOrderList(string ymd, string custCd, string sangho, int junno)
        {
            // Returns without changes unless the date is exactly eight characters, a supplier code
            // is given and the order number is nonzero.
            if (string.IsNullOrEmpty(ymd) || ymd.Length != 8 || string.IsNullOrEmpty(custCd) || junno == 0) return;
            try
            {
                // Splits yyyyMMdd into parts of 4, 2 and 2 characters.
                txtYY.Text = ymd.Substring(0, 4);
                txtMM.Text = ymd.Substring(4, 2);
                txtDD.Text = ymd.Substring(6, 2);
                dgv.Rows.Clear();
                // ApplyCust runs ProMaxNo, so the order number is set afterwards to override it.
                ApplyCust(frmDN1150List.LookupCust(custCd, sangho));
                _suppressJun = true;
                try
                {
                    string jun = junno.ToString();
                    int ji = cboJUNNO.Items.IndexOf(jun);
                    if (ji >= 0) cboJUNNO.SelectedIndex = ji;
                    // The text is set even when a matching item was found, so a number missing
                    // from the list still shows.
                    cboJUNNO.Text = jun;
                }
                finally { _suppressJun = false; }
                // Loads the chosen order's lines, then puts focus on product entry for adding
                // more.
                ProSearch();
                txtJEPUM.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1150.LoadFromOrderList", ex); }
        }

        /// <summary>
        /// If the supplier has no WJ030 row, Dapper returns a default tuple with null fields.
        /// SelectByCode treats those as blank and selects the empty entry, as it does for null
        /// column values.
        /// </summary>
        void LoadCustSaBuse(string custCd)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var sb = cn.QueryFirstOrDefault<(string sa, string buse)>(
                    "SELECT sacd_030, buse_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C",
                    new { S = AppGlobals.SaupCd, C = custCd });
                SelectByCode(cboSacd, _saMap, sb.sa);
                SelectByCode(cboBuse, _buseMap, sb.buse);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1150.LoadCustSaBuse", ex); }
        }
    }
}

/*
 * Runs a sales-entry form. Loading restores settings, fills the lookup combos from the code tables
 * and sets today's date. Picking a customer fills its department, employee, vehicle and contact
 * fields, builds the slip-number list and reloads the slip. Function keys drive search, new, save,
 * print, delete and setup. Each combo keeps a code-to-item map so a stored code can be shown as
 * its "code name" entry; two flags keep the slip combo from reloading while it is being refilled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Dapper;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmDN1211 : Form
    {
        private ToolStripButton? _btnChulgo;

        /// <summary>
        /// Builds the shipping-order toolbar button hidden. It becomes visible on Load only if the
        /// BTN_CHULGO setting is on (default off). If reading the setting throws, the error is
        /// logged and the button stays hidden. Each call adds one more Load handler.
        /// </summary>
        private ToolStripButton CreateChulgoButton()
        {
            _btnChulgo = new ToolStripButton();
            SetTsBtn(_btnChulgo, "출고지시", Ic("출"), Color.FromArgb(70, 80, 150));
            _btnChulgo.Visible = false;
            _btnChulgo.Click += (s, e) => DoChulgoPrint();
            Load += (s, e) => { try { _btnChulgo.Visible = AppSetting.YnOf("BTN_CHULGO", false); } catch (Exception ex) { ErrorLogger.Log("frmDN1211.ChulgoButton", ex); } };
            return _btnChulgo;
        }
        private void DoChulgoPrint()
        {
            // The sale date and the customer code must both be set before the shipping sheet runs.
            // The screen passes callbacks rather than values, so the sheet reads the slip number
            // and line state at the moment it needs them.
            string ymd = CurAcYmd();
            if (!IsYmd8(ymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0) { MessageBox.Show("매출처를 먼저 선택하세요.", Text); txtCustNm.Focus(); return; }
            ChulgoSheet.RunForSale(new ChulgoSheet.SaleScreen
            {
                Owner = this, Ymd = ymd, CustCd = cust,
                CurJunno = () => (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim())),
                HasLines = () => VisibleRowCount() > 0,
                SaveLines = () => SaveGridCore(false), ChkSep = ChkSep020,
                Qty = AppSetting.QtyRuleOf("QTY_SALE", '3'),
                SetStatus = t => lblStatus.Text = t, LogTag = "frmDN1211"
            });
        }
        /// <summary>
        /// Maps a code to its combo item text ("code name") so SelectByCode can find the matching
        /// entry; for duplicate codes the first row wins.
        /// </summary>
        private Dictionary<string, string> _centerMap = new Dictionary<string, string>();
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _saMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        /// <summary>
        /// VAT value of the selected customer, cleared whenever the customer name is edited.
        /// </summary>
        private string _custVat = "";

        private string[] _prBigo = new string[15];
        private string _prNoticeA = "";
        private string _prNotice1 = "";
        private string _prSaNm = "";

        public frmDN1211()
        {
            InitializeComponent();     // Designer.cs — 폼/컨트롤 생성
            InitializeComponent_Impl();          // _Impl.cs — 후가공(레이아웃)
            WonInput.Attach(txtAmt, txtVat, txtHap,
                            txtCash, txtCard, txtBank, txtHal, txtIbAmt, txtIbVat, txtIbHap, txtJunJango, txtHunJango, txtBill, txtHanKum);
            WonInput.AttachGrid(dgv, 10, 11, 12);
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object? sender, EventArgs e)
        {
            // Order matters: LoadCombos clears and refills cboGubun, cboDanwi and cboPrnChk, and
            // InitDefaults then selects index 0 in them, which would fail on empty lists.
            // LoadNotice runs last so its memo text is set after the memo list is rebuilt.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
            LoadNotice();
            // Focus is queued with BeginInvoke because controls cannot take focus reliably before
            // the form is displayed.
            BeginInvoke(new Action(() => { txtYY.Focus(); txtYY.SelectAll(); }));
        }


        /// <summary>기초업무(010) A100/A101 비고 일괄불러오기</summary>
        private void LoadNotice()
        {
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    var notes = new Dictionary<string, string>();
                    // Rows with a repeated code are skipped and a null code is stored under "".
                    // Only code 100 is copied into the memo box, and only when the row exists.
                    foreach (var r in cn.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='A' AND code_010 IN ('100','101')",
                        new { S = AppGlobals.SaupCd }))
                        if (!notes.ContainsKey(r.code ?? "")) notes.Add(r.code ?? "", (r.name ?? "").Trim());
                    string a;
                    if (notes.TryGetValue("100", out a))
                        cboMemo.Text = a;                        // 비고
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadNotice", ex); }
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // Until this flag is set, Resize does not save settings and changing the slip
            // selection does not reload data, so layout changes during startup are ignored.
            _formShown = true;
            txtYY.Focus(); txtYY.SelectAll();     // ← 프로그램 시작 시 년도에 커서
        }
        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Settings are not saved while minimized; the form's menu tab is removed when it sits
            // under the main MDI window.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            if (MdiParent is frmMain m) m.RemoveMenuTab("FRMDN1211");
        }
        private void Form_Resize(object? sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1211";
        private bool _formShown;
        /// <summary>
        /// Function keys are caught at form level, before the focused control sees them. Returning
        /// true consumes the key, so Esc closes the form from any field.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F7: ProNew(); return true;
                case Keys.F8: DoSave(); return true;
                case Keys.F9: DoPrint(); return true;
                case Keys.F11: DoDelete(); return true;
                case Keys.F12: SaleDocForms.ShowSetupMenu(this, "STMT"); return true;   // ★ 환경설정(프린트 설정)
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            cboGubun.SelectedIndex = 0; cboDanwi.SelectedIndex = 0; cboPrnChk.SelectedIndex = 0;
        }

        // ============ 라인 콤보 (sp_nsa1211.ExecDataGBox) ============
        // 센터(mgubun=M) / 부서(pgubun=P) / 사원(050) / 차종(mgubun=C) / 적요(A)
        private void LoadCombos()
        {
            // Each code combo gets a blank first item. The final SelectedIndex = 0 then still
            // works when the database query fails, and SelectByCode uses index 0 as "no code".
            cboCenterCd.Items.Clear(); _centerMap.Clear();
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboSaCd.Items.Clear(); _saMap.Clear();
            cboCarCd.Items.Clear(); _carMap.Clear();
            cboCenterCd.Items.Add("");
            cboBuseCd.Items.Add("");
            cboSaCd.Items.Add("");
            cboCarCd.Items.Add("");

            cboMemo.Items.Clear();
            cboGubun.Items.Clear(); cboGubun.Items.AddRange(GUBUN_ITEMS);
            cboDanwi.Items.Clear(); cboDanwi.Items.AddRange(new[] { "EA" });
            cboDanGb.Items.Clear(); cboDanGb.Items.AddRange(new[] { "", "A", "B", "C", "D", "E", "F", "G", "H" });
            cboPrnChk.Items.Clear(); cboPrnChk.Items.AddRange(new[] { "수량,금액,합계", "수량,합계", "수량" });

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 센터/부서 — sp_nsa1211.ExecDataGBox : mgubun=M / pgubun=P
                    FillCode(cn, cboCenterCd, _centerMap, "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010");
                    FillCode(cn, cboBuseCd, _buseMap, "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010");
                    // 차종 — sp_nsa1211.ExecDataGBox : mgubun=C (사업장 무관 공용)
                    FillCode(cn, cboCarCd, _carMap, "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' ORDER BY code_010", noSaup: true);
                    // 사원 — sp_nsa1211.ExecDataGBox : 050
                    foreach (var (code, name) in cn.Query<(string code, string name)>(
                        "SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050 ASC"))
                    {
                        var item = (code + " " + name).Trim();
                        cboSaCd.Items.Add(item);
                        // The employee combo is filled inline, in the same way as FillCode, but
                        // ordered by name instead of code.
                        if (!_saMap.ContainsKey(code)) _saMap.Add(code, item);
                    }
                    foreach (var note in cn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='A' ORDER BY code_010",
                        new { S = SylaFen.AppGlobals.SaupCd }))
                        cboMemo.Items.Add(note);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadCombos", ex); }

            cboCenterCd.SelectedIndex = 0; cboBuseCd.SelectedIndex = 0; cboSaCd.SelectedIndex = 0; cboCarCd.SelectedIndex = 0;
        }

        private void FillCode(SqlConnection cn, ComboBox cbo, Dictionary<string, string> map, string sql, bool noSaup = false)
        {
            // noSaup passes null parameters for queries without @S. Item text is trimmed, so a row
            // with an empty name shows just the code.
            foreach (var (code, name) in cn.Query<(string code, string name)>(sql, noSaup ? null : (object?)new { S = SylaFen.AppGlobals.SaupCd }))
            {
                var item = (code + " " + name).Trim();
                cbo.Items.Add(item);
                if (!map.ContainsKey(code)) map.Add(code, item);
            }
        }

        /// <summary>code → "code name" 항목으로 선택 (없으면 코드만이라도 표시)</summary>
        private static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string? code)
        {
            code = (code ?? "").Trim();
            // An empty code selects the blank item. A code missing from the map is written into
            // the combo text as is, so it still appears even though no list entry matches.
            if (code.Length == 0) { cbo.SelectedIndex = 0; return; }           // 빈칸 항목
            string item;
            if (map.TryGetValue(code, out item)) cbo.SelectedItem = item;
            else cbo.Text = code;
        }

        /// <summary>콤보 텍스트("shno name")에서 앞의 코드만 추출</summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            // The code is the text before the first space: "A01 Main" gives "A01", and text
            // without a space is returned whole.
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // ============ 매출처 검색 (CF3 / 팝업) ============
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter or F1 in the name box starts the customer search; suppressing the key press
            // keeps the key from reaching the text box.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        /// <summary>상호를 바꾸면 거래처 코드 표시도 비운다 (sp_nsa1211.cTbx(14)_TextChanged).</summary>
        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Changing the customer name also clears the selected customer code and its VAT value,
            // so later steps do not use a customer that is no longer shown.
            txtCustCd.Text = "";
            _custVat = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e)
        {
            DoCustSearch();
        }

        /// <summary>
        /// cSubForm(검색) : 상호 칸에 입력된 글자로 거래처를 찾아 선택한다.
        /// 글자가 없으면 커서만 상호 칸으로 되돌린다.
        /// </summary>
        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                var sel = CustSearchHelper.Search(key, "매출처", "중단", this);
                // A null result means the search was cancelled, so nothing changes.
                if (sel == null) return;

                // The name is written before the code because the name's TextChanged handler
                // clears txtCustCd and _custVat. Reversing these lines would erase the code just
                // chosen.
                txtCustNm.Text = sel.Sangho;
                txtCustCd.Text = sel.CustCd;                // btnCode
                _custVat = (sel.CtVat ?? "").Trim();

                cboDanGb.Text = (sel.SlGb ?? "").Trim();    // 단가단위
                SelectByCode(cboCenterCd, _centerMap, sel.CenterCd);
                lblCustMg.Text = (sel.CustMg ?? "").Trim();     // 관리번호

                // 거래처등록(WJ030)에서 추가 정보 보강 (sp_nsa1211.cSubForm 과 동일)
                LoadCustExtra(sel.CustCd);

                // 전표번호(nPrtChu)·조회
                LoadJunList();
                // LoadJunList sets the slip number with reloads suppressed, so the data is loaded
                // here explicitly.
                ProSearch();                                // 데이터불러오기(nDbCall)

                cboJunNo.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.DoCustSearch", ex); }
        }

        private void LoadCustExtra(string custCd)
        {
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // If the customer has no WJ030 row, the department, employee, vehicle, limit
                    // and phone fields keep their current values. A null limit is shown as 0.
                    var r = cn.QueryFirstOrDefault<CustExtraRow>(
                        "SELECT buse_030, sacd_030, car_030, hankum_030, " +
                        "       telno1_030, telno2_030, faxno_030 " +
                        "  FROM WJ030 WHERE custcd_030=@C", new { C = custCd });
                    if (r != null)
                    {
                        SelectByCode(cboBuseCd, _buseMap, r.buse_030);
                        SelectByCode(cboSaCd, _saMap, r.sacd_030);
                        SelectByCode(cboCarCd, _carMap, r.car_030);
                        txtHanKum.Text = WonInput.Fmt(r.hankum_030 ?? 0);
                        txtTelNo1.Text = r.telno1_030 ?? "";
                        txtTelNo2.Text = r.telno2_030 ?? "";
                        txtFaxNo.Text = r.faxno_030 ?? "";
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadCustExtra", ex); }
        }

        /// <summary>sp_nsa1211.nPrtChu : 거래처·일자가 잡혔을 때만 콤보에 전표번호를 채운다.</summary>
        private void LoadJunList()
        {
            string y = CurAcYmd();
            string cust = txtCustCd.Text.Trim();
            // Suppression stops clearing the list and setting the text from triggering ProSearch.
            // The finally block resets the flag even on the early return for an empty customer.
            _suppressJun = true;
            try
            {
                cboJunNo.Items.Clear();
                if (cust.Length == 0) return;

                using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (var j in cn.Query<int>(
                        "SELECT CAST(junno_120 AS int) FROM WJ120 " +
                        "WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C " +
                        "GROUP BY junno_120 ORDER BY junno_120",
                        new { SAUP = AppGlobals.SaupCd, Y = y, C = cust }))
                        cboJunNo.Items.Add(j.ToString());

                    // The next slip number is the maximum plus one. Existing slips 1, 2 and 5 give
                    // list items "1", "2", "5" and text "6". With no slips, MAX is NULL, becomes
                    // 0, and the text is "1".
                    int mx = cn.ExecuteScalar<int?>(
                        "SELECT MAX(junno_120) FROM WJ120 " +
                        "WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                        new { SAUP = AppGlobals.SaupCd, Y = y, C = cust }) ?? 0;
                    cboJunNo.Text = (mx + 1).ToString();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadJunList", ex); }
            finally { _suppressJun = false; }
        }

        private bool _suppressJun = false;
        private bool _gridSyncing = false;

        private void cboJunNo_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // A selection change reloads only after the form is shown and outside LoadJunList's
            // refill.
            if (_formShown && !_suppressJun) ProSearch();   // 데이터불러오기(nDbCall)
        }

        private void cboJunNo_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter reloads the chosen slip and moves on to the next input box.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
                txtJpNm.Focus();
            }
        }

        // ============ 키보드 네비게이션 (포커스 순서) ============
        private void cboGubun_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) 
            {
                e.SuppressKeyPress = true;
                txtBoxQty.Focus(); txtBoxQty.SelectAll();
            }
        }

        /// <summary>
        /// Enter moves through the date boxes year, month, day and then to the customer name,
        /// selecting each box's text so typing replaces it.
        /// </summary>
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) txtCustNm.Focus();
        }
        
    }
}

/*
 * Runs a phone-call reception screen: a typed number is normalized and looked up in WJ035 joined
 * to WJ030 to fill the customer fields, and the chosen customer's registered numbers are listed in
 * the left grid, where numbers can be added or removed. The read-only code box is the state that
 * links these steps; ProSave, ProDelete and LoadCustTels all read it, and it is filled by a number
 * lookup, a customer search or a click in the reception list. The right side queries PC020 for one
 * reception date, and a clicked row feeds its number and customer back into the entry panel. Form
 * bounds are saved to and restored from the current user's registry. Each database step opens its
 * own connection, and failures are logged.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// frmTelOrder — 전화수신 화면.
    ///   · 전화번호 입력 → WJ035↔WJ030 거래처 조회(자동입력)
    ///   · 거래처별 전화번호 그룹뷰 + 전화번호 등록/삭제(WJ035)
    ///   · PC020 수신일자 기준 전화수신목록(그리드 + 클릭 재조회)
    ///   · 인쇄/엑셀/설정 툴바 + F6/F7/F8/F11/ESC 단축키
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmTelOrder : Form
    {
        #region Settings

        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER that holds the form's last left, top, width and
        /// height; SaveSettings creates it on first write, and RestoreSettings skips restoring
        /// while it does not exist.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTelOrder";

        #endregion

        #region Fields

        /// <summary>
        /// Stays false until the Shown event, so the Resize events raised while controls are built
        /// and while RestoreSettings calls SetBounds in Load do not write bounds back to the
        /// registry.
        /// </summary>
        private bool _formShown;

        // 라벨/텍스트박스 공용 폰트(정적 필드).
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Shared by StyleTb, StyleRo and StyleNum, so every text box on the form uses this one
        /// font instance.
        /// </summary>
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);

        // 중앙 그리드 열 인덱스.
        private const int G_TEL = 0;
        /// <summary>
        /// These indexes follow the order in which columns are added to dgv in
        /// InitializeComponent_Impl; adding or reordering columns there means changing them here.
        /// </summary>
        private const int G_STOP = 1;

        // 우측 수신목록 열 인덱스.
        private const int R_GB = 0;
        /// <summary>
        /// Must match the column order added to dgvRecv (type, number, code, name, time);
        /// dgvRecv_CellClick reads cells by these indexes.
        /// </summary>
        private const int R_TEL = 1;
        private const int R_CODE = 2;
        private const int R_NM = 3;
        private const int R_TIME = 4;

        private System.ComponentModel.IContainer? components = null;

        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnNew;
        private ToolStripButton btnSave;
        private ToolStripButton btnDelete;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnSettings;
        private ToolStripButton btnClose;
        private Panel pnlEntry;
        private TextBox txtTel;
        private Button btnPickTel;
        private TextBox txtCode;
        private TextBox txtCust;
        private Button btnPickCust;
        private TextBox txtTelno1;
        private TextBox txtTelno2;
        private TextBox txtAddr;
        private Button btnAdd;
        private DataGridView dgv;
        private Panel pnlRecv;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private Button btnCal;
        private Button btnRecvSearch;
        private DataGridView dgvRecv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>WJ035 행 임시 보관.</summary>
        private sealed class Wj035Row
        {
            /// <summary>
            /// Property names must equal the SELECT column names because Dapper maps columns to
            /// properties by name; a NULL stop_035 is treated as 0 by LoadCustTels.
            /// </summary>
            public string? telno_035 { get; set; }
            public decimal? stop_035 { get; set; }
        }

        /// <summary>PC020 행 임시 보관.</summary>
        private sealed class Pc020Row
        {
            /// <summary>
            /// Filled by ProSearch; each property maps by name to a PC020 column, and all five are
            /// shown as text in dgvRecv.
            /// </summary>
            public string? gubun_020 { get; set; }
            public string? telno_020 { get; set; }
            public string? custcd_020 { get; set; }
            public string? sangho_020 { get; set; }
            public string? time_020 { get; set; }
        }

        /// <summary>WJ035↔WJ030 조회 결과.</summary>
        private sealed class TelLookupRow
        {
            /// <summary>
            /// Shared by DoTelLookup and FillCustInfo; FillCustInfo aliases custcd_030 AS
            /// custcd_035 so the same class maps both queries, and addr is the two address columns
            /// joined with NULLs turned into empty strings.
            /// </summary>
            public string? custcd_035 { get; set; }
            public string? sangho_030 { get; set; }
            public string? telno1_030 { get; set; }
            public string? telno2_030 { get; set; }
            public string? faxno_030 { get; set; }
            public string? addr { get; set; }
        }

        #endregion

        #region Constructor / Form 이벤트

        public frmTelOrder()
        {
            // InitializeComponent is empty and InitializeComponent_Impl builds every control, so
            // it must run before the handlers below are attached, because Form_Load uses
            // MinimumSize and the date boxes it creates.
            InitializeComponent();
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object? sender, EventArgs e)
        {
            // RestoreSettings runs first so the bounds are in place before the form is shown;
            // InitDefaults then fills today's date into the reception date boxes.
            RestoreSettings();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From here on Resize saves bounds; focus goes to the phone box so typing a number can
            // start at once.
            _formShown = true;
            txtTel.Focus();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // The bounds of a minimized window are not its normal bounds, so they are not saved;
            // RemoveMenuTab gets the same key the form stores in Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMTELORDER");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Every non-minimized resize or maximize after Shown rewrites the registry; a move
            // alone raises no Resize, so position changes are saved on close.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees these keys before the focused control, and returning true stops
            // them from reaching it, so F6 to ESC work from any text box or grid. F8 and F11 ask
            // Yes/No first and act only on Yes.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F7:
                    ProNew();
                    return true;
                case Keys.F8:
                    {
                        var dr = MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.Yes) ProSave();
                        return true;
                    }
                case Keys.F11:
                    {
                        var dr = DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.Yes) ProDelete();
                        return true;
                    }
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 기본 일자(현재일) ───────────────────────────
        private void InitDefaults()
        {
            // Read once so the three boxes come from the same instant; four-digit year and
            // two-digit month and day match each box's MaxLength.
            var nNow = DateTime.Now;
            txtYY.Text = nNow.ToString("yyyy");
            txtMM.Text = nNow.ToString("MM");
            txtDD.Text = nNow.ToString("dd");
        }

        #endregion

        #region 전화번호 ↔ 거래처 조회

        private void txtTel_KeyDown(object? sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps the Enter from reaching the single-line box, which would
            // otherwise beep; F1 runs the same lookup and is also marked handled.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoTelLookup();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoTelLookup();
            }
        }

        private void btnPickTel_Click(object? sender, EventArgs e) => DoTelLookup();

        private void DoTelLookup()
        {
            // Hyphens and spaces are stripped, so a number typed as 12-34 56 is searched as
            // 123456, the same form ProSave stores.
            string sTel = NormTel(txtTel.Text);
            if (sTel.Length == 0)
            {
                txtTel.Focus();
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;

                // Matches telno_035 exactly and takes the first row; when one number is registered
                // for more than one customer, which row comes back is not fixed, because the query
                // has no ORDER BY.
                using (SqlConnection sqlConn = DbHelper.GetMainConnection())
                {
                    // 전화번호로 WJ035를 찾아 WJ030 거래처 정보를 함께 가져온다.
                    var row = sqlConn.QueryFirstOrDefault<TelLookupRow>(
                        "SELECT a.custcd_035, c.sangho_030, c.telno1_030, c.telno2_030, c.faxno_030, " +
                        "       (ISNULL(c.addr11_030,'') + ISNULL(c.addr12_030,'')) AS addr " +
                        "FROM WJ035 a INNER JOIN WJ030 c ON a.custcd_035 = c.custcd_030 " +
                        "WHERE a.telno_035 = @tel",
                        new { tel = sTel });

                    // On no match the customer fields are cleared but txtTel keeps the typed
                    // number, so after picking a customer with the search box the same number can
                    // be saved with 전화 저장.
                    if (row == null)
                    {
                        ClearCust();
                        lblStatus.Text = $"  등록된 거래처 없음 — 전화 {sTel}";
                        MessageBox.Show(
                            "해당 전화번호로 등록된 거래처가 없습니다." + Environment.NewLine +
                            "거래처를 검색해 전화번호를 등록하세요.",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtCust.Focus();
                        return;
                    }

                    // txtCode is written before txtCust, so if the name written here is blank,
                    // txtCust_TextChanged empties the code again.
                    txtCode.Text = SS(row.custcd_035);
                    txtCust.Text = SS(row.sangho_030);
                    // 매장전화=telno1, 휴대폰=telno2.
                    txtTelno1.Text = SS(row.telno1_030);
                    txtTelno2.Text = SS(row.telno2_030);
                    txtAddr.Text = SS(row.addr);
                }

                // LoadCustTels runs after the connection above is closed and opens its own,
                // reading the code just written to txtCode.
                LoadCustTels();
                lblStatus.Text = "  거래처 조회 완료 — " + txtCust.Text.Trim();
            }
            catch (Exception ex)
            {
                // On failure the entry fields keep what they held before the call, and the finally
                // block still restores the cursor.
                ErrorLogger.Log("frmTelOrder.DoTelLookup", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Enter and F1 both run the customer search from the name box, with the key suppressed as
        /// in txtTel_KeyDown.
        /// </summary>
        private void txtCust_KeyDown(object? sender, KeyEventArgs e)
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

        /// <summary>
        /// Clearing the name, by the user or by ClearCust, also clears the confirmed code, so
        /// ProSave and ProDelete then refuse to act; changing the name to other text leaves the old
        /// code in place until a search replaces it.
        /// </summary>
        private void txtCust_TextChanged(object? sender, EventArgs e)
        {
            // 거래처명이 지워지면 확정 코드도 초기화
            if (txtCust.Text.Trim().Length == 0) txtCode.Text = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string sKeyword = txtCust.Text.Trim();
            // 키워드가 비어 있으면 검색하지 않는다.
            if (sKeyword.Length == 0)
            {
                txtCust.Focus();
                return;
            }

            try
            {
                // A null result means nothing was picked, and the form is left unchanged;
                // otherwise the code and name come from the helper's result.
                var result = CustSearchHelper.Search(sKeyword, "매출입", "중단", this, null, null, null, false);
                if (result == null) return;

                txtCode.Text = result.CustCd;
                txtCust.Text = result.Sangho;

                // 거래처에 저장돼 있는 전화번호(매장전화=telno1, 휴대폰=telno2)·주소를 함께 띄운다.
                FillCustInfo(result.CustCd);

                // FillCustInfo and LoadCustTels both read the code just set; focus then returns to
                // the phone box with its text selected so a new number can be typed over it and
                // saved.
                LoadCustTels();

                txtTel.Focus();
                txtTel.SelectAll();
            }
            catch (Exception ex)
            {
                // Errors here are only logged, with no message box, unlike the lookup, save and
                // delete paths.
                ErrorLogger.Log("frmTelOrder.DoCustSearch", ex);
            }
        }

        /// <summary>거래처 코드 확정 후 매장전화·휴대폰·주소 표시.</summary>
        private void FillCustInfo(string custcd)
        {
            // A blank code returns before any query; when the code has no WJ030 row, the three
            // display boxes keep their previous values.
            if (custcd.Trim().Length == 0) return;
            try
            {
                using (SqlConnection sqlConn = DbHelper.GetMainConnection())
                {
                    // Only telno1, telno2 and addr are copied out; the code and name in the entry
                    // panel stay as the caller set them.
                    var row = sqlConn.QueryFirstOrDefault<TelLookupRow>(
                        "SELECT custcd_030 AS custcd_035, sangho_030, telno1_030, telno2_030, faxno_030, " +
                        "       (ISNULL(addr11_030,'') + ISNULL(addr12_030,'')) AS addr " +
                        "FROM WJ030 WHERE custcd_030 = @C",
                        new { C = custcd.Trim() });

                    if (row != null)
                    {
                        txtTelno1.Text = SS(row.telno1_030);
                        txtTelno2.Text = SS(row.telno2_030);
                        txtAddr.Text = SS(row.addr);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmTelOrder.FillCustInfo", ex);
            }
        }

        // ── 전화번호 그룹뷰(거래처 혹은 검색직후) ─────────
        private void LoadCustTels()
        {
            // Reads the code from txtCode, so callers must set it first; the grid is cleared every
            // time and stays empty when there is no code or the query fails.
            string cust = txtCode.Text.Trim();

            dgv.SuspendLayout();
            dgv.Rows.Clear();

            if (cust.Length > 0)
            {
                try
                {
                    using (SqlConnection sqlConn = DbHelper.GetMainConnection())
                    {
                        // Unlike the lookup by number, this query is limited to AppGlobals.SaupCd
                        // and sorted by number.
                        var tels = sqlConn.Query<Wj035Row>(
                            "SELECT telno_035, stop_035 FROM WJ035 WHERE saup_035 = @SP AND custcd_035 = @C ORDER BY telno_035",
                            new { SP = AppGlobals.SaupCd, C = cust });

                        foreach (var tel in tels)
                        {
                            // A stop_035 of 1 or more shows 중단 in the second column, while 0 or
                            // NULL, read as 0, shows blank; values go in G_TEL, G_STOP order.
                            dgv.Rows.Add(
                                SS(tel.telno_035),
                                (tel.stop_035 ?? 0M) >= 1M ? "중단" : "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("frmTelOrder.LoadCustTels", ex);
                }
            }

            // Reached after any caught query failure as well, so the grid always resumes layout.
            dgv.ResumeLayout();
        }

        private void dgv_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header row; clicking a number puts it in txtTel so the next save
            // or delete acts on it.
            if (e.RowIndex < 0) return;
            txtTel.Text = SS(Convert.ToString(dgv.Rows[e.RowIndex].Cells[G_TEL].Value));
        }

        private void txtTel_Leave(object? sender, EventArgs e)
        {
            // 포커스 이탈로는 조회하지 않는다. Enter/F1/돋보기 버튼으로만 조회한다(우발적 조회 방지).
        }

        #endregion

        #region 전화번호 저장/삭제

        private void btnAdd_Click(object? sender, EventArgs e)
        {
            // Saves without asking, unlike the toolbar Save and F8, and reloads the left grid only
            // when the save succeeded.
            if (ProSave()) LoadCustTels();
        }

        /// <summary>WJ035 (사업장, 거래처, 전화번호) 행이 있으면 갱신, 없으면 INSERT.</summary>
        private bool ProSave()
        {
            // A WJ035 row is keyed by AppGlobals.SaupCd, the code in txtCode and the normalized
            // phone number; both values from the form must be non-empty.
            string cust = txtCode.Text.Trim();
            string tel = NormTel(txtTel.Text);

            if (cust.Length == 0)
            {
                MessageBox.Show("거래처를 먼저 선택하세요.", Text);
                txtCust.Focus();
                return false;
            }

            if (tel.Length == 0)
            {
                MessageBox.Show("전화번호를 입력하세요.", Text);
                txtTel.Focus();
                return false;
            }

            try
            {
                Cursor = Cursors.WaitCursor;

                using (SqlConnection sqlConn = DbHelper.GetMainConnection())
                {
                    // The UPDATE matches on the same number it sets, so for an existing row only
                    // the sys_ columns change, and the affected count tells whether the row
                    // exists.
                    int iTd = sqlConn.Execute(
                        "UPDATE WJ035 SET telno_035=@tel, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                        "WHERE saup_035=@SP AND custcd_035=@C AND telno_035=@tel",
                        new { tel, U = AppGlobals.EmpCd, SP = AppGlobals.SaupCd, C = cust });

                    // Zero affected rows means no such row yet, so one is inserted with the same
                    // three key values and the same user and time stamps.
                    if (iTd <= 0)
                    {
                        sqlConn.Execute(
                            "INSERT INTO WJ035 (saup_035, custcd_035, telno_035, sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@SP, @C, @tel, @U, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), @U)",
                            new { SP = AppGlobals.SaupCd, C = cust, tel, U = AppGlobals.EmpCd });
                    }
                }

                // Returning true lets btnAdd_Click and btnSave_Click reload the grid so the new
                // number appears.
                lblStatus.Text = "  전화번호 저장 완료 — " + cust + " / " + tel;
                return true;
            }
            catch (Exception ex)
            {
                // On failure false is returned, so callers skip the grid reload.
                ErrorLogger.Log("frmTelOrder.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ProDelete()
        {
            // Uses the same key as ProSave, so the number must match a stored one after hyphens
            // and spaces are removed; when no row matches, the DELETE affects nothing and the same
            // completion message is shown.
            string cust = txtCode.Text.Trim();
            string tel = NormTel(txtTel.Text);

            if (cust.Length == 0 || tel.Length == 0)
            {
                MessageBox.Show("삭제할 거래처/전화번호를 선택하세요.", Text);
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;

                using (SqlConnection sqlConn = DbHelper.GetMainConnection())
                {
                    sqlConn.Execute(
                        "DELETE FROM WJ035 WHERE saup_035=@SP AND custcd_035=@C AND telno_035=@tel",
                        new { SP = AppGlobals.SaupCd, C = cust, tel });
                }

                // The reload drops the deleted number from the grid, while txtTel still holds it,
                // so 전화 저장 would add it back.
                LoadCustTels();
                lblStatus.Text = "  전화번호 삭제 완료 — " + cust + " / " + tel;
                MessageBox.Show("삭제 되었습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmTelOrder.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ProNew()
        {
            // Resets only the entry panel and the left grid; the reception date and list are left
            // as they are.
            txtTel.Text = "";
            ClearCust();
            dgv.Rows.Clear();
            txtTel.Focus();
        }

        /// <summary>
        /// Empties the code and the customer display fields but not txtTel, which DoTelLookup
        /// relies on when no customer is found.
        /// </summary>
        private void ClearCust()
        {
            txtCode.Text = "";
            txtCust.Text = "";
            txtTelno1.Text = "";
            txtTelno2.Text = "";
            txtAddr.Text = "";
        }

        #endregion

        #region 수신일자 / 전화수신목록

        private void btnCal_Click(object? sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        private void btnRecvSearch_Click(object? sender, EventArgs e) => ProSearch();

        private void date_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                // Enter walks from year to month to day, selecting each box's text so it can be
                // typed over, and runs the search from the day box; F1 in any of the three opens
                // the date picker.
                if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
                else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
                else ProSearch();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
            }
        }

        /// <summary>수신일자 → PC020 전화수신목록 조회.</summary>
        private void ProSearch()
        {
            // Combine left-pads each part, so a month typed as 3 becomes 03; IsYmd8 then rejects
            // impossible dates such as month 13 or day 32 before any query runs.
            string sDate = Combine();
            if (!IsYmd8(sDate))
            {
                MessageBox.Show("일자를 확인하세요.", Text);
                return;
            }

            // 비교 값은 yy-MM-dd 형식.
            string recvTxt = sDate.Substring(2, 2) + "-" + sDate.Substring(4, 2) + "-" + sDate.Substring(6, 2);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgvRecv.SuspendLayout();
                // The grid is cleared before the query, so a failed query leaves it empty rather
                // than still showing the rows of the previous date.
                dgvRecv.Rows.Clear();

                using (SqlConnection sqlConn = DbHelper.GetMainConnection())
                {
                    // The first two digits of the yyyyMMdd string are dropped, so characters 2-3,
                    // 4-5 and 6-7 give the eight-character yy-MM-dd text compared with the first
                    // eight characters of time_020; rows come in sys_insert order.
                    var rows = sqlConn.Query<Pc020Row>(
                        "SELECT gubun_020, telno_020, custcd_020, sangho_020, time_020 " +
                        "FROM PC020 WHERE SUBSTRING(time_020,1,8) = @D ORDER BY sys_insert",
                        new { D = recvTxt });

                    foreach (var r in rows)
                    {
                        dgvRecv.Rows.Add(
                            SS(r.gubun_020), SS(r.telno_020), SS(r.custcd_020),
                            SS(r.sangho_020), SS(r.time_020));
                    }
                }

                // The count is formatted with thousands separators, so 1234 rows show as 1,234.
                lblStatus.Text = $"  수신목록 {dgvRecv.Rows.Count:#,##0}건  /  {recvTxt}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmTelOrder.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // ResumeLayout sits in finally to balance the SuspendLayout even when the query
                // throws.
                dgvRecv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>수신그리드 행 클릭 → 해당 행의 번호·거래처를 상단 엔트리에 표시 + 거래처 그룹뷰 갱신.</summary>
        private void dgvRecv_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;

            var row = dgvRecv.Rows[e.RowIndex];
            // Cells are read by the R_ indexes, so those must keep matching the dgvRecv column
            // order.
            string cust = SS(Convert.ToString(row.Cells[R_CODE].Value));
            string nm = SS(Convert.ToString(row.Cells[R_NM].Value));

            txtTel.Text = SS(Convert.ToString(row.Cells[R_TEL].Value));
            // A row without a customer code only replaces txtTel, and the customer fields and left
            // grid keep their previous contents. With a code, the name comes from the row,
            // FillCustInfo refreshes phones and address from WJ030, and LoadCustTels lists that
            // customer's numbers.
            if (cust.Length > 0)
            {
                txtCode.Text = cust;
                txtCust.Text = nm;
                FillCustInfo(cust);
                LoadCustTels();
            }
        }

        #endregion

        #region 표준 이벤트

        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

        private void btnNew_Click(object? sender, EventArgs e) => ProNew();

        private void btnSave_Click(object? sender, EventArgs e)
        {
            var dr = MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // ProSave runs only on Yes, and the grid reloads only if ProSave returns true.
            if (dr == DialogResult.Yes && ProSave()) LoadCustTels();
        }

        private void btnDelete_Click(object? sender, EventArgs e)
        {
            var dr = DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes) ProDelete();
        }

        private void btnPrint_Click(object? sender, EventArgs e)
        {
            // Only dgvRecv is printed or exported; the title uses the date boxes' text at click
            // time through Combine, which may differ from the date last searched.
            if (dgvRecv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.PrintGrid(this, dgvRecv, "전화수신목록 " + Combine());
        }

        private void btnExcel_Click(object? sender, EventArgs e)
        {
            if (dgvRecv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.ExcelExport(this, dgvRecv, "전화수신목록 " + Combine());
        }

        private void btnSettings_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object? sender, EventArgs e) => Close();

        #endregion

        #region 유틸

        private string Combine()
        {
            // Each part is trimmed and left-padded with zeros, so day 7 gives 07; longer input is
            // not cut here, since the boxes' MaxLength already limits typing.
            return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>
        /// Only hyphens and spaces are removed; other characters such as parentheses or dots stay,
        /// and the result is what is searched for and stored in WJ035.
        /// </summary>
        private static string NormTel(string? s) => (s ?? "").Replace("-", "").Replace(" ", "").Trim();

        /// <summary>
        /// Null-safe trim used for every value written to the grids and text boxes.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        private static bool IsYmd8(string? s)
        {
            // Exact yyyyMMdd parse with the invariant culture, so the check does not depend on the
            // PC's regional settings; null fails.
            return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        #endregion

        #region 폼 위치/크기 레지스트리

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it; the four values are stored as DWORD so
                // RestoreSettings can read them back as integers.
                using (RegistryKey? sqlConn = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (sqlConn == null) return;
                    sqlConn.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    sqlConn.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    sqlConn.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    sqlConn.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch
            {
                // 설정 저장 실패는 무시.
            }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet, and the size set in
                // InitializeComponent_Impl stays.
                using (RegistryKey? sqlConn = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (sqlConn == null) return;
                    // Missing values fall back to 40, 40, 1040 and 660. Width and height are
                    // raised to MinimumSize, 900 by 560, so a stored width of 700 restores as 900.
                    int sLeft = Convert.ToInt32(sqlConn.GetValue("FORM_LEFT", 40));
                    int sTop = Convert.ToInt32(sqlConn.GetValue("FORM_TOP", 40));
                    int sWidth = Math.Max(Convert.ToInt32(sqlConn.GetValue("FORM_WIDTH", 1040)), MinimumSize.Width);
                    int sHeight = Math.Max(Convert.ToInt32(sqlConn.GetValue("FORM_HEIGHT", 660)), MinimumSize.Height);
                    SetBounds(sLeft, sTop, sWidth, sHeight);
                }
            }
            catch
            {
                // 기본값 유지.
            }
        }

        #endregion

        #region 폼 컨트롤 생성/해제

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components is disposed only on explicit disposal, and base.Dispose runs in
                // finally even if that throws.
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

        /// <summary>
        /// Left empty; the constructor calls InitializeComponent_Impl right after it to build the
        /// controls.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private void InitializeComponent_Impl()
        {
            // All controls are created before any handler is attached or any property set, because
            // the wiring below refers to each of them.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnNew = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlEntry = new Panel();
            txtTel = new TextBox();
            btnPickTel = new Button();
            txtCode = new TextBox();
            txtCust = new TextBox();
            btnPickCust = new Button();
            txtTelno1 = new TextBox();
            txtTelno2 = new TextBox();
            txtAddr = new TextBox();
            btnAdd = new Button();
            dgv = new DataGridView();
            pnlRecv = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            btnRecvSearch = new Button();
            dgvRecv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ───────────────────────────────
            btnSearch.Click += btnSearch_Click;
            btnNew.Click += btnNew_Click;
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnSettings.Click += btnSettings_Click;
            btnClose.Click += btnClose_Click;
            txtTel.KeyDown += txtTel_KeyDown;
            txtTel.Leave += txtTel_Leave;
            btnPickTel.Click += btnPickTel_Click;
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust.TextChanged += txtCust_TextChanged;
            btnPickCust.Click += btnPickCust_Click;
            btnAdd.Click += btnAdd_Click;
            dgv.CellClick += dgv_CellClick;
            txtYY.KeyDown += date_KeyDown;
            txtMM.KeyDown += date_KeyDown;
            txtDD.KeyDown += date_KeyDown;
            btnCal.Click += btnCal_Click;
            btnRecvSearch.Click += btnRecvSearch_Click;
            dgvRecv.CellClick += dgvRecv_CellClick;

            // Layout is suspended while sizes and docking are set, and resumed once at the end.
            SuspendLayout();

            // ── Form ──────────────────────────────────────
            Text = "전화수신";
            // Tag holds the same key that Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMTELORDER";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // MinimumSize must be set here, before Load, because RestoreSettings clamps the
            // restored width and height to it.
            MinimumSize = new Size(900, 560);
            KeyPreview = true;
            ImeMode = ImeMode.Hangul;
            Size = new Size(1040, 660);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // Matches the 20 by 20 bitmaps made by Ic.
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip in the same solid color as BackColor.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
            // btnExcel and btnClose share the X glyph and are told apart by their text and color.
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, btnNew, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

            // ── pnlEntry (상단 입력 패널) ──
            pnlEntry.Dock = DockStyle.Top;
            pnlEntry.Height = 100;
            pnlEntry.BackColor = Color.FromArgb(228, 232, 242);

            // 전화번호 / 🔍 / 거래처(+코드) / 돋보기 / [전화 저장]
            AddLbl(pnlEntry, "전화번호", 12, 16);
            StyleTb(txtTel, 81, 12, 150);
            txtTel.TextAlign = HorizontalAlignment.Left;
            // MaxLength counts hyphens and spaces too, since they are removed only at lookup and
            // save.
            txtTel.MaxLength = 14;
            // 입력은 자유 형식, 조회/저장 시 '-'·공백을 제거해 정규화한다.
            txtTel.ImeMode = ImeMode.Disable;
            btnPickTel.SetBounds(232, 11, 28, 24);
            btnPickTel.Text = "🔍";
            btnPickTel.FlatStyle = FlatStyle.Flat;

            AddLbl(pnlEntry, "거래처", 282, 16);
            StyleTb(txtCust, 338, 12, 220);
            // 확정 코드 표시 전용(사용자 입력 불가)
            StyleTb(txtCode, 562, 12, 74);
            // Read-only so the code can only come from a number lookup, a customer search or a
            // reception row click.
            txtCode.ReadOnly = true;
            txtCode.BackColor = Color.FromArgb(238, 240, 246);
            btnPickCust.SetBounds(640, 11, 28, 24);
            btnPickCust.Text = "🔍";
            btnPickCust.FlatStyle = FlatStyle.Flat;

            btnAdd.SetBounds(686, 10, 90, 26);
            btnAdd.Text = "전화 저장";
            btnAdd.FlatStyle = FlatStyle.Flat;
            btnAdd.Font = new Font("굴림", 9F, FontStyle.Bold);
            btnAdd.BackColor = Color.FromArgb(20, 40, 120);
            btnAdd.ForeColor = Color.White;

            // 매장전화(telno1) / 휴대폰(telno2) / 주소 — 선택된 거래처의 정보 표시 전용(읽기전용).
            AddLbl(pnlEntry, "매장전화", 12, 56);
            StyleRo(txtTelno1, 81, 52, 150);

            AddLbl(pnlEntry, "휴대폰", 282, 56);
            StyleRo(txtTelno2, 338, 52, 150);

            AddLbl(pnlEntry, "주소", 502, 56);
            StyleRo(txtAddr, 545, 52, 380);

            // AddLbl already added the labels to the panel, so only the inputs are listed here.
            pnlEntry.Controls.AddRange(new Control[] {
                txtTel, btnPickTel, txtCode, txtCust, btnPickCust, btnAdd,
                txtTelno1, txtTelno2, txtAddr });

            // ── dgv (좌측 전화번호 그룹뷰) ──
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Left;
            dgv.Width = 300;
            dgv.Columns.Add(NewCol("등록 전화번호", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("중단", 70, ContentAlignment.MiddleCenter));
            // Sorting is disabled so rows stay in the order LoadCustTels added them, sorted by
            // number.
            foreach (DataGridViewColumn sc in dgv.Columns) { sc.SortMode = DataGridViewColumnSortMode.NotSortable; sc.ReadOnly = true; }

            // ── pnlRecv (나머지 영역 전화수신목록 — 자체 날짜 바 + 그리드) ──
            pnlRecv.Dock = DockStyle.Fill;
            pnlRecv.BackColor = Color.FromArgb(240, 242, 248);
            pnlRecv.Padding = new Padding(0);

            // The bar is local to this method and is reached only through pnlRecv's controls.
            var pnlRecvBar = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.FromArgb(226, 232, 244) };
            AddLbl(pnlRecvBar, "수신일자", 10, 10);
            StyleNum(txtYY, 79, 8, 54);
            StyleNum(txtMM, 135, 8, 36);
            StyleNum(txtDD, 173, 8, 36);
            txtYY.MaxLength = 4;
            txtMM.MaxLength = 2;
            txtDD.MaxLength = 2;
            txtYY.ImeMode = ImeMode.Disable;
            txtMM.ImeMode = ImeMode.Disable;
            txtDD.ImeMode = ImeMode.Disable;
            btnCal.SetBounds(210, 7, 30, 26);
            btnCal.Text = "📅";
            btnCal.FlatStyle = FlatStyle.Flat;

            btnRecvSearch.SetBounds(250, 7, 80, 26);
            btnRecvSearch.Text = "조회";
            btnRecvSearch.FlatStyle = FlatStyle.Flat;
            btnRecvSearch.Font = new Font("굴림", 9F, FontStyle.Bold);
            btnRecvSearch.BackColor = Color.FromArgb(0, 100, 180);
            btnRecvSearch.ForeColor = Color.White;

            // AddLbl already added the 수신일자 label to pnlRecvBar.
            pnlRecvBar.Controls.AddRange(new Control[] {
                txtYY, txtMM, txtDD, btnCal, btnRecvSearch });

            ConfigGrid(dgvRecv, 24);
            dgvRecv.Dock = DockStyle.Fill;
            dgvRecv.Columns.Add(NewCol("구분", 70, ContentAlignment.MiddleCenter));
            dgvRecv.Columns.Add(NewCol("수신번호", 150, ContentAlignment.MiddleLeft));
            dgvRecv.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
            dgvRecv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
            dgvRecv.Columns.Add(NewCol("수신시간", 180, ContentAlignment.MiddleLeft));
            // Sorting is off so the list stays in the sys_insert order returned by ProSearch.
            foreach (DataGridViewColumn sc in dgvRecv.Columns) { sc.SortMode = DataGridViewColumnSortMode.NotSortable; sc.ReadOnly = true; }

            // The grid is added before the bar: WinForms docks the last-added control first, so
            // the bar takes the top 40 pixels and the grid fills the rest.
            pnlRecv.Controls.Add(dgvRecv);
            pnlRecv.Controls.Add(pnlRecvBar);

            // ── StatusBar ───────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;

            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the label stretch over the strip's free width, so longer status text has
            // room.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 컨트롤 일괄 추가 ────────────────────
            Controls.Add(pnlRecv);
            Controls.Add(dgv);
            Controls.Add(pnlEntry);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            Label lb = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Width is the measured text width plus 14 pixels of padding and height is fixed at
            // 20; the label is added to parent here, so callers need not add it.
            lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lb);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            Label lb = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Same look as AddLbl, but the caller gives the width and the height is 22.
            lb.SetBounds(x, y, w, 22);
            parent.Controls.Add(lb);
        }

        private static void StyleTb(TextBox tb, int x, int y, int w)
        {
            // Fixed height of 24 for white, editable boxes; StyleRo and StyleNum share the same
            // size and font.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        /// <summary>읽기전용(표시 전용) 텍스트박스.</summary>
        private static void StyleRo(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.FromArgb(244, 246, 250);
            tb.ReadOnly = true;
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            // Same as StyleTb plus left alignment; MaxLength and ImeMode are set by the caller.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            // Makes the grid read-only with whole-row selection and no user-added rows; rowH
            // becomes the row template height, which applies to rows added later.
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Visual styles are turned off so the header BackColor and ForeColor set below take
            // effect.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hStyle = g.ColumnHeadersDefaultCellStyle;
            hStyle.BackColor = Color.FromArgb(51, 68, 100);
            hStyle.ForeColor = Color.White;
            hStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // ContentAlignment → DataGridViewContentAlignment(수치 동일, Line* 정렬은 여기서는 사용 안 함).
            DataGridViewContentAlignment ca = DataGridViewContentAlignment.MiddleLeft;
            // Only MiddleCenter and MiddleRight are mapped; every other value, including the Top
            // and Bottom variants, falls back to MiddleLeft.
            switch (align)
            {
                case ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: ca = DataGridViewContentAlignment.MiddleRight; break;
            }
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = ca, ForeColor = Color.Black };
            return c;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            // AutoSize is off so every button is 96 by 32 whatever its text, with the image on the
            // left and the text on the right.
            b.AutoSize = false;
            b.Size = new Size(96, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            // Draws the letter centered in white on a 20 by 20 bitmap that starts transparent; the
            // bitmap is returned to the caller, while the Graphics, font and format are disposed
            // here.
            Bitmap bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (Font f = new Font("굴림", 10F, FontStyle.Bold))
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        #endregion

        #region 다크 ToolStrip 렌더러
        /// <summary>
        /// Passes DarkColors to the professional renderer so the strip has no default light
        /// gradient.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end share one color, so the gradient becomes a flat fill that
            /// matches tsMain.BackColor and the status bar.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
        #endregion
    }
}

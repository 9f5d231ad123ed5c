/*
 * Converts one day's sales lines into purchase slips. ProSearch reads WJ120 lines marked '매출' for
 * products whose orgb_020 is '시장사입' and sums them per customer, product and unit price. It shows
 * them in a read-only grid with a closing total row. ProSave replaces that day's converted records
 * (saipchk 1) with one slip per customer built from the grid: lines go to WJ110 and headers to
 * WJ1101, all in one transaction. It then runs the recovery procedures and writes a WJ950 log.
 * ProDelete removes the same records without rebuilding them, and the window bounds persist in the
 * current user's registry.
 */
#nullable disable
using Dapper;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmDN1202 : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads
        /// for the window bounds.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1202";
        /// <summary>
        /// Turns true in Form_Shown and is never reset. Form_Resize reads it.
        /// </summary>
        bool _formShown = false;

        // 그리드 열 인덱스
        const int CCUST   = 0;
        /// <summary>
        /// Each constant is a column index and must match the order of the Columns.Add calls in
        /// InitializeComponent_Impl. ProSave, IsTotalRow and VisibleRowCount read cells by these
        /// indexes, and dgv.Rows.Add in ProSearch passes its values in the same order.
        /// </summary>
        const int CSANGHO = 1;
        const int CJPCD   = 2;
        const int CJPNM   = 3;
        const int CUNIT   = 4;
        const int CDANWI  = 5;
        const int CGUBUN  = 6;
        const int CDANWI2 = 7;
        const int CQTY    = 8;
        const int CGA     = 9;
        const int CAMT    = 10;
        const int CVAT    = 11;
        const int CHAP    = 12;
        const int CVATGB  = 13;
        const int CMEMO   = 14;

        // Font 캐시
        private static readonly global::System.Drawing.Font _lblFont =
            new global::System.Drawing.Font("굴림", 9f, global::System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Static fonts shared by every instance of the form. _lblFont is used by AddLbl and
        /// AddHdr, and _tbFont by the search boxes and the combo.
        /// </summary>
        private static readonly global::System.Drawing.Font _tbFont =
            new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);

        // Other
        private global::System.ComponentModel.IContainer components;

        // Controls
        private global::System.Windows.Forms.ToolStrip _tsMain;
        /// <summary>
        /// These backing fields are reached through the properties at the end of the class, whose
        /// setters attach the event handlers.
        /// </summary>
        private global::System.Windows.Forms.ToolStripButton _btnSearch;
        private global::System.Windows.Forms.ToolStripButton _btnSave;
        private global::System.Windows.Forms.ToolStripButton _btnDelete;
        private global::System.Windows.Forms.ToolStripButton _btnClose;
        private global::System.Windows.Forms.Panel pnlSearch;
        private global::System.Windows.Forms.TextBox _txtYY;
        private global::System.Windows.Forms.TextBox _txtMM;
        private global::System.Windows.Forms.TextBox _txtDD;
        private global::System.Windows.Forms.TextBox _txtCust;
        private global::System.Windows.Forms.TextBox _txtCode;
        private global::System.Windows.Forms.ComboBox _cboGroup;
        private global::System.Windows.Forms.DataGridView _dgv;
        private global::System.Windows.Forms.StatusStrip stBar;
        private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl builds every control, and
        /// assigning them through the properties wires their handlers. Form events are hooked
        /// afterwards, so Load runs after MinimumSize and Size are already set.
        /// </summary>
        public frmDN1202()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load       += Form_Load;
            this.Shown      += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize     += Form_Resize;
        }

        private void Form_Load(object sender, global::System.EventArgs e)
        {
            // Load restores bounds, fills the hidden group combo and puts today's date into the
            // date boxes, so an F6 right after opening searches today.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, global::System.EventArgs e)
        {
            // From here on, every resize that is not a minimize writes the bounds to the registry.
            _formShown = true;
            // Focus starts in the year box, the first stop in the Enter chain that date_KeyDown
            // handles.
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, global::System.Windows.Forms.FormClosedEventArgs e)
        {
            // Minimized bounds are not saved, so the last normal bounds remain in the registry.
            // The MDI parent, if it is frmMain, is told to drop the tab named by the same text as
            // this.Tag. With any other parent, or none, the call is skipped.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN1202");
        }

        /// <summary>
        /// Skipped until the form is first shown, so restoring bounds during Load does not save
        /// them straight back. Skipped while minimized, so the minimized position is never stored.
        /// </summary>
        private void Form_Resize(object sender, global::System.EventArgs e)
        {
            if (!_formShown || this.WindowState == global::System.Windows.Forms.FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// F6 searches, F8 converts, F11 deletes and Esc closes, from any control, because
        /// KeyPreview is set.
        /// </summary>
        protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message msg, global::System.Windows.Forms.Keys keyData)
        {
            // Returning true marks the key as handled, so the focused control never sees F6, F8,
            // F11 or Esc. Other keys, including the Enter and F1 used by the text boxes, go on to
            // the base handler.
            switch (keyData)
            {
                case global::System.Windows.Forms.Keys.F6:  ProSearch(); return true;
                case global::System.Windows.Forms.Keys.F8:  ProSave();   return true;
                case global::System.Windows.Forms.Keys.F11: ProDelete(); return true;
                case global::System.Windows.Forms.Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        void InitDefaults()
        {
            // Uses the local clock. Each part is written in the width that BuildAcYmd pads to:
            // four digits for the year, two for month and day.
            var today = global::System.DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            txtDD.Text = today.ToString("dd");
        }

        /// <summary>
        /// The blank first item is added before the query, so SelectedIndex 0 is valid even if the
        /// query fails.
        /// </summary>
        void LoadCombos()
        {
            cboGroup.Items.Clear();
            cboGroup.Items.Add("");
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Only WJ010 rows with gubun_010 'U' for the current business are listed,
                    // ordered by code. Each item is the code and name joined by a space and
                    // trimmed, so a blank name leaves just the code.
                    var rows = cn.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='U' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var r in rows)
                        cboGroup.Items.Add((r.code + " " + r.name).Trim());
                }
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmDN1202.LoadCombos", ex); }
            cboGroup.SelectedIndex = 0;
        }

        // ================================================================
        // 이벤트
        // ================================================================
        private void date_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            // Only Enter moves focus. SuppressKeyPress stops the key from reaching the text box.
            if (e.KeyCode != global::System.Windows.Forms.Keys.Enter) return;
            e.SuppressKeyPress = true;

            global::System.Windows.Forms.TextBox[] dates = { txtYY, txtMM, txtDD };
            // Array.IndexOf finds which date box raised the event, so year goes to month and month
            // to day. The day box, or any sender not in the array (index -1), sends focus to the
            // customer box instead.
            int i = global::System.Array.IndexOf<object>(dates, sender);
            if (i >= 0 && i < dates.Length - 1)
            {
                dates[i + 1].Focus();
                dates[i + 1].SelectAll();
            }
            else
            {
                txtCust.Focus();
                txtCust.SelectAll();
            }
        }

        private void txtCust_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            // Enter and F1 both start a customer search. F1 is also marked handled so it is not
            // processed further.
            if (e.KeyCode != global::System.Windows.Forms.Keys.Enter &&
                e.KeyCode != global::System.Windows.Forms.Keys.F1) return;
            e.SuppressKeyPress = true;
            if (e.KeyCode == global::System.Windows.Forms.Keys.F1) e.Handled = true;
            DoCustSearch();
        }

        /// <summary>
        /// Clearing the supplier name also clears its code, so the next search covers all
        /// suppliers.
        /// </summary>
        private void txtCust_TextChanged(object sender, global::System.EventArgs e)
        {
            if (txtCust.Text.Trim().Length == 0) txtCode.Text = "";
        }

        /// <summary>
        /// An empty name just returns focus. A picked supplier fills the code and name, then
        /// searches at once. A cancelled search changes nothing.
        /// </summary>
        void DoCustSearch()
        {
            string nm = txtCust.Text.Trim();
            if (nm.Length == 0) { txtCust.Focus(); return; }
            try
            {
                var res = CustSearchHelper.Search(nm, "매입처", "중단", this);
                if (res == null) return;
                // The code is written before the name. Setting the name fires txtCust_TextChanged,
                // which clears the code again only if the returned name is blank.
                txtCode.Text = SS(res.CustCd);
                txtCust.Text = SS(res.Sangho);
                // ProSearch then uses the new code to limit the grid to this customer.
                ProSearch();
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmDN1202.DoCustSearch", ex); }
        }

        /// <summary>
        /// Toolbar clicks take the same paths as the F6, F8, F11 and Esc keys in ProcessCmdKey.
        /// </summary>
        private void btnSearch_Click(object sender, global::System.EventArgs e) => ProSearch();
        private void btnSave_Click(object sender, global::System.EventArgs e) => ProSave();
        private void btnDelete_Click(object sender, global::System.EventArgs e) => ProDelete();
        private void btnClose_Click(object sender, global::System.EventArgs e) => this.Close();

        // ================================================================
        // 조회
        // ================================================================
        public void ProSearch()
        {
            // The date is built from the three boxes on each call. An invalid date stops before
            // the grid is touched, so the previous results stay.
            string ymd = BuildAcYmd();
            if (!IsYmd8(ymd))
            { global::System.Windows.Forms.MessageBox.Show("조회일자를 확인하세요.", this.Text); return; }

            // The code box is read-only and is filled only by DoCustSearch. An empty code lists
            // every customer.
            string cust = txtCode.Text.Trim();
            try
            {
                this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                // Rows are cleared before the query runs, so if the query throws, the grid is left
                // empty or partly filled and the error is shown.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                using (var cn = DbHelper.GetMainConnection())
                {
                    string where = "";
                    // With an empty supplier code all suppliers are listed. The @C parameter is
                    // still passed but goes unused.
                    if (cust.Length > 0) where += " AND custcd_020=@C";

                    // The query takes the day's '매출' lines of WJ120 and joins product WJ020 and
                    // customer WJ030 for the current business. It keeps products whose trimmed
                    // orgb_020 is '시장사입' and sums quantity per customer, product, unit price and
                    // tax flag. amt and hap are both the sum of price times quantity, and vat is a
                    // constant 0. The SQL gubun and danwi2 columns are not read; literals fill
                    // those cells below.
                    string sql =
                        "SELECT custcd_020, sangho_030, jpcd_120, jpnm_020, unit_020, danwi_020,        '매입' AS gubun, 'EA' AS danwi2,        SUM(totqty_120) AS totqty, eagaa_020,        SUM(eagaa_020 * totqty_120) AS amt,        CAST(0 AS numeric(18,3)) AS vat,        SUM(eagaa_020 * totqty_120) AS hap, vatgb_120   FROM WJ120, WJ020, WJ030  WHERE saup_120=@S AND saup_030 = @S    AND ymd_120  = @Y    AND jpcd_120 = jpcd_020    AND custcd_020 = custcd_030    AND gubun_120 = '매출' " + where + "   AND RTRIM(orgb_020) = '시장사입'  GROUP BY custcd_020, sangho_030, jpcd_120, jpnm_020, unit_020, danwi_020, eagaa_020, vatgb_120  ORDER BY custcd_020, jpnm_020 ASC";

                    // Dapper returns dynamic rows, so the column aliases above (totqty, amt, vat,
                    // hap) are the member names read below.
                    var rows = cn.Query(sql, new { S = AppGlobals.SaupCd, Y = ymd, C = cust }).AsList();

                    decimal totQty = 0, totAmt = 0, totVat = 0, totHap = 0;

                    foreach (var r in rows)
                    {
                        // DecD turns null or unconvertible values into 0. A zero quantity shows as
                        // a blank cell, which ProSave later skips.
                        decimal qty = DecD(r.totqty);
                        decimal ga  = DecD(r.eagaa_020);
                        // Amounts go through QtyRule.Won before display and totalling, so the
                        // totals add the values as processed per row, not the raw sums.
                        decimal amt = QtyRule.Won(DecD(r.amt)), vat = QtyRule.Won(DecD(r.vat)), hap = QtyRule.Won(DecD(r.hap));
                        // Fifteen values in column-index order. CGUBUN and CDANWI2 get the
                        // constants '매입' and 'EA', and the memo cell starts empty.
                        dgv.Rows.Add(
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.custcd_020)),
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.sangho_030)),
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.jpcd_120)),
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.jpnm_020)),
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.unit_020)),
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.danwi_020)),
                            "매입", "EA",
                            FmtN(qty), FmtN(ga),
                            WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                            SS(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(r.vatgb_120)), "");

                        totQty += qty; totAmt += amt; totVat += vat; totHap += hap;
                    }

                    // The total row is added only when there is data. IsTotalRow recognises it by
                    // an empty code and "합계" in the name column, so no real row should have that
                    // shape.
                    if (rows.Count > 0)
                    {
                        // Only the quantity and the three amount columns carry totals. ProSave and
                        // VisibleRowCount skip this row through IsTotalRow.
                        int tIdx = dgv.Rows.Add("", "", "", "합계", "", "", "", "",
                            FmtN(totQty), "", WonInput.Fmt(totAmt), WonInput.Fmt(totVat), WonInput.Fmt(totHap), "", "");
                        // Styling is set on this row only, so data rows keep the default and
                        // alternating colors.
                        var tr = dgv.Rows[tIdx];
                        tr.DefaultCellStyle.BackColor = global::System.Drawing.Color.FromArgb(220, 226, 240);
                        tr.DefaultCellStyle.Font = AppFontManager.GridRowFont(global::System.Drawing.FontStyle.Bold);
                    }
                }
                // Subtracting 1 leaves out the total row. With no data, Max keeps the count at 0.
                lblStatus.Text = $"  조회 완료 — {(global::System.Math.Max(0, dgv.Rows.Count - 1)):#,##0}건  /  {ymd}";
                // Rows.Count is 0 only when the query returned nothing, because the total row is
                // added whenever there is data.
                if (dgv.Rows.Count == 0)
                    global::System.Windows.Forms.MessageBox.Show("조회 데이터가 없습니다.", this.Text);
            }
            catch (global::System.Exception ex)
            {
                ErrorLogger.Log("frmDN1202.ProSearch", ex);
                // The error text shown includes ex.Message. Layout and cursor are still restored
                // in finally.
                global::System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // Runs after an error too, so layout resumes and the cursor resets in every case.
                dgv.ResumeLayout();
                this.Cursor = global::System.Windows.Forms.Cursors.Default;
            }
        }

        // ================================================================
        // 저장 (매입전환)
        // ================================================================
        public void ProSave()
        {
            // Counts only data rows, so a grid holding just the total row counts as empty.
            if (VisibleRowCount() == 0)
            { global::System.Windows.Forms.MessageBox.Show("전환할 자료가 없습니다.", this.Text); return; }

            // The confirmation comes before the date check, so a bad date is reported only after
            // the user answers Yes.
            if (global::System.Windows.Forms.MessageBox.Show("매입으로 전환 하겠습니까?", this.Text,
                    global::System.Windows.Forms.MessageBoxButtons.YesNo, global::System.Windows.Forms.MessageBoxIcon.Question)
                != global::System.Windows.Forms.DialogResult.Yes)
                return;

            // The date is read again from the boxes, not kept from the last search. Rows loaded
            // for one day are saved under whatever day the boxes now show.
            string ymd = BuildAcYmd();
            if (!IsYmd8(ymd))
            { global::System.Windows.Forms.MessageBox.Show("전환일자를 확인하세요.", this.Text); return; }

            // The group combo is hidden when the form is built. While it stays hidden the group
            // value is always empty.
            string grp = cboGroup.Visible ? (cboGroup.Text ?? "").Trim() : "";

            try
            {
                this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Everything up to Commit runs in one transaction. An exception before Commit
                    // leaves it uncommitted, and disposing it rolls back the deletes and inserts,
                    // so the day's earlier conversion stays as it was.
                    using (var tx = cn.BeginTransaction())
                    {
                        // 당일 저장분 삭제 (매입전환 대상)
                        cn.Execute("DELETE FROM WJ110 WHERE saup_110=@SP AND ymd_110=@Y AND saipchk_110=1",
                            new { SP = AppGlobals.SaupCd, Y = ymd }, tx);
                        // Lines and headers are cleared for the day and business wherever saipchk
                        // is 1, the flag every insert below sets. Running ProSave twice therefore
                        // replaces the conversion rather than doubling it, and rows with other
                        // saipchk values are kept.
                        cn.Execute("DELETE FROM WJ1101 WHERE saup_1101=@SP AND ymd_1101=@Y AND saipchk_1101=1",
                            new { SP = AppGlobals.SaupCd, Y = ymd }, tx);

                        string prevCust = "";
                        int junno = 0, seq = 0;
                        string firstJpnm = "";
                        // Counted once before the loop, and it feeds the '외N건' suffix of every
                        // header.
                        int visCnt = VisibleRowCount();

                        // Rows are walked in grid order. prevCust, junno, seq and firstJpnm carry
                        // state from one row to the next.
                        foreach (global::System.Windows.Forms.DataGridViewRow gr in dgv.Rows)
                        {
                            if (gr.IsNewRow || IsTotalRow(gr)) continue;
                            string custCd = gr.Cells[CCUST].Value?.ToString().Trim() ?? "";
                            string jpcd   = gr.Cells[CJPCD].Value?.ToString().Trim() ?? "";
                            string jpnm   = gr.Cells[CJPNM].Value?.ToString().Trim() ?? "";
                            string gubun  = gr.Cells[CGUBUN].Value?.ToString().Trim() ?? "";
                            string danwi2 = gr.Cells[CDANWI2].Value?.ToString().Trim() ?? "";
                            // Quantity and price come back from display text, so they are only as
                            // precise as FmtN shows them, at most two decimals.
                            decimal qty2  = ParseN(gr.Cells[CQTY].Value);
                            decimal ga    = ParseN(gr.Cells[CGA].Value);
                            // Amount cells were written by WonInput.Fmt and are read back with
                            // WonInput.Parse.
                            decimal amt   = WonInput.Parse(gr.Cells[CAMT].Value);
                            decimal vat   = WonInput.Parse(gr.Cells[CVAT].Value);
                            decimal hap2  = WonInput.Parse(gr.Cells[CHAP].Value);
                            string vatgb  = gr.Cells[CVATGB].Value?.ToString().Trim() ?? "";
                            string memo   = gr.Cells[CMEMO].Value?.ToString().Trim() ?? "";

                            // Rows with no customer, no product or zero quantity are skipped. A
                            // blank quantity cell parses to 0, so blank rows fall here too.
                            if (custCd.Length == 0 || jpcd.Length == 0 || qty2 == 0) continue;
                            // Blank type and unit fall back to '매입' and 'EA'. ProSearch always
                            // fills these cells, so the fallback matters only for rows filled some
                            // other way.
                            if (gubun.Length == 0)  gubun  = "매입";
                            if (danwi2.Length == 0) danwi2 = "EA";

                            // 박스환산 (입고가 박스 수량)
                            decimal unitN = cn.ExecuteScalar<decimal?>(
                                "SELECT cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx) ?? 0;
                            if (unitN <= 0) unitN = 1;
                            // Truncate rounds toward zero. Quantity 25 with 12 per box gives 2
                            // boxes and 1 piece, and -25 gives -2 boxes and -1 piece. In every
                            // case boxQ times unitN plus eaQ equals qty2.
                            decimal boxQ = global::System.Math.Truncate(qty2 / unitN);
                            decimal eaQ  = qty2 - boxQ * unitN;

                            // For taxed rows the total is split back into supply and VAT. For
                            // example, 11,000 gives 10,000 and 1,000. The VAT takes the rounding
                            // remainder, so supply plus VAT always equals the total.
                            if (vatgb == "과세")
                            {
                                // hap2 / 1.1 is the supply part before QtyRule.Won. Rows not
                                // marked '과세' skip this block and keep the amount and vat read
                                // from the grid, and vat is 0 after ProSearch.
                                amt = QtyRule.Won(hap2 / 1.1m);
                                vat = hap2 - amt;
                            }

                            // A new slip number is taken each time the customer code changes from
                            // the row before. ProSearch orders rows by customer code, so each
                            // customer's rows sit together and get one junno. If the grid order
                            // ever changes so a customer appears twice apart, that customer gets a
                            // second slip.
                            if (custCd != prevCust)
                            {
                                // firstJpnm is fixed at the first product of each customer, so
                                // later rows of the same slip keep that name in the header text.
                                seq = 0; firstJpnm = jpnm;
                                // The next slip number is the day's highest for this customer plus
                                // one, starting at 1. The earlier delete has already removed
                                // converted slips, so their numbers can be reused.
                                junno = cn.ExecuteScalar<int?>(
                                    "SELECT ISNULL(MAX(junno_110),0)+1 FROM WJ110 WHERE saup_110=@SP AND ymd_110=@Y AND custcd_110=@C",
                                    new { SP = AppGlobals.SaupCd, Y = ymd, C = custCd }, tx) ?? 1;
                            }
                            // Line numbers restart at 1 for each new customer slip.
                            seq++;

                            // Each line is stored with dno 'C', box price 0, center '00', chk 0
                            // and saipchk 1, and the saipchk flag is what the deletes in ProSave
                            // and ProDelete match. Memo is cut to 100 characters and unit to 4,
                            // while the codes are written as read. The timestamps come from the
                            // database server's GETDATE in style 20.
                            cn.Execute(
                                "INSERT INTO WJ110 (saup_110,ymd_110,custcd_110,junno_110,dno_110,seq_110,jpcd_110,cnt_110,boxqty_110,eaqty_110,boxga_110,eaga_110,amt_110,vat_110,hap_110,center_110,gubun_110,vatgb_110,chk_110,sacd_110,buse_110,memo_110,group_110,saipchk_110,danwi_110,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@Y,@C,@J,'C',@seq,@jpcd,@cnt,@box,@ea,0,@eaga,@amt,@vat,@hap,'00',@gubun,@vatgb,0,'','',@memo,@group,1,@danwi,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                new { SP = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno, seq,
                                      jpcd, cnt = unitN, box = boxQ, ea = eaQ, eaga = ga, amt, vat, hap = hap2,
                                      gubun, vatgb, memo = SafeText(memo, 100), group = grp,
                                      danwi = SafeText(danwi2, 4), U = AppGlobals.EmpCd }, tx);

                            // The header text is the customer's first product name, plus "외N건". N
                            // is the count of all data rows in the grid minus one, not the count
                            // for this customer. For example, 4 rows gives "name외3건".
                            string item = firstJpnm;
                            if (visCnt > 1) item += "외" + (visCnt - 1) + "건";
                            // SafeText cuts after the suffix is added, so a product name near 100
                            // characters can lose the '외N건' ending.
                            item = SafeText(item, 100);

                            // This runs for every row. The first row of a slip finds no header and
                            // inserts one. Later rows of the same slip update that header with the
                            // same values.
                            int upd = cn.Execute(
                                "UPDATE WJ1101 SET item_1101=@it, delchk_1101=0, memo_1101='시장사입 매입전환', prt_1101='오전', prtchul_1101=0, group_1101=@group, saipchk_1101=1, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1101=@SP AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J",
                                new { SP = AppGlobals.SaupCd, it = item, group = grp, U = AppGlobals.EmpCd,
                                      Y = ymd, C = custCd, J = junno }, tx);
                            // Execute returns the affected row count. A count of 0 means this slip
                            // has no header yet, so one is inserted.
                            if (upd <= 0)
                            {
                                // ymdseq is numbered across the whole day for this business, not
                                // per customer.
                                int seqN = cn.ExecuteScalar<int?>(
                                    "SELECT ISNULL(MAX(ymdseq_1101),0)+1 FROM WJ1101 WHERE saup_1101=@SP AND ymd_1101=@Y",
                                    new { SP = AppGlobals.SaupCd, Y = ymd }, tx) ?? 1;
                                // sale_1101 and kum_1101 start at 0 and the memo text is fixed.
                                // The header carries the same junno and group as its lines.
                                cn.Execute(
                                    "INSERT INTO WJ1101 (saup_1101,ymd_1101,ymdseq_1101,custcd_1101,junno_1101,item_1101,sale_1101,kum_1101,memo_1101,delchk_1101,prt_1101,prtchul_1101,group_1101,saipchk_1101,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@Y,@seq,@C,@J,@it,0,0,'시장사입 매입전환',0,'오전',0,@group,1,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                                    new { SP = AppGlobals.SaupCd, Y = ymd, seq = seqN, C = custCd, J = junno,
                                          it = item, group = grp, U = AppGlobals.EmpCd }, tx);
                            }
                            // 공급단가 WJ020 갱신
                            cn.Execute(
                                "UPDATE WJ020 SET eagaa_020=@eaga, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE jpcd_020=@J", new { eaga = ga, U = AppGlobals.EmpCd, J = jpcd }, tx);

                            // Set after all writes for the row, so the next row compares against
                            // this one. Before this, WJ020's eagaa_020 was set to the grid price,
                            // which is the price the search read, as shown to at most two
                            // decimals.
                            prevCust = custCd;
                        }
                        // Commit happens only after every row has been written without error.
                        tx.Commit();
                    }
                    // 재계산 — 실패해도 원장 저장에는 영향 없음
                    try
                    {
                        // Recalculation runs outside the transaction after commit. A failure here
                        // is only logged, and the user still sees the success message. Here WJ320
                        // runs before WJ310; ProDelete runs them in the opposite order.
                        cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U", new { S = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        // Both procedures get the same day as start and end, so only that date is
                        // recalculated, and each call may take up to 300 seconds.
                        cn.Execute("EXEC pg_WJ310_recovery @SAUP,@ST,@ED,@U", new { SAUP = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        // The log row is written only if both procedures succeed, because an
                        // exception in either one skips it.
                        SaveLog(cn, ymd, "매입전환");
                    }
                    catch (global::System.Exception recEx) { ErrorLogger.Log("frmDN1202.ProSave.proc", recEx); }
                }
                // Reached whether or not recalculation failed. The grid is not reloaded, so it
                // still shows the searched rows.
                lblStatus.Text = "  매입전환 완료";
                global::System.Windows.Forms.MessageBox.Show("매입전환이 완료되었습니다.", this.Text);
            }
            catch (global::System.Exception ex)
            {
                ErrorLogger.Log("frmDN1202.ProSave", ex);
                global::System.Windows.Forms.MessageBox.Show("전환 오류: " + ex.Message, this.Text);
            }
            finally { this.Cursor = global::System.Windows.Forms.Cursors.Default; }
        }

        // ================================================================
        // 삭제 (전환 자료 삭제)
        // ================================================================
        public void ProDelete()
        {
            // DeleteConfirm is used here instead of MessageBox. The delete needs no grid rows and
            // works from the date boxes alone.
            if (DeleteConfirm.Show("매입으로 전환한 자료를 삭제 하겠습니까?", this.Text,
                    global::System.Windows.Forms.MessageBoxButtons.YesNo, global::System.Windows.Forms.MessageBoxIcon.Question)
                != global::System.Windows.Forms.DialogResult.Yes)
                return;

            string ymd = BuildAcYmd();
            if (!IsYmd8(ymd))
            { global::System.Windows.Forms.MessageBox.Show("일자를 확인하세요.", this.Text); return; }

            try
            {
                this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    using (var tx = cn.BeginTransaction())
                    {
                        // Removes the same saipchk 1 lines and headers that ProSave writes for the
                        // day, in one transaction so both tables change together.
                        cn.Execute("DELETE FROM WJ110 WHERE saup_110=@SP AND ymd_110=@Y AND saipchk_110=1", new { SP = AppGlobals.SaupCd, Y = ymd }, tx);
                        cn.Execute("DELETE FROM WJ1101 WHERE saup_1101=@SP AND ymd_1101=@Y AND saipchk_1101=1", new { SP = AppGlobals.SaupCd, Y = ymd }, tx);
                        tx.Commit();
                    }
                    try
                    {
                        // Recalculation runs after commit, as in ProSave. A failure is logged, and
                        // the success message still appears.
                        cn.Execute("EXEC pg_WJ310_recovery @SAUP,@ST,@ED,@U", new { SAUP = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U", new { S = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        SaveLog(cn, ymd, "전환삭제");
                    }
                    catch (global::System.Exception recEx) { ErrorLogger.Log("frmDN1202.ProDelete.proc", recEx); }
                }
                // The grid is not cleared, so it keeps showing the rows last searched even though
                // their conversion is gone.
                lblStatus.Text = "  삭제 완료";
                global::System.Windows.Forms.MessageBox.Show("삭제 완료되었습니다.", this.Text);
            }
            catch (global::System.Exception ex)
            {
                ErrorLogger.Log("frmDN1202.ProDelete", ex);
                global::System.Windows.Forms.MessageBox.Show("삭제 오류: " + ex.Message, this.Text);
            }
            finally { this.Cursor = global::System.Windows.Forms.Cursors.Default; }
        }

        // ================================================================
        // 유틸
        // ================================================================
        static void SaveLog(global::Microsoft.Data.SqlClient.SqlConnection cn, string ymd, string gubun)
        {
            // Any error writing the log is swallowed, so logging never fails ProSave or ProDelete.
            // The insert runs on the given connection after the main commit, outside any
            // transaction.
            try
            {
                // pgid is fixed to 'frmDN1202', and sacd and sys_user both take the employee code.
                // Customer and slip number are left as '' and 0, so one row records a whole day's
                // action.
                cn.Execute(
                    "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,'frmDN1202',@G,'',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = gubun });
            }
            catch { }
        }

        /// <summary>
        /// Pads each part with zeros, so a month "3" and day "7" become "03" and "07". Empty boxes
        /// become zeros, which IsYmd8 then rejects.
        /// </summary>
        string BuildAcYmd()
        {
            // A value longer than its width is not cut, so a three-digit month makes the string
            // longer than eight characters and IsYmd8 rejects it. A year typed as '25' becomes
            // '0025', which IsYmd8 accepts as year 25.
            return txtYY.Text.Trim().PadLeft(4,'0') + txtMM.Text.Trim().PadLeft(2,'0') + txtDD.Text.Trim().PadLeft(2,'0');
        }

        /// <summary>
        /// Counts grid rows that are neither the total row nor missing a customer code. ProSave
        /// uses it to refuse an empty grid and to build the '외N건' suffix.
        /// </summary>
        int VisibleRowCount()
        {
            int n = 0;
            foreach (global::System.Windows.Forms.DataGridViewRow gr in dgv.Rows)
            {
                if (gr.IsNewRow || IsTotalRow(gr)) continue;
                if ((gr.Cells[CCUST].Value?.ToString().Trim() ?? "").Length > 0) n++;
            }
            return n;
        }

        /// <summary>
        /// A total row is one with an empty code and "합계" in the name column.
        /// </summary>
        bool IsTotalRow(global::System.Windows.Forms.DataGridViewRow gr)
        {
            string c = gr.Cells[CCUST].Value?.ToString().Trim() ?? "";
            return c.Length == 0 && (gr.Cells[CJPNM].Value?.ToString().Trim() ?? "") == "합계";
        }

        /// <summary>
        /// Grid cells hold formatted text such as "1,234", so commas are stripped. Blank or
        /// unparsable text gives 0.
        /// </summary>
        static decimal ParseN(object v)
        {
            // The text is parsed with the current culture after commas are removed, and no
            // exception escapes.
            if (v == null || v == global::System.DBNull.Value) return 0;
            decimal d;
            return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out d) ? d : 0;
        }

        /// <summary>
        /// Null, DBNull and values that cannot convert all give 0.
        /// </summary>
        static decimal DecD(object v)
        {
            // Numeric database values convert directly, while strings are parsed with the current
            // culture.
            if (v == null || v == global::System.DBNull.Value) return 0;
            try { return global::System.Convert.ToDecimal(v); } catch { return 0; }
        }

        /// <summary>
        /// Null becomes an empty string. Used for every text cell filled from a query or the
        /// customer search.
        /// </summary>
        static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// Only a real calendar date in yyyyMMdd form passes. A month of 13 or a day of 31 in a
        /// 30-day month fails.
        /// </summary>
        static bool IsYmd8(string s)
        {
            global::System.DateTime dt;
            // TryParseExact with the invariant culture and no styles rejects any extra character,
            // including spaces. BuildAcYmd's output must therefore be exactly eight digits.
            return global::System.DateTime.TryParseExact(s, "yyyyMMdd",
                global::System.Globalization.CultureInfo.InvariantCulture,
                global::System.Globalization.DateTimeStyles.None, out dt);
        }

        /// <summary>
        /// Zero shows as blank, and at most two decimals are shown.
        /// </summary>
        static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>
        /// Trims the text and cuts it to maxLen characters. Null gives an empty string.
        /// </summary>
        static string SafeText(string s, int maxLen)
        {
            s = (s ?? "").Trim();
            if (s.Length > maxLen) s = s.Substring(0, maxLen);
            return s;
        }

        // ================================================================
        // 설정 저장/복원
        // ================================================================
        void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it when it is missing. The four bounds are
                // stored as DWORD values, and every error is ignored, so a registry problem never
                // blocks resizing or closing.
                using (var key = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT",   this.Left,   global::Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP",    this.Top,    global::Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH",  this.Width,  global::Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, global::Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// Saved sizes are raised to at least MinimumSize. MinimumSize is set in the constructor
        /// before Load runs.
        /// </summary>
        void RestoreSettings()
        {
            try
            {
                using (var key = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // With no saved key, the form keeps the 1120x640 size set in
                    // InitializeComponent_Impl. Each missing value falls back to 40, 40, 1120 or
                    // 640. A stored value that cannot convert throws, and the catch leaves the
                    // bounds unchanged.
                    if (key == null) return;
                    SetBounds(
                        global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                        global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        global::System.Math.Max(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1120)), MinimumSize.Width),
                        global::System.Math.Max(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 640)), MinimumSize.Height)
                    );
                }
            }
            catch { }
        }

        // ================================================================
        // UI 초기화
        // ================================================================
        private void InitializeComponent_Impl()
        {
            // Each assignment goes through a property setter. For the buttons, date boxes and
            // customer box, that setter attaches the event handlers.
            tsMain = new global::System.Windows.Forms.ToolStrip();
            btnSearch = new global::System.Windows.Forms.ToolStripButton();
            btnSave = new global::System.Windows.Forms.ToolStripButton();
            btnDelete = new global::System.Windows.Forms.ToolStripButton();
            btnClose = new global::System.Windows.Forms.ToolStripButton();
            pnlSearch = new global::System.Windows.Forms.Panel();
            txtYY = new global::System.Windows.Forms.TextBox();
            txtMM = new global::System.Windows.Forms.TextBox();
            txtDD = new global::System.Windows.Forms.TextBox();
            txtCust = new global::System.Windows.Forms.TextBox();
            txtCode = new global::System.Windows.Forms.TextBox();
            cboGroup = new global::System.Windows.Forms.ComboBox();
            dgv = new global::System.Windows.Forms.DataGridView();
            stBar = new global::System.Windows.Forms.StatusStrip();
            lblStatus = new global::System.Windows.Forms.ToolStripStatusLabel();
            this.SuspendLayout();

            this.Text = "시장사입매입전환";
            // The tag is the same text passed to RemoveMenuTab when the form closes.
            this.Tag  = "FRMDN1202";
            this.BackColor = global::System.Drawing.Color.FromArgb(240, 242, 248);
            // AutoScaleMode None turns off automatic scaling, so the fixed pixel positions below
            // are used as written.
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize   = new global::System.Drawing.Size(1040, 540);
            this.KeyPreview    = true;
            this.Size          = new global::System.Drawing.Size(1120, 640);

            // ---- ToolStrip ----
            tsMain.BackColor   = global::System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle   = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new global::System.Drawing.Size(20, 20);
            // DarkRenderer paints the strip in the same solid color as BackColor, because its
            // color table returns that color for the gradient and the border.
            tsMain.Renderer    = new DarkRenderer();

            // Each button gets a drawn letter icon and its own color. The key named in each label
            // matches a case in ProcessCmdKey.
            SetTsBtn(btnSearch, "조회(F6)",  Ic("V"), global::System.Drawing.Color.FromArgb(30,100,200));
            SetTsBtn(btnSave,   "전환(F8)",  Ic("S"), global::System.Drawing.Color.FromArgb(20,40,120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), global::System.Drawing.Color.FromArgb(190,30,30));
            SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), global::System.Drawing.Color.FromArgb(140,30,30));

            tsMain.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[]
            {
                btnSearch,
                new global::System.Windows.Forms.ToolStripSeparator(),
                btnSave, btnDelete,
                new global::System.Windows.Forms.ToolStripSeparator(),
                btnClose
            });

            // ---- 검색 패널 ----
            pnlSearch.Dock      = global::System.Windows.Forms.DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = global::System.Drawing.Color.FromArgb(228, 232, 242);

            // The search panel is 48 pixels high, with headers at y 1 and height 22 and inputs at
            // y 23. Header widths span the boxes beneath them: 2 plus 152 reaches 154, where the
            // customer box starts, and 154 plus 310 reaches 464, the right edge of the code box.
            AddHdr(pnlSearch, "전환일", 2, 1, 152);
            // StyleNum takes x, width, then y. The year box at 2 with width 48 ends at 50, the
            // month box ends at 84, the day box ends at 118, and the calendar button starts at
            // 120.
            StyleNum(txtYY, 2,  48, 23);
            StyleNum(txtMM, 50, 34, 23);
            StyleNum(txtDD, 84, 34, 23);
            // Centered alignment replaces the Left alignment set by StyleNum.
            txtYY.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;
            txtMM.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;
            txtDD.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;

            var btnCal = new global::System.Windows.Forms.Button();
            btnCal.SetBounds(120, 23, 34, 24);
            btnCal.Text = "📅";
            btnCal.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            btnCal.BackColor = global::System.Drawing.Color.FromArgb(60,80,120);
            btnCal.ForeColor = global::System.Drawing.Color.White;
            btnCal.Font = new global::System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.Cursor = global::System.Windows.Forms.Cursors.Hand;
            btnCal.TabStop = false;
            btnCal.FlatAppearance.BorderSize = 0;
            // The picker receives the three date boxes and writes the chosen date into them.
            btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

            AddHdr(pnlSearch, "매입처", 154, 1, 310);
            txtCust.SetBounds(154, 0+23, 220, 24);
            txtCust.Font   = _tbFont;
            txtCust.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            txtCust.BackColor  = global::System.Drawing.Color.White;
            // ImeMode Hangul switches the input method to Hangul when the box gets focus.
            txtCust.ImeMode = global::System.Windows.Forms.ImeMode.Hangul;

            txtCode.SetBounds(374, 0+23, 90, 24);
            txtCode.Font   = _tbFont;
            txtCode.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            txtCode.BackColor  = global::System.Drawing.Color.FromArgb(224,224,224);
            // Read-only and out of the tab order. Only DoCustSearch and txtCust_TextChanged change
            // it, and ProSearch filters on it.
            txtCode.ReadOnly   = true;
            txtCode.TabStop    = false;
            txtCode.TextAlign  = global::System.Windows.Forms.HorizontalAlignment.Left;

            // StyleCbo makes it a drop-down list, so whenever it is shown its text can only be one
            // of the items LoadCombos added.
            StyleCbo(cboGroup, 464, 180, 23);
            cboGroup.Visible = false;

            pnlSearch.Controls.AddRange(new global::System.Windows.Forms.Control[]
            {
                txtYY, txtMM, txtDD, btnCal, txtCust, txtCode, cboGroup
            });

            // ---- DataGridView ----
            ConfigGrid(dgv, 24);
            dgv.Dock = global::System.Windows.Forms.DockStyle.Fill;
            // Fifteen columns are added in the order of the CCUST to CMEMO constants. Two headers
            // read '단위': the visible unit and the hidden second unit at CDANWI2.
            dgv.Columns.Add(NewCol("코드",   80,  global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",  180,  global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번",   90,  global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",  220,  global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",  100,  global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",   50,  global::System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분",   56,  global::System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("단위",   50,  global::System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("수량",   80,  global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가",   90,  global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가",110,  global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",100,  global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",  110,  global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과세",   56,  global::System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항",140, global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = global::System.Drawing.Color.Black;
            // The second unit column stays hidden; ProSave still reads it and falls back to "EA"
            // when it is blank.
            dgv.Columns[CDANWI2].Visible = false;
            // Sorting is off and every column is read-only. The user cannot change the order
            // ProSearch gives, which ProSave's slip grouping and the trailing total row depend on.
            foreach (global::System.Windows.Forms.DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ---- StatusStrip ----
            stBar.BackColor   = global::System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip  = false;
            lblStatus.ForeColor = global::System.Drawing.Color.White;
            lblStatus.Font      = new global::System.Drawing.Font("굴림", 10f,
                global::System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize  = true;
            // Spring lets the status label take the strip's remaining width.
            lblStatus.Spring    = true;
            lblStatus.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ---- 폼 추가 (도킹 순서 중요: Fill 먼저, Top 순서대로)
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            // Layout resumes without an immediate pass, then runs once with all controls in place.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ---- UI 헬퍼 ----

        void AddLbl(global::System.Windows.Forms.Control parent, string text, int x, int y)
        {
            // The width is the measured text width plus 14 pixels, and the height is 20. AddHdr
            // differs by taking a fixed width and a height of 22.
            var lb = new global::System.Windows.Forms.Label();
            lb.Text = text;
            lb.Font = _lblFont;
            lb.AutoSize = false;
            lb.ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80);
            lb.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            lb.BackColor = global::System.Drawing.Color.FromArgb(214,219,227);
            lb.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            lb.SetBounds(x, y, global::System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lb);
        }

        void AddHdr(global::System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lb = new global::System.Windows.Forms.Label();
            lb.Text = text;
            lb.Font = _lblFont;
            lb.AutoSize = false;
            lb.ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80);
            lb.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            lb.BackColor = global::System.Drawing.Color.FromArgb(214,219,227);
            lb.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            lb.SetBounds(x, y, w, 22);
            parent.Controls.Add(lb);
        }

        static void StyleNum(global::System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            // Height is fixed at 24. Text is left-aligned unless the caller changes it afterwards.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor   = global::System.Drawing.Color.White;
            tb.TextAlign   = global::System.Windows.Forms.HorizontalAlignment.Left;
        }

        static void StyleCbo(global::System.Windows.Forms.ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
        }

        void ConfigGrid(global::System.Windows.Forms.DataGridView g, int rowH)
        {
            // rowH sets the row template height, so rows added later take it. The grid rejects
            // user edits, additions and deletions, and selects one whole row at a time.
            g.BackgroundColor                 = global::System.Drawing.Color.White;
            g.BorderStyle                     = global::System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible               = false;
            g.AllowUserToAddRows              = false;
            g.AllowUserToDeleteRows           = false;
            g.SelectionMode                   = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect                     = false;
            g.ReadOnly                        = true;
            g.Font                            = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            g.GridColor                       = global::System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode             = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles       = false;
            g.ColumnHeadersHeight             = 28;
            g.RowTemplate.Height              = rowH;
            g.ColumnHeadersDefaultCellStyle.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            g.ColumnHeadersDefaultCellStyle.ForeColor = global::System.Drawing.Color.White;
            // The header font comes from AppFontManager, the same source as the bold total-row
            // font in ProSearch.
            g.ColumnHeadersDefaultCellStyle.Font      = AppFontManager.GridRowFont(global::System.Drawing.FontStyle.Bold);
            g.ColumnHeadersDefaultCellStyle.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = global::System.Drawing.Color.FromArgb(248, 250, 253);
        }

        global::System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, global::System.Drawing.ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            var alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            if      (align == global::System.Drawing.ContentAlignment.MiddleCenter) alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            else if (align == global::System.Drawing.ContentAlignment.MiddleRight) alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            return new global::System.Windows.Forms.DataGridViewTextBoxColumn()
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new global::System.Windows.Forms.DataGridViewCellStyle
                    { Alignment = alignment, ForeColor = global::System.Drawing.Color.Black }
            };
        }

        // ---- ToolStrip 헬퍼 ----
        class DarkRenderer : global::System.Windows.Forms.ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passes DarkColors to the professional renderer, so the strip is drawn with that
            /// table's colors.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        class DarkColors : global::System.Windows.Forms.ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end of the gradient share one color, so the strip paints flat.
            /// </summary>
            public override global::System.Drawing.Color ToolStripGradientBegin => global::System.Drawing.Color.FromArgb(51, 68, 100);
            public override global::System.Drawing.Color ToolStripGradientMiddle => global::System.Drawing.Color.FromArgb(51, 68, 100);
            public override global::System.Drawing.Color ToolStripGradientEnd   => global::System.Drawing.Color.FromArgb(51, 68, 100);
            public override global::System.Drawing.Color ToolStripBorder        => global::System.Drawing.Color.FromArgb(51, 68, 100);
        }

        static void SetTsBtn(global::System.Windows.Forms.ToolStripButton b,
            string txt, global::System.Drawing.Image icon, global::System.Drawing.Color bg)
        {
            b.Text      = txt;
            // With AutoSize off, the fixed 100x32 size keeps all four buttons the same width.
            b.AutoSize  = false;
            b.Size      = new global::System.Drawing.Size(100, 32);
            b.Image     = icon;
            b.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign  = global::System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = global::System.Drawing.Color.White;
            b.Font       = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            b.Padding    = new global::System.Windows.Forms.Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws one letter on a 20x20 bitmap to match the toolstrip's ImageScalingSize.
        /// </summary>
        static global::System.Drawing.Image Ic(string letter)
        {
            // The bitmap is returned to the caller, which hands it to a button as its Image. The
            // Graphics, font and format are disposed here.
            var bmp = new global::System.Drawing.Bitmap(20, 20);
            using (var g = global::System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode      = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint  = global::System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold))
                using (var sf = new global::System.Drawing.StringFormat
                    { Alignment = global::System.Drawing.StringAlignment.Center,
                      LineAlignment = global::System.Drawing.StringAlignment.Center })
                    g.DrawString(letter, f, global::System.Drawing.Brushes.White,
                        new global::System.Drawing.RectangleF(0,0,20,20), sf);
            }
            return bmp;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and it is not null. base.Dispose
            // runs in finally even if that throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Every control property here carries MethodImplOptions.Synchronized, which locks on the
        /// form instance during get and set.
        /// </summary>
        private global::System.Windows.Forms.ToolStrip tsMain
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _tsMain; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }

        private global::System.Windows.Forms.ToolStripButton btnSearch
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSearch; }
            // Each setter moves the Click or KeyDown handler from the old control to the new one,
            // so replacing a control never leaves a handler attached twice.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnSave
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSave; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave != null) _btnSave.Click -= btnSave_Click;
                _btnSave = value;
                if (_btnSave != null) _btnSave.Click += btnSave_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnDelete
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnDelete; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
                _btnDelete = value;
                if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnClose
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnClose; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// All three date boxes share date_KeyDown, which finds the sender's place in the year,
        /// month, day order.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtYY
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtYY; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null) _txtYY.KeyDown -= date_KeyDown;
                _txtYY = value;
                if (_txtYY != null) _txtYY.KeyDown += date_KeyDown;
            }
        }

        private global::System.Windows.Forms.TextBox txtMM
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtMM; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null) _txtMM.KeyDown -= date_KeyDown;
                _txtMM = value;
                if (_txtMM != null) _txtMM.KeyDown += date_KeyDown;
            }
        }

        private global::System.Windows.Forms.TextBox txtDD
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtDD; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null) _txtDD.KeyDown -= date_KeyDown;
                _txtDD = value;
                if (_txtDD != null) _txtDD.KeyDown += date_KeyDown;
            }
        }

        /// <summary>
        /// Attaches two handlers: KeyDown for the Enter or F1 search, and TextChanged to clear the
        /// code when the name is emptied.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtCust
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtCust; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.TextChanged -= txtCust_TextChanged; }
                _txtCust = value;
                if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.TextChanged += txtCust_TextChanged; }
            }
        }

        private global::System.Windows.Forms.TextBox txtCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtCode = value; }
        }

        private global::System.Windows.Forms.ComboBox cboGroup
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboGroup; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboGroup = value; }
        }

        /// <summary>
        /// Plain property with no event handlers. The grid is read-only and filled only by
        /// ProSearch.
        /// </summary>
        private global::System.Windows.Forms.DataGridView dgv
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _dgv; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dgv = value; }
        }
    }
}

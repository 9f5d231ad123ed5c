/*
 * Edits one numbered slip of item lines in table WJ099 for the date typed in the header. The item
 * search fills the entry row, and AddRow copies it into the grid. The toolbar buttons and the F6,
 * F8 and F11 keys drive ProSearch, ProSave and ProDelete. Each of these builds its key from the
 * header date (Combine), the slip number in cboJUNNO and the fixed PROD_CUST value. ProMaxNo lists
 * the slip numbers already used on that date and proposes the next one, and ProCurJaego shows the
 * running stock of the picked item. Window bounds are kept per user in the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    public partial class frmDN0099 : Form
    {
        // ── 레지스트리 ──
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0099";
        /// <summary>
        /// Set only once the form has been shown, so the Resize events raised while the form is
        /// built and RestoreSettings sets the bounds don't write to the registry.
        /// </summary>
        private bool _formShown;

        // ── WJ099 매핑 ──
        private const string PROD_CUST = "00000";
        /// <summary>
        /// The same value is used as the center filter in every WJ190/WJ310 query. It is also the
        /// month-key suffix that ProCurJaego appends to year and month.
        /// </summary>
        private const string PROD_CENTER = "00";
        /// <summary>
        /// Written as buse_099 on every inserted line; it is not read back anywhere in this form.
        /// </summary>
        private const string PROD_BUSE = "100";

        // 그리드 컬럼 인덱스
        private const int G_JPCD = 0, G_BAR = 1, G_JPNM = 2, G_UNIT = 3, G_JPDW = 4;
        /// <summary>
        /// These indexes must match the order of the NewCol calls in InitializeComponent_Impl;
        /// reordering columns there shifts every read in RecalcTotals and ProSave.
        /// </summary>
        private const int G_GUBUN = 5, G_MGMTDW = 6, G_QTY = 7, G_DANGA = 8, G_AMT = 9;
        private const int G_VAT = 10, G_HAP = 11, G_VATGB = 12;

        // 현재 품목 스냅샷(추가 시 행에 복사)
        private string _jpVatGb = "과세";
        /// <summary>
        /// Raised while ProMaxNo refills cboJUNNO, so the item and text changes it makes don't fire
        /// ProSearch halfway through the reload.
        /// </summary>
        private bool _loadingJunno;

        public frmDN0099()
        {
            // InitializeComponent builds nothing; the controls, their handlers and the layout all
            // come from InitializeComponent_Impl, which must run before Form_Load fills the
            // combos.
            InitializeComponent();
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ── 로드/종료 ──
        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds go first so the form opens where it was last left. The combos must then be
            // filled before InitDefaults selects index 0 in them.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Arms Form_Resize so it starts saving the bounds.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports positions that are no use for restoring, so those are not
            // stored.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0099");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        // ── F 단축키(조회/저장/삭제 한정) ──
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control sees the key, so these keys work from any field.
            // Other keys fall through to the normal handling, and the Enter chain in the KeyDown
            // handlers still receives Enter.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8:
                    if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.F11:
                    if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProDelete();
                    return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ── 초기화 ──
        private void InitDefaults()
        {
            var now = DateTime.Now;
            // The date boxes open on today; Combine later pads and joins them into the yyyyMMdd
            // key.
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            // LoadCombos puts "생산" first in cboGUBUN and "EA" first in cboDANWI, so index 0
            // selects those.
            cboGUBUN.SelectedIndex = 0;   // 생산
            cboDANWI.SelectedIndex = 0;   // EA
        }

        private void LoadCombos()
        {
            // Clearing first keeps a second call from doubling the entries.
            cboGUBUN.Items.Clear();
            cboGUBUN.Items.AddRange(new[] { "생산", "반품" });
            cboDANWI.Items.Clear();
            cboDANWI.Items.AddRange(new[] { "EA", "BOX" });
        }

        // ── 날짜/전표 ──
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter walks year to month to day. Leaving the day box loads that date's slip numbers
            // and proposes a new one.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            else { ProMaxNo(); cboJUNNO.Focus(); }
        }

        private void cboJUNNO_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the reload while ProMaxNo is rebuilding the item list.
            if (_loadingJunno) return;
            ProSearch();
        }

        private void cboJUNNO_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // A typed number other than 0 loads that slip. Blank or non-numeric text gives 0 from
            // ToInt and only clears the entry row.
            if (ToInt(cboJUNNO.Text) != 0) ProSearch();
            else ClearEntry();
            txtJEPUM.Focus();
        }

        // ── 입력행 ──
        // 품목 — 명(설명)으로 텍스트 검색: 입력 후 Enter/돋보기(F1) → 조회 팝업에서 선택 → 품번/설명/단위 자동 채움
        private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoJepumSearch();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJepumSearch();
            }
        }

        /// <summary>
        /// Any edit of the name, including DoJepumSearch writing the chosen name, blanks the code.
        /// That is why the code has to be written after the name.
        /// </summary>
        private void txtJEPUM_TextChanged(object sender, EventArgs e)
        {
            // 품목명이 바뀌면 선택값(품번) 초기화
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e)
        {
            DoJepumSearch();
        }

        /// <summary>품목명 텍스트 검색 — 선택 결과로 품번/설명/단위/과세 채움.</summary>
        private void DoJepumSearch()
        {
            // An empty term returns at once, so the search popup opens only when there is text to
            // look for.
            string term = (txtJEPUM.Text ?? "").Trim();
            if (term.Length == 0)
            {
                txtJEPUM.Focus();
                return;
            }
            try
            {
                // A null result means nothing was chosen; the entry row then stays as it was.
                JepumSearchResult r = JepumSearchHelper.Search(term, "", "", "", "전체", "", this, false);
                if (r == null)
                    return;
                // This assignment fires TextChanged, which clears txtJpCd. The code is set on the
                // next line so that it survives.
                txtJEPUM.Text = r.JpNm ?? "";
                txtJpCd.Text = r.JpCd ?? "";
                txtUNIT.Text = r.Unit ?? "";
                txtDANWI.Text = r.Danwi ?? "";
                // Anything other than a trimmed "면세" counts as taxed, and so does a null or empty
                // value. The entry line therefore only ever carries one of the two values.
                _jpVatGb = string.IsNullOrEmpty(r.VatGb) ? "과세" : (r.VatGb.Trim() == "면세" ? "면세" : "과세");
                // The stock lookup needs txtJpCd already filled, so it runs after the code is set.
                ProCurJaego();
                txtEaQty.Focus();
                txtEaQty.SelectAll();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0099.DoJepumSearch", ex);
            }
        }

        private void cboGUBUN_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The combo is a drop-down list, so this mainly guards an empty selection; any text
            // other than "반품" becomes "생산".
            if (cboGUBUN.Text.Trim() != "반품") cboGUBUN.Text = "생산";  // 빈칸 방지
            cboDANWI.Focus();
        }

        private void cboDANWI_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtEaQty.Focus(); txtEaQty.SelectAll(); }
        }

        private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddRow(); }
        }

        private void btnAdd_Click(object sender, EventArgs e) { AddRow(); }

        /// <summary>입력행(단위 EA/BOX + 수량)을 그리드에 행으로 추가.</summary>
        private void AddRow()
        {
            // The price, supply, VAT and total cells are left empty here, so a new line shows
            // blanks. When saved, such a line stores zero amounts and triggers no product-master
            // price update.
            string jp = txtJpCd.Text.Trim();
            // The product code is only filled by the search popup, and any change of the name text
            // empties it, so a typed name without a pick cannot be added.
            if (jp.Length == 0) { MessageBox.Show("상품을 먼저 입력하세요.", Text); txtJEPUM.Focus(); return; }
            // ParseN turns unparseable text into 0. So only a zero or non-numeric quantity is
            // refused; a negative number passes.
            decimal qty = ParseN(txtEaQty.Text);
            if (qty == 0) { MessageBox.Show("수량이 없습니다.", Text); txtEaQty.Focus(); return; }
            string gubun = cboGUBUN.Text.Trim() == "반품" ? "반품" : "생산";
            string danwi = string.IsNullOrEmpty(cboDANWI.Text.Trim()) ? "EA" : cboDANWI.Text.Trim();   // 빈칸 방지
            int i = dgv.Rows.Add(new object[] {
                jp, "", txtJEPUM.Text.Trim(), txtUNIT.Text.Trim(), txtDANWI.Text.Trim(),
                gubun, danwi, FmtN(qty), "", "", "", "", _jpVatGb });
            // The row Tag keeps the item code alongside the visible G_JPCD cell.
            dgv.Rows[i].Tag = jp;
            RecalcTotals();
            // ClearEntry keeps cboGUBUN as it was, so several lines of the same kind can be
            // entered in a row.
            ClearEntry();
            txtJEPUM.Focus();
            lblStatus.Text = $"  추가 — {jp}  (행 {dgv.Rows.Count})";
        }

        private void dgv_KeyDown(object sender, KeyEventArgs e)
        {
            // The grid does not let users delete rows itself, so this handler is the only way to
            // drop a line before saving. Totals are recomputed after the removal.
            if (e.KeyCode == Keys.Delete && dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow)
            {
                dgv.Rows.Remove(dgv.CurrentRow);
                RecalcTotals();
            }
        }

        private void ClearEntry()
        {
            // Clearing txtJEPUM fires TextChanged, which clears the code again; that second clear
            // does no harm.
            txtJpCd.Text = "";
            txtJEPUM.Text = "";
            txtUNIT.Text = "";
            txtDANWI.Text = "";
            txtHunEa.Text = "";
            txtEaQty.Text = "";
            // Resets the tax flag so the next item doesn't inherit the last item's tax status.
            _jpVatGb = "과세";
            cboDANWI.SelectedIndex = 0;   // EA
        }

        // ── 합계 ──
        private void RecalcTotals()
        {
            // Sums the formatted cells back through ParseN; blank cells, which FmtN writes for
            // zero, count as 0.
            decimal q = 0, a = 0, v = 0, s = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                q += ParseN(Conversions.ToString(r.Cells[G_QTY].Value));
                a += ParseN(Conversions.ToString(r.Cells[G_AMT].Value));
                v += ParseN(Conversions.ToString(r.Cells[G_VAT].Value));
                s += ParseN(Conversions.ToString(r.Cells[G_HAP].Value));
            }
            txtSumQty.Text = FmtN(q); txtSumAmt.Text = FmtN(a); txtSumVat.Text = FmtN(v); txtSumHap.Text = FmtN(s);
        }

        // ── 현재고(WJ310 누계) ──
        private void ProCurJaego()
        {
            // The box is blanked first, so a failed or skipped lookup never leaves the previous
            // item's stock on screen.
            txtHunEa.Text = "";
            string jp = txtJpCd.Text.Trim();
            if (jp.Length == 0) return;
            // g is the month key: year, month and PROD_CENTER. For month 3 of a year it reads as
            // the year, then 03, then that suffix, which is lower than any real date in the month.
            string g = txtYY.Text.Trim() + txtMM.Text.Trim() + PROD_CENTER;
            string e = Combine();
            if (!IsYmd8(e)) return;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Finds the latest WJ190 date in the same month that lies strictly before the
                // entry date; that row becomes the base.
                string s = cn.ExecuteScalar<string>(
                    "SELECT MAX(ymd_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190>@G AND ymd_190<@E AND jpcd_190=@J AND center_190=@C",
                    new { SAUP = AppGlobals.SaupCd, G = g, E = e, J = jp, C = PROD_CENTER });
                // With no such row, the month key itself becomes the base date.
                if (string.IsNullOrEmpty(s)) s = g;
                decimal c;
                // A real yyyyMMdd never ends in the month-key suffix, so this branch means a WJ190
                // row was found and its silsaea_190 is the base. Otherwise the base comes from
                // eaibgo_310 stored under the month key in WJ310.
                if (!s.EndsWith(PROD_CENTER))
                    c = ScalarD(cn, "SELECT SUM(silsaea_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@S AND jpcd_190=@J AND center_190=@C",
                        new { SAUP = AppGlobals.SaupCd, S = s, J = jp, C = PROD_CENTER });
                else
                    c = ScalarD(cn, "SELECT SUM(eaibgo_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@S AND jpcd_310=@J AND center_310=@C",
                        new { SAUP = AppGlobals.SaupCd, S = s, J = jp, C = PROD_CENTER });
                // Adds the WJ310 movements after the base date up to and including the entry date.
                // eaibgo, eaibbp and eamvibgo are added; easale, easlbp and eamvchulgo are
                // subtracted.
                decimal d = ScalarD(cn, "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310>@S AND ymd_310<=@E AND jpcd_310=@J AND center_310=@C",
                    new { SAUP = AppGlobals.SaupCd, S = s, E = e, J = jp, C = PROD_CENTER });
                // ScalarD turns a failed query or a NULL sum into 0. A missing base or missing
                // movements therefore shows as a partial figure, and a total of 0 shows as a blank
                // box.
                txtHunEa.Text = FmtN(c + d);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0099.ProCurJaego", ex); }
        }

        // ── 최대전표 ──
        private void ProMaxNo()
        {
            string e = Combine();
            if (!IsYmd8(e)) return;
            try
            {
                // The flag has to be raised before Items.Clear, because that clear and the Text
                // assignment below can both fire SelectedIndexChanged.
                _loadingJunno = true;
                using var cn = DbHelper.GetMainConnection();
                cboJUNNO.Items.Clear();
                // The existing slip numbers for this date and PROD_CUST become drop-down choices,
                // so a saved slip can be reopened by picking it.
                foreach (int s in cn.Query<int>(
                    "SELECT DISTINCT junno_099 FROM WJ099 WHERE saup_099=@SP AND ymd_099=@Y AND custcd_099=@C GROUP BY junno_099",
                    new { SP = AppGlobals.SaupCd, Y = e, C = PROD_CUST }))
                    cboJUNNO.Items.Add(s.ToString());
                // A date with no slips yields NULL, which becomes 0, so the proposal starts at 1.
                int c = cn.ExecuteScalar<int?>(
                    "SELECT MAX(junno_099) FROM WJ099 WHERE saup_099=@SP AND ymd_099=@Y AND custcd_099=@C",
                    new { SP = AppGlobals.SaupCd, Y = e, C = PROD_CUST }) ?? 0;
                cboJUNNO.Text = (c + 1).ToString();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0099.ProMaxNo", ex);
            }
            finally
            {
                // Cleared in finally, so a database error doesn't leave the combo unable to
                // trigger searches.
                _loadingJunno = false;
            }
        }

        // ── 조회 ──
        private void ProSearch()
        {
            string e = Combine();
            // Non-numeric slip text gives 0. The query then matches only slip 0, and usually the
            // grid just comes back empty.
            int no = ToInt(cboJUNNO.Text);
            if (!IsYmd8(e)) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the connection is opened, so if the query fails the
                // grid stays empty instead of showing the old slip.
                dgv.Rows.Clear();
                using var cn = DbHelper.GetMainConnection();
                // The query folds each stored line back into one quantity and one price. When
                // boxqty_099 is nonzero the unit reads BOX, otherwise EA, which mirrors how
                // ProSave splits them.
                foreach (ProdRow g in cn.Query<ProdRow>(
                    "SELECT a.jpcd_099, b.eabarcode_020, b.jpnm_020, b.unit_020, b.danwi_020, a.gubun_099, " +
                    "CASE WHEN a.boxqty_099 <> 0 THEN 'BOX' ELSE 'EA' END AS danwi_120, " +
                    "(a.boxqty_099 + a.eaqty_099) AS QTY, (a.boxga_099 + a.eaga_099) AS danga, " +
                    "a.amt_099, a.vat_099, a.hap_099, b.vat_020 " +
                    "FROM WJ099 a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_099 " +
                    "WHERE a.saup_099=@SP AND a.ymd_099=@Y AND a.custcd_099=@C AND a.junno_099=@J " +
                    "ORDER BY a.seq_099 ASC",
                    new { SP = AppGlobals.SaupCd, Y = e, C = PROD_CUST, J = no }))
                {
                    // Cells are added in G_* index order. FmtN turns each zero or NULL amount into
                    // a blank cell.
                    int idx = dgv.Rows.Add(
                        SS(g.jpcd_099), SS(g.eabarcode_020), SS(g.jpnm_020), SS(g.unit_020), SS(g.danwi_020),
                        SS(g.gubun_099), SS(g.danwi_120),
                        FmtN(g.QTY ?? 0), FmtN(g.danga ?? 0), FmtN(g.amt_099 ?? 0), FmtN(g.vat_099 ?? 0), FmtN(g.hap_099 ?? 0),
                        SS(g.vat_020));
                    dgv.Rows[idx].Tag = SS(g.jpcd_099);
                }
                RecalcTotals();
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {e} 전표{no}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0099.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ── 저장 — 전표 다중행 ──
        private void ProSave()
        {
            string e = Combine();
            // Checked before any database work; IsYmd8 rejects impossible dates such as a month of
            // 13.
            if (!IsYmd8(e)) { MessageBox.Show("생산일을 확인하세요.", Text); return; }
            int no = ToInt(cboJUNNO.Text);
            string gm = AppGlobals.SaCD;
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                using (var tx = cn.BeginTransaction())
                {
                    // 신규 전표 → 당일 최대전표+1
                    if (no == 0)
                    {
                        // This number is taken inside the same transaction as the inserts. For a
                        // date whose highest slip is 4, the new slip becomes 5.
                        no = (cn.ExecuteScalar<int?>(
                            "SELECT MAX(junno_099) FROM WJ099 WHERE saup_099=@SP AND ymd_099=@Y AND custcd_099=@C",
                            new { SP = AppGlobals.SaupCd, Y = e, C = PROD_CUST }, tx) ?? 0) + 1;
                    }

                    // 전표 행 전체 삭제 후 재작성
                    cn.Execute(
                        "DELETE FROM WJ099 WHERE saup_099=@SP AND ymd_099=@Y AND custcd_099=@C AND junno_099=@J",
                        new { SP = AppGlobals.SaupCd, Y = e, C = PROD_CUST, J = no }, tx);

                    // seq counts every grid row, including those skipped below, so the stored
                    // seq_099 values follow grid position and can have gaps.
                    int seq = 0;
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (row.IsNewRow) continue;
                        seq++;
                        string jpcd = SS(Conversions.ToString(row.Cells[G_JPCD].Value));
                        string gubun = SS(Conversions.ToString(row.Cells[G_GUBUN].Value));
                        // Stored values are normalized the same way as on entry: anything other
                        // than "반품" is saved as "생산".
                        if (gubun != "반품") gubun = "생산";
                        string danwi = SS(Conversions.ToString(row.Cells[G_MGMTDW].Value));
                        if (danwi.Length == 0) danwi = "EA";   // 빈칸 방지
                        decimal qty = ParseN(Conversions.ToString(row.Cells[G_QTY].Value));
                        decimal danga = ParseN(Conversions.ToString(row.Cells[G_DANGA].Value));
                        decimal amt = ParseN(Conversions.ToString(row.Cells[G_AMT].Value));
                        decimal vat = ParseN(Conversions.ToString(row.Cells[G_VAT].Value));
                        decimal hap = ParseN(Conversions.ToString(row.Cells[G_HAP].Value));
                        string vatgb = SS(Conversions.ToString(row.Cells[G_VATGB].Value));
                        // 단위에 따라 BOX/EA 수량·단가 베이스 결정
                        decimal boxqty = 0, eaqty = 0, boxga = 0, eaga = 0;
                        // Only EA and BOX write the unit price back to the product master, and
                        // only for a line with a code, a quantity and a nonzero unit price, so a
                        // skipped or unpriced line leaves WJ020 alone. Any other unit is stored
                        // as pieces with no master update.
                        switch (danwi.ToUpper() ?? "")
                        {
                            case "EA":
                                eaqty = qty; eaga = danga;
                                if (jpcd.Length > 0 && qty != 0 && danga != 0)
                                    cn.Execute("UPDATE WJ020 SET eagaa_020=@P, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE jpcd_020=@J", new { P = danga, U = gm, J = jpcd }, tx);
                                break;
                            case "BOX":
                                boxqty = qty; boxga = danga;
                                if (jpcd.Length > 0 && qty != 0 && danga != 0)
                                    cn.Execute("UPDATE WJ020 SET boxgaa_020=@P, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE jpcd_020=@J", new { P = danga, U = gm, J = jpcd }, tx);
                                break;
                            default:
                                eaqty = qty; eaga = danga;
                                break;
                        }
                        // 품번이 없거나 수량이 0이면 건너뜀
                        if (jpcd.Length == 0) continue;
                        // EA and any other unit put the quantity in eaqty and BOX puts it in
                        // boxqty, so this drops exactly the lines whose quantity is zero.
                        if (boxqty == 0 && eaqty == 0) continue;

                        // dno_099 and chk_099 are written as constants. sys_user and sys_delete
                        // both receive the current AppGlobals.SaCD value.
                        cn.Execute("INSERT INTO WJ099 (saup_099,ymd_099,custcd_099,junno_099,dno_099,seq_099,jpcd_099,danwi_099," +
                            "boxqty_099,eaqty_099,boxga_099,eaga_099,amt_099,vat_099,hap_099,center_099,gubun_099,vatgb_099," +
                            "chk_099,sacd_099,buse_099,sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                            "(@SP,@Y,@C,@junno,'C',@seq,@jp,@danwi,@boxqty,@eaqty,@boxga,@eaga,@amt,@vat,@hap,@center,@gubun,@vatgb," +
                            "'0',@sacd,@buse,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                            new
                            {
                                SP = AppGlobals.SaupCd,
                                Y = e,
                                C = PROD_CUST,
                                junno = no,
                                seq,
                                jp = jpcd,
                                danwi,
                                boxqty,
                                eaqty,
                                boxga,
                                eaga,
                                amt,
                                vat,
                                hap,
                                center = PROD_CENTER,
                                gubun,
                                vatgb,
                                sacd = gm,
                                buse = PROD_BUSE,
                                U = gm
                            }, tx);
                    }

                    // Nothing is committed before this point. A failure leaves the old slip lines
                    // and WJ020 prices unchanged, because the using block disposes the uncommitted
                    // transaction.
                    tx.Commit();
                }
                // ProMaxNo runs right after and sets cboJUNNO to the next free number, so the
                // saved number shows only until the message box is closed.
                cboJUNNO.Text = no.ToString();
                MessageBox.Show("저장 되었습니다.", Text);
                ProMaxNo();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0099.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // ── 삭제 ──
        private void ProDelete()
        {
            string e = Combine();
            int no = ToInt(cboJUNNO.Text);
            if (!IsYmd8(e)) { MessageBox.Show("생산일을 확인하세요.", Text); return; }
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Deletes every line of the slip for this date and PROD_CUST in a single
                    // statement. A blank slip box gives 0, so only lines stored under slip 0 are
                    // deleted.
                    cn.Execute(
                        "DELETE FROM WJ099 WHERE saup_099=@SP AND ymd_099=@Y AND custcd_099=@C AND junno_099=@J",
                        new { SP = AppGlobals.SaupCd, Y = e, C = PROD_CUST, J = no });
                }
                // The screen is cleared only after the delete succeeded; on an error the grid
                // keeps its lines.
                dgv.Rows.Clear();
                RecalcTotals();
                ClearEntry();
                cboJUNNO.Text = "";
                MessageBox.Show("삭제 되었습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0099.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // ── 툴바 ──
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProDelete();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Print and export share the same title, built from the padded date and the slip
            // number.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, $"생산등록 {Combine()} 전표{ToInt(cboJUNNO.Text)}");
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            GridReportHelper.ExcelExport(this, dgv, $"생산등록 {Combine()} 전표{ToInt(cboJUNNO.Text)}");
        }

        private void btnSettings_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ── 헬퍼 ──
        private string Combine()
        {
            // Each part is trimmed and zero-padded, so a month of 3 becomes 03. IsYmd8 then
            // decides whether the joined eight characters form a real date.
            string yy = txtYY.Text.Trim().PadLeft(4, '0');
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return yy + mm + dd;
        }

        private static string SS(string s) { return (s ?? "").Trim(); }

        private static bool IsYmd8(string s)
        {
            // InvariantCulture keeps the check independent of the user's regional settings.
            return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        private static string FmtN(decimal v)
        {
            // Zero is shown as an empty cell. ParseN reads empty text back as 0, so the two
            // functions round-trip: 1234.5 becomes "1,234.5" and then 1234.5 again.
            if (v == 0) return "";   // 0 셀 공백 표시
            return v.ToString("#,##0.##");
        }

        private static decimal ParseN(string s)
        {
            // Commas from FmtN are stripped before parsing. Null, empty or unparseable text gives
            // 0.
            string r = (s ?? "").Replace(",", "").Trim();
            return decimal.TryParse(r, out decimal d) ? d : 0;
        }

        private static int ToInt(string s) { return int.TryParse((s ?? "").Trim(), out int i) ? i : 0; }

        private static decimal ScalarD(SqlConnection cn, string sql, object param)
        {
            // Any exception or NULL result becomes 0, so ProCurJaego goes on with a zero part
            // instead of failing.
            try { return cn.ExecuteScalar<decimal?>(sql, param) ?? 0; } catch { return 0; }
        }

        // ── 레지스트리 ──
        private void SaveSettings()
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // Any registry error is swallowed, because a failed save of window bounds must not
                // interrupt resizing or closing.
                if (key is null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key is null) return;
                // Missing values fall back to 20, 20, 1180 and 700. Width and height are raised to
                // at least MinimumSize, so stored values smaller than that minimum are not used.
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 20)), Conversions.ToInteger(key.GetValue("FORM_TOP", 20)), Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1180)), MinimumSize.Width), Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
            }
            catch { }
        }

        /// <summary>
        /// Dapper fills these properties by column name, so they must match the names and aliases
        /// in ProSearch's SELECT. The nullable decimals let NULL amounts arrive and then be turned
        /// into 0 by ?? 0.
        /// </summary>
        private class ProdRow
        {
            public string jpcd_099 { get; set; }
            public string eabarcode_020 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public string gubun_099 { get; set; }
            public string danwi_120 { get; set; }
            public decimal? QTY { get; set; }
            public decimal? danga { get; set; }
            public decimal? amt_099 { get; set; }
            public decimal? vat_099 { get; set; }
            public decimal? hap_099 { get; set; }
            public string vat_020 { get; set; }
        }

        // ── 툴바 다크 테마 ──
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// All four overrides return the same color as tsMain.BackColor, so the toolbar paints as
        /// one flat band with no gradient and no visible border.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin
            {
                get { return Color.FromArgb(51, 68, 100); }
            }

            public override Color ToolStripGradientMiddle
            {
                get { return Color.FromArgb(51, 68, 100); }
            }

            public override Color ToolStripGradientEnd
            {
                get { return Color.FromArgb(51, 68, 100); }
            }

            public override Color ToolStripBorder
            {
                get { return Color.FromArgb(51, 68, 100); }
            }
        }
    }
}

/*
 * Handles the sales-slip item grid: adding lines from the entry boxes, recomputing a row after a
 * cell edit, deleting rows, importing order lines from Excel, and the toolbar and payment-box
 * handlers. A typed line is appended to the grid first and then saved at once. If that save fails,
 * the appended row is removed again. Cell edits are deferred with BeginInvoke to
 * SyncAfterCellEdit, which recomputes the row, drops it if its total quantity is zero, refreshes
 * the totals and resaves the whole grid through SaveGridCore, reloading through ProSearch on
 * failure. The shared _gridSyncing flag makes grid events raised during these steps return early.
 * PassSaveGates checks closing, printing and shipping permissions before a save.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using ClosedXML.Excel;

namespace SylaFen
{
    public partial class frmDN1211 : Form
    {
        /// <summary>
        /// Needs a product code, and for the customer code it shows a message. The row is added and
        /// the totals refreshed before saving, so a failed save must undo both.
        /// </summary>
        void AddLineToGrid()
        {
            if (txtJpCd.Text.Trim().Length == 0) { txtJpNm.Focus(); return; }
            if (txtCustCd.Text.Trim().Length == 0) { MessageBox.Show("거래처를 먼저 선택하세요.", Text); txtCustNm.Focus(); return; }
            string gb = GubunText();
            // With no gubun chosen, the sign of the total picks it: a total of -5,000 gives "반품",
            // and zero or positive gives "매출".
            if (gb.Length == 0) gb = NumOf(txtHap) < 0 ? "반품" : "매출";
            string jpcd = txtJpCd.Text.Trim(), jpnm = txtJpNm.Text.Trim(),
                   unit = txtUnit.Text.Trim(), danwi = SafeDanwi(cboDanwi.Text);
            decimal cnt = NumOf(txtCnt), box = NumOf(txtBoxQty), ea = NumOf(txtEaQty),
                    tot = NumOf(txtTotQty), eaga = NumOf(txtEaGa);
            decimal amt = WonInput.Parse(txtAmt.Text), vat = WonInput.Parse(txtVat.Text), hap = WonInput.Parse(txtHap.Text);
            // For "미송" and "샘플" the quantities are kept, but the unit price and all three amounts
            // are forced to zero before both display and save.
            if (IsZeroGubun(gb)) { eaga = 0; amt = 0; vat = 0; hap = 0; }
            // Any VAT text other than "과세", including empty, is stored as "면세".
            string vatgb = txtVatGb.Text.Trim() == "과세" ? "과세" : "면세";
            string memo = txtMemo.Text.Trim();
            dgv.Rows.Add(jpcd, jpnm, unit, danwi, gb, FmtN(cnt), FmtN(box), FmtN(ea), FmtN(tot),
                         FmtN2(eaga), WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap), vatgb, memo);
            RecalcGridTotals();
            // 건별 즉시 저장(＋특가). 표시 행이 1개이면 commit=true
            bool commit = VisibleRowCount() == 1;
            if (SaveLineImmediate(jpcd, danwi, gb, box, ea, tot, eaga, amt, vat, hap, vatgb, memo, commit))
            {
                // The unit price is written as a special price only after the line itself saved
                // successfully.
                SaveSpecialPrice(jpcd, eaga);   // 납품단가→특별단가
                ProNew();
                txtJpNm.Focus();
            }
            else
            {
                // Removes the row appended above, then refreshes the totals so the footer matches
                // the grid again.
                dgv.Rows.RemoveAt(dgv.Rows.Count - 1);   // 저장 실패 → 그리드에서 되돌림
                RecalcGridTotals();
            }
        }

        /// <summary>
        /// Counts rows without the grid's blank placeholder row.
        /// </summary>
        int VisibleRowCount()
        {
            int n = 0;
            foreach (DataGridViewRow r in dgv.Rows) if (!r.IsNewRow) n++;
            return n;
        }

        /// <summary>
        /// Sums the formatted amount, VAT and total cells through ParseN, so commas in cell text
        /// don't matter. The current balance is then derived. For example, a previous balance of
        /// 100,000, a total of 50,000, and cash 30,000, card 0, bank 10,000 and discount 5,000 give
        /// 105,000.
        /// </summary>
        void RecalcGridTotals()
        {
            decimal amt = 0, vat = 0, hap = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                amt += ParseN(r.Cells["colAmt"].Value);
                vat += ParseN(r.Cells["colVat"].Value);
                hap += ParseN(r.Cells["colHap"].Value);
            }
            txtIbAmt.Text = WonInput.Fmt(amt);
            txtIbVat.Text = WonInput.Fmt(vat);
            txtIbHap.Text = WonInput.Fmt(hap);
            decimal junJango = ParseN(txtJunJango.Text);
            decimal payTot = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text) + ParseN(txtHal.Text);
            txtHunJango.Text = WonInput.Fmt(junJango + hap - payTot);   // 현잔액 = 전잔액+합계−수금
        }

        private void dgv_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete is handled only when no cell is being edited, so Delete inside a cell editor
            // still edits text. The blank placeholder row can't be deleted.
            if (e.KeyCode != Keys.Delete || dgv.IsCurrentCellInEditMode) return;
            if (dgv.CurrentRow == null || dgv.CurrentRow.IsNewRow) return;
            e.Handled = true;
            string nm = Conversions.ToString(dgv.CurrentRow.Cells["colJpNm"].Value ?? "").Trim();
            if (DeleteConfirm.Show("[" + nm + "] 품목을 삭제하시겠습니까?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // While set, the CellEndEdit and CellValueChanged handlers return early, so removing
            // and resaving doesn't start a second sync. The finally block always clears it.
            _gridSyncing = true;
            try
            {
                dgv.Rows.Remove(dgv.CurrentRow);
                // Without a customer nothing is saved; only the totals follow the removal.
                if (txtCustCd.Text.Trim().Length > 0)
                {
                    if (SaveGridCore(false)) { RecalcGridTotals(); lblStatus.Text = "  품목 삭제됨"; }
                    else ProSearch();                // 실패 시 DB 기준 복원
                }
                else RecalcGridTotals();
            }
            finally { _gridSyncing = false; }
        }

        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header, and edits made during a sync are ignored.
            if (_gridSyncing || e.RowIndex < 0) return;
            if (e.ColumnIndex == dgv.Columns["colGubun"].Index) return;   // CellValueChanged에서 처리(콤보 즉시반영)
            int ri = e.RowIndex, ci = e.ColumnIndex;
            // Deferred until the grid has finished its own end-edit handling. This lets
            // SyncAfterCellEdit rewrite or remove the row outside the event.
            BeginInvoke(new Action(() => { SyncAfterCellEdit(ri, ci); }));
        }

        /// <summary>
        /// Committing at once makes CellValueChanged fire as soon as a combo item is picked, not
        /// when the cell loses focus.
        /// </summary>
        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // 구분 콤보박스: 선택 즉시 편집 확정 → CellValueChanged → 수식행 재계산/자동저장
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null &&
                dgv.CurrentCell.ColumnIndex == dgv.Columns["colGubun"].Index)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_gridSyncing || e.RowIndex < 0) return;
            if (e.ColumnIndex == dgv.Columns["colGubun"].Index)
            {
                int ri = e.RowIndex;
                // The column index is looked up again when the deferred call runs; only the row
                // index is captured.
                BeginInvoke(new Action(() => { SyncAfterCellEdit(ri, dgv.Columns["colGubun"].Index); }));
            }
        }

        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // When a gubun cell holds text missing from the combo list, that text is added to the
            // list so the row can still display. All other data errors are silenced by the
            // ThrowException line below.
            if (e.ColumnIndex == dgv.Columns["colGubun"].Index && e.RowIndex >= 0 && dgv.Columns["colGubun"] is DataGridViewComboBoxColumn cbc)
            {
                string? cur = Conversions.ToString(dgv.Rows[e.RowIndex].Cells["colGubun"].Value ?? "").Trim();
                if (cur.Length > 0 && !cbc.Items.Contains(cur)) cbc.Items.Add(cur);   // 구 자료 구분값(매출 등) 행 표시 유지
            }
            e.ThrowException = false;
        }

        private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // 비고 컬럼은 한글 입력(IME 켜짐), 그 외 숫자열은 영문 모드
            if (e.Control is TextBox tb)
                tb.ImeMode = (dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == dgv.Columns["colMemo"].Index)
                           ? ImeMode.Hangul : ImeMode.Disable;
        }

        /// <summary>
        /// Order matters: recompute the row, remove it if its total quantity became zero, refresh
        /// the totals, then save. For example, editing a total quantity to 0 deletes the line and
        /// saves the grid without it. Returns at once if a sync is already running.
        /// </summary>
        void SyncAfterCellEdit(int rowIndex, int col)
        {
            if (_gridSyncing) return;
            _gridSyncing = true;
            try
            {
                RecomputeGridRow(rowIndex, col);
                // The row index was captured before BeginInvoke, so it is checked against the
                // current row count.
                if (rowIndex >= 0 && rowIndex < dgv.Rows.Count)
                {
                    var drSync = dgv.Rows[rowIndex];
                    if (!drSync.IsNewRow && ParseN(drSync.Cells["colTotQty"].Value) == 0)
                        dgv.Rows.Remove(drSync);
                }
                RecalcGridTotals();
                if (txtCustCd.Text.Trim().Length > 0)
                {
                    if (SaveGridCore(false)) lblStatus.Text = "  수정 반영됨";
                    else ProSearch();   // 실패 시 DB 기준 그리드 복원
                }
            }
            finally { _gridSyncing = false; }
        }

        /// <summary>
        /// col is the grid column index in Rows.Add order: 4 gubun, 6 box, 7 loose, 8 total, 11
        /// VAT, 14 memo. Any other column, such as 9 unit price, falls through to the full
        /// recompute. Quantities are read as absolute values, so a "반품" row already stored negative
        /// is recomputed from magnitudes and negated again below.
        /// </summary>
        void RecomputeGridRow(int rowIndex, int col)
        {
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
            var dr = dgv.Rows[rowIndex];
            if (dr.IsNewRow) return;
            string jpcd = Conversions.ToString(dr.Cells["colJpCd"].Value ?? "").Trim();
            string gubun = Conversions.ToString(dr.Cells["colGubun"].Value ?? "").Trim();
            // Units per box defaults to 1 when blank, zero or negative.
            decimal cnt = ParseN(dr.Cells["colCnt"].Value); if (cnt <= 0) cnt = 1;
            decimal box = Math.Abs(ParseN(dr.Cells["colBoxQty"].Value));
            decimal ea = Math.Abs(ParseN(dr.Cells["colEaQty"].Value));
            decimal tot = Math.Abs(ParseN(dr.Cells["colTotQty"].Value));
            decimal eaga = ParseN(dr.Cells["colEaGa"].Value);
            string vatgb = Conversions.ToString(dr.Cells["colVatGb"].Value ?? "").Trim();

            switch (col)
            {
                case 4:   // 구분: 샘플은 단가 0 (미송은 출하가 있어 단가 유지)
                    if (gubun == "샘플") eaga = 0;
                    break;
                case 6: case 7:   // 박스/낱개 → 총수량 (수량은 항상 +입력)
                    // With 12 per box, 3 boxes and 5 loose give a total of 12×3+5 = 41.
                    tot = cnt * box + ea;
                    break;
                case 8:           // 총수량 → 박스/낱개 분리
                    if (!IsSijangSaip(jpcd))   // 시장사입은 박스/낱개 계산하지 않음
                    {
                        // A total of 41 at 12 per box splits into 3 boxes and 5 loose. At 1 or
                        // fewer per box, everything becomes loose.
                        if (cnt <= 1) { box = 0; ea = tot; }
                        else { box = Math.Floor(tot / cnt); ea = tot % cnt; }
                    }
                    break;
                case 11:          // 부가세 → 합계 재계산만
                    // Keeps the VAT the user typed, and the total becomes amount plus VAT.
                    dr.Cells["colHap"].Value = WonInput.Fmt(WonInput.Parse(dr.Cells["colAmt"].Value) + WonInput.Parse(dr.Cells["colVat"].Value));
                    return;       // 아래 공급가/부가세 재계산으로 덮어쓰지 않음
                case 14: return;  // 비고는 금액 재계산 없음
            }
            // The sign is applied after the quantity math. tot × eaga is then negative, so a
            // return line's amounts come out negative too.
            if (gubun == "반품") { box = -box; ea = -ea; tot = -tot; }   // 출고수량 음수 저장
            dr.Cells["colBoxQty"].Value = FmtN(box); dr.Cells["colEaQty"].Value = FmtN(ea);
            dr.Cells["colTotQty"].Value = FmtN(tot);
            // The gross sale value is quantity times unit price, for example -41 × 1,000 = -41,000
            // for a return. That value is split into amount, VAT and total.
            SplitSaleAmount(gubun, vatgb, tot * eaga, out decimal sa, out decimal sv, out decimal sha);
            dr.Cells["colEaGa"].Value = FmtN2(eaga);
            dr.Cells["colAmt"].Value = WonInput.Fmt(sa); dr.Cells["colVat"].Value = WonInput.Fmt(sv); dr.Cells["colHap"].Value = WonInput.Fmt(sha);
        }

        /// <summary>
        /// Looks up the product's origin field in WJ020. The result is true only for "시장사입", and it
        /// is queried on every call. A lookup error is logged and treated as false, so the quantity
        /// is split normally.
        /// </summary>
        bool IsSijangSaip(string jpcd)
        {
            if (jpcd is null || jpcd.Length == 0) return false;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                string v = cn.ExecuteScalar<string>("SELECT orgb_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? "";
                return v.Trim() == "시장사입";
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.IsSijangSaip", ex); return false; }
        }

        string GubunText()
        {
            return (cboGubun.Text ?? "").Trim();
        }

        /// <summary>단가·금액을 0으로 두는 구분(미송/샘플)</summary>
        static bool IsZeroGubun(string g)
        {
            g = (g ?? "").Trim();
            return g == "미송" || g == "샘플";
        }

        /// <summary>
        /// Both conversions only trim, so gubun text is the same on screen and in the database.
        /// </summary>
        static string GubunToDb(string ui) { return (ui ?? "").Trim(); }

        static string GubunToUi(string db) { return (db ?? "").Trim(); }

        /// <summary>
        /// Falls back to "EA" for empty text, any non-ASCII character, or more than 3 characters;
        /// otherwise the text is uppercased. "box" becomes "BOX", and "박스" becomes "EA".
        /// </summary>
        static string SafeDanwi(string d)
        {
            d = (d ?? "").Trim();
            if (d.Length == 0) return "EA";
            foreach (char c in d) if ((int)c > 127) return "EA";
            if (d.Length > 3) return "EA";
            return d.ToUpper();
        }

        /// <summary>
        /// Counts characters above code 127 as 2 bytes and others as 1, and stops at the first
        /// character that would exceed maxBytes. "가나a" with a limit of 3 gives "가".
        /// </summary>
        static string SafeText(string s, int maxBytes)
        {
            s = s ?? "";
            int b = 0;
            var sb = new System.Text.StringBuilder();
            foreach (char c in s)
            {
                int w = (int)c > 127 ? 2 : 1;
                if (b + w > maxBytes) break;
                sb.Append(c); b += w;
            }
            return sb.ToString();
        }

        static decimal NumOf(TextBox tb) => ParseN(tb.Text);

        /// <summary>
        /// Removes thousands separators before parsing. Null, DBNull and unparseable text all give
        /// 0, so "1,234.5" gives 1234.5 and "abc" gives 0.
        /// </summary>
        static decimal ParseN(object? v)
        {
            if (v is null || v is DBNull) return 0;
            var s = v.ToString()!.Replace(",", "").Trim();
            return decimal.TryParse(s, out var d) ? d : 0;
        }

        /// <summary>일자(yyyymmdd) 조립 — txtYY/txtMM/txtDD에서</summary>
        string CurAcYmd()
        {
            // Each part is left-padded with zeros, so a day of "5" becomes "05". The parts are not
            // checked to form a valid date.
            string yy = txtYY.Text.Trim().PadLeft(4, '0');
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return yy + mm + dd;
        }

        /// <summary>SELECT SUM(...) 헬퍼</summary>
        static decimal ScalarD(SqlConnection cn, string sql, object? prm)
        {
            // A NULL result and any query exception both give 0.
            try { return cn.ExecuteScalar<decimal?>(sql, prm) ?? 0; }
            catch { return 0; }
        }

        /// <summary>수금 행에서 구분키별 금액 추출 (kum/cash/card/bank/halin)</summary>
        static decimal PayVal(PayRow? p, string which)
        {
            // A null row or an unknown key gives 0.
            if (p is null) return 0;
            switch (which)
            {
                case "kum": return p.kum ?? 0;
                case "cash": return p.cash ?? 0;
                case "card": return p.card ?? 0;
                case "bank": return p.bank ?? 0;
                case "halin": return p.halin ?? 0;
                default: return 0;
            }
        }

        /// <summary>
        /// Zero displays as empty text, and up to two decimals are shown. FmtN2 uses the same
        /// format.
        /// </summary>
        static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        static string FmtN(decimal? v) => FmtN(v ?? 0);

        static string FmtN2(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        void NotYet(string feat)
        {
            MessageBox.Show(feat + " 기능은 추후 구현 예정입니다.", Text,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnNew_Click(object sender, EventArgs e) => ProNew();

        private void btnSave_Click(object sender, EventArgs e) => DoSave();

        private void btnDelete_Click(object sender, EventArgs e) => DoDelete();

        private void btnPrint_Click(object sender, EventArgs e) => DoPrint();

        private void btnExcel_Click(object sender, EventArgs e) => ImportFromExcel();

        private void btnPrintSetup_Click(object sender, EventArgs e)
            => SaleDocForms.ShowSetupMenu(this, "STMT");

        private void btnClose_Click(object sender, EventArgs e) => Close();

        private void btnDealList_Click(object sender, EventArgs e) => NotYet("명세서목록 검색");

        /// <summary>주문 Excel 불러오기 — 선택된 거래처로 그리드를 채움</summary>
        void ImportFromExcel()
        {
            // Imported lines take the selected customer, so one must be chosen first.
            if (txtCustCd.Text.Trim().Length == 0)
            {
                MessageBox.Show("거래처를 먼저 선택 후 불러오세요.", Text);
                txtCustNm.Focus();
                return;
            }
            using var ofd = new OpenFileDialog();
            ofd.Filter = "엑셀 파일(*.xlsx;*.xls)|*.xlsx;*.xls|모든 파일(*.*)|*.*";
            ofd.Title = "주문 엑셀 불러오기";
            if (ofd.ShowDialog(this) != DialogResult.OK) return;
            // Confirmation is asked only when the grid already has lines.
            if (VisibleRowCount() > 0 && MessageBox.Show("기존 입력 명세를 지우고 엑셀 내용으로 대체합니다. 계속할까요?",
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                // The grid is cleared before reading. If an exception occurs partway, the rows
                // added so far stay in the grid.
                dgv.Rows.Clear();
                int added = 0, skipped = 0;
                using (var ws = ExcelImportHelper.OpenFirstSheet(ofd.FileName))
                {
                    // 2행~ : A=//EOR// 이면 종료, I=상품코드 M=과세구분 N=총수량 O=단가 AC=주문처리 AE=납기처리처
                    for (int R = 2; ; R++)
                    {
                        // Reading stops at the "//EOR//" marker in column A or at the first row
                        // with a blank product code. Nothing else bounds the loop.
                        string mark = ws.Text("A" + R).Trim();
                        if (mark == "//EOR//") break;
                        string jpcd = ws.Text("I" + R).Trim();
                        if (jpcd.Length == 0) break;
                        string vatgb = ws.Text("M" + R).Trim();
                        if (vatgb != "과세" && vatgb != "면세") vatgb = "과세";   // M열 미입력 행 기본값
                        decimal tot = ParseN(ws.Text("N" + R));
                        decimal eaga = ParseN(ws.Text("O" + R));
                        // The memo combines the order-handling text from AC and the delivery text
                        // from AE.
                        string memo = "주문처리 : " + ws.Text("AC" + R).Trim() + " / 납기처리처 : " + ws.Text("AE" + R).Trim();
                        if (AddImportedLine(jpcd, tot, eaga, vatgb, memo)) added++; else skipped++;
                    }
                }
                RecalcGridTotals();
                // Imported lines are only shown here. Unlike typed lines they aren't saved
                // immediately, so the status marks them as unsaved.
                lblStatus.Text = $"  엑셀 {added}건 불러옴" + (skipped > 0 ? $" (미등록상품 {skipped}건 제외)" : "") + " — 저장 전";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1211.ImportFromExcel", ex);
                MessageBox.Show("엑셀 불러오기 오류: " + ex.Message + Environment.NewLine + "(.xlsx 형식만 지원합니다)", Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>엑셀 한 행 → 그리드 한 줄 (수량을 박스+낱개로 분해)</summary>
        bool AddImportedLine(string jpcd, decimal tot, decimal eaga, string vatgb, string memo)
        {
            // Returns false when the product is missing from WJ020, and the caller counts that
            // line as skipped. Units per box defaults to 1 when NULL or nonpositive.
            string jpnm, unit; decimal cnt;
            using (var cn = DbHelper.GetMainConnection())
            {
                var row = cn.QueryFirstOrDefault<(string? jpnm, string? unit, decimal? cnt)>(
                    "SELECT jpnm_020, unit_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd });
                if (row.jpnm is null) return false;                 // 상품마스타 미등록 → 제외
                jpnm = (row.jpnm ?? "").Trim();
                unit = (row.unit ?? "").Trim();
                cnt = row.cnt ?? 1;
            }
            if (cnt <= 0) cnt = 1;
            string gubun = tot < 0 ? "반품" : "매출";
            // The split uses the magnitude and then reapplies the sign. A total of -25 at 12 per
            // box gives -2 boxes and -1 loose, with gubun "반품".
            decimal box = Math.Truncate(Math.Abs(tot) / cnt);
            decimal ea = Math.Abs(tot) - box * cnt;
            if (gubun == "반품") { box = -box; ea = -ea; }
            decimal hap = QtyRule.Won(tot * eaga);
            decimal amt, vat;
            // The total is the rounded quantity × price, and for taxable lines the amount is
            // derived by dividing by 1.1. For example, 10 × 1,100 gives a total of 11,000, an
            // amount of 10,000 and VAT of 1,000. The unit is always "EA".
            if (vatgb == "과세") { amt = QtyRule.Won(hap / 1.1m); vat = hap - amt; }   // 공급가=합계/1.1
            else { amt = hap; vat = 0; }
            dgv.Rows.Add(jpcd, jpnm, unit, "EA", gubun, FmtN(cnt), FmtN(box), FmtN(ea), FmtN(tot),
                         FmtN2(eaga), WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap), vatgb, memo);
            return true;
        }

        /// <summary>우측상단 [저장]</summary>
        void DoSave()
        {
            // Commits any cell still in edit, so the row count and values include it.
            dgv.EndEdit();
            if (VisibleRowCount() == 0) { MessageBox.Show("저장할 명세가 없습니다.", Text); return; }
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSaveAll();
        }

        /// <summary>우측상단 [삭제]</summary>
        void DoDelete()
        {
            // Does nothing without a selected customer.
            if (txtCustCd.Text.Trim().Length == 0) return;
            if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProDeleteJun();
        }

        private void Money_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
            {
                // Commas are removed for editing, and Money_Leave reformats the text. Unparseable
                // text becomes the formatting of 0.
                tb.Text = (tb.Text ?? "").Replace(",", "").Trim();
                tb.SelectAll();
            }
        }

        private void Money_Leave(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                tb.Text = WonInput.Fmt(ParseN(tb.Text));
        }

        private void txtCash_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                // Enter moves through cash, bank, card and discount, refreshing the current
                // balance at each step.
                RecalcGridTotals();
                txtBank.Focus();
                txtBank.SelectAll();
            }
        }

        private void txtBank_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                RecalcGridTotals();
                txtCard.Focus();
                txtCard.SelectAll();
            }
        }

        private void txtCard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                RecalcGridTotals();
                txtHal.Focus();
                txtHal.SelectAll();
            }
        }

        private void txtHal_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            // Payments are saved only with a customer selected and after confirmation. Focus
            // returns to the product name either way.
            if (txtCustCd.Text.Trim().Length == 0) { txtJpNm.Focus(); return; }
            if (MessageBox.Show("입력한 현금/카드/통장/할인 금액으로 수금 저장하겠습니까?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSaveWJ140();
            txtJpNm.Focus();
        }

        /// <summary>SEP020 권한 확인 — 특권 사용자이거나 해당 권한값이 1이면 통과</summary>
        /// <param name="gubun">1=일자마감 2=거래명세서발행 3=정산서발행 4=출고확정 5=정산서 6=마감구간</param>
        static bool ChkSep020(int gubun)
        {
            // The two listed employee codes pass every permission check without a query.
            string sa = AppGlobals.EmpCd.Trim().ToUpper();
            if (sa == "QUATAFEN" || sa == "1000") return true;
            string col = gubun switch { 1 => "magam_020", 2 => "junsave_020", 3 => "junprt_020",
                                        4 => "outsave_020", 5 => "outprt_020", 6 => "segum_020", _ => null };
            // Unknown gubun values are refused. The query text is built only from the column names
            // mapped above.
            if (col is null) return false;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                int? v = cn.ExecuteScalar<int?>("SELECT " + col + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd });
                // A missing row or NULL counts as no permission, and so does a query error below,
                // so the gate checks still apply.
                return (v ?? 0) == 1;
            }
            catch { return false; }   // 조회실패=보수적(승인흐름 유지)
        }

        /// <summary>정수 스칼라 조회 헬퍼</summary>
        static int ScalarI(string sql, object prm)
        {
            // A missing row, NULL or query error all give 0, which the gate checks read as not
            // closed and not printed.
            try
            {
                using var cn = DbHelper.GetMainConnection();
                return cn.ExecuteScalar<int?>(sql, prm) ?? 0;
            }
            catch { return 0; }
        }

        static bool IsYmd8(string s)
        {
            // True only for exactly 8 digits forming a real calendar date.
            return DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        static string YmdDash(string s)
        {
            // Joins characters 3–4, 5–6 and 7–8 with dashes. Text that isn't 8 characters long is
            // returned unchanged.
            return s.Length == 8 ? s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2) : s;
        }

        /// <summary>저장 전 통제 게이트 — 마감·발행·출고확정 순서대로 확인</summary>
        bool PassSaveGates(string acymd, string custcd, int junno)
        {
            // Each check runs only for users lacking the matching permission. The first failing
            // check shows its message, moves focus and stops the save.
            if (!ChkSep020(1))   // 일자마감(WJ970.magam_970>=1) 마감됨이면 저장불가
            {
                if (ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1)
                { MessageBox.Show(YmdDash(acymd) + " 일자마감되었습니다. 작업할 수 없습니다.", Text); txtDD.Focus(); return false; }
            }
            if (!ChkSep020(2))   // 거래명세서 발행전표(WJ1201.prtcnt_1201≥1) 발행 후 수정불가
            {
                if (ScalarI("SELECT prtcnt_1201 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno }) >= 1)
                { MessageBox.Show("거래명세서 발행 후 전표는 수정할 수 없습니다.", Text); txtCustNm.Focus(); return false; }
            }
            // Conversion.Val reads the leading number of the round text. "2" requires permission
            // 4, while empty text gives 0 and skips the check.
            if ((int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim())) != 0 && !ChkSep020(4))   // 출고확정(chasu≠0) 출고검증 필요
            { MessageBox.Show("출고 확정 자료로 전표 수정할 수 없습니다.", Text); txtCustNm.Focus(); return false; }
            return true;
        }
    }
}

using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN1100 {

        private void txtAmt_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return)
                return;
            // Suppressing the key press stops Return from beeping or reaching the next control.
            e.SuppressKeyPress = true;
            // hap is recomputed as amount + vat from the current text on each Enter.
            txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
            txtVat.Focus();
            txtVat.SelectAll();
        }

        private void txtVat_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return)
                return;
            e.SuppressKeyPress = true;
            txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
            txtMemo.Focus();
        }

        private void txtHap_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return)
                return;
            e.SuppressKeyPress = true;
            AddLineToGrid();
        }

        private void txtMemo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                e.SuppressKeyPress = true;
                AddLineToGrid();
                return;
            }
            // F3: 낱개단가 칸으로 이동
            if (e.KeyCode == System.Windows.Forms.Keys.F3)
            {
                // Handled and SuppressKeyPress keep F3 from reaching other handlers once focus
                // moves.
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtEaGa.Focus();
                txtEaGa.SelectAll();
            }
        }

        /// <summary>구분별 매입금액/부가세 계산 (출고 SplitSaleAmount와 동일 패턴)</summary>
        private void SplitBuyAmount(string gub, string vatgb, decimal hapIn, out decimal amt, out decimal vat, out decimal hap)
        {
            // Any value other than "면세", including null or blank, is treated as "과세".
            string wvatgb = (vatgb ?? "").Trim() == "면세" ? "면세" : "과세";
            CustVatRule.Split(_custVat, wvatgb, hapIn, out amt, out vat, out hap);
            // The split runs first, and then 샘플 and 증정 lines are forced to zero whatever the input
            // amount was.
            if (gub == "샘플" || gub == "증정")
            {
                amt = 0; vat = 0; hap = 0;       // 매출 포지션 무관 — 강제 0 (간접기장)
            }
        }

        /// <summary>VB6 DN1100 그리드 합 = (입수 * 박스수량) + 낱개수량 — 자체 합계 컬럼(16번째) 갱신.</summary>
        private static void SetGridTot(System.Windows.Forms.DataGridViewRow r)
        {
            // Guards against short rows and the new row. An 입수 of 0 counts as 1. For example, 입수
            // 12, box 3 and ea 5 give 41, while 입수 0, box 3 and ea 5 give 8.
            if (r == null || r.IsNewRow || r.Cells.Count < 16) return;
            decimal inp = ParseN(r.Cells[5].Value); if (inp == 0) inp = 1;
            r.Cells[15].Value = FmtN(ParseN(r.Cells[6].Value) * inp + ParseN(r.Cells[7].Value));
        }

        /// <summary>VB6 DN1100: FrmSetTotQty/fDoubleQty_LostFocus — txtTotQty = 박스*입수+낱개</summary>
        private void CalcTotQty()
        {
            decimal box = NumOf(txtBoxQty);
            decimal ea = NumOf(txtEaQty);
            decimal cnt = NumOf(txtCnt);
            // A 입수 of 0 is treated as 1 here too, so the result matches SetGridTot.
            if (cnt == 0) cnt = 1;
            txtTotQty.Text = FmtN(box * cnt + ea);
        }

        private void CalcAmount()
        {
            CalcTotQty();

            decimal boxQty = NumOf(txtBoxQty);
            decimal boxGa = NumOf(txtBoxGa);
            decimal eaQty = NumOf(txtEaQty);
            decimal eaGa = NumOf(txtEaGa);
            decimal hapIn = QtyRule.CalcHap(_qtyRule, boxQty, eaQty, NumOf(txtCnt), boxGa, eaGa);

            SplitBuyAmount(GubunText(), txtVatGb.Text.Trim(), hapIn, out decimal amt, out decimal vat, out decimal hap);

            txtAmt.Text = WonInput.Fmt(amt);
            txtVat.Text = WonInput.Fmt(vat);
            txtHap.Text = WonInput.Fmt(hap);
        }

        /// <summary>VB6 DN1100: WorkList.AddNew + fDisplayGrid (현재 줄 → 그리드 추가)</summary>
        private void AddLineToGrid()
        {
            if (txtJpCd.Text.Trim().Length == 0)
            {
                txtJpNm.Focus();
                return;
            }
            if (txtCustCd.Text.Trim().Length == 0)
            {
                MessageBox.Show("매입처를 먼저 선택하세요.", Text);
                txtCustNm.Focus();
                return;
            }

            // 수량모드 3 = 낱개만: 총수량만 입력했으면 txtTotQty 값을 박스/낱개로 분해(1등분=낱개수량)
            if (_qtyRule == '3' && NumOf(txtBoxQty) == 0 && NumOf(txtEaQty) == 0 && NumOf(txtTotQty) != 0)
            {
                SplitTotToBoxEa();
                FillPricesIfEmpty();
                CalcAmount();
            }

            string gub = GubunText();
            // When 구분 is blank, a negative hap makes the line 반품 and anything else makes it 매입.
            if (gub.Length == 0)
                gub = NumOf(txtHap) < 0 ? "반품" : "매입";

            // Read after the mode 3 recalculation above, so it reflects the derived amounts.
            decimal hap = WonInput.Parse(txtHap.Text);

            // 값 캡처 (줄 단위)
            string jpCd = txtJpCd.Text.Trim();
            string jpNm = txtJpNm.Text.Trim();
            string unit = txtUnit.Text.Trim();
            string danwi = SafeDanwi(cboDanwi.Text);
            decimal cnt = NumOf(txtCnt);
            decimal box = NumOf(txtBoxQty);
            decimal ea = NumOf(txtEaQty);
            decimal boxGa = NumOf(txtBoxGa);
            decimal eaGa = NumOf(txtEaGa);
            decimal amt = WonInput.Parse(txtAmt.Text);
            decimal vat = WonInput.Parse(txtVat.Text);

            // The quantity check comes after the values are captured and before anything is added,
            // so a rejected line leaves the grid unchanged.
            if (!QtyRule.HasQty(_qtyRule, box, ea, NumOf(txtTotQty)))
            {
                MessageBox.Show(QtyRule.QtyRequiredMsg(_qtyRule), Text);
                System.Windows.Forms.TextBox qf = QtyRule.UseBoxQty(_qtyRule) ? txtBoxQty : txtEaQty;
                qf.Focus(); qf.SelectAll();
                return;
            }
            string vatgb = txtVatGb.Text.Trim() == "면세" ? "면세" : "과세";
            string memo = txtMemo.Text.Trim();

            // The argument order fixes the column indices used throughout this file: 0 code, 1
            // name, 2 unit, 3 danwi, 4 구분, 5 입수, 6 box, 7 ea, 8 box price, 9 ea price, 10 amount,
            // 11 vat, 12 hap, 13 과세/면세, 14 memo. Column 15 is filled by SetGridTot.
            int ri = dgv.Rows.Add(
                jpCd, jpNm, unit, danwi, gub,
                FmtN(cnt), FmtN(box), FmtN(ea), FmtN2(boxGa), FmtN2(eaGa),
                WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                vatgb, memo);
            SetGridTot(dgv.Rows[ri]);

            RecalcGridTotals();

            // VB6 DN1100: AddNew + fDisplayGrid에서 즉시 저장 (줄 단위로 DB에 유지)
            // 그리드 끝으로 스크롤 (새 줄이 보이게)
            if (txtCustCd.Text.Trim().Length > 0)
            {
                if (SaveGridCore110(false))
                {
                    lblStatus.Text = "  품목 저장됨";
                    ScrollToLastRow();
                }
                else
                {
                    ProSearch();
                }
            }

            // The entry fields are reset whether the save succeeded or failed.
            ProNew();
            txtJpNm.Focus();
        }

        /// <summary>품목 추가 후 마지막 줄이 보이도록 스크롤.</summary>
        private void ScrollToLastRow()
        {
            try
            {
                int last = -1;
                // Scans from the bottom for the last real, visible row and skips the new row.
                for (int i = dgv.Rows.Count - 1; i >= 0; i--)
                    if (!dgv.Rows[i].IsNewRow && dgv.Rows[i].Visible) { last = i; break; }
                if (last < 0) return;
                int first = dgv.FirstDisplayedScrollingRowIndex;
                int shown = dgv.DisplayedRowCount(false);
                if (first >= 0 && shown > 0 && last >= first && last < first + shown) return; // 이미 보임
                // Puts the last row at the bottom of the view. For example, with last 40 and shown
                // 15 the first row becomes 26, so rows 26 to 40 are visible. Math.Max keeps a
                // shown count of 0 from pushing the index past last.
                int idx = last - Math.Max(1, shown) + 1;
                if (idx < 0) idx = 0;
                dgv.FirstDisplayedScrollingRowIndex = idx;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ScrollToLastRow", ex); }
        }

        private int VisibleRowCount()
        {
            int count = 0;
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow) count++;
            return count;
        }

        private void RecalcGridTotals()
        {
            decimal sumA = 0, sumV = 0, sumH = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                sumA += WonInput.Parse(r.Cells[10].Value);
                sumV += WonInput.Parse(r.Cells[11].Value);
                sumH += WonInput.Parse(r.Cells[12].Value);
            }
            txtIbAmt.Text = WonInput.Fmt(sumA);
            txtIbVat.Text = WonInput.Fmt(sumV);
            txtIbHap.Text = WonInput.Fmt(sumH);

            decimal wchuJang = ParseN(txtJunJango.Text);
            decimal nab = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text) + ParseN(txtHal.Text);
            // Balance = previous balance + purchase hap − (cash + card + bank + discount). For
            // example, 100,000 + 50,000 − 30,000 gives 120,000.
            txtHunJango.Text = WonInput.Fmt(wchuJang + sumH - nab);
        }

        // 삭제키로 그리드 줄 삭제.
        private void dgv_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // While a cell is being edited, Delete goes to the editor text instead of removing the
            // row.
            if (e.KeyCode != System.Windows.Forms.Keys.Delete || dgv.IsCurrentCellInEditMode) return;
            if (dgv.CurrentRow == null || dgv.CurrentRow.IsNewRow) return;
            e.Handled = true;
            string itemName = (Conversions.ToString(dgv.CurrentRow.Cells[1].Value ?? "")).Trim();
            if (DeleteConfirm.Show("[" + itemName + "] 품목을 삭제하시겠습니까?", Text, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
            // Only the grid row is removed here. The status text says the change takes effect on
            // save.
            dgv.Rows.Remove(dgv.CurrentRow);
            RecalcGridTotals();
            lblStatus.Text = "  품목 삭제됨(저장 시 반영)";
        }

        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // RecomputeGridRow writes cells, which raises these events again. The _gridSyncing
            // flag stops that recursion.
            if (_gridSyncing || e.RowIndex < 0) return;

            if (e.ColumnIndex == 1)
            {
                // 품명 칸(1번)은 검색 상품으로 설정됨 — 직접 입력은 검색으로 유도. 바뀐 품명은 원래대로 되돌림.
                string typed = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "").Trim();
                if (typed != _gridNameOrig)
                {
                    string back = _gridNameOrig;
                    int rr = e.RowIndex;
                    // The revert is posted rather than done inside CellEndEdit. The row index is
                    // checked again because the row may be gone by the time the callback runs.
                    BeginInvoke(new System.Action(() =>
                    {
                        if (rr < dgv.Rows.Count && !dgv.Rows[rr].IsNewRow) dgv.Rows[rr].Cells[1].Value = back;
                    }));
                    lblStatus.Text = "  품명을 바꾸려면 품명칸에서 Enter(또는 F5)로 상품을 검색하세요";
                }
                return;
            }

            // Column 4 is synced from CellValueChanged, so handling it here as well would
            // recompute the row twice.
            if (e.ColumnIndex == 4) return;

            int rowIndex = e.RowIndex;
            int col = e.ColumnIndex;
            // When _gridSyncNow is false, the sync is posted so that it runs after the grid
            // finishes ending the edit.
            if (_gridSyncNow)
                SyncAfterCellEdit(rowIndex, col);
            else
                BeginInvoke(new System.Action(() => SyncAfterCellEdit(rowIndex, col)));
        }

        private void dgv_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            // Commits the combo choice in column 4 right away, so CellValueChanged fires on
            // selection and not only when the cell is left.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == 4)
                dgv.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_gridSyncing || e.RowIndex < 0) return;
            if (e.ColumnIndex == 4)
            {
                int rowIndex = e.RowIndex;
                BeginInvoke(new System.Action(() => SyncAfterCellEdit(rowIndex, 4)));
            }
        }

        private void dgv_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {
            // A column 4 value that is missing from the combo items is added, so the cell can
            // display it. Setting ThrowException to false suppresses the grid's default error
            // dialog.
            if (e.ColumnIndex == 4 && e.RowIndex >= 0 && dgv.Columns[4] is System.Windows.Forms.DataGridViewComboBoxColumn cb)
            {
                string full = (Conversions.ToString(dgv.Rows[e.RowIndex].Cells[4].Value ?? "")).Trim();
                if (full.Length > 0 && !cb.Items.Contains(full))
                    cb.Items.Add(full);
            }
            e.ThrowException = false;
        }

        private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Editing controls can be reused across cells, so the handler is removed before it is
            // added to keep it from stacking.
            e.Control.KeyDown -= GridEditKeyDown;
            e.Control.KeyDown += GridEditKeyDown;
            int col = dgv.CurrentCell != null ? dgv.CurrentCell.ColumnIndex : -1;
            if (e.Control is System.Windows.Forms.TextBox tb)
                tb.ImeMode = (col == 1 || col == 14) ? System.Windows.Forms.ImeMode.Hangul : System.Windows.Forms.ImeMode.Alpha;
        }

        private void dgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Records the name before editing, so CellEndEdit can detect and revert a typed
            // change.
            if (e.ColumnIndex == 1 && e.RowIndex >= 0 && e.RowIndex < dgv.Rows.Count)
                _gridNameOrig = (Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "")).Trim();
        }

        private void GridEditKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (dgv.CurrentCell == null || dgv.CurrentCell.ColumnIndex != 1) return;
            if (e.KeyCode != System.Windows.Forms.Keys.F1 && e.KeyCode != System.Windows.Forms.Keys.F5) return;
            e.SuppressKeyPress = true;
            e.Handled = true;
            GridNameEnter(useCustMg: e.KeyCode != System.Windows.Forms.Keys.F5);
        }

        private bool GridNameEnter(bool useCustMg)
        {
            var cell = dgv.CurrentCell;
            if (cell == null || cell.ColumnIndex != 1 || cell.RowIndex < 0) return false;
            if (dgv.Rows[cell.RowIndex].IsNewRow) return false;

            int ri = cell.RowIndex;
            string orig = (Conversions.ToString(cell.Value ?? "")).Trim();
            string inEdit;
            if (dgv.IsCurrentCellInEditMode && dgv.EditingControl is System.Windows.Forms.TextBox etb)
                inEdit = (etb.Text ?? "").Trim();
            else
                inEdit = orig;

            string kw = inEdit;
            // An empty keyword does not search and reports the key as not handled.
            if (kw.Length == 0) return false;

            string cd = (Conversions.ToString(dgv.Rows[ri].Cells[0].Value ?? "")).Trim();
            // 같은 라인에서 품목이 이미 정해졌고 이름이 바뀐 적 없으면 수량 칸으로 이동
            if (useCustMg && cd.Length > 0 && kw == orig)
            {
                FocusGridQtyCell(ri);
                return true;
            }

            // The search opens a dialog, so it is posted to run after the key event has finished.
            BeginInvoke(new System.Action(() => GridJepumSearch(ri, kw, orig, useCustMg)));
            return true;
        }

        private void GridJepumSearch(int rowIndex, string kw, string orig, bool useCustMg)
        {
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count || kw.Length == 0) return;
            if (txtCustCd.Text.Trim().Length == 0)
            {
                dgv.CancelEdit();
                MessageBox.Show("매입처를 먼저 선택하세요.", Text);
                txtCustNm.Focus();
                return;
            }

            JepumSearchResult? result = null;
            // The cell writes below must not trigger SyncAfterCellEdit. The flag is cleared in
            // finally even if the search throws.
            _gridSyncing = true;
            try
            {
                dgv.EndEdit();
                // F5 공통 상품 검색: 담당자 필터 없음.
                string custMg = useCustMg ? (lblCustMg.Text ?? "").Trim() : "";
                result = JepumSearchHelper.Search(kw, txtCustCd.Text.Trim(), "매입처", custMg, "전체",
                    (cboDanGb.Text ?? "").Trim(), this, false);
                if (result != null)
                {
                    var gr = dgv.Rows[rowIndex];
                    gr.Cells[0].Value = result.JpCd;
                    gr.Cells[1].Value = result.JpNm;
                    gr.Cells[2].Value = result.Unit;
                    // A BoxCnt of zero or less is stored as 1.
                    gr.Cells[5].Value = FmtN(result.BoxCnt <= 0 ? 1 : result.BoxCnt);
                    gr.Cells[13].Value = (result.VatGb ?? "").Trim() == "면세" ? "면세" : "과세";
                    if ((Conversions.ToString(gr.Cells[4].Value ?? "")).Trim().Length == 0)
                        gr.Cells[4].Value = "매입";

                    var dg = LoadDanga(txtCustCd.Text.Trim(), result.JpCd, (cboDanGb.Text ?? "").Trim());
                    gr.Cells[8].Value = FmtN2(dg.BoxGa);
                    gr.Cells[9].Value = FmtN2(dg.EaGa);
                    // Column 4 matches no special branch in RecomputeGridRow, so the whole row is
                    // recomputed from the prices just written.
                    RecomputeGridRow(rowIndex, 4);
                    MarkRowZeroQty(gr, ParseN(gr.Cells[6].Value) == 0 && ParseN(gr.Cells[7].Value) == 0);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1100.GridJepumSearch", ex);
            }
            finally
            {
                _gridSyncing = false;
            }

            // The row may have been removed while the search dialog was open.
            if (rowIndex >= dgv.Rows.Count) return;

            if (result == null)
            {
                ReselectGridName(rowIndex, orig, kw);
                return;
            }

            RecalcGridTotals();
            lblStatus.Text = "  상품 변경됨 · 저장 버튼(F8)을 눌러야 저장됩니다";
            FocusGridQtyCell(rowIndex);
        }

        /// <summary>검색 결과 없음 — VB6 DN1100: 편집 상태에서 "품명" 칸만 다시 선택(검색 입력을 마음대로 바꾸지 않음).</summary>
        private void ReselectGridName(int ri, string orig, string kw)
        {
            try
            {
                var cell = dgv.Rows[ri].Cells[1];
                // The cell keeps its old name while the editor shows the typed keyword. The
                // keyword can then be corrected and searched again without being committed as the
                // name.
                cell.Value = orig;
                dgv.CurrentCell = cell;
                dgv.BeginEdit(selectAll: false);
                if (dgv.EditingControl is System.Windows.Forms.TextBox tb)
                {
                    tb.Text = kw;
                    tb.Focus();
                    tb.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1100.ReselectGridName", ex);
            }
        }

        private void FocusGridQtyCell(int ri)
        {
            try
            {
                if (ri < 0 || ri >= dgv.Rows.Count || dgv.Rows[ri].IsNewRow) return;
                // VB6 {Tab}{Tab} 후 편집모드 = 화면(표시) 순서대로 첫 번째 편집 가능 칸. 동일 표시순서 칸에서 시작해야 체인이 일치함.
                var navCols = new System.Collections.Generic.List<int>();
                foreach (int c in QtyNavCols)
                    if (c < dgv.Columns.Count && dgv.Columns[c].Visible && !dgv.Columns[c].ReadOnly)
                        navCols.Add(c);
                if (navCols.Count == 0) return;
                // Follows the on-screen column order, not the column index, so the first quantity
                // cell matches the Tab order.
                navCols.Sort((a, b) => dgv.Columns[a].DisplayIndex.CompareTo(dgv.Columns[b].DisplayIndex));
                dgv.CurrentCell = dgv.Rows[ri].Cells[navCols[0]];
                dgv.BeginEdit(selectAll: true);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1100.FocusGridQtyCell", ex);
            }
        }

        private static void MarkRowZeroQty(System.Windows.Forms.DataGridViewRow r, bool isZero)
        {
            r.DefaultCellStyle.ForeColor = isZero ? System.Drawing.Color.Red : System.Drawing.Color.Black;
        }

        private void SyncAfterCellEdit(int rowIndex, int col)
        {
            if (_gridSyncing) return;
            _gridSyncing = true;
            try
            {
                RecomputeGridRow(rowIndex, col);
                // VB6 DisplayzeroRed: 편집 후 수량 0 행 → 글씨 빨강
                if (rowIndex >= 0 && rowIndex < dgv.Rows.Count)
                {
                    var er = dgv.Rows[rowIndex];
                    if (!er.IsNewRow)
                        MarkRowZeroQty(er, ParseN(er.Cells[6].Value) == 0 && ParseN(er.Cells[7].Value) == 0);
                }

                RecalcGridTotals();
                lblStatus.Text = "  수정됨 · 저장 버튼(F8)을 눌러야 저장됩니다";
            }
            finally
            {
                _gridSyncing = false;
            }
        }

        private void RecomputeGridRow(int rowIndex, int col)
        {
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
            var r = dgv.Rows[rowIndex];
            if (r.IsNewRow) return;

            string jpCd = (Conversions.ToString(r.Cells[0].Value ?? "")).Trim();
            string gub = (Conversions.ToString(r.Cells[4].Value ?? "")).Trim();
            string vatgb = (Conversions.ToString(r.Cells[13].Value ?? "")).Trim();
            if (vatgb != "면세") vatgb = "과세";

            // The sign comes only from 구분. A magnitude is taken here and negated below for 반품, so
            // entering -3 or 3 gives the same row.
            decimal box = Math.Abs(ParseN(r.Cells[6].Value));
            decimal ea = Math.Abs(ParseN(r.Cells[7].Value));
            decimal boxGa = ParseN(r.Cells[8].Value);
            decimal eaGa = ParseN(r.Cells[9].Value);

            // A quantity edit reloads the unit prices. A zero price from LoadDanga keeps the value
            // already in the cell.
            if (col == 6 || col == 7)
            {
                var dg = LoadDanga(txtCustCd.Text.Trim(), jpCd, (cboDanGb.Text ?? "").Trim());
                if (dg.BoxGa != 0) boxGa = dg.BoxGa;
                if (dg.EaGa != 0) eaGa = dg.EaGa;
            }
            else if (col == 15)
            {
                var dg = LoadDanga(txtCustCd.Text.Trim(), jpCd, (cboDanGb.Text ?? "").Trim());
                if (dg.BoxGa != 0) boxGa = dg.BoxGa;
                if (dg.EaGa != 0) eaGa = dg.EaGa;
                // An edited total (column 15) is split back into box and ea using 입수 from column
                // 5.
                SplitTot(Math.Abs(ParseN(r.Cells[15].Value)), ParseN(r.Cells[5].Value),
                    out box, out ea);
            }
            else if (col == 10 || col == 11)
            {
                // Editing the amount or vat only re-sums hap. Quantities and prices stay
                // untouched.
                r.Cells[12].Value = WonInput.Fmt(WonInput.Parse(r.Cells[10].Value) + WonInput.Parse(r.Cells[11].Value));
                return;
            }
            else if (col == 12)
            {
                // Editing hap splits it back into amount and vat under the customer VAT rule.
                CustVatRule.SplitFromHap(_custVat, vatgb, WonInput.Parse(r.Cells[12].Value), out decimal mAmt, out decimal mVat, out decimal mHap);
                r.Cells[13].Value = vatgb;
                r.Cells[10].Value = WonInput.Fmt(mAmt);
                r.Cells[11].Value = WonInput.Fmt(mVat);
                r.Cells[12].Value = WonInput.Fmt(mHap);
                return;
            }
            else if (col == 14)
                return;

            if (gub == "반품") { box = -box; ea = -ea; }

            r.Cells[6].Value = FmtN(box);
            r.Cells[7].Value = FmtN(ea);
            r.Cells[8].Value = FmtN2(boxGa);
            r.Cells[9].Value = FmtN2(eaGa);

            decimal hapIn = QtyRule.CalcHap(_qtyRule, box, ea, ParseN(r.Cells[5].Value), boxGa, eaGa);
            SplitBuyAmount(gub, vatgb, hapIn, out decimal amt, out decimal vat, out decimal hap);

            r.Cells[13].Value = vatgb;
            r.Cells[10].Value = WonInput.Fmt(amt);
            r.Cells[11].Value = WonInput.Fmt(vat);
            r.Cells[12].Value = WonInput.Fmt(hap);
            // Runs after columns 6 and 7 hold their signed values, so a 반품 total comes out
            // negative.
            SetGridTot(r);
        }

        private string GubunText() => (cboGubun.Text ?? "").Trim();

        private static string SafeDanwi(string d)
        {
            d = (d ?? "").Trim();
            if (d.Length == 0) return "EA";
            // Falls back to "EA" for blank, non-ASCII, or more than 3 characters. Otherwise the
            // value is upper-cased, so "box" becomes "BOX".
            foreach (char ch in d) if ((int)ch > 127) return "EA";
            if (d.Length > 3) return "EA";
            return d.ToUpper();
        }

        private static decimal NumOf(System.Windows.Forms.TextBox tb) => ParseN(tb.Text);

        /// <summary>
        /// Zero is shown as an empty cell. Up to two decimals are kept, so 1234.5 becomes
        /// "1,234.5".
        /// </summary>
        private static string FmtN2(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ---- 툴바 ----

        private void btnNew_Click(object sender, System.EventArgs e) => ProNew();

        private void btnSearch_Click(object sender, System.EventArgs e) => ProSearch();

        private void btnSave_Click(object sender, System.EventArgs e) => DoSave();

        private void btnDelete_Click(object sender, System.EventArgs e) => DoDelete();

        private void btnPrint_Click(object sender, System.EventArgs e) => DoPrint();

        private void btnExcel_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("엑셀 전환은 VB6 DN1100에서 미구현(주석)입니다.", Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        private void btnPrintSetup_Click(object sender, System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, System.EventArgs e) => Close();

        private void btnDealList_Click(object sender, System.EventArgs e)
        {
            string ymd = CurAcYmd();
            if (!IsYmd8(ymd))
            {
                lblStatus.Text = "  매입일을 확인하세요 (YYYY/MM/DD)";
                return;
            }
            var r = DealSearchHelper.Search(ymd, this, DealListKind.Purchase);
            if (r == null) return;
            txtCustNm.Text = r.CustNm;
            txtCustCd.Text = r.CustCd;
            LoadCustExtra(r.CustCd);
            LoadJunList();
            // The flag is true only while cboJunNo.Text is set in code.
            _suppressJun = true;
            cboJunNo.Text = r.JunNo.ToString();
            _suppressJun = false;
            txtYmdSeq.Text = r.Seq.ToString();
            ProSearch();
        }
        private void NotYet(string feat, int phase) =>
            MessageBox.Show("[" + feat + "] 기능은 추후 연결 예정입니다.",
                Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

        private void txtCash_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return) return;
            e.SuppressKeyPress = true;
            // Totals are refreshed on each Enter, so the balance follows each payment field as it
            // is filled.
            RecalcGridTotals();
            txtBank.Focus(); txtBank.SelectAll();
        }

        private void txtBank_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return) return;
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtCard.Focus(); txtCard.SelectAll();
        }

        private void txtCard_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return) return;
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtHal.Focus(); txtHal.SelectAll();
        }

        private void txtHal_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Return) return;
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            // Totals are refreshed before the prompt, so the balance shown is the one that gets
            // saved.
            if (MessageBox.Show("이미 입력된 지급과 할인은 현재 입력한 금액으로 대체 저장됩니다. 저장하겠습니까?",
                    Text, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                ProSaveWJ130();
            }
            txtCustNm.Focus();
        }
    }
}

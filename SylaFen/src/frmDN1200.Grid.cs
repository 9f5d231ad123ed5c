using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN1200 : Form
{
    private void txtAmt_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
        txtVat.Focus();
        txtVat.SelectAll();
    }

    private void txtVat_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
        txtMemo.Focus();
    }

    private void txtHap_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; AddLineToGrid(); }
    }

    private void txtMemo_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; AddLineToGrid(); return; }
        if (e.KeyCode == Keys.F3)   // ← 메모에서 다시 단가란으로
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            this.txtEaGa.Focus();
            this.txtEaGa.SelectAll();
        }
    }


    /// <summary>
    /// 매출 금액 계산. 매출구분='미송/샘플'은 0.
    /// </summary>
    private void SplitSaleAmount(string gub, string vatgb, decimal hapIn, out decimal amt, out decimal vat, out decimal hap)
    {
        if (IsZeroGubun(gub)) { amt = 0; vat = 0; hap = 0; return; }
        CustVatRule.Split(_custVat, vatgb, hapIn, out amt, out vat, out hap);
    }

    private void CalcAmount()   // 수량·단가 변경 시 합계 자동 계산
    {
        _ = NumOf(this.txtTotQty);   // 바뀌면 읽어두기만
        decimal ea = NumOf(this.txtEaGa);
        decimal hap = QtyRule.CalcHap(_qtyRule,
            NumOf(this.txtBoxQty), NumOf(this.txtEaQty), NumOf(this.txtCnt), NumOf(this.txtBoxGa), ea);
        SplitSaleAmount(GubunText(), txtVatGb.Text, hap, out decimal amt, out decimal vat, out decimal h);
        this.txtAmt.Text = WonInput.Fmt(amt);
        this.txtVat.Text = WonInput.Fmt(vat);
        this.txtHap.Text = WonInput.Fmt(h);
    }

    private void AddLineToGrid()   // 라인을 그리드에 추가
    {
        if (JunLockedMsg()) return;
        if (this.txtJpCd.Text.Trim().Length == 0) { this.txtJpNm.Focus(); return; }
        if (this.txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택하세요.", this.Text);
            this.txtCustNm.Focus();
            return;
        }
        if (!CheckCenterBuse())   // 센터사업장 지정 여부
            return;
        string gub = GubunText();
        if (gub.Length == 0) gub = NumOf(this.txtHap) < 0 ? "반품" : "매출";
        string sjpcd = this.txtJpCd.Text.Trim();
        string sjpnm = this.txtJpNm.Text.Trim();
        string sunit = this.txtUnit.Text.Trim();
        string sdanwi = SafeDanwi(this.cboDanwi.Text);
        decimal cnt = NumOf(this.txtCnt);
        decimal boxqty = NumOf(this.txtBoxQty), eaqty = NumOf(this.txtEaQty), totqty = NumOf(this.txtTotQty);
        decimal ea = NumOf(this.txtEaGa);
        decimal amt = WonInput.Parse(this.txtAmt.Text), vat = WonInput.Parse(this.txtVat.Text), hap = WonInput.Parse(this.txtHap.Text);
        if (!QtyRule.HasQty(_qtyRule, boxqty, eaqty, totqty))
        {
            MessageBox.Show(QtyRule.QtyRequiredMsg(_qtyRule), this.Text);
            TextBox tQty = QtyRule.UseBoxQty(_qtyRule) ? this.txtBoxQty : this.txtEaQty;
            tQty.Focus(); tQty.SelectAll();
            return;
        }
        if (IsZeroGubun(gub)) { amt = 0; vat = 0; hap = 0; }   // 미송/샘플은 계산 생략
        string stype = this.txtVatGb.Text.Trim() == "과세" ? "과세" : "면세";
        string sjumemo = TextByteLimit.Truncate(this.txtMemo.Text.Trim(), MEMO_MAX_BYTES);
        dgv.Rows.Add(sjpcd, sjpnm, sunit, sdanwi, gub, FmtN(cnt), FmtN(boxqty), FmtN(eaqty), FmtN(totqty),
            FmtN2(ea), WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap), stype, sjumemo,
            FmtN2(NumOf(this.txtBoxGa)));
        RecalcGridTotals();
        bool firstLine = VisibleRowCount() == 1;
        if (SaveLineImmediate(sjpcd, sdanwi, gub, boxqty, eaqty, totqty, ea, amt, vat, hap, stype, sjumemo,
            firstLine, NumOf(this.txtBoxGa)))
        {
            SaveSpecialPrice(sjpcd, ea);
            ScrollToLastRow();
            ProNew();
            txtJpNm.Focus();
        }
        else
        {
            dgv.Rows.RemoveAt(dgv.Rows.Count - 1);
            RecalcGridTotals();
        }
    }

    /// <summary>추가된 행이 항상 보이도록 직접 스크롤</summary>
    private void ScrollToLastRow()
    {
        try
        {
            int last = -1;
            for (int i = dgv.Rows.Count - 1; i >= 0; i--)
                if (!dgv.Rows[i].IsNewRow && dgv.Rows[i].Visible) { last = i; break; }
            if (last < 0) return;
            int first = dgv.FirstDisplayedScrollingRowIndex;
            int shown = dgv.DisplayedRowCount(false);
            if (first >= 0 && shown > 0 && last >= first && last < first + shown)
                return;                                            // 이미 보이는 행이면 그대로
            int target = last - Math.Max(1, shown) + 1;            // 맨 아래 행이 하단에 오도록
            if (target < 0) target = 0;
            dgv.FirstDisplayedScrollingRowIndex = target;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1200.ScrollToLastRow", ex);
        }
    }

    /// <summary>새 행(입력용 빈 행)을 뺀 행 수</summary>
    private int VisibleRowCount()
    {
        int c = 0;
        foreach (DataGridViewRow r in dgv.Rows)
            if (!r.IsNewRow) c++;
        return c;
    }

    private void RecalcGridTotals()
    {
        decimal amt = 0, vat = 0, hap = 0;
        foreach (DataGridViewRow r in dgv.Rows)
        {
            if (r.IsNewRow) continue;
            amt += ParseN(r.Cells[10].Value);
            vat += ParseN(r.Cells[11].Value);
            hap += ParseN(r.Cells[12].Value);
        }
        txtIbAmt.Text = WonInput.Fmt(amt);
        txtIbVat.Text = WonInput.Fmt(vat);
        txtIbHap.Text = WonInput.Fmt(hap);
        decimal jun = ParseN(txtJunJango.Text);
        decimal pay = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text) + ParseN(txtHal.Text);
        txtHunJango.Text = WonInput.Fmt(jun + hap - pay);
    }

    private void dgv_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Delete || dgv.IsCurrentCellInEditMode) return;
        if (dgv.CurrentRow == null || dgv.CurrentRow.IsNewRow) return;
        e.Handled = true;
        if (JunLockedMsg()) return;
        string nm = Conversions.ToString(dgv.CurrentRow.Cells[1].Value ?? "").Trim();
        if (DeleteConfirm.Show($"[{nm}] 품목을 삭제하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
            != DialogResult.Yes) return;
        _gridSyncing = true;                  // 행 Remove → 셀 이벤트 무시
        try
        {
            dgv.Rows.Remove(dgv.CurrentRow);   // 접힌(Visible False) 행도 그대로 Remove
            RecalcGridTotals();
            this.lblStatus.Text = "  품목 삭제됨 · 저장 버튼(F8)을 눌러야 반영됩니다";
        }
        finally { _gridSyncing = false; }
    }

    /// <summary>수량·단가 등 변경 → 금액/부가가치/합계 자동 재계산</summary>
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        if (_gridSyncing || e.RowIndex < 0) return;
        if (e.ColumnIndex == 1) return;   // 품목명은 코드만 읽으므로 계산 불필요
        if (e.ColumnIndex == 4) return;     // 구분은 아래 ValueChanged 에서 처리(콤보에 커밋값 보장)
        if (e.ColumnIndex == 14) {         // 적요 — 바이트 한도로 자르기
            var mc = dgv.Rows[e.RowIndex].Cells[14];
            string ms = Conversions.ToString(mc.Value ?? "");
            string mt = TextByteLimit.Truncate(ms, MEMO_MAX_BYTES);
            if (mt != ms) mc.Value = mt;
        }
        int ri = e.RowIndex, ci = e.ColumnIndex;
        if (_gridSyncNow) SyncAfterCellEdit(ri, ci);   // TAB/ENTER/셀이동에서 즉시 계산 → 합계란 누락 방지
        else BeginInvoke(new Action(() => SyncAfterCellEdit(ri, ci)));
    }

    /// <summary>
    /// 구분 콤보는 값이 바뀌는 즉시 커밋해 CellValueChanged 에서 재계산되게 한다.
    /// </summary>
    private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == 4)
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if (_gridSyncing || e.RowIndex < 0) return;
        if (e.ColumnIndex == 4)
        {
            int ri = e.RowIndex;
            BeginInvoke(new Action(() => SyncAfterCellEdit(ri, 4)));
        }
    }

    private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // 구분 콤보에 없는 값이 들어오면(과거값 등) 아이템을 추가해 보여준다
        if (e.ColumnIndex == 4 && e.RowIndex >= 0 && dgv.Columns[4] is DataGridViewComboBoxColumn gc)
        {
            string v = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[4].Value ?? "").Trim();
            if (v.Length > 0 && !gc.Items.Contains(v)) gc.Items.Add(v);
        }
        e.ThrowException = false;
    }

    /// <summary>편집 컨트롤 생성 시 키 가로채기 설정: F1/F5=품목 검색</summary>
    private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
        e.Control.KeyDown -= GridEditKeyDown;
        e.Control.KeyDown += GridEditKeyDown;
        // 품목·메모 편집 중 한글 IME, 그 외 칸은 영문
        int editCol = dgv.CurrentCell != null ? dgv.CurrentCell.ColumnIndex : -1;
        e.Control.ImeMode = (editCol == 1 || editCol == 14) ? ImeMode.Hangul : ImeMode.Alpha;
        if (e.Control is TextBox etb)
        {
            if (editCol == 14) TextByteLimit.Attach(etb, MEMO_MAX_BYTES);
            else TextByteLimit.Detach(etb);
        }
    }

    private void GridEditKeyDown(object sender, KeyEventArgs e)
    {
        if (dgv.CurrentCell == null) return;
        if (dgv.CurrentCell.ColumnIndex != 1) return;                // 품목 셀에서만
        if (e.KeyCode != Keys.F1 && e.KeyCode != Keys.F5) return;    // F1·F5=품목 검색
        e.SuppressKeyPress = true;
        e.Handled = true;
        int ri = dgv.CurrentCell.RowIndex;
        string kw = ((sender as TextBox)?.Text ?? "").Trim();
        bool useCustMg = e.KeyCode != Keys.F5;   // F1=조건(거래처 기준), F5=전체(무조건)
        BeginInvoke(new Action(() => GridJepumSearch(ri, kw, useCustMg)));
    }

    private void GridJepumSearch(int rowIndex, string kw, bool useCustMg)
    {
        if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
        if (kw.Length == 0 && useCustMg) return;   // F1(조건)은 검색어가 있어야 함
        if (this.txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택하세요.", this.Text);
            this.txtCustNm.Focus();
            return;
        }
        if (kw.Length == 0)   // F5 빈키: 조견표를 엶
        {
            if (FixGb.Length > 0 || HeaderDateOnly)
            {
                this.lblStatus.Text = "  상품명(또는 코드·바코드)을 입력한 뒤 검색하세요";
                return;
            }
            OpenJpList();
            return;
        }
        bool showUPrice = false;      // 최초출고현장 경고는 '값이 반영된 뒤' 띄운다
        _gridSyncing = true;          // 저장/검색 중 원본 이벤트 차단 ↔ finally에서 해제
        try
        {
            dgv.EndEdit();
            // F5=무조건 / F1=거래처 구분 조건 적용
            string custMg = useCustMg ? (this.lblCustMg.Text ?? "").Trim() : "";
            var res = SearchJepum(kw, this.txtCustCd.Text.Trim(), custMg, (this.cboDanGb.Text ?? "").Trim(), useCustMg);
            if (res == null)
            {
                var r0 = dgv.Rows[rowIndex];      // 취소: 상품코드·상품명 공란으로 돌려놓음
                r0.Cells[0].Value = "";
                r0.Cells[1].Value = "";
                _gridSyncing = false;
                dgv.CurrentCell = r0.Cells[1];
                dgv.BeginEdit(true);
                return;
            }
            var row = dgv.Rows[rowIndex];
            row.Cells[0].Value = res.JpCd;
            row.Cells[1].Value = res.JpNm;
            row.Cells[2].Value = res.Unit;
            row.Cells[3].Value = SafeDanwi(res.Danwi);
            row.Cells[5].Value = FmtN(res.BoxCnt > 0 ? res.BoxCnt : 1);
            row.Cells[13].Value = (res.VatGb ?? "").Trim();          // VAT설정: 검색값 우선
            if (Conversions.ToString(row.Cells[4].Value ?? "").Trim().Length == 0)
                row.Cells[4].Value = "매출";
            {
                var dr = LoadDangaFor(res.JpCd);           // 거래처·품목이 바뀌면 품목 단가도 재검색
                if (dr != null)
                {
                    if (row.Cells.Count > 15) row.Cells[15].Value = FmtN2(dr.BoxGa);
                    row.Cells[9].Value = FmtN2(dr.EaGa);
                    string mg = (this.lblCustMg.Text ?? "").Trim();
                    showUPrice = !HeaderDateOnly && ((mg == "직판" && dr.Cnt060 <= 0) || (mg == "영업" && dr.Cnt061 <= 0));
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.GridJepumSearch", ex); }
        finally { _gridSyncing = false; }
        if (rowIndex < dgv.Rows.Count)
        {
            if (ParseN(dgv.Rows[rowIndex].Cells[8].Value) != 0)
                SyncAfterCellEdit(rowIndex, 8);
            else RecalcGridTotals();
            if (showUPrice)               // 단가 반영된 행에서 경고 확인 후 계속
                MessageBox.Show("처음 출고되는 상품입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            var nav = QtyNavOrder();      // 설정된 순서(예: 낱개→박스→합계) 첫 칸으로
            int target = GridColOf(QtyCursorRule.First(_qtyRule, _custDanwi, ParseN(dgv.Rows[rowIndex].Cells[5].Value)));
            int startCol = nav.Contains(target) ? target : (nav.Count > 0 ? nav[0] : -1);
            if (startCol >= 0)
            {
                dgv.CurrentCell = dgv.Rows[rowIndex].Cells[startCol];
                dgv.BeginEdit(true);
            }
        }
    }

    // ---- 수량 이동/표시 헬퍼 ----
    private static bool IsQtyNavCol(int c) => Array.IndexOf(QtyNavCols, c) >= 0;

    private static int GridColOf(QtySlot s)
    {
        switch (s)
        {
            case QtySlot.BoxQty: return 6;
            case QtySlot.EaQty:  return 7;
            case QtySlot.TotQty: return 8;
        }
        return -1;
    }

    /// <summary>화면에 보이고 편집 가능한 수량 칸을 표시 순서대로</summary>
    private List<int> QtyNavOrder()
    {
        var l = new List<int>();
        foreach (int c in QtyNavCols)
            if (c < dgv.Columns.Count && dgv.Columns[c].Visible && !dgv.Columns[c].ReadOnly) l.Add(c);
        l.Sort((a, b) => dgv.Columns[a].DisplayIndex.CompareTo(dgv.Columns[b].DisplayIndex));
        return l;
    }

    // ---- 그리드 계산 ----

    private static void MarkRowZeroQty(DataGridViewRow r, bool isZero)
    {
        // 합계수량 0이면 글자색을 빨간색으로 표시(0행 강조). 반품(음수)은 제외 — 기준은 '0'
        r.DefaultCellStyle.ForeColor = isZero ? Color.Red : Color.Black;
    }

    private void SyncAfterCellEdit(int rowIndex, int col)
    {
        if (_gridSyncing) return;
        _gridSyncing = true;
        try
        {
            RecomputeGridRow(rowIndex, col);
            if (rowIndex >= 0 && rowIndex < dgv.Rows.Count)
            {
                var r = dgv.Rows[rowIndex];
                if (!r.IsNewRow) MarkRowZeroQty(r, ParseN(r.Cells[8].Value) == 0);
            }
            RecalcGridTotals();
            this.lblStatus.Text = "  수정됨 · 저장 버튼(F8)을 눌러야 저장됩니다";
        }
        finally { _gridSyncing = false; }
    }

    private void RecomputeGridRow(int rowIndex, int col)
    {
        if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
        var r = dgv.Rows[rowIndex];
        if (r.IsNewRow) return;

        string jpcd = Conversions.ToString(r.Cells[0].Value ?? "").Trim();
        string gub = Conversions.ToString(r.Cells[4].Value ?? "").Trim();
        decimal cnt = ParseN(r.Cells[5].Value);
        decimal boxq = Math.Abs(ParseN(r.Cells[6].Value));
        decimal eaq = Math.Abs(ParseN(r.Cells[7].Value));
        decimal totq = Math.Abs(ParseN(r.Cells[8].Value));
        decimal price = ParseN(r.Cells[9].Value);
        string vatR = Conversions.ToString(r.Cells[13].Value ?? "").Trim();

        if (col == 6 || col == 7)   // 수량(박스/낱개) 편집 → 합계수량 = 박스×입수+낱개
        {
            price = ReloadRowPrices(r, jpcd, price);      // 단가·박스단가 조견표에서 재조회
            totq = cnt * boxq + eaq;
        }
        else if (col == 8)          // 합계수량 편집 → 입수 기준으로 박스/낱개 분해
        {
            var dr = LoadDangaFor(jpcd);   // 단가도 조견표에서 재조회
            if (dr != null && dr.EaGa != 0) price = dr.EaGa;
            if (dr != null && dr.BoxGa != 0 && r.Cells.Count > 15) r.Cells[15].Value = FmtN2(dr.BoxGa);
            SplitQtyForGrid(totq, cnt, dr != null && dr.OrGb == "시장사입", ref boxq, ref eaq);
        }
        else if (col == 9)          // 단가 편집 → 입수≠1이면 합계수량을 박스/낱개로 분해
        {
            if (!IsSijangSaip(jpcd))     // 시장사입 품목은 분해 생략
            {
                decimal eacnt = cnt <= 0 ? 1 : cnt;
                if (eacnt != 1)
                {
                    boxq = Math.Truncate(totq / eacnt);
                    eaq = totq - boxq * eacnt;
                }
            }
        }
        else if (col == 11)         // 부가세 수동 편집 → 합계 = 공급가액 + 부가세
        {
            r.Cells[11].Value = WonInput.Fmt(WonInput.Parse(r.Cells[11].Value));
            r.Cells[12].Value = WonInput.Fmt(WonInput.Parse(r.Cells[10].Value) + WonInput.Parse(r.Cells[11].Value));
            return;
        }
        else if (col == 14) return;       // 적요는 금액 재계산 불필요
        else if (col != 4)
            return;

        if (gub == "반품")         // 반품은 수량을 음수로 표시
        {
            boxq = -boxq; eaq = -eaq; totq = -totq;
        }
        r.Cells[6].Value = FmtN(boxq);
        r.Cells[7].Value = FmtN(eaq);
        r.Cells[8].Value = FmtN(totq);

        decimal boxga = r.Cells.Count > 15 ? ParseN(r.Cells[15].Value) : 0;
        decimal hap = QtyRule.CalcHap(_qtyRule, ParseN(r.Cells[6].Value), ParseN(r.Cells[7].Value), ParseN(r.Cells[5].Value), boxga, price);
        SplitSaleAmount(gub, vatR, hap, out decimal amt, out decimal vat, out decimal h);
        r.Cells[9].Value = FmtN2(price);
        r.Cells[10].Value = WonInput.Fmt(amt);
        r.Cells[11].Value = WonInput.Fmt(vat);
        r.Cells[12].Value = WonInput.Fmt(h);
    }

    /// <summary>현재 거래처·단가구분 기준 품목 단가 조회. 못 찾거나 오류면 null</summary>
    private DangaResult LoadDangaFor(string jpcd)
    {
        if (jpcd == null || jpcd.Trim().Length == 0) return null;
        string custCd = this.txtCustCd.Text.Trim();
        if (custCd.Length == 0) return null;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            return LoadDanga(cn, custCd, jpcd.Trim(), (this.cboDanGb.Text ?? "").Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadDangaFor", ex); return null; }
    }

    private decimal ReloadDangaFor(string jpcd, decimal currentEaGa)
    {
        var r = LoadDangaFor(jpcd);
        return (r != null && r.EaGa != 0) ? r.EaGa : currentEaGa;
    }

    /// <summary>수량 변경/입수 재조회 시 단가·박스단가 자동 재취득. 못 찾으면 현재값 유지(0 방지)</summary>
    private decimal ReloadRowPrices(DataGridViewRow r, string jpcd, decimal currentEaGa)
    {
        var dr = LoadDangaFor(jpcd);
        if (dr == null) return currentEaGa;
        if (r != null && r.Cells.Count > 15 && dr.BoxGa != 0)
            r.Cells[15].Value = FmtN2(dr.BoxGa);
        return dr.EaGa != 0 ? dr.EaGa : currentEaGa;
    }

    /// <summary>시장사입 품목 여부(WJ020.ORGB_020=시장사입): 입수량 1로 취급, 수량분해 생략</summary>
    private bool IsSijangSaip(string jpcd)
    {
        if (jpcd.Length == 0) return false;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            return (Dapper.SqlMapper.ExecuteScalar<string>(cn,
                "SELECT orgb_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? "").Trim() == "시장사입";
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.IsSijangSaip", ex); return false; }
    }

    // ---------------------------------------------------------------- 유틸

    private string GubunText()
    {
        return (this.cboGubun.Text ?? "").Trim();
    }

    private static bool IsZeroGubun(string g)   // 미송/샘플: 금액계산 생략, 이월×
    {
        g = (g ?? "").Trim();
        return g == "미송" || g == "샘플";
    }

    private static string GubunToDb(string ui)   // UI 한글 구분 → DB 코드(그대로 저장)
    {
        return (ui ?? "").Trim();
    }

    private static string GubunToUi(string db)   // DB 구분 → UI (그대로)
    {
        return (db ?? "").Trim();
    }

    private static string SafeDanwi(string d)
    {
        d = (d ?? "").Trim();
        if (d.Length == 0) return "EA";
        foreach (char ch in d) if ((int)ch > 127) return "EA";
        return d.Length <= 3 ? d.ToUpper() : "EA";
    }

    private static string SafeText(string s, int maxBytes)
    {
        s = s ?? "";
        int bytes = 0;
        var sb = new System.Text.StringBuilder();
        foreach (char c in s)
        {
            int b = (int)c > 127 ? 2 : 1;
            if (bytes + b > maxBytes) break;
            sb.Append(c);
            bytes += b;
        }
        return sb.ToString();
    }

    private static decimal NumOf(TextBox tb) => ParseN(tb.Text);

    private static decimal ParseN(object v)
    {
        if (v == null || v == DBNull.Value) return 0;
        decimal d;
        return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out d) ? d : 0;
    }

    private string CurAcYmd()   // 화면 표시일자 'YYYYMMDD'
    {
        string yy = this.txtYY.Text.Trim().PadLeft(4, '0');
        string mm = this.txtMM.Text.Trim().PadLeft(2, '0');
        string dd = this.txtDD.Text.Trim().PadLeft(2, '0');
        return yy + mm + dd;
    }

    /// <summary>선조회 스칼라 (오류/없음이면 0)</summary>
    private static decimal ScalarD(Microsoft.Data.SqlClient.SqlConnection cn, string sql, object prm)
    {
        try
        {
            decimal? v = Dapper.SqlMapper.ExecuteScalar<decimal?>(cn, sql, prm);
            return v ?? 0;
        }
        catch { return 0; }
    }

    /// <summary>당일 수금행 금액 (kum/cash/card/bank/halin)</summary>
    private static decimal PayVal(PayRow p, string which)
    {
        if (p == null) return 0;
        switch (which ?? "")
        {
            case "kum": return p.kum ?? 0;
            case "cash": return p.cash ?? 0;
            case "card": return p.card ?? 0;
            case "bank": return p.bank ?? 0;
            case "halin": return p.halin ?? 0;
            default: return 0;
        }
    }

    private static decimal ToDec(object v)
    {
        if (v == null || v == DBNull.Value) return 0;
        decimal d;
        return decimal.TryParse(v.ToString(), out d) ? d : 0;
    }

    private static string FmtN(decimal v)   // 예: 2600 이면 2,600
    {
        return v == 0 ? "" : v.ToString("#,##0.##");
    }

    private static string FmtN(decimal? v) => FmtN(v ?? 0);

    private static string FmtN2(decimal v)  // 단가는 소숫점 2자리
    {
        return v == 0 ? "" : v.ToString("#,##0.##");
    }

    private void NotYet(string feat, int phase)
    {
        MessageBox.Show($"{feat} 기능은 {phase}단계에서 구현 예정입니다.{Environment.NewLine}(1단계는 화면 + 조회만 제공합니다)",
            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    // ---- F/I → 버튼 ----

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch(true);   // 전표일자 검색(전표 있으면 표시)

    private void btnNew_Click(object sender, EventArgs e) => ProNew();

    private void btnSave_Click(object sender, EventArgs e) => DoSave();

    private void btnDelete_Click(object sender, EventArgs e) => DoDelete();

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // 헤더 일자만 입력(전표 미확정) → 미리보기만
        if (HeaderDateOnly) { DoPreviewStmt(); return; }
        PrintStmtBySetting();          // 인쇄설정에 따라 명세서 인쇄
    }
}

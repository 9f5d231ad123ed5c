using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    partial class frmCARCHUL01Q : global::System.Windows.Forms.Form
    {
        // ============================================================
        //  frmCARCHUL01Q — 명세서일괄발행(차량) 조회화면 (Designer 부분)
        //
        //  — 매출일자·거래처범위 선택 → 해당 전표들만 한 번에 인쇄.
        //  — 거래명세서 인쇄는 SaleStmtBatch를 그대로 씁니다.
        // ============================================================

        private const string ProgId   = "frmCARCHUL01";
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARCHUL01Q";

        private const int COL_CHK    = 0;
        private const int COL_CUST   = 1;
        private const int COL_SANGHO = 2;
        private const int COL_JUNNO  = 3;
        private const int COL_PRTCNT = 4;
        private const int COL_PRT    = 5;

        private bool _formShown;
        private string _searchYmd = "";   // 마지막 조회의 매출일
        public frmCARCHUL01Q()
        {
            InitializeComponent();
            Load += Form_Load;  Shown += Form_Shown;
            FormClosed += Form_FormClosed;  Resize += Form_Resize;
        }

        private void Form_Load(object sender, System.EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();
            InitDefaults();
        }
        private void Form_Shown(object sender, System.EventArgs e)
        {
            _formShown = true;
            txtYY.Focus(); txtYY.SelectAll();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(ProgId.ToUpperInvariant());
        }
        private void Form_Resize(object sender, System.EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ============================================================
        //  단축키 — F6 조회 / F9 인쇄 / F12 설정 / F10 엑셀 / Esc 종료
        // ============================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:  if (btnSearch.Visible)   { ProSearch();                          return true; } break;
                case Keys.F9:  if (btnPrint.Visible)    { DoPrint();                            return true; } break;
                case Keys.F10: if (btnExcel.Visible)    { DoExcel();                            return true; } break;
                case Keys.F12: if (btnSettings.Visible)
                               { SaleDocForms.ShowSetupMenu(this, "STMT");                      return true; } break;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ApplyMenuPermission()
        {
            string mk = CarFormHelper.GetUseKey(ProgId);
            if (string.IsNullOrEmpty(mk)) return;
            btnSearch  .Visible = CarFormHelper.HasBit(mk, 1);
            btnPrint   .Visible = CarFormHelper.HasBit(mk, 5);
            // 환경설정은 인쇄 권한을 따른다
            btnSettings.Visible = CarFormHelper.HasBit(mk, 5);
            btnExcel   .Visible = CarFormHelper.HasBit(mk, 6);
        }

        private static string Saup => (AppGlobals.CarSaupCD ?? "").Trim();

        // ============================================================
        //  초기화
        // ============================================================
        private void InitDefaults()
        {
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        // ============================================================
        //  매출일 선택
        // ============================================================
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var flow = new[] { txtYY, txtMM, txtDD };
            int i = System.Array.IndexOf(flow, sender);
            if (i >= 0 && i < flow.Length - 1)
            {
                flow[i + 1].Focus(); flow[i + 1].SelectAll();
                return;
            }
            txtStCust.Focus(); txtStCust.SelectAll();
        }
        private void date_Enter(object sender, System.EventArgs e)
        {
            if (sender is TextBox tb) BeginInvoke(new System.Action(() => tb.SelectAll()));
        }
        private void btnCal_Click(object sender, System.EventArgs e)
        { SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD); }

        // ============================================================
        //  매출처 범위 검색 — 기존 CarCustSearchHelper.SearchSales 사용
        // ============================================================
        private string _stName = "";
        private string _edName = "";

        private void txtStCust_TextChanged(object sender, System.EventArgs e)
        {
            if (txtStCust.Text.Trim() != _stName) txtStCode.Text = "";
        }
        private void txtEdCust_TextChanged(object sender, System.EventArgs e)
        {
            if (txtEdCust.Text.Trim() != _edName) txtEdCode.Text = "";
        }

        private void txtStCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(isStart: true,  fromEnter: true);  return; }
            if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(isStart: true,  fromEnter: false); }
        }
        private void txtEdCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(isStart: false, fromEnter: true);  return; }
            if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(isStart: false, fromEnter: false); }
        }

        private void btnPickSt_Click(object sender, System.EventArgs e) { DoCustSearch(isStart: true,  fromEnter: false); }
        private void btnPickEd_Click(object sender, System.EventArgs e) { DoCustSearch(isStart: false, fromEnter: false); }

        private void MoveNext(bool isStart)
        {
            if (isStart) { txtEdCust.Focus(); txtEdCust.SelectAll(); }
            else         { dgv.Focus(); }
        }

        private void DoCustSearch(bool isStart, bool fromEnter)
        {
            TextBox tbName = isStart ? txtStCust : txtEdCust;
            TextBox tbCode = isStart ? txtStCode : txtEdCode;
            string kw = (tbName.Text ?? "").Trim();

            if (kw.Length == 0) { if (fromEnter) MoveNext(isStart); else tbName.Focus(); return; }
            if (fromEnter && tbCode.Text.Trim().Length > 0) { MoveNext(isStart); return; }

            try
            {
                CarCustResult r = CarCustSearchHelper.SearchSales(kw, true);
                if (r == null)
                {
                    lblStatus.Text = "  일치하는 매출처가 없습니다 — " + kw;
                    tbName.Focus(); tbName.SelectAll();
                    return;
                }
                string sCd = (r.Code ?? "").Trim(), sNm = (r.Name ?? "").Trim();
                if (isStart)
                {
                    _stName = sNm; txtStCust.Text = sNm; txtStCode.Text = sCd;
                    _edName = sNm; txtEdCust.Text = sNm; txtEdCode.Text = sCd;   // 시작 입력 → 종료도 자동
                }
                else
                {
                    _edName = sNm; txtEdCust.Text = sNm; txtEdCode.Text = sCd;
                }
                MoveNext(isStart);
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmCARCHUL01Q.DoCustSearch", ex); }
        }

        // ============================================================
        //  조회
        // ============================================================
        private void ProSearch()
        {
            string ymd = SaleYmd();
            if (!IsYmd8(ymd)) { MessageBox.Show("매출일자를 확인하세요.", Text); txtYY.Focus(); return; }
            if (!CarFormHelper.CheckCarSaup(Text)) return;

            string st = SS(txtStCode.Text);
            string ed = SS(txtEdCode.Text);
            if (ed.Length == 0) ed = "ZZZZZZZZZZ";

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                _searchYmd = ymd;
                int total = 0;

                using (var cn = DbHelper.GetMainConnection())
                {
                    const string sql = @"
SELECT (CASE WHEN ISNULL(a.prtcnt_1201,0) > 0 THEN 0 ELSE 1 END) AS prtchk,
       a.custcd_1201 AS custcd,
       b.sangho_030 AS sangho,
       CAST(a.junno_1201 AS int) AS junno,
       CAST(ISNULL(a.prtcnt_1201,0) AS int) AS prtcnt,
       ISNULL(a.prt_1201,'') AS prt
FROM CAR1201 a
INNER JOIN CAR030 b ON b.saup_030 = a.saup_1201 AND b.custcd_030 = a.custcd_1201
WHERE a.saup_1201=@S AND a.ymd_1201=@Y AND a.custcd_1201 BETWEEN @ST AND @ED
  AND ISNULL(a.delchk_1201,0) <> 1
ORDER BY a.prt_1201, a.prtcnt_1201, a.custcd_1201, a.junno_1201 ASC";

                    foreach (var g in cn.Query<JunRow>(sql, new { S = Saup, Y = ymd, ST = st, ED = ed }).AsList())
                    {
                        // 오후 전표는 빨간색으로 표시
                        int ri = dgv.Rows.Add(g.prtchk == 1, SS(g.custcd), SS(g.sangho), g.junno, g.prtcnt, SS(g.prt));
                        if (SS(g.prt) == "오후")
                            dgv.Rows[ri].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
                        total++;
                    }
                }
                UpdateStatus(total);
                if (total == 0) MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("frmCARCHUL01Q.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        private void UpdateStatus(int total)
        {
            int chk = CheckedCount();
            lblStatus.Text = $"  전체 {total:#,##0}건   /   선택 {chk:#,##0}건   /   매출일 {FmtYmd(SaleYmd())}";
        }
        private int CheckedCount()
        {
            int n = 0;
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow && System.Convert.ToBoolean(r.Cells[COL_CHK].Value ?? false)) n++;
            return n;
        }

        // ============================================================
        //  체크박스
        // ============================================================
        // 체크박스를 한 번 클릭으로 토글 (편집모드 진입 필요)
        private void dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
        private void dgv_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == COL_CHK)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            UpdateStatus(dgv.Rows.Count);
        }
        private void btnCheckAll_Click(object sender, System.EventArgs e) { SetAllChecks(true); }
        private void btnCheckNone_Click(object sender, System.EventArgs e) { SetAllChecks(false); }
        private void btnInvert_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow) r.Cells[COL_CHK].Value = !System.Convert.ToBoolean(r.Cells[COL_CHK].Value ?? false);
            UpdateStatus(dgv.Rows.Count);
        }
        private void SetAllChecks(bool state)
        {
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow) r.Cells[COL_CHK].Value = state;
            UpdateStatus(dgv.Rows.Count);
        }

        // 인쇄구분(오전/오후) 기준 선택 — prt 컬럼으로 판정
        private void btnAmPrt_Click(object sender, System.EventArgs e) { SelectByTime("오전"); }
        private void btnPmPrt_Click(object sender, System.EventArgs e) { SelectByTime("오후"); }
        private void SelectByTime(string timeGb)
        {
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow)
                    r.Cells[COL_CHK].Value = string.Equals(SS(Convert.ToString(r.Cells[COL_PRT].Value)), timeGb, StringComparison.Ordinal);
            UpdateStatus(dgv.Rows.Count);
        }

        // ============================================================
        //  인쇄
        // ============================================================
        private void DoPrint()
        {
            if (dgv.Rows.Count == 0)      { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }
            if (CheckedCount() == 0)      { MessageBox.Show("출력할 전표를 선택하세요.", Text); return; }
            if (!CarFormHelper.CheckCarSaup(Text)) return;

            string ymd = _searchYmd;
            var batch  = new SaleStmtBatch();
            var targets = new List<DataGridViewRow>();                      // 인쇄된 행(발행횟수 갱신용)
            int skipped = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (row.IsNewRow) continue;
                        if (!System.Convert.ToBoolean(row.Cells[COL_CHK].Value ?? false)) continue;   // 체크 안 된 전표는 건너뜀
                        string custCd = SS(Convert.ToString(row.Cells[COL_CUST].Value));
                        int jun       = IntOf(row.Cells[COL_JUNNO].Value);
                        if (custCd.Length == 0) continue;
                        var v = LoadCarVoucher(cn, Saup, ymd, custCd, jun);
                        if (v == null) { skipped++; continue; }   // 거래명세서 '발행' 미지정 거래처이거나 명세 없는 전표
                        batch.Vouchers.Add(v);
                        targets.Add(row);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("frmCARCHUL01Q.DoPrint.load", ex);
                MessageBox.Show("인쇄 데이터 오류: " + ex.Message, Text);
                return;
            }
            finally { Cursor = Cursors.Default; }

            if (batch.Vouchers.Count == 0)
            {
                MessageBox.Show("인쇄할 거래명세서가 없습니다." + (skipped > 0 ? Environment.NewLine + "(거래명세서 '발행' 미지정 거래처 또는 명세 없는 전표 " + skipped + "건 제외)" : ""), Text);
                return;
            }

            batch.DrawForm    = !SaleDocForms.IsPrePrinted("STMT");
            batch.ContentMode = 0;
            batch.CompanyTable = "CAR000";                                   // 차량 자사 — CAR000에서만 찾음
            batch.CompanyCode  = AppGlobals.CarSaupCD;
            int updated = 0;
            bool ok;

            var doc = new PrintDocument();
            try
            {
                doc.DocumentName = "거래명세표";
                doc.DefaultPageSettings.Landscape = false;
                doc.DefaultPageSettings.Margins = new Margins(25, 25, 20, 20);
                AppGlobals.ApplyPrinter(doc, this);
                SaleDocForms.AttachOffset(doc, "STMT");

                batch.Attach(doc);
                doc.EndPrint += (s, ev) =>
                {
                    if (!doc.PrintController.IsPreview)
                        updated += WritePrintLog(ymd, batch.Vouchers, targets);
                };

                ok = SaleDocForms.Output(this, doc, "STMT", "거래명세표 인쇄 미리보기");
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("frmCARCHUL01Q.DoPrint", ex);
                MessageBox.Show("인쇄 오류: " + ex.Message, Text);
                return;
            }
            finally { doc.Dispose(); }

            UpdateStatus(dgv.Rows.Count);
            lblStatus.Text = lblStatus.Text + $"   /   명세서 {batch.Vouchers.Count:#,##0}건 {(ok ? "인쇄" : "미리보기")}   /   발행 {updated:#,##0}건" + (skipped > 0 ? $"   /   제외 {skipped:#,##0}건" : "");
        }

        // ============================================================
        //  거래명세서 1건 로드
        //  차량은 CAR000(자사 마스터)만 사용한다. 품목은 CAR120, 매출처는 CAR030에서.
        // ============================================================
        private static SaleStmtBatch.Voucher LoadCarVoucher(System.Data.IDbConnection cn, string saup, string ymd, string custcd, int junno)
        {
            // '발행' 거래처만 찍는다
            var c = cn.QueryFirstOrDefault<CustRow>(@"
SELECT TOP 1 c.sangho_030 AS Sangho, c.taxno_030 AS TaxNo, c.name_030 AS Name,
       c.addr11_030 AS Addr, c.upte_030 AS Upte, c.jong_030 AS Jong,
       c.telno1_030 AS Tel1, c.telno2_030 AS Tel2, c.sacd_030 AS Sacd, d.name_010 AS CarNm
  FROM CAR030 c LEFT JOIN CAR010 d ON d.saup_010=@S AND d.gubun_010='C' AND d.code_010 = c.car_030
 WHERE c.custcd_030=@C AND c.saup_030=@S AND LTRIM(RTRIM(c.myung_030))=N'발행'",
                new { S = saup, C = custcd });
            if (c == null) return null;
            var v = new SaleStmtBatch.Voucher { Ymd = ymd, CustCd = custcd, JunNo = junno };
            v.H.Sangho = SS(c.Sangho); v.H.TaxNo = SS(c.TaxNo); v.H.Name = SS(c.Name);
            v.H.Addr = SS(c.Addr); v.H.Upte = SS(c.Upte); v.H.Jong = SS(c.Jong); v.H.CarNm = SS(c.CarNm);
            v.H.Tel = (SS(c.Tel1) + "/" + SS(c.Tel2)).Trim('/');
            string sacd = SS(c.Sacd);
            if (sacd.Length > 0)
            {
                var sa = cn.QueryFirstOrDefault<(string, string)>(
                    "SELECT sanm_050, telno2_050 FROM WJ050 WHERE saup_050=@S AND sacd_050=@C", new { S = AppGlobals.SaupCd, C = sacd });
                v.H.Sanm = (SS(sa.Item1) + "/" + SS(sa.Item2)).Trim('/');
            }
            foreach (var r in cn.Query<LineRow>(@"
SELECT a.seq_120 AS Seq, b.jejo_020 AS Jejo, b.jpnm_020 AS Jpnm, b.unit_020 AS Unit,
       a.cnt_120 AS Cnt, a.boxqty_120 AS BoxQty, a.eaqty_120 AS EaQty, a.totqty_120 AS TotQty,
       a.sleaga_120 AS EaGa, a.amt_120 AS Amt, a.vat_120 AS Vat, a.hap_120 AS Hap, a.gubun_120 AS Gubun
  FROM CAR120 a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_120
 WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C AND a.junno_120=@J AND a.totqty_120<>0
 ORDER BY a.seq_120 ASC", new { S = saup, Y = ymd, C = custcd, J = junno }))
                v.Lines.Add(new SaleStmtBatch.Line
                {
                    Seq = r.Seq ?? 0, Jejo = SS(r.Jejo), Jpnm = SS(r.Jpnm), Unit = SS(r.Unit),
                    Cnt = r.Cnt ?? 0, BoxQty = r.BoxQty ?? 0, EaQty = r.EaQty ?? 0, TotQty = r.TotQty ?? 0,
                    EaGa = r.EaGa ?? 0, Amt = r.Amt ?? 0, Vat = r.Vat ?? 0, Hap = r.Hap ?? 0, Gubun = SS(r.Gubun),
                });
            if (v.Lines.Count == 0) return null;

            // 금액표 — 월초~전일 잔액(CAR320) + 당일 매출(CAR120)·입금(CAR140)
            string ymFrom = ymd.Substring(0, 6) + "00";
            var J = cn.QueryFirstOrDefault<JangoRow>(@"
SELECT j.jango1, s.salePrev, s.saleCur, s.vatCur,
       p.kumPrev, p.halinPrev, p.kumCur, p.cashCur, p.cardCur, p.bankCur, p.halinCur
  FROM (SELECT SUM((slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) -
                  (ibhap_320+ibbphap_320-ibcash_320-ibcard_320-ibbank_320-ibbill_320-ibhalin_320)) AS jango1
         FROM CAR320 WHERE saup_320=@S AND ymd_320>=@MS AND ymd_320<@Y AND custcd_320=@C) j
 CROSS JOIN (SELECT SUM(CASE WHEN junno_120<@J THEN hap_120 ELSE 0 END) AS salePrev,
                    SUM(CASE WHEN junno_120=@J THEN hap_120 ELSE 0 END) AS saleCur,
                    SUM(CASE WHEN junno_120=@J THEN vat_120 ELSE 0 END) AS vatCur
             FROM CAR120 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C) s
 CROSS JOIN (SELECT SUM(CASE WHEN junno_140<@J THEN kum_140   ELSE 0 END) AS kumPrev,
                    SUM(CASE WHEN junno_140<@J THEN halin_140 ELSE 0 END) AS halinPrev,
                    SUM(CASE WHEN junno_140=@J THEN kum_140   ELSE 0 END) AS kumCur,
                    SUM(CASE WHEN junno_140=@J THEN cash_140  ELSE 0 END) AS cashCur,
                    SUM(CASE WHEN junno_140=@J THEN card_140  ELSE 0 END) AS cardCur,
                    SUM(CASE WHEN junno_140=@J THEN bank_140  ELSE 0 END) AS bankCur,
                    SUM(CASE WHEN junno_140=@J THEN halin_140 ELSE 0 END) AS halinCur
             FROM CAR140 WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C) p",
                new { S = saup, MS = ymFrom, Y = ymd, C = custcd, J = junno }) ?? new JangoRow();
            v.JunAmt = (J.jango1 ?? 0) + (J.salePrev ?? 0) - (J.kumPrev ?? 0) - (J.halinPrev ?? 0);
            v.SlHap  = J.saleCur ?? 0;  v.SlVat = J.vatCur ?? 0;
            v.IbGum  = (J.cashCur ?? 0) + (J.cardCur ?? 0) + (J.bankCur ?? 0);
            v.Halin  = J.halinCur ?? 0;
            v.HunAmt = v.JunAmt + v.SlHap - (J.kumCur ?? 0) - v.Halin;
            v.BpAmt  = 0;
            v.SlHap1 = v.Lines.Where(x => x.Gubun == "매출").Sum(x => x.Hap);
            return v;
        }

        // ============================================================
        //  거래명세서 발행횟수(prtcnt_1201) 증가 + WJ777 기록
        // ============================================================
        private int WritePrintLog(string acYmd, System.Collections.Generic.List<SaleStmtBatch.Voucher> vs, System.Collections.Generic.List<DataGridViewRow> rows)
        {
            int done = 0;
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    for (int i = 0; i < vs.Count; i++)
                    {
                        // 전표별 예외 격리 — 한 전표 실패가 배치 전체를 중단하지 않도록 전표별 try.
                        string custcd = vs[i].CustCd;
                        int junno = vs[i].JunNo;
                        try
                        {
                            // '+1' 증가 — 동시 인쇄에도 유실 없이.
                            cn.Execute("UPDATE CAR1201 SET prtcnt_1201 = ISNULL(prtcnt_1201,0) + 1, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                                new { U = AppGlobals.EmpCd, S = Saup, Y = acYmd, C = custcd, J = junno });
                            decimal qty = cn.ExecuteScalar<decimal?>("SELECT ISNULL(SUM(hap_120),0) FROM CAR120 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J", new { S = Saup, Y = acYmd, C = custcd, J = junno }) ?? 0;
                            int seq = cn.ExecuteScalar<int?>("SELECT CAST(ISNULL(MAX(seq_777),0) AS int) + 1 FROM WJ777 WHERE ymd_777=@Y", new { Y = acYmd }) ?? 1;
                            cn.Execute("INSERT INTO WJ777 (ymd_777, junno_777, seq_777, custcd_777, amt_777) VALUES (@Y, @J, @SEQ, @C, @A)",
                                new { Y = acYmd, J = junno, SEQ = seq, C = custcd, A = qty });
                            done++;
                            if (i < rows.Count && rows[i].DataGridView != null)
                                rows[i].Cells[COL_PRTCNT].Value = IntOf(rows[i].Cells[COL_PRTCNT].Value) + 1;
                        }
                        catch (System.Exception exOne) { ErrorLogger.Log("frmCARCHUL01Q.WritePrintLog.write", exOne); }
                    }
                }
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmCARCHUL01Q.WritePrintLog", ex); }
            return done;
        }

        // ============================================================
        //  엑셀
        // ============================================================
        private void DoExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            GridReportHelper.ExcelExport(this, dgv, "명세서일괄발행(차량) " + FmtYmd(SaleYmd()), "", "");
        }

        // ============================================================
        //  버튼
        // ============================================================
        private void btnSearch_Click(object sender, System.EventArgs e)   { ProSearch(); }
        private void btnPrint_Click(object sender, System.EventArgs e)    { DoPrint(); }
        private void btnExcel_Click(object sender, System.EventArgs e)    { DoExcel(); }
        private void btnSettings_Click(object sender, System.EventArgs e) { SaleDocForms.ShowSetupMenu(this, "STMT"); }
        private void btnClose_Click(object sender, System.EventArgs e)    { Close(); }

        // ============================================================
        //  헬퍼
        // ============================================================
        private string SaleYmd() =>
            (txtYY.Text.Trim().PadLeft(4, '0')) + (txtMM.Text.Trim().PadLeft(2, '0')) + (txtDD.Text.Trim().PadLeft(2, '0'));

        private static string SS(string s) => (s ?? "").Trim();
        private static int IntOf(object v) { int.TryParse(SS((v ?? "").ToString()), out int n); return n; }
        private static bool IsYmd8(string s)
        { return System.DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _); }

        // 매출일(yyyyMMdd) → yy-MM-dd 표시
        private static string FmtYmd(string ymd)
        {
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        // ============================================================
        //  환경설정 저장/복원
        // ============================================================
        private void SaveSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left);   key.SetValue("FORM_TOP",    Top);
                key.SetValue("FORM_WIDTH",  Width);  key.SetValue("FORM_HEIGHT", Height);
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                SetBounds(
                    System.Convert.ToInt32(key.GetValue("FORM_LEFT",   30)),
                    System.Convert.ToInt32(key.GetValue("FORM_TOP",    30)),
                    System.Math.Max(System.Convert.ToInt32(key.GetValue("FORM_WIDTH",  1040)), MinimumSize.Width),
                    System.Math.Max(System.Convert.ToInt32(key.GetValue("FORM_HEIGHT",  720)), MinimumSize.Height));
            }
            catch { }
        }

        // ============================================================
        //  화면 구성
        // ============================================================
        private System.ComponentModel.IContainer components = null;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnCheckAll;
        private ToolStripButton btnCheckNone;
        private ToolStripButton btnInvert;
        private ToolStripButton btnAmPrt;
        private ToolStripButton btnPmPrt;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnSettings;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private Button btnCal;
        private TextBox txtStCode;
        private TextBox txtStCust;
        private Button btnPickSt;
        private TextBox txtEdCode;
        private TextBox txtEdCust;
        private Button btnPickEd;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void InitializeComponent()
        {
            tsMain       = new ToolStrip();
            btnSearch    = new ToolStripButton();
            btnCheckAll  = new ToolStripButton();
            btnCheckNone = new ToolStripButton();
            btnInvert    = new ToolStripButton();
            btnAmPrt     = new ToolStripButton();
            btnPmPrt     = new ToolStripButton();
            btnPrint     = new ToolStripButton();
            btnExcel     = new ToolStripButton();
            btnSettings  = new ToolStripButton();
            btnClose     = new ToolStripButton();
            pnlSearch    = new Panel();
            txtYY        = new TextBox();
            txtMM        = new TextBox();
            txtDD        = new TextBox();
            btnCal       = new Button();
            txtStCode    = new TextBox();
            txtStCust    = new TextBox();
            btnPickSt    = new Button();
            txtEdCode    = new TextBox();
            txtEdCust    = new TextBox();
            btnPickEd    = new Button();
            dgv          = new DataGridView();
            stBar        = new StatusStrip();
            lblStatus    = new ToolStripStatusLabel();

            btnSearch.Click    += btnSearch_Click;
            btnCheckAll.Click  += btnCheckAll_Click;
            btnCheckNone.Click += btnCheckNone_Click;
            btnInvert.Click    += btnInvert_Click;
            btnAmPrt.Click     += btnAmPrt_Click;
            btnPmPrt.Click     += btnPmPrt_Click;
            btnPrint.Click     += btnPrint_Click;
            btnExcel.Click     += btnExcel_Click;
            btnSettings.Click  += btnSettings_Click;
            btnClose.Click     += btnClose_Click;
            foreach (TextBox t in new[] { txtYY, txtMM, txtDD })
            {
                t.KeyDown += date_KeyDown;
                t.Enter   += date_Enter;
            }
            btnCal.Click          += btnCal_Click;
            txtStCust.TextChanged += txtStCust_TextChanged;
            txtStCust.KeyDown     += txtStCust_KeyDown;
            btnPickSt.Click       += btnPickSt_Click;
            txtEdCust.TextChanged += txtEdCust_TextChanged;
            txtEdCust.KeyDown     += txtEdCust_KeyDown;
            btnPickEd.Click       += btnPickEd_Click;
            dgv.CellContentClick              += dgv_CellContentClick;
            dgv.CurrentCellDirtyStateChanged  += dgv_CurrentCellDirtyStateChanged;
            dgv.CellValueChanged              += dgv_CellValueChanged;

            SuspendLayout();
            Text          = "명세서일괄발행(차량)";
            Tag           = "FRMCARCHUL01";
            BackColor     = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize   = new Size(980, 560);
            KeyPreview    = true;
            Size          = new Size(1100, 680);

            // 툴바
            tsMain.BackColor        = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle        = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer         = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)",  Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnCheckAll,  "전체선택",   Ic("A"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnCheckNone, "전체취소",   Ic("N"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnInvert,    "선택반전",   Ic("R"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnAmPrt,     "오전선택",   Ic("M"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnPmPrt,     "오후선택",   Ic("E"), Color.FromArgb(120, 60, 60));
            SetTsBtn(btnPrint,     "인쇄(F9)",  Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,     "엑셀",      Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings,  "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,     "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnCheckAll, btnCheckNone, btnInvert, btnAmPrt, btnPmPrt, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnSettings, btnClose,
            });

            // 검색 패널
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
            AddHdr(pnlSearch, "매출일", 2, 1, 150);
            StyleNum(txtYY,  2, 23, 48);
            StyleNum(txtMM, 50, 23, 34);
            StyleNum(txtDD, 84, 23, 34);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 120, 23);
            AddHdr(pnlSearch, "매출처", 152, 1, 516);
            StyleName(txtStCust, 152, 23, 150);
            StyleCode(txtStCode, 302, 23, 70);
            txtStCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickSt, 372, 23);
            pnlSearch.Controls.Add(new Label
            {
                Text = "~", Location = new Point(402, 23), Size = new Size(16, 24),
                TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont,
            });
            StyleName(txtEdCust, 418, 23, 150);
            StyleCode(txtEdCode, 568, 23, 70);
            txtEdCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickEd, 638, 23);
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal, txtStCust, txtStCode, btnPickSt, txtEdCust, txtEdCode, btnPickEd });

            // 그리드
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            var colChk = new DataGridViewCheckBoxColumn
            {
                HeaderText = "출력", Width = 50, Name = "colChk", SortMode = DataGridViewColumnSortMode.NotSortable,
            };
            colChk.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.Columns.Add(colChk);
            dgv.Columns.Add(NewCol("코드",     110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",     280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표",      60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("발행횟수",   90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분",      80, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            dgv.ReadOnly = false;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = col.Index != COL_CHK;
            }

            // 상태바
            stBar.BackColor     = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip    = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.AttachYY(new TextBox[] { txtYY });
            DateInputFormatter.AttachMM(new TextBox[] { txtMM });
            DateInputFormatter.AttachDD(new TextBox[] { txtDD });

            ResumeLayout(false);
            PerformLayout();
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Left;
        }

        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.FromArgb(235, 235, 235);
            tb.TextAlign   = HorizontalAlignment.Left;
            tb.ReadOnly    = true;
            tb.TabStop     = false;
        }

        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
        }

        private static void StyleCalBtn(Button b, int x, int y) { StyleIconBtn(b, x, y, "📅"); }
        private static void StylePickBtn(Button b, int x, int y) { StyleIconBtn(b, x, y, "🔍"); }
        private static void StyleIconBtn(Button b, int x, int y, string glyph)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text      = glyph;
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor           = Color.White;
            g.BorderStyle               = BorderStyle.None;
            g.RowHeadersVisible         = false;
            g.AllowUserToAddRows        = false;
            g.AllowUserToDeleteRows     = false;
            g.SelectionMode             = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect               = false;
            g.Font                      = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor                 = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode       = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight       = 28;
            g.RowTemplate.Height        = rowH;
            DataGridViewCellStyle hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment cellAlign = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _                             => DataGridViewContentAlignment.MiddleLeft,
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = cellAlign, ForeColor = Color.Black },
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text      = txt;
            b.AutoSize  = false;
            b.Size      = new Size(96, 32);
            b.Image     = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font      = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding   = new Padding(4, 0, 6, 0);
        }

        // 툴바용 20x20 글자 아이콘
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
            }
            return bmp;
        }

        // ============================================================
        //  폰트
        // ============================================================
        private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont  = new("굴림", 10f, FontStyle.Bold);

        // DB 매핑
        private class JunRow { public int prtchk { get; set; } public string custcd { get; set; } public string sangho { get; set; } public int junno { get; set; } public int prtcnt { get; set; } public string prt { get; set; } }
        // 거래처·품목·금액표 조회 행
        private sealed class CustRow { public string Sangho { get; set; } public string TaxNo { get; set; } public string Name { get; set; } public string Addr { get; set; } public string Upte { get; set; } public string Jong { get; set; } public string Tel1 { get; set; } public string Tel2 { get; set; } public string Sacd { get; set; } public string CarNm { get; set; } }
        private sealed class LineRow { public int? Seq { get; set; } public string Jejo { get; set; } public string Jpnm { get; set; } public string Unit { get; set; } public decimal? Cnt { get; set; } public decimal? BoxQty { get; set; } public decimal? EaQty { get; set; } public decimal? TotQty { get; set; } public decimal? EaGa { get; set; } public decimal? Amt { get; set; } public decimal? Vat { get; set; } public decimal? Hap { get; set; } public string Gubun { get; set; } }
        private sealed class JangoRow { public decimal? jango1 { get; set; } public decimal? salePrev { get; set; } public decimal? saleCur { get; set; } public decimal? vatCur { get; set; } public decimal? kumPrev { get; set; } public decimal? halinPrev { get; set; } public decimal? kumCur { get; set; } public decimal? cashCur { get; set; } public decimal? cardCur { get; set; } public decimal? bankCur { get; set; } public decimal? halinCur { get; set; } }

        // ============================================================
        //  다크 렌더러
        // ============================================================
        private class DarkRenderer : ToolStripProfessionalRenderer
        { public DarkRenderer() : base(new DarkColors()) {} }
        private class DarkColors : ProfessionalColorTable
        {
            private readonly System.Drawing.Color BarBg = System.Drawing.Color.FromArgb(0x33, 0x44, 0x64);
            public override System.Drawing.Color ToolStripGradientBegin => BarBg;
            public override System.Drawing.Color ToolStripGradientMiddle => BarBg;
            public override System.Drawing.Color ToolStripGradientEnd => BarBg;
            public override System.Drawing.Color ToolStripBorder => BarBg;
        }
    }
}

/*
 * Loads an existing sales slip into the form and resets the form for a new entry. Picking a deal
 * fills the customer, then `LoadCustExtra` reads the customer's extra fields from WJ030,
 * `LoadJunList` rebuilds the slip-number combo from WJ120, and `ProSearch` loads the slip's
 * header, memo, lines, totals and balances. `_suppressJun` stops programmatic combo changes from
 * starting a search, `_lastSearchKey` skips reloading the same date/customer/slip, and
 * `_gridSyncing` blocks grid sync while `ClearForNewEntry` empties everything. The Enter-key
 * handlers move focus along the entry order, and `ProSearchOrderCar` fills the grid from CAR115
 * order lines instead of saved slip lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen;

public partial class frmDN1200 : Form
{
    /// <summary>
    /// Order matters here: the customer code must be in txtCustCd before `LoadJunList` runs,
    /// because it builds the number list from that text, and the picked number is only written
    /// after the list exists.
    /// </summary>
    private void ApplyPickedDeal(DealSearchResult r)
    {
        // On date-only header screens a picked deal is ignored entirely, with no status message.
        if (HeaderDateOnly) return;
        if (FixJunNo1 && r.JunNo != 1)
        { lblStatus.Text = "  이 화면은 전표 1번만 다룹니다."; return; }

        // `ScopeOk` can reject the customer, and then nothing on the form changes.
        if (!ScopeOk(r.CustCd, true, true)) return;

        txtCustNm.Text = r.CustNm;
        txtCustCd.Text = r.CustCd;

        LoadCustExtra(r.CustCd);

        LoadJunList();
        // `LoadJunList` already switched `_suppressJun` off in its finally block, so it is raised
        // again here. Otherwise writing the picked number would fire SelectedIndexChanged and
        // start an unforced search before the forced one below.
        _suppressJun = true;
        cboJunNo.Text = r.JunNo.ToString();
        _suppressJun = false;

        // The search is forced so the slip reloads even when its date/customer/slip key equals
        // `_lastSearchKey`.
        ProSearch(true);

        cboJunNo.Focus();
    }

    /// <summary>창에서 선택한 거래처의 부가 항목(부서/사원/차/한도/전화/단가구분/관리구분/VAT/단위)을 바른다.</summary>
    private void ApplyCustExtra(CustSearchResult r)
    {
        // Fills the same fields, in the same order, as `LoadCustExtra`, but from a search-window
        // result instead of a database row. Any failure is only logged, and fields set before the
        // failure keep their new values.
        try
        {
            SelectByCode(cboBuseCd, _buseMap, r.BuseCd);
            SelectByCode(cboSaCd,   _saMap,   r.SaCd);
            SelectByCode(cboCarCd,  _carMap,  r.CarCd);
            txtHanKum.Text  = FmtN(r.HanKum);
            txtTelNo1.Text  = r.TelNo1 ?? "";
            txtTelNo2.Text  = r.TelNo2 ?? "";
            txtFaxNo.Text   = r.FaxNo  ?? "";
            cboDanGb.Text   = (r.SlGb ?? "").Trim();
            ApplyFixSaleGb();
            lblCustMg.Text  = NormCustMg(r.CustMg);
            // VAT and unit are stored trimmed, with null stored as empty, before
            // `UpdateCustVatLabel` reads them.
            _custVat    = (r.CtVat    ?? "").Trim();
            _custDanwi  = (r.CtDanwi  ?? "").Trim();
            UpdateCustVatLabel();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1200.ApplyCustExtra", ex);
        }
    }

    /// <summary>거래처코드로 WJ030 을 조회해 부가 항목(부서/사원/차/한도/전화/단가구분/관리구분/VAT/단위)을 바른다.</summary>
    private void LoadCustExtra(string custCd)
    {
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // The saup condition is added only when `IsCar` is true; otherwise the customer code
            // alone selects the WJ030 row.
            var r = conn.QueryFirstOrDefault<CustExtraRow>(
                "SELECT buse_030, sacd_030, car_030, hankum_030, telno1_030, telno2_030, faxno_030,        slgb_030, custmg_030, vat_030, danwi_030   " +
                "FROM " + Tb("WJ030") + " WHERE " + (IsCar ? "saup_030=@S AND " : "") + "custcd_030=@C",
                new { S = SaupOf("WJ030"), C = custCd });
            // When no WJ030 row exists, every field keeps whatever value it already had, including
            // values from a previous customer.
            if (r != null)
            {
                SelectByCode(cboBuseCd, _buseMap, r.buse_030);
                SelectByCode(cboSaCd,   _saMap,   r.sacd_030);
                SelectByCode(cboCarCd,  _carMap,  r.car_030);
                txtHanKum.Text  = FmtN(r.hankum_030);
                txtTelNo1.Text  = r.telno1_030 ?? "";
                txtTelNo2.Text  = r.telno2_030 ?? "";
                txtFaxNo.Text   = r.faxno_030 ?? "";
                cboDanGb.Text   = (r.slgb_030 ?? "").Trim();
                ApplyFixSaleGb();
                lblCustMg.Text  = NormCustMg(r.custmg_030);
                _custVat    = (r.vat_030    ?? "").Trim();
                _custDanwi  = (r.danwi_030  ?? "").Trim();
                UpdateCustVatLabel();
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadCustExtra", ex); }
    }

    /// <summary>전표번호 콤보 채우기 — 해당 일자·거래처의 저장 번호 목록을 넣고, 값은 다음번호(최초면 1).</summary>
    private void LoadJunList()
    {
        string ymd  = CurAcYmd();
        string cust = txtCustCd.Text.Trim();
        // The flag stays raised for the whole load, including the early returns, because the
        // finally block lowers it.
        _suppressJun = true;     // 로드 중 자동 조회 차단
        try
        {
            cboJunNo.Items.Clear();
            // With no customer code, the list is left empty and no query runs.
            if (cust.Length == 0) return;

            // 다른 지사 거래처면 전표 목록도 만들지 않는다.
            if (!ScopeOk(cust, false, false)) return;

            using var conn = DbHelper.GetMainConnection();
            // GROUP BY gives one entry per saved slip number for this saup, date and customer, in
            // ascending order.
            var added = conn.Query<int>(
                "SELECT CAST(junno_120 AS int) FROM " + Tb("WJ120") + " WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C GROUP BY junno_120 ORDER BY junno_120",
                new { S = SaupOf("WJ120"), Y = ymd, C = cust }).AsList();
            if (added.Count > 0)
            {
                var items = new object[added.Count];
                for (int i = 0; i < added.Count; i++) items[i] = added[i].ToString();
                cboJunNo.BeginUpdate();                 // 다건 Add 를 한 번에
                try { cboJunNo.Items.AddRange(items); }
                finally { cboJunNo.EndUpdate(); }
            }
            // The combo text becomes the next number after the last saved one. For example, saved
            // slips 1, 2 and 4 give "5", and no saved slips give "1".
            int last = added.Count > 0 ? added[added.Count - 1] : 0;
            cboJunNo.Text = (last + 1).ToString();
            // This overrides the next-number value, so these screens always start on slip 1.
            if (HeaderDateOnly || FixJunNo1) cboJunNo.Text = "1";       // 전표 1번만 — 고정
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadJunList", ex); }
        finally { _suppressJun = false; }
    }

    private void cboJunNo_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Runs only after the form is shown, and only for user-driven changes, since programmatic
        // loads raise `_suppressJun`.
        if (_formShown && !_suppressJun) ProSearch();       // 방향키(드롭박스 열림 중)로 바꾼 전표를 화면에 반영
    }

    private void cboJunNo_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;    // 드롭다운이 열려 있어도 Enter = 전표 선택 → 조회
        // Consuming the key keeps the combo from handling Enter itself.
        e.Handled = true;
        e.SuppressKeyPress = true;
        if (cboJunNo.DroppedDown) cboJunNo.DroppedDown = false;     // 목록 닫기 — 값은 그대로 유지
        // Without a customer there is nothing to look up, so focus returns to the customer name
        // box.
        if (txtCustCd.Text.Trim().Length == 0)
        { lblStatus.Text = "  거래처를 먼저 선택하세요"; txtCustNm.Focus(); return; }
        // The search is not forced. If the key equals `_lastSearchKey`, `ProSearch` only clears
        // the item entry boxes.
        ProSearch();
        txtJpNm.Focus();
    }

    public void ApplyFont()
    {
        FixStockBoxes();
    }

    /// <summary>잔고 박스 — 높이 48·흰 배경·가운데 정렬 복원 후 현재 값을 다시 표시.</summary>
    private void FixStockBoxes()
    {
        // A null label is skipped, and each label has its own try block, so a failure on one still
        // lets the other be fixed.
        foreach (var lbl in new[] { _lblHunBox, _lblHunEa })
        {
            if (lbl == null) continue;
            try
            {
                if (lbl.Height != 48) lbl.Height = 48;
                lbl.BackColor = Color.White;
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                // Passing the label's own text back through `ShowStock` reformats the value
                // already shown.
                ShowStock(lbl, lbl.Text);              // 현재 값을 형식에 맞게 다시 표시
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.FixStockBoxes", ex); }
        }
    }

    // 달력 버튼 폭 고정 — 버튼 오른쪽 끝을 160 에 맞춘다.
    private void FixCalWidth()
    {
        // `_calFixing` stops a nested call from running while this call is changing the width.
        if (_btnCal == null || _calFixing) return;
        try
        {
            _calFixing = true;
            // For example, Left 100 gives width 60. Left 150 gives 10, which is below the 20
            // minimum, so the width is left unchanged.
            int w = 160 - _btnCal.Left;
            if (w >= 20 && _btnCal.Width != w) _btnCal.Width = w;
        }
        finally { _calFixing = false; }
    }

    // 메모1콤보 — Enter 1번으로 확정 후 거래처명 칸으로. 드롭다운이 열려 있으면 닫는다.
    private void cboMemo1_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = true;
        e.SuppressKeyPress = true;
        // The sender check makes only cboMemo1's own drop-down close.
        if (sender == cboMemo1 && cboMemo1.DroppedDown) cboMemo1.DroppedDown = false;  // 목록 닫기 — 값은 그대로 유지
        txtCustNm.Focus();
        txtCustNm.SelectAll();
    }

    // 전표번호 콤보 — KeyDown 으로는 Enter 를 못 먹으니 PreviewKeyDown 에서 입력키를 선언한다.
    private void cboJunNo_PreviewKeyDown(object? sender, PreviewKeyDownEventArgs e)
    {
        // Declaring Enter an input key lets `cboJunNo_KeyDown` receive it.
        if (e.KeyCode == Keys.Enter) e.IsInputKey = true;
    }

    private void cboGubun_KeyDown(object? sender, KeyEventArgs e)
    {
        // 구분 다음 칸 = 입력 가능한 첫 수량 칸(박스수량/낱개수량/총수량)
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Boxes are tried in the order box, each, total. If none is visible, enabled and editable,
        // focus stays on cboGubun.
        foreach (var t in new[] { txtBoxQty, txtEaQty, txtTotQty })
        {
            if (t.Visible && t.Enabled && !t.ReadOnly) { t.Focus(); t.SelectAll(); break; }
        }
    }

    /// <summary>
    /// 매출일(년/월/일) Enter 이동 — txtYY→txtMM→txtDD, 일자 마지막 칸에서는 화면을 비우고 거래처명(고정 거래처면 품명) 칸으로.
    /// </summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        // `_armClearOnCust` is cleared first so entering the customer name box does not clear the
        // form a second time. The focus move goes through `BeginInvoke` so it runs after the
        // `ScopeLoadFixedCust` call that `ClearForNewEntry` already queued.
        if (sender == txtDD)
        { _armClearOnCust = false; ClearForNewEntry(); if (HeaderDateOnly || Scope.HasFixCust) BeginInvoke(new Action(() => { txtJpNm.Focus(); txtJpNm.SelectAll(); })); else txtCustNm.Focus(); }
    }

    // 거래처명 칸 진입 시 예약된 비우기 수행
    private void txtCustNm_Enter(object? sender, EventArgs e)
    {
        // This is a one-shot: the flag is lowered before clearing, so later entries into the box
        // do nothing.
        if (_armClearOnCust) { _armClearOnCust = false; ClearForNewEntry(); }
    }

    private void ClearForNewEntry()
    {
        // The finally block lowers the flag again even if clearing throws.
        _gridSyncing = true;       // 비우는 동안 그리드 동기화 차단
        try
        {
            txtCustNm.Text = ""; txtCustCd.Text = "";
            lblCustMg.Text = "";
            _custVat = ""; _custDanwi = "";
            UpdateCustVatLabel();
            Notice1Ctl.Text = ""; Notice2Ctl.Text = "";
            // The notice boxes are emptied first, so the defaults (when the setting is on) fill
            // every notice box.
            if (NoticeDefaultOnClear) LoadNotice(fillOnlyEmpty: false);    // 안내문 기본값 표시(설정 시)
            txtTelNo1.Text = ""; txtTelNo2.Text = ""; txtFaxNo.Text = ""; txtHanKum.Text = "";
            foreach (var t in new[] { txtBill, txtJunJango, txtIbAmt, txtIbVat, txtIbHap, txtCash, txtBank, txtCard, txtHal, txtHunJango })
                t.Text = "";
            _suppressJun = true;                    // 비우는 동안 자동 조회 차단
            // `_suppressJun` covers only the combo reset, so clearing its items and text cannot
            // trigger a search.
            cboJunNo.Items.Clear(); cboJunNo.Text = ""; _suppressJun = false; cboChasu.Text = "";                              // 전표번호 콤보·차수도 같이 비움
            cboDanGb.Text = "";                                    // 단가구분 — 다음 거래처 LoadCustExtra 가 다시 채움
            foreach (var c in new[] { cboCenterCd, cboSaCd, cboBuseCd, cboCarCd })
                c.SelectedIndex = c.Items.Count > 0 ? 0 : -1;      // 첫 항목으로
            dgv.Rows.Clear();

            foreach (var t in new[] { txtJpNm, txtJpCd, txtBar, txtUnit, txtDanwi, txtLot, txtCnt,
                                      txtBoxQty, txtEaQty, txtTotQty, txtIbGa, txtSlGa, txtEaGa, txtAmt, txtVat,
                                      txtHap, txtMemo, txtHunBox, txtHunEa, txtVatGb })
                t.Text = "";
            if (cboGubun.Items.Count > 0) cboGubun.SelectedIndex = 0;
            _curOrGb = "";
            _curEaGa = 0;
            // Resetting the cache key makes the next search run even for the same date, customer
            // and slip.
            lblSysIns.Text = ""; lblSysUpd.Text = ""; _lastSearchKey = "";
            lblStatus.Text = "  신규 입력 — 거래처를 선택하세요";
            _junLocked = false;

            // 고정 거래처면 비운 뒤 다시 채운다.
            if (Scope.HasFixCust && !_scopeReloading)
            {
                txtCustNm.Text = Scope.FixCustNm ?? "";
                // An invalid scope keeps the fixed name but leaves the code empty, so searches
                // keyed on the code stop early.
                txtCustCd.Text = Scope.Invalid ? "" : Scope.FixCustCd;
                _fixYmd = CurAcYmd();
                // Deferred so the fixed customer loads after this clearing, and its `_gridSyncing`
                // guard, has finished.
                BeginInvoke(new Action(ScopeLoadFixedCust));
            }
        }
        finally { _gridSyncing = false; }
    }

    // ══════════════ 기존 전표 조회 → 명세 표시 ══════════════
    // 매출일(txtYY/MM/DD)·거래처(txtCustCd)·전표번호(cboJunNo) → WJ120(명세)+WJ1201(메모)+WJ020(품목명) → dgv + 각종 잔고.
    // _lastSearchKey = (매출일+거래처+전표) 키 — 같은 키면 force 가 아닌 한 다시 조회하지 않는다.
    private void ProSearch(bool force = false)
    {
        string ymd  = CurAcYmd();
        string cust = txtCustCd.Text.Trim();
        // `Conversion.Val` reads the leading number from the text and ignores the rest. "3" and
        // "3a" both give 3, and empty text gives 0.
        int    junNo= (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        string saup = SaupOf("WJ120");
        if (cust.Length == 0) return;

        // 다른 지사 거래처면 명세를 비우고 중단.
        if (!ScopeOk(cust, true, false))
        { dgv.Rows.Clear(); _lastSearchKey = ""; _junLocked = false; return; }

        // The key joins date, customer and slip number with "|", so any change in one part forces
        // a fresh query.
        string key = ymd + "|" + cust + "|" + junNo;
        if (!force && key == _lastSearchKey) { ClearItemEntry(); return; }

        // The date is checked only after the cache test, so a repeated key with a bad date returns
        // without a message.
        if (!DateTime.TryParseExact(ymd, "yyyyMMdd", CultureInfo.InvariantCulture,
                                    DateTimeStyles.None, out _))
        { lblStatus.Text = "  매출일을 확인하세요 (YYYY/MM/DD)"; return; }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // Each stage time is the elapsed time minus all earlier stages, so every value
            // measures only its own stage.
            long tConn = 0, tHdr = 0, tNote = 0, tLines = 0, tGrid = 0;

            using var conn = DbHelper.GetMainConnection();
            tConn = sw.ElapsedMilliseconds;

            // 전표 헤더 — 사원/센터/부서/차수(해당 전표에 저장된 값을 그대로 적재)
            var hdr = conn.QueryFirstOrDefault<HdrRow>(
                "SELECT TOP 1 sacd_120 AS sacd, center_120 AS center, buse_120 AS buse, chasu_120 AS chasu   " +
                "FROM " + Tb("WJ120") + " WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { S = saup, Y = ymd, C = cust, J = junNo });
            // When the slip has no header row, the employee, center and department combos keep
            // their current selection; only the round is cleared.
            if (hdr != null)
            {
                SelectByCode(cboSaCd, _saMap, hdr.sacd);
                SelectByCode(cboCenterCd, _centerMap, hdr.center);
                SelectByCode(cboBuseCd,   _buseMap,   hdr.buse);
                cboChasu.Text = hdr.chasu?.ToString() ?? "";   // 0이어도 표시
            }
            else cboChasu.Text = "";
            if (HeaderDateOnly) ApplyFixCenterBuse();
            tHdr = sw.ElapsedMilliseconds - tConn;
            // The employee-name lookup uses `AppGlobals.SaupCd` (@BS) when `IsCar` is true, and
            // the table's saup (@S) otherwise.
            string empTbl = IsCar ? "@BS" : "@S";          // 사원명 조회 사업장 — 주문 화면은 @BS
            var memo = conn.QueryFirstOrDefault<MemoRow>(  // 전표별 안내문/메모 — delchk=0 만
                "SELECT memo_1201 AS memo, " + Memo1Col + " AS memo1, sys_insert, dbo.fnGetSearch(" + empTbl + ",'사원명',sys_user) AS sanm,        sys_update, dbo.fnGetSearch(" + empTbl + ",'사원명',sys_delete) AS lstsanm   " +
                "FROM " + Tb("WJ1201") + " WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J AND delchk_1201=0",
                new { S = saup, BS = AppGlobals.SaupCd, Y = ymd, C = cust, J = junNo });
            if (memo != null)
            {
                Notice1Ctl.Text = (memo.memo  ?? "").Trim();
                Notice2Ctl.Text = (memo.memo1 ?? "").Trim();
                // Only the empty box is refilled, so a stored memo is never overwritten by a
                // default.
                if (Notice1Ctl.Text.Length == 0 || Notice2Ctl.Text.Length == 0) LoadNotice(fillOnlyEmpty: true);  // 표시칸이 비면 안내문 기본값으로 채움
                lblSysIns.Text = "최초입력 [" + (memo.sys_insert ?? "").Trim() + " " + (memo.sanm ?? "").Trim() + "]";
                lblSysUpd.Text = "최종입력 [" + (memo.sys_update ?? "").Trim() + " " + (memo.lstsanm ?? "").Trim() + "]";
            }
            else
            {
                LoadNotice(fillOnlyEmpty: false);                             // 전표별 안내문이 없으면 기본값 표시(설정 시)
                // A slip with no memo row shows the current user as the first entry and leaves the
                // last-entry label blank.
                lblSysIns.Text = "최초입력 [" + AppGlobals.SaCD + " " + AppGlobals.SaNm + "]";
                lblSysUpd.Text = "최종입력 [ ]";
            }
            tNote = sw.ElapsedMilliseconds - tConn - tHdr;

            // 명세 라인
            var lines = conn.Query<LineRow>(
                "SELECT t.jpcd_120 AS jpcd, j.eabarcode_020 AS barcode, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi,        t.gubun_120 AS gubun, t.cnt_120 AS cnt, t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.totqty_120 AS totqty,        t.slboxga_120 AS slboxga, t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, t.vatgb_120 AS vatgb, t.memo_120 AS memo   " +
                "FROM " + Tb("WJ120") + " t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120  " +                   // 품명·바코드·규격·단위는 품목마스터에서
                "WHERE t.saup_120=@S AND t.ymd_120=@Y AND t.custcd_120=@C AND t.junno_120=@J  " +
                "ORDER BY t.seq_120 ASC",
                new { S = saup, Y = ymd, C = cust, J = junNo }).AsList();
            tLines = sw.ElapsedMilliseconds - tConn - tHdr - tNote;

            decimal sAmt = 0, sVat = 0, sHap = 0;
            var rows = new List<DataGridViewRow>(lines.Count);
            foreach (var ln in lines)
            {
                // Null amounts count as zero in the totals.
                decimal a = ln.amt  ?? 0, v = ln.vat  ?? 0, h = ln.hap  ?? 0;
                // Rows are built from the template with their own cells so they can be added in
                // one `AddRange` call. Values follow the grid's column order, with the box price
                // last.
                var row = (DataGridViewRow)dgv.RowTemplate.Clone();   // 행 템플릿 복제
                row.CreateCells(dgv);
                row.SetValues(new object?[]
                {
                    (ln.jpcd ?? "").Trim(), (ln.jpnm ?? "").Trim(), (ln.unit ?? "").Trim(), (ln.danwi ?? "").Trim(),
                    GubunToUi(ln.gubun), FmtN(ln.cnt), FmtN(ln.boxqty), FmtN(ln.eaqty), FmtN(ln.totqty),
                    FmtN2(ln.sleaga ?? 0), WonInput.Fmt(a), WonInput.Fmt(v), WonInput.Fmt(h),
                    (ln.vatgb ?? "").Trim(), (ln.memo ?? "").Trim(), FmtN2(ln.slboxga ?? 0)
                });
                rows.Add(row);
                sAmt += a; sVat += v; sHap += h;     // 합계 누적
            }
            if (rows.Count > 0) dgv.Rows.AddRange(rows.ToArray());
            txtIbAmt.Text = WonInput.Fmt(sAmt);
            txtIbVat.Text = WonInput.Fmt(sVat);
            txtIbHap.Text = WonInput.Fmt(sHap);
            tGrid = sw.ElapsedMilliseconds - tConn - tHdr - tNote - tLines;

            // 거래처 잔고·입금 표시
            LoadJangoAndPay(conn, ymd, cust, junNo);

            long tJango = sw.ElapsedMilliseconds - tConn - tHdr - tNote - tLines - tGrid;

            ClearItemEntry();
            // The cache key is stored only after a successful load, so a failed search runs again
            // when retried with the same key.
            _lastSearchKey = key;
            lblStatus.Text = $"  조회 완료 — 명세 {lines.Count:#,##0}건  /  {ymd.Substring(0,4)}-{ymd.Substring(4,2)}-{ymd.Substring(6,2)}  전표 {junNo}";
            UpdateJunLock(ymd, cust, junNo);
            // Only searches taking 200 ms or more are logged, with the time spent in each stage.
            if (sw.ElapsedMilliseconds >= 200)
                ErrorLogger.LogInfo("frmDN1200.전표조회",
                    $"총 {sw.ElapsedMilliseconds}ms (연결 {tConn} / 헤더 {tHdr} / 안내문 {tNote} / 명세 {tLines}[{lines.Count}건] / 그리드 {tGrid} / 잔고 {tJango})");
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1200.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Layout is resumed in finally so the grid is never left suspended after an error.
            dgv.ResumeLayout();          // 명세를 모두 넣은 뒤 한 번에 레이아웃
            Cursor = Cursors.Default;
        }
    }

    /// <summary>주문 전표 선택 시 중상주문(CAR115) 명세를 dgv 에 그대로 적재.</summary>
    private void ProSearchOrderCar(DealSearchResult r)
    {
        string ymd  = CurAcYmd();
        string cust = r.CustCd;
        // The deal's `Seq` is used as the order round (chasu) for the CAR115 query and as the slip
        // number for balances.
        int    junNo= r.Seq;
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            using var conn = DbHelper.GetMainConnection();
            // The total quantity is computed as boxes × per-box count + each. For example, 2 boxes
            // of 12 plus 5 each gives 29. Lines with both quantities zero, and items whose
            // stop_020 is '중단', are excluded.
            var lines = conn.Query<OrderCarRow>(
                "SELECT t.jpcd_115 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi,       j.cnt_020 AS cnt, t.orbox_115 AS boxqty, t.orea_115 AS eaqty,       (t.orbox_115 * j.cnt_020 + t.orea_115) AS totqty,       t.eaga_115 AS eaga, t.amt_115 AS amt, t.vat_115 AS vat, t.hap_115 AS hap,       j.vat_020 AS vatgb  " +
                "FROM CAR115 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_115 WHERE t.saup_115=@S AND t.ymd_115 = @Y AND t.custcd_115 = @C AND t.chasu_115 = @N   " +
                "AND (t.orea_115 <> 0 OR t.orbox_115 <> 0)   " +
                "AND j.stop_020 <> '중단' ORDER BY t.seq_115 ASC",
                new { S = SaupOf("CAR115"), Y = ymd, C = cust, N = junNo }).AsList();

            decimal sAmt = 0, sVat = 0, sHap = 0;
            foreach (var t in lines)
            {
                decimal a = t.amt ?? 0, v = t.vat ?? 0, h = t.hap ?? 0;
                // Every line is shown with the fixed type "매출", an empty memo, and no box-price
                // value.
                dgv.Rows.Add(new object?[]
                {
                    (t.jpcd ?? "").Trim(), (t.jpnm ?? "").Trim(), (t.unit ?? "").Trim(), (t.danwi ?? "").Trim(),
                    "매출", FmtN(t.cnt), FmtN(t.boxqty), FmtN(t.eaqty), FmtN(t.totqty), FmtN2(t.eaga ?? 0),
                    WonInput.Fmt(a), WonInput.Fmt(v), WonInput.Fmt(h), (t.vatgb ?? "").Trim(), ""
                });
                sAmt += a; sVat += v; sHap += h;
            }
            txtIbAmt.Text = WonInput.Fmt(sAmt);
            txtIbVat.Text = WonInput.Fmt(sVat);
            txtIbHap.Text = WonInput.Fmt(sHap);

            // A non-zero round already in cboChasu turns every loaded line red; otherwise the
            // lines are black.
            int curChasu = (int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim()));
            bool chasuPresent = curChasu != 0;      // 차수가 이미 있으면 true
            foreach (DataGridViewRow row in dgv.Rows)
                if (!row.IsNewRow) row.DefaultCellStyle.ForeColor = chasuPresent ? Color.Red : Color.Black;  // 이미 저장된 차수면 적색

            LoadJangoAndPay(conn, ymd, cust, junNo);

            // Unlike `ProSearch`, this load does not run `ScopeOk`, does not set `_lastSearchKey`,
            // and does not call `UpdateJunLock`.
            lblStatus.Text = $"  중상주문 {lines.Count:#,##0}건 적재 — {ymd.Substring(0,4)}-{ymd.Substring(4,2)}-{ymd.Substring(6,2)}  차수 {junNo}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1200.ProSearchOrderCar", ex);
            MessageBox.Show("중상주문 조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }
}

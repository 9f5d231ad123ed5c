/*
 * Runs the header and scope logic of the sales slip form. When the user picks a customer, the code
 * fills the customer fields, loads extra data, loads the slip list and then runs the product or
 * slip search. For a user tied to one fixed customer, it loads that customer, remembers the date
 * it used, and clears the entry when that date later changes. It also decides whether a slip is
 * locked, fills the notices, and applies the quantity input rule to the input slots, the top
 * button row and the grid columns. Finally it handles hotkeys and fills the code combos.
 * ApplyQtyRule sets _qtyRule, _price1 and _price2, which LayoutRow1, ApplyGridQtyRule and the grid
 * Enter navigation read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core;

namespace SylaFen
{
    public partial class frmDN1200 : Form
    {

        // ---- tail addition: header fix/lock/combo reload ----
        private void FixDateSync()
        {
            // Acts only in date-only header mode with one valid fixed customer, and never during a
            // reload or after the form is disposed.
            if (!HeaderDateOnly || !Scope.HasFixCust || Scope.Invalid || _scopeReloading || IsDisposed)
                return;
            // Skips while any of the three date boxes has focus, so a half-typed date does not
            // clear the entry.
            if (txtYY.Focused || txtMM.Focused || txtDD.Focused)
                return;
            string ac = CurAcYmd();
            // Clears only when the current date differs from _fixYmd, which ScopeLoadFixedCust
            // stored after its load, and when IsYmd8 accepts the new date.
            if (ac == _fixYmd || !IsYmd8(ac))
                return;
            _armClearOnCust = false;                  // 담당자가 날짜를 바꾼 정도 — 이후 자동조회는 유지
            // _armClearOnCust is lowered before this call, so ClearForNewEntry runs with it false.
            ClearForNewEntry();
        }

        /// <summary>담당자에게 확정된 구분(fix_gb)을 판매구분 콤보에 고정한다</summary>
        private void ApplyFixSaleGb()
        {
            // With an empty FixGb the combo keeps its current value, such as the customer's own
            // class set by DoCustSearch.
            if (FixGb.Length > 0)
                cboDanGb.Text = FixGb;
        }

        /// <summary>담당자확인용 — 고정 거래처와 그 출고센터를 채운다.
        ///            판매구분까지 맞춰 곧바로 제품 조회 상태로 둔다.</summary>
        private void ScopeLoadFixedCust()
        {
            // The _scopeReloading check stops re-entry from events fired by the field assignments
            // below.
            if (!Scope.HasFixCust || _scopeReloading) return;
            if (Scope.Invalid)                     // 2개 이상 — 채우지도, 운영하지도 않는다
            {
                // With an invalid scope, only the status text changes and no customer field is
                // filled.
                lblStatus.Text = "  " + Scope.DenyMessage;
                return;
            }
            // The flag stays up for the whole load and is lowered in finally even on an exception,
            // so FixDateSync and nested calls can see it.
            _scopeReloading = true;
            try
            {
                // The name goes in before the code because txtCustNm_TextChanged blanks txtCustCd
                // on every name change.
                txtCustNm.Text = Scope.FixCustNm ?? "";
                txtCustCd.Text = Scope.FixCustCd;
                try
                {
                    using var conn = DbHelper.GetMainConnection();
                    // TOP 1 takes a single row when several match. When none match, the null
                    // result is trimmed to "" by SelectByCode, which then selects the blank entry
                    // at index 0.
                    string center = Dapper.SqlMapper.ExecuteScalar<string>(conn,
                        $"SELECT TOP 1 center_030 FROM {Tb("WJ030")} WHERE saup_030=@S AND custcd_030=@C",
                        new { S = SaupOf("WJ030"), C = Scope.FixCustCd });
                    // A failure in the center lookup is only logged, and the rest of the load
                    // still runs.
                    SelectByCode(cboCenterCd, _centerMap, center);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN1200.ScopeLoadFixedCust", ex); }
                // Extra data, sale class, slip list, product search and then center/department are
                // applied in this order.
                LoadCustExtra(Scope.FixCustCd);
                ApplyFixSaleGb();
                LoadJunList();
                ProSearch(true);      // 고정 거래처의 품목 조회 상태
                ApplyFixCenterBuse();
                // Stored last, so FixDateSync compares against the date as it stands after the
                // whole load.
                _fixYmd = CurAcYmd();
            }
            finally { _scopeReloading = false; }
        }

        /// <summary>이 거래처로 전표를 고를 수 있는 사람인지 확인한다.
        ///            fresh=true면 캐시를 건너뛰고 Scope.Allows를 다시 묻는다.</summary>
        private bool ScopeOk(string custCd, bool showMsg, bool fresh = false)
        {
            // Without a scope every customer is allowed, and the cache is not touched.
            if (Scope.IsNone) return true;
            custCd = (custCd ?? "").Trim();
            bool ok;
            // A one-entry cache is keyed by the trimmed code. For example, ScopeOk("C1") asks
            // Scope.Allows, and a later ScopeOk(" C1 ") reuses the answer. A different code or
            // fresh=true asks again and overwrites the cache.
            if (!fresh && _scopeOkCust == custCd) ok = _scopeOkVal;
            else { ok = Scope.Allows(custCd); _scopeOkCust = custCd; _scopeOkVal = ok; }
            // The warning is shown on every denied call with showMsg, even when the answer came
            // from the cache.
            if (!ok && showMsg)
                MessageBox.Show(this, Scope.DenyMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return ok;
        }

        // ---- 전표 잠금 ----
        /// <summary>결재확정 / 출고증 발행 등으로 확정된 전표인가</summary>
        private bool IsJunConfirmed(string acymd, string custcd, int junno)
        {
            // Without a slip number above zero or a customer code, the slip counts as not
            // confirmed and no query runs.
            if (junno <= 0 || string.IsNullOrEmpty(custcd)) return false;
            // Any exception is logged and returns true, so a failed check leaves the slip locked
            // instead of editable.
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // ① 결재 확정
                    if (conn.ExecuteScalar<int?>(
                            $"SELECT ISNULL(MAX(prtcnt_1201),0) FROM {Tb("WJ1201")} WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J AND delchk_1201=0",
                            new { S = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno }) >= 1) return true;
                    // The second test marks the slip confirmed when any WJ120 row for the slip has
                    // a chasu_120 above zero. ISNULL turns a missing row into 0.
                    if (conn.ExecuteScalar<int?>(
                            $"SELECT ISNULL(MAX(CAST(chasu_120 AS int)),0) FROM {Tb("WJ120")} WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                            new { S = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno }) > 0) return true;
                }
                // ② 출고증 기발행 — 1건이라도 있으면 확정 (WJ126)
                ChulgoSheet.Data d = ChulgoSheet.Load(SaupOf("WJ126"), acymd, custcd, junno, "1", IsCar);
                // The issued-sheet test needs at least one loaded key as well as
                // ChulgoSheet.IsIssued returning true.
                return d.Keys.Count > 0 && ChulgoSheet.IsIssued(d);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.IsJunConfirmed", ex); return true; }
        }

        /// <summary>현재 전표의 잠금 상태를 계산/표시한다.
        ///            정책(사용자 확정): 검색만 허용, 수정/추가/삭제 전부 금지, 출력은 허용</summary>
        private void UpdateJunLock(string acymd, string custcd, int junno)
        {
            // When LockConfirmed is false, the short-circuit skips IsJunConfirmed and its database
            // work.
            _junLocked = LockConfirmed && IsJunConfirmed(acymd, custcd, junno);
            // The default message is reset on each call, so a type-specific reason from an earlier
            // slip does not linger.
            _lockMsg = LOCKED_MSG;
            if (_junLocked)
            {
                // This appends to the existing status text, so callers are expected to set
                // lblStatus first.
                lblStatus.Text += "   [확정 전표 — 수정·추가·삭제 불가]";
                return;
            }
            // 유형별 잠금 — 결재확정/출고증과 합쳐지지 않는다
            string extra = LockConfirmed ? ExtraLockReason(acymd) : null;
            // ExtraLockReason is asked only when LockConfirmed is on. A null reason means no type
            // lock, and _junLocked stays false.
            if (extra != null)
            {
                _junLocked = true;
                _lockMsg = extra;
                // Only the first non-empty line of the reason goes into the status bar. The full
                // text stays in _lockMsg for JunLockedMsg.
                lblStatus.Text += "   [" + extra.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0] + " — 수정 불가]";
            }
        }

        /// <summary>확정전표 안내</summary>
        private bool JunLockedMsg()
        {
            // When unlocked, it returns false without a message and the caller goes on.
            if (!_junLocked) return false;
            MessageBox.Show(this, _lockMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;                       // 호출부는 확정 전표에서 저장/행조작을 막는다
        }

        /// <summary>기본 요청/주의사항을 상단에 채운다.
        ///            fillOnlyEmpty=true: 이전 값이 있으면 두지 않는다</summary>
        private void LoadNotice(bool fillOnlyEmpty = false)
        {
            try
            {
                // A null notice becomes "", so controls are blanked rather than given null.
                var (n1, n2) = DefaultNotices();
                n1 = n1 ?? "";
                n2 = n2 ?? "";
                // With fillOnlyEmpty, text that is only whitespace counts as empty and is
                // overwritten.
                if (!fillOnlyEmpty || (Notice1Ctl.Text ?? "").Trim().Length == 0) Notice1Ctl.Text = n1;
                if (!fillOnlyEmpty || (Notice2Ctl.Text ?? "").Trim().Length == 0) Notice2Ctl.Text = n2;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadNotice", ex); }
        }

        /// <summary>코드로 어깨 명칭을 찾는다 (숫자 코드 비교 포함)</summary>
        private string NoticeByCode(string code)
        {
            // Searches the code list "A", the same list LoadCombos uses for the memo combos.
            return FindNotice(CodeList("A", true), code);
        }

        /// <summary>
        /// Walks the list in order and returns the first entry whose trimmed code matches, either
        /// by case-insensitive text or as an equal integer. For example, code "7" matches an entry
        /// "007". With no match it returns "".
        /// </summary>
        private static string FindNotice(List<(string Code, string Name)> list, string code)
        {
            string c = (code ?? "").Trim();
            bool asInt = int.TryParse(c, out int n);
            foreach (var x in list)
            {
                string xc = (x.Code ?? "").Trim();
                if (string.Equals(xc, c, StringComparison.OrdinalIgnoreCase)) return (x.Name ?? "").Trim();
                // The numeric comparison applies only when both the key and the entry parse as
                // int. A non-numeric entry can match only by text.
                if (asInt && int.TryParse(xc, out int xn) && xn == n) return (x.Name ?? "").Trim();
            }
            return "";
        }

        // ---- 매출처/유형 명칭 ----
        /// <summary>매출처(사업자번호 표기) 라벨 갱신. 시장사입에서는 '상호'로 표시한다.</summary>
        private void UpdateCustVatLabel()
        {
            // The label may not exist yet, in which case there is nothing to update.
            if (_lbCust == null) return;
            if (HideExtHeader) { _lbCust.Text = "상호"; return; }
            string v = (_custVat ?? "").Trim();
            // For example, _custVat "123" shows "매출처(123)", and an empty value shows plain "매출처".
            _lbCust.Text = v.Length > 0 ? "매출처(" + v + ")" : "매출처";
        }

        // ---- 수량입력방식 — 반드시 배선돼야 한다 ----
        /// <summary>수량입력방식(QTY_SALE)·단가판매등급(PRICE_1/2)을 적용한다(VB6 DefaultSetting).</summary>
        private void ApplyQtyRule()
        {
            try
            {
                // The rule and both grades are read again on every call, so a changed setting
                // takes effect the next time this runs.
                _qtyRule = AppSetting.QtyRuleOf("QTY_SALE", '3');
                _price1 = AppSetting.PriceGroupOf("PRICE_1", 'A');
                _price2 = AppSetting.PriceGroupOf("PRICE_2", 'C');
                // 담당자에게 확정된 판매등급은 설비의 단가등급보다 우선한다
                if (FixGb.Length > 0) _price2 = FixGb[0];
                // 기준단가 1·2 판매등급이 지정되면 우선
                char rr1 = GradeChar(RefPriceGb1);
                char rr2 = GradeChar(RefPriceGb2);
                // Precedence for _price2 goes from the setting, to the first character of FixGb,
                // to RefPriceGb2. For example, PRICE_2 'C', FixGb "B" and a RefPriceGb2 grade of
                // 'D' end with 'D'. A '\0' grade means unset and leaves the value alone.
                if (rr1 != '\0') _price1 = rr1;
                if (rr2 != '\0') _price2 = rr2;
                // AMT_SALE governs the supply amount and VAT slots. ApplyGridQtyRule reads the
                // same setting again for the matching grid columns.
                bool amt = AppSetting.YnOf("AMT_SALE", true);
                foreach (var s in _itemSlots)  // 모든 줄 일괄 표시/숨김 (레이아웃 자동 정렬)
                {
                    // Slots are matched by the identity of their input control. Any slot not named
                    // here is always shown.
                    if (ReferenceEquals(s.Input, txtBoxQty)) s.Visible = QtyRule.UseBoxQty(_qtyRule);
                    else if (ReferenceEquals(s.Input, txtTotQty)) s.Visible = QtyRule.UseTotQty(_qtyRule);
                    else if (ReferenceEquals(s.Input, txtBoxGa)) s.Visible = QtyRule.UseBoxGa(_qtyRule);
                    else if (ReferenceEquals(s.Input, txtAmt) || ReferenceEquals(s.Input, txtVat)) s.Visible = amt;
                    else s.Visible = true;
                }
                // The layout is applied only after every slot's Visible flag is set, so hidden
                // slots leave no gap.
                SlotLayout.Apply(_itemSlots, 462, 1262, 193, 217, 22, 24);
                // LayoutRow1 and ApplyGridQtyRule read _qtyRule, _price1 and _price2, so they must
                // run after those are set above.
                LayoutRow1();       // 상단 버튼/단가 자동 배치
                ApplyGridQtyRule();
                // This overwrites the status line; it does not append to it.
                lblStatus.Text = "  수량입력방식 : " + QtyRule.NameOf(_qtyRule)
                               + "   (단가1 " + _price1 + " / 단가2 " + _price2 + ")";
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.ApplyQtyRule", ex); }
        }

        /// <summary>프로그램별: 주문서/납품서 버튼 표시</summary>
        protected virtual bool ShowOrderNappumButtons => true;

        /// <summary>프로그램별: 기준단가 박스가 입력 표시 규칙 (true면 박스가 사용 여부를 따른다)</summary>
        protected virtual bool RefBoxPriceOnlyBoxEa => false;

        /// <summary>상단 판매버튼(주문서/납품서/출고/엑셀) + 기준단가/단가 자동 위치조정.
        ///            숨김 항목은 자리에서 빼고 우측 항목을 당겨 놓는다</summary>
        private void LayoutRow1()
        {
            // RefBoxPriceOnlyBoxEa chooses whether the box price inputs follow the box-price rule
            // or the box-quantity rule.
            bool ibGaOn = RefBoxPriceOnlyBoxEa ? QtyRule.UseBoxGa(_qtyRule) : QtyRule.UseBoxQty(_qtyRule);
            bool showBtns = AppSetting.YnOf("BTN_ORDER", true) && ShowOrderNappumButtons;
            bool showExcel = AppSetting.YnOf("BTN_EXCEL", true) && !HideExtHeader;   // 표시설정메뉴
            bool showChulgo = AppSetting.YnOf("BTN_CHULGO", false);
            // VB6 DN1600/DN1650: 기준단가 라벨 = 도매가/출고가 고정
            _lbIbBox.Text = "도매가";
            // Label texts are first reset to their base words, then get the grade suffix only when
            // a reference grade is set.
            _lbSlBox.Text = FixGb.Length > 0 ? "판매가" : "출고가";   // 담당자에게 확정된 판매가
            if (GradeChar(RefPriceGb1) != '\0') _lbIbBox.Text = "도매가(" + _price1 + ")";
            if (GradeChar(RefPriceGb2) != '\0') _lbSlBox.Text = "출고가(" + _price2 + ")";
            // Items are listed left to right with their width and visibility; the order here is
            // the order on screen.
            var items = new List<(Control c, int w, bool show)>
            {
                (_lbIbBox,  69, !HeaderDateOnly && !HideRefPrice1),
                (txtIbBoxGa, 76, ibGaOn && !HeaderDateOnly && !HideRefPrice1),
                (txtIbGa,  76, !HeaderDateOnly && !HideRefPrice1),
                (_lbSlBox,  69, !HideRefPrice2),                          // 설정 숨김 시 라벨·입력 함께 숨김
                (txtSlBoxGa, 76, ibGaOn && !HideRefPrice2),
                (txtSlGa,  76, !HideRefPrice2),
                (btnOrderCar, showChulgo ? 96 : 112, showBtns && !HideOrderCar),
                (_btnNappumSide, showChulgo ? 82 : 100, showBtns),                // 버튼이름 설정(납품서/명세서)
                (_btnChulgoSide, 70, showChulgo),
                (btnImportExcel, showChulgo ? 110 : 146, showExcel),
            };
            _btnNappumSide.Text = SaleDocForms.NapButtonText();   // 버튼이름 설정(납품서/명세서) 즉시 반영
            int x = 462;
            // Each visible item is placed at x and x advances by its width, so hidden items take
            // no space. For example, if only _lbSlBox (69) and txtSlGa (76) show, they sit at 462
            // and 531, and x ends at 607.
            foreach (var t in items) { t.c.Visible = t.show; if (t.show) { t.c.SetBounds(x, 169, t.w, 24); x += t.w; } }
            if (HideExtHeader)            // 시장사입 — 숨김에 따른 버튼줄 빈 칸 채움
            {
                // The notice label is created once and added to pnlSearch. Later calls only move
                // it and show it.
                if (_lblSiga == null)      // 최초 1회만 만든다
                {
                    _lblSiga = new Label
                    {
                        Text = "※ 시장사입 제품은 싯가 적용", Font = new Font("굴림", 10f, FontStyle.Bold),
                        ForeColor = Color.FromArgb(200, 30, 30), BackColor = Color.FromArgb(255, 245, 225),
                        BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter,
                        AutoSize = false
                    };
                    pnlSearch.Controls.Add(_lblSiga);
                }
                // It fills from x to 1262 but is never narrower than 200. For example, x=1100
                // still gives width 200.
                _lblSiga.SetBounds(x, 169, Math.Max(200, 1262 - x), 24);
                _lblSiga.Visible = true;
                _lblSiga.BringToFront();
            }
            // Runs after the loop, so in market-purchase mode it hides the side button even though
            // the items list just made it visible.
            PlaceNappumTop();
        }

        /// <summary>시장사입: 어깨줄의 납품서 버튼을 숨긴다</summary>
        private void PlaceNappumTop()
        {
            // Outside HideExtHeader mode, the button keeps the visibility the loop gave it.
            if (!HideExtHeader) return;                   // 기존은 어깨줄에 둔다
            _btnNappumSide.Visible = false;               // 어깨줄과 겹쳐 보이지 않게
            _btnNappumSide.TabStop = false;
        }

        /// <summary>수량입력방식에 따라 판매그리드 열 표시/숨김</summary>
        private void ApplyGridQtyRule()
        {
            try
            {
                // Columns are found by trimmed header text, so a column with a different header is
                // not affected by the rule.
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == "박스수") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxQty(_qtyRule));
                    else if (h == "총수량") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseTotQty(_qtyRule));
                    else if (h == "박스가") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxGa(_qtyRule));
                    else if (h == "공급가" || h == "부가세") GridColumnChooser.SetSystemHidden(c, !AppSetting.YnOf("AMT_SALE", true));
                }
                // The group header is rebuilt each time, so it follows the current rule.
                ApplyGridGroupHeader(_qtyRule);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.ApplyGridQtyRule", ex); }
        }

        /// <summary>수량입력방식에 따른 헤더 그룹제목.
        ///            방식2: 박스수·낱개수 (+ 박스가·낱개가) 묶음
        ///            방식3: 박스수·낱개수·총수량 묶음</summary>
        private void ApplyGridGroupHeader(char rule)
        {
            try
            {
                // -1 marks a missing column. If two columns share a header, the later index wins.
                int idxBox = -1, idxEa = -1, idxTot = -1, idxPbox = -1, idxPea = -1;
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": idxBox = c.Index; break;
                        case "낱개수": idxEa = c.Index; break;
                        case "총수량": idxTot = c.Index; break;
                        case "박스가": idxPbox = c.Index; break;
                        case "낱개가": idxPea = c.Index; break;
                    }
                }
                var capped = new List<(string Title, int[] Cells)>();
                var labels = new Dictionary<int, string>();
                // Rule '2' groups box and piece quantities. The price group is added only when
                // both price columns exist.
                if (rule == '2' && idxBox >= 0 && idxEa >= 0)
                {
                    capped.Add(("수량", new[] { idxBox, idxEa }));
                    labels[idxBox] = "박스"; labels[idxEa] = "낱개";
                    if (idxPbox >= 0 && idxPea >= 0)
                    {
                        capped.Add(("단가", new[] { idxPbox, idxPea }));
                        labels[idxPbox] = "박스"; labels[idxPea] = "낱개";
                    }
                }
                else if (rule == '3' && idxBox >= 0 && idxEa >= 0 && idxTot >= 0)
                {
                    // Rule '3' needs all three quantity columns, or no group is formed.
                    capped.Add(("수량", new[] { idxBox, idxEa, idxTot }));
                    labels[idxBox] = "박스"; labels[idxEa] = "낱개"; labels[idxTot] = "총수량";
                }
                // Any other rule, or missing columns, detaches the header so no stale grouping
                // stays.
                if (capped.Count > 0) GridGroupHeader.Attach(dgv, capped, labels);
                else GridGroupHeader.Detach(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.ApplyGridGroupHeader", ex); }
        }

        // ================================================================
        //  폼 이벤트 / 단축키
        // ================================================================
        private void Form_Shown(object sender, EventArgs e)
        {
            // _formShown lets Form_Resize start saving settings only from this point.
            _formShown = true;
            FixCalWidth();
            FixStockBoxes();
            // BeginInvoke runs the grid rule after the current message is processed, when the
            // columns are in place.
            BeginInvoke(new Action(ApplyGridQtyRule));
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are not saved while minimized, matching Form_Resize.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The Tag text is the tab key. An empty Tag falls back to "FRMDN1200". Nothing is
            // removed unless the MDI parent is frmMain.
            string reg = Conversions.ToString(Tag);   // 메인 탭 Tag=등록 키, 아니면 폼명
            (MdiParent as frmMain)?.RemoveMenuTab(string.IsNullOrEmpty(reg) ? "FRMDN1200" : reg);
        }

        /// <summary>창 크기 변경 → 자동 배치 기준폭 저장 (최소화 제외)</summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            // Resizes before Form_Shown or while minimized are ignored.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ---- 단축키 ----
        // F6 = 전표 조회,  F7 = 신규,  F8 = 저장,  F9 = 출력(설정값 분기),
        // F11 = 삭제,  F12 = 출력설정 메뉴,  Esc = 종료
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(true); return true;
                case Keys.F7: ProNew(); return true;
                case Keys.F8: DoSave(); return true;
                case Keys.F9:                                        // 출력(전표 미리보기/직접 출력)
                    // In date-only mode F9 previews; otherwise it prints according to the print
                    // setting.
                    if (HeaderDateOnly) DoPreviewStmt(); else PrintStmtBySetting(); return true;
                case Keys.F11: DoDelete(); return true;
                case Keys.F12:                                       // 출력설정 메뉴(일괄명세서 제외)
                    // F12 is consumed even in date-only mode, where it does nothing.
                    if (!HeaderDateOnly) SaleDocForms.ShowSetupMenu(this, "STMT"); return true;
                case Keys.Escape: Close(); return true;

                // Enter is handled here only while the grid has focus or is editing a cell. In
                // every other case it goes to the base handler.
                case Keys.Enter:
                    // 품목 열(열1) Enter — 품목도움 호출
                    if (dgv.CurrentCell != null && (dgv.Focused || dgv.IsCurrentCellInEditMode))
                    {
                        int ec = dgv.CurrentCell.ColumnIndex;
                        int er = dgv.CurrentCell.RowIndex;
                        if (ec == 1)
                        {
                            // While editing, the keyword comes from the live editor text, because
                            // the cell value is not committed yet.
                            string kw2 = ((dgv.IsCurrentCellInEditMode && dgv.EditingControl is TextBox tbk)
                                ? tbk.Text ?? "" : Conversions.ToString(dgv.CurrentCell.Value ?? "")).Trim();
                            if (kw2.Length > 0)
                            {
                                // The product search is deferred until after key processing. An
                                // empty keyword falls through to default Enter handling.
                                BeginInvoke(new Action(() => GridJepumSearch(er, kw2, true)));
                                return true;
                            }
                        }
                        else if (IsQtyNavCol(ec))
                        {
                            // 수량·단가 셀 Enter — 확정(EndEdit)한 뒤 방식별 다음 칸으로 이동
                            _gridSyncNow = true;
                            // _gridSyncNow is true only during EndEdit and is reset in finally,
                            // even if committing fails.
                            try { dgv.EndEdit(); } finally { _gridSyncNow = false; }
                            var seq = QtyNavOrder();
                            int idx = seq.IndexOf(ec);
                            if (idx >= 0)
                            {
                                int nr = er; int nc;
                                // For example, with QtyNavOrder [3,4,5], Enter on column 4 moves
                                // to 5 on the same row, and on column 5 it moves to column 3 of
                                // the next row.
                                if (idx + 1 < seq.Count) nc = seq[idx + 1];
                                else { nr = er + 1; nc = seq[0]; }   // 묶음 끝 → 다음 행 첫 칸
                                // On the last row, or before the new-row placeholder, the cursor
                                // stays put but the key is still consumed.
                                if (nr >= 0 && nr < dgv.Rows.Count && !dgv.Rows[nr].IsNewRow)
                                {
                                    dgv.CurrentCell = dgv.Rows[nr].Cells[nc];
                                    dgv.BeginEdit(true);
                                }
                            }
                            return true;
                        }
                    }
                    // An Enter that did not lead to a product search or quantity navigation keeps
                    // default handling.
                    return base.ProcessCmdKey(ref msg, keyData);

                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void InitDefaults()
        {
            // Today's date fills the three boxes, zero-padded, with month and day as two digits
            // each.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            // These indices assume LoadCombos has already filled the item lists.
            cboGubun.SelectedIndex = 0;   // 세금계산서 구분 = 0. 일반
            cboDanwi.SelectedIndex = 0;   // 단위 = EA
            cboPrnChk.SelectedIndex = 0;  // 출력형식 = 수량+금액+합계
        }

        // ---- 코드 콤보박스 로드 ----
        private void LoadCombos()
        {
            // Each code map is cleared together with its combo. Otherwise a map could point at
            // display strings that are no longer in the list.
            cboCenterCd.Items.Clear(); _centerMap.Clear();
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboSaCd.Items.Clear(); _saMap.Clear();
            cboCarCd.Items.Clear(); _carMap.Clear();
            // A blank first entry means index 0 stands for no selection, which SelectByCode and
            // CheckCenterBuse rely on.
            cboCenterCd.Items.Add(""); cboBuseCd.Items.Add(""); cboSaCd.Items.Add(""); cboCarCd.Items.Add("");

            cboMemo.Items.Clear(); cboMemo1.Items.Clear();

            cboGubun.Items.Clear();          // 세금계산서 구분
            cboGubun.Items.AddRange(GUBUN_ITEMS);

            cboDanwi.Items.Clear();          // 단위
            cboDanwi.Items.AddRange(new object[] { "EA" });

            cboDanGb.Items.Clear();          // 판매구분
            cboDanGb.Items.AddRange(new object[] { "", "A", "B", "C", "D", "E", "F", "G", "H" });

            cboPrnChk.Items.Clear();         // 출력형식
            cboPrnChk.Items.AddRange(new object[] { "수량,금액,합계", "수량,합계", "수량" });

            // A lookup failure is only logged, leaving the combos with just the blank entry.
            try
            {
                // 출고센터·부서·차량·사원
                ReferenceCache.FillCombo(cboCenterCd, _centerMap, CodeList("M", true));   // M 출고센터
                ReferenceCache.FillCombo(cboBuseCd, _buseMap, CodeList("P", true));       // P 부서
                ReferenceCache.FillCombo(cboCarCd, _carMap, CodeList("C", false));        // C 차량번호
                ReferenceCache.FillCombo(cboSaCd, _saMap, ReferenceCache.Sawons(false));  // 사원

                // 요청사항/주의사항 (코드 A)
                if (!NoticeAsTextBox)
                    foreach (var x in CodeList("A", true)) { cboMemo.Items.Add(x.Name); cboMemo1.Items.Add(x.Name); }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadCombos", ex); }

            // Resets each code combo to the blank entry after filling.
            cboCenterCd.SelectedIndex = 0;
            cboBuseCd.SelectedIndex = 0;
            cboSaCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
        }

        /// <summary>VB6 FillCode — 코드목록을 '코드 + 공백 + 이름' 형태로 콤보박스에 채우고
        ///            코드→표시문자열 맵을 구성한다.
        ///            noSaup=true: 사업자 필터 없이 전체 표시</summary>
        private void FillCode(SqlConnection cn, ComboBox cbo, Dictionary<string, string> map, string sql, bool noSaup = false)
        {
            // The SAUP parameter is bound unless noSaup is set, so the SQL can filter by
            // AppGlobals.SaupCd.
            object p = noSaup ? null : new { SAUP = AppGlobals.SaupCd };
            foreach (var r in cn.Query<(string Code, string Name)>(sql, p).AsList())
            {
                // For example, ("01","North") shows "01 North". CodeOf later cuts at the first
                // space and gets back "01".
                string disp = ((r.Code ?? "") + " " + (r.Name ?? "")).Trim();
                cbo.Items.Add(disp);
                if (!map.ContainsKey(r.Code)) map.Add(r.Code, disp);   // 동일 코드 중복 시 첫 항목 기준
            }
        }

        /// <summary>콤보를 전표의 코드값으로 선택 (VB6 cbo.Text = 코드값).
        ///            매핑 실패 시 해당 코드를 입력란에 표시</summary>
        private static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string code)
        {
            code = (code ?? "").Trim();
            // A blank code selects the empty entry at index 0.
            if (code.Length == 0) { cbo.SelectedIndex = 0; return; }   // 공백
            // An unmapped code is written as the combo's text, so CodeOf still returns it.
            if (map.TryGetValue(code, out string disp)) cbo.SelectedItem = disp;
            else cbo.Text = code;
        }

        /// <summary>콤보의 선택값에서 코드만 추출 (VB6 Text 필드에 코드값이 저장됐던 방식과 대응)</summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int i = t.IndexOf(' ');
            // Text without a space is returned whole. Because the text is trimmed first, a space
            // is never at index 0.
            return i > 0 ? t.Substring(0, i) : t;
        }

        /// <summary>
        /// 필수 입력 검사 — 출고센터·영업부서
        /// </summary>
        private bool CheckCenterBuse()
        {
            // When the org combos are hidden, both required checks are skipped.
            if (HideOrgCombos) return true;                               // 숨김 설정 시 검사 제외
            if (CenterCd().Length == 0)
            {
                MessageBox.Show("출고센터를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cboCenterCd.Focus(); return false;
            }
            if (BuseCd().Length == 0)
            {
                MessageBox.Show("영업부서를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cboBuseCd.Focus(); return false;
            }
            return true;
        }

        // ---- 거래처 전표 불러오기 — 거래처 Enter / F1 (txtCustNm / btnPickCust) ----
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Return and F1 both run the customer search. Suppressing the key stops a beep and
            // stops the key from reaching the text box.
            switch (e.KeyCode)
            {
                case Keys.Return:   // 거래처 선택
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:       // VB6: Pro_CustCodeSearch() 거래처 코드검색창
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        // ---- 거래처명 수정 → 코드 초기화 ----
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any edit of the name drops the code, so a stale code can't be saved with an empty
            // or different name.
            txtCustCd.Text = "";
        }

        // ---- 거래처 검색 ----
        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        /// <summary>
        /// With a fixed customer it loads that customer instead of searching, and moves focus to
        /// product entry only when the scope is valid.
        /// </summary>
        private void DoCustSearch()
        {
            // 담당자 인터페이스 — 고정 거래처는 여기서 고르지 않는다
            if (Scope.HasFixCust) { ScopeLoadFixedCust(); if (!Scope.Invalid) BeginInvoke(new Action(() => txtJpNm.Focus())); return; }
            // An empty name just returns focus, and nothing is cleared.
            string nm = (txtCustNm.Text ?? "").Trim();
            if (nm.Length == 0) { txtCustNm.Focus(); return; }
            // 이전 거래처의 전표를 지운다 — 비우지 않으면 새 거래처 제품 위에 엉킨다
            _armClearOnCust = false;
            // ClearForNewEntry blanks the name, so it was saved in nm first and is restored right
            // after.
            ClearForNewEntry();
            txtCustNm.Text = nm;          // ClearForNewEntry가 비운 거래처명 복원
            try
            {
                // When SearchCust finds nothing, the previous entry stays cleared and focus goes
                // back to the name.
                var c = SearchCust(nm);
                if (c == null) { txtCustNm.Focus(); txtCustNm.SelectAll(); return; }

                // 단계별 소요 시간: 거래처 부가정보 / 전표 목록 / 전표 조회
                var sw = Stopwatch.StartNew();
                // VB6 Pro_CustSelect 순서와 동일
                txtCustNm.Text = c.Sangho;
                // The code is set after the name because the name change blanks txtCustCd.
                txtCustCd.Text = c.CustCd;
                cboDanGb.Text = (c.SlGb ?? "").Trim();
                // The customer's own sale class is applied first, then any FixGb overrides it.
                ApplyFixSaleGb();                 // 담당자에게 확정된 구분은 어떤 거래처든 고정
                SelectByCode(cboCenterCd, _centerMap, c.CenterCd);          // 출고센터
                lblCustMg.Text = NormCustMg(c.CustMg);

                // Extra data is loaded separately only when the search result did not include it.
                if (c.HasExtra) ApplyCustExtra(c);                           // 검색 결과에 포함된 부가정보
                else LoadCustExtra(c.CustCd);

                long tExtra = sw.ElapsedMilliseconds;
                LoadJunList();
                // The stopwatch gives cumulative times. For example, extra done at 40 ms and the
                // list done at 120 ms gives tJunList 80.
                long tJunList = sw.ElapsedMilliseconds - tExtra;
                ProSearch(false);    // VB6 Pro_CustSelect → ProSearch()
                long tSearch = sw.ElapsedMilliseconds - tExtra - tJunList;

                cboJunNo.Focus();            // VB6 cboJunNo.SetFocus
                // Timings are logged and shown only when the whole selection took 300 ms or more.
                if (sw.ElapsedMilliseconds >= 300)
                {
                    ErrorLogger.LogInfo("frmDN1200.거래처선택",
                        $"총 {sw.ElapsedMilliseconds}ms (부가정보 {tExtra} / 전표목록 {tJunList} / 전표조회 {tSearch})");
                    lblStatus.Text += $"   [선택 {sw.ElapsedMilliseconds:#,##0}ms · 부가 {tExtra} / 전표 {tJunList} / 조회 {tSearch}]";
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.DoCustSearch", ex); }
        }
    }
}

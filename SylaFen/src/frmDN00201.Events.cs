/*
 * Drives the product registration form's user events. Name and code boxes start a
 * purchase-customer lookup or a search; the lookup first counts matches in WJ030 and opens the
 * search popup only if something matches. WireNavEvents builds the ordered control array _navOrder
 * that NavNext walks on Enter. Three grid tabs are also handled here: special contract prices
 * (load from WJ060, bulk set, relative adjust, upsert, then delete rows whose unit price is zero),
 * zone assignment and location assignment, where each row's Tag carries the chosen code.
 * _salePriceDirty is cleared after a price load or save and checked by ConfirmSalePriceDiscard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    // =========================================================================
    // frmDN00201.Events.cs
    // 사용자 이벤트 핸들러 (Designer가 参照하는 핸들러 중 비즈니스 로직 분리)
    // =========================================================================
    public partial class frmDN00201 : Form
    {
        // 가.. 상품명 검색
        private void txtSearchNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Setting SuppressKeyPress keeps Enter from reaching the text box, so there is no beep
            // after the search starts.
            if (e.KeyCode == Keys.Enter) { ProSearch(); e.Handled = true; e.SuppressKeyPress = true; }
        }

        // 가.. 거래처명 Enter = 매입처 검색(팝업)
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both start the same popup lookup, and both suppress the key so it never
            // reaches the text box.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch20();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch20();
                    break;
            }
        }

        // 매입처명을 지우면 매입처코드도 초기화 (같이 지워지는 현상 방지)
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // 명칭이 비면 코드도 초기화
            if (txtCustNm.Text.Trim().Length == 0) { txtCustCd.Text = ""; }
        }

        // 매입처코드 입력 후 Enter = 검색
        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter here searches with whatever code text is present, without the popup or the
            // WJ030 existence pre-check.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        // 돋보기 클릭 = 매입처 검색(팝업)
        private void btnPickCust_Click(object sender, EventArgs e)
        {
            // An empty name returns focus to the name box. DoCustSearch20 repeats this guard so
            // the Enter and F1 paths behave the same.
            if (txtCustNm.Text.Trim().Length == 0) { txtCustNm.Focus(); return; }
            DoCustSearch20();
        }

        // 돋보기+Enter 통합: 매입처 GBN 검색 후 결과 자동 적용
        private void DoCustSearch20()
        {
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            // Any exception is only logged. The user gets no message, and whatever was written to
            // the code and name boxes before the failure stays.
            try
            {
                // 이름이 실제로 매입처(custgb 매입)에 존재하는지 선확인
                // - 미존재 시: 리스트 모달 없이 바로 경고 + 선택영역 유지 → 재입력
                if (!CustExistsForPurchase(kw))
                {
                    // This path runs only when the count query finds nothing. Selecting all the
                    // text lets the user type over it straight away.
                    MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.", this.Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                var r = CustSearchHelper.Search(kw, "매입처", "", this, null, null, null, false);
                // A null popup result returns before either box is touched, so the previous code
                // and name are kept.
                if (r == null) return;

                // The code box is overwritten before the blank test. A result with an empty CustCd
                // therefore also clears any earlier code.
                txtCustCd.Text = r.CustCd;
                txtCustNm.Text = r.Sangho;

                // ProSearch runs only once a non-blank customer code has been placed in txtCustCd.
                if (string.IsNullOrWhiteSpace(r.CustCd))
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN00201.DoCustSearch20", ex); }
        }

        // 지정한 ComboBox의 첫 항목이 비어 있으면 공백 아닌 첫 항목으로 선택
        private static void SetFirstItemIfEmpty(System.Windows.Forms.ComboBox cbo)
        {
            // Returns unchanged when the combo already shows text, so an existing choice is never
            // replaced. With items "", "A", "B" and blank text, index 1 is selected.
            if (cbo == null || cbo.Items.Count == 0) return;
            if ((cbo.Text ?? "").Trim().Length > 0) return;
            for (int i = 0; i < cbo.Items.Count; i++)
            {
                // A null item is read as "" through the ?? operator, so it counts as blank and is
                // skipped.
                if ((cbo.Items[i] ?? "").ToString().Trim().Length > 0)
                { cbo.SelectedIndex = i; return; }
            }
        }

        // 매입처 존재 여부 선확인: (1) 코드가 매입처 범주로 존재하거나 (2) 명칭이 매입처 범주로 존재
        private bool CustExistsForPurchase(string kw, string saup = null)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                // A null or empty saup falls back to the logged-in business code
                // AppGlobals.SaupCd.
                string s = string.IsNullOrEmpty(saup) ? AppGlobals.SaupCd : saup;
                using (var conn = SylaFen.DbHelper.GetMainConnection())
                {
                    // The keyword passes if it equals a customer code exactly or appears anywhere
                    // in a name. For kw "한국", KL becomes "%한국%". Only rows whose category is 매입처
                    // or 매출입 count.
                    int cnt = conn.ExecuteScalar<int>(
                        @"SELECT COUNT(*) FROM WJ030 
                          WHERE saup_030 = @S
                            AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                            AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                        new { S = s, K = kw, KL = "%" + kw + "%" });
                    // Any positive count passes, so a keyword matching several customers still
                    // lets the popup open for the user to choose.
                    return cnt > 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.CustExistsForPurchase", ex);
                // On a database error the method reports true, so the lookup continues to the
                // popup instead of being blocked.
                return true; // 오류 시 기존 로직 유지(차단하지 않음)
            }
        }

        // 상품코드 입력 후 Enter = 상품 검색
        private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // The trimmed code is stored in _fdsJpCd before ProSearchPumMok runs, and focus moves
            // on only after that call returns. txtJpCd gets no Nav_KeyDown, so this is its only
            // Enter route.
            _fdsJpCd = txtJpCd.Text.Trim();
            ProSearchPumMok();
            NavNext(txtJpCd);
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        // =====================================================
        // [ENTER NAV] 상품등록 화면 입력 흐름 통합 (다음 컨트롤 이동)
        // 기존 사용자 정의 Enter/KeyDown/F1 핸들러는 보존, 흐름 이동만 추가
        // =====================================================

        // KeyDown 공통 이동 핸들러 - Handled + SuppressKeyPress 처리
        // -> Enter 비프음 방지
        private void Nav_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than Enter pass through untouched, so normal typing and other shortcuts
            // still work.
            if (e.KeyCode != Keys.Enter) return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            // A sender that is not a Control becomes null, which NavNext ignores.
            NavNext(sender as Control);
        }

        /// <summary>
        /// Builds _navOrder and attaches Nav_KeyDown to every listed control except the picker
        /// boxes, so Enter moves focus along the list. It needs the designer controls to exist
        /// first. Any control absent from the list gets no Enter navigation, and NavNext cannot
        /// start from it.
        /// </summary>
        private void WireNavEvents()
        {
            // 엑스트라 규격명(EAGAa~h, BOXGAa~h)만 KeyDown(Enter 이동) 연결
            var xlA = new[] { txtEAGAa, txtEAGAb, txtEAGAc, txtEAGAd, txtEAGAe, txtEAGAf, txtEAGAg, txtEAGAh };
            var xlB = new[] { txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };

            var list = new List<Control>
            {
                txtJpCd, txtFmcode, txtJPNM,                // 코드 / 규격상품 / 상품명
                txtYakName,                                    // 약칭
                txtCarName,                                    // 공급사명
                txtUNIT, txtDANWI,                             // 개입 / 단위
                txtOrigin1                                     // 원산지
            };
            // The loop interleaves the extra price name boxes as BOX a, EA a, BOX b, EA b, and so
            // on through h, giving 16 stops. It relies on both arrays holding exactly 8 entries.
            for (int i = 0; i <= 7; i++)
            {
                list.Add(xlB[i]);
                list.Add(xlA[i]);
            }
            list.AddRange(new Control[] {
                txtBOXCNT, txtANCNT,                           // 박스입수 / 개별입수
                cboSilsa, cboStop, cboVat, cboOrGb,            // 실사 / 거래종료 / 과세 / 발주구분
                cboDsLotNm,                                    // 담당구역(존)
                cboLotNm,                                      // 보관위치(랙)
                cboDSNM,                                       // 대분류
                cboJSNM,                                       // 중분류
                cboSSNM,                                       // 소분류
                txtKG,                                         // 단위무게
                cboLabel,                                      // 라벨시트
                txtCust,                                       // 매입처코드
                txtCust1                                       // 매입처명
            });
            // NavNext uses this array snapshot, so later changes to the list have no effect on
            // navigation.
            _navOrder = list.ToArray();

            // '목록형' 컨트롤은 각 컨트롤 자체 처리(Enter→선택/검색이동)를 보존 → Enter 통합에서 제외.
            // 그 외 컨트롤은 Enter 이동 핸들러를 연결한다.
            var listPickers = new System.Collections.Generic.HashSet<Control> {
                txtJpCd,                       // 상품코드 검색창
                txtCust, txtCust1              // 매입처코드 / 매입처명(매입처검색 도우미)
            };
            foreach (var ctl in _navOrder)
            {
                // Null entries and the picker boxes are skipped. Each remaining control gets one
                // handler per call of this method.
                if (ctl == null || listPickers.Contains(ctl)) continue;
                ctl.KeyDown += new KeyEventHandler(Nav_KeyDown);
            }
        }

        // 다음 컨트롤로 포커스 이동 (콤보는 드롭다운 없이 포커스만)
        // - 숨김/비활성 컨트롤과 읽기전용 텍스트박스는 건너뜀
        private void NavNext(Control cur)
        {
            // The sender is found by a linear search. A control that is not in the list causes no
            // move.
            if (_navOrder == null || cur == null) return;
            int idx = Array.IndexOf(_navOrder, cur);
            if (idx < 0) return;
            for (int i = idx + 1; i < _navOrder.Length; i++)
            {
                var next = _navOrder[i];
                // Hidden, disabled and read-only text boxes are skipped. For example, if cboStop
                // is disabled, Enter in cboSilsa goes to cboVat. When nothing eligible follows,
                // focus stays where it is.
                if (next == null || !next.Visible || !next.Enabled) continue;
                if (next is TextBox tb && tb.ReadOnly) continue;
                next.Focus();
                return;
            }
        }

        /// <summary>
        /// Each name combo's change is handed to SyncComboIndex together with its paired code
        /// combo.
        /// </summary>
        private void cboSNm1_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboSNm1, cboSCD1);
        // 대/중분류 선택 즉시 하위 분류 목록 갱신
        private void cboDSNM_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sync runs before the sub-list reload, so the code combo already matches the new
            // major category when the middle categories are rebuilt.
            SyncComboIndex(cboDSNM, cboDSCD);
            LoadJungBunRyu();
        }
        private void cboJSNM_SelectedIndexChanged(object sender, EventArgs e)
        {
            SyncComboIndex(cboJSNM, cboJSCD);
            // A new middle category triggers the same sequence one level down: sync first, then
            // rebuild the minor category list.
            LoadSoBunRyu();
        }
        private void cboSSNM_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboSSNM, cboSSCD);
        private void cboSuGbNm_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboSuGbNm, cboSuGbCd);
        private void cboLotNm_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboLotNm, cboLotCd);
        private void cboPNm1_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboPNm1, cboPCD1);
        private void cboPNm2_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboPNm2, cboPCd2);
        /// <summary>
        /// The barcode buttons only move focus to their barcode text box.
        /// </summary>
        private void btnBoxBar_Click(object sender, EventArgs e) => txtBoxBar.Focus();
        private void btnEaBar_Click(object sender, EventArgs e) => txtEaBar.Focus();
        // === 계약단가 dgvSalePrice(특별단가그리드) 이벤트 핸들러 ===
        private void btnDangaSearch_Click(object sender, EventArgs e)
        {
            // [계약단가] 현재 상품(jpcd)의 거래처별 특별단가 조회
            try
            {
                // The grid is cleared before the product code is checked, so an empty code leaves
                // the grid empty.
                dgvSalePrice.Rows.Clear();
                string jpcd = txtJpCd.Text.Trim();
                if (string.IsNullOrEmpty(jpcd)) return;
                using (var conn = SylaFen.DbHelper.GetMainConnection())
                {
                    // The join to WJ030 limits results to customers in the same business whose
                    // category is 매출처 or 매출입. The join to WJ020 drops prices whose product is
                    // missing from WJ020. Rows come back sorted by customer code.
                    var rows = conn.Query(
                        @"SELECT a.custcd_060, b.sangho_030, a.boxga_060, a.eaga_060
                          FROM WJ060 a
                          INNER JOIN WJ030 b ON b.saup_030 = a.saup_060 AND b.custcd_030 = a.custcd_060
                          INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_060
                          WHERE a.saup_060 = @saup AND a.jpcd_060 = @jpcd
                            AND (b.custgb_030 = '매출처' OR b.custgb_030 = '매출입')
                          ORDER BY a.custcd_060",
                        new { saup = AppGlobals.SaupCd, jpcd });
                    foreach (var r in rows)
                    {
                        // Dapper's untyped rows are read through IDictionary. Values are added in
                        // grid column order: code, name, box price, unit price.
                        var row = (IDictionary<string, object>)r;
                        dgvSalePrice.Rows.Add(new object[] {
                            row["custcd_060"]?.ToString()?.Trim() ?? "",
                            row["sangho_030"]?.ToString()?.Trim() ?? "",
                            FmtPrice(row["boxga_060"]),
                            FmtPrice(row["eaga_060"]) });
                    }
                    // After a load the grid matches the database, so the unsaved-changes flag is
                    // cleared.
                    _salePriceDirty = false; // 조회 = 저장된 최신 상태
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.btnDangaSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MarkSalePriceDirty()
        {
            _salePriceDirty = true;
        }

        // 저장하지 않은 특별단가가 있으면 사용자에게 확인(예: 닫기/저장/새화면 전 호출).
        // 반환 false = 계속 진행하지 않음(취소). true = 진행해도 됨.
        private bool ConfirmSalePriceDiscard(string action)
        {
            // A clean grid returns true without asking. The default button is No, so pressing
            // Enter cancels. Yes clears the flag so a follow-up check does not ask again.
            if (!_salePriceDirty) return true;
            var r = MessageBox.Show(
                "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n\n저장하지 않고 " + action + " 하시겠습니까?",
                "특별단가", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (r != DialogResult.Yes) return false;
            _salePriceDirty = false;
            return true;
        }

        private void btnDangaSave_Click(object sender, EventArgs e)
        {
            // [계약단가] dgvSalePrice 행별 WJ060 UPSERT (현 상품 jpcd 기준)
            try
            {
                string jpcd = txtJpCd.Text.Trim();
                if (string.IsNullOrEmpty(jpcd)) { MessageBox.Show("먼저 상품을 조회하세요.", "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

                // 유효 행 + 0가(낱개가 0) 건수 집계 → 단일 확인(2단계 X). 0가 행은 기존 거래처 특별단가를 '삭제'시킴.
                int cntDan = 0, cntZeroDan = 0;
                // The first pass only counts rows. Rows with a blank customer code are skipped
                // here and in the write pass. A blank or unreadable unit price parses to 0 and is
                // counted as a deletion; for example, 5 rows with 2 blank unit prices report 5
                // saves and 2 deletions.
                foreach (DataGridViewRow r in dgvSalePrice.Rows)
                {
                    if (r.IsNewRow) continue;
                    if (string.IsNullOrEmpty(r.Cells["custcd_060"].Value?.ToString()?.Trim())) continue;
                    cntDan++;
                    if (ParseDanga(r.Cells["eaga_060"].Value?.ToString()) == 0m) cntZeroDan++;
                }
                if (cntDan == 0) { MessageBox.Show("저장할 특별단가가 없습니다.", "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                string msgDan = "상품 [" + txtJPNM.Text.Trim() + "] 의 특별단가 " + cntDan + "건을 저장합니다.";
                if (cntZeroDan > 0) msgDan += "\n\n⚠ 그중 낱개가가 0 인 " + cntZeroDan + "건은 삭제됩니다.";
                msgDan += "\n\n저장하시겠습니까?";
                // The question defaults to No, so nothing is written unless the user explicitly
                // confirms.
                if (MessageBox.Show(msgDan, "특별단가 저장", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

                // Each row runs its own statements on one connection. If a later row throws,
                // earlier rows stay written, the error is shown and the dirty flag stays set.
                using (var conn = SylaFen.DbHelper.GetMainConnection())
                {
                    foreach (DataGridViewRow r in dgvSalePrice.Rows)
                    {
                        if (r.IsNewRow) continue;
                        string custcd = r.Cells["custcd_060"].Value?.ToString()?.Trim();
                        if (string.IsNullOrEmpty(custcd)) continue;

                        decimal bx = 0m, eg = 0m;
                        // Commas are removed first. A failed parse leaves the out value at 0,
                        // which for the unit price leads to deletion below.
                        decimal.TryParse(r.Cells["boxga_060"].Value?.ToString()?.Replace(",", ""), out bx);
                        decimal.TryParse(r.Cells["eaga_060"].Value?.ToString()?.Replace(",", ""), out eg);
                        // Both prices are rounded to two decimals using Math.Round's
                        // midpoint-to-even rule. For example, 1234.565 becomes 1234.56.
                        bx = Math.Round(bx, 2); eg = Math.Round(eg, 2);

                        // UPDATE 시도 후 행이 없으면 INSERT
                        int upd = conn.Execute(
                            @"UPDATE WJ060 SET boxga_060=@b, eaga_060=@e, sys_delete=@u,
                                sys_update=convert(varchar(50),cast(getdate() as datetime),20)
                              WHERE saup_060=@saup AND custcd_060=@cust AND jpcd_060=@jpcd",
                            new { saup = AppGlobals.SaupCd, cust = custcd, jpcd = jpcd, b = bx, e = eg, u = AppGlobals.EmpCd });
                        // Zero affected rows means no price existed for this business, customer
                        // and product, so a new row is inserted with the same values.
                        if (upd <= 0)
                        {
                            // The INSERT writes both the BOX price and the unit price from the grid.
                            conn.Execute(
                                @"INSERT INTO WJ060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060, sys_user, sys_insert, sys_update, sys_delete)
                                  VALUES (@saup, @cust, @jpcd, @b, @e, @u, convert(varchar(50),cast(getdate() as datetime),20), convert(varchar(50),cast(getdate() as datetime),20), convert(varchar(50),cast(getdate() as datetime),20))",
                                new { saup = AppGlobals.SaupCd, cust = custcd, jpcd = jpcd, b = bx, e = eg, u = AppGlobals.EmpCd });
                        }

                        // 낱개가 = 0 -> 기존 특별단가 있으면 제거(단가 미등록 효과). UPSERT 다음에 평가.
                        conn.Execute(
                            @"DELETE FROM WJ060 WHERE saup_060=@saup AND custcd_060=@cust AND jpcd_060=@jpcd AND eaga_060 = 0",
                            new { saup = AppGlobals.SaupCd, cust = custcd, jpcd = jpcd });
                    }
                }
                _salePriceDirty = false; // 저장 완료
                // The success message and flag reset are reached only when every row finished
                // without an exception.
                MessageBox.Show("저장 되었습니다.", "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.btnDangaSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds the txtBGa and txtGa amounts to every grid row and clamps results below 0 to 0. For
        /// example, a unit price of 1,000 plus -1,500 becomes 0. The box price column changes only
        /// when _useBoxGa is set.
        /// </summary>
        private void ApplyDangaGagam()
        {
            // 가감(상대량) 적용: 입력한 증감값을 그리드 모든 행의 BOX가/낱개가에 가산 (0 미만은 0).
            decimal dBox = ParseDanga(txtBGa.Text);
            decimal dEa = ParseDanga(txtGa.Text);
            foreach (DataGridViewRow r in dgvSalePrice.Rows)
            {
                if (r.IsNewRow) continue;
                if (_useBoxGa)
                {
                    decimal curBox = ParseDanga(r.Cells["boxga_060"].Value?.ToString());
                    decimal newBox = curBox + dBox;
                    if (newBox < 0m) newBox = 0m;
                    r.Cells["boxga_060"].Value = FmtPrice(newBox);
                }
                decimal curEa = ParseDanga(r.Cells["eaga_060"].Value?.ToString());
                decimal newEa = curEa + dEa;
                if (newEa < 0m) newEa = 0m;
                r.Cells["eaga_060"].Value = FmtPrice(newEa);
            }
        }

        /// <summary>
        /// Strips commas and returns 0 for blank or unreadable text. For example, "1,250" gives
        /// 1250 and "abc" gives 0.
        /// </summary>
        private static decimal ParseDanga(string t)
        {
            if (!string.IsNullOrWhiteSpace(t) && decimal.TryParse(t.Replace(",", "").Trim(), out decimal v)) return v;
            return 0m;
        }

        private void btnDangaIlgwal_Click(object sender, EventArgs e)
        {
            // Overwrites every row with absolute values instead of adding to them. A blank txtEaGa
            // sets every unit price to 0, which would delete all those rows on save.
            decimal boxV = ParseDanga(txtBoxGa.Text);
            decimal eaV = ParseDanga(txtEaGa.Text);
            foreach (DataGridViewRow r in dgvSalePrice.Rows)
            {
                if (r.IsNewRow) continue;
                if (_useBoxGa) r.Cells["boxga_060"].Value = FmtPrice(boxV);
                r.Cells["eaga_060"].Value = FmtPrice(eaV);
            }
        }

        // === 담당구역등록 dgvOrder 대표 이벤트 핸들러 ===
        private void btnDsSearch_Click(object sender, EventArgs e)
        {
            // [담당구역] 상품 목록 검색 (WJ020 -> 그리드 로드)
            // 담당구역(dslot) 컬럼은 현 DB에 복원이 필요하므로, 일단 jpcd/jpnm만 먼저 채움.
            try
            {
                // The grid is cleared first, so a query error leaves it empty. The error is logged
                // with no message to the user.
                dgvOrder.Rows.Clear();
                using (var conn = SylaFen.DbHelper.GetMainConnection())
                {
                    var sql = @"SELECT j.jpcd_020, j.jpnm_020, '' AS dslotnm FROM WJ020 j WHERE 1=1 ";
                    var p = new DynamicParameters();
                    p.Add("saup", AppGlobals.SaupCd);

                    // 보관위치(lot) 필터 - 목록에 보이는 항목으로만 (lot만 -> dslot 복원 전까지는 jpcd/jpnm)
                    string sLot = "";
                    // The lot code is taken from cboSearchLotCd at the same index as the selected
                    // name. No selection or an out-of-range index means no filter.
                    int iL = cboSearchLotNm.SelectedIndex; if (iL >= 0 && iL < cboSearchLotCd.Items.Count) sLot = cboSearchLotCd.Items[iL]?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(sLot)) { sql += " AND j.lot_020 = @lot "; p.Add("lot", sLot); }

                    sql += " ORDER BY j.jpnm_020 ASC";

                    var rows = conn.Query(sql, p);
                    foreach (var r in rows)
                    {
                        var row = (IDictionary<string, object>)r;
                        // The zone column starts blank, the check column starts false, and Tag
                        // holds an empty zone code until a bulk set fills it.
                        int idx = dgvOrder.Rows.Add(new object[] {
                            (row["jpcd_020"]?.ToString()?.Trim() ?? ""),
                            (row["jpnm_020"]?.ToString()?.Trim() ?? ""),
                            (row["dslotnm"]?.ToString()?.Trim() ?? ""),   // 아직 복원 전이므로 비워둠
                            false
                        });
                        dgvOrder.Rows[idx].Tag = "";
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN00201.btnDsSearch", ex); }
        }
        private void btnDsAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvOrder.Rows) r.Cells["chk"].Value = true;
        }
        private void btnDsRev_Click(object sender, EventArgs e)
        {
            // A null check cell reads as false, so it becomes checked.
            foreach (DataGridViewRow r in dgvOrder.Rows) { bool v = (r.Cells["chk"].Value as bool?) ?? false; r.Cells["chk"].Value = !v; }
        }
        private void btnDsClear_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvOrder.Rows) r.Cells["chk"].Value = false;
        }
        private void btnDsIlgwal_Click(object sender, EventArgs e)
        {
            // The code is taken from cboSvDsCd at the selected name's index. It stays "" when
            // nothing is selected, even if text was typed.
            string txt = cboSvDsNm.Text.Trim();
            string cd = "";
            int i = cboSvDsNm.SelectedIndex;
            if (i >= 0 && i < cboSvDsCd.Items.Count) cd = cboSvDsCd.Items[i]?.ToString()?.Trim();
            foreach (DataGridViewRow r in dgvOrder.Rows)
            {
                // Only cells holding true are updated. The confirmation message appears even when
                // no row is checked.
                if (((bool?)r.Cells["chk"].Value) == true)
                {
                    r.Cells["dslot"].Value = txt;
                    r.Tag = cd; // 담당구역 코드 보존
                }
            }
            MessageBox.Show("담당구역 일괄 세팅 되었습니다.", "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        private void btnDsSave_Click(object sender, EventArgs e)
        {
            // 담당구역 컬럼 복원 전까지 저장 불가 안내
            MessageBox.Show("담당구역(dslot_020) 컬럼이 현 DB에 없어 저장할 수 없습니다." + Environment.NewLine +
                            "담당구역 기능을 사용하려면 WJ020.dslot_020 컬럼 복원이 필요합니다.",
                            "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // === 위치관리 dgvLot 대표 이벤트 핸들러 ===
        private void btnLotSearch_Click(object sender, EventArgs e)
        {
            // [위치관리] 상품 검색 (대상 그리드만 채움. 원본 테이블 속성은 변경하지 않음)
            try
            {
                dgvLot.Rows.Clear();
                using (var conn = SylaFen.DbHelper.GetMainConnection())
                {
                    // The LEFT JOIN on WJ010 rows with gubun 'L' keeps products whose lot has no
                    // matching location entry, showing them with a blank location name.
                    var sql = @"SELECT j.jpcd_020, j.jpnm_020, ISNULL(w.name_010,'') AS lotnm, j.lot_020
                                FROM WJ020 j
                                LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L' AND w.code_010=j.lot_020
                                WHERE 1=1 ";
                    var p = new DynamicParameters();
                    p.Add("saup", AppGlobals.SaupCd);

                    // 보관위치(lot) 필터 - 목록에 보이는 항목으로만
                    string sLot = "";
                    int iL = cboSearchLotNm1.SelectedIndex; if (iL >= 0 && iL < cboSearchLotCd1.Items.Count) sLot = cboSearchLotCd1.Items[iL]?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(sLot)) { sql += " AND j.lot_020 = @lot "; p.Add("lot", sLot); }

                    sql += " ORDER BY j.jpnm_020 ASC";

                    var rows = conn.Query(sql, p);
                    foreach (var r in rows)
                    {
                        var row = (IDictionary<string, object>)r;
                        int idx = dgvLot.Rows.Add(new object[] {
                            (row["jpcd_020"]?.ToString()?.Trim() ?? ""),
                            (row["jpnm_020"]?.ToString()?.Trim() ?? ""),
                            (row["lotnm"]?.ToString()?.Trim() ?? ""),
                            false
                        });
                        // Tag holds the product's current lot code, which the bulk set below
                        // replaces for checked rows.
                        dgvLot.Rows[idx].Tag = (row["lot_020"]?.ToString()?.Trim() ?? "");
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN00201.btnLotSearch", ex); }
        }
        private void btnLotAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvLot.Rows) r.Cells["chk"].Value = true;
        }
        private void btnLotRev_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvLot.Rows) { bool v = (r.Cells["chk"].Value as bool?) ?? false; r.Cells["chk"].Value = !v; }
        }
        private void btnLotClear_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvLot.Rows) r.Cells["chk"].Value = false;
        }
        private void btnLotIlgwal_Click(object sender, EventArgs e)
        {
            string txt = cboSearchLotNm2.Text.Trim();
            string cd = "";
            int i = cboSearchLotNm2.SelectedIndex;
            // As in the zone tab, the code comes from cboSearchLotCd2 at the selected name's
            // index. Only checked rows get the new location name and code in Tag.
            if (i >= 0 && i < cboSearchLotCd2.Items.Count) cd = cboSearchLotCd2.Items[i]?.ToString()?.Trim();
            foreach (DataGridViewRow r in dgvLot.Rows)
            {
                if (((bool?)r.Cells["chk"].Value) == true)
                {
                    r.Cells["lot"].Value = txt;
                    r.Tag = cd; // 위치 코드 보존
                }
            }
            MessageBox.Show("위치 일괄 세팅 되었습니다.", "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

/*
 * Event handlers for a product form. They cover printing the result grid with a summary of active
 * filters, choosing a printer, confirming close, purchase-customer lookup, and new-versus-existing
 * product detection when the code is entered. Enter moves focus through a fixed list of inputs,
 * and each name combo keeps a parallel code combo at the same index. The special price grid is
 * loaded per product, tracked by the _salePriceDirty flag, adjusted in bulk and written back row
 * by row. The area tab lists products, manages check marks and stamps a chosen area name and code
 * onto checked rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;


namespace SylaFen;

public partial class frmDN0020
{
    // ── 인쇄: 조회 결과 그리드를 조회 조건과 함께 출력 ──
    private void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing stops with a warning when the grid has no rows.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("조회된 데이터가 없습니다.", "인쇄",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // 조회 조건 수집
        var filters = new List<string>();

        // A filter is listed only when its text is non-blank.
        if (!string.IsNullOrWhiteSpace(txtSearchNm.Text))
            filters.Add($"검색: {txtSearchNm.Text.Trim()}");

        if (!string.IsNullOrWhiteSpace(txtCustCd.Text))
            filters.Add($"매입처: {txtCustCd.Text.Trim()} {txtCustNm.Text.Trim()}");

        if (!string.IsNullOrWhiteSpace(cboStopGb.Text))
            filters.Add($"중단구분: {cboStopGb.Text.Trim()}");

        if (!string.IsNullOrWhiteSpace(cboSearchOrGb.Text))
            filters.Add($"주문구분: {cboSearchOrGb.Text.Trim()}");

        // Category combos are included when FilterCode returns a non-empty code, but the printed
        // label shows the combo's visible text.
        if (!string.IsNullOrEmpty(FilterCode(cboFDsLot)))
            filters.Add($"담당구역: {cboFDsLot.Text.Trim()}");

        if (!string.IsNullOrEmpty(FilterCode(cboFLot)))
            filters.Add($"위치: {cboFLot.Text.Trim()}");

        if (!string.IsNullOrEmpty(FilterCode(cboFSort1)))
            filters.Add($"대분류: {cboFSort1.Text.Trim()}");

        if (!string.IsNullOrEmpty(FilterCode(cboFSort2)))
            filters.Add($"중분류: {cboFSort2.Text.Trim()}");

        if (!string.IsNullOrEmpty(FilterCode(cboFSort3)))
            filters.Add($"소분류: {cboFSort3.Text.Trim()}");

        // Two filters give "[ 검색: abc   매입처: 001 ABC ]", with three spaces between them. No
        // filters give an empty string.
        string filterText = filters.Count > 0
            ? "[ " + string.Join("   ", filters) + " ]"
            : "";

        GridReportHelper.PrintGrid(this, dgv, "상품정보", filterText);
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        try
        {
            // UseEXDialog requests the newer style of print dialog.
            using var dlg = new PrintDialog { UseEXDialog = true };
            string cur = AppGlobals.PrinterFor(this);
            // The dialog is preselected with the printer saved for this form. The inner catch lets
            // the dialog still open when that name cannot be assigned.
            if (!string.IsNullOrEmpty(cur)) { try { dlg.PrinterSettings.PrinterName = cur; } catch { } }
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // The name is read back through PrinterFor after saving, so the message shows what
                // will actually be used.
                AppGlobals.SavePrinterName(dlg.PrinterSettings.PrinterName, this);
                MessageBox.Show("프린터: " + AppGlobals.PrinterFor(this), "프린터",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch { }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        // Text is the form caption, so the question names this screen.
        if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question)
            == DialogResult.Yes)
        {
            Close();
        }
    }

    // Enter → 조회
    private void txtSearchNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Handled and SuppressKeyPress keep Enter from reaching the text box after the search
        // runs.
        if (e.KeyCode == Keys.Return)
        {
            ProSearch();
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
    }

    // Enter / F1 → 매입처검색
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            // Return only suppresses the key press, while F1 also marks it handled. Both open the
            // same customer search.
            case Keys.Return:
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

    // 매입처명이 바뀌면 매입처코드도 비움
    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change to the name clears the code. A stale code can therefore never pair with an
        // edited name.
        txtCustCd.Text = "";
    }

    // Enter → 조회
    private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            ProSearch();
        }
    }

    // 매입처명이 비어 있으면 포커스만 이동, 있으면 매입처검색
    private void btnPickCust_Click(object sender, EventArgs e)
    {
        // With a blank name the button only focuses the name box, and no search popup opens.
        if (txtCustNm.Text.Trim().Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        DoCustSearch20();
    }

    // 매입처 검색 팝업 → 선택 결과로 조회
    private void DoCustSearch20()
    {
        // A null Text is treated as empty before trimming.
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            // A count query runs before the popup so that a keyword with no matches gets a message
            // instead of an empty popup. If that check fails, it returns true and the popup opens
            // anyway.
            if (!CustExistsForPurchase(kw))
            {
                MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCustNm.SelectAll();
                return;
            }

            // A null result means the popup was closed without a choice, so the fields stay as
            // they were.
            CustSearchResult r = CustSearchHelper.Search(kw, "매입처", "", this);
            if (r == null) return;

            // Setting the name fires txtCustNm_TextChanged, which blanks the code. The code is
            // therefore assigned afterwards, or it would be wiped.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;

            // A result without a code shows a message and skips the search.
            if (string.IsNullOrWhiteSpace(r.CustCd))
            {
                MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0020.DoCustSearch20", ex);
        }
    }

    /// <summary>
    /// Selects the first non-blank item only when the combo has items and no text. For items "",
    /// "A", "B" with empty text it selects index 1, and null items count as blank.
    /// </summary>
    private static void SetFirstItemIfEmpty(ComboBox cbo)
    {
        if (cbo == null || cbo.Items.Count == 0) return;
        if ((cbo.Text ?? "").Trim().Length > 0) return;
        for (int i = 0; i < cbo.Items.Count; i++)
        {
            if ((cbo.Items[i] ?? "").ToString().Trim().Length > 0)
            {
                cbo.SelectedIndex = i;
                return;
            }
        }
    }

    /// <summary>
    /// Counts customers in the business unit whose code equals kw or whose name contains it,
    /// limited to types 매입처 and 매출입. An empty saup falls back to AppGlobals.SaupCd.
    /// </summary>
    private bool CustExistsForPurchase(string kw, string saup = null)
    {
        if (string.IsNullOrWhiteSpace(kw)) return false;
        try
        {
            string s = string.IsNullOrEmpty(saup) ? AppGlobals.SaupCd : saup;
            using var cn = DbHelper.GetMainConnection();
            return cn.ExecuteScalar<int>(
                @"SELECT COUNT(*) FROM WJ030
                  WHERE saup_030 = @S
                    AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                    AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                new { S = s, K = kw, KL = "%" + kw + "%" }) > 0;
        }
        catch (Exception ex)
        {
            // On a database error the method answers true, so the caller proceeds to the search
            // popup.
            ErrorLogger.Log("frmDN0020.CustExistsForPurchase", ex);
            // 확인에 실패해도 검색 팝업은 진행합니다.
            return true;
        }
    }

    // Enter: 없는 상품코드면 신규, 있으면 상품 조회 후 다음 입력칸으로 이동
    private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return:
                // The trimmed code is kept in _fdsJpCd before the existence check.
                _fdsJpCd = this.txtJpCd.Text.Trim();
                // A non-empty code missing from WJ020 starts a new product. An empty or existing
                // code runs the product search. Focus moves to the next input in both cases.
                if (_fdsJpCd.Length > 0 && !JpCdExists(_fdsJpCd))
                    ProNew();
                else
                    ProSearchPumMok();
                NavNext(this.txtJpCd);
                e.Handled = true;
                e.SuppressKeyPress = true;
                break;
        }
    }

    /// <summary>
    /// Checks WJ020 by product code alone. On error it returns true, so txtJpCd_KeyDown takes the
    /// search path rather than starting a new product.
    /// </summary>
    private bool JpCdExists(string jpcd)
    {
        try
        {
            using var cn = DbHelper.GetMainConnection();
            return cn.ExecuteScalar<int>(
                @"SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = jpcd }) > 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0020.JpCdExists", ex);
            return true;
        }
    }

    // Enter 로 이동할 입력칸 순서 등록
    private void WireNavEvents()
    {
        var eaCtls = new System.Windows.Forms.TextBox[] { txtEAGAa, txtEAGAb, txtEAGAc, txtEAGAd, txtEAGAe, txtEAGAf, txtEAGAg, txtEAGAh };
        var gaCtls = new System.Windows.Forms.TextBox[] { txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };
        var order = new List<System.Windows.Forms.Control>
        {
            txtJpCd, txtFmcode, txtJPNM, txtYakName, txtCarName, txtUNIT, txtDANWI, txtOrigin1
        };
        // Each pass adds the box price and then the unit price for the same letter. The order is
        // txtBOXGAa, txtEAGAa, txtBOXGAb, and so on up to txtEAGAh, which is 16 controls.
        for (int i = 0; i <= 7; i++) { order.Add(gaCtls[i]); order.Add(eaCtls[i]); }   // 박스가(a…h) → 낱개가(a…h)
        order.AddRange(new System.Windows.Forms.Control[]
        {
            txtBOXCNT, txtANCNT,
            cboSilsa, cboStop, cboVat, cboOrGb,
            cboDsLotNm, cboLotNm,
            cboDSNM, cboJSNM, cboSSNM,
            txtKG, cboLabel,
            txtCust, txtCust1
        });
        // The order holds 8 leading inputs, 16 price boxes and 15 trailing controls, for 39 in
        // total.
        _navOrder = order.ToArray();

        // 자체 KeyDown 처리가 있거나 이동 대상이 아닌 칸은 제외
        var skipTab = new HashSet<System.Windows.Forms.Control>
        {
            txtJpCd,
            txtCust,
            txtCust1
        };
        foreach (var ctl in _navOrder)
            if (ctl != null && !skipTab.Contains(ctl))
                ctl.KeyDown += Nav_KeyDown;
    }

    private void Nav_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        // Keys.Enter and Keys.Return are the same value, so this matches the Return checks used
        // elsewhere.
        if (e.KeyCode != System.Windows.Forms.Keys.Enter) return;
        e.Handled = true;
        e.SuppressKeyPress = true;
        NavNext(sender as System.Windows.Forms.Control);
    }

    private void NavNext(System.Windows.Forms.Control cur)
    {
        // If the order has not been built yet, or there is no sender, focus stays where it is.
        if (_navOrder == null || cur == null) return;
        // IndexOf compares references. A control missing from the list gives -1, and nothing
        // happens.
        int i = System.Array.IndexOf(_navOrder, cur);
        if (i < 0) return;
        for (int j = i + 1; j < _navOrder.Length; j++)
        {
            var next = _navOrder[j];
            // The loop skips hidden, disabled and read-only text boxes. It does not wrap, so Enter
            // on the last usable control leaves focus in place.
            if (next == null || !next.Visible || !next.Enabled) continue;
            if (next is System.Windows.Forms.TextBox ntb && ntb.ReadOnly) continue;
            next.Focus();
            return;
        }
    }

    // cboSNm 클릭 → cboSCD.ListIndex = cboSNm.ListIndex
    private void cboSNm1_SelectedIndexChanged(object sender, EventArgs e)
        => SyncComboIndex(cboSNm1, cboSCD1);

    // cboDSNM 클릭 → cboDSCD.ListIndex = cboDSNM.ListIndex
    private void cboDSNM_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The code combo is synced first, so the middle categories load after cboDSCD has moved to
        // the new index.
        SyncComboIndex(cboDSNM, cboDSCD);
        LoadJungBunRyu();
    }

    // cboJSNM 클릭 → cboJSCD.ListIndex = cboJSNM.ListIndex
    private void cboJSNM_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same order as the large category: sync the code, then reload the small categories.
        SyncComboIndex(cboJSNM, cboJSCD);
        LoadSoBunRyu();
    }

    // cboSSNM 클릭 → cboSSCD.ListIndex = cboSSNM.ListIndex
    private void cboSSNM_SelectedIndexChanged(object sender, EventArgs e)
        => SyncComboIndex(cboSSNM, cboSSCD);

    // cboSuGbNm 클릭 → cboSuGbCd.ListIndex = cboSuGbNm.ListIndex
    private void cboSuGbNm_SelectedIndexChanged(object sender, EventArgs e)
        => SyncComboIndex(cboSuGbNm, cboSuGbCd);

    // cboLotNm 클릭 → cboLotCd.ListIndex = cboLotNm.ListIndex
    private void cboLotNm_SelectedIndexChanged(object sender, EventArgs e)
        => SyncComboIndex(cboLotNm, cboLotCd);

    // cboPNm1 클릭 → cboPCD1.ListIndex = cboPNm1.ListIndex
    private void cboPNm1_SelectedIndexChanged(object sender, EventArgs e)
        => SyncComboIndex(cboPNm1, cboPCD1);

    // cboPNm2 클릭 → cboPCd2.ListIndex = cboPNm2.ListIndex
    private void cboPNm2_SelectedIndexChanged(object sender, EventArgs e)
        => SyncComboIndex(cboPNm2, cboPCd2);

    // 바코드 입력창으로 포커스 이동
    private void btnBoxBar_Click(object sender, EventArgs e)
    {
        // The ... button only moves focus to the barcode box.
        txtBoxBar.Focus();
    }

    private void btnEaBar_Click(object sender, EventArgs e)
    {
        txtEaBar.Focus();
    }

    // ── 계약단가 조회 (WJ060 JOIN WJ030: 매출처/매출입 거래처별 특별단가) ──
    private void btnDangaSearch_Click(object sender, EventArgs e)
    {
        try
        {
            // The grid is cleared before the product code check, so a blank code leaves an empty
            // grid.
            dgvSalePrice.Rows.Clear();

            string jpcd = txtJpCd.Text.Trim();
            if (string.IsNullOrEmpty(jpcd)) return;

            using var cn = DbHelper.GetMainConnection();

            // Rows are special prices for this product and business unit, joined to customers of
            // type 매출처 or 매출입. Scope.SqlCustIn adds text built from the two column names, and
            // Scope.Sacd is passed as @sacd.
            foreach (var row in cn.Query(@"
                SELECT a.custcd_060,
                       b.sangho_030,
                       a.boxga_060,
                       a.eaga_060
                FROM WJ060 a
                INNER JOIN WJ030 b
                    ON b.saup_030    = a.saup_060
                   AND b.custcd_030  = a.custcd_060
                INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_060
                WHERE a.saup_060=@saup AND a.jpcd_060=@jpcd
                  AND (b.custgb_030 = '매출처' OR b.custgb_030 = '매출입') "
                + Scope.SqlCustIn("a.custcd_060", "a.saup_060")
                + "ORDER BY a.custcd_060",
                new { saup = AppGlobals.SaupCd, jpcd, sacd = Scope.Sacd }))
            {
                // Values follow the grid's column order, and the two prices are formatted by
                // FmtPrice.
                dgvSalePrice.Rows.Add(
                    row.custcd_060?.ToString()?.Trim() ?? "",
                    row.sangho_030?.ToString()?.Trim() ?? "",
                    FmtPrice(row.boxga_060),
                    FmtPrice(row.eaga_060));
            }
            // A freshly loaded grid counts as unchanged.
            _salePriceDirty = false;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0020.btnDangaSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, "계약단가",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void MarkSalePriceDirty()
    {
        _salePriceDirty = true;
    }

    // 저장하지 않은 특별단가 변경이 있으면 계속할지 확인
    private bool ConfirmSalePriceDiscard(string action)
    {
        // This returns true when nothing is pending. Answering No (the default button) keeps the
        // flag and returns false. Answering Yes clears the flag so the same changes are not asked
        // about again.
        if (!_salePriceDirty) return true;
        if (MessageBox.Show(
                "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n\n저장하지 않고 " + action + " 하시겠습니까?",
                "특별단가", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            return false;
        _salePriceDirty = false;
        return true;
    }

    // ── 계약단가 저장 (dgvSalePrice → WJ060 UPDATE / INSERT, 낱개가 0 은 DELETE) ──
    private void btnDangaSave_Click(object sender, EventArgs e)
    {
        try
        {
            // Rows are keyed by the product code in txtJpCd, so saving requires it.
            string jpcd = txtJpCd.Text.Trim();
            if (string.IsNullOrEmpty(jpcd))
            {
                MessageBox.Show("먼저 상품을 조회하세요.", "계약단가",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 저장 대상 행 수 확인
            int dirty = 0, zeroCount = 0;
            foreach (DataGridViewRow row in dgvSalePrice.Rows)
            {
                if (row.IsNewRow) continue;
                string cd = row.Cells["custcd_060"].Value?.ToString()?.Trim();
                if (string.IsNullOrEmpty(cd)) continue;
                dirty++;
                if (ParseDanga(row.Cells["eaga_060"].Value?.ToString()) == 0) zeroCount++;
            }
            if (dirty == 0)
            {
                MessageBox.Show("저장할 특별단가가 없습니다.", "계약단가",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // 낱개단가 0 인 행은 저장이 아니라 DELETE 로 처리됨 — 사용자에게 사전 고지
            string ask = $"상품 [{txtJPNM.Text.Trim()}] 의 특별단가 {dirty}건을 저장합니다.";
            if (zeroCount > 0)
                ask += $"\n\n⚠ 그중 낱개가가 0 인 {zeroCount}건은 삭제됩니다.";
            ask += "\n\n저장하시겠습니까?";
            if (MessageBox.Show(ask, "특별단가 저장", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // Statements run one at a time on this connection with no enclosing transaction. An
            // exception stops at the current row, and earlier rows stay written.
            using var cn = DbHelper.GetMainConnection();
            foreach (DataGridViewRow row in dgvSalePrice.Rows)
            {
                if (row.IsNewRow) continue;
                string cust = row.Cells["custcd_060"].Value?.ToString()?.Trim();
                if (string.IsNullOrEmpty(cust)) continue;

                decimal boxga = 0, eaga = 0;
                // An unparseable cell leaves 0. Commas are removed and values rounded to 2 places,
                // so "1,234.567" is stored as 1234.57.
                decimal.TryParse(row.Cells["boxga_060"].Value?.ToString()?.Replace(",", ""), out boxga);
                decimal.TryParse(row.Cells["eaga_060"].Value?.ToString()?.Replace(",", ""), out eaga);
                boxga = Math.Round(boxga, 2);
                eaga = Math.Round(eaga, 2);

                // n is the number of updated rows. Each row is updated, then inserted if no row
                // matched, then deleted if the stored unit price is 0, so a zero-price row is
                // written and then removed. sys_update uses SQL Server style 20, yyyy-mm-dd
                // hh:mi:ss.
                int n = cn.Execute(
                    @"UPDATE WJ060 SET boxga_060=@b, eaga_060=@e, sys_delete=@u,
                          sys_update=convert(varchar(50),cast(getdate() as datetime),20)
                      WHERE saup_060=@saup AND custcd_060=@cust AND jpcd_060=@jpcd",
                    new
                    {
                        b = boxga,
                        e = eaga,
                        u = AppGlobals.EmpCd,
                        saup = AppGlobals.SaupCd, cust,
                        jpcd = jpcd
                    });

                // 없으면 신규 INSERT
                if (n <= 0)
                {
                    // The INSERT writes both the box price and the unit price. All three
                    // timestamp columns get the same current time.
                    cn.Execute(
                        @"INSERT INTO WJ060 (saup_060, custcd_060, jpcd_060,
                              boxga_060, eaga_060, sys_user, sys_insert, sys_update, sys_delete)
                          VALUES (@saup, @cust, @jpcd,
                              @b, @e, @u,
                              convert(varchar(50),cast(getdate() as datetime),20),
                              convert(varchar(50),cast(getdate() as datetime),20),
                              convert(varchar(50),cast(getdate() as datetime),20))",
                        new { saup = AppGlobals.SaupCd, cust, jpcd, b = boxga, e = eaga, u = AppGlobals.EmpCd });
                }

                // 낱개가=0 행은 삭제
                cn.Execute(
                    @"DELETE FROM WJ060 WHERE saup_060=@saup AND custcd_060=@cust AND jpcd_060=@jpcd AND eaga_060 = 0",
                    new { saup = AppGlobals.SaupCd, cust, jpcd });
            }

            // The flag clears only after every row succeeded, so an error leaves the changes
            // counted as unsaved.
            _salePriceDirty = false;
            MessageBox.Show("저장 되었습니다.", "계약단가",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0020.btnDangaSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, "계약단가",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // 모든 행의 단가에 차액 가감 (음수는 0)
    private void ApplyDangaGagam()
    {
        // Blank or invalid difference boxes parse as 0 and leave those prices unchanged.
        decimal sdG = ParseDanga(txtBGa.Text);
        decimal gaG = ParseDanga(txtGa.Text);
        foreach (DataGridViewRow row in dgvSalePrice.Rows)
        {
            if (row.IsNewRow) continue;
            // The box price is adjusted only when _useBoxGa is set, while the unit price is always
            // adjusted. For example, a box price of 1,000 with a difference of -1,500 gives -500,
            // which is clamped to 0.
            if (_useBoxGa)
            {
                decimal box = ParseDanga(row.Cells["boxga_060"].Value?.ToString()) + sdG;
                if (box < 0) box = 0;
                row.Cells["boxga_060"].Value = FmtPrice(box);
            }
            decimal ea = ParseDanga(row.Cells["eaga_060"].Value?.ToString()) + gaG;
            if (ea < 0) ea = 0;
            row.Cells["eaga_060"].Value = FmtPrice(ea);
        }
    }

    // 콤마 제거 후 decimal 변환, 실패 시 0
    private static decimal ParseDanga(string t)
    {
        // "1,200" gives 1200 and "-50" gives -50, while blank or text such as "abc" gives 0.
        if (!string.IsNullOrWhiteSpace(t) && decimal.TryParse(t.Replace(",", "").Trim(), out var v))
            return v;
        return 0;
    }

    // 입력한 박스가/낱개가를 모든 행에 일괄 적용
    private void btnDangaIlgwal_Click(object sender, EventArgs e)
    {
        // A blank unit-price box sets every row to 0. Those rows are then deleted on save.
        decimal boxGa = ParseDanga(txtBoxGa.Text);
        decimal eaGa  = ParseDanga(txtEaGa.Text);
        foreach (DataGridViewRow row in dgvSalePrice.Rows)
        {
            if (row.IsNewRow) continue;
            if (_useBoxGa)
                row.Cells["boxga_060"].Value = FmtPrice(boxGa);
            row.Cells["eaga_060"].Value = FmtPrice(eaGa);
        }
    }

    // ── 담당구역 지정 대상 상품 조회 ──
    private void btnDsSearch_Click(object sender, EventArgs e)
    {
        try
        {
            // Each search replaces the whole list.
            dgvOrder.Rows.Clear();
            using var cn = DbHelper.GetMainConnection();

            // '' AS dslotnm leaves the current-area column blank on every row. WHERE 1=1 lets the
            // optional lot filter be appended with AND.
            string sql = "SELECT j.jpcd_020, j.jpnm_020, '' AS dslotnm FROM WJ020 j WHERE 1=1 ";
            var p = new DynamicParameters();
            p.Add("saup", AppGlobals.SaupCd);
            string lotSel = "";
            // The lot code is taken from the hidden code combo at the name combo's index. An index
            // of -1 or one past the code list adds no filter.
            int li = cboSearchLotNm.SelectedIndex;
            if (li >= 0 && li < cboSearchLotCd.Items.Count) lotSel = cboSearchLotCd.Items[li]?.ToString()?.Trim();
            if (!string.IsNullOrEmpty(lotSel)) { sql += " AND j.lot_020 = @lot "; p.Add("lot", lotSel); }
            sql += " ORDER BY j.jpnm_020 ASC";

            foreach (var row in cn.Query(sql, p))
            {
                int idx = dgvOrder.Rows.Add(
                    row.jpcd_020?.ToString()?.Trim() ?? "",
                    row.jpnm_020?.ToString()?.Trim() ?? "",
                    row.dslotnm?.ToString()?.Trim() ?? "",
                    false);
                // An empty Tag means no area code has been assigned yet. btnDsIlgwal_Click stores
                // the chosen code here.
                dgvOrder.Rows[idx].Tag = "";
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0020.btnDsSearch", ex); }
    }

    // 전체 선택
    private void btnDsAll_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in dgvOrder.Rows)
            row.Cells["chk"].Value = true;
    }

    // 선택 반전
    private void btnDsRev_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in dgvOrder.Rows)
        {
            // An unset checkbox (null) counts as unchecked, so inverting makes it checked.
            bool on = ((bool?)row.Cells["chk"].Value).GetValueOrDefault();
            row.Cells["chk"].Value = !on;
        }
    }

    // 선택 해제
    private void btnDsClear_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in dgvOrder.Rows)
            row.Cells["chk"].Value = false;
    }

    // 체크된 행에 담당구역 일괄 세팅
    private void btnDsIlgwal_Click(object sender, EventArgs e)
    {
        // A name typed without picking from the list leaves SelectedIndex at -1, so the code stays
        // empty while the name is still used.
        string dsNm = cboSvDsNm.Text.Trim();
        string dsCd = "";
        int di = cboSvDsNm.SelectedIndex;
        if (di >= 0 && di < cboSvDsCd.Items.Count) dsCd = cboSvDsCd.Items[di]?.ToString()?.Trim();
        // 공란도 그대로 반영
        foreach (DataGridViewRow row in dgvOrder.Rows)
        {
            // A null cell is treated as false before conversion, so rows never ticked are skipped.
            if (Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(row.Cells["chk"].Value ?? false))
            {
                // A blank name and code are written as well, which clears the area on checked
                // rows.
                row.Cells["dslot"].Value = dsNm;
                row.Tag = dsCd;
            }
        }
        MessageBox.Show("담당구역 일괄 세팅 되었습니다.", "담당구역",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    // WJ020 에 담당구역(dslot_020) 칼럼이 있는지 — 없는 DB 에서는 담당구역을 읽지도 저장하지도 않는다.
    private static bool HasDsLotColumn(Microsoft.Data.SqlClient.SqlConnection conn)
        => conn.ExecuteScalar<int?>("SELECT COL_LENGTH('WJ020','dslot_020')").HasValue;
}

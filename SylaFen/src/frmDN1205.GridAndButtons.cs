/*
 * Runs the line-item grid of the slip form: adding a line from the entry boxes, editing, deleting
 * and recomputing rows, keeping the amount, VAT and total boxes and the running balance current,
 * and importing lines from an Excel sheet. Each grid change made while a customer is selected is
 * stored at once through SaveLineImmediate or SaveGridCore. When that save fails, the grid is
 * rolled back or reloaded with ProSearch. The delete handler and SyncAfterCellEdit share the
 * _gridSyncing flag, so cell events raised by their own writes do not start another sync. Columns
 * go by index: 0 code, 4 kind, 5 per-box count, 6 boxes, 7 units, 8 total quantity, 9 price, 10
 * amount, 11 VAT, 12 total, 13 tax type, 14 memo.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace SylaFen;

public partial class frmDN1205 : Form
{
    /// <summary>
    /// Adds the line in the entry boxes to the grid, then saves it. The row goes in before the save
    /// so that RecalcGridTotals and VisibleRowCount already include it. If the save fails, the row
    /// is taken out again.
    /// </summary>
    private void AddLineToGrid()
    {
        // Without an item code nothing is added, and focus goes to the item name box so an item
        // can be picked.
        if (txtJpCd.Text.Trim().Length == 0)
        {
            txtJpNm.Focus();
            return;
        }
        if (txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        string gb = GubunText();
        if (gb.Length == 0)
        {
            // When no kind is chosen, a negative total picks "반품" and anything else picks "매출".
            // For example, a total of -5,000 gives "반품".
            gb = ((NumOf(txtHap) < 0m) ? "반품" : "매출");
        }
        string jpcd = txtJpCd.Text.Trim();
        string jpnm = txtJpNm.Text.Trim();
        string unit = txtUnit.Text.Trim();
        string danwi = SafeDanwi(cboDanwi.Text);
        decimal cnt = NumOf(txtCnt);
        decimal box = NumOf(txtBoxQty);
        decimal ea = NumOf(txtEaQty);
        decimal tot = NumOf(txtTotQty);
        decimal eaga = NumOf(txtEaGa);
        decimal amt = WonInput.Parse(txtAmt.Text);
        decimal vat = WonInput.Parse(txtVat.Text);
        decimal hap = WonInput.Parse(txtHap.Text);
        // These are the two kinds IsZeroGubun recognises. For them, the price and all three
        // amounts are stored as zero, whatever the boxes hold.
        if (gb == "미송" || gb == "샘플")
        {
            eaga = default(decimal);
            amt = default(decimal);
            vat = default(decimal);
            hap = default(decimal);
        }
        // Any tax-type text other than exactly "과세", including blank, is stored as "면세".
        string vatgb = ((txtVatGb.Text.Trim() == "과세") ? "과세" : "면세");
        string memo = txtMemo.Text.Trim();
        dgv.Rows.Add(jpcd, jpnm, unit, danwi, gb, FmtN(cnt), FmtN(box), FmtN(ea), FmtN(tot), FmtN2(eaga), WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap), vatgb, memo);
        RecalcGridTotals();
        // Counted after the row was added, so silentMerge is true only when this line is the sole
        // data row.
        bool silentMerge = VisibleRowCount() == 1;
        if (SaveLineImmediate(jpcd, danwi, gb, box, ea, tot, eaga, amt, vat, hap, vatgb, memo, silentMerge))
        {
            // This runs only after a successful save: the unit price is kept as the item's special
            // price, ProNew clears the entry boxes, and the cursor returns to the item name.
            SaveSpecialPrice(jpcd, eaga);
            ProNew();
            txtJpNm.Focus();
        }
        else
        {
            dgv.Rows.RemoveAt(dgv.Rows.Count - 1);
            RecalcGridTotals();
        }
    }

    /// <summary>
    /// Counts data rows only, leaving out the placeholder row the grid shows for adding new rows.
    /// </summary>
    private int VisibleRowCount()
    {
        int count = 0;
        foreach (DataGridViewRow row in dgv.Rows)
        {
            if (!row.IsNewRow)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums columns 10 to 12 over the data rows into the amount, VAT and total boxes. The new
    /// balance is the previous balance plus the grid total minus cash, card, bank and discount. For
    /// example, previous 100,000, grid 50,000, cash 30,000 and discount 5,000 give 115,000.
    /// </summary>
    private void RecalcGridTotals()
    {
        decimal amt = default(decimal);
        decimal vat = default(decimal);
        decimal hap = default(decimal);
        foreach (DataGridViewRow row in dgv.Rows)
        {
            if (!row.IsNewRow)
            {
                amt += WonInput.Parse(row.Cells[10].Value);
                vat += WonInput.Parse(row.Cells[11].Value);
                hap += WonInput.Parse(row.Cells[12].Value);
            }
        }
        txtIbAmt.Text = WonInput.Fmt(amt);
        txtIbVat.Text = WonInput.Fmt(vat);
        txtIbHap.Text = WonInput.Fmt(hap);
        // These go through ParseN, so commas are stripped and blank or non-numeric text counts as
        // 0.
        decimal junJango = ParseN(txtJunJango.Text);
        decimal payTot = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text) + ParseN(txtHal.Text);
        txtHunJango.Text = WonInput.Fmt(junJango + hap - payTot);
    }

    /// <summary>
    /// Acts only on Delete over a data row that is not in edit mode: it asks to confirm, then
    /// removes the row.
    /// </summary>
    private void dgv_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Delete || dgv.IsCurrentCellInEditMode || dgv.CurrentRow == null || dgv.CurrentRow.IsNewRow)
        {
            return;
        }
        // Marking the key handled keeps the grid from deleting the row itself, so only the
        // confirmation decides.
        e.Handled = true;
        string name = Conversions.ToString(dgv.CurrentRow.Cells[1].Value ?? "").Trim();
        if (DeleteConfirm.Show("[" + name + "] 품목을 삭제하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }
        // Set before the removal so that events raised while the row goes and the grid is saved do
        // not run SyncAfterCellEdit.
        _gridSyncing = true;
        try
        {
            dgv.Rows.Remove(dgv.CurrentRow);
            if (txtCustCd.Text.Trim().Length > 0)
            {
                // With a customer selected, the whole grid is saved. On failure, ProSearch reloads
                // it so the grid matches the stored data again.
                if (SaveGridCore(false))
                {
                    RecalcGridTotals();
                    lblStatus.Text = "  품목 삭제됨";
                }
                else
                {
                    ProSearch();
                }
            }
            else
            {
                RecalcGridTotals();
            }
        }
        finally
        {
            _gridSyncing = false;
        }
    }

    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // Covers edits of every column except kind (4), which is handled on value change. Row and
        // column are copied into locals, and the sync is posted with BeginInvoke so it runs after
        // the grid finishes ending the edit.
        if (!_gridSyncing && e.RowIndex >= 0 && e.ColumnIndex != 4)
        {
            int row = e.RowIndex;
            int col = e.ColumnIndex;
            BeginInvoke(new Action(delegate
            {
                SyncAfterCellEdit(row, col);
            }));
        }
    }

    private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        // Combo choices in the kind column are normally committed only when the cell is left.
        // Committing on each change raises CellValueChanged at once, and that handler starts the
        // sync.
        if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == 4)
        {
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
    }

    private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if (!_gridSyncing && e.RowIndex >= 0 && e.ColumnIndex == 4)
        {
            int row = e.RowIndex;
            BeginInvoke(new Action(delegate
            {
                SyncAfterCellEdit(row, 4);
            }));
        }
    }

    private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // A kind value loaded into a row but missing from the combo's item list cannot be shown.
        // It is added to the list instead.
        if (e.ColumnIndex == 4 && e.RowIndex >= 0 && dgv.Columns[4] is DataGridViewComboBoxColumn dataGridViewComboBoxColumn)
        {
            string kind = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[4].Value ?? "").Trim();
            if (kind.Length > 0 && !dataGridViewComboBoxColumn.Items.Contains(kind))
            {
                dataGridViewComboBoxColumn.Items.Add(kind);
            }
        }
        // Applies to every column: the grid's default error dialog is never raised.
        e.ThrowException = false;
    }

    private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
        if (e.Control is TextBox textBox)
        {
            // The memo column (14) gets Hangul input. Every other text cell has IME disabled so
            // digits can be typed directly.
            textBox.ImeMode = ((dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == 14) ? ImeMode.Hangul : ImeMode.Disable);
        }
    }

    private void SyncAfterCellEdit(int rowIndex, int col)
    {
        // Re-entry guard. The flag covers the whole recompute, remove and save sequence, so values
        // it writes do not start another sync.
        if (_gridSyncing)
        {
            return;
        }
        _gridSyncing = true;
        try
        {
            RecomputeGridRow(rowIndex, col);
            if (rowIndex >= 0 && rowIndex < dgv.Rows.Count)
            {
                DataGridViewRow dataGridViewRow = dgv.Rows[rowIndex];
                // A row whose total quantity ends up zero or blank is dropped before saving.
                if (!dataGridViewRow.IsNewRow && ParseN(dataGridViewRow.Cells[8].Value) == 0m)
                {
                    dgv.Rows.Remove(dataGridViewRow);
                }
            }
            RecalcGridTotals();
            if (txtCustCd.Text.Trim().Length > 0)
            {
                if (SaveGridCore(false))
                {
                    lblStatus.Text = "  수정 반영됨";
                }
                else
                {
                    ProSearch();
                }
            }
        }
        finally
        {
            _gridSyncing = false;
        }
    }

    /// <summary>
    /// Rebuilds one row from the column just edited. Quantities are read as absolute values and the
    /// sign comes back from the kind, so a "반품" row always stores quantities of zero or below.
    /// Columns not named in the switch, such as price (9) or amount (10), fall through, and the
    /// amounts are recomputed from quantity times price.
    /// </summary>
    private void RecomputeGridRow(int rowIndex, int col)
    {
        if (rowIndex < 0 || rowIndex >= dgv.Rows.Count)
        {
            return;
        }
        DataGridViewRow dataGridViewRow = dgv.Rows[rowIndex];
        if (dataGridViewRow.IsNewRow)
        {
            return;
        }
        string jpcd = Conversions.ToString(dataGridViewRow.Cells[0].Value ?? "").Trim();
        string gubun = Conversions.ToString(dataGridViewRow.Cells[4].Value ?? "").Trim();
        decimal cnt = ParseN(dataGridViewRow.Cells[5].Value);
        // A blank or non-positive per-box count becomes 1, so the division and remainder below
        // never divide by zero.
        if (cnt <= 0m)
        {
            cnt = 1m;
        }
        decimal box = Math.Abs(ParseN(dataGridViewRow.Cells[6].Value));
        decimal ea = Math.Abs(ParseN(dataGridViewRow.Cells[7].Value));
        decimal tot = Math.Abs(ParseN(dataGridViewRow.Cells[8].Value));
        decimal eaga = ParseN(dataGridViewRow.Cells[9].Value);
        string vatGb = Conversions.ToString(dataGridViewRow.Cells[13].Value ?? "").Trim();
        switch (col)
        {
            case 4:
                // Changing the kind to "샘플" zeroes the price. Every kind change still goes on to
                // re-sign the quantities and recompute the amounts.
                if (gubun == "샘플")
                {
                    eaga = default(decimal);
                }
                break;
            case 6:
            case 7:
                // Boxes times count plus units: count 12, 3 boxes and 5 units give 41.
                tot = cnt * box + ea;
                break;
            case 8:
                // Items flagged "시장사입" keep their typed boxes and units. Other items have the
                // total split back: with count 12, a total of 41 gives 3 boxes and 5 units. With
                // count 1, everything goes to units.
                if (!IsSijangSaip(jpcd))
                {
                    if (cnt <= 1m)
                    {
                        box = default(decimal);
                        ea = tot;
                    }
                    else
                    {
                        box = Math.Floor(tot / cnt);
                        ea = tot % cnt;
                    }
                }
                break;
            case 11:
                // A VAT edit only resets the row total to amount plus VAT and returns, leaving the
                // quantities and the amount as typed.
                dataGridViewRow.Cells[12].Value = WonInput.Fmt(WonInput.Parse(dataGridViewRow.Cells[10].Value) + WonInput.Parse(dataGridViewRow.Cells[11].Value));
                return;
            case 14:
                return;
        }
        if (gubun == "반품")
        {
            box = -box;
            ea = -ea;
            tot = -tot;
        }
        dataGridViewRow.Cells[6].Value = FmtN(box);
        dataGridViewRow.Cells[7].Value = FmtN(ea);
        dataGridViewRow.Cells[8].Value = FmtN(tot);
        // The total quantity is already signed here, so a "반품" row passes a negative value to
        // SplitSaleAmount.
        SplitSaleAmount(gubun, vatGb, tot * eaga, out var amt, out var vat, out var hap);
        dataGridViewRow.Cells[9].Value = FmtN2(eaga);
        dataGridViewRow.Cells[10].Value = WonInput.Fmt(amt);
        dataGridViewRow.Cells[11].Value = WonInput.Fmt(vat);
        dataGridViewRow.Cells[12].Value = WonInput.Fmt(hap);
    }

    /// <summary>
    /// Looks up the item's origin kind in WJ020 and returns true only for "시장사입". An empty code, a
    /// missing item or a database error all give false, and errors are logged.
    /// </summary>
    private bool IsSijangSaip(string jpcd)
    {
        if (jpcd == null || jpcd.Length == 0)
        {
            return false;
        }
        try
        {
            using SqlConnection sqlConnection = DbHelper.GetMainConnection();
            string orgb = sqlConnection.ExecuteScalar<string>("SELECT orgb_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd });
            return (orgb ?? "").Trim() == "시장사입";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1205.IsSijangSaip", ex);
            return false;
        }
    }

    private string GubunText()
    {
        return (cboGubun.Text ?? "").Trim();
    }

    private static bool IsZeroGubun(string g)
    {
        // Trims first; true only for "미송" and "샘플", so null and blank give false.
        g = (g ?? "").Trim();
        if (g != "미송")
        {
            return g == "샘플";
        }
        return true;
    }

    private static string GubunToDb(string ui)
    {
        // Both conversions only trim: kind texts are stored exactly as they are shown.
        return (ui ?? "").Trim();
    }

    private static string GubunToUi(string db)
    {
        return (db ?? "").Trim();
    }

    /// <summary>
    /// Keeps a unit only if it is 1 to 3 ASCII characters, then upper-cases it. Blank, longer or
    /// non-ASCII text becomes "EA". For example, "box" gives "BOX" and "pack" gives "EA".
    /// </summary>
    private static string SafeDanwi(string d)
    {
        d = (d ?? "").Trim();
        if (d.Length == 0)
        {
            return "EA";
        }
        foreach (char c in d)
        {
            if (Strings.AscW(c) > 127)
            {
                return "EA";
            }
        }
        if (d.Length > 3)
        {
            return "EA";
        }
        return d.ToUpper();
    }

    /// <summary>
    /// Cuts text to a byte budget, counting non-ASCII characters as 2 bytes and others as 1. It
    /// stops at the first character that would go over, so it never splits a character. For
    /// example, "가나다" with maxBytes 5 gives "가나", since the third character would make 6.
    /// </summary>
    private static string SafeText(string s, int maxBytes)
    {
        s = s ?? "";
        int usedBytes = 0;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        foreach (char c in s)
        {
            int charBytes = ((Strings.AscW(c) > 127) ? 2 : 1);
            if (usedBytes + charBytes > maxBytes)
            {
                break;
            }
            stringBuilder.Append(c);
            usedBytes += charBytes;
        }
        return stringBuilder.ToString();
    }

    private static decimal NumOf(TextBox tb)
    {
        return ParseN(tb.Text);
    }

    private static decimal ParseN(object v)
    {
        // Null and DBNull give 0. Thousands commas are removed before parsing in the current
        // culture, so "1,234.5" gives 1234.5 and unparsable text gives 0.
        if (v == null || v == DBNull.Value)
        {
            return 0m;
        }
        if (decimal.TryParse(v.ToString().Replace(",", "").Trim(), out var result))
        {
            return result;
        }
        return 0m;
    }

    private string CurAcYmd()
    {
        // Pads the year to 4 digits and the month and day to 2 each, so month 3 and day 7 become
        // "03" and "07".
        return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
    }

    private static decimal ScalarD(SqlConnection cn, string sql, object prm)
    {
        try
        {
            // A null result and any query error both read as 0.
            return cn.ExecuteScalar<decimal?>(sql, prm) ?? 0m;
        }
        catch
        {
            return 0m;
        }
    }

    /// <summary>
    /// Picks one nullable field of the payment row by key. A null row, a null field or an unknown
    /// key each give 0.
    /// </summary>
    private static decimal PayVal(PayRow? p, string which)
    {
        if (p == null)
        {
            return 0m;
        }
        string text = which ?? "";
        return text switch
        {
            "kum" => p.kum ?? 0m,
            "cash" => p.cash ?? 0m,
            "card" => p.card ?? 0m,
            "bank" => p.bank ?? 0m,
            "halin" => p.halin ?? 0m,
            _ => 0m,
        };
    }

    private static decimal ToDec(object v)
    {
        // Like ParseN, but without removing commas first; null, DBNull and unparsable text give 0.
        if (v == null || v == DBNull.Value)
        {
            return 0m;
        }
        if (decimal.TryParse(v.ToString(), out var result))
        {
            return result;
        }
        return 0m;
    }

    private static string FmtN(decimal v)
    {
        // Zero is shown as blank. Other values get thousands separators and at most two decimals:
        // 1234.5 gives "1,234.5".
        if (!(v == 0m))
        {
            return v.ToString("#,##0.##");
        }
        return "";
    }

    private static string FmtN(decimal? v)
    {
        // Null is treated as zero, so it shows blank.
        return FmtN(v ?? 0m);
    }

    private static string FmtN2(decimal v)
    {
        if (!(v == 0m))
        {
            return v.ToString("#,##0.##");
        }
        return "";
    }

    private void NotYet(string feat, int phase)
    {
        MessageBox.Show($"{feat} 기능은 {phase}단계에서 구현 예정입니다." + Environment.NewLine + "(1단계는 화면 + 조회만 제공합니다)", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnNew_Click(object sender, EventArgs e)
    {
        ProNew();
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        DoSave();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        DoDelete();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        DoPrint();
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        NotYet("엑셀 출력", 3);
    }

    private void DoPrint()
    {
        // Printer setup opens first, before the message.
        AppGlobals.ShowPrinterSetupDialog(this);
        NotYet("거래명세서 인쇄", 3);
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void btnDealList_Click(object sender, EventArgs e)
    {
        NotYet("명세서목록 검색", 2);
    }

    // frmDN1200(매출등록)의 EXCEL 불러오기가 자기 거래처·명세 그리드·합계를 넘겨 부른다.
    internal static void ImportFromExcel(Form owner, TextBox txtCustCd, TextBox txtCustNm, DataGridView dgv, Func<int> visibleRowCount, Action recalcGridTotals, ToolStripStatusLabel lblStatus)
    {
        // Called from another form with its own controls. The grid is cleared only after a file is
        // picked and any replacement is confirmed. Lines are added to the grid but not saved here.
        if (txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택 후 불러오세요.", owner.Text);
            txtCustNm.Focus();
            return;
        }
        using OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Filter = "엑셀 파일(*.xlsx;*.xls)|*.xlsx;*.xls|모든 파일(*.*)|*.*";
        openFileDialog.Title = "주문 엑셀 불러오기";
        if (openFileDialog.ShowDialog(owner) != DialogResult.OK)
        {
            return;
        }
        // Asks about replacing only when the grid already holds data rows.
        if (visibleRowCount() > 0 && MessageBox.Show("기존 입력 명세를 지우고 엑셀 내용으로 대체합니다. 계속할까요?", owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
        {
            return;
        }
        try
        {
            owner.Cursor = Cursors.WaitCursor;
            dgv.Rows.Clear();
            int added = 0;
            int skipped = 0;
            using (ExcelSheet excelSheet = ExcelImportHelper.OpenFirstSheet(openFileDialog.FileName))
            {
                // Data starts at sheet row 2. Reading stops at "//EOR//" in column A or at the
                // first blank item code in column I.
                int rowNo = 2;
                while (true)
                {
                    if (excelSheet.Text("A" + rowNo).Trim() == "//EOR//")
                    {
                        break;
                    }
                    string jpcd = excelSheet.Text("I" + rowNo).Trim();
                    if (jpcd.Length == 0)
                    {
                        break;
                    }
                    string vatgb = excelSheet.Text("M" + rowNo).Trim();
                    // A tax type other than "과세" or "면세" defaults to "과세".
                    if (vatgb != "과세" && vatgb != "면세")
                    {
                        vatgb = "과세";
                    }
                    decimal tot = ParseN(excelSheet.Text("N" + rowNo));
                    decimal eaga = ParseN(excelSheet.Text("O" + rowNo));
                    string memo = "주문처리 : " + excelSheet.Text("AC" + rowNo).Trim() + " / 납기처리처 : " + excelSheet.Text("AE" + rowNo).Trim();
                    // An item code not found in WJ020 is counted as skipped and adds no row.
                    if (AddImportedLine(dgv, jpcd, tot, eaga, vatgb, memo))
                    {
                        added++;
                    }
                    else
                    {
                        skipped++;
                    }
                    rowNo++;
                }
            }
            // Totals are recalculated once, after the whole sheet is read.
            recalcGridTotals();
            lblStatus.Text = $"  엑셀 {added}건 불러옴" + ((skipped > 0) ? $" (미등록상품 {skipped}건 제외)" : "") + " — 저장 전";
        }
        catch (Exception ex)
        {
            // An error at any point leaves in the grid whatever rows were added before it.
            ErrorLogger.Log("frmDN1205.ImportFromExcel", ex);
            MessageBox.Show("엑셀 불러오기 오류: " + ex.Message + Environment.NewLine + "(.xlsx 형식만 지원합니다)", owner.Text);
        }
        finally
        {
            // Restored in finally so the wait cursor never stays on after an error.
            owner.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Builds one grid row from the sheet values and the item master. It returns false when the
    /// code has no row in WJ020. The unit is always "EA".
    /// </summary>
    private static bool AddImportedLine(DataGridView dgv, string jpcd, decimal tot, decimal eaga, string vatgb, string memo)
    {
        string jpnm;
        string unit;
        decimal cnt;
        using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
        {
            (string JpNm, string Unit, decimal? Cnt) tuple = sqlConnection.QueryFirstOrDefault<(string, string, decimal?)>("SELECT jpnm_020, unit_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd });
            if (tuple.JpNm == null)
            {
                return false;
            }
            jpnm = (tuple.JpNm ?? "").Trim();
            unit = (tuple.Unit ?? "").Trim();
            cnt = (tuple.Cnt ?? 1m);
        }
        // A non-positive per-box count becomes 1 before dividing.
        if (cnt <= 0m)
        {
            cnt = 1m;
        }
        string gubun = ((tot < 0m) ? "반품" : "매출");
        // The split uses the absolute total and is negated for "반품": a total of -41 with count 12
        // gives -3 boxes and -5 units.
        decimal box = Math.Truncate(Math.Abs(tot) / cnt);
        decimal ea = Math.Abs(tot) - box * cnt;
        if (gubun == "반품")
        {
            box = -box;
            ea = -ea;
        }
        // The price is tax-inclusive. For "과세", amount is total/1.1 and VAT is the remainder, so
        // amount plus VAT equals the total exactly: 11,000 splits into 10,000 and 1,000.
        decimal hap = QtyRule.Won(tot * eaga);
        decimal amt;
        decimal vat;
        if (vatgb == "과세")
        {
            amt = QtyRule.Won(hap / 1.1m);
            vat = hap - amt;
        }
        else
        {
            amt = hap;
            vat = default(decimal);
        }
        dgv.Rows.Add(jpcd, jpnm, unit, "EA", gubun, FmtN(cnt), FmtN(box), FmtN(ea), FmtN(tot), FmtN2(eaga), WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap), vatgb, memo);
        return true;
    }

    private void DoSave()
    {
        // Commits any cell still in edit before counting rows and saving.
        dgv.EndEdit();
        if (VisibleRowCount() <= 0)
        {
            MessageBox.Show("저장할 명세가 없습니다.", Text);
        }
        else if (Scope.Check(txtCustCd.Text.Trim(), this, Text) && MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProSaveAll();
        }
    }

    private void DoDelete()
    {
        // Deletion needs a selected customer that passes Scope.Check, plus a confirmation.
        if (txtCustCd.Text.Trim().Length != 0 && Scope.Check(txtCustCd.Text.Trim(), this, Text) && DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProDeleteJun();
        }
    }

    private void Money_Enter(object sender, EventArgs e)
    {
        if (sender is TextBox textBox)
        {
            // On entry the commas are removed and the text selected for retyping. On leave,
            // WonInput reformats it.
            textBox.Text = (textBox.Text ?? "").Replace(",", "").Trim();
            textBox.SelectAll();
        }
    }

    private void Money_Leave(object sender, EventArgs e)
    {
        if (sender is TextBox textBox)
        {
            textBox.Text = WonInput.Fmt(WonInput.Parse(textBox.Text));
        }
    }

    private void txtCash_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves through the payment boxes in order cash, bank, card, discount, recomputing
        // the balance at each step.
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtBank.Focus();
            txtBank.SelectAll();
        }
    }

    private void txtBank_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtCard.Focus();
            txtCard.SelectAll();
        }
    }

    private void txtCard_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtHal.Focus();
            txtHal.SelectAll();
        }
    }

    private void txtHal_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return)
        {
            return;
        }
        e.SuppressKeyPress = true;
        RecalcGridTotals();
        // After the last payment box, a save of the payments is offered only when a customer is
        // selected. Focus always returns to the item name.
        if (txtCustCd.Text.Trim().Length == 0)
        {
            txtJpNm.Focus();
            return;
        }
        if (MessageBox.Show("입력한 현금/카드/통장/할인 금액으로 수금 저장하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProSaveWJ140();
        }
        txtJpNm.Focus();
    }

    /// <summary>
    /// Maps a permission number from 1 to 6 to one column of SEP020 for the current employee.
    /// Access is granted when that column is 1. An unknown number, a missing row or a query error
    /// deny.
    /// </summary>
    private static bool ChkSep020(int gubun)
    {
        string emp = AppGlobals.EmpCd.Trim().ToUpper();
        if (emp == "QUATAFEN" || emp == "1000")
        {
            return true;
        }
        string col = gubun switch
        {
            1 => "magam_020",
            2 => "junsave_020",
            3 => "junprt_020",
            4 => "outsave_020",
            5 => "outprt_020",
            6 => "segum_020",
            _ => null,
        };
        if (col == null)
        {
            return false;
        }
        try
        {
            using SqlConnection sqlConnection = DbHelper.GetMainConnection();
            // The column name is put into the SQL text, and it comes only from the fixed switch
            // above.
            int? granted = sqlConnection.ExecuteScalar<int?>("SELECT " + col + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd });
            return (granted ?? 0) == 1;
        }
        catch
        {
            return false;
        }
    }

    private static int ScalarI(string sql, object prm)
    {
        try
        {
            using SqlConnection sqlConnection = DbHelper.GetMainConnection();
            // Opens its own connection. A null result or any error gives 0.
            return sqlConnection.ExecuteScalar<int?>(sql, prm) ?? 0;
        }
        catch
        {
            return 0;
        }
    }

    private static bool IsYmd8(string s)
    {
        // Strict 8-digit check with the invariant culture; only real calendar dates pass.
        return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var _);
    }

    private static string YmdDash(string s)
    {
        // Only an 8-character value is shortened, by dropping the first two digits: "12345678"
        // becomes "34-56-78". Other lengths are returned unchanged.
        if (s.Length != 8)
        {
            return s;
        }
        return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
    }

    /// <summary>
    /// Runs the save checks in this order and stops at the first that fails, showing a message and
    /// moving focus. The checks are order closing for the business unit and date, day closing
    /// unless permission 1, a printed slip unless permission 2, and a non-zero round unless
    /// permission 4.
    /// </summary>
    private bool PassSaveGates(string acymd, string custcd, int junno)
    {
        if (ScalarI("SELECT magam_960 FROM WJ960 WHERE saup_960=@SP AND ymd_960=@Y", new
        {
            SP = AppGlobals.SaupCd,
            Y = acymd
        }) == 1)
        {
            string closedAt = "";
            // The closing time is read only for the message. A read failure leaves it blank but
            // still blocks the save.
            try
            {
                using SqlConnection sqlConnection = DbHelper.GetMainConnection();
                closedAt = (sqlConnection.ExecuteScalar<string>("SELECT TOP 1 sys_update FROM WJ960 WHERE saup_960=@SP AND ymd_960=@Y", new
                {
                    SP = AppGlobals.SaupCd,
                    Y = acymd
                }) ?? "").Trim();
            }
            catch
            {
            }
            MessageBox.Show(closedAt + " 시간 주문 마감되었습니다. 이후 등록이 불가합니다. 본사에 문의하세요.", Text);
            txtCustNm.Focus();
            return false;
        }
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1)
        {
            MessageBox.Show(YmdDash(acymd) + " 일자마감되었습니다. 작업할 수 없습니다.", Text);
            txtDD.Focus();
            return false;
        }
        if (!ChkSep020(2) && ScalarI("SELECT prtcnt_1201 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J", new
        {
            SAUP = AppGlobals.SaupCd,
            Y = acymd,
            C = custcd,
            J = junno
        }) >= 1)
        {
            MessageBox.Show("거래명세서 발행 후 전표는 수정할 수 없습니다.", Text);
            txtCustNm.Focus();
            return false;
        }
        // Conversion.Val reads the leading number of the round text, so a blank combo gives 0 and
        // is never blocked.
        if ((int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim())) != 0 && !ChkSep020(4))
        {
            MessageBox.Show("잔액확인 자료는 전표 수정할 수 없습니다.", Text);
            txtCustNm.Focus();
            return false;
        }
        return true;
    }
}

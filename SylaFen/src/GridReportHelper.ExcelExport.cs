/*
 * Exports a DataGridView to an .xlsx file with ClosedXML, and supplies column-order, width and
 * position helpers plus thin per-report wrappers for printing and export. ExcelExport checks the
 * grid, runs form validation and shows a save dialog before it builds anything. It then writes a
 * title row, a date row and a condition row, one or two header rows, the data rows and a closing
 * staff row, and only then saves and offers to open the file. Column order always comes from
 * OrderedVisible, so the output follows the on-screen DisplayIndex order and leaves hidden columns
 * out. Each SALE wrapper composes its left and right subtitle strings, treating blank input as
 * "전체". It then hands its alignment, width and hidden-header lists to DoPrintSaleReportCustom or
 * DoExcelExportSaleSummaryReport.
 */
using System.Diagnostics;
using System.Text;

namespace SylaFen;

/// <summary>
/// DataGridView를 엑셀로 저장
/// </summary>
public partial class GridReportHelper
{
    /// <summary>
    /// 현재 데이터그리드를 엑셀로 저장
    /// </summary>
    /// <param name="owner">부모 폼</param>
    /// <param name="dgv">데이터그리드</param>
    /// <param name="title">제목</param>
    /// <param name="condition">조회조건</param>
    /// <param name="searchYmd">조회일자 문자열(예: "조회년월일 : 20250401~20250407"). 지정 시 조회일자 행에 사용</param>
    public static void ExcelExport(Form owner, DataGridView dgv, string title, string condition = "", string searchYmd = "")
    {
        // A null or row-less grid gets a warning and ends the export before validation, the folder
        // check or any dialog.
        if (dgv == null || dgv.Rows.Count == 0)
        {
            MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // A false result from form validation ends the export here, with no dialog shown and
        // nothing written.
        if (!DateValidator.ValidateForm(owner)) return;
        // The title returned by MenuTitle feeds the file name, the sheet name and the merged row
        // 1, so it must be resolved first.
        title = MenuTitle(owner, title);

        // The "excel" folder under the application base directory is created if missing so the
        // dialog can open in it.
        var excelFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
        if (!Directory.Exists(excelFolder))
            Directory.CreateDirectory(excelFolder);

        using var sfd = new SaveFileDialog();
        sfd.Filter = "Excel 파일 (*.xlsx)|*.xlsx";
        // The default name joins the cleaned title with a yyyyMMdd_HHmmss timestamp, so exports
        // made in different seconds get different names.
        sfd.FileName = $"{SafeFileName(title)}_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";
        sfd.InitialDirectory = excelFolder;
        sfd.Title = "엑셀 저장";
        // Cancelling returns before the cursor changes or a workbook exists, so there is nothing
        // to undo.
        if (sfd.ShowDialog(owner) != DialogResult.OK) return;

        try
        {
            // The wait cursor is set inside the try block so the catch can put it back on any
            // failure.
            owner.Cursor = Cursors.WaitCursor;
            using var workbook = new ClosedXML.Excel.XLWorkbook();
            // SafeSheet turns the title into a legal sheet name, because the title may contain
            // characters Excel rejects.
            var ws = workbook.Worksheets.Add(SafeSheet(title));
            ws.Style.Alignment.WrapText = false;

            // DataGridView 화면 컬럼 순서로만 출력 (숨김·없는 컬럼은 제외)
            var cols = new List<DataGridViewColumn>(OrderedVisible(dgv));
            int colCount = cols.Count;
            // With no visible columns, the cursor is reset and the method returns; the workbook is
            // disposed unsaved and no message is shown.
            if (colCount == 0)
            {
                owner.Cursor = Cursors.Default;
                return;
            }

            // 1행: 제목
            var titleCell = ws.Cell(1, 1);
            titleCell.Value = title;
            titleCell.Style.Font.Bold = true;
            titleCell.Style.Font.FontSize = 16;
            titleCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
            titleCell.Style.Alignment.Vertical = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
            titleCell.Style.Alignment.WrapText = false;
            // Merging is done only for two or more columns; with one column the single cell
            // already spans the table.
            if (colCount > 1)
                ws.Range(1, 1, 1, colCount).Merge();
            ws.Row(1).Height = 28;

            // 2·3행: 조회일자, 조회조건
            SplitCondition(condition, out string condYmd, out string condText);
            // Row 2 precedence: a non-empty searchYmd (trimmed) wins, then the date part that
            // SplitCondition took from condition, then "조회일자 : " plus today's date in yyyy-MM-dd.
            string condYmdFinal = !string.IsNullOrEmpty(searchYmd) ? searchYmd.Trim() : (condYmd.Length > 0 ? condYmd : $"조회일자 : {DateTime.Now:yyyy-MM-dd}");
            // When searchYmd is supplied, row 3 gets the whole trimmed condition, with null
            // treated as empty; otherwise it gets only the remainder left by SplitCondition.
            string condTextFinal = !string.IsNullOrEmpty(searchYmd) ? (condition ?? "").Trim() : condText;
            for (int r = 2; r <= 3; r++)
            {
                var c = ws.Cell(r, 1);
                c.Value = r == 2 ? condYmdFinal : condTextFinal;
                c.Style.Font.Bold = true;
                c.Style.Font.FontSize = 10;
                c.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
                c.Style.Alignment.Vertical = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
                c.Style.Alignment.WrapText = false;
                if (colCount > 1)
                    ws.Range(r, 1, r, colCount).Merge();
                ws.Row(r).Height = 16;
            }

            // 4행(이중 헤더는 4·5행): 컬럼 헤더
            List<GrpHdrCell> groupHdrs = BuildGroupHeader(dgv, cols);
            // A non-null group header list means two header rows (4 and 5), which pushes the data
            // and staff rows down by one.
            if (groupHdrs != null)
            {
                var _dcols = new List<int>();
                // Output position i maps to Excel column i + 1; for example, three columns give 1,
                // 2, 3.
                for (int i = 0; i < colCount; i++) _dcols.Add(i + 1);
                // The lambda styles each header range with the same colours, border and alignment
                // used for the single-row headers below.
                WriteGroupHeaderXl(ws, 4, groupHdrs, _dcols,
                    rng => { rng.Style.Font.Bold = true; rng.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(51, 68, 100);
                             rng.Style.Font.FontColor = ClosedXML.Excel.XLColor.White; rng.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                             rng.Style.Alignment.Vertical = ClosedXML.Excel.XLAlignmentVerticalValues.Center; rng.Style.Alignment.WrapText = false;
                             rng.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin; rng.Style.Border.OutsideBorderColor = ClosedXML.Excel.XLColor.FromArgb(180, 190, 210); }, null);
                ws.Row(5).Height = 18;
            }
            else
            {
                for (int i = 0; i < colCount; i++)
                {
                    var hc = ws.Cell(4, i + 1);
                    hc.Value = cols[i].HeaderText;
                    hc.Style.Font.Bold = true;
                    hc.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(51, 68, 100);
                    hc.Style.Font.FontColor = ClosedXML.Excel.XLColor.White;
                    hc.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                    hc.Style.Alignment.Vertical = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
                    hc.Style.Alignment.WrapText = false;
                    hc.Style.Border.BottomBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;
                    hc.Style.Border.BottomBorderColor = ClosedXML.Excel.XLColor.FromArgb(180, 190, 210);
                }
            }
            // Row 4 is sized in both branches; row 5 only exists for grouped headers.
            ws.Row(4).Height = 18;

            // 데이터 행: DataGridView 화면에 나온 그대로 출력 (숨김 컬럼 제외)
            for (int r = 0; r < dgv.Rows.Count; r++)
            {
                // Data row r lands at r + 5 with one header row, or r + 6 with two; for example,
                // the first grid row goes to row 5 or row 6.
                int excelRow = r + 4 + (groupHdrs != null ? 2 : 1);
                for (int c = 0; c < colCount; c++)
                {
                    var excelCell = ws.Cell(excelRow, c + 1);
                    // cols[c].Index is the logical column index, so the value comes from the right
                    // cell even when the user has reordered columns and DisplayIndex no longer
                    // equals Index.
                    var rawExcV = CellOut(dgv.Rows[r].Cells[cols[c].Index]);
                    // The value goes through CellOut, then ToString, then
                    // GridDateShort.ShortenFor, then GridZeroBlank.Blank with the column's
                    // right-alignment flag; a null cell value is written as an empty string.
                    excelCell.Value = rawExcV != null ? GridZeroBlank.Blank(GridDateShort.ShortenFor(dgv, rawExcV.ToString()),
                        GridZeroBlank.IsRightAlign(cols[c].DefaultCellStyle.Alignment)) : "";
                    excelCell.Style.Alignment.WrapText = false;
                    excelCell.Style.Alignment.Vertical = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
                    // Horizontal alignment comes only from the column's DefaultCellStyle; every
                    // left alignment, and NotSet, falls to the default case and becomes Left.
                    switch (cols[c].DefaultCellStyle.Alignment)
                    {
                        case DataGridViewContentAlignment.MiddleCenter:
                        case DataGridViewContentAlignment.TopCenter:
                        case DataGridViewContentAlignment.BottomCenter:
                            excelCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                            break;
                        case DataGridViewContentAlignment.MiddleRight:
                        case DataGridViewContentAlignment.TopRight:
                        case DataGridViewContentAlignment.BottomRight:
                            excelCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Right;
                            break;
                        default:
                            excelCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
                            break;
                    }
                    // Odd r (the 2nd, 4th, … grid rows) get the pale band fill; even rows keep no
                    // fill.
                    if (r % 2 == 1)
                        excelCell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(245, 247, 253);
                    excelCell.Style.Border.BottomBorder = ClosedXML.Excel.XLBorderStyleValues.Hair;
                    excelCell.Style.Border.BottomBorderColor = ClosedXML.Excel.XLColor.FromArgb(210, 215, 230);
                }
                ws.Row(excelRow).Height = 15;
            }

            // 출력사원 행 (데이터 마지막 다음 행, 왼쪽 정렬)
            int sigRow = dgv.Rows.Count + 4 + (groupHdrs != null ? 2 : 1);
            var sigCell = ws.Cell(sigRow, 1);
            sigCell.Value = "출력사원 : " + AppGlobals.SaNm;
            sigCell.Style.Font.FontSize = 9;
            sigCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
            if (colCount > 1)
                ws.Range(sigRow, 1, sigRow, colCount).Merge();

            // 컬럼 너비를 DataGridView와 비슷하게 (픽셀 → Excel 열 너비 근사)
            for (int c = 0; c < colCount; c++)
            {
                // Dividing pixel width by 7.5 approximates Excel width units, capped at 40; for
                // example, 150 px gives 20 and 400 px gives 53.3, which is capped to 40.
                double w = Math.Min(cols[c].Width / 7.5, 40);
                ws.Column(c + 1).Width = w;
            }

            // The file is written only after the whole sheet is built, so a failure earlier in the
            // try block leaves no file at the chosen path.
            workbook.SaveAs(sfd.FileName);

            // The cursor is restored before the modal prompt so the user does not see a wait
            // cursor while answering it.
            owner.Cursor = Cursors.Default;
            NotifySavedAndMaybeOpen(sfd.FileName);
        }
        catch (Exception ex)
        {
            // Any failure while building or saving resets the cursor, is logged under this
            // method's name, and shows the exception message to the user.
            owner.Cursor = Cursors.Default;
            ErrorLogger.Log("GridReportHelper.ExcelExport", ex);
            MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// 엑셀 저장 완료 시 파일 경로 표시하고, 엑셀로 열어볼지 묻습니다.
    /// </summary>
    public static void NotifySavedAndMaybeOpen(string filePath)
    {
        // Button1 (Yes) is the default, so pressing Enter opens the file.
        var result = MessageBox.Show(
            $"엑셀 파일이 저장되었습니다.\n\n{filePath}\n\n지금 엑셀로 열어보시겠습니까?",
            "엑셀",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question,
            MessageBoxDefaultButton.Button1);

        if (result == DialogResult.Yes)
        {
            try
            {
                // With UseShellExecute true, the path goes to the shell, which opens it with the
                // program associated with .xlsx files; otherwise the path would be started as an
                // executable.
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Failing to open the file does not affect the saved file; the error is logged and
                // the full path is shown so the user can open it by hand.
                ErrorLogger.Log("GridReportHelper.NotifySavedAndMaybeOpen", ex);
                MessageBox.Show($"엑셀 파일을 열지 못했습니다. 저장된 파일을 직접 열어 주세요.\n\n{filePath}",
                    "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    /// <summary>
    /// 화면(DataGridView)에 나온 그대로의 컬럼 순서만 반환.
    /// 어떤 화면이든 동일하게: 그리드에 보이는 컬럼만, DisplayIndex 순서(재배열 반영)로 사용.
    /// </summary>
    public static List<DataGridViewColumn> OrderedVisible(DataGridView dgv)
    {
        var visible = new List<DataGridViewColumn>();
        // A null grid yields an empty list rather than null, so callers can iterate the result
        // without a check.
        if (dgv == null) return visible;
        foreach (DataGridViewColumn c in dgv.Columns)
            if (c.Visible) visible.Add(c);
        // Sorting by DisplayIndex reflects user reordering; for example, columns with Index 0, 1,
        // 2 and DisplayIndex 2, 0, 1 come back as Index 1, 2, 0.
        visible.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
        return visible;
    }

    /// <summary>DataGridView의 화면(OrderedVisible)과 동일한 논리적 컬럼 인덱스 순서.</summary>
    public static List<int> OrderedVisibleIndexes(DataGridView dgv)
    {
        var idx = new List<int>();
        // Using the example above, the result is [1, 2, 0]: logical indexes in on-screen order.
        foreach (var c in OrderedVisible(dgv))
            idx.Add(c.Index);
        return idx;
    }

    /// <summary>지정한 컬럼들의 헤더 텍스트</summary>
    private static List<string> HeadersOf(IEnumerable<DataGridViewColumn> cols)
    {
        var h = new List<string>();
        // A null sequence gives an empty list, and a null header becomes "" before trimming.
        if (cols == null) return h;
        foreach (var c in cols)
            h.Add((c.HeaderText ?? "").Trim());
        return h;
    }

    // SALE_001(거래장별)과 동일: 권장 2행에서 품번~참고사항 숨김 → 그 컬럼은 출력하지 않음
    private static readonly string[] Sale001DefaultExclude = new[] {
        "품번", "품명", "규격", "단위", "단가", "거래품수", "참고사항",
        "보낸수량", "받은수량", "매입", "매출", "수금", "지급", "에러번호"
    };

    /// <summary>
    /// 화면(DataGridView)에 나온 표의 컬럼·헤더와 동일하게 출력용 헤더 목록 생성(SALE_001 기준).
    /// excludeHdrs: 출력에서 제외할 헤더(null이면 SALE_001 기준 목록 제외).
    /// </summary>
    private static List<string> Sale001DefaultHdrs(DataGridView dgv, string[] excludeHdrs)
    {
        var h = new List<string>();
        if (dgv == null) return h;
        // A null excludeHdrs falls back to the default SALE_001 list, while an empty array
        // excludes nothing.
        var exclude = excludeHdrs ?? Sale001DefaultExclude;
        // This walks dgv.Columns in logical order, not DisplayIndex order, so reordered columns
        // are not reflected here.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            if (!c.Visible) continue;
            // The exclusion test matches HeaderText exactly as stored, but the text added to the
            // list is trimmed.
            if (Array.IndexOf(exclude, c.HeaderText) >= 0) continue;
            h.Add((c.HeaderText ?? "").Trim());
        }
        return h;
    }

    /// <summary>
    /// 그리드 화면 비율(너비/10) 기준 권장 비율. 헤더 길이만큼은 확보하고 4~18 범위로 제한.
    /// </summary>
    private static float DefaultRatio(DataGridViewColumn c)
    {
        if (c == null) return 5f;
        // Worked examples: 100 px gives 10; 30 px with a two-character header gives 3, raised to 2
        // × 2.2 + 1 = 5.4; 250 px gives 25, clamped to 18. A null column returns 5.
        float w = RawW(c) / 10f;
        // Each header character reserves 2.2 units plus 1, so the header text still fits when the
        // column is narrow.
        float minByHdr = ((c.HeaderText ?? "").Trim().Length) * 2.2f + 1f;
        if (w < minByHdr) w = minByHdr;
        if (w < 4) w = 4;
        if (w > 18) w = 18;
        return w;
    }

    /// <summary>프린터 용지 폭에 맞춰 컬럼 너비 스케일 (그리드 화면에 나온 그대로의 컬럼 순서 기준)</summary>
    public static float[] ColWidthsByGrid(DataGridView dgv, float printWidth)
    {
        var cols = OrderedVisible(dgv);
        float sum = 0;
        foreach (var c in cols) sum += RawW(c);
        // No visible columns, a zero total width or a non-positive printWidth gives an empty
        // array, which avoids a division by zero below.
        if (cols.Count == 0 || sum <= 0 || printWidth <= 0) return new float[0];
        var wc = new float[cols.Count];
        float usedSum = 0;
        for (int i = 0; i < cols.Count; i++)
        {
            // Each column gets its share of printWidth, rounded; Math.Round here rounds exact
            // halves to the nearest even number.
            wc[i] = (float)System.Math.Round(printWidth * (RawW(cols[i]) / sum));
            usedSum += wc[i];
        }
        // The rounding remainder goes to the last column so the widths sum to exactly printWidth;
        // for example, three 100 px columns on 200 round to 67 each (201), and the last becomes
        // 66.
        wc[cols.Count - 1] += printWidth - usedSum;
        return wc;
    }

    /// <summary>전체 논리 컬럼 인덱스 순서 배열 (숨긴 컬럼은 0).</summary>
    public static float[] ColWidthsByGridAll(DataGridView dgv, float printWidth)
    {
        if (dgv == null || dgv.Columns.Count == 0) return new float[0];
        // The widths come back in display order and are then placed at each column's logical
        // Index.
        var w0 = ColWidthsByGrid(dgv, printWidth);
        var orderVis = OrderedVisible(dgv);
        var full = new float[dgv.Columns.Count];
        // Hidden columns keep 0 in the full array; for example, if Index 2 is shown first, full[2]
        // gets w0[0].
        for (int i = 0; i < orderVis.Count && i < w0.Length; i++)
            full[orderVis[i].Index] = w0[i];
        return full;
    }

    /// <summary>셀 출력값 (CheckBox 컬럼은 "V" 또는 ""으로 변환, 그 외는 셀 값)</summary>
    private static object CellOut(DataGridViewCell cell)
    {
        if (cell == null) return null;
        object v = cell.Value;
        // Only checkbox columns are converted: a true bool or a Checked CheckState gives "V",
        // while false, Unchecked and Indeterminate give "".
        if (cell.OwningColumn is DataGridViewCheckBoxColumn)
        {
            if (v is bool b) return b ? "V" : "";
            if (v is CheckState st) return st == CheckState.Checked ? "V" : "";
        }
        // Values of any other type in a checkbox column, including null, are returned unchanged.
        return v;
    }

    /// <summary>전체 논리 컬럼 인덱스별 X 시작 좌표 (DisplayIndex 순서로 누적)</summary>
    public static float[] ColXsByGridAll(DataGridView dgv, float[] widthsAll, float left)
    {
        // The result is indexed by logical Index, while positions build up in DisplayIndex order
        // across all columns, hidden ones included.
        var xs = new float[dgv == null ? 0 : dgv.Columns.Count];
        if (dgv == null) return xs;
        var order = new List<DataGridViewColumn>();
        foreach (DataGridViewColumn c in dgv.Columns) order.Add(c);
        order.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
        float x = left;
        // Example: with left 10 and display-order widths 50, 0 (hidden) and 30, the starts are 10,
        // 60 and 60, so a zero-width column shares the next column's x.
        foreach (var c in order)
        {
            xs[c.Index] = x;
            // A null widthsAll, or an Index past its end, leaves x unchanged, so that column adds
            // no width.
            if (widthsAll != null && c.Index < widthsAll.Length)
                x += widthsAll[c.Index];
        }
        return xs;
    }

    /// <summary>컬럼 화면 너비 (0이면 최소 너비, 그것도 0이면 60)</summary>
    private static float RawW(DataGridViewColumn c)
    {
        // Falls back to MinimumWidth when Width is not positive, and to 60 when both are, so width
        // ratios never divide by zero.
        int w = c.Width > 0 ? c.Width : c.MinimumWidth;
        return w > 0 ? w : 60;
    }

    /// <summary>
    /// Replaces \ / ? * [ ] : with '_' and limits the name to 31 characters, Excel's sheet-name
    /// limits; for example, "매출/매입 [월]" becomes "매출_매입 _월_". Names that are empty or blank after
    /// trimming become "Sheet1".
    /// </summary>
    private static string SafeSheet(string s)
    {
        if (string.IsNullOrEmpty(s)) return "Sheet1";
        const string bad = @"\/?*[]:";
        var sb = new StringBuilder();
        foreach (char ch in s)
            sb.Append(bad.IndexOf(ch) >= 0 ? '_' : ch);
        var t = sb.ToString().Trim();
        if (t.Length > 31) t = t.Substring(0, 31);
        return t.Length == 0 ? "Sheet1" : t;
    }

    // ---------- SALE_001 거래장별 전용 인쇄/엑셀 (제목 아래: 조회년월일, 매출처 등 / 우측: 출력사원) ----------

    /// <summary>
    /// SALE_001 거래장별 전용: 제목 아래 왼쪽 조회년월일·오른쪽 매출처, 표 하단 왼쪽 품목수, 오른쪽 출력사원.
    /// </summary>
    public static void PrintSale001Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string saleYmd, string custDisplay, bool landscape = false, bool isBuy = false)
    {
        // SALE_001 전용: 제목 아래 같은 줄(왼쪽: 조회년월일, 우측: 매출처). 빈 값은 자동 생략·앞뒤 공백 정리됨.
        string subLeft = string.IsNullOrEmpty(saleYmd) ? "" : "조회년월일 : " + saleYmd;
        // A blank or whitespace-only custDisplay gives the "전체" label; otherwise the LBuy-adjusted
        // "매출처 : " prefix is prepended, whereas the other wrappers pass custDisplay unchanged.
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : LBuy("매출처 : ", isBuy) + custDisplay;
        // The three nulls leave alignment and widths to DoPrintSaleReportCustom; 20f is the detail
        // row height.
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight, null, null, null, 20f, landscape);
    }

    /// <summary>SALE_003 일/월보 전용: 제목 아래 왼쪽=조회기간, 오른쪽=일/월보옵션. 강제 1줄(잘림 허용). 일자 왼쪽, 숫자 우측(필요 시 자동 줄바꿈).</summary>
    public static void PrintSale003Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string optionStr, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        // A blank option string prints as a bare "전체", with no label prefix.
        string subRight = string.IsNullOrEmpty(optionStr) || optionStr.Trim().Length == 0 ? "전체" : optionStr;
        string[] rightAlign = new[] { "공급가", "부가세", "어음" };
        // Width keys are header texts; the ones passed through LBuy use the same isBuy flag as the
        // subtitle.
        var colWidths = new Dictionary<string, float>
        {
            { "일자", 6f }, { LBuy("매출", isBuy), 13f }, { "반품", 9f }, { LBuy("순매출", isBuy), 13f },
            { "현금", 9f }, { "카드", 9f }, { "은행", 11f }, { "할인", 9f }, { LBuy("현미수", isBuy), 13f }
        };
        // The same rightAlign array is passed for both alignment parameters, and only "일자" is
        // centred.
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight,
            rightAlign, rightAlign, colWidths,
            detailRowH: 14f, landscape: false, leftHdrs: null,
            addSeqCol: false, centerHdrs: new[] { "일자" });
    }

    /// <summary>SALE_007 월발생조회 전용: 제목 아래 왼쪽=조회년월일, 오른쪽=매출처. 품목별 묶음, 선 모두 표시. 일자(가운데), 상호(왼쪽), 품명·규격·BOX부터(오른쪽).</summary>
    public static void PrintSale007Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        // A non-blank custDisplay is used as given, with no "매출처 : " prefix added.
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        string[] rightAlign = new[] { "코드", "공급가", "부가세", "구분", "과세", "참고사항" };
        var colWidths = new Dictionary<string, float>
        {
            { "일자", 7f }, { LBuy("상호", isBuy), 18f }, { "BOX", 5f }, { "EA", 5f }, { "총수량", 6f }, { "단가", 8f }, { "금액", 10f }
        };
        // "상호" (through LBuy) is passed as leftHdrs so it is not right-aligned with the numeric
        // columns.
        string[] leftAlignHdrs = new[] { LBuy("상호", isBuy) };
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight,
            rightAlign, rightAlign, colWidths,
            detailRowH: 16f, landscape: false, leftHdrs: leftAlignHdrs,
            addSeqCol: false, centerHdrs: new[] { "일자" });
    }

    /// <summary>SALE_007 월발생조회 전용 엑셀(ClosedXML).</summary>
    public static void ExcelExportSale007(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        // These headers are handed to the summary export as headersToHide; the list differs from
        // the print wrapper's settings for the same report.
        string[] headersToHide = new[] { "일자", "코드", LBuy("상호", isBuy), "품번", "품명", "규격", "단위", "구분", "과세", "참고사항" };
        DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null,
            subLeft, subRight, headersToHide, null, null, isBuy);
    }

    /// <summary>SALE_005 판매장별 전용: 제목 아래 왼쪽=조회년월일, 오른쪽=매출처.</summary>
    /// <param name="custDisplay">표시용 매출처 (null/빈 값이면 "전체").</param>
    public static void PrintSale005Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        // SALE_005 전용: 왼쪽 = 조회년월일, 오른쪽 = 매출처
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        // Codes and text columns such as "참고사항" appear here alongside amounts in the list passed
        // as right-aligned.
        string[] rightAlign = new[] { "코드", "품번", "공급가", "부가세", "구분", "과세", "참고사항" };
        var colWidths = new Dictionary<string, float>
        {
            { "일자", 7f }, { LBuy("상호", isBuy), 14f }, { "품명", 14f }, { "규격", 6f }, { "단위", 4f }, { "BOX", 4f }, { "EA", 4f }, { "총수량", 5f }, { "단가", 7f }, { "금액", 9f }
        };
        // These headers go in as the leftHdrs argument.
        string[] dontSplitHdrs = new[] { LBuy("상호", isBuy), "품명", "규격", "단위" }; // 셀 중간(공백) 줄바꿈 금지
        // SALE_005 일자는 가운데: 출력 시 가운데 정렬 적용
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight,
            rightAlign, rightAlign, colWidths,
            detailRowH: 16f, landscape: false, leftHdrs: dontSplitHdrs,
            addSeqCol: false, centerHdrs: new[] { "일자" });
    }

    /// <summary>SALE_005 판매장별 전용 엑셀(ClosedXML). custDisplay null/빈 값이면 "전체".</summary>
    public static void ExcelExportSale005(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        string[] headersToHide = new[] { "코드", LBuy("상호", isBuy), "품번", "품명", "규격", "단위", "참고사항" };
        // Only the SALE_005 export passes centre-aligned headers; the other export wrappers pass
        // null in that position.
        string[] centerAlignHdrs = new[] { "일자", "구분", "과세" };
        DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null,
            subLeft, subRight, headersToHide, null, centerAlignHdrs, isBuy);
    }

    /// <summary>SALE_006 품번별전표 전용: 제목 아래 왼쪽=조회년월일, 오른쪽=매출처. 품번별로 그룹화·강조(색상), 품번 옆 품명, 일자 아래 전표 3~12행. 품번 뒤부터 출력.</summary>
    public static void PrintSale006Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        // Sale006 lists "품명" first in its width table, and "품번" appears only among the
        // right-aligned headers.
        string[] rightAlign = new[] { "품번", "공급가", "부가세", "구분", "과세" };
        var colWidths = new Dictionary<string, float>
        {
            { "품명", 16f }, { "일자", 7f }, { LBuy("상호", isBuy), 14f }, { "규격", 6f }, { "BOX", 4f }, { "EA", 4f }, { "총수량", 5f }, { "단가", 7f }, { "금액", 9f }
        };
        string[] dontSplitHdrs = new[] { "품명", LBuy("상호", isBuy), "규격" };
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight,
            rightAlign, rightAlign, colWidths,
            detailRowH: 16f, landscape: false, leftHdrs: dontSplitHdrs,
            addSeqCol: false, centerHdrs: new[] { "일자" });
    }

    /// <summary>SALE_006 품번별전표 전용 엑셀(ClosedXML).</summary>
    public static void ExcelExportSale006(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        // Both grouping headers ("품번", "품명") are in the hide list for the summary export.
        string[] headersToHide = new[] { "품번", "품명", "일자", LBuy("상호", isBuy), "규격", "구분", "과세" };
        DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null,
            subLeft, subRight, headersToHide, null, null, isBuy);
    }

    /// <summary>SALE_008 품번별판매 전용: 제목 아래 왼쪽=조회년월일, 오른쪽=매출처. 일자·상호·BOX·EA 미출력(수량,평균단가,금액).</summary>
    public static void PrintSale008Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        // With centerHdrs null, no column is forced to the centre for this report.
        string[] rightAlign = new[] { "품번", "공급가", "부가세", "구분" };
        // 일자·상호·BOX·EA 미출력(제외). 수량·평균단가·금액만 출력
        var colWidths = new Dictionary<string, float>
        {
            { "품명", 20f }, { "규격", 7f }, { "BOX", 5f }, { "EA", 5f }, { "총수량", 6f }, { "평균단가", 8f }, { "금액", 10f }
        };
        string[] dontSplitHdrs = new[] { "품명", "규격" };
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight,
            rightAlign, rightAlign, colWidths,
            detailRowH: 16f, landscape: false, leftHdrs: dontSplitHdrs,
            addSeqCol: false, centerHdrs: null);
    }

    /// <summary>SALE_008 품번별판매 전용 엑셀(ClosedXML).</summary>
    public static void ExcelExportSale008(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay, bool isBuy = false)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? LBuy("매출처 : 전체", isBuy) : custDisplay;
        // The same hide list is used by the SALE_035 export below.
        string[] headersToHide = new[] { "품번", "품명", "규격", "단위", "구분" };
        DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null,
            subLeft, subRight, headersToHide, null, null, isBuy);
    }

    /// <summary>SALE_035 품번별순위 전용: 제목 아래 왼쪽=조회년월일, 오른쪽=매출처. 일자·상호·BOX·EA 미출력(수량,단가,금액).</summary>
    public static void PrintSale035Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        // This report has no isBuy parameter, so the fallback label is the literal "매출처 : 전체" with
        // no LBuy call.
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "매출처 : 전체" : custDisplay;
        string[] rightAlign = new[] { "품번", "공급가", "부가세", "구분" };
        // 일자·상호·BOX·EA 미출력(제외). 수량·단가·금액만 출력
        var colWidths = new Dictionary<string, float>
        {
            { "품명", 20f }, { "규격", 7f }, { "BOX", 5f }, { "EA", 5f }, { "총수량", 6f }, { "단가", 8f }, { "금액", 10f }
        };
        string[] dontSplitHdrs = new[] { "품명", "규격" };
        DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, subLeft, subRight,
            rightAlign, rightAlign, colWidths,
            detailRowH: 16f, landscape: false, leftHdrs: dontSplitHdrs,
            addSeqCol: false, centerHdrs: null);
    }

    /// <summary>SALE_035 품번별순위 전용 엑셀(ClosedXML).</summary>
    public static void ExcelExportSale035(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
        string title, string periodStr, string custDisplay)
    {
        string subLeft = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
        string subRight = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "매출처 : 전체" : custDisplay;
        string[] headersToHide = new[] { "품번", "품명", "규격", "단위", "구분" };
        // false is passed for isBuy, matching the fixed label in subRight.
        DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null,
            subLeft, subRight, headersToHide, null, null, false);
    }
}

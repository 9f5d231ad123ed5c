/*
 * Lets a user batch-rename customer or product codes across many database tables from a
 * spreadsheet, and batch-mark customers or products as stopped or trading by a cutoff date.
 * ReadExcelFile turns a spreadsheet into a list of string arrays whose index 0 is a header slot.
 * One of two loaders then checks each old and new code against a master table and fills a
 * five-column grid, painting problem rows red. The change buttons walk that grid and issue one
 * UPDATE per fixed table/column pair, but only after ValidateNoError finds no error text.
 * _isExcelCust, driven by the radio buttons, decides which loader and which change button apply,
 * while the stop buttons work only from the date picker.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SylaFen
{
    // FrmAS0001 — 코드일괄변경
    public partial class frmAS0001 : Form
    {
        /// <summary>
        /// Shared mode flag: btnLoadExcel_Click uses it to pick the loader, and UpdateButtonState
        /// uses it to pick which change button to enable. It is recomputed from rdoCust.Checked
        /// whenever either radio changes.
        /// </summary>
        private bool _isExcelCust = true; // true=거래처, false=상품
        private int _sortCol = -1;
        private bool _sortAsc = true;

        public frmAS0001()
        {
            // InitializeComponent only sizes the form and hooks Load and FormClosed; the controls
            // come from InitializeComponent_Impl, which must run before Load because the Load
            // handler reads dtpDate and dgv.
            InitializeComponent();
            InitializeComponent_Impl();
        }

        private void frmAS0001_Load(object sender, EventArgs e)
        {
            AppFontManager.Apply(this);
            // Today is the default cutoff that btnStopCust_Click and btnStopItem_Click read,
            // unless the user picks another day.
            dtpDate.Value = DateTime.Today;
            UpdateButtonState();
            InitGrid();
        }

        /// <summary>
        /// Drops all rows and columns and rebuilds five read-only text columns. The column order
        /// matters because the loaders add rows as old code, new code, name, stop flag, error, and
        /// the change handlers and ValidateNoError read cells 0, 1 and 4 by position.
        /// </summary>
        private void InitGrid()
        {
            dgv.Rows.Clear();
            dgv.Columns.Clear();
            string[] cols = { "구코드", "신코드", "명칭", "중단구분", "오류" };
            int[]    wids = { 100, 100, 180, 80, 120 };
            for (int i = 0; i < cols.Length; i++)
            {
                // Programmatic sort mode means a header click does not reorder rows on its own;
                // only code could sort them.
                var col = new DataGridViewTextBoxColumn
                {
                    HeaderText = cols[i],
                    Name       = "col" + i,
                    Width      = wids[i],
                    ReadOnly   = true,
                    SortMode   = DataGridViewColumnSortMode.Programmatic
                };
                dgv.Columns.Add(col);
            }
        }

        /// <summary>
        /// A change button is enabled only when the grid has rows and the current mode matches it.
        /// For example, product mode with 12 loaded rows enables btnChangeItem and disables
        /// btnChangeCust, while the load and stop buttons stay enabled regardless.
        /// </summary>
        private void UpdateButtonState()
        {
            bool hasData = dgv.Rows.Count > 0;
            btnChangeCust.Enabled = hasData &&  _isExcelCust;
            btnChangeItem.Enabled = hasData && !_isExcelCust;
            btnStopCust.Enabled   = true;
            btnStopItem.Enabled   = true;
            btnLoadExcel.Enabled  = true;
        }

        /// <summary>
        /// Both radios feed this handler, rdoCust through its property setter and rdoItem through
        /// the line in InitializeComponent_Impl, so one toggle can run it twice. It reads
        /// rdoCust.Checked each time, so both runs give the same result. Clearing the grid disables
        /// both change buttons until a file for the new mode is loaded.
        /// </summary>
        private void rdoCust_CheckedChanged(object sender, EventArgs e)
        {
            _isExcelCust = rdoCust.Checked;
            InitGrid();
            UpdateButtonState();
        }

        // ①②③ 엑셀파일 가져오기 버튼
        private void btnLoadExcel_Click(object sender, EventArgs e)
        {
            var res = MessageBox.Show("엑셀파일 불러 오겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes) return;

            using var dlg = new OpenFileDialog
            {
                Filter = "엑셀 파일 (*.xlsx;*.xls)|*.xlsx;*.xls|모든 파일 (*.*)|*.*",
                Title  = "엑셀 파일 선택"
            };
            if (dlg.ShowDialog() != DialogResult.OK) return;

            // The mode at click time picks the loader, and both loaders clear the grid before
            // reading.
            if (_isExcelCust) LoadExcelCust(dlg.FileName);
            else              LoadExcelItem(dlg.FileName);

            // Re-evaluated after the load so the change button reflects whether any rows ended up
            // in the grid. An empty file leaves the grid empty and the button disabled.
            UpdateButtonState();
        }

        /// <summary>
        /// Reads the file, then for each data row looks up the old code in WJ030 to take the stored
        /// name and checks that the new code is not already in use. It adds one grid row per usable
        /// sheet row, carrying any error text.
        /// </summary>
        private void LoadExcelCust(string filePath)
        {
            // 버튼을 누를 때마다 과거 데이터가 쌓이지 않도록 그리드 초기화 및 헤더 설정
            InitGrid();

            // The finally block restores the cursor on every exit path, including the early return
            // for no data and the return after an error.
            Cursor = Cursors.WaitCursor;
            try
            {
                var rows = ReadExcelFile(filePath);

                // A count of 1 or less leaves nothing after the header slot at index 0, so it is
                // reported as no data.
                if (rows == null || rows.Count <= 1)
                {
                    MessageBox.Show("엑셀 데이터가 없습니다.",
                        "확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // rows[0]은 헤더, rows[1..n]은 데이터 (0 기반 인덱스)
                using var conn = DbHelper.GetMainConnection();
                for (int r = 1; r < rows.Count; r++)
                {
                    var row = rows[r];
                    // Rows with a blank first column are skipped entirely, so they produce neither
                    // a grid row nor an error.
                    if (row.Length < 1 || string.IsNullOrWhiteSpace(row[0]))
                        continue;

                    // Missing trailing columns become empty strings: with row.Length of 2, name
                    // and stop are both "". The sheet's name is then replaced by the database
                    // value or cleared.
                    string code  = row.Length       > 0 ? row[0].Trim() : "";
                    string newCd = row.Length       > 1 ? row[1].Trim() : "";
                    string name  = row.Length       > 2 ? row[2].Trim() : "";
                    string stop  = row.Length       > 3 ? row[3].Trim() : "";
                    string err   = "";

                    // A null result means no WJ030 row has this old code; otherwise the first
                    // matching sangho_030 becomes the displayed name.
                    var checkName = conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030=@cd", new { cd = code });
                    if (checkName == null)
                    {
                        err  = "구코드 없음";
                        name = "";
                    }
                    else
                    {
                        name = checkName.Trim();
                        // The duplicate check runs only when the old code exists and a new code is
                        // given. An empty new code therefore yields no error text.
                        if (!string.IsNullOrEmpty(newCd))
                        {
                            var dup = conn.ExecuteScalar<int>(
                                "SELECT COUNT(*) FROM WJ030 WHERE custcd_030=@cd", new { cd = newCd });
                            if (dup > 0) err = "신코드 중복";
                        }
                    }

                    // Values go in by position in InitGrid's column order, and any error text
                    // turns every cell of that row red.
                    int idx = dgv.Rows.Add(new object[] { code, newCd, name, stop, err });
                    if (!string.IsNullOrEmpty(err))
                        foreach (DataGridViewCell c in dgv.Rows[idx].Cells)
                            c.Style.ForeColor = Color.Red;

                    // Repaints the grid during a long file, without handling other UI events while
                    // the load is still in progress.
                    dgv.Refresh();
                }
            }
            catch (Exception ex)
            {
                // After logging and showing the message it returns before the success message;
                // rows already added before the failure stay in the grid.
                ErrorLogger.Log("LoadExcelCust", ex);
                MessageBox.Show("오류: " + ex.Message,
                    "거래처엑셀불러오기", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            MessageBox.Show("자료를 정상적으로 불러왔습니다.",
                "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Same flow as LoadExcelCust, but against the product master WJ020: the old code is looked
        /// up in jpcd_020 with jpnm_020 as the name, and the new code is checked for duplicates in
        /// jpcd_020.
        /// </summary>
        private void LoadExcelItem(string filePath)
        {
            // 버튼을 누를 때마다 과거 데이터가 쌓이지 않도록 그리드 초기화 및 헤더 설정
            InitGrid();

            Cursor = Cursors.WaitCursor;
            try
            {
                var rows = ReadExcelFile(filePath);

                if (rows == null || rows.Count <= 1)
                {
                    MessageBox.Show("엑셀 데이터가 없습니다.",
                        "확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                using var conn = DbHelper.GetMainConnection();
                for (int r = 1; r < rows.Count; r++)
                {
                    var row = rows[r];
                    if (row.Length < 1 || string.IsNullOrWhiteSpace(row[0]))
                        continue;

                    string code  = row.Length > 0 ? row[0].Trim() : "";
                    string newCd = row.Length > 1 ? row[1].Trim() : "";
                    string name  = row.Length > 2 ? row[2].Trim() : "";
                    string stop  = row.Length > 3 ? row[3].Trim() : "";
                    string err   = "";

                    var checkName = conn.QueryFirstOrDefault<string>(
                        "SELECT jpnm_020 FROM WJ020 WHERE jpcd_020=@cd", new { cd = code });
                    if (checkName == null)
                    {
                        err  = "구코드 없음";
                        name = "";
                    }
                    else
                    {
                        name = checkName.Trim();
                        if (!string.IsNullOrEmpty(newCd))
                        {
                            var dup = conn.ExecuteScalar<int>(
                                "SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = newCd });
                            if (dup > 0) err = "신코드 중복";
                        }
                    }

                    int idx = dgv.Rows.Add(new object[] { code, newCd, name, stop, err });
                    if (!string.IsNullOrEmpty(err))
                        foreach (DataGridViewCell c in dgv.Rows[idx].Cells)
                            c.Style.ForeColor = Color.Red;

                    dgv.Refresh();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("LoadExcelItem", ex);
                MessageBox.Show("오류: " + ex.Message,
                    "상품엑셀불러오기", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            MessageBox.Show("자료를 정상적으로 불러왔습니다.",
                "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ── .xlsx + .xls 읽기 (sharedStrings + inlineStr) ────────────
        // 행 인덱스를 엑셀 원본(r 속성) 기준(1-based)으로 맞추어
        // 결측치가 있는 행이라도 항목을 올바르게 맵핑
        private List<string[]> ReadExcelFile(string filePath)
        {
            // On the .xlsx path the result is an empty placeholder array at index 0, then one
            // array per sheet row numbered 2 or higher, in row-number order. The loaders depend on
            // this layout by starting at index 1.
            var rows = new List<string[]>();

            // Any exception is logged and rethrown, so the calling loader's catch shows it to the
            // user.
            try
            {
                // .xls (BIFF8)
                if (Path.GetExtension(filePath).ToLower() == ".xls")
                    using (var sheet = ExcelImportHelper.OpenFirstSheet(filePath))
                        return sheet.ToRows();

                // .xlsx (OpenXML)
                var strings = new List<string>();
                // Each sheet row becomes a map from a cell reference such as "B7" to its trimmed
                // text. Gaps within a row are therefore kept by column letter instead of being
                // lost by position.
                var rawRows = new List<Dictionary<string, string>>();

                using (var zip = ZipFile.OpenRead(filePath))
                {
                    // The shared-string part is optional. Without it, every "s" cell ends up empty
                    // because the index check against the empty list fails.
                    var ssEntry = zip.GetEntry("xl/sharedStrings.xml");
                    if (ssEntry != null)
                    {
                        using var r   = new StreamReader(ssEntry.Open());
                        var       doc = XDocument.Load(r);
                        XNamespace ns = doc.Root.Name.Namespace;
                        foreach (var si in doc.Descendants(ns + "si"))
                        {
                            // Joins all text runs of one item, so rich-text pieces become a single
                            // string; the list position is the index that "s" cells refer to.
                            string val = string.Concat(si.Descendants(ns + "t").Select(t => t.Value));
                            strings.Add(val);
                        }
                    }

                    // Only the part named sheet1.xml is read. If it is absent, an empty list comes
                    // back, which the loaders report as no data.
                    var shEntry = zip.GetEntry("xl/worksheets/sheet1.xml");
                    if (shEntry == null) return rows;

                    using var sr  = new StreamReader(shEntry.Open());
                    var      doc2 = XDocument.Load(sr);
                    XNamespace ns2 = doc2.Root.Name.Namespace;

                    foreach (var rowEl in doc2.Descendants(ns2 + "row"))
                    {
                        var dict = new Dictionary<string, string>();
                        foreach (var cell in rowEl.Elements(ns2 + "c"))
                        {
                            string cr = cell.Attribute("r")?.Value;
                            string t  = cell.Attribute("t")?.Value;
                            var    vEl = cell.Element(ns2 + "v");
                            string val = "";

                            // A cell without a v element keeps an empty value but is still
                            // recorded if it has a reference.
                            if (vEl != null)
                            {
                                // For t="s" the value is an index into the shared-string list; an
                                // unparsable or out-of-range index leaves the value empty.
                                if (t == "s")
                                {
                                    if (int.TryParse(vEl.Value, out int idx) && idx < strings.Count)
                                        val = strings[idx];
                                }
                                else if (t == "inlineStr")
                                {
                                    var ist = cell.Element(ns2 + "is")?.Element(ns2 + "t");
                                    val = ist != null ? ist.Value : "";
                                }
                                else
                                {
                                    // Numbers, booleans and formula results keep their raw v text,
                                    // so a numeric code stored as 1001 arrives as "1001" and a
                                    // date cell arrives as its serial number.
                                    val = vEl.Value;
                                }
                            }
                            if (cr != null) dict[cr] = val.Trim();
                        }
                        // A row none of whose cells carries an r reference is dropped.
                        if (dict.Count > 0) rawRows.Add(dict);
                    }
                }

                if (rawRows.Count == 0) return rows;

                // 1) 컬럼 범위 계산
                Func<string, string> GetColName = (r) =>
                {
                    // Keeps the leading letters of a reference and uppercases them: "ab12" gives
                    // "AB".
                    var sb = new System.Text.StringBuilder();
                    foreach (var ch in r) { if (char.IsLetter(ch)) sb.Append(ch); else break; }
                    return sb.ToString().ToUpper();
                };
                // Collects every column name used anywhere in the sheet. The set orders them as
                // strings, and its last entry sets maxColIdx.
                var allColsSet = new SortedSet<string>();
                foreach (var r in rawRows)
                    foreach (var k in r.Keys)
                        allColsSet.Add(GetColName(k));
                var allCols = allColsSet.ToList();
                Func<string, int> ColToIdx = (col) =>
                {
                    int idx2 = 0;
                    // Base 26 with A=1, then minus one for a zero-based index: "C" gives 3-1=2,
                    // and "AB" gives 1*26+2=28, minus 1 is 27.
                    foreach (var ch in col) idx2 = idx2 * 26 + (Strings.AscW(ch) - Strings.AscW('A') + 1);
                    return idx2 - 1;
                };
                int maxColIdx = ColToIdx(allCols.Last());
                // Empty slot at index 0. The sheet's own header row is not copied, so the loaders'
                // r=1 start lands on the first data row.
                rows.Add(new string[maxColIdx + 1]); // 0번 인덱스(헤더) 뼈대 생성

                // 2) 행(r) 복원
                Func<string, int> GetRowIdx = (r) =>
                {
                    var ns = new System.Text.StringBuilder();
                    // Keeps every digit in the reference: "AB12" gives 12. A reference with no
                    // digits gives 0, which the rIdx >= 2 filter then drops.
                    foreach (var ch in r) { if (char.IsDigit(ch)) ns.Append(ch); }
                    return int.TryParse(ns.ToString(), out int num) ? num : 0;
                };

                var orderedRows = new SortedDictionary<int, Dictionary<string, string>>();
                foreach (var r in rawRows)
                {
                    // A row's number is read from the first cell reference stored in its map,
                    // since all cells of one row share the same row number.
                    string firstCellRef = r.Keys.FirstOrDefault();
                    if (firstCellRef != null)
                    {
                        int rIdx = GetRowIdx(firstCellRef);
                        // Row 1 is treated as the header and skipped. A later row with the same
                        // number replaces the earlier one in the sorted map.
                        if (rIdx >= 2)
                            orderedRows[rIdx] = r; // 1행은 헤더이므로 무시하고 2행부터 수집
                    }
                }

                // 3) 뼈대 속에 데이터 채워넣기
                foreach (var item in orderedRows)
                {
                    // Every slot starts as "", so a column missing from this row reads as an empty
                    // string rather than null in the loaders.
                    var rowArr = new string[maxColIdx + 1];
                    for (int i = 0; i <= maxColIdx; i++) rowArr[i] = "";

                    foreach (var kvp in item.Value)
                    {
                        string col  = GetColName(kvp.Key);
                        int    cIdx = ColToIdx(col);
                        // A cell whose column index is beyond maxColIdx is not placed in the
                        // array.
                        if (cIdx <= maxColIdx)
                            rowArr[cIdx] = kvp.Value;
                    }
                    rows.Add(rowArr);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("ReadExcelFile", ex);
                throw;
            }

            return rows;
        }

        // ③ 거래처코드변경
        private void btnChangeCust_Click(object sender, EventArgs e)
        {
            // With no loaded rows there is nothing to change; UpdateButtonState normally keeps
            // this button disabled in that case anyway.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("먼저 엑셀파일 가져오기 작업해주세요.",
                    "확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Any single row with error text blocks the whole run.
            if (!ValidateNoError()) return;

            var res = MessageBox.Show("거래처 코드 일괄변경 작업 진행 하겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes) return;

            Cursor = Cursors.WaitCursor;
            try
            {
                // No transaction is opened here, so each UPDATE takes effect on its own. If one
                // throws, the loop stops with the earlier rows and tables already changed.
                using var conn = DbHelper.GetMainConnection();
                foreach (DataGridViewRow gRow in dgv.Rows)
                {
                    // Cells 0 and 1 hold the old and new codes as LoadExcelCust placed them.
                    string oCd   = Conversions.ToString(gRow.Cells[0].Value).Trim();
                    string nCd   = Conversions.ToString(gRow.Cells[1].Value).Trim();
                    string empCd = AppGlobals.EmpCd;

                    (string tbl, string col)[] tbls = {
                        ("WJ020","custcd_020"), ("WJ030","custcd_030"), ("WJ060","custcd_060"),
                        ("WJ061","custcd_061"), ("WJ070","custcd_070"), ("WJ071","custcd_071"),
                        ("WJ115","custcd_115"), ("WJ110","custcd_110"), ("WJ1101","custcd_1101"),
                        ("WJ120","custcd_120"), ("WJ1201","custcd_1201"), ("WJ1204","custcd_120"),
                        ("WJ130","custcd_130"), ("WJ140","custcd_140"), ("WJ150","custcd_150"),
                        ("WJ1104","custcd_110"),
                        ("WJ230","custcd1_230"), ("WJ230","custcd2_230"),
                        ("WJ240","custcd1_240"), ("WJ240","custcd2_240"),
                        ("WJ320","custcd_320"), ("WJ324","custcd_324"),
                        ("WJ325","custcd_325"), ("WJ350","custcd_350")
                    };
                    // Table and column names come only from the fixed list above and are built
                    // into the SQL text, while the codes and the employee code go in as
                    // parameters. Each statement rewrites every row whose column equals the old
                    // code, sets sys_delete to the employee code, and sets sys_update to the
                    // server time as text in SQL Server style 20 (yyyy-mm-dd hh:mi:ss). WJ230 and
                    // WJ240 each appear twice, once per customer column, and WJ1204 and WJ1104
                    // reuse the column names of WJ120 and WJ110.
                    foreach (var (tbl, col) in tbls)
                        conn.Execute(
                            $"UPDATE {tbl} SET {col}=@nCd, sys_delete=@emp, " +
                            $"sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                            $"WHERE {col}=@oCd",
                            new { nCd, oCd, emp = empCd });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("btnChangeCust_Click", ex);
                MessageBox.Show("오류: " + ex.Message,
                    "거래처코드변경", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally { Cursor = Cursors.Default; }

            MessageBox.Show("거래처 코드 변경 작업 정상적으로 완료되었습니다.",
                "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ④ 상품코드 변경
        private void btnChangeItem_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("먼저 엑셀파일 가져오기 작업해주세요.",
                    "확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!ValidateNoError()) return;

            var res = MessageBox.Show("상품 코드 일괄변경 작업 진행 하겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes) return;

            Cursor = Cursors.WaitCursor;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Same per-row loop and statement shape as btnChangeCust_Click, over product-code
                // columns. The list also covers the ORD and CAR tables, and WJ1204 again uses
                // jpcd_120.
                foreach (DataGridViewRow gRow in dgv.Rows)
                {
                    string oCd   = Conversions.ToString(gRow.Cells[0].Value).Trim();
                    string nCd   = Conversions.ToString(gRow.Cells[1].Value).Trim();
                    string empCd = AppGlobals.EmpCd;

                    (string tbl, string col)[] tbls = {
                        ("WJ020","jpcd_020"), ("WJ060","jpcd_060"), ("WJ061","jpcd_061"),
                        ("WJ070","jpcd_070"), ("WJ071","jpcd_071"), ("WJ090","jpcd_090"),
                        ("ORD115","jpcd_115"), ("WJ115","jpcd_115"),
                        ("WJ110","jpcd_110"), ("WJ120","jpcd_120"), ("WJ1204","jpcd_120"),
                        ("WJ160","jpcd_160"), ("WJ180","jpcd_180"), ("WJ190","jpcd_190"),
                        ("WJ260","jpcd_260"), ("WJ310","jpcd_310"),
                        ("CAR060","jpcd_060"), ("CAR061","jpcd_061"),
                        ("CAR115","jpcd_115"), ("CAR120","jpcd_120")
                    };
                    foreach (var (tbl, col) in tbls)
                        conn.Execute(
                            $"UPDATE {tbl} SET {col}=@nCd, sys_delete=@emp, " +
                            $"sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                            $"WHERE {col}=@oCd",
                            new { nCd, oCd, emp = empCd });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("btnChangeItem_Click", ex);
                MessageBox.Show("오류: " + ex.Message,
                    "상품코드변경", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally { Cursor = Cursors.Default; }

            MessageBox.Show("상품코드 변경 작업 정상적으로 완료되었습니다.",
                "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ⑤ 거래처중단
        private void btnStopCust_Click(object sender, EventArgs e)
        {
            // ValidateDate fails only if reading the picker's Value throws.
            if (!ValidateDate()) return;

            var res = MessageBox.Show("거래처 일괄 거래구분 작업 진행 하겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes) return;

            // The cutoff becomes an eight-digit year-month-day string and is compared as text with
            // ymd_120 and ymd_110.
            string strYmd = dtpDate.Value.ToString("yyyyMMdd");
            Cursor = Cursors.WaitCursor;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Order matters: this marks every customer in WJ030 as stopped, and the next two
                // statements set back to trading each customer with a WJ120 or WJ110 row dated on
                // or after the cutoff. Running them in the other order would leave every customer
                // stopped.
                conn.Execute(
                    "UPDATE WJ030 SET stop_030='중단', sys_delete=@emp, sys_update=convert(varchar(50),cast(getdate() as datetime),20)",
                    new { emp = AppGlobals.EmpCd });
                // These restore statements change only stop_030; the sys columns keep the values
                // written by the first statement.
                conn.Execute(
                    "UPDATE TT SET TT.stop_030='거래' FROM WJ030 TT, " +
                    "(SELECT DISTINCT custcd_120 AS custcd FROM WJ120 WHERE ymd_120>=@ymd) SS " +
                    "WHERE TT.custcd_030=SS.custcd", new { ymd = strYmd });
                conn.Execute(
                    "UPDATE TT SET TT.stop_030='거래' FROM WJ030 TT, " +
                    "(SELECT DISTINCT custcd_110 AS custcd FROM WJ110 WHERE ymd_110>=@ymd) SS " +
                    "WHERE TT.custcd_030=SS.custcd", new { ymd = strYmd });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("btnStopCust_Click", ex);
                MessageBox.Show("오류: " + ex.Message,
                    "거래처중단", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally { Cursor = Cursors.Default; }

            MessageBox.Show("거래처 거래구분 변경 작업 정상적으로 완료되었습니다.",
                "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ⑥ 상품중단
        private void btnStopItem_Click(object sender, EventArgs e)
        {
            if (!ValidateDate()) return;

            var res = MessageBox.Show("상품 일괄 거래구분 작업 진행 하겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes) return;

            string strYmd = dtpDate.Value.ToString("yyyyMMdd");
            Cursor = Cursors.WaitCursor;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Same three-step pattern as btnStopCust_Click, applied to products in WJ020 and
                // keyed by jpcd_120 and jpcd_110.
                conn.Execute(
                    "UPDATE WJ020 SET stop_020='중단', sys_delete=@emp, sys_update=convert(varchar(50),cast(getdate() as datetime),20)",
                    new { emp = AppGlobals.EmpCd });
                conn.Execute(
                    "UPDATE TT SET tt.stop_020='거래' FROM WJ020 TT, " +
                    "(SELECT DISTINCT jpcd_120 AS jpcd FROM WJ120 WHERE ymd_120>=@ymd) SS " +
                    "WHERE TT.jpcd_020=SS.jpcd", new { ymd = strYmd });
                conn.Execute(
                    "UPDATE TT SET tt.stop_020='거래' FROM WJ020 TT, " +
                    "(SELECT DISTINCT jpcd_110 AS jpcd FROM WJ110 WHERE ymd_110>=@ymd) SS " +
                    "WHERE TT.jpcd_020=SS.jpcd", new { ymd = strYmd });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("btnStopItem_Click", ex);
                MessageBox.Show("오류: " + ex.Message,
                    "상품중단", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally { Cursor = Cursors.Default; }

            MessageBox.Show("상품 거래구분 변경 작업 정상적으로 완료되었습니다.",
                "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ── 검증 / 유틸 ───────────────────────────────────────────
        private bool ValidateNoError()
        {
            // Scans column 4, the error column, where null counts as no error. The first non-empty
            // value shows the warning and ends the scan with false.
            foreach (DataGridViewRow r in dgv.Rows)
            {
                string err = r.Cells[4].Value != null
                             ? Conversions.ToString(r.Cells[4].Value).Trim() : "";
                if (!string.IsNullOrEmpty(err))
                {
                    MessageBox.Show("엑셀 불러온 자료중 오류가 있습니다. 점검 후 다시 작업 바랍니다.",
                        "확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        private bool ValidateDate()
        {
            // The discard read only exists to catch an exception from the getter; any value it
            // returns passes.
            try { _ = dtpDate.Value; return true; }
            catch
            {
                MessageBox.Show("일자가 잘 못 되었습니다. 다시 입력하세요.",
                    "확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        private void frmAS0001_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Tells the MDI parent to remove this form's menu tab, using the same key the form
            // sets as its Tag. The call is skipped when the parent is not a frmMain.
            if (MdiParent is frmMain m) m.RemoveMenuTab("FRMAS0001");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape asks before closing. Returning true for either answer consumes the key, so it
            // never reaches the focused control.
            if (keyData == Keys.Escape)
            {
                var ans = MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (ans == DialogResult.Yes) Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════════════════════
        //  UI 초기화
        //  좌측 사이드 패널 레이아웃 (210px 폭)
        // ══════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── 컨트롤 생성 ─────────────────────────────────────────
            rdoCust        = new RadioButton();
            // Assigning through the properties rather than the fields runs their setters, which
            // wire the Click and rdoCust CheckedChanged handlers. rdoItem's setter wires nothing,
            // so its handler is added by hand below.
            rdoItem        = new RadioButton();
            btnLoadExcel   = new Button();
            btnChangeCust  = new Button();
            btnChangeItem  = new Button();
            btnStopCust    = new Button();
            btnStopItem    = new Button();
            dtpDate        = new DateTimePicker();
            dgv            = new DataGridView();
            pnlLeft        = new Panel();
            pnlRight       = new Panel();
            lblDateHint    = new Label();

            SuspendLayout();

            // ── 폼 기본 ────────────────────────────────────────────
            Text = "코드일괄변경";
            Tag  = "FRMAS0001";
            Font = new Font("굴림", 9f);
            ImeMode       = System.Windows.Forms.ImeMode.Hangul;
            BackColor     = Color.FromArgb(240, 240, 245);
            MinimumSize   = new Size(900, 600);

            // ── 좌측 사이드 패널 ────────────────────────────────────
            pnlLeft.Dock      = DockStyle.Left;
            pnlLeft.Width     = 210;
            pnlLeft.BackColor = Color.FromArgb(50, 60, 80);
            pnlLeft.Padding   = new Padding(10);

            // 라디오 그룹 안내
            var lblGroup = new Label
            {
                Text      = "■  엑셀 파일 종류",
                ForeColor = Color.FromArgb(160, 200, 255),
                Font      = new Font("굴림", 9f, FontStyle.Bold),
                BackColor = Color.Transparent,
                Location  = new Point(10, 16),
                AutoSize  = true
            };

            rdoCust.Text      = "거래처 엑셀파일";
            // Setting Checked raises CheckedChanged through the handler the rdoCust setter wired,
            // so InitGrid and UpdateButtonState already run here. This works only because the grid
            // and buttons were all created at the top.
            rdoCust.Checked   = true;
            rdoCust.ForeColor = Color.White;
            rdoCust.BackColor = Color.Transparent;
            rdoCust.Font      = new Font("굴림", 9f);
            rdoCust.Location  = new Point(14, 40);
            rdoCust.AutoSize  = true;

            rdoItem.Text       = "상품 엑셀파일";
            rdoItem.ForeColor  = Color.White;
            rdoItem.BackColor  = Color.Transparent;
            rdoItem.Font       = new Font("굴림", 9f);
            rdoItem.Location   = new Point(14, 66);
            rdoItem.AutoSize   = true;
            // rdoItem shares rdoCust's handler, which reads rdoCust.Checked, so selecting either
            // radio sets the same mode flag.
            rdoItem.CheckedChanged += rdoCust_CheckedChanged;

            var lblDiv = new Label
            {
                Location  = new Point(10, 98),
                Size      = new Size(180, 1),
                BackColor = Color.FromArgb(80, 110, 150)
            };

            // Buttons are 46 px tall and stacked 56 px apart, leaving 10 px gaps: 110, 166 and 222
            // here, then 300 and 356 below the date hint at 278.
            ApplyBtnStyle(btnLoadExcel,   "엑셀파일 불러오기",  Color.FromArgb(180, 80,  80),  110);
            ApplyBtnStyle(btnChangeCust,  "거래처코드변경",      Color.FromArgb(60, 100, 170), 166);
            ApplyBtnStyle(btnChangeItem,  "상품코드변경",        Color.FromArgb(60, 100, 170), 222);

            lblDateHint.Text      = "※ 중단 기준 거래일자";
            lblDateHint.ForeColor = Color.FromArgb(180, 210, 255);
            lblDateHint.BackColor = Color.Transparent;
            lblDateHint.Font      = new Font("굴림", 8f);
            lblDateHint.Location  = new Point(10, 278);
            lblDateHint.Size      = new Size(184, 18);

            ApplyBtnStyle(btnStopCust, "거래처중단",  Color.FromArgb(50, 120, 80),  300);
            ApplyBtnStyle(btnStopItem, "상품중단",    Color.FromArgb(50, 120, 80),  356);

            // The picker at y 434 sits under the "거래일자" caption placed at y 412 with height 20.
            dtpDate.Location = new Point(10, 434);
            dtpDate.Size     = new Size(112, 24);
            dtpDate.Font     = new Font("굴림", 9f);
            dtpDate.Format   = DateTimePickerFormat.Short;

            var lblDateCap = new Label
            {
                Text      = "거래일자",
                ForeColor = Color.FromArgb(160, 200, 255),
                BackColor = Color.Transparent,
                Font      = new Font("굴림", 8f, FontStyle.Bold),
                AutoSize  = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Location  = new Point(10, 412),
                Size      = new Size(112, 20)
            };

            pnlLeft.Controls.AddRange(new Control[]
            {
                lblGroup, rdoCust, rdoItem, lblDiv,
                btnLoadExcel, btnChangeCust, btnChangeItem,
                lblDateHint, btnStopCust, btnStopItem, lblDateCap, dtpDate
            });

            // ── 우측 데이터 그리드 ──────────────────────────────────
            pnlRight.Dock    = DockStyle.Fill;
            pnlRight.Padding = new Padding(8);
            pnlRight.BackColor = Color.FromArgb(240, 240, 245);

            dgv.Dock                     = DockStyle.Fill;
            dgv.BackgroundColor          = Color.White;
            dgv.BorderStyle              = BorderStyle.FixedSingle;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.RowHeadersVisible        = false;
            // With no user-added rows there is no blank new-row at the end, so dgv.Rows.Count
            // equals the number of loaded rows, which UpdateButtonState and the change loops rely
            // on.
            dgv.AllowUserToAddRows       = false;
            dgv.AllowUserToDeleteRows    = false;
            dgv.ReadOnly                 = true;
            dgv.SelectionMode            = DataGridViewSelectionMode.FullRowSelect;
            dgv.Font                     = new Font("굴림", 9f);
            // Fill mode stretches the columns across the grid width, so the widths set in InitGrid
            // are adjusted to fill the grid.
            dgv.AutoSizeColumnsMode      = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgv.GridColor                = Color.FromArgb(210, 210, 220);
            dgv.ColumnHeadersDefaultCellStyle.BackColor  = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor  = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font       = new Font("굴림", 9f, FontStyle.Bold);
            dgv.EnableHeadersVisualStyles = false;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            pnlRight.Controls.Add(dgv);

            // ── 폼 레이아웃 ─────────────────────────────────────────
            Controls.Add(pnlRight);
            Controls.Add(pnlLeft);

            ResumeLayout(false);
            PerformLayout();
        }

        // 버튼 스타일 적용 헬퍼
        private void ApplyBtnStyle(Button b, string txt, Color clr, int y)
        {
            // Gives each side-panel button the same flat 184x46 white-on-color look at x 10; only
            // the text, color and vertical position differ per call.
            b.Text      = txt;
            b.Location  = new Point(10, y);
            b.Size      = new Size(184, 46);
            b.BackColor = clr;
            b.ForeColor = Color.White;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.Font      = new Font("굴림", 9f, FontStyle.Bold);
            b.Cursor    = Cursors.Hand;
            b.TextAlign = ContentAlignment.MiddleCenter;
        }
    }
}

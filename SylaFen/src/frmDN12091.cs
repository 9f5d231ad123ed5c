/*
 * Reviews and corrects one day's sales detail lines and writes the corrections back to the
 * database. ProSearch reads WJ120 lines joined with customer data (WJ030) and product data
 * (WJ020), prices each line through ProDangaSearch, and fills the grid with quantities, prices,
 * supply, VAT, total and margin. While the user edits, dgv_CellEndEdit keeps those derived cells
 * in step. ProSave then walks the grid and updates or deletes each WJ120 line by its hidden date,
 * customer, slip and sequence key, stores the sale unit price in WJ060, runs a recovery procedure
 * for the searched date, appends a WJ950 log entry and searches again. Window position and size
 * persist in the current user's registry.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace SylaFen
{
    [DesignerGenerated]
    public partial class frmDN12091 : Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that SaveSettings creates and RestoreSettings opens; both
        /// read and write the four FORM_* DWORD values beneath it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN12091";
        /// <summary>
        /// Stays false until Form_Shown runs, so the Resize events raised by construction and by
        /// RestoreSettings' SetBounds during Load do not write settings before the window appears.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Date of the last search that passed validation, as yyyyMMdd. ProSave uses it for the
        /// recovery procedure and the log, not the date boxes, which may have been changed since
        /// the grid was filled.
        /// </summary>
        private string _searchYmd = "";

        // 컬럼: 0매출일 1코드 2상호 3전표 4순번 5품번 6품명 7규격 8단위 9구분
        //        10입수 11박스수 12낱개수 13총수량
        //        14매입단가 15매출박스가 16매출낱개가 17이익율
        //        18공급가 19부가세 20금액 21과세
        private const int CYMD = 0, CCUST = 1, CSANGHO = 2, CJUNNO = 3, CSEQ = 4;
        /// <summary>
        /// These indices must match the order in which InitializeComponent_Impl adds columns and
        /// the order of values in ProSearch's Rows.Add. Shifting one column without the others
        /// makes reads, edits and saves use the wrong cells.
        /// </summary>
        private const int CJPCD = 5, CJPNM = 6, CUNIT = 7, CDANWI = 8, CGUBUN = 9;
        private const int CCNT = 10, CBOX = 11, CEA = 12, CTOT = 13;
        private const int CIBEA = 14, CSLBOX = 15, CSLEA = 16, CPRO = 17;
        private const int CAMT = 18, CVAT = 19, CHAP = 20, CVATGB = 21;

        // 부서 콤보의 코드↔표시 매핑 (빈 값 → 전 부서 조회)
        private readonly Dictionary<string, string> _buseMap = new();

        /// <summary>
        /// InitializeComponent is an empty stub; InitializeComponent_Impl builds every control and
        /// attaches the grid, button and key handlers through the property setters. The form-level
        /// events are attached only after that.
        /// </summary>
        public frmDN12091()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load             += Form_Load;
            Shown            += Form_Shown;
            FormClosed       += Form_FormClosed;
            Resize           += Form_Resize;
        }

        /// <summary>
        /// 폼 로드 시 레지스트리에서 이전 위치/크기를 복원한다.
        /// </summary>
        private void Form_Load(object? sender, EventArgs e)
        {
            // Order matters here: the combos must be filled before InitDefaults selects an order
            // type in cboOrGb.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From this point on, Form_Resize may persist the window bounds.
            _formShown = true;
            txtYY.Focus();
        }

        /// <summary>
        /// 폼 닫힘 직전 위치/크기를 레지스트리에 저장한다.
        /// </summary>
        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized window reports bounds that are not its normal size, so they are not
            // saved; the last bounds written by Form_Resize remain.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN12091");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Saves on every resize after the form is shown, so the registry already holds the
            // latest size even if the close-time save is skipped.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control sees the key, so F6, F8 and Esc work from any text
            // box or grid cell; every other key goes on to the base handling.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F8:
                    DoSave();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ============================================================
        // 초기화
        // ============================================================
        private void InitDefaults()
        {
            // The date boxes get today's date as a zero-padded year, month and day, matching the
            // yyyyMMdd form that CurYmd rebuilds.
            var n = DateTime.Now;
            txtYY.Text = n.ToString("yyyy");
            txtMM.Text = n.ToString("MM");
            txtDD.Text = n.ToString("dd");
            // Selects the order type by its exact display text, so it only takes effect if
            // LoadCombos added an item with that name.
            cboOrGb.SelectedItem = "시장사입";
        }

        /// <summary>
        /// 부서(영업용 WJ010 gubun_010='P') / 주문구분(WJ010 gubun_010='O') 콤보를 DB로 채운다.
        /// 부서는 "코드 표시" 형태로 넣고 _buseMap 에 코드↔표시를 기억한다.
        /// </summary>
        private void LoadCombos()
        {
            // A blank first item is added to both combos before the query, so "all departments"
            // and "all order types" stay available even if the database read fails.
            cboBuse.Items.Clear();
            _buseMap.Clear();
            cboBuse.Items.Add("");
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");

            try
            {
                using var cn = DbHelper.GetMainConnection();

                // Department codes are read for the current business unit only, and only rows with
                // gubun_010 = 'P'.
                var buses = cn.Query<(string code, string name)>(
                    @"SELECT code_010, name_010 FROM WJ010
                       WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd });
                foreach (var b in buses)
                {
                    // The display text is "code name", for example "10 Sales" for code 10.
                    // BuseCode later takes back the part before the first space.
                    string disp = (b.code + " " + b.name).Trim();
                    cboBuse.Items.Add(disp);
                    // The first display text for a duplicate code is kept; later duplicates still
                    // appear in the combo but not in the map.
                    if (!_buseMap.ContainsKey(b.code)) _buseMap.Add(b.code, disp);
                }

                // 주문구분은 코드 같아도 이름이 다른 경우가 있을 수 있어 이름 기준 distinct
                var ors = cn.Query<string>(
                    @"SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010
                       ORDER BY MIN(code_010)");
                // Order types are not filtered by business unit. Names are grouped so each one
                // appears once, ordered by the smallest code that carries it.
                foreach (var o in ors)
                {
                    cboOrGb.Items.Add((o ?? "").Trim());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN12091.LoadCombos", ex);
            }

            // Runs after the try so the blank "all departments" entry is selected whether or not
            // loading succeeded.
            cboBuse.SelectedIndex = 0;
        }

        /// <summary>부서 콤보 현재 선택에서 코드만 추출. 빈 값이면 "" (전 부서).</summary>
        private string BuseCode()
        {
            // Works on the display text: "10 Sales" gives "10", a text with no space is returned
            // whole, and blank gives "" so ProSearch adds no department filter.
            string t = (cboBuse.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int p = t.IndexOf(' ');
            return (p > 0 ? t.Substring(0, p) : t).Trim();
        }

        // ============================================================
        // 조회
        // ============================================================
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnSave_Click(object? sender, EventArgs e) => DoSave();
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ----- 매입처 선택 -----
        // txtCustNm 에서 엔터/F5: 입력값으로 거래처 검색/선택 → 코드 채우기 → 조회 실행.
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Only Enter and F5 start the search; SuppressKeyPress keeps Enter from producing a
            // beep or a character in the box.
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F5) return;
            e.SuppressKeyPress = e.Handled = true;
            PickCust();
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => PickCust();

        private void PickCust()
        {
            // An empty name does not search and leaves txtCustCd as it is. The customer code
            // changes only when a pick returns a result.
            string key = txtCustNm.Text.Trim();
            if (key.Length == 0) { txtCustNm.Focus(); return; }
            // If the dialog is cancelled it returns null and both boxes keep their previous
            // values. On a pick, the code and the standard name are filled in and a search runs at
            // once.
            var sel = CustSearchHelper.Search(key, "매입처", "중단", this);
            if (sel == null) return;
            txtCustCd.Text = sel.CustCd;
            txtCustNm.Text = sel.Sangho;
            ProSearch();
        }

        // ----- 상품 선택 -----
        private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F5) return;
            e.SuppressKeyPress = e.Handled = true;
            PickJp();
        }

        private void btnPickJp_Click(object? sender, EventArgs e) => PickJp();

        private void PickJp()
        {
            // Clearing the product name and pressing Enter empties the product code, which removes
            // the product filter from the next search. Unlike PickCust, no search is started here.
            string key = txtJpNm.Text.Trim();
            if (key.Length == 0) { txtJpCd.Text = ""; return; }   // 비우고 엔터 → 전체 상품 조회
            var sel = JepumSearchHelper.Search(key, "", "", "", "", "", this);
            if (sel == null) return;
            txtJpCd.Text = sel.JpCd;
            txtJpNm.Text = sel.JpNm;
        }

        // ============================================================
        // 조회 — WJ120 + WJ030 + WJ020
        // ============================================================
        private string CurYmd() =>
            txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Accepts only a real calendar date in exactly eight digits, so a month of 13 or an extra
        /// digit fails. CurYmd pads each part, turning a month typed as 3 into 03.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture,
                                   DateTimeStyles.None, out _);

        private void ProSearch()
        {
            // An invalid date stops the search before the grid is cleared, so the previous results
            // stay on screen.
            string ymd = CurYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("매출일이 잘못되었습니다.", Text);
                txtDD.Focus();
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                // Recorded before the query runs, so it is set even if the query then fails.
                _searchYmd = ymd;

                // 전표·순번은 그리드에서 숨기고 저장 키로 사용한다.
                string sql =
                    @"SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd, c.sangho_030 AS sangho,
       t.junno_120 AS junno, t.seq_120 AS seq,
       t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi,
       t.gubun_120 AS gubun,
       CASE WHEN j.cnt_020 > 0 THEN j.cnt_020 ELSE 1 END AS cnt,
       t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty,
       c.vat_030 AS vatgb
  FROM WJ120 t
  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120
  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120
 WHERE t.saup_120=@S AND c.saup_030=@S
   AND t.ymd_120 BETWEEN @ST AND @ED";

                // Each optional filter is added to the SQL only when it is non-empty. The
                // anonymous object always carries all four values, and unreferenced ones are
                // simply not used by the query.
                string buse   = BuseCode();
                string custCd = txtCustCd.Text.Trim();
                string jpCd   = txtJpCd.Text.Trim();
                string orGb   = (cboOrGb.Text ?? "").Trim();
                if (buse.Length > 0)   sql += " AND c.buse_030 = @buse";
                // The supplier filter is on the product's own customer code (custcd_020), not on
                // the sale line's customer (custcd_120).
                if (custCd.Length > 0) sql += " AND j.custcd_020 = @custcd";
                if (jpCd.Length > 0)   sql += " AND t.jpcd_120 = @jpcd";
                if (orGb.Length > 0)   sql += " AND j.orgb_020 = @orgb";
                sql += " ORDER BY t.ymd_120, t.custcd_120, j.jpnm_020 ASC";

                int added = 0;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // The start and end bounds are the same day, so BETWEEN selects one date only.
                    var rows = cn.Query<EditRow>(sql, new
                    {
                        S = AppGlobals.SaupCd, ST = ymd, ED = ymd,
                        buse, custcd = custCd, jpcd = jpCd, orgb = orGb
                    });
                    foreach (var r in rows)
                    {
                        string custcd = SS(r.custcd);
                        string jpcd = SS(r.jpcd);

                        // 당일 매입단가(ibeaga) + 예전 매출단가(slboxga/slea) — WJ060 거래처단가 보정.
                        var danga = ProDangaSearch(cn, custcd, jpcd);

                        // The SQL already turns a pack count of zero or less into 1, and this line
                        // covers a null count. Total pieces are boxes times pack count plus loose
                        // pieces: 2 boxes of 12 plus 3 gives 27.
                        decimal cnt   = r.cnt ?? 1;
                        if (cnt <= 0) cnt = 1;
                        decimal box   = r.boxqty ?? 0;
                        decimal ea    = r.eaqty ?? 0;
                        decimal tot   = box * cnt + ea;

                        // The line total uses the per-piece sale price. With 27 pieces at 1,000,
                        // hap is 27,000 before QtyRule.Won is applied.
                        decimal hap = tot * danga.slea;                  // 금액(낱개가 기준)
                        hap = QtyRule.Won(hap);
                        decimal cost = QtyRule.Won(tot * danga.ibea);    // 이익율 분모

                        string vatGb = SS(r.vatgb);
                        decimal amt, vat;
                        // For a taxable customer the total is split into supply and VAT by
                        // dividing by 1.1. VAT is the remainder, so amt plus vat always equals hap
                        // whatever rounding Won applies.
                        if (vatGb == "과세")
                        {
                            amt = QtyRule.Won(hap / 1.1m);
                            vat = hap - amt;
                        }
                        else { amt = hap; vat = 0; }

                        // Margin is computed on the total: a hap of 27,000 with a cost of 21,600
                        // gives (5,400 / 27,000) × 100 = 20.00. A zero total gives 0 instead of
                        // dividing by zero.
                        decimal pro = hap != 0
                            ? Math.Round((hap - cost) / hap * 100m, 2)
                            : 0;

                        // Values must be listed in column-index order 0 to 21. Hidden columns
                        // (date, customer, slip, sequence, box sale price) still receive values
                        // because ProSave reads its key and prices from them.
                        dgv.Rows.Add(
                            SS(r.ymd), custcd, SS(r.sangho),
                            (r.junno ?? 0).ToString(), (r.seq ?? 0).ToString(),
                            jpcd, SS(r.jpnm), SS(r.unit), SS(r.danwi), SS(r.gubun),
                            FmtN(cnt), FmtN(box), FmtN(ea), FmtN(tot),
                            FmtN2(danga.ibea), FmtN2(danga.slbox), FmtN2(danga.slea), FmtN2(pro),
                            WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                            vatGb);
                        added++;
                    }
                }

                // Shows the row count and the searched day as yyyy-MM-dd, cut from the eight-digit
                // string.
                lblStatus.Text = $"  조회 완료 — {added:#,##0}건  /  {ymd.Substring(0,4)}-{ymd.Substring(4,2)}-{ymd.Substring(6,2)}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN12091.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on both success and error, so the grid layout resumes and the wait cursor
                // is cleared even when the query throws.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// 거래처 단가(WJ060) + 상품 매입단가(WJ020).
        /// 거래처단가가 우선이고 없으면 WJ020 의 거래처 등급별 단가로 보정.
        /// </summary>
        private static (decimal ibea, decimal slbox, decimal slea) ProDangaSearch(
            SqlConnection cn, string custcd, string jpcd)
        {
            // Each call issues three to five queries: the customer's price grade, the product's
            // purchase price, the WJ060 row, and up to two grade-based lookups.
            string buga = SS(cn.ExecuteScalar<string>(
                "SELECT slgb_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C",
                new { S = AppGlobals.SaupCd, C = custcd }));
            // A customer with a blank grade is priced as grade H.
            if (buga.Length == 0) buga = "H";

            decimal ibea = cn.ExecuteScalar<decimal?>(
                "SELECT eagaa_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? 0;

            // When no WJ060 row exists, the default tuple holds nulls, which become 0 below.
            var d = cn.QueryFirstOrDefault<(decimal? boxga, decimal? eaga)>(
                @"SELECT boxga_060, eaga_060 FROM WJ060
                   WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J",
                new { S = AppGlobals.SaupCd, C = custcd, J = jpcd });
            decimal slbox = d.boxga ?? 0, slea = d.eaga ?? 0;

            // A stored WJ060 price of 0 counts the same as a missing one and falls back to the
            // product's price for the customer's grade. The box and piece prices fall back
            // independently.
            if (slbox == 0) slbox = DangaByGb(cn, jpcd, buga, true);
            if (slea == 0)  slea  = DangaByGb(cn, jpcd, buga, false);

            return (ibea, slbox, slea);
        }

        private static decimal DangaByGb(SqlConnection cn, string jpcd, string dangb, bool isBox)
        {
            // Only a single letter from A to H is accepted. For example, grade "c" for a piece
            // price reads column eagac_020; any other grade returns 0 without querying.
            string s = SS(dangb).ToUpper();
            if (s.Length != 1 || s[0] < 'A' || s[0] > 'H') return 0;
            string col = (isBox ? "boxga" : "eaga") + s.ToLower() + "_020";
            return cn.ExecuteScalar<decimal?>(
                "SELECT " + col + " FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? 0;
        }

        // ============================================================
        // 셀 편집 — 박스수/낱개수/매출낱개가/공급가/부가세 변경 시 재계산
        // ============================================================
        private void dgv_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            // Header-row edits (index -1) are ignored.
            if (e.RowIndex < 0) return;
            var row = dgv.Rows[e.RowIndex];
            int col = e.ColumnIndex;

            // 변경 셀만 정규화한다.
            if (col == CSLEA || col == CIBEA)
                row.Cells[col].Value = FmtN2(ColD(row, col));
            else if (col == CBOX || col == CEA)
                row.Cells[col].Value = FmtN(ColD(row, col));
            else if (col == CAMT || col == CVAT)
                row.Cells[col].Value = WonInput.Fmt(WonInput.Parse(row.Cells[col].Value));

            // An edit to the purchase price column is only reformatted. It has no case below, so
            // the cost and margin are not recomputed until box, piece or sale price is edited
            // again.
            switch (col)
            {
                case CBOX:    // 박스수 변경 → 총수량·금액·부가세·공급가
                case CEA:     // 낱개수 변경 → 총수량·금액·부가세·공급가
                case CSLEA:   // 매출낱개가 변경 → 금액(총수량×낱개가)
                {
                    // Repeats ProSearch's arithmetic from the grid cells instead of the database,
                    // so an edited row shows the same totals a fresh search with those values
                    // would show.
                    decimal cnt = ColD(row, CCNT);
                    if (cnt <= 0) cnt = 1;
                    decimal box = ColD(row, CBOX);
                    decimal ea  = ColD(row, CEA);
                    decimal tot = box * cnt + ea;

                    decimal slea = ColD(row, CSLEA);
                    decimal ibea = ColD(row, CIBEA);

                    // 낱개가 → 금액, 매입단가 → 이익율 분모
                    decimal hap  = QtyRule.Won(tot * slea);
                    decimal cost = QtyRule.Won(tot * ibea);
                    decimal amt, vat;
                    // Tax status is read from the row's hidden-from-edit tax column, and only "과세"
                    // is split into supply and VAT.
                    if (SS(Convert.ToString(row.Cells[CVATGB].Value)) == "과세")
                    {
                        amt = QtyRule.Won(hap / 1.1m);
                        vat = hap - amt;
                    }
                    else { amt = hap; vat = 0; }

                    decimal pro = hap != 0
                        ? Math.Round((hap - cost) / hap * 100m, 2)
                        : 0;

                    row.Cells[CTOT].Value = FmtN(tot);
                    row.Cells[CAMT].Value = WonInput.Fmt(amt);
                    row.Cells[CVAT].Value = WonInput.Fmt(vat);
                    row.Cells[CHAP].Value = WonInput.Fmt(hap);
                    row.Cells[CPRO].Value = FmtN2(pro);
                    break;
                }
                // Editing supply or VAT directly only rebuilds the total from their sum; quantity,
                // unit price and margin are left as they are, and the save step stores these
                // direct edits.
                case CAMT:    // 공급가 직접 변경 → 금액 재계산
                // Supply plus VAT gives the total. For example, 10,000 plus 1,000 shows 11,000 in
                // the total column.
                case CVAT:    // 부가세 직접 변경 → 금액 재계산
                    row.Cells[CHAP].Value = WonInput.Fmt(WonInput.Parse(row.Cells[CAMT].Value)
                                          + WonInput.Parse(row.Cells[CVAT].Value));
                    break;
            }
        }

        // ============================================================
        // 저장 — 수량 put, 매출단가 WJ060, 이력 append
        // ============================================================
        private void DoSave()
        {
            // Commits any cell still being edited, so its CellEndEdit recalculation runs before
            // the row values are read.
            dgv.EndEdit();
            if (VisibleRowCount() == 0)
            {
                MessageBox.Show("저장할 명세가 없습니다.", Text);
                return;
            }
            // Nothing is written unless the user answers Yes.
            if (MessageBox.Show("저장 하겠습니까?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            ProSave();
        }

        private int VisibleRowCount()
        {
            int n = 0;
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow) n++;
            return n;
        }

        private void ProSave()
        {
            // Uses the date of the last search, not the date boxes. A search that failed after
            // validation still set this value.
            string ymd = _searchYmd;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Statements run one at a time without a transaction, so rows written before an
                // exception stay written. The outer catch then reports the error and skips the
                // re-search.
                int nUpd = 0, nDel = 0;

                using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (row.IsNewRow) continue;

                        string rowYmd = SS(Convert.ToString(row.Cells[CYMD].Value));
                        string custcd = SS(Convert.ToString(row.Cells[CCUST].Value));
                        // Slip and sequence numbers come back from their hidden text cells through
                        // Conversion.Val and rounding; an empty cell yields 0.
                        int junno = (int)Math.Round(Conversion.Val(SS(Convert.ToString(row.Cells[CJUNNO].Value))));
                        int seq   = (int)Math.Round(Conversion.Val(SS(Convert.ToString(row.Cells[CSEQ].Value))));
                        string jpcd   = SS(Convert.ToString(row.Cells[CJPCD].Value));
                        // Rows with no customer code are skipped because they cannot form the
                        // WJ120 key.
                        if (string.IsNullOrEmpty(custcd)) continue;

                        decimal cnt   = ColD(row, CCNT);
                        decimal box   = ColD(row, CBOX);
                        decimal ea    = ColD(row, CEA);
                        decimal shsBox= ColD(row, CSLBOX);
                        decimal shsEa = ColD(row, CSLEA);
                        decimal ibea  = ColD(row, CIBEA);  // 당일단가(매입) — WJ060에 저장하지 않음
                        string  vatGb = SS(Convert.ToString(row.Cells[CVATGB].Value));
                        // Any tax status other than "과세" is stored as "면세".
                        if (vatGb != "과세") vatGb = "면세";

                        // The total, supply and VAT come from the cells, while cost is recomputed
                        // from quantity and purchase price. Direct supply or VAT edits are
                        // therefore saved as they are.
                        decimal tot  = box * cnt + ea;    // 낱개 기준 총수량
                        // Supply, tax and total are read from their cells, which the search and
                        // CellEndEdit fill from quantity and price and the user may edit by hand.
                        decimal hap  = WonInput.Parse(row.Cells[CHAP].Value);
                        decimal cost = QtyRule.Won(tot * ibea);    // 이익율 분모 — 매입단가 기준
                        decimal amt = WonInput.Parse(row.Cells[CAMT].Value), vat = WonInput.Parse(row.Cells[CVAT].Value), ibamt, ibvat;
                        // Purchase cost is split by the same rule as the sale total: cost minus
                        // the rounded supply gives the VAT.
                        if (vatGb == "과세")
                        {
                            // Purchase cost is split into supply and VAT with the 1.1 rule.
                            ibamt = QtyRule.Won(cost / 1.1m);
                            ibvat = cost - ibamt;
                        }
                        else { ibamt = cost; ibvat = 0; }

                        // A line with both box and piece quantities at zero is deleted instead of
                        // updated.
                        if (box != 0 || ea != 0)
                        {
                            cn.Execute(
                                @"UPDATE WJ120
                                     SET cnt_120=@cnt, boxqty_120=@box, eaqty_120=@ea,
                                         slboxga_120=@slbox, sleaga_120=@slea,
                                         amt_120=@amt, vat_120=@vat, hap_120=@hap,
                                         ibeaga_120=@ibea, ibamt_120=@ibamt,
                                         ibvat_120=@ibvat, ibhap_120=@ibhap,
                                         sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)
                                   WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C
                                     AND junno_120=@J AND seq_120=@Sq",
                                new
                                {
                                    cnt, box, ea, slbox = shsBox, slea = shsEa,
                                    amt, vat, hap,
                                    ibea, ibamt, ibvat, ibhap = cost,   // 원가·이익율 분모 보존
                                    U = AppGlobals.EmpCd, S = AppGlobals.SaupCd,
                                    Y = rowYmd, C = custcd, J = junno, Sq = seq
                                });
                            nUpd++;

                            // 매출단가(당일매출단가) → 거래처 단가표 WJ060
                            if (shsEa != 0) SaveWJ060(cn, custcd, jpcd, shsBox, shsEa);
                        }
                        else
                        {
                            // 수량이 모두 0 이면 명세를 삭제한다
                            cn.Execute(
                                @"DELETE FROM WJ120
                                   WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C
                                     AND junno_120=@J AND seq_120=@Sq",
                                new { S = AppGlobals.SaupCd, Y = rowYmd, C = custcd, J = junno, Sq = seq });
                            nDel++;
                        }
                    }

                    // 저장 후 recovery 프로시저 호출
                    try
                    {
                        // The recovery procedure runs once for the searched day after all rows,
                        // with a 300-second timeout. A failure is only logged and does not stop
                        // the save.
                        cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U",
                            new { S = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd },
                            commandTimeout: 300);
                    }
                    catch (Exception exR)
                    {
                        ErrorLogger.Log("frmDN12091.ProSave.recovery", exR);
                    }

                    // Written even when the recovery procedure failed.
                    SaveLog(cn, ymd);
                }

                lblStatus.Text = $"  저장 완료 — 수정 {nUpd:#,##0}건 / 삭제 {nDel:#,##0}건";
                MessageBox.Show("저장 되었습니다.", Text);
                // Searching again reloads the grid from the database, so deleted lines disappear
                // and recomputed prices show.
                ProSearch();   // 재조회
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN12091.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// 거래처단가(당일판매단가) 처리:
        /// WJ060 update — 없으면 insert.
        /// </summary>
        private static void SaveWJ060(SqlConnection cn, string custcd, string jpcd, decimal boxga, decimal eaga)
        {
            try
            {
                // An existing row has only its piece price updated; the box price is written only
                // when a new row is inserted.
                int n = cn.Execute(
                    @"UPDATE WJ060 SET  eaga_060=@E
                       WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J",
                    new { E = eaga, S = AppGlobals.SaupCd, C = custcd, J = jpcd });
                // Zero affected rows means no price row exists for this business unit, customer
                // and product, so one is inserted.
                if (n <= 0)
                {
                    cn.Execute(
                        @"INSERT INTO WJ060
                              (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,
                               sys_user,sys_insert,sys_update,sys_delete)
                          VALUES (@S,@C,@J,@B,@E,@U,
                                  CONVERT(varchar(50),GETDATE(),20),
                                  CONVERT(varchar(50),GETDATE(),20),
                                  CONVERT(varchar(50),GETDATE(),20))",
                        new
                        {
                            S = AppGlobals.SaupCd, C = custcd, J = jpcd,
                            B = boxga, E = eaga, U = AppGlobals.EmpCd
                        });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the row's WJ120 update stands and the
                // loop continues.
                ErrorLogger.Log("frmDN12091.SaveWJ060", ex);
            }
        }

        /// <summary>WJ950 에 저장 완료 이력을 기록한다.</summary>
        private static void SaveLog(SqlConnection cn, string ymd)
        {
            try
            {
                // One log row per save, keyed by the searched date and the employee code, with
                // empty customer and slip fields.
                cn.Execute(
                    @"INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,
                                         sys_user,sys_insert,sys_update,sys_delete)
                      VALUES (@SAUP,@Y,@U,'frmDN12091','매출명세수정','',0,
                              @U,CONVERT(varchar(50),GETDATE(),20),
                              CONVERT(varchar(50),GETDATE(),20),
                              CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd });
            }
            catch { /* 이력 기록 실패는 저장 성공을 막지 않는다 */ }
        }

        // ============================================================
        // 유틸
        // ============================================================
        private static decimal ColD(DataGridViewRow row, int idx)
            => ParseN(row.Cells[idx].Value);

        /// <summary>
        /// Thousands separators are stripped before parsing, so "1,234.5" gives 1234.5. Null,
        /// DBNull, blank or unparseable text all give 0.
        /// </summary>
        private static decimal ParseN(object? v)
        {
            if (v == null || v == DBNull.Value) return 0;
            if (decimal.TryParse(v.ToString().Replace(",", "").Trim(), out var d)) return d;
            return 0;
        }

        /// <summary>
        /// Turns null into an empty string and trims, so comparisons and key reads never see null
        /// or padding.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Zero is shown as an empty string, and up to two decimals are kept: 1234.5 gives
        /// "1,234.5" and 27 gives "27".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        private static string FmtN(decimal? v) => FmtN(v ?? 0);
        private static string FmtN2(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ============================================================
        // 창 위치/크기 저장 (레지스트리, per-user DWORD)
        // ============================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it on first save.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { /* 설정 저장 실패는 닫기 흐름을 막지 않는다 */ }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to the designer defaults of 30, 30, 1480 and 740.
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",   30));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP",    30));
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1480));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 740));
                // Width and height are raised to at least MinimumSize, so a stored 800-wide window
                // opens 1200 wide.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { /* 조회 실패 시 디자이너 기본 위치/크기 사용 */ }
        }

        // ============================================================
        // 조회 결과 행
        // ============================================================
        private class EditRow
        {
            /// <summary>
            /// Property names must match the column aliases in ProSearch's SELECT so Dapper can map
            /// them; renaming either side leaves the value null.
            /// </summary>
            public string? ymd { get; set; }
            public string? custcd { get; set; }
            public string? sangho { get; set; }
            public int? junno { get; set; }
            public int? seq { get; set; }
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            public string? gubun { get; set; }
            public decimal? cnt { get; set; }
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
            public string? vatgb { get; set; }
        }
    }
}

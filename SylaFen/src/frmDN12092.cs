/*
 * Builds a WinForms screen that loads one day's sales detail lines (WJ120) for one customer, lets
 * the user edit quantities, prices and amounts in a grid, and writes the edits back. ProSearch
 * fills the grid and gets each line's prices through ProDangaSearch. dgv_CellEndEdit recomputes
 * total quantity, supply amount, VAT and margin as cells change. DoSave confirms and calls
 * ProSave, which updates or deletes each WJ120 row, refreshes customer prices in WJ060, runs the
 * WJ320 recovery procedure and writes a WJ950 log row. When the business unit and the saved
 * customer match the DORVEDOR constants, ProSaveWJ110 also rebuilds purchase slips (WJ110/WJ1101)
 * under the WELTEVAN unit and customer, using the grid and the day kept in _searchYmd by the last
 * search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    /// <summary>매출명세수정 — WJ120 매출 명세 조회·수정.</summary>
    public class frmDN12092 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads
        /// the window bounds.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN12092";
        /// <summary>
        /// Stays false until the Shown event, so Form_Resize does not save the bounds that
        /// RestoreSettings sets while the form is still loading.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Day (yyyyMMdd) of the last search that passed validation; ProSave and ProSaveWJ110 use
        /// it as the day for the recovery and summary procedures and for the log row.
        /// </summary>
        private string _searchYmd = "";

        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10F, FontStyle.Bold);

        /// <summary>
        /// When AppGlobals.SaupCd equals DORVEDOR_SAUP and the saved customer equals DORVEDOR_CUST,
        /// ProSave also runs ProSaveWJ110.
        /// </summary>
        private const string DORVEDOR_SAUP = "0000";
        private const string DORVEDOR_CUST = "09026";
        /// <summary>
        /// Business unit and customer that every WJ110, WJ1101 and WJ030 statement in ProSaveWJ110
        /// and its helpers is scoped to.
        /// </summary>
        private const string WELTEVAN_SAUP  = "0001";
        private const string WELTEVAN_CUST  = "90000";

        // 그리드 컬럼 인덱스
        private const int CYMD = 0, CCUST = 1, CSANGHO = 2, CJUNNO = 3, CSEQ = 4, CJPCD = 5, CJPNM = 6, CUNIT = 7, CDANWI = 8, CGUBUN = 9;
        /// <summary>
        /// These indices must follow the order of the Columns.Add calls in
        /// InitializeComponent_Impl; each read, write and Rows.Add call in the form relies on that
        /// order.
        /// </summary>
        private const int CCNT = 10, CBOX = 11, CEA = 12, CTOT = 13, CIBEA = 14, CSLBOX = 15, CSLEA = 16, CPRO = 17, CAMT = 18, CVAT = 19, CHAP = 20, CVATGB = 21;

        /// <summary>
        /// Never assigned in the shown code, so Dispose only frees it when it holds something.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnSave, btnClose;
        private Panel pnlSearch;
        private TextBox txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD;
        private TextBox txtCustNm, txtCustCd;
        private Button btnPickCust;
        private TextBox txtJpNm, txtJpCd;
        private Button btnPickJp;
        private ComboBox cboOrGb;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // 매출 편집 행
        private class EditRow
        {
            /// <summary>
            /// Dapper fills these properties by matching the column aliases in ProSearch's SELECT,
            /// so renaming a property or an alias breaks the mapping. Nullable types let NULL
            /// columns come through as null.
            /// </summary>
            public string ymd { get; set; }
            public string custcd { get; set; }
            public string sangho { get; set; }
            public int? junno { get; set; }
            public int? seq { get; set; }
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public string gubun { get; set; }
            public decimal? cnt { get; set; }
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
            public string vatgb { get; set; }
        }

        public frmDN12092()
        {
            // The empty designer method runs first. InitializeComponent_Impl then creates every
            // control and wires its events before the form-level handlers below are attached.
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        protected override void Dispose( bool disposing )
        {
            try
            {
                if ( disposing && components != null ) components.Dispose();
            }
            finally { base.Dispose( disposing ); }
        }

        private void InitializeComponent()
        {
        }

        private void Form_Load( object sender, EventArgs e )
        {
            // RestoreSettings calls SetBounds and so raises Resize; Form_Resize ignores it because
            // _formShown is still false.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        /// <summary>폼이 완전히 표시된 후 포커스.</summary>
        private void Form_Shown( object sender, EventArgs e )
        {
            // From here on Form_Resize saves the bounds on every size change.
            _formShown = true;
            txtEdYY.Focus();
        }

        private void Form_FormClosed( object sender, FormClosedEventArgs e )
        {
            // A minimized window has bounds that are useless to restore, so they are not stored.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN12092");
        }

        private void Form_Resize( object sender, EventArgs e )
        {
            // Skips both the resizes raised during loading and those raised while the form is
            // minimized.
            if ( !_formShown || this.WindowState == FormWindowState.Minimized ) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
        {
            // KeyPreview is set in InitializeComponent_Impl. F6 and F8 run search and save from
            // anywhere on the form, and Escape closes it; returning true stops the key from
            // reaching the focused control.
            switch ( keyData )
            {
                case Keys.F6:  ProSearch();   return true;
                case Keys.F8:  DoSave();      return true;
                case Keys.Escape: Close();    return true;
            }
            return base.ProcessCmdKey( ref msg, keyData );
        }

        private void InitDefaults()
        {
            // Both date ranges start on today. ProSearch reads only the three end-date boxes.
            var now = DateTime.Now;
            txtStYY.Text = now.ToString( "yyyy" ); txtStMM.Text = now.ToString( "MM" ); txtStDD.Text = now.ToString( "dd" );
            txtEdYY.Text = now.ToString( "yyyy" ); txtEdMM.Text = now.ToString( "MM" ); txtEdDD.Text = now.ToString( "dd" );
        }

        private void LoadCombos()
        {
            // The blank first item means no order-type filter; ProSearch adds the orgb condition
            // only for a non-blank text.
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add( "" );
            try
            {
                using ( var cn = DbHelper.GetMainConnection() )
                {
                    // GROUP BY merges repeated names and ORDER BY MIN(code_010) lists each name at
                    // the position of its lowest code. A NULL name becomes an empty item.
                    foreach ( var code in cn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)" ) )
                        cboOrGb.Items.Add( (code ?? "").Trim() );
                }
            }
            catch ( Exception ex ) { ErrorLogger.Log( "frmDN12092.LoadCombos", ex ); }
            // Runs even when the query failed, leaving the blank entry selected and the list
            // holding only that entry.
            cboOrGb.SelectedIndex = 0;
        }

        private void btnSearch_Click( object sender, EventArgs e ) { ProSearch(); }
        private void btnSave_Click( object sender, EventArgs e )   { DoSave(); }
        private void btnClose_Click( object sender, EventArgs e )  { Close(); }

        private void ymd_KeyDown( object sender, KeyEventArgs e )
        {
            // Enter moves focus through the date fields in order, from start year to end day and
            // then to the customer name; SuppressKeyPress keeps the Enter key from reaching the
            // text box.
            if ( e.KeyCode != Keys.Return ) return;
            e.SuppressKeyPress = true;
            if ( sender == txtStYY )  { txtStMM.Focus(); txtStMM.SelectAll(); }
            if ( sender == txtStMM )  { txtStDD.Focus(); txtStDD.SelectAll(); }
            if ( sender == txtStDD )  { txtEdYY.Focus(); txtEdYY.SelectAll(); }
            if ( sender == txtEdYY )  { txtEdMM.Focus(); txtEdMM.SelectAll(); }
            if ( sender == txtEdMM )  { txtEdDD.Focus(); txtEdDD.SelectAll(); }
            if ( sender == txtEdDD )  { txtCustNm.Focus(); }
        }

        // 매출처 검색
        private void txtCustNm_KeyDown( object sender, KeyEventArgs e )
        {
            // Enter, F1 and F5 all open the customer search. Enter returns straight after, so the
            // F1/F5 branch never runs for it.
            if ( e.KeyCode == Keys.Return ) { e.SuppressKeyPress = true; PickCust(); return; }
            if ( e.KeyCode == Keys.F1 || e.KeyCode == Keys.F5 )
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                PickCust();
            }
        }

        private void txtCustNm_TextChanged( object sender, EventArgs e )
        {
            // Clearing the name also clears the code, so ProSearch then refuses to run until a
            // customer is picked again.
            if ( txtCustNm.Text.Trim().Length == 0 ) txtCustCd.Text = "";
        }

        private void btnPickCust_Click( object sender, EventArgs e ) { PickCust(); }

        private void PickCust()
        {
            string nm = txtCustNm.Text.Trim();
            // An empty name opens no search dialog; focus goes back to the name box.
            if ( nm.Length == 0 ) { txtCustNm.Focus(); return; }
            try
            {
                // A null result means the dialog picked nothing, and the current name and code
                // stay as they were.
                var result = CustSearchHelper.Search( nm, "매출처", "중단", this );
                if ( result == null ) return;
                txtCustCd.Text = result.CustCd;
                txtCustNm.Text = result.Sangho;
                // A successful pick loads the grid at once for the chosen customer.
                ProSearch();
            }
            catch ( Exception ex )
            {
                ErrorLogger.Log( "frmDN12092.PickCust", ex );
            }
        }

        // 품목 검색
        private void txtJpNm_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.KeyCode == Keys.Return ) { e.SuppressKeyPress = true; PickJp(); return; }
            if ( e.KeyCode == Keys.F1 || e.KeyCode == Keys.F5 )
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                PickJp();
            }
        }

        private void txtJpNm_TextChanged( object sender, EventArgs e )
        {
            if ( txtJpNm.Text.Trim().Length == 0 ) txtJpCd.Text = "";
        }

        private void btnPickJp_Click( object sender, EventArgs e ) { PickJp(); }

        private void PickJp()
        {
            string nm = txtJpNm.Text.Trim();
            // Unlike the customer, an empty product name simply clears the product filter.
            if ( nm.Length == 0 ) { txtJpCd.Text = ""; return; }
            try
            {
                var result = JepumSearchHelper.Search( nm, "", "", "", "전체", "", this );
                // When nothing is picked the code is cleared, so the next search runs without a
                // product filter, and the name is selected for retyping.
                if ( result == null ) { txtJpCd.Text = ""; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
                txtJpCd.Text = result.JpCd;
                txtJpNm.Text = result.JpNm;
            }
            catch ( Exception ex )
            {
                ErrorLogger.Log( "frmDN12092.PickJp", ex );
            }
        }

        /// <summary>
        /// Each part is trimmed and left-padded with zeros, so year "2024", month "3", day "7" give
        /// "20240307".
        /// </summary>
        private string CurStYmd() => txtEdYY.Text.Trim().PadLeft(4,'0') + txtEdMM.Text.Trim().PadLeft(2,'0') + txtEdDD.Text.Trim().PadLeft(2,'0');
        private string CurEdYmd() => txtEdYY.Text.Trim().PadLeft(4,'0') + txtEdMM.Text.Trim().PadLeft(2,'0') + txtEdDD.Text.Trim().PadLeft(2,'0');

        /// <summary>
        /// Accepts only real calendar dates in exactly yyyyMMdd form, so "20240230" or a
        /// seven-digit string fails.
        /// </summary>
        private static bool IsYmd8( string s ) => DateTime.TryParseExact( s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _ );

        // ── 조회 ────────────────────────────────────────────────
        private void ProSearch()
        {
            // A customer code is required, so the custcd condition below is always added and each
            // search returns one customer's lines.
            if ( txtCustCd.Text.Trim().Length == 0 )
            {
                MessageBox.Show( "매출처 입력 후 조회하세요.", this.Text );
                txtCustNm.Focus();
                return;
            }

            // The day comes from the end-date boxes and is used as both ends of the BETWEEN, so
            // the search covers that single day.
            string edYmd = CurEdYmd();
            if ( !IsYmd8( edYmd ) )
            {
                MessageBox.Show( "매출일이 잘못되었습니다.", this.Text );
                txtEdDD.Focus();
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                // Stored before the query runs, so a later save uses this day even if the query
                // below throws.
                _searchYmd = edYmd;

                // Joins product and customer masters for names and box count; the CASE turns a
                // zero, negative or missing box count into 1 so box quantities can always be
                // multiplied by it.
                string sql = @"SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd, c.sangho_030 AS sangho, t.junno_120 AS junno, t.seq_120 AS seq,
        t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, t.gubun_120 AS gubun,
        CASE WHEN j.cnt_020 > 0 THEN j.cnt_020 ELSE 1 END AS cnt, t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.vatgb_120 AS vatgb
   FROM WJ120 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120
                INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120
  WHERE saup_030=@S AND t.saup_120=@S AND t.ymd_120 BETWEEN @ST AND @ED";

                string custCd = txtCustCd.Text.Trim();
                string jpCd   = txtJpCd.Text.Trim();
                string orGb   = (cboOrGb.Text ?? "").Trim();
                if ( custCd.Length > 0 ) sql += " AND t.custcd_120 = @custcd";
                if ( jpCd.Length > 0 )   sql += " AND t.jpcd_120 = @jpcd";
                if ( orGb.Length > 0 )   sql += " AND j.orgb_020 = @orgb";
                sql += " ORDER BY t.ymd_120, t.custcd_120, t.junno_120, t.seq_120 ASC";

                int n = 0;
                using ( var cn = DbHelper.GetMainConnection() )
                {
                    // Dapper ignores the unused named parameters, so the same object serves every
                    // mix of optional filters.
                    var rows = cn.Query<EditRow>( sql, new { S = AppGlobals.SaupCd, ST = edYmd, ED = edYmd,
                        custcd = custCd, jpcd = jpCd, orgb = orGb } );

                    foreach ( var r in rows )
                    {
                        string custX = SS( r.custcd );
                        string jpX   = SS( r.jpcd );

                        // Runs several extra queries on the open connection per row, so the time
                        // taken grows with the number of lines found.
                        var (ibea, slbox, slea) = ProDangaSearch( cn, custX, jpX );

                        decimal cnt   = r.cnt ?? 1m; if (cnt <= 0) cnt = 1m;
                        decimal bq    = r.boxqty ?? 0m, eq2 = r.eaqty ?? 0m;
                        // Total pieces are boxes times pieces per box plus loose pieces; 2 boxes
                        // of 12 plus 3 loose gives 27.
                        decimal totQty = bq * cnt + eq2;
                        decimal hap   = QtyRule.Won( totQty * slea );
                        decimal ibAmt = QtyRule.Won( totQty * ibea );

                        string vatgb = SS( r.vatgb );
                        decimal amt, vat;
                        // For taxed lines the gross amount is split as hap/1.1 supply plus the
                        // rest as VAT, so supply and VAT always add up to hap. Other lines carry
                        // no VAT.
                        if ( vatgb == "과세" ) { amt = QtyRule.Won( hap / 1.1m ); vat = hap - amt; }
                        else                  { amt = hap; vat = 0; }

                        // Margin percent on sales, rounded to two places; 27,000 sales against
                        // 21,600 cost gives 20. A zero sale gives 0 instead of a division by zero.
                        decimal profit = hap != 0 ? Math.Round( (hap - ibAmt) / hap * 100m, 2 ) : 0m;

                        // Values must be given in column-index order; zero numbers show as empty
                        // cells through FmtN and FmtN2.
                        dgv.Rows.Add(
                            SS(r.ymd), custX, SS(r.sangho),
                            (r.junno ?? 0).ToString(), (r.seq ?? 0).ToString(),
                            jpX, SS(r.jpnm), SS(r.unit), SS(r.danwi), SS(r.gubun),
                            FmtN( cnt ), FmtN( bq ), FmtN( eq2 ), FmtN( totQty ),
                            FmtN2( ibea ), FmtN2( slbox ), FmtN2( slea ), FmtN2( profit ),
                            WonInput.Fmt( amt ), WonInput.Fmt( vat ), WonInput.Fmt( hap ), vatgb );
                        n++;
                    }
                }

                // Shows the row count and the searched day as yyyy-MM-dd.
                lblStatus.Text = $"  조회 완료 — {n:#,##0}건  /  {edYmd.Substring(0,4)}-{edYmd.Substring(4,2)}-{edYmd.Substring(6,2)}";
            }
            catch ( Exception ex ) { ErrorLogger.Log( "frmDN12092.ProSearch", ex ); MessageBox.Show( "조회 오류: " + ex.Message, this.Text ); }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>단가 조회 — (매입단가, 박스매출단가, 낱개매출단가)</summary>
        private static (decimal ibea, decimal slbox, decimal slea) ProDangaSearch( SqlConnection cn, string custcd, string jpcd )
        {
            // The customer's price grade from WJ030; a blank or missing grade falls back to "H".
            string slgb = SS( cn.ExecuteScalar<string>( "SELECT slgb_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C", new { S = AppGlobals.SaupCd, C = custcd } ) );
            if ( slgb.Length == 0 ) slgb = "H";

            // The purchase price always comes from the product master and is 0 when the product
            // has none.
            decimal ibea = cn.ExecuteScalar<decimal?>( "SELECT eagaa_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd } ) ?? 0m;

            // A customer-specific price row in WJ060 wins; with no row the tuple holds nulls and
            // both prices become 0.
            var pr = cn.QueryFirstOrDefault<(decimal? boxga, decimal? eaga)>(
                @"SELECT boxga_060, eaga_060 FROM WJ060 WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J",
                new { S = AppGlobals.SaupCd, C = custcd, J = jpcd } );

            decimal slbox = pr.boxga ?? 0m, slea = pr.eaga ?? 0m;

            // A zero box or piece price is replaced separately by the product's price for the
            // customer's grade.
            if ( slbox == 0m ) slbox = DangaByGb( cn, jpcd, slgb, true );
            if ( slea  == 0m ) slea  = DangaByGb( cn, jpcd, slgb, false );

            return ( ibea, slbox, slea );
        }

        private static decimal DangaByGb( SqlConnection cn, string jpcd, string dangb, bool isBox )
        {
            // Only one letter A to H is accepted, so the column name placed into the SQL text is
            // one of sixteen fixed names such as boxgac_020 or eagah_020; anything else returns 0
            // without a query.
            string db = SS( dangb ).ToUpper();
            if ( db.Length != 1 || db[0] < 'A' || db[0] > 'H' ) return 0m;
            string col = (isBox ? "boxga" : "eaga") + db.ToLower() + "_020";
            return cn.ExecuteScalar<decimal?>( $"SELECT {col} FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd } ) ?? 0m;
        }

        // ── 셀 편집 종료 ────────────────────────────────────────
        private void dgv_CellEndEdit( object sender, DataGridViewCellEventArgs e )
        {
            // Header-row events have a negative index and are ignored.
            if ( e.RowIndex < 0 ) return;
            var row = dgv.Rows[e.RowIndex];
            int c = e.ColumnIndex;

            // 3자리+소수2 표시
            if ( c == CIBEA || c == CSLEA ) row.Cells[c].Value = FmtN2( ColD(row, c) );
            else if ( c == CBOX || c == CEA ) row.Cells[c].Value = FmtN( ColD(row, c) );
            else if ( c == CAMT || c == CVAT ) row.Cells[c].Value = WonInput.Fmt( WonInput.Parse(row.Cells[c].Value) );

            // A change to boxes, pieces or piece price recomputes every derived cell the same way
            // ProSearch does, using the row's own price and tax cells. A change to the purchase
            // price is only reformatted and does not update the margin.
            if ( c == CBOX || c == CEA || c == CSLEA )
            {
                // Same clamp as ProSearch: a box count of 0 or less counts as 1.
                decimal cnt = ColD(row, CCNT); if (cnt <= 0) cnt = 1m;
                decimal bq = ColD(row, CBOX), eq = ColD(row, CEA);
                decimal totQty = bq * cnt + eq;
                decimal sleaga = ColD(row, CSLEA);
                decimal ibea = ColD(row, CIBEA);
                decimal hap = QtyRule.Won( totQty * sleaga );
                decimal ibAmt = QtyRule.Won( totQty * ibea );

                decimal amt, vat;
                // The tax flag comes from the hidden-from-edit tax column; only the exact text for
                // taxed splits off VAT.
                if ( SS(Conversions.ToString(row.Cells[CVATGB].Value)) == "과세" ) { amt = QtyRule.Won(hap / 1.1m); vat = hap - amt; }
                else                                                             { amt = hap; vat = 0; }

                decimal profit = hap != 0 ? Math.Round((hap - ibAmt) / hap * 100m, 2) : 0m;

                row.Cells[CTOT].Value = FmtN(totQty);
                row.Cells[CAMT].Value = WonInput.Fmt(amt);
                row.Cells[CVAT].Value = WonInput.Fmt(vat);
                row.Cells[CHAP].Value = WonInput.Fmt(hap);
                row.Cells[CPRO].Value = FmtN2(profit);
                return;
            }

            // Editing supply or VAT by hand does not touch quantities or prices; only the gross
            // amount follows as their sum.
            if ( c == CAMT || c == CVAT )
            {
                row.Cells[CHAP].Value = WonInput.Fmt( WonInput.Parse(row.Cells[CAMT].Value) + WonInput.Parse(row.Cells[CVAT].Value) );
            }
        }

        // ── 저장 ────────────────────────────────────────────────
        private void DoSave()
        {
            // EndEdit commits a cell still being edited so its value is included, and its
            // CellEndEdit recalculation runs, before the save reads the grid.
            dgv.EndEdit();
            if ( VisibleRowCount() == 0 ) { MessageBox.Show( "저장할 명세가 없습니다.", this.Text ); return; }
            if ( MessageBox.Show( "저장 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
                ProSave();
        }

        /// <summary>
        /// Counts grid rows other than the placeholder new row.
        /// </summary>
        private int VisibleRowCount()
        {
            int n = 0;
            foreach ( DataGridViewRow r in dgv.Rows ) if ( !r.IsNewRow ) n++;
            return n;
        }

        private void ProSave()
        {
            // Start and end are the same searched day, handed to the recovery procedure as its
            // range.
            string stYmd = _searchYmd;
            string edYmd = _searchYmd;
            // Holds the customer code of the last saved row; ProSave compares it with
            // DORVEDOR_CUST after the loop.
            string active = "";

            try
            {
                Cursor = Cursors.WaitCursor;
                int nUp = 0, nDel = 0;

                // Each statement runs on its own on one connection with no transaction, so a
                // failure midway leaves the earlier rows already written.
                using ( var cn = DbHelper.GetMainConnection() )
                {
                    foreach ( DataGridViewRow row in dgv.Rows )
                    {
                        if ( row.IsNewRow ) continue;
                        string ymd    = SS( Conversions.ToString(row.Cells[CYMD].Value) );
                        string custcd = SS( Conversions.ToString(row.Cells[CCUST].Value) );
                        // Conversion.Val reads the leading number of the hidden slip and sequence
                        // text, and an empty cell gives 0.
                        int junno = (int)Math.Round( Conversion.Val(SS(Conversions.ToString(row.Cells[CJUNNO].Value))) );
                        int seq   = (int)Math.Round( Conversion.Val(SS(Conversions.ToString(row.Cells[CSEQ].Value))) );
                        // Rows without a customer code are skipped and never update or delete
                        // anything.
                        if ( custcd.Length == 0 ) continue;

                        active = custcd;

                        decimal cnt    = ColD(row, CCNT);
                        decimal bq     = ColD(row, CBOX), eq2 = ColD(row, CEA);
                        decimal ibea   = ColD(row, CIBEA);
                        decimal slboxga = ColD(row, CSLBOX);
                        decimal sleaga  = ColD(row, CSLEA);
                        string vatgb   = SS( Conversions.ToString(row.Cells[CVATGB].Value) );
                        // Any tax flag other than the taxed text is saved as tax-free.
                        if ( vatgb != "과세" ) vatgb = "면세";

                        // Amounts are recomputed from quantities and prices; supply or VAT typed
                        // by hand into the grid are not what gets written to WJ120.
                        decimal totQty = bq * cnt + eq2;
                        decimal hap    = QtyRule.Won( totQty * sleaga );
                        decimal ibAmt  = QtyRule.Won( totQty * ibea );

                        // The purchase cost is split like the sales amount: for taxed lines
                        // ibAmt/1.1 becomes the net cost and the rest its VAT; ibhap stores the
                        // undivided cost.
                        decimal amt, vat, ibAmt2, ibVat;
                        if ( vatgb == "과세" ) { amt = QtyRule.Won(hap/1.1m); vat = hap-amt; ibAmt2 = QtyRule.Won(ibAmt/1.1m); ibVat = ibAmt-ibAmt2; }
                        else                  { amt = hap; vat = 0; ibAmt2 = ibAmt; ibVat = 0; }

                        // A line whose total quantity works out to zero is deleted instead of
                        // updated.
                        if ( totQty != 0 )
                        {
                            // The row is found by business unit, day, customer, slip number and
                            // sequence, all read back from the grid cells filled by ProSearch.
                            cn.Execute( @"UPDATE WJ120 SET cnt_120=@cnt, boxqty_120=@box, eaqty_120=@ea, slboxga_120=@slbox, sleaga_120=@slea,
 amt_120=@amt, vat_120=@vat, hap_120=@hap, ibeaga_120=@ibea, ibamt_120=@ibamt, ibvat_120=@ibvat, ibhap_120=@ibhap,
 sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)
 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@Sq",
                                new { S = AppGlobals.SaupCd, cnt, box = bq, ea = eq2,
                                      slbox = slboxga, slea = sleaga,
                                      amt, vat, hap,
                                      ibea, ibamt = ibAmt2, ibvat = ibVat, ibhap = ibAmt,
                                      U = AppGlobals.EmpCd, Y = ymd, C = custcd, J = junno, Sq = seq } );
                            nUp++;

                            // 거래처별 단가(WJ060) 갱신
                            if ( sleaga != 0 )
                            {
                                string jpx = SS( Conversions.ToString(row.Cells[CJPCD].Value) );
                                SaveWJ060( cn, custcd, jpx, slboxga, sleaga );
                            }
                        }
                        else
                        {
                            cn.Execute( @"DELETE FROM WJ120 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@Sq",
                                new { S = AppGlobals.SaupCd, Y = ymd, C = custcd, J = junno, Sq = seq } );
                            nDel++;
                        }
                    }

                    // 지정 사업장·매출처 → 매입 전표(WJ110) 전환
                    if ( (AppGlobals.SaupCd ?? "") == DORVEDOR_SAUP && SS(active) == DORVEDOR_CUST )
                        ProSaveWJ110();

                    // WJ320 재생성
                    try { cn.Execute( "EXEC pg_WJ320_recovery @S,@ST,@ED,@U",
                        new { S = AppGlobals.SaupCd, ST = stYmd, ED = edYmd, U = AppGlobals.EmpCd }, commandTimeout: 300 ); }
                    catch ( Exception ex ) { ErrorLogger.Log( "frmDN12092.ProSave.recovery", ex ); }
                    SaveLog( cn, edYmd );
                }

                lblStatus.Text = $"  저장 완료 — 수정 {nUp:#,##0}건 / 삭제 {nDel:#,##0}건";
                MessageBox.Show( "저장 되었습니다.", this.Text );
                // Reloading shows the rows as stored, so deleted lines disappear and amounts show
                // as recomputed.
                ProSearch();
            }
            catch ( Exception ex ) { ErrorLogger.Log( "frmDN12092.ProSave", ex ); MessageBox.Show( "저장 오류: " + ex.Message, this.Text ); }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>그리드 기준 매입 전표(WJ110/WJ1101) 재생성.</summary>
        private void ProSaveWJ110()
        {
            try
            {
                using ( var yn = DbHelper.GetMainConnection() )
                {
                    // ── 매입 거래처(WJ030) 값 ──
                    string center = "", buse = "", sacd = "", ibgb = "";
                    // Center, department, staff and grade of the WELTEVAN customer; a missing row
                    // leaves all four blank.
                    var hj30 = yn.QueryFirstOrDefault<(string c30, string b30, string s30, string i30)>(
                        "SELECT center_030, buse_030, sacd_030, ibgb_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C",
                        new { S = WELTEVAN_SAUP, C = WELTEVAN_CUST } );
                    center = SS(hj30.c30); buse = SS(hj30.b30); sacd = SS(hj30.s30); ibgb = SS(hj30.i30);

                    // prevNo and prevItem track the slip number and first product name of the
                    // current slip while rows are walked in grid order, which ProSearch sorts by
                    // slip and sequence.
                    int prevNo = -1; string prevItem = "";
                    bool firstYn = true;

                    foreach ( DataGridViewRow row in dgv.Rows )
                    {
                        if ( row.IsNewRow ) continue;
                        string ymd = SS( Conversions.ToString(row.Cells[CYMD].Value) );
                        int junno  = (int)Math.Round( Conversion.Val(SS(Conversions.ToString(row.Cells[CJUNNO].Value))) );
                        int seq    = (int)Math.Round( Conversion.Val(SS(Conversions.ToString(row.Cells[CSEQ].Value))) );
                        string jpcd   = SS( Conversions.ToString(row.Cells[CJPCD].Value) );
                        string item  = SS( Conversions.ToString(row.Cells[CJPNM].Value) );

                        // Here a box count of exactly 0 becomes 1; negative counts pass through.
                        decimal cnt = ColD(row, CCNT); if (cnt == 0) cnt = 1m;
                        decimal tot = ColD(row, CTOT), sla = ColD(row, CSLEA);
                        decimal amt = WonInput.Parse( row.Cells[CAMT].Value );
                        decimal vat = WonInput.Parse( row.Cells[CVAT].Value );
                        decimal hap = WonInput.Parse( row.Cells[CHAP].Value );
                        string vatgb = SS( Conversions.ToString(row.Cells[CVATGB].Value) ); if ( vatgb != "과세" ) vatgb = "면세";
                        // 음수 수량 → 반품, 그 외 → 매입
                        string gubun = tot < 0 ? "반품" : "매입";
                        // The whole total goes into the piece-quantity column with unit "EA", and
                        // the box price passed on is 0.
                        decimal ibqty = tot;
                        string unit  = "EA";
                        decimal buyPrice, sleaValue2;
                        buyPrice = 0m; sleaValue2 = 0m;
                        // 샘플/미송/증정 → 금액 0
                        switch ( gubun )
                        {
                            case "샘플": case "미송": case "증정":
                                amt = 0m; vat = 0m; hap = 0m; break;
                        }

                        // 기존 전표 삭제 후 재생성
                        if (firstYn)
                        {
                            prevNo = junno;
                            prevItem = item;
                            yn.Execute( "DELETE FROM WJ110 WHERE saup_110=@YS AND ymd_110=@Y AND custcd_110=@C", new { YS = WELTEVAN_SAUP, Y = ymd, C = WELTEVAN_CUST });
                            yn.Execute( "DELETE FROM WJ1101 WHERE saup_1101=@YS AND ymd_1101=@Y AND custcd_1101=@C", new { YS = WELTEVAN_SAUP, Y = ymd, C = WELTEVAN_CUST });
                            firstYn = false;
                        }
                        else if (prevNo != junno)
                        {
                            prevItem = item;
                            yn.Execute( "DELETE FROM WJ110 WHERE saup_110=@YS AND ymd_110=@Y AND custcd_110=@C AND junno_110=@J", new { YS = WELTEVAN_SAUP, Y = ymd, C = WELTEVAN_CUST, J = junno });
                            yn.Execute( "DELETE FROM WJ1101 WHERE saup_1101=@YS AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J", new { YS = WELTEVAN_SAUP, Y = ymd, C = WELTEVAN_CUST, J = junno });
                        }
                        // Rows with a zero total are not mirrored, matching their deletion from
                        // WJ120 in ProSave.
                        if (tot != 0)
                        {
                            InsertWj110Mirror( yn, ymd, junno, seq, jpcd, unit, cnt, buyPrice, ibqty,
                                sleaValue2, sla, amt, vat, hap,
                                center, gubun, vatgb, buse, sacd, ibgb );

                            // 전표별 품목명 갱신
                            string itemz = seq != 1 ? prevItem + "외" + (seq - 1).ToString() + "건" : prevItem;
                            // Runs for every line, so the slip's summary ends up built from its
                            // last mirrored line.
                            UpsertWj1101Mirror( yn, ymd, junno, itemz );
                        }
                        prevNo = junno;
                    }

                    // Procedure failures are logged only, while errors in the rebuild above reach
                    // the outer catch and are shown to the user.
                    string edYmd = _searchYmd;
                    try
                    {
                        yn.Execute( "EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new { S = WELTEVAN_SAUP, Y = edYmd, Ce = center, U = AppGlobals.EmpCd } );
                        yn.Execute( "EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = WELTEVAN_SAUP, Y = edYmd, C = WELTEVAN_CUST, U = AppGlobals.EmpCd } );
                    }
                    catch ( Exception ex ) { ErrorLogger.Log( "frmDN12092.ProSaveWJ110.proc", ex ); }
                }
            }
            catch ( Exception ex )
            {
                ErrorLogger.Log( "frmDN12092.ProSaveWJ110", ex );
                MessageBox.Show( "A사 매입전환 오류: " + ex.Message, this.Text );
            }
        }

        // ── 매입 전표(WJ110) 생성 ──
        private static void InsertWj110Mirror( SqlConnection cn, string acymd, int junno, int seq,
            string jpcd, string danwi, decimal cnt, decimal box, decimal ea,
            decimal boxga, decimal eaga, decimal amt, decimal vat, decimal hap,
            string center, string gubun, string vatgb, string buse, string sacd, string dangb )
        {
            // Column list and value list must stay in the same order; dno, chk, chasu, Prt and
            // memo are fixed values written inline.
            string flds = "ymd_110,posno_110,login_110,custcd_110,junno_110,dno_110,seq_110,jpcd_110,danwi_110,"
                        + "cnt_110,boxqty_110,eaqty_110,boxga_110,eaga_110,amt_110,vat_110,hap_110,"
                        + "center_110,gubun_110,vatgb_110,chk_110,buse_110,sacd_110,chasu_110,Prt_110,memo_110,dangb_110,"
                        + "sys_user,sys_insert,sys_update,sys_delete";
            // VALUES: 컬럼 순서와 1:1
            string vals = "@ymd,@posno,@user,@cust,@junno,'C',@seq,@jpcd,@danwi,"
                        + "@cnt,@box,@ea,@boxga,@eaga,@amt,@vat,@hap,"
                        + "@center,@gubun,@vatgb,0,@buse,@sacd,0,'','B사매출전환전표',@dangb,"
                        + "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
            // The business unit and customer are always the WELTEVAN constants, whatever the grid
            // row held; the grade letter is upper-cased.
            cn.Execute( "INSERT INTO WJ110 (saup_110," + flds + ") VALUES (@YS," + vals + ")",
                new { YS = WELTEVAN_SAUP, ymd = acymd, posno = AppGlobals.PosNo, user = AppGlobals.EmpCd,
                    cust = WELTEVAN_CUST, junno, seq, jpcd, danwi,
                    cnt, box, ea, boxga, eaga, amt, vat, hap,
                    center, gubun, vatgb, buse, sacd, dangb = SS(dangb).ToUpper() } );
        }

        // 전표별 품목명(WJ1101) 갱신 — 없으면 추가
        private static void UpsertWj1101Mirror( SqlConnection cn, string acymd, int junno, string item )
        {
            // Cuts the summary to 100 bytes as SafeText counts them, so at most 50 non-ASCII
            // characters.
            item = SafeText( item, 100 );
            // Update first; only when no row matched is a new one inserted.
            if ( cn.Execute( @"UPDATE WJ1101 SET item_1101=@it, memo_1101='B사매출전환전표', delchk_1101=0,
                sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)
               WHERE saup_1101=@YS AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J",
                new { it = item, U = AppGlobals.EmpCd, YS = WELTEVAN_SAUP, Y = acymd, C = WELTEVAN_CUST, J = junno } ) <= 0 )
            {
                // The new row takes the next per-day sequence after the highest existing one, or 1
                // for the first of that day.
                int nextSeq = cn.ExecuteScalar<int?>(
                    "SELECT ISNULL(MAX(ymdseq_1101),0)+1 FROM WJ1101 WHERE saup_1101=@YS AND ymd_1101=@Y",
                    new { YS = WELTEVAN_SAUP, Y = acymd } ) ?? 1;
                cn.Execute( @"INSERT INTO WJ1101 (saup_1101,ymd_1101,ymdseq_1101,custcd_1101,junno_1101,item_1101,sale_1101,kum_1101,memo_1101,sys_user,sys_insert,sys_update,sys_delete) VALUES (@YS,@Y,@seq,@C,@J,@it,0,0,'B사매출전환전표',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                    new { YS = WELTEVAN_SAUP, Y = acymd, seq = nextSeq, C = WELTEVAN_CUST, J = junno,
                        it = item, U = AppGlobals.EmpCd } );
            }
        }

        // WJ060 거래처별 단가 갱신 — 없으면 추가
        private static void SaveWJ060( SqlConnection cn, string custcd, string jpcd, decimal boxga, decimal eaga )
        {
            // A blank customer or product writes nothing.
            if ( SS(custcd).Length == 0 || SS(jpcd).Length == 0 ) return;
            try
            {
                // An existing row only has its piece price changed; the box price is written only
                // when the row is inserted.
                int rows = cn.Execute( @"UPDATE WJ060 SET eaga_060=@E, sys_update=CONVERT(varchar(50),GETDATE(),20)
                    WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J",
                    new { E = eaga, S = AppGlobals.SaupCd, C = custcd, J = jpcd } );
                if ( rows <= 0 )
                {
                    cn.Execute( @"INSERT INTO WJ060 (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,sys_user,sys_insert,sys_update,sys_delete) VALUES (@S,@C,@J,@B,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new { S = AppGlobals.SaupCd, C = custcd, J = jpcd, B = boxga, E = eaga, U = AppGlobals.EmpCd } );
                }
            }
            catch ( Exception ex ) { ErrorLogger.Log( "frmDN12092.SaveWJ060", ex ); }
        }

        /// <summary>
        /// The log records the day, user and screen id; any error is swallowed so logging never
        /// stops a save.
        /// </summary>
        private static void SaveLog( SqlConnection cn, string ymd )
        {
            try { cn.Execute(
                "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete)" +
                " VALUES (@SAUP,@Y,@U,'frmDN12092','매출명세수정','',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd } ); } catch {}
        }

        // ── 9. 보조함수 ──────────────────────────────────────────
        private static decimal ColD( DataGridViewRow row, int idx ) => ParseN( row.Cells[idx].Value );

        /// <summary>
        /// Strips thousands separators and parses with the current culture; null, DBNull or
        /// unparsable text give 0, so blank cells count as zero in all calculations.
        /// </summary>
        private static decimal ParseN( object v )
        {
            if ( v == null || v == DBNull.Value ) return 0m;
            var txt = v.ToString().Replace( ",", "" ).Trim();
            return decimal.TryParse( txt, out var d ) ? d : 0m;
        }

        /// <summary>
        /// Turns null into an empty string and trims it, so callers can compare and test Length
        /// without null checks.
        /// </summary>
        private static string SS( string s ) => (s ?? "").Trim();

        /// <summary>
        /// Cuts text to a byte budget counting characters above code 127 as 2 and others as 1,
        /// stopping before any character that would exceed it; "AB가" with maxBytes 3 gives "AB".
        /// </summary>
        private static string SafeText( string s, int maxBytes )
        {
            s = s ?? "";
            int bytes = 0; var sb = new StringBuilder();
            foreach ( char ch in s )
            {
                // AscW gives the UTF-16 code, so every non-ASCII character is counted as two
                // bytes.
                int w = Strings.AscW(ch) > 127 ? 2 : 1;
                if ( bytes + w > maxBytes ) break;
                sb.Append( ch ); bytes += w;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Zero shows as an empty cell; other values get thousands separators and up to two
        /// decimals, so 1234.5 shows "1,234.5".
        /// </summary>
        private static string FmtN( decimal v ) => v == 0 ? "" : v.ToString( "#,##0.##" );
        private static string FmtN( decimal? v ) => FmtN( v ?? 0m );
        /// <summary>
        /// Same format as FmtN and used for prices and the margin percent.
        /// </summary>
        private static string FmtN2( decimal v ) => v == 0 ? "" : v.ToString( "#,##0.##" );

        // ── 14. 폼 상태 저장/복원 ────────────────────────────────
        private void SaveSettings()
        {
            // Any registry error is ignored, so a failed save never interrupts resizing or
            // closing.
            try
            {
                using ( var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT) )
                {
                    // CreateSubKey opens the key or makes it, and returns null when that fails.
                    if ( k == null ) return;
                    k.SetValue( "FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord );
                    k.SetValue( "FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord );
                    k.SetValue( "FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord );
                    k.SetValue( "FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord );
                }
            }
            catch { }
        }

        /// <summary>
        /// With no saved key the designer size from InitializeComponent_Impl stays.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using ( var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT) )
                {
                    if ( k == null ) return;
                    // Missing values fall back to 30, 30, 1480 and 740, and width and height are
                    // never smaller than MinimumSize of 1200 by 620.
                    SetBounds(
                        Conversions.ToInteger( k.GetValue("FORM_LEFT",   30) ),
                        Conversions.ToInteger( k.GetValue("FORM_TOP",    30) ),
                        Math.Max( Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1480)), this.MinimumSize.Width ),
                        Math.Max( Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 740)), this.MinimumSize.Height ) );
                }
            }
            catch { }
        }

        // ── 16. 컨트롤 생성 ──────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Creates every control, wires its events, lays out the search panel and defines the
            // grid columns in the order the column constants expect.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnSave = new ToolStripButton(); btnClose = new ToolStripButton();

            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
            txtJpNm = new TextBox();   txtJpCd   = new TextBox(); btnPickJp   = new Button();
            cboOrGb = new ComboBox();

            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click += btnSearch_Click; btnSave.Click += btnSave_Click; btnClose.Click += btnClose_Click;
            txtStYY.KeyDown += ymd_KeyDown; txtStMM.KeyDown += ymd_KeyDown; txtStDD.KeyDown += ymd_KeyDown;
            txtEdYY.KeyDown += ymd_KeyDown; txtEdMM.KeyDown += ymd_KeyDown; txtEdDD.KeyDown += ymd_KeyDown;
            txtCustNm.KeyDown += txtCustNm_KeyDown; txtCustNm.TextChanged += txtCustNm_TextChanged;
            btnPickCust.Click += btnPickCust_Click;
            txtJpNm.KeyDown += txtJpNm_KeyDown; txtJpNm.TextChanged += txtJpNm_TextChanged;
            btnPickJp.Click += btnPickJp_Click;
            dgv.CellEndEdit += dgv_CellEndEdit;

            SuspendLayout();
            Text = "매출명세수정(A사)"; Tag = "FRMDN12092"; BackColor = Color.FromArgb( 240, 242, 248 );
            // KeyPreview lets ProcessCmdKey see F6, F8 and Escape even when a text box or the grid
            // has focus.
            AutoScaleMode = AutoScaleMode.None; MinimumSize = new Size( 1200, 620 );
            KeyPreview = true; Size = new Size( 1480, 740 );

            // Toolbar
            tsMain.BackColor = Color.FromArgb( 51, 68, 100 ); tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size( 20, 20 ); tsMain.Renderer = new DarkRenderer();
            SetTsBtn( btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0,100,180) );
            SetTsBtn( btnSave,   "저장(F8)", Ic("S"), Color.FromArgb(20,40,120) );
            SetTsBtn( btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(140,30,30) );
            tsMain.Items.AddRange( new ToolStripItem[] { btnSearch, btnSave, new ToolStripSeparator(), btnClose } );

            // Panel 검색
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = Color.FromArgb( 228,232,242 );
            AddHdr( pnlSearch, "매출일", 2, 1, 316 );
            StyleNum( txtStYY, 2, 48, 23 ); StyleNum( txtStMM, 50, 34, 23 ); StyleNum( txtStDD, 84, 34, 23 );
            txtStYY.TextAlign = HorizontalAlignment.Center; txtStMM.TextAlign = HorizontalAlignment.Center; txtStDD.TextAlign = HorizontalAlignment.Center;
            pnlSearch.Controls.Add( new Label { Text = "~", Location = new Point(152,23), Size = new Size(16,24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont } );
            StyleNum( txtEdYY, 168, 48, 23 ); StyleNum( txtEdMM, 216, 34, 23 ); StyleNum( txtEdDD, 250, 34, 23 );
            txtEdYY.TextAlign = HorizontalAlignment.Center; txtEdMM.TextAlign = HorizontalAlignment.Center; txtEdDD.TextAlign = HorizontalAlignment.Center;

            // 매출처
            AddHdr( pnlSearch, "매출처", 318, 1, 220 );
            StyleTb( txtCustNm, 318, 156, 23 ); txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTb( txtCustCd, 474, 64, 23 ); txtCustCd.ReadOnly = true; txtCustCd.BackColor = Color.FromArgb(245,247,252); txtCustCd.TabStop = false;
            // The pick buttons are created but hidden and never added to the panel; searches start
            // from the keys in the name boxes.
            btnPickCust.Visible = false;

            // 품목
            AddHdr( pnlSearch, "상품", 538, 1, 220 );
            StyleTb( txtJpNm, 538, 156, 23 ); txtJpNm.ImeMode = ImeMode.Hangul;
            StyleTb( txtJpCd, 694, 64, 23 ); txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(245,247,252); txtJpCd.TabStop = false;
            btnPickJp.Visible = false;

            // 주문형태 콤보
            AddHdr( pnlSearch, "주문형태", 758, 1, 140 );
            StyleCbo( cboOrGb, 758, 140, 23 );

            pnlSearch.Controls.AddRange( new Control[] {
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                txtCustNm, txtCustCd,
                txtJpNm, txtJpCd, cboOrGb } );

            // DataGridView — 매출 그리드
            ConfigGrid( dgv, 26 ); dgv.Dock = DockStyle.Fill;
            // 0 매출일 1 코드 2 상호 3 전표 4 순번 5 품번 6 품명 7 규격 8 단위 9 구분
            // 10 입수 11 박스수 12 낱개수 13 총수량 14 매입단가 15 박스매출단가 16 낱개매출단가 17 이익율 18 공급가 19 부가세 20 금액 21 과세
            dgv.Columns.Add( NewCol("매출일",80, ContentAlignment.MiddleLeft) );
            dgv.Columns.Add( NewCol("코드",  70, ContentAlignment.MiddleLeft) );
            dgv.Columns.Add( NewCol("상호", 150, ContentAlignment.MiddleLeft) );
            dgv.Columns.Add( NewCol("전표",  50, ContentAlignment.MiddleCenter) );
            dgv.Columns.Add( NewCol("순번",  45, ContentAlignment.MiddleCenter) );
            dgv.Columns.Add( NewCol("품번",  85, ContentAlignment.MiddleLeft) );
            dgv.Columns.Add( NewCol("품명", 180, ContentAlignment.MiddleLeft) );
            dgv.Columns.Add( NewCol("규격",  80, ContentAlignment.MiddleLeft) );
            dgv.Columns.Add( NewCol("단위",  46, ContentAlignment.MiddleCenter) );
            dgv.Columns.Add( NewCol("구분",  50, ContentAlignment.MiddleCenter) );
            dgv.Columns.Add( NewCol("입수",  46, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("박스수",56, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("낱개수",56, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("총수량",60, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("매입단가", 78, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("매출박스가", 76, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("매출낱개가", 78, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("이익율", 56, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("공급가", 90, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("부가세", 80, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("금액",   95, ContentAlignment.MiddleRight) );
            dgv.Columns.Add( NewCol("과세",   46, ContentAlignment.MiddleCenter) );
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            ApplyGridGroupHeader();
            // The group header is applied again once the form is shown, queued with BeginInvoke so
            // it runs after the Shown handling finishes.
            this.Shown += (s, e) => BeginInvoke( new Action( ApplyGridGroupHeader ) );

            // 편집잠금 + 보이지않는 컬럼 매핑
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }
            // The hidden columns still carry the day, customer, slip number, sequence and box
            // price that the save reads.
            foreach ( int i in new[]{CYMD,CCUST,CJUNNO,CSEQ,CSLBOX} ) dgv.Columns[i].Visible = false;
            // Only box count, loose count, purchase price, loose sale price, supply amount and VAT
            // can be edited.
            foreach ( int i in new[]{CBOX,CEA,CIBEA,CSLEA,CAMT,CVAT} ) { dgv.Columns[i].ReadOnly = false; dgv.Columns[i].DefaultCellStyle.BackColor = Color.White; }
            // Supply and VAT cells get the won input handling that dgv_CellEndEdit formats with
            // WonInput.
            WonInput.AttachGrid( dgv, new[] { CAMT, CVAT } );
            dgv.Columns[CPRO].DefaultCellStyle.ForeColor = Color.FromArgb(0,90,30);

            // StatusBar
            stBar.BackColor = Color.FromArgb( 51, 68, 100 ); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add( lblStatus );

            // The Fill grid is added first so it is docked last and takes the space left by the
            // toolbar, search panel and status bar.
            Controls.Add( dgv ); Controls.Add( pnlSearch ); Controls.Add( tsMain ); Controls.Add( stBar );

            // Each date is split into year, month and day boxes handled together by
            // DateInputFormatter.
            DateInputFormatter.Attach( txtStYY, txtStMM, txtStDD );
            DateInputFormatter.Attach( txtEdYY, txtEdMM, txtEdDD );
            ResumeLayout( false ); PerformLayout();
        }

        // ── UI 헬퍼 ────────────────────────────────────────────
        private void AddLbl( Control parent, string text, int x, int y )
        {
            // Label width is the measured text width plus 14 pixels of padding, at a fixed height
            // of 20.
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50,60,80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214,219,227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds( x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20 );
            parent.Controls.Add( l );
        }

        private void AddHdr( Control parent, string text, int x, int y, int w )
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50,60,80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214,219,227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds( x, y, w, 22 );
            parent.Controls.Add( l );
        }

        private static void StyleTb( TextBox tb, int x, int w, int y )
        {
            tb.SetBounds( x, y, w, 24 ); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        private static void StyleNum( TextBox tb, int x, int w, int y ) { StyleTb(tb,x,w,y); tb.TextAlign = HorizontalAlignment.Right; }
        private static void StyleCbo( ComboBox cbo, int x, int w, int y )
        {
            cbo.SetBounds( x, y, w, 24 ); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        private static void StylePick( Button b, int x, int y ) { b.SetBounds(x,y,30,24); b.Text="…"; b.FlatStyle=FlatStyle.Flat; b.BackColor=Color.FromArgb(60,80,120); b.ForeColor=Color.White; b.TabStop=false; }

        private void ApplyGridGroupHeader()
        {
            try
            {
                // Maps header text to column index; a repeated header keeps its first column.
                var idx = new Dictionary<string, int>();
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string k = (c.HeaderText ?? "").Trim();
                    if (!idx.ContainsKey(k)) idx[k] = c.Index;
                }
                var groups = new List<(string title, int[] cols)>();
                var subs = new Dictionary<int, string>();
                // A group is added only when every listed header exists; otherwise it is dropped
                // whole and its sub-headers are not recorded.
                void addGroup(string title, params (string h, string sh)[] cols)
                { var cs=new int[cols.Length]; for(int i=0;i<cols.Length;i++){if(!idx.TryGetValue(cols[i].h,out cs[i]))return;} groups.Add((title,cs)); for(int i=0;i<cols.Length;i++) subs[cs[i]]=cols[i].sh; }
                addGroup("수량", ("박스수","박스"),("낱개수","낱개"),("총수량","총수량"));
                // The quantity group covers boxes, pieces and total, with shorter sub-header texts
                // for the first two.
                if (groups.Count>0) GridGroupHeader.Attach(dgv, groups, subs);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN12092.ApplyGridGroupHeader", ex); }
        }

        private void ConfigGrid( DataGridView g, int rowH )
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            // Users cannot add or delete rows in the grid; rows come only from ProSearch.
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect; g.MultiSelect = false; g.ReadOnly = false;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210,215,230); g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51,68,100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248,250,253);
        }

        private DataGridViewTextBoxColumn NewCol( string text, int width, ContentAlignment align )
        {
            // Any alignment other than middle-center or middle-right becomes middle-left.
            var dga = DataGridViewContentAlignment.MiddleLeft;
            switch ( align )
            {
                case ContentAlignment.MiddleCenter: dga = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  dga = DataGridViewContentAlignment.MiddleRight;  break;
            }

            return new DataGridViewTextBoxColumn
            { HeaderText = text, Width = width,
              DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black } };
        }

        private static void SetTsBtn( ToolStripButton b, string txt, Image icon, Color bg )
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림",10F,FontStyle.Bold); b.Padding = new Padding(4,0,6,0);
        }

        /// <summary>
        /// Draws one white letter centered on a transparent 20 by 20 bitmap for a toolbar button;
        /// the returned bitmap is not disposed here.
        /// </summary>
        private static Image Ic( string letter )
        {
            var bmp = new Bitmap( 20, 20 );
            using ( var g = Graphics.FromImage(bmp) )
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using ( var f = new Font("굴림",10F,FontStyle.Bold) )
                using ( var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center } )
                    g.DrawString( letter, f, Brushes.White, new RectangleF(0,0,20,20), sf );
            }
            return bmp;
        }

        /// <summary>
        /// Paints the toolbar in one flat dark color by giving the professional renderer the color
        /// table below.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        { public DarkRenderer() : base( new DarkColors() ) { } }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end of the gradient and the border share one color, so no gradient
            /// shows.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51,68,100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51,68,100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51,68,100);
            public override Color ToolStripBorder => Color.FromArgb(51,68,100);
        }
    }
}

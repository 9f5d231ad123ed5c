/*
 * Shows, for one sale date, a left grid of shipped items and a right grid listing the customer
 * slips of that date for the item selected on the left. ProSearch fills the base grid dgv from the
 * API client when it reports a login, or otherwise from a local service over a repository, and
 * empties the right grid. Each selection change in dgv runs ShowList, which reads the item code
 * from the current row, queries CAR120 joined to CAR030 directly through Dapper, and refills
 * dgvList. Both grids read the same dtpYmd date, and the cached code _listJpcd stops repeated
 * selection events from rerunning the query.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    /// <summary>
    //[CAR출고장(CAR151W)]
    /// 품목별 출고장 + 우측 매출처 일자별 목록 (선택 품목 연동, 좌우 분할)
    /// </summary>
    public class frmCARCHUL15 : CarReportBase
    {
        /// <summary>
        /// Created in BuildFilters; its Value sets the date for both the left search and the
        /// right-hand detail query.
        /// </summary>
        private CarYmdBox dtpYmd;
        private readonly DataGridView dgvList = new DataGridView();
        /// <summary>
        /// Item code whose rows dgvList now shows, with empty meaning nothing is loaded; ProSearch
        /// resets it so that reselecting the same item after a new search queries again.
        /// </summary>
        private string _listJpcd = "";

        public frmCARCHUL15() : base("frmCARCHUL15", "출고장(전체)") { BuildListGrid(); }

        /// <summary>
        /// Called from the constructor and works on the base grid dgv: it reorders dgv among the
        /// form's controls and subscribes to its selection event.
        /// </summary>
        private void BuildListGrid()
        {
            dgvList.Dock = DockStyle.Right;
            dgvList.Width = 460;
            dgvList.AllowUserToAddRows = false;
            dgvList.AllowUserToDeleteRows = false;
            dgvList.ReadOnly = true;
            dgvList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvList.BackgroundColor = Color.White;
            dgvList.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("일자",   80, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("전표",   50, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("코드",   60, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("매출처", 150, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("박스수", 55, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개수", 55, true, DataGridViewContentAlignment.MiddleRight),
            });
            Controls.Add(dgvList);
            // 분할자를 그리드(키보드 포커스) 아래에 — 핸들 드래그하면 폭 조절
            Controls.SetChildIndex(dgvList, 0);
            // WinForms docks child controls from the highest index down, so after these calls and
            // the splitter insert below (dgv 0, splitter 1, dgvList 2), dgvList takes the right
            // edge first, the splitter docks against it, and dgv gets the remaining space.
            Controls.SetChildIndex(dgv, 0);
            var spl = new Splitter { Dock = DockStyle.Right, Width = 4 };
            Controls.Add(spl); Controls.SetChildIndex(spl, 1);
            // Can also fire while ProSearch clears and loads rows; the code check at the top of
            // ShowList turns repeats for the same item into no-ops.
            dgv.SelectionChanged += (s, e) => ShowList();
            // 동적 폭: 좌 dgv Fill(가변) + 우 dgvList(460) + 분할자(4)
        }

        // 선택 행 jpcd → 매출처 일자별 조회 (중복이면 재조회 생략)
        private void ShowList()
        {
            // Cells[2] is the item-number column from BuildColumns, after the running number and
            // location; no current row or a null cell gives an empty code.
            string jpcd = (dgv.CurrentRow?.Cells[2].Value?.ToString() ?? "").Trim();
            // Same item as the last load: keep the grid and skip the database round trip.
            if (jpcd == _listJpcd) return;
            _listJpcd = jpcd;
            dgvList.Rows.Clear();
            // An empty code leaves the right grid cleared, and the cache now holds "", so the next
            // non-empty code loads.
            if (jpcd.Length == 0) return;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Picks CAR120 rows for the business, date and item, leaves out two gubun values
                // after trimming trailing blanks, and sums box and piece counts per slip and
                // customer; the LEFT JOIN keeps rows with no CAR030 match, and ISNULL gives them
                // an empty name.
                string sql = @"SELECT t.ymd_120 AS ymd, t.junno_120 AS junno, t.custcd_120 AS custcd, ISNULL(c.sangho_030,'') AS sangho,
       SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty
  FROM CAR120 t LEFT JOIN CAR030 c ON c.saup_030 = t.saup_120 AND c.custcd_030 = t.custcd_120
 WHERE t.saup_120 = @S AND t.ymd_120 = @Y AND t.jpcd_120 = @J
   AND RTRIM(t.gubun_120) <> '반품' AND RTRIM(t.gubun_120) <> '선출'
 GROUP BY t.ymd_120, t.junno_120, t.custcd_120, c.sangho_030
 ORDER BY t.custcd_120, t.junno_120";
                // The date goes in as a yyyyMMdd string, the same format ProSearch sends.
                foreach (var r in conn.Query<ListRow>(sql, new { S = AppGlobals.CarSaupCD, Y = dtpYmd.Value.ToString("yyyyMMdd"), J = jpcd }))
                {
                    string ymd = (r.ymd ?? "").Trim();
                    // An eight-character yyyyMMdd value is shown as yy-MM-dd, built from
                    // characters 2–3, 4–5 and 6–7; a value of any other length is shown unchanged.
                    string disp = ymd.Length == 8 ? ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2) : ymd;
                    // Slip numbers are shown without decimals, or blank when null; zero or null
                    // quantities become blank through D and Z.
                    dgvList.Rows.Add(disp, r.junno.HasValue ? r.junno.Value.ToString("0") : "", (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), Z(D(r.boxqty)), Z(D(r.eaqty)));
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARCHUL15.ShowList", ex); lblStatus.Text = "  매출처 조회 오류: " + ex.Message; }
        }

        /// <summary>
        /// Dapper maps result columns to these properties by name, so each name must match a SELECT
        /// alias in ShowList.
        /// </summary>
        private class ListRow { public string ymd { get; set; } public decimal? junno { get; set; } public string custcd { get; set; } public string sangho { get; set; } public decimal? boxqty { get; set; } public decimal? eaqty { get; set; } }

        protected override void BuildFilters(Panel p)
        {
            p.BackColor = SaleReportHelper.PanelBg;
            p.Height = 48;
            // Starts at today's date.
            dtpYmd = new CarYmdBox("", true); dtpYmd.Value = DateTime.Today;
            SaleReportHelper.PlaceDateInline(p, "매출일", 2, 1, 23, dtpYmd.YY, dtpYmd.MM, dtpYmd.DD, dtpYmd.Pick);
            CarYmdBox.KeepLook(this, p);
        }

        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("순번", 60, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("위치", 110, true, DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("품번", 90, true, DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("품명", 300, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("입수", 70, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("박스수", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개수", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("단위", 70, true, DataGridViewContentAlignment.MiddleCenter),
            });
        }

        protected override string BuildCondition() => $"[ 매출일: {dtpYmd.Value:yyyy-MM-dd} ]";

        private class ChulRow { public string lotnm { get; set; } public string jpcd { get; set; } public string jpnm { get; set; } public string danwi { get; set; } public decimal? cnt { get; set; } public decimal? boxqty { get; set; } public decimal? eaqty { get; set; } }

        protected override void ProSearch()
        {
            string ymd = dtpYmd.Value.ToString("yyyyMMdd");
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                // Clearing the cache here makes the first selection after a search query again,
                // even for the same item as before.
                _listJpcd = ""; dgvList.Rows.Clear();
                var q = new Core.Models.LedgerQuery { Saup = AppGlobals.CarSaupCD, Ymd = ymd };
                // When logged in, the API call runs synchronously through GetAwaiter().GetResult()
                // on the UI thread; otherwise the same query goes through the service and
                // repository on the WinForms connection provider.
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarShipAllAsync(q).GetAwaiter().GetResult()
                    : new Core.Services.CarSalesService(new Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetShipAll(q);
                int idx = 0;
                // idx gives a 1-based running number; the pack count shows "0" for null or zero,
                // while box and piece counts go blank through Z.
                foreach (var r in rows) { idx++; dgv.Rows.Add(idx.ToString(), (r.lotnm ?? "").Trim(), (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), D(r.cnt).ToString("#,##0.##"), Z(D(r.boxqty)), Z(D(r.eaqty)), (r.danwi ?? "").Trim()); }
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}품목  /  {dtpYmd.Value:yyyy-MM-dd}";
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARCHUL15.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Treats null as 0 so that Z and the formatting can work on a plain decimal.
        /// </summary>
        private static decimal D(decimal? v) => v.GetValueOrDefault(0m);

        /// <summary>
        /// Zero shows as blank; 1234.5 shows as "1,234.5", and 1234 as "1,234", since the optional
        /// decimals drop away.
        /// </summary>
        private static string Z(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

    }
}

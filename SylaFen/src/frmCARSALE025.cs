/*
 * Builds a car-sales report screen that totals sales, purchases, cost and profit per level-3 (소분류)
 * category for one year-month, optionally narrowed by a 대분류 and a 중분류 code. BuildFilters creates
 * the year/month boxes and two combos, sets the current month, and fills the 대분류 combo; picking a
 * 대분류 reloads the 중분류 combo from WJ022. ProSearch checks the year/month and reads the codes chosen
 * in the combos. It fetches rows either through a local service or through the API client, then
 * writes one grid row per category plus a highlighted total row. BuildCondition turns the chosen
 * year/month and category names into a printable caption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Dapper;

using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>frmCARSALE025 - 소분류현황(차량) — 조회년월 + 대/중분류 필터</summary>
    public class frmCARSALE025 : CarReportBase
    {
        private TextBox txtYY = null!, txtMM = null!;
        private Button btnCal = null!;
        private ComboBox cboSort1 = null!, cboSort2 = null!;
        /// <summary>
        /// Becomes true only at the end of BuildFilters, and ProSearch returns at once while it is
        /// false, so a search never reads controls that have not been created.
        /// </summary>
        private bool _filtersReady;

        public frmCARSALE025() : base("frmCARSALE025", "소분류현황(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출년월", new Point(6, 18), 66));
            txtYY = MakeNum(new Point(78, 16), 56);
            txtMM = MakeNum(new Point(140, 16), 40);
            btnCal = new Button { Text = "…", Location = new Point(184, 16), Size = new Size(26, 24), FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White, TabStop = false };
            p.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal });

            p.Controls.Add(CarFormHelper.MakeLabel("대분류", new Point(222, 18), 56));
            cboSort1 = MakeCbo(new Point(282, 16), 180);
            p.Controls.Add(CarFormHelper.MakeLabel("중분류", new Point(474, 18), 56));
            cboSort2 = MakeCbo(new Point(534, 16), 180);
            p.Controls.AddRange(new Control[] { cboSort1, cboSort2 });

            btnCal.Click += btnCal_Click;
            // The handler is wired before LoadSort1 runs, so LoadSort1 setting index 0 also fires
            // it and fills cboSort2 for the blank (전체) choice.
            cboSort1.SelectedIndexChanged += cboSort1_Changed;
            txtYY.KeyDown += txtYY_KeyDown;
            txtMM.KeyDown += txtMM_KeyDown;

            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");

            LoadSort1();
            _filtersReady = true;
        }

        // 숫자 텍스트박스 팩토리
        private TextBox MakeNum(Point loc, int w) => new TextBox
        {
            Location = loc,
            Size = new Size(w, 24),
            Font = new Font("굴림", 10, FontStyle.Bold),
            BorderStyle = BorderStyle.FixedSingle,
            BackColor = Color.White,
            TextAlign = HorizontalAlignment.Right
        };

        /// <summary>
        /// DropDownList allows only listed items, so CodeOf and NamePart normally read SelectedItem
        /// text in the "code name" form.
        /// </summary>
        private ComboBox MakeCbo(Point loc, int w) => new ComboBox
        {
            Location = loc,
            Size = new Size(w, 24),
            DropDownStyle = ComboBoxStyle.DropDownList,
            Font = new Font("굴림", 10, FontStyle.Bold),
            FlatStyle = FlatStyle.Flat
        };

        /// <summary>
        /// Fills the 대분류 combo from WJ021 with no 사업장 filter, a blank item first and then "code
        /// name" items in code order; on a database error the error is logged and the combo keeps
        /// whatever was added before the failure.
        /// </summary>
        private void LoadSort1()
        {
            try
            {
                cboSort1.Items.Clear();
                cboSort1.Items.Add("");                                                   // 전체
                using var cn = DbHelper.GetMainConnection();
                const string sql = "SELECT RTRIM(code_021) AS cd, RTRIM(name_021) AS nm FROM WJ021 ORDER BY code_021 ASC";
                foreach (dynamic row in cn.Query(sql))
                    cboSort1.Items.Add($"{row.cd} {row.nm}");                             // "코드 명"
                // Changing the index raises SelectedIndexChanged, which reloads the 중분류 combo.
                cboSort1.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE025.LoadSort1", ex); }
        }

        // 대분류 변경 → 중분류 콤보 다시 채우기
        private void cboSort1_Changed(object? sender, EventArgs e) => LoadSort2(CodeOf(cboSort1));

        /// <summary>
        /// Rebuilds the 중분류 list for one 대분류 code, limited to AppGlobals.SaupCd and sorted by name;
        /// an empty code matches only rows whose sort_022 equals the empty string.
        /// </summary>
        private void LoadSort2(string sort1)
        {
            try
            {
                cboSort2.Items.Clear();
                cboSort2.Items.Add("");                                                   // 전체
                using var cn = DbHelper.GetMainConnection();
                const string sql = "SELECT RTRIM(code_022) AS cd, RTRIM(name_022) AS nm FROM WJ022 " +
                                   " WHERE saup_022=@S AND sort_022 = @S1 ORDER BY name_022 ASC";
                foreach (dynamic row in cn.Query(sql, new { S = AppGlobals.SaupCd, S1 = sort1 }))
                    cboSort2.Items.Add($"{row.cd} {row.nm}");
                cboSort2.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE025.LoadSort2", ex); }
        }

        /// <summary>ComboBox의 선택 항목에서 코드(= 항목 첫 토큰)를 뽑습니다.</summary>
        private static string CodeOf(ComboBox cbo)
        {
            if (cbo == null) return "";
            // Falls back to the typed text when nothing is selected. Example: "A01 승용" gives
            // "A01", the blank item gives "", and text with no space is returned whole.
            string t = ((cbo.SelectedItem?.ToString()) ?? cbo.Text).Trim();
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>ComboBox의 선택 항목에서 명칭(= 첫 공백 뒤)을 뽑습니다. 공백이 없으면 빈 문자열.</summary>
        private static string NamePart(ComboBox cbo)
        {
            if (cbo == null) return "";
            string t = ((cbo.SelectedItem?.ToString()) ?? cbo.Text).Trim();
            int sp = t.IndexOf(' ');
            // Example: "A01 승용" gives "승용", while a bare code or the blank item gives "".
            return (sp > 0 ? t.Substring(sp + 1) : "").Trim();
        }

        // ============================================================
        //  달력 팝업 / 년월 Enter-이동
        // ============================================================
        private void btnCal_Click(object? sender, EventArgs e)
        {
            // The picker is given the button as an anchor and both boxes to write into.
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        private void txtYY_KeyDown(object? sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops the Enter key from reaching the text box, so the only effect
            // is moving to the month box with its text selected.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }

        private void txtMM_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter moves on to the 대분류 combo; F3 steps back to the year box.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboSort1.Focus(); }
            else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }

        // ============================================================
        //  컬럼 정의
        // ============================================================
        protected override void BuildColumns(DataGridView g)
        {
            // The column order here must match the value order passed to Rows.Add in ProSearch and
            // AddTotalRow.
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("대분류", 130, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("중분류",  130, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("소분류",  150, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("매출",    130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매입",    130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("원가",    130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("이익",    130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("이익율",  90,  true, DataGridViewContentAlignment.MiddleRight),
            });
        }

        protected override string BuildCondition()
        {
            // Uses category names rather than codes; 대분류 shows 전체 when none is chosen, and 중분류 is
            // left out entirely when blank.
            string s = "[ 매출월:" + txtYY?.Text + "-" + (txtMM?.Text);
            string s1 = NamePart(cboSort1); s += s1.Length == 0 ? "  대분류:전체" : "  대분류:" + s1;
            string s2 = NamePart(cboSort2); if (s2.Length > 0) s += "  중분류:" + s2;
            return s + " ]";
        }

        // ============================================================
        //  조회 — 소분류(level 3) 단위 합계
        // ============================================================
        protected override void ProSearch()
        {
            if (!_filtersReady) return;

            // Val reads only the leading number, so "12x" becomes 12 and empty text becomes 0,
            // which the check below rejects.
            int yy = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));

            // Only a lower year bound and the 1–12 month range are enforced; any year from 1900
            // upward is accepted.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }

            // Zero-pads to six characters, for example month 3 becomes "03".
            string ym = $"{yy:0000}{mm:00}";
            // A blank combo gives an empty code, which the query receives as null instead of an
            // empty string.
            string sort1 = CodeOf(cboSort1);
            string sort2 = CodeOf(cboSort2);

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added; the finally block resumes it and
                // resets the cursor even when the search fails.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                decimal totSl = 0, totIb = 0, totWon = 0, totPro = 0;

                // 로그인 상태면 API, 아니면 DB 직접 조회로 소분류(level 3) 행을 받고 합계는 여기서 계산한다.
                var ledgerQuery = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.CarSaupCD,
                    Ym = ym,
                    SortLevel = 3,
                    Sort1 = sort1.Length > 0 ? sort1 : null,
                    Sort2 = sort2.Length > 0 ? sort2 : null
                };
                IReadOnlyList<SylaFen.Core.Models.SortSumRow> sortRows;
                // Without an API login the data comes from a local service over a repository;
                // otherwise the async API call is waited on synchronously on this thread.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var carSvc = new SylaFen.Core.Services.CarSalesService(
                        new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance));
                    sortRows = carSvc.GetSortSum(ledgerQuery);
                }
                else
                {
                    sortRows = QuatafenApiClient.Instance.GetCarSaleSortSumAsync(ledgerQuery).GetAwaiter().GetResult();
                }
                foreach (var r in sortRows)
                {
                    // A missing sum counts as 0.
                    decimal sl = r.slhap ?? 0m, ib = r.ibhap ?? 0m, won = r.wonhap ?? 0m, pro = r.prohap ?? 0m;
                    // Example: profit 250 on sales 1000 gives 25.00, shown as "25"; zero sales
                    // gives a rate of 0 instead of dividing by zero.
                    decimal rate = sl != 0 ? Math.Round(pro / sl * 100m, 2) : 0m;

                    // Z leaves zero amounts blank in category rows, while the total row uses F0
                    // and shows 0.
                    dgv.Rows.Add(r.nm ?? "", r.nm1 ?? "", r.nm2 ?? "",
                                 Z(sl), Z(ib), Z(won), Z(pro), rate.ToString("0.##"));
                    totSl += sl; totIb += ib; totWon += won; totPro += pro;
                }

                // The total rate comes from the summed amounts, not an average of row rates. For
                // example, rows of (sales 100, profit 50) and (sales 900, profit 90) give 140 /
                // 1000 = 14, not 30.
                decimal totRate = totSl != 0 ? totPro / totSl * 100m : 0m;
                AddTotalRow(totSl, totIb, totWon, totPro, totRate);

                // One row is subtracted for the total row, and Math.Max keeps the count from going
                // below zero.
                lblStatus.Text = $"  조회 완료 — {yy:0000}-{mm:00}   소분류 {Math.Max(dgv.Rows.Count - 1, 0):#,##0}건   매출합 {totSl:#,##0}   이익합 {totPro:#,##0}";
            }
            catch (Exception ex)
            {
                // Rows added before the failure remain in the grid.
                ErrorLogger.Log("frmCARSALE025.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 합계 행 (강조)
        private void AddTotalRow(decimal sl, decimal ib, decimal won, decimal pro, decimal rate)
        {
            // The 합계 label goes in the 소분류 column, which is why cell 2 gets its own colour.
            int i = dgv.Rows.Add("", "", "합계", F0(sl), F0(ib), F0(won), F0(pro), rate.ToString("0.##"));
            DataGridViewRow row = dgv.Rows[i];
            row.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
            row.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
            row.Cells[2].Style.ForeColor = Color.FromArgb(20, 40, 120);
        }

        // 0 이면 공란, 아니면 천 단위 문자열
        private static string Z(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Example: 1234.5 becomes "1,234.5" and zero becomes "0", whereas Z returns "" for zero.
        /// </summary>
        private static string F0(decimal v) => v.ToString("#,##0.##");
    }
}

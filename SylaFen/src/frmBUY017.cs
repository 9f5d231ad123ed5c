/*
 * Shows, for a chosen purchase month and the two months before it, each vendor's taxable and
 * tax-exempt purchases and their card and bank payments as six-row blocks, followed by a
 * grand-total block. It overrides the CarReportBase hooks: BuildFilters creates the month,
 * department and vendor inputs, BuildColumns the seven grid columns, BuildCondition the condition
 * caption, and ProSearch the query. ProSearch reads rows through PurchaseService over a local
 * connection when QuatafenApiClient is not logged in, and otherwise from the API. It then derives
 * per-vendor sums and accumulates totals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>frmBUY017 과세면세매입집계 — 상세조회. 매입월 전2개월 비교.
    /// 영업부서/매입처 조건 — 조건 패널 오버라이드. R/O.
    /// 조회 (PurchaseService.GetTaxExemptSummary /
    /// QuatafenApiClient.GetTaxExemptSummaryAsync), 매출쪽 frmSALE017 과 같은 배치.</summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmBUY017 : CarReportBase
    {
        private TextBox txtYY;
        private TextBox txtMM;
        /// <summary>
        /// The setter moves the Click handler from the old button to the new one, so the assignment
        /// in BuildFilters is what connects btnCal_Click.
        /// </summary>
        private Button _btnCal; private Button btnCal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnCal;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
            {
                if (_btnCal != null) _btnCal.Click -= new EventHandler(btnCal_Click);
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += new EventHandler(btnCal_Click);
            }
        }

        private ComboBox cboBuse;
        /// <summary>
        /// The same handler-moving setter, for KeyDown and TextChanged on the vendor text box.
        /// </summary>
        private TextBox _txtCust; private TextBox txtCust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCust;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
            {
                if (_txtCust != null)
                {
                    _txtCust.KeyDown -= new KeyEventHandler(txtCust_KeyDown);
                    _txtCust.TextChanged -= new EventHandler(txtCust_TextChanged);
                }
                _txtCust = value;
                if (_txtCust != null)
                {
                    _txtCust.KeyDown += new KeyEventHandler(txtCust_KeyDown);
                    _txtCust.TextChanged += new EventHandler(txtCust_TextChanged);
                }
            }
        }
        /// <summary>
        /// This wrapper hooks no events; the box only displays the picked vendor code and is
        /// read-only.
        /// </summary>
        private TextBox _txtCode; private TextBox txtCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCode;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _txtCode = value;
        }
        /// <summary>
        /// An empty value means no vendor filter. It is set only from a CustSearchHelper result and
        /// cleared whenever the vendor text becomes empty.
        /// </summary>
        private string _custCd = "";

        /// <summary>
        /// Indexes into the grid in BuildColumns order. C_M2, C_M1 and C_M0 are the month columns
        /// whose headers ProSearch rewrites on every search, so any column reordering must update
        /// these.
        /// </summary>
        private const int C_CD = 0, C_NM = 1, C_GB = 2, C_M2 = 3, C_M1 = 4, C_M0 = 5, C_HAP = 6;

        private System.ComponentModel.IContainer components;

        public frmBUY017() : base("frmBUY017", "과세면세매입집계") { InitializeComponent(); }

        // ═════ 조건 패널 ═════
        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매입월", new Point(8, 18), 56));
            txtYY = new TextBox { Location = new Point(70, 16), Size = new Size(56, 24), Font = new Font("굴림", 10, FontStyle.Bold), MaxLength = 4, TextAlign = HorizontalAlignment.Center };
            var lblDash = new Label { Text = "-", Location = new Point(128, 18), Size = new Size(12, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtMM = new TextBox { Location = new Point(142, 16), Size = new Size(38, 24), Font = new Font("굴림", 10, FontStyle.Bold), MaxLength = 2, TextAlign = HorizontalAlignment.Center };
            var btn = new Button
            {
                Text = "📅", Location = new Point(182, 15), Size = new Size(34, 26), FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White, Font = new Font("Segoe UI Symbol", 10),
                Cursor = Cursors.Hand, TabStop = false
            };
            btnCal = btn;
            btnCal.FlatAppearance.BorderSize = 0;
            p.Controls.AddRange(new Control[] { txtYY, lblDash, txtMM, btnCal });

            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(230, 18), 68));
            cboBuse = new ComboBox { Location = new Point(300, 16), Size = new Size(160, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10, FontStyle.Bold) };
            p.Controls.Add(cboBuse);

            p.Controls.Add(CarFormHelper.MakeLabel("매입처", new Point(472, 18), 56));
            txtCust = new TextBox { Location = new Point(530, 16), Size = new Size(210, 24), Font = new Font("굴림", 10, FontStyle.Bold) };
            txtCode = new TextBox { Location = new Point(744, 16), Size = new Size(96, 24), Font = new Font("굴림", 10, FontStyle.Bold), ReadOnly = true, BackColor = Color.FromArgb(238, 240, 245), TabStop = false };
            p.Controls.AddRange(new Control[] { txtCust, txtCode });

            // The filters start on the current year and month.
            txtYY.Text = DateTime.Today.ToString("yyyy");
            txtMM.Text = DateTime.Today.ToString("MM");
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);

            LoadFilterCombos();
        }

        private void LoadFilterCombos()
        {
            try
            {
                // A failed load is only logged. The combo may then stay empty, and CboCode returns
                // "" because nothing is selected.
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    cboBuse.Items.Clear();
                    // The empty-code item comes first and is selected. CodeItem shows it as
                    // "(전체)", and through CboCode it sends no department filter.
                    cboBuse.Items.Add(new CodeItem("", ""));
                    foreach (var r in conn.Query<(string code, string name)>(
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE gubun_010='P' ORDER BY code_010").AsList())
                        cboBuse.Items.Add(new CodeItem(r.code, r.name));
                    cboBuse.SelectedIndex = 0;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY017.LoadFilterCombos", ex); }
        }

        private static string CboCode(ComboBox cbo)
        {
            // The as-cast yields null when nothing is selected, so the result is "" rather than an
            // exception.
            return (cbo.SelectedItem as CodeItem) is CodeItem it ? it.Code : "";
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter and F1 act here. SuppressKeyPress keeps the key from reaching the text
            // box as input.
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;
            string v = (txtCust.Text ?? "").Trim();
            // Empty text clears the vendor and searches every vendor.
            if (v == "")
            {
                _custCd = ""; txtCode.Text = "";
                ProSearch(); return;
            }
            try
            {
                CustSearchResult res = CustSearchHelper.Search(v, "매입처", "", this, null);
                // A null result is treated as no match. The text is selected for retyping, and the
                // previous _custCd is kept.
                if (res == null)
                {
                    MessageBox.Show("매입처가 조회 되지 않았습니다.", this.Text);
                    txtCust.SelectAll(); return;
                }
                // _custCd is set before txtCust.Text is replaced. Because the new text is not
                // empty, TextChanged leaves the code in place.
                _custCd = res.CustCd;
                txtCode.Text = res.CustCd;
                txtCust.Text = res.Sangho;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY017.txtCust", ex); }
        }

        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            // Emptying the box drops the picked vendor, so neither ProSearch nor BuildCondition
            // uses a stale code.
            if (txtCust.Text.Trim() == "") { _custCd = ""; txtCode.Text = ""; }
        }

        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(new DataGridViewColumn[] {
                CarFormHelper.ColTxt("코드", 80, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호", 220, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("구분", 80, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("(2개월전)", 130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("(1개월전)", 130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("(당월)", 130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("합계", 140, true, DataGridViewContentAlignment.MiddleRight),
            });
            // Freezing code and name keeps them visible while scrolling right across the month
            // columns.
            g.Columns[C_CD].Frozen = true;
            g.Columns[C_NM].Frozen = true;
        }

        protected override string BuildCondition()
        {
            // Example: year 2024 and month 5, with no department or vendor, give "[ 매입월: 2024-05
            // ]". A department whose code is not empty adds its name, and a picked vendor adds the
            // vendor text.
            string c = "[ 매입월: " + YmText();
            var it = cboBuse?.SelectedItem as CodeItem;
            if (it != null && !string.IsNullOrEmpty(it.Code))
                c += "  영업부서:" + it.Name;
            if (!string.IsNullOrEmpty(_custCd))
                c += "  매입처:" + txtCust.Text.Trim();
            return c + " ]";
        }

        protected override void ProSearch()
        {
            string yy = (txtYY.Text ?? "").Trim();
            // A one-digit month is padded, so "5" becomes "05". The year must be exactly four
            // characters, and both parts must pass IsNumeric.
            string mm = (txtMM.Text ?? "").Trim().PadLeft(2, '0');
            if (yy.Length != 4 || mm.Length != 2 || !Information.IsNumeric(yy) || !Information.IsNumeric(mm))
            {
                MessageBox.Show("매입월(년/월)을 정확히 입력하세요.", this.Text);
                txtYY.Focus(); return;
            }
            // Example: 2024 and 02 give ym0 202402, ym1 202401 and ym2 202312.
            string ym0 = yy + mm;
            string ym1 = PrevYm(yy, mm, 1);
            string ym2 = PrevYm(yy, mm, 2);
            string buse = CboCode(cboBuse);
            // The vendor code applies only while the vendor box has text.
            string cust = string.IsNullOrEmpty(txtCust.Text.Trim()) ? "" : _custCd;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                // Headers show each month as yyyy-MM, so the example above reads 2023-12, 2024-01,
                // 2024-02 from left to right.
                dgv.Columns[C_M2].HeaderText = FmtYm(ym2);
                dgv.Columns[C_M1].HeaderText = FmtYm(ym1);
                dgv.Columns[C_M0].HeaderText = FmtYm(ym0);

                // Grand-total accumulators per measure and month: v taxable, a tax-exempt, s their
                // sum, c card, b bank, k their sum.
                decimal gv0 = 0, gv1 = 0, gv2 = 0, ga0 = 0, ga1 = 0, ga2 = 0, gs0 = 0, gs1 = 0, gs2 = 0;
                decimal gc0 = 0, gc1 = 0, gc2 = 0, gb0 = 0, gb1 = 0, gb2 = 0, gk0 = 0, gk1 = 0, gk2 = 0;
                int cnt = 0;

                var q = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd, Ym0 = ym0, Ym1 = ym1, Ym2 = ym2,
                    Buse = buse.Length > 0 ? buse : null, CustCd = cust.Length > 0 ? cust : null
                };
                IReadOnlyList<SylaFen.Core.Models.TaxExemptPurchaseSummaryRow> data;
                // On the API path the async call is waited on synchronously, so the form stays on
                // this call until the rows arrive.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    data = new PurchaseService(new PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetTaxExemptSummary(q);
                else
                    data = QuatafenApiClient.Instance.GetTaxExemptSummaryAsync(q).GetAwaiter().GetResult();

                foreach (SylaFen.Core.Models.TaxExemptPurchaseSummaryRow r in data)
                {
                    // The _one, _two and _three fields map to suffixes 0, 1 and 2, and D turns
                    // null into 0.
                    decimal v0 = D(r.vat_one), a0 = D(r.amt_one), c0 = D(r.card_one), b0 = D(r.bank_one);
                    decimal v1 = D(r.vat_two), a1 = D(r.amt_two), c1 = D(r.card_two), b1 = D(r.bank_two);
                    decimal v2 = D(r.vat_three), a2 = D(r.amt_three), c2 = D(r.card_three), b2 = D(r.bank_three);

                    decimal vH = v0 + v1 + v2, aH = a0 + a1 + a2;
                    decimal cH = c0 + c1 + c2, bH = b0 + b1 + b2;
                    // s adds taxable and tax-exempt, and k adds card and bank. The H variants add
                    // the three months, so v0=1000 and a0=500 give s0=1500.
                    decimal s0 = v0 + a0, s1 = v1 + a1, s2 = v2 + a2, sH = vH + aH;
                    decimal k0 = c0 + b0, k1 = c1 + b1, k2 = c2 + b2, kH = cH + bH;

                    // A vendor is skipped only when every three-month total is zero. Because
                    // totals are tested rather than months, amounts of 100 and -100 in different
                    // months also drop the vendor. A skipped vendor is neither counted nor added
                    // to the grand totals.
                    if (vH == 0 && aH == 0 && sH == 0 && cH == 0 && bH == 0 && kH == 0) continue;

                    string cd = (r.custcd_110 ?? "").Trim();
                    string nm = (r.sangho_030 ?? "").Trim();
                    // AddCustBlock names its parameters v2, v1, v0 in that order. The caller's v0
                    // (the _one value) therefore lands in column C_M2, v1 in C_M1 and v2 in C_M0,
                    // and the same holds for every measure.
                    AddCustBlock(cd, nm,
                        v0, v1, v2, vH, a0, a1, a2, aH, s0, s1, s2, sH,
                        c0, c1, c2, cH, b0, b1, b2, bH, k0, k1, k2, kH);
                    cnt++;

                    gv0 += v0; gv1 += v1; gv2 += v2; ga0 += a0; ga1 += a1; ga2 += a2; gs0 += s0; gs1 += s1; gs2 += s2;
                    gc0 += c0; gc1 += c1; gc2 += c2; gb0 += b0; gb1 += b1; gb2 += b2; gk0 += k0; gk1 += k1; gk2 += k2;
                }

                decimal gvH = gv0 + gv1 + gv2, gaH = ga0 + ga1 + ga2, gsH = gs0 + gs1 + gs2;
                decimal gcH = gc0 + gc1 + gc2, gbH = gb0 + gb1 + gb2, gkH = gk0 + gk1 + gk2;
                // The grand totals use the same positional mapping as the vendor blocks.
                AddTotalBlock(
                    gv0, gv1, gv2, gvH, ga0, ga1, ga2, gaH, gs0, gs1, gs2, gsH,
                    gc0, gc1, gc2, gcH, gb0, gb1, gb2, gbH, gk0, gk1, gk2, gkH);

                // cnt counts vendors shown, not grid rows; each vendor adds six rows.
                lblStatus.Text = $"  조회 완료 — 매입처 {cnt:#,##0}건  /  매입월 {FmtYm(ym0)} (전2개월 비교)";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY017.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void AddCustBlock(string cd, string nm,
            decimal v2, decimal v1, decimal v0, decimal vH,
            decimal a2, decimal a1, decimal a0, decimal aH,
            decimal s2, decimal s1, decimal s0, decimal sH,
            decimal c2, decimal c1, decimal c0, decimal cH,
            decimal b2, decimal b1, decimal b0, decimal bH,
            decimal k2, decimal k1, decimal k0, decimal kH)
        {
            // Code and name appear only on the first of the six rows, and Z leaves zero cells
            // blank.
            dgv.Rows.Add(cd, nm, "과세", Z(v2), Z(v1), Z(v0), Z(vH));
            dgv.Rows.Add("", "", "면세", Z(a2), Z(a1), Z(a0), Z(aH));
            // The purchase-sum and payment-sum row indexes are kept so those two rows can be
            // shaded grey and bold.
            int iSa = dgv.Rows.Add("", "", "매입합", Z(s2), Z(s1), Z(s0), Z(sH));
            dgv.Rows.Add("", "", "카드", Z(c2), Z(c1), Z(c0), Z(cH));
            dgv.Rows.Add("", "", "은행", Z(b2), Z(b1), Z(b0), Z(bH));
            int iSu = dgv.Rows.Add("", "", "지급합", Z(k2), Z(k1), Z(k0), Z(kH));
            ShadeRow(iSa);
            ShadeRow(iSu);
        }

        private void ShadeRow(int i)
        {
            DataGridViewRow r = dgv.Rows[i];
            r.DefaultCellStyle.BackColor = Color.FromArgb(224, 224, 224);
            r.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
        }

        private void AddTotalBlock(
            decimal v2, decimal v1, decimal v0, decimal vH,
            decimal a2, decimal a1, decimal a0, decimal aH,
            decimal s2, decimal s1, decimal s0, decimal sH,
            decimal c2, decimal c1, decimal c0, decimal cH,
            decimal b2, decimal b1, decimal b0, decimal bH,
            decimal k2, decimal k1, decimal k0, decimal kH)
        {
            Color tone = Color.FromArgb(232, 240, 252);
            int[] tr = new int[6];
            // Totals are formatted with F0, so zero prints as "0" instead of blank. The six row
            // indexes are collected so the whole block can be tinted, with name and type cells in
            // dark blue.
            tr[0] = dgv.Rows.Add("", "합계", "과세", F0(v2), F0(v1), F0(v0), F0(vH));
            tr[1] = dgv.Rows.Add("", "", "면세", F0(a2), F0(a1), F0(a0), F0(aH));
            tr[2] = dgv.Rows.Add("", "", "매입합", F0(s2), F0(s1), F0(s0), F0(sH));
            tr[3] = dgv.Rows.Add("", "", "카드", F0(c2), F0(c1), F0(c0), F0(cH));
            tr[4] = dgv.Rows.Add("", "", "은행", F0(b2), F0(b1), F0(b0), F0(bH));
            tr[5] = dgv.Rows.Add("", "", "지급합", F0(k2), F0(k1), F0(k0), F0(kH));
            foreach (int i in tr)
            {
                DataGridViewRow r = dgv.Rows[i];
                r.DefaultCellStyle.BackColor = tone;
                r.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
                r.Cells[C_NM].Style.ForeColor = Color.FromArgb(20, 40, 120);
                r.Cells[C_GB].Style.ForeColor = Color.FromArgb(20, 40, 120);
            }
        }

        /// <summary>
        /// Missing amounts count as 0 in every sum.
        /// </summary>
        private static decimal D(decimal? v) => v ?? 0m;

        /// <summary>
        /// Examples: 1234.5 gives "1,234.5", 1234 gives "1,234" and 0 gives "".
        /// </summary>
        private static string Z(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        private static string F0(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Uses the same month padding as ProSearch, so the caption month matches the month
        /// searched.
        /// </summary>
        private string YmText() => (txtYY.Text ?? "").Trim() + "-" + (txtMM.Text ?? "").Trim().PadLeft(2, '0');

        private static string FmtYm(string ym)
        {
            string s = (ym ?? "").Trim();
            // "202402" becomes "2024-02", and strings shorter than six characters are returned
            // unchanged.
            return s.Length >= 6 ? s.Substring(0, 4) + "-" + s.Substring(4, 2) : s;
        }

        private static string PrevYm(string yy, string mm, int n)
        {
            // Unparsable parts fall back to today. The month is clamped to 1..12 before n months
            // are subtracted, and DateTime handles the year change, so 2024, 01, n=2 gives 202311.
            int y = int.TryParse(yy, out int iy) ? iy : DateTime.Today.Year;
            int m = int.TryParse(mm, out int im) ? im : DateTime.Today.Month;
            var d = new DateTime(y, Math.Min(Math.Max(m, 1), 12), 1).AddMonths(-n);
            return d.ToString("yyyyMM");
        }

        private class CodeItem
        {
            public readonly string Code; public readonly string Name;
            public CodeItem(string c, string n)
            {
                this.Code = (c ?? "").Trim();
                this.Name = (n ?? "").Trim();
            }
            /// <summary>
            /// The combo displays this text, so an item with an empty code reads "(전체)" and the
            /// others show only their name.
            /// </summary>
            public override string ToString() => this.Code != "" ? this.Name : "(전체)";
        }

        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and released here before the base class
            // disposes.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() { components = new System.ComponentModel.Container(); }
    }
}

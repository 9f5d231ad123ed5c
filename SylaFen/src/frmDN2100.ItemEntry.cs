/*
 * Runs the item entry line of a sales slip form. A product search fills the product fields.
 * ProDangaSearch then loads reference and customer prices into shared decimal fields, which
 * ShowDanga, ShowYul and the amount methods read. The _qtyRule character chooses how box, each and
 * total quantities turn into an amount. Enter in each field recalculates and moves focus on, and
 * F3 in most handlers moves focus back. AddRow copies the line into the grid, RecalcTotals sums
 * the grid, and ProMaxNo and ProMaxCust fill the slip number and customer combos from WJ260 for
 * the date Combine returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public partial class frmDN2100 : Form
    {
        /// <summary>
        /// A customer must be chosen first, and an empty search text only returns focus to the
        /// field. A null result means nothing was picked, so the entry fields are left as they
        /// were.
        /// </summary>
        private void DoJepumSearch()
        {
            if (!RequireCust()) return;
            string t = txtJEPUM.Text.Trim();
            if (t.Length == 0) { txtJEPUM.Focus(); return; }
            try
            {
                var r = JepumSearchHelper.Search(t, CodeOf(cboCode), "매출처", "", "전체",
                    (cboDanGb.Text ?? "").Trim(), this, false);
                if (r == null) return;
                txtJpCd.Text = r.JpCd ?? "";
                txtJEPUM.Text = r.JpNm ?? "";
                txtUNIT.Text = r.Unit ?? "";
                txtJpDanwi.Text = r.Danwi ?? "";
                // An empty VAT type from the search result defaults to 과세.
                txtVatGb.Text = string.IsNullOrEmpty(r.VatGb) ? "과세" : r.VatGb.Trim();
                decimal cc = r.BoxCnt;
                // A box count of zero or less shows as 1. For example, BoxCnt 12 gives "12" and 0
                // gives "1".
                txtCnt.Text = cc <= 0 ? "1" : cc.ToString("0");
                cboGUBUN.Text = "매출";
                ProDangaSearch();
                // ProDangaSearch must run before ShowDanga because ShowDanga reads the price
                // fields it sets. Passing true shows only the reference price and blanks the sale
                // price and rate boxes until a quantity is entered.
                ShowDanga(true);
                // Customers whose unit code starts with B start at the box quantity if that box is
                // visible. All others start at the each quantity.
                if (_custDanwi.StartsWith("B", StringComparison.OrdinalIgnoreCase) && txtBoxQty.Visible)
                {
                    txtBoxQty.Focus(); txtBoxQty.SelectAll();
                }
                else
                {
                    txtEaQty.Focus(); txtEaQty.SelectAll();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.DoJepumSearch", ex); }
        }

        /// <summary>단가 조회 — 거래처 매출단가(EA/BOX) 우선 → 없으면 등급별 기준단가</summary>
        private void ProDangaSearch()
        {
            // The price lookup takes its inputs from the current entry controls, so it must run
            // after txtJpCd and the combos are set.
            string jpcd = txtJpCd.Text.Trim();
            string cust = CodeOf(cboCode);
            string gb = (cboDanGb.Text ?? "").Trim().ToUpper();
            string dw = (cboDANWI.Text ?? "").Trim().ToUpper();

            // All eight price fields are zeroed first. An empty product code, a missing row or a
            // failed query therefore leaves zeros, not the previous product's prices.
            _aEaGa = _ibEaGa = _ibBoxGa = _slGa = _slBoxGa = _slEaGa = _eaGa020 = _boxGa020 = 0;
            if (jpcd.Length == 0) return;

            try
            {
                using (SqlConnection c = DbHelper.GetMainConnection())
                {
                    // When no row matches, QueryFirstOrDefault on a value tuple returns a tuple of
                    // nulls, which the ?? 0 below turns into zero prices.
                    var ib = c.QueryFirstOrDefault<(decimal? eaga, decimal? boxga)>(
                        "SELECT eagaa_020, boxgaa_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd });
                    _ibEaGa = ib.eaga ?? 0;
                    _ibBoxGa = ib.boxga ?? 0;
                    // _aEaGa is the reference price shown in txtIBGa, taken from the each or box
                    // column according to the unit combo. ShowYul uses _ibEaGa or _ibBoxGa
                    // directly instead.
                    _aEaGa = dw == "EA" ? _ibEaGa : _ibBoxGa;

                    // A customer-specific price from WJ060 is looked up by business code, customer
                    // and product.
                    var sl = c.QueryFirstOrDefault<(decimal? eaga, decimal? boxga)>(
                        "SELECT eaga_060, boxga_060 FROM WJ060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                        new { SAUP = AppGlobals.SaupCd, C = cust, J = jpcd });
                    decimal slEa = sl.eaga ?? 0;
                    decimal slBx = sl.boxga ?? 0;

                    // Only a single letter A to H is accepted as the grade, and anything else
                    // falls back to 'A'. For example, "C" selects the columns eagac_020 and
                    // boxgac_020. "AB" passes the Contains test but fails the length check, so it
                    // becomes 'A'. This keeps the interpolated column name limited to those eight
                    // letters.
                    char lv = "ABCDEFGH".Contains(gb) && gb.Length == 1 ? gb[0] : 'A';
                    string slv = char.ToLower(lv).ToString();
                    dynamic row = c.QueryFirstOrDefault($"SELECT eaga{slv}_020 AS E, boxga{slv}_020 AS B FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd });
                    if (row != null)
                    {
                        // A Dapper row from a non-generic query can be read as a dictionary keyed
                        // by the column aliases E and B.
                        var d = (IDictionary<string, object>)row;
                        _eaGa020 = ToDec(d["E"]);
                        _boxGa020 = ToDec(d["B"]);
                    }

                    // Each column falls back to its grade price on its own. For example, a
                    // customer each price of 1200 and a box price of 0, with a grade box price of
                    // 14000, give _slEaGa 1200 and _slBoxGa 14000.
                    _slEaGa = slEa != 0 ? slEa : _eaGa020;
                    _slBoxGa = slBx != 0 ? slBx : _boxGa020;
                    _slGa = dw == "EA" ? _slEaGa : _slBoxGa;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.ProDangaSearch", ex); }
        }

        /// <summary>수량 기준 단가·율 표시(EA 단가는 실수량에 따라 0/표시)</summary>
        private void ShowDanga(bool clear = false)
        {
            // For a 샘플 line every shown sale price is 0, but the reference price still appears.
            bool isSample = (cboGUBUN.Text ?? "").Trim() == "샘플";
            txtIBGa.Text = FmtN(_aEaGa);   // 기준(입고) 단가는 항상 표시

            if (clear)
            {
                txtBoxGa.Text = ""; txtEaGa.Text = ""; txtYul.Text = "";
                return;
            }

            bool hasBox = ParseN(txtBoxQty.Text) != 0;
            bool hasEa = ParseN(txtEaQty.Text) != 0;
            char rule = _qtyRule;

            // Under rule 3 the each price depends on the total quantity, not the each quantity,
            // because the amount is the total quantity times the each price.
            if (rule == '3')
            {
                bool hasTot = ParseN(txtTotQty.Text) != 0;
                txtBoxGa.Text = !hasBox ? "" : (isSample ? "0" : FmtN(_slBoxGa));
                txtEaGa.Text = !hasTot ? "" : (isSample ? "0" : FmtN(_slEaGa));
                RefreshYul();
                return;
            }
            if (rule == '2')
            {
                // Under rule 2 a non-zero price the user has typed is kept, and the looked-up
                // price only fills an empty or zero box.
                if (!hasBox)
                    txtBoxGa.Text = "";
                else if (isSample)
                    txtBoxGa.Text = "0";
                else if (ParseN(txtBoxGa.Text) == 0)
                    txtBoxGa.Text = FmtN(_slBoxGa);
                if (!hasEa)
                    txtEaGa.Text = "";
                else if (isSample)
                    txtEaGa.Text = "0";
                else if (ParseN(txtEaGa.Text) == 0)
                    txtEaGa.Text = FmtN(_slEaGa);
                RefreshYul();
                return;
            }
            // Under every other rule both price boxes are overwritten with the looked-up prices
            // whenever their quantity is non-zero.
            txtBoxGa.Text = !hasBox ? "" : (isSample ? "0" : FmtN(_slBoxGa));
            txtEaGa.Text = !hasEa ? "" : (isSample ? "0" : FmtN(_slEaGa));
            RefreshYul();
        }

        /// <summary>
        /// Computes the margin rate as (sale price − reference price) / sale price × 100. For
        /// example, a price of 1000 with a reference of 800 gives 20, and a price below the
        /// reference gives a negative rate. A zero price blanks the rate so there is no division by
        /// zero.
        /// </summary>
        private void ShowYul(bool box)
        {
            decimal ga = box ? ParseN(txtBoxGa.Text) : ParseN(txtEaGa.Text);
            decimal iga = box ? _ibBoxGa : _ibEaGa;
            if (ga == 0) { txtYul.Text = ""; return; }
            txtYul.Text = ((ga - iga) / ga * 100).ToString("0.##");
        }

        /// <summary>표시된 단가로 율 재계산</summary>
        private void RefreshYul()
        {
            bool hasBox = ParseN(txtBoxQty.Text) != 0;
            bool hasEa = ParseN(txtEaQty.Text) != 0;
            // The each price takes precedence over the box price. Under rule 3, "has each
            // quantity" means a non-zero total quantity. The box price is used only when its box
            // is visible.
            bool entryQty = _qtyRule == '3' ? ParseN(txtTotQty.Text) != 0 : hasEa;
            if (entryQty && ParseN(txtEaGa.Text) != 0) { ShowYul(false); return; }
            if (hasBox && txtBoxGa.Visible && ParseN(txtBoxGa.Text) != 0) { ShowYul(true); return; }
            txtYul.Text = "";
        }

        /// <summary>
        /// Any value other than 면세 or 별도, including null or empty, becomes 과세.
        /// </summary>
        private void SetVatCombo(string v)
        {
            if (cboVatGb == null) return;
            v = (v ?? "").Trim();
            if (v != "면세" && v != "별도") v = "과세";
            cboVatGb.Text = v;
        }

        /// <summary>
        /// The customer VAT rule feeds every split, so both the entry line and all grid rows are
        /// recalculated.
        /// </summary>
        private void CboVatGb_Changed(object sender, EventArgs e)
        {
            _custVat = (cboVatGb.Text ?? "").Trim();
            RecalcQtyFromBoxEa();
            RecalcGridRows();
        }

        /// <summary>
        /// Recomputes each grid row from its stored quantities and prices with the same formula as
        /// RecalcFromEntry, then re-splits the row by its own type and VAT columns.
        /// </summary>
        private void RecalcGridRows()
        {
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                decimal cnt = ParseN(r.Cells[G_CNT].Value?.ToString());
                decimal bq = ParseN(r.Cells[G_BOX].Value?.ToString());
                decimal eq = ParseN(r.Cells[G_EA].Value?.ToString());
                decimal tq = ParseN(r.Cells[G_TOT].Value?.ToString());
                decimal ea = ParseN(r.Cells[G_DANGA].Value?.ToString());
                // The box price cell is read only when the row has that many cells; otherwise the
                // box price is 0.
                decimal bx = r.Cells.Count > G_BOXGA ? ParseN(r.Cells[G_BOXGA].Value?.ToString()) : 0;
                decimal hap = _qtyRule == '3' ? tq * ea : QtyRule.CalcHap(_qtyRule, bq, eq, cnt, bx, ea);
                SplitQuoteAmount(r.Cells[G_GUBUN].Value?.ToString(), r.Cells[G_VATGB].Value?.ToString(),
                    hap, out decimal a, out decimal vt, out decimal h);
                r.Cells[G_AMT].Value = WonInput.Fmt(a);
                r.Cells[G_VAT].Value = WonInput.Fmt(vt);
                r.Cells[G_HAP].Value = WonInput.Fmt(h);
            }
            RecalcTotals();
        }

        /// <summary>거래처 부가세 구분에 맞춰 합계를 공급가·부가세·합계로 나눔</summary>
        private void SplitQuoteAmount(string gub, string prodVat, decimal baseAmt,
            out decimal amt, out decimal vat, out decimal hap)
        {
            string g = (gub ?? "").Trim();
            // 샘플 and 미송 lines always carry zero amounts whatever their prices. All other lines are
            // split by CustVatRule using the customer and product VAT types.
            if (g == "샘플" || g == "미송") { amt = vat = hap = 0; return; }
            CustVatRule.Split(_custVat, prodVat, baseAmt, out amt, out vat, out hap);
        }

        /// <summary>
        /// Builds the base amount from the entry boxes and writes the split into txtAMT, txtVAT and
        /// txtHAP. For example, under rule 3 a total of 25 at an each price of 500 passes 12500.
        /// </summary>
        private void RecalcFromEntry()
        {
            decimal cnt = ParseN(txtCnt.Text);
            decimal bq = ParseN(txtBoxQty.Text);
            decimal eq = ParseN(txtEaQty.Text);
            decimal bx = ParseN(txtBoxGa.Text);
            decimal ea = ParseN(txtEaGa.Text);
            if (_qtyRule == '3')
            {
                decimal tq = ParseN(txtTotQty.Text);
                RecalcAmt(tq * ea);
                return;
            }
            RecalcAmt(QtyRule.CalcHap(_qtyRule, bq, eq, cnt, bx, ea));
        }

        private void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtJEPUM.Focus();
                txtJEPUM.SelectAll();
                return;
            }
            // Enter on the box quantity recalculates without the empty-quantity check that
            // txtEaQty_KeyDown applies.
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            RecalcQtyFromBoxEa();
            FocusQtyNext(txtBoxQty);
        }

        private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtBoxQty.Focus();
                txtBoxQty.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            // If QtyValidator blocks the entry, nothing is recalculated and focus stays put.
            if (QtyValidator.BlockIfEmpty(this, _qtyRule, txtBoxQty, txtEaQty, txtTotQty)) return;
            RecalcQtyFromBoxEa();
            FocusQtyNext(txtEaQty);
        }

        private void txtTotQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtEaQty.Focus();
                txtEaQty.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;

            // Splits the total into whole boxes and loose items, treating a count per box of zero
            // or less as 1. For example, a total of 25 with 12 per box gives 2 boxes and 1 each.
            // Truncate rounds toward zero, so −25 gives −2 and −1.
            decimal cnt = ParseN(txtCnt.Text);
            if (cnt <= 0) cnt = 1;
            decimal tot = ParseN(txtTotQty.Text);
            if (tot == 0)
            {
                MessageBox.Show("수량이 없습니다.", Text);
                txtTotQty.Focus();
                return;
            }
            decimal bx, ea;
            // For products where IsSijangSaip is true, the box and each quantities are kept as
            // typed instead of being derived from the total.
            bool sijang = IsSijangSaip(txtJpCd.Text.Trim());
            if (sijang)
            {
                bx = ParseN(txtBoxQty.Text);
                ea = ParseN(txtEaQty.Text);
            }
            else
            {
                bx = Math.Truncate(tot / cnt);
                ea = tot - bx * cnt;
            }
            txtBoxQty.Text = FmtN(bx);
            txtEaQty.Text = FmtN(ea);
            txtTotQty.Text = FmtN(tot);
            // Prices are reloaded and shown before the amount because RecalcFromEntry reads the
            // price text boxes.
            ProDangaSearch();
            ShowDanga(false);
            RecalcFromEntry();
            FocusQtyNext(txtTotQty);
        }

        private void RecalcQtyFromBoxEa()
        {
            decimal cnt = ParseN(txtCnt.Text);
            if (cnt <= 0) cnt = 1;
            decimal bq = ParseN(txtBoxQty.Text);
            decimal eq = ParseN(txtEaQty.Text);
            // The total is count × boxes + each. For example, 12 per box with 2 boxes and 3 each
            // gives 27.
            decimal tq = cnt * bq + eq;

            ProDangaSearch();
            ShowDanga(false);

            string gb = cboGUBUN.Text ?? "";
            // 반품 and 폐기 lines force all three quantities negative, and every other type forces
            // them positive.
            if (gb == "반품" || gb == "폐기")
            {
                bq = -Math.Abs(bq);
                eq = -Math.Abs(eq);
                tq = -Math.Abs(tq);
            }
            else
            {
                bq = Math.Abs(bq);
                eq = Math.Abs(eq);
                tq = Math.Abs(tq);
            }
            txtBoxQty.Text = FmtN(bq);
            txtEaQty.Text = FmtN(eq);
            txtTotQty.Text = FmtN(tq);

            // Only rule 2 recalculates the amount here. Under other rules the amount waits for
            // Enter in a price field.
            if (_qtyRule == '2')
                RecalcFromEntry();
        }

        private void txtBoxGa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                FocusQtyNext(txtBoxGa, true);
                return;
            }
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            // The rate shows the box margin only when there is a box quantity. The amount is
            // recalculated either way.
            if (ParseN(txtBoxQty.Text) != 0) ShowYul(true);
            RecalcFromEntry();
            FocusQtyNext(txtBoxGa);
        }

        private void txtEaGa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                FocusQtyNext(txtEaGa, true);
                return;
            }
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;

            decimal iga = _ibEaGa;
            decimal tot = ParseN(txtTotQty.Text);
            decimal ea = ParseN(txtEaGa.Text);
            if (_qtyRule == '3' || ParseN(txtEaQty.Text) != 0) ShowYul(false);
            // The warning about a sale price below the reference price does not stop the entry;
            // the amount is still recalculated.
            if (iga > ea && tot != 0)
                MessageBox.Show("매출단가가 출고단가보다 작습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            RecalcFromEntry();

            // Focus skips the amount and VAT boxes and goes straight to the total, where Enter
            // adds the row.
            txtHAP.Focus();
            txtHAP.SelectAll();
        }

        private void txtAMT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // A manual edit of the amount or VAT only re-adds the two values into the total and
            // does not re-split them.
            decimal a = WonInput.Parse(txtAMT.Text);
            decimal v = WonInput.Parse(txtVAT.Text);
            txtHAP.Text = WonInput.Fmt(a + v);
            txtVAT.Focus();
            txtVAT.SelectAll();
        }

        private void txtVAT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            decimal a = WonInput.Parse(txtAMT.Text);
            decimal v = WonInput.Parse(txtVAT.Text);
            txtHAP.Text = WonInput.Fmt(a + v);
            txtHAP.Focus();
            txtHAP.SelectAll();
        }

        /// <summary>공급가·부가세로 나눈 뒤 합계</summary>
        private void RecalcAmt(decimal baseAmt)
        {
            // The line's VAT type comes from txtVatGb, which the product search set.
            SplitQuoteAmount(cboGUBUN.Text, txtVatGb.Text.Trim(), baseAmt,
                out decimal amt, out decimal vat, out decimal hap);
            txtAMT.Text = WonInput.Fmt(amt);
            txtVAT.Text = WonInput.Fmt(vat);
            txtHAP.Text = WonInput.Fmt(hap);
        }

        private void txtHAP_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtEaGa.Focus();
                txtEaGa.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter on the total, or on the memo, appends the line to the grid.
            AddRow();
        }

        private void txtMEMO_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtHAP.Focus();
                txtHAP.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            AddRow();
        }

        private void btnAdd_Click(object sender, EventArgs e) => AddRow();

        private void AddRow()
        {
            string code = txtJpCd.Text.Trim();
            if (code.Length == 0)
            {
                MessageBox.Show("상품을 먼저 입력하세요.", Text);
                txtJEPUM.Focus(); return;
            }
            // Which quantity must be non-zero depends on the rule, and on failure focus goes to
            // the box or each field that the rule uses.
            if (!QtyRule.HasQty(_qtyRule, ParseN(txtBoxQty.Text), ParseN(txtEaQty.Text), ParseN(txtTotQty.Text)))
            {
                MessageBox.Show(QtyRule.QtyRequiredMsg(_qtyRule), Text);
                TextBox f = QtyRule.UseBoxQty(_qtyRule) ? txtBoxQty : txtEaQty;
                f.Focus();
                f.SelectAll();
                return;
            }
            // The grid VAT column holds only 면세 or 과세, so 별도 and anything else are stored as 과세.
            string vatGb = txtVatGb.Text.Trim() == "면세" ? "면세" : "과세";
            // The value order must match the grid column order, and the box price goes last, which
            // RecalcGridRows reads through G_BOXGA.
            int i = dgv.Rows.Add(code, "", txtJEPUM.Text.Trim(), txtUNIT.Text.Trim(), txtJpDanwi.Text.Trim(),
                SS(cboGUBUN.Text), SS(cboDANWI.Text),
                FmtN(ParseN(txtCnt.Text)), FmtN(ParseN(txtBoxQty.Text)), FmtN(ParseN(txtEaQty.Text)),
                FmtN(ParseN(txtTotQty.Text)), FmtN(ParseN(txtEaGa.Text)),
                WonInput.Fmt(WonInput.Parse(txtAMT.Text)), WonInput.Fmt(WonInput.Parse(txtVAT.Text)),
                WonInput.Fmt(WonInput.Parse(txtHAP.Text)),
                vatGb, txtMEMO.Text.Trim(), FmtN(ParseN(txtBoxGa.Text)));
            // The row's Tag holds the product code.
            dgv.Rows[i].Tag = code;
            RecalcTotals();
            ClearEntry();
            txtJEPUM.Focus();
            lblStatus.Text = "  추가 — " + code + "  (행 " + dgv.Rows.Count + ")";
        }

        private void dgv_KeyDown(object sender, KeyEventArgs e)
        {
            // The placeholder new row cannot be deleted, and totals are re-summed after each
            // removal.
            if (e.KeyCode == Keys.Delete && dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow)
            {
                dgv.Rows.Remove(dgv.CurrentRow);
                RecalcTotals();
            }
        }

        private void ClearEntry()
        {
            txtJpCd.Text = ""; txtJEPUM.Text = ""; txtUNIT.Text = ""; txtJpDanwi.Text = "";
            txtCnt.Text = ""; txtBoxQty.Text = ""; txtEaQty.Text = "";
            txtTotQty.Text = ""; txtIBGa.Text = ""; txtBoxGa.Text = ""; txtEaGa.Text = "";
            txtAMT.Text = ""; txtVAT.Text = ""; txtHAP.Text = "";
            txtVatGb.Text = "";
            txtYul.Text = ""; txtMEMO.Text = "";
            // Both combos are reset to their first item as well as the text boxes being cleared.
            cboDANWI.SelectedIndex = 0;
            cboGUBUN.SelectedIndex = 0;
        }

        /// <summary>
        /// Sums the formatted amount, VAT and total cells of every real row into the slip totals.
        /// </summary>
        private void RecalcTotals()
        {
            decimal amt = 0, vat = 0, hap = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                amt += WonInput.Parse(r.Cells[G_AMT].Value);
                vat += WonInput.Parse(r.Cells[G_VAT].Value);
                hap += WonInput.Parse(r.Cells[G_HAP].Value);
            }
            txtIbAmt.Text = WonInput.Fmt(amt);
            txtIbVat.Text = WonInput.Fmt(vat);
            txtIbHap.Text = WonInput.Fmt(hap);
        }

        private void ProMaxNo(int keep = 0)
        {
            string ymd = Combine();
            string sh = SS(cboCust.Text);
            try
            {
                using (SqlConnection c = DbHelper.GetMainConnection())
                {
                    // The list is cleared before the query, so a failure leaves the list empty.
                    cboJUNNO.Items.Clear();
                    foreach (int j in c.Query<int>(
                        "SELECT DISTINCT junno_260 FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N"
                        + (Scope.HasSacd ? " AND sacd_260=@SA" : "") + " GROUP BY junno_260 ORDER BY junno_260",
                        new { SP = AppGlobals.SaupCd, Y = ymd, N = sh, SA = Scope.Sacd }))
                        cboJUNNO.Items.Add(j.ToString());
                    // A keep value greater than 0 selects that existing slip number.
                    if (keep > 0) { cboJUNNO.Text = keep.ToString(); return; }
                    // Otherwise the next number is MAX + 1, and a date and name with no slips
                    // gives 1.
                    int mx = c.ExecuteScalar<int?>(
                        "SELECT MAX(junno_260) FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N",
                        new { SP = AppGlobals.SaupCd, Y = ymd, N = sh }) ?? 0;
                    cboJUNNO.Text = (mx + 1).ToString();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.ProMaxNo", ex); }
        }

        private void ProMaxCust()
        {
            string ymd = Combine();
            try
            {
                using (SqlConnection c = DbHelper.GetMainConnection())
                {
                    // Both lists are filled in the same loop, so index i of cboCust names the
                    // customer whose code is at index i of cboCode, in name order.
                    cboCust.Items.Clear();
                    cboCode.Items.Clear();
                    foreach (var r in c.Query<(string cd, string nm)>(
                        "SELECT DISTINCT custcd_260, sangho_260 FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y"
                        + (Scope.HasSacd ? " AND sacd_260=@SA" : "") + " ORDER BY sangho_260",
                        new { SP = AppGlobals.SaupCd, Y = ymd, SA = Scope.Sacd }))
                    {
                        cboCust.Items.Add(SS(r.nm));
                        cboCode.Items.Add(SS(r.cd));
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.ProMaxCust", ex); }
        }
    }
}

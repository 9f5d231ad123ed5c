/*
 * Runs the item-entry row of a quote form. When a product and quantities are entered, it looks up
 * cost and sale prices from WJ020 and CAR060, fills the price boxes, shows the yield, splits the
 * amount into supply, VAT and total, and appends the row to dgv. The price fields cached by
 * ProDangaSearch are read later by ShowDanga, ShowYul and the EA-price warning, so a lookup must
 * run before those. Most key handlers move focus forward on Enter and back on F3. ProMaxCust and
 * ProMaxNo refill the customer and slip-number combos from CAR260 for the chosen date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public partial class frmCAR2100Q : Form
    {
        // 견적내역: 상품거래처에 입력한 매출단가(CAR060 → WJ020 등급단가)
        void ProDangaSearch()
        {
            string jp = txtJpCd.Text.Trim();
            string gc = CodeOf(cboCode);
            string g  = (cboDanGb.Text ?? "").Trim().ToUpper();
            string tag = (cboDANWI.Text ?? "").Trim().ToUpper();
            // Every cached price is zeroed first, so an empty product code or a failed query
            // leaves zeros in place of the previous product's prices; an exception part-way leaves
            // the fields set before it.
            _aEaGa = _ibEaGa = _ibBoxGa = _slGa = _slBoxGa = _slEaGa = _eaGa020 = _boxGa020 = 0;
            if (jp.Length == 0) return;
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // With no WJ020 row, the default tuple has both members null, which the next
                    // line turns into 0.
                    var w = cn.QueryFirstOrDefault<(decimal? eagaa, decimal? boxgaa)>(
                        "SELECT eagaa_020, boxgaa_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jp });
                    decimal ibEa = w.eagaa ?? 0, ibBox = w.boxgaa ?? 0;
                    _ibEaGa = ibEa; _ibBoxGa = ibBox;
                    // The first column shows the A-grade EA price when the unit combo reads "EA"
                    // and the A-grade box price for any other unit.
                    _aEaGa = tag == "EA" ? ibEa : ibBox;   // 출고단가 = WJ020 출고단가(A등급)

                    var pr = cn.QueryFirstOrDefault<(decimal? eaga, decimal? boxga)>(
                        "SELECT eaga_060, boxga_060 FROM CAR060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                        new { SAUP = CarSaup, C = gc, J = jp });
                    decimal pe = pr.eaga ?? 0, pb = pr.boxga ?? 0;
                    // Only a single letter A–H becomes the column suffix; empty text (which
                    // Contains would accept) or longer text falls back to "a". For example, grade
                    // "C" reads eagac_020/boxgac_020 and "CD" reads eagaa_020.
                    string sfx = ("ABCDEFGH".Contains(g) && g.Length == 1) ? g.ToLower() : "a";
                    var gr = cn.QueryFirstOrDefault(
                        $"SELECT eaga{sfx}_020 AS E, boxga{sfx}_020 AS B FROM WJ020 WHERE jpcd_020=@J", new { J = jp });
                    if (gr != null)
                    {
                        // The untyped Dapper row is read through its dictionary view by the
                        // aliases E and B; when no row exists the grade prices stay 0.
                        var o = (IDictionary<string, object>)gr;
                        _eaGa020 = ToDec(o["E"]);
                        _boxGa020 = ToDec(o["B"]);
                    }
                    // A nonzero price in the customer's CAR060 row wins. For example, 1,200 there
                    // is used as-is, while 0 or no row falls back to the WJ020 grade price.
                    _slEaGa = pe != 0 ? pe : _eaGa020;   // 우선: 매출단가표 → 상품단가
                    _slBoxGa = pb != 0 ? pb : _boxGa020;
                    _slGa = tag == "EA" ? _slEaGa : _slBoxGa;   // DB 값 그대로(옛버전과 동일)
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ProDangaSearch", ex); }
        }

        // 입력폼 단가(매출) — 상품거래처 매출단가 우선, 없으면 WJ020 등급단가
        //  1열(txtIBGa) = 출고단가, 2·3열(BOXGA/EAGA) = 매출단가(샘플은 0). clear=true: 2·3열 비움
        void ShowDanga(bool clear = false)
        {
            // A "샘플" entry shows 0 in each sale-price box that is shown at all, but the first
            // column still gets the cost price.
            bool sample = (cboGUBUN.Text ?? "").Trim() == "샘플";
            txtIBGa.Text = FmtN(_aEaGa);
            // With clear set, the method returns before RefreshYul, so the yield box is emptied
            // here.
            if (clear) { txtBoxGa.Text = ""; txtEaGa.Text = ""; txtYul.Text = ""; return; }
            bool hasB = ParseN(txtBoxQty.Text) != 0, hasE = ParseN(txtEaQty.Text) != 0;
            // Under rule '3', the EA price depends on the total quantity rather than the EA
            // quantity, and existing prices are always overwritten.
            if (_qtyRule == '3')
            {
                bool hasT = ParseN(txtTotQty.Text) != 0;
                txtBoxGa.Text = !hasB ? "" : sample ? "0" : FmtN(_slBoxGa);
                txtEaGa.Text  = !hasT ? "" : sample ? "0" : FmtN(_slEaGa);
                RefreshYul();
                return;
            }
            // Rule '2' keeps a nonzero price the user already typed and only fills a blank or zero
            // box from the lookup.
            if (_qtyRule == '2')
            {
                if (!hasB) txtBoxGa.Text = "";
                else if (sample) txtBoxGa.Text = "0";
                else if (ParseN(txtBoxGa.Text) == 0) txtBoxGa.Text = FmtN(_slBoxGa);
                if (!hasE) txtEaGa.Text = "";
                else if (sample) txtEaGa.Text = "0";
                else if (ParseN(txtEaGa.Text) == 0) txtEaGa.Text = FmtN(_slEaGa);
                RefreshYul();
                return;
            }
            // For any other rule, each price box is overwritten when its quantity is nonzero and
            // blanked otherwise.
            txtBoxGa.Text = !hasB ? "" : sample ? "0" : FmtN(_slBoxGa);
            txtEaGa.Text  = !hasE ? "" : sample ? "0" : FmtN(_slEaGa);
            RefreshYul();
        }
        void ShowYul(bool box)   // 출고단가(1열) 대비 수율 — 공식 (단가−출고)/단가
        {
            // Yield is measured against the A-grade EA or box price, not against the first-column
            // value.
            decimal ga = box ? ParseN(txtBoxGa.Text) : ParseN(txtEaGa.Text);
            decimal ib = box ? _ibBoxGa : _ibEaGa;
            // A zero or blank price empties the box instead of dividing by zero.
            if (ga == 0) { txtYul.Text = ""; return; }
            // Example: price 1,000 against A-grade 800 gives (200 / 1,000) × 100 = "20"; a price
            // below the A grade gives a negative yield.
            txtYul.Text = ((ga - ib) / ga * 100).ToString("0.##");
        }

        // 입력행 수율 = 단가/수량 보이는 up-side(박스·EA·수량)에 조건 맞으면 자동 표시
        void RefreshYul()
        {
            bool hasB = ParseN(txtBoxQty.Text) != 0;
            // The EA-side quantity that counts is the total under rule '3' and the EA quantity
            // otherwise.
            bool hasMain = _qtyRule == '3' ? ParseN(txtTotQty.Text) != 0 : ParseN(txtEaQty.Text) != 0;
            // EA yield takes precedence; box yield is shown only when the box price box is visible
            // and nonzero.
            if (hasMain && ParseN(txtEaGa.Text) != 0) ShowYul(false);
            else if (hasB && txtBoxGa.Visible && ParseN(txtBoxGa.Text) != 0) ShowYul(true);
            else txtYul.Text = "";
        }

        // 부가세 구분 콤보 설정(면세/별도 외에는 과세)
        void SetVatCombo(string v)
        {
            if (cboVatGb == null) return;
            v = (v ?? "").Trim();
            // Blank, null or any other text becomes "과세", so the combo only ever receives one of
            // three values.
            if (v != "면세" && v != "별도") v = "과세";
            cboVatGb.Text = v;
        }

        // 부가세 구분 변경 → 입력행·그리드 재계산
        void CboVatGb_Changed(object sender, EventArgs e)
        {
            // The combo text is cached in _custVat for SplitQuoteAmount, so it must be stored
            // before either recalculation runs.
            _custVat = (cboVatGb.Text ?? "").Trim();
            // Recalculating the entry row also reruns the price lookup and redisplays prices.
            RecalcQtyFromBoxEa();
            RecalcGridRows();
        }

        // 원인(거래처·면세) 바뀌면 기 입력 행 부가세 재계산(행별 면세 구분 유지)
        void RecalcGridRows()
        {
            // Each row is recomputed from its stored quantities and prices; the row's own entry
            // type and VAT class are reused with the current customer VAT setting.
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                // Columns G_CNT, G_BOX, G_EA hold units per box, box quantity and EA quantity, in the order
                // AddRow writes them.
                decimal cnt = ParseN(Conversions.ToString(r.Cells[G_CNT].Value)), boxQty = ParseN(Conversions.ToString(r.Cells[G_BOX].Value)),
                        eaQty = ParseN(Conversions.ToString(r.Cells[G_EA].Value)), tot = ParseN(Conversions.ToString(r.Cells[G_TOT].Value)),
                        ga = ParseN(Conversions.ToString(r.Cells[G_DANGA].Value)),
                        boxga = r.Cells.Count > G_BOXGA ? ParseN(Conversions.ToString(r.Cells[G_BOXGA].Value)) : 0;
                // Rule '3' uses total × EA price; the other rules go through QtyRule.CalcHap, the
                // same call RecalcFromEntry makes for the entry row.
                decimal bv = _qtyRule == '3' ? tot * ga : QtyRule.CalcHap(_qtyRule, boxQty, eaQty, cnt, boxga, ga);
                SplitQuoteAmount(Conversions.ToString(r.Cells[G_GUBUN].Value), Conversions.ToString(r.Cells[G_VATGB].Value),
                                 bv, out decimal a, out decimal v, out decimal h);
                r.Cells[G_AMT].Value = WonInput.Fmt(a);
                r.Cells[G_VAT].Value = WonInput.Fmt(v);
                r.Cells[G_HAP].Value = WonInput.Fmt(h);
            }
            // The footer totals are re-summed once after all rows have been updated.
            RecalcTotals();
        }

        // 샘플·미송은 단가/부가세/합계를 0 고정
        void SplitQuoteAmount(string gub, string prodVat, decimal baseAmt, out decimal amt, out decimal vat, out decimal hap)
        {
            string g = (gub ?? "").Trim();
            // These two entry types zero all three amounts whatever the base amount; every other
            // type is split by CustVatRule using the customer and product VAT classes.
            if (g == "샘플" || g == "미송") { amt = 0; vat = 0; hap = 0; return; }
            CustVatRule.Split(_custVat, prodVat, baseAmt, out amt, out vat, out hap);
        }

        // 상품/단가 변경 시 본품·순 다시 계산(수량 입력 순서에 의존하지 않음)
        void RecalcFromEntry()
        {
            decimal cnt = ParseN(txtCnt.Text), boxQty = ParseN(txtBoxQty.Text), eaQty = ParseN(txtEaQty.Text),
                    boxga = ParseN(txtBoxGa.Text), ga = ParseN(txtEaGa.Text);
            // Under rule '3' the base is simply total × EA price, for example 25 × 1,000 = 25,000,
            // and the box price is ignored.
            if (_qtyRule == '3')
            {
                decimal total = ParseN(txtTotQty.Text);
                RecalcAmt(total * ga);
                return;
            }
            // Other rules pass box and EA quantities, units per box and both prices to
            // QtyRule.CalcHap, so the result does not depend on which quantity box was filled
            // last.
            RecalcAmt(QtyRule.CalcHap(_qtyRule, boxQty, eaQty, cnt, boxga, ga));
        }

        // ---------------- 수량칸 / 합계 ----------------
        void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 steps back to the product-name box; unlike the EA handler, Enter here runs no
            // empty-quantity check.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtJEPUM.Focus(); txtJEPUM.SelectAll(); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            RecalcQtyFromBoxEa();
            FocusQtyNext(txtBoxQty, false);          // 0·입력수량 → 다음: 박스 단가
        }
        void txtEaQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtBoxQty.Focus(); txtBoxQty.SelectAll(); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // When the quantities are missing, the handler stops here and focus does not advance.
            if (QtyValidator.BlockIfEmpty(this, _qtyRule, txtBoxQty, txtEaQty, txtTotQty)) return;   // 수량미입력 → 다음 단계 금지
            RecalcQtyFromBoxEa();
            FocusQtyNext(txtEaQty, false);           // 0·입력수량 → 다음: 박스 단가
        }
        void txtTotQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtEaQty.Focus(); txtEaQty.SelectAll(); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            decimal cnt = ParseN(txtCnt.Text);
            // A missing or non-positive units-per-box count is treated as 1, so the division below
            // never divides by zero.
            if (cnt <= 0) cnt = 1;
            decimal total = ParseN(txtTotQty.Text);
            if (total == 0) { MessageBox.Show("수량이 없습니다.", Text); txtTotQty.Focus(); return; }
            decimal box, ea;
            // For products where IsSijangSaip is true, the typed box and EA quantities are kept;
            // otherwise the total is split. For example, total 25 with 12 per box gives 2 boxes
            // and 1 EA.
            if (IsSijangSaip(txtJpCd.Text.Trim())) { box = ParseN(txtBoxQty.Text); ea = ParseN(txtEaQty.Text); }
            else { box = Math.Truncate(total / cnt); ea = total - box * cnt; }
            txtBoxQty.Text = FmtN(box);
            txtEaQty.Text = FmtN(ea);
            txtTotQty.Text = FmtN(total);
            // Prices are looked up and shown before the amount is computed, because
            // RecalcFromEntry reads the price boxes that ShowDanga fills.
            ProDangaSearch(); ShowDanga();
            RecalcFromEntry();
            FocusQtyNext(txtTotQty, false);
        }

        void RecalcQtyFromBoxEa()   // 경로(나) — 총수량 = 입수*박스 + EA, 박스·EA는 단위재검색 전 저장
        {
            decimal cnt = ParseN(txtCnt.Text); if (cnt <= 0) cnt = 1;
            decimal box = ParseN(txtBoxQty.Text), ea = ParseN(txtEaQty.Text);
            // Example: 12 per box, 2 boxes and 3 EA give a total of 27.
            decimal total = cnt * box + ea;
            ProDangaSearch(); ShowDanga();
            // 출고/반품/폐기 부호: 다시 맞춤(단위 재검색으로 바뀐 뒤)
            if (cboGUBUN.Text == "반품" || cboGUBUN.Text == "폐기") { box = -Math.Abs(box); ea = -Math.Abs(ea); total = -Math.Abs(total); }
            else { box = Math.Abs(box); ea = Math.Abs(ea); total = Math.Abs(total); }
            txtBoxQty.Text = FmtN(box); txtEaQty.Text = FmtN(ea); txtTotQty.Text = FmtN(total);
            // Only rule '2' recomputes the amount here; the other rules get it when a price box is
            // confirmed.
            if (_qtyRule == '2') RecalcFromEntry();
        }

        // ---------------- 박스단가 / EA단가 / 합계 ----------------
        void txtBoxGa_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 on the box price asks FocusQtyNext for the previous step instead of the next.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; FocusQtyNext(txtBoxGa, true); return; }   // 되감기: 이전 단계(단가)
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Box yield is shown only when a box quantity exists.
            if (ParseN(txtBoxQty.Text) != 0) ShowYul(true);
            RecalcFromEntry();
            FocusQtyNext(txtBoxGa, false);      // 0·입력수량 → 단가 중복 여부로 분기
        }
        void txtEaGa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; FocusQtyNext(txtEaGa, true); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            decimal aG = _ibEaGa;            // 1열 = WJ020.eagaa (A등급) — 매출단가 < 출고단가면 경고
            decimal total = ParseN(txtTotQty.Text);
            decimal ga = ParseN(txtEaGa.Text);
            if (_qtyRule == '3' || ParseN(txtEaQty.Text) != 0) ShowYul(false);
            // The warning does not block entry, and it is skipped when the total quantity is zero.
            if (aG > ga && total != 0) MessageBox.Show("매출단가가 출고단가보다 작습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            RecalcFromEntry();
            // Focus jumps straight to the total, skipping the supply and VAT boxes, which stay
            // editable by mouse.
            txtHAP.Focus(); txtHAP.SelectAll();
        }
        void txtAMT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            decimal a = WonInput.Parse(txtAMT.Text), v = WonInput.Parse(txtVAT.Text);
            // A hand-edited supply amount only refreshes the total as supply + VAT; the VAT split
            // is not rerun.
            txtHAP.Text = WonInput.Fmt(a + v);
            txtVAT.Focus(); txtVAT.SelectAll();
        }
        void txtVAT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            decimal a = WonInput.Parse(txtAMT.Text), v = WonInput.Parse(txtVAT.Text);
            txtHAP.Text = WonInput.Fmt(a + v);
            txtHAP.Focus(); txtHAP.SelectAll();
        }

        void RecalcAmt(decimal baseAmt)
        {
            // The entry row uses the product VAT class from txtVatGb, whereas grid recalculation
            // uses each row's stored class.
            SplitQuoteAmount(cboGUBUN.Text, txtVatGb.Text.Trim(), baseAmt,
                             out decimal amt, out decimal vat, out decimal hap);
            txtAMT.Text = WonInput.Fmt(amt);
            txtVAT.Text = WonInput.Fmt(vat);
            txtHAP.Text = WonInput.Fmt(hap);
        }

        // ---------------- 합계금액 Enter → 추가 ----------------
        void txtHAP_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 returns to the EA price, the step before the total.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtEaGa.Focus(); txtEaGa.SelectAll(); return; }   // 순서: …→합계금액→이전:EA단가
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            AddRow();
        }

        void txtMEMO_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtHAP.Focus(); txtHAP.SelectAll(); return; }   // 이전: 합계금액
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                // Enter in the memo box adds the row the same way Enter on the total does.
                AddRow();
            }
        }

        void btnAdd_Click(object sender, EventArgs e)
        {
            AddRow();
        }

        void AddRow()
        {
            string jp = txtJpCd.Text.Trim();
            // Without a product code, no row is added and focus returns to the product-name box.
            if (jp.Length == 0)
            {
                MessageBox.Show("상품을 먼저 입력하세요.", Text);
                txtJEPUM.Focus();
                return;
            }
            // 수량칸 비우면(정기값 포함) 추가 금지 — 0과 미입력 구분 없음
            if (!QtyRule.HasQty(_qtyRule, ParseN(txtBoxQty.Text), ParseN(txtEaQty.Text), ParseN(txtTotQty.Text)))
            {
                MessageBox.Show(QtyRule.QtyRequiredMsg(_qtyRule), Text);
                TextBox fq = QtyRule.UseBoxQty(_qtyRule) ? txtBoxQty : txtEaQty;
                fq.Focus(); fq.SelectAll();
                return;
            }
            // 행 부가세 구분만 과세/면세 보존.
            string vat = txtVatGb.Text.Trim() == "면세" ? "면세" : "과세";
            // The values are positional and must follow the grid's column order; the amounts are
            // copied as displayed rather than recalculated.
            int i = dgv.Rows.Add(
                                     jp,
                                     "",
                                     txtJEPUM.Text.Trim(),
                                     txtUNIT.Text.Trim(),
                                     txtJpDanwi.Text.Trim(),
                                     SS(cboGUBUN.Text),
                                     SS(cboDANWI.Text),
                                     FmtN(ParseN(txtCnt.Text)),
                                     FmtN(ParseN(txtBoxQty.Text)),
                                     FmtN(ParseN(txtEaQty.Text)),
                                     FmtN(ParseN(txtTotQty.Text)),
                                     FmtN(ParseN(txtEaGa.Text)),
                                     WonInput.Fmt(WonInput.Parse(txtAMT.Text)),
                                     WonInput.Fmt(WonInput.Parse(txtVAT.Text)),
                                     WonInput.Fmt(WonInput.Parse(txtHAP.Text)),
                                     vat,
                                     txtMEMO.Text.Trim(),
                                     FmtN(ParseN(txtBoxGa.Text)));
            // The product code kept in Tag ties the row to its product independently of the cell
            // values.
            dgv.Rows[i].Tag = jp;                    // 단가·정렬 후 행↔상품 대응 유지
            RecalcTotals();
            // ClearEntry empties the boxes but not the cached lookup prices, which stay until the
            // next ProDangaSearch.
            ClearEntry();
            txtJEPUM.Focus();
            lblStatus.Text = $"  추가 — {jp}  (행 {dgv.Rows.Count})";
        }

        void dgv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow)
            {
                // The new-row placeholder is excluded, so Delete never removes the empty entry
                // line.
                dgv.Rows.Remove(dgv.CurrentRow);
                RecalcTotals();
            }
        }

        void ClearEntry()
        {
            txtJpCd.Text = ""; txtJEPUM.Text = ""; txtUNIT.Text = ""; txtJpDanwi.Text = "";
            txtCnt.Text = ""; txtBoxQty.Text = ""; txtEaQty.Text = ""; txtTotQty.Text = "";
            txtIBGa.Text = ""; txtBoxGa.Text = ""; txtEaGa.Text = "";
            txtAMT.Text = ""; txtVAT.Text = ""; txtHAP.Text = ""; txtVatGb.Text = "";
            txtYul.Text = ""; txtMEMO.Text = "";
            // Both combos go back to their first item, resetting the unit and entry type for the
            // next product.
            cboDANWI.SelectedIndex = 0; cboGUBUN.SelectedIndex = 0;
        }

        // ---------------- 합계 ----------------
        void RecalcTotals()
        {
            decimal a = 0, v = 0, h = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                // The placeholder row is skipped so its empty cells do not enter the sums.
                if (r.IsNewRow) continue;
                a += WonInput.Parse(r.Cells[G_AMT].Value);
                v += WonInput.Parse(r.Cells[G_VAT].Value);
                h += WonInput.Parse(r.Cells[G_HAP].Value);
            }
            txtIbAmt.Text = WonInput.Fmt(a);
            txtIbVat.Text = WonInput.Fmt(v);
            txtIbHap.Text = WonInput.Fmt(h);
        }

        // 거래처 바뀔 때: 파악된 전표 번호 콤보 · 다음 전표번호 자동 (전표번호=표시조각)
        void ProMaxNo(int keep = 0)
        {
            // Slip numbers are looked up by date and by the customer name text in cboCust, not by
            // the customer code.
            string ymd = Combine();
            string gc = SS(cboCust.Text);
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // The combo is cleared before querying, so a failure leaves it empty while the
                    // slip-number text keeps its previous value.
                    cboJUNNO.Items.Clear();
                    // 전표번호 콤보 = 기파악 전표번호.
                    foreach (var j in cn.Query<int>(
                        "SELECT DISTINCT junno_260 FROM CAR260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N GROUP BY junno_260 ORDER BY junno_260",
                        new { SP = CarSaup, Y = ymd, N = gc }))
                        cboJUNNO.Items.Add(j.ToString());
                    // A positive keep value is shown as-is even if it is not among the listed
                    // numbers.
                    if (keep > 0) cboJUNNO.Text = keep.ToString();
                    else
                    {
                        // With no slips for that date and customer, MAX returns null, which
                        // becomes 0, so the next number is 1.
                        int max = cn.ExecuteScalar<int?>(
                            "SELECT MAX(junno_260) FROM CAR260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N",
                            new { SP = CarSaup, Y = ymd, N = gc }) ?? 0;
                        cboJUNNO.Text = (max + 1).ToString();
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ProMaxNo", ex); }
        }

        // 전표일자 바뀔 때: 그 전표일자의 거래처 콤보 — 전표번호는 건드리지 않음(정기값/다음번호가 채움)
        void ProMaxCust()
        {
            string ymd = Combine();
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Both combos are cleared and refilled together, so index i in cboCust and
                    // index i in cboCode come from the same CAR260 row.
                    cboCust.Items.Clear();
                    cboCode.Items.Clear();
                    // DISTINCT applies to the code and name pair, so one name with two codes
                    // appears twice.
                    foreach (var x in cn.Query<(string c, string n)>(
                        "SELECT DISTINCT custcd_260, sangho_260 FROM CAR260 WHERE saup_260=@SP AND ymd_260=@Y ORDER BY sangho_260",
                        new { SP = CarSaup, Y = ymd }))
                    {
                        cboCust.Items.Add(SS(x.n));
                        cboCode.Items.Add(SS(x.c));
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ProMaxCust", ex); }
        }
    }
}

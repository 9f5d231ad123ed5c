/*
 * Drives the item-entry row of a sales slip: it finds a product by name, code or barcode, fills
 * its prices, lot and current stock from the database, converts between box, EA and total
 * quantities, and moves the cursor through the quantity and price boxes. Key handlers call
 * DoJepumSearch or DoJepumSearchAll, and both hand a result to FillFromJepumResult, which opens
 * one connection for LoadDanga and LoadCurJaego and then jumps to the first quantity box that
 * QtyCursorRule picks. Enter in a quantity or price box recalculates before FocusNext moves on.
 * _curOrGb and _curEaGa are set on fill, cleared by ClearItemEntry and read later by CalcFromTot
 * and the total-quantity handler.
 */
namespace SylaFen
{
    using Dapper;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using Microsoft.Data.SqlClient;
    public partial class frmDN1200 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Computes the previous and current balance for one customer, day and slip number in a
        /// single query built from four cross-joined aggregate subqueries: WJ320 net outstanding
        /// from the month start up to but not including acYmd, same-day WJ120 sales split into
        /// slips before junno and slip junno, WJ140 payments split the same way, and WJ150 bills
        /// with the quoted filters up to acYmd. Aggregates without GROUP BY return one row even
        /// when nothing matches, with NULL sums, which is why every field is read with ?? 0.
        /// </summary>
        private void LoadJangoAndPay(SqlConnection cn, string acYmd, string custCd, int junno)
        {
            // Takes the first six characters of acYmd and appends FIX_CENTER, so acYmd needs at
            // least six characters or Substring throws.
            string monthStart = acYmd.Substring(0, 6) + FIX_CENTER;

            var r = cn.QueryFirstOrDefault<JangoPayRow>(
                "SELECT j.jango1, s.salePrev, s.saleCur,        " +
                "       p.kumPrev, p.halinPrev, p.kumCur, p.cashCur, p.cardCur, p.bankCur, p.halinCur, b.bill " +
                "FROM (SELECT SUM((slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) - " +
                "                 (ibhap_320+ibbphap_320-ibcash_320-ibcard_320-ibbank_320-ibbill_320-ibhalin_320)) AS jango1 " +
                "        FROM " + Tb("WJ320") + " WHERE saup_320=@S AND ymd_320>=@MS AND ymd_320<@Y AND custcd_320=@C) j CROSS JOIN " +
                "     (SELECT SUM(CASE WHEN junno_120<@J THEN hap_120 ELSE 0 END) AS salePrev, " +
                "             SUM(CASE WHEN junno_120=@J THEN hap_120 ELSE 0 END) AS saleCur " +
                "      FROM " + Tb("WJ120") + " WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C) s CROSS JOIN " +
                "     (SELECT SUM(CASE WHEN junno_140<@J THEN kum_140   ELSE 0 END) AS kumPrev, " +
                "             SUM(CASE WHEN junno_140<@J THEN halin_140 ELSE 0 END) AS halinPrev, " +
                "             SUM(CASE WHEN junno_140=@J THEN kum_140   ELSE 0 END) AS kumCur, " +
                "             SUM(CASE WHEN junno_140=@J THEN cash_140  ELSE 0 END) AS cashCur, " +
                "             SUM(CASE WHEN junno_140=@J THEN card_140  ELSE 0 END) AS cardCur, " +
                "             SUM(CASE WHEN junno_140=@J THEN bank_140  ELSE 0 END) AS bankCur, " +
                "             SUM(CASE WHEN junno_140=@J THEN halin_140 ELSE 0 END) AS halinCur " +
                "      FROM " + Tb("WJ140") + " WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C) p CROSS JOIN " +
                "     (SELECT SUM(kum_150) AS bill FROM " + Tb("WJ150") +
                "      WHERE saup_150=@S AND custcd_150=@C AND chkymd_150<=@Y AND gbkum_150='입금' AND check_150='미결재') b",
                new { S = SaupOf("WJ120"), MS = monthStart, Y = acYmd, C = custCd, J = junno });

            if (r == null) r = new JangoPayRow();
            // Example: jango1 1000, salePrev 500, kumPrev 300 and halinPrev 50 give a previous
            // balance of 1150.
            var prevJango = (r.jango1 ?? 0m) + (r.salePrev ?? 0m) - (r.kumPrev ?? 0m) - (r.halinPrev ?? 0m);

            txtJunJango.Text = FmtN(prevJango);
            txtCash.Text = FmtN(r.cashCur ?? 0m);
            txtCard.Text = FmtN(r.cardCur ?? 0m);
            txtBank.Text = FmtN(r.bankCur ?? 0m);
            txtHal.Text = FmtN(r.halinCur ?? 0m);
            // Continuing the example, saleCur 200, kumCur 100 and halinCur 0 give 1150 + 200 − 100
            // − 0 = 1250. Cash, card and bank are displayed on their own, but only kumCur is
            // subtracted here.
            var hunJango = prevJango + (r.saleCur ?? 0m) - (r.kumCur ?? 0m) - (r.halinCur ?? 0m);
            txtHunJango.Text = FmtN(hunJango);
            txtBill.Text = FmtN(r.bill ?? 0m);
        }

        /// <summary>
        /// Builds an 80×48 bordered, right-aligned bold label at HunFontMax for ShowStock to fill
        /// and resize.
        /// </summary>
        private Label NewStockLabel(int x, int y)
        {
            var lb = new Label();
            lb.SetBounds(x, y, 80, 48);
            lb.AutoSize = false;
            lb.BackColor = Color.FromArgb(255, 235, 59);
            lb.BorderStyle = BorderStyle.FixedSingle;
            lb.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lb.Font = new Font("굴림", HunFontMax, FontStyle.Bold);
            lb.ForeColor = Color.FromArgb(160, 30, 50);
            lb.Tag = "FIXEDFONT";               // 창 크기와 무관한 고정 폰트 — 절대 자동 축소 안 함
            return lb;
        }

        /// <summary>
        /// Sets the text, then lowers the font size in 1-point steps from HunFontMax until the
        /// measured width fits the client width minus 6 pixels. A null label returns at once, and
        /// any exception is logged rather than thrown.
        /// </summary>
        private void ShowStock(Label lb, string text)
        {
            if (lb == null) return;
            try
            {
                string t = (text ?? "").Trim();
                lb.Text = t;
                int avail = lb.ClientSize.Width - 6;
                float size = HunFontMax;
                // Example: with HunFontMax 14 and text that first fits at 11, sizes 14, 13, 12 and
                // 11 are measured. The smallest size measured is 10; if that still fails, size
                // becomes 9 and the loop ends without measuring, so 9 is the floor. Empty text
                // keeps HunFontMax.
                while (t.Length > 0 && size > 9f)
                {
                    // Each trial font is disposed by using; only the final size is turned into a
                    // font for the label.
                    using (var f = new Font("굴림", size, FontStyle.Bold))
                        if (TextRenderer.MeasureText(t, f).Width <= avail) break;
                    size -= 1f;
                }
                if (Math.Abs(lb.Font.Size - size) > 0.01f || !lb.Font.Bold)   // 이미 같으면 재할당 생략(깜빡임 방지)
                    lb.Font = new Font("굴림", size, FontStyle.Bold);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.ShowStock", ex); }
        }

        /// <summary>
        /// Also resets _curOrGb and _curEaGa, so a later total-quantity Enter cannot reuse the
        /// previous product's EA price. The type combo returns to its first item only when it has
        /// items; cboDanwi and the customer fields are left alone.
        /// </summary>
        private void ClearItemEntry()
        {
            foreach (TextBox t in new TextBox[] { txtJpNm, txtJpCd, txtBar, txtUnit, txtDanwi, txtLot, txtCnt,
                                                  txtBoxQty, txtEaQty, txtTotQty, txtIbBoxGa, txtIbGa, txtSlBoxGa, txtSlGa,
                                                  txtBoxGa, txtEaGa, txtAmt, txtVat, txtHap, txtMemo, txtHunBox, txtHunEa, txtVatGb })
                t.Text = "";
            _curOrGb = ""; _curEaGa = 0m;
            if (cboGubun.Items.Count > 0) cboGubun.SelectedIndex = 0;
        }

        // [신규] 입력행 초기화 후 상품명란으로
        private void ProNew()
        {
            ClearItemEntry();
            txtJpNm.Focus();
        }

        // 상품명란 — Enter: 상품 조회, F5: 목록창
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps Enter out of the text box. Enter looks up the typed text
            // directly, and F5 goes to the list or browse path.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(txtJpNm.Text); return; }
            if (e.KeyCode == Keys.F5)
            {
                // F5 is marked both handled and suppressed so the form does nothing else with the
                // key.
                e.SuppressKeyPress = true; e.Handled = true;
                DoJepumSearchAll(txtJpNm.Text);
                return;
            }
        }

        // 상품코드란 — Enter: 상품 조회, F5: 목록창
        private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(txtJpCd.Text); return; }
            if (e.KeyCode == Keys.F5)
            {
                e.SuppressKeyPress = true; e.Handled = true;
                DoJepumSearchAll(txtJpCd.Text);
                return;
            }
        }

        private void OpenJpList()
        {
            // Opens the product list only when the form is an MDI child of frmMain; otherwise
            // nothing happens.
            if (MdiParent is frmMain m) m.OpenMenuForm("FRMJPLIST", "상품목록");
        }

        // 바코드란 — Enter: 상품 조회
        private void txtBar_KeyDown(object sender, KeyEventArgs e)
        {
            // A barcode goes through the same lookup as a name or code.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(txtBar.Text); }
        }

        /// <summary>
        /// Needs a chosen customer, because prices and history depend on the customer code. A blank
        /// keyword is ignored silently. Search failures are logged and not shown to the user.
        /// </summary>
        private void DoJepumSearch(string kw)
        {
            if (txtCustCd.Text.Trim().Length == 0)
            {
                MessageBox.Show("거래처를 먼저 선택하세요.", this.Text);
                txtCustNm.Focus(); return;
            }
            kw = (kw ?? "").Trim();
            if (kw.Length == 0) return;
            try
            {
                string cust = txtCustCd.Text.Trim();
                string mg = (lblCustMg.Text ?? "").Trim();
                // Passes the customer code, the lblCustMg text and the price-class combo text
                // along with the keyword.
                var result = SearchJepum(kw, cust, mg,
                    (cboDanGb.Text ?? "").Trim(), true);
                // A null result wipes the whole entry row, including the keyword just typed, and
                // returns to the name box.
                if (result == null)
                {
                    ClearItemEntry();
                    txtJpNm.Focus();
                    return;
                }
                FillFromJepumResult(result);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.DoJepumSearch", ex); }
        }

        /// <summary>
        /// Takes one of three paths: an empty keyword with BrowseOnEmptyF5 browses the full list;
        /// an empty keyword otherwise shows a status hint when FixGb is set or HeaderDateOnly is
        /// on, and opens the list form if not; a non-empty keyword runs Search.
        /// </summary>
        private void DoJepumSearchAll(string kw)
        {
            if (txtCustCd.Text.Trim().Length == 0)
            {
                MessageBox.Show("거래처를 먼저 선택하세요.", this.Text);
                txtCustNm.Focus(); return;
            }
            kw = (kw ?? "").Trim();

            if (kw.Length == 0 && BrowseOnEmptyF5)
            {
                try
                {
                    JepumSearchResult res;
                    // The SearchPriceScope disposable covers only the helper call and is released
                    // before FillFromJepumResult runs.
                    using (SearchPriceScope())
                        res = JepumSearchHelper.Browse(txtCustCd.Text.Trim(), (cboDanGb.Text ?? "").Trim(), this);
                    // Cancelling the browse keeps the row contents, unlike a search that comes
                    // back null, which clears them.
                    if (res == null)
                    {
                        txtJpNm.Focus();
                        return;
                    }
                    FillFromJepumResult(res);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN1200.DoJepumSearchAll.Browse", ex); }
                // Stops an empty keyword from falling through to the paths below.
                return;
            }

            if (kw.Length == 0)
            {
                if (FixGb.Length > 0 || HeaderDateOnly)
                    lblStatus.Text = "  상품명(또는 코드·바코드)을 입력한 뒤 검색하세요";
                else
                    OpenJpList();
                return;
            }

            try
            {
                JepumSearchResult res;
                using (SearchPriceScope())
                    res = JepumSearchHelper.Search(kw, txtCustCd.Text.Trim(), "매출처", "",
                        "거래", (cboDanGb.Text ?? "").Trim(),
                        this, openListOnMiss: false);
                if (res == null)
                {
                    ClearItemEntry();
                    txtJpNm.Focus();
                    return;
                }
                FillFromJepumResult(res);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.DoJepumSearchAll", ex); }
        }

        // 상품 조회 결과를 입력 칸에 채움 (+단가·재고 DB). 정상경로·폴백 공용.
        private void FillFromJepumResult(JepumSearchResult r)
        {
            if (r == null) return;
            string custCd = txtCustCd.Text.Trim();
            string mg = (lblCustMg.Text ?? "").Trim();

            // [수정20260616] 새 상품 채움 전에 이전 수량·단가 칸을 먼저 비운다.
            foreach (TextBox t in new TextBox[] { txtBoxQty, txtEaQty, txtTotQty,
                                                  txtBoxGa, txtEaGa, txtAmt, txtVat, txtHap })
                t.Text = "";

            txtJpCd.Text = r.JpCd;
            txtJpNm.Text = r.JpNm;
            txtUnit.Text = r.Unit;
            txtDanwi.Text = r.Danwi;
            txtBar.Text = r.EaBarcode;            // 낱개(EA) 바코드 해당 칸
            // Box count per box; it is defaulted to 1 below when zero or negative.
            txtCnt.Text = FmtN(r.BoxCnt);
            // 매출 단위는 항상 'EA'.
            cboDanwi.Text = "EA";
            txtVatGb.Text = (r.VatGb ?? "").Trim();   // 과세·면세 구분

            // 처음 출고 상품 알림 — 직판은 WJ060, 영업은 WJ061 이력이 없을 때.
            bool isNewProduct = false;
            // LoadDanga and LoadCurJaego share one connection, which is disposed after both run
            // and before any message box appears.
            using (var cn = DbHelper.GetMainConnection())
            {
                var d = LoadDanga(cn, custCd, r.JpCd, (cboDanGb.Text ?? "").Trim());
                // Reference prices 1 and 2 are always shown; the sales prices on the next line are
                // skipped for rule '2' customers.
                txtIbBoxGa.Text = FmtN2(d.P1Box); txtIbGa.Text = FmtN2(d.P1Ea);
                txtSlBoxGa.Text = FmtN2(d.P2Box); txtSlGa.Text = FmtN2(d.P2Ea);
                // 규칙 '2' 거래처는 수량 입력 뒤 ApplyBoxEaPrices 가 단가를 채우므로 여기서 덮어쓰지 않는다.
                if (_qtyRule != '2') { txtEaGa.Text = FmtN2(d.EaGa); txtBoxGa.Text = FmtN2(d.BoxGa); }
                txtLot.Text = d.Lot;
                // Kept for later: CalcFromTot checks _curOrGb to choose how to split, and Enter on
                // the total box restores the EA price from _curEaGa.
                _curOrGb = d.OrGb; _curEaGa = d.EaGa;
                // Flags a new product only outside HeaderDateOnly mode: for "직판" when the WJ060
                // count is 0 or less, and for "영업" when the WJ061 count is not positive. Any other
                // lblCustMg value never flags.
                isNewProduct = !HeaderDateOnly && ((mg == "직판" && d.Cnt060 <= 0) || (mg == "영업" && !(d.Cnt061 > 0)));
                LoadCurJaego(cn, r.JpCd);
            }

            if (isNewProduct)
                MessageBox.Show("처음 출고되는 상품입니다.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            // A zero or missing box count becomes 1, so CalcFromBoxEa adds boxes and EA one to one
            // and SplitQtyForGrid puts everything in EA.
            if (NumOf(txtCnt) <= 0m) txtCnt.Text = "1";
            // If the chosen quantity box is hidden or disabled, FocusSlot moves forward to the
            // next one that can take focus.
            FocusSlot(QtyEntryBox(), forward: true);
        }

        // 상품 선택 직후 [처음 들어갈] 수량칸 — 단착 규칙표가 정한다.
        private Control QtyEntryBox()
        {
            // Passes the rule code, the customer unit and the box count; SlotCtl maps the chosen
            // slot to its text box.
            return SlotCtl(QtyCursorRule.First(_qtyRule, _custDanwi, NumOf(txtCnt)));
        }

        // QtySlot → 실제 입력 컨트롤.
        private Control SlotCtl(QtySlot s)
        {
            switch (s)
            {
                case QtySlot.BoxQty: return txtBoxQty;
                case QtySlot.EaQty: return txtEaQty;
                case QtySlot.TotQty: return txtTotQty;
                case QtySlot.BoxGa: return txtBoxGa;
                case QtySlot.EaGa: return txtEaGa;
                case QtySlot.Amt: return txtAmt;
                default: return txtMemo;   // 그 밖 → 비고
            }
        }

        // 단착 규칙표에 따라 다음 단계로.
        private void FocusNext(QtySlot from)
        {
            // Picks the next slot from QtyCursorRule.Next. Memo gets plain focus with no fallback,
            // and every other slot goes through FocusSlot moving forward.
            if (LockDanga && (from == QtySlot.BoxQty || from == QtySlot.EaQty || from == QtySlot.TotQty))
                CalcAmount();                  // 단가가 잠겨 있으면 수량 입력 뒤 바로 금액을 채운다.

            QtySlot next = QtyCursorRule.Next(_qtyRule, _custDanwi, from);

            // 금액란이 잠겼거나 없으면 그대로 비고로(방어용)
            if (next == QtySlot.Amt && (!CanFocus(txtAmt) || txtAmt.ReadOnly))
                next = QtySlot.Memo;

            if (next == QtySlot.Memo) { txtMemo.Focus(); return; }
            FocusSlot(SlotCtl(next), forward: true);
        }

        // 단가구분에 맞는 단가·참고단가1/2·로트·상품구분과 거래처 매입이력 건수를 한 번에 읽는다.
        // 거래처 특정 단가(WJ060)가 있으면 그 값을 쓴다.
        private DangaResult LoadDanga(SqlConnection cn, string custCd, string jpcd, string dangb)
        {
            // Returns a DangaResult with default values when WJ020 has no row or the query throws;
            // errors are only logged. ZeroPriceFor is still applied afterwards.
            var res = new DangaResult();
            try
            {
                // ① 단가구분 (기본 B)
                string g = FixGb.Length > 0 ? FixGb
                                            : (dangb ?? "").Trim().ToUpper();
                // FixGb is used as is, while the combo text is trimmed and upper-cased. Anything
                // that is not a single letter A–H becomes B: for example " c" gives C and the
                // columns eagac_020/boxgac_020, "AB" gives B, and a lowercase FixGb also falls
                // back to B.
                if (g.Length != 1 || "ABCDEFGH".IndexOf(g) < 0) g = "B";
                string bEa = "eaga" + g.ToLower() + "_020";
                string bBox = "boxga" + g.ToLower() + "_020";

                // ② 참고 단가1/2 (기본 a/c)
                char p1l = char.ToLowerInvariant(_price1);
                // Reference price letters are lower-cased; any value outside a–h falls back to a
                // for price 1 and c for price 2.
                char p2l = char.ToLowerInvariant(_price2);
                if ("abcdefgh".IndexOf(p1l) < 0) p1l = 'a';
                if ("abcdefgh".IndexOf(p2l) < 0) p2l = 'c';
                string eP1 = "eaga" + p1l + "_020", bP1 = "boxga" + p1l + "_020";
                string eP2 = "eaga" + p2l + "_020", bP2 = "boxga" + p2l + "_020";

                // ③ 한 SELECT 로 전부 — 컬럼명은 위에서 a~h 로 제한된 값만 쓴다.
                var cmd = cn.QueryFirstOrDefault<DangaRow>(
                    "SELECT eagaa_020 AS aeaga, eagab_020 AS beaga, eagac_020 AS ceaga, " +
                    "       " + bEa + " AS dangbea, " + bBox + " AS dangbbox, " +
                    "       " + bP1 + " AS p1box, " + eP1 + " AS p1ea, " +
                    "       " + bP2 + " AS p2box, " + eP2 + " AS p2ea, " +
                    "       dbo.fnGetSearch('0000','L',lot_020) AS lot, orgb_020 AS orgb, " +
                    "       (SELECT TOP 1 eaga_060 FROM " + Tb("WJ060") + " WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J) AS spea, " +
                    "       (SELECT TOP 1 boxga_060 FROM " + Tb("WJ060") + " WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J) AS spbox, " +
                    "       (SELECT COUNT(*) FROM " + Tb("WJ060") + " WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J) AS cnt060, " +
                    "       (SELECT COUNT(*) FROM " + Tb("WJ061") + " WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J) AS cnt061 " +
                    "  FROM WJ020 WHERE jpcd_020=@J",
                    new { SAUP = SaupOf("WJ060"), C = custCd, J = jpcd });
                // No product row leaves every price at 0 and the lot and type empty.
                if (cmd != null)
                {
                    res.IbEaGa = cmd.aeaga ?? 0m; res.BEaGa = cmd.beaga ?? 0m; res.CEaGa = cmd.ceaga ?? 0m;
                    decimal spEa = cmd.spea ?? 0m, spBox = cmd.spbox ?? 0m; // SP 단가
                    // A non-zero customer-specific WJ060 price wins over the class column, and box
                    // and EA are decided separately. Example: spea 0 with dangbea 1200 gives 1200,
                    // while spea 950 gives 950.
                    res.EaGa = (spEa != 0m) ? spEa : (cmd.dangbea ?? 0m);
                    res.BoxGa = (spBox != 0m) ? spBox : (cmd.dangbbox ?? 0m);
                    res.Lot = (cmd.lot ?? "").Trim();
                    // These counts drive the new-product notice in FillFromJepumResult.
                    res.Cnt060 = cmd.cnt060 ?? 0;
                    res.Cnt061 = cmd.cnt061 ?? 0;
                    res.OrGb = (cmd.orgb ?? "").Trim();
                    res.P1Box = cmd.p1box ?? 0m; res.P1Ea = cmd.p1ea ?? 0m;
                    res.P2Box = cmd.p2box ?? 0m; res.P2Ea = cmd.p2ea ?? 0m;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadDanga", ex); }
            // 상품구분에 따라 매출단가를 0 으로 둔다(참고 단가1/2 는 그대로).
            if (ZeroPriceFor(res.OrGb)) { res.EaGa = 0m; res.BoxGa = 0m; }
            return res;
        }

        /// <summary>상품칸이 빈 채로 F5를 누르면 전체 목록을 여는지.</summary>
        protected virtual bool BrowseOnEmptyF5 => false;

        /// <summary>상품구분 기준 단가 0 처리 여부(파생 폼이 재정의).</summary>
        protected virtual bool ZeroPriceFor(string orgb) => false;

        // 현재고 — 작업연월 첫날부터 현재 일자까지의 재고 합을 입수로 나눠 박스/EA로 표시.
        private void LoadCurJaego(SqlConnection cn, string jpcd)
        {
            // Sums eahun_310 from the work month's first day up to CurAcYmd for this site, center
            // and product, grouped by box count, where a box count of zero or less counts as 1.
            try
            {
                // Pads the header year and month, so a month typed as "3" becomes "03".
                string yy = txtYY.Text.Trim().PadLeft(4, '0');
                string mm = txtMM.Text.Trim().PadLeft(2, '0');

                var r = cn.QueryFirstOrDefault<JaegoRow>(
                    "SELECT CASE WHEN cnt_020<=0 THEN 1 ELSE cnt_020 END AS ibsu, SUM(eahun_310) AS junea " +
                    "   FROM WJ310, WJ020 " +
                    "  WHERE saup_310=@SAUP AND ymd_310 BETWEEN @G AND @A AND jpcd_310=@J " +
                    "    AND center_310=@C AND jpcd_310=jpcd_020 " +
                    "  GROUP BY cnt_020",
                    new { SAUP = AppGlobals.SaupCd, G = yy + mm + FIX_CENTER, A = CurAcYmd(), J = jpcd, C = CenterCd() });
                decimal junBox = 0m, junEa = 0m;
                if (r != null)
                {
                    decimal ibsu = r.ibsu ?? 1m, junea = r.junea ?? 0m;
                    // Example: junea 53 with ibsu 12 gives 4 boxes and 5 EA; −13 gives
                    // Truncate(−1.08) = −1 box and −1 EA, so both parts keep the sign. With ibsu 1
                    // the whole sum is shown as boxes.
                    if (ibsu != 1m && ibsu != 0m)
                    {
                        junBox = Math.Truncate(junea / ibsu);
                        junEa = junea - junBox * ibsu;
                    }
                    else { junBox = junea; junEa = 0m; }
                }
                // With no matching rows both boxes show 0.
                txtHunBox.Text = FmtN(junBox);
                txtHunEa.Text = FmtN(junEa);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadCurJaego", ex); }
        }

        private void txtCnt_KeyDown(object sender, KeyEventArgs e)
        {
            // Goes straight to the box quantity without QtyCursorRule or FocusSlot, so it does not
            // check whether that box can take focus.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtBoxQty.Focus(); txtBoxQty.SelectAll(); }
        }

        // 수량/단가칸은 숨김·비활성일 수 있음 — 포커스 가능 여부 검사.
        private static bool CanFocus(Control c) => c != null && c.Visible && c.Enabled && c.TabStop;

        // 지정한 칸으로 이동 — 갈 수 없으면 입력칸 순서를 따라 앞/뒤로 가장 가까운 칸으로.
        private void FocusSlot(Control want, bool forward = true)
        {
            // Otherwise it finds want in _itemSlots and steps forward or back to the first visible
            // input that can take focus.
            if (CanFocus(want))
            {
                want.Focus();
                (want as TextBox)?.SelectAll();
                return;
            }
            int idx = -1;
            for (int i = 0; i < _itemSlots.Count; i++)
            {
                if (ReferenceEquals(_itemSlots[i].Input, want)) { idx = i; break; }
            }
            // A control missing from _itemSlots still gets a plain Focus call, which does nothing
            // for null.
            if (idx < 0) { want?.Focus(); return; }
            int step = forward ? 1 : -1;
            for (int i = idx + step; i >= 0 && i < _itemSlots.Count; i += step)
            {
                Control c = _itemSlots[i].Input;
                if (_itemSlots[i].Visible && CanFocus(c))
                {
                    c.Focus();
                    (c as TextBox)?.SelectAll();
                    return;
                }
            }
            // If no slot qualifies, moving forward ends at memo and moving back ends at the
            // product name.
            if (forward) { txtMemo.Focus(); return; }
            txtJpNm.Focus(); txtJpNm.SelectAll();
        }

        // 박스단가 — Enter: 금액 계산 후 다음 칸, F3: 이전 칸
        private void txtBoxGa_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 steps back to the previous slot that can take focus. Enter computes the amount
            // before FocusNext moves the cursor.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; FocusSlot(txtBoxGa, forward: false); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            CalcAmount();
            FocusNext(QtySlot.BoxGa);
        }

        private void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 from the box quantity jumps straight back to the product name.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // CalcFromBoxEa fixes the signs and total first; FocusNext runs last so the amount is
            // ready before the cursor moves.
            CalcFromBoxEa();
            ApplyBoxEaPrices();
            FocusNext(QtySlot.BoxQty);
        }

        // A단가수량(박스/EA) 입력 줄의 단가 규칙 — 수량이 0이 아니면 그 칸의 박스/EA 단가가
        // 비어 있을 때만 읽어 채우고(이미 적어 둔 단가는 건드리지 않음), 수량이 0이면 단가를 0으로.
        // CalcFromBoxEa 뒤에 호출해야 txtBoxQty/txtEaQty가 최종 확정값이다.
        private void ApplyBoxEaPrices()
        {
            if (_qtyRule != '2') return;         // 규칙 '2' 거래처에만 적용
            var gaP = new { Box = txtBoxGa, Ea = txtEaGa, Qty = txtBoxQty };
            var gaE = new { Box = txtBoxGa, Ea = txtEaGa, Qty = txtEaQty };
            // gaP and gaE point at the same price boxes and differ only in which quantity they
            // test. Example: box qty 2, EA qty 0 and an empty box price load the prices, fill the
            // box price, and then the EA price is set to 0.
            bool hasBox = NumOf(gaP.Qty) != 0m, hasEa = NumOf(gaE.Qty) != 0m;
            bool needBox = hasBox && NumOf(gaP.Box) == 0m;
            bool needEa = hasEa && NumOf(gaE.Ea) == 0m;
            if (needBox || needEa)
            {
                var d = LoadDangaFor(txtJpCd.Text);
                // When LoadDangaFor returns null, the needed prices stay as they were, but the
                // zeroing below still runs.
                if (d != null)
                {
                    if (needBox) txtBoxGa.Text = FmtN2(d.BoxGa);
                    if (needEa) txtEaGa.Text = FmtN2(d.EaGa);
                    // _curEaGa is updated even when only the box price was needed.
                    _curEaGa = d.EaGa;
                }
            }
            if (!hasBox) txtBoxGa.Text = FmtN2(0m);
            if (!hasEa) txtEaGa.Text = FmtN2(0m);
            CalcAmount();
        }

        private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; FocusSlot(txtEaQty, forward: false); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // When BlockIfEmpty returns true the handler stops and the cursor stays; this check
            // runs on EA Enter only, not on box Enter.
            if (QtyValidator.BlockIfEmpty(this, _qtyRule, txtBoxQty, txtEaQty, txtTotQty)) return;
            CalcFromBoxEa();
            ApplyBoxEaPrices();
            FocusNext(QtySlot.EaQty);
        }

        // 합계수량 — Enter: 입수로 나눠 박스/EA를 구함
        private void txtTotQty_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 goes straight to the EA quantity and, unlike the other F3 handlers, does not set
            // Handled.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; txtEaQty.Focus(); txtEaQty.SelectAll(); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (NumOf(txtTotQty) == 0m)
            {                                       // 수량이 0이면 다음 칸으로 넘어가지 않는다
                MessageBox.Show("수량이 없습니다.", "☞ 매출수량확인 ☜", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtTotQty.Focus(); txtTotQty.SelectAll();
                return;
            }
            CalcFromTot();
            // Overwrites any typed EA price with the product's stored one, which is 0 after
            // ClearItemEntry.
            txtEaGa.Text = FmtN2(_curEaGa);
            FocusNext(QtySlot.TotQty);
        }

        /// <summary>
        /// Uses absolute values, so running it again on already negative figures gives the same
        /// result. Example: box count 12, 2 boxes and 5 EA give 29; for "반품" the results become −2,
        /// −5 and −29.
        /// </summary>
        private void CalcFromBoxEa()
        {
            decimal cnt = NumOf(txtCnt);
            decimal box = Math.Abs(NumOf(txtBoxQty));
            decimal ea = Math.Abs(NumOf(txtEaQty));

            decimal tot = cnt * box + ea;
            if (GubunText() == "반품") { box = -box; ea = -ea; tot = -tot; }

            txtBoxQty.Text = FmtN(box);
            txtEaQty.Text = FmtN(ea);
            txtTotQty.Text = FmtN(tot);
        }

        private void CalcFromTot()
        {
            // Example: box count 12 and total 29 split into 2 boxes and 5 EA; box count 0 or 1
            // gives 0 boxes and 29 EA.
            decimal tot = Math.Abs(NumOf(txtTotQty));
            decimal box = Math.Abs(NumOf(txtBoxQty));
            decimal ea = Math.Abs(NumOf(txtEaQty));

            SplitQtyForGrid(tot, NumOf(txtCnt), _curOrGb == "시장사입", ref box, ref ea);
            if (GubunText() == "반품") { box = -box; ea = -ea; tot = -tot; }

            txtBoxQty.Text = FmtN(box);
            txtEaQty.Text = FmtN(ea);
            txtTotQty.Text = FmtN(tot);
        }

        // 합계수량을 박스/EA로 나눔 — 시장사입은 입력값 그대로, 입수 1 이하는 전부 EA.
        private static void SplitQtyForGrid(decimal tot, decimal cnt, bool isSijang, ref decimal box, ref decimal ea)
        {
            // For "시장사입" the box and EA values already typed are kept, so they need not add up to
            // the total.
            if (isSijang) return;
            if (cnt <= 1m) { box = 0m; ea = tot; return; }
            // The total is never negative here because CalcFromTot passes its absolute value; the
            // sign is applied afterwards.
            box = Math.Floor(tot / cnt);
            ea = tot % cnt;
        }

        // EA단가 — Enter: 금액 계산 후 다음 칸, F3: 이전 칸
        private void txtEaGa_KeyDown(object sender, KeyEventArgs e)
        {
            // Same as the box price handler: F3 steps back, and Enter computes the amount before
            // moving on.
            if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; FocusSlot(txtEaGa, forward: false); return; }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            CalcAmount();
            FocusNext(QtySlot.EaGa);
        }
    }
}

using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

#pragma warning disable  CS0108, CS0162, CS0169, CS0219, CS8981

namespace SylaFen;

public partial class frmDN1150 : Form
{
    private void LayoutInputRow(bool useBox, bool split)
    {
        int x = 2;
        // The month-by-month boxes are never shown in the input bar.
        Control[] controls = new Control[6] { _hdM3, _hdM2, _hdM1, txtM3, txtM2, txtM1 };

        foreach (Control c in controls)
        {
            if (c is not null)
                c.Visible = false;
        }

        TextBox[] boxRow = new TextBox[5] { txtAvgB, txtPrevB, txtDangB, txtHunB, txtSoB };
        TextBox[] eaRow2 = [txtAvg, txtPrev, txtDang, txtHun, txtSoQty];

        for (int k = 0; k < boxRow.Length; k++)
        {
            if (boxRow[k] is not null)
            {
                boxRow[k].Visible = split;
            }
        }
        Control[] barControls = new Control[2] { _hdBar, txtBar };

        foreach (Control barControl in barControls)
        {
            if (barControl is not null)
                barControl.Visible = false;
        }

        if (split)
        {
            PlaceCenteredCells(_hdJp, 370, [(txtJEPUM, 294), (txtJpCd, 76)], ref x);
            PlaceCenteredCells(_hdUnit, 90, [(txtUNIT, 90)], ref x);
            PlaceCenteredCells(_hdDanwi, 56, [(cboDANWI, 56)], ref x);
            PlaceCenteredCells(_hdAvg, 84, [(txtAvgB, 42), (txtAvg, 42)], ref x);
            PlaceCenteredCells(_hdPrev, 84, [(txtPrevB, 42), (txtPrev, 42)], ref x);
            PlaceCenteredCells(_hdDang, 84, [(txtDangB, 42), (txtDang, 42)], ref x);
            PlaceCenteredCells(_hdHun, 84, [(txtHunB, 42), (txtHun, 42)], ref x);
            PlaceCenteredCells(_hdSo, 84, [(txtSoB, 42), (txtSoQty, 42)], ref x);
            // In split mode, the order pack and loose boxes share the single _hdOrBox header, and
            // _hdOrQty is left unplaced.
            PlaceCenteredCells(_hdOrBox, 84, [(txtOrBox, 42), (txtOrQty, 42)], ref x);
            PlaceCenteredCells(_hdVat, 46, [(txtVatGb, 46)], ref x);
            PlaceCenteredCells(_hdMemo, 226, [(txtMEMO, 226)], ref x);
        }
        else
        {
            PlaceCenteredCells(_hdJp, 350, [(txtJEPUM, 274), (txtJpCd, 76)], ref x);
            PlaceCenteredCells(_hdUnit, 90, [(txtUNIT, 90)], ref x);
            PlaceCenteredCells(_hdDanwi, 56, [(cboDANWI, 56)], ref x);
            PlaceCenteredCells(_hdAvg, 76, [(txtAvg, 76)], ref x);
            PlaceCenteredCells(_hdPrev, 66, [(txtPrev, 66)], ref x);
            PlaceCenteredCells(_hdDang, 66, [(txtDang, 66)], ref x);
            PlaceCenteredCells(_hdHun, 62, [(txtHun, 62)], ref x);
            PlaceCenteredCells(_hdSo, 66, [(txtSoQty, 66)], ref x);
            // The call order sets the left-to-right order. Leaving out the pack cell moves
            // everything after it to the left.
            if (useBox)
                PlaceCenteredCells(_hdOrBox, 70, [(txtOrBox, 70)], ref x);
            PlaceCenteredCells(_hdOrQty, 76, [(txtOrQty, 76)], ref x);
            PlaceCenteredCells(_hdVat, 46, [(txtVatGb, 46)], ref x);
            PlaceCenteredCells(_hdMemo, 250, [(txtMEMO, 250)], ref x);
        }
    }

    // 머리글 한 칸(폭 w)을 x에 두고, 그 아래 입력칸들을 머리글 가운데에 이어 붙인다. x는 다음 칸 시작으로.
    private static void PlaceCenteredCells(Label hdr, int w, (Control Ctl, int W)[] cells, ref int x)
    {
        if (hdr is not null) { hdr.SetBounds(x, hdr.Top, w, hdr.Height); hdr.Visible = true; }
        int sum = 0;
        foreach (var c in cells) sum += c.W;
        // Integer division rounds the offset down, so a 90-wide header over 80 wide of cells
        // starts them 5 in. When the cells are wider than the header they start at the header's
        // left edge. x still advances by the header width only.
        int cx = x + Math.Max(0, (w - sum) / 2);
        foreach (var c in cells)
        {
            // Only the left edge and width change; Top and Height stay as the designer set them.
            // Every placed control is made visible.
            if (c.Ctl is not null) { c.Ctl.SetBounds(cx, c.Ctl.Top, c.W, c.Ctl.Height); c.Ctl.Visible = true; }
            cx += c.W;
        }
        x += w;
    }

    /// <summary>
    /// Splits a total into whole packs and loose units. A pack count of zero or less is treated as
    /// 1, so there is no divide by zero, and the whole total becomes packs with no loose units. The
    /// sign is handled apart from the size, so 25 with 12 per pack gives 2 packs and 1 loose, and
    /// -25 gives -2 and -1.
    /// </summary>
    private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        if (cnt <= 0m) cnt = 1m;
        decimal at = Math.Abs(tot);
        box = Math.Truncate(at / cnt);
        ea = at - (box * cnt);
        if (tot < 0m) { box = -box; ea = -ea; }
    }

    private void FillSplitCells(DataGridViewRow gr, decimal cnt)
    {
        // A zero pack count shows a blank 입수 cell, but SplitQty then uses 1, so each total lands
        // wholly in the pack cell. The totals are read back from the row's own cells, so they must
        // already be filled.
        gr.Cells[G_CNT].Value = (cnt == 0m) ? "" : cnt.ToString("0.##");
        int[][] pairs = new int[5][]
        {
            new int[3] { G_AVG, G_AVG_B, G_AVG_E },
            new int[3] { G_PREVSALE, G_PREV_B, G_PREV_E },
            new int[3] { G_DANGSALE, G_DANG_B, G_DANG_E },
            new int[3] { G_HUN, G_HUN_B, G_HUN_E },
            new int[3] { G_SO, G_SO_B, G_SO_E }
        };
        foreach (int[] p in pairs)
        {
            SplitQty(ParseN(Conversions.ToString(gr.Cells[p[0]].Value)), cnt, out var box, out var ea);
            gr.Cells[p[1]].Value = FmtN(box);
            gr.Cells[p[2]].Value = FmtN(ea);
        }
    }

    private void ShowStat(TextBox tbBox, TextBox tbEa, decimal tot)
    {
        if (SplitQtyView)
        {
            SplitQty(tot, _jpCnt, out var box, out var ea);
            tbBox.Text = FmtN(box);
            tbEa.Text = FmtN(ea);
        }
        else
        {
            tbBox.Text = "";
            tbEa.Text = FmtN(tot);
        }
    }

    private void ApplyQtyRule()
    {
        try
        {
            // '2' is the rule used when QTY_ORDER has no setting of its own.
            _qtyRule = AppSetting.QtyRuleOf("QTY_ORDER", '2');
            bool useBox = QtyRule.UseBoxQty(_qtyRule);
            bool split = SplitQtyView;
            string hdrOrder = "발주량";
            if (_hdOrBox is not null)
            {
                _hdOrBox.Visible = useBox;
                _hdOrBox.Text = split ? hdrOrder : "발주박스수";
            }
            if (txtOrBox is not null) txtOrBox.Visible = useBox;
            if (_hdOrQty is not null)
            {
                _hdOrQty.Visible = !split;
                _hdOrQty.Text = hdrOrder;
            }
            // This runs after the Visible settings above. Anything it places ends up visible, so
            // which cells it places decides what shows.
            LayoutInputRow(useBox, split);
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                int idx = col.Index;
                if (idx == G_ORBOX)
                {
                    GridColumnChooser.SetSystemHidden(col, !useBox);
                    col.HeaderText = (split ? "발주량 박스" : "발주박스수");
                }
                else if (idx == G_OR)
                {
                    col.HeaderText = (split ? "발주량 낱개" : hdrOrder);
                }
                else if (Array.IndexOf(TOT_COLS, idx) >= 0)
                {
                    GridColumnChooser.SetSystemHidden(col, split);
                }
                else if (Array.IndexOf(SPLIT_COLS, idx) >= 0)
                {
                    GridColumnChooser.SetSystemHidden(col, !split);
                }
            }
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            if (split)
            {
                // In split mode, each pack/loose column pair is shown under one group caption. The
                // total columns are hidden and the split columns are shown above.
                GridGroupHeader.Attach(dgv, new (string, int[])[]
                {
                    ("3개월평균", new int[2] { G_AVG_B, G_AVG_E }),
                    ("전월매출", new int[2] { G_PREV_B, G_PREV_E }),
                    ("당월매출", new int[2] { G_DANG_B, G_DANG_E }),
                    ("현재고", new int[2] { G_HUN_B, G_HUN_E }),
                    ("소요량", new int[2] { G_SO_B, G_SO_E }),
                    ("발주량", new int[2] { G_ORBOX, G_OR }),
                    ("납품량", new int[2] { G_OUT_B, G_OUT_E }),
                    ("입고량", new int[2] { G_IB_B, G_IB_E })
                }, null);
            }
            else
            {
                GridGroupHeader.Detach(dgv);
                // The header height returns to 28 once the group header is removed.
                dgv.ColumnHeadersHeight = 28;
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, so a failure partway leaves the layout half applied.
            ErrorLogger.Log("frmDN1150.ApplyQtyRule", ex);
        }
    }

    private void ProMaxNo()
    {
        string ymd = Combine();
        string cust = txtCustCd.Text.Trim();
        // This keeps the Items.Clear and the Text change from starting ProSearch through
        // SelectedIndexChanged. The early return still passes through finally, which resets the
        // flag.
        _suppressJun = true;
        try
        {
            cboJUNNO.Items.Clear();
            if (cust.Length == 0) return;
            using var cn = DbHelper.GetMainConnection();
            var nos = cn.Query<int>("SELECT junno_115 FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C GROUP BY junno_115 ORDER BY junno_115", new
            {
                S = AppGlobals.SaupCd,
                Y = ymd,
                C = cust
            }).AsList();
            foreach (int n in nos)
            {
                cboJUNNO.Items.Add(n.ToString());
            }
            // This selects the lowest existing voucher number, since the query sorts ascending, or
            // "1" when the date and customer have none.
            cboJUNNO.Text = ((nos.Count > 0) ? nos[0].ToString() : "1");
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1150.ProMaxNo", ex);
        }
        finally
        {
            _suppressJun = false;
        }
    }

    private void cboJUNNO_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_formShown && !_suppressJun)
        {
            ProSearch();
        }
    }

    private void cboJUNNO_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Val yields 0 for blank or non-numeric text, so no search runs without a usable
            // voucher number. Focus moves to the product name either way.
            if (txtCustCd.Text.Trim().Length > 0 && (int)Math.Round(Conversion.Val((cboJUNNO.Text ?? "").Trim())) != 0)
            {
                ProSearch();
                txtJEPUM.Focus();
            }
            else
            {
                txtJEPUM.Focus();
            }
        }
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void ProSearch()
    {
        string ymd = Combine();
        string cust = txtCustCd.Text.Trim();
        int jno = (int)Math.Round(Conversion.Val((cboJUNNO.Text ?? "").Trim()));
        // The customer is checked before the date. Both early returns leave the grid and cursor
        // untouched.
        if (cust.Length == 0)
        {
            MessageBox.Show("매입거래처를 먼저 입력하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        if (!IsYmd8(ymd))
        {
            lblStatus.Text = "  발주일을 확인하세요 (YYYY/MM/DD)";
            return;
        }
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is cleared before the query, so after an error it stays empty.
            dgv.Rows.Clear();
            SetPeriodHeaders(ymd);
            using var cn = DbHelper.GetMainConnection();
            HdrRow h = cn.QueryFirstOrDefault<HdrRow>("SELECT TOP 1 sacd_115 AS sacd, center_115 AS center, buse_115 AS buse FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J", new
            {
                S = AppGlobals.SaupCd,
                Y = ymd,
                C = cust,
                J = jno
            });
            // With no matching header row, the hidden combos keep their previous selection.
            if (h is not null)
            {
                SelectByCode(cboSacd, _saMap, h.sacd);
                SelectByCode(cboCENTER, _centerMap, h.center);
                SelectByCode(cboBuse, _buseMap, h.buse);
            }
            // Quantities are stored as a pack part plus a loose part. Each is turned into a total
            // count with cnt_020, so 2 packs, 3 loose and 12 per pack give 27. Lines whose item
            // has no WJ020 row drop out of the join.
            List<LineRow> rows = cn.Query<LineRow>("SELECT jpcd_115 AS jpcd, eabarcode_020 AS barcode, jpnm_020 AS jpnm, unit_020 AS unit, danwi_020 AS danwi020, gubun_115 AS gubun,        CASE WHEN orbox_115<>0 THEN 'BOX' ELSE 'EA' END AS danwi115,        (junbox3_115 * cnt_020 + junea3_115) AS junea3,        (junbox2_115 * cnt_020 + junea2_115) AS junea2,        (junbox1_115 * cnt_020 + junea1_115) AS junea1,        (junpbox_115 * cnt_020 + junpea_115) AS junpea,        (junbox_115  * cnt_020 + junea_115)  AS junea,        (hunbox_115  * cnt_020 + hunea_115)  AS hunea,        (dangbox_115 * cnt_020 + dangea_115) AS dangea,        (sobox_115   * cnt_020 + soea_115)   AS soea,        (orbox_115   * cnt_020 + orea_115)   AS orea,        orbox_115 AS orboxOnly, orea_115 AS oreaOnly,        (outbox_115  * cnt_020 + outea_115)  AS outea,        outbox_115 AS outboxOnly, outea_115 AS outeaOnly, boxqty_115 AS ibboxOnly, eaqty_115 AS ibeaOnly, cnt_020 AS cnt,        outymd_115 AS outymd, (boxqty_115 * cnt_020 + eaqty_115) AS ea, inymd_115 AS inymd,        vat_020 AS vatgb, ormemo_115 AS ormemo, outmemo_115 AS outmemo   FROM WJ115, WJ020  WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND jpcd_115=jpcd_020  ORDER BY seq_115 ASC", new
            {
                S = AppGlobals.SaupCd,
                Y = ymd,
                C = cust,
                J = jno
            }).AsList();
            bool useBox = QtyRule.UseBoxQty(_qtyRule);
            foreach (LineRow lr in rows)
            {
                // Under the pack rule, the order's pack part and loose part are shown separately.
                // Otherwise the whole total goes in the order column and the pack column shows 0.
                decimal orBoxV = useBox ? lr.orboxOnly.GetValueOrDefault(0m) : 0m;
                decimal orEaV = (useBox ? lr.oreaOnly.GetValueOrDefault(0m) : lr.orea.GetValueOrDefault(0m));
                // The values are positional and must follow the order the columns were added in,
                // from 품번 through 납품참고. The 입수 column and the pack/loose columns are filled
                // afterwards.
                int ri = dgv.Rows.Add(SS(lr.jpcd), SS(lr.barcode), SS(lr.jpnm), SS(lr.unit), SS(lr.danwi020), SS(lr.gubun), SS(lr.danwi115), FmtN(lr.junea3), FmtN(lr.junea2), FmtN(lr.junea1), FmtN(lr.junpea), FmtN(lr.junea), FmtN(lr.hunea), FmtN(lr.dangea), FmtN(lr.soea), FmtN(orEaV), FmtN(lr.outea), YmdDash(SS(lr.outymd)), FmtN(lr.ea), YmdDash(SS(lr.inymd)), SS(lr.vatgb), SS(lr.ormemo), FmtN(orBoxV), SS(lr.outmemo));
                DataGridViewRow r = dgv.Rows[ri];
                FillSplitCells(r, lr.cnt.GetValueOrDefault(0m));
                // The delivery and receipt pack/loose cells take the stored parts as they are, not
                // a split of the total.
                r.Cells[G_OUT_B].Value = FmtN(lr.outboxOnly);
                r.Cells[G_OUT_E].Value = FmtN(lr.outeaOnly);
                r.Cells[G_IB_B].Value = FmtN(lr.ibboxOnly);
                r.Cells[G_IB_E].Value = FmtN(lr.ibeaOnly);
                ApplyConfirmedLock(r);
            }
            // With no saved lines, the voucher box is blanked under suppression so it does not
            // search again. ProSearchStock then fills the grid, and the status count reflects
            // those rows.
            if (rows.Count == 0)
            {
                _suppressJun = true;
                try
                {
                    cboJUNNO.Text = "";
                }
                finally
                {
                    _suppressJun = false;
                }
                ProSearchStock(cn, ymd, cust);
                lblStatus.Text = $"  신규 발주계획 — 상품 {dgv.Rows.Count:#,##0}건  /  {YmdDash(ymd)}";
            }
            else
            {
                lblStatus.Text = $"  조회 완료 — 발주명세 {rows.Count:#,##0}건  /  {YmdDash(ymd)}  전표 {jno}";
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1150.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void SetPeriodHeaders(string acYmd)
    {
        // An unparsable date leaves all headers as they were.
        if (!DateTime.TryParseExact(acYmd, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
        {
            return;
        }
        // The month headers run four, three and two months back, with the previous month as 전월매출.
        // An order month of 05 gives 01, 02, 03, and 04 for the previous month.
        dgv.Columns[G_M3].HeaderText = d.AddMonths(-4).ToString("MM");
        dgv.Columns[G_M2].HeaderText = d.AddMonths(-3).ToString("MM");
        dgv.Columns[G_M1].HeaderText = d.AddMonths(-2).ToString("MM");
        dgv.Columns[G_PREVSALE].HeaderText = "전월매출";
        dgv.Columns[G_AVG].HeaderText = "3개월평균";
        dgv.Columns[G_AVG].ToolTipText = d.AddMonths(-4).ToString("MM") + "·" + d.AddMonths(-3).ToString("MM") + "·" + d.AddMonths(-2).ToString("MM") + "월 매출 평균";
        dgv.Columns[G_PREVSALE].ToolTipText = d.AddMonths(-1).ToString("MM") + "월 매출";
        foreach (int c in new int[2] { G_AVG_B, G_AVG_E })
        {
            dgv.Columns[c].ToolTipText = dgv.Columns[G_AVG].ToolTipText;
        }
        foreach (int c2 in new int[2] { G_PREV_B, G_PREV_E })
        {
            dgv.Columns[c2].ToolTipText = dgv.Columns[G_PREVSALE].ToolTipText;
        }
        if (_hdM3 is not null)
        {
            _hdM3.Text = dgv.Columns[G_M3].HeaderText;
            _hdM2.Text = dgv.Columns[G_M2].HeaderText;
            _hdM1.Text = dgv.Columns[G_M1].HeaderText;
            _hdPrev.Text = dgv.Columns[G_PREVSALE].HeaderText;
        }
    }
}

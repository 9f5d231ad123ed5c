/*
 * Saves, deletes, prints and exports a purchase order held in the grid, and stores the form's
 * window position. ProSave checks the header and grid, refuses confirmed orders through
 * IsConfirmedOrder, and takes the next order number when none is set. It then updates or inserts
 * one WJ115 row per line with a positive quantity, pricing each through CalcOrderAmount and
 * ProDangaSearch on one shared connection, and removes rows no longer in the grid. ProDelete makes
 * the same confirmation check before removing the whole order. Both rely on Combine, ParseN and
 * VisibleRowCount to read the screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 매입발주서(frmDN1150) — 저장·삭제·출력·엑셀 및 보조 기능.
    /// </summary>
    public partial class frmDN1150 : Form
    {
        // 발주량/박스 칸은 납품·입고 확정된 행에서 편집 불가
        private void dgv_CellBeginEditLock(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Only the order EA and order box columns are locked; header rows (index -1) and every
            // other column pass through untouched.
            if (e.RowIndex < 0 || (e.ColumnIndex != G_OR && e.ColumnIndex != G_ORBOX))
            {
                return;
            }
            // When IsConfirmedRow reports the row as confirmed, cancelling the event stops the
            // edit before it starts.
            if (IsConfirmedRow(dgv.Rows[e.RowIndex]))
            {
                e.Cancel = true;
            }
        }

        // 납품/입고 확정 여부 확인(화면 → DB 순)
        private bool IsConfirmedOrder(string acYmd, string custCd, int junno, string verb)
        {
            bool outDone = false;
            bool inDone = false;
            // Any single row with a non-blank delivery date or receipt date marks the whole order
            // as confirmed, not just that row.
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                if (Convert.ToString(row.Cells[G_OUTYMD].Value ?? "").Trim().Length > 0)
                {
                    outDone = true;
                }
                if (Convert.ToString(row.Cells[G_INYMD].Value ?? "").Trim().Length > 0)
                {
                    inDone = true;
                }
            }

            // The database is asked only when the grid shows nothing confirmed and an order number
            // exists; order number 0 means a new order that has no stored rows yet.
            if (!outDone && !inDone && junno > 0)
            {
                try
                {
                    // The query counts rows whose trimmed delivery or receipt date is non-blank,
                    // and ISNULL turns an empty result into 0 so both counts are always numbers.
                    using (SqlConnection cn = DbHelper.GetMainConnection())
                    {
                        (int, int) counts = cn.QueryFirstOrDefault<(int, int)>(
                            "SELECT ISNULL(SUM(CASE WHEN LTRIM(RTRIM(ISNULL(outymd_115,'')))<>'' THEN 1 ELSE 0 END),0),        ISNULL(SUM(CASE WHEN LTRIM(RTRIM(ISNULL(inymd_115,'')))<>'' THEN 1 ELSE 0 END),0)   FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J",
                            new { S = AppGlobals.SaupCd, Y = acYmd, C = custCd, J = junno });
                        outDone = counts.Item1 > 0;
                        inDone = counts.Item2 > 0;
                    }
                }
                catch (Exception ex)
                {
                    // A query failure is logged but not rethrown, so both flags keep their grid
                    // values and the caller goes on as if the order were unconfirmed.
                    ErrorLogger.Log("frmDN1150.IsConfirmedOrder", ex);
                }
            }

            // Delivery is checked before receipt, so when both are set the user sees the delivery
            // message; verb is placed into the message to name the blocked action.
            if (outDone)
            {
                MessageBox.Show("이미 납품 확정된 자료입니다. " + verb + " 할 수 없습니다.", this.Text);
                return true;
            }
            if (inDone)
            {
                MessageBox.Show("이미 입고 확정된 자료입니다. " + verb + " 할 수 없습니다.", this.Text);
                return true;
            }
            return false;
        }

        // 발주량(EA/BOX) 중 하나라도 0 보다 크고 음수가 없으면 true
        private bool IsOrderQtyPositive(DataGridViewRow gr)
        {
            // Blank or unparsable cells read as 0 through ParseN.
            decimal qEa = ParseN(Convert.ToString(gr.Cells[G_OR].Value));
            // When the quantity rule does not use boxes, the box cell is ignored and counted as 0.
            decimal qBox = QtyRule.UseBoxQty(_qtyRule) ? ParseN(Convert.ToString(gr.Cells[G_ORBOX].Value)) : 0m;
            // Any negative quantity makes the row invalid even if the other one is positive: EA 5
            // with box -1 gives false, while EA 0 with box 2 gives true.
            if (qEa < 0m || qBox < 0m)
            {
                return false;
            }
            return qEa > 0m || qBox > 0m;
        }

        private void ProSave()
        {
            // EndEdit commits the cell being typed in, so its value is read below and not lost.
            dgv.EndEdit();
            string ymd = Combine();
            string custCd = txtCustCd.Text.Trim();
            // Val reads the leading number of the combo text, so a blank combo gives 0, which
            // later means a new order needing a fresh number.
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJUNNO.Text ?? "").Trim()));
            string center = CodeOf(cboCENTER);
            string buse = CodeOf(cboBuse);
            string sacd = CodeOf(cboSacd);
            // The price grade is upper-cased here; DangbCol later maps anything outside A to H to
            // grade A.
            string danGb = (cboDanGb.Text ?? "A").Trim().ToUpper();

            if (!IsYmd8(ymd))
            {
                MessageBox.Show("발주일을 확인하세요.", this.Text);
                return;
            }
            if (custCd.Length == 0)
            {
                MessageBox.Show("매입처를 입력하세요.", this.Text);
                txtCustNm.Focus();
                return;
            }
            if (VisibleRowCount() <= 0)
            {
                MessageBox.Show("저장할 발주 자료가 없습니다.", this.Text);
                return;
            }
            // Runs after the header checks so the confirmation message is shown only for an order
            // that could otherwise be saved.
            if (IsConfirmedOrder(ymd, custCd, junno, "수정"))
            {
                return;
            }

            // At least one row must carry a positive quantity and no negative one, or nothing is
            // written at all.
            bool anyQty = false;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (!row.IsNewRow && IsOrderQtyPositive(row))
                {
                    anyQty = true;
                    break;
                }
            }
            if (!anyQty)
            {
                MessageBox.Show("발주량(0 보다 큰 수량)이 입력된 품목이 없습니다.", this.Text);
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    // A new order takes the highest stored number for this business, date and
                    // customer plus one; with no rows yet MAX returns null, which becomes 0 and
                    // gives order number 1.
                    if (junno == 0)
                    {
                        int? maxNo = cn.ExecuteScalar<int?>(
                            "SELECT MAX(junno_115) FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C",
                            new { S = AppGlobals.SaupCd, Y = ymd, C = custCd });
                        junno = maxNo.GetValueOrDefault(0) + 1;
                        // The flag is held true only while the combo text is written, and finally
                        // lowers it even if the assignment throws.
                        _suppressJun = true;
                        try
                        {
                            cboJUNNO.Text = junno.ToString();
                        }
                        finally
                        {
                            _suppressJun = false;
                        }
                    }

                    List<int> savedSeqs = new List<int>();
                    // seq counts every non-new grid row, including rows skipped below, so stored
                    // sequence numbers follow grid positions and can have gaps.
                    int seq = 0;
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (row.IsNewRow) continue;
                        seq++;

                        string jpcd = Convert.ToString(row.Cells[G_JPCD].Value ?? "").Trim();
                        string danwi = Convert.ToString(row.Cells[G_DANWI].Value ?? "").Trim();
                        string vatgb = Convert.ToString(row.Cells[G_VATGB].Value ?? "").Trim();
                        string ormemo = Convert.ToString(row.Cells[G_MEMO].Value ?? "").Trim();
                        string outmemo = Convert.ToString(row.Cells[G_OUTMEMO].Value ?? "").Trim();
                        // A blank unit is stored as EA.
                        if (danwi.Length == 0)
                        {
                            danwi = "EA";
                        }

                        decimal m3 = ParseN(Convert.ToString(row.Cells[G_M3].Value));
                        decimal m2 = ParseN(Convert.ToString(row.Cells[G_M2].Value));
                        decimal m1 = ParseN(Convert.ToString(row.Cells[G_M1].Value));
                        decimal avg = ParseN(Convert.ToString(row.Cells[G_AVG].Value));
                        decimal prevSale = ParseN(Convert.ToString(row.Cells[G_PREVSALE].Value));
                        decimal hun = ParseN(Convert.ToString(row.Cells[G_HUN].Value));
                        decimal dangSale = ParseN(Convert.ToString(row.Cells[G_DANGSALE].Value));
                        decimal so = ParseN(Convert.ToString(row.Cells[G_SO].Value));
                        decimal orEa = ParseN(Convert.ToString(row.Cells[G_OR].Value));
                        decimal orBox = QtyRule.UseBoxQty(_qtyRule) ? ParseN(Convert.ToString(row.Cells[G_ORBOX].Value)) : 0m;

                        // Rows without a valid quantity are skipped after seq has already
                        // advanced, so their sequence number is left out of savedSeqs and any
                        // stored row with it is removed by the DELETE below.
                        if (!IsOrderQtyPositive(row)) continue;

                        decimal gaEa, gaBox;
                        // Prices are looked up on the open connection; a lookup failure is
                        // rethrown from ProDangaSearch and ends the save in the catch below.
                        decimal hap = CalcOrderAmount(cn, custCd, jpcd, danGb, orEa, orBox, out gaEa, out gaBox);
                        decimal vat, amt;
                        // For taxable rows the total hap is split into tax and net: hap 10,000
                        // gives vat 1,000 (10% truncated) and amt 9,000; other rows keep amt equal
                        // to hap and vat 0.
                        if (vatgb == "과세")
                        {
                            vat = Math.Truncate(hap * 0.1m);
                            amt = hap - vat;
                        }
                        else
                        {
                            vat = 0m;
                            amt = hap;
                        }

                        bool useBox = QtyRule.UseBoxQty(_qtyRule);
                        savedSeqs.Add(seq);

                        // One parameter object feeds both the UPDATE and the INSERT, so both
                        // statements write the same values; the per-period box fields are always
                        // 0.
                        var prm = new
                        {
                            S = AppGlobals.SaupCd,
                            Y = ymd,
                            C = custCd,
                            J = junno,
                            seq,
                            jp = jpcd,
                            danwi,
                            eJ3 = m3,
                            eJ2 = m2,
                            eJ1 = m1,
                            eJp = avg,
                            eJ0 = prevSale,
                            eHun = hun,
                            eDang = dangSale,
                            eSo = so,
                            eOr = orEa,
                            eEaGa = gaEa,
                            bJ3 = 0m,
                            bJ2 = 0m,
                            bJ1 = 0m,
                            bJp = 0m,
                            bJ0 = 0m,
                            bHun = 0m,
                            bDang = 0m,
                            bSo = 0m,
                            bOr = useBox ? orBox : 0m,
                            bBoxGa = useBox ? gaBox : 0m,
                            amt,
                            vat,
                            hap,
                            center,
                            vatgb,
                            gubun = "매입",
                            buse,
                            sacd,
                            ormemo,
                            outmemo,
                            U = AppGlobals.EmpCd
                        };

                        // The update targets the row by business, date, customer, order number and
                        // sequence; the order quantity is also written into the out and qty
                        // columns.
                        int updated = cn.Execute(
                            "UPDATE WJ115 SET jpcd_115=@jp, danwi_115=@danwi, junea3_115=@eJ3, junea2_115=@eJ2, junea1_115=@eJ1, junpea_115=@eJp, junea_115=@eJ0, hunea_115=@eHun, dangea_115=@eDang, soea_115=@eSo, orea_115=@eOr, outea_115=@eOr, eaqty_115=@eOr, eaga_115=@eEaGa, junbox3_115=@bJ3, junbox2_115=@bJ2, junbox1_115=@bJ1, junpbox_115=@bJp, junbox_115=@bJ0, hunbox_115=@bHun, dangbox_115=@bDang, sobox_115=@bSo, orbox_115=@bOr, outbox_115=@bOr, boxqty_115=@bOr, boxga_115=@bBoxGa, amt_115=@amt, vat_115=@vat, hap_115=@hap, center_115=@center, vatgb_115=@vatgb, gubun_115=@gubun, buse_115=@buse, sacd_115=@sacd, ormemo_115=@ormemo, outmemo_115=@outmemo, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND seq_115=@seq",
                            prm);
                        // No row matched, so the line is new and is inserted with dno 'C', chk 0
                        // and the current time in the timestamp columns.
                        if (updated <= 0)
                        {
                            cn.Execute(
                                "INSERT INTO WJ115 (saup_115,ymd_115,custcd_115,junno_115,dno_115,seq_115,jpcd_115,danwi_115,junea3_115,junea2_115,junea1_115,junpea_115,junea_115,hunea_115,dangea_115,soea_115,orea_115,outea_115,eaqty_115,eaga_115,junbox3_115,junbox2_115,junbox1_115,junpbox_115,junbox_115,hunbox_115,dangbox_115,sobox_115,orbox_115,outbox_115,boxqty_115,boxga_115,amt_115,vat_115,hap_115,center_115,gubun_115,vatgb_115,chk_115,sacd_115,buse_115,ormemo_115,outmemo_115,sys_user,sys_insert,sys_update,sys_delete) VALUES (@S,@Y,@C,@J,'C',@seq,@jp,@danwi,@eJ3,@eJ2,@eJ1,@eJp,@eJ0,@eHun,@eDang,@eSo,@eOr,@eOr,@eOr,@eEaGa,@bJ3,@bJ2,@bJ1,@bJp,@bJ0,@bHun,@bDang,@bSo,@bOr,@bOr,@bOr,@bBoxGa,@amt,@vat,@hap,@center,@gubun,@vatgb,0,@sacd,@buse,@ormemo,@outmemo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                prm);
                        }
                    }

                    // The guard skips the cleanup when nothing was saved; here savedSeqs always
                    // holds at least one entry because anyQty was checked earlier.
                    if (savedSeqs.Count > 0)
                    {
                        // Dapper expands the list into an IN clause, so stored lines whose
                        // sequence was not saved in this pass, such as rows deleted from the grid,
                        // are removed.
                        cn.Execute(
                            "DELETE FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND seq_115 NOT IN @Seqs",
                            new { S = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno, Seqs = savedSeqs });
                    }
                }

                MessageBox.Show("정상적으로 저장되었습니다.", this.Text);
                // The order is reloaded from the database so the grid shows what was actually
                // stored.
                ProSearch();
                txtCustNm.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private decimal CalcOrderAmount(SqlConnection cn, string cust, string jp, string danGb, decimal qEa, decimal qBox, out decimal gaEa, out decimal gaBox)
        {
            // The EA price is always looked up; the box price only when the quantity rule uses
            // boxes, otherwise gaBox stays 0 and box quantity adds nothing.
            gaEa = ProDangaSearch(cn, cust, jp, "EA", danGb);
            gaBox = 0m;
            if (QtyRule.UseBoxQty(_qtyRule))
            {
                gaBox = ProDangaSearch(cn, cust, jp, "BOX", danGb);
                // Example: 10 EA at 500 plus 2 boxes at 12,000 gives 29,000 before QtyRule.Won is
                // applied.
                return QtyRule.Won(qEa * gaEa + qBox * gaBox);
            }
            return QtyRule.Won(qEa * gaEa);
        }

        // 단가: 매입처별 단가(WJ070) 우선, 없으면 품목 등급단가(WJ020)
        private decimal ProDangaSearch(SqlConnection cn, string cust, string jp, string danwi, string danGb)
        {
            decimal price = 0m;
            try
            {
                // The unit match ignores case; anything other than EA is treated as a box price.
                bool isEa = string.Equals(danwi, "EA", StringComparison.OrdinalIgnoreCase);
                // The column name comes only from the two fixed choices here, with the customer
                // and item passed as parameters.
                string custCol = isEa ? "eaga_070" : "boxga_070";
                // A missing customer row and a stored null both become 0.
                price = cn.ExecuteScalar<decimal?>(
                    "SELECT " + custCol + " FROM WJ070 WHERE saup_070=@S AND custcd_070=@C AND jpcd_070=@J",
                    new { S = AppGlobals.SaupCd, C = cust, J = jp }).GetValueOrDefault(0m);
                // A customer price of 0 counts as no price, so the item's grade price in WJ020 is
                // used instead.
                if (price == 0m)
                {
                    string gradeCol = DangbCol(danGb, !isEa);
                    if (gradeCol != null)
                    {
                        price = cn.ExecuteScalar<decimal?>(
                            "SELECT " + gradeCol + " FROM WJ020 WHERE jpcd_020=@J",
                            new { J = jp }).GetValueOrDefault(0m);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150.ProDangaSearch", ex);
                // The error is logged and rethrown so the caller's save stops instead of pricing
                // the line at 0.
                throw;
            }
            return price;
        }

        private static string DangbCol(string danGb, bool isBox)
        {
            // The grade is trimmed and upper-cased so input such as " c " matches.
            string grade = (danGb ?? "").Trim().ToUpper();
            // Any grade that is not exactly one letter from A to H, including blank, falls back to
            // A.
            if (grade.Length != 1 || "ABCDEFGH".IndexOf(grade) < 0)
            {
                grade = "A";
            }
            // Example: grade C for boxes gives boxgac_020, and for EA gives eagac_020.
            return (isBox ? "boxga" : "eaga") + grade.ToLower() + "_020";
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Deletion needs a Yes in the confirmation dialog before anything is checked or
            // removed.
            if (DeleteConfirm.Show("삭제 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ProDelete();
            }
        }

        private void ProDelete()
        {
            string ymd = Combine();
            string custCd = txtCustCd.Text.Trim();
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJUNNO.Text ?? "").Trim()));
            // The date must be a valid yyyyMMdd and the customer non-blank, since both are part of
            // the delete key.
            if (!IsYmd8(ymd) || custCd.Length == 0)
            {
                MessageBox.Show("발주일/매입처를 확인하세요.", this.Text);
                return;
            }
            // With an empty grid the call returns without any message.
            if (VisibleRowCount() <= 0)
            {
                return;
            }
            if (IsConfirmedOrder(ymd, custCd, junno, "삭제"))
            {
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    // Every line of this order number is deleted in one statement, not only the
                    // lines shown in the grid.
                    cn.Execute(
                        "DELETE FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J",
                        new { S = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno });
                }
                // The screen is cleared only after the delete succeeds; on error the grid and
                // header stay as they were.
                dgv.Rows.Clear();
                txtCustNm.Text = "";
                txtCustCd.Text = "";
                cboDanGb.Text = "";
                cboJUNNO.Text = "";
                SelectByCode(cboCENTER, _centerMap, "");
                SelectByCode(cboSacd, _saMap, "");
                SelectByCode(cboBuse, _buseMap, "");
                ClearEntry();
                MessageBox.Show("삭제 되었습니다.", this.Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("출력 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DoPrint();
            }
        }

        private void DoPrint()
        {
            // Printing needs at least one non-new grid row; the actual output is produced by
            // DoOrderPrint.
            if (VisibleRowCount() <= 0)
            {
                MessageBox.Show("출력할 자료가 없습니다.", this.Text);
                return;
            }
            DoOrderPrint();
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("엑셀 변환 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DoExcel();
            }
        }

        private void DoExcel()
        {
            // Export needs at least one non-new grid row before DoOrderExcel runs.
            if (VisibleRowCount() <= 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", this.Text);
                return;
            }
            DoOrderExcel();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        // 발주일 yyyyMMdd
        private string Combine()
        {
            // Each part is left-padded with zeros, so month 3 and day 7 become 03 and 07; the
            // result is checked afterwards by IsYmd8.
            return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>
        /// Counts grid rows excluding the new-row placeholder, so a grid showing only the empty
        /// entry row counts as 0.
        /// </summary>
        private int VisibleRowCount()
        {
            int count = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (!row.IsNewRow)
                {
                    count++;
                }
            }
            return count;
        }

        private static string SS(string s)
        {
            // Null becomes an empty string before trimming.
            return (s ?? "").Trim();
        }

        private static bool IsYmd8(string s)
        {
            DateTime dt;
            // Exact parsing rejects impossible dates such as month 13 or day 32 as well as any
            // length other than eight characters.
            return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
        }

        // yyyyMMdd → yy-MM-dd
        private static string YmdDash(string s)
        {
            s = (s ?? "").Trim();
            // Only an eight-digit string is reformatted to yy-MM-dd from characters 3-4, 5-6 and
            // 7-8; anything else is returned trimmed and unchanged.
            if (s.Length == 8 && IsAllDigit(s))
            {
                return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
            }
            return s;
        }

        private static bool IsAllDigit(string s)
        {
            // char.IsDigit also accepts non-ASCII Unicode decimal digits.
            foreach (char ch in s)
            {
                if (!char.IsDigit(ch))
                {
                    return false;
                }
            }
            // An empty string returns false even though no character failed.
            return s.Length > 0;
        }

        private static string FmtN(decimal v)
        {
            // Zero is shown as an empty cell rather than 0.
            if (v == 0m)
            {
                return "";
            }
            // Thousands are grouped and up to two decimals shown, so 1234.5 becomes 1,234.5.
            return v.ToString("#,##0.##");
        }

        private static string FmtN(decimal? v)
        {
            // A null value is treated as 0 and therefore shown blank.
            return FmtN(v.GetValueOrDefault(0m));
        }

        private static decimal ParseN(string s)
        {
            decimal value;
            // Commas are removed before parsing, so 1,234 gives 1234; null, blank or unparsable
            // text gives 0.
            if (decimal.TryParse((s ?? "").Replace(",", "").Trim(), out value))
            {
                return value;
            }
            return 0m;
        }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if it does not exist yet.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null)
                    {
                        return;
                    }
                    // Position and size are stored as DWORD values, matching what RestoreSettings
                    // reads back.
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch
            {
            }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet, and the form then keeps
                // its designer bounds.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null)
                    {
                        return;
                    }
                    // Missing values fall back to 20, 20, 1500 and 820; width and height are never
                    // allowed below MinimumSize.
                    SetBounds(
                        Convert.ToInt32(key.GetValue("FORM_LEFT", 20)),
                        Convert.ToInt32(key.GetValue("FORM_TOP", 20)),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
                }
            }
            catch
            {
            }
        }
    }
}

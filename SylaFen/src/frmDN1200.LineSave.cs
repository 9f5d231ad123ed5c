/*
 * Saves sales-slip lines for a customer and date, keeps the slip header row in step with the grid,
 * and writes per-customer exception prices. SaveLineImmediate inserts one line and refreshes the
 * header inside a single transaction. It then runs the summary procedures and a log insert on the
 * same connection but outside that transaction, and finally calls the MirrorSave hook.
 * SaveSpecialPrice writes each price on its own connection, updating first and inserting when no
 * row matched. CurrentLines and the small properties read the grid and header controls for other
 * parts of the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    public partial class frmDN1200 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Looks up a unit price and a count for each distinct non-empty code in one query. Dapper
        /// expands the list parameter into an IN list. It returns an empty map when no usable code
        /// is given. If the query fails, the error is logged and whatever was read so far is
        /// returned.
        /// </summary>
        static Dictionary<string, (decimal Ibeaga, decimal Cnt)> LoadIbGaBatch(SqlConnection cn, SqlTransaction tx, List<string> jpcds)
        {
            var res = new Dictionary<string, (decimal, decimal)>();
            var uniq = new List<string>();
            var seen = new HashSet<string>();
            foreach (var j in jpcds)
                if (!string.IsNullOrEmpty(j) && seen.Add(j)) uniq.Add(j);
            if (uniq.Count == 0) return res;
            try
            {
                var rows = cn.Query<(string jpcd, decimal? eaga, decimal? cnt)>(
                    "SELECT jpcd_020, eagaa_020, cnt_020 FROM WJ020 WHERE jpcd_020 IN @J",
                    new { J = uniq }, transaction: tx);
                foreach (var r in rows)
                {
                    // Result keys are trimmed, but the input codes are not, so a caller must trim
                    // its codes before looking them up.
                    string k = (r.jpcd ?? "").Trim();
                    decimal ea = r.eaga ?? 0m, cn_ = r.cnt ?? 0m;
                    // A count of zero or below, or a null count, is stored as 1, so callers can
                    // divide by it.
                    if (cn_ <= 0) cn_ = 1;
                    // A later row with the same trimmed key overwrites an earlier one.
                    res[k] = (ea, cn_);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.LoadIbGaBatch", ex); }
            return res;
        }

        /// <summary>입금기준가 합계/부가세/공급가(절사, 부가세=합계-공급가).</summary>
        static void CalcIb(decimal ibeaga, decimal tot, decimal vat, ref decimal ibamt, ref decimal ibvat, ref decimal ibhap)
        {
            // Only the total goes through QtyRule.Won. Supply and tax are split from it, so they
            // always add back to that total.
            ibhap = QtyRule.Won(ibeaga * tot);
            if (vat != 0m)
            {
                // The supply amount is truncated, not rounded, and the tax takes the remainder.
                // For a total of 1000, 1000/1.1 = 909.09 truncates to 909, so the tax is 91.
                ibamt = Math.Truncate(ibhap / 1.1m);
                ibvat = ibhap - ibamt;
            }
            else { ibvat = 0m; ibamt = ibhap; }
        }

        /// <summary>
        /// Returns false when a check fails or the transactional part throws. Errors in the summary
        /// procedures after the commit are only logged and still return true.
        /// </summary>
        bool SaveLineImmediate(string jpcd, string danwi, string gubun, decimal box, decimal ea,
            decimal tot, decimal eaga, decimal amt, decimal vat, decimal hap,
            string vatgb, string memo, bool isFirst, decimal boxga = 0m)
        {
            // The cached search key is cleared before any check, so it is reset even when the save
            // is refused.
            _lastSearchKey = "";
            string acymd = CurAcYmd();
            if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return false; }
            var custcd = (txtCustCd.Text ?? "").Trim();
            if (custcd.Length == 0) return false;
            // Val reads the leading number of the combo text. Text that is empty or not numeric
            // gives 0, which means a new slip number is allocated below.
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            if (!CheckCenterBuse()) return false;
            if (!PassSaveGates(acymd, custcd, junno)) return false;
            string center = CenterCd(), buse = BuseCd(), sacd = SaCdForSave();
            int chasu = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboChasu.Text ?? "").Trim()));
            string dangb = (cboDanGb.Text ?? "").Trim().ToUpper();
            // When no kind is given, a negative total makes the line a return ("반품") and anything
            // else a sale ("매출").
            if (gubun.Length == 0) gubun = hap < 0 ? "반품" : "매출";
            if (danwi.Length == 0) danwi = "EA";
            // Any value other than "과세", including an empty one, is stored as "면세".
            vatgb = vatgb.Trim() == "과세" ? "과세" : "면세";
            // Zero-kind lines keep their quantities but carry no money amounts.
            if (IsZeroGubun(gubun)) { amt = 0; vat = 0; hap = 0; }

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    using (var tx = cn.BeginTransaction())
                    {
                        decimal eagaa = 0m, cnt = 0m, ibamt = 0m, ibvat = 0m, ibhap = 0m;
                        // ReadCost and CalcIb run inside the transaction, so the base cost used
                        // for the line is read under the same transaction as the insert.
                        ReadCost(cn, tx, jpcd, ref eagaa, ref cnt);
                        CalcIb(eagaa, tot, vat, ref ibamt, ref ibvat, ref ibhap);
                        // The cost-based amounts are zeroed after CalcIb as well, so a zero-kind
                        // line stores no amounts of either kind.
                        if (IsZeroGubun(gubun)) { ibamt = 0; ibvat = 0; ibhap = 0; }

                        if (junno == 0)
                        {
                            // The new slip number is the highest one for this business, date and
                            // customer plus 1, or 1 when none exists.
                            junno = cn.ExecuteScalar<int?>(
                                "SELECT ISNULL(MAX(junno_120),0)+1 FROM " + Tb("WJ120") + " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                                new { SAUP = SaupOf("WJ120"), Y = acymd, C = custcd }, transaction: tx) ?? 1;
                            // _suppressJun is true only while the combo is written and is reset
                            // right after.
                            _suppressJun = true;
                            cboJunNo.Text = junno.ToString();
                            _suppressJun = false;
                        }
                        // The line sequence is numbered within this one slip and starts at 1.
                        int seq = cn.ExecuteScalar<int?>(
                            "SELECT ISNULL(MAX(seq_120),0)+1 FROM " + Tb("WJ120") + " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                            new { SAUP = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno }, transaction: tx) ?? 1;

                        InsertWj120(cn, tx, acymd, custcd, junno, seq, jpcd, danwi, cnt, box, ea, tot, eagaa, eaga,
                            amt, vat, hap, center, GubunToDb(gubun), vatgb, buse, sacd, chasu, dangb,
                            ibamt, ibvat, ibhap, memo, false, null, 0, 0, 0, 0, boxga);
                        // The header is updated in the same transaction as the line, so the line
                        // and its header commit together. If an exception is thrown before Commit,
                        // disposing the transaction rolls both back.
                        UpsertWJ1201(cn, tx, acymd, custcd, junno);
                        tx.Commit();
                    }

                    // These calls run after the commit. A failure here is logged without undoing
                    // the saved line.
                    try
                    {
                        // The car variant runs one summary procedure. The other path runs four
                        // procedures and passes the global business code rather than SaupOf.
                        if (IsCar)
                            cn.Execute("EXEC pg_CAR320_summary @S,@Y,@C,@U",
                                new { S = SaupOf("WJ320"), Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                        else
                        {
                            cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                                new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                            cn.Execute("EXEC pg_WJ310_sum @S,@Y,@Ce,@J,@U",
                                new { S = AppGlobals.SaupCd, Y = acymd, Ce = center, J = jpcd, U = AppGlobals.EmpCd });
                            cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U",
                                new { S = AppGlobals.SaupCd, C = custcd, U = AppGlobals.EmpCd });
                            cn.Execute("EXEC pg_WJ120_buse @S,'2',@Y,@C,@U",
                                new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                        }
                        // The log is written with no transaction, since the transaction has
                        // already been committed and disposed.
                        SaveLog(cn, null, acymd, "ProSaveMax", custcd, junno);
                    }
                    catch (Exception ex) { ErrorLogger.Log("frmDN1200.SaveLineImmediate.proc", ex); }
                }

                // MirrorSave runs only after the connection is closed and the line has been
                // committed.
                MirrorSave(acymd, junno);
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1200.SaveLineImmediate", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
                return false;
            }
        }

        /// <summary>예외 단가 행 즉시 저장. SaveSpecialOnGridSave=true 일 때만 동작.</summary>
        void SaveGridSpecialPrices()
        {
            // Each qualifying row is saved through its own connection and transaction, so a
            // failure on one row does not stop the others.
            if (!SaveSpecialOnGridSave) return;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                string jpcd = Conversions.ToString(row.Cells[0].Value ?? "").Trim();
                decimal eaga = ParseN(row.Cells[9].Value);
                // A row is saved only when it has a code, a nonzero price in column 9 and a
                // nonzero quantity in column 8.
                if (jpcd.Length > 0 && eaga != 0 && ParseN(row.Cells[8].Value) != 0)
                    SaveSpecialPrice(jpcd, eaga);
            }
        }

        /// <summary>예외 단가 즉시 저장(직판=WJ060 / 중상·영업=WJ061). UPDATE→없으면 INSERT.</summary>
        void SaveSpecialPrice(string jpcd, decimal eaga)
        {
            // Nothing is written when any of these three settings blocks price changes.
            if (FixGb.Length > 0 || HeaderDateOnly || LockDanga) return;
            // The sales type shown in the customer label chooses the table. For any value other
            // than the three handled here, the transaction commits with no writes.
            string sales = Conversions.ToString(lblCustMg.Text ?? "").Trim();
            string custcd = (txtCustCd.Text ?? "").Trim();
            if (custcd.Length == 0 || jpcd.Length == 0) return;
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                using (var tx = cn.BeginTransaction())
                {
                    if (sales == "직판")
                    {
                        // A zero price is never stored for direct-sale customers.
                        if (eaga != 0)
                        {
                            int n060 = cn.Execute("UPDATE " + Tb("WJ060") + " SET eaga_060=@E, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                                new { SAUP = SaupOf("WJ060"), E = eaga, C = custcd, J = jpcd }, transaction: tx);
                            if (n060 <= 0)
                                cn.Execute("INSERT INTO " + Tb("WJ060") + " (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                    new { SAUP = SaupOf("WJ060"), C = custcd, J = jpcd, E = eaga, U = AppGlobals.EmpCd }, transaction: tx);
                        }
                    }
                    else if (sales == "중상" || sales == "영업")
                    {
                        // This branch writes even a zero price. It resets boxga to 0 and stores
                        // the employee code in sys_delete.
                        int n061 = cn.Execute("UPDATE " + Tb("WJ061") + " SET boxga_061=0, eaga_061=@E, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J",
                            new { SAUP = SaupOf("WJ061"), E = eaga, U = AppGlobals.EmpCd, C = custcd, J = jpcd }, transaction: tx);
                        if (n061 <= 0)
                            cn.Execute("INSERT INTO " + Tb("WJ061") + " (saup_061,custcd_061,jpcd_061,boxga_061,eaga_061,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                new { SAUP = SaupOf("WJ061"), C = custcd, J = jpcd, E = eaga, U = AppGlobals.EmpCd }, transaction: tx);
                    }
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged but not shown to the user.
                ErrorLogger.Log("frmDN1200.SaveSpecialPrice", ex);
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction. It updates the slip's header row and inserts one
        /// when the update matched nothing.
        /// </summary>
        void UpsertWJ1201(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno)
        {
            // The summary takes column 1 of the first non-new row. With 3 visible rows it reads
            // "name외 2건".
            int cnt = VisibleRowCount();
            string item = "";
            if (cnt > 0)
            {
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    if (r.IsNewRow) continue;
                    string jp = Conversions.ToString(r.Cells[1].Value ?? "").Trim();
                    item = jp;
                    break;
                }
                if (cnt > 1) item += "외 " + (cnt - 1).ToString() + "건";
            }
            string memoTxt = (Notice1Ctl.Text ?? "").Trim();
            item = SafeText(item, 100);
            memoTxt = SafeText(memoTxt, 100);

            // When the grid has no visible rows, delchk is set to 1.
            int n = cn.Execute(
                "UPDATE " + Tb("WJ1201") + " SET delchk_1201=@dc, item_1201=@it, memo_1201=@memo, sys_delete=@user, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new { SAUP = SaupOf("WJ1201"), dc = cnt <= 0 ? 1 : 0, it = item, memo = memoTxt, user = AppGlobals.EmpCd, Y = acymd, C = custcd, J = junno },
                transaction: tx);
            if (n <= 0)
            {
                // ymdseq is counted across all customers for the business and date, unlike the
                // slip and line numbers.
                int ymdseq = cn.ExecuteScalar<int?>(
                    "SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM " + Tb("WJ1201") + " WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                    new { SAUP = SaupOf("WJ1201"), Y = acymd }, transaction: tx) ?? 1;
                // A new header starts with sale and kum at 0.
                cn.Execute(
                    "INSERT INTO " + Tb("WJ1201") + " (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@seq,@C,@J,@it,0,0,@memo,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user)",
                    new { SAUP = SaupOf("WJ1201"), Y = acymd, seq = ymdseq, C = custcd, J = junno, it = item, memo = memoTxt, user = AppGlobals.EmpCd },
                    transaction: tx);
            }
            // The second memo is written only when this is enabled and the table has the memo1
            // column.
            if (SaveNotice2 && SaleTables.HasColumn(Tb("WJ1201"), "memo1_1201"))
            {
                string memo1 = SafeText((Notice2Ctl.Text ?? "").Trim(), 100);
                cn.Execute("UPDATE " + Tb("WJ1201") + " SET memo1_1201=@m2 WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                    new { m2 = memo1, SAUP = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno }, transaction: tx);
            }
        }

        /// <summary>
        /// The employee code fills both sacd and sys_user. Any error, including a missing table, is
        /// swallowed, so logging never breaks a save.
        /// </summary>
        void SaveLog(SqlConnection cn, SqlTransaction tx, string ymd, string action, string custcd, int junno)
        {
            try
            {
                // Unlike the other queries here, the table name is not passed through Tb.
                cn.Execute("INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,@P,@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, P = LogPgId, G = action, C = custcd, J = junno }, transaction: tx);
            }
            catch { }
        }

        /// <summary>dgv에서 입력된 전표 라인 추출.</summary>
        protected List<SaleLine> CurrentLines()
        {
            // Grid rows without a code, or with a zero quantity in column 8, are skipped. The
            // result holds quantities, unit, kind, VAT flag and memo but no prices or amounts.
            var list = new List<SaleLine>();
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                string jpcd = Conversions.ToString(r.Cells[0].Value ?? "").Trim();
                decimal tot = ParseN(Conversions.ToString(r.Cells[8].Value ?? ""));
                if (jpcd.Length == 0 || tot == 0) continue;
                list.Add(new SaleLine
                {
                    JpCd = jpcd,
                    Danwi = Conversions.ToString(r.Cells[3].Value ?? "").Trim(),
                    Gubun = Conversions.ToString(r.Cells[4].Value ?? "").Trim(),
                    Cnt = ParseN(Conversions.ToString(r.Cells[5].Value ?? "")),
                    Box = ParseN(Conversions.ToString(r.Cells[6].Value ?? "")),
                    Ea = ParseN(Conversions.ToString(r.Cells[7].Value ?? "")),
                    Tot = tot,
                    VatGb = Conversions.ToString(r.Cells[13].Value ?? "").Trim(),
                    Memo = Conversions.ToString(r.Cells[14].Value ?? "").Trim()
                });
            }
            return list;
        }

        /// <summary>상단 메모 텍스트.</summary>
        protected string MemoText => (Notice1Ctl.Text ?? "").Trim();
        protected string Memo1Text => (Notice2Ctl.Text ?? "").Trim();
        /// <summary>메모가 TextBox 또는 ComboBox인 곳을 자동으로 지원한다.</summary>
        Control Notice1Ctl => _txtNotice1 != null ? (Control)_txtNotice1 : cboMemo;
        Control Notice2Ctl => _txtNotice2 != null ? (Control)_txtNotice2 : cboMemo1;

        /// <summary>단가구분 텍스트(저장용).</summary>
        protected string DanGbText => (cboDanGb.Text ?? "").Trim().ToUpper();
        /// <summary>차수.</summary>
        protected int ChasuValue => (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboChasu.Text ?? "").Trim()));

        /// <summary>
        /// Empty virtual hooks. MirrorSave is called after a line has been saved successfully.
        /// </summary>
        protected virtual void MirrorSave(string acymd, int junno) { }
        protected virtual void MirrorDelete(string acymd, int junno) { }

        void ProSaveAll()
        {
            // Exception prices are written and the grid reloaded only when the grid save succeeds.
            // Focus then returns to the customer name field.
            if (SaveGridCore(true))
            {
                SaveGridSpecialPrices();
                ProSearch(true);
                txtCustNm.Focus();
                txtCustNm.SelectAll();
            }
        }
    }
}

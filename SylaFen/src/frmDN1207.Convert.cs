/*
 * Runs the whole conversion. It checks the date, both customer codes and that the grid holds
 * product rows, asks for confirmation, copies the grid and writes the sales voucher and then the
 * purchase voucher inside one transaction. The summary procedures and the WJ950 log run after the
 * commit on the same connection. Each of them catches and logs its own errors, so a failure there
 * leaves the saved vouchers in place. The grid is then searched again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    // ===== DoConvert =====
    public partial class frmDN1207
    {
        private void DoConvert()
        {
            // CurYmd pads each box, so a month typed as "3" becomes "03". IsYmd8 then rejects any
            // combination that is not a real calendar day.
            string acymd = CurYmd();
            if (!IsYmd8(acymd))
            {
                MessageBox.Show("일자가 잘 못 되었습니다. 다시 입력하세요.", Text);
                return;
            }
            string buyCustCd  = CdText(cboBuyCd);
            string saleCustCd = CdText(cboSaleCd);

            if (saleCustCd.Length == 0)
            {
                MessageBox.Show("매출처를 입력 후 저장하세요.", Text);
                cboSaleNm.Focus();
                return;
            }
            if (buyCustCd.Length == 0)
            {
                MessageBox.Show("매입처를 입력 후 저장하세요.", Text);
                cboBuyNm.Focus();
                return;
            }
            if (VisibleRowCount() <= 0)
            {
                MessageBox.Show("상품 조회 후 저장하세요.", Text);
                return;
            }

            var confirm = MessageBox.Show("일괄 자료 전환 진행 하겠습니까?", Text,
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (confirm != DialogResult.Yes) return;

            int junnoSale = 0, junnoBuy = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                // 그리드 스냅샷(UI 스레드)
                List<GridLine> lines = SnapshotRows();

                using (var cn = DbHelper.GetMainConnection())
                {
                    // If either save throws, the using block disposes the transaction without
                    // Commit. That rolls back the WJ120/WJ1201 rows already written together with
                    // any WJ110 rows.
                    using (var tx = cn.BeginTransaction())
                    {
                        // 매출전표(매출처) → 매입전표(매입처)를 한 트랜잭션으로 저장
                        junnoSale = ProSaveSale(cn, tx, acymd, saleCustCd, lines);
                        junnoBuy  = ProSaveIBGo(cn, tx, acymd, buyCustCd, lines);
                        tx.Commit();
                    }
                    // 전표(WJ120/WJ110) INSERT 후 WJ310/WJ320 재집계
                    RunSummary(cn, acymd, saleCustCd);
                    RunSummary(cn, acymd, buyCustCd);

                    // WJ950 전환 로그
                    SaveLog(cn, acymd, "frmDN1207-전환", saleCustCd, junnoSale);
                    SaveLog(cn, acymd, "frmDN1207-전환", buyCustCd,  junnoBuy);
                }

                // The repeated search reads WJ120 for the same business unit and date, which now
                // also holds the sales rows just inserted.
                ProSearch();
                MessageBox.Show($"{cboSaleNm.Text} 매출전표 {junnoSale}, {cboBuyNm.Text} 매입전표 {junnoBuy} 로 저장 되었습니다.",
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1207.DoConvert", ex);
                MessageBox.Show("전환 오류: " + ex.Message + Environment.NewLine + "(저장되지 않았습니다)",
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}

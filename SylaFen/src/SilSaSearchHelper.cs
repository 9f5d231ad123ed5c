/*
 * Looks up the stocktaking slips recorded on one date for the current business unit, one row per
 * center and slip number with the summed counted quantity and the center name, and lets the user
 * pick one in frmSearchSilSa. A query error is logged and shown, and an empty result is reported.
 * In both cases, as on cancel, the caller gets null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 실사전표 검색 (frmDN1800 [실사전표] 버튼) — 실사일의 WJ180 전표(센터·전표번호별 실사수량 합)를
    /// frmSearchSilSa 로 보여 주고, 고른 전표를 돌려준다. 없거나 취소하면 null.
    /// </summary>
    internal static class SilSaSearchHelper
    {
        public static SilSaResult? Pick(string ymd, IWin32Window owner)
        {
            List<SilSaRow> rows;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // The center name comes through a LEFT JOIN under MAX, so a slip whose center has
                // no 'M' code row in WJ010 still appears, with a null name.
                rows = cn.Query<SilSaRow>(
                    "SELECT t.ymd_180 AS Ymd, t.center_180 AS CenterCd, MAX(c.name_010) AS CenterNm, t.junno_180 AS Junno, SUM(t.silsaea_180) AS Cnt " +
                    "  FROM WJ180 t LEFT JOIN WJ010 c ON c.saup_010=@S AND c.gubun_010='M' AND c.code_010=t.center_180 " +
                    " WHERE t.saup_180=@S AND t.ymd_180=@Y " +
                    " GROUP BY t.ymd_180, t.center_180, t.junno_180 ORDER BY t.center_180, t.junno_180",
                    new { S = AppGlobals.SaupCd, Y = ymd }).ToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("SilSaSearchHelper.Pick", ex);
                MessageBox.Show(owner, "실사전표 조회 오류: " + ex.Message, "실사전표 검색");
                return null;
            }
            if (rows.Count == 0)
            {
                MessageBox.Show(owner, "실사일에 등록된 실사전표가 없습니다.", "실사전표 검색");
                return null;
            }
            using var f = new frmSearchSilSa(rows);
            return f.ShowDialog(owner) == DialogResult.OK ? f.SelectedResult : null;
        }
    }
}

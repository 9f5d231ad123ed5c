/*
 * Lists customers matching the search controls in a grid and loads one chosen customer into the
 * edit controls. It also checks required fields before a save. ProSearchList builds one SQL string
 * from fixed text plus optional AND clauses with Dapper parameters and fills dgv. When loadFirst
 * is set, it selects row 0, copies that row's code into _fdsCustCd and calls ProSearchOne.
 * ProSearchOne reads that customer by WorkSaup and _fdsCustCd, checks Scope, then copies each
 * column into a control through S and SetComboByCode. PassRequired stops at the first empty
 * required control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;

namespace SylaFen;

public partial class frmDN0030 : Form
{
    /// <summary>
    /// loadFirst selects and loads the first row afterwards, and notify adds a count message box.
    /// Any exception is logged and shown here instead of propagating.
    /// </summary>
    private void ProSearchList(bool loadFirst, bool notify)
    {
        try
        {
            // Stays true while the grid is cleared, refilled and the first row is loaded; the
            // finally block resets it even when the query throws.
            _suppressRowLoad = true;
            Cursor = Cursors.WaitCursor;
            dgv.Rows.Clear();
            lblStatus.Text = "";

            using (var conn = DbHelper.GetMainConnection())
            {
                // A blank or whitespace-only search adds no text filter, because it is trimmed to
                // empty before the check below.
                string search = txtMSearch.Text.Trim();
                // The three WJ010 joins pick names by gubun_010 'M', 'P' and 'C' for the center,
                // department and car codes. LEFT JOIN keeps customers with no match, and ISNULL
                // turns a missing name into "". Two empty address parts give " ", which S later
                // trims to "".
                string sql = @"SELECT j.*,
 ISNULL(wm.name_010,'') AS centernm,
 ISNULL(wp.name_010,'') AS busenm,
 ISNULL(wc.name_010,'') AS carnm,
 ISNULL(ws.sanm_050,'')  AS sanm,
 ISNULL(j.addr11_030,'') + ' ' + ISNULL(j.addr12_030,'') AS addr1,
 ISNULL(j.addr21_030,'') + ' ' + ISNULL(j.addr22_030,'') AS addr2
FROM WJ030 j
 LEFT JOIN WJ010 wm ON wm.saup_010=j.saup_030 AND wm.gubun_010='M' AND wm.code_010=j.center_030
 LEFT JOIN WJ010 wp ON wp.saup_010=j.saup_030 AND wp.gubun_010='P' AND wp.code_010=j.buse_030
 LEFT JOIN WJ010 wc ON wc.saup_010=j.saup_030 AND wc.gubun_010='C' AND wc.code_010=j.car_030
 LEFT JOIN WJ050 ws ON ws.saup_050=j.saup_030 AND ws.sacd_050=j.sacd_030
WHERE j.saup_030 = @saup ";

                // User input enters the SQL only as parameters; the text appended below is fixed
                // apart from the column name in ScopeCol.Sacd.
                var parms = new DynamicParameters();
                parms.Add("saup", WorkSaup);

                if (!string.IsNullOrEmpty(search))
                {
                    // One pattern is tested against eight columns: searching "12" becomes "%12%"
                    // and matches a row if any of them contains "12". Any % or _ the user types
                    // still acts as a LIKE wildcard.
                    sql += " AND (custcd_030 LIKE @s OR sangho_030 LIKE @s OR taxno_030 LIKE @s " +
                           " OR telno1_030 LIKE @s OR telno2_030 LIKE @s " +
                           " OR hold_030 LIKE @s OR send_030 LIKE @s OR name_030 LIKE @s) ";
                    parms.Add("s", "%" + search + "%");
                }
                if (!string.IsNullOrEmpty(cboCustGbSearch.Text.Trim()))
                {
                    // Only customers of the chosen group are included.
                    sql += " AND custgb_030 = @cg";
                    parms.Add("cg", cboCustGbSearch.Text.Trim());
                }
                if (!string.IsNullOrEmpty(cboBucdSearch.Text.Trim()))
                {
                    sql += " AND buse_030 = @bu";
                    parms.Add("bu", cboBucdSearch.Text.Trim());
                }
                if (!string.IsNullOrEmpty(cboSearchCarCd.Text.Trim()))
                {
                    sql += " AND car_030 = @car";
                    parms.Add("car", cboSearchCarCd.Text.Trim());
                }
                if (!string.IsNullOrEmpty(cboSearchSaCd.Text.Trim()))
                {
                    sql += " AND sacd_030 = @sa";
                    parms.Add("sa", cboSearchSaCd.Text.Trim());
                }
                // Without HasStaffCols the foreign-staff combo is ignored even if it has text.
                if (HasStaffCols && !string.IsNullOrEmpty(cboSearchFrnCd.Text.Trim()))
                {
                    sql += " AND sacdfrn_030 = @frn";
                    parms.Add("frn", cboSearchFrnCd.Text.Trim());
                }
                // The column check keeps the clause out of the SQL when WJ030 has no webuser_030.
                // ISNULL(...,0) = 1 treats a NULL flag as not a web user.
                if (chkWebSearch.Checked && AppGlobals.IsQuatafen && SaleTables.HasColumn("WJ030", "webuser_030"))
                {
                    sql += " AND ISNULL(webuser_030,0) = 1";
                }

                if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
                {
                    sql += " AND stop_030 = @st";
                    parms.Add("st", cboStopGb.Text.Trim());
                }
                if (!string.IsNullOrEmpty(cboCustMgGbSearch.Text.Trim()))
                {
                    sql += " AND custmg_030 = @cm";
                    parms.Add("cm", cboCustMgGbSearch.Text.Trim());
                }
                // The staff scope is always ANDed in, so a different code chosen in cboSearchSaCd
                // combines with it and returns no rows.
                if (Scope.HasSacd)
                {
                    sql += " AND " + ScopeCol.Sacd + " = @scopeSa";
                    parms.Add("scopeSa", Scope.Sacd);
                }

                sql += optSortCode.Checked ? " ORDER BY custcd_030 ASC" : " ORDER BY sangho_030 ASC";

                // Non-generic Dapper Query yields dynamic rows that implement IDictionary<string,
                // object>, which the cast below relies on.
                var rows = conn.Query(sql, parms);
                int count = 0;
                foreach (var row in rows)
                {
                    var d = (IDictionary<string, object>)row;
                    // Values are positional and must follow dgv's column order. Joined names and
                    // combined addresses are shown in place of raw codes.
                    int r = dgv.Rows.Add(
                        S(d, "custcd_030"), S(d, "sangho_030"), S(d, "name_030"),
                        S(d, "upte_030"),   S(d, "jong_030"),   S(d, "taxno_030"),
                        S(d, "juminno_030"),
                        S(d, "telno1_030"), S(d, "telno2_030"), S(d, "faxno_030"),
                        S(d, "stymd_030"),  S(d, "edymd_030"),
                        S(d, "ibgb_030"),   S(d, "slgb_030"),   S(d, "gbvat_030"),
                        S(d, "myung_030"),
                        S(d, "centernm"),   S(d, "busenm"),     S(d, "sanm"),
                        S(d, "zip1_030"),   S(d, "addr1"),
                        S(d, "zip2_030"),   S(d, "addr2"),
                        S(d, "custgb_030"), S(d, "hankum_030"),
                        S(d, "memo_030"),   S(d, "stop_030"),
                        S(d, "carnm"),      S(d, "danwi_030"),  S(d, "vat_030"));

                    // The code kept in Tag is what selection reads back into _fdsCustCd,
                    // independent of the cell text.
                    dgv.Rows[r].Tag = S(d, "custcd_030");
                    // Only an exact trimmed "중단" turns the row red.
                    if (S(d, "stop_030") == "중단")
                        dgv.Rows[r].DefaultCellStyle.ForeColor = Color.Red;
                    count++;
                }
                // For example, 1234 rows shows "DataCount : 1,234".
                lblStatus.Text = $"DataCount : {count:#,##0}";
            }

            // The first row is loaded only when the grid has rows and loadFirst is set.
            // ProSearchOne runs while _suppressRowLoad is still true.
            if (dgv.Rows.Count > 0 & loadFirst)
            {
                dgv.ClearSelection();
                dgv.Rows[0].Selected = true;
                dgv.CurrentCell = dgv.Rows[0].Cells[0];
                _fdsCustCd = dgv.Rows[0].Tag?.ToString();
                ProSearchOne();
            }
            else if (!loadFirst)
            {
                // With loadFirst false, the grid is left with no selected row. An empty grid with
                // loadFirst true needs no action.
                dgv.ClearSelection();
            }

            // The count shown comes from dgv.Rows.Count, which equals count after the loop.
            if (notify)
                MessageBox.Show($"조회가 완료되었습니다. ({dgv.Rows.Count:#,##0}건)",
                    "거래처등록", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, "거래처등록",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            _suppressRowLoad = false;
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// A missing key or null value yields ""; anything else is ToString'd and trimmed, so a numeric
    /// 1 becomes "1".
    /// </summary>
    private static string S(IDictionary<string, object> d, string key)
        => d.ContainsKey(key) ? d[key]?.ToString()?.Trim() ?? "" : "";

    // =========================================================================
    //   ProSearchOne : 단건 JOIN 조회
    // =========================================================================
    public void ProSearchOne()
    {
        // Exceptions here are only logged, so the controls may be left partly filled with no
        // message.
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // 영업사원명 / 본점 상호 / 사업장명을 한 쿼리에 포함
                string sql = @"SELECT j.*,
       wsa.sanm_050     AS _sanm,
       wbon.sangho_030  AS _bonnm,
       wsaup.sangho_000 AS _saupnm
  FROM WJ030 j
  LEFT JOIN WJ050 wsa  ON wsa.saup_050   = j.saup_030 AND wsa.sacd_050    = j.sacd_030
  LEFT JOIN WJ030 wbon ON wbon.saup_030  = j.saup_030 AND wbon.custcd_030 = j.boncd_030
  LEFT JOIN WJ000 wsaup ON wsaup.code_000 = j.saup_030
 WHERE j.saup_030 = @saup AND j.custcd_030 = @cd";
                // _fdsCustCd must be set before the call. No matching row clears every field
                // through ClearAllFields(true).
                var row = conn.QueryFirstOrDefault(sql, new { saup = WorkSaup, cd = _fdsCustCd.Trim() });
                if (row == null) { ClearAllFields(true); return; }
                var d = (IDictionary<string, object>)row;

                // 담당사원 권한 범위 밖 거래처는 표시하지 않는다.
                if (Scope.HasSacd && S(d, ScopeCol.Sacd) != Scope.Sacd)
                {
                    // The early return leaves the previously shown customer's values in the
                    // controls.
                    MessageBox.Show(Scope.DenyMessage, "거래처등록", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                txtCustCd.Text = S(d, "custcd_030");
                // Computed from the loaded code; later it forces the stop combo to "중단" for codes
                // that fail CodeInputRule.
                _codeInvalid = !CodeInputRule.IsValid(txtCustCd.Text);
                txtSangho.Text = S(d, "sangho_030");
                txtSeSangho.Text = S(d, "sesangho_030");
                txtName.Text = S(d, "name_030");
                cboCustGb.Text = null; cboCustGb.Text = S(d, "custgb_030");   // null first, as in SetComboByCode
                cboGubun.Text = null; cboGubun.Text = S(d, "custmg_030");     // null after 거래처구분, whose 매입처 sets 영업
                txtUpte.Text = S(d, "upte_030");
                txtJong.Text = S(d, "jong_030");

                // 사업자번호: '-' 제거 후 000-00-00000 형식으로 재포맷
                string taxno = S(d, "taxno_030").Replace("-", "").Trim();
                // Dashes are stripped and re-inserted 3-2-5: "123-45-67890" becomes "1234567890",
                // then "123-45-67890". Any other length is shown without dashes.
                txtTaxNo.Text = (taxno.Length == 10)
                    ? taxno.Substring(0, 3) + "-" + taxno.Substring(3, 2) + "-" + taxno.Substring(5, 5)
                    : taxno;

                string jumin = S(d, "juminno_030");
                // The second part needs all 13 characters. A 10-character value fills only the
                // first six into txtJumin1 and leaves txtJumin2 empty.
                txtJumin1.Text = jumin.Length >= 6 ? jumin[..6] : jumin;
                txtJumin2.Text = jumin.Length >= 13 ? jumin.Substring(6, 7) : "";

                txtTelno1.Text = S(d, "telno1_030");
                txtTelno2.Text = S(d, "telno2_030");
                txtFaxNo.Text = S(d, "faxno_030");
                txtZip1.Text = S(d, "zip1_030");
                txtZip2.Text = S(d, "zip2_030");
                txtAddr11.Text = S(d, "addr11_030");
                txtAddr12.Text = S(d, "addr12_030");
                txtAddr21.Text = S(d, "addr21_030");
                txtAddr22.Text = S(d, "addr22_030");

                string stymd = S(d, "stymd_030");
                // The value is split 4-2-2 by position. A 6-character value fills year and month
                // and leaves the day empty.
                txtSTYY.Text = stymd.Length >= 4 ? stymd[..4] : "";
                txtSTMM.Text = stymd.Length >= 6 ? stymd.Substring(4, 2) : "";
                txtSTDD.Text = stymd.Length >= 8 ? stymd.Substring(6, 2) : "";

                string edymd = S(d, "edymd_030");
                txtEDYY.Text = edymd.Length >= 4 ? edymd[..4] : "";
                txtEDMM.Text = edymd.Length >= 6 ? edymd.Substring(4, 2) : "";
                txtEDDD.Text = edymd.Length >= 8 ? edymd.Substring(6, 2) : "";

                cboGBVAT.Text = cboGBVAT1.Text = cboMYUNG.Text = cboIBGB.Text = cboSLGB.Text = null;   // as in SetComboByCode
                cboGBVAT.Text = S(d, "gbvat_030");
                string gbvat1 = S(d, "gbvat1_030");
                // An exact item match is selected by index; otherwise the raw text is placed in
                // the combo.
                int _gi = cboGBVAT1.Items.IndexOf(gbvat1);
                if (_gi >= 0) cboGBVAT1.SelectedIndex = _gi;
                else cboGBVAT1.Text = gbvat1;
                cboMYUNG.Text = S(d, "myung_030");
                cboIBGB.Text = S(d, "ibgb_030");
                cboSLGB.Text = S(d, "slgb_030");
                cboOrGb.Text = S(d, "orgb_030");
                txtFmcode.Text = S(d, "fmcode_030");
                // Both textboxes receive the same fmcode_030 value.
                txtFmCode.Text = S(d, "fmcode_030");
                txtWebPw.Text = S(d, "pass_030");
                // Only the exact text "1" checks the box. The box is disabled when WJ030 lacks the
                // column, and then the value is empty.
                chkWebUser.Checked = S(d, "webuser_030") == "1";
                chkWebUser.Enabled = SaleTables.HasColumn("WJ030", "webuser_030");
                txtDamName.Text = S(d, "damname_030");
                txtDamTelNo.Text = S(d, "damtelno_030");
                txtDamEmail.Text = S(d, "damemail_030");
                string lbl = S(d, "label_030");
                // Anything other than "발행", including empty, selects index 1.
                cboLabel.SelectedIndex = lbl == "발행" ? 0 : 1;
                txtYakName.Text = S(d, "yakname_030");
                txtEmail.Text = S(d, "email_030");
                txtOrderSeq.Text = S(d, "seq_030");
                txtTaxJong.Text = S(d, "taxjong_030");

                SetComboByCode(cboCenterCd, cboCenterNm, S(d, "center_030"));
                SetComboByCode(cboBuseCd, cboBuseNm, S(d, "buse_030"));
                SetComboByCode(cboCarCd, cboCarNm, S(d, "car_030"));
                SetComboByCode(cboTeamCd, cboTeamNm, S(d, "team_030"));
                SetComboByCode(cboSuGbCd, cboSuGbNm, S(d, "sugb_030"));
                cboSaNm.Text = cboSaCd.Text = null;   // as in SetComboByCode
                // The salesperson name comes from the WJ050 join instead of SetComboByCode, so it
                // shows even when the code is not in the combo's list.
                cboSaCd.Text = S(d, "sacd_030");
                cboSaNm.Text = S(d, "_sanm");          // ← JOIN 결과
                SetComboByCode(cboFrnCd, cboFrnNm, S(d, "sacdfrn_030"));
                SetComboByCode(cboGumaeCd, cboGumaeNm, S(d, "sacdgumae_030"));

                cboBonCd.Text      = S(d, "boncd_030");
                txtBonNm.Text      = S(d, "_bonnm");   // ← JOIN 결과
                txtSaUpCd.Text     = S(d, "saup_030");
                txtSaUpNm.Text     = S(d, "_saupnm");  // ← JOIN 결과

                // 코드 규칙에 맞지 않는 거래처는 '중단'으로 표시한다.
                cboStop.Text = null; cboStop.Text = _codeInvalid ? "중단" : S(d, "stop_030");

                cboVat.Text = cboDANWI.Text = null;   // as in SetComboByCode
                cboVat.Text = S(d, "vat_030");
                cboDANWI.Text = S(d, "danwi_030");
                // Numeric text is shown with thousands separators; other text is left unchanged.
                txtHanKum.Text = FormatNumber(S(d, "hankum_030"));
                txtMemo.Text = S(d, "memo_030");
                cboMiSu.Text = S(d, "misu_030");
                chkYak.Checked = (Val(S(d, "yakchk_030")) != 0);
                cboCustType.Text = cboCustUpte.Text = null;   // as in SetComboByCode
                cboCustType.Text = S(d, "custtype_030");
                cboCustUpte.Text = S(d, "custupte_030");
                cboSMS.Text = S(d, "sms_030");
            }
        }
        catch (Exception ex)
        {
            // No message is shown; the user only sees fields that were not updated.
            ErrorLogger.Log("frmDN0030.ProSearchOne", ex);
        }
    }

    /// <summary>
    /// The code and name combos are assumed to hold parallel lists, so the code's index selects the
    /// matching name; an unknown code or a shorter name list leaves the name empty. Both are first
    /// cleared with Text = null: "" keeps the old index under Mono, and choosing that item again
    /// would not copy its code.
    /// </summary>
    private void SetComboByCode(ComboBox cboCd, ComboBox cboNm, string code)
    {
        cboNm.Text = cboCd.Text = null;
        cboCd.Text = code;
        int idx = cboCd.Items.IndexOf(code);
        if (idx >= 0 && idx < cboNm.Items.Count)
            cboNm.SelectedIndex = idx;
        else
            cboNm.Text = "";
    }

    private string FormatNumber(string s)
    {
        // Parses with the current culture: "1234567.5" gives "1,234,567.5" and "1000" gives
        // "1,000". Text that fails to parse is returned unchanged.
        if (decimal.TryParse(s, out decimal d)) return d.ToString("#,##0.##");
        return s;
    }

    // =========================================================================
    //   필수항목 검증
    // =========================================================================
    private bool PassRequired()
    {
        // (컨트롤, 알림에 표시할 항목명)
        (Control ctl, string label)[] required =
        {
            (txtCustCd,   "코드"),
            (txtSangho,   "상호"),
            (cboCustGb,   "고객구분"),
            (cboGubun,    "운영구분"),
            (cboVat,      "과세구분"),
            (cboBuseNm,   "영업부서"),
            (cboSaNm,     "담당사원"),
            (cboCenterNm, "물류센터"),
        };

        // Controls are checked in array order and only the first empty one is reported, so the
        // user fixes one field per save attempt.
        foreach (var (ctl, label) in required)
        {
            // A null entry is skipped and does not count as empty.
            if (ctl == null) continue;
            // Whitespace-only text counts as empty.
            string v = (ctl.Text ?? "").Trim();
            if (v.Length == 0)
            {
                MessageBox.Show(
                    $"{label}을(를) 입력하세요." + Environment.NewLine + "필수항목이 빠져 저장할 수 없습니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // 해당 입력칸이 탭 페이지 안에 있으면 그 탭을 먼저 선택하고 커서 위치
                try
                {
                    // The tab is switched only when the control's direct parent is a TabPage.
                    // Errors from switching or focusing are swallowed, so the method still returns
                    // false.
                    if (ctl.Parent is TabPage tp && tcMain != null)
                        tcMain.SelectedTab = tp;
                    if (ctl.Visible && ctl.Enabled) ctl.Focus();
                }
                catch { }
                return false;
            }
        }
        return true;
    }

}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

public partial class frmDN0030 : Form
{
    /// <summary>
    /// AddRange appends without clearing, so this must run only once per form or the fixed lists
    /// get duplicate entries.
    /// </summary>
    private void ProSetCombo()
    {
        try
        {
            cboCustGbSearch.Items.AddRange(new Object[] { "", "매출처", "매입처", "매출입" });
            cboCustGbSearch.SelectedIndex = 1;
            cboSLGB.Items.AddRange(new Object[] { "A", "B", "C", "D", "E", "F", "G", "H" });
            cboIBGB.Items.AddRange(new Object[] { "A", "B", "C", "D", "E", "F", "G", "H" });
            cboGBVAT.Items.AddRange(new Object[] { "월발행", "일발행", "구간" });
            cboGBVAT1.Items.AddRange(new Object[] { "월발행", "일발행", "구간" });
            cboMYUNG.Items.AddRange(new Object[] { "발행", "미발행" });
            cboCustGb.Items.AddRange(new Object[] { "매출처", "매입처", "매출입" });
            cboGubun.Items.AddRange(new Object[] { "직판", "중상", "영업" });
            cboOrGb.Items.AddRange(new Object[] { "", "시장사입", "일일식품" });
            cboStop.Items.AddRange(new Object[] { "거래", "중단" });
            cboStopGb.Items.AddRange(new Object[] { "", "거래", "중단" });
            cboStopGb.SelectedIndex = 1;
            cboVat.Items.AddRange(new Object[] { "과세", "면세", "별도" });
            cboDANWI.Items.AddRange(new Object[] { "B/E", "BOX", "EA" });
            cboMiSu.Items.AddRange(new Object[] { "관리", "미관리" });
            cboMiSu.SelectedIndex = 0;
            LoadSaupList();
            LoadSaupCombos();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.ProSetCombo", ex);
        }
    }

    /// <summary>
    /// 콤보 재구성 — 한 커넥션에서 쿼리를 일괄 선적재(ComboBatch)한 뒤 FillComboPair/FillComboSingle 로 채운다.
    /// </summary>
    private void LoadSaupCombos()
    {
        try
        {
            // The business code is placed inside SQL string literals, so single quotes are
            // doubled, e.g. O'K becomes O''K.
            String sauC = WorkSaup.Replace("'", "''");
            String sP = "saup_010='" + sauC + "' AND ";
            String sqlB = "SELECT code_010, name_010 FROM WJ010 WHERE " + sP + "gubun_010='P'";
            String sqlM = "SELECT code_010, name_010 FROM WJ010 WHERE " + sP + "gubun_010='M'";
            String sqlC = "SELECT code_010, name_010 FROM WJ010 WHERE " + sP + "gubun_010='C'";
            // 거래처 목록 — scope_050 컬럼이 있으면 scope=2(매입처)를 제외/전용으로 나눈다
            String sqlSa = "SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050='" + sauC + "' AND SUBSTRING(sacd_050,1,1) BETWEEN '0' AND '5' ORDER BY sanm_050";
            // When scope_050 is absent, sqlSaF and sqlFrn both equal sqlSa, so the sales and
            // purchase customer lists are the same.
            Boolean scopedSa = SaleTables.HasColumn("WJ050", "scope_050");
            String sqlSaF = scopedSa ? "SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050='" + sauC + "' AND SUBSTRING(sacd_050,1,1) BETWEEN '0' AND '5' AND ISNULL(scope_050,0) <> 2 ORDER BY sanm_050" : sqlSa;
            String sqlFrn = scopedSa ? "SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050='" + sauC + "' AND scope_050 = 2 ORDER BY sanm_050" : sqlSa;
            String sqlSuGb = "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='F'";
            String sqlTeam = "SELECT code_010, name_010 FROM WJ010 WHERE " + sP + "gubun_010='N'";
            // Customer types always come from business "0000". Collection types (F) have no
            // business filter at all.
            String sqlCustType = "SELECT name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='Q'";
            String sqlUpte = "SELECT name_010 FROM WJ010 WHERE " + sP + "gubun_010='W'";
            String sqlSms = "SELECT name_010 FROM WJ010 WHERE " + sP + "gubun_010='E'";

            using (SqlConnection conn = DbHelper.GetMainConnection())
            {
                // Distinct drops the repeated text when sqlSaF or sqlFrn equals sqlSa. The batch
                // is looked up by exact SQL text, so the strings passed to FillComboPair below
                // must be these same variables.
                _comboBatch = ComboBatch.Load(conn, new[] { sqlB, sqlM, sqlC, sqlSa, sqlSaF, sqlFrn, sqlSuGb, sqlTeam, sqlCustType, sqlUpte, sqlSms }.Distinct().ToArray(), null);
                FillComboPair(conn, cboBuseCd, cboBuseNm, sqlB);
                FillComboPair(conn, cboBucdSearch, cboBunmSearch, sqlB);
                // The blank row goes into both code and name lists at index 0 to keep their
                // indexes aligned.
                cboBucdSearch.Items.Insert(0, ""); cboBunmSearch.Items.Insert(0, ""); cboBunmSearch.SelectedIndex = 0;
                FillComboPair(conn, cboCenterCd, cboCenterNm, sqlM);
                FillComboPair(conn, cboSearchCenterCd, cboSearchCenterNm, sqlM);
                cboSearchCenterCd.Items.Insert(0, ""); cboSearchCenterNm.Items.Insert(0, ""); cboSearchCenterNm.SelectedIndex = 0;
                FillComboPair(conn, cboCarCd, cboCarNm, sqlC);
                FillComboPair(conn, cboSearchCarCd, cboSearchCarNm, sqlC);
                cboSearchCarCd.Items.Insert(0, ""); cboSearchCarNm.Items.Insert(0, ""); cboSearchCarNm.SelectedIndex = 0;
                FillComboPair(conn, cboSaCd, cboSaNm, sqlSaF);
                // 매입처 콤보
                foreach (ValueTuple<ComboBox, ComboBox, String> frm in new[] { (cboFrnCd, cboFrnNm, sqlFrn), (cboGumaeCd, cboGumaeNm, sqlSa), (cboSearchFrnCd, cboSearchFrnNm, sqlFrn) })
                {
                    FillComboPair(conn, frm.Item1, frm.Item2, frm.Item3);
                    frm.Item1.Items.Insert(0, ""); frm.Item2.Items.Insert(0, "");
                }
                cboSearchFrnNm.SelectedIndex = 0;
                FillComboPair(conn, cboSearchSaCd, cboSearchSaNm, sqlSaF);
                cboSearchSaCd.Items.Insert(0, ""); cboSearchSaNm.Items.Insert(0, ""); cboSearchSaNm.SelectedIndex = 0;
                FillComboPair(conn, cboSuGbCd, cboSuGbNm, sqlSuGb);
                FillComboPair(conn, cboTeamCd, cboTeamNm, sqlTeam);
                FillComboPair(conn, cboOrderCd, cboOrderNm, sqlB);
                cboOrderCd.Items.Insert(0, ""); cboOrderNm.Items.Insert(0, ""); cboOrderNm.SelectedIndex = 0;
                FillComboSingle(conn, cboCustType, sqlCustType);
                FillComboSingle(conn, cboCustUpte, sqlUpte);
                FillComboSingle(conn, cboSMS, sqlSms);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.LoadSaupCombos", ex);
        }
    }

    /// <summary>폼 전용 사업장 — 없으면 AppGlobals.SaupCd, 그것도 없으면 "0000".</summary>
    private String WorkSaup
    {
        get
        {
            String w = (_workSaup ?? "").Trim();
            if (w.Length > 0) return w;
            w = (AppGlobals.SaupCd ?? "").Trim();
            return w.Length > 0 ? w : "0000";
        }
    }

    /// <summary>사업장코드 → 표시 이름.</summary>
    private String SaupNameOf(String code)
    {
        // _saupCodes and _saupNames are parallel lists. An unknown code gives "".
        Int32 idx = _saupCodes.IndexOf(code);
        return idx >= 0 ? _saupNames[idx] : "";
    }

    /// <summary>WJ000에서 사업장 목록을 로드해 사업장 콤보를 채운다.</summary>
    private void LoadSaupList()
    {
        try
        {
            _saupCodes.Clear();
            _saupNames.Clear();
            cboSaup.Items.Clear();
            using (SqlConnection conn = DbHelper.GetMainConnection())
            {
                foreach (IDictionary<string, object> r in conn.Query("SELECT code_000, sangho_000 FROM WJ000 ORDER BY code_000"))
                {
                    String code = S(r, "code_000");
                    // Blank codes are skipped. For a repeated code, the first row's name wins.
                    if (code.Length == 0 || _saupCodes.Contains(code)) continue;
                    _saupCodes.Add(code);
                    _saupNames.Add(S(r, "sangho_000"));
                }
            }
            String w = WorkSaup;
            // A work business code that is not in WJ000, such as the "0000" fallback, is put first
            // with no name so the combo can still select it.
            if (!_saupCodes.Contains(w))
            {
                _saupCodes.Insert(0, w);
                _saupNames.Insert(0, "");
            }
            for (Int32 i = 0; i < _saupCodes.Count; i++)
                cboSaup.Items.Add(_saupNames[i].Length > 0 ? _saupCodes[i] + " " + _saupNames[i] : _saupCodes[i]);
            cboSaup.SelectedIndex = _saupCodes.IndexOf(w);
            txtSaUpCd.Text = w;
            txtSaUpNm.Text = SaupNameOf(w);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.LoadSaupList", ex);
        }
    }

    /// <summary>
    /// 사업장 변경 — 폼 전용 사업장을 바꾸고 콤보를 다시 채운 뒤 이전 선택값을 복원하고,
    /// 상단 사업장명을 갱신한다.
    /// </summary>
    private void cboSaup_SelectionChangeCommitted(Object sender, EventArgs e)
    {
        // SelectionChangeCommitted is raised only by user selection. The SelectedIndex set in
        // LoadSaupList does not reach this handler.
        Int32 idx = cboSaup.SelectedIndex;
        if (idx < 0 || idx >= _saupCodes.Count) return;
        String code = _saupCodes[idx];
        if (code == WorkSaup) return;
        try
        {
            Cursor = Cursors.WaitCursor;
            // 재구성 전 사용자 선택값 기억
            ValueTuple<ComboBox, String>[] keep =
            {
                (cboBuseNm, cboBuseNm.Text), (cboCarNm, cboCarNm.Text), (cboSaNm, cboSaNm.Text),
                (cboCenterNm, cboCenterNm.Text), (cboTeamNm, cboTeamNm.Text),
                (cboCustUpte, cboCustUpte.Text), (cboSMS, cboSMS.Text), (cboFrnNm, cboFrnNm.Text), (cboGumaeNm, cboGumaeNm.Text)
            };
            ComboBox[] boxes = { cboBuseCd, cboCarCd, cboSaCd, cboCenterCd, cboTeamCd, cboFrnCd, cboGumaeCd };

            // _workSaup must change before LoadSaupCombos, because every combo query is built from
            // WorkSaup.
            _workSaup = code;
            txtSaUpCd.Text = code;
            txtSaUpNm.Text = SaupNameOf(code);
            // Cleared so that if the reload fails, FillComboPair cannot serve rows preloaded for
            // the previous business.
            _comboBatch = null;
            LoadSaupCombos();
            foreach (ComboBox b in boxes) b.Text = "";
            foreach (var k in keep)
            {
                // An empty text, or a text missing from the new business's list, leaves the combo
                // blank.
                Int32 ki = String.IsNullOrEmpty(k.Item2) ? -1 : k.Item1.Items.IndexOf(k.Item2);
                if (ki >= 0) k.Item1.SelectedIndex = ki; else k.Item1.Text = "";
            }
            // 거래처코드(txtCustCd)는 사업장마다 별개 코드공간 — 새 사업장에 같은 번호가 있으면 새 번호로
            {
                String curCd = txtCustCd.Text.Trim();
                if (curCd.Length > 0)
                {
                    using (SqlConnection conn = DbHelper.GetMainConnection())
                    {
                        if (conn.ExecuteScalar<Int32>("SELECT COUNT(*) FROM WJ030 WHERE saup_030=@saup AND custcd_030=@cd", new { saup = code, cd = curCd }) > 0)
                        {
                            // Codes starting with P or S are excluded from the maximum. The
                            // existence check runs on this same open connection for each candidate
                            // code.
                            String maxCd = conn.QueryFirstOrDefault<String>("SELECT MAX(custcd_030) FROM WJ030 WHERE saup_030=@saup    AND SUBSTRING(custcd_030,1,1)<>'P' AND SUBSTRING(custcd_030,1,1)<>'S'", new { saup = code });
                            txtCustCd.Text = CodeInputRule.NextFreeCode("", null, maxCd,
                                c => conn.ExecuteScalar<Int32>("SELECT COUNT(*) FROM WJ030 WHERE saup_030=@saup AND custcd_030=@c", new { saup = code, c }) > 0);
                            MessageBox.Show("[" + cboSaup.Text + "] 사업장에 거래처코드 " + curCd + " 가 이미 있어" + Environment.NewLine +
                                "새 코드 " + txtCustCd.Text + " 로 바꿨습니다.", "사업장 변경", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            // 목록과 그리드를 비운다
            ProSearchList(false, false);
            dgvOrder.Rows.Clear();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.cboSaup_SelectionChangeCommitted", ex);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// 기본 탭의 비어 있는 콤보박스를 첫 항목으로 채운다. cboTeamCd/cboTeamNm/cboLabel 은 건드리지 않는다.
    /// </summary>
    private void ApplyComboDefaults()
    {
        try
        {
            if (tabBasic == null) return;
            var skip = new HashSet<ComboBox>();
            foreach (ComboBox c in new[] { cboTeamCd, cboTeamNm, cboLabel })
                if (c != null) skip.Add(c);
            SetComboFirstIfEmpty(tabBasic, skip);
            // 비어 있는 분류는 기본값으로 (cboIBGB A, cboSLGB B)
            if (cboIBGB != null && cboIBGB.Text.Trim().Length == 0) cboIBGB.Text = "A";
            if (cboSLGB != null && cboSLGB.Text.Trim().Length == 0) cboSLGB.Text = "B";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.ApplyComboDefaults", ex);
        }
    }

    /// <summary>
    /// Walks nested containers but not into ComboBoxes. Only combos with items and blank text are
    /// changed, so text already typed or loaded is kept.
    /// </summary>
    private static void SetComboFirstIfEmpty(Control root, HashSet<ComboBox> skip)
    {
        foreach (Control ctl in root.Controls)
        {
            if (ctl is ComboBox cbo)
            {
                if (skip.Contains(cbo)) continue;
                if (cbo.Items.Count == 0) continue;
                if ((cbo.Text ?? "").Trim().Length > 0) continue;
                // A failure on a single combo is swallowed so the walk continues.
                try { cbo.SelectedIndex = 0; }
                catch { }
            }
            else if (ctl.HasChildren)
            {
                SetComboFirstIfEmpty(ctl, skip);
            }
        }
    }

    /// <summary>
    /// Takes the first two columns by position, not by name. Both lists are filled in lockstep so
    /// the same index means the same row.
    /// </summary>
    private void FillComboPair(SqlConnection conn, ComboBox cboCd, ComboBox cboNm, String sql)
    {
        cboCd.Items.Clear(); cboNm.Items.Clear();
        // A SQL string not in the batch, or no batch at all, falls back to one query on conn.
        var rows = _comboBatch?.Get(sql) ?? conn.Query(sql).AsList();   // 선적재되면 쿼리 0회
        foreach (dynamic r in rows)
        {
            var vals = ((System.Collections.Generic.IDictionary<string, object>)r).Values.ToArray();
            cboCd.Items.Add(vals[0]?.ToString().Trim() ?? "");
            cboNm.Items.Add(vals[1]?.ToString().Trim() ?? "");
        }
    }

    /// <summary>
    /// Only the first column of each row is used.
    /// </summary>
    private void FillComboSingle(SqlConnection conn, ComboBox cbo, String sql)
    {
        cbo.Items.Clear();
        var rows = _comboBatch?.Get(sql);
        if (rows != null)
        {
            foreach (dynamic r in rows)
                foreach (var v in ((System.Collections.Generic.IDictionary<string, object>)r).Values)
                { cbo.Items.Add(v?.ToString().Trim() ?? ""); break; }
            return;
        }
        foreach (String v in conn.Query<String>(sql))
            cbo.Items.Add(v?.Trim());
    }

    public void ProSearch()
    {
        ProSearchList(true, true);
    }
}

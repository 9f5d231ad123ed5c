/*
 * Keeps per-supplier special purchase prices, a box price and a single-unit price per product, in
 * a table whose name and column suffix a subclass can override, and shows them in a seven-column
 * grid. A supplier is picked by code or by name search, and ProSearch loads its rows. The input
 * panel above the grid either mirrors the current row or holds a product found by LookupProduct;
 * Enter in the unit-price box commits it to the grid and saves that row at once, while Save writes
 * back every grid row. A pair whose two prices are both zero is deleted rather than stored. The
 * grid and panel handlers share the _syncing flag so their updates do not feed back into each
 * other, and each name box clears its code box on every change, so every place that fills both
 * sets the name first. Most toolbar buttons and their function keys follow a per-employee
 * permission string, and window bounds and column widths are kept under the current user's
 * registry key.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    public partial class frmDN0070 : Form
    {
        // 테이블/프로그램 식별 — 서브클래스가 재정의할 수 있음.
        protected virtual string TableName => "WJ070";
        /// <summary>
        /// Suffix appended to every column name in the SQL built here, so with "070" the supplier
        /// column reads custcd_070. TableName and TableSuffix go into the SQL text itself, not into
        /// parameters, so an override has to return a fixed identifier.
        /// </summary>
        protected virtual string TableSuffix => "070";
        /// <summary>
        /// When false, every select, update, insert, delete and count built here drops the saup_
        /// column and its condition, so price rows are keyed by supplier and product only.
        /// </summary>
        protected virtual bool HasSaupKey => true;
        /// <summary>
        /// Serves as the ProgID key for the permission lookup in MENU021, as the prefix of every
        /// ErrorLogger entry, and, upper-cased, as the form Tag and the menu tab removed on close.
        /// </summary>
        protected virtual string ProgId => "frmDN0070";
        /// <summary>
        /// Key path under HKEY_CURRENT_USER where SaveAllSettings writes the window bounds and
        /// column widths and RestoreSettings reads them back.
        /// </summary>
        protected virtual string RegRoot => @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0070";

        /// <summary>
        /// Set on the first Shown event. Until then Resize saves nothing, so the SetBounds call
        /// that RestoreSettings makes during Load does not write the registry back with half-built
        /// values.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// True when the logged-in employee code, trimmed and upper-cased, equals one of two fixed
        /// codes; only then does ApplyQuatafenNewCustVisibility show the new-supplier area.
        /// </summary>
        private bool _isQuatafen;
        /// <summary>
        /// Row shape for ProSearch: Dapper fills it by matching the SELECT aliases jpcd, jpnm,
        /// unit, danwi, boxga and eaga to these properties, so renaming an alias there needs the
        /// same rename here.
        /// </summary>
        private sealed class PriceRow
        {
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            /// <summary>
            /// Nullable because the left join and the price columns can yield NULL; FmtN turns null
            /// and zero alike into an empty cell.
            /// </summary>
            public decimal? boxga { get; set; }
            public decimal? eaga { get; set; }
        }

        /// <summary>
        /// The controls are created in InitializeComponent_Impl and assigned through the
        /// designer-part properties, whose setters hook their event handlers; only the form-level
        /// events are hooked here afterwards. Assigning a control to its backing field (for example
        /// _btnSave instead of btnSave) would leave its handlers unhooked.
        /// </summary>
        public frmDN0070()
        {
            InitializeComponent();
            InitializeComponent_Impl();   // 화면 구성은 서브클래스가 다시 짤 수 있게 따로 둔 부분

            // Load runs before Shown, so permissions, saved bounds and the new-supplier visibility
            // are all applied before the form first appears.
            Load += frmDN0070_Load;
            Shown += frmDN0070_Shown;
            FormClosed += frmDN0070_FormClosed;
            Resize += frmDN0070_Resize;
        }


        // ########################## 이벤트 핸들러 ##########################
        private void frmDN0070_Load(object? sender, EventArgs e)
        {
            // The null-coalescing keeps a missing employee code from throwing; the code is
            // compared trimmed and upper-cased, so " 1000 " also matches.
            _isQuatafen = (AppGlobals.EmpCd ?? "").Trim().ToUpper() == "QUATAFEN" || (AppGlobals.EmpCd ?? "").Trim().ToUpper() == "1000";
            // ApplyMenuPermission hides toolbar buttons, RestoreSettings moves and sizes the
            // window, and the visibility step shows or hides the new-supplier controls; all three
            // finish before Shown sets _formShown.
            ApplyMenuPermission();
            RestoreSettings();
            ApplyQuatafenNewCustVisibility();

            // Removing before adding keeps exactly one subscription even if Load is raised again.
            // The designer properties hook only Leave for these two price boxes, so their Enter
            // handling comes from here.
            this.txtBOXGA.KeyDown -= txtBOXGA_KeyDown;
            this.txtBOXGA.KeyDown += txtBOXGA_KeyDown;
            this.txtEAGA.KeyDown -= txtEAGA_KeyDown;
            this.txtEAGA.KeyDown += txtEAGA_KeyDown;
        }


        // 신규거래처 영역은 지정 계정으로 로그인했을 때만 표시
        private void ApplyQuatafenNewCustVisibility()
        {
            // The four new-supplier input controls and every pnlSearch control tagged NEWCUST_LBL
            // share one visibility. The header label is found by its Tag because it is a local in
            // InitializeComponent_Impl and has no field.
            var show = _isQuatafen;
            foreach (var c in new Control[] { txtNewNm, txtNewCd, btnPickNewCust, btnCopyToNew })
                c.Visible = show;
            foreach (Control c in pnlSearch.Controls)
            {
                if (c.Tag?.ToString() == "NEWCUST_LBL") c.Visible = show;
            }
        }


        private void frmDN0070_Shown(object? sender, EventArgs e)
        {
            _formShown = true;
            // Focus starts on the supplier code box, where Enter runs ProSearch and leaving the
            // box fills in the supplier name.
            txtCustCd.Focus();
        }


        private void frmDN0070_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized window is not saved, so the registry keeps the last normal or maximized
            // bounds. The menu tab is then removed under the upper-cased ProgId, the same value
            // set as the form Tag.
            if (this.WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(ProgId.ToUpperInvariant());
        }


        private void frmDN0070_Resize(object? sender, EventArgs e)
        {
            // Every resize after the first Shown writes all settings to the registry at once;
            // before Shown it is skipped, and a minimized window is skipped for the same reason as
            // on close.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }


        /// <summary>
        /// F6, F8, F9, F10 and F11 act only while the matching toolbar button is visible and
        /// enabled, so a key cannot get past the permission set in ApplyMenuPermission; otherwise
        /// the key goes on to the base handler. F12 and Escape always act and always report the key
        /// as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:  // 조회
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                    break;
                case Keys.F8:  // 저장
                    if (btnSave.Visible && btnSave.Enabled)
                    {
                        if (MessageBox.Show("저장 하겠습니까?", "확인",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ProSave();
                        // The key counts as handled whether the answer is Yes or No, so a No does
                        // not pass F8 on to the focused control.
                        return true;
                    }
                    break;
                case Keys.F11: // 삭제
                    if (btnDelete.Visible && btnDelete.Enabled) { ProDeleteRow(); return true; }
                    break;
                case Keys.F9:  // 인쇄
                    // Print and Excel both hand over the grid as displayed, the form title and the
                    // one-line supplier condition from BuildReportCondition.
                    if (btnPrint.Visible && btnPrint.Enabled) { GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition()); return true; }
                    break;
                case Keys.F10: // 엑셀
                    if (btnExcel.Visible && btnExcel.Enabled) { GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition()); return true; }
                    break;
                case Keys.F12: // 용지설정
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }


        // ########################## 공용 루틴 ##########################

        // MENU021의 USE_KEY로 작업버튼 권한 적용 (사업장+사원+프로그램ID)
        private void ApplyMenuPermission()
        {
            // Reads the first use_key for the current workplace, permission employee code and this
            // ProgId. Any exception is passed to ErrorLogger.Log and leaves every button as built,
            // that is visible.
            try
            {
                string? useKey;
                using (var conn = DbHelper.GetMainConnection())
                {
                    useKey = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = ProgId });
                }

                // A missing or empty key returns with all buttons visible, the same result GetBit
                // would give for an empty key.
                if (string.IsNullOrEmpty(useKey)) return;  // 권한 레코드 없음

                // Positions 1, 3, 4, 5 and 6 drive the buttons; position 2 is not read here, and
                // Print and Print setup share position 5. For example use_key "110111" shows
                // Search, hides Save (position 3 is '0'), and shows Delete, Print, Print setup and
                // Excel. A hidden Save also stops CommitProduct, and a hidden Delete stops the
                // clear-all button, because both check Available.
                btnSearch.Visible = GetBit(useKey, 1);
                btnSave.Visible = GetBit(useKey, 3);
                btnDelete.Visible = GetBit(useKey, 4);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ApplyMenuPermission", ex);
            }
        }

        // USE_KEY 문자열에서 idx번째 자리 확인 — "0"이면 비활성, 그 외 사용
        private static bool GetBit(string useKey, int idx)
        {
            // Only the exact character '0' disables, so '1', a space or any other character
            // enables. A position past the end also counts as allowed: with "11", idx 5 returns
            // true.
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }


        // ########################## 조회 ##########################
        private void ProSearch()
        {
            // Only the code box is searched. Editing the name box clears the code, so a name typed
            // without a following lookup reaches this warning.
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0)
            {
                MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCustCd.Focus();
                return;
            }

            try
            {
                // The grid is emptied before the query, so a failed or empty result never leaves
                // the previous supplier's rows on screen.
                dgv.Rows.Clear();

                // 거래처 특별단가 + 품목 정보(WJ020) 단일 SELECT
                var sql = new StringBuilder();
                // Table and column names come from the virtual properties and are written into the
                // text, while the supplier code and workplace go in as parameters. The LEFT JOIN
                // keeps a price row whose product is missing from WJ020, with null name, spec and
                // unit.
                sql.AppendLine($"SELECT t.jpcd_{TableSuffix} AS jpcd, j.jpnm_020 AS jpnm,");
                sql.AppendLine("        j.unit_020 AS unit, j.danwi_020 AS danwi,");
                sql.AppendLine($"        t.boxga_{TableSuffix} AS boxga, t.eaga_{TableSuffix} AS eaga");
                sql.AppendLine($"  FROM {TableName} t");
                sql.AppendLine($"  LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_{TableSuffix}");
                sql.AppendLine($" WHERE t.custcd_{TableSuffix} = @Cust");
                if (HasSaupKey)
                    sql.AppendLine($"   AND t.saup_{TableSuffix} = @Saup");
                // Name order sorts on j.jpnm_020, so with SQL Server's ascending order any row
                // whose product is missing from WJ020 (a null name) comes first.
                if (optSortName.Checked)
                    sql.AppendLine(" ORDER BY j.jpnm_020 ASC");   // 상품명순
                else
                    sql.AppendLine($" ORDER BY t.jpcd_{TableSuffix} ASC");   // 코드순

                // Saup is added only when the SQL carries its condition, so the parameter list
                // matches the text in both HasSaupKey cases.
                var prm = new DynamicParameters();
                prm.Add("Cust", cust);
                if (HasSaupKey)
                    prm.Add("Saup", AppGlobals.SaupCd);

                System.Collections.Generic.List<PriceRow> rows;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The supplier name is looked up by code alone, with no workplace condition,
                    // and an unknown code gives an empty name. Setting the name raises
                    // TextChanged, which clears the code box, so the code is written back on the
                    // next line.
                    txtCustNm.Text = conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C",
                        new { C = cust }) ?? "";
                    txtCustCd.Text = cust;
                    // AsList gives a list with Count and indexing; the rows arrive in the ORDER BY
                    // chosen above, and the grid keeps that order because its columns cannot be
                    // sorted.
                    rows = conn.Query<PriceRow>(sql.ToString(), prm).AsList();
                }

                // With no rows the grid stays empty and the input panel keeps whatever it held,
                // because ClearInputPanel is reached only after rows are added.
                if (rows.Count == 0)
                {
                    MessageBox.Show("등록된 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // The wait cursor and the suspended layout are both undone in the finally block,
                // even if adding a row throws.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var row in rows)
                    {
                        no++;
                        // Cells follow the column order built in InitializeComponent_Impl: 0
                        // number, 1 code, 2 name, 3 spec, 4 unit, 5 box price, 6 unit price. Text
                        // is trimmed and prices go through FmtN, so a zero price shows as an empty
                        // cell and reads back as 0.
                        int idx = dgv.Rows.Add(
                            no,
                            row.jpcd?.Trim(), row.jpnm?.Trim(), row.unit?.Trim(), row.danwi?.Trim(),
                            FmtN(row.boxga), FmtN(row.eaga));
                        // The Tag keeps the code as the database returned it, untrimmed, while
                        // cell 1 holds the trimmed code; the lookups in ApplyPanelToRow and
                        // CommitProduct compare against the cell.
                        dgv.Rows[idx].Tag = row.jpcd;
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }

                // The panel is cleared because it no longer matches any row of the newly loaded
                // supplier.
                ClearInputPanel();
                // The count uses thousands grouping, so 1234 rows show as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Null and zero both give an empty string, which ParseDec reads back as 0. A whole number
        /// uses N0: 1440 gives "1,440". Otherwise N2 is used and trailing zeros and then a trailing
        /// point are cut: 1440.5 gives "1,440.50" and then "1,440.5". N2 keeps two places, so
        /// 12.346 shows as "12.35". Group and decimal signs come from the current culture.
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (!v.HasValue || v.Value == 0) return "";
            // 원단위(소수점)가 있으면(예: 1,440.50) 소수점 이하를 그대로 표시 — N0만 쓰면 반올림돼 1,441로 보임
            return v.Value == Math.Truncate(v.Value) ? v.Value.ToString("N0") : v.Value.ToString("N2").TrimEnd('0').TrimEnd('.');
        }
        // ########################## 저장 ##########################
        private void ProSave()
        {
            // EndEdit commits a cell still being edited so its new text is read below; it also
            // raises CellEndEdit, which refreshes that row's marker.
            dgv.EndEdit();
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0)
            {
                MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only rows still in the grid are written; rows removed by ProDeleteRow or clear-all
            // were already deleted in the database.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("저장할 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 그리드 전체를 동기화한다.
            // 박스가·낱개가가 모두 0이면 DELETE, 아니면 UPDATE 후 행이 없으면 INSERT(UPSERT).
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Each statement runs on its own on this one connection, with no transaction,
                    // so an exception part way through leaves the earlier rows written, stops the
                    // loop and is shown with the failing statement's message.
                    int saved = 0, deleted = 0;
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        // Rows are read by fixed column index, 1 for the code and 5 and 6 for the
                        // prices; a row with no code is skipped.
                        string? jpcd = row.Cells[1].Value?.ToString();
                        if (string.IsNullOrEmpty(jpcd)) continue;

                        // ParseDec strips grouping commas, so a cell showing "1,440.5" is stored
                        // as 1440.5 and an empty cell as 0.
                        decimal boxga = ParseDec(row.Cells[5].Value);
                        decimal eaga = ParseDec(row.Cells[6].Value);
                        // BOXGA 와 EAGA 는 별개
                        if (boxga == 0 && eaga == 0)
                        {
                            // 단가 둘 다 비움 → DELETE
                            conn.Execute(BuildDeleteSql(),
                                new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd });
                            // A deleted pair stays in the grid, with its empty prices, until the
                            // next search.
                            deleted++;
                        }
                        else
                        {
                            // UPDATE, 0건이면 INSERT (UPSERT)
                            int aff = conn.Execute(BuildUpdateSql(),
                                new { Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd,
                                      Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd });
                            // Zero rows updated means the pair does not exist yet, so it is
                            // inserted with the same values; together the two statements work as
                            // an upsert.
                            if (aff == 0)
                                conn.Execute(BuildInsertSql(),
                                    new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd,
                                          Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                            // saved counts updated and inserted rows alike.
                            saved++;
                        }
                    }
                    lblStatus.Text = $"  저장 완료 — 저장 {saved}건, 삭제 {deleted}건";
                }
                MessageBox.Show("저장이 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Null gives 0; otherwise commas are removed and the rest is parsed with the current
        /// culture. "1,440.5" gives 1440.5, "" gives 0, and text that does not parse, such as
        /// "abc", also gives 0 without any message.
        /// </summary>
        private static decimal ParseDec(object? v)
        {
            if (v == null) return 0;
            return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out var d) ? d : 0;
        }
        protected virtual string BuildDeleteSql() =>
            $"DELETE FROM {TableName} " +
            $"WHERE custcd_{TableSuffix} = @Cust AND jpcd_{TableSuffix} = @Jp" +
            (HasSaupKey ? $" AND saup_{TableSuffix} = @Saup" : "");

        /// <summary>
        /// Sets both prices, sys_user and sys_update, the latter as text in SQL Server style 20
        /// (yyyy-mm-dd hh:mi:ss). The number of rows it touched tells ProSave and SaveSingleRow
        /// whether to follow with BuildInsertSql.
        /// </summary>
        protected virtual string BuildUpdateSql() =>
            $"UPDATE {TableName} SET " +
            $" boxga_{TableSuffix} = @Boxga, eaga_{TableSuffix} = @Eaga, " +  // boxga는 그리드 박스가(Cells[5]=BOXGA), eaga는 낱개가(Cells[6]=EAGA)
            " sys_user = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) " +
            $"WHERE custcd_{TableSuffix} = @Cust AND jpcd_{TableSuffix} = @Jp" +
            (HasSaupKey ? $" AND saup_{TableSuffix} = @Saup" : "");

        /// <summary>
        /// Two shapes of the same insert: with HasSaupKey the workplace column leads the column
        /// list. sys_insert and sys_update both get the server's current time in style 20, so a new
        /// row starts with equal timestamps.
        /// </summary>
        protected virtual string BuildInsertSql() => HasSaupKey
            ? $"INSERT INTO {TableName} " +
              $"(saup_{TableSuffix}, custcd_{TableSuffix}, jpcd_{TableSuffix}, " +
              $" boxga_{TableSuffix}, eaga_{TableSuffix}, " +  // boxga는 그리드 박스가(Cells[5]=BOXGA), eaga는 낱개가(Cells[6]=EAGA)
              " sys_user, sys_insert, sys_update) VALUES (@Saup, @Cust, @Jp, @Boxga, @Eaga, @User, " +
              " CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))"
            : $"INSERT INTO {TableName} " +
              $"(custcd_{TableSuffix}, jpcd_{TableSuffix}, " +
              $" boxga_{TableSuffix}, eaga_{TableSuffix}, " +  // boxga는 그리드 박스가(Cells[5]=BOXGA), eaga는 낱개가(Cells[6]=EAGA)
              " sys_user, sys_insert, sys_update) VALUES (@Cust, @Jp, @Boxga, @Eaga, @User, " +
              " CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";

        // ########################## 삭제 ##########################
        private void ProDeleteRow()
        {
            // Acts on the current row only and deletes it from the database at once, without
            // waiting for Save.
            if (dgv.CurrentRow == null)
            {
                MessageBox.Show("삭제할 행을 선택해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string cust = txtCustCd.Text.Trim();
            string? jpcd = dgv.CurrentRow.Cells[1].Value?.ToString();
            string? jpnm = dgv.CurrentRow.Cells[2].Value?.ToString();

            // Without a supplier code or a product code in the row the method returns without a
            // message.
            if (string.IsNullOrEmpty(cust) || string.IsNullOrEmpty(jpcd)) return;

            // The question shows the product code and trimmed name and is asked through
            // DeleteConfirm with the second button as default; anything other than Yes cancels.
            if (DeleteConfirm.Show(jpcd + " / " + (jpnm ?? "").Trim() + "  삭제 하겠습니까?", this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    conn.Execute(BuildDeleteSql(),
                        new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd });
                }

                // The row leaves the grid only after the database delete has run without an
                // exception; an error leaves both the row and the data.
                dgv.Rows.RemoveAt(dgv.CurrentRow.Index);
                lblStatus.Text = "  삭제 완료 — " + jpcd;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ProDeleteRow", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ########################## 신규거래처로 특별단가 복사 ##########################
        // 그리드의 특별단가를 신규거래처로 일괄 복사. 신규거래처에 이미 데이터가 있으면
        // 덮어쓰기 여부를 확인받고, 진행 시 신규거래처의 기존 특별단가를 전부 지운 뒤 복사한다.
        private void btnCopyToNew_Click(object? sender, EventArgs e)
        {
            // Copies from the grid, not from the database, so prices edited in the grid but not
            // yet saved are copied as shown.
            string newCust = txtNewCd.Text.Trim();
            if (newCust.Length == 0)
            {
                MessageBox.Show("신규거래처 코드를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("복사할 단가가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // 기존 데이터 확인
                    int cnt = conn.ExecuteScalar<int>(
                        $"SELECT COUNT(*) FROM {TableName} " +
                        $"WHERE custcd_{TableSuffix} = @C" + (HasSaupKey ? $" AND saup_{TableSuffix} = @S" : ""),
                        new { C = newCust, S = AppGlobals.SaupCd });
                    if (cnt > 0)
                    {
                        // Declining leaves both suppliers untouched. Agreeing deletes every price
                        // of the new supplier first, which is why a plain INSERT is enough below
                        // instead of the update-then-insert used elsewhere.
                        if (DeleteConfirm.Show($"신규거래처에 이미 {cnt}건의 단가가 있습니다." + Environment.NewLine + "전체 삭제 후 복사하시겠습니까?",
                                this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                            return;

                        conn.Execute(
                            $"DELETE FROM {TableName} WHERE custcd_{TableSuffix} = @C" +
                            (HasSaupKey ? $" AND saup_{TableSuffix} = @S" : ""),
                            new { C = newCust, S = AppGlobals.SaupCd });
                    }
                    // 0/0 단가는 INSERT 생략
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        // Rows without a code, and rows whose prices are both zero, are skipped,
                        // matching the rule that such pairs are not stored.
                        string? jpcd = row.Cells[1].Value?.ToString();
                        if (string.IsNullOrEmpty(jpcd)) continue;
                        decimal boxga = ParseDec(row.Cells[5].Value);
                        decimal eaga = ParseDec(row.Cells[6].Value);
                        if (boxga == 0 && eaga == 0) continue;

                        // Each insert is its own statement with no transaction, so an exception
                        // part way leaves the new supplier with only the rows inserted so far.
                        conn.Execute(BuildInsertSql(),
                            new { Cust = newCust, Saup = AppGlobals.SaupCd, Jp = jpcd,
                                  Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                    }
                }

                // The status line names the new supplier code only after every insert has run.
                lblStatus.Text = "  신규거래처 [" + newCust + "] 으로 복사 완료";
                MessageBox.Show("복사가 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.CopyToNew", ex);
                MessageBox.Show("복사 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ########################## 거래처 단가 전체삭제 ##########################
        // [⚠ 단가 전체삭제] — 거래처(사업장)의 특별단가를 두 번 확인받은 뒤 전부 삭제.
        private void btnClearAll_Click(object? sender, EventArgs e)
        {
            // Clearing deletes, so it needs the delete permission that shows the Delete button.
            if (!btnDelete.Available) return;
            string cust = txtCustCd.Text.Trim();
            // An empty supplier code returns silently; the code box is empty whenever the name box
            // has been edited since the last lookup.
            if (cust.Length == 0) return;

            int total;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Counts in the same scope the delete below uses: supplier code, plus
                    // workplace when HasSaupKey is true.
                    total = conn.ExecuteScalar<int>(
                        $"SELECT COUNT(*) FROM {TableName} WHERE custcd_{TableSuffix} = @C" + (HasSaupKey ? $" AND saup_{TableSuffix} = @S" : ""),
                        new { C = cust, S = AppGlobals.SaupCd });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ClearAll.count", ex);
                MessageBox.Show("삭제 대상 확인 중 오류가 발생했습니다." + Environment.NewLine + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // With nothing to delete the user is told so and no confirmation is asked.
            if (total == 0)
            {
                MessageBox.Show($"거래처 [{cust}] {txtCustNm.Text.Trim()} 에 등록된 특별단가가 없습니다.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Two confirmations, each with its second button (No, then Cancel) as default, so the
            // delete needs an explicit Yes and then an explicit OK. Both show the supplier code,
            // the name and the count just read.
            if (MessageBox.Show(
                    "⚠ 특별단가 전체 삭제" + Environment.NewLine + Environment.NewLine +
                    "거래처 : [" + cust + "] " + txtCustNm.Text.Trim() + Environment.NewLine +
                    $"삭제 건수 : {total:#,##0} 건 (이 거래처의 특별단가 전부)" + Environment.NewLine + Environment.NewLine +
                    "이 거래처에 등록된 특별단가가 모두 지워집니다." + Environment.NewLine +
                    "지운 뒤에는 되돌릴 수 없습니다." + Environment.NewLine + Environment.NewLine +
                    "정말 삭제하시겠습니까?",
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            if (MessageBox.Show(
                    $"마지막 확인입니다.{Environment.NewLine}{Environment.NewLine}" +
                    $"[{cust}] {txtCustNm.Text.Trim()} 의 특별단가 {total:#,##0}건을 삭제합니다.",
                    this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                return;

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // affected is what the server reports for the delete, which can differ from
                    // the earlier count if rows changed between the two statements.
                    int affected = conn.Execute(
                        $"DELETE FROM {TableName} WHERE custcd_{TableSuffix} = @C" + (HasSaupKey ? $" AND saup_{TableSuffix} = @S" : ""),
                        new { C = cust, S = AppGlobals.SaupCd });
                    lblStatus.Text = $"  거래처 [{cust}] 단가 {affected}건 삭제";
                    // The grid is emptied, but the input panel keeps what it showed.
                    dgv.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ClearAll", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ########################## 인쇄/엑셀 ##########################
        private string BuildReportCondition()
        {
            // Empty when no supplier code is entered; otherwise the code and trimmed name in
            // brackets, for example code 1001 and name ABC give "[ 거래처: 1001 ABC ]".
            if (string.IsNullOrEmpty(txtCustCd.Text.Trim())) return "";
            return $"[ 거래처: {txtCustCd.Text.Trim()} {txtCustNm.Text.Trim()} ]";
        }

        // 품목코드로 박스가/낱개가 조회 — 거래처 특별단가 → 선택한 단가구분(cboDANGB)의 품목 단가 폴백.
        private void ProDangaSearch(string jpcd, out decimal boxga, out decimal eaga)
        {
            // Both outputs start at 0, so an empty product code, a failed query or no matching row
            // all return 0 and 0. Exceptions go to ErrorLogger.Log and are not shown.
            boxga = 0; eaga = 0;
            if (string.IsNullOrEmpty(jpcd)) return;
            string cust = txtCustCd.Text.Trim();
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Without a supplier code the special-price lookup is skipped and the
                    // product's own price for the selected price class is used directly.
                    if (!string.IsNullOrEmpty(cust))
                    {
                        string sql = $"SELECT TOP 1 boxga_{TableSuffix} AS B, eaga_{TableSuffix} AS E " +
                                     $"  FROM {TableName} " +
                                     $" WHERE custcd_{TableSuffix} = @C AND jpcd_{TableSuffix} = @J" +
                                     (HasSaupKey ? $" AND saup_{TableSuffix} = @S" : "");
                        // Dapper's untyped QueryFirstOrDefault returns a dynamic row that can be
                        // read as IDictionary<string, object>, keyed by the B and E aliases.
                        var dr = conn.QueryFirstOrDefault(sql, new { C = cust, J = jpcd, S = AppGlobals.SaupCd });
                        if (dr != null)
                        {
                            var d = (IDictionary<string, object>)dr;
                            boxga = ToDec(d["B"]);
                            eaga = ToDec(d["E"]);
                        }
                    }
                    // 미등록이면 단가구분(A~H) 컬럼의 품목 단가로 폴백
                    if (boxga == 0 && eaga == 0)
                    {
                        // A special price whose two values are both 0 also falls through to here.
                        // The first letter of the price-class combo, lower-cased, picks the WJ020
                        // column pair: "C" reads boxgac_020 and eagac_020. The combo is a
                        // drop-down list of A to H, and an empty text falls back to A.
                        string gb = (cboDANGB.Text ?? "A").ToUpperInvariant().Trim();
                        if (gb.Length == 0) gb = "A";
                        string col = char.ToLowerInvariant(gb[0]).ToString();
                        var drSp = conn.QueryFirstOrDefault(
                            $"SELECT boxga{col}_020 AS B, eaga{col}_020 AS E FROM WJ020 WHERE jpcd_020 = @J",
                            new { J = jpcd });
                        if (drSp != null)
                        {
                            var d = (IDictionary<string, object>)drSp;
                            boxga = ToDec(d["B"]);
                            eaga = ToDec(d["E"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.ProDangaSearch", ex);
            }
        }

        /// <summary>
        /// Null and DBNull give 0; any other value is parsed from its ToString() text, and text
        /// that does not parse also gives 0.
        /// </summary>
        private static decimal ToDec(object? v)
        {
            if (v == null || v == DBNull.Value) return 0;
            return decimal.TryParse(v.ToString(), out var d) ? d : 0;
        }

        // ########################## 그리드 ↔ 입력 동기화 ##########################
        private bool _syncing;

        /// <summary>
        /// Copies the current row's cells into the panel, prices as the grid's formatted text.
        /// _syncing is held while the panel is filled, so any Leave or grid event raised meanwhile
        /// is ignored.
        /// </summary>
        private void dgv_CurrentCellChanged(object? sender, EventArgs e)
        {
            // Skipped while _syncing is set, which CommitProduct and ApplyPanelToRow hold while
            // they change cells or move the current cell.
            if (_syncing || dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            var r = dgv.CurrentRow;
            _syncing = true;
            try
            {
                lblJPCD.Text = r.Cells[1].Value?.ToString() ?? "";
                txtJEPUM.Text = r.Cells[2].Value?.ToString() ?? "";
                txtUNIT.Text = r.Cells[3].Value?.ToString() ?? "";
                txtDANWI.Text = r.Cells[4].Value?.ToString() ?? "";
                txtBOXGA.Text = r.Cells[5].Value?.ToString() ?? "";
                txtEAGA.Text = r.Cells[6].Value?.ToString() ?? "";
            }
            finally { _syncing = false; }
        }

        // 박스가/낱개가 변경 시 그리드 반영 (CellEndEdit 없이 직접 처리)
        private void txtBOXGA_Leave(object? sender, EventArgs e)
        {
            // Leaving either price box writes the panel into the grid row of the shown product,
            // unless a sync is under way.
            if (_syncing) return;
            ApplyPanelToRow();
        }

        private void txtEAGA_Leave(object? sender, EventArgs e)
        {
            if (_syncing) return;
            ApplyPanelToRow();
        }

        /// <summary>
        /// Writes only to the grid; nothing reaches the database until Save or a later
        /// CommitProduct for the same product.
        /// </summary>
        private void ApplyPanelToRow()
        {
            // The panel goes only into the row of the product it shows (lblJPCD), found by code as
            // CommitProduct finds it, not into CurrentRow, which stays on the last committed product.
            // A product not yet listed gets its row from CommitProduct.
            DataGridViewRow? r = null;
            // Codes are compared as cell text against the trimmed label; the first match wins, so
            // if two rows held the same code only the first would change.
            foreach (DataGridViewRow x in dgv.Rows)
                if ((x.Cells[1].Value?.ToString() ?? "") == (lblJPCD.Text ?? "").Trim()) { r = x; break; }
            // No matching row means the product is not listed yet; its prices stay in the panel
            // until CommitProduct adds the row.
            if (r == null) return;
            _syncing = true;
            try
            {
                // Parsing and then formatting again normalises what was typed, so "1440" goes into
                // the cell as "1,440" and "0" as an empty cell.
                decimal boxga = ParseDec(txtBOXGA.Text);
                decimal eaga = ParseDec(txtEAGA.Text);
                // The prices are written back with FmtN as in ProSearch, so a fraction is kept. For
                // example, 1440.5 stays "1,440.5".
                r.Cells[5].Value = FmtN(boxga);
                r.Cells[6].Value = FmtN(eaga);
                // The marker is refreshed so a row emptied to zero turns red at once.
                UpdateRowMarker(r);
                // The panel boxes take back the cell text, so after leaving the box the user sees
                // the same formatted value as the grid.
                txtBOXGA.Text = r.Cells[5].Value?.ToString();
                txtEAGA.Text = r.Cells[6].Value?.ToString();
            }
            finally { _syncing = false; }
        }

        /// <summary>
        /// Clears the product and price fields but leaves the price-class combo and the supplier
        /// boxes as they are, so the next lookup uses the same price class.
        /// </summary>
        private void ClearInputPanel()
        {
            lblJPCD.Text = "";
            txtJEPUM.Text = "";
            txtUNIT.Text = "";
            txtDANWI.Text = "";
            txtBOXGA.Text = "";
            txtEAGA.Text = "";
        }

        // 행 마커 갱신 — 박스가/낱개가 모두 0 → DELETE 마커(빨간색)
        private void UpdateRowMarker(DataGridViewRow row)
        {
            // A row whose two prices are both empty or zero turns red and its number cell shows
            // the delete marker in bold; these are exactly the rows Save and SaveSingleRow delete.
            // Otherwise the row turns black and the number cell gets its one-based position, so
            // the third row shows 3.
            decimal boxga = ParseDec(row.Cells[5].Value);
            decimal eaga = ParseDec(row.Cells[6].Value);
            if (boxga == 0 && eaga == 0)
            {
                row.DefaultCellStyle.ForeColor = Color.Red;
                row.Cells[0].Value = "삭제";
                row.Cells[0].Style.ForeColor = Color.Red;
                row.Cells[0].Style.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            }
            else
            {
                row.DefaultCellStyle.ForeColor = Color.Black;
                row.Cells[0].Value = (row.Index + 1).ToString();     // 번호 = 표시순서
                row.Cells[0].Style.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Runs after a price cell is edited in the grid (only columns 5 and 6 are editable), so
        /// the red marker follows a cell cleared to zero.
        /// </summary>
        private void dgv_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            UpdateRowMarker(dgv.Rows[e.RowIndex]);
        }

        // 품명 칸에서 Enter/F1 — 상품찾기
        private void txtJEPUM_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both start the product search; SuppressKeyPress keeps the key out of
            // the text box, and F1 is also marked handled.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    LookupProduct();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    LookupProduct();
                    break;
            }
        }

        private void btnAddRow_Click(object? sender, EventArgs e)
        {
            // The button is built hidden and zero-sized, so in practice the product search is
            // started from the name box keys.
            LookupProduct();
        }

        // 낱개가 KeyDown — Enter 시 확정 (그리드에 같은 품목이 있으면 수정, 아니면 신규)
        private void txtEAGA_KeyDown(object? sender, KeyEventArgs e)
        {
            // Only Enter commits; SuppressKeyPress keeps the key from reaching the text box.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            CommitProduct();
        }

        // --- 입력 패널 ↔ 그리드 ---
        private void CommitProduct()
        {
            // The commit saves at once, so it needs the save permission that shows the Save button.
            if (!btnSave.Available) return;
            // The product code comes from lblJPCD, set by LookupProduct or by moving to a grid
            // row; an empty label means no product is picked yet.
            string jpcd = (lblJPCD.Text ?? "").Trim();
            if (jpcd.Length == 0)
            {
                MessageBox.Show("상품 품명을 먼저 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtJEPUM.Focus();
                return;
            }

            // Focus goes to the supplier name box because the supplier search starts there.
            if (string.IsNullOrWhiteSpace(txtCustCd.Text))
            {
                MessageBox.Show("거래처를 먼저 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCustNm.Focus();
                return;
            }

            try
            {
                // _syncing holds for the whole commit: Rows.Add or CurrentCell raise CurrentCellChanged (Add
                // before the cells hold values), and the focus leaving the cleared panel raises Leave, so
                // neither fills the panel from a row nor writes the panel's blanks back.
                _syncing = true;
                // Both prices are read before the loop; ParseDec turns an empty box into 0, so
                // committing with both boxes empty deletes the pair.
                decimal boxga = ParseDec(txtBOXGA.Text);
                decimal eaga = ParseDec(txtEAGA.Text);

                // A row with the same code is updated and saved in place, so pressing Enter again
                // for the same product edits its row instead of adding a second one.
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    if ((r.Cells[1].Value?.ToString() ?? "") != (jpcd ?? "")) continue;
                    r.Cells[5].Value = FmtN(boxga);
                    r.Cells[6].Value = FmtN(eaga);
                    r.Tag = jpcd;
                    UpdateRowMarker(r);
                    // Moving the current cell raises CurrentCellChanged, which _syncing makes a
                    // no-op here.
                    dgv.CurrentCell = r.Cells[6];
                    SaveSingleRow(r);
                    // 다음 입력 준비
                    ClearInputPanel();
                    txtJEPUM.Focus();
                    lblStatus.Text = "  수정/저장 완료 — " + jpcd;
                    return;
                }
                // 신규 행
                string jpnm = txtJEPUM.Text.Trim();
                string unit = txtUNIT.Text.Trim();
                string danwi = txtDANWI.Text.Trim();
                // The new row's number is Count + 1 taken before the add, e.g. 5 with four rows,
                // the same value UpdateRowMarker writes for the fifth row.
                int idx = dgv.Rows.Add(
                    dgv.Rows.Count + 1, jpcd, jpnm, unit, danwi,
                    FmtN(boxga),
                    FmtN(eaga));
                // The Tag gets the code from the label, as ProSearch stores it for loaded rows.
                dgv.Rows[idx].Tag = jpcd;
                UpdateRowMarker(dgv.Rows[idx]);

                // 실시간 저장 (UPSERT)
                SaveSingleRow(dgv.Rows[idx]);

                // 다음 입력 준비
                ClearInputPanel();
                txtJEPUM.Focus();
                lblStatus.Text = "  추가/저장 완료 — " + jpcd + " " + (jpnm ?? "");
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.CommitProduct", ex);
                MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { _syncing = false; }
        }

        // 실시간 저장 헬퍼 — ProSave의 SQL 패턴 재사용
        private void SaveSingleRow(DataGridViewRow row)
        {
            // Applies the same rule as ProSave to one row, using the supplier code in the box at
            // call time: both prices zero deletes, otherwise update and, if no row changed,
            // insert. Exceptions go to ErrorLogger.Log and a message here and are not passed on,
            // so CommitProduct goes on to clear the panel either way.
            string cust = txtCustCd.Text.Trim();
            string? jpcd = row.Cells[1].Value?.ToString();
            if (string.IsNullOrEmpty(jpcd) || cust.Length == 0) return;

            decimal boxga = ParseDec(row.Cells[5].Value);
            decimal eaga = ParseDec(row.Cells[6].Value);

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    if (boxga == 0 && eaga == 0)
                    {
                        conn.Execute(BuildDeleteSql(),
                            new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd });
                        return;
                    }
                    int aff = conn.Execute(BuildUpdateSql(),
                        new { Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd,
                              Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd });
                    if (aff == 0)
                        conn.Execute(BuildInsertSql(),
                            new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jpcd,
                                  Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.SaveSingleRow", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 거래처 조회 성공 시 cboDANGB 를 그 거래처의 단가구분으로 맞춤
        private void SetDanGbFromCust(string gb)
        {
            // Uses only the first letter, trimmed and upper-cased: "b" or "B2" both select B. An
            // empty value, or a letter not in the list, leaves the current selection unchanged.
            string g = (gb ?? "").Trim().ToUpperInvariant();
            if (g.Length == 0) return;
            g = g.Substring(0, 1);
            for (int i = 0; i < cboDANGB.Items.Count; i++)
            {
                if (string.Equals(cboDANGB.Items[i]?.ToString()?.Trim(), g, StringComparison.OrdinalIgnoreCase))
                {
                    cboDANGB.SelectedIndex = i;
                    return;
                }
            }
        }

        // 박스가 텍스트 KeyDown — Enter 시 낱개가 텍스트로 이동
        private void txtBOXGA_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter moves focus to the unit price; that focus change raises Leave on this box,
            // which writes the panel into the matching grid row before the unit price is typed.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            txtEAGA.Focus();
            txtEAGA.SelectAll();
        }

        // 상품 검색 (품명+Enter 또는 [+]) — 상품코드(lblJPCD)에 품목코드만 표시, 품명과 별개
        private void LookupProduct()
        {
            // Needs a keyword in the product name box; an empty box does nothing.
            string kw = txtJEPUM.Text.Trim();
            if (kw.Length == 0) return;

            try
            {
                // The search result must be an existing product, because openListOnMiss is false.
                // A cancelled search selects the keyword so it can be typed over.
                var res = JepumSearchHelper.Search(
                    kw, "", "매입처", "", "", "B", this, openListOnMiss: false);
                if (res == null)
                {
                    txtJEPUM.SelectAll();
                    return;
                }

                string jpcd = res.JpCd ?? "";
                string jpnm = res.JpNm ?? "";
                string unit = res.Unit ?? "";
                string danwi = res.Danwi ?? "";

                // lblJPCD now names the found product, so the next Leave of a price box and the
                // next commit both target this code.
                lblJPCD.Text = jpcd;
                txtJEPUM.Text = jpnm;
                txtUNIT.Text = unit;
                txtDANWI.Text = danwi;

                // 기존 단가 조회 → 패널에 표시
                decimal boxga, eaga;
                // The panel shows the supplier's special price if one is stored, otherwise the
                // product price for the selected price class; either can be edited before
                // committing.
                ProDangaSearch(jpcd, out boxga, out eaga);
                txtBOXGA.Text = FmtN(boxga);
                txtEAGA.Text = FmtN(eaga);

                // 사용자 재확인용 포커스: 박스가 텍스트 (Enter 로 낱개가 이동)
                txtBOXGA.Focus();
                // Focus starts on the box price with its text selected, so typing replaces it;
                // Enter then moves on to the unit price.
                txtBOXGA.SelectAll();

                // The status line repeats the code and name found, with the key sequence for
                // entering the two prices.
                lblStatus.Text = $"  검색됨 — {jpcd} {jpnm}  (박스가 → Enter → 낱개가 → Enter)";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.LookupProduct", ex);
                MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        /// <summary>
        /// The button asks the same question as F8 and saves only on Yes.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
        }
        private void btnDelete_Click(object? sender, EventArgs e) => ProDeleteRow();
        private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition());
        private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        private void btnPickCust_Click(object? sender, EventArgs e)
        {
            // Both supplier pickers share OpenCustPicker, each with its own code box.
            OpenCustPicker(txtCustCd, txtCustNm);
        }

        private void btnPickNewCust_Click(object? sender, EventArgs e)
        {
            OpenCustPicker(txtNewCd, txtNewNm);
        }

        // 거래처 검색 팝업(이름으로 찾아 생성) — 선택 결과는 팝업의 Tag 에 코드로 돌아옴.
        private void OpenCustPicker(TextBox cd, TextBox nm)
        {
            try
            {
                // The popup type is looked up by name at run time. If it is not found, cannot be
                // created, or the dialog throws, control reaches the notice at the end instead.
                var popupType = Type.GetType("SylaFen.frmSearchCust");
                if (popupType != null)
                {
                    using (var popup = (Form)Activator.CreateInstance(popupType)!)
                    {
                        // Only an OK result with a non-empty Tag sets the code box; the name box
                        // is not set here.
                        if (popup.ShowDialog(this) == DialogResult.OK)
                        {
                            string? code = popup.Tag?.ToString();
                            if (!string.IsNullOrEmpty(code))
                                cd.Text = code;
                        }
                    }
                    // Returning here skips the notice, whatever the dialog result was.
                    return;
                }
            }
            catch { /* 팝업을 띄울 수 없으면 안내만 */ }

            MessageBox.Show("거래처 검색 팝업은 준비 중입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // 거래처명 검색 — 일치하는 매입 거래처가 있을 때만 검색창을 열고, 선택되면 바로 조회.
        private void DoCustSearch()
        {
            // A supplier name is needed; an empty box just takes focus.
            string custNm = (txtCustNm.Text ?? "").Trim();
            if (custNm.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                // CustExists runs first so the search window opens only when something can match;
                // if that check itself fails it returns true and the window opens anyway.
                if (!CustExists(custNm))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                var result = CustSearchHelper.Search(custNm, "매입처",
                    "", this);
                if (result == null) return;

                // Name before code: setting the name clears the code through TextChanged, so the
                // reverse order would leave the code empty.
                txtCustNm.Text = result.Sangho;
                txtCustCd.Text = result.CustCd;
                // The price class follows the chosen supplier, so later product lookups fall back
                // to that supplier's column pair.
                SetDanGbFromCust(result.IbGb);
                // A result with no code is reported and nothing is searched.
                if (string.IsNullOrWhiteSpace(result.CustCd))
                {
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // 조회 후 품명으로 포커스 이동
                ProSearch();
                // Focus moves to the product name box, ready for LookupProduct, even if ProSearch
                // found no rows.
                txtJEPUM.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(this.Name + ".DoCustSearch", ex);
            }
        }

        // 코드 또는 상호로 매입 거래처(매입처/매출입)가 있는지 확인.
        private bool CustExists(string kw)
        {
            // Matches the exact code or any name containing the keyword, within the current
            // workplace and for supplier types 매입처 or 매출입. The keyword goes into the LIKE pattern
            // as typed, so % or _ in it act as wildcards.
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    int n = conn.ExecuteScalar<int>(
                        @"SELECT COUNT(*) FROM WJ030
                            WHERE saup_030 = @S
                              AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                              AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                        new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                    return n > 0;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.Log(Name + ".CustExists", e);
                return true;   // 조회 실패 시에도 작업을 막지 않는다
            }
        }

        // 거래처 코드에서 Enter=즉시 조회.
        private void txtCustCd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter runs ProSearch on the code as typed; SuppressKeyPress keeps the key out of the
            // box.
            if (e.KeyCode == Keys.Enter)
            {
                ProSearch();
                e.SuppressKeyPress = true;
            }
        }

        // 거래처명이 바뀌면 코드도 비움.
        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Any change of the name clears the code. That keeps ProSearch, Save and Clear-all
            // from acting on a supplier no longer shown.
            // Setting the code this way does not raise Leave, so the name box is left as typed.
            txtCustCd.Text = "";
        }

        // 거래처명 Enter/F1 = 거래처 검색
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both start the supplier search; F1 is also marked handled.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustCd_Leave(object? sender, EventArgs e)
        {
            string c = txtCustCd.Text.Trim();
            // An emptied code also blanks the name. Its TextChanged then clears the code again,
            // which is harmless because the code is already empty. Setting the name clears the
            // code too, so the typed code is put back after it.
            if (c.Length == 0) { txtCustNm.Text = ""; return; }
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The name is looked up by code alone and an unknown code blanks it; the typed
                    // code is then written back.
                    txtCustNm.Text = conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C",
                        new { C = c }) ?? "";
                    txtCustCd.Text = c;
                }
            }
            catch { /* 코드만 입력된 경우 그대로 통과 */ }
        }

        // 신규거래처 F1/Enter 검색
        private void txtNewNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both start the new-supplier search; F1 is also marked handled.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoNewCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoNewCustSearch();
                    break;
            }
        }

        /// <summary>
        /// Mirrors txtCustNm_TextChanged for the new-supplier pair, so btnCopyToNew sees an empty
        /// code once the name has been edited.
        /// </summary>
        private void txtNewNm_TextChanged(object? sender, EventArgs e)
        {
            txtNewCd.Text = "";
        }

        // 신규거래처 검색 — 일치하는 매입 거래처가 있을 때만 검색창을 연다.
        private void DoNewCustSearch()
        {
            // Same flow as DoCustSearch for the new-supplier pair, but the price class is not
            // changed and no search follows.
            string custNm = (txtNewNm.Text ?? "").Trim();
            if (custNm.Length == 0) { txtNewNm.Focus(); return; }

            try
            {
                if (!CustExists(custNm))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtNewNm.SelectAll();
                    return;
                }
                var result = CustSearchHelper.Search(custNm, "매입처",
                    "", this);
                if (result == null) return;

                // Name first, then code, for the same TextChanged reason as in DoCustSearch.
                txtNewNm.Text = result.Sangho;
                txtNewCd.Text = result.CustCd;
                if (string.IsNullOrWhiteSpace(result.CustCd))
                {
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(this.Name + ".DoNewCustSearch", ex);
            }
        }

        // 신규거래처 코드 Leave 시 명칭 자동표시.
        private void txtNewCd_Leave(object? sender, EventArgs e)
        {
            // Same as txtCustCd_Leave for the new-supplier pair: an empty code blanks the name,
            // otherwise the name is looked up and the code written back.
            string c = txtNewCd.Text.Trim();
            if (c.Length == 0) { txtNewNm.Text = ""; return; }
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    txtNewNm.Text = conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C",
                        new { C = c }) ?? "";
                    txtNewCd.Text = c;
                }
            }
            catch { /* 코드만 입력된 경우 그대로 두고 무시 */ }
        }

        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Position, size and window state are
                // written as DWORD values, and the exceptions of this method go to
                // ErrorLogger.Log.
                using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegRoot))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_STATE", (int)this.WindowState, Microsoft.Win32.RegistryValueKind.DWord);
                    // One COL_W_i value per column, hidden column 0 included, so the indices line
                    // up with RestoreSettings.
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ProgId + ".SaveAllSettings", ex);
            }
        }

        private void RestoreSettings()
        {
            try
            {
                // With no key yet the form keeps the 1300×800 size from InitializeComponent_Impl;
                // the 1100, 700 and 60 defaults below apply only to values missing from a key that
                // exists.
                using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegRoot))
                {
                    if (rk == null) return;

                    int w = RegGetInt(rk, "FORM_WIDTH", 1100);
                    int h = RegGetInt(rk, "FORM_HEIGHT", 700);
                    int l = RegGetInt(rk, "FORM_LEFT", 60);
                    int t = RegGetInt(rk, "FORM_TOP", 60);

                    // Sizes below MinimumSize, 800×500, are raised to it.
                    w = Math.Max(w, this.MinimumSize.Width);
                    h = Math.Max(h, this.MinimumSize.Height);

                    var screen = Screen.PrimaryScreen!.WorkingArea;
                    // A position left of or above the primary working area, or more than 200 px
                    // toward its right or bottom edge, is reset to 60. With a 1920-wide working
                    // area, a saved left of 1800 is above 1720 and becomes 60.
                    if (l < 0 || l > screen.Width - 200) l = 60;
                    if (t < 0 || t > screen.Height - 200) t = 60;

                    this.SetBounds(l, t, w, h);
                    // Only Maximized is restored; a saved Minimized or any other value opens as
                    // Normal.
                    this.WindowState = RegGetInt(rk, "FORM_STATE", 0) == (int)FormWindowState.Maximized
                        ? FormWindowState.Maximized : FormWindowState.Normal;

                    // Column widths are read only when COL_W_0 exists. Autosizing is turned off so
                    // the widths stay, and a saved width of 10 or less leaves that column at its
                    // built width.
                    var colVal = rk.GetValue("COL_W_0");
                    if (colVal != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            int cw = RegGetInt(rk, $"COL_W_{i}", 0);
                            if (cw > 10) dgv.Columns[i].Width = cw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log($"{ProgId}.RestoreSettings", ex);
            }
        }

        /// <summary>
        /// A missing or unparsable value gives the default; a DWORD comes back as an int and parses
        /// from its text.
        /// </summary>
        private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
        {
            object? val = rk.GetValue(name);
            if (val == null) return defaultVal;
            return int.TryParse(val.ToString(), out int i) ? i : defaultVal;
        }

        /// <summary>
        /// Every control is assigned through its designer property so the setters hook its events.
        /// Controls are placed at fixed pixel positions with AutoScaleMode None, so the layout does
        /// not scale with the system font size.
        /// </summary>
        protected virtual void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtCustCd = new System.Windows.Forms.TextBox();
            this.txtCustNm = new System.Windows.Forms.TextBox();
            this.btnPickCust = new System.Windows.Forms.Button();
            this.optSortCode = new System.Windows.Forms.RadioButton();
            this.optSortName = new System.Windows.Forms.RadioButton();
            this.txtNewCd = new System.Windows.Forms.TextBox();
            this.txtNewNm = new System.Windows.Forms.TextBox();
            this.btnPickNewCust = new System.Windows.Forms.Button();
            this.btnCopyToNew = new System.Windows.Forms.Button();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.lblJPCD = new System.Windows.Forms.Label();
            this.txtJEPUM = new System.Windows.Forms.TextBox();
            this.txtUNIT = new System.Windows.Forms.TextBox();
            this.txtDANWI = new System.Windows.Forms.TextBox();
            this.txtBOXGA = new System.Windows.Forms.TextBox();
            this.txtEAGA = new System.Windows.Forms.TextBox();
            this.cboDANGB = new System.Windows.Forms.ComboBox();
            this.btnAddRow = new System.Windows.Forms.Button();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            this.SuspendLayout();

            // ---- Form ----
            // 타이틀은 매입용으로.
            this.Text = "매입특별단가";
            // The Tag carries the upper-cased ProgId, the same key used to remove the menu tab on
            // close.
            this.Tag = ProgId.ToUpperInvariant();
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize = new System.Drawing.Size(800, 500);
            // KeyPreview lets the form see key events before the focused control.
            this.KeyPreview = true;
            this.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Size = new System.Drawing.Size(1300, 800);

            // ---- 작업버튼 스트립 btnSearch(조회)/btnSave(저장)/btnPrint(인쇄)/btnPrintSetup(용지설정)/btnExcel(엑셀)/btnClose(종료) ----
            this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();

            // The captions carry the shortcut keys that ProcessCmdKey handles for the same
            // buttons.
            ToolBarHelper.SetTsBtn(this.btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(this.btnSave, "저장(F8)", DrawIcon_Save(), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(this.btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(this.btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(this.btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            // Print setup reuses the print icon.
            ToolBarHelper.SetTsBtn(this.btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(this.btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);

            // Separators split search, save and delete, the print and export group, and close.
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.btnSearch, new System.Windows.Forms.ToolStripSeparator(),
                this.btnSave, this.btnDelete, new System.Windows.Forms.ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel, new System.Windows.Forms.ToolStripSeparator(),
                this.btnClose
            });

            // ---- [위] 검색 패널 (pnlSearch) : 2줄 ----
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSearch.Height = 98;
            this.pnlSearch.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
            this.pnlSearch.Padding = new System.Windows.Forms.Padding(0, 2, 4, 2);

            // ---- 1행: 매입처(명+코드) | [전체삭제][코드순│상품명순] | 신규거래처(명+코드)+[복사] ----
            int trx = 0;
            // Header over the supplier name and code pair: 200 px name plus 60 px code gives the
            // 260 width.
            AddHdr(pnlSearch, "매입처", trx, 2, 260);
            this.txtCustNm.Location = new System.Drawing.Point(trx, 24);             this.txtCustNm.Size = new System.Drawing.Size(200, 24);
            this.txtCustNm.ReadOnly = false; this.txtCustNm.BackColor = System.Drawing.Color.White;
            this.txtCustNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtCustNm.TabStop = true; this.txtCustNm.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            // The code box sits right after the 200 px name box and takes at most 15 characters.
            this.txtCustCd.Location = new System.Drawing.Point(trx + 200, 24);       this.txtCustCd.Size = new System.Drawing.Size(60, 24);
            this.txtCustCd.MaxLength = 15; this.txtCustCd.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtCustCd.BackColor = System.Drawing.Color.White;   // 코드 직접 입력 허용 — TabStop 유지
            // The picker button is hidden and zero-sized; its Click handler stays hooked but
            // cannot be reached by the mouse.
            this.btnPickCust.Location = new System.Drawing.Point(0, 0); this.btnPickCust.Size = new System.Drawing.Size(0, 0); this.btnPickCust.Visible = false;
            // trx2 = 260 is the right edge of the supplier pair. The clear-all button starts 8 px
            // after it (268, 116 wide, ending at 384), and rdX = 384 puts the sort options right
            // after that.
            int trx2 = trx + 200 + 60;
            int rdX = trx2 + 124, rdY = 24;
            this.optSortCode.Text = "코드순";   this.optSortCode.Location = new System.Drawing.Point(rdX + 4, rdY); this.optSortCode.Size = new System.Drawing.Size(72, 24);
            this.optSortCode.Checked = true; this.optSortCode.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.optSortName.Text = "상품명순"; this.optSortName.Location = new System.Drawing.Point(rdX + 78, rdY); this.optSortName.Size = new System.Drawing.Size(86, 24);
            this.optSortName.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // ttrx = 384 + 168 = 552 starts the new-supplier block just past the name-order
            // option, which ends at 548.
            int ttrx = rdX + 168;
            // This header has no field; its NEWCUST_LBL Tag is how ApplyQuatafenNewCustVisibility
            // finds it.
            var hdrNew = new System.Windows.Forms.Label()
            {
                Text = "신규거래처", AutoSize = false,
                Location = new System.Drawing.Point(ttrx, 2), Size = new System.Drawing.Size(260, 22),
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
                Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                Tag = "NEWCUST_LBL"
            };
            this.txtNewNm.Location = new System.Drawing.Point(ttrx, 24);             this.txtNewNm.Size = new System.Drawing.Size(200, 24);
            this.txtNewNm.ReadOnly = false; this.txtNewNm.BackColor = System.Drawing.Color.White;
            this.txtNewNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtNewNm.TabStop = true; this.txtNewNm.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.txtNewCd.Location = new System.Drawing.Point(ttrx + 200, 24);       this.txtNewCd.Size = new System.Drawing.Size(60, 24);
            this.txtNewCd.MaxLength = 15; this.txtNewCd.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold); this.txtNewCd.BackColor = System.Drawing.Color.White;
            this.btnPickNewCust.Location = new System.Drawing.Point(0, 0); this.btnPickNewCust.Size = new System.Drawing.Size(0, 0); this.btnPickNewCust.Visible = false;
            // newRight = 552 + 260 = 812, the right edge of the new-supplier pair, where the copy
            // button starts.
            int newRight = ttrx + 200 + 60;
            {
                var btn = this.btnCopyToNew;
                btn.Text = "신규거래처로 복사"; btn.Location = new System.Drawing.Point(newRight, 24); btn.Size = new System.Drawing.Size(160, 24);
                btn.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold); btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                btn.BackColor = System.Drawing.Color.FromArgb(40, 140, 60); btn.ForeColor = System.Drawing.Color.White;
            }
            {
                var btn = this.btnClearAll;
                btn.Text = "⚠ 단가 전체삭제"; btn.Location = new System.Drawing.Point(trx2 + 8, 24); btn.Size = new System.Drawing.Size(116, 24);
                btn.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold); btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                btn.BackColor = System.Drawing.Color.FromArgb(150, 20, 20); btn.ForeColor = System.Drawing.Color.White;
                btn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(90, 10, 10); btn.FlatAppearance.BorderSize = 2;
                btn.Cursor = System.Windows.Forms.Cursors.Hand;
            }

            // ---- 2행: 상품(상품명 + 품목코드) | 규격 | 단위 | 단가구분 | 박스가 | 낱개가 ----
            int IVW_JPNM = 180, IVW_JPCD = 80, IVW_UNIT = 80, IVW_DANWI = 50, IVW_DANGB = 70, IVW_EAGA = 100, IVW_BOXGA = 100;
            // With the widths above, the spec box starts at 260, the unit box at 340, the price
            // class at 390, the box price at 460 and the unit price at 560.
            int pjx = 0, punitOx = pjx + IVW_JPNM + IVW_JPCD, pdanwiOx = punitOx + IVW_UNIT, pdanOx = pdanwiOx + IVW_DANWI;
            int pboxgaOx = pdanOx + IVW_DANGB, peagaOx = pboxgaOx + IVW_BOXGA;
            AddHdr(pnlSearch, "상품", pjx, 50, IVW_JPNM + IVW_JPCD);
            this.txtJEPUM.Location = new System.Drawing.Point(pjx, 72); this.txtJEPUM.Size = new System.Drawing.Size(IVW_JPNM, 24);
            this.txtJEPUM.MaxLength = 30; this.txtJEPUM.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold); this.txtJEPUM.BackColor = System.Drawing.Color.White;
            this.txtJEPUM.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.lblJPCD.Text = ""; this.lblJPCD.Location = new System.Drawing.Point(pjx + IVW_JPNM, 72); this.lblJPCD.Size = new System.Drawing.Size(IVW_JPCD, 24);
            this.lblJPCD.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; this.lblJPCD.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblJPCD.BackColor = System.Drawing.Color.FromArgb(224, 224, 224); this.lblJPCD.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            { var btn = this.btnAddRow; btn.Text = "+"; btn.Location = new System.Drawing.Point(0, 0); btn.Size = new System.Drawing.Size(0, 0); btn.Visible = false; }
            AddHdr(pnlSearch, "규격", punitOx, 50, IVW_UNIT);
            this.txtUNIT.Location = new System.Drawing.Point(punitOx, 72); this.txtUNIT.Size = new System.Drawing.Size(IVW_UNIT, 24); this.txtUNIT.ReadOnly = true; this.txtUNIT.BackColor = System.Drawing.Color.FromArgb(224, 224, 224); this.txtUNIT.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold); this.txtUNIT.TabStop = false;
            AddHdr(pnlSearch, "단위", pdanwiOx, 50, IVW_DANWI);
            this.txtDANWI.Location = new System.Drawing.Point(pdanwiOx, 72); this.txtDANWI.Size = new System.Drawing.Size(IVW_DANWI, 24); this.txtDANWI.ReadOnly = true; this.txtDANWI.BackColor = System.Drawing.Color.FromArgb(224, 224, 224); this.txtDANWI.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold); this.txtDANWI.TabStop = false;
            AddHdr(pnlSearch, "단가구분", pdanOx, 50, IVW_DANGB);
            this.cboDANGB.Location = new System.Drawing.Point(pdanOx, 72); this.cboDANGB.Size = new System.Drawing.Size(IVW_DANGB, 24);
            this.cboDANGB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList; this.cboDANGB.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // Eight items A to H; index 0 selects A, the same letter ProDangaSearch uses when the
            // text is empty.
            foreach (string itm in new[] { "A", "B", "C", "D", "E", "F", "G", "H" }) this.cboDANGB.Items.Add(itm);
            this.cboDANGB.SelectedIndex = 0;
            var hEaga = AddHdr(pnlSearch, "낱개가", peagaOx, 50, IVW_EAGA);
            this.txtEAGA.Location = new System.Drawing.Point(peagaOx, 72); this.txtEAGA.Size = new System.Drawing.Size(IVW_EAGA, 24);
            this.txtEAGA.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold); this.txtEAGA.BackColor = System.Drawing.Color.White;
            this.txtEAGA.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // When HideBoxPriceBuy is true the box-price header and box are hidden, and the
            // unit-price header and box move left to 460, into the box-price slot.
            bool showBoxGa = !ProductPriceRule.HideBoxPriceBuy;   // 매입 박스가 숨김 설정
            var hBoxga = AddHdr(pnlSearch, "박스가", pboxgaOx, 50, IVW_BOXGA);
            if (!showBoxGa) { hBoxga.Visible = false; hEaga.Location = new System.Drawing.Point(pboxgaOx, 50); txtEAGA.Location = new System.Drawing.Point(pboxgaOx, 72); }
            var txtBOXGA_designerHdr = new System.Windows.Forms.Label() { Visible = false, Size = new System.Drawing.Size(0, 0), Location = new System.Drawing.Point(0, 0) };
            this.txtBOXGA.Location = new System.Drawing.Point(pboxgaOx, 72); this.txtBOXGA.Size = new System.Drawing.Size(IVW_BOXGA, 24);
            this.txtBOXGA.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold); this.txtBOXGA.BackColor = System.Drawing.Color.White;
            this.txtBOXGA.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // A hidden box still holds the price LookupProduct puts in it, and CommitProduct saves
            // that value with the unit price.
            txtBOXGA.Visible = showBoxGa;

            // hdrNew goes into pnlSearch.Controls here, which is where the visibility step looks
            // for its Tag.
            this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.txtCustCd, this.txtCustNm, this.btnPickCust,
                this.optSortCode, this.optSortName, this.btnClearAll, hdrNew, this.txtNewCd, this.txtNewNm, this.btnPickNewCust, this.btnCopyToNew,
                this.lblJPCD, this.txtJEPUM, this.btnAddRow, this.txtUNIT, this.txtDANWI, this.cboDANGB, txtBOXGA_designerHdr, this.txtBOXGA, this.txtEAGA});

            // ---- 본문: 그리드 상단 고정 + 상태바 (세로 넓게 사용) ----
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv.BackgroundColor = System.Drawing.Color.White;
            this.dgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Users cannot add or delete grid rows directly: rows come from ProSearch and
            // CommitProduct and leave through ProDeleteRow, clear-all or a new search.
            this.dgv.RowHeadersVisible = false; this.dgv.AllowUserToAddRows = false; this.dgv.AllowUserToDeleteRows = false;
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.dgv.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            this.dgv.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            this.dgv.EnableHeadersVisualStyles = false;
            this.dgv.ColumnHeadersHeight = 28;
            this.dgv.RowTemplate.Height = 30;
            var hdrStyleNew = this.dgv.ColumnHeadersDefaultCellStyle;
            hdrStyleNew.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hdrStyleNew.ForeColor = System.Drawing.Color.White;
            hdrStyleNew.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            hdrStyleNew.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgv.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;     // 행 색 통일
            this.dgv.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(224, 224, 224);   // 선택행 = 회색
            this.dgv.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;   // 선택 글자 검정 유지

            var gcNew = this.dgv.Columns;
            // These seven columns fix the cell indices used throughout: 0 number, 1 code, 2 name,
            // 3 spec, 4 unit, 5 box price, 6 unit price. Only the two price columns are editable.
            gcNew.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                ColTxt("No", 40, System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("품번", 110, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("품명", 240, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("규격", 120, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("단위", 60, System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("박스가", 100, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight, false),
                ColTxt("낱개가", 100, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight, false)
            });
            // 번호 컬럼은 숨기고 박스가 컬럼은 항상 표시.
            dgv.Columns[0].Visible = false;
            // Column 5 stays visible even when the panel hides the box price; the group header
            // over columns 5 and 6 is attached only when the box price is shown.
            dgv.Columns[5].Visible = true;
            if (showBoxGa)
                GridGroupHeader.Attach(this.dgv,
                    new (string, int[])[] { ("단가", new[] { 5, 6 }) },
                    new System.Collections.Generic.Dictionary<int, string> { [5] = "박스", [6] = "낱개" });

            // ---- 상태바 (하단 고정) ----
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White; lblStatus.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ---- Form Controls ----
            this.Controls.Add(this.dgv);
            // The grid is added first and the Top and Bottom docked bars after it; WinForms docks
            // the later-added controls first, so the grid fills only the space they leave.
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);

            // Layout was suspended while every control was placed; it is resumed once and applied
            // with PerformLayout.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Creates a caption label 22 px high at (x, y) with width w, adds it to the parent and
        /// returns it so the caller can hide or move it, as done for the two price headers.
        /// </summary>
        private static System.Windows.Forms.Label AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var l = new System.Windows.Forms.Label()
            {
                Text = text,
                Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold),
                AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
            return l;
        }


        /// <summary>
        /// NotSortable keeps the order from the server query and the row numbers in place;
        /// AutoSizeMode None with a 30 px minimum lets RestoreSettings set the widths.
        /// </summary>
        private static System.Windows.Forms.DataGridViewTextBoxColumn ColTxt(string header, int width,
            System.Windows.Forms.DataGridViewContentAlignment align, bool readOnlyCol)
        {
            return new System.Windows.Forms.DataGridViewTextBoxColumn
            {
                HeaderText = header,
                ReadOnly = readOnlyCol,
                SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable,
                Width = width,              // 초기값 — RestoreSettings에서 덮어씀
                MinimumWidth = 30,
                AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding = new System.Windows.Forms.Padding(4, 0, 4, 0)
                }
            };
        }


        // --- 툴바 아이콘 (16x16 흰색 선 그림) ---
        private System.Drawing.Image DrawIcon_Search()
        {
            // Each icon is a new 16×16 bitmap drawn with a white pen on a transparent background;
            // the Graphics and Pen are disposed here and the bitmap goes to the caller.
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawEllipse(p, 1, 1, 9, 9);
                    g.DrawLine(p, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        /// <summary>
        /// An outlined body with a top tab and a lower rectangle, drawn with a 1.5 px pen.
        /// </summary>
        private System.Drawing.Image DrawIcon_Save()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f))
                {
                    g.DrawRectangle(p, 2, 2, 11, 11);
                    g.DrawLine(p, 5, 2, 5, 6);
                    g.DrawLine(p, 10, 2, 10, 6);
                    g.DrawLine(p, 5, 6, 10, 6);
                    g.DrawRectangle(p, 4, 9, 7, 4);
                }
            }
            return bmp;
        }

        /// <summary>
        /// A white cross from corner to corner.
        /// </summary>
        private System.Drawing.Image DrawIcon_Delete()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Three stacked outlined rectangles, drawn with a 1.5 px pen.
        /// </summary>
        private System.Drawing.Image DrawIcon_Print()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f))
                {
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Draws the same cross as DrawIcon_Delete.
        /// </summary>
        private System.Drawing.Image DrawIcon_Excel()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Draws the same cross as DrawIcon_Delete and DrawIcon_Excel.
        /// </summary>
        private System.Drawing.Image DrawIcon_Close()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }
    }
}

/*
 * Maintains events, each a header row in WJ025 (name, number and date range) with product detail
 * rows in WJ026 that hold sale and purchase prices per box and per each, shown in a grid beside
 * the product master's tier and A prices from WJ020. Load applies per-user button permissions,
 * restores window and column layout from the registry and fills the price-tier combo. Shown then
 * loads the event combos, whose first selection runs ProSearch. The event-name and event-number
 * combos are parallel lists kept on the same index, and every database action reads the event
 * number from cboSeq's text. Grid cells are addressed by fixed column position throughout, and
 * ProSave rewrites the header and all detail rows of an event in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core;

namespace SylaFen;

[DesignerGenerated]
public partial class frmDN0026 : Form
{
    /// <summary>
    /// Set only in the Shown handler. Until then, tier-combo changes do not query and resizes do
    /// not write the registry.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Raised while the two event combos are being filled or re-pointed, so their
    /// SelectedIndexChanged handlers neither mirror each other nor run ProSearch.
    /// </summary>
    private bool _suppressEventSync;

    /// <summary>
    /// Per-user registry key, under HKEY_CURRENT_USER, that holds this form's bounds, window state
    /// and grid column widths.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN0026";

    /// <summary>
    /// Shared by the grid-to-panel and panel-to-grid copies, so that while one direction is writing
    /// the other does not run.
    /// </summary>
    private bool _syncing;

    /// <summary>
    /// InitializeComponent_Impl creates every control through the wrapper properties, and their
    /// setters attach the Click, Leave, KeyDown and SelectedIndexChanged handlers. Creating the
    /// controls therefore also wires the events, before the form-level handlers below are added.
    /// </summary>
    public frmDN0026()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += frmDN0026_Load;
        Shown += frmDN0026_Shown;
        FormClosed += frmDN0026_FormClosed;
        Resize += frmDN0026_Resize;
    }

    /// <summary>
    /// Runs before the form is visible, while _formShown is still false, so the steps here trigger
    /// no search and no settings save.
    /// </summary>
    private void frmDN0026_Load(object? sender, EventArgs e)
    {
        ApplyMenuPermission();
        // Restoring must come after the controls exist but before Shown, so the form first appears
        // at its saved bounds.
        RestoreSettings();
        // LoadDanGb selects a tier, which fires cboDANGB_SelectedIndexChanged, but that handler
        // returns early because _formShown is false.
        LoadDanGb();
    }

    /// <summary>
    /// Order matters here: _formShown is set before LoadEventCombos, because selecting the first
    /// event leads to ProSearch and later tier changes must also search.
    /// </summary>
    private void frmDN0026_Shown(object? sender, EventArgs e)
    {
        AppFontManager.Apply(this);
        _formShown = true;
        LoadEventCombos();
    }

    /// <summary>
    /// A minimized window reports a position and size that are not its restored ones, so settings
    /// are saved only when it is not minimized. The menu tab keyed "FRMDN0026", matching Tag, is
    /// then removed from an MDI parent of type frmMain.
    /// </summary>
    private void frmDN0026_FormClosed(object? sender, FormClosedEventArgs e)
    {
        if (base.WindowState != FormWindowState.Minimized)
            SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0026");
    }

    /// <summary>
    /// Without the _formShown test, the SetBounds call in RestoreSettings would fire this handler
    /// and save the default column widths over the stored ones before they were read back.
    /// </summary>
    private void frmDN0026_Resize(object? sender, EventArgs e)
    {
        if (_formShown && base.WindowState != FormWindowState.Minimized)
        {
            SaveAllSettings();
        }
    }

    // ── 단축키 ───────────────────
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These shortcuts run the same actions as the toolbar buttons, including the save
        // confirmation. They do nothing when permissions hide the matching button.
        switch (keyData)
        {
            // Every listed key returns true even when its button is unavailable, so the key is
            // consumed and never reaches the focused control.
            case Keys.F6: if (btnSearch.Available) { ProSearch(); } return true;
            case Keys.F7: if (btnNew.Available) { ProNew(); } return true;
            case Keys.F8:
                if (btnSave.Available && MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ProSave();
                }
                return true;
            case Keys.F11: if (btnDelete.Available) { ProDelete(); } return true;
            case Keys.F9: if (btnPrint.Available) { GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition(), null, null, null, ""); } return true;
            case Keys.F10: if (btnExcel.Available) { GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition()); } return true;
            case Keys.F12: if (btnPrintSetup.Available) { AppGlobals.ShowPrinterSetupDialog(this); } return true;
            // Escape closes the form whatever the permissions are, because btnClose is never
            // hidden by ApplyMenuPermission.
            case Keys.Escape: Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// Reads one use_key string for this business unit, permission employee and program. If no row
    /// exists, the key is empty or the query fails, every button stays visible.
    /// </summary>
    private void ApplyMenuPermission()
    {
        try
        {
            string useKey = "";
            using var conn = DbHelper.GetMainConnection();
            useKey = conn.QueryFirstOrDefault<string>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0026" }
            ) ?? "";
            if (string.IsNullOrEmpty(useKey))
            {
                return;
            }

            // Positions are 1-based. For a key like "110111", position 3 is '0', so Save is hidden
            // while the others show. Hiding a button also makes Available false, which disables
            // its shortcut in ProcessCmdKey.
            btnSearch.Visible = GetBit(useKey, 1);
            btnNew.Visible = GetBit(useKey, 2);
            btnSave.Visible = GetBit(useKey, 3);
            btnDelete.Visible = GetBit(useKey, 4);
            btnPrint.Visible = GetBit(useKey, 5);
            // Print and printer setup share position 5, so one flag shows or hides both.
            btnPrintSetup.Visible = GetBit(useKey, 5);
            btnExcel.Visible = GetBit(useKey, 6);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0026.ApplyMenuPermission", ex); }
    }

    /// <summary>
    /// Returns true, meaning allowed, unless the character at 1-based position idx is exactly '0'.
    /// Any other character, including letters, counts as allowed.
    /// </summary>
    private static bool GetBit(string useKey, int idx)
    {
        if (string.IsNullOrEmpty(useKey))
        {
            return true;
        }

        // A key shorter than idx grants that right. For example, a 4-character key leaves
        // positions 5 and 6, covering print, setup and Excel, visible.
        if (idx < 1 || idx > useKey.Length)
        {
            return true;
        }

        return useKey.Substring(idx - 1, 1) != "0";
    }

    // ── 단가구분 콤보 (a~h) ─────────────────────
    private void LoadDanGb()
    {
        cboDANGB.Items.Clear();
        foreach (string g in new[] { "A", "B", "C", "D", "E", "F", "G", "H" })
        {
            cboDANGB.Items.Add(g);
        }

        // Setting the index here raises SelectedIndexChanged during Load, before _formShown is
        // set, so the tier becomes B without running a search.
        cboDANGB.SelectedIndex = 1;    // b default
    }

    /// <summary>
    /// After the form is shown, changing the tier re-runs the search, so the reference price
    /// columns 8 and 9 are reloaded from the new tier's master columns.
    /// </summary>
    private void cboDANGB_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (!_formShown)
        {
            return;
        }

        ProSearch();
    }

    // ── 이벤트/seq 콤보 (WJ025, seq DESC) ───
    private sealed class EventRow
    {
        /// <summary>
        /// Dapper maps by name, so these property names must match the column aliases in the
        /// LoadEventCombos query.
        /// </summary>
        public int seq { get; set; }

        public string? nm { get; set; }
    }

    private sealed class DetailRow
    {
        /// <summary>
        /// The property names match the AS aliases in ProSearch's SQL. Renaming one without the
        /// alias leaves that value null, which shows as a blank cell.
        /// </summary>
        public string? eabarcode { get; set; }

        public string? jpcd { get; set; }

        public string? jpnm { get; set; }

        public string? unit { get; set; }

        public string? danwi { get; set; }

        public decimal? slboxga { get; set; }

        public decimal? sleaga { get; set; }

        /// <summary>
        /// Filled from the WJ020 box and each columns of the tier chosen in cboDANGB, for example
        /// boxgac_020 and eagac_020 for tier C.
        /// </summary>
        public decimal? mst_box { get; set; }

        public decimal? mst_ea { get; set; }

        public decimal? ibboxga { get; set; }

        public decimal? ibeaga { get; set; }

        /// <summary>
        /// Always from the master's A-tier columns, whatever the selected tier.
        /// </summary>
        public decimal? a_box { get; set; }

        public decimal? a_ea { get; set; }

        public string? custcd { get; set; }

        public string? sangho { get; set; }
    }

    /// <summary>
    /// Rebuilds both event combos from WJ025 in descending seq order, so index 0 is the
    /// highest-numbered event. The name list and the number list share indexes, so item i of each
    /// describes the same event.
    /// </summary>
    private void LoadEventCombos()
    {
        try
        {
            var rows = new List<EventRow>();
            using (var conn = DbHelper.GetMainConnection())
            {
                rows = conn.Query<EventRow>(
                    "SELECT seq_025 AS seq, event_025 AS nm FROM WJ025 WHERE saup_025=@SP ORDER BY seq_025 DESC",
                    new { SP = AppGlobals.SaupCd })
                    .AsList();
            }

            // While the items are cleared and re-added, selection changes must not mirror across
            // or search.
            _suppressEventSync = true;
            cboEvent.Items.Clear();
            cboSeq.Items.Clear();
            foreach (var r in rows)
            {
                cboEvent.Items.Add(r.nm ?? "");
                cboSeq.Items.Add(r.seq.ToString());
            }

            _suppressEventSync = false;
            // The flag is already lowered, so selecting index 0 runs
            // cboEvent_SelectedIndexChanged, which points cboSeq at the same row and runs
            // ProSearch. With no events, nothing is selected and the grid is left as it was.
            if (cboEvent.Items.Count > 0)
            {
                cboEvent.SelectedIndex = 0;
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0026.LoadEventCombos", ex); }
    }

    /// <summary>
    /// Keeps cboSeq on the same index as the chosen event name, then searches that event.
    /// </summary>
    private void cboEvent_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_suppressEventSync)
        {
            return;
        }

        // Raised around the mirror assignment so that cboSeq's own handler returns early.
        // Otherwise the pair would run ProSearch twice for one choice.
        _suppressEventSync = true;
        try { cboSeq.SelectedIndex = cboEvent.SelectedIndex; } finally { _suppressEventSync = false; }
        ProSearch();
    }

    /// <summary>
    /// Mirror of cboEvent_SelectedIndexChanged for a choice made by number.
    /// </summary>
    private void cboSeq_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_suppressEventSync)
        {
            return;
        }

        _suppressEventSync = true;
        try { cboEvent.SelectedIndex = cboSeq.SelectedIndex; } finally { _suppressEventSync = false; }
        ProSearch();
    }

    // ── 조회 ────────────────
    private void ProSearch()
    {
        // The event number comes from cboSeq's text. If it is not a positive integer, the method
        // returns without touching the grid or the status bar.
        if (!int.TryParse(cboSeq.Text, out int seq) || seq <= 0)
        {
            return;
        }

        // An empty or whitespace tier falls back to "B". Only the first letter is used to build
        // column names, so tier "C" gives field letter "c".
        string dg = (cboDANGB.Text ?? "B").ToUpperInvariant().Trim();
        if (dg.Length == 0)
        {
            dg = "B";
        }
        // The tier letter is spliced into the column names boxga?_020 and eaga?_020, rather than
        // passed as a parameter, because SQL parameters cannot name columns.
        string fld = char.ToLowerInvariant(dg[0]).ToString();

        try
        {
            // Rows are cleared before the query, so a failed search leaves an empty or partly
            // filled grid along with the error message.
            dgv.Rows.Clear();
            using (var conn = DbHelper.GetMainConnection())
            {
                // The non-generic QueryFirstOrDefault returns a Dapper row that can be cast to
                // IDictionary, so its columns are read by name below.
                var hdr = conn.QueryFirstOrDefault(
                    "SELECT stymd_025, edymd_025 FROM WJ025 WHERE saup_025=@SP AND seq_025 = @S",
                    new { SP = AppGlobals.SaupCd, S = seq });
                if (hdr != null)
                {
                    // The stored yyyyMMdd start and end strings are pushed into the date pickers.
                    // A missing or malformed value shows today's date instead.
                    IDictionary<string, object?> h = (IDictionary<string, object?>)hdr;
                    SetDateFromYmd(dtpStart, SafeStr(h, "stymd_025"));
                    SetDateFromYmd(dtpEnd, SafeStr(h, "edymd_025"));
                }

                string sql = "SELECT j.eabarcode_020 AS eabarcode,"
                           + "        t.jpcd_026 AS jpcd, j.jpnm_020 AS jpnm,"
                           + "        j.unit_020 AS unit, j.danwi_020 AS danwi,"
                           + "        t.slboxga_026 AS slboxga, t.sleaga_026 AS sleaga, "
                           + $"      j.boxga{fld}_020 AS mst_box, j.eaga{fld}_020 AS mst_ea, "
                           + "       t.ibboxga_026 AS ibboxga, t.ibeaga_026 AS ibeaga,"
                           + "        j.boxgaa_020 AS a_box, j.eagaa_020 AS a_ea,"
                           + "        j.custcd_020 AS custcd, c.sangho_030 AS sangho"
                           + "   FROM WJ026 t"
                           + "   LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_026"
                           + "   LEFT JOIN WJ030 c ON c.custcd_030 = j.custcd_020 AND c.saup_030=@SP"
                           + "  WHERE t.saup_026=@SP AND t.seq_026 = @S"
                           + "  ORDER BY j.jpnm_020, t.cnt_026";
                // The join compares saup_030 to the business unit, so a detail row whose product
                // has no matching supplier row is still listed, with a blank supplier name.
                var rows = conn.Query<DetailRow>(sql, new { SP = AppGlobals.SaupCd, S = seq }).AsList();
                // rn is the 1-based display number for column 0. It is not read back on save,
                // where cnt_026 comes from the row position instead.
                int rn = 0;
                foreach (var r in rows)
                {
                    rn++;
                    dgv.Rows.Add(
                        rn,
                        r.eabarcode, r.jpcd, r.jpnm, r.unit, r.danwi,
                        FmtN(r.slboxga), FmtN(r.sleaga),
                        FmtN(r.mst_box), FmtN(r.mst_ea),
                        FmtN(r.ibboxga), FmtN(r.ibeaga),
                        FmtN(r.a_box), FmtN(r.a_ea),
                        r.custcd, r.sangho);
                }
            }
            // The count is the number of rows now in the grid, formatted with group separators,
            // followed by the tier letter used for the reference prices.
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건  단가구분 [{dg}]";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0026.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Expects at least 8 characters in yyyyMMdd form and reads only the first 8. Shorter or empty
    /// input sets today's date.
    /// </summary>
    private static void SetDateFromYmd(DateTimePicker dtp, string ymd)
    {
        if (string.IsNullOrEmpty(ymd) || ymd.Length < 8)
        {
            dtp.Value = DateTime.Today;
            return;
        }

        int y, m, d;
        // A part that fails to parse stays 0. Year 0, month 0 or day 0 makes the DateTime
        // constructor throw, which the catch below turns into today's date. An out-of-range month
        // such as "13" falls back the same way.
        int.TryParse(ymd.Substring(0, 4), out y);
        int.TryParse(ymd.Substring(4, 2), out m);
        int.TryParse(ymd.Substring(6, 2), out d);
        try { dtp.Value = new DateTime(y, m, d); } catch { dtp.Value = DateTime.Today; }
    }

    /// <summary>
    /// Returns "" for a missing key, a null or a DBNull value, and otherwise the trimmed text.
    /// Callers can therefore compare or display the result without null checks.
    /// </summary>
    private static string SafeStr(IDictionary<string, object?> d, string key)
    {
        object? v = null;
        if (!d.TryGetValue(key, out v))
        {
            return "";
        }

        if (v == null || v == DBNull.Value)
        {
            return "";
        }

        return v.ToString()?.Trim() ?? "";
    }

    /// <summary>
    /// Null and zero both become an empty cell, so a price of 0 cannot be told apart from a missing
    /// price in the grid. Other values are rounded to whole numbers with group separators, for
    /// example 12500.4 gives "12,500" in a culture that groups with commas.
    /// </summary>
    private static string FmtN(decimal? v)
    {
        if (v == null || v == 0m)
        {
            return "";
        }

        return v.Value.ToString("N0");
    }

    /// <summary>
    /// Undoes FmtN's formatting by stripping commas before parsing, so "12,500" reads back as
    /// 12500. Null, empty or unparsable text yields 0.
    /// </summary>
    private static decimal ParseDec(object? v)
    {
        if (v == null)
        {
            return 0m;
        }

        decimal d;
        if (decimal.TryParse(v.ToString()?.Replace(",", "").Trim(), out d))
        {
            return d;
        }

        return 0m;
    }

    // ── 신규 ──────────────────────────────
    private void ProNew()
    {
        try
        {
            // The next number is one more than the highest seq_025 in WJ025. For example, 41 gives
            // 42, and an empty table gives ISNULL(NULL, 0) + 1 = 1. Nothing is written here: the
            // event only exists once ProSave inserts it.
            int nextSeq;
            using (var conn = DbHelper.GetMainConnection())
            {
                nextSeq = conn.ExecuteScalar<int?>("SELECT ISNULL(MAX(seq_025), 0) + 1 FROM WJ025") ?? 1;
            }

            // A placeholder name and the new number are inserted at index 0 of both lists. The
            // flag keeps the selection changes from mirroring or running ProSearch, which would
            // otherwise look up the unsaved number.
            _suppressEventSync = true;
            cboEvent.SelectedIndex = -1; cboSeq.SelectedIndex = -1; // Mono keeps the old selection's text when an item is inserted before it
            cboEvent.Items.Insert(0, "(신규 행사)");
            cboSeq.Items.Insert(0, nextSeq.ToString());
            cboEvent.SelectedIndex = 0;
            cboSeq.SelectedIndex = 0;
            _suppressEventSync = false;
            // Focusing and selecting the placeholder lets the user type the real event name
            // straight over it. ProSave stores whatever text cboEvent then holds.
            cboEvent.Focus();
            cboEvent.SelectAll();
            // A new event defaults to a range from today to the same day one month later.
            dtpStart.Value = DateTime.Today;
            dtpEnd.Value = DateTime.Today.AddMonths(1);
            dgv.Rows.Clear();
            lblStatus.Text = $"  신규 행사 — seq {nextSeq}";
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0026.ProNew", ex); }
    }

    // ── 저장 (UPDATE/INSERT WJ025 + DELETE/INSERT WJ026) ─
    private void ProSave()
    {
        // Commits a cell still being edited, so the values read from the grid below include the
        // user's last keystrokes.
        dgv.EndEdit();
        if (!int.TryParse(cboSeq.Text, out int seq) || seq <= 0)
        {
            return;
        }

        // The event name is the combo's free text, not necessarily one of its items. A blank name
        // stops the save with a warning before any database work.
        string evNm = cboEvent.Text.Trim();
        if (evNm.Length == 0)
        {
            MessageBox.Show("행사명을 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            cboEvent.Focus();
            return;
        }

        // Stored as yyyyMMdd strings, the same form that SetDateFromYmd parses when the event is
        // reloaded.
        string stYmd = dtpStart.Value.ToString("yyyyMMdd");
        string edYmd = dtpEnd.Value.ToString("yyyyMMdd");

        try
        {
            Cursor = Cursors.WaitCursor;
            using (var conn = DbHelper.GetMainConnection())
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                // The transaction covers the header upsert, the delete and every detail insert,
                // which is why the connection is opened explicitly first.
                using var tx = conn.BeginTransaction();
                string upd = @"UPDATE WJ025 SET stymd_025=@St, edymd_025=@Ed, event_025=@Nm, 
                       sys_user=@U, sys_update=CONVERT(VARCHAR(50), GETDATE(), 20)
                 WHERE saup_025=@SP AND seq_025=@S";
                int rc = conn.Execute(upd, new
                {
                    SP = AppGlobals.SaupCd, S = seq,
                    St = stYmd, Ed = edYmd, Nm = evNm, U = AppGlobals.EmpCd
                }, tx);
                // No header row was updated, so the event is new and is inserted with both insert
                // and update stamps set to now.
                if (rc == 0)
                {
                    string ins = @"INSERT INTO WJ025 (seq_025, stymd_025, edymd_025, event_025, saup_025, 
                       sys_user, sys_insert, sys_update) VALUES 
                       (@S, @St, @Ed, @Nm, @Saup, @U, 
                        CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";
                    conn.Execute(ins, new
                    {
                        S = seq, St = stYmd, Ed = edYmd, Nm = evNm,
                        Saup = AppGlobals.SaupCd, U = AppGlobals.EmpCd
                    }, tx);
                }

                // Saving replaces every WJ026 detail row of this event: all rows are deleted, then
                // the grid is written back. A grid row with an empty product code is skipped and
                // is not saved. The statements run in one transaction, so an error part way
                // through leaves the event as it was.
                conn.Execute("DELETE FROM WJ026 WHERE saup_026=@SP AND seq_026 = @S",
                    new { SP = AppGlobals.SaupCd, S = seq }, tx);
                int cnt = 0;
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    var row = dgv.Rows[i];
                    // Column 2 holds the product code. Column positions are the ones fixed in
                    // InitializeComponent_Impl.
                    string jpcd = row.Cells[2].Value?.ToString() ?? "";
                    if (string.IsNullOrEmpty(jpcd))
                    {
                        continue;
                    }

                    // Only the editable price columns are saved: 6 and 7 for sale, 10 and 11 for
                    // purchase. The reference columns 8, 9, 12 and 13 exist only on screen. Blank
                    // cells are saved as 0.
                    decimal slBox = ParseDec(row.Cells[6].Value);
                    decimal slEa = ParseDec(row.Cells[7].Value);
                    decimal ibBox = ParseDec(row.Cells[10].Value);
                    decimal ibEa = ParseDec(row.Cells[11].Value);

                    string ins = @"INSERT INTO WJ026 (seq_026, cnt_026, stymd_026, edymd_026, jpcd_026, saup_026, 
                       ibboxga_026, ibeaga_026, slboxga_026, sleaga_026, 
                       sys_user, sys_insert, sys_update) VALUES 
                       (@S, @Cnt, @St, @Ed, @J, @Saup, 
                        @IbB, @IbE, @SlB, @SlE, @U, 
                        CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";
                    // Cnt is the grid position, not a running count, so a skipped row leaves a
                    // gap. For example, if row 2 has no code, rows 1 and 3 are stored with cnt 1
                    // and 3. ProSearch later orders by product name and then cnt.
                    conn.Execute(ins, new
                    {
                        S = seq, Cnt = i + 1, St = stYmd, Ed = edYmd, J = jpcd, Saup = AppGlobals.SaupCd,
                        IbB = ibBox, IbE = ibEa, SlB = slBox, SlE = slEa, U = AppGlobals.EmpCd
                    }, tx);
                    cnt++;
                }
                tx.Commit();
                lblStatus.Text = $"  저장 완료 — 행사 seq {seq}, {cnt}건";
            }
            MessageBox.Show("저장 완료.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Reloading the combos selects index 0, the highest event number, and that selection
            // runs ProSearch.
            LoadEventCombos();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0026.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ── 삭제 ──────────────────────────────
    private void ProDelete()
    {
        if (!int.TryParse(cboSeq.Text, out int seq) || seq <= 0)
        {
            return;
        }

        // The confirmation names the event and number and defaults to the second button, so
        // pressing Enter does not delete.
        if (DeleteConfirm.Show("행사 [" + cboEvent.Text + "] (seq " + seq + ") 를 삭제하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        {
            return;
        }

        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // Detail rows are deleted before the header row of the same business unit and
                // event number.
                conn.Execute("DELETE FROM WJ026 WHERE saup_026=@SP AND seq_026 = @S",
                    new { SP = AppGlobals.SaupCd, S = seq });
                conn.Execute("DELETE FROM WJ025 WHERE saup_025=@SP AND seq_025 = @S",
                    new { SP = AppGlobals.SaupCd, S = seq });
            }
            lblStatus.Text = $"  삭제 완료 — seq {seq}";
            // The combo reload selects the first remaining event, which runs ProSearch. The grid
            // is then cleared.
            LoadEventCombos();
            dgv.Rows.Clear();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0026.ProDelete", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // ── 보고서 조건 라인 ────────────────────────
    private string BuildReportCondition()
    {
        // Returns an empty condition line when no event name is shown. Otherwise it returns one
        // bracketed line with the event name, the date range and the tier, passed to the print and
        // Excel helpers.
        if (string.IsNullOrEmpty(cboEvent.Text))
        {
            return "";
        }

        return $"[ 행사: {cboEvent.Text}   기간: {dtpStart.Value:yyyy-MM-dd} ~ {dtpEnd.Value:yyyy-MM-dd}   단가구분: {cboDANGB.Text} ]";
    }

    // 품목 단가 (행사 단가 우선, 없으면 WJ020)
    private void ProDangaSearch(string jpcd,
        ref decimal ibBox, ref decimal ibEa, ref decimal slBox, ref decimal slEa)
    {
        // All four outputs are reset first, so any path that finds nothing, including an
        // exception, reports zero prices.
        ibBox = 0m; ibEa = 0m; slBox = 0m; slEa = 0m;
        int seq = 0;
        int.TryParse(cboSeq.Text, out seq);
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // Event prices are tried first, but only when cboSeq holds a positive number. A
                // new, unsaved event has no WJ026 rows, so it falls through to the master prices.
                if (seq > 0)
                {
                    var t = conn.QueryFirstOrDefault(
                        @"SELECT TOP 1 ibboxga_026 AS IB, ibeaga_026 AS IE,
                                slboxga_026 AS SB, sleaga_026 AS SE
                           FROM WJ026 WHERE saup_026=@SP AND seq_026 = @Sq AND jpcd_026 = @J",
                        new { SP = AppGlobals.SaupCd, Sq = seq, J = jpcd });
                    if (t != null)
                    {
                        IDictionary<string, object?> d = (IDictionary<string, object?>)t;
                        ibBox = ToDec(d["IB"]); ibEa = ToDec(d["IE"]);
                        slBox = ToDec(d["SB"]); slEa = ToDec(d["SE"]);
                    }
                }

                // The fallback runs only when both sale prices are zero. It fills the sale prices
                // from the current tier's master columns, while the purchase prices keep whatever
                // the event row gave, possibly zero.
                if (slBox == 0m && slEa == 0m)
                {
                    // Unlike ProSearch, this takes the first character of the tier text directly.
                    // The DropDownList style set in InitializeComponent_Impl limits that text to
                    // the items A to H.
                    string dg = (cboDANGB.Text ?? "B")[0].ToString().ToLowerInvariant();
                    var t = conn.QueryFirstOrDefault(
                        "SELECT boxga" + dg + "_020 AS B, eaga" + dg + "_020 AS E FROM WJ020 WHERE jpcd_020 = @J",
                        new { J = jpcd });
                    if (t != null)
                    {
                        IDictionary<string, object?> d = (IDictionary<string, object?>)t;
                        slBox = ToDec(d["B"]); slEa = ToDec(d["E"]);
                    }
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0026.ProDangaSearch", ex); }
    }

    /// <summary>
    /// Used for database values. It treats DBNull as 0 and, unlike ParseDec, does not strip commas.
    /// </summary>
    private static decimal ToDec(object? v)
    {
        if (v == null || v == DBNull.Value)
        {
            return 0m;
        }

        decimal d;
        if (decimal.TryParse(v.ToString(), out d))
        {
            return d;
        }

        return 0m;
    }

    // ── 그리드 동기화 ──
    private void dgv_CurrentCellChanged(object? sender, EventArgs e)
    {
        // Fires when the selected cell moves, and also when rows are cleared or added. An empty
        // grid has no current row and returns here.
        if (_syncing || dgv.CurrentRow == null || dgv.CurrentRow.Index < 0)
        {
            return;
        }

        // The flag tells the Leave handlers to skip while the panel is being refreshed from the
        // row.
        _syncing = true;
        try
        {
            var row = dgv.CurrentRow;
            txtBar.Text = row.Cells[1].Value?.ToString() ?? "";
            lblJPCD.Text = row.Cells[2].Value?.ToString() ?? "";
            txtJEPUM.Text = row.Cells[3].Value?.ToString() ?? "";
            txtUNIT.Text = row.Cells[4].Value?.ToString() ?? "";
            txtDANWI.Text = row.Cells[5].Value?.ToString() ?? "";
            // The panel shows the sale prices from columns 6 and 7 and the purchase prices from
            // columns 10 and 11. The reference columns 8 and 9 have no panel box.
            txtBOXGA.Text = row.Cells[6].Value?.ToString() ?? "";
            txtEAGA.Text = row.Cells[7].Value?.ToString() ?? "";
            txtIbBoxGa.Text = row.Cells[10].Value?.ToString() ?? "";
            txtIbEaGa.Text = row.Cells[11].Value?.ToString() ?? "";
        }
        finally
        {
            _syncing = false;
        }
    }

    /// <summary>
    /// Leaving any of the four price boxes writes all four back to the current row, not only the
    /// box that was left.
    /// </summary>
    private void txtBOXGA_Leave(object? sender, EventArgs e) { if (!_syncing) { ApplyPanelToRow(); } }

    private void txtEAGA_Leave(object? sender, EventArgs e) { if (!_syncing) { ApplyPanelToRow(); } }

    private void txtIbBoxGa_Leave(object? sender, EventArgs e) { if (!_syncing) { ApplyPanelToRow(); } }

    private void txtIbEaGa_Leave(object? sender, EventArgs e) { if (!_syncing) { ApplyPanelToRow(); } }

    /// <summary>
    /// Copies the four price boxes into the current row's editable price cells, then rewrites the
    /// boxes from those cells, so both show the same normalized text.
    /// </summary>
    private void ApplyPanelToRow()
    {
        if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0)
        {
            return;
        }

        _syncing = true;
        try
        {
            var row = dgv.CurrentRow;
            // For example, typing "12500" stores "12,500" in the cell and the box, while typing
            // "abc" parses to 0 and blanks both.
            decimal sb = ParseDec(txtBOXGA.Text);
            decimal se = ParseDec(txtEAGA.Text);
            decimal ib = ParseDec(txtIbBoxGa.Text);
            decimal ie = ParseDec(txtIbEaGa.Text);
            row.Cells[6].Value = sb == 0m ? "" : sb.ToString("N0");
            row.Cells[7].Value = se == 0m ? "" : se.ToString("N0");
            row.Cells[10].Value = ib == 0m ? "" : ib.ToString("N0");
            row.Cells[11].Value = ie == 0m ? "" : ie.ToString("N0");
            // Rewriting the boxes is what normalizes what the user typed. Without it, a box could
            // keep text like "abc" while its cell is empty.
            txtBOXGA.Text = row.Cells[6].Value?.ToString();
            txtEAGA.Text = row.Cells[7].Value?.ToString();
            txtIbBoxGa.Text = row.Cells[10].Value?.ToString();
            txtIbEaGa.Text = row.Cells[11].Value?.ToString();
        }
        finally
        {
            _syncing = false;
        }
    }

    // ── 입력 폼 — Enter 키 또는 [+] 추가 ─────────
    private void txtJEPUM_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both add the typed product to the grid. SuppressKeyPress keeps the key from
        // also being processed as typed input in the box.
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            AddRowFromJepum();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            AddRowFromJepum();
        }
    }

    /// <summary>
    /// Same action as pressing Enter in the product box.
    /// </summary>
    private void btnAddRow_Click(object? sender, EventArgs e)
    {
        AddRowFromJepum();
    }

    private void AddRowFromJepum()
    {
        // Resolves the typed text to one product through JepumSearchHelper, loads its master row,
        // and either jumps to an existing grid row for that product or appends a new row. The grid
        // is changed only in memory until ProSave.
        string txt = txtJEPUM.Text.Trim();
        if (txt.Length == 0)
        {
            return;
        }

        try
        {
            // A null result means no product was chosen. The text is then selected so the user can
            // retype it.
            var found = JepumSearchHelper.Search(txt, "", "", "", "전체", "", this, false);
            if (found == null)
            {
                txtJEPUM.SelectAll();
                return;
            }

            object? match = null;
            using (var conn = DbHelper.GetMainConnection())
            {
                // The master row supplies the descriptive columns, the A-tier prices and the
                // supplier name for the new row.
                match = conn.QueryFirstOrDefault(
                    @"SELECT TOP 1 j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.eabarcode_020,
                            j.boxgaa_020, j.eagaa_020, j.custcd_020, c.sangho_030
                       FROM WJ020 j LEFT JOIN WJ030 c ON c.custcd_030 = j.custcd_020
                      WHERE j.jpcd_020 = @J",
                    new { J = found.JpCd });
            }
            if (match == null)
            {
                txtJEPUM.SelectAll();
                return;
            }

            IDictionary<string, object?> d = (IDictionary<string, object?>)match;
            string jpcd = SafeStr(d, "jpcd_020");

            // Products are not duplicated within an event. If the code is already listed, the
            // current cell moves to that row's sale-box cell, which fires dgv_CurrentCellChanged
            // and loads that row into the panel.
            foreach (DataGridViewRow ex in dgv.Rows)
            {
                if ((ex.Cells[2].Value?.ToString() ?? "") == (jpcd ?? ""))
                {
                    dgv.CurrentCell = ex.Cells[6];
                    return;
                }
            }

            decimal ibBox = 0m, ibEa = 0m, slBox = 0m, slEa = 0m;
            // Gets the event's stored prices for this product, or the tier's master sale prices
            // when the event has none.
            ProDangaSearch(jpcd, ref ibBox, ref ibEa, ref slBox, ref slEa);

            string dg = (cboDANGB.Text ?? "B")[0].ToString().ToLowerInvariant();
            decimal mBox = 0m, mEa = 0m;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // A separate lookup fills the reference tier columns 8 and 9. If it fails, the
                    // exception is swallowed and those cells stay blank while the row is still
                    // added.
                    var t = conn.QueryFirstOrDefault(
                        "SELECT boxga" + dg + "_020 AS B, eaga" + dg + "_020 AS E FROM WJ020 WHERE jpcd_020 = @J",
                        new { J = jpcd });
                    if (t != null)
                    {
                        IDictionary<string, object?> m = (IDictionary<string, object?>)t;
                        mBox = ToDec(m["B"]); mEa = ToDec(m["E"]);
                    }
                }
            }
            catch { }

            // The values follow the 16 column positions from InitializeComponent_Impl. The row
            // number is the new row's 1-based position.
            dgv.Rows.Add(
                dgv.Rows.Count + 1,
                SafeStr(d, "eabarcode_020"),
                jpcd,
                SafeStr(d, "jpnm_020"),
                SafeStr(d, "unit_020"),
                SafeStr(d, "danwi_020"),
                slBox == 0m ? "" : slBox.ToString("N0"),
                slEa == 0m ? "" : slEa.ToString("N0"),
                mBox == 0m ? "" : mBox.ToString("N0"),
                mEa == 0m ? "" : mEa.ToString("N0"),
                ibBox == 0m ? "" : ibBox.ToString("N0"),
                ibEa == 0m ? "" : ibEa.ToString("N0"),
                FmtN(ToDec(d["boxgaa_020"])),
                FmtN(ToDec(d["eagaa_020"])),
                SafeStr(d, "custcd_020"),
                SafeStr(d, "sangho_030"));

            // Clearing and refocusing the box lets the next product be typed straight away.
            txtJEPUM.Text = "";
            txtJEPUM.Focus();
            lblStatus.Text = "  추가됨 — " + jpcd + " " + SafeStr(d, "jpnm_020");
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0026.AddRowFromJepum", ex);
            MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnSearch_Click(object? sender, EventArgs e) { ProSearch(); }
    private void btnNew_Click(object? sender, EventArgs e) { ProNew(); }
    private void btnSave_Click(object? sender, EventArgs e)
    {
        // Same confirmation as the F8 shortcut, so both paths ask before saving.
        if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProSave();
        }
    }

    private void btnDelete_Click(object? sender, EventArgs e) { ProDelete(); }

    private void btnPrint_Click(object? sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object? sender, EventArgs e) { Close(); }

    // ── 폼 크기/그리드 Width 자동 저장 ──
    private void SaveAllSettings()
    {
        // CreateSubKey opens or creates the key. Each value is stored as a DWORD, and column
        // widths are keyed by position as COL_W_0, COL_W_1 and so on.
        try
        {
            using RegistryKey? rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk == null)
            {
                return;
            }

            rk.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
            // The WindowState enum is stored as its integer value. RestoreSettings treats only 2,
            // Maximized, specially.
            rk.SetValue("FORM_STATE", (int)base.WindowState, RegistryValueKind.DWord);
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                rk.SetValue("COL_W_" + i, dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0026.SaveAllSettings", ex); }
    }

    // ── 다음 열기 시 폼 크기/그리드 Width 자동 복원 ──
    private void RestoreSettings()
    {
        // On first use the key does not exist and the form keeps the layout from
        // InitializeComponent_Impl. Once the key exists, any single missing value takes the
        // default given here.
        try
        {
            using RegistryKey? rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null)
            {
                return;
            }

            int fw = RegGetInt(rk, "FORM_WIDTH", 1400);
            int fh = RegGetInt(rk, "FORM_HEIGHT", 760);
            int fl = RegGetInt(rk, "FORM_LEFT", 30);
            int ft = RegGetInt(rk, "FORM_TOP", 30);
            // Saved sizes are raised to at least the form's MinimumSize, 1300 by 680.
            fw = Math.Max(fw, this.MinimumSize.Width);
            fh = Math.Max(fh, this.MinimumSize.Height);
            Rectangle wa = Screen.PrimaryScreen!.WorkingArea;
            // A position off the primary screen's working area is reset to 30. For example, with a
            // working area 1920 pixels wide, a saved left of 1800 exceeds 1720 and becomes 30.
            if (fl < 0 || fl > wa.Width - 200)
            {
                fl = 30;
            }

            if (ft < 0 || ft > wa.Height - 200)
            {
                ft = 30;
            }

            base.SetBounds(fl, ft, fw, fh);
            // Only a stored 2 restores maximized. Any other value, or a missing one, opens normal.
            base.WindowState = RegGetInt(rk, "FORM_STATE", 0) == 2 ? FormWindowState.Maximized : FormWindowState.Normal;
            // Column widths are applied only if at least the first width was saved. Auto-sizing is
            // switched off so the stored widths stay in place.
            if (rk.GetValue("COL_W_0") != null)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    int w = RegGetInt(rk, "COL_W_" + i, 0);
                    // Widths of 10 or less, including a missing value read as 0, are skipped and
                    // leave the column's default width.
                    if (w > 10)
                    {
                        dgv.Columns[i].Width = w;
                    }
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0026.RestoreSettings", ex); }
    }

    /// <summary>
    /// Accepts any registry value whose text parses as an integer, DWORD or string alike. Otherwise
    /// it returns the default.
    /// </summary>
    private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
    {
        object? v = rk.GetValue(name);
        if (v == null)
        {
            return defaultVal;
        }

        int parsed;
        if (int.TryParse(v.ToString(), out parsed))
        {
            return parsed;
        }

        return defaultVal;
    }

    // ── 프로그래밍 레이아웃: 상단 입력 + 하단 DataGridView ─
    private void InitializeComponent_Impl()
    {
        // 툴바
        tsMain = new ToolStrip();
        // Each assignment goes through the wrapper property, whose setter attaches that control's
        // event handler.
        btnSearch = new ToolStripButton();
        btnNew = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnDelete = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        // 입력 패널
        pnlSearch = new Panel();
        cboEvent = new ComboBox(); cboSeq = new ComboBox();
        dtpStart = new DateTimePicker(); dtpEnd = new DateTimePicker();
        lblJPCD = new Label();
        txtBar = new TextBox(); txtJEPUM = new TextBox(); txtUNIT = new TextBox(); txtDANWI = new TextBox();
        cboDANGB = new ComboBox();
        txtIbBoxGa = new TextBox(); txtIbEaGa = new TextBox();
        txtBOXGA = new TextBox(); txtEAGA = new TextBox();
        btnAddRow = new Button();

        // 그리드 + 상태바
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ── Form ──
        Text = "행사관리(박스)";
        Tag = "FRMDN0026";
        BackColor = Color.FromArgb(240, 242, 248);
        MinimumSize = new Size(1300, 680);
        // KeyPreview lets the form see key presses first, even when a child control has focus.
        KeyPreview = true;
        ImeMode = ImeMode.Hangul;
        WindowState = FormWindowState.Normal;
        Size = new Size(1500, 760);

        // ── 툴바 ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100); // #334464
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        // The print icon is reused for the printer-setup button.
        tsMain.Renderer = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnNew, "입력(F7)", DrawIcon_New(), ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", DrawIcon_Save(), ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
        // Separators split the toolbar into search, editing, output and close groups.
        tsMain.Items.AddRange(new ToolStripItem[]
            { btnSearch, new ToolStripSeparator(), btnNew, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        // ── 입력 패널 ──
        pnlSearch.Dock = DockStyle.Top;
        // The panel uses absolute positions in three bands: header labels at y 1, 64 and 122, with
        // their inputs 22 to 24 pixels lower.
        pnlSearch.Height = 176;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding = new Padding(4);

        AddHdr(pnlSearch, "행사명", 2, 1, 220);
        cboEvent.Location = new Point(2, 23); cboEvent.Size = new Size(220, 24);
        cboEvent.Font = new Font("굴림", 10F, FontStyle.Bold);

        AddHdr(pnlSearch, "번호", 222, 1, 60);
        cboSeq.Location = new Point(222, 23); cboSeq.Size = new Size(60, 24);
        cboSeq.Font = new Font("굴림", 10F, FontStyle.Bold);

        AddHdr(pnlSearch, "행사기간", 282, 1, 256);
        dtpStart.Location = new Point(282, 23); dtpStart.Size = new Size(120, 24);
        dtpStart.Format = DateTimePickerFormat.Custom;
        dtpStart.CustomFormat = "yyyy-MM-dd";
        dtpStart.Font = new Font("굴림", 10F, FontStyle.Bold);
        Label lblTilde = new Label() { Text = "~", Location = new Point(402, 23), Size = new Size(16, 24),
            TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10F, FontStyle.Bold) };
        dtpEnd.Location = new Point(418, 23); dtpEnd.Size = new Size(120, 24);
        dtpEnd.Format = DateTimePickerFormat.Custom;
        dtpEnd.CustomFormat = "yyyy-MM-dd";
        dtpEnd.Font = new Font("굴림", 10F, FontStyle.Bold);

        AddHdr(pnlSearch, "단가구분", 538, 1, 50);
        cboDANGB.Location = new Point(538, 23); cboDANGB.Size = new Size(50, 24);
        // DropDownList limits the tier to the items A to H, whose first letter is spliced into
        // column names elsewhere. cboEvent keeps the editable default style so a new event name
        // can be typed.
        cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
        cboDANGB.Font = new Font("굴림", 10F, FontStyle.Bold);

        AddHdr(pnlSearch, "바코드", 2, 64, 110);
        txtBar.Location = new Point(2, 88); txtBar.Size = new Size(110, 24);
        txtBar.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtBar.BackColor = Color.White;

        // The read-only product code label sits at x 292, between the product text box (112 to
        // 292) and the add button at 372.
        lblJPCD.Text = ""; lblJPCD.Location = new Point(292, 88); lblJPCD.Size = new Size(80, 24);
        lblJPCD.TextAlign = ContentAlignment.MiddleCenter;
        lblJPCD.BorderStyle = BorderStyle.Fixed3D; lblJPCD.BackColor = Color.FromArgb(224, 224, 224);
        lblJPCD.Font = new Font("굴림", 10F, FontStyle.Bold);

        txtJEPUM.Location = new Point(112, 88);
        AddHdr(pnlSearch, "상품", 112, 64, 288);
        AddHdr(pnlSearch, "단위", 400, 64, 70);
        AddHdr(pnlSearch, "구분", 470, 64, 50);
        txtJEPUM.Size = new Size(180, 24);
        txtJEPUM.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtJEPUM.BackColor = Color.White;
        txtJEPUM.ImeMode = ImeMode.Hangul;
        // [+] 추가 버튼
        var btnPlus = btnAddRow;
        btnPlus.Text = "+";
        btnPlus.Location = new Point(372, 88);
        btnPlus.Size = new Size(28, 24);
        btnPlus.Font = new Font("굴림", 12F, FontStyle.Bold);
        btnPlus.FlatStyle = FlatStyle.Flat;
        btnPlus.BackColor = Color.FromArgb(40, 140, 60);
        btnPlus.ForeColor = Color.White;

        txtUNIT.Location = new Point(400, 88); txtUNIT.Size = new Size(70, 24);
        // Unit and the second descriptive box are display-only and skipped by Tab. They are filled
        // only from the current grid row.
        txtUNIT.ReadOnly = true;
        txtUNIT.BackColor = Color.FromArgb(224, 224, 224);
        txtUNIT.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtUNIT.TabStop = false;

        txtDANWI.Location = new Point(470, 88); txtDANWI.Size = new Size(50, 24);
        txtDANWI.ReadOnly = true;
        txtDANWI.BackColor = Color.FromArgb(224, 224, 224);
        txtDANWI.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtDANWI.TabStop = false;

        AddHdr(pnlSearch, "매출박스", 520, 64, 80);
        txtBOXGA.Location = new Point(520, 88); txtBOXGA.Size = new Size(80, 24);
        txtBOXGA.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtBOXGA.BackColor = Color.White;
        txtBOXGA.TextAlign = HorizontalAlignment.Right;
        AddHdr(pnlSearch, "매출EA", 600, 64, 80);
        txtEAGA.Location = new Point(600, 88); txtEAGA.Size = new Size(80, 24);
        txtEAGA.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtEAGA.BackColor = Color.White;
        txtEAGA.TextAlign = HorizontalAlignment.Right;

        AddHdr(pnlSearch, "매입박스", 2, 122, 80);
        txtIbBoxGa.Location = new Point(2, 146); txtIbBoxGa.Size = new Size(80, 24);
        txtIbBoxGa.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtIbBoxGa.BackColor = Color.White;
        txtIbBoxGa.TextAlign = HorizontalAlignment.Right;
        AddHdr(pnlSearch, "매입EA", 82, 122, 80);
        txtIbEaGa.Location = new Point(82, 146); txtIbEaGa.Size = new Size(80, 24);
        txtIbEaGa.Font = new Font("굴림", 10F, FontStyle.Bold);
        txtIbEaGa.BackColor = Color.White;
        txtIbEaGa.TextAlign = HorizontalAlignment.Right;

        // The panel's header labels were already added by AddHdr, so only the input controls are
        // listed here.
        pnlSearch.Controls.AddRange(new Control[]
        {
            cboEvent, cboSeq, dtpStart, lblTilde, dtpEnd,
            cboDANGB,
            txtBar, lblJPCD, txtJEPUM, btnAddRow,
            txtUNIT, txtDANWI, txtBOXGA, txtEAGA, txtIbBoxGa, txtIbEaGa
        });

        // ── DataGridView ──
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor = Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        // Rows can only be added through AddRowFromJepum and cannot be removed by the user, so
        // every row carries a product code from the master.
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        // Cell selection is needed because prices are edited cell by cell, and jumping to an
        // existing product targets cell 6.
        dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dgv.Font = new Font("굴림", 9F, FontStyle.Bold);
        dgv.GridColor = Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.RowTemplate.Height = 22;

        DataGridViewCellStyle hs = dgv.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100); // #334464
        hs.ForeColor = Color.White;
        hs.Font = new Font("굴림", 10F, FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

        // The column order is a contract for the rest of the form: 0 number, 1 barcode, 2 product
        // code, 3 and 4 descriptive text, 5 unit, 6 and 7 sale, 8 and 9 tier reference, 10 and 11
        // purchase, 12 and 13 A tier, 14 supplier code, 15 supplier name. Only 6, 7, 10 and 11 are
        // editable.
        dgv.Columns.AddRange(new DataGridViewColumn[]
        {
            ColTxt("No",     40, DataGridViewContentAlignment.MiddleCenter, true),
            ColTxt("바코드", 110, DataGridViewContentAlignment.MiddleLeft, true),
            ColTxt("품번",   90, DataGridViewContentAlignment.MiddleLeft, true),
            ColTxt("품명",   220, DataGridViewContentAlignment.MiddleLeft, true),
            ColTxt("규격",   90, DataGridViewContentAlignment.MiddleLeft, true),
            ColTxt("단위",   50, DataGridViewContentAlignment.MiddleCenter, true),
            ColTxt("매출박스", 80, DataGridViewContentAlignment.MiddleRight, false),
            ColTxt("매출EA", 80, DataGridViewContentAlignment.MiddleRight, false),
            ColTxt("기준박스", 80, DataGridViewContentAlignment.MiddleRight, true),
            ColTxt("기준EA", 80, DataGridViewContentAlignment.MiddleRight, true),
            ColTxt("매입박스", 80, DataGridViewContentAlignment.MiddleRight, false),
            ColTxt("매입EA", 80, DataGridViewContentAlignment.MiddleRight, false),
            ColTxt("A박스",  70, DataGridViewContentAlignment.MiddleRight, true),
            ColTxt("A EA",   70, DataGridViewContentAlignment.MiddleRight, true),
            ColTxt("거래처", 80, DataGridViewContentAlignment.MiddleLeft, true),
            ColTxt("상호",   150, DataGridViewContentAlignment.MiddleLeft, true),
        });
        // Groups the four price pairs under shared header captions and sets the box or each
        // caption for columns 6 to 13. The indexes must match the column list above.
        GridGroupHeader.Attach(dgv,
            new (string, int[])[]
            {
                ("매출단가", new[] { 6, 7 }),
                ("기준단가", new[] { 8, 9 }),
                ("매입단가", new[] { 10, 11 }),
                ("A단가", new[] { 12, 13 })
            },
            new Dictionary<int, string> { { 6 , "박스"}, { 7 , "낱개"}, { 8 , "박스"}, { 9 , "낱개"}, { 10 , "박스"}, { 11 , "낱개"}, { 12 , "박스"}, { 13 , "낱개"} });

        // ── StatusStrip ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        // Spring makes the status label take the strip's free width, so long status messages are
        // not cut short.
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Add to Form ──
        Controls.Add(dgv);
        // The grid was added first and the docked bars after it. Docking is laid out from the
        // last-added control, so the bars claim their edges and the grid fills the remaining
        // space.
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Adds a 22-pixel-high caption label at the given position. The matching input is placed
    /// separately, usually at y + 22 to 24.
    /// </summary>
    private static void AddHdr(Control parent, string text, int x, int y, int w)
    {
        Label l = new Label()
        {
            Text = text,
            Font = new Font("굴림", 10F, FontStyle.Bold),
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), // #d6dbe3
            BorderStyle = BorderStyle.FixedSingle
        };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    /// <summary>
    /// Every column is unsortable, so the order the user sees is the row order that ProSave numbers
    /// as cnt_026. MinimumWidth 30 limits how narrow a column can be dragged and then saved.
    /// </summary>
    private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align, bool readOnlyCol)
    {
        return new DataGridViewTextBoxColumn
        {
            HeaderText = header,
            ReadOnly = readOnlyCol,
            SortMode = DataGridViewColumnSortMode.NotSortable,
            Width = width,
            MinimumWidth = 30,
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding = new Padding(4, 0, 4, 0)
            }
        };
    }

    // ── 툴바 16x16 아이콘 ──
    private Image DrawIcon_Search()
    {
        // Each icon is drawn in white on a transparent 16 by 16 bitmap, and the toolbar scales it
        // to its 20 by 20 image size.
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawEllipse(p, 1, 1, 9, 9);
                g.DrawLine(p, 9, 9, 14, 14);
            }
        }
        return b;
    }

    private Image DrawIcon_New()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 8, 2, 8, 14);
                g.DrawLine(p, 2, 8, 14, 8);
            }
        }
        return b;
    }

    private Image DrawIcon_Save()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 1.5f))
            {
                g.DrawRectangle(p, 2, 2, 11, 11);
                g.DrawLine(p, 5, 2, 5, 6);
                g.DrawLine(p, 10, 2, 10, 6);
                g.DrawLine(p, 5, 6, 10, 6);
                g.DrawRectangle(p, 4, 9, 7, 4);
            }
        }
        return b;
    }

    private Image DrawIcon_Delete()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 3, 3, 12, 12);
                g.DrawLine(p, 12, 3, 3, 12);
            }
        }
        return b;
    }

    private Image DrawIcon_Print()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 1.5f))
            {
                // The three rectangles draw a paper tray, the printer body and an output sheet.
                g.DrawRectangle(p, 3, 2, 9, 4);
                g.DrawRectangle(p, 1, 6, 13, 6);
                g.DrawRectangle(p, 4, 9, 7, 5);
            }
        }
        return b;
    }

    private Image DrawIcon_Excel()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 3, 3, 12, 12);
                g.DrawLine(p, 12, 3, 3, 12);
            }
        }
        return b;
    }

    private Image DrawIcon_Close()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 3, 3, 12, 12);
                g.DrawLine(p, 12, 3, 3, 12);
            }
        }
        return b;
    }
}

/*
 * Maintains customer rows in table CAR030 for the current vehicle business code
 * (AppGlobals.CarSaupCD) through one window: a searchable grid on the right and a three-tab edit
 * panel on the left. Load fills every combo from static lists and code tables, applies button
 * permissions and restores the saved window bounds, and Shown then runs the first search. Moving
 * the grid's current cell loads that customer into the tabs through ProSearchOne. ProNew clears
 * the tabs and proposes the next free code. ProSave writes the tabs back with an UPDATE that falls
 * back to an INSERT, and ProDelete removes a row only when it has no sales-closing records.
 * Toolbar buttons and function keys route to these same methods, and each database step opens its
 * own connection from DbHelper.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Dapper;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
namespace SylaFen
{

    /// <summary>
    /// The form builds all of its controls in code in InitializeComponent_Impl, not in the empty
    /// InitializeComponent, so every control field below is assigned there before Load runs.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmCAR0030 : System.Windows.Forms.Form
    {
        // ── 폼 상수 ─────────────────────────────────────────────────────
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR0030";
        /// <summary>
        /// Stays false until Form_Shown finishes; Form_Resize checks it so that the SetBounds call
        /// in RestoreSettings and any resizes during construction do not write bounds to the
        /// registry before the window is on screen.
        /// </summary>
        private bool _shown = false;

        // 저장/수정
        private string _curCust = "";
        /// <summary>
        /// Created by this field initializer rather than in InitializeComponent_Impl, yet still
        /// placed on the basic tab by PairR and filled by FillNameWj, so it must exist before
        /// either of them runs.
        /// </summary>
        private readonly ComboBox cboCustUpte = new ComboBox();

        // ══════════════════════════════════════════════════════════════════
        //  폼 이벤트
        // ══════════════════════════════════════════════════════════════════

        public frmCAR0030()
        {
            // The empty designer method runs first, then the code that creates and lays out every
            // control; the handlers hooked below rely on those controls already existing.
            InitializeComponent();
            InitializeComponent_Impl();
            // Order at runtime: Load fills combos, applies permissions and restores bounds; Shown
            // applies fonts and runs the first search; Resize persists bounds after that;
            // FormClosed saves once more and unregisters the MDI tab.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object? s, EventArgs e)
        {
            // Combos are filled first because later steps select items in them, and the selection
            // helpers fall back to index 0 or -1 when a list is empty.
            ProSetCombo();
            // The visibility set here also gates the F8 to F11 shortcuts, because ProcessCmdKey
            // tests each button's Available flag.
            ApplyPerm();
            // Restoring bounds while _shown is still false keeps the Resize events raised by
            // SetBounds from saving anything.
            RestoreSettings();
        }

        private void Form_Shown(object? s, EventArgs e)
        {
            // A font failure is logged and ignored so that _shown is still set and the first
            // search still runs.
            try { AppFontManager.Apply(this); }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0030.Shown.Font", ex); }
            _shown = true;
            // The grid is filled straight away with the default stop filter chosen in ProSetCombo,
            // without the user pressing F6.
            ProSearch();
        }
        private void Form_FormClosed(object? s, FormClosedEventArgs e)
        {
            // Bounds are written only when the window is not minimized, so a minimized position is
            // never stored for the next start.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The trade and etc tab pages are disposed here, then the parent frmMain, when this
            // form is its MDI child, removes the menu tab registered under this form's name.
            tabTrade.Dispose(); tabEtc.Dispose();
            (MdiParent as frmMain)?.RemoveMenuTab("frmCAR0030");
        }
        private void Form_Resize(object? s, EventArgs e)
        {
            // Every resize after the first show rewrites the four bound values, so the registry
            // holds the latest non-minimized size even before the form closes.
            if (_shown && WindowState != FormWindowState.Minimized) SaveSettings();
        }

        // ══════════════════════════════════════════════════════════════════
        //  단축키
        // ══════════════════════════════════════════════════════════════════

        protected override bool ProcessCmdKey(ref Message msg, Keys k)
        {
            // Returning true consumes the key so no child control also handles it; other keys go
            // to the base implementation.
            switch (k)
            {
                // Search and New work for every user; unlike the keys below they do not check the
                // visibility ApplyPerm gave their buttons.
                case Keys.F6: ProSearch(); return true;
                case Keys.F7: ProNew(); return true;
                // Available is false for a button hidden by ApplyPerm, so a user without the save
                // permission gets neither the prompt nor the save from F8.
                case Keys.F8: if (btnSave.Available && Confirm("저장 하겠습니까?")) ProSave(); return true;
                case Keys.F11: if (btnDelete.Available && Confirm("삭제 하겠습니까?")) ProDelete(); return true;
                // Print and Excel export both read the grid rows, not the edit tabs, and use the
                // window caption as the title.
                case Keys.F9: if (btnPrint.Available) GridReportHelper.PrintGrid(this, dgv, Text); return true;
                case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExport(this, dgv, Text); return true;
                // Escape closes the form, which runs Form_FormClosed and its final bounds save.
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, k);
            }
        }

        /// <summary>
        /// Yes/No prompt shared by the toolbar buttons and the F8 and F11 keys; any answer other
        /// than Yes counts as no.
        /// </summary>
        private bool Confirm(string m)
            => MessageBox.Show(m, "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        /// <summary>
        /// ProcessCmdKey and the toolbar depend on the visibility chosen here; the close button is
        /// left alone.
        /// </summary>
        private void ApplyPerm()
        {
            var k = CarFormHelper.GetUseKey("frmCAR0030");
            // With no permission key for this form every button keeps its current visibility.
            if (string.IsNullOrEmpty(k)) return;
            // Each button maps to one position tested by CarFormHelper.HasBit: search 1, new 2,
            // save 3, delete 4, print 5, Excel 6.
            btnSearch.Visible = CarFormHelper.HasBit(k, 1);
            btnNew.Visible = CarFormHelper.HasBit(k, 2);
            btnSave.Visible = CarFormHelper.HasBit(k, 3);
            btnDelete.Visible = CarFormHelper.HasBit(k, 4);
            btnPrint.Visible = CarFormHelper.HasBit(k, 5);
            // Print setup shares position 5 with print, so the two buttons appear or hide
            // together.
            btnPrintSetup.Visible = CarFormHelper.HasBit(k, 5);
            btnExcel.Visible = CarFormHelper.HasBit(k, 6);
        }

        // ══════════════════════════════════════════════════════════════════
        //  콤보 초기화
        // ══════════════════════════════════════════════════════════════════

        private void ProSetCombo()
        {
            // ProNew and ProSearchOne match stored values against these exact strings with
            // SetCboText, so renaming an item changes which stored value it selects.
            SetStatic(cboCustGb, new[] { "매출처" });
            SetStatic(cboGubun, new[] { "직판", "중상", "영업" });
            SetStatic(cboGbVat, new[] { "월발행", "일발행", "구간" });
            SetStatic(cboGbVat1, new[] { "월발행", "일발행", "구간" });
            SetStatic(cboMyung, new[] { "발행", "미발행" });
            SetStatic(cboStop, new[] { "거래", "중단" });
            SetStatic(cboVat, new[] { "과세", "면세", "별도" });
            SetStatic(cboDanwi, new[] { "B/E", "BOX", "EA" });
            SetStatic(cboMiSu, new[] { "관리", "미관리" });
            SetStatic(cboPoint, new[] { "적립", "미적립" });
            SetStatic(cboPass, new[] { "오전", "오후" });
            // The leading empty string lets the order type stay blank; ProNew selects it and
            // ProSave then stores an empty string.
            SetStatic(cboOrGb, new[] { "", "시장사입", "일일식품" });
            // The empty first entry means no stop filter in ProSearch.
            SetStatic(cboFilterStop, new[] { "", "거래", "중단" });
            // Index 1 is "거래", so the first search lists only customers whose stop_030 equals that
            // text.
            cboFilterStop.SelectedIndex = 1;

            // All code-table combos share one connection; an exception is logged and leaves the
            // combos filled before it as they are and the later ones without items.
            try
            {
                using var cn = DbHelper.GetMainConnection();
                FillCode(cboBuse, cn, "P");
                FillCode(cboCenter, cn, "M");
                FillCode(cboCar, cn, "C");
                FillCode(cboGroup, cn, "U");
                FillCode(cboTeam, cn, "N");
                FillCode(cboJogun, cn, "F");
                FillCode(cboGCode, cn, "H");
                FillCode(cboWay, cn, "I");
                FillCode(cboBank, cn, "B");
                // cboSuGb reads the same gubun "F" as cboJogun, so both show the same codes;
                // cboSuGb is then read and written through Text rather than through CboCode and
                // SetCboCode.
                FillCode(cboSuGb, cn, "F");
                // Names only, from WJ010 under the fixed business code "0000"; the value is stored
                // and reloaded as plain text through SetCboText.
                FillNameWj(cboCustType, cn, "Q", "0000");
                // Looks under the logged-in business code first; FillNameWj falls back to the
                // "0000" rows when that code has none.
                FillNameWj(cboCustUpte, cn, "W", AppGlobals.SaupCd);
                FillName(cboSMS, cn, "E");
                // Staff from WJ050 whose code does not start with '9', sorted by name; the blank
                // first item lets SetCboCode fall back to no person.
                FillCombo(cboSa, cn.Query<(string code, string name)>(
                    @"SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050
                      WHERE SUBSTRING(sacd_050,1,1) <> '9' ORDER BY sanm_050").AsList(), true);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0030.ProSetCombo", ex); }
        }

        /// <summary>
        /// Selects the first item or clears the selection, because setting SelectedIndex to 0 on an
        /// empty ComboBox throws ArgumentOutOfRangeException.
        /// </summary>
        private static void Sel0(ComboBox cbo) =>
            cbo.SelectedIndex = cbo.Items.Count > 0 ? 0 : -1;

        /// <summary>
        /// Returns the default only for null or empty input; callers pass values already trimmed by
        /// SS.
        /// </summary>
        private static string Or(string v, string dflt) =>
            string.IsNullOrEmpty(v) ? dflt : v;

        /// <summary>
        /// Replaces the items and selects the first; the Count check avoids the out-of-range
        /// exception for an empty array.
        /// </summary>
        private static void SetStatic(ComboBox cbo, string[] items)
        {
            cbo.Items.Clear();
            cbo.Items.AddRange(items);
            if (cbo.Items.Count > 0) cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Loads code and name pairs from CAR010 for the vehicle business code and one gubun
        /// letter, ordered by code, and puts them behind a blank first item.
        /// </summary>
        private void FillCode(ComboBox cbo, SqlConnection cn, string gubun)
        {
            var rows = cn.Query<(string code, string name)>(
                @"SELECT code_010 AS code, name_010 AS name FROM CAR010
                  WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010",
                new { S = AppGlobals.CarSaupCD, G = gubun }).AsList();
            FillCombo(cbo, rows, true);
        }

        /// <summary>
        /// Fills plain strings instead of ComboItem objects, so these values are later matched with
        /// SetCboText and read with Text, not with CboCode.
        /// </summary>
        private void FillName(ComboBox cbo, SqlConnection cn, string gubun)
        {
            cbo.Items.Clear();
            // This blank entry is what SelectedIndex 0 below selects, so a new or empty record
            // shows nothing.
            cbo.Items.Add("");
            foreach (string n in cn.Query<string>(
                @"SELECT name_010 FROM CAR010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010",
                new { S = AppGlobals.CarSaupCD, G = gubun }))
                cbo.Items.Add((n ?? "").Trim());
            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Same layout as FillName but reads WJ010 and takes the business code as an argument.
        /// </summary>
        private static void FillNameWj(ComboBox cbo, SqlConnection cn, string gubun, string saup)
        {
            cbo.Items.Clear();
            cbo.Items.Add("");
            var rows = cn.Query<string>(
                @"SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010",
                new { S = saup, G = gubun }).AsList();
            // The fallback runs only when the first query returned nothing and the code was not
            // already "0000", so at most two queries run; a business with no W rows therefore
            // shows the "0000" W names.
            if (rows.Count == 0 && saup != "0000")
                rows = cn.Query<string>(
                    @"SELECT name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010=@G ORDER BY code_010",
                    new { G = gubun }).AsList();
            // Null names become empty strings and every name is trimmed, so SetCboText has to be
            // given trimmed text to find a match.
            foreach (string n in rows)
                cbo.Items.Add((n ?? "").Trim());
            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Every code-table combo holds ComboItem objects; with addBlank an empty ComboItem comes
        /// first, giving SetCboCode an index 0 that stands for no code.
        /// </summary>
        private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows, bool addBlank)
        {
            cbo.Items.Clear();
            if (addBlank) cbo.Items.Add(new ComboItem("", ""));
            foreach (var r in rows) cbo.Items.Add(new ComboItem(r.code, r.name));
            if (cbo.Items.Count > 0) cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps the stored code apart from the displayed text, so CboCode can return the code
        /// while the user sees code and name together.
        /// </summary>
        private class ComboItem
        {
            public readonly string Code, Name;
            /// <summary>
            /// Nulls become empty strings and both parts are trimmed, which SetCboCode relies on
            /// when it compares codes with ==.
            /// </summary>
            public ComboItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            /// <summary>
            /// The blank item displays as an empty string; otherwise code and name are joined by
            /// one space and trimmed, so code "001" with an empty name shows "001".
            /// </summary>
            public override string ToString() => (Code == "" && Name == "") ? "" : $"{Code} {Name}".Trim();
        }

        /// <summary>
        /// Returns the selected item's code; when the user typed text or the list holds plain
        /// strings, the trimmed Text is returned instead.
        /// </summary>
        private static string CboCode(ComboBox cbo) =>
            cbo.SelectedItem is ComboItem ci ? ci.Code : cbo.Text.Trim();

        /// <summary>
        /// Compares the trimmed code with each ComboItem's code by exact string equality; plain
        /// string items never match.
        /// </summary>
        private static void SetCboCode(ComboBox cbo, string code)
        {
            string c = (code ?? "").Trim();
            for (int i = 0; i < cbo.Items.Count; i++)
                if (cbo.Items[i] is ComboItem ci && ci.Code == c) { cbo.SelectedIndex = i; return; }
            // An unknown or empty code selects index 0, the blank item from FillCombo, rather than
            // leaving the previous record's selection; -1 only for an empty list.
            cbo.SelectedIndex = cbo.Items.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Looks for an item equal to the trimmed text; Items.IndexOf uses Equals, so the match is
        /// exact and case-sensitive.
        /// </summary>
        private static void SetCboText(ComboBox cbo, string text)
        {
            string t = (text ?? "").Trim();
            int i = cbo.Items.IndexOf(t);
            // Without a match the text goes into Text, which an editable combo shows while its
            // SelectedIndex stays -1; ProSearchOne tests that -1 to apply defaults.
            if (i >= 0) cbo.SelectedIndex = i; else cbo.Text = t;
        }

        // ══════════════════════════════════════════════════════════════════
        //  조회
        // ══════════════════════════════════════════════════════════════════

        private void ProSearch()
        {
            // Rebuilds the grid from CAR030 for the vehicle business code, narrowed by the keyword
            // and the stop filter and ordered by trade name. An exception is logged and shown.
            try
            {
                dgv.Rows.Clear();
                // An empty keyword adds no LIKE clause at all, so every row for the business code
                // is listed.
                string kw = (txtKey.Text ?? "").Trim();

                var sb = new StringBuilder(
                    "SELECT custcd_030, sangho_030, name_030, taxno_030, telno1_030, telno2_030, stop_030 " +
                    "FROM CAR030 WHERE saup_030=@S ");

                // One parameter serves all seven LIKE tests, and hold_030 and send_030 go through
                // ISNULL so NULL columns compare as empty strings; keyword "12" becomes "%12%" and
                // matches a code, tax number or phone containing "12" anywhere.
                if (kw.Length > 0)
                    sb.Append("AND (custcd_030 LIKE @K OR sangho_030 LIKE @K OR taxno_030 LIKE @K " +
                              "OR telno1_030 LIKE @K OR telno2_030 LIKE @K OR ISNULL(hold_030,'') LIKE @K " +
                              "OR ISNULL(send_030,'') LIKE @K) ");

                // The empty first item of cboFilterStop adds no condition; any other item keeps
                // only rows whose stop_030 equals it.
                if (!string.IsNullOrEmpty(cboFilterStop.Text.Trim()))
                    sb.Append("AND stop_030=@ST ");

                // Each appended fragment ends in a space so the clauses join into valid SQL.
                sb.Append("ORDER BY sangho_030");

                using (var cn = DbHelper.GetMainConnection())
                {
                    // All three values are supplied on every call; the SQL text only refers to
                    // those whose clause was appended.
                    var rows = cn.Query(sb.ToString(), new
                    {
                        S = AppGlobals.CarSaupCD,
                        K = "%" + kw + "%",
                        ST = cboFilterStop.Text.Trim()
                    }).AsList();

                    foreach (var row in rows)
                    {
                        // Dapper's dynamic rows implement IDictionary<string, object>, which lets
                        // SS read each column by name.
                        var d = (IDictionary<string, object>)row;
                        // The value order must match the seven grid columns built in
                        // InitializeComponent_Impl; the code comes first because
                        // dgv_CurrentCellChanged reads Cells[0].
                        int ri = dgv.Rows.Add(
                            SS(d, "custcd_030"), SS(d, "sangho_030"), SS(d, "name_030"),
                            SS(d, "taxno_030"), SS(d, "telno1_030"), SS(d, "telno2_030"), SS(d, "stop_030"));
                        // Stopped customers are drawn in red so they stand out when the stop
                        // filter is empty.
                        if (SS(d, "stop_030") == "중단")
                            dgv.Rows[ri].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
                    }
                }

                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0030.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Reads a column as trimmed text; a missing column, null or DBNull all give "", so callers
        /// never receive null.
        /// </summary>
        private static string SS(IDictionary<string, object> d, string k)
        {
            if (d.TryGetValue(k, out var v) && v != null && v != DBNull.Value)
                return v.ToString()!.Trim();
            return "";
        }

        /// <summary>
        /// Each change of the current cell reloads the customer into the tabs, including moves
        /// between cells of the same row.
        /// </summary>
        private void dgv_CurrentCellChanged(object s, EventArgs e)
        {
            // CurrentRow is null while the grid is empty or being cleared.
            if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            // A null code cell becomes "", which ProSearchOne ignores.
            ProSearchOne(dgv.CurrentRow.Cells[0].Value?.ToString() ?? "");
        }

        private void ProSearchOne(string custcd)
        {
            // Loads one CAR030 row into every edit field; an empty code returns at once and leaves
            // the form unchanged.
            if (string.IsNullOrEmpty(custcd)) return;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // SELECT * lets SS pick each column by name; a column absent from the result reads
                // as "" instead of throwing.
                var row = cn.QueryFirstOrDefault(
                    "SELECT * FROM CAR030 WHERE saup_030=@S AND custcd_030=@C",
                    new { S = AppGlobals.CarSaupCD, C = custcd });

                // A code that no longer has a row switches the form to a new record, so no values
                // from the previous customer remain.
                if (row == null) { ProNew(); return; }
                var d = (IDictionary<string, object>)row;

                // _curCust records the loaded code; ProNew resets it to "".
                _curCust = custcd;
                txtCustCd.Text = SS(d, "custcd_030");
                txtSangho.Text = SS(d, "sangho_030");
                txtSeSangho.Text = SS(d, "sesangho_030");
                txtYakName.Text = SS(d, "yakname_030");
                txtName.Text = SS(d, "name_030");
                txtUpte.Text = SS(d, "upte_030");
                txtJong.Text = SS(d, "jong_030");
                txtTaxno.Text = SS(d, "taxno_030");

                // The stored number is split into its first six characters and the rest across two
                // hidden boxes, and ProSave joins them again: a 13-character value round-trips as
                // 6 + 7, a 5-character one stays in the first box with the second empty.
                string ju = SS(d, "juminno_030");
                txtJumin1.Text = ju.Length >= 6 ? ju.Substring(0, 6) : ju;
                txtJumin2.Text = ju.Length > 6 ? ju.Substring(6) : "";

                txtTel1.Text = SS(d, "telno1_030");
                txtTel2.Text = SS(d, "telno2_030");
                txtFax.Text = SS(d, "faxno_030");
                txtEmail.Text = SS(d, "email_030");
                txtZip1.Text = SS(d, "zip1_030");
                txtAddr11.Text = SS(d, "addr11_030");
                txtAddr12.Text = SS(d, "addr12_030");
                txtZip2.Text = SS(d, "zip2_030");
                txtAddr21.Text = SS(d, "addr21_030");
                txtAddr22.Text = SS(d, "addr22_030");

                // Eight-character values split 4/2/2, so "12345678" gives "1234", "56" and "78"; a
                // shorter value fills only the parts it fully covers.
                SplitYmd(SS(d, "stymd_030"), txtSTYY, txtSTMM, txtSTDD);
                SplitYmd(SS(d, "edymd_030"), txtEDYY, txtEDMM, txtEDDD);

                // Text-stored values are matched against the list items; these first two take no
                // default, while most of the following ones pass a default through Or when the
                // column is empty.
                SetCboText(cboCustGb, SS(d, "custgb_030"));
                SetCboText(cboGubun, SS(d, "custmg_030"));
                // cboGubun is editable, so an unknown stored value, or an empty one, leaves
                // SelectedIndex at -1 and is replaced by "직판".
                if (cboGubun.SelectedIndex < 0) SetCboText(cboGubun, "직판");
                // Or supplies the default only for an empty column; a stored value outside the
                // list is kept as typed text.
                SetCboText(cboGbVat, Or(SS(d, "gbvat_030"), "월발행"));
                SetCboText(cboGbVat1, Or(SS(d, "gbvat1_030"), "월발행"));
                SetCboText(cboMyung, Or(SS(d, "myung_030"), "발행"));
                SetCboText(cboStop, Or(SS(d, "stop_030"), "거래"));
                SetCboText(cboVat, SS(d, "vat_030"));
                // An unmatched or empty VAT value falls back to the first item, "과세", which is
                // also what ProSave stores for anything except "면세" or "별도".
                if (cboVat.SelectedIndex < 0) cboVat.SelectedIndex = 0;
                SetCboText(cboDanwi, Or(SS(d, "danwi_030"), "B/E"));
                SetCboText(cboMiSu, SS(d, "misu_030"));
                SetCboText(cboOrGb, SS(d, "orgb_030"));
                // point_030 holds the item index: "1" selects the second item and anything else
                // the first, matching the PT value ProSave writes.
                cboPoint.SelectedIndex = SS(d, "point_030") == "1" ? 1 : 0;
                SetCboText(cboPass, SS(d, "pass_030"));

                // Code-table combos are selected by code; an unknown code selects the blank item.
                SetCboCode(cboBuse, SS(d, "buse_030"));
                SetCboCode(cboCenter, SS(d, "center_030"));
                SetCboCode(cboCar, SS(d, "car_030"));
                SetCboCode(cboGroup, SS(d, "group_030"));
                SetCboCode(cboTeam, SS(d, "team_030"));
                SetCboCode(cboSa, SS(d, "sacd_030"));
                SetCboCode(cboJogun, SS(d, "jogun_030"));
                SetCboCode(cboGCode, SS(d, "code_030"));
                SetCboCode(cboWay, SS(d, "way_030"));
                SetCboCode(cboBank, SS(d, "bank_030"));
                // These three lists hold plain names, so they are matched by text rather than by
                // code.
                SetCboText(cboCustType, SS(d, "custtype_030"));
                SetCboText(cboCustUpte, SS(d, "type_030"));
                SetCboText(cboSMS, SS(d, "sms_030"));
                // cboSuGb holds ComboItem entries, but its value is assigned and read only through
                // Text.
                cboSuGb.Text = SS(d, "sugb_030");

                txtSlgb.Text = SS(d, "slgb_030");
                txtIbgb.Text = SS(d, "ibgb_030");
                // Amounts are shown with thousands separators by FmtNum; ParseDec in ProSave
                // removes the commas again.
                txtHanKum.Text = FmtNum(d, "hankum_030");
                txtSuSu.Text = FmtNum(d, "susu_030");
                txtGoal.Text = FmtNum(d, "goal_030");
                txtFmCode.Text = SS(d, "fmcode_030");

                txtAccount.Text = SS(d, "account_030");
                txtHold.Text = SS(d, "hold_030");
                txtSend.Text = SS(d, "send_030");
                txtYY1.Text = SS(d, "yy1_030"); txtMM1.Text = SS(d, "mm1_030"); txtDD1.Text = SS(d, "dd1_030");
                txtYY2.Text = SS(d, "yy2_030"); txtMM2.Text = SS(d, "mm2_030"); txtDD2.Text = SS(d, "dd2_030");
                txtCash.Text = SS(d, "cash_030"); txtBudong.Text = SS(d, "budong_030");
                txtCredit.Text = SS(d, "credit_030"); txtEct.Text = SS(d, "ect_030"); txtLimit.Text = SS(d, "limit_030");

                txtDamName.Text = SS(d, "damname_030");
                txtDamTelNo.Text = SS(d, "damtelno_030");
                txtDamEmail.Text = SS(d, "damemail_030");
                txtDamMsg.Text = SS(d, "dammsg_030");
                txtMemo.Text = SS(d, "memo_030");

                // The head-office code is shown with its trade name looked up in the same table,
                // and the row's business code is turned into a business name through LookupSaup.
                txtBonCd.Text = SS(d, "boncd_030");
                txtBonNm.Text = LookupCust(cn, txtBonCd.Text);
                txtSaUpNm.Text = LookupSaup(cn, SS(d, "saup_030"));

                // Flags count as set only when the column is exactly "1"; B2I writes 1 or 0 back
                // on save.
                chkWeek1.Checked = SS(d, "weekday1_030") == "1";
                chkWeek2.Checked = SS(d, "weekday2_030") == "1";
                chkWeek3.Checked = SS(d, "weekday3_030") == "1";
                chkWeek4.Checked = SS(d, "weekday4_030") == "1";
                chkWeek5.Checked = SS(d, "weekday5_030") == "1";
                chkWeek6.Checked = SS(d, "weekday6_030") == "1";
                chkWeek7.Checked = SS(d, "weekday7_030") == "1";
                chkPum.Checked = SS(d, "chkpum_030") == "1";
                chkYak.Checked = SS(d, "yakchk_030") == "1";
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0030.ProSearchOne", ex); }
        }

        /// <summary>
        /// Returns the trade name of a customer code under the current vehicle business code, or ""
        /// for a blank code or one without a row.
        /// </summary>
        private string LookupCust(SqlConnection cn, string code)
        {
            if (string.IsNullOrEmpty(code.Trim())) return "";
            return cn.ExecuteScalar<string>(
                "SELECT sangho_030 FROM CAR030 WHERE saup_030=@S AND custcd_030=@C",
                new { S = AppGlobals.CarSaupCD, C = code.Trim() }) ?? "";
        }

        /// <summary>
        /// Business name from CAR000; a blank code returns AppGlobals.CarSaupNm without a query,
        /// and an unknown code returns "".
        /// </summary>
        private string LookupSaup(SqlConnection cn, string code)
        {
            if (string.IsNullOrEmpty(code.Trim())) return AppGlobals.CarSaupNm;
            return cn.ExecuteScalar<string>(
                "SELECT sangho_000 FROM CAR000 WHERE code_000=@C", new { C = code.Trim() }) ?? "";
        }

        // ══════════════════════════════════════════════════════════════════
        //  신규
        // ══════════════════════════════════════════════════════════════════

        private void ProNew()
        {
            // Proposes the next numeric customer code, then resets every field and combo to the
            // new-record defaults. A database error leaves the code box empty, which ProSave
            // refuses, and the rest of the reset still runs.
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Takes MAX over codes not starting with P or S, parses its leading number
                    // with Conversion.Val and adds 1; a highest code "0012" gives 13, and an empty
                    // table gives MAX NULL, read as "0", then 1.
                    int seq = (int)Math.Round(
                        Conversion.Val((cn.ExecuteScalar<string>(
                            "SELECT MAX(custcd_030) FROM CAR030 WHERE saup_030=@S AND SUBSTRING(custcd_030,1,1) NOT IN ('P','S')",
                            new { S = AppGlobals.CarSaupCD }) ?? "0").Trim())) + 1;
                    // Formatted to at least four digits: 13 becomes "0013", while 10000 stays
                    // "10000".
                    txtCustCd.Text = seq.ToString("0000");
                    // A highest code that isn't a number ("K2") reads as 0, so the proposal may be a
                    // code already in use; the next free code is proposed instead.
                    Func<string, bool> taken = c => cn.ExecuteScalar<int>("SELECT COUNT(*) FROM CAR030 WHERE saup_030=@S AND custcd_030=@C", new { S = AppGlobals.CarSaupCD, C = c }) > 0;
                    // Only a proposal already in use is replaced; the taken delegate uses the open
                    // connection, so it must run inside this using block.
                    if (taken(txtCustCd.Text)) txtCustCd.Text = CodeInputRule.NextFreeCode("", null, txtCustCd.Text, taken);
                }
            }
            catch { txtCustCd.Text = ""; }

            // An empty _curCust marks the form as holding a new record.
            _curCust = "";
            // Every free-text box is blanked, the hidden and read-only ones included; txtCustCd is
            // left out because it now holds the proposed code, and txtSlgb, txtIbgb and txtSaUpNm
            // are set below.
            foreach (var t in new[] {
                txtSangho,txtSeSangho,txtYakName,txtName,txtUpte,txtJong,
                txtTaxno,txtJumin1,txtJumin2,
                txtTel1,txtTel2,txtFax,txtEmail,
                txtZip1,txtAddr11,txtAddr12,txtZip2,txtAddr21,txtAddr22,
                txtSTYY,txtSTMM,txtSTDD,txtEDYY,txtEDMM,txtEDDD,
                txtHanKum,txtSuSu,txtGoal,txtFmCode,
                txtAccount,txtHold,txtSend,
                txtYY1,txtMM1,txtDD1,txtYY2,txtMM2,txtDD2,
                txtCash,txtBudong,txtCredit,txtEct,txtLimit,
                txtDamName,txtDamTelNo,txtDamEmail,txtDamMsg,
                txtMemo,txtBonCd,txtBonNm})
                t.Text = "";

            // These defaults equal the values ProSave falls back to when the same combos are
            // empty.
            SetCboText(cboCustGb, "매출처");
            SetCboText(cboGubun, "직판");
            SetCboText(cboGbVat, "월발행");
            SetCboText(cboGbVat1, "월발행");
            SetCboText(cboMyung, "발행");
            SetCboText(cboStop, "거래");
            SetCboText(cboVat, "과세");
            SetCboText(cboDanwi, "B/E");
            SetCboText(cboMiSu, "관리");
            Sel0(cboPoint);
            SetCboText(cboOrGb, "");
            SetCboText(cboPass, "오전");
            // Centre "001" is also the value ProSave writes to center_030.
            SetCboCode(cboCenter, "001");
            // Department and staff default to the logged-in user's codes; a code not in the list
            // selects the blank item.
            SetCboCode(cboBuse, AppGlobals.LogBuseCd);
            SetCboCode(cboSa, AppGlobals.EmpCd);
            Sel0(cboCar); Sel0(cboGroup); Sel0(cboTeam);
            Sel0(cboJogun); Sel0(cboGCode); Sel0(cboWay); Sel0(cboBank);
            cboSuGb.Text = "";
            SetCboText(cboCustType, "");
            SetCboText(cboCustUpte, "");
            SetCboText(cboSMS, "");

            // Price grades come from the login and are upper-cased exactly as ProSave writes them.
            txtSlgb.Text = AppGlobals.LogSaleGb.ToUpperInvariant();
            txtIbgb.Text = AppGlobals.LogIBGoGb.ToUpperInvariant();
            txtSaUpNm.Text = AppGlobals.CarSaupNm;

            foreach (var c in new[] { chkWeek1, chkWeek2, chkWeek3, chkWeek4, chkWeek5, chkWeek6, chkWeek7, chkPum, chkYak })
                c.Checked = false;

            // Focus goes to the code box so the proposed code can be changed before the rest is
            // entered.
            txtCustCd.Focus();
        }

        // ══════════════════════════════════════════════════════════════════
        //  저장/수정
        // ══════════════════════════════════════════════════════════════════

        private void ProSave()
        {
            // Validates the form, builds one parameter object from it and writes it with UPDATE,
            // falling back to INSERT when no row matched. The login checks come first, then code
            // and trade name; each failed check shows a message and returns before any database
            // call.
            if (string.IsNullOrEmpty(AppGlobals.CarSaupCD.Trim()))
            {
                MessageBox.Show("차량사업자(중상) 정보가 등록되어 있지 않습니다. 전산 마스터에 문의하세요.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Both price grades are written into every saved row, so saving stops when either is
            // blank.
            if (string.IsNullOrEmpty(AppGlobals.LogIBGoGb.Trim()) || string.IsNullOrEmpty(AppGlobals.LogSaleGb.Trim()))
            {
                MessageBox.Show("사원정보에 본사주문/출고단가 구분이 등록되어야 합니다. 전산 마스터에 문의하세요.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The code in txtCustCd decides which row is updated or inserted, so editing it on a
            // loaded customer saves under the new code.
            string custcd = (txtCustCd.Text ?? "").Trim();
            if (string.IsNullOrEmpty(custcd))
            {
                MessageBox.Show("거래처코드 필수", Text);
                txtCustCd.Focus(); return;
            }
            if (string.IsNullOrEmpty(txtSangho.Text.Trim()))
            {
                MessageBox.Show("상호는 반드시 입력해야 합니다.", Text);
                txtSangho.Focus(); return;
            }

            // An empty tax trade name takes the trade name.
            string sesangho = string.IsNullOrEmpty(txtSeSangho.Text.Trim()) ? txtSangho.Text.Trim() : txtSeSangho.Text.Trim();
            // An empty head-office code makes the customer its own head office.
            string boncd = string.IsNullOrEmpty(txtBonCd.Text.Trim()) ? custcd : txtBonCd.Text.Trim();
            // Joined without a separator, the reverse of the split in ProSearchOne.
            string jumin = txtJumin1.Text.Trim() + txtJumin2.Text.Trim();
            // JoinYmd gives "" when all three parts are empty, otherwise an eight-character
            // zero-padded string.
            string stymd = JoinYmd(txtSTYY, txtSTMM, txtSTDD);
            string edymd = JoinYmd(txtEDYY, txtEDMM, txtEDDD);

            // Property names match the @ names in UPDATE_SQL and INSERT_SQL, and Dapper binds by
            // name, so renaming either side breaks the statement. Several values come from the
            // login or constants instead of the form: price grades, centre, customer class, unit,
            // and department and staff whenever the login holds them.
            var p = new
            {
                S = AppGlobals.CarSaupCD,
                C = custcd,
                BON = boncd,
                SH = txtSangho.Text.Trim(),
                SES = sesangho,
                YAK = txtYakName.Text.Trim(),
                NM = txtName.Text.Trim(),
                UP = txtUpte.Text.Trim(),
                JG = txtJong.Text.Trim(),
                TX = txtTaxno.Text.Trim(),
                JU = jumin,
                T1 = txtTel1.Text.Trim(),
                T2 = txtTel2.Text.Trim(),
                FX = txtFax.Text.Trim(),
                Z1 = txtZip1.Text.Trim(),
                A11 = txtAddr11.Text.Trim(),
                A12 = txtAddr12.Text.Trim(),
                Z2 = txtZip2.Text.Trim(),
                A21 = txtAddr21.Text.Trim(),
                A22 = txtAddr22.Text.Trim(),
                STY = stymd,
                EDY = edymd,
                SLG = AppGlobals.LogSaleGb.ToUpperInvariant(),
                IBG = AppGlobals.LogIBGoGb.ToUpperInvariant(),
                GV = cboGbVat.Text.Trim(),
                GV1 = cboGbVat1.Text.Trim(),
                MY = string.IsNullOrEmpty(cboMyung.Text.Trim()) ? "발행" : cboMyung.Text.Trim(),
                CEN = "001",
                BUS = string.IsNullOrEmpty((AppGlobals.LogBuseCd ?? "").Trim()) ? CboCode(cboBuse) : AppGlobals.LogBuseCd.Trim(),
                SA = string.IsNullOrEmpty((AppGlobals.EmpCd ?? "").Trim()) ? CboCode(cboSa) : AppGlobals.EmpCd.Trim(),
                CGB = "매출처",
                CMG = string.IsNullOrEmpty(cboGubun.Text.Trim()) ? "직판" : cboGubun.Text.Trim(),
                MEMO = txtMemo.Text.Trim(),
                HAN = ParseDec(txtHanKum.Text),
                STOP = string.IsNullOrEmpty(cboStop.Text.Trim()) ? "거래" : cboStop.Text.Trim(),
                CAR = CboCode(cboCar),
                VAT = (cboVat.Text.Trim() == "면세" || cboVat.Text.Trim() == "별도") ? cboVat.Text.Trim() : "과세",
                UTYPE = cboCustUpte.Text.Trim(),
                DAN = "EA",
                ORG = cboOrGb.Text.Trim(),
                FM = txtFmCode.Text.Trim(),
                SUGB = cboSuGb.Text.Trim(),
                YAKC = B2I(chkYak),
                MISU = cboMiSu.Text.Trim(),
                EM = txtEmail.Text.Trim(),
                GRP = CboCode(cboGroup),
                JOG = CboCode(cboJogun),
                CODE = CboCode(cboGCode),
                WAY = CboCode(cboWay),
                BANK = CboCode(cboBank),
                ACC = txtAccount.Text.Trim(),
                HOLD = txtHold.Text.Trim(),
                SEND = txtSend.Text.Trim(),
                YY1 = txtYY1.Text.Trim(),
                MM1 = txtMM1.Text.Trim(),
                DD1 = txtDD1.Text.Trim(),
                YY2 = txtYY2.Text.Trim(),
                MM2 = txtMM2.Text.Trim(),
                DD2 = txtDD2.Text.Trim(),
                CASH = txtCash.Text.Trim(),
                BUD = txtBudong.Text.Trim(),
                CRE = txtCredit.Text.Trim(),
                ECT = txtEct.Text.Trim(),
                LIM = txtLimit.Text.Trim(),
                SUSU = ParseDec(txtSuSu.Text),
                GOAL = ParseDec(txtGoal.Text),
                TEAM = CboCode(cboTeam),
                DNM = txtDamName.Text.Trim(),
                DTL = txtDamTelNo.Text.Trim(),
                DEM = string.IsNullOrEmpty(txtDamEmail.Text.Trim()) ? txtEmail.Text.Trim() : txtDamEmail.Text.Trim(),
                DMS = txtDamMsg.Text.Trim(),
                PASS = cboPass.Text.Trim(),
                PT = Math.Max(0, cboPoint.SelectedIndex),
                CTYPE = cboCustType.Text.Trim(),
                SMS = cboSMS.Text.Trim(),
                W1 = B2I(chkWeek1),
                W2 = B2I(chkWeek2),
                W3 = B2I(chkWeek3),
                W4 = B2I(chkWeek4),
                W5 = B2I(chkWeek5),
                W6 = B2I(chkWeek6),
                W7 = B2I(chkWeek7),
                CPUM = B2I(chkPum),
                U = AppGlobals.EmpCd
            };

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // The duplicate store-phone check runs only for a non-empty phone and leaves
                    // out the row being saved.
                    if (!string.IsNullOrEmpty(p.T1))
                    {
                        int dup = cn.ExecuteScalar<int>(
                            "SELECT COUNT(*) FROM CAR030 WHERE saup_030=@S AND custcd_030<>@C AND telno1_030=@T",
                            new { S = p.S, C = custcd, T = p.T1 });
                        // A duplicate only warns; the save goes on once the message is closed.
                        if (dup > 0)
                            MessageBox.Show("이미 등록된 매장전화번호입니다. 확인바랍니다.", Text);
                    }

                    // UPDATE returns the number of matched rows; zero means no row has this
                    // business code and customer code, so the same parameters are inserted
                    // instead. The two statements run one after the other without a transaction.
                    int affected = cn.Execute(UPDATE_SQL, p);
                    if (affected <= 0)
                        cn.Execute(INSERT_SQL, p);
                }

                // Reloads the grid so an inserted or changed row appears under the current
                // filters.
                ProSearch();
                MessageBox.Show("저장 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0030.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Sets every collected column except the two key columns, which form the WHERE clause;
        /// chk_030 is reset to 0 and sys_update gets the server time as style-20 text (yyyy-mm-dd
        /// hh:mi:ss).
        /// </summary>
        private static readonly string UPDATE_SQL =
            "UPDATE CAR030 SET boncd_030=@BON, sangho_030=@SH, sesangho_030=@SES, yakname_030=@YAK, name_030=@NM, " +
            "upte_030=@UP, jong_030=@JG,  taxno_030=@TX, juminno_030=@JU, telno1_030=@T1, telno2_030=@T2, " +
            "faxno_030=@FX, zip1_030=@Z1, addr11_030=@A11, addr12_030=@A12,  zip2_030=@Z2, addr21_030=@A21, " +
            "addr22_030=@A22, stymd_030=@STY, edymd_030=@EDY, slgb_030=@SLG, ibgb_030=@IBG,  gbvat_030=@GV, " +
            "gbvat1_030=@GV1, myung_030=@MY, center_030=@CEN, buse_030=@BUS, sacd_030=@SA, custgb_030=@CGB, " +
            "custmg_030=@CMG,  memo_030=@MEMO, hankum_030=@HAN, chk_030=0, stop_030=@STOP, car_030=@CAR, " +
            "vat_030=@VAT, danwi_030=@DAN, orgb_030=@ORG,  fmcode_030=@FM, sugb_030=@SUGB, yakchk_030=@YAKC, " +
            "misu_030=@MISU, email_030=@EM, group_030=@GRP, jogun_030=@JOG, code_030=@CODE,  way_030=@WAY, " +
            "bank_030=@BANK, account_030=@ACC, hold_030=@HOLD, send_030=@SEND, yy1_030=@YY1, mm1_030=@MM1, dd1_030=@DD1,  " +
            "yy2_030=@YY2, mm2_030=@MM2, dd2_030=@DD2, cash_030=@CASH, budong_030=@BUD, credit_030=@CRE, " +
            "ect_030=@ECT, limit_030=@LIM,  susu_030=@SUSU, goal_030=@GOAL, team_030=@TEAM, damname_030=@DNM, " +
            "damtelno_030=@DTL, damemail_030=@DEM, dammsg_030=@DMS,  pass_030=@PASS, point_030=@PT, " +
            "custtype_030=@CTYPE, type_030=@UTYPE, sms_030=@SMS, weekday1_030=@W1, weekday2_030=@W2, weekday3_030=@W3,  " +
            "weekday4_030=@W4, weekday5_030=@W5, weekday6_030=@W6, weekday7_030=@W7, chkpum_030=@CPUM, " +
            "sys_delete=@U, sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
            "WHERE saup_030=@S AND custcd_030=@C";

        private static readonly string INSERT_SQL =
            "INSERT INTO CAR030 (saup_030, custcd_030, boncd_030, sangho_030, sesangho_030, yakname_030, name_030, " +
            "upte_030, jong_030,  taxno_030, juminno_030, telno1_030, telno2_030, faxno_030, zip1_030, addr11_030, " +
            "addr12_030, zip2_030, addr21_030, addr22_030,  stymd_030, edymd_030, slgb_030, ibgb_030, gbvat_030, " +
            "gbvat1_030, myung_030, center_030, buse_030, sacd_030, custgb_030, custmg_030,  memo_030, hankum_030, " +
            "chk_030, stop_030, car_030, vat_030, danwi_030, orgb_030, fmcode_030, sugb_030, yakchk_030, misu_030, email_030,  " +
            "group_030, jogun_030, code_030, way_030, bank_030, account_030, hold_030, send_030, " +
            "yy1_030, mm1_030, dd1_030, yy2_030, mm2_030, dd2_030,  cash_030, budong_030, credit_030, ect_030, limit_030, " +
            "susu_030, goal_030, team_030, damname_030, damtelno_030, damemail_030, dammsg_030,  pass_030, point_030, " +
            "custtype_030, type_030, sms_030, weekday1_030, weekday2_030, weekday3_030, weekday4_030, weekday5_030, weekday6_030, " +
            "weekday7_030, chkpum_030,  sys_user, sys_insert, sys_update, sys_delete) VALUES " +
            "( @S, @C, @BON, @SH, @SES, @YAK, @NM, @UP, @JG, @TX, @JU, @T1, @T2, @FX, @Z1, @A11, @A12, @Z2, @A21, @A22,  " +
            "@STY, @EDY, @SLG, @IBG, @GV, @GV1, @MY, @CEN, @BUS, @SA, @CGB, @CMG, @MEMO, @HAN, 0, @STOP, @CAR, @VAT, " +
            "@DAN, @ORG, @FM, @SUGB, @YAKC, @MISU, @EM,  @GRP, @JOG, @CODE, @WAY, @BANK, @ACC, @HOLD, @SEND, @YY1, @MM1, @DD1, " +
            "@YY2, @MM2, @DD2, @CASH, @BUD, @CRE, @ECT, @LIM, @SUSU, @GOAL, @TEAM,  @DNM, @DTL, @DEM, @DMS, @PASS, @PT, " +
            "@CTYPE, @UTYPE, @SMS, @W1, @W2, @W3, @W4, @W5, @W6, @W7, @CPUM, @U,  " +
            "convert(varchar(50),cast(getdate() as datetime),20), convert(varchar(50),cast(getdate() as datetime),20), convert(varchar(50),cast(getdate() as datetime),20))";

        // ══════════════════════════════════════════════════════════════════
        //  삭제
        // ══════════════════════════════════════════════════════════════════

        private void ProDelete()
        {
            // Deletes the customer in txtCustCd; confirmation is asked by the callers, not here.
            // Returns without a message when CarFormHelper.CheckCarSaup returns false or the code
            // is blank.
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            string custcd = (txtCustCd.Text ?? "").Trim();
            if (string.IsNullOrEmpty(custcd)) return;

            // Codes starting with S or P are refused, the same prefixes ProNew leaves out when
            // proposing codes.
            if (custcd.StartsWith("S") || custcd.StartsWith("P"))
            {
                MessageBox.Show("프로그램 운영상 삭제 불가능한 거래처입니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Counts sales-closing rows for this code in CAR320 and WJ320 in one query; a
                    // single row in either table blocks the delete.
                    int cnt = cn.ExecuteScalar<int>(
                        "SELECT (SELECT COUNT(*) FROM CAR320 WHERE saup_320=@S AND custcd_320=@C) " +
                        " + (SELECT COUNT(*) FROM WJ320 WHERE saup_320=@S AND custcd_320=@C)",
                        new { S = AppGlobals.CarSaupCD, C = custcd });

                    if (cnt > 0)
                    {
                        MessageBox.Show(
                            "거래가 발생한 거래처라 삭제할 수 없습니다." + Environment.NewLine + "(매출마감 자료가 있습니다)",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Only the CAR030 row itself is removed.
                    cn.Execute(
                        "DELETE FROM CAR030 WHERE saup_030=@S AND custcd_030=@C",
                        new { S = AppGlobals.CarSaupCD, C = custcd });
                }
                // ProNew clears the deleted record from the tabs and proposes a new code before
                // the grid reloads; custcd was read earlier, so the message still names the
                // deleted code.
                ProNew(); ProSearch();
                MessageBox.Show(custcd + " 삭제 되었습니다.", Text);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0030.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, Text); }
        }

        // ══════════════════════════════════════════════════════════════════
        //  헬퍼
        // ══════════════════════════════════════════════════════════════════

        private static string FmtNum(IDictionary<string, object> d, string k)
            => ParseDecObj(d, k).ToString("#,##0.##");

        /// <summary>
        /// Converts a column value through its string form with the current culture; missing, null,
        /// DBNull or unparsable values give 0. FmtNum formats the result as "#,##0.##", so
        /// 1234567.891 shows as "1,234,567.89" and 0 as "0".
        /// </summary>
        private static decimal ParseDecObj(IDictionary<string, object> d, string k)
        {
            if (d.TryGetValue(k, out var val) && val != null && val != DBNull.Value)
                if (decimal.TryParse(val.ToString(), out decimal dec)) return dec;
            return 0m;
        }

        private static decimal ParseDec(string s)
        {
            // Commas from the FmtNum display are removed before parsing, so "1,234.5" gives
            // 1234.5; empty or invalid text gives 0.
            if (decimal.TryParse((s ?? "").Replace(",", "").Trim(), out decimal v)) return v;
            return 0m;
        }

        /// <summary>
        /// Checked boxes are stored as 1 and unchecked as 0; ProSearchOne reads them back by
        /// comparing with "1".
        /// </summary>
        private static int B2I(CheckBox c) => c.Checked ? 1 : 0;

        /// <summary>
        /// Each part is filled only when the trimmed string reaches that part's end position, and
        /// is emptied otherwise.
        /// </summary>
        private static void SplitYmd(string ymd, TextBox yy, TextBox mm, TextBox dd)
        {
            string s = (ymd ?? "").Trim();
            yy.Text = s.Length >= 4 ? s.Substring(0, 4) : "";
            mm.Text = s.Length >= 6 ? s.Substring(4, 2) : "";
            dd.Text = s.Length >= 8 ? s.Substring(6, 2) : "";
        }

        /// <summary>
        /// Inverse of SplitYmd: trims each part and pads it with leading zeros, so "99", "1" and ""
        /// give "00990100"; three empty parts give "".
        /// </summary>
        private static string JoinYmd(TextBox yy, TextBox mm, TextBox dd)
        {
            string y = yy.Text.Trim(), m = mm.Text.Trim(), d = dd.Text.Trim();
            if (string.IsNullOrEmpty(y) && string.IsNullOrEmpty(m) && string.IsNullOrEmpty(d)) return "";
            return y.PadLeft(4, '0') + m.PadLeft(2, '0') + d.PadLeft(2, '0');
        }

        /// <summary>
        /// These handlers are hooked by the control property setters below; save and delete ask for
        /// confirmation first, the others act at once.
        /// </summary>
        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        private void btnNew_Click(object s, EventArgs e) => ProNew();
        private void btnSave_Click(object s, EventArgs e) { if (Confirm("저장 하겠습니까?")) ProSave(); }
        private void btnDelete_Click(object s, EventArgs e) { if (Confirm("삭제 하겠습니까?")) ProDelete(); }
        private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, Text);
        private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text);
        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e) => Close();
        /// <summary>
        /// Enter runs the search; SuppressKeyPress keeps the text box from also processing the key.
        /// </summary>
        private void txtKey_KeyDown(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); } }

        /// <summary>
        /// Writes the window bounds as DWORD values under REG_ROOT in the current user's hive;
        /// CreateSubKey creates the key when absent, and any registry error is ignored.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k is null) return;
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Without the key the form keeps the size set in InitializeComponent_Impl. Missing values
        /// default to 60, 60, 1320 and 760, and width and height are raised to MinimumSize, so a
        /// stored width of 800 becomes 1240.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k is null) return;
                SetBounds(
                    Conversions.ToInteger(k.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(k.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════════════════
        //  UI 생성
        // ══════════════════════════════════════════════════════════════════

        private ToolStrip _tsMain; private ToolStrip tsMain { get { return _tsMain; } set { _tsMain = value; } }
        /// <summary>
        /// Each control property rewires its event in the setter: the handler leaves the old
        /// control and joins the new one, so assigning the control in InitializeComponent_Impl is
        /// what hooks its handler.
        /// </summary>
        private ToolStripButton _btnSearch; private ToolStripButton btnSearch { get { return _btnSearch; } set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton _btnNew; private ToolStripButton btnNew { get { return _btnNew; } set { if (_btnNew != null) _btnNew.Click -= btnNew_Click; _btnNew = value; if (_btnNew != null) _btnNew.Click += btnNew_Click; } }
        private ToolStripButton _btnSave; private ToolStripButton btnSave { get { return _btnSave; } set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; } }
        private ToolStripButton _btnDelete; private ToolStripButton btnDelete { get { return _btnDelete; } set { if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click; _btnDelete = value; if (_btnDelete != null) _btnDelete.Click += btnDelete_Click; } }
        private ToolStripButton _btnPrint; private ToolStripButton btnPrint { get { return _btnPrint; } set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton _btnExcel; private ToolStripButton btnExcel { get { return _btnExcel; } set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton _btnPrintSetup; private ToolStripButton btnPrintSetup { get { return _btnPrintSetup; } set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton _btnClose; private ToolStripButton btnClose { get { return _btnClose; } set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }

        /// <summary>
        /// The search box is wired the same way for its KeyDown handler.
        /// </summary>
        private TextBox _txtKey; private TextBox txtKey { get { return _txtKey; } set { if (_txtKey != null) _txtKey.KeyDown -= txtKey_KeyDown; _txtKey = value; if (_txtKey != null) _txtKey.KeyDown += txtKey_KeyDown; } }
        private ComboBox cboFilterStop;
        /// <summary>
        /// Assigning dgv hooks CurrentCellChanged, the link from the grid to ProSearchOne.
        /// </summary>
        private DataGridView _dgv; private DataGridView dgv { get { return _dgv; } set { if (_dgv != null) _dgv.CurrentCellChanged -= dgv_CurrentCellChanged; _dgv = value; if (_dgv != null) _dgv.CurrentCellChanged += dgv_CurrentCellChanged; } }

        /// <summary>
        /// Creates every control, then lays out the toolbar, filter bar, grid and three tabs and
        /// docks the panels. All controls are created at the top before any layout helper touches
        /// them.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnNew = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlLeft = new Panel();
            pnlRight = new Panel();
            splitter = new Splitter();
            pnlFilter = new Panel();
            txtKey = new TextBox(); cboFilterStop = new ComboBox();
            dgv = new DataGridView();
            tabs = new TabControl();
            tabBasic = new TabPage();
            tabTrade = new TabPage();
            tabEtc = new TabPage();
            // ⚠️ DesignerGenerated(VB)에서는 non-null! 초기화 필수
            txtCustCd = new TextBox(); txtSangho = new TextBox(); txtSeSangho = new TextBox(); txtYakName = new TextBox();
            txtName = new TextBox(); txtUpte = new TextBox(); txtJong = new TextBox(); txtTaxno = new TextBox();
            txtJumin1 = new TextBox(); txtJumin2 = new TextBox(); txtTel1 = new TextBox(); txtTel2 = new TextBox();
            txtFax = new TextBox(); txtEmail = new TextBox(); txtZip1 = new TextBox(); txtAddr11 = new TextBox();
            txtAddr12 = new TextBox(); txtZip2 = new TextBox(); txtAddr21 = new TextBox(); txtAddr22 = new TextBox();
            cboCustGb = new ComboBox(); cboGubun = new ComboBox(); cboGbVat = new ComboBox(); cboGbVat1 = new ComboBox();
            cboMyung = new ComboBox(); cboCenter = new ComboBox(); cboBuse = new ComboBox(); cboSa = new ComboBox();
            cboCar = new ComboBox(); cboGroup = new ComboBox(); cboTeam = new ComboBox();
            cboCustType = new ComboBox(); cboSuGb = new ComboBox();
            txtSlgb = new TextBox(); txtIbgb = new TextBox();
            txtSTYY = new TextBox(); txtSTMM = new TextBox(); txtSTDD = new TextBox();
            txtEDYY = new TextBox(); txtEDMM = new TextBox(); txtEDDD = new TextBox();
            cboStop = new ComboBox(); txtHanKum = new TextBox(); txtSuSu = new TextBox(); txtGoal = new TextBox();
            cboMiSu = new ComboBox(); cboPoint = new ComboBox(); cboOrGb = new ComboBox(); cboVat = new ComboBox(); cboDanwi = new ComboBox();
            txtFmCode = new TextBox(); cboJogun = new ComboBox(); cboGCode = new ComboBox(); cboWay = new ComboBox(); cboBank = new ComboBox();
            txtAccount = new TextBox(); txtHold = new TextBox(); txtSend = new TextBox();
            txtYY1 = new TextBox(); txtMM1 = new TextBox(); txtDD1 = new TextBox();
            txtYY2 = new TextBox(); txtMM2 = new TextBox(); txtDD2 = new TextBox();
            txtCash = new TextBox(); txtBudong = new TextBox(); txtCredit = new TextBox(); txtEct = new TextBox(); txtLimit = new TextBox();
            txtDamName = new TextBox(); txtDamTelNo = new TextBox(); txtDamEmail = new TextBox(); txtDamMsg = new TextBox();
            cboPass = new ComboBox(); cboSMS = new ComboBox(); txtBonCd = new TextBox(); txtBonNm = new TextBox(); txtSaUpNm = new TextBox(); txtMemo = new TextBox();
            chkWeek1 = new CheckBox(); chkWeek2 = new CheckBox(); chkWeek3 = new CheckBox(); chkWeek4 = new CheckBox(); chkWeek5 = new CheckBox(); chkWeek6 = new CheckBox(); chkWeek7 = new CheckBox();
            chkPum = new CheckBox(); chkYak = new CheckBox();
            // Layout is suspended while controls are added and resumed once at the end.
            SuspendLayout();

            Text = "거래처등록(차량)";
            Tag = "frmCAR0030";
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new Size(1240, 640);
            KeyPreview = true;
            // The form starts in Hangul input mode; the two e-mail boxes are switched to Alpha
            // below.
            ImeMode = System.Windows.Forms.ImeMode.Hangul;
            Size = new Size(1320, 760);

            // The toolbar helper receives every button; their click handlers are already attached
            // by the property setters.
            CarFormHelper.BuildStandardToolbar(tsMain, btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);

            // ── 검색 필터 ────────────────────────────────────────────────
            pnlFilter.Dock = DockStyle.Top; pnlFilter.Height = 30;
            // The filter bar uses the tabs' label width LW, and the search box starts right after
            // its label at x = LW.
            pnlFilter.BackColor = Color.FromArgb(230, 235, 248);
            AddLbl(pnlFilter, "검색", 0, 3, LW);
            txtKey.SetBounds(LW, 3, 240, IH);
            txtKey.Font = new Font("굴림", 10f, FontStyle.Bold);
            AddLbl(pnlFilter, "거래구분", 326, 3, LW);
            cboFilterStop.SetBounds(408, 3, 80, IH);
            cboFilterStop.Font = new Font("굴림", 10f, FontStyle.Bold);
            cboFilterStop.DropDownStyle = ComboBoxStyle.DropDownList;
            pnlFilter.Controls.AddRange(new Control[] { txtKey, cboFilterStop });

            // ── 그리드 (좌측 패널 우측에) ──────────────────────────────────
            CarFormHelper.ConfigureGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // Columns are code, trade name, representative, tax number, store phone, mobile and
            // stop flag, in the order ProSearch fills them; Cells[0] must remain the code.
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("코드",     70, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호",    180, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("대표자",   80, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("사업자번호",110,true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("매장전화", 110, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("휴대폰",   110, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("중단",     50, true, DataGridViewContentAlignment.MiddleCenter)
            });
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                // In Fill mode each column's FillWeight equals its listed width, so space is
                // shared in the ratio 70:180:80:110:110:110:50; MinimumWidth is raised to at least
                // 40 pixels.
                col.FillWeight = col.Width;
                col.MinimumWidth = Math.Max(col.MinimumWidth, 40);
            }

            // ── 우측 패널 = 그리드 ───────────────────────────────────────
            pnlRight.Dock = DockStyle.Fill;
            pnlRight.Padding = new Padding(6, 0, 0, 0);
            // The grid is added before the filter panel: docking is laid out from the last-added
            // control, so the top-docked filter takes its strip first and the grid fills the
            // remainder.
            pnlRight.Controls.Add(dgv);
            pnlRight.Controls.Add(pnlFilter);

            splitter.Dock = DockStyle.Left; splitter.Width = 6;
            // The splitter is disabled, so the left panel keeps its fixed 560-pixel width.
            splitter.BackColor = Color.FromArgb(200, 210, 230); splitter.Enabled = false;

            // ── 좌측 패널 = TabControl ───────────────────────────────────
            pnlLeft.Dock = DockStyle.Left; pnlLeft.Width = 560;
            pnlLeft.BackColor = Color.FromArgb(240, 242, 248);
            pnlLeft.Padding = new Padding(2);

            tabs.Dock = DockStyle.Fill;
            tabs.Font = new Font("굴림", 10f, FontStyle.Bold);
            tabs.ItemSize = new System.Drawing.Size(80, 22);

            tabBasic.Text = "기본정보";
            tabTrade.Text = "거래정보";
            tabEtc.Text = "결제·담당";

            foreach (TabPage tp in new[] { tabBasic, tabTrade, tabEtc })
            {
                tp.BackColor = Color.FromArgb(240, 242, 248);
                tp.AutoScroll = true;
                tp.Padding = new Padding(4);
            }

            // ════════════ TabBasic ════════════════════════════════════
            tabs.TabPages.Add(tabBasic);
            // r is the row index; each control sits at y = r * GAP, so row 3 is at 78 pixels.
            int r = 0;

            // PairL puts a label at LX and a 180-pixel control at TX; PairR does the same at TX2
            // and TX2C, giving two columns per row.
            PairL(tabBasic, "코드", txtCustCd, r); r++;
            PairL(tabBasic, "상호", txtSangho, r); PairR(tabBasic, "약칭", txtYakName, r);
            r++;
            PairL(tabBasic, "세무상호", txtSeSangho, r); PairR(tabBasic, "운영구분", cboGubun, r);
            Dd(cboGubun); r++;
            PairL(tabBasic, "대표자", txtName, r); PairR(tabBasic, "사업자번호", txtTaxno, r);
            r++;
            PairL(tabBasic, "업태", txtUpte, r); PairR(tabBasic, "종목", txtJong, r);
            r++;
            // 주민번호 (숨김)
            txtJumin1.Visible = false; txtJumin2.Visible = false;
            // The two hidden number boxes are never placed on a tab; they only carry the stored
            // value from ProSearchOne to ProSave.
            txtJumin1.TabStop = false; txtJumin2.TabStop = false;
            PairL(tabBasic, "매장전화", txtTel1, r); PairR(tabBasic, "휴대폰", txtTel2, r);
            r++;
            PairL(tabBasic, "팩스", txtFax, r); PairR(tabBasic, "채권한도", txtHanKum, r);
            txtHanKum.TextAlign = HorizontalAlignment.Right;
            r++;
            PairL(tabBasic, "명세서발행", cboMyung, r);
            // This row fits three label and control pairs at their own x positions, ending at 468
            // + 62 = 530 pixels inside the 560-pixel panel.
            AddLbl(tabBasic, "거래구분", TX2, r * GAP, LW); Place(tabBasic, cboStop, TX2C, r * GAP, 72);
            AddLbl(tabBasic, "단위", 422, r * GAP, 46); Place(tabBasic, cboDanwi, 468, r * GAP, 62);
            Dd(cboMyung); Dd(cboStop); Dd(cboDanwi); r++;
            // DateL places a year box and two 30-pixel boxes after the label; lx and cx choose the
            // left or right column.
            DateL(tabBasic, "거래시작", txtSTYY, txtSTMM, txtSTDD, 6, TX, r);
            DateL(tabBasic, "거래종료", txtEDYY, txtEDMM, txtEDDD, TX2, TX2C, r);
            r++;
            PairL(tabBasic, "세금계산서", cboGbVat, r); PairR(tabBasic, "계산서", cboGbVat1, r);
            Dd(cboGbVat); Dd(cboGbVat1); r++;
            PairL(tabBasic, "거래유형", cboCustType, r); PairR(tabBasic, "업태유형", cboCustUpte, r);
            r++;
            PairL(tabBasic, "과세구분", cboVat, r);
            Dd(cboVat);
            // Some of these combos were made select-only by Dd above; all are now editable
            // DropDown, so users can type values outside the list and SetCboText can show stored
            // text that matches no item.
            foreach (var cbo in new[] { cboGubun, cboMyung, cboStop, cboGbVat, cboGbVat1, cboCustType, cboCustUpte, cboVat })
                cbo.DropDownStyle = ComboBoxStyle.DropDown;

            // 우편번호 버튼 + 주소
            r++; AddrBtn(tabBasic, "사업장주소", r, txtZip1, txtAddr11, txtAddr12);
            // The address button spans two rows, so the zip and first address line share row r and
            // the second line takes the next row.
            Place(tabBasic, txtZip1, TX, r * GAP, 60);
            Place(tabBasic, txtAddr11, 148, r * GAP, 382);
            r++; Place(tabBasic, txtAddr12, TX, r * GAP, TWW);
            // The second-address boxes below are hidden and never placed; like the number boxes
            // they only carry stored values through load and save.
            r++;
            // 주소2 (숨김)
            foreach (var tb in new[] { txtZip2, txtAddr21, txtAddr22 })
            { tb.Visible = false; tb.TabStop = false; }

            PairFull(tabBasic, "이메일", txtEmail, r); r++;
            PairFull(tabBasic, "담당자명", txtDamName, r); r++;
            PairFull(tabBasic, "담당 휴대폰", txtDamTelNo, r); r++;
            PairFull(tabBasic, "담당 이메일", txtDamEmail, r);
            // Both e-mail boxes switch their input mode to Alpha.
            txtEmail.ImeMode = txtDamEmail.ImeMode = System.Windows.Forms.ImeMode.Alpha; r++;
            PairFull(tabBasic, "전송메세지", txtDamMsg, r); r++;
            // The memo spans the full width and is 100 pixels high, taller than a row, so it stays
            // the last item on the tab.
            AddLbl(tabBasic, "참고사항", 6, r * GAP, LW);
            Place(tabBasic, txtMemo, TX, r * GAP, TWW);
            txtMemo.Multiline = true; txtMemo.ScrollBars = ScrollBars.Vertical; txtMemo.Height = 100;

            // ════════════ TabTrade ════════════════════════════════════
            r = 0;
            // The trade tab restarts at row 0 on its own page.
            PairL(tabTrade, "고객구분", cboCustGb, r); PairR(tabTrade, "물류센터", cboCenter, r);
            Dd(cboCustGb); Dd(cboCenter); r++;
            PairL(tabTrade, "영업부서", cboBuse, r); PairR(tabTrade, "사원", cboSa, r);
            Dd(cboBuse); Dd(cboSa); r++;
            PairL(tabTrade, "배송부서", cboCar, r); PairR(tabTrade, "그룹", cboGroup, r);
            Dd(cboCar); Dd(cboGroup); r++;
            PairL(tabTrade, "팀", cboTeam, r);
            Dd(cboTeam); r++;
            PairL(tabTrade, "수수료그룹", cboSuGb, r); PairR(tabTrade, "수수료율", txtSuSu, r);
            Dd(cboSuGb); r++;
            // The two price grades sit side by side as read-only boxes, filled from the login
            // rather than by the user.
            AddLbl(tabTrade, "출고단가", 6, r * GAP, LW); Place(tabTrade, txtSlgb, TX, r * GAP, 90); Place(tabTrade, txtIbgb, 178, r * GAP, 90);
            txtSlgb.ReadOnly = txtIbgb.ReadOnly = true; r++;
            PairL(tabTrade, "목표", txtGoal, r); PairR(tabTrade, "합병코드", txtFmCode, r); r++;
            PairL(tabTrade, "미수", cboMiSu, r); PairR(tabTrade, "포인트", cboPoint, r);
            Dd(cboMiSu); Dd(cboPoint); r++;
            PairL(tabTrade, "발주", cboOrGb, r);
            Dd(cboOrGb); r++;
            r++;

            // ════════════ TabEtc ══════════════════════════════════════
            r = 0;
            // The payment tab starts at row 0; its condition and payment-day combos come from the
            // F and H code groups loaded in ProSetCombo.
            PairL(tabEtc, "조건", cboJogun, r); PairR(tabEtc, "결제일", cboGCode, r);
            Dd(cboJogun); Dd(cboGCode); r++;
            PairL(tabEtc, "방법", cboWay, r); PairR(tabEtc, "은행", cboBank, r);
            Dd(cboWay); Dd(cboBank); r++;
            PairL(tabEtc, "계좌번호", txtAccount, r); PairR(tabEtc, "안내방법", cboPass, r);
            Dd(cboPass); r++;
            PairL(tabEtc, "보유", txtHold, r); PairR(tabEtc, "발송", txtSend, r); r++;
            DateL(tabEtc, "기준1", txtYY1, txtMM1, txtDD1, 6, TX, r);
            DateL(tabEtc, "기준2", txtYY2, txtMM2, txtDD2, TX2, TX2C, r);
            r++;
            PairL(tabEtc, "현금", txtCash, r); PairR(tabEtc, "부동", txtBudong, r); r++;
            PairL(tabEtc, "신용", txtCredit, r); PairR(tabEtc, "기타", txtEct, r); r++;
            PairL(tabEtc, "한도", txtLimit, r); PairR(tabEtc, "SMS", cboSMS, r);
            Dd(cboSMS); r++;
            PairL(tabEtc, "본점코드", txtBonCd, r); PairR(tabEtc, "본점명", txtBonNm, r);
            txtBonNm.ReadOnly = true; r++;
            PairFull(tabEtc, "사업장", txtSaUpNm, r);
            txtSaUpNm.ReadOnly = true; r++;
            AddLbl(tabEtc, "배송요일", 6, r * GAP, LW);
            // Seven weekday boxes start at TX and step 63 pixels, each 59 wide, so the last ends
            // at 88 + 6 * 63 + 4 + 59 = 529.
            int wx = TX; int ww = 63;
            foreach (var (chk, lbl) in new[] { (chkWeek1, "월"), (chkWeek2, "화"), (chkWeek3, "수"), (chkWeek4, "목"), (chkWeek5, "금"), (chkWeek6, "토"), (chkWeek7, "일") })
            { chk.SetBounds(wx + 4, r * GAP, ww - 4, IH); chk.Text = lbl; chk.Font = new Font("굴림", 10f, FontStyle.Bold); tabEtc.Controls.Add(chk); wx += ww; }
            r++;
            // The two extra check boxes go on the next row at fixed x positions.
            chkPum.SetBounds(92, r * GAP, 100, IH); chkPum.Text = "품목체크"; chkPum.Font = new Font("굴림", 10f, FontStyle.Bold);
            chkYak.SetBounds(196, r * GAP, 100, IH); chkYak.Text = "약정체크"; chkYak.Font = new Font("굴림", 10f, FontStyle.Bold);
            tabEtc.Controls.AddRange(new Control[] { chkPum, chkYak });

            pnlLeft.Controls.Add(tabs);

            // 상태바
            stBar = CarFormHelper.MakeStatusBar(ref lblStatus);

            // 폼 컨트롤
            Controls.Add(pnlRight);
            // Controls are added with the Fill panel first: docking is laid out from the
            // last-added control, so the status bar and toolbar take their edges, then the left
            // panel, then the splitter beside it, and pnlRight fills what remains.
            Controls.Add(splitter);
            Controls.Add(pnlLeft);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            // Layout resumes once, after every control is in place.
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 레이아웃 상수 ─────────────────────────────────────────────────
        private const int LX = 6, TX = 88, GAP = 26, IH = 24, LW = 82;
        /// <summary>
        /// Layout grid: labels at LX with width LW, first-column controls at TX, second-column
        /// labels at TX2 and controls at TX2C, rows GAP apart and IH high; TWW is the full-width
        /// span starting at TX.
        /// </summary>
        private const int TWW = 442, TX2 = 268, TX2C = 350, TWL = 180, TW2 = 180;

        /// <summary>
        /// Makes a combo select-only; InitializeComponent_Impl turns some combos back to editable
        /// afterwards.
        /// </summary>
        private static void Dd(ComboBox cbo) => cbo.DropDownStyle = ComboBoxStyle.DropDownList;

        /// <summary>
        /// Adds a bordered, centred label of height IH to parent and returns it.
        /// </summary>
        private static Label AddLbl(Control parent, string text, int x, int y, int w)
        {
            var lb = new Label
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(w, IH),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            parent.Controls.Add(lb);
            return lb;
        }

        /// <summary>
        /// Adds a button in the label column that opens the address search for the given zip and
        /// address boxes.
        /// </summary>
        private void AddrBtn(Control parent, string text, int r, TextBox zip, TextBox addr1, TextBox addr2)
        {
            var btn = new Button();
            btn.Text = text;
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.FlatStyle = FlatStyle.Standard;
            btn.UseVisualStyleBackColor = false;
            btn.BackColor = Color.FromArgb(255, 255, 200);
            btn.Location = new Point(LX, r * GAP);
            // Height GAP * 2 - 2 covers two rows less a two-pixel gap.
            btn.Size = new Size(LW, GAP * 2 - 2);
            btn.TabStop = false;
            // The query is read when the button is clicked, so it uses whatever the first address
            // line holds at that moment.
            btn.Click += (s, e) => OpenAddrSearch(zip, addr1, addr2, addr1.Text.Trim());
            parent.Controls.Add(btn);
        }

        /// <summary>
        /// Shows frmSearchJuSo modally and, on OK, copies the zip and road address it left in
        /// AppGlobals into the boxes. Errors are logged and the boxes keep their text.
        /// </summary>
        private void OpenAddrSearch(TextBox zip, TextBox addr1, TextBox addr2, string initialQuery)
        {
            try
            {
                using var f = new frmSearchJuSo();
                f.InitialQuery = initialQuery;
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    zip.Text = (AppGlobals.PopAddrZip ?? "").Trim();
                    addr1.Text = (AppGlobals.PopAddrRoad ?? "").Trim();
                    // The detail line is replaced only when the search returned one, so a typed
                    // detail survives an empty result; focus then moves there for completion.
                    if (!string.IsNullOrEmpty(AppGlobals.PopAddrDetail))
                        addr2.Text = AppGlobals.PopAddrDetail.Trim();
                    addr2.Focus();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0030.OpenAddrSearch", ex); }
        }

        /// <summary>
        /// Sets position, IH height, font and parent in one step; placing an already parented
        /// control moves it to the new parent.
        /// </summary>
        private static void Place(Control parent, Control ctrl, int x, int y, int w)
        {
            ctrl.Location = new Point(x, y);
            ctrl.Size = new Size(w, IH);
            ctrl.Font = new Font("굴림", 10f, FontStyle.Bold);
            parent.Controls.Add(ctrl);
        }

        private void PairL(TabPage tp, string lbl, Control ctrl, int r)
        {
            AddLbl(tp, lbl, LX, r * GAP, LW);
            Place(tp, ctrl, TX, r * GAP, 180);
        }

        private void PairR(TabPage tp, string lbl, Control ctrl, int r)
        {
            AddLbl(tp, lbl, TX2, r * GAP, LW);
            Place(tp, ctrl, TX2C, r * GAP, 180);
        }

        private void PairFull(TabPage tp, string lbl, Control ctrl, int r)
        {
            AddLbl(tp, lbl, LX, r * GAP, LW);
            Place(tp, ctrl, TX, r * GAP, TWW);
        }
        // ── 날짜 입력 (YYYY,MM,DD) ──────────────────────────────────────
        private void DateL(TabPage tp, string lbl, TextBox yy, TextBox mm, TextBox dd, int lx, int cx, int r)
        {
            // Year box 44 pixels and month and day 30 each, placed edge to edge.
            AddLbl(tp, lbl, lx, r * GAP, LW);
            Place(tp, yy, cx, r * GAP, 44);
            Place(tp, mm, cx + 44, r * GAP, 30);
            Place(tp, dd, cx + 74, r * GAP, 30);
        }

        /// <summary>
        /// Nothing in this form assigns components, so Dispose normally only calls the base
        /// implementation.
        /// </summary>
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Empty; the constructor still calls it before InitializeComponent_Impl.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ══════════════════════════════════════════════════════════════
        //  컨트롤 선언 (DesignerGenerated — 모두 non-null)
        // ══════════════════════════════════════════════════════════════
        private Panel pnlLeft, pnlRight, pnlFilter;
        private Splitter splitter;
        private TabControl tabs;
        private TabPage tabBasic, tabTrade, tabEtc;

        /// <summary>
        /// Edit fields on the tabs; each maps to one CAR030 column read in ProSearchOne and written
        /// in ProSave.
        /// </summary>
        private TextBox txtCustCd, txtSangho, txtSeSangho, txtYakName;
        private TextBox txtName, txtUpte, txtJong, txtTaxno;
        private TextBox txtJumin1, txtJumin2, txtTel1, txtTel2, txtFax, txtEmail;
        private TextBox txtZip1, txtAddr11, txtAddr12;
        private TextBox txtZip2, txtAddr21, txtAddr22;

        private ComboBox cboCustGb, cboGubun, cboGbVat, cboGbVat1;
        private ComboBox cboMyung, cboCenter, cboBuse, cboSa, cboCar, cboGroup, cboTeam;
        private ComboBox cboCustType, cboSuGb;
        private TextBox txtSlgb, txtIbgb;
        private TextBox txtSTYY, txtSTMM, txtSTDD;
        private TextBox txtEDYY, txtEDMM, txtEDDD;
        private ComboBox cboStop;
        private TextBox txtHanKum, txtSuSu, txtGoal;
        private ComboBox cboMiSu, cboPoint, cboOrGb, cboVat, cboDanwi;
        private TextBox txtFmCode;
        private ComboBox cboJogun, cboGCode, cboWay, cboBank;
        private TextBox txtAccount, txtHold, txtSend;
        private TextBox txtYY1, txtMM1, txtDD1, txtYY2, txtMM2, txtDD2;
        private TextBox txtCash, txtBudong, txtCredit, txtEct, txtLimit;
        private TextBox txtDamName, txtDamTelNo, txtDamEmail, txtDamMsg;
        private ComboBox cboPass, cboSMS;
        private TextBox txtBonCd, txtBonNm, txtSaUpNm, txtMemo;
        private CheckBox chkWeek1, chkWeek2, chkWeek3, chkWeek4, chkWeek5, chkWeek6, chkWeek7;
        private CheckBox chkPum, chkYak;

        /// <summary>
        /// Both are assigned through CarFormHelper.MakeStatusBar; ProSearch writes the row count to
        /// lblStatus.
        /// </summary>
        private StatusStrip stBar; private ToolStripStatusLabel lblStatus;
    }
}

/*
 * Shows a product list and lets the user edit each customer's special price for one selected
 * product. The right grid lists WJ020 products filtered by a search key, a three-level category
 * cascade and trade status. Choosing a product (by grid row, name search or code entry) loads the
 * matching CAR060 rows into the left grid through LoadCustPrices. The user can raise or overwrite
 * those prices in bulk, then save them back. _curJpcd and _curJpnm hold the product the left grid
 * belongs to; saving, reloading, the name/code boxes and row-change detection all read them.
 * Window bounds are stored per user in the registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Contracts;
using SylaFen.Core;

namespace SylaFen
{
    public partial class frmCAR0020 : Form
    {
        /// <summary>
        /// Combo entry that keeps a code for queries apart from the name shown. The blank entry
        /// that Fill puts first acts as "no filter".
        /// </summary>
        private sealed class ComboItem
        {
            public readonly string Code;

            public readonly string Name;

            /// <summary>
            /// Null becomes empty and both parts are trimmed, so CboCode never returns null.
            /// </summary>
            public ComboItem(string c, string n)
            {
                Code = (c ?? "").Trim();
                Name = (n ?? "").Trim();
            }

            /// <summary>
            /// When both parts are empty the entry shows "(전체)". Otherwise it shows Name, which is
            /// blank if only Code was given.
            /// </summary>
            public override string ToString()
            {
                return (!string.IsNullOrEmpty(Code) || !string.IsNullOrEmpty(Name) ? (Name ?? "") : "(전체)").Trim();
            }
        }

        private static readonly Color SpColor = Color.Blue;

        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR0020";
        private bool _shown;

        /// <summary>
        /// Evaluated again on every read. The layout reads it once while the form is built, but
        /// HasBoxGa and SaveCustPrices read it again when they run.
        /// </summary>
        private static bool UseBoxPrice => QtyRule.UseBoxGa(AppSetting.QtyRuleOf("QTY_SALE", '3'));

        /// <summary>
        /// Code of the product whose customer prices are in dgvCust. An empty value means no
        /// product is loaded, and SaveCustPrices refuses to run.
        /// </summary>
        private string _curJpcd = "";

        /// <summary>
        /// Built in code rather than in the designer file, so its KeyDown and Leave handlers are
        /// attached by hand in InitializeComponent_Impl.
        /// </summary>
        private readonly TextBox txtPumCd = new();

        /// <summary>
        /// Name shown for _curJpcd. lblPum_Leave puts it back, and lblPum_KeyDown compares against
        /// it to skip needless searches.
        /// </summary>
        private string _curJpnm = "";

        /// <summary>
        /// Box-price input. It is only placed on the panel when UseBoxPrice is true, and HasBoxGa
        /// ignores it otherwise.
        /// </summary>
        private readonly TextBox txtGaBox = new();
        /// <summary>
        /// Column indexes in the product grid dgv, in the order the columns are added in
        /// InitializeComponent_Impl.
        /// </summary>
        private const int R_CD = 0;
        private const int R_NM = 1;
        private const int R_UNIT = 2;
        private const int R_DANWI = 3;
        private const int R_CNT = 4;
        private const int R_SALE = 5;
        /// <summary>
        /// Column indexes in the customer price grid dgvCust.
        /// </summary>
        private const int C_CD = 0;
        private const int C_NM = 1;
        private const int C_BOX = 2;
        private const int C_EA = 3;
        /// <summary>
        /// Box and single-unit price columns of dgv. R_BOX and R_SALE both name column 5.
        /// </summary>
        private const int R_BOX = 5;
        private const int R_EA = 6;
        /// <summary>
        /// Tag value that marks a product row as stopped, so MarkStop can colour it red.
        /// </summary>
        private const string STOP_MARK = "STOP";
        /// <summary>
        /// Y offsets given to the SaleReportHelper placement calls for the first and second rows of
        /// both top panels. TOP_H is the height of those panels.
        /// </summary>
        private const int HY1 = 2;
        private const int VY1 = 24;
        private const int HY2 = 50;
        private const int VY2 = 72;
        private const int TOP_H = 98;

        /// <summary>
        /// Event handlers are attached before the controls exist, but none of them fire until the
        /// form loads.
        /// </summary>
        public frmCAR0020()
        {
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
            InitializeComponent();
            // Builds every control. Assigning through the properties wires the Click and change
            // handlers in their setters.
            InitializeComponent_Impl();
        }

        /// <summary>
        /// Permissions are applied first, then the saved window bounds.
        /// </summary>
        private void Form_Load(object s, EventArgs e)
        {
            ApplyPerm();
            RestoreSettings();
        }

        /// <summary>
        /// _shown is set here, so any Resize raised while RestoreSettings moves the window during
        /// Load does not write to the registry. Filling the combos raises SelectedIndexChanged,
        /// which loads the second and third category levels in turn.
        /// </summary>
        private void Form_Shown(object s, EventArgs e)
        {
            AppFontManager.Apply(this);
            _shown = true;
            ProSetCombo();
            txtKey.Focus();
        }

        /// <summary>
        /// Bounds are not saved while minimized, so the minimized size never overwrites the stored
        /// one.
        /// </summary>
        private void Form_FormClosed(object s, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("frmCAR0020");
        }

        private void Form_Resize(object s, EventArgs e)
        {
            if (_shown && WindowState != FormWindowState.Minimized)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// Works because KeyPreview is on. Handled keys return true, so the focused control never
        /// sees them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys k)
        {
            switch (k)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F8:
                    // F8 asks for confirmation and then saves, the same path as the save buttons.
                    if (Confirm("단가를 저장 하겠습니까?"))
                    {
                        SaveCustPrices();
                    }
                    return true;
                case Keys.F9:
                    GridReportHelper.PrintGrid(this, dgv, Text, "", null, null, null, "", null, null);
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, Text, "", "");
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, k);
            }
        }

        private bool Confirm(string m)
        {
            return MessageBox.Show(m, "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Shows or hides the buttons tied to bits of the form's use key. An empty key leaves every
        /// button as the layout set it. Print and print setup share bit 5, and New, Delete and
        /// Close are never hidden.
        /// </summary>
        private void ApplyPerm()
        {
            string useKey = CarFormHelper.GetUseKey("frmCAR0020");
            if (string.IsNullOrEmpty(useKey))
            {
                return;
            }

            btnSearch.Visible = CarFormHelper.HasBit(useKey, 1);
            btnSave.Visible = CarFormHelper.HasBit(useKey, 3);
            btnPrint.Visible = CarFormHelper.HasBit(useKey, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
            btnExcel.Visible = CarFormHelper.HasBit(useKey, 6);
        }

        /// <summary>
        /// Trade-status choices: the blank item means no filter, and index 1 is selected by
        /// default. Only the first category level comes from the database here; the rest follow
        /// through the change handlers.
        /// </summary>
        private void ProSetCombo()
        {
            cboStop.Items.Clear();
            cboStop.Items.AddRange(new object[] { "", "거래", "중단" });
            cboStop.SelectedIndex = 1;
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Fill sets SelectedIndex to 0, which raises cboSort1_SelectedIndexChanged and
                    // so loads the second level.
                    Fill(cboSort1, conn.Query<(string, string)>("SELECT code_021 AS code, name_021 AS name FROM WJ021 ORDER BY name_021, code_021").AsList());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0020.ProSetCombo", ex);
            }
        }

        /// <summary>
        /// Loads the second level for the chosen first-level code within AppGlobals.SaupCd. Filling
        /// cboSort2 raises its own change handler, and then the third level is reset to only the
        /// blank entry.
        /// </summary>
        private void cboSort1_SelectedIndexChanged(object s, EventArgs e)
        {
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    Fill(cboSort2, conn.Query<(string, string)>(
                        "SELECT code_022 AS code, name_022 AS name FROM WJ022 WHERE saup_022=@S AND sort_022=@S1 ORDER BY name_022",
                        new { S = AppGlobals.SaupCd, S1 = CboCode(cboSort1) }).AsList());
                }

                cboSort3.Items.Clear();
                cboSort3.Items.Add(new ComboItem("", ""));
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0020.Sort1", ex);
            }
        }

        /// <summary>
        /// Loads the third level for the chosen first and second codes. Errors are dropped, leaving
        /// cboSort3 as it was.
        /// </summary>
        private void cboSort2_SelectedIndexChanged(object s, EventArgs e)
        {
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    Fill(cboSort3, conn.Query<(string, string)>(
                        "SELECT code_023 AS code, name_023 AS name FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023",
                        new { S = AppGlobals.SaupCd, S1 = CboCode(cboSort1), S2 = CboCode(cboSort2) }).AsList());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds the combo with the blank "(전체)" entry first and selects it. The selection
        /// always starts unfiltered, even when rows is empty.
        /// </summary>
        private static void Fill(ComboBox cbo, List<(string, string)> rows)
        {
            cbo.Items.Clear();
            cbo.Items.Add(new ComboItem("", ""));
            foreach ((string, string) row in rows)
            {
                cbo.Items.Add(new ComboItem(row.Item1, row.Item2));
            }

            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns "" when nothing is selected or the item is not a ComboItem, which ProSearch
        /// treats as no filter.
        /// </summary>
        private static string CboCode(ComboBox cbo)
        {
            if (cbo.SelectedItem is not ComboItem item)
            {
                return "";
            }

            return item.Code;
        }

        /// <summary>
        /// Builds the product query from the filters and fills dgv. Rows.Clear empties the grid
        /// first; CurrentCellChanged then finds no current row and leaves the customer grid alone.
        /// </summary>
        private void ProSearch()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                // The price columns are picked by this one-letter suffix. For example, suffix "b"
                // reads boxgab_020 and eagab_020.
                string suffix = Suffix(AppGlobals.LogSaleGb);
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    string key = txtKey.Text.Trim();
                    StringBuilder sql = new StringBuilder(
                        "SELECT jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, stop_020, " +
                        $"boxga{suffix}_020 AS salebox, eaga{suffix}_020 AS sale, " +
                        "CASE WHEN EXISTS (SELECT 1 FROM CAR060 c INNER JOIN CAR030 t ON t.saup_030=c.saup_060 AND t.custcd_030=c.custcd_060 WHERE c.saup_060=@CS AND c.jpcd_060=WJ020.jpcd_020 AND (t.custgb_030='매출처' OR t.custgb_030='매출입')) THEN 1 ELSE 0 END AS sp FROM WJ020 WHERE ");
                    if (!string.IsNullOrEmpty(key))
                    {
                        // The code must start with the key and the name must contain it. Key "AB"
                        // matches code "AB12" or name "XABY".
                        sql.Append("(jpcd_020 LIKE @KC OR jpnm_020 LIKE @KN) ");
                    }
                    else
                    {
                        // An always-true condition keeps the WHERE clause valid, so the AND
                        // filters below can be appended either way.
                        sql.Append("jpcd_020 LIKE '%' ");
                    }

                    if (!string.IsNullOrEmpty(CboCode(cboSort1)))
                    {
                        sql.Append("AND sort1_020=@S1 ");
                    }

                    if (!string.IsNullOrEmpty(CboCode(cboSort2)))
                    {
                        sql.Append("AND sort2_020=@S2 ");
                    }

                    if (!string.IsNullOrEmpty(CboCode(cboSort3)))
                    {
                        sql.Append("AND sort3_020=@S3 ");
                    }

                    // An empty trade-status text, from the blank item, adds no status filter.
                    if (!string.IsNullOrEmpty(cboStop.Text.Trim()))
                    {
                        sql.Append("AND stop_020=@ST ");
                    }

                    sql.Append("ORDER BY jpnm_020");

                    var param = new
                    {
                        KC = key + "%",
                        KN = "%" + key + "%",
                        S1 = CboCode(cboSort1),
                        S2 = CboCode(cboSort2),
                        S3 = CboCode(cboSort3),
                        ST = cboStop.Text.Trim(),
                        CS = AppGlobals.CarSaupCD
                    };

                    foreach (var item in conn.Query(sql.ToString(), param).AsList())
                    {
                        IDictionary<string, object> row = (IDictionary<string, object>)item;
                        string jpcd = SS(row, "jpcd_020");
                        // Numbers are shown as "#,##0.##", for example 1234.5 as "1,234.5" and
                        // 1000 as "1,000". ParseDec strips the commas when the values are read
                        // back.
                        int idx = dgv.Rows.Add(new object[]
                        {
                            jpcd,
                            SS(row, "jpnm_020"),
                            SS(row, "unit_020"),
                            SS(row, "danwi_020"),
                            NumOf(row, "cnt_020").ToString("#,##0.##"),
                            NumOf(row, "salebox").ToString("#,##0.##"),
                            NumOf(row, "sale").ToString("#,##0.##")
                        });
                        MarkSpecial(dgv.Rows[idx], NumOf(row, "sp") > 0m);
                        if (SS(row, "stop_020") == "중단")
                        {
                            // The tag is set after MarkSpecial has run, so the MarkStop call below
                            // is what turns stopped rows red, overriding blue.
                            dgv.Rows[idx].Tag = STOP_MARK;
                        }

                        MarkStop(dgv.Rows[idx]);
                    }
                }

                lblStatus.Text = $"  상품 {dgv.Rows.Count}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0020.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Normalises a price-group code to one lowercase letter from a to h. Any other input, such
        /// as "x", "ab" or null, falls back to "h". For example " B " becomes "b".
        /// </summary>
        private static string Suffix(string gb)
        {
            string value = (gb ?? "").Trim().ToLowerInvariant();
            if (value.Length == 1 && "abcdefgh".Contains(value))
            {
                return value;
            }

            return "h";
        }

        /// <summary>
        /// Reloads customer prices only when the row's product code differs from _curJpcd. Moving
        /// between cells of the same row, or ending on the same product after a new search, keeps
        /// the current grid.
        /// </summary>
        private void dgv_CurrentCellChanged(object s, EventArgs e)
        {
            if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0)
            {
                return;
            }

            string jp = (dgv.CurrentRow.Cells[R_CD].Value?.ToString() ?? "").Trim();
            if (jp == _curJpcd)
            {
                return;
            }

            LoadCustPrices(jp);
        }

        /// <summary>
        /// _curJpcd is set before any query, so even a failed load leaves the form pointing at this
        /// product. An empty code clears the name and the grid and stops there.
        /// </summary>
        private void LoadCustPrices(string jpcd)
        {
            _curJpcd = jpcd;
            _curJpnm = "";
            dgvCust.Rows.Clear();
            txtPumCd.Text = jpcd ?? "";
            if (string.IsNullOrEmpty(jpcd))
            {
                lblPum.Text = "";
                return;
            }

            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // If the product row is missing, the code itself is shown as the name.
                    lblPum.Text = conn.ExecuteScalar<string>("SELECT jpnm_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? jpcd;
                    _curJpnm = lblPum.Text;
                    // Only customers of the listed types are loaded, the same rule that sets the
                    // sp highlight in ProSearch.
                    foreach (var item in conn.Query(
                        "SELECT c.custcd_060, t.sangho_030, c.boxga_060, c.eaga_060 FROM CAR060 c INNER JOIN CAR030 t ON t.saup_030=@S AND t.custcd_030=c.custcd_060 WHERE c.saup_060=@S AND c.jpcd_060=@J AND (t.custgb_030='매출처' OR t.custgb_030='매출입') ORDER BY t.sangho_030",
                        new { S = AppGlobals.CarSaupCD, J = jpcd }).AsList())
                    {
                        IDictionary<string, object> row = (IDictionary<string, object>)item;
                        dgvCust.Rows.Add(new object[]
                        {
                            SS(row, "custcd_060"),
                            SS(row, "sangho_030"),
                            NumOf(row, "boxga_060").ToString("#,##0.##"),
                            NumOf(row, "eaga_060").ToString("#,##0.##")
                        });
                    }
                }

                lblStatus.Text = $"  {lblPum.Text} — 매출처 단가 {dgvCust.Rows.Count}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0020.LoadCustPrices", ex);
            }
        }

        /// <summary>
        /// Box price counts only when box pricing is on and its box has text.
        /// </summary>
        private bool HasBoxGa => UseBoxPrice && !string.IsNullOrWhiteSpace(txtGaBox.Text);

        private bool HasEaGa => !string.IsNullOrWhiteSpace(txtGa.Text);

        /// <summary>
        /// Requires at least one price input. EndEdit commits a pending cell edit so the bulk loops
        /// below read the committed values.
        /// </summary>
        private bool GaInputOk()
        {
            if (!HasBoxGa && !HasEaGa)
            {
                MessageBox.Show("단가를 입력하세요.", Text);
                txtGa.Focus();
                return false;
            }

            dgvCust.EndEdit();
            return true;
        }

        /// <summary>
        /// Adds the entered amounts to every row's prices, floored at zero. Box 1,200 plus -300
        /// gives 900; 200 plus -300 gives 0. Text that does not parse counts as 0. Nothing is
        /// written until a save.
        /// </summary>
        private void btnUp_Click(object s, EventArgs e)
        {
            if (!GaInputOk())
            {
                return;
            }

            foreach (DataGridViewRow row in dgvCust.Rows)
            {
                if (HasBoxGa)
                {
                    row.Cells[C_BOX].Value = Math.Max(ParseDec(Cell(row, C_BOX)) + ParseDec(txtGaBox.Text), 0m).ToString("#,##0.##");
                }

                if (HasEaGa)
                {
                    row.Cells[C_EA].Value = Math.Max(ParseDec(Cell(row, C_EA)) + ParseDec(txtGa.Text), 0m).ToString("#,##0.##");
                }
            }
        }

        /// <summary>
        /// Overwrites every row's price with the entered amount, floored at zero. Setting 0 and
        /// then saving deletes those customer prices.
        /// </summary>
        private void btnSet_Click(object s, EventArgs e)
        {
            if (!GaInputOk())
            {
                return;
            }

            foreach (DataGridViewRow row in dgvCust.Rows)
            {
                if (HasBoxGa)
                {
                    row.Cells[C_BOX].Value = Math.Max(ParseDec(txtGaBox.Text), 0m).ToString("#,##0.##");
                }

                if (HasEaGa)
                {
                    row.Cells[C_EA].Value = Math.Max(ParseDec(txtGa.Text), 0m).ToString("#,##0.##");
                }
            }
        }

        private void btnSaveDanga_Click(object s, EventArgs e)
        {
            if (Confirm("매출처 단가를 저장 하겠습니까?"))
            {
                SaveCustPrices();
            }
        }

        /// <summary>
        /// Writes each customer row of dgvCust to CAR060 for _curJpcd. A zero price deletes the
        /// row; otherwise the row is updated, and inserted when the update changed nothing.
        /// </summary>
        private void SaveCustPrices()
        {
            if (!CarFormHelper.CheckCarSaup(Text))
            {
                return;
            }

            if (string.IsNullOrEmpty(_curJpcd))
            {
                MessageBox.Show("상품을 먼저 선택하세요.", Text);
                return;
            }

            // Commits a pending cell edit, and reads UseBoxPrice once so every row follows the
            // same rule.
            dgvCust.EndEdit();
            bool useBox = UseBoxPrice;
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    foreach (DataGridViewRow row in dgvCust.Rows)
                    {
                        string custCd = Cell(row, C_CD).ToUpperInvariant();
                        // Rows without a customer code are skipped.
                        if (string.IsNullOrEmpty(custCd))
                        {
                            continue;
                        }

                        decimal box = ParseDec(Cell(row, C_BOX));
                        decimal ea = ParseDec(Cell(row, C_EA));
                        var param = new
                        {
                            S = AppGlobals.CarSaupCD,
                            C = custCd,
                            J = _curJpcd.ToUpperInvariant(),
                            BX = box,
                            EA = ea,
                            U = AppGlobals.EmpCd
                        };

                        // With box pricing, a row is deleted only when both prices are zero.
                        // Without it, only the single-unit price decides, and the box value is
                        // ignored.
                        if (useBox ? box == 0m && ea == 0m : ea == 0m)
                        {
                            conn.Execute("DELETE FROM CAR060 WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J", param);
                        }
                        else if (conn.Execute("UPDATE CAR060 SET boxga_060=@BX, eaga_060=@EA, sys_delete=@U, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J", param) <= 0)
                        {
                            conn.Execute("INSERT INTO CAR060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060, sys_user, sys_insert, sys_update, sys_delete) VALUES (@S,@C,@J,@BX,@EA,@U,convert(varchar(50),cast(getdate() as datetime),20),convert(varchar(50),cast(getdate() as datetime),20),convert(varchar(50),cast(getdate() as datetime),20))", param);
                        }
                    }
                }

                // Reloading shows what the database now holds. Whether any customer price remains
                // then sets the product row's highlight.
                LoadCustPrices(_curJpcd);
                RefreshSpecialMark(_curJpcd, dgvCust.Rows.Count > 0);
                MessageBox.Show("저장 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0020.SaveCustPrices", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Reads a cell as trimmed text; an empty cell gives "".
        /// </summary>
        private static string Cell(DataGridViewRow row, int idx)
        {
            return Conversions.ToString(row.Cells[idx].Value ?? "").Trim();
        }

        /// <summary>
        /// Reads a column from a Dapper dynamic row as trimmed text. A missing column, null or
        /// DBNull gives "".
        /// </summary>
        private static string SS(IDictionary<string, object> d, string k)
        {
            if (d.TryGetValue(k, out object value) && value != null && !(value is DBNull))
            {
                return value.ToString().Trim();
            }

            return "";
        }

        /// <summary>
        /// Parses the column's text as decimal. A missing column, null, DBNull or text that does
        /// not parse gives 0.
        /// </summary>
        private static decimal NumOf(IDictionary<string, object> d, string k)
        {
            if (d.TryGetValue(k, out object value) && value != null && !(value is DBNull) && decimal.TryParse(value.ToString(), out decimal result))
            {
                return result;
            }

            return 0m;
        }

        /// <summary>
        /// Removes thousands separators before parsing, so "1,234.5" gives 1234.5. Anything that
        /// does not parse gives 0.
        /// </summary>
        private static decimal ParseDec(string s)
        {
            if (decimal.TryParse((s ?? "").Replace(",", "").Trim(), out decimal result))
            {
                return result;
            }

            return 0m;
        }

        private void txtKey_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // SuppressKeyPress keeps Enter from reaching the text box as a key press.
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        /// <summary>
        /// lblPum is an editable box that shows the product name. Enter searches with its text
        /// unless it is empty, or unchanged while a product is loaded.
        /// </summary>
        private void lblPum_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }

            e.SuppressKeyPress = true;
            string keyword = lblPum.Text.Trim();
            if (string.IsNullOrEmpty(keyword) || keyword == _curJpnm && !string.IsNullOrEmpty(_curJpcd))
            {
                return;
            }

            PumSearch(keyword);
            lblPum.SelectAll();
        }

        /// <summary>
        /// Enter with an exact WJ020 code loads it directly. Any other text is passed to the
        /// product search as a keyword. A query error leaves found false, so that path is taken as
        /// well.
        /// </summary>
        private void txtPumCd_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }

            e.SuppressKeyPress = true;
            string code = txtPumCd.Text.Trim();
            if (code.Length == 0)
            {
                return;
            }

            bool found = false;
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    found = conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@J", new { J = code }) > 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0020.txtPumCd_KeyDown", ex);
            }

            if (found)
            {
                SelectPum(code);
            }
            else
            {
                PumSearch(code);
            }

            txtPumCd.SelectAll();
        }

        /// <summary>
        /// Opens the product search with the purchase and sale price groups derived through Suffix
        /// and uppercased. For example "c" gives group "C", labelled "도매단가(C)". The using block
        /// keeps the groups only for the Search call. A cancelled search or a blank code changes
        /// nothing.
        /// </summary>
        private void PumSearch(string kw)
        {
            string ibGroup = Suffix(AppGlobals.LogIBGoGb).ToUpperInvariant();
            string saleGroup = Suffix(AppGlobals.LogSaleGb).ToUpperInvariant();
            JepumSearchResult result;
            using (JepumSearchHelper.UsePriceGroups(ibGroup, "도매단가(" + ibGroup + ")", saleGroup, "매출단가(" + saleGroup + ")"))
            {
                result = JepumSearchHelper.Search(kw, "", "", "", "전체", "", this, false);
            }

            if (result == null || string.IsNullOrWhiteSpace(result.JpCd))
            {
                return;
            }

            SelectPum(result.JpCd.Trim());
        }

        /// <summary>
        /// Moves the product grid to the matching row if it is listed (compared ignoring case),
        /// which raises CurrentCellChanged. LoadCustPrices then runs regardless, so a product
        /// outside the current list can still be edited.
        /// </summary>
        private void SelectPum(string jp)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (string.Equals(Cell(row, R_CD), jp, StringComparison.OrdinalIgnoreCase))
                {
                    dgv.CurrentCell = row.Cells[R_CD];
                    break;
                }
            }

            LoadCustPrices(jp);
        }

        /// <summary>
        /// Discards an unsearched edit of the name so the box always shows the loaded product.
        /// </summary>
        private void lblPum_Leave(object s, EventArgs e)
        {
            if (lblPum.Text.Trim() != _curJpnm)
            {
                lblPum.Text = _curJpnm;
            }
        }

        /// <summary>
        /// Likewise restores the code box to the loaded product code.
        /// </summary>
        private void txtPumCd_Leave(object s, EventArgs e)
        {
            if (txtPumCd.Text.Trim() != _curJpcd)
            {
                txtPumCd.Text = _curJpcd;
            }
        }

        /// <summary>
        /// Blue marks products with customer prices; Color.Empty falls back to the grid's default.
        /// MarkStop runs afterward so red still wins for stopped rows.
        /// </summary>
        private static void MarkSpecial(DataGridViewRow row, bool special)
        {
            row.DefaultCellStyle.ForeColor = special ? SpColor : Color.Empty;
            MarkStop(row);
        }

        private static void MarkStop(DataGridViewRow row)
        {
            if (Equals(row.Tag, STOP_MARK))
            {
                row.DefaultCellStyle.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Updates the highlight for every product row matching the code, ignoring case, without a
        /// new search.
        /// </summary>
        private void RefreshSpecialMark(string jpcd, bool special)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (string.Equals(Cell(row, R_CD), jpcd, StringComparison.OrdinalIgnoreCase))
                {
                    MarkSpecial(row, special);
                }
            }
        }

        private void btnSearch_Click(object s, EventArgs e)
        {
            ProSearch();
        }

        /// <summary>
        /// Clears the search key and returns the first category level to "(전체)". If it changes,
        /// that cascades to the lower levels. Trade status and the grids are kept.
        /// </summary>
        private void btnNew_Click(object s, EventArgs e)
        {
            txtKey.Text = "";
            cboSort1.SelectedIndex = 0;
            txtKey.Focus();
        }

        private void btnSave_Click(object s, EventArgs e)
        {
            if (Confirm("매출처 단가를 저장 하겠습니까?"))
            {
                SaveCustPrices();
            }
        }

        /// <summary>
        /// Does not delete anything; it tells the user that saving a zero price removes that
        /// customer's special price.
        /// </summary>
        private void btnDelete_Click(object s, EventArgs e)
        {
            MessageBox.Show("단가를 0으로 입력 후 저장하면 해당 매출처 특단가가 삭제됩니다.", Text);
        }

        private void btnPrint_Click(object s, EventArgs e)
        {
            GridReportHelper.PrintGrid(this, dgv, Text, "", null, null, null, "", null, null);
        }

        private void btnExcel_Click(object s, EventArgs e)
        {
            GridReportHelper.ExcelExport(this, dgv, Text, "", "");
        }

        private void btnPrintSetup_Click(object s, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object s, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. Failures are ignored, so the layout is simply
        /// not remembered.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null)
                    {
                        return;
                    }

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

        /// <summary>
        /// Missing values fall back to 50, 50, 1080 by 700. Width and height never go below
        /// MinimumSize, so a stored width of 800 becomes 1020. Position is not clamped. A missing
        /// key or a bad value keeps the default layout.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null)
                    {
                        return;
                    }

                    SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1080)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
                }
            }
            catch
            {
            }
        }

        private void InitializeComponent_Impl()
        {
            // Controls are assigned through their properties so the setters attach the event
            // handlers.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnNew = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            split = new SplitContainer();
            pnlRight = new Panel();
            cboSort1 = new ComboBox();
            cboSort2 = new ComboBox();
            cboSort3 = new ComboBox();
            txtKey = new TextBox();
            cboStop = new ComboBox();
            dgv = new DataGridView();
            pnlLeftTop = new Panel();
            lblPum = new TextBox();
            txtGa = new TextBox();
            btnUp = new Button();
            txtEaSet = new TextBox();
            btnSet = new Button();
            btnSaveDanga = new Button();
            dgvCust = new DataGridView();

            SuspendLayout();
            Text = "상품조회(차량)";
            Tag = "frmCAR0020";
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new Size(1020, 600);
            KeyPreview = true;
            // Hangul input is the default for the form. txtPumCd overrides it to Alpha for code
            // entry.
            ImeMode = ImeMode.Hangul;
            Size = new Size(1080, 700);

            CarFormHelper.BuildStandardToolbar(tsMain, btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);

            split.Dock = DockStyle.Fill;
            split.SplitterDistance = 440;

            pnlLeftTop.Dock = DockStyle.Top;
            pnlLeftTop.Height = TOP_H;
            pnlLeftTop.BackColor = SaleReportHelper.PanelBg;

            lblPum.BorderStyle = BorderStyle.FixedSingle;
            lblPum.ReadOnly = false;
            lblPum.BackColor = Color.White;
            lblPum.ImeMode = ImeMode.Hangul;
            lblPum.Font = new Font("굴림", 10f, FontStyle.Bold);
            SaleReportHelper.PlaceInfoInline(pnlLeftTop, "조회상품", 4, HY1, VY1, lblPum, 342);

            txtPumCd.BorderStyle = BorderStyle.FixedSingle;
            txtPumCd.BackColor = Color.White;
            txtPumCd.ImeMode = ImeMode.Alpha;
            txtPumCd.Font = new Font("굴림", 10f, FontStyle.Bold);
            txtPumCd.MaxLength = 20;
            txtPumCd.KeyDown += txtPumCd_KeyDown;
            txtPumCd.Leave += txtPumCd_Leave;
            SaleReportHelper.PlaceInfoInline(pnlLeftTop, "코드", 346, HY1, VY1, txtPumCd, 90);

            foreach (TextBox box in new TextBox[] { txtGa, txtGaBox, txtEaSet })
            {
                box.TextAlign = HorizontalAlignment.Right;
                box.BorderStyle = BorderStyle.FixedSingle;
                box.Font = new Font("굴림", 10f, FontStyle.Bold);
            }

            // When the box price input is shown, the controls after it move right by its 80-pixel
            // width. The raise button then sits at 166 instead of 86.
            int boxOffset = 0;
            if (UseBoxPrice)
            {
                SaleReportHelper.PlaceInfoInline(pnlLeftTop, "박스단가", 4, HY2, VY2, txtGaBox, 80);
                boxOffset = 80;
            }

            SaleReportHelper.PlaceInfoInline(pnlLeftTop, UseBoxPrice ? "낱개단가" : "단가", 4 + boxOffset, HY2, VY2, txtGa, 80);
            PlaceActBtn(pnlLeftTop, btnUp, "단가인상", 86 + boxOffset, VY2);
            // txtEaSet is created but kept hidden.
            txtEaSet.Visible = false;
            PlaceActBtn(pnlLeftTop, btnSet, "단가세팅", 168 + boxOffset, VY2);
            PlaceActBtn(pnlLeftTop, btnSaveDanga, "단가저장", 270 + boxOffset, VY2);

            // Without box pricing, the box column is hidden and the single-unit column is simply
            // titled "단가".
            CarFormHelper.ConfigureGrid(dgvCust);
            dgvCust.Dock = DockStyle.Fill;
            dgvCust.ReadOnly = false;
            dgvCust.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("코드", 70, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호", 180, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("박스가", 90, false, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개가", 90, false, DataGridViewContentAlignment.MiddleRight)
            });
            if (UseBoxPrice)
            {
                GridGroupHeader.Attach(dgvCust, new (string, int[])[] { ("단가", new int[] { C_BOX, C_EA }) }, new Dictionary<int, string> { [C_BOX] = "박스", [C_EA] = "낱개" });
            }
            else
            {
                GridColumnChooser.SetSystemHidden(dgvCust.Columns[C_BOX], true);
                dgvCust.Columns[C_EA].HeaderText = "단가";
            }

            // The Fill grid is added before the Top panel because docking is laid out from the
            // last-added control back. The panel takes the top strip first and the grid fills the
            // rest. The same order governs the form-level Add calls below.
            split.Panel1.Controls.Add(dgvCust);
            split.Panel1.Controls.Add(pnlLeftTop);

            pnlRight.Dock = DockStyle.Top;
            pnlRight.Height = TOP_H;
            pnlRight.BackColor = SaleReportHelper.PanelBg;
            // The first combo is placed with a 360-pixel span and then narrowed to 120, so the
            // second and third levels fit beside it at 124 and 244.
            SaleReportHelper.PlaceComboInline(pnlRight, "분류", 4, HY1, VY1, cboSort1, 360);
            cboSort1.Width = 120;
            cboSort2.SetBounds(124, VY1, 120, 24);
            cboSort3.SetBounds(244, VY1, 120, 24);
            pnlRight.Controls.AddRange(new Control[] { cboSort2, cboSort3 });
            SaleReportHelper.PlaceComboInline(pnlRight, "거래구분", 368, HY1, VY1, cboStop, 80);
            // DropDownList stops free typing, so each combo's text is always one of its items,
            // which the filters rely on.
            foreach (ComboBox cbo in new ComboBox[] { cboSort1, cboSort2, cboSort3, cboStop })
            {
                cbo.DropDownStyle = ComboBoxStyle.DropDownList;
                cbo.Font = new Font("굴림", 10f, FontStyle.Bold);
            }

            txtKey.BorderStyle = BorderStyle.FixedSingle;
            txtKey.Font = new Font("굴림", 10f, FontStyle.Bold);
            SaleReportHelper.PlaceInfoInline(pnlRight, "검색", 4, HY2, VY2, txtKey, 444);

            CarFormHelper.ConfigureGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("품번", 110, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품명", 200, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("규격", 90, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("단위", 60, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("입수", 50, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("박스가", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개가", 90, true, DataGridViewContentAlignment.MiddleRight)
            });
            if (UseBoxPrice)
            {
                GridGroupHeader.Attach(dgv, new (string, int[])[] { ("단가", new int[] { R_BOX, R_EA }) }, new Dictionary<int, string> { [R_BOX] = "박스", [R_EA] = "낱개" });
            }
            else
            {
                GridColumnChooser.SetSystemHidden(dgv.Columns[R_BOX], true);
                dgv.Columns[R_EA].HeaderText = "단가";
            }

            split.Panel2.Controls.Add(dgv);
            split.Panel2.Controls.Add(pnlRight);

            stBar = CarFormHelper.MakeStatusBar(ref lblStatus);
            Controls.Add(split);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Places a fixed 80 by 24 action button at the given point in the parent.
        /// </summary>
        private static void PlaceActBtn(Control parent, Button b, string text, int x, int y)
        {
            b.Text = text;
            b.FlatStyle = FlatStyle.Standard;
            b.BackColor = SystemColors.Control;
            b.ForeColor = SystemColors.ControlText;
            b.UseVisualStyleBackColor = true;
            b.Font = new Font("굴림", 9f, FontStyle.Bold);
            b.Cursor = Cursors.Hand;
            b.SetBounds(x, y, 80, 24);
            parent.Controls.Add(b);
        }
    }
}

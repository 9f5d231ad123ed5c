/*
 * Handles the form's lifecycle and keyboard input. Load fills combos, applies permissions,
 * restores saved settings, wires focus highlighting and applies the sale quantity rule. It also
 * starts a background read of WJ020. Shown applies fonts, sets _formShown and queues the quantity
 * rule again. Settings are saved on close and on resize once the form has been shown. Function
 * keys trigger the same routines as the toolbar buttons, but only while the matching button is
 * visible and enabled.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen;
using System.Linq;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    public partial class frmDN0019 : Form
    {
        private void frmDN0019_Load(object sender, EventArgs e)
        {
            ProSetCombo();
            ApplyMenuPermission();
            RestoreSettings();
            FocusHighlight.Wire(this);
            ApplySalePriceQtyRule();
            // Runs a one-row read against WJ020 on a thread-pool thread without awaiting it. The
            // result is discarded and every exception is swallowed, so Load neither waits for nor
            // sees a failure.
            _ = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    using var c = DbHelper.GetMainConnection();
                    c.Execute("SELECT TOP 1 jpcd_020 FROM WJ020", new { saupcd = AppGlobals.SaupCd });
                }
                catch { }
            });
        }

        /// <summary>
        /// BeginInvoke queues the quantity rule to run after Shown returns. Resize does nothing
        /// until _formShown is set, so layout changes during Load and RestoreSettings do not
        /// trigger saves.
        /// </summary>
        private void frmDN0019_Shown(object sender, EventArgs e) { ApplyFont(); _formShown = true; BeginInvoke(new Action(ApplySalePriceQtyRule)); }
        private void ApplySalePriceQtyRule()
        {
            try
            {
                // The "QTY_SALE" setting (defaulting to '3') decides whether box prices are used.
                // When they are, boxga_060 is shown and grouped with eaga_060 under a "매출단가"
                // header labelled 박스/낱개. Otherwise, or when eaga_060 is missing, the group header
                // is removed.
                var sale = AppSetting.QtyRuleOf("QTY_SALE", '3');
                _useBoxGa = QtyRule.UseBoxGa(sale);
                if (dgvSalePrice != null)
                {
                    if (dgvSalePrice.Columns.Contains("boxga_060"))
                    {
                        GridColumnChooser.SetSystemHidden(dgvSalePrice.Columns["boxga_060"], !_useBoxGa);
                        if (_useBoxGa && dgvSalePrice.Columns.Contains("eaga_060"))
                        {
                            var i1 = dgvSalePrice.Columns["boxga_060"].Index;
                            var i2 = dgvSalePrice.Columns["eaga_060"].Index;
                            GridGroupHeader.Attach(dgvSalePrice, new (string, int[])[] { ("매출단가", new[] { i1, i2 }) },
                                new Dictionary<int, string> { { i1, "박스" }, { i2, "낱개" } });
                        }
                        else GridGroupHeader.Detach(dgvSalePrice);
                    }
                }
                // The same rule is applied to two price box pairs, one at y=4 and one at y=30.
                SetDangaBox(txtBGa, txtGa, 4);
                SetDangaBox(txtBoxGa, txtEaGa, 30);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.ApplySalePriceQtyRule", ex); }
        }

        /// <summary>
        /// Both layouts fill x 80–180. With box prices, the box price takes 80–130 and the unit
        /// price 130–180. Without them, the box price is hidden and the unit price widens to 100 px
        /// at x=80. Nothing happens if either box is null.
        /// </summary>
        private void SetDangaBox(TextBox boxGa, TextBox eaGa, int y)
        {
            if (boxGa == null || eaGa == null) return;
            boxGa.Visible = _useBoxGa;
            if (_useBoxGa)
            {
                boxGa.SetBounds(80, y, 50, 24);
                eaGa.SetBounds(130, y, 50, 24);
            }
            else
            {
                eaGa.SetBounds(80, y, 100, 24);
            }
        }
        private void frmDN0019_FormClosed(object sender, FormClosedEventArgs e)
        { SaveAllSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0019"); }
        /// <summary>
        /// Skips saving while minimized, so a minimized window's size is never stored.
        /// </summary>
        private void frmDN0019_Resize(object sender, EventArgs e) { if (!_formShown) return; if (WindowState == FormWindowState.Minimized) return; SaveAllSettings(); }
        private void frmDN0019_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Turns Enter into Tab to move to the next field, except in the memo box, where Enter
            // is left to the box itself.
            if (e.KeyChar != (char)13 || txtMEMO.Focused) return;
            SendKeys.Send("{TAB}"); e.Handled = true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6 and F7 fall through to the base handler when their button is unavailable. F8–F12
            // and Escape always return true, so the key is consumed even when the button is hidden
            // or disabled or the user answers No.
            switch (keyData)
            {
                case Keys.F6:  if (btnSearch.Visible   && btnSearch.Enabled)   { ProSearch();  return true; } break;
                case Keys.F7:  if (btnNew.Visible      && btnNew.Enabled)      { ProNew();     return true; } break;
                case Keys.F8:
                    if (btnSave.Visible && btnSave.Enabled)
                        if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ProSave();
                    return true;
                case Keys.F9:  if (btnPrint.Visible    && btnPrint.Enabled)    { ProPrint();   } return true;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled)
                        if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ExportToExcel();
                    return true;
                case Keys.F11: if (btnDelete.Visible && btnDelete.Enabled && DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProDelete(); } return true;
                case Keys.F12: if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ShowPrinterSetup(); } return true;
                case Keys.Escape:
                    if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        this.Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnNew_Click(object sender, EventArgs e) { ProNew(); }
        private void btnSave_Click(object sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); }
        private void btnDelete_Click(object sender, EventArgs e) { if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProDelete(); } }
        private void btnExcel_Click(object sender, EventArgs e)
        {
            // Stops with a notice when the main grid has no rows, so an empty export is never
            // started.
            if (dgv.Rows.Count == 0) { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            GridReportHelper.ExcelExport(this, dgv, "상품정보", "", "");
        }

        // WJ020 에 담당구역(dslot_020) 칼럼이 있는지 — 없는 DB 에서는 담당구역을 읽지도 저장하지도 않는다.
        private static bool HasDsLotColumn(Microsoft.Data.SqlClient.SqlConnection conn)
            => conn.ExecuteScalar<int?>("SELECT COL_LENGTH('WJ020','dslot_020')").HasValue;
    }
}

/*
 * Holds the form's persistent state and event wiring. Window bounds are kept under REG_ROOT in the
 * current user's registry hive: restored on load, saved on resize and on close. The two customer
 * combos are filled from two fixed WJ030 codes and kept on opposite entries. F6, F8 and Esc map to
 * search, convert and close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    // ===== 레지스트리 설정 =====
    public partial class frmDN1207
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1207";

        /// <summary>프로그램에서 저장하는 전표의 표시문구(memo): 재전환 시 삭제 대상 식별용 꼬리표.</summary>
        private const string AUTO_MEMO = "매출매입전환전표";

        /// <summary>
        /// Stays false until Shown, so resize events raised while loading and restoring bounds do
        /// not write the registry.
        /// </summary>
        private bool _formShown = false;

        /// <summary>
        /// Shared source of the four combos: entry i supplies item i of each.
        /// </summary>
        private List<CustItem> _custList = new List<CustItem>();

        private void SaveSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Missing values fall back to 40, 40, 1180 × 680. Width and height are never
                    // restored below MinimumSize, and any read or conversion error leaves the
                    // default layout.
                    SetBounds(
                        Convert.ToInt32(key.GetValue("FORM_LEFT", 40)),
                        Convert.ToInt32(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1180)), MinimumSize.Width),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height));
                }
            }
            catch { }
        }

        // ===== 폼 이벤트 =====
        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the combos are filled. Filling the combos selects items,
            // which raises the selection handlers and clears the grid.
            RestoreSettings();
            InitDefaults();
            LoadCustCombos();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized. The tab key passed to RemoveMenuTab matches
            // the form's Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN1207");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // 조회 → F6 / 전환 → F8 / 종료 → Esc
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled keys return true to stop further processing, so Esc closes the form even
            // while a combo has focus.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F8:
                    DoConvert();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ===== 기본값 / 콤보 =====
        private void InitDefaults()
        {
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void LoadCustCombos()
        {
            _custList.Clear();
            cboBuyNm.Items.Clear();
            cboBuyCd.Items.Clear();
            cboSaleNm.Items.Clear();
            cboSaleCd.Items.Clear();

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Only two fixed customer codes are loaded. On failure the list stays empty,
                    // and so do all four combos.
                    _custList = cn.Query<CustItem>(
                        "SELECT DISTINCT custcd_030 AS Cd, sangho_030 AS Nm " +
                        "FROM WJ030 " +
                        "WHERE custcd_030 IN ('90000','09026') " +
                        "ORDER BY custcd_030").AsList();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1207.LoadCustCombos", ex);
            }

            // The four combos are filled in parallel, so name index i and code index i always
            // refer to the same customer.
            foreach (var c in _custList)
            {
                cboBuyNm.Items.Add(SS(c.Nm));
                cboBuyCd.Items.Add(SS(c.Cd));
                cboSaleNm.Items.Add(SS(c.Nm));
                cboSaleCd.Items.Add(SS(c.Cd));
            }

            // Default pairing puts the first entry on the purchase side and the second on the
            // sales side. When only one entry exists, both sides use it.
            if (cboBuyNm.Items.Count > 0)
                cboBuyNm.SelectedIndex = 0;
            if (cboSaleNm.Items.Count > 1)
                cboSaleNm.SelectedIndex = 1;
            else if (cboSaleNm.Items.Count > 0)
                cboSaleNm.SelectedIndex = 0;

            SyncBuyCode();
            SyncSaleCode();
        }

        private void cboBuyNm_SelectedIndexChanged(object sender, EventArgs e)
        {
            SyncBuyCode();
            // 매입처와 매출처는 서로 반대편(90000 ↔ 09026) 고정
            int bnIdx = cboBuyNm.SelectedIndex;
            // With two entries, index 0 on one side selects 1 on the other, and index 1 selects 0.
            if (bnIdx == 0 && cboSaleNm.Items.Count > 1)
                cboSaleNm.SelectedIndex = 1;
            if (bnIdx == 1 && cboSaleNm.Items.Count > 0)
                cboSaleNm.SelectedIndex = 0;
            // Clearing the grid forces a new search before converting for a different customer
            // pair.
            dgv.Rows.Clear();
        }

        private void cboSaleNm_SelectedIndexChanged(object sender, EventArgs e)
        {
            SyncSaleCode();
            // 매출처와 매입처는 서로 반대편(90000 ↔ 09026) 고정
            int snIdx = cboSaleNm.SelectedIndex;
            if (snIdx == 0 && cboBuyNm.Items.Count > 1)
                cboBuyNm.SelectedIndex = 1;
            if (snIdx == 1 && cboBuyNm.Items.Count > 0)
                cboBuyNm.SelectedIndex = 0;
            dgv.Rows.Clear();
        }

        private void SyncBuyCode()
        {
            // Copying the index keeps the code combo aligned. An index of -1 clears its selection
            // when no name is chosen.
            cboBuyCd.SelectedIndex = cboBuyNm.SelectedIndex;
        }

        private void SyncSaleCode()
        {
            cboSaleCd.SelectedIndex = cboSaleNm.SelectedIndex;
        }

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter로 다음 입력칸 이동
            if (e.KeyCode != Keys.Enter) return;
            // SuppressKeyPress keeps Enter from reaching the text box. Focus moves from year to
            // month to day to the purchase customer.
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboBuyNm.Focus();
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnConvert_Click(object sender, EventArgs e) { DoConvert(); }
        private void btnSettings_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }
    }
}

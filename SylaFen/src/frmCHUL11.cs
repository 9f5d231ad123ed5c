/*
 * Builds the market-purchase order sheet: the user sets an order date, an order category and
 * optionally a supplier, and a search fills a read-only grid with item rows. Form_Load restores
 * the saved window bounds, fills the category combo from the database and puts today's date into
 * the date boxes. ProSearch reads those inputs and gets rows either from the local sales service
 * or from the API client, depending on whether the client is logged in. Print and Excel export
 * take the grid contents plus a condition line built from the current inputs. Window bounds are
 * written to the current-user registry on resize and on close.
 */
using Dapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

public partial class frmCHUL11 : Form
{
    /// <summary>
    /// InitializeComponent runs first because it creates the components container and hooks Load,
    /// Shown, FormClosed and Resize; InitializeComponent_Impl then creates the controls, and its
    /// property setters attach their handlers.
    /// </summary>
    public frmCHUL11()
    {
        InitializeComponent();
        InitializeComponent_Impl();
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    /// <summary>
    /// _formShown stays false until now, so Resize events raised while loading, including the one
    /// from RestoreSettings' SetBounds, never write the registry.
    /// </summary>
    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtSTYY.Focus();
        txtSTYY.SelectAll();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window's position and size are not the normal ones, so saving is skipped and
        // the last saved bounds are kept.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(nameof(frmCHUL11).ToUpperInvariant());
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    /// <summary>
    /// Returning true consumes the key before the focused control sees it, so F6, F9, F10 and
    /// Escape work from any field.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: DoPrint(); return true;
            case Keys.F10: DoExcel(); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDefaults()
    {
        var now = DateTime.Now;
        txtSTYY.Text = now.ToString("yyyy");
        txtSTMM.Text = now.ToString("MM");
        txtSTDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // The blank first entry means all categories; ProSearch and BuildCond both treat an empty
        // combo text that way.
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");

        try
        {
            using var cnn = DbHelper.GetMainConnection();
            // Grouping by name lists each name once, and ordering by the smallest code per name
            // keeps code order.
            var list = cnn.Query<string>(
                "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010) ASC",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (string s in list)
                if (SS(s).Length > 0)
                    cboOrGb.Items.Add(SS(s));
        }
        catch (Exception ex) { ErrorLogger.Log($"{nameof(frmCHUL11)}.{nameof(LoadCombos)}", ex); }

        // Preselects "시장사입" when the database lists it; otherwise the blank entry (all categories)
        // is selected.
        int idx = cboOrGb.Items.IndexOf("시장사입");
        cboOrGb.SelectedIndex = idx >= 0 ? idx : 0;
    }

    // ===========================================================
    // 발주일 KeyDown — Enter → 다음 필드 또는 매입처로 이동
    // ===========================================================
    private void date_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves year to month to day; from the day box, or any sender not in the chain,
        // focus goes to the supplier name.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;

        TextBox[] chain = { txtSTYY, txtSTMM, txtSTDD };
        int idx = Array.IndexOf(chain, sender);
        if (idx >= 0 && idx < chain.Length - 1)
        {
            chain[idx + 1].Focus();
            chain[idx + 1].SelectAll();
        }
        else
        {
            txtCustNm.Focus();
        }
    }

    // ===========================================================
    // 포커스 진입 시 전체 선택
    // ===========================================================
    private void txt_Enter(object? sender, EventArgs e)
    {
        // The select is queued with BeginInvoke so it runs after the focus change completes, not
        // in the middle of it.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ===========================================================
    // 달력 버튼 클릭
    // ===========================================================
    private void btnCal_Click(object? sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(btnCal, txtSTYY, txtSTMM, txtSTDD);
    }

    // ===========================================================
    // 거래처 상호(이름) 수정 → 코드 초기화
    // ===========================================================
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Any change of the supplier name also clears the code, so the next search does not
        // filter by a supplier no longer shown.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// Enter and F1 both start the supplier lookup on the name text.
    /// </summary>
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
            return;
        }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true; // MDI 메인메뉴로의 버블 방지
            DoCustSearch();
        }
    }

    /// <summary>
    /// The code box is read-only but can still take focus, and Enter there runs the main search.
    /// </summary>
    private void txtCustCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
        }
    }

    // ===========================================================
    // 거래처(매입처) 조회창 — CustSearchHelper
    // ===========================================================
    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    /// <summary>
    /// The typed name is the search term; an empty name does no lookup and returns focus to the
    /// name box.
    /// </summary>
    private void DoCustSearch()
    {
        string cd = (txtCustNm.Text ?? "").Trim();
        if (cd.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }

        try
        {
            var res = CustSearchHelper.Search(cd, "매입처", "", this, null, null, null, false);
            if (res is null) return;

            // Order matters: setting the name raises TextChanged, which clears the code, so the
            // code must be set afterwards.
            txtCustNm.Text = res.Sangho;
            txtCustCd.Text = res.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log($"{nameof(frmCHUL11)}.{nameof(DoCustSearch)}", ex); }
    }

    private void ProSearch()
    {
        // StYmd pads each part, so year "2024", month "3" and day "7" give "20240307"; IsYmd8 then
        // rejects impossible dates such as "20240230".
        string ymd = StYmd();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("발주일을 확인하세요.", Text);
            txtSTYY.Focus();
            return;
        }

        string saup = AppGlobals.SaupCd;
        string orgb = SS(cboOrGb.Text);   // "" = 전체, 그 외 = 해당 주문구분
        string cust = SS(txtCustCd.Text); // "" = 전체

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            int row = 0;
            var query = new LedgerQuery
            {
                Saup = saup,
                Ymd = ymd,
                CustCd = cust,
                Orgb = orgb
            };
            IReadOnlyList<MarketOrderRow> items;
            // Without an API login the query goes to the local repository; otherwise the API call
            // is awaited synchronously, so the UI waits until it returns.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                var svc = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance));
                items = svc.GetMarketOrderSummary(query);
            }
            else
            {
                items = QuatafenApiClient.Instance.GetMarketOrderSummaryAsync(query).GetAwaiter().GetResult();
            }

            foreach (var it in items)
            {
                // A null quantity counts as zero, which FmtQ shows as a blank cell.
                decimal q = it.eaqty ?? 0m;
                // Values follow the column order: item code, name, unit_020 under 규격, quantity,
                // danwi_020 under 단위, supplier name.
                dgv.Rows.Add(
                    SS(it.jpcd_120),
                    SS(it.jpnm_020),
                    SS(it.unit_020),
                    FmtQ(q),
                    SS(it.danwi_020),
                    SS(it.sangho_030));
                row++;
            }

            // For example, 1234 rows on 20240307 read "1,234건" with the date shown as "24-03-07".
            lblStatus.Text = $"  조회 완료 — {row:#,##0}건  /  발주일 {FmtYmd(ymd)}";

            if (row == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log($"{nameof(frmCHUL11)}.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Runs on success and on error, so the grid layout and the cursor are always restored.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ===========================================================
    // ToolStrip 버튼 핸들러
    // ===========================================================
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => DoPrint();
    private void btnExcel_Click(object? sender, EventArgs e) => DoExcel();
    private void btnSettings_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ===========================================================
    // 인쇄 / 엑셀
    // ===========================================================
    private void DoPrint()
    {
        // An empty grid stops printing with a message.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", Text);
            return;
        }
        GridReportHelper.PrintGrid(
            this,
            dgv,
            title: "시장사입발주장",
            condition: BuildCond());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", Text);
            return;
        }
        // The title and condition are built from the inputs as they are now, which can differ from
        // the ones that filled the grid if they were edited after the search.
        GridReportHelper.ExcelExport(
            this,
            dgv,
            "시장사입발주장 " + FmtYmd(StYmd()),
            BuildCond());
    }

    /// <summary>
    /// Produces, for example, "[ 발주일 : 24-03-07   매입처 : name   주문구분 : 전체 ]"; the supplier appears
    /// only when a name is typed, and the category always appears.
    /// </summary>
    private string BuildCond()
    {
        var parts = new List<string>();
        parts.Add("발주일 : " + FmtYmd(StYmd()));

        string nm = SS(txtCustNm.Text);
        if (nm.Length > 0) parts.Add("매입처 : " + nm);

        string orgb = SS(cboOrGb.Text);
        parts.Add(orgb.Length > 0 ? "주문구분 : " + orgb : "주문구분 : 전체");

        return "[ " + string.Join("   ", parts) + " ]";
    }

    // ===========================================================
    // 창 위치/크기 저장·복원
    // ===========================================================
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it, so the first save works on a fresh
            // profile.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            // Each missing value falls back to its default; width and height are raised to at
            // least MinimumSize (900×560), while left and top are not checked. Any failure is
            // ignored and the designer size is kept.
            SetBounds(
                Convert.ToInt32(key.GetValue("FORM_LEFT", 30)),
                Convert.ToInt32(key.GetValue("FORM_TOP", 30)),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1000)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
        }
        catch { }
    }

    // ===========================================================
    // 유틸
    // ===========================================================
    private string StYmd() =>
        txtSTYY.Text.Trim().PadLeft(4, '0') +
        txtSTMM.Text.Trim().PadLeft(2, '0') +
        txtSTDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Turns null into "" and trims, so callers can test Length directly.
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Requires exactly eight digits that form a real calendar date under the invariant culture.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    private static string FmtYmd(string ymd)
    {
        // Input shorter than eight characters comes back unchanged; "20240307" becomes "24-03-07".
        if (ymd == null || ymd.Length < 8) return ymd ?? "";
        return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
    }

    /// <summary>
    /// Zero shows as blank; 1234.5 shows as "1,234.5", and 3.00 as "3".
    /// </summary>
    private static string FmtQ(decimal v) =>
        v == 0 ? "" : v.ToString("#,##0.##");
}

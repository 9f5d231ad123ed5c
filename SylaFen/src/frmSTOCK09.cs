/*
 * Runs a supplier stock-level query screen: the user sets a date range and filters, and the screen
 * fills a read-only grid with stock, ordering and surplus/shortage rows plus a total stock amount.
 * At load, the filter combos are filled from lookup tables through Dapper, and the three category
 * combos refill each other in cascade, guarded by one re-entry flag. ProSearch turns the filter
 * controls into a StockQuery and sends it to the API client when a session is logged in, or to a
 * local StockService otherwise. When box display is on, four quantity columns also get box and
 * piece columns, filled by splitting each quantity by the pack count. The window bounds are saved
 * to and restored from the current user's registry, and function keys drive search, print, Excel
 * export and printer setup.
 */
using Dapper;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace SylaFen
{
 /// <summary>
 /// Builds its whole layout in code through InitializeComponent_Impl, and its event handlers pass
 /// focus and searches between the filter controls.
 /// </summary>
 [DesignerGenerated]
 public class frmSTOCK09 : Form
 {
  // ============================================================
  // frmSTOCK09 - 매입처적정재고 조회
  //  - 조회항목: 재고기간·물류센터·매입처(명칭/코드)·위치·담당·보관형태·주문구분
  //              · 조회구분(과부족/전체) 라디오
  //              · 대중소분류·품명/코드(F1/엔터=품목검색)
  //  - 조회: 로그인 상태면 API, 아니면 로컬 DB(StockService)
  //  - 헤더 색상 #334464, 행 높이 26px
  // ============================================================

  // ===== 레지스트리 (폼 외형만; 조회 필드는 저장하지 않음) =====
  private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\" + "frmSTOCK09";
  /// <summary>
  /// Set only when the form is first shown; until then Resize does not save bounds and toggling the
  /// radio buttons does not start a search.
  /// </summary>
  private bool _formShown;

  /// <summary>
  /// Static, so every instance of the form shares these two font objects for labels, text boxes and
  /// combos.
  /// </summary>
  private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
  private static readonly Font _tbFont = new Font("굴림", 10F, FontStyle.Bold);

  // 대중소 분류 콤보 연쇄 갱신 재진입 방지
  private bool _loadingSort;

  /// <summary>
  /// Disposed in Dispose when it is not null.
  /// </summary>
  private System.ComponentModel.IContainer components;

  /// <summary>
  /// InitializeComponent_Impl runs before any event handler is attached, so MinimumSize and the
  /// controls already exist when Form_Load restores the bounds and fills the combos.
  /// </summary>
  public frmSTOCK09()
  {
   this.InitializeComponent();
   this.InitializeComponent_Impl();
   this.Load += this.Form_Load;
   this.Shown += this.Form_Shown;
   this.FormClosed += this.Form_FormClosed;
   this.Resize += this.Form_Resize;
  }

  [System.Diagnostics.DebuggerNonUserCode]
  protected override void Dispose(bool disposing)
  {
   try
   {
    // Child controls are released by base.Dispose; this branch only handles the optional
    // container.
    if (disposing && components != null)
     components.Dispose();
   }
   finally
   {
    base.Dispose(disposing);
   }
  }

  [System.Diagnostics.DebuggerStepThrough]
  private void InitializeComponent()
  {
  }

  // ============================================================
  // Load / Shown / FormClosed / Resize
  // ============================================================
  private void Form_Load(object sender, EventArgs e)
  {
   // Bounds are restored first, then the combos are filled, then the dates are set. Each step
   // works on controls that InitializeComponent_Impl has already created.
   RestoreSettings();
   LoadCombos();
   InitDateInputs();
  }

  private void Form_Shown(object sender, EventArgs e)
  {
   // From here on, Resize may save bounds and a radio change triggers a search.
   _formShown = true;
   txtStYY.Focus();
  }

  private void Form_FormClosed(object sender, FormClosedEventArgs e)
  {
   // A minimized window reports bounds that are not worth restoring, so saving is skipped in that
   // state.
   if (WindowState != FormWindowState.Minimized)
    SaveSettings();
   (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCK09");
  }

  private void Form_Resize(object sender, EventArgs e)
  {
   // Resize events fired during construction and bounds restoration arrive before _formShown is
   // set, so they cannot overwrite the saved bounds with layout-time values.
   if (!_formShown || WindowState == FormWindowState.Minimized)
    return;
   SaveSettings();
  }

  // ============================================================
  // 폼 단축키
  // ============================================================
  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
  {
   // KeyPreview is on and this runs before the focused control's KeyDown, so these keys act from
   // any input box. Returning true keeps them from reaching the control.
   switch (keyData)
   {
    case Keys.F6:
     ProSearch();
     return true;
    case Keys.F9:
     // The print and Excel keys pass the same title and the same condition text from BuildCond as
     // the toolbar buttons do.
     GridReportHelper.PrintGrid(this, dgv, "매입처적정재고", BuildCond());
     return true;
    case Keys.F10:
     GridReportHelper.ExcelExport(this, dgv, "매입처적정재고", BuildCond());
     return true;
    case Keys.F12:
     AppGlobals.ShowPrinterSetupDialog(this);
     return true;
    // Escape closes the form even while a combo or text box has focus.
    case Keys.Escape:
     Close();
     return true;
   }
   // Every other key keeps its normal handling, including the Enter and F1 handlers on the input
   // boxes.
   return base.ProcessCmdKey(ref msg, keyData);
  }

  // ============================================================
  // 기본값 + 달력
  // ============================================================
  private void InitDateInputs()
  {
   // The default range runs from the 1st to the 31st of the current month. The day text is not
   // adjusted to the month's real length here.
   var now = DateTime.Now;
   txtStYY.Text = now.ToString("yyyy");
   txtStMM.Text = now.ToString("MM");
   txtStDD.Text = "01";
   txtEdYY.Text = now.ToString("yyyy");
   txtEdMM.Text = now.ToString("MM");
   txtEdDD.Text = "31";
  }

  private void btnCalSt_Click(object sender, EventArgs e)
  {
   SaleReportHelper.ShowDatePicker(btnCalSt, txtStYY, txtStMM, txtStDD);
  }

  private void btnCalEd_Click(object sender, EventArgs e)
  {
   SaleReportHelper.ShowDatePicker(btnCalEd, txtEdYY, txtEdMM, txtEdDD);
  }

  // ============================================================
  // 콤보 일괄 로드
  // *** 물류센터 콤보 맨앞에 "전체" 를 넣는다. ***
  // ============================================================
  private void LoadCombos()
  {
   // Held true while the combos are refilled, so the category SelectedIndexChanged handlers do not
   // fire database loads on half-built lists.
   _loadingSort = true;
   // The center combo starts with "전체" and every other combo starts with a blank item. CodeOf maps
   // both to an empty code, which means no filter.
   cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
   cboLot.Items.Clear(); cboLot.Items.Add("");
   cboSaNm.Items.Clear(); cboSaNm.Items.Add("");
   cboType.Items.Clear(); cboType.Items.Add("");
   cboOrGb.Items.Clear(); cboOrGb.Items.Add("");
   cboSort1.Items.Clear(); cboSort1.Items.Add("");
   cboSort2.Items.Clear(); cboSort2.Items.Add("");
   cboSort3.Items.Clear(); cboSort3.Items.Add("");
   try
   {
    // One connection serves all six lookups. If any query throws, the error is logged and the
    // combos keep only the items loaded so far, so setting index 0 below still works.
    using (var conn = DbHelper.GetMainConnection())
    {
     // 물류센터 (gubun_010='M')
     foreach (var r in conn.Query<(string code_010, string name_010)>(
       "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
       new { S = SylaFen.AppGlobals.SaupCd }))
      cboCenterCd.Items.Add(($"{r.code_010} {r.name_010}").Trim());

     // 위치 (gubun_010='L')
     foreach (var r in conn.Query<(string code_010, string name_010)>(
       "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
      cboLot.Items.Add(($"{r.code_010} {r.name_010}").Trim());

     // 담당 — 사원코드 0~6 시작, 퇴사 제외
     foreach (var r in conn.Query<(string sacd_050, string sanm_050)>(
       "SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050=@S  AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') AND gubun_050 <> '퇴사' ORDER BY sanm_050",
       new { S = SylaFen.AppGlobals.SaupCd }))
      cboSaNm.Items.Add(($"{r.sacd_050} {r.sanm_050}").Trim());

     // 보관형태 (gubun_010='T')
     foreach (var r in conn.Query<(string code_010, string name_010)>(
       "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='T' ORDER BY name_010"))
      cboType.Items.Add(($"{r.code_010} {r.name_010}").Trim());

     // 주문구분 (gubun_010='O')
     foreach (var n in conn.Query<string>(
       "SELECT name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)"))
      cboOrGb.Items.Add(((n ?? "").Trim()));

     // 대분류
     foreach (var r in conn.Query<(string code_021, string name_021)>(
       "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC"))
      cboSort1.Items.Add(($"{r.code_021} {r.name_021}").Trim());
    }
   }
   catch (Exception ex)
   { ErrorLogger.Log("frmSTOCK09.LoadCombos", ex); }
   finally { _loadingSort = false; }

   // The _loadingSort flag is already false here, so setting cboSort1 to index 0 runs its handler.
   // With a blank major category, that handler just resets the middle and minor combos to their
   // blank item.
   if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;

   // The remaining combos always hold at least their leading blank item, so index 0 is always
   // valid.
   cboLot.SelectedIndex = 0;
   cboSaNm.SelectedIndex = 0;
   cboType.SelectedIndex = 0;
   cboOrGb.SelectedIndex = 0;
   cboSort1.SelectedIndex = 0;
   cboSort2.SelectedIndex = 0;
   cboSort3.SelectedIndex = 0;
  }

  /// <summary>콤보 'CODE 이름' 또는 전체(맨앞 '전체')에서 CODE 를 뽑아낸다.</summary>
  private static string CodeOf(ComboBox cbo)
  {
   // Reads the displayed text, not a stored value, because every item is a single "CODE name"
   // string built by Trim after joining code and name.
   var t = (cbo.Text ?? "").Trim();
   // The "전체" entry of the center combo and a blank entry both mean no filter, so both return an
   // empty code.
   if (t == "전체") return "";
   if (t.Length == 0) return "";
   // Example: "1001 본사" gives "1001", and an item with no space, such as one whose name was empty,
   // comes back whole.
   int sp = t.IndexOf(' ');
   return sp > 0 ? t.Substring(0, sp) : t;
  }

  // 대분류 → 중분류 로더
  private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
  {
   // Skips the load when the change came from LoadCombos or from this cascade itself.
   if (_loadingSort) return;
   // Stays set for the whole body, so setting cboSort2 and cboSort3 to index 0 below does not fire
   // cboSort2's handler and run a second query.
   _loadingSort = true;
   try
   {
    // The middle and minor lists are always reset, so a previous major category's subcategories
    // never remain selectable.
    cboSort2.Items.Clear(); cboSort2.Items.Add("");
    cboSort3.Items.Clear(); cboSort3.Items.Add("");
    string s1 = CodeOf(cboSort1);
    // A blank major category leaves both lower combos with only their blank item.
    if (s1.Length > 0)
    {
     using (var conn = DbHelper.GetMainConnection())
     {
      foreach (var r in conn.Query<(string code_022, string name_022)>(
        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
        new { SP = SylaFen.AppGlobals.SaupCd, S = s1 }))
       cboSort2.Items.Add(($"{r.code_022} {r.name_022}").Trim());
     }
    }
    // Both lower combos are put back on their blank item, which clears any subcategory filter.
    cboSort2.SelectedIndex = 0;
    cboSort3.SelectedIndex = 0;
   }
   catch (Exception ex)
   { ErrorLogger.Log("frmSTOCK09.cboSort1", ex); }
   finally { _loadingSort = false; }
  }

  // 중분류 → 소분류 로더
  private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
  {
   if (_loadingSort) return;
   _loadingSort = true;
   try
   {
    // Only the minor list depends on the middle category, so only cboSort3 is rebuilt here.
    cboSort3.Items.Clear(); cboSort3.Items.Add("");
    string s1 = CodeOf(cboSort1);
    string s2 = CodeOf(cboSort2);
    // Minor categories are looked up by both parent codes, so nothing loads unless both are
    // chosen.
    if (s1.Length > 0 && s2.Length > 0)
    {
     using (var conn = DbHelper.GetMainConnection())
     {
      foreach (var r in conn.Query<(string code_023, string name_023)>(
        "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
        new { S = SylaFen.AppGlobals.SaupCd, S1 = s1, S2 = s2 }))
       cboSort3.Items.Add(($"{r.code_023} {r.name_023}").Trim());
     }
    }
    // Index 0 is the blank item, so the minor filter starts empty after every middle-category
    // change.
    cboSort3.SelectedIndex = 0;
   }
   catch (Exception ex)
   { ErrorLogger.Log("frmSTOCK09.cboSort2", ex); }
   finally { _loadingSort = false; }
  }

  // ============================================================
  // 조회조건 키 다운
  // ============================================================
  private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
  {
   // Enter and F1 both open the supplier picker. F1 is also marked handled so no other handler
   // acts on it.
   if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
   else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
  }

  private void txtCustNm_TextChanged(object sender, EventArgs e)
  {
   // Any edit to the name drops the picked code, so a code can only come from a completed pick.
   txtCustCd.Text = "";
  }

  private void btnPickCust_Click(object sender, EventArgs e)
  {
   DoCustSearch();
  }

  private void DoCustSearch()
  {
   // An empty name makes Enter or F1 act as a search key rather than opening the picker.
   string nm = (txtCustNm.Text ?? "").Trim();
   if (nm.Length == 0)
   {
    // 명칭이 비면 곧바로 조회 실행(ProSearch)
    ProSearch();
    return;
   }
   try
   {
    // A null result means nothing was picked, and the typed name and empty code are kept.
    var sel = CustSearchHelper.Search(nm, "매입처", "", this);
    if (sel == null) return;
    // The name is set before the code because the name's TextChanged handler clears the code. In
    // the other order the picked code would be wiped at once.
    txtCustNm.Text = sel.Sangho;
    txtCustCd.Text = sel.CustCd;
    txtStJpNm.Focus();
   }
   catch (Exception ex)
   { ErrorLogger.Log("frmSTOCK09.DoCustSearch", ex); }
  }

  private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
  {
   switch (e.KeyCode)
   {
    case Keys.Enter:
     e.SuppressKeyPress = true;
     DoJpSearchSt();
     break;
    case Keys.F1:
     e.SuppressKeyPress = true;
     e.Handled = true;
     DoJpSearchSt();
     break;
   }
  }

  private void txtStJpNm_TextChanged(object sender, EventArgs e)
  {
   txtStJpCd.Text = "";
  }

  /// <summary>
  /// Works like DoCustSearch, except that a successful pick runs the search straight away.
  /// </summary>
  private void DoJpSearchSt()
  {
   string nm = (txtStJpNm.Text ?? "").Trim();
   if (nm.Length == 0)
   {
    // 상품명이 비면 곧바로 조회 실행(ProSearch)
    ProSearch();
    return;
   }
   try
   {
    // The picker is given the typed name as its search text and returns null when nothing is
    // chosen.
    var sel = JepumSearchHelper.SearchAll(nm, this);
    // Nothing was picked, so the code is cleared and the name is selected for retyping. No search
    // runs in this case.
    if (sel == null)
    {
     // 선택 없음 → 입력칸 복귀·전체선택. 코드는 비운다.
     txtStJpCd.Text = "";
     txtStJpNm.Focus();
     txtStJpNm.SelectAll();
     return;
    }
    // Same ordering as the supplier pick: txtStJpNm_TextChanged clears the code, so the code is
    // written last.
    txtStJpNm.Text = sel.JpNm;
    txtStJpCd.Text = sel.JpCd;
    // 품목 선택 직후 바로 조회
    ProSearch();
   }
   catch (Exception ex)
   { ErrorLogger.Log("frmSTOCK09.DoJpSearchSt", ex); }
  }

  // ============================================================
  // 날짜 입력칸 엔터 → 다음칸 이동
  // ============================================================
  private void stYmd_KeyDown(object sender, KeyEventArgs e)
  {
   // Enter moves through start year, month and day, then on to the end year. Each target's text is
   // selected so typing replaces it.
   if (e.KeyCode != Keys.Enter) return;
   e.SuppressKeyPress = true;
   if (sender == txtStYY) { txtStMM.Focus(); txtStMM.SelectAll(); }
   if (sender == txtStMM) { txtStDD.Focus(); txtStDD.SelectAll(); }
   if (sender == txtStDD) { txtEdYY.Focus(); txtEdYY.SelectAll(); }
  }

  private void edYmd_KeyDown(object sender, KeyEventArgs e)
  {
   if (e.KeyCode != Keys.Enter) return;
   e.SuppressKeyPress = true;
   if (sender == txtEdYY) { txtEdMM.Focus(); txtEdMM.SelectAll(); }
   if (sender == txtEdMM) { txtEdDD.Focus(); txtEdDD.SelectAll(); }
   // The last date box hands focus to the center combo, which in turn moves focus to the supplier
   // name.
   if (sender == txtEdDD) { cboCenterCd.Focus(); }
  }

  // 입력칸 포커스 진입 시 내용 전체선택
  private void txt_Enter(object sender, EventArgs e)
  {
   // SelectAll is posted with BeginInvoke instead of run inline, so it executes after the focus
   // change has finished processing.
   if (sender is TextBox tb)
    BeginInvoke(new Action(() => tb.SelectAll()));
  }

  // 물류센터 엔터 → 매입처로 이동, 나머지 콤보 엔터 → 바로 조회, 조회구분 변경 → 바로 조회
  private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
  {
   // Only the center combo moves focus on Enter. The other combos start a search instead, through
   // cbo_KeyDown.
   if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCustNm.Focus(); }
  }

  private void cbo_KeyDown(object sender, KeyEventArgs e)
  {
   if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
  }

  /// <summary>
  /// Both radio buttons raise CheckedChanged when the choice flips. Only the newly checked one
  /// passes this test, so each switch runs one search.
  /// </summary>
  private void opt_CheckedChanged(object sender, EventArgs e)
  {
   // The initial Checked = true set during construction happens before _formShown, so no search
   // runs while the form is being built.
   if (_formShown && sender is RadioButton rb && rb.Checked)
    ProSearch();
  }

  // ============================================================
  // 조회 — 조회구분 과부족/전체. 로그인 상태면 API, 아니면 로컬 DB 에서 읽는다.
  // ============================================================
  private void ProSearch()
  {
   // Year, month and day are concatenated and left-padded to eight characters with zeros. A
   // single-digit month or day is first padded to two digits, so the digits do not shift.
   string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
   // Example: year "2024", month "3", day "1" become "20240301". The end date is built the same
   // way.
   string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
   // Clears any leftover code when the matching name box is empty, so a search never filters on a
   // code the user can no longer see.
   if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";
   if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";
   // "전체" or a blank combo entry becomes an empty code, meaning the filter is not applied.
   string center = CodeOf(cboCenterCd);
   string lot = CodeOf(cboLot);
   string sacd = CodeOf(cboSaNm);
   string typeCd = CodeOf(cboType);
   // The order type goes out as its displayed name, because that combo holds names only, not "CODE
   // name" items.
   string orgb = (cboOrGb.Text ?? "").Trim();
   string sort1 = CodeOf(cboSort1);
   string sort2 = CodeOf(cboSort2);
   string sort3 = CodeOf(cboSort3);
   string custCd = txtCustCd.Text.Trim();
   string jpCd = txtStJpCd.Text.Trim();
   // The radio choice picks the query mode: optShortage maps to StockSearchMode.Shortage and
   // optAll to StockSearchMode.All.
   bool shortage = optShortage.Checked;
   try
   {
    // Rows are cleared before the query, so on an error the grid stays empty and is not left with
    // stale results.
    Cursor = Cursors.WaitCursor;
    dgv.SuspendLayout();
    dgv.Rows.Clear();
    int count = 0;
    decimal hapAmt = 0;
    // StartJpCd and EndJpCd get the same value, so a picked item limits the range to that one
    // code. An empty code leaves both ends empty.
    var query = new StockQuery
    {
     Saup = AppGlobals.SaupCd,
     PeriodStartYmd = stYmd,
     AsOfYmd = edYmd,
     Center = center,
     StartJpCd = jpCd,
     EndJpCd = jpCd,
     StartJpNm = "",
     EndJpNm = "희희희희",
     CustCd = custCd,
     Sacd = sacd,
     Sort1 = sort1,
     Sort2 = sort2,
     Sort3 = sort3,
     Lot = lot,
     TypeCd = typeCd,
     Orgb = orgb,
     Mode = shortage ? StockSearchMode.Shortage : StockSearchMode.All
    };
    IReadOnlyList<ProcurementStockRow> rows;
    // The same StockQuery goes to either source. Without a logged-in API session it reads through
    // the local repository, and otherwise it waits on the API call on this thread.
    if (!QuatafenApiClient.Instance.IsLoggedIn)
     rows = new StockService(new StockRepository((IDbConnectionProvider)WinFormsDbConnectionProvider.Instance)).GetProcurement(query).Rows;
    else
     rows = QuatafenApiClient.Instance.GetProcurementStockAsync(query).GetAwaiter().GetResult().Rows;

    // Each result row becomes one grid row. Columns 9 to 12 start empty and are filled by PutQty
    // once the row exists.
    foreach (var v in rows)
    {
     // A missing or non-positive pack count becomes 1. That value is shown in the 입수 column and
     // used as the divisor when quantities are split.
     decimal cnt = v.cnt ?? 0;
     if (cnt <= 0) cnt = 1;
     decimal amt = v.amt ?? 0;
     // Empty phone parts drop their slash. For example, "02-123" and "" give "02-123", and two
     // empty parts give an empty string.
     string tel = ((v.telno1 ?? "").Trim() + "/" + (v.telno2 ?? "").Trim()).Trim('/');
     int idx = dgv.Rows.Add(new object[]
     {
      (v.lotnm ?? "").Trim(),
      (v.custcd ?? "").Trim(),
      (v.sangho ?? "").Trim(),
      tel,
      (v.jpcd ?? "").Trim(),
      (v.jpnm ?? "").Trim(),
      (v.unit ?? "").Trim(),
      (v.danwi ?? "").Trim(),
      FmtN(cnt),
      "", "", "", "",
      (v.eaga ?? 0).ToString("#,##0.##"),
      amt.ToString("#,##0.##")
     });
     // PutQty needs the row object because the box and piece cells sit in columns added after the
     // fixed fifteen.
     var row = dgv.Rows[idx];
     PutQty(row, 9, v.sale ?? 0, cnt);
     PutQty(row, 10, v.eahun ?? 0, cnt);
     PutQty(row, 11, v.orqty ?? 0, cnt);
     PutQty(row, 12, v.bu ?? 0, cnt);
     hapAmt += amt;
     count++;
    }
    // The total adds up the amount of every row shown, using the same number format as the grid.
    txtHapAmt.Text = hapAmt.ToString("#,##0.##");
    lblStatus.Text = $"  조회 완료 — {count:#,##0}건   /   {stYmd} ~ {edYmd}   /   {(shortage ? "과부족" : "전체")}";
    // An empty result still updates the status bar and total, then tells the user no rows matched.
    if (count == 0)
     MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
   }
   catch (Exception ex)
   {
    // Any failure from either data source is logged and shown, and finally still restores layout
    // and the cursor.
    ErrorLogger.Log("frmSTOCK09.ProSearch", ex);
    MessageBox.Show("조회 오류: " + ex.Message, Text);
   }
   finally
   {
    dgv.ResumeLayout();
    Cursor = Cursors.Default;
   }
  }

  /// <summary>
  /// Box display mode, read once when the columns are set up. PutQty uses this stored value, not
  /// the current setting.
  /// </summary>
  private bool _beBox;
  /// <summary>
  /// Maps each quantity column index to the indexes of its added box and piece columns.
  /// </summary>
  private readonly Dictionary<int, (int box, int ea)> _beCols = new Dictionary<int, (int box, int ea)>();
  /// <summary>
  /// The quantity columns in the order they were registered. Later passes and the header band
  /// follow this order.
  /// </summary>
  private readonly List<int> _beOrder = new List<int>();

  /// <summary>
  /// Read on each access. SetupBoxEaColumns copies it into _beBox.
  /// </summary>
  private static bool StockBoxDisp { get { return AppSetting.StockBoxDisp(); } }

  // 수량 열 다음에 '박스'·'낱개' 열 쌍을 추가 — DisplayIndex 로 수량 열 바로 뒤에 붙임
  private void SetupBoxEaColumns(params int[] qtyCols)
  {
   // The mode is read here, so changing the setting later does not affect an open form.
   _beBox = StockBoxDisp;
   // All new columns are added first and reordered afterwards. For 9, 10, 11, 12 this gives pairs
   // 15/16, 17/18, 19/20 and 21/22.
   foreach (int qi in qtyCols)
   {
    var qc = dgv.Columns[qi];
    string t = (qc.HeaderText ?? "").Trim();
    // Each new column is two thirds of its source width, with a floor of 56. For example, 88 gives
    // 58 and 82 gives 56.
    int w = Math.Max(56, qc.Width * 2 / 3);
    var bc = NewCol(t + " 박스", w, ContentAlignment.MiddleRight);
    var ec = NewCol(t + " 낱개", w, ContentAlignment.MiddleRight);
    // Copying the sort mode keeps the new columns as unsortable as the quantity columns, whose
    // mode is set before this runs.
    bc.SortMode = qc.SortMode; ec.SortMode = qc.SortMode;
    int iB = dgv.Columns.Add(bc);
    int iE = dgv.Columns.Add(ec);
    // Both maps are filled before the reorder loop reads them.
    _beCols[qi] = (iB, iE);
    _beOrder.Add(qi);
   }
   foreach (int qi in _beOrder)
   {
    var pr = _beCols[qi];
    // Puts the box column directly after its quantity column in display order, and the piece
    // column directly after the box column, while the underlying column indexes stay unchanged.
    dgv.Columns[pr.box].DisplayIndex = dgv.Columns[qi].DisplayIndex + 1;
    dgv.Columns[pr.ea].DisplayIndex = dgv.Columns[pr.box].DisplayIndex + 1;
    // Only one form of each quantity stays visible: the combined column in box mode, or the
    // box/piece pair otherwise.
    if (_beBox) GridColumnChooser.SetSystemHidden(dgv.Columns[qi], true);
    else { GridColumnChooser.SetSystemHidden(dgv.Columns[pr.box], true); GridColumnChooser.SetSystemHidden(dgv.Columns[pr.ea], true); }
   }
  }

  // 상단 그룹 제목 밴드 — 수량 열 제목 아래 '박스|낱개' 쌍
  private void ApplyBoxEaHeader()
  {
   try
   {
    // Without box mode or registered pairs there is nothing to group, so no band is attached.
    if (!_beBox || _beOrder.Count == 0) return;
    var spans = new List<(string title, int[] cols)>();
    var row2 = new Dictionary<int, string>();
    foreach (int qi in _beOrder)
    {
     var pr = _beCols[qi];
     // Each group's title is its quantity column's header, spanning the two columns added for it.
     spans.Add(((dgv.Columns[qi].HeaderText ?? "").Trim(), new[] { pr.box, pr.ea }));
     row2[pr.box] = "박스"; row2[pr.ea] = "낱개";
    }
    // Also called once more after the form is shown, through the Shown handler set up in
    // InitializeComponent_Impl.
    GridGroupHeader.Attach(dgv, spans, row2);
   }
   catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex); }
  }

  // 수량 셀 채움 — 박스 표시 모드면 박스/낱개 열도 채운다
  private void PutQty(DataGridViewRow row, int qi, decimal tot, decimal cnt)
  {
   // A zero quantity shows as an empty cell, not "0".
   row.Cells[qi].Value = tot == 0 ? (object)"" : FmtN(tot);
   // Columns with no box/piece pair only get the combined value.
   if (!_beCols.TryGetValue(qi, out var pr)) return;
   // Outside box mode, or for a zero total, both split cells are cleared so no values from an
   // earlier row stay behind.
   if (!_beBox || tot == 0) { row.Cells[pr.box].Value = ""; row.Cells[pr.ea].Value = ""; return; }
   // Example: total 30 with a pack count of 12 gives box 2 and piece 6.
   SplitQty(tot, cnt, out decimal bx, out decimal ea);
   row.Cells[pr.box].Value = bx == 0 ? (object)"" : FmtN(bx);
   row.Cells[pr.ea].Value = ea == 0 ? (object)"" : FmtN(ea);
  }

  // (box, ea) = (몫, 나머지) ; 입수≤1 이면 낱개만, 음수는 부호 유지
  private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
  {
   // The split works on the absolute value, so both parts come out non-negative before the sign is
   // applied.
   decimal t = Math.Abs(tot);
   // A pack count of 1 or less puts the whole quantity in pieces. ProSearch always passes at least
   // 1.
   if (cnt <= 1)
   {
    box = 0;
    ea = t;
   }
   else
   {
    // Truncate gives whole boxes, and the remainder keeps any fraction. For example, 25.5 by 12
    // gives box 2 and piece 1.5.
    box = Math.Truncate(t / cnt);
    ea = t - box * cnt;
   }
   // Example: -25 by 12 gives box -2 and piece -1, so both parts carry the total's sign.
   if (tot < 0) { box = -box; ea = -ea; }
  }

  // 숫자 셀 포맷 — 소수 불필요 시 "#,##0"
  private static string FmtN(decimal v) { return v.ToString("#,##0.##"); }

  // 인쇄/엑셀 조건 문구 (GridReportHelper.PrintGrid/ExcelExport 의 cond 인자)
  private string BuildCond()
  {
   // The dates are printed as typed, without the zero-padding ProSearch applies.
   string s = $"기간 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
   // The center part is always added, because the combo's first item "전체" is non-empty text.
   string cen = (cboCenterCd.Text ?? "").Trim();
   if (cen.Length > 0) s += "    물류센터 : " + cen;
   string cu = (txtCustNm.Text ?? "").Trim();
   if (cu.Length > 0) s += "    매입처 : " + cu;
   string lot = (cboLot.Text ?? "").Trim();
   if (lot.Length > 0) s += "    위치 : " + lot;
   string sa = (cboSaNm.Text ?? "").Trim();
   if (sa.Length > 0) s += "    담당 : " + sa;
   string jp = (txtStJpNm.Text ?? "").Trim();
   if (jp.Length > 0) s += "    상품 : " + jp;
   // The search mode is always appended, so the printout records which radio choice produced the
   // rows.
   s += "    " + (optShortage.Checked ? "과부족" : "전체");
   return s;
  }

  private void btnSearch_Click(object sender, EventArgs e)
  { ProSearch(); }

  private void btnPrint_Click(object sender, EventArgs e)
  { GridReportHelper.PrintGrid(this, dgv, "매입처적정재고", BuildCond()); }

  private void btnExcel_Click(object sender, EventArgs e)
  { GridReportHelper.ExcelExport(this, dgv, "매입처적정재고", BuildCond()); }

  private void btnPrintSetup_Click(object sender, EventArgs e)
  { AppGlobals.ShowPrinterSetupDialog(this); }

  private void btnClose_Click(object sender, EventArgs e)
  { Close(); }

  // ============================================================
  // 폼 외형 설정 저장/복원 (HKCU\...\frmSTOCK09)
  // ============================================================
  private void SaveSettings()
  {
   try
   {
    // CreateSubKey opens the key, or creates it if missing, under the current user's registry.
    using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
    {
     if (key == null) return;
     // Values are stored as DWORDs, and RestoreSettings converts them back to integers.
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
    // OpenSubKey returns null when nothing has been saved yet. The form then keeps the size set in
    // InitializeComponent_Impl.
    using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
    {
     if (key == null) return;
     // Missing values fall back to 50, 50, 1480 and 820. Width and height are raised to
     // MinimumSize, 1300 by 700, so a small saved size cannot shrink the window below the layout.
     SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
      Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
      Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1480)), MinimumSize.Width),
      Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
    }
   }
   catch { }
  }

  // ============================================================
  // 툴바 — 어두운 배경 + 큰 글씨 + 아이콘
  // ============================================================
  private class DarkRenderer : ToolStripProfessionalRenderer
  {
   /// <summary>
   /// Applies the DarkColors table to the toolbar.
   /// </summary>
   public DarkRenderer() : base(new DarkColors()) { }
  }
  private class DarkColors : ProfessionalColorTable
  {
   /// <summary>
   /// All three gradient stops and the border use one color, so the toolbar paints as a flat band
   /// matching the grid header and status bar.
   /// </summary>
   public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
   public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
   public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
   public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
  }
  private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
  {
   // AutoSize is turned off so each button keeps a fixed 110×32 size whatever its text.
   b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
   b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
   b.BackColor = bg; b.ForeColor = Color.White;
   b.Font = new Font("굴림", 10F, FontStyle.Bold);
   b.Padding = new Padding(4, 0, 8, 0);
  }
  /// <summary>
  /// Draws a single white letter on a transparent 20×20 bitmap, which matches the toolbar's
  /// ImageScalingSize so the icon is not rescaled.
  /// </summary>
  private static Image Ic(string letter)
  {
   var bmp = new Bitmap(20, 20);
   using (var g = Graphics.FromImage(bmp))
   {
    g.SmoothingMode = SmoothingMode.AntiAlias;
    g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
    using (var f = new Font("굴림", 10F, FontStyle.Bold))
    using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
     g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
   }
   return bmp;
  }

  // ============================================================
  // 폼 구성
  // ============================================================
  private ToolStrip tsMain;
  /// <summary>
  /// Controls are created and laid out in InitializeComponent_Impl, not by the designer method.
  /// </summary>
  private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
  private Panel pnlSearch;
  private TextBox txtStYY, txtStMM, txtStDD;
  private Button btnCalSt;
  private TextBox txtEdYY, txtEdMM, txtEdDD;
  private Button btnCalEd;
  private ComboBox cboCenterCd, cboLot, cboSaNm, cboType, cboOrGb;
  private TextBox txtCustNm, txtCustCd;
  private Button btnPickCust;
  private TextBox txtStJpNm, txtStJpCd;
  private RadioButton optShortage, optAll;
  private ComboBox cboSort1, cboSort2, cboSort3;
  private TextBox txtHapAmt;
  private DataGridView dgv;
  private StatusStrip stBar;
  private ToolStripStatusLabel lblStatus;

  // ── 조회조건 보조 ──
  private void AddLbl(Control parent, string text, int x, int y)
  {
   var lbl = new Label
   {
    Text = text, Font = _lblFont, AutoSize = false,
    ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
    BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
   };
   lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
   parent.Controls.Add(lbl);
  }

  // 조회항목 라벨 (회색 배경 셀)
  private void AddHdr(Control parent, string text, int x, int y, int w)
  {
   // Draws a fixed-size gray caption cell. The control under it shares the same x and width and
   // sits just below it.
   var lbl = new Label
   {
    Text = text, Font = _lblFont, AutoSize = false,
    ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
    BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
   };
   lbl.SetBounds(x, y, w, 22);
   parent.Controls.Add(lbl);
  }

  /// <summary>
  /// Text boxes are 24 pixels high, so one caption of 22 plus one box fills a 48-pixel row band.
  /// </summary>
  private static void StyleTb(TextBox tb, int x, int w, int y)
  {
   tb.SetBounds(x, y, w, 24);
   tb.Font = _tbFont;
   tb.BorderStyle = BorderStyle.FixedSingle;
   tb.BackColor = Color.White;
  }

  // 숫자 입력칸 (오른쪽 정렬)
  private static void StyleNum(TextBox tb, int x, int w, int y)
  {
   StyleTb(tb, x, w, y);
   tb.TextAlign = HorizontalAlignment.Right;
  }

  private static void StyleCbo(ComboBox cbo, int x, int w, int y)
  {
   cbo.SetBounds(x, y, w, 24);
   cbo.Font = _tbFont;
   // DropDownList blocks typed text, so CodeOf only ever reads one of the loaded items.
   cbo.DropDownStyle = ComboBoxStyle.DropDownList;
  }

  private static void StyleFlatBtn(Button b)
  {
   b.FlatStyle = FlatStyle.Flat;
   b.BackColor = Color.FromArgb(60, 80, 120);
   b.ForeColor = Color.White;
   b.TabStop = false;
  }

  /// <summary>
  /// Sets up the fixed 30×24 picker button next to a text box.
  /// </summary>
  private static void StylePick(Button b, int x, int y)
  {
   b.SetBounds(x, y, 30, 24);
   StyleFlatBtn(b);
  }

  // ── 그리드 ──
  private void ConfigGrid(DataGridView g, int rowH)
  {
   // Applies the grid's shared appearance. The row height is passed in as a parameter.
   g.BackgroundColor = Color.White;
   g.BorderStyle = BorderStyle.None;
   g.RowHeadersVisible = false;
   g.AllowUserToAddRows = false;
   g.AllowUserToDeleteRows = false;
   g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
   g.MultiSelect = false;
   // The grid is display-only and its rows are rebuilt by each search.
   g.ReadOnly = true;
   g.Font = new Font("굴림", 10F, FontStyle.Bold);
   g.GridColor = Color.FromArgb(210, 215, 230);
   g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
   g.EnableHeadersVisualStyles = false;
   g.ColumnHeadersHeight = 28;
   g.RowTemplate.Height = rowH;
   var hs = g.ColumnHeadersDefaultCellStyle;
   hs.BackColor = Color.FromArgb(51, 68, 100);
   hs.ForeColor = Color.White;
   // The header font comes from AppFontManager, while the body font is set directly above.
   hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
   hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
   g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
  }

  /// <summary>
  /// Only MiddleRight and MiddleCenter are mapped, and every other alignment falls back to
  /// MiddleLeft.
  /// </summary>
  private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
  {
   DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
   switch (align)
   {
    case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
    case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
   }
   return new DataGridViewTextBoxColumn
   {
    HeaderText = text,
    Width = width,
    DefaultCellStyle = new DataGridViewCellStyle
    {
     Alignment = a,
     ForeColor = Color.Black
    }
   };
  }

  private void InitializeComponent_Impl()
  {
   // ── 툴바 ──
   tsMain = new ToolStrip();
   // Every control is created before any handler is wired or any layout is set.
   btnSearch = new ToolStripButton();
   btnPrint = new ToolStripButton();
   btnExcel = new ToolStripButton();
   btnPrintSetup = new ToolStripButton();
   btnClose = new ToolStripButton();

   // ── 조회조건 ──
   pnlSearch = new Panel();
   txtStYY = new TextBox();
   txtStMM = new TextBox();
   txtStDD = new TextBox();
   btnCalSt = new Button();
   txtEdYY = new TextBox();
   txtEdMM = new TextBox();
   txtEdDD = new TextBox();
   btnCalEd = new Button();
   cboCenterCd = new ComboBox();
   txtCustNm = new TextBox();
   txtCustCd = new TextBox();
   btnPickCust = new Button();
   cboLot = new ComboBox();
   cboSaNm = new ComboBox();
   cboType = new ComboBox();
   cboOrGb = new ComboBox();
   optShortage = new RadioButton();
   optAll = new RadioButton();
   cboSort1 = new ComboBox();
   cboSort2 = new ComboBox();
   cboSort3 = new ComboBox();
   txtStJpNm = new TextBox();
   txtStJpCd = new TextBox();
   txtHapAmt = new TextBox();

   // ── 그리드 / 상태바 ──
   dgv = new DataGridView();
   stBar = new StatusStrip();
   lblStatus = new ToolStripStatusLabel();

   // ── 이벤트 연결 ──
   btnSearch.Click += btnSearch_Click;
   btnPrint.Click += btnPrint_Click;
   btnExcel.Click += btnExcel_Click;
   btnPrintSetup.Click += btnPrintSetup_Click;
   btnClose.Click += btnClose_Click;
   txtStYY.KeyDown += stYmd_KeyDown; txtStYY.Enter += txt_Enter;
   txtStMM.KeyDown += stYmd_KeyDown; txtStMM.Enter += txt_Enter;
   txtStDD.KeyDown += stYmd_KeyDown; txtStDD.Enter += txt_Enter;
   btnCalSt.Click += btnCalSt_Click;
   txtEdYY.KeyDown += edYmd_KeyDown; txtEdYY.Enter += txt_Enter;
   txtEdMM.KeyDown += edYmd_KeyDown; txtEdMM.Enter += txt_Enter;
   txtEdDD.KeyDown += edYmd_KeyDown; txtEdDD.Enter += txt_Enter;
   btnCalEd.Click += btnCalEd_Click;
   cboCenterCd.KeyDown += cboCenterCd_KeyDown;
   txtCustNm.KeyDown += txtCustNm_KeyDown;
   txtCustNm.TextChanged += txtCustNm_TextChanged;
   txtCustNm.Enter += txt_Enter;
   btnPickCust.Click += btnPickCust_Click;
   cboLot.KeyDown += cbo_KeyDown;
   cboSaNm.KeyDown += cbo_KeyDown;
   cboType.KeyDown += cbo_KeyDown;
   cboOrGb.KeyDown += cbo_KeyDown;
   optShortage.CheckedChanged += opt_CheckedChanged;
   optAll.CheckedChanged += opt_CheckedChanged;
   cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
   cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
   txtStJpNm.KeyDown += txtStJpNm_KeyDown;
   txtStJpNm.TextChanged += txtStJpNm_TextChanged;
   txtStJpNm.Enter += txt_Enter;

   // Layout is suspended while the controls are built, and resumed at the end of this method.
   SuspendLayout();

   // ── Form ──
   Text = "매입처적정재고";
   Tag = "FRMSTOCK09";
   BackColor = Color.FromArgb(240, 242, 248);
   // Scaling is off, so the fixed pixel positions used below are applied as written.
   AutoScaleMode = AutoScaleMode.None;
   // RestoreSettings reads this minimum to limit the restored width and height.
   MinimumSize = new Size(1300, 700);
   // Needed so ProcessCmdKey sees the function keys and Escape whichever control has focus.
   KeyPreview = true;
   Size = new Size(1520, 840);

   // ── 툴바 (다크블루) ──
   tsMain.BackColor = Color.FromArgb(51, 68, 100);
   // Only the item tooltips are turned off here. The grip is hidden on the line above.
   tsMain.GripStyle = ToolStripGripStyle.Hidden;
   tsMain.ShowItemToolTips = false;
   tsMain.ImageScalingSize = new Size(20, 20);
   tsMain.Renderer = new DarkRenderer();
   // The close button reuses the letter "X" that the Excel button also uses.
   SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
   SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
   SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
   SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
   SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
   // Separators split the buttons into search, output and setup/close groups.
   tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

   // ── 조회조건 패널 ──
   pnlSearch.Dock = DockStyle.Top;
   // Three rows of 48 pixels each (caption 22 plus control 24, with small gaps) fit in this
   // height.
   pnlSearch.Height = 144;
   pnlSearch.BackColor = SaleReportHelper.PanelBg;

   // R1: 재고기간 + 물류센터 + 매입처(명칭/코드)
   AddHdr(pnlSearch, "재고기간", 2, 1, 328);
   // The right-aligned numeric style is applied first, then centered for the date parts just
   // below.
   StyleNum(txtStYY, 2, 48, 23);
   StyleNum(txtStMM, 50, 34, 23);
   StyleNum(txtStDD, 84, 34, 23);
   txtStYY.TextAlign = HorizontalAlignment.Center;
   txtStMM.TextAlign = HorizontalAlignment.Center;
   txtStDD.TextAlign = HorizontalAlignment.Center;
   btnCalSt.SetBounds(120, 23, 34, 24);
   btnCalSt.Text = "📅";
   btnCalSt.Font = new Font("Segoe UI Symbol", 10F);
   btnCalSt.FlatAppearance.BorderSize = 0;
   StyleFlatBtn(btnCalSt);
   pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(158, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
   StyleNum(txtEdYY, 176, 48, 23);
   StyleNum(txtEdMM, 224, 34, 23);
   StyleNum(txtEdDD, 258, 34, 23);
   txtEdYY.TextAlign = HorizontalAlignment.Center;
   txtEdMM.TextAlign = HorizontalAlignment.Center;
   txtEdDD.TextAlign = HorizontalAlignment.Center;
   btnCalEd.SetBounds(294, 23, 34, 24);
   btnCalEd.Text = "📅";
   btnCalEd.Font = new Font("Segoe UI Symbol", 10F);
   btnCalEd.FlatAppearance.BorderSize = 0;
   StyleFlatBtn(btnCalEd);
   // The date controls are added in one batch after they have been laid out.
   pnlSearch.Controls.AddRange(new Control[] { txtStYY, txtStMM, txtStDD, btnCalSt, txtEdYY, txtEdMM, txtEdDD, btnCalEd });

   AddHdr(pnlSearch, "물류센터", 330, 1, 150);
   StyleCbo(cboCenterCd, 330, 150, 23);

   AddHdr(pnlSearch, "매입처", 480, 1, 326);
   StyleTb(txtCustNm, 480, 220, 23);
   // Korean input is switched on for the supplier name. The code box beside it is filled by the
   // picker.
   txtCustNm.ImeMode = ImeMode.Hangul;
   StyleTb(txtCustCd, 700, 76, 23);
   StylePick(btnPickCust, 776, 23);
   btnPickCust.Text = "…";
   pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, txtCustNm, txtCustCd, btnPickCust });

   // R2: 위치 + 담당 + 보관형태 + 주문구분 + 조회구분(과부족/전체)
   AddHdr(pnlSearch, "위치", 2, 49, 130);
   StyleCbo(cboLot, 2, 130, 71);
   AddHdr(pnlSearch, "담당", 132, 49, 150);
   StyleCbo(cboSaNm, 132, 150, 71);
   AddHdr(pnlSearch, "보관형태", 282, 49, 120);
   StyleCbo(cboType, 282, 120, 71);
   AddHdr(pnlSearch, "주문구분", 402, 49, 110);
   StyleCbo(cboOrGb, 402, 110, 71);
   AddHdr(pnlSearch, "조회구분", 512, 49, 150);
   optShortage.SetBounds(518, 71, 76, 24);
   optShortage.Text = "과부족";
   // Set during construction, before _formShown, so it picks the default mode without starting a
   // search.
   optShortage.Checked = true;
   optAll.SetBounds(596, 71, 62, 24);
   optAll.Text = "전체";
   // Applies the caption font and color to both radio buttons.
   foreach (var o in new[] { optShortage, optAll })
   {
    o.Font = _lblFont;
    o.ForeColor = Color.FromArgb(50, 60, 80);
   }
   pnlSearch.Controls.AddRange(new Control[] { cboLot, cboSaNm, cboType, cboOrGb, optShortage, optAll });

   // R3: 대중소분류 + 품명/코드 + 재고금액
   AddHdr(pnlSearch, "대분류", 2, 97, 120);
   StyleCbo(cboSort1, 2, 120, 119);
   AddHdr(pnlSearch, "중분류", 122, 97, 120);
   StyleCbo(cboSort2, 122, 120, 119);
   AddHdr(pnlSearch, "소분류", 242, 97, 120);
   StyleCbo(cboSort3, 242, 120, 119);
   AddHdr(pnlSearch, "품명", 362, 97, 216);
   StyleTb(txtStJpNm, 362, 150, 119);
   txtStJpNm.ImeMode = ImeMode.Hangul;
   StyleTb(txtStJpCd, 512, 66, 119);
   // The item code can only be set by a pick, and it is left out of the Tab order.
   txtStJpCd.ReadOnly = true;
   txtStJpCd.TabStop = false;
   AddHdr(pnlSearch, "재고금액", 578, 97, 120);
   StyleNum(txtHapAmt, 578, 120, 119);
   // A read-only total box filled by ProSearch with the sum of the row amounts.
   txtHapAmt.ReadOnly = true;
   txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);

   pnlSearch.Controls.AddRange(new Control[] { cboSort1, cboSort2, cboSort3, txtStJpNm, txtStJpCd, txtHapAmt });

   // ── 그리드 ──
   ConfigGrid(dgv, 26);
   // The fifteen columns added below line up by index with the values ProSearch puts into each
   // row.
   dgv.Dock = DockStyle.Fill;
   dgv.Columns.Add(NewCol("위치", 80, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("코드", 72, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("상호", 170, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("전화번호", 130, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("규격", 92, ContentAlignment.MiddleLeft));
   dgv.Columns.Add(NewCol("단위", 58, ContentAlignment.MiddleCenter));
   dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
   dgv.Columns.Add(NewCol("매출수량", 88, ContentAlignment.MiddleRight));
   dgv.Columns.Add(NewCol("현재고", 82, ContentAlignment.MiddleRight));
   dgv.Columns.Add(NewCol("발주확정", 82, ContentAlignment.MiddleRight));
   dgv.Columns.Add(NewCol("과부족", 88, ContentAlignment.MiddleRight));
   dgv.Columns.Add(NewCol("매입단가", 82, ContentAlignment.MiddleRight));
   dgv.Columns.Add(NewCol("재고금액", 100, ContentAlignment.MiddleRight));
   dgv.DefaultCellStyle.ForeColor = Color.Black;
   // Sorting is turned off before SetupBoxEaColumns copies each column's sort mode to its box and
   // piece columns.
   foreach (DataGridViewColumn cNM in dgv.Columns) cNM.SortMode = DataGridViewColumnSortMode.NotSortable;
   // Must run after the fifteen base columns exist, because it reads the headers and widths of
   // columns 9 to 12.
   SetupBoxEaColumns(9, 10, 11, 12); // 매출수량·현재고·발주확정·과부족 각각 박스+낱개 열 쌍
   ApplyBoxEaHeader();
   // The header band is attached again after the form is shown, posted with BeginInvoke so it runs
   // once the first layout is complete.
   Shown += (s, e) => BeginInvoke(new Action(ApplyBoxEaHeader)); // 폼 표시 후 재부착

   // ── 상태바 ──
   stBar.BackColor = Color.FromArgb(51, 68, 100);
   stBar.SizingGrip = false;
   lblStatus.ForeColor = Color.White;
   lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
   lblStatus.AutoSize = true;
   // Spring lets the status label take up the whole strip width.
   lblStatus.Spring = true;
   lblStatus.TextAlign = ContentAlignment.MiddleLeft;
   stBar.Items.Add(lblStatus);

   // ── 화면 추가 (Dock 역순: Fill → Top → Top) ──
   Controls.Add(dgv);
   // Docking runs in reverse of the add order. The status strip docks at the bottom by default,
   // the toolbar takes the top edge, the search panel sits below it, and the grid fills what is
   // left.
   Controls.Add(pnlSearch);
   Controls.Add(tsMain);
   Controls.Add(stBar);

   // ── 입력 포맷터 ──
   DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
   // Both date triples are handed to the formatter after the controls are placed.
   DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
   // Layout resumes here without an immediate pass, then PerformLayout lays out every control
   // once.
   ResumeLayout(false);
   PerformLayout();
  }
 }
}

/*
 * Product inquiry screen: a search panel filters an item list on the left, and picking an item
 * fills a tabbed detail area on the right with item info, price grids, stock movement, purchase,
 * sale, transfer, stock-count and class history. ProSearch fills dgvList and keeps each row's item
 * code in its Tag. Selecting a row calls LoadDetail, which stores the code in _curJpCd, fills the
 * info tab, and then has RefreshActiveTab load only the visible tab. Every item and code lookup,
 * except the permission query, goes to QuatafenApiClient when it reports a login and otherwise to
 * a GaInquiryService over a local GaRepository, blocking the UI thread until results arrive.
 * Window bounds are saved under a per-user registry key, and MENU021 flags hide toolbar buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;


namespace SylaFen
{
	/// <summary>
	/// Form class whose controls are all built in code by InitializeComponent_Impl; each control
	/// field is exposed through a property whose setter attaches its event handlers.
	/// </summary>
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmGA0020 : Form
	{

		#region  상수, 폰트, 다크 렌더러

		// ─── 레지스트리 경로 / 폰트 / 색상 ─────────────────────────
		const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmGA0020";
		/// <summary>
		/// Shared bold 9-point font for header and caption labels; it is static, so one instance
		/// serves every open copy of this form.
		/// </summary>
		static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

		/// <summary>
		/// Bold 10-point font used for input boxes, grids, tabs, toolbar buttons and the status
		/// label.
		/// </summary>
		static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
		/// <summary>
		/// Dark navy used for the toolbar, status bar, grid column headers and section captions;
		/// DarkColors repeats the same RGB so the toolbar gradient and border match it.
		/// </summary>
		static readonly Color _hdrBack = Color.FromArgb(51, 68, 100);

		/// <summary>
		/// Stock-count headers for the loose-unit columns when box display is on; index i belongs
		/// to the book, counted and difference groups in that order in ApplySilsaQtyMode.
		/// </summary>
		static readonly string[] _silsaEaHdr = { "장부낱개", "실사낱개", "과부족낱개" };
		/// <summary>
		/// Replacement headers for the same three columns when box display is off and the columns
		/// hold a combined total; the order must match _silsaEaHdr.
		/// </summary>
		static readonly string[] _silsaTotHdr = { "장부", "실사", "과부족" };

		// ─── 툴바 다크 렌더러 ──────────────────────────────────────
		private sealed class DarkRenderer : ToolStripProfessionalRenderer
		{
			/// <summary>
			/// Professional renderer fed with DarkColors, so the toolbar paints a flat navy
			/// background instead of the default gradient.
			/// </summary>
			public DarkRenderer() : base(new DarkColors()) { }
		}
		/// <summary>
		/// Colour table that returns the same navy for all three gradient stops and the border,
		/// which makes the gradient flat.
		/// </summary>
		private sealed class DarkColors : ProfessionalColorTable
		{
			public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
			public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
			public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
			public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
		}

		#endregion

		#region  Form 이벤트, F6~F10, 공통 헬퍼, 권한

		// ─── Form 이벤트 ──────────────────────────────────────────
		private bool _formShown;
		/// <summary>
		/// Set while combo items are being refilled; the class combo handlers return at once while
		/// it is set, so clearing and refilling one combo cannot cascade into reloading the next
		/// one.
		/// </summary>
		private bool _loadingSort;
		/// <summary>
		/// Item code currently shown in the detail area. Empty means no item, which makes
		/// RefreshActiveTab and btnStockGo_Click do nothing, and dgvList_SelectionChanged compares
		/// against it to avoid reloading the same item.
		/// </summary>
		string _curJpCd = "";

		/// <summary>
		/// Box-display mode last applied to dgvStock, passed by ref to StockQtyColumns.EnsureMode;
		/// it starts as null, before any mode has been applied.
		/// </summary>
		bool? _stockQtyBoxMode;

		/// <summary>
		/// Quantity column pairs for dgvStock, filled once in BuildTabStock from source columns 1
		/// to 7 and then 9. LoadStock uses indexes 0 to 6 for the daily movement columns and index
		/// 7 for the running stock column.
		/// </summary>
		readonly List<StockQtyColumns.Pair> _stockQtyPairs = new List<StockQtyColumns.Pair>();

		public frmGA0020()
		{
			// InitializeComponent_Impl creates every control that the Load, Shown, Closed and
			// Resize handlers touch, and those handlers are subscribed only afterwards.
			InitializeComponent();
			InitializeComponent_Impl();
			base.Load += Form_Load;
			base.Shown += Form_Shown;
			base.FormClosed += Form_FormClosed;
			base.Resize += Form_Resize;
		}

		private void Form_Load(object sender, EventArgs e)
		{
			// Permissions are applied first so that disallowed buttons are already hidden when the
			// form appears. Saved bounds are restored before display, the combos are filled, and
			// then the stock period gets its default range.
			ApplyMenuPermission();
			RestoreSettings();
			LoadCombos();
			InitDateInputs();
		}

		private void Form_Shown(object sender, EventArgs e)
		{
			// Shown fires only on the first display. Setting _formShown here opens the gates in
			// dgvList_SelectionChanged, tcMain_SelectedIndexChanged and Form_Resize, which ignore
			// events raised while the form was being built and loaded.
			AppFontManager.Apply(this);
			_formShown = true;
			txtSearchNm.Focus();
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Bounds are not saved while minimized, so the minimized position and size cannot
			// overwrite the stored normal bounds; the menu tab key matches the form's Tag value.
			if (WindowState != FormWindowState.Minimized)
				SaveSettings();
			(MdiParent as frmMain)?.RemoveMenuTab("FRMGA0020");
		}

		private void Form_Resize(object sender, EventArgs e)
		{
			// Once the form is shown, every size change is saved, so the registry holds the latest
			// bounds; resizes during construction and loading are ignored.
			if (!_formShown || WindowState == FormWindowState.Minimized) return;
			SaveSettings();
		}

		// ─── F6~F10, ESC ─────────────────────────────────────────
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Each function key works only while its toolbar button is visible. A hidden button
			// breaks out of the switch and lets the key fall through to the base handler, which
			// keeps the MENU021 flags in force for shortcuts as well; F12 and Escape have no such
			// check.
			switch (keyData)
			{
				case Keys.F6:
					if (!btnSearch.Visible) break;
					ProSearch();
					return true;
				case Keys.F9:
					if (!btnPrint.Visible) break;
					// 현재 선택된 그리드(탭)만 인쇄
					GridReportHelper.PrintGrid(this, CurrentGrid(), Text, BuildCond());
					return true;
				case Keys.F10:
					if (!btnExcel.Visible) break;
					GridReportHelper.ExcelExport(this, CurrentGrid(), Text);
					return true;
				case Keys.F12:
					AppGlobals.ShowPrinterSetupDialog(this);
					return true;
				case Keys.Escape:
					Close();
					return true;

			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Maps the selected tab to its grid for printing and Excel export; when the item-info tab
		/// is selected none of the cases match, so the left item list is returned.
		/// </summary>
		private DataGridView CurrentGrid()
		{
			if (tcMain.SelectedTab == tabStock) return dgvStock;
			if (tcMain.SelectedTab == tabBuy) return dgvBuy;
			if (tcMain.SelectedTab == tabSale) return dgvSale;
			if (tcMain.SelectedTab == tabMove) return dgvMove;
			if (tcMain.SelectedTab == tabSilsa) return dgvSilsa;
			if (tcMain.SelectedTab == tabHist) return dgvHist;
			return dgvList;
		}

		// ─── 메뉴 권한 ────────────────────────────────────────────
		// MENU021 use_key: 1=조회 5=출력 6=excel
		private void ApplyMenuPermission()
		{
			// Any failure is only logged, and the buttons keep their current visible state.
			try
			{
				string useKey = "";
				using (SqlConnection cnn = DbHelper.GetMainConnection())
				{
					// Dapper's QueryFirstOrDefault yields null when no MENU021 row exists for this
					// site, employee and program, and the empty check below treats that as full
					// access.
					useKey = cnn.QueryFirstOrDefault<string>(
						@"SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
						new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmGA0020" });
				}
				if (string.IsNullOrEmpty(useKey)) return; // 명시 권한 없음 = 전체허용
				// use_key is read as a string of flags, one character per position: position 1
				// controls search, 5 controls both print and printer setup, and 6 controls Excel.
				btnSearch.Visible    = GetBit(useKey, 1);
				btnPrint.Visible     = GetBit(useKey, 5);
				btnPrintSetup.Visible = GetBit(useKey, 5);
				btnExcel.Visible     = GetBit(useKey, 6);
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.ApplyMenuPermission", ex); }
		}

		/// <summary>
		/// Returns whether the 1-based position idx in useKey holds anything other than the
		/// character '0'. An empty key and positions out of range count as allowed: for "10001",
		/// positions 1 and 5 are true, position 2 is false, and position 6 is true because the
		/// string is only five characters long.
		/// </summary>
		private static bool GetBit(string useKey, int idx)
		{
			if (string.IsNullOrEmpty(useKey) || idx < 1 || idx > useKey.Length) return true;
			return useKey.Substring(idx - 1, 1) != "0";
		}

		#endregion

		#region  날짜 초기화, 공통 콤보

		// ─── 기초자료 로드 ────────────────────────────────────────
		private void InitDateInputs()
		{
			// Defaults the stock period to the first day of the current month through today, so
			// the start day is always "01". The boxes receive zero-padded text that Ymd8 later
			// joins back into an eight-character key.
			DateTime today = DateTime.Today;
			DateTime first = new DateTime(today.Year, today.Month, 1);
			txtStYY.Text = first.ToString("yyyy");
			txtStMM.Text = first.ToString("MM");
			txtStDD.Text = first.ToString("dd");
			txtEdYY.Text = today.ToString("yyyy");
			txtEdMM.Text = today.ToString("MM");
			txtEdDD.Text = today.ToString("dd");
		}

		private void LoadCombos()
		{
			// The flag covers the clearing and refilling. It is cleared in finally before the
			// SelectedIndex assignments below, so those assignments fire
			// cboSort1_SelectedIndexChanged normally and reset the dependent combos.
			_loadingSort = true;
			cboStopGb.Items.Clear();
			// The stop combo starts with a blank entry that means no filter; its selected text
			// goes straight into the query's StopGb.
			cboStopGb.Items.AddRange(new string[] { "", "거래", "중단" });
			cboSort1.Items.Clear(); cboSort1.Items.Add("");
			cboSort2.Items.Clear(); cboSort2.Items.Add("");
			cboSort3.Items.Clear(); cboSort3.Items.Add("");
			cboDanGb.Items.Clear();
			cboDanGb.Items.AddRange(new string[] { "B", "C", "D", "E", "F", "G", "H" });
			try
			{
				var q = new GaItemQuery { Saup = AppGlobals.SaupCd };
				// Top-level class codes come from the API when logged in and from the local
				// service otherwise. Each item is stored as "code name" so that CodeOf can split
				// the code back out.
				IReadOnlyList<GaCodeNameRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaClassSort1Async(q).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetClassSort1(q);
				foreach (var r in rows)
					cboSort1.Items.Add((r.code + " " + r.name).Trim());
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadCombos", ex); }
			finally { _loadingSort = false; }
			// Index 0 is the blank item in every combo except cboDanGb, so the form opens with no
			// filters. Because the flag is already down, setting cboSort1 here runs its handler
			// once.
			cboStopGb.SelectedIndex = 0; cboSort1.SelectedIndex = 0;
			cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
			cboDanGb.SelectedIndex = 0; optSortName.Checked = true;
		}

		/// <summary>
		/// Returns the text before the first space of the trimmed combo text, or the whole text
		/// when it has no space. For example, "A1 Sample" gives "A1", "A1" gives "A1", and blank or
		/// whitespace-only text gives "". The class combos are editable, so typed text is parsed
		/// the same way.
		/// </summary>
		static string CodeOf(ComboBox cbo)
		{
			string t = (cbo.Text ?? "").Trim();
			if (t.Length == 0) return "";
			int p = t.IndexOf(' ');
			return p > 0 ? t.Substring(0, p) : t;
		}

		private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The guard blocks calls raised while LoadCombos refills items. It also stops this
			// handler's own cboSort2.SelectedIndex assignment from running
			// cboSort2_SelectedIndexChanged, which would issue a second query.
			if (_loadingSort) return;
			_loadingSort = true;
			try
			{
				// Both child combos are reset even when the blank top item is chosen, so no mid or
				// sub class from the previous choice stays behind.
				cboSort2.Items.Clear(); cboSort2.Items.Add("");
				cboSort3.Items.Clear(); cboSort3.Items.Add("");
				string s1 = CodeOf(cboSort1);
				if (s1.Length > 0)
				{
					// The second-level lookup sends only Sort1, without the site code that the
					// top-level lookup uses.
					var q = new GaItemQuery { Sort1 = s1 };
					IReadOnlyList<GaCodeNameRow> rows =
						QuatafenApiClient.Instance.IsLoggedIn
							? QuatafenApiClient.Instance.GetGaClassSort2Async(q).GetAwaiter().GetResult()
							: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetClassSort2(q);
					foreach (var r in rows)
						cboSort2.Items.Add((r.code + " " + r.name).Trim());
				}
				// Selecting the blank entries leaves the mid and sub class filters empty until the
				// user picks one.
				cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.cboSort1", ex); }
			finally { _loadingSort = false; }
		}

		private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_loadingSort) return;
			_loadingSort = true;
			try
			{
				// The sub-class list is always rebuilt, but it is queried only when both the top
				// and mid codes are non-empty; a blank mid class leaves just the blank entry.
				cboSort3.Items.Clear(); cboSort3.Items.Add("");
				string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2);
				if (s1.Length > 0 && s2.Length > 0)
				{
					var q = new GaItemQuery { Sort1 = s1, Sort2 = s2 };
					IReadOnlyList<GaCodeNameRow> rows =
						QuatafenApiClient.Instance.IsLoggedIn
							? QuatafenApiClient.Instance.GetGaClassSort3Async(q).GetAwaiter().GetResult()
							: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetClassSort3(q);
					foreach (var r in rows)
						cboSort3.Items.Add((r.code + " " + r.name).Trim());
				}
				cboSort3.SelectedIndex = 0;
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.cboSort2", ex); }
			finally { _loadingSort = false; }
		}

		#endregion

		#region  상품명 검색, 매입처 조회

		// 상품 종합조회 — 왼쪽 상품 리스트 + 우측 상품정보 7탭.
		//  - 매입처 + 중단구분 + 대/중/소분류 + 단가구분 + 코드/상품명순

		private void txtSearchNm_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter and F1 both run the item search. SuppressKeyPress keeps the key from being
			// processed by the text box itself.
			if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
			else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; ProSearch(); }
		}

		private void cbo_KeyDown(object sender, KeyEventArgs e)
		{
			// Shared by the stop and class combos, so Enter in any of them runs the search with
			// the current selections.
			if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
		}

		// 매입처 명 검색 — 입력 후 Enter/F1 또는 … 버튼 클릭 시 검색 팝업 띄움.
		//  - 검색 결과 팝업에서 선택하면 TxtCustCd/TxtCustNm 채움.
		private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
		{
			// Same keys as the item search box, but here they open the supplier lookup.
			if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
			else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
		}

		private void btnPickCust_Click(object sender, EventArgs e)
		{
			DoCustSearch();
		}

		// 사용자가 TxtCustNm 을 직접 비우면 검색 조건에서 매입처 무시 (전체 검색 모드).
		private void txtCustNm_TextChanged(object sender, EventArgs e)
		{
			// Changing the supplier name also drops the supplier code, so the search no longer
			// filters by a supplier that is not shown.
			txtCustCd.Text = "";
		}

		private void DoCustSearch()
		{
			// Does nothing when the name box is blank. The helper gets the typed name and a
			// supplier type label. A null result means nothing was chosen, so the code is cleared
			// and the name is selected for retyping.
			string nm = (txtCustNm.Text ?? "").Trim();
			if (nm.Length == 0) return;
			try
			{
				var r = CustSearchHelper.Search(nm, "매입처", "", this);
				if (r == null)
				{
					txtCustCd.Text = "";
					txtCustNm.Focus();
					txtCustNm.SelectAll();
					return;
				}
				// The name must be set before the code. Setting txtCustNm.Text raises
				// txtCustNm_TextChanged, which blanks txtCustCd, so assigning the code first would
				// lose it.
				txtCustNm.Text = r.Sangho;
				txtCustCd.Text = r.CustCd;
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.DoCustSearch", ex); }
		}

		private void ProSearch()
		{
			// All filters are read from the controls before the query. A blank supplier code means
			// every supplier, and only the class codes, not their names, are sent.
			string kw = (txtSearchNm.Text ?? "").Trim();
			string custCd = (txtCustCd.Text ?? "").Trim();
			string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2), s3 = CodeOf(cboSort3);
			string stop = (cboStopGb.Text ?? "").Trim();
			try
			{
				// The wait cursor is shown and layout is suspended while rows are added; the
				// finally block restores both even when the query throws.
				Cursor = Cursors.WaitCursor;
				dgvList.SuspendLayout();
				dgvList.Rows.Clear();
				int cnt = 0;
				// SortByCode comes from the code-order radio button; when it is unchecked, the
				// query gets false, and the other button is the name-order choice.
				var query = new GaItemQuery { Saup = AppGlobals.SaupCd, Kw = kw, CustCd = custCd, Sort1 = s1, Sort2 = s2, Sort3 = s3, StopGb = stop, SortByCode = optSortCode.Checked };
				IReadOnlyList<GaItemListRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaItemListAsync(query).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemList(query);
				foreach (var r in rows)
				{
					// Each row shows trimmed text and a formatted units-per-box count. Its Tag
					// keeps the trimmed item code that the selection handler and LoadDetail use.
					int ri = dgvList.Rows.Add(
						(r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.yakname ?? "").Trim(),
						(r.carname ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(), FmtN(r.cnt));
					dgvList.Rows[ri].Tag = (r.jpcd ?? "").Trim();
					cnt++;
				}
				// The count uses a thousands separator, so 1234 rows show as "1,234".
				lblStatus.Text = $"  조회 완료 — 총 {cnt:#,##0}건";
				// The first row is selected and LoadDetail is called directly, because
				// dgvList_SelectionChanged skips an item equal to _curJpCd and ignores everything
				// before Shown. The direct call reloads the detail even in those cases.
				if (cnt > 0)
				{
					dgvList.ClearSelection();
					dgvList.Rows[0].Selected = true;
					dgvList.CurrentCell = dgvList.Rows[0].Cells[0];
					LoadDetail(Conversions.ToString(dgvList.Rows[0].Tag));
				}
				else
				{
					// An empty result clears the detail area, including _curJpCd, so tab switches
					// stop loading data for the previous item.
					ClearDetail();
					MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.Log("frmGA0020.ProSearch", ex);
				MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				dgvList.ResumeLayout();
				Cursor = Cursors.Default;
			}
		}

		// ─── 좌측 상품 리스트 선택 → 탭 자동 갱신 ────────────────
		private void dgvList_SelectionChanged(object sender, EventArgs e)
		{
			// Ignores selection events raised before Shown, rows with no code in their Tag, and
			// reselection of the item already shown, so only a real change of item starts the
			// detail queries.
			if (!_formShown) return;
			if (dgvList.CurrentRow == null || dgvList.CurrentRow.Index < 0) return;
			string jp = (dgvList.CurrentRow.Tag ?? "").ToString();
			if (jp.Length == 0) return;
			if (jp == _curJpCd) return;
			LoadDetail(jp);
		}

		private void LoadDetail(string jpcd)
		{
			// The code is stored before the fetch, so it is already current if the fetch fails; a
			// null result goes through ClearDetail, which resets it to empty.
			_curJpCd = jpcd;
			try
			{
				var query = new GaItemQuery { Saup = AppGlobals.SaupCd, JpCd = jpcd };
				GaItemInfo info = QuatafenApiClient.Instance.IsLoggedIn
					? QuatafenApiClient.Instance.GetGaItemInfoAsync(query).GetAwaiter().GetResult()
					: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemInfo(query);
				// When no item is found, every field and grid is cleared instead of keeping the
				// previous item's values.
				if (info == null) { ClearDetail(); return; }
				txtJpCd.Text = info.jpcd ?? ""; txtJPNM.Text = info.jpnm ?? "";
				txtYakName.Text = info.yakname ?? ""; txtCarName.Text = info.carname ?? "";
				txtUNIT.Text = info.unit ?? ""; txtDANWI.Text = info.danwi ?? "";
				// FmtN leaves zero or missing counts blank. LoadSilsa later reads the units per
				// box back from txtBOXCNT, so this text feeds the stock-count totals.
				txtBOXCNT.Text = FmtN(info.cnt); txtStop.Text = info.stop ?? "";
				txtVat.Text = info.vat ?? ""; txtSilsa.Text = info.silsa ?? ""; txtAncnt.Text = FmtN(info.ancnt);
				txtBoxBar.Text = info.boxbarcode ?? ""; txtEaBar.Text = info.eabarcode ?? "";
				txtLastYmd.Text = info.lastymd ?? "";
				txtCustInfo.Text = info.custInfo ?? ""; txtSortInfo.Text = info.sortInfo ?? "";
				txtLotInfo.Text = info.lotInfo ?? ""; txtSysInfo.Text = info.sysInfo ?? "";

				// The three price grids are rebuilt from the lists that come with the item info:
				// grade prices, customer special prices and supplier special prices.
				dgvPrice.Rows.Clear();
				foreach (var p in info.Prices)
					dgvPrice.Rows.Add(p.grade, FmtN(p.box), FmtN(p.ea));

				dgvSalePrice.Rows.Clear();
				foreach (var sp in info.SalePrices)
					dgvSalePrice.Rows.Add((sp.custcd ?? "").Trim(), (sp.sangho ?? "").Trim(), FmtN(sp.box), FmtN(sp.ea));
				dgvBuyPrice.Rows.Clear();
				foreach (var sp in info.BuyPrices)
					dgvBuyPrice.Rows.Add((sp.custcd ?? "").Trim(), (sp.sangho ?? "").Trim(), FmtN(sp.box), FmtN(sp.ea));

				// After the info tab is filled, only the selected tab's data is loaded; the other
				// tabs load when they are selected.
				RefreshActiveTab();
				lblStatus.Text = "  " + txtJpCd.Text + "  " + txtJPNM.Text;
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadDetail", ex); }
		}

		private void ClearDetail()
		{
			// Blanks every info box, empties all nine grids and empties _curJpCd, which turns
			// RefreshActiveTab and the stock button into no-ops until another item is loaded.
			_curJpCd = "";
			Control[] all = { txtJpCd, txtJPNM, txtYakName, txtCarName, txtUNIT, txtDANWI, txtBOXCNT,
				txtStop, txtVat, txtSilsa, txtAncnt, txtCustInfo, txtSortInfo, txtLotInfo, txtBoxBar,
				txtEaBar, txtLastYmd, txtSysInfo };
			foreach (Control c in all) c.Text = "";
			dgvPrice.Rows.Clear(); dgvSalePrice.Rows.Clear(); dgvBuyPrice.Rows.Clear();
			dgvStock.Rows.Clear(); dgvBuy.Rows.Clear(); dgvSale.Rows.Clear();
			dgvMove.Rows.Clear(); dgvSilsa.Rows.Clear(); dgvHist.Rows.Clear();
		}
		#endregion

		#region  우측 탭, 재고/매입/매출/이동/실사/분류이력, 버튼

		// ─── 우측 탭 변경 / 재고 조회 ─────────────────────────────
		private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Tab changes raised while the tab control is being built, before Shown, are ignored.
			if (!_formShown) return;
			RefreshActiveTab();
		}

		private void RefreshActiveTab()
		{
			// Each call queries the database or API again, so returning to a tab always shows
			// fresh data for the current item. The info tab has no loader here because LoadDetail
			// already fills it, and exceptions that escape a loader are logged.
			if (_curJpCd.Length == 0) return;
			try
			{
				if (tcMain.SelectedTab == tabStock) LoadStock(_curJpCd);
				else if (tcMain.SelectedTab == tabBuy) LoadBuy(_curJpCd);
				else if (tcMain.SelectedTab == tabSale) LoadSale(_curJpCd);
				else if (tcMain.SelectedTab == tabMove) LoadMove(_curJpCd);
				else if (tcMain.SelectedTab == tabSilsa) LoadSilsa(_curJpCd);
				else if (tcMain.SelectedTab == tabHist) LoadHist(_curJpCd);
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.RefreshActiveTab", ex); }
		}

		private void btnStockGo_Click(object sender, EventArgs e)
		{
			// Re-runs the stock query with the edited date range; it is ignored while no item is
			// loaded.
			if (_curJpCd.Length > 0) LoadStock(_curJpCd);
		}

		// 재고현황 시작/종료일 달력 — 달력창으로 일자 선택.
		private void btnStCal_Click(object sender, EventArgs e)
		{
			// The picker is given the three start boxes, which hold the date that LoadStock reads.
			SaleReportHelper.ShowDatePicker(btnStCal, txtStYY, txtStMM, txtStDD);
		}

		private void btnEdCal_Click(object sender, EventArgs e)
		{
			SaleReportHelper.ShowDatePicker(btnEdCal, txtEdYY, txtEdMM, txtEdDD);
		}

		// 재고현황: 전재고 → 일자별 입출고 + 마감재고 누계.

		private void LoadStock(string jpcd)
		{
			// The range is read from the boxes as two eight-character keys built by Ymd8.
			string ymd1 = Ymd8(txtStYY, txtStMM, txtStDD);
			string ymd2 = Ymd8(txtEdYY, txtEdMM, txtEdDD);
			// The column mode is checked before the rows are cleared and filled, so each load uses
			// the mode that is current at that moment.
			StockQtyColumns.EnsureMode(dgvStock, _stockQtyPairs, ref _stockQtyBoxMode);
			dgvStock.SuspendLayout();
			dgvStock.Rows.Clear();
			try
			{
				var q = new GaItemQuery { Saup = AppGlobals.SaupCd, JpCd = jpcd, StartYmd = ymd1, EndYmd = ymd2 };
				GaItemStockData stock = QuatafenApiClient.Instance.IsLoggedIn
					? QuatafenApiClient.Instance.GetGaItemStockAsync(q).GetAwaiter().GetResult()
					: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemStock(q);
				// cnt is the units per box passed to every Put call. eaTot starts from the stock
				// before the period and becomes a running total.
				decimal cnt = stock.BoxCnt;
				decimal eaTot = stock.PrevStock;

				// The first row is the opening stock, and only its current-stock column, pair 7,
				// is filled.
				var firstRow = StockQtyColumns.NewRow(dgvStock);
				firstRow[0] = "전재고";
				StockQtyColumns.Put(firstRow, _stockQtyPairs[7], eaTot, cnt);
				dgvStock.Rows.Add(firstRow);

				foreach (GaStockDayRow r in stock.Days)
				{
					// The running stock adds each day's eajun, not the sum of the displayed
					// columns. With an opening stock of 100 and daily eajun values of 5 and -20,
					// the current-stock column reads 105 and then 85. Missing values count as
					// zero.
					eaTot += r.eajun.GetValueOrDefault();
					var cells = StockQtyColumns.NewRow(dgvStock);
					cells[0] = YmdDash(r.ymd ?? "");
					// The seven values follow dgvStock columns 1 to 7 in order (purchase, transfer
					// in, purchase return, sale, sale return, transfer out and adjustment), which
					// are pairs 0 to 6.
					decimal[] quants = {
						r.eaibgo.GetValueOrDefault(), r.eamvibgo.GetValueOrDefault(), r.eaibbp.GetValueOrDefault(),
						r.easale.GetValueOrDefault(), r.easlbp.GetValueOrDefault(), r.eamvchulgo.GetValueOrDefault(),
						r.easilsa.GetValueOrDefault()
					};
					for (int i = 0; i < quants.Length; i++)
						StockQtyColumns.Put(cells, _stockQtyPairs[i], quants[i], cnt);
					StockQtyColumns.Put(cells, _stockQtyPairs[7], eaTot, cnt);
					dgvStock.Rows.Add(cells);
				}
				// The status line shows the item code and the eight-character range that was
				// actually queried.
				lblStatus.Text = $"  재고현황 — {jpcd}  ({ymd1}~{ymd2})";
			}
			catch (Exception ex)
			{
				ErrorLogger.Log("frmGA0020.LoadStock", ex);
				// Unlike LoadDetail, each tab loader reports failures in a message box as well as
				// the log.
				MessageBox.Show("재고 조회 오류: " + ex.Message, Text);
			}
			finally { dgvStock.ResumeLayout(); }
		}


		/// <summary>
		/// Purchase lines for the item. The query carries only the item code, while LoadStock also
		/// sends the site and a date range. The cell order must match BuyCols.
		/// </summary>
		private void LoadBuy(string jpcd)
		{
			dgvBuy.SuspendLayout();
			dgvBuy.Rows.Clear();
			try
			{
				var q = new GaItemQuery { JpCd = jpcd };
				IReadOnlyList<GaBuyRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaItemBuyAsync(q).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemBuy(q);
				foreach (var r in rows)
					dgvBuy.Rows.Add(YmdDash(r.ymd ?? ""), (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(),
						FmtN(r.boxqty), FmtN(r.eaqty), FmtN(r.totqty), FmtN(r.boxga), FmtN(r.eaga), FmtN(r.amt), FmtN(r.hap), (r.gubun ?? "").Trim());
				// Rows.Count is read after the fill; the grid does not allow user-added rows, so
				// it equals the number of records.
				lblStatus.Text = $"  매입내역 — {jpcd}  {dgvBuy.Rows.Count:#,##0}건";
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadBuy", ex); MessageBox.Show("매입 조회 오류: " + ex.Message, Text); }
			finally { dgvBuy.ResumeLayout(); }
		}

		/// <summary>
		/// Sale lines use the same cell layout as purchases, since SaleCols returns BuyCols.
		/// </summary>
		private void LoadSale(string jpcd)
		{
			dgvSale.SuspendLayout();
			dgvSale.Rows.Clear();
			try
			{
				var q = new GaItemQuery { JpCd = jpcd };
				IReadOnlyList<GaSaleRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaItemSaleAsync(q).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemSale(q);
				foreach (var r in rows)
					dgvSale.Rows.Add(YmdDash(r.ymd ?? ""), (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(),
						FmtN(r.boxqty), FmtN(r.eaqty), FmtN(r.totqty), FmtN(r.boxga), FmtN(r.eaga), FmtN(r.amt), FmtN(r.hap), (r.gubun ?? "").Trim());
				lblStatus.Text = $"  매출내역 — {jpcd}  {dgvSale.Rows.Count:#,##0}건";
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadSale", ex); MessageBox.Show("매출 조회 오류: " + ex.Message, Text); }
			finally { dgvSale.ResumeLayout(); }
		}

		/// <summary>
		/// Transfer lines put the source and destination centre codes in the second and third
		/// columns, following MoveCols, and have no total or type column.
		/// </summary>
		private void LoadMove(string jpcd)
		{
			dgvMove.SuspendLayout();
			dgvMove.Rows.Clear();
			try
			{
				var q = new GaItemQuery { JpCd = jpcd };
				IReadOnlyList<GaMoveRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaItemMoveAsync(q).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemMove(q);
				foreach (var r in rows)
					dgvMove.Rows.Add(YmdDash(r.ymd ?? ""), (r.frc ?? "").Trim(), (r.toc ?? "").Trim(),
						FmtN(r.boxqty), FmtN(r.eaqty), FmtN(r.totqty), FmtN(r.boxga), FmtN(r.eaga), FmtN(r.amt));
				lblStatus.Text = $"  이동내역 — {jpcd}  {dgvMove.Rows.Count:#,##0}건";
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadMove", ex); MessageBox.Show("이동 조회 오류: " + ex.Message, Text); }
			finally { dgvMove.ResumeLayout(); }
		}

		/// <summary>
		/// Box-display mode that dgvSilsa's headers were last set up for. LoadSilsa compares it
		/// with the current setting and rebuilds the headers only when the two differ.
		/// </summary>
		bool _silsaBoxDisp = true;

		private void LoadSilsa(string jpcd)
		{
			// Because the setting is rechecked on every load, a change made elsewhere takes effect
			// without reopening the form.
			if (AppSetting.StockBoxDisp() != _silsaBoxDisp) ApplySilsaQtyMode();
			dgvSilsa.SuspendLayout();
			dgvSilsa.Rows.Clear();
			try
			{
				var q = new GaItemQuery { JpCd = jpcd };
				IReadOnlyList<GaSilsaRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaItemSilsaAsync(q).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemSilsa(q);

				decimal cnt;
				// Units per box are read back from the info tab text with thousands separators
				// removed; a blank or unparsable value gives 0, which is then passed to CalcTot.
				if (!decimal.TryParse((txtBOXCNT.Text ?? "").Replace(",", "").Trim(), out cnt))
					cnt = 0m;
				foreach (var r in rows)
				{
					string ghun, gsil, ggap;
					// In box mode the loose-unit columns show raw loose counts. Otherwise they
					// show QtyRule.CalcTot of box count, loose count and units per box, with zero
					// shown blank.
					if (_silsaBoxDisp) { ghun = FmtN(r.hunea); gsil = FmtN(r.sea); ggap = FmtN(r.buea); }
					else
					{
						// In this mode the box counts are still written to columns 2, 4 and 6
						// below; ApplySilsaQtyMode has only hidden those columns.
						ghun = FmtSilsaTot(QtyRule.CalcTot(r.hunbox.GetValueOrDefault(), r.hunea.GetValueOrDefault(), cnt));
						gsil = FmtSilsaTot(QtyRule.CalcTot(r.sbox.GetValueOrDefault(), r.sea.GetValueOrDefault(), cnt));
						ggap = FmtSilsaTot(QtyRule.CalcTot(r.bubox.GetValueOrDefault(), r.buea.GetValueOrDefault(), cnt));
					}
					// [박스,낱개] 순서로 장부·실사·과부족.
					dgvSilsa.Rows.Add(YmdDash(r.ymd ?? ""), (r.center ?? "").Trim(),
						FmtN(r.hunbox), ghun, FmtN(r.sbox), gsil, FmtN(r.bubox), ggap, (r.memo ?? "").Trim());
				}
				lblStatus.Text = $"  실사내역 — {jpcd}  {dgvSilsa.Rows.Count:#,##0}건";
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadSilsa", ex); MessageBox.Show("실사 조회 오류: " + ex.Message, Text); }
			finally { dgvSilsa.ResumeLayout(); }
		}

		/// <summary>
		/// Class history for the item, one row per record, with the three class codes and a class
		/// name looked up for them.
		/// </summary>
		private void LoadHist(string jpcd)
		{
			dgvHist.SuspendLayout();
			dgvHist.Rows.Clear();
			try
			{
				var q = new GaItemQuery { JpCd = jpcd };
				IReadOnlyList<GaClassHistRow> rows =
					QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaItemClassHistAsync(q).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetItemClassHist(q);
				foreach (var r in rows)
				{
					string s1 = (r.s1 ?? "").Trim(), s2 = (r.s2 ?? "").Trim(), s3 = (r.s3 ?? "").Trim();
					// The class name is fetched separately for every history row, so each row
					// costs one more API or database call.
					string sortNm = QuatafenApiClient.Instance.IsLoggedIn
						? QuatafenApiClient.Instance.GetGaSortNameAsync(s1, s2, s3).GetAwaiter().GetResult()
						: new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetSortName(s1, s2, s3);
					dgvHist.Rows.Add(
						s1, s2, s3, sortNm,
						FmtN(r.chk), (r.suser ?? "").Trim(), (r.supd ?? "").Trim());
				}
				lblStatus.Text = $"  분류이력 — {jpcd}  {dgvHist.Rows.Count:#,##0}건";
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.LoadHist", ex); MessageBox.Show("분류이력 조회 오류: " + ex.Message, Text); }
			finally { dgvHist.ResumeLayout(); }
		}

		#endregion

		#region  포맷·인쇄·설정 저장

		// ─── 포맷 유틸 ────────────────────────────────────────────
		static string FmtN(decimal? v)
		{
			// Null and zero both give an empty cell. Other values get thousands separators and at
			// most two decimals, so 1234.5 shows as "1,234.5" and 1234.567 as "1,234.57".
			if (!v.HasValue || v.Value == 0) return "";
			return v.Value.ToString("#,##0.##");
		}

		/// <summary>
		/// Builds an eight-character key from year, month and day. Month and day are padded to two
		/// digits and the whole string is left-padded with zeros, so a blank year with month "3"
		/// and day "7" gives "00000307". Non-numeric text is passed through unchanged.
		/// </summary>
		static string Ymd8(TextBox yy, TextBox mm, TextBox dd)
		{
			string y = yy.Text.Trim();
			string m = mm.Text.Trim().PadLeft(2, '0');
			string d = dd.Text.Trim().PadLeft(2, '0');
			return (y + m + d).PadLeft(8, '0');
		}

		/// <summary>
		/// Inserts dashes using the first eight characters, so "12345678" gives "1234-56-78".
		/// Shorter input is returned trimmed, and null becomes "".
		/// </summary>
		static string YmdDash(string ymd)
		{
			if (string.IsNullOrEmpty(ymd) || ymd.Length < 8) return (ymd ?? "").Trim();
			return ymd.Substring(0, 4) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
		}

		// ─── 인쇄 / 엑셀 (btnPrint/btnExcel = GridReportHelper) ───
		string BuildCond()
		{
			// Caption for the printout: the item code and name, the stock period only when the
			// stock tab is selected, and the tab title in brackets.
			string s = "상품 : " + txtJpCd.Text + "  " + txtJPNM.Text;
			if (tcMain.SelectedTab == tabStock)
				s += $"    재고기간 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
			string tabName = tcMain.SelectedTab != null ? tcMain.SelectedTab.Text : "";
			s += "    [" + tabName + "]";
			return s;
		}

		// ─── 버튼 헬퍼 ────────────────────────────────────────────
		private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }

		/// <summary>
		/// Same action as F9. A hidden button cannot be clicked, so no visibility check is needed
		/// here.
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e)
		{
			// 현재 선택된 그리드(탭)만 인쇄
			GridReportHelper.PrintGrid(this, CurrentGrid(), Text, BuildCond());
		}

		private void btnExcel_Click(object sender, EventArgs e)
		{
			GridReportHelper.ExcelExport(this, CurrentGrid(), Text);
		}

		private void btnPrintSetup_Click(object sender, EventArgs e)
		{
			AppGlobals.ShowPrinterSetupDialog(this);
		}

		private void btnClose_Click(object sender, EventArgs e) { Close(); }

		// ─── 설정 저장 (SaveSetting frmGA0020) ───────────────────
		private void SaveSettings()
		{
			try
			{
				// CreateSubKey opens the key, creating it when missing. Any registry error is
				// swallowed, so saving cannot interrupt a close or resize.
				using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
				{
					if (key == null) return;
					key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
					key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
					key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
					key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
					key.SetValue("SPLIT", pnlRight.Left, RegistryValueKind.DWord);
				}
			}
			catch { }
		}

		private void RestoreSettings()
		{
			try
			{
				// On first run OpenSubKey returns null, which keeps the size set in
				// InitializeComponent_Impl. Missing values fall back to 40, 40, 1500 and 840.
				// Stored width and height are raised to MinimumSize (1200 by 700), so a stored
				// width of 900 restores as 1200.
				using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
				{
					if (key == null) return;
					SetBounds(
						Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
						Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
						Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width),
						Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 840)), MinimumSize.Height));
				}
			}
			catch { }
		}

		#endregion

		#region  화면 빌드, InitializeComponent, 컨트롤 바인딩

		// ═══════════ 화면 빌드 ═══════════
		private System.ComponentModel.IContainer components;

		private Panel pnlSearch;
		/// <summary>
		/// Hosts the tab control and fills the space right of the splitter; SaveSettings records
		/// its left edge.
		/// </summary>
		private Panel pnlRight;
		private Splitter splitter;
		private TabPage tabInfo;
		private TabPage tabStock;
		private TabPage tabBuy;
		private TabPage tabSale;
		private TabPage tabMove;
		private TabPage tabSilsa;
		private TabPage tabHist;
		private Panel pnlInfoTop;
		private Panel pnlStockTop;

		/// <summary>
		/// Creates every control through the properties below, so their setters attach the event
		/// handlers, then lays out the toolbar, search panel, item list, splitter, tabs and status
		/// bar.
		/// </summary>
		private void InitializeComponent_Impl()
		{
			this.tsMain = new ToolStrip();
			this.btnSearch = new ToolStripButton();
			this.btnPrint = new ToolStripButton();
			this.btnExcel = new ToolStripButton();
			this.btnPrintSetup = new ToolStripButton();
			this.btnClose = new ToolStripButton();
			this.pnlSearch = new Panel();
			this.txtSearchNm = new TextBox();
			this.txtCustNm = new TextBox();
			this.txtCustCd = new TextBox();
			this.btnPickCust = new Button();
			this.cboStopGb = new ComboBox();
			this.cboSort1 = new ComboBox();
			this.cboSort2 = new ComboBox();
			this.cboSort3 = new ComboBox();
			this.optSortCode = new RadioButton();
			this.optSortName = new RadioButton();
			this.cboDanGb = new ComboBox();
			this.dgvList = new DataGridView();
			this.pnlRight = new Panel();
			this.splitter = new Splitter();
			this.tcMain = new TabControl();
			this.tabInfo = new TabPage("상품정보");
			this.tabStock = new TabPage("재고현황");
			this.tabBuy = new TabPage("매입내역");
			this.tabSale = new TabPage("매출내역");
			this.tabMove = new TabPage("이동내역");
			this.tabSilsa = new TabPage("실사내역");
			this.tabHist = new TabPage("분류이력");
			this.pnlInfoTop = new Panel();
			this.txtJpCd = new TextBox();
			this.txtJPNM = new TextBox();
			this.txtYakName = new TextBox();
			this.txtCarName = new TextBox();
			this.txtUNIT = new TextBox();
			this.txtDANWI = new TextBox();
			this.txtBOXCNT = new TextBox();
			this.txtStop = new TextBox();
			this.txtVat = new TextBox();
			this.txtSilsa = new TextBox();
			this.txtAncnt = new TextBox();
			this.txtCustInfo = new TextBox();
			this.txtSortInfo = new TextBox();
			this.txtLotInfo = new TextBox();
			this.txtBoxBar = new TextBox();
			this.txtEaBar = new TextBox();
			this.txtLastYmd = new TextBox();
			this.txtSysInfo = new TextBox();
			this.dgvPrice = new DataGridView();
			this.dgvSalePrice = new DataGridView();
			this.dgvBuyPrice = new DataGridView();
			this.pnlStockTop = new Panel();
			this.txtStYY = new TextBox();
			this.txtStMM = new TextBox();
			this.txtStDD = new TextBox();
			this.btnStCal = new Button();
			this.txtEdYY = new TextBox();
			this.txtEdMM = new TextBox();
			this.txtEdDD = new TextBox();
			this.btnEdCal = new Button();
			this.btnStockGo = new Button();
			this.dgvStock = new DataGridView();
			this.dgvBuy = new DataGridView();
			this.dgvSale = new DataGridView();
			this.dgvMove = new DataGridView();
			this.dgvSilsa = new DataGridView();
			this.dgvHist = new DataGridView();
			this.stBar = new StatusStrip();
			this.lblStatus = new ToolStripStatusLabel();
			this.SuspendLayout();
			this.Text = "상품종합조회";
			// The Tag holds the same key that Form_FormClosed passes to RemoveMenuTab.
			this.Tag = "FRMGA0020";
			this.BackColor = Color.FromArgb(240, 242, 248);
			// With AutoScaleMode None, the pixel coordinates below are not rescaled;
			// AppFontManager.Apply runs on the form later, in Form_Shown.
			this.AutoScaleMode = AutoScaleMode.None;
			this.MinimumSize = new Size(1200, 700);
			this.KeyPreview = true;
			this.ImeMode = ImeMode.Hangul;
			this.Size = new Size(1500, 840);

			// ── 툴바 ─────────────────────────────────────────────────
			this.tsMain.BackColor = _hdrBack;
			this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
			this.tsMain.ImageScalingSize = new Size(20, 20);
			this.tsMain.Renderer = new DarkRenderer();
			// Toolbar captions show their shortcut keys, and each icon is a white letter drawn by
			// Ic.
			SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
			SetTsBtn(this.btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
			SetTsBtn(this.btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
			SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
			SetTsBtn(this.btnClose, "종료(ESC)", Ic("C"), Color.FromArgb(140, 30, 30));
			this.tsMain.Items.AddRange(new ToolStripItem[] {
				this.btnSearch, new ToolStripSeparator(), this.btnPrint, this.btnExcel, new ToolStripSeparator(),
				this.btnPrintSetup, this.btnClose });

			// ── 검색 패널 ─────────────────────────────────────────────
			this.pnlSearch.Dock = DockStyle.Top;
			// The panel holds two rows: headers at y 1 with inputs at y 23, and headers at y 64
			// with the class combos at y 88. StyleTb and StyleCbo take x, width and y in that
			// order.
			this.pnlSearch.Height = 118;
			this.pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
			AddHdr(this.pnlSearch, "검색어", 2, 1, 200);
			StyleTb(this.txtSearchNm, 2, 200, 23);
			this.txtSearchNm.ImeMode = ImeMode.Hangul;
			AddHdr(this.pnlSearch, "매입처", 202, 1, 270);
			StyleTb(this.txtCustNm, 202, 170, 23);
			this.txtCustNm.ImeMode = ImeMode.Hangul;
			// The supplier code box sits next to the name; DoCustSearch fills it, and any change
			// to the name text clears it.
			StyleTb(this.txtCustCd, 372, 70, 23);
			StylePick(this.btnPickCust, 442, 23); this.btnPickCust.Text = "…";
			AddHdr(this.pnlSearch, "중단구분", 472, 1, 90);
			StyleCboList(this.cboStopGb, 472, 90, 23);
			this.optSortCode.Text = "코드순"; this.optSortCode.SetBounds(566, 23, 72, 24); this.optSortCode.Font = _tbFont;
			// Name order is checked by default, and LoadCombos checks it again on load.
			this.optSortName.Text = "상품명순"; this.optSortName.SetBounds(640, 23, 84, 24); this.optSortName.Font = _tbFont; this.optSortName.Checked = true;
			this.pnlSearch.Controls.AddRange(new Control[] {
				this.txtSearchNm, this.txtCustNm, this.txtCustCd, this.btnPickCust, this.cboStopGb,
				this.optSortCode, this.optSortName });

			AddHdr(this.pnlSearch, "대분류", 2, 64, 200);
			StyleCbo(this.cboSort1, 2, 200, 88);
			AddHdr(this.pnlSearch, "중분류", 202, 64, 170);
			StyleCbo(this.cboSort2, 202, 170, 88);
			AddHdr(this.pnlSearch, "소분류", 372, 64, 170);
			StyleCbo(this.cboSort3, 372, 170, 88);
			AddHdr(this.pnlSearch, "단가구분", 542, 64, 70);
			StyleCboList(this.cboDanGb, 542, 70, 88);
			this.pnlSearch.Controls.AddRange(new Control[] { this.cboSort1, this.cboSort2, this.cboSort3, this.cboDanGb });

			// ── 좌측 리스트 그리드 ───────────────────────────────────
			ConfigGrid(this.dgvList, 24);
			// The item list docks left at 560 pixels; its seven columns line up with the values
			// ProSearch adds per row.
			this.dgvList.Dock = DockStyle.Left;
			this.dgvList.Width = 560;
			this.dgvList.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
			this.dgvList.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
			this.dgvList.Columns.Add(NewCol("약칭", 100, ContentAlignment.MiddleLeft));
			this.dgvList.Columns.Add(NewCol("배송명", 90, ContentAlignment.MiddleLeft));
			this.dgvList.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
			this.dgvList.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
			this.dgvList.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));

			// The splitter docks left, between the list and the right panel, so dragging it
			// resizes the item list.
			this.splitter.Dock = DockStyle.Left;
			this.splitter.Width = 6;
			this.splitter.BackColor = Color.FromArgb(200, 210, 230);

			this.pnlRight.Dock = DockStyle.Fill;
			this.tcMain.Dock = DockStyle.Fill;
			this.tcMain.Font = _tbFont;
			this.tcMain.ItemSize = new Size(96, 24);

			// The tab grids are built before ApplyGridGroupHeaders, which finds columns by header
			// text and needs them to exist.
			BuildTabInfo();
			BuildTabStock();
			BuildSimpleTab(this.tabBuy, this.dgvBuy, BuyCols());
			BuildSimpleTab(this.tabSale, this.dgvSale, SaleCols());
			BuildSimpleTab(this.tabMove, this.dgvMove, MoveCols());
			BuildSimpleTab(this.tabSilsa, this.dgvSilsa, SilsaCols());
			BuildSimpleTab(this.tabHist, this.dgvHist, HistCols());
			ApplyGridGroupHeaders();

			this.tcMain.TabPages.AddRange(new TabPage[] {
				this.tabInfo, this.tabStock, this.tabBuy, this.tabSale, this.tabMove, this.tabSilsa, this.tabHist });
			this.pnlRight.Controls.Add(this.tcMain);

			// ── 상태바 ────────────────────────────────────────────
			this.stBar.BackColor = _hdrBack;
			this.stBar.SizingGrip = false;
			this.lblStatus.ForeColor = Color.White;
			this.lblStatus.Font = _tbFont;
			this.lblStatus.AutoSize = true;
			this.lblStatus.Spring = true;
			this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			this.stBar.Items.Add(this.lblStatus);

			// The fill panel is added first, so it docks last and takes the space left by the
			// status bar, toolbar, search panel, list and splitter. Among the Top-docked controls,
			// the toolbar ends up above the search panel.
			this.Controls.Add(this.pnlRight);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.dgvList);
			this.Controls.Add(this.pnlSearch);
			this.Controls.Add(this.tsMain);
			this.Controls.Add(this.stBar);

			// Attaches DateInputFormatter to each year, month and day triple that Ymd8 later
			// reads.
			DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
			DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
			// Layout, suspended while the controls were added, resumes here with a single
			// PerformLayout.
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Info tab: a fixed 250-pixel top panel of read-only fields with a grade price grid on its
		/// right, and below it two special price grids split by a movable splitter.
		/// </summary>
		private void BuildTabInfo()
		{
			this.tabInfo.BackColor = Color.FromArgb(240, 242, 248);
			this.pnlInfoTop.Dock = DockStyle.Top;
			this.pnlInfoTop.Height = 250;
			this.pnlInfoTop.BackColor = Color.FromArgb(240, 242, 248);
			this.pnlInfoTop.Padding = new Padding(6);

			// 좌측 라벨/텍스트 박스: 1행씩 26px.
			const int labelX = 8;
			const int fieldX = 78;
			const int rowH = 26;
			const int lblW = 66;
			// r counts rows, and each field's top is r times 26, so the fourth row (r = 3) sits at
			// 78 pixels; adding a field row means one more r++.
			int r = 0;

			AddInfo(this.pnlInfoTop, "코드", labelX, r * rowH, lblW, this.txtJpCd, fieldX, 120);
			AddInfo(this.pnlInfoTop, "단위", fieldX + 130, r * rowH, 44, this.txtDANWI, fieldX + 178, 70);
			AddInfo(this.pnlInfoTop, "입수", fieldX + 256, r * rowH, 44, this.txtBOXCNT, fieldX + 304, 70);
			this.txtBOXCNT.TextAlign = HorizontalAlignment.Right;
			r++;
			AddInfo(this.pnlInfoTop, "품명", labelX, r * rowH, lblW, this.txtJPNM, fieldX, 396);
			r++;
			AddInfo(this.pnlInfoTop, "약칭", labelX, r * rowH, lblW, this.txtYakName, fieldX, 180);
			AddInfo(this.pnlInfoTop, "배송명", fieldX + 188, r * rowH, 50, this.txtCarName, fieldX + 244, 152);
			r++;
			AddInfo(this.pnlInfoTop, "규격", labelX, r * rowH, lblW, this.txtUNIT, fieldX, 396);
			r++;
			AddInfo(this.pnlInfoTop, "분류", labelX, r * rowH, lblW, this.txtSortInfo, fieldX, 396);
			r++;
			AddInfo(this.pnlInfoTop, "매입처", labelX, r * rowH, lblW, this.txtCustInfo, fieldX, 396);
			r++;
			AddInfo(this.pnlInfoTop, "위치", labelX, r * rowH, lblW, this.txtLotInfo, fieldX, 200);
			AddInfo(this.pnlInfoTop, "적정", fieldX + 208, r * rowH, 44, this.txtAncnt, fieldX + 256, 90);
			this.txtAncnt.TextAlign = HorizontalAlignment.Right;
			r++;
			AddInfo(this.pnlInfoTop, "거래", labelX, r * rowH, lblW, this.txtStop, fieldX, 70);
			AddInfo(this.pnlInfoTop, "과세", fieldX + 78, r * rowH, 44, this.txtVat, fieldX + 126, 70);
			AddInfo(this.pnlInfoTop, "실사", fieldX + 204, r * rowH, 44, this.txtSilsa, fieldX + 252, 70);
			AddInfo(this.pnlInfoTop, "최종", fieldX + 330, r * rowH, 44, this.txtLastYmd, fieldX + 378, 100);
			r++;
			AddInfo(this.pnlInfoTop, "박스BC", labelX, r * rowH, lblW, this.txtBoxBar, fieldX, 180);
			AddInfo(this.pnlInfoTop, "낱개BC", fieldX + 188, r * rowH, 50, this.txtEaBar, fieldX + 244, 152);
			r++;
			AddInfo(this.pnlInfoTop, "등록", labelX, r * rowH, lblW, this.txtSysInfo, fieldX, 396);
			r++;

			// 우측 단가 그리드
			ConfigGrid(this.dgvPrice, 22);
			// The grade price grid is placed absolutely, right of the 396-pixel fields, and
			// anchored top and bottom.
			this.dgvPrice.SetBounds(490, 6, 270, 232);
			this.dgvPrice.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.dgvPrice.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));
			this.dgvPrice.Columns.Add(NewCol("박스가", 100, ContentAlignment.MiddleRight));
			this.dgvPrice.Columns.Add(NewCol("낱개가", 100, ContentAlignment.MiddleRight));
			this.pnlInfoTop.Controls.Add(this.dgvPrice);

			this.tabInfo.Controls.Add(this.pnlInfoTop);

			// 하단 특별단가(매출/매입) 2개 그리드.
			var pnlSp = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(240, 242, 248) };
			// Captions for the two special price grids, docked to the top inside their panels.
			var label1 = new Label { Text = "  ▣ 매출처 특별단가 (WJ060)", Dock = DockStyle.Top, Height = 22,
				Font = _lblFont, ForeColor = Color.White, BackColor = _hdrBack, TextAlign = ContentAlignment.MiddleLeft };
			var label2 = new Label { Text = "  ▣ 매입처 특별단가 (WJ070)", Dock = DockStyle.Top, Height = 22,
				Font = _lblFont, ForeColor = Color.White, BackColor = _hdrBack, TextAlign = ContentAlignment.MiddleLeft };

			// The sale panel keeps a fixed width of 420 pixels, and the buy panel fills the rest.
			var pnlSale = new Panel { Dock = DockStyle.Left, Width = 420 };
			ConfigGrid(this.dgvSalePrice, 22);
			this.dgvSalePrice.Dock = DockStyle.Fill;
			AddSpCols(this.dgvSalePrice);
			pnlSale.Controls.Add(this.dgvSalePrice);
			pnlSale.Controls.Add(label1);

			var pnlBuy = new Panel { Dock = DockStyle.Fill };
			ConfigGrid(this.dgvBuyPrice, 22);
			this.dgvBuyPrice.Dock = DockStyle.Fill;
			AddSpCols(this.dgvBuyPrice);
			pnlBuy.Controls.Add(this.dgvBuyPrice);
			pnlBuy.Controls.Add(label2);

			var splitMid = new Splitter { Dock = DockStyle.Left, Width = 6, BackColor = Color.FromArgb(200, 210, 230) };
			// The panels are added in reverse of their on-screen order, because the last one added
			// docks first. The sale panel docks left, then the splitter, and the buy panel fills
			// what remains.
			pnlSp.Controls.Add(pnlBuy);
			pnlSp.Controls.Add(splitMid);
			pnlSp.Controls.Add(pnlSale);
			this.tabInfo.Controls.Add(pnlSp);
			// Moving pnlSp to index 0 makes it dock after pnlInfoTop, so the fill panel takes only
			// the space below the 250-pixel top panel.
			this.tabInfo.Controls.SetChildIndex(pnlSp, 0);
		}

		/// <summary>
		/// Four columns for the special price grids, matching the code, name, box price and unit
		/// price cells that LoadDetail adds.
		/// </summary>
		private static void AddSpCols(DataGridView g)
		{
			g.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
			g.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
			g.Columns.Add(NewCol("박스가", 70, ContentAlignment.MiddleRight));
			g.Columns.Add(NewCol("낱개가", 70, ContentAlignment.MiddleRight));
		}

		/// <summary>
		/// Stock tab: a 36-pixel date bar with start and end boxes, calendar buttons and a reload
		/// button, above a ten-column movement grid.
		/// </summary>
		private void BuildTabStock()
		{
			this.tabStock.BackColor = Color.FromArgb(240, 242, 248);
			this.pnlStockTop.Dock = DockStyle.Top;
			this.pnlStockTop.Height = 36;
			this.pnlStockTop.BackColor = Color.FromArgb(230, 235, 248);
			AddLbl(this.pnlStockTop, "재고기간", 6, 8);
			StyleNum(this.txtStYY, 38, 50, 4);
			StyleNum(this.txtStMM, 90, 36, 4);
			StyleNum(this.txtStDD, 128, 36, 4);
			this.btnStCal.SetBounds(172, 4, 26, 24); StyleSmallBtn(this.btnStCal, "…");
			AddLbl(this.pnlStockTop, "~", 204, 8);
			StyleNum(this.txtEdYY, 216, 50, 4);
			StyleNum(this.txtEdMM, 268, 36, 4);
			StyleNum(this.txtEdDD, 306, 36, 4);
			this.btnEdCal.SetBounds(350, 4, 26, 24); StyleSmallBtn(this.btnEdCal, "…");
			this.btnStockGo.SetBounds(386, 4, 70, 26); StyleSmallBtn(this.btnStockGo, "재고조회");
			this.pnlStockTop.Controls.AddRange(new Control[] {
				this.txtStYY, this.txtStMM, this.txtStDD, this.btnStCal, this.txtEdYY, this.txtEdMM,
				this.txtEdDD, this.btnEdCal, this.btnStockGo });

			ConfigGrid(this.dgvStock, 24);
			this.dgvStock.Dock = DockStyle.Fill;
			this.dgvStock.Columns.Add(NewCol("일자", 90, ContentAlignment.MiddleCenter));
			this.dgvStock.Columns.Add(NewCol("매입", 78, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("이동입고", 78, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("매입반품", 78, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("매출", 78, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("매출반품", 78, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("이동출고", 78, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("조정", 78, ContentAlignment.MiddleRight));
			// A narrow blank spacer at index 8 separates the movement columns from the
			// current-stock column at index 9; it gets no quantity pair.
			this.dgvStock.Columns.Add(NewCol("", 10, ContentAlignment.MiddleRight));
			this.dgvStock.Columns.Add(NewCol("현재고", 90, ContentAlignment.MiddleRight));
			// Each listed source column gets a quantity pair, so _stockQtyPairs ends with eight
			// entries, and LoadStock relies on their order: index 7 is column 9.
			foreach (int srcIdx in new[] { 1, 2, 3, 4, 5, 6, 7, 9 })
				_stockQtyPairs.Add(StockQtyColumns.AddPair(dgvStock, srcIdx, null, 62, 58));
			// The mode is applied once here, and LoadStock applies it again before every fill.
			StockQtyColumns.EnsureMode(dgvStock, _stockQtyPairs, ref _stockQtyBoxMode);

			// The grid is added before the date bar, so the bar docks first at the top and the
			// grid fills the space below.
			this.tabStock.Controls.Add(this.dgvStock);
			this.tabStock.Controls.Add(this.pnlStockTop);
		}

		// 탭별 컬럼 정의 (컬럼 순서 동일):
		//   매입  : (일자, 매입처, 상호, 박스수, 낱개수, 총수량, 박스가, 낱개가, 금액, 합계, 구분)
		//   매출  : 매입과 동일 컬럼.
		//   이동  : (일자, 출고센터, 입고센터, 박스수, 낱개수, 총수량, 박스가, 낱개가, 금액)
		//   실사  : (일자, 센터, 장부박스, 장부낱개, 실사박스, 실사낱개, 과부족박스, 과부족낱개, 참고사항)
		//   분류이력 : (대분류, 중분류, 소분류, 분류명, 체크, 등록자, 수정일)

		// 공통 BuildSimpleTab — TabPage 에 grid 만 붙임.
		private void BuildSimpleTab(TabPage tab, DataGridView g, (string h, int w, ContentAlignment a)[] cols)
		{
			tab.BackColor = Color.FromArgb(240, 242, 248);
			ConfigGrid(g, 24);
			g.Dock = DockStyle.Fill;
			foreach (var col in cols)
				g.Columns.Add(NewCol(col.h, col.w, col.a));
			tab.Controls.Add(g);
		}

		// 단가/수량 컬럼을 그룹 헤더로 묶음.
		// 단가 표시 여부(ProductPriceRule)에 따라 단가 그룹을 붙임.
		private void ApplyGridGroupHeaders()
		{
			try
			{
				// hidePrice holds the negation of ProductPriceRule.HideFor for this form. Price
				// group headers are attached only when it is true, that is, when HideFor returns
				// false.
				bool hidePrice = !ProductPriceRule.HideFor("FRMGA0020");
				bool showBox = ProductPriceRule.ShowBoxQtyFor("FRMGA0020");
				bool showTot = ProductPriceRule.ShowTotQtyFor("FRMGA0020");

				// A group title with two entries; each entry pairs the column header to find with
				// the short label shown under the group.
				var priceGroup = ("단가", new[] { ("박스가", "박스"), ("낱개가", "낱개") });

				if (hidePrice)
				{
					AttachGroupHeader(dgvPrice, priceGroup);
					GridGroupHeader.KeepRowsVisible(dgvPrice, 8, pnlInfoTop);
					AttachGroupHeader(dgvSalePrice, priceGroup);
					AttachGroupHeader(dgvBuyPrice, priceGroup);
				}

				var detailCols = new List<(string header, string sub)>
				{
					("박스수", "박스"),
					("낱개수", "낱개")
				};
				// The quantity group holds the box and loose counts, plus the total when showTot
				// is set, and it is attached only when showBox is set.
				if (showTot) detailCols.Add(("총수량", "총수량"));
				var qtyGroup = new List<(string header, (string, string)[] cols)>();
				if (showBox) qtyGroup.Add(("수량", detailCols.ToArray()));
				if (hidePrice) qtyGroup.Add(priceGroup);

				// The purchase, sale and transfer grids share these header texts, so the same
				// definitions apply to all three; an empty list attaches nothing.
				var detailGrids = new[] { dgvBuy, dgvSale, dgvMove };
				foreach (var g in detailGrids) AttachGroupHeader(g, qtyGroup.ToArray());

				// The stock-count grid's headers depend on the box display setting and are set up
				// separately.
				ApplySilsaQtyMode();
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.ApplyGridGroupHeaders", ex); }
		}

		private void ApplySilsaQtyMode()
		{
			try
			{
				// Runs only when the stock-count grid has its eight leading columns. The mode is
				// recorded first, so LoadSilsa does not reapply it until the setting changes.
				if (dgvSilsa == null || dgvSilsa.Columns.Count < 8) return;
				_silsaBoxDisp = AppSetting.StockBoxDisp();

				// 모드에 따라 컬럼 재명명 + 박스 컬럼 숨김.
				for (int i = 0; i < 3; i++)
				{
					// The column pairs are (2,3) book, (4,5) counted and (6,7) difference; i picks
					// the pair and the matching header text.
					var colBox = dgvSilsa.Columns[2 + i * 2];
					var colEa = dgvSilsa.Columns[3 + i * 2];
					if (_silsaBoxDisp)
					{
						// In box mode a box column is shown again only if it is marked
						// system-hidden; other hidden states are left as they are.
						if (GridColumnChooser.IsSystemHidden(colBox)) GridColumnChooser.SetSystemHidden(colBox, false);
						colEa.HeaderText = _silsaEaHdr[i];
					}
					else
					{
						GridColumnChooser.SetSystemHidden(colBox, true);
						colEa.HeaderText = _silsaTotHdr[i];
					}
				}

				// Group headers are attached only in box mode, after the loose-unit headers have
				// been restored to the texts AttachGroupHeader searches for. In total mode those
				// texts no longer match and the box columns are hidden, so any existing group
				// header is detached.
				if (_silsaBoxDisp)
					AttachGroupHeader(dgvSilsa,
						("장부", new[] { ("장부박스", "박스"), ("장부낱개", "낱개") }),
						("실사", new[] { ("실사박스", "박스"), ("실사낱개", "낱개") }),
						("과부족", new[] { ("과부족박스", "박스"), ("과부족낱개", "낱개") }));
				else
					GridGroupHeader.Detach(dgvSilsa);
			}
			catch (Exception ex) { ErrorLogger.Log("frmGA0020.ApplySilsaQtyMode", ex); }
		}

		/// <summary>
		/// Like FmtN but for a non-nullable total: zero gives an empty cell, and 1500.25 gives
		/// "1,500.25".
		/// </summary>
		static string FmtSilsaTot(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

		/// <summary>
		/// Resolves each group's columns by exact header text, taking the first matching column,
		/// and records the short label for each column index. A group needs at least two matched
		/// columns, so a missing header drops a two-column group instead of attaching it with one
		/// column. When no group is left, GridGroupHeader is not called.
		/// </summary>
		static void AttachGroupHeader(DataGridView g, params (string header, (string, string)[] cols)[] defs)
		{
			var groups = new List<(string, int[])>();
			var subHeaders = new Dictionary<int, string>();
			foreach (var (header, cols) in defs)
			{
				var idxs = new List<int>();
				foreach (var (h, sub) in cols)
				{
					foreach (DataGridViewColumn c in g.Columns)
					{
						if (c.HeaderText == h) { idxs.Add(c.Index); subHeaders[c.Index] = sub; break; }
					}
				}
				if (idxs.Count >= 2) groups.Add((header, idxs.ToArray()));
			}
			if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subHeaders);
		}

		/// <summary>
		/// This column order is the cell order used by LoadBuy and LoadSale, and these header texts
		/// are the ones ApplyGridGroupHeaders matches.
		/// </summary>
		static (string h, int w, ContentAlignment a)[] BuyCols() => new[] {
			("일자", 90, ContentAlignment.MiddleCenter),
			("매입처", 70, ContentAlignment.MiddleLeft),
			("상호", 180, ContentAlignment.MiddleLeft),
			("박스수", 60, ContentAlignment.MiddleRight),
			("낱개수", 60, ContentAlignment.MiddleRight),
			("총수량", 70, ContentAlignment.MiddleRight),
			("박스가", 80, ContentAlignment.MiddleRight),
			("낱개가", 80, ContentAlignment.MiddleRight),
			("금액", 90, ContentAlignment.MiddleRight),
			("합계", 90, ContentAlignment.MiddleRight),
			("구분", 60, ContentAlignment.MiddleCenter),
		};

		static (string h, int w, ContentAlignment a)[] SaleCols() => BuyCols(); // 매입과 컬럼 동일.

		/// <summary>
		/// Uses the same quantity and price headers as purchases, so the shared group definitions
		/// attach to the transfer grid too.
		/// </summary>
		static (string h, int w, ContentAlignment a)[] MoveCols() => new[] {
			("일자", 90, ContentAlignment.MiddleCenter),
			("출고센터", 80, ContentAlignment.MiddleLeft),
			("입고센터", 80, ContentAlignment.MiddleLeft),
			("박스수", 60, ContentAlignment.MiddleRight),
			("낱개수", 60, ContentAlignment.MiddleRight),
			("총수량", 70, ContentAlignment.MiddleRight),
			("박스가", 80, ContentAlignment.MiddleRight),
			("낱개가", 80, ContentAlignment.MiddleRight),
			("금액", 90, ContentAlignment.MiddleRight),
		};

		/// <summary>
		/// The six quantity columns must stay at indexes 2 to 7 in book, counted, difference order,
		/// because ApplySilsaQtyMode and LoadSilsa address them by position.
		/// </summary>
		static (string h, int w, ContentAlignment a)[] SilsaCols() => new[] {
			("일자", 90, ContentAlignment.MiddleCenter),
			("센터", 70, ContentAlignment.MiddleLeft),
			("장부박스", 80, ContentAlignment.MiddleRight),
			("장부낱개", 80, ContentAlignment.MiddleRight),
			("실사박스", 80, ContentAlignment.MiddleRight),
			("실사낱개", 80, ContentAlignment.MiddleRight),
			("과부족박스", 80, ContentAlignment.MiddleRight),
			("과부족낱개", 80, ContentAlignment.MiddleRight),
			("참고사항", 160, ContentAlignment.MiddleLeft),
		};

		/// <summary>
		/// Seven columns matching the values LoadHist adds per row.
		/// </summary>
		static (string h, int w, ContentAlignment a)[] HistCols() => new[] {
			("대분류", 60, ContentAlignment.MiddleCenter),
			("중분류", 60, ContentAlignment.MiddleCenter),
			("소분류", 60, ContentAlignment.MiddleCenter),
			("분류명", 280, ContentAlignment.MiddleLeft),
			("체크", 50, ContentAlignment.MiddleRight),
			("등록자", 120, ContentAlignment.MiddleLeft),
			("수정일", 150, ContentAlignment.MiddleLeft),
		};

		// ── 컨트롤 헬퍼 ─────────────────────────────────────
		void AddLbl(Control parent, string text, int x, int y)
		{
			var l = new Label
			{
				Text = text, Font = _lblFont, AutoSize = false,
				ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
				BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
			};
			// The width is the measured text plus 14 pixels, so captions fit their text at a fixed
			// height of 20 pixels.
			l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
			parent.Controls.Add(l);
		}

		void AddHdr(Control parent, string text, int x, int y, int w)
		{
			var l = new Label
			{
				Text = text, Font = _lblFont, AutoSize = false,
				ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
				BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
			};
			// Same label style as AddLbl but with a given width, used as headers above the search
			// inputs.
			l.SetBounds(x, y, w, 22);
			parent.Controls.Add(l);
		}

		void AddInfo(Control parent, string lbl, int lx, int ly, int lw, TextBox tb, int tx, int tw)
		{
			// The caption is placed 3 pixels below the row top to line up with the 22-pixel box.
			// The box is made read-only and taken out of the tab order, since the info tab only
			// displays data.
			parent.Controls.Add(new Label
			{
				Text = lbl, Left = lx, Top = ly + 3, Width = lw, Height = 20,
				Font = _lblFont, ForeColor = Color.FromArgb(50, 60, 80),
				TextAlign = ContentAlignment.MiddleLeft
			});
			tb.SetBounds(tx, ly, tw, 22);
			tb.Font = _tbFont;
			tb.ReadOnly = true;
			tb.BackColor = Color.FromArgb(248, 249, 252);
			tb.BorderStyle = BorderStyle.FixedSingle;
			tb.TabStop = false;
			parent.Controls.Add(tb);
		}

		static void StyleTb(TextBox tb, int x, int w, int y)
		{
			// The parameter order is x, width, y, and the height is fixed at 24.
			tb.SetBounds(x, y, w, 24);
			tb.Font = _tbFont;
			tb.BorderStyle = BorderStyle.FixedSingle;
			tb.BackColor = Color.White;
		}

		static void StyleNum(TextBox tb, int x, int w, int y)
		{
			StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right;
		}

		static void StyleCbo(ComboBox cbo, int x, int w, int y)
		{
			// DropDown keeps the class combos editable, so CodeOf also reads typed codes;
			// StyleCboList uses DropDownList for fixed choices.
			cbo.SetBounds(x, y, w, 24);
			cbo.Font = _tbFont;
			cbo.DropDownStyle = ComboBoxStyle.DropDown;
		}

		static void StyleCboList(ComboBox cbo, int x, int w, int y)
		{
			cbo.SetBounds(x, y, w, 24);
			cbo.Font = _tbFont;
			cbo.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		static void StylePick(Button b, int x, int y)
		{
			b.SetBounds(x, y, 30, 24);
			b.FlatStyle = FlatStyle.Flat;
			b.BackColor = Color.FromArgb(60, 80, 120);
			b.ForeColor = Color.White;
			b.TabStop = false;
		}

		static void StyleSmallBtn(Button b, string text)
		{
			b.Text = text;
			b.FlatStyle = FlatStyle.Flat;
			b.BackColor = Color.FromArgb(60, 80, 120);
			b.ForeColor = Color.White;
			b.TabStop = false;
			b.Font = new Font("굴림", 9f, FontStyle.Bold);
		}

		private void ConfigGrid(DataGridView g, int rowH)
		{
			// Common grid look: read-only, single full-row selection, no user row adding or
			// deleting, fixed column widths and navy headers. The alternating style is white, so
			// all rows share one background.
			g.BackgroundColor = Color.White;
			g.BorderStyle = BorderStyle.None;
			g.RowHeadersVisible = false;
			g.AllowUserToAddRows = false;
			g.AllowUserToDeleteRows = false;
			g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			g.MultiSelect = false;
			g.ReadOnly = true;
			g.Font = _tbFont;
			g.GridColor = Color.FromArgb(210, 215, 230);
			g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			g.EnableHeadersVisualStyles = false;
			g.ColumnHeadersHeight = 28;
			g.RowTemplate.Height = rowH;
			var hs = g.ColumnHeadersDefaultCellStyle;
			hs.BackColor = _hdrBack;
			hs.ForeColor = Color.White;
			hs.Font = _tbFont;
			hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
			g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
			g.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
			g.DefaultCellStyle.SelectionForeColor = Color.Black;
			g.DefaultCellStyle.ForeColor = Color.Black;
		}

		private static DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
		{
			// Only centre and right alignments are mapped; any other value stays middle-left.
			DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
			switch (align)
			{
				case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
				case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
			}
			// Columns are not sortable, so rows stay in loaded order, which the stock tab's
			// running total depends on.
			var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width, SortMode = DataGridViewColumnSortMode.NotSortable };
			col.DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = a, ForeColor = Color.Black, Padding = new Padding(3, 0, 3, 0)
			};
			return col;
		}

		private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
		{
			// Fixed 110 by 32 buttons, with the icon on the left and the caption on the right over
			// the given background colour.
			b.Text = txt;
			b.AutoSize = false;
			b.Size = new Size(110, 32);
			b.Image = icon;
			b.ImageAlign = ContentAlignment.MiddleLeft;
			b.TextAlign = ContentAlignment.MiddleRight;
			b.BackColor = bg;
			b.ForeColor = Color.White;
			b.Font = _tbFont;
			b.Padding = new Padding(4, 0, 8, 0);
		}

		private static Image Ic(string letter)
		{
			// Draws one white letter, centred, on a new 20-pixel bitmap whose pixels start
			// transparent; the bitmap is returned and kept as the button's image.
			var bmp = new Bitmap(20, 20);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				using (var f = new Font("굴림", 10f, FontStyle.Bold))
				using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
					g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
			}
			return bmp;
		}

		// ═══════════ 컨트롤 정의 ═══════════
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Disposes the component container, when there is one, before the base form
				// releases its controls.
				if (disposing && components != null)
					components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// The constructor calls this empty method just before InitializeComponent_Impl, which
		/// builds the controls.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		}


		private ToolStrip _tsMain;

		internal ToolStrip tsMain
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _tsMain;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_tsMain = value;
			}
		}

		private ToolStripButton _btnSearch;

		/// <summary>
		/// Assigning a button detaches the click handler from the previous one and attaches it to
		/// the new one, so the current instance carries the handler once. The same pattern repeats
		/// in the properties below, and Synchronized puts the setter under a lock.
		/// </summary>
		internal ToolStripButton btnSearch
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnSearch;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnSearch != null)
				{
					_btnSearch.Click -= btnSearch_Click;
				}

				_btnSearch = value;
				if (_btnSearch != null)
				{
					_btnSearch.Click += btnSearch_Click;
				}
			}
		}
		private ToolStripButton _btnPrint;

		internal ToolStripButton btnPrint
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnPrint;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnPrint != null)
				{
					_btnPrint.Click -= btnPrint_Click;
				}

				_btnPrint = value;
				if (_btnPrint != null)
				{
					_btnPrint.Click += btnPrint_Click;
				}
			}
		}
		private ToolStripButton _btnExcel;

		internal ToolStripButton btnExcel
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnExcel;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnExcel != null)
				{
					_btnExcel.Click -= btnExcel_Click;
				}

				_btnExcel = value;
				if (_btnExcel != null)
				{
					_btnExcel.Click += btnExcel_Click;
				}
			}
		}
		private ToolStripButton _btnPrintSetup;

		internal ToolStripButton btnPrintSetup
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnPrintSetup;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnPrintSetup != null)
				{
					_btnPrintSetup.Click -= btnPrintSetup_Click;
				}

				_btnPrintSetup = value;
				if (_btnPrintSetup != null)
				{
					_btnPrintSetup.Click += btnPrintSetup_Click;
				}
			}
		}
		private ToolStripButton _btnClose;

		internal ToolStripButton btnClose
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnClose;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnClose != null)
				{
					_btnClose.Click -= btnClose_Click;
				}

				_btnClose = value;
				if (_btnClose != null)
				{
					_btnClose.Click += btnClose_Click;
				}
			}
		}

        private TextBox _txtSearchNm;

		internal TextBox txtSearchNm
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtSearchNm;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_txtSearchNm != null)
				{
					_txtSearchNm.KeyDown -= txtSearchNm_KeyDown;
				}

				_txtSearchNm = value;
				if (_txtSearchNm != null)
				{
					_txtSearchNm.KeyDown += txtSearchNm_KeyDown;
				}
			}
		}
		private TextBox _txtCustNm;

		/// <summary>
		/// Carries two handlers: KeyDown starts the supplier lookup, and TextChanged clears the
		/// supplier code.
		/// </summary>
		internal TextBox txtCustNm
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtCustNm;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_txtCustNm != null)
				{
					_txtCustNm.KeyDown -= txtCustNm_KeyDown;
					_txtCustNm.TextChanged -= txtCustNm_TextChanged;
				}

				_txtCustNm = value;
				if (_txtCustNm != null)
				{
					_txtCustNm.KeyDown += txtCustNm_KeyDown;
					_txtCustNm.TextChanged += txtCustNm_TextChanged;
				}
			}
		}
		private TextBox _txtCustCd;

		/// <summary>
		/// No handler here; DoCustSearch and txtCustNm_TextChanged write its text, and ProSearch
		/// reads it.
		/// </summary>
		internal TextBox txtCustCd
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtCustCd;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtCustCd = value;
			}
		}
		private Button _btnPickCust;

		internal Button btnPickCust
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnPickCust;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnPickCust != null)
				{
					_btnPickCust.Click -= btnPickCust_Click;
				}

				_btnPickCust = value;
				if (_btnPickCust != null)
				{
					_btnPickCust.Click += btnPickCust_Click;
				}
			}
		}
		private ComboBox _cboStopGb;

		internal ComboBox cboStopGb
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _cboStopGb;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_cboStopGb != null)
				{
					_cboStopGb.KeyDown -= cbo_KeyDown;
				}

				_cboStopGb = value;
				if (_cboStopGb != null)
				{
					_cboStopGb.KeyDown += cbo_KeyDown;
				}
			}
		}
		private ComboBox _cboSort1;

		/// <summary>
		/// SelectedIndexChanged drives the cascade to the mid-class combo, and KeyDown runs the
		/// search on Enter.
		/// </summary>
		internal ComboBox cboSort1
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _cboSort1;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_cboSort1 != null)
				{
					_cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged;
					_cboSort1.KeyDown -= cbo_KeyDown;
				}

				_cboSort1 = value;
				if (_cboSort1 != null)
				{
					_cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
					_cboSort1.KeyDown += cbo_KeyDown;
				}
			}
		}
		private ComboBox _cboSort2;

		internal ComboBox cboSort2
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _cboSort2;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_cboSort2 != null)
				{
					_cboSort2.SelectedIndexChanged -= cboSort2_SelectedIndexChanged;
					_cboSort2.KeyDown -= cbo_KeyDown;
				}

				_cboSort2 = value;
				if (_cboSort2 != null)
				{
					_cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
					_cboSort2.KeyDown += cbo_KeyDown;
				}
			}
		}
		private ComboBox _cboSort3;

		/// <summary>
		/// Only the Enter search is wired, since no lower class level depends on the sub class.
		/// </summary>
		internal ComboBox cboSort3
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _cboSort3;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_cboSort3 != null)
				{
					_cboSort3.KeyDown -= cbo_KeyDown;
				}

				_cboSort3 = value;
				if (_cboSort3 != null)
				{
					_cboSort3.KeyDown += cbo_KeyDown;
				}
			}
		}
		private RadioButton _optSortCode;

		internal RadioButton optSortCode
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _optSortCode;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_optSortCode = value;
			}
		}
		private RadioButton _optSortName;

		internal RadioButton optSortName
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _optSortName;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_optSortName = value;
			}
		}
		private ComboBox _cboDanGb;

		internal ComboBox cboDanGb
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _cboDanGb;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_cboDanGb = value;
			}
		}
		private DataGridView _dgvList;

		/// <summary>
		/// SelectionChanged is wired as soon as the list is created, which is why the handler
		/// checks _formShown itself.
		/// </summary>
		internal DataGridView dgvList
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvList;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_dgvList != null)
				{
					_dgvList.SelectionChanged -= dgvList_SelectionChanged;
				}

				_dgvList = value;
				if (_dgvList != null)
				{
					_dgvList.SelectionChanged += dgvList_SelectionChanged;
				}
			}
		}
		private TabControl _tcMain;

		/// <summary>
		/// Tab changes reload the selected tab through tcMain_SelectedIndexChanged.
		/// </summary>
		internal TabControl tcMain
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _tcMain;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_tcMain != null)
				{
					_tcMain.SelectedIndexChanged -= tcMain_SelectedIndexChanged;
				}

				_tcMain = value;
				if (_tcMain != null)
				{
					_tcMain.SelectedIndexChanged += tcMain_SelectedIndexChanged;
				}
			}
		}
		private TextBox _txtJpCd;

		internal TextBox txtJpCd
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtJpCd;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtJpCd = value;
			}
		}

		private TextBox _txtJPNM;

		internal TextBox txtJPNM
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtJPNM;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtJPNM = value;
			}
		}
		private TextBox _txtYakName;

		internal TextBox txtYakName
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtYakName;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtYakName = value;
			}
		}
		private TextBox _txtCarName;

		internal TextBox txtCarName
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtCarName;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtCarName = value;
			}
		}
		private TextBox _txtUNIT;

		internal TextBox txtUNIT
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtUNIT;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtUNIT = value;
			}
		}
		private TextBox _txtDANWI;

		internal TextBox txtDANWI
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtDANWI;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtDANWI = value;
			}
		}
		private TextBox _txtBOXCNT;

		/// <summary>
		/// Display box whose text LoadSilsa parses as units per box.
		/// </summary>
		internal TextBox txtBOXCNT
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtBOXCNT;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtBOXCNT = value;
			}
		}
		private TextBox _txtStop;

		internal TextBox txtStop
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtStop;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtStop = value;
			}
		}
		private TextBox _txtVat;

		internal TextBox txtVat
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtVat;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtVat = value;
			}
		}
		private TextBox _txtSilsa;

		internal TextBox txtSilsa
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtSilsa;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtSilsa = value;
			}
		}
		private TextBox _txtAncnt;

		internal TextBox txtAncnt
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtAncnt;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtAncnt = value;
			}
		}
		private TextBox _txtCustInfo;

		internal TextBox txtCustInfo
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtCustInfo;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtCustInfo = value;
			}
		}

        private TextBox _txtSortInfo;

		internal TextBox txtSortInfo
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtSortInfo;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtSortInfo = value;
			}
		}
		private TextBox _txtLotInfo;

		internal TextBox txtLotInfo
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtLotInfo;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtLotInfo = value;
			}
		}
		private TextBox _txtBoxBar;

		internal TextBox txtBoxBar
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtBoxBar;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtBoxBar = value;
			}
		}
		private TextBox _txtEaBar;

		internal TextBox txtEaBar
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtEaBar;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtEaBar = value;
			}
		}
		private TextBox _txtLastYmd;

		internal TextBox txtLastYmd
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtLastYmd;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtLastYmd = value;
			}
		}
		private TextBox _txtSysInfo;

		internal TextBox txtSysInfo
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtSysInfo;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtSysInfo = value;
			}
		}
		private DataGridView _dgvPrice;

		internal DataGridView dgvPrice
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvPrice;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvPrice = value;
			}
		}
		private DataGridView _dgvSalePrice;

		internal DataGridView dgvSalePrice
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvSalePrice;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvSalePrice = value;
			}
		}
		private DataGridView _dgvBuyPrice;

		internal DataGridView dgvBuyPrice
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvBuyPrice;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvBuyPrice = value;
			}
		}
		private TextBox _txtStYY;

		internal TextBox txtStYY
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtStYY;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtStYY = value;
			}
		}
		private TextBox _txtStMM;

		internal TextBox txtStMM
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtStMM;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtStMM = value;
			}
		}
		private TextBox _txtStDD;

		internal TextBox txtStDD
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtStDD;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtStDD = value;
			}
		}
		private Button _btnStCal;

		internal Button btnStCal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnStCal;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnStCal != null)
				{
					_btnStCal.Click -= btnStCal_Click;
				}

				_btnStCal = value;
				if (_btnStCal != null)
				{
					_btnStCal.Click += btnStCal_Click;
				}
			}
		}
		private TextBox _txtEdYY;

		internal TextBox txtEdYY
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtEdYY;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtEdYY = value;
			}
		}
		private TextBox _txtEdMM;

		internal TextBox txtEdMM
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtEdMM;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtEdMM = value;
			}
		}
		private TextBox _txtEdDD;

		internal TextBox txtEdDD
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _txtEdDD;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtEdDD = value;
			}
		}
		private Button _btnEdCal;

		internal Button btnEdCal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnEdCal;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnEdCal != null)
				{
					_btnEdCal.Click -= btnEdCal_Click;
				}

				_btnEdCal = value;
				if (_btnEdCal != null)
				{
					_btnEdCal.Click += btnEdCal_Click;
				}
			}
		}
		private Button _btnStockGo;

		/// <summary>
		/// Clicking reloads only the stock tab for the current item, using the edited date range.
		/// </summary>
		internal Button btnStockGo
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _btnStockGo;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnStockGo != null)
				{
					_btnStockGo.Click -= btnStockGo_Click;
				}

				_btnStockGo = value;
				if (_btnStockGo != null)
				{
					_btnStockGo.Click += btnStockGo_Click;
				}
			}
		}
		private DataGridView _dgvStock;

		internal DataGridView dgvStock
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvStock;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvStock = value;
			}
		}
		private DataGridView _dgvBuy;

		internal DataGridView dgvBuy
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvBuy;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvBuy = value;
			}
		}
		private DataGridView _dgvSale;

		internal DataGridView dgvSale
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvSale;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvSale = value;
			}
		}
		private DataGridView _dgvMove;

		internal DataGridView dgvMove
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvMove;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvMove = value;
			}
		}
		private DataGridView _dgvSilsa;

		internal DataGridView dgvSilsa
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvSilsa;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvSilsa = value;
			}
		}
		private DataGridView _dgvHist;

		internal DataGridView dgvHist
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _dgvHist;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_dgvHist = value;
			}
		}
		private StatusStrip _stBar;

		internal StatusStrip stBar
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _stBar;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_stBar = value;
			}
		}
		private ToolStripStatusLabel _lblStatus;

		/// <summary>
		/// Every search and loader rewrites this text with the current item, period or row count.
		/// </summary>
		internal ToolStripStatusLabel lblStatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _lblStatus;
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblStatus = value;
			}
		}
		#endregion
	}
}

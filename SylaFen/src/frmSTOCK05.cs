/*
 * Shows a stock-count ledger: the user picks a date range, a logistics center and optionally a
 * product, and ProSearch fills a read-only grid with one row per ledger entry. Rows come from the
 * local StockService when QuatafenApiClient is not logged in, and from the API when it is.
 * InitializeComponent_Impl builds the layout in code, and its property setters attach the event
 * handlers as each control is assigned. A box-display setting decides how quantities appear: as
 * three box/ea column pairs under group headers, or as single totals. ApplyQtyMode keeps the
 * columns in step with that setting. Window bounds are saved to the registry and restored from it.
 */
namespace SylaFen;

using System;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

// ============================================================================
// 프로그램  : frmSTOCK05.cs
// 설명      : 재고조사원장 (기간×물류센터×품번 재고조사 내역)
// ============================================================================
public partial class frmSTOCK05 : System.Windows.Forms.Form
{
	/// <summary>
	/// Builds the controls first, so every field exists before Load, Shown, FormClosed and Resize
	/// are hooked.
	/// </summary>
	public frmSTOCK05() : base()
	{
		// 이 호출은 Windows Form 디자이너에 필요합니다.
		InitializeComponent();
		// Creates and wires every control; the empty designer InitializeComponent above adds
		// nothing.
		InitializeComponent_Impl();
			this.Load += new System.EventHandler(this.Form_Load);
			this.Shown += new System.EventHandler(this.Form_Shown);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_FormClosed);
			this.Resize += new System.EventHandler(this.Form_Resize);
}
		
	
	/// <summary>
	/// Restores the saved bounds first, then fills the center combo, then sets the default dates;
	/// ProSearch relies on the combo and date boxes filled here.
	/// </summary>
	private void Form_Load(System.Object eventSender, System.EventArgs eventArgs)
	{
		RestoreSettings();
		LoadCombos();
		InitDateInputs();
	}
	
	/// <summary>
	/// Stays false until the form is first shown. This keeps Form_Resize from saving bounds while
	/// RestoreSettings' SetBounds and the initial layout are still firing Resize.
	/// </summary>
	private bool _formShown;
	private void Form_Shown(object sender, System.EventArgs e)
	{
		_formShown = true;
		_txtStYY.Focus(); // 조회일자 년 — 포커스만
	}
	/// <summary>
	/// Skips saving while minimized, so the minimized bounds never overwrite good ones. It then
	/// removes this form's tab from the MDI parent, using the same key as the Tag set in
	/// InitializeComponent_Impl.
	/// </summary>
	private void Form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
	{
		if (this.WindowState != FormWindowState.Minimized)
			SaveSettings();
		if (MdiParent is frmMain mn)
		{
			mn.RemoveMenuTab("FRMSTOCK05");
		}
	}
	
	/// <summary>
	/// Saves bounds on every resize after the first show, so a crash still leaves the last size
	/// stored; minimized states are ignored.
	/// </summary>
	private void Form_Resize(object sender, System.EventArgs e)
	{
		if (!_formShown || this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
		{
			return;
		}
		SaveSettings();
	}
	/// <summary>
	/// Handles the toolbar shortcuts at form level before the focused control sees them, and
	/// returning true stops any further handling. F1 is absent here, so it reaches txtJpNm_KeyDown.
	/// </summary>
	protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
			switch (keyData)
			{
				case System.Windows.Forms.Keys.F6:
					ProSearch(); return true;
				case System.Windows.Forms.Keys.F9:
					GridReportHelper.PrintGrid(this, _dgv, "재고조사원장", BuildCond()); return true;
				case System.Windows.Forms.Keys.F10:
					GridReportHelper.ExcelExport(this, _dgv, "재고조사원장", BuildCond()); return true;
				case System.Windows.Forms.Keys.F12:
					AppGlobals.ShowPrinterSetupDialog(this); return true;
				case System.Windows.Forms.Keys.Escape:
					this.Close(); return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	/// <summary>
	/// Defaults to day 01 through day 31 of the current month, with the year and month taken from
	/// DateTime.Now. The boxes hold plain text, and ProSearch pads them later.
	/// </summary>
	private void InitDateInputs()
	{
		var now = DateTime.Now;
		_txtStYY.Text = now.ToString("yyyy"); _txtStMM.Text = now.ToString("MM"); _txtStDD.Text = "01";
		_txtEdYY.Text = now.ToString("yyyy"); _txtEdMM.Text = now.ToString("MM"); _txtEdDD.Text = "31";
	}
	// 달력은 SaleReportHelper 공용 (버튼 기준 위치)
	private void btnCalSt_Click(object sender, System.EventArgs e)
	{
		// Both picker buttons share one helper, which writes the picked date back into the three
		// boxes passed in.
		SaleReportHelper.ShowDatePicker(_btnCalSt, _txtStYY, _txtStMM, _txtStDD);
	}
	private void btnCalEd_Click(object sender, System.EventArgs e)
	{
		SaleReportHelper.ShowDatePicker(_btnCalEd, _txtEdYY, _txtEdMM, _txtEdDD);
	}
	/// <summary>
	/// Fills the center combo from WJ010 rows for the current business unit, ordered by code.
	/// Dapper maps the two selected columns by position into the tuple.
	/// </summary>
	private void LoadCombos()
	{
		// 물류센터 — WJ010 M
		_cboCenterCd.Items.Clear();
		try
		{
			using var conn = DbHelper.GetMainConnection();
			// Each item is shown as code and name joined by a space, so CodeOf can split the code
			// back off at the first space. This only works while codes contain no spaces.
			foreach (var r in conn.Query<(string Code, string Name)>(
				"SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
				new { S = AppGlobals.SaupCd }))
				_cboCenterCd.Items.Add($"{r.Code} {r.Name}".Trim());
		}
		catch (Exception ex) { ErrorLogger.Log("frmSTOCK05.LoadCombos", ex); }
		// If the query fails or returns nothing, the combo stays empty and CodeOf yields "", so
		// searches run with an empty center.
		if (_cboCenterCd.Items.Count > 0) _cboCenterCd.SelectedIndex = 0;
	}

	// 물류센터 콤보 → 코드만
	private static string CodeOf(ComboBox cbo)
	{
		// Takes the text before the first space. For example, "C01 Main" gives "C01", "C01" alone
		// gives "C01", and empty text gives "". Because of the Trim, a found space is always past
		// index 0.
		var t = (cbo.Text ?? "").Trim();
		if (t.Length == 0) return "";
		int sp = t.IndexOf(' ');
		return sp > 0 ? t.Substring(0, sp) : t;
	}
	// ── 품명 검색 (품명 TextChanged 가 품번·규격 초기화) ──
	private void txtJpNm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// Enter and F1 both run DoJpSearch. SuppressKeyPress keeps the key out of the single-line
		// box, and F1 also sets Handled.
		switch (e.KeyCode)
		{
			case Keys.Enter:
				e.SuppressKeyPress = true;
				DoJpSearch();
				break;
			case Keys.F1:
				e.SuppressKeyPress = true; e.Handled = true;
				DoJpSearch();
				break;
		}
	}

	private void txtJpNm_TextChanged(object sender, System.EventArgs e)
	{
		// Changing the name also clears the code and spec, so the next search is not filtered by
		// a stale product.
		_txtJpCd.Text = "";
		// _txtUnit is the read-only alias of txtUnit declared near the end of the class.
		_txtUnit.Text = "";
	}

	/// <summary>F1/Enter: 품명 공백이면 전체 재고조사원장 조회(F6 동일).
	/// 값 있으면 품명검색창 — 미선택/취소 시 품명 필드로 포커스 유지.
	/// 확정 시 선택 품목으로 F6 조회 수행.</summary>
	private void DoJpSearch()
	{
		// Null or whitespace text counts as empty and falls through to a full ProSearch.
		string nm = (_txtJpNm.Text ?? "").Trim();
		if (nm.Length == 0)
		{
			ProSearch();
			return;
		}
		try
		{
			// The helper is passed only the name, with its other filter arguments empty. A null
			// result means nothing was chosen.
			var info = JepumSearchHelper.Search(nm, "", "", "", "", "", this, false);
			if (info == null) // 미선택/취소
			{
				_txtJpCd.Text = "";
				_txtUnit.Text = "";
				_txtJpNm.Focus();
				_txtJpNm.SelectAll();
				return;
			}
			// The name must be set before the code and spec. Setting it fires txtJpNm_TextChanged,
			// which blanks those two boxes, so the reverse order would lose the chosen product.
			_txtJpNm.Text = info.JpNm;
			_txtJpCd.Text = info.JpCd;
			_txtUnit.Text = info.Unit;
			// This is the only place a product code is written. Any later edit of the name clears
			// it again, so a search is product-filtered only right after a pick.
			ProSearch(); // 확정 직후 조회
			_txtJpNm.Focus(); // 품명으로 포커스
		}
		catch (Exception ex) { ErrorLogger.Log("frmSTOCK05.DoJpSearch", ex); }
	}
	// ── 날짜 입력 ──
	private void ymd_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// Only Enter moves focus. It walks start year, month, day, then end year, month, day, and
		// lands on the center combo; from there cboCenterCd_KeyDown moves on to the name box.
		if (e.KeyCode != System.Windows.Forms.Keys.Enter) return;
		e.SuppressKeyPress = true;
		if (sender == _txtStYY) { _txtStMM.Focus(); _txtStMM.SelectAll(); }
		if (sender == _txtStMM) { _txtStDD.Focus(); _txtStDD.SelectAll(); }
		if (sender == _txtStDD) { _txtEdYY.Focus(); _txtEdYY.SelectAll(); }
		if (sender == _txtEdYY) { _txtEdMM.Focus(); _txtEdMM.SelectAll(); }
		if (sender == _txtEdMM) { _txtEdDD.Focus(); _txtEdDD.SelectAll(); }
		if (sender == _txtEdDD) _cboCenterCd.Focus();
	}

	// Enter 이동 직후 새 컨트롤 텍스트 전체 선택
	private void txt_Enter(object sender, System.EventArgs e)
	{
		// 포커스 처리 중 재진입 방지: BeginInvoke 로 지연 실행 후 SelectAll
		if (sender is TextBox tb)
			this.BeginInvoke(new System.Action(() => tb.SelectAll()));
	}

	// 물류센터 콤보 Enter → 품명 이동
	private void cboCenterCd_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// Completes the Enter chain from the date boxes. SuppressKeyPress stops the combo from
		// acting on the key.
		if (e.KeyCode == System.Windows.Forms.Keys.Enter) { e.SuppressKeyPress = true; _txtJpNm.Focus(); }
	}
	// ═══════════════════════════════════════════════════════════════
	//  조회
	// ═══════════════════════════════════════════════════════════════
	private void ProSearch()
	{
		// 품명 비움 → 품번·규격 초기화, 전체조회
		if (_txtJpNm.Text.Trim().Length == 0) { _txtJpCd.Text = ""; _txtUnit.Text = ""; }

		// Year, month and day boxes are joined, month and day padded to two digits, so "2025", "3"
		// and "1" give "20250301".
		// Left padding with zeros only applies when the joined text is shorter than 8 characters.
		string startYmd = (_txtStYY.Text.Trim() + _txtStMM.Text.Trim().PadLeft(2, '0') + _txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		// "25", "3" and "1" join to "250301", six characters, which becomes "00250301" after
		// padding. Text already 8 characters or longer is sent unchanged.
		string asOfYmd = (_txtEdYY.Text.Trim() + _txtEdMM.Text.Trim().PadLeft(2, '0') + _txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		// An empty combo yields "", and an empty product box yields ""; both are passed into the
		// query as they stand.
		string center = CodeOf(_cboCenterCd);
		string jpcd = _txtJpCd.Text.Trim();
		try
		{
			// The setting is read again on every search. The columns are rebuilt only when it
			// differs from the mode last applied, which _boxDisp records.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			// 수량단위 표시 설정(BOX_DISP) → 박스/낱개 열 구성
			bool wantBox = AppSetting.StockBoxDisp();
			if (wantBox != _boxDisp)
				ApplyQtyMode();

			// Layout is suspended while rows are added; the finally block resumes it and resets
			// the cursor on both success and error.
			_dgv.SuspendLayout();
			_dgv.Rows.Clear();
			int rows = 0;

			var q = new SylaFen.Core.Models.StockQuery
			{
				PeriodStartYmd = startYmd,
				AsOfYmd = asOfYmd,
				Center = center,
				StartJpCd = jpcd,
				Saup = AppGlobals.SaupCd,
			};

			System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.InventoryLedgerRow> invRows;
			// Picks the data source: a logged-out session builds a StockService over a repository
			// on the WinForms connection provider, while a logged-in session calls the API.
			if (!QuatafenApiClient.Instance.IsLoggedIn)
			{
				var invSvcSt = new SylaFen.Core.Services.StockService(
					new SylaFen.Core.Data.StockRepository(
						WinFormsDbConnectionProvider.Instance));
				invRows = invSvcSt.GetInventoryLedger(q).Rows;
			}
			else
			{
				// Blocks the UI thread until the API call finishes; only the returned Rows are
				// used.
				var invRes = QuatafenApiClient.Instance.GetInventoryLedgerAsync(q).GetAwaiter().GetResult();
				invRows = invRes.Rows;
			}

			foreach (var row in invRows)
			{
				// An 8-character date such as "20250301" is shown as "2025-03-01"; any other
				// length is shown trimmed but unchanged.
				string ymd = (row.ymd ?? "").Trim();
				if (ymd.Length == 8)
					ymd = $"{ymd.Substring(0,4)}-{ymd.Substring(4,2)}-{ymd.Substring(6,2)}";
				// 낱개 열 표시: 박스 모드 = 원자료 낱개, 낱개 모드 = 박스×입수+낱개 총량(0 → 빈칸)
				string hunea, silsaea, buea;
				// Box mode shows the raw ea values. Unit mode folds each box/ea pair with the
				// row's cnt through QtyRule.CalcTot, treating null as 0. FmtTot then blanks a zero
				// total, where FmtN would print "0".
				if (_boxDisp)
				{
					// 박스 모드: 원자료 낱개와 낱개 열 일치(변경X)
					hunea = FmtN(row.hunea);
					silsaea = FmtN(row.silsaea);
					buea = FmtN(row.buea);
				}
				else
				{
					// 낱개 모드: QtyRule 로 통합(박스×입수+낱개)
					decimal cnt = row.cnt ?? 0m;
					hunea = FmtTot(QtyRule.CalcTot(row.hunbox ?? 0m, row.hunea ?? 0m, cnt));
					silsaea = FmtTot(QtyRule.CalcTot(row.silsabox ?? 0m, row.silsaea ?? 0m, cnt));
					buea = FmtTot(QtyRule.CalcTot(row.bubox ?? 0m, row.buea ?? 0m, cnt));
				}
				// The 15 values must stay in the same order as the 15 columns added in
				// InitializeComponent_Impl. Positions 9 to 14 are the quantity pairs that _qtyCols
				// caches.
				_dgv.Rows.Add(
					ymd,
					FmtN(row.junno),                               // 전표
					FmtN(row.seq),                                 // 행번
					(row.center ?? "").Trim(),                     // 코드(센터코드)
					(row.centernm ?? "").Trim(),                   // 센터
					(row.jpcd  ?? "").Trim(),                      // 품번
					(row.jpnm  ?? "").Trim(),                      // 품명
					(row.unit  ?? "").Trim(),                      // 규격
					(row.danwi ?? "").Trim(),                      // 단위
					FmtN(row.hunbox),                              // 박스현재
					hunea,                                         // 낱개현재
					FmtN(row.silsabox),                            // 박스실사
					silsaea,                                       // 낱개실사
					FmtN(row.bubox),                               // 박스부족
					buea);                                         // 낱개부족
				rows++;
			}

			// The count uses "#,##0", so 1234 rows show as "1,234". The period shows the padded
			// 8-character strings sent in the query.
			lblStatus.Text = $"  조회 완료 — {rows:#,##0}건   /   기간 {startYmd} ~ {asOfYmd}";
			// An empty result still clears the grid and updates the status before this warning
			// appears. Errors are logged and shown, and the grid keeps whatever rows were added
			// before the failure.
			if (rows == 0) System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
		}
		catch (Exception ex) { ErrorLogger.Log("frmSTOCK05.ProSearch", ex); System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
		finally { _dgv.ResumeLayout(); this.Cursor = System.Windows.Forms.Cursors.Default; }
	}

	// 0 이면 빈칸(총량 없음: "0" → 빈칸).
	private static string FmtTot(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

	/// <summary>
	/// Null becomes 0 and prints "0". The format drops trailing zeros and rounds to two places, so
	/// 1234.5 gives "1,234.5" and 1234.567 gives "1,234.57" under comma grouping.
	/// </summary>
	private static string FmtN(decimal? v) => (v ?? 0m).ToString("#,##0.##");
	/// <summary>
	/// Builds the condition line for print and Excel from the raw box text, which is not padded:
	/// "2025", "3", "1" appear as "2025-3-1". The center and product parts are added only when they
	/// are non-empty.
	/// </summary>
	private string BuildCond()
	{
		string s = $"조회일자 : {_txtStYY.Text}-{_txtStMM.Text}-{_txtStDD.Text} ~ {_txtEdYY.Text}-{_txtEdMM.Text}-{_txtEdDD.Text}";
		string cn = (_cboCenterCd.Text ?? "").Trim();
		if (cn.Length > 0) s += "    물류센터 : " + cn;
		string nm = (_txtJpNm.Text ?? "").Trim();
		if (nm.Length > 0) s += "    상품 : " + nm;
		return s;
	}

	// ═══════════════════════════════════════════════════════════════
	//  버튼 이벤트
	// ═══════════════════════════════════════════════════════════════
	private void btnSearch_Click(System.Object eventSender, System.EventArgs eventArgs)
	{
		// The toolbar buttons perform the same actions as the F6, F9, F10, F12 and Esc keys in
		// ProcessCmdKey.
		ProSearch();
	}
	private void btnPrint_Click(System.Object eventSender, System.EventArgs eventArgs)
	{
		GridReportHelper.PrintGrid(this, _dgv, "재고조사원장", BuildCond());
	}
	private void btnExcel_Click(System.Object eventSender, System.EventArgs eventArgs)
	{
		GridReportHelper.ExcelExport(this, _dgv, "재고조사원장", BuildCond());
	}
	private void btnPrintSetup_Click(System.Object eventSender, System.EventArgs eventArgs)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}
	private void btnClose_Click(System.Object eventSender, System.EventArgs eventArgs)
	{
		this.Close();
	}

	// ═══════════════════════════════════════════════════════════════
	//  레지스트리
	// ═══════════════════════════════════════════════════════════════
	private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK05";
	/// <summary>
	/// CreateSubKey opens the key under HKCU, creating it if it is absent, and bounds are written
	/// as DWORDs. Any exception is swallowed, so a failed save never interrupts resizing or
	/// closing.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (k == null) return;
			k.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
			k.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
			k.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
			k.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
		}
		catch { }
	}

	/// <summary>
	/// With no key stored, the form keeps the 1380x800 size set in InitializeComponent_Impl.
	/// Missing values fall back to 50, 50, 1280 and 800. Width and height are raised to
	/// MinimumSize, so a stored width of 900 becomes 1180.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (k == null) return;
			this.SetBounds(
				Conversions.ToInteger(k.GetValue("FORM_LEFT", 50)),
				Conversions.ToInteger(k.GetValue("FORM_TOP", 50)),
				Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1280)), this.MinimumSize.Width),
				Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800)), this.MinimumSize.Height));
       }
		catch { }
	}

	// ═══════════════════════════════════════════════════════════════
	//  UI 초기화
	// ═══════════════════════════════════════════════════════════════
	private void InitializeComponent_Impl()
	{
		// These assignments go through the wrapper properties near the end of the class, not the
		// fields directly, so each setter hooks that control's handlers as it is created.
		tsMain = new System.Windows.Forms.ToolStrip();
		btnSearch = new System.Windows.Forms.ToolStripButton();
		btnPrint = new System.Windows.Forms.ToolStripButton();
		btnExcel = new System.Windows.Forms.ToolStripButton();
		btnPrintSetup = new System.Windows.Forms.ToolStripButton();
		btnClose = new System.Windows.Forms.ToolStripButton();
		pnlSearch = new System.Windows.Forms.Panel();
		txtStYY = new System.Windows.Forms.TextBox();
		txtStMM = new System.Windows.Forms.TextBox();
		txtStDD = new System.Windows.Forms.TextBox();
		btnCalSt = new System.Windows.Forms.Button();
		txtEdYY = new System.Windows.Forms.TextBox();
		txtEdMM = new System.Windows.Forms.TextBox();
		txtEdDD = new System.Windows.Forms.TextBox();
		btnCalEd = new System.Windows.Forms.Button();
		cboCenterCd = new System.Windows.Forms.ComboBox();
		
		txtJpNm = new System.Windows.Forms.TextBox();
		txtJpCd = new System.Windows.Forms.TextBox();
		txtUnit = new System.Windows.Forms.TextBox();
		dgv = new System.Windows.Forms.DataGridView();
		stBar = new System.Windows.Forms.StatusStrip();
		lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
			SuspendLayout();
			// --- Form ---
			this.Text = "재고조사원장"; this.Tag = "FRMSTOCK05";
		this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.MinimumSize = new System.Drawing.Size(1180, 680);
		// KeyPreview lets the form see keys before the focused control. AutoScaleMode None keeps
		// the pixel coordinates below fixed.
		this.KeyPreview = true; this.Size = new System.Drawing.Size(1380, 800);
			// --- ToolStrip ---
			tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		tsMain.ShowItemToolTips = false;
		tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
			SetTsBtn(btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
		SetTsBtn(btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));
			
			tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {btnSearch, new System.Windows.Forms.ToolStripSeparator(), btnPrint, btnExcel, new System.Windows.Forms.ToolStripSeparator(), btnPrintSetup, btnClose});
			// --- 검색 패널 (96px) ---
			pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
			pnlSearch.Height = 96;
			pnlSearch.BackColor = SaleReportHelper.PanelBg;
			// 조회일자
			AddHdr(pnlSearch, "조회일자", 2, 1, 328);
			// StyleNum right-aligns the date boxes; the TextAlign lines that follow override that
			// to center.
			StyleNum(txtStYY, 2, 48, 23); StyleNum(txtStMM, 50, 34, 23); StyleNum(txtStDD, 84, 34, 23);
		txtStYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		txtStMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		txtStDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// The calendar buttons are placed just right of each day box and are left out of the
			// tab order, so Tab and Enter move only between the date boxes.
			_btnCalSt.SetBounds(120, 23, 34, 24);
		_btnCalSt.Text = "📅"; _btnCalSt.Font = new System.Drawing.Font("Segoe UI Symbol", 10f);
		_btnCalSt.FlatAppearance.BorderSize = 0; _btnCalSt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		_btnCalSt.BackColor = System.Drawing.Color.FromArgb(60, 80, 120); _btnCalSt.ForeColor = System.Drawing.Color.White;
		_btnCalSt.TabStop = false;
		pnlSearch.Controls.Add(new System.Windows.Forms.Label{Text = "~", Location = new System.Drawing.Point(158, 23), Size = new System.Drawing.Size(12, 24), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = _tbFont});
			StyleNum(txtEdYY, 176, 48, 23); StyleNum(txtEdMM, 224, 34, 23); StyleNum(txtEdDD, 258, 34, 23);
		txtEdYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		txtEdMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		txtEdDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			_btnCalEd.SetBounds(294, 23, 34, 24);
		_btnCalEd.Text = "📅"; _btnCalEd.Font = new System.Drawing.Font("Segoe UI Symbol", 10f);
		_btnCalEd.FlatAppearance.BorderSize = 0; _btnCalEd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		_btnCalEd.BackColor = System.Drawing.Color.FromArgb(60, 80, 120); _btnCalEd.ForeColor = System.Drawing.Color.White;
		_btnCalEd.TabStop = false;
		pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {txtStYY, txtStMM, txtStDD, _btnCalSt, txtEdYY, txtEdMM, txtEdDD, _btnCalEd});
			// 물류센터
			AddHdr(pnlSearch, "물류센터", 330, 1, 170);
		StyleCbo(cboCenterCd, 330, 170, 23);
		pnlSearch.Controls.Add(cboCenterCd);
			
			// 품명 / 품번 / 규격
			AddHdr(pnlSearch, "품명", 2, 49, 390);
		// The product code box is read-only and out of the tab order; only DoJpSearch fills it.
		StyleTb(txtJpNm, 2, 260, 71); StyleTb(txtJpCd, 262, 130, 71); txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
		txtJpNm.ImeMode = System.Windows.Forms.ImeMode.Hangul;
		AddHdr(pnlSearch, "규격", 392, 49, 140);
		StyleTb(txtUnit, 392, 140, 71); txtUnit.ReadOnly = true; txtUnit.BackColor = System.Drawing.Color.FromArgb(235, 238, 245);
		pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {txtJpNm, txtJpCd, txtUnit});
			// --- 그리드 (박스/낱개 모드는 BOX_DISP 에 따라 ApplyQtyMode 에서 설정) ---
			ConfigGrid(_dgv, 26);
		_dgv.Dock = System.Windows.Forms.DockStyle.Fill;
		_dgv.Columns.Add(NewCol("일자", 92, System.Drawing.ContentAlignment.MiddleCenter));
		_dgv.Columns.Add(NewCol("전표",  48, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("행번",  48, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("코드",  46, System.Drawing.ContentAlignment.MiddleCenter));
		_dgv.Columns.Add(NewCol("센터",  80, System.Drawing.ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("품번",  72, System.Drawing.ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("품명", 240, System.Drawing.ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("규격",  95, System.Drawing.ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("단위",  50, System.Drawing.ContentAlignment.MiddleCenter));
		_dgv.Columns.Add(NewCol("박스현재", 72, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("낱개현재", 72, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("박스실사", 72, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("낱개실사", 72, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("박스부족", 72, System.Drawing.ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("낱개부족", 72, System.Drawing.ContentAlignment.MiddleRight));
		// 데이터행: 검정 고정
		_dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
		// 수량 6열 캐시 (박스/낱개 모드 전환용: 인덱스 9~14)
		_qtyCols = new System.Windows.Forms.DataGridViewColumn[6];
		// Caches the six quantity columns by position, 9 to 14. The even cache slots hold box
		// columns and the odd slots hold ea columns, so adding a column before them would shift
		// this mapping.
		for (int qi = 0; qi < 6; qi++) _qtyCols[qi] = _dgv.Columns[9 + qi];
		// 수량 표시 모드(BOX_DISP)
		ApplyQtyMode();
		// 표시 직후 재적용
		Shown += (s, e) => BeginInvoke(new System.Action(ApplyQtyMode));
		// 정렬 비활성
		foreach (System.Windows.Forms.DataGridViewColumn c in _dgv.Columns)
			c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// --- StatusBar ---
			stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
		lblStatus.ForeColor = System.Drawing.Color.White; lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
		lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
			// --- Form 추가 (Bottom→Top→Fill 스택 순서 유지) ---
			this.Controls.Add(_dgv); this.Controls.Add(pnlSearch); this.Controls.Add(tsMain); this.Controls.Add(stBar);
			DateInputFormatter.Attach(_txtStYY, _txtStMM, _txtStDD);
		DateInputFormatter.Attach(_txtEdYY, _txtEdMM, _txtEdDD);
			this.ResumeLayout(false); this.PerformLayout();
}
	
	
		/// <summary>
		/// These static fonts are shared by every label and text box these helpers style.
		/// </summary>
		static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
	
		static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
	
// 헬퍼 메서드
	private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y)
	{
		// Sizes the label to its measured text width plus 14 pixels, while AddHdr below uses a
		// fixed width.
		var lbl = new System.Windows.Forms.Label{Text = text, Font = _lblFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle};
		lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
		parent.Controls.Add(lbl);
	}
	// 조회일자 등 고정폭 라벨
	private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
	{
		var lbl = new System.Windows.Forms.Label{Text = text, Font = _lblFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle};
		lbl.SetBounds(x, y, w, 22);
		parent.Controls.Add(lbl);
	}
	/// <summary>
	/// Note that the argument order is x, width, y; every box is 24 pixels tall.
	/// </summary>
	private static void StyleTb(System.Windows.Forms.TextBox tb, int x, int w, int y)
	{tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; tb.BackColor = System.Drawing.Color.White;}
	private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int w, int y)
	{StyleTb(tb, x, w, y); tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;}
	private static void StyleCbo(System.Windows.Forms.ComboBox cbo, int x, int w, int y)
	{cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;}
	private static void StylePick(System.Windows.Forms.Button b, int x, int y)
	{
		b.SetBounds(x, y, 30, 24); b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		b.BackColor = System.Drawing.Color.FromArgb(60, 80, 120); b.ForeColor = System.Drawing.Color.White;
		b.TabStop = false;
	}
	
	// ─────────────────────────────────────────────────────────────────────
	//  수량 표시 모드 (STOCK_BOX_DISP)
	//  박스 모드: 수량열 3쌍 = [박스현재,낱개현재,박스실사,낱개실사,박스부족,낱개부족] (인덱스 9~14)
	//  낱개 모드: 박스열 숨김, 낱개열 헤더 = 현재고/실사/부족
	// ─────────────────────────────────────────────────────────────────────
	private static readonly string[] _eaHdr  = {"낱개현재", "낱개실사", "낱개부족"};
	/// <summary>
	/// Both arrays are indexed by pair number k (0 to 2) in ApplyQtyMode. They give the ea column's
	/// header in box mode and in unit mode.
	/// </summary>
	private static readonly string[] _totHdr = {"현재고",   "실사",    "부족"};

	/// <summary>
	/// For pair k, the box column is _qtyCols[k*2] and the ea column is _qtyCols[k*2+1]; k = 1
	/// gives grid columns 11 and 12. Box mode unhides the box column and restores the ea header.
	/// Unit mode hides the box column and retitles the ea column as a total.
	/// </summary>
	private void ApplyQtyMode()
	{
		if (_qtyCols == null) return;
		try
		{
			_boxDisp = AppSetting.StockBoxDisp();
			for (int k = 0; k < 3; k++)
			{
				var boxCol = _qtyCols[k * 2];
				var eaCol  = _qtyCols[k * 2 + 1];
				if (_boxDisp)
				{
					if (GridColumnChooser.IsSystemHidden(boxCol))
						GridColumnChooser.SetSystemHidden(boxCol, false);
					eaCol.HeaderText = _eaHdr[k];
				}
				else
				{
					// 낱개 모드: 박스열 강제 숨김 + 낱개열 "총량" 헤더
					GridColumnChooser.SetSystemHidden(boxCol, true);
					eaCol.HeaderText = _totHdr[k];
				}
			}
			// 박스 모드에서만 그룹 헤더 적용, 낱개 모드는 해제
			if (_boxDisp) ApplyGridGroupHeader(); else GridGroupHeader.Detach(_dgv);
		}
		catch (Exception ex) { ErrorLogger.Log("frmSTOCK05.ApplyQtyMode", ex); }
	}

	/// <summary>현재고/실사/부족 = 박스·낱개 2열 병합 + 부 헤더(박스,낱개).</summary>
	private void ApplyGridGroupHeader()
	{
		try
		{
			// 헤더 텍스트 → 열 인덱스
			var idx = new System.Collections.Generic.Dictionary<string, int>();
			// Maps trimmed header text to column index, keeping the first column when two share a
			// header.
			foreach (System.Windows.Forms.DataGridViewColumn c in _dgv.Columns)
			{
				string hk = (c.HeaderText ?? "").Trim();
				if (!idx.ContainsKey(hk)) idx[hk] = c.Index;
			}
			var groups = new System.Collections.Generic.List<(string Title, int[] Cols)>();
			var subs = new System.Collections.Generic.Dictionary<int, string>();
			// Registers a group only when every named header is found. A single miss returns
			// early, so that group and its sub-headers are skipped while the other groups still
			// apply.
			void AddGroup(string title, params (string H, string S)[] cols)
			{
				var arr = new int[cols.Length];
				for (int i = 0; i < cols.Length; i++) if (!idx.TryGetValue(cols[i].H, out arr[i])) return;
				groups.Add((title, arr));
				for (int i = 0; i < cols.Length; i++) subs[arr[i]] = cols[i].S;
			}
			AddGroup("현재고", ("박스현재", "박스"), ("낱개현재", "낱개"));
			AddGroup("실사",   ("박스실사", "박스"), ("낱개실사",   "낱개"));
			AddGroup("부족",   ("박스부족", "박스"), ("낱개부족",   "낱개"));
			// Attaches nothing if no group was found.
			if (groups.Count > 0) GridGroupHeader.Attach(_dgv, groups, subs);
		}
		catch (Exception ex) { ErrorLogger.Log("frmSTOCK05.ApplyGridGroupHeader", ex); }
	}
	/// <summary>
	/// Makes the grid read-only with single full-row selection. It turns off visual styles so the
	/// dark header colors take effect, and sets the row height from rowH.
	/// </summary>
	private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
	{
		g.BackgroundColor=System.Drawing.Color.White; g.BorderStyle=System.Windows.Forms.BorderStyle.None;
		g.RowHeadersVisible=false; g.AllowUserToAddRows=false; g.AllowUserToDeleteRows=false;
		g.SelectionMode=System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect; g.MultiSelect=false; g.ReadOnly=true;
		g.Font=new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold); g.GridColor=System.Drawing.Color.FromArgb(210,215,230);
		g.AutoSizeColumnsMode=System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
		g.EnableHeadersVisualStyles=false; g.ColumnHeadersHeight=28; g.RowTemplate.Height=rowH;
		var hs=g.ColumnHeadersDefaultCellStyle;
		hs.BackColor=System.Drawing.Color.FromArgb(51,68,100); hs.ForeColor=System.Drawing.Color.White;
		hs.Font=AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold); hs.Alignment=System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor=System.Drawing.Color.White;
	}

	private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
	{
		// Only MiddleCenter and MiddleRight are translated; every other ContentAlignment becomes
		// MiddleLeft.
		var al = align == System.Drawing.ContentAlignment.MiddleCenter ? System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter
			   : align == System.Drawing.ContentAlignment.MiddleRight  ? System.Windows.Forms.DataGridViewContentAlignment.MiddleRight
			   : System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
		return new System.Windows.Forms.DataGridViewTextBoxColumn {
			HeaderText = text, Width = width,
			DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle {
				Alignment = al,
				ForeColor = System.Drawing.Color.Black
			}
		};
	}

	
	private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
	{
		// Toolbar buttons get a fixed 110x32 size instead of auto-sizing, so all buttons match in
		// width.
		b.Text=txt;b.AutoSize=false;b.Size=new System.Drawing.Size(110,32);b.Image=icon;
		b.ImageAlign=System.Drawing.ContentAlignment.MiddleLeft;b.TextAlign=System.Drawing.ContentAlignment.MiddleRight;
		b.BackColor=bg;b.ForeColor=System.Drawing.Color.White;
		b.Font=new System.Drawing.Font("굴림",10f,System.Drawing.FontStyle.Bold);b.Padding=new System.Windows.Forms.Padding(4,0,8,0);
	}
	private static System.Drawing.Image Ic(string letter)
	{
		// Draws the letter in white, centered on a transparent 20x20 bitmap that matches the
		// toolstrip's ImageScalingSize. Excel and Close both use "X".
		var b=new System.Drawing.Bitmap(20,20);
		using(var g=System.Drawing.Graphics.FromImage(b)){g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		g.TextRenderingHint=System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
		using(var f=new System.Drawing.Font("굴림",10f,System.Drawing.FontStyle.Bold))
		using(var sf=new System.Drawing.StringFormat{Alignment=System.Drawing.StringAlignment.Center,LineAlignment=System.Drawing.StringAlignment.Center})
		g.DrawString(letter,f,System.Drawing.Brushes.White,new System.Drawing.RectangleF(0,0,20,20),sf);}
		return b;
	}
	
	class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
	{public DarkRenderer() : base(new DarkColors()) {}}
	
	/// <summary>
	/// Returns one color for every gradient stop and the border, so the toolstrip paints flat
	/// instead of with a gradient.
	/// </summary>
	class DarkColors : System.Windows.Forms.ProfessionalColorTable
	{
		static readonly System.Drawing.Color DB=System.Drawing.Color.FromArgb(51,68,100);
		public override System.Drawing.Color ToolStripGradientBegin{get{return DB;}}
		public override System.Drawing.Color ToolStripGradientMiddle{get{return DB;}}
		public override System.Drawing.Color ToolStripGradientEnd{get{return DB;}}
		public override System.Drawing.Color ToolStripBorder{get{return DB;}}
	}

	private System.Windows.Forms.ToolStrip tsMain {
		get { return _tsMain; }
		set {
			_tsMain = value;
		}
	}
	/// <summary>
	/// Each event-bearing wrapper detaches its handler from the old control before storing the new
	/// one, then attaches it to the new one. Reassigning a control therefore never leaves duplicate
	/// or stale subscriptions.
	/// </summary>
	private System.Windows.Forms.ToolStripButton btnSearch {
		get { return _btnSearch; }
		set {
			if (_btnSearch != null) { _btnSearch.Click -= btnSearch_Click; }
			_btnSearch = value;
			if (_btnSearch != null) { _btnSearch.Click += btnSearch_Click; }
		}
	}
	private System.Windows.Forms.ToolStripButton btnPrint {
		get { return _btnPrint; }
		set {
			if (_btnPrint != null) { _btnPrint.Click -= btnPrint_Click; }
			_btnPrint = value;
			if (_btnPrint != null) { _btnPrint.Click += btnPrint_Click; }
		}
	}
	private System.Windows.Forms.ToolStripButton btnExcel {
		get { return _btnExcel; }
		set {
			if (_btnExcel != null) { _btnExcel.Click -= btnExcel_Click; }
			_btnExcel = value;
			if (_btnExcel != null) { _btnExcel.Click += btnExcel_Click; }
		}
	}
	private System.Windows.Forms.ToolStripButton btnPrintSetup {
		get { return _btnPrintSetup; }
		set {
			if (_btnPrintSetup != null) { _btnPrintSetup.Click -= btnPrintSetup_Click; }
			_btnPrintSetup = value;
			if (_btnPrintSetup != null) { _btnPrintSetup.Click += btnPrintSetup_Click; }
		}
	}
	private System.Windows.Forms.ToolStripButton btnClose {
		get { return _btnClose; }
		set {
			if (_btnClose != null) { _btnClose.Click -= btnClose_Click; }
			_btnClose = value;
			if (_btnClose != null) { _btnClose.Click += btnClose_Click; }
		}
	}
	private System.Windows.Forms.TextBox txtStYY {
		get { return _txtStYY; }
		set {
			if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
			_txtStYY = value;
			if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.TextBox txtStMM {
		get { return _txtStMM; }
		set {
			if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
			_txtStMM = value;
			if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.TextBox txtStDD {
		get { return _txtStDD; }
		set {
			if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
			_txtStDD = value;
			if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.Button btnCalSt {
		get { return _btnCalSt; }
		set {
			if (_btnCalSt != null) { _btnCalSt.Click -= btnCalSt_Click; }
			_btnCalSt = value;
			if (_btnCalSt != null) { _btnCalSt.Click += btnCalSt_Click; }
		}
	}
	private System.Windows.Forms.TextBox txtEdYY {
		get { return _txtEdYY; }
		set {
			if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
			_txtEdYY = value;
			if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.TextBox txtEdMM {
		get { return _txtEdMM; }
		set {
			if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
			_txtEdMM = value;
			if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.TextBox txtEdDD {
		get { return _txtEdDD; }
		set {
			if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
			_txtEdDD = value;
			if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.Button btnCalEd {
		get { return _btnCalEd; }
		set {
			if (_btnCalEd != null) { _btnCalEd.Click -= btnCalEd_Click; }
			_btnCalEd = value;
			if (_btnCalEd != null) { _btnCalEd.Click += btnCalEd_Click; }
		}
	}
	private System.Windows.Forms.ComboBox cboCenterCd {
		get { return _cboCenterCd; }
		set {
			if (_cboCenterCd != null) { _cboCenterCd.KeyDown -= cboCenterCd_KeyDown; }
			_cboCenterCd = value;
			if (_cboCenterCd != null) { _cboCenterCd.KeyDown += cboCenterCd_KeyDown; }
		}
	}
	/// <summary>
	/// The name box carries three handlers: the search keys, the clearing of code and spec on text
	/// change, and the select-all on enter.
	/// </summary>
	private System.Windows.Forms.TextBox txtJpNm {
		get { return _txtJpNm; }
		set {
			if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; }
			_txtJpNm = value;
			if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; }
		}
	}
	private System.Windows.Forms.TextBox txtJpCd {
		get { return _txtJpCd; }
		set {
			_txtJpCd = value;
		}
	}
	/// <summary>
	/// Read-only alias, so ProSearch and DoJpSearch can use the underscore name for the spec box.
	/// </summary>
	private System.Windows.Forms.TextBox _txtUnit => txtUnit;
	private System.Windows.Forms.DataGridView dgv {
		get { return _dgv; }
		set {
			_dgv = value;
		}
	}

	/// <summary>
	/// Filled once in InitializeComponent_Impl and stays null until then, which ApplyQtyMode checks
	/// before using it.
	/// </summary>
	System.Windows.Forms.DataGridViewColumn[] _qtyCols;     // 6 수량열 (박스현재…낱개부족)
	/// <summary>
	/// Records the mode last applied to the columns. It starts true, and ProSearch compares it with
	/// the current setting to decide whether to call ApplyQtyMode.
	/// </summary>
	bool _boxDisp = true;    // 박스/낱개 모드 (STOCK_BOX_DISP)
}

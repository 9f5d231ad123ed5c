/*
 * Shows, for one required product and a date range, sales summed per customer in one grid and
 * their grand total in a second one-row grid. The constructor builds every control in code and
 * wires their handlers through property setters. Load then restores saved bounds, runs the
 * overridable scope hook, fills the two department combos and sets the default period. A search
 * (F6, the toolbar, or Enter in the product code box) builds a LedgerQuery and lets Scope vet it.
 * It then fetches rows through the API client when logged in, or through the local SalesService
 * otherwise, and splits each quantity into boxes and singles. Double-clicking a customer row opens
 * or reuses a frmSALE007 form and hands it the same filters; print and Excel export pass both
 * grids plus period and option strings to GridReportHelper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

using Conversions = Microsoft.VisualBasic.CompilerServices.Conversions;
using ProjectData = Microsoft.VisualBasic.CompilerServices.ProjectData;
using MessageBox = System.Windows.Forms.MessageBox;

namespace SylaFen;

[DesignerGenerated]
public class frmSALE011 : Form
{
	/// <summary>
	/// Registry key per concrete type: GetType().Name makes a subclass store its bounds under its
	/// own name rather than under this class's name.
	/// </summary>
	private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

	private IContainer components;

	/// <summary>범위 꼬리달기 적용 지점 — 기본 구현은 no-op</summary>
	protected virtual void ApplyScope() { }

	/// <summary>
	/// Disposes the container only when called through Dispose() rather than from a finalizer;
	/// base.Dispose sits in finally so the form is torn down even if that throws.
	/// </summary>
	[DebuggerNonUserCode()]
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing &&  !(components == null))
				components.Dispose();
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Left empty; all controls are built in InitializeComponent_Impl, which the constructor calls
	/// right after this.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
	}

	/// <summary>
	/// Hidden from designer serialization so the form designer never writes it into generated code;
	/// any frmSALE007 this form creates is given the same Scope.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	internal SalesScope Scope { get; set; } = SalesScope.ForUser();

	/// <summary>
	/// Both maps key a combo's display text to its bare code; the blank entry maps to an empty
	/// code, which means no department filter.
	/// </summary>
	private Dictionary<string, string> _buseMap = new();  // 표시 → code
	private Dictionary<string, string> _carMap = new();
	/// <summary>
	/// Set when the form is first shown; Form_Resize checks it so the SetBounds call that
	/// RestoreSettings makes during Load does not write bounds back to the registry.
	/// </summary>
	private bool _formShown;

	public frmSALE011()
	{
		InitializeComponent();
		// Controls must exist before the handlers below are attached and before Load runs, since
		// every handler and every Load step touches them.
		InitializeComponent_Impl();

		Load += Form_Load;
		Shown += Form_Shown;
		FormClosed += Form_FormClosed;
		Resize += Form_Resize;
	}

	private void Form_Load(object sender, System.EventArgs e)
	{
		// Order matters: bounds first, then the scope hook, then the combos and default dates that
		// a search reads.
		RestoreSettings();
		ApplyScope();
		LoadCombos();
		InitDateInputs();
	}

	private void Form_Shown(object sender, System.EventArgs e)
	{
		_formShown = true;
		txtJpNm.Focus();   // 상호 입력칸 커서
	}

	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		// Bounds are skipped while minimized because the form then reports its collapsed position
		// and size; the menu tab is removed only when the parent is an frmMain.
		if (WindowState != FormWindowState.Minimized)
			SaveSettings();
		var main = MdiParent as frmMain;
		main?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		// Persisting on every resize after Shown keeps the registry in step with the last
		// non-minimized size.
		if (!_formShown || WindowState == FormWindowState.Minimized) return;
		SaveSettings();
	}

	/// <summary>
	/// Form-wide shortcuts; returning true stops the key from reaching the focused control. F9 and
	/// F10 do the same work as the Print and Excel buttons.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
			case Keys.F6: ProSearch(); return true;
			case Keys.F9: GridReportHelper.PrintSale011Report(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false); // F9=인쇄
				return true;
			case Keys.F10: GridReportHelper.ExcelExportSale011(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false); return true;
			case Keys.Escape: Close(); return true;
        }
		return base.ProcessCmdKey(ref msg, keyData);
	}

	// ================================================================
	//  날짜 입력칸 초기화 (VB: Create_DateBox — CLASS 슬롯 대체)
	//  시작일=이번 달 1일 / 종료일=오늘
	// ================================================================
	private void InitDateInputs()
	{
		// Both ends are taken from one DateTime.Now value, so the start month and the end day
		// cannot disagree if the clock passes midnight between reads.
		var now = DateTime.Now;
		var first = new DateTime(now.Year, now.Month, 1);
		txtStYY.Text = first.ToString("yyyy");
		txtStMM.Text = first.ToString("MM");
		txtStDD.Text = "01";
		txtEdYY.Text = now.ToString("yyyy");
		txtEdMM.Text = now.ToString("MM");
		txtEdDD.Text = now.ToString("dd");
	}

	// ================================================================
	//  영업부서 / 배송부서 콤보 초기화 (CLASS = _SYS_CLASS 대체)
	//  VB SQL_SEL_CLSCD: SAUP_010 = 사용자.회사 (AppGlobals.SaupCd)
	// ================================================================
	private void LoadCombos()
	{
		cboBuseCd.Items.Clear();
		_buseMap.Clear();
		// The blank item is added before the query so index 0 always exists to select, even when
		// the query fails.
		cboBuseCd.Items.Add(""); _buseMap.Add("", "");
		cboCarCd.Items.Clear();
		_carMap.Clear();
		cboCarCd.Items.Add(""); _carMap.Add("", "");

		try
		{
			// One connection serves both queries and is disposed when the try block exits.
			using var cn = DbHelper.GetMainConnection();

			// ① 영업부서(GUBUN_010='P') ②부서코드 순
			var buses = cn.Query<(string Code, string Name)>(
				"SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
				new { S = AppGlobals.SaupCd }).AsList();
			foreach (var b in buses)
			{
				// Display text is code and name joined by a space and then trimmed, so a blank
				// name leaves just the code. If two rows produce the same text, the map keeps the
				// first row's code.
				string display = (b.Code + " " + b.Name).Trim();
				cboBuseCd.Items.Add(display);
				if (!_buseMap.ContainsKey(display)) _buseMap.Add(display, b.Code);
			}

			// ① 배송부서(GUBUN_010='C') ②부서코드 순
			var cars = cn.Query<(string Code, string Name)>(
				"SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
				new { S = AppGlobals.SaupCd }).AsList();
			foreach (var c in cars)
			{
				// Same pattern as the sales department list, kept in its own map.
				string display = (c.Code + " " + c.Name).Trim();
				cboCarCd.Items.Add(display);
				if (!_carMap.ContainsKey(display)) _carMap.Add(display, c.Code);
			}
		}
		catch (System.Exception ex)
		{
			// Failures are only logged; the combos then offer just the blank entry.
			ErrorLogger.Log("frmSALE011.LoadCombos", ex);
		}

		// VB: COMBOBOX . LIST_INDEX = 0
		cboBuseCd.SelectedIndex = 0;
		cboCarCd.SelectedIndex = 0;
	}

	/// <summary>콤보 선택값 → CODE 추출. "CODE NAME" 처리</summary>
	private string GetBuseCd()
	{
		// Resolves the code in three steps. Empty text means no filter, and known display text
		// maps through _buseMap. Otherwise the text up to the first space is taken, e.g. "P10
		// East" gives "P10", and text without a space is returned whole.
		string txt = (cboBuseCd.Text ?? "").Trim();
		if (txt.Length == 0) return "";
		if (_buseMap.TryGetValue(txt, out string cd)) return cd;
		int p = txt.IndexOf(' ');
		return p <= 0 ? txt : txt.Substring(0, p);
	}

	private string GetCarCd()
	{
		// Same resolution as GetBuseCd, against _carMap.
		string txt = (cboCarCd.Text ?? "").Trim();
		if (txt.Length == 0) return "";
		if (_carMap.TryGetValue(txt, out string cd)) return cd;
		int p = txt.IndexOf(' ');
		return p <= 0 ? txt : txt.Substring(0, p);
	}

	// ================================================================
	//  상호(상품명) 입력란 이벤트
	// ================================================================
	private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
	{
		// Enter and F1 both open the product lookup; SuppressKeyPress keeps the keystroke out of
		// the text box, and F1 also marks the event handled.
		switch (e.KeyCode)
		{
			case Keys.Return:
				e.SuppressKeyPress = true;
				DoJepumSearch();
				break;
			case Keys.F1:
				e.SuppressKeyPress = true;
				e.Handled = true;
				DoJepumSearch();
				break;
		}
	}

	private void txtJpNm_TextChanged(object sender, EventArgs e)
	{
		// Changing the product name also clears the code, so a stale code cannot be searched after
		// the name is changed or erased.
		txtJpCd.Text = "";
	}

	/// <summary>
	/// The button runs the same lookup as Enter and F1 in the name box.
	/// </summary>
	private void btnPickJp_Click(object sender, EventArgs e) => DoJepumSearch();

	// ================================================================
	//  상품조회 팝업 호출 — SP/B (상품코드+상품명만)
	// ================================================================
	private void DoJepumSearch()
	{
		string keyword = (txtJpNm.Text ?? "").Trim();
		// An empty keyword skips the lookup and just returns focus to the name box.
		if (keyword.Length == 0)
		{
			txtJpNm.Focus();
			return;
		}
		try
		{
			var res = JepumSearchHelper.Search(keyword, "", "매출처", "", "", "B", this, false);
			// A null result means nothing was picked; the typed name is selected for retyping and
			// the code stays empty.
			if (res == null)
			{
				txtJpNm.SelectAll();
				return;
			}
			// Setting the name fires txtJpNm_TextChanged, which blanks txtJpCd, so the code has to
			// be assigned after the name or it would be wiped.
			txtJpNm.Text = res.JpNm;
			txtJpCd.Text = res.JpCd;
		}
		catch (System.Exception ex)
		{
			ErrorLogger.Log("frmSALE011.DoJepumSearch", ex);
		}
	}

	// ================================================================
	//  조회 — VB: SP_SEL_EXPLODE_SUM → DATA1 / HAP
	// ================================================================
	private void ProSearch()
	{
		// ① 입력 검증 + 파라미터 정규화
		string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		// Month and day are padded to two digits, e.g. "3" becomes "03", and the joined string is
		// then left-padded with zeros to eight characters.
		string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string buseCd = GetBuseCd();
		string carCd = GetCarCd();
		string jpCd = txtJpCd.Text.Trim();

		// The product code is required and is filled only by a lookup pick, since any edit of the
		// name clears it.
		if (jpCd.Length == 0)
		{
			MessageBox.Show("상품을 입력 후 조회하세요.", Text);
			txtJpNm.Focus();
			return;
		}

		try
		{
			// Both grids are cleared before the query, so a rejected, empty or failed search
			// leaves them blank instead of showing the previous result.
			Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			dgvHap.SuspendLayout();
			dgvHap.Rows.Clear();

			// Empty department codes go into the query as null rather than as empty strings.
			var q = new LedgerQuery
			{
				Saup  = AppGlobals.SaupCd,
				StartYmd = stYmd,
				EndYmd = edYmd,
				JpCd = jpCd,
				Buse = buseCd.Length > 0 ? buseCd : null,
				Car  = carCd.Length > 0 ? carCd : null,
			};
			// When Scope rejects the query the method returns; the finally block still resumes
			// layout and restores the cursor.
			if (!Scope.Apply(q, this, Text)) return;  // 고객 범위 → 본인 업체 잠금
			IReadOnlyList<SingleItemSaleRow> rows;
			// When logged in to the API client, rows come from the remote call, waited on
			// synchronously on the UI thread; otherwise SalesService reads them through the local
			// repository.
			if (QuatafenApiClient.Instance.IsLoggedIn)
			{
				var list = QuatafenApiClient.Instance.GetSingleItemSaleAsync(q).GetAwaiter().GetResult();
				rows = list;                                                            // 매출처별 집계
			}
			else
			{
				var salesSvc = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance));
				rows = salesSvc.GetSingleItemSummary(q);
			}

			// An empty result is reported both in the status bar and in a message box, and both
			// grids stay empty.
			if (rows.Count == 0)
			{
				lblStatus.Text = "  조회 결과 없음";
				MessageBox.Show("조회 데이터가 없습니다.", Text);
				return;
			}

			// DATA1 (매출처별)
			decimal tBox = 0, tEa = 0, tEaQty = 0, tAmt = 0, tVat = 0, tHap = 0;
			foreach (var r in rows)
			{
				// totalEa is the quantity in singles and cnt the singles per box, with null or
				// zero taken as 1. For totalEa 25 and cnt 12, box = floor(25/12) = 2 and ea = 25 -
				// 24 = 1. With cnt 1 everything becomes boxes and ea is 0.
				decimal totalEa = r.eaqty_120 ?? 0;
				decimal cnt = r.cnt_020 ?? 1;
				if (cnt == 0) cnt = 1;
				decimal box = System.Math.Floor(totalEa / cnt);
				decimal ea = totalEa - box * cnt;
				// In singles-only mode the box split is discarded and the whole quantity shows as
				// singles.
				if (EaOnly) { box = 0; ea = totalEa; }

				string gubun = (r.gubun_120 ?? "").Trim();
				// A blank type or "매출" shows as empty; any other type text is shown as it is.
				string gubunDisp = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;

				// Cell order must match the nine columns added to dgv in InitializeComponent_Impl;
				// zero box or single counts show as blank cells.
				dgv.Rows.Add(
					(r.custcd_120 ?? "").Trim(),
					(r.sangho_030 ?? "").Trim(),
					FmtN(box == 0 ? (decimal?)null : box),
					FmtN(ea == 0 ? (decimal?)null : ea),
					FmtN(totalEa),
					FmtN(r.amt_120),
					FmtN(r.vat_120),
					FmtN(r.hap_120),
					gubunDisp);

				// Totals sum the displayed box and single values, so in singles-only mode tBox
				// stays 0; missing amounts are added as 0.
				tBox += box; tEa += ea; tEaQty += totalEa;
				tAmt += r.amt_120 ?? 0; tVat += r.vat_120 ?? 0; tHap += r.hap_120 ?? 0;
			}

			// DATA2 (합계)
			dgvHap.Rows.Add(
				FmtN(tBox == 0 ? (decimal?)null : tBox),
				FmtN(tEa == 0 ? (decimal?)null : tEa),
				FmtN(tEaQty),
				FmtN(tAmt),
				FmtN(tVat),
				FmtN(tHap));

			// The summary grid holds exactly one row, so the last index and index 0 are the same
			// row; it gets a pale fill and bold font.
			dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
			var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
			hapStyle.BackColor = Color.FromArgb(255, 245, 220);
			hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			hapStyle.ForeColor = Color.Black;   // 합계행: 검은색

			// The status line shows the customer row count with thousands separators.
			lblStatus.Text = $"  조회 완료 — 매출처 {dgv.Rows.Count:#,##0}곳";
		}
		catch (System.Exception ex)
		{
			// Errors are logged and shown. The finally block runs on every exit, including the
			// early returns above.
			ErrorLogger.Log("frmSALE011.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally
		{
			dgv.ResumeLayout();
			dgvHap.ResumeLayout();
			Cursor = Cursors.Default;
		}
	}

	/// <summary>decimal? → "#,##0.##" / null, 0 이면 빈칸</summary>
	private static string FmtN(decimal? v)
	{
		// Null and zero both come out blank. Otherwise the value is grouped with up to two
		// decimals, e.g. 1234.5 gives "1,234.5" and 1234.567 gives "1,234.57".
		if (v == null || v.Value == 0) return "";
		return v.Value.ToString("#,##0.##");
	}

	/// <summary>decimal → "#,##0.##" / 0 이면 빈칸</summary>
	private static string FmtN(decimal v)
	{
		// Same format for non-nullable values; the total quantity and the summary totals use this
		// overload.
		if (v == 0) return "";
		return v.ToString("#,##0.##");
	}

	// ================================================================
	//  기간 문자열 빌더 (종전: VB PROGRAM PROPERTY SEARCH_2)
	// ================================================================
	private string BuildPeriodStr()
	{
		// Builds the printed period as year-month-day ~ year-month-day from the raw boxes, padding
		// month and day but not the year.
		string stY = txtStYY.Text.Trim();
		string stM = txtStMM.Text.Trim().PadLeft(2, '0');
		string stD = txtStDD.Text.Trim().PadLeft(2, '0');
		string edY = txtEdYY.Text.Trim();
		string edM = txtEdMM.Text.Trim().PadLeft(2, '0');
		string edD = txtEdDD.Text.Trim().PadLeft(2, '0');
		return $"{stY}-{stM}-{stD} ~ {edY}-{edM}-{edD}";
	}

	/// <summary>
	/// Scope appends its own text to the filter summary used in print and Excel headers.
	/// </summary>
	private string BuildOptStr() => Scope.AppendTo(BuildOptStrCore());
	private string BuildOptStrCore()
	{
		// Only filled filters are included, joined by three spaces. The product shows its code in
		// parentheses once one has been picked, and the departments show their full combo text.
		var parts = new List<string>();
		string jpNm = (txtJpNm.Text ?? "").Trim();
		string jpCd = (txtJpCd.Text ?? "").Trim();
		string buse = (cboBuseCd.Text ?? "").Trim();
		string car  = (cboCarCd.Text ?? "").Trim();

		if (jpNm.Length > 0)
			parts.Add(jpCd.Length > 0 ? $"상품 : {jpNm} ({jpCd})" : $"상품 : {jpNm}");
		if (buse.Length > 0) parts.Add("영업부서:" + buse);
		if (car.Length > 0)  parts.Add("배송부서:" + car);

		return string.Join("   ", parts);
	}

	// ================================================================
	//  더블클릭 → frmSALE007 원장 조회
	// ================================================================
	private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
	{
		// Header-row and out-of-range clicks are ignored, as are rows with an empty customer code
		// in column 0.
		if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
		string custCd = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[0].Value ?? "").Trim();
		string custNm = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "").Trim();
		if (custCd.Length == 0) return;

		// The period and product are read from the inputs at click time, with the same padding as
		// ProSearch.
		string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string jpCd = txtJpCd.Text.Trim();
		string jpNm = txtJpNm.Text.Trim();

		var main = MdiParent as frmMain;
		// An frmMain MDI parent is needed to host the ledger form; without one nothing happens.
		if (main == null) return;

		// 원장 폼(FRMSALE007) 준비 — Tag 로 폼 찾기
		frmSALE007 frm007 = null;
		// frmMain is first asked to open the menu form for LedgerProgId; open children are then
		// searched for a frmSALE007 whose Tag matches that id, ignoring case.
		if (!string.IsNullOrEmpty(LedgerProgId))
		{
			main.OpenMenuForm(LedgerProgId, LedgerProgNm);
			foreach (Form mc in main.MdiChildren)
			{
				if (!(mc is frmSALE007 _f)) continue;
				string progId = (mc.Tag ?? "").ToString().Trim();
				if (string.Equals(progId, LedgerProgId, StringComparison.OrdinalIgnoreCase))
				{
					frm007 = _f;
					break;
				}
			}
		}
		// 폼 못 찾음 → 같은 Scope 폼 재사용
		if (frm007 == null)
			foreach (Form mc in main.MdiChildren)
				if (mc is frmSALE007 f7 && f7.Scope.SameAs(Scope)) { frm007 = f7; break; }

		// Last resort: the form is created directly, and its Tag lets a later double-click find it
		// through the Tag search above.
		if (frm007 == null)
		{
			// 직접 인스턴스 생성 + Tag 설정(닫기 시 RemoveMenuTab 가 Tag 로 찾음)
			frm007 = new frmSALE007 { Scope = Scope };  // 속성 set → InitializeComponent 이후
			frm007.MdiParent = main;
			frm007.Tag = "FRMSALE007";
			GridStyleHelper.ApplyToForm(frm007);
			frm007.Show();
		}

		// PreloadAndSearch receives the product, the period and the clicked customer; Activate
		// brings the ledger form to the front.
		frm007.PreloadAndSearch(jpCd, jpNm, stYmd, edYmd, custCd, custNm);
		frm007.Activate();
	}

	/// <summary>원장 폼 ProgID — 폼 재사용 기준 키</summary>
	protected virtual string LedgerProgId => "FRMSALE007";

	/// <summary>원장 폼 메뉴 등록명</summary>
	protected virtual string LedgerProgNm => "단품매출원장";

	// ================================================================
	//  툴바 버튼 핸들러
	// ================================================================
	private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
	/// <summary>
	/// Print and Excel pass the same arguments as the F9 and F10 shortcuts.
	/// </summary>
	private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintSale011Report(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false);
	private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportSale011(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false);
	private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

	// ================================================================
	//  날짜칸 공통 이벤트
	// ================================================================
	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		// Enter steps through the inputs in the order below; in txtJpCd it runs the search instead
		// of moving on.
		if (e.KeyCode != Keys.Return) return;
		e.SuppressKeyPress = true;
		var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd };
		for (int i = 0; i < order.Length; i++)
		{
			if (sender == order[i])
			{
				// VB 동등: 종료일자(ED_DD) Enter → txtJpNm(상호)으로 이동, txtJpCd(상품코드)에서는 조회
				if (sender == txtJpCd) { ProSearch(); return; }
				// Focus moves to the next box and its text is selected, so typing overwrites it.
				if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
				return;
			}
		}
	}

	/// <summary>숫자칸 진입 시 전체선택 (BeginInvoke로 Mouse Up 이후 실행)</summary>
	private void txt_Enter(object sender, EventArgs e)
	{
		// Only TextBox senders are handled; any other sender is ignored.
		if (sender is TextBox tb)
			BeginInvoke((Action)(() => tb.SelectAll()));
	}

	// ================================================================
	//  폼 크기/위치 저장·복원 (레지스트리)
	// ================================================================
	private void SaveSettings()
	{
		try
		{
			// CreateSubKey opens the key or creates it. Any registry error is swallowed, so
			// closing or resizing never fails because of it.
			using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (key == null) return;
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
			// With no saved key the form keeps the 1300 x 800 size set in
			// InitializeComponent_Impl. Missing values fall back to 1300, 800, 60 and 60, and
			// width and height are raised to at least MinimumSize (1200 x 700), e.g. a saved width
			// of 900 becomes 1200.
			using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (key == null) return;
			int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1300));
			int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  800));
			int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",    60));
			int t = Conversions.ToInteger(key.GetValue("FORM_TOP",     60));
			SetBounds(l, t, System.Math.Max(w, MinimumSize.Width), System.Math.Max(h, MinimumSize.Height));
		}
		catch { }
	}

	// ================================================================
	//  UI 프로그래밍 생성
	// ================================================================
	private void InitializeComponent_Impl()
	{
		// Assigning through the properties also hooks each control's event handlers; see the
		// property setters after this method.
		tsMain = new ToolStrip();
		btnSearch = new ToolStripButton();
		btnPrint = new ToolStripButton();
		btnExcel = new ToolStripButton();
		btnPrintSetup = new ToolStripButton();
		btnClose = new ToolStripButton();
		pnlSearch = new Panel();
		txtStYY = new TextBox();
		txtStMM = new TextBox();
		txtStDD = new TextBox();
		txtEdYY = new TextBox();
		txtEdMM = new TextBox();
		txtEdDD = new TextBox();
		btnStPick = new Button();
		btnEdPick = new Button();
		cboBuseCd = new ComboBox();
		cboCarCd = new ComboBox();
		txtJpNm = new TextBox();
		txtJpCd = new TextBox();
		btnPickJp = new Button();
		dgv = new DataGridView();
		dgvHap = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();

		// Layout stays suspended until every control is configured and added.
		SuspendLayout();

		// 폼
		Text = "단품매출집계";
		Tag = "FRMSALE011";
		BackColor = Color.FromArgb(240, 242, 248);
		AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(1200, 700);
		KeyPreview = true;
		Size = new Size(1300, 800);

		// 툴바
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		// The toolbar items appear in this order, with separators around the print group, not in
		// the order the buttons were created.
		tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

		// 검색 패널
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
		cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
		cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
		// A delegate for Scope is passed instead of its current value, so the helper reads Scope
		// whenever it runs the delegate.
		SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, new ComboBox[] { cboBuseCd, cboCarCd });
		SaleReportHelper.PlaceCustInline(pnlSearch, "상품 (필수)", 596, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
		pnlSearch.Height = 48;

		// DATA2: 합계
		ConfigGrid(dgvHap);
		dgvHap.Dock = DockStyle.Top;
		dgvHap.Height = 60;
		dgvHap.Columns.Add(NewCol("박스수", 90, System.Drawing.ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("낱개수", 90, System.Drawing.ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("총수량", 110, System.Drawing.ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("공급가", 150, System.Drawing.ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("부가세", 140, System.Drawing.ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("금액", 170, System.Drawing.ContentAlignment.MiddleRight));
		ApplyQtyGroupHeader(dgvHap);
		// ConfigGrid set the header height to 28; any extra height a group header added is added
		// to the grid, so its single total row keeps the same visible space.
		dgvHap.Height += dgvHap.ColumnHeadersHeight - 28;
		GridGroupHeader.KeepRowsVisible(dgvHap, 1, null);
		foreach (DataGridViewColumn col in dgvHap.Columns)
			col.SortMode = DataGridViewColumnSortMode.NotSortable;
		dgvHap.DefaultCellStyle.ForeColor = Color.Black;
		dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

		// DATA1: 매출처별
		ConfigGrid(dgv);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("코드", 90, System.Drawing.ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("상호", 260, System.Drawing.ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("박스수", 70, System.Drawing.ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개수", 70, System.Drawing.ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("총수량", 85, System.Drawing.ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("공급가", 120, System.Drawing.ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("부가세", 110, System.Drawing.ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("금액", 140, System.Drawing.ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("구분", 60, System.Drawing.ContentAlignment.MiddleCenter));
		ApplyQtyGroupHeader(dgv);
		// The singles-only column rule runs after the columns exist, because it finds columns by
		// their header text.
		ApplyQtyRuleCols(dgv);
		ApplyQtyRuleCols(dgvHap);
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn col in dgv.Columns)
			col.SortMode = DataGridViewColumnSortMode.Programmatic;

		// 상태바
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);

		// Add order sets docking: WinForms docks the last-added control first, so the toolbar sits
		// above the search panel, the totals grid sits below the panel, and dgv fills what
		// remains.
		Controls.Add(dgv);
		Controls.Add(dgvHap);
		Controls.Add(pnlSearch);
		Controls.Add(tsMain);
		Controls.Add(stBar);

		DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
		DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

		ResumeLayout(false);
		PerformLayout();
	}

	private ToolStrip? _tsMain;
	private ToolStrip tsMain { get { return _tsMain; } set { _tsMain = value; } }

	private ToolStripButton? _btnSearch;
	/// <summary>
	/// Each setter unhooks the handler from the old control and hooks it to the new one, so
	/// assigning a control is all it takes to wire its events; the controls below follow the same
	/// pattern.
	/// </summary>
	private ToolStripButton btnSearch { get { return _btnSearch; } set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }

	private ToolStripButton? _btnPrint;
	private ToolStripButton btnPrint { get { return _btnPrint; } set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }

	private ToolStripButton? _btnExcel;
	private ToolStripButton btnExcel { get { return _btnExcel; } set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }

	private ToolStripButton? _btnPrintSetup;
	private ToolStripButton btnPrintSetup { get { return _btnPrintSetup; } set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }

	private ToolStripButton? _btnClose;
	private ToolStripButton btnClose { get { return _btnClose; } set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }

	private Panel pnlSearch;

	// 기간
	private TextBox? _txtStYY;
	/// <summary>
	/// Each date box gets Enter navigation and select-all on focus.
	/// </summary>
	private TextBox txtStYY { get { return _txtStYY; } set { if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; } _txtStYY = value; if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; } } }
	private TextBox? _txtStMM;
	private TextBox txtStMM { get { return _txtStMM; } set { if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; } _txtStMM = value; if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; } } }
	private TextBox? _txtStDD;
	private TextBox txtStDD { get { return _txtStDD; } set { if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; } _txtStDD = value; if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; } } }
	private TextBox? _txtEdYY;
	private TextBox txtEdYY { get { return _txtEdYY; } set { if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; } _txtEdYY = value; if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; } } }
	private TextBox? _txtEdMM;
	private TextBox txtEdMM { get { return _txtEdMM; } set { if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; } _txtEdMM = value; if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; } } }
	private TextBox? _txtEdDD;
	private TextBox txtEdDD { get { return _txtEdDD; } set { if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; } _txtEdDD = value; if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; } } }
	private Button? _btnStPick;
	private Button btnStPick { get { return _btnStPick; } set { _btnStPick = value; } }
	private Button? _btnEdPick;
	private Button btnEdPick { get { return _btnEdPick; } set { _btnEdPick = value; } }

	// 영업부서 / 배송부서
	private ComboBox? _cboBuseCd;
	private ComboBox cboBuseCd { get { return _cboBuseCd; } set { _cboBuseCd = value; } }
	private ComboBox? _cboCarCd;
	private ComboBox cboCarCd { get { return _cboCarCd; } set { _cboCarCd = value; } }

	// 상호(상품명)/상품코드
	private TextBox? _txtJpNm;
	/// <summary>
	/// The name box has its own key handler and clears the product code on every text change.
	/// </summary>
	private TextBox txtJpNm { get { return _txtJpNm; } set { if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; } _txtJpNm = value; if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; } } }
	private TextBox? _txtJpCd;
	/// <summary>
	/// The code box shares the date boxes' Enter handler, which runs the search from here.
	/// </summary>
	private TextBox txtJpCd { get { return _txtJpCd; } set { if (_txtJpCd != null) { _txtJpCd.KeyDown -= ymd_KeyDown; _txtJpCd.Enter -= txt_Enter; } _txtJpCd = value; if (_txtJpCd != null) { _txtJpCd.KeyDown += ymd_KeyDown; _txtJpCd.Enter += txt_Enter; } } }
	private Button? _btnPickJp;
	private Button btnPickJp { get { return _btnPickJp; } set { if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click; _btnPickJp = value; if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click; } }

	private DataGridView? _dgv;      // DATA1: 매출처별
	/// <summary>
	/// A double-click on a customer row opens the ledger form for that customer.
	/// </summary>
	private DataGridView dgv { get { return _dgv; } set { if (_dgv != null) _dgv.CellDoubleClick -= dgv_CellDoubleClick; _dgv = value; if (_dgv != null) _dgv.CellDoubleClick += dgv_CellDoubleClick; } }
	private DataGridView? _dgvHap;   // DATA2: 합계
	private DataGridView dgvHap { get { return _dgvHap; } set { _dgvHap = value; } }

	private StatusStrip? stBar;
	private ToolStripStatusLabel? lblStatus;

	// ================================================================
	//  EA타입 — QTY_SALE 이 낱개전용이면 박스수·총수량 열 숨김 (VB 동등)
	// ================================================================

	/// <summary>QTY_SALE(출고/매출) 타입이 EA(낱개)전용 — 박스수·총수량 열 숨김 대상.</summary>
	private static bool EaOnly => AppSetting.QtyRuleOf("QTY_SALE", '3') == '1';
	/// <summary>
	/// Hides the box-count and total-quantity columns in singles-only mode and shows them
	/// otherwise; errors are only logged.
	/// </summary>
	private static void ApplyQtyRuleCols(DataGridView g)
	{
		try
		{
			bool ea = EaOnly;
			foreach (DataGridViewColumn col in g.Columns)
			{
				string h = (col.HeaderText ?? "").Trim();
				if (h == "박스수" || h == "총수량")
					GridColumnChooser.SetSystemHidden(col, ea);
			}
		}
		catch (Exception ex) { ErrorLogger.Log("frmSALE011.ApplyQtyRuleCols", ex); }
	}

	// ---------------- 묶음 헤더(수량단위) -----
	/// <summary>
	/// 수량단위/단가단위 묶음 헤더. 박스수·낱개수·총수량(키=수량, 인접 박스·낱개), 박스가·낱개가(키=단가, 인접).
	/// DisplayIndex 갭 생기면 건너뜀. EaOnly(낱개전용)이면 묶음 헤더를 붙이지 않음.
	/// </summary>
	private static void ApplyQtyGroupHeader(DataGridView g)
	{
		// Adj holds only when both columns exist and column b is displayed directly after column
		// a.
		bool Adj(int a, int b) => a >= 0 && b >= 0 && g.Columns[b].DisplayIndex == g.Columns[a].DisplayIndex + 1;

		if (EaOnly) return;

		try
		{
			int iBox = -1, iEa = -1, iTot = -1, iBoxPrice = -1, iEaPrice = -1;
			// Indices are found by header text, and a header absent from the grid stays -1, which
			// fails Adj. These two grids have no price columns, so only the quantity group can
			// form.
			foreach (DataGridViewColumn col in g.Columns)
			{
				string h = (col.HeaderText ?? "").Trim();
				switch (h)
				{
					case "박스수": iBox = col.Index; break;
					case "낱개수": iEa = col.Index; break;
					case "총수량": iTot = col.Index; break;
					case "박스가": iBoxPrice = col.Index; break;
					case "낱개가": iEaPrice = col.Index; break;
				}
			}

			var groups = new List<(string, int[])>();
			var subMap = new Dictionary<int, string>();

			// 수량: 박스→낱개→총수량 (총수량은 박스·낱개가 바로 인접해 있을 때만 같은 그룹).
			if (Adj(iBox, iEa))
			{
				subMap[iBox] = "박스"; subMap[iEa] = "낱개";
				// In dgv the box, single and total columns are at indices 2, 3 and 4 in display
				// order, so all three join one group; in dgvHap they are at 0, 1 and 2.
				if (Adj(iEa, iTot)) { groups.Add(("수량", new[] { iBox, iEa, iTot })); subMap[iTot] = "총수량"; }
				else groups.Add(("수량", new[] { iBox, iEa }));
			}

			// 단가: 박스가→낱개가.
			if (Adj(iBoxPrice, iEaPrice))
			{ groups.Add(("단가", new[] { iBoxPrice, iEaPrice })); subMap[iBoxPrice] = "박스"; subMap[iEaPrice] = "낱개"; }

			// Nothing is attached when no pair is adjacent.
			if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subMap);
		}
		catch (Exception ex) { ErrorLogger.Log("frmSALE011.ApplyQtyGroupHeader", ex); }
	}

	// ================================================================
	private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
	{
		// Only MiddleCenter and MiddleRight are mapped; every other alignment falls back to
		// MiddleLeft.
		var a = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
			case System.Drawing.ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
			case System.Drawing.ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = a,
				ForeColor = Color.Black  // 항상 검은색
			}
		};
	}

	/// <summary>
	/// Buttons are fixed at 110 x 36 and show text only; AutoSize is off so that size holds.
	/// </summary>
	private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
	{
		btn.Text = txt;
		btn.AutoSize = false;
		btn.Size = new Size(110, 36);
		btn.Font = new Font("굴림", 10f, FontStyle.Bold);
		btn.ForeColor = Color.White;
		btn.BackColor = bg;
		btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
	}

	/// <summary>
	/// Read-only, single full-row selection setup shared by both grids; the 28-pixel header height
	/// set here is the baseline the totals grid height adjusts against.
	/// </summary>
	private void ConfigGrid(DataGridView g)
	{
		g.BackgroundColor = Color.White;
		g.BorderStyle = BorderStyle.None;
		g.RowHeadersVisible = false;
		g.AllowUserToAddRows = false;
		g.AllowUserToDeleteRows = false;
		g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		g.MultiSelect = false;
		g.ReadOnly = true;
		g.Font = new Font("굴림", 10f, FontStyle.Bold);
		g.GridColor = Color.FromArgb(210, 215, 230);
		g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		g.EnableHeadersVisualStyles = false;
		g.ColumnHeadersHeight = 28;
		g.RowTemplate.Height = 28;

		var hStyle = g.ColumnHeadersDefaultCellStyle;
		hStyle.BackColor = Color.FromArgb(51, 68, 100);
		hStyle.ForeColor = Color.White;
		hStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}
}

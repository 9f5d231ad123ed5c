/*
 * Runs the daily sales report screen for one customer and one day: the user enters a date and a
 * customer name, a lookup confirms the customer and fills its code, and ProSearch fetches a
 * Sale001Result either through the REST client (when logged in) or through SalesService. Detail
 * lines fill the upper grid, and two summary rows fill the lower grid. Those summary rows are "일계"
 * (day totals) and "월계" (month totals), each with an outstanding balance worked out on the form.
 * The print and Excel paths hand both grids to GridReportHelper together with the formatted date
 * and customer text. Window bounds are stored per form type in the current user's registry hive.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using ClosedXML.Excel;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;


namespace SylaFen;

public partial class frmSALE001 : Form
{
	/// <summary>
	/// The key is built from the runtime type name, so each form class keeps its own saved bounds
	/// under HKCU.
	/// </summary>
	private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;
	/// <summary>
	/// Stays false until the form is first shown, so bounds changes made during Load are not
	/// written back as user settings.
	/// </summary>
	private bool _formShown;

	#region ---------- 생성자 ----------
	public frmSALE001()
	{
		// Both calls are needed: the designer stub is empty, and the controls are built and their
		// event handlers wired only by InitializeComponent_Impl, which assigns through the wrapper
		// properties.
		InitializeComponent();
		InitializeComponent_Impl();
		Load      += Form_Load;
		Shown     += Form_Shown;
		FormClosed += Form_FormClosed;
		Resize    += Form_Resize;
	}

	private void Form_Load(object sender, EventArgs e)
	{
		// Bounds are restored first, then the scope locks the customer inputs, then today's date
		// is filled in.
		RestoreSettings();
		ApplyScope();
		InitDateInputs();
	}

	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtCustNm.Focus();
	}

	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		// A minimized window's position and size are not stored, so the next open uses the last
		// normal bounds.
		if (WindowState != FormWindowState.Minimized)
			SaveSettings();
		(MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		// SetBounds in RestoreSettings raises Resize during Load; the _formShown check keeps that
		// event from saving over the values just read.
		if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings();
	}
#endregion

	#region ---------- 키다운 ----------
	/// <summary>
	/// F6, F9, F10 and Escape run the same actions as the toolbar buttons and return true so the
	/// focused control never sees them; every other key goes to the base handler.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
			case Keys.F6:  ProSearch(); return true;
			case Keys.F9:  GridReportHelper.PrintSale001Report(this, dgv, dgvHap, "매출일보", BuildSaleYmd(), BuildCustDisplay());
				return true;
			case Keys.F10: GridReportHelper.ExcelExportSale001(this, dgv, dgvHap, "매출일보", BuildSaleYmd(), BuildCustDisplay()); return true;
			case Keys.Escape: Close(); return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}
	#endregion

	#region ---------- (매개변수용) 일자 텍스트박스 3칸 YYYY/MM/DD 숫자· 자동 채움 ----------
	private void InitDateInputs()
	{
		// All three boxes are filled from the local clock as zero-padded text, e.g. month "03".
		var today = DateTime.Now;
		txtYY.Text = today.ToString("yyyy");
		txtMM.Text = today.ToString("MM");
		txtDD.Text = today.ToString("dd");
	}
	#endregion

	#region ---------- (매개변수용) 거래처 텍스트박스 A+B- ----------
	private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
			// Return and F1 both start the lookup; SuppressKeyPress keeps the key from reaching
			// the text box, so no beep or newline occurs.
			case Keys.Return: e.SuppressKeyPress = true; DoCustSearch(); break;
			case Keys.F1:     e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
		}
	}

	private void txtCustNm_TextChanged(object sender, EventArgs e)
	{
		// Changing the name also clears the code, so ProSearch will refuse to run until a customer
		// is picked again.
		txtCustCd.Text = "";
	}

	private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

	/// <summary>
	/// Checks that at least one customer matches before opening the picker dialog, so a keyword
	/// with no hits shows a message instead of an empty dialog.
	/// </summary>
	private void DoCustSearch()
	{
		// 매출처가 고정된 사용자는 거래처 검색을 하지 않는다
		if (Scope.HasFixCust) return;

		// A blank or whitespace keyword only returns focus to the name box; no query is run.
		string kw = (txtCustNm.Text ?? "").Trim();
		if (kw.Length == 0) { txtCustNm.Focus(); return; }
		try
		{
			if (!CustExists(kw))
			{
				MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtCustNm.SelectAll();
				return;
			}
			// The scope's Sacd value is passed to the search helper; a null result means the
			// dialog was cancelled and leaves the inputs unchanged.
			var r = CustSearchHelper.Search(kw, "매출처", "", this, null, Scope.Sacd);
			if (r != null)
			{
				// The name must be set before the code: setting the name raises TextChanged, which
				// clears the code box.
				txtCustNm.Text = r.Sangho;
				txtCustCd.Text = r.CustCd;
				ProSearch();   // 거래처 선택 즉시 자동 조회
			}
		}
		catch (Exception ex) { ErrorLogger.Log("frmSALE001.DoCustSearch", ex); }
	}

	/// <summary>
	/// Matches either the exact customer code or any name containing the keyword, limited to the
	/// current business unit and to the two customer kinds '매출처' and '매출입'.
	/// </summary>
	private bool CustExists(string kw)
	{
		if (string.IsNullOrWhiteSpace(kw)) return false;
		var sql = @"SELECT COUNT(*) FROM WJ030 
 WHERE saup_030 = @S   
   AND (custcd_030 = @K OR sangho_030 LIKE @KL)   
   AND (custgb_030 = '매출처' OR custgb_030 = '매출입')";
		try
		{
			using var cn = DbHelper.GetMainConnection();
			// The keyword is wrapped in % for the LIKE match, e.g. "abc" becomes "%abc%", while @K
			// is compared exactly against the code.
			return cn.ExecuteScalar<int>(sql, new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" }) > 0;
		}
		catch { return true; }
	}
	#endregion

	#region ---------- Enter 조회 ----------
	/// <summary>
	/// Return in the code box runs the search directly, using whatever code is already there.
	/// </summary>
	private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); }
	}

	/// <summary>
	/// Return moves through year, month, day and then the customer name, selecting the next box's
	/// text so typing replaces it.
	/// </summary>
	private void txtYY_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll();
		}
	}
	private void txtMM_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true; txtDD.Focus(); txtDD.SelectAll();
		}
	}
	private void txtDD_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtCustNm.Focus(); }
	}

	private void txt_Enter(object sender, EventArgs e)
	{
		// SelectAll is posted with BeginInvoke so it runs after the focus change finishes, which
		// keeps a mouse click that caused the Enter from collapsing the selection.
		if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
	}
	#endregion

	#region ---------- 조회 ----------

	private void ProSearch()
	{
		string yyyy = txtYY.Text.Trim();
		// Month and day are left-padded to two digits, e.g. "3" becomes "03"; only the year's
		// length and numeric form are validated here.
		string mm   = txtMM.Text.Trim().PadLeft(2, '0');
		string dd   = txtDD.Text.Trim().PadLeft(2, '0');
		if (yyyy.Length != 4 || !int.TryParse(yyyy, out _))
		{ MessageBox.Show("연도(YYYY)를 정확히 입력하여 주십시오.", Text); txtYY.Focus(); return; }

		string custCd = txtCustCd.Text.Trim();
		// The code box is cleared whenever the name changes, so a search needs a customer picked
		// or typed after the last name edit.
		if (custCd.Length == 0) { MessageBox.Show("거래처를 입력 후 조회하세요.", Text); txtCustNm.Focus(); return; }

		// 일 단위 일보 — 시작일은 해당 월 초(00일), 종료일은 입력한 일
		string startYmd = yyyy + mm + "00";
		// With month "03" and day "05", the range runs from yyyy+"0300" to yyyy+"0305", so the
		// "00" start takes in every day of the month up to the entered day.
		string endYmd   = yyyy + mm + dd;
		string saup     = AppGlobals.SaupCd;

		try
		{
			Cursor = Cursors.WaitCursor;
			// Both grids are cleared before the scope check, so a refused query leaves them empty;
			// the finally block still restores the cursor.
			dgv.Rows.Clear(); dgvHap.Rows.Clear();

			var query = new LedgerQuery { Saup = saup, StartYmd = startYmd, EndYmd = endYmd, CustCd = custCd };
			// Apply may adjust the query or refuse it; on refusal it returns false and the search
			// stops with no further message from this method.
			if (!Scope.Apply(query, this, Text)) return;

			// API 로그인 시 → REST API 호출 / 그 외 → 도메인 서비스로 직접 조회
			Sale001Result r = QuatafenApiClient.Instance.IsLoggedIn
				? QuatafenApiClient.Instance.GetSaleDailyReportAsync(query).GetAwaiter().GetResult()
				: new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
					.GetDailyReport(query);

			// Ipwol serves as the opening balance for the day row's 현미수 and is also shown as that
			// row's 전미수.
			decimal wolJi           = r.Ipwol;

			IReadOnlyList<Sale001DetailRow> details = r.Details;

			// When there are no detail rows, the summary grid is not filled even if the result
			// carries day or month totals.
			if (details.Count == 0)
			{
				lblStatus.Text = "  조회 결과 없음";
				MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (var d in details)
			{
				string gubunRaw = (d.gubun ?? "").Trim();
				string vatRaw   = (d.vatgb ?? "").Trim();
				// 정상/과세는 표시 생략
				string gubunShow = gubunRaw == "정상" ? "" : gubunRaw;
				string vatGbShow = vatRaw   == "과세" ? "" : vatRaw;

				// The argument order must match the fifteen designer columns; the trailing numbers
				// give each cell's column index.
				dgv.Rows.Add(
					(d.jpcd    ?? "").Trim(),        //  0 품번
					(d.jpnm    ?? "").Trim(),        //  1 품명
					(d.unit    ?? "").Trim(),        //  2 규격
					(d.danwi   ?? "").Trim(),        //  3 단위
					FmtN(d.boxqty),  //  4 박스수
					FmtN(d.eaqty),   //  5 낱개수
					FmtN(d.totqty),  //  6 총수량
					FmtN(d.slboxga),                   //  7 박스가
					FmtN(d.sleaga),                    //  8 낱개가
					FmtN(d.amt),     //  9 공급가
					FmtN(d.vat),     // 10 부가세
					FmtN(d.hap),     // 11 금액
					gubunShow,       // 12 구분
					vatGbShow,       // 13 과세
					(d.memo    ?? "").Trim()         // 14 참고사항
				);
			}

			// ── 일계 / 월계 합계 그리드 (현미수 = 전미수 + 매출합 + 반품 − 수금 − 할인) ──
			var daySum = r.DaySum;
			// When DaySum is null these stay null and FmtN shows blank cells, while the balance
			// below treats them as zero, so 현미수 then equals wolJi.
			decimal? daySlamtV   = daySum?.slamt.GetValueOrDefault();
			decimal? daySlvatV   = daySum?.slvat.GetValueOrDefault();
			decimal? daySlhapV   = daySum?.slhap.GetValueOrDefault();
			decimal? dayBPhapV   = daySum?.bphap.GetValueOrDefault();
			decimal? dayIbgumV   = daySum?.ibgum.GetValueOrDefault();
			decimal? dayHalinV   = daySum?.halin.GetValueOrDefault();
			// For example, wolJi 1,000 + sales 500 + returns 0 − collected 300 − discount 50 gives
			// 1,150; returns are added as stored, so their sign comes from the data.
			decimal todayMijinV = wolJi + daySlhapV.GetValueOrDefault() + dayBPhapV.GetValueOrDefault()
								  - dayIbgumV.GetValueOrDefault() - dayHalinV.GetValueOrDefault();

			decimal wolIp           = r.WolIp;
			var monSum  = r.MonSum;
			decimal? monSlamtV = monSum?.slamt.GetValueOrDefault();
			decimal? monSlvatV = monSum?.slvat.GetValueOrDefault();
			decimal? monHapV   = monSum?.slhap.GetValueOrDefault();
			decimal? monBPhapV = monSum?.bphap.GetValueOrDefault();
			decimal? monIbgumV = monSum?.ibgum.GetValueOrDefault();
			decimal? monHalinV = monSum?.halin.GetValueOrDefault();

			// The month row uses the same formula, starting from WolIp instead of Ipwol.
			decimal todayMonMijinV = wolIp + monHapV.GetValueOrDefault() + monBPhapV.GetValueOrDefault()
									   - monIbgumV.GetValueOrDefault() - monHalinV.GetValueOrDefault();

			// The values follow the nine summary columns in order: label, opening balance, supply,
			// VAT, sales total, returns, collected, discount, balance.
			dgvHap.Rows.Add("일계", FmtN(wolJi),   FmtN(daySlamtV),  FmtN(daySlvatV),  FmtN(daySlhapV),    FmtN(dayBPhapV),  FmtN(dayIbgumV),    FmtN(dayHalinV),    FmtN(todayMijinV));
			dgvHap.Rows.Add("월계", FmtN(wolIp),   FmtN(monSlamtV),  FmtN(monSlvatV),  FmtN(monHapV),      FmtN(monBPhapV),  FmtN(monIbgumV),   FmtN(monHalinV),    FmtN(todayMonMijinV));

			// The count uses dgv.Rows.Count, which equals the detail count because the grid does
			// not allow a new-row placeholder.
			lblStatus.Text = $"  조회 완료 — 명세 {dgv.Rows.Count:#,##0}건  /  거래처 [{custCd}]  /  일자 {endYmd}";
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE001.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally { Cursor = Cursors.Default; }
	}

	/// <summary>
	/// Null and zero both give an empty string; other values get thousands separators and at most
	/// two decimals, e.g. 1234.567 becomes "1,234.57".
	/// </summary>
	private static string FmtN(decimal? v) => v.HasValue && v.Value != 0m ? v.Value.ToString("#,##0.##") : "";
	#endregion

	#region ---------- 인쇄 / 엑셀 ----------

	private string BuildCond()
	{
		return $"[ 일자: {txtYY.Text}-{txtMM.Text}-{txtDD.Text}   거래처: {txtCustCd.Text}  {txtCustNm.Text} ]";
	}
	private string BuildSaleYmd()
	{
		string y = txtYY.Text.Trim();
		string m = txtMM.Text.Trim().PadLeft(2, '0');
		string d = txtDD.Text.Trim().PadLeft(2, '0');
		// Returns "" unless the padded parts are exactly 4, 2 and 2 characters, e.g. a three-digit
		// day yields "" and the report prints no date.
		return (y.Length == 4 && m.Length == 2 && d.Length == 2) ? $"{y}-{m}-{d}" : "";
	}

	private string BuildCustDisplay()
	{
		// The scope may add its own text to the customer part before the report uses it.
		return Scope.AppendTo(BuildCustDisplayCore());
	}

	private string BuildCustDisplayCore()
	{
		string nm = (txtCustNm.Text ?? "").Trim();
		string cd = (txtCustCd.Text ?? "").Trim();
		if (nm.Length == 0 && cd.Length == 0) return "";
		// Gives "name (code)" when both are present, otherwise whichever one is non-empty.
		if (cd.Length > 0 && nm.Length > 0) return nm + " (" + cd + ")";
		return nm.Length > 0 ? nm : cd;
	}
	#endregion

	#region ---------- 툴바 / 닫기 ----------
	private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
	private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintSale001Report(this, dgv, dgvHap, "매출일보", BuildSaleYmd(), BuildCustDisplay());
	private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportSale001(this, dgv, dgvHap, "매출일보", BuildSaleYmd(), BuildCustDisplay());
	private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
	private void btnClose_Click(object sender, EventArgs e) => Close();

	private void SaveSettings()
	{
		try
		{
			using RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			// CreateSubKey opens the key or creates it; any registry error is swallowed, so saving
			// never interrupts closing or resizing.
			if (rk == null) { return; }
			rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
			rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
			rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
			rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
		}
		catch { }
	}
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (rk == null) { return; }
			// Missing values fall back to 1300×800 at 60,60; Conversions.ToInteger accepts the
			// stored DWORD or a numeric string.
			int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1300));
			int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800));
			int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT", 60));
			int t = Conversions.ToInteger(rk.GetValue("FORM_TOP", 60));
			// Stored sizes are raised to the minimum, e.g. a saved width of 900 opens at 1100.
			SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
		}
		catch { }
	}
	#endregion

	#region ---------- List1(그리드) 컬럼/스타일 ----------
	/// <summary>
	/// Makes the grid read-only with single full-row selection and no user-added rows, which the
	/// fixed-position Rows.Add calls in ProSearch depend on.
	/// </summary>
	private void ConfigureCommonGrid(DataGridView g, int rowH = 30)
	{
		g.BackgroundColor                                 = Color.White;
		g.BorderStyle                                     = BorderStyle.None;
		g.RowHeadersVisible                               = false;
		g.AllowUserToAddRows                              = false;
		g.AllowUserToDeleteRows                           = false;
		g.SelectionMode                                   = DataGridViewSelectionMode.FullRowSelect;
		g.MultiSelect                                     = false;
		g.ReadOnly                                        = true;
		g.Font                                            = new Font("굴림", 10, FontStyle.Bold);
		g.GridColor                                       = Color.FromArgb(210, 215, 230);
		g.AutoSizeColumnsMode                             = DataGridViewAutoSizeColumnsMode.None;
		g.EnableHeadersVisualStyles                       = false;
		g.ColumnHeadersHeight                             = 28;
		g.RowTemplate.Height                              = rowH;
		g.ColumnHeadersDefaultCellStyle.BackColor         = Color.FromArgb(51, 68, 100);
		g.ColumnHeadersDefaultCellStyle.ForeColor         = Color.White;
		g.ColumnHeadersDefaultCellStyle.Font              = AppFontManager.GridRowFont(FontStyle.Bold);
		g.ColumnHeadersDefaultCellStyle.Alignment         = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor       = Color.White;
	}

	/// <summary>박스수·낱개수·총수량 / 박스가·낱개가 위에 그룹 헤더(2줄) 표시.</summary>
	private static void ApplyQtyGroupHeader(DataGridView g)
	{
		try
		{
			// Columns are found by header text, so renaming a header in the designer silently
			// drops its group.
			int idxBox = -1, idxEa = -1, idxTot = -1, idxGaBox = -1, idxGaEa = -1;
			foreach (DataGridViewColumn col in g.Columns)
			{
				switch ((col.HeaderText ?? "").Trim())
				{
					case "박스수": idxBox   = col.Index; break;
					case "낱개수": idxEa    = col.Index; break;
					case "총수량": idxTot   = col.Index; break;
					case "박스가": idxGaBox = col.Index; break;
					case "낱개가": idxGaEa  = col.Index; break;
				}
			}
			// Two columns count as adjacent only when their display positions are consecutive;
			// with the columns in designer order, 박스수/낱개수/총수량 form one group and 박스가/낱개가 another.
			bool Adj(int a, int next)
			{
				return a >= 0 && next >= 0 && g.Columns[next].DisplayIndex == g.Columns[a].DisplayIndex + 1;
			}
			var mergeGroups = new List<(string Title, int[] Indices)>();
			var subOverride = new Dictionary<int, string>();

			if (Adj(idxBox, idxEa))
			{
				// The sub-headers are shortened to "박스" and "낱개" under the group title; 총수량 joins
				// only when it directly follows 낱개수.
				subOverride[idxBox] = "박스"; subOverride[idxEa] = "낱개";
				if (Adj(idxEa, idxTot))
				{
					mergeGroups.Add(("수량", new[] { idxBox, idxEa, idxTot }));
					subOverride[idxTot] = "총수량";
				}
				else mergeGroups.Add(("수량", new[] { idxBox, idxEa }));
			}
			if (Adj(idxGaBox, idxGaEa))
			{
				mergeGroups.Add(("단가", new[] { idxGaBox, idxGaEa }));
				subOverride[idxGaBox] = "박스"; subOverride[idxGaEa] = "낱개";
			}
			// The group header is attached only when at least one pair qualifies; any error is
			// logged and the grid keeps its single-line headers.
			if (mergeGroups.Count > 0) GridGroupHeader.Attach(g, mergeGroups, subOverride);
		}
		catch (Exception ex) { ErrorLogger.Log("frmSALE001.ApplyQtyGroupHeader", ex); }
	}

	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align) =>
		new DataGridViewTextBoxColumn
		{
			HeaderText   = text,
			Width        = width,
			DefaultCellStyle = new DataGridViewCellStyle { Alignment = ToDgvAlign(align) }
		};

	/// <summary>
	/// Every alignment other than MiddleCenter and MiddleRight maps to MiddleLeft.
	/// </summary>
	private DataGridViewContentAlignment ToDgvAlign(ContentAlignment a) => a switch
	{
		ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
		ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
		_                             => DataGridViewContentAlignment.MiddleLeft,
	};
	#endregion



	#region ---------- 툴바 버튼 색 ----------
	private readonly Color TbColorSearch       = Color.FromArgb(0, 100, 180);
	private readonly Color TbColorPrint        = Color.FromArgb(80, 90, 120);
	private readonly Color TbColorExcel        = Color.FromArgb(0, 130, 80);
	private readonly Color TbColorPrintSetup   = Color.FromArgb(80, 90, 120);
	private readonly Color TbColorClose        = Color.FromArgb(180, 60, 60);

	private void SetTsBtn(ToolStripButton btn, string txt, Image img, Color bg)
	{
		btn.Text              = txt;
		btn.Image             = img;
		btn.DisplayStyle      = ToolStripItemDisplayStyle.ImageAndText;
		btn.TextImageRelation = TextImageRelation.ImageBeforeText;
		btn.ImageAlign        = ContentAlignment.MiddleCenter;
		btn.TextAlign         = ContentAlignment.MiddleCenter;
		btn.AutoSize          = false;
		// AutoSize is turned off so every toolbar button keeps this fixed size whatever its
		// caption length.
		btn.Size              = new Size(110, 36);
		btn.Font              = new Font("굴림", 10, FontStyle.Bold);
		btn.ForeColor         = Color.White;
		btn.BackColor         = bg;
	}

	/// <summary>
	/// Draws a 16×16 white glyph at runtime: "S" gives a magnifier, "P" a printer outline, and any
	/// other kind a cross, so the Excel and close buttons share the cross.
	/// </summary>
	private Image Ic(string kind)
	{
		var bmp = new Bitmap(16, 16);
		using (var g = Graphics.FromImage(bmp))
		{
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			using var pen = new Pen(Color.White, 2f);
			switch (kind)
			{
				case "S": g.DrawEllipse(pen, 1, 1, 9, 9);  g.DrawLine(pen, 9, 9, 14, 14); break;
				case "P": g.DrawRectangle(pen, 3, 2, 9, 4); g.DrawRectangle(pen, 1, 6, 13, 6);
				          g.DrawRectangle(pen, 4, 9, 7, 5); break;
				default:  g.DrawLine(pen, 3, 3, 12, 12);    g.DrawLine(pen, 12, 3, 3, 12);   break;
			}
		}
		// The bitmap is returned undisposed because the toolbar button keeps using it as its
		// image.
		return bmp;
	}
	#endregion
}

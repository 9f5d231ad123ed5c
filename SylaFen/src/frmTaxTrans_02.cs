/*
 * Builds a month-filtered list of tax-exempt invoice rows from WJ240 joined to customer data in
 * WJ030 and drives electronic invoice actions on the checked rows through PopbillTaxHelper.
 * ProSearch fills the grid, and the hidden columns carry the keys that later identify each WJ240
 * row. Every action button hands RunRows a per-row delegate. RunRows checks the supplier, filters
 * and confirms the checked rows, and runs the delegate on one shared connection. Each delegate
 * writes the row's status text and colour, and RunRows reads that colour back to count successes.
 * Window bounds are saved to and restored from the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

[DesignerGenerated]
public class frmTaxTrans_02 : Form
{
	/// <summary>
	/// Same subkey path that SaveSettings and RestoreSettings spell out as literals.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmTaxTrans_02";

	/// <summary>
	/// Set only once the form is first shown, so Resize events fired while the form is built or
	/// restored do not overwrite the saved bounds.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// Column indexes into dgv. They must match the order in which InitializeComponent_Impl adds
	/// columns: the checkbox first, eight visible text columns, then six hidden ones.
	/// </summary>
	private const int G_SEL = 0;

	private const int G_DOC = 1;

	private const int G_STATE = 2;

	private const int G_YMD = 3;

	private const int G_JPNM = 4;

	private const int G_AMT = 5;

	private const int G_TAXNO = 6;

	private const int G_SANGHO = 7;

	private const int G_NAME = 8;

	private const int G_EMAIL = 9;

	private const int G_FAX = 10;

	private const int G_CUST2 = 11;

	private const int G_NO = 12;

	private const int G_TRANNO = 13;

	private const int G_TRANCHK = 14;

	/// <summary>
	/// Loaded lazily by EnsureSupplier and then reused for the life of the form. A loaded supplier
	/// with no CorpNum is kept and not reloaded.
	/// </summary>
	private PopbillTaxHelper.Supplier _sup;

	/// <summary>
	/// Reset to zero at the start of each RunRows batch and incremented by the issue-cancel
	/// delegate when the cancel succeeds but the document delete fails.
	/// </summary>
	private int _keepNoN;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnPrint;

	private ToolStripButton _btnExcel;

	private ToolStripButton _btnPrintSetup;

	private ToolStripButton _btnClose;

	private TextBox _txtYY;

	private TextBox _txtMM;

	private Button _btnCal;

	private ComboBox _cboBuse;

	private ComboBox _cboCar;

	private ComboBox _cboSa;

	private Button _btnSelAll;

	private Button _btnSelNone;

	private Button _btnWebSend;

	private Button _btnWebCancel;

	private Button _btnEmailSend;

	private Button _btnEmailResend;

	private Button _btnEmailCancel;

	private Button _btnDocStatus;

	private Button _btnFax;

	private Button _btnNts;

	private RadioButton _optSmsOn;

	private RadioButton _optSmsOff;

	private DataGridView _dgv;
	/// <summary>
	/// Dapper fills this by column name, so the aliases in ProSearch's SELECT (ymd, sangho, email,
	/// fax) must keep matching these property names.
	/// </summary>
	private class SegTransRow
	{
		public string tranymd_240 { get; set; }
		public string trandoc_240 { get; set; }
		public string ymd { get; set; }
		public string jpnm_240 { get; set; }
		public decimal? amt_240 { get; set; }
		public string tranchk_240 { get; set; }
		public decimal? no_240 { get; set; }
		public string tranno_240 { get; set; }
		public string custcd2_240 { get; set; }
		public string taxno_030 { get; set; }
		public string sangho { get; set; }
		public string name_030 { get; set; }
		public string email { get; set; }
		public string fax { get; set; }
	}

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	private IContainer components;

	private ToolStrip _tsMain;

	private Panel pnlTop;

	private ToolStrip tsMain
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _tsMain;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_tsMain = value;
		}
	}

	/// <summary>
	/// Assigning a new button moves the Click handler from the old instance to the new one, which
	/// is how InitializeComponent_Impl's assignments wire the events.
	/// </summary>
	private ToolStripButton btnSearch
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnSearch;
		}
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

	private ToolStripButton btnPrint
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnPrint;
		}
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

	private ToolStripButton btnExcel
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnExcel;
		}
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

	private ToolStripButton btnPrintSetup
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnPrintSetup;
		}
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

	private ToolStripButton btnClose
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnClose;
		}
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

	private TextBox txtYY
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtYY;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtYY = value;
		}
	}

	private TextBox txtMM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtMM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtMM = value;
		}
	}

	private Button btnCal
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnCal;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnCal != null)
			{
				_btnCal.Click -= btnCal_Click;
			}
			_btnCal = value;
			if (_btnCal != null)
			{
				_btnCal.Click += btnCal_Click;
			}
		}
	}

	private ComboBox cboBuse
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboBuse;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboBuse = value;
		}
	}

	private ComboBox cboCar
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboCar;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboCar = value;
		}
	}

	private ComboBox cboSa
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSa;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSa = value;
		}
	}

	private Button btnSelAll
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnSelAll;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnSelAll != null)
			{
				_btnSelAll.Click -= btnSelAll_Click;
			}
			_btnSelAll = value;
			if (_btnSelAll != null)
			{
				_btnSelAll.Click += btnSelAll_Click;
			}
		}
	}

	private Button btnSelNone
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnSelNone;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnSelNone != null)
			{
				_btnSelNone.Click -= btnSelNone_Click;
			}
			_btnSelNone = value;
			if (_btnSelNone != null)
			{
				_btnSelNone.Click += btnSelNone_Click;
			}
		}
	}

	private Button btnWebSend
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnWebSend;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnWebSend != null)
			{
				_btnWebSend.Click -= btnWebSend_Click;
			}
			_btnWebSend = value;
			if (_btnWebSend != null)
			{
				_btnWebSend.Click += btnWebSend_Click;
			}
		}
	}

	private Button btnWebCancel
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnWebCancel;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnWebCancel != null)
			{
				_btnWebCancel.Click -= btnWebCancel_Click;
			}
			_btnWebCancel = value;
			if (_btnWebCancel != null)
			{
				_btnWebCancel.Click += btnWebCancel_Click;
			}
		}
	}

	private Button btnEmailSend
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnEmailSend;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnEmailSend != null)
			{
				_btnEmailSend.Click -= btnEmailSend_Click;
			}
			_btnEmailSend = value;
			if (_btnEmailSend != null)
			{
				_btnEmailSend.Click += btnEmailSend_Click;
			}
		}
	}

	private Button btnEmailResend
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnEmailResend;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnEmailResend != null)
			{
				_btnEmailResend.Click -= btnEmailResend_Click;
			}
			_btnEmailResend = value;
			if (_btnEmailResend != null)
			{
				_btnEmailResend.Click += btnEmailResend_Click;
			}
		}
	}

	private Button btnEmailCancel
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnEmailCancel;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnEmailCancel != null)
			{
				_btnEmailCancel.Click -= btnEmailCancel_Click;
			}
			_btnEmailCancel = value;
			if (_btnEmailCancel != null)
			{
				_btnEmailCancel.Click += btnEmailCancel_Click;
			}
		}
	}

	private Button btnDocStatus
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnDocStatus;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnDocStatus != null)
			{
				_btnDocStatus.Click -= btnDocStatus_Click;
			}
			_btnDocStatus = value;
			if (_btnDocStatus != null)
			{
				_btnDocStatus.Click += btnDocStatus_Click;
			}
		}
	}

	private Button btnFax
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnFax;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnFax != null)
			{
				_btnFax.Click -= btnFax_Click;
			}
			_btnFax = value;
			if (_btnFax != null)
			{
				_btnFax.Click += btnFax_Click;
			}
		}
	}

	private Button btnNts
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnNts;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnNts != null)
			{
				_btnNts.Click -= btnNts_Click;
			}
			_btnNts = value;
			if (_btnNts != null)
			{
				_btnNts.Click += btnNts_Click;
			}
		}
	}

	private RadioButton optSmsOn
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _optSmsOn;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_optSmsOn = value;
		}
	}

	private RadioButton optSmsOff
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _optSmsOff;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_optSmsOff = value;
		}
	}

	/// <summary>
	/// The dirty-state handler is wired here, so it follows whatever grid instance is assigned.
	/// </summary>
	private DataGridView dgv
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _dgv;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_dgv != null)
			{
				_dgv.CurrentCellDirtyStateChanged -= dgv_CurrentCellDirtyStateChanged;
			}
			_dgv = value;
			if (_dgv != null)
			{
				_dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
			}
		}
	}

	/// <summary>
	/// InitializeComponent is empty, and InitializeComponent_Impl creates every control. That must
	/// happen before the Load, Shown, FormClosed and Resize handlers can use the controls.
	/// </summary>
	public frmTaxTrans_02()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		this.Load += new EventHandler(Form_Load);
		this.Shown += new EventHandler(Form_Shown);
		this.FormClosed += new FormClosedEventHandler(Form_FormClosed);
		this.Resize += new EventHandler(Form_Resize);
	}

	/// <summary>
	/// Bounds are restored first. The month boxes then default to the current year and month, and
	/// the lookup combos are loaded, but no search runs until the user asks.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		DateTime now = DateTime.Now;
		txtYY.Text = now.ToString("yyyy");
		txtMM.Text = now.ToString("MM");
		LoadCombos();
	}

	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtYY.Focus();
	}

	/// <summary>
	/// Skips saving while minimized, because the window's bounds then are the minimized ones and
	/// would be restored later. The tab is removed using the same key that is set as the form's
	/// Tag.
	/// </summary>
	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (WindowState != FormWindowState.Minimized)
			SaveSettings();
		(this.MdiParent as frmMain)?.RemoveMenuTab("FRMTAXTRANS_02");
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && this.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Shortcut keys are handled before child controls see them. Returning true stops further
	/// handling, and F6, F9, F10, F12 and Escape mirror the toolbar buttons.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			GridReportHelper.PrintGrid(this, dgv, "계산서전자발행", BuildCond());
			return true;
		case Keys.F10:
			GridReportHelper.ExcelExport(this, dgv, "계산서전자발행", BuildCond());
			return true;
		case Keys.F12:
			AppGlobals.ShowPrinterSetupDialog(this);
			return true;
		case Keys.Escape:
			this.Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// Fills three filter combos for the current business code. If a query throws, the error is
	/// only logged: combos already filled keep their items, and the rest stay empty, so CboVal
	/// returns "" and that filter is not applied.
	/// </summary>
	private void LoadCombos()
	{
		try
		{
			using SqlConnection cn = DbHelper.GetMainConnection();
			// Dapper maps the two selected columns into the value tuple by position, so code must
			// stay first and name second.
			FillCombo(cboCar, Enumerable.ToList(cn.Query<(string, string)>("SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010", new { S = AppGlobals.SaupCd })));
			FillCombo(cboBuse, Enumerable.ToList(cn.Query<(string, string)>("SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new { S = AppGlobals.SaupCd })));
			// Only staff codes whose first character is 0 to 6 are listed.
			FillCombo(cboSa, Enumerable.ToList(cn.Query<(string, string)>("SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE saup_050=@S AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050", new { S = AppGlobals.SaupCd })));
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmTaxTrans_02.LoadCombos", ex);
		}
	}

	/// <summary>
	/// The first entry has an empty code and stands for "no filter". It is selected by default, so
	/// ProSearch starts unfiltered.
	/// </summary>
	private static void FillCombo(ComboBox cbo, List<(string Code, string Name)> rows)
	{
		cbo.Items.Clear();
		cbo.Items.Add(new ComboItem("", ""));
		foreach (var r in rows)
		{
			cbo.Items.Add(new ComboItem((r.Code ?? "").Trim(), (r.Name ?? "").Trim()));
		}
		cbo.SelectedIndex = 0;
	}

	/// <summary>
	/// Returns "" when nothing is selected, which the search query treats the same as the blank
	/// "all" item.
	/// </summary>
	private static string CboVal(ComboBox cbo)
	{
		ComboItem item = cbo.SelectedItem as ComboItem;
		if (item == null)
		{
			return "";
		}
		return item.Code;
	}

	private void btnCal_Click(object sender, EventArgs e)
	{
		SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
	}

	/// <summary>
	/// Validates the month and rebuilds the grid from scratch. For example, "2024" and "3" give ym
	/// "202403". Text that is not a number gives 0 and fails the year check, and "12.6" rounds to
	/// 13 and fails the month check.
	/// </summary>
	private void ProSearch()
	{
		int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
		int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
		if (yy < 1900 || mm < 1 || mm > 12)
		{
			MessageBox.Show("작성월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			txtYY.Focus();
			return;
		}
		string ym = $"{yy:0000}{mm:00}";
		try
		{
			this.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			// An empty BUSE, CAR or SA makes the matching "(@X='' OR ...)" clause true, so a blank
			// combo applies no filter.
			var p = new
			{
				S = AppGlobals.SaupCd,
				YM = ym,
				BUSE = CboVal(cboBuse),
				CAR = CboVal(cboCar),
				SA = CboVal(cboSa)
			};
			using SqlConnection cn = DbHelper.GetMainConnection();
			// Matches WJ240 rows whose date starts with ym and whose custcd1 equals the business
			// code, joined to the customer named by custcd2. ymd_240 is returned reformatted as
			// yyyy-MM-dd, and rows are sorted newest document key first.
			foreach (SegTransRow r in cn.Query<SegTransRow>("SELECT t.tranymd_240, t.trandoc_240,   SUBSTRING(t.ymd_240,1,4)+'-'+SUBSTRING(t.ymd_240,5,2)+'-'+SUBSTRING(t.ymd_240,7,2) AS ymd,   t.jpnm_240, t.amt_240, t.tranchk_240, t.no_240, t.tranno_240, t.custcd2_240,   c.taxno_030, c.sesangho_030 AS sangho, c.name_030, c.damemail_030 AS email, c.faxno_030 AS fax   FROM WJ240 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_240  WHERE t.saup_240=@S AND LEFT(t.ymd_240,6)=@YM AND t.custcd1_240=@S    AND (@BUSE='' OR c.buse_030=@BUSE) AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA)  ORDER BY t.trandoc_240 DESC", p))
			{
				int idx = dgv.Rows.Add();
				DataGridViewRow row = dgv.Rows[idx];
				string tranymd = (r.tranymd_240 ?? "").Trim();
				// Only rows not yet sent come back pre-checked, so a plain web send right after a
				// search targets unsent invoices.
				row.Cells[G_SEL].Value = string.IsNullOrEmpty(tranymd);
				row.Cells[G_DOC].Value = (r.trandoc_240 ?? "").Trim();
				row.Cells[G_STATE].Value = (string.IsNullOrEmpty(tranymd) ? "(미전송)" : ("전송 " + tranymd));
				row.Cells[G_YMD].Value = (r.ymd ?? "").Trim();
				row.Cells[G_JPNM].Value = (r.jpnm_240 ?? "").Trim();
				// The amount is stored as display text with thousands separators. Web send later
				// passes this text, commas included, to PopbillTaxHelper.Build.
				row.Cells[G_AMT].Value = QtyRule.Won(r.amt_240.GetValueOrDefault()).ToString("#,##0");
				row.Cells[G_TAXNO].Value = (r.taxno_030 ?? "").Trim();
				row.Cells[G_SANGHO].Value = (r.sangho ?? "").Trim();
				row.Cells[G_NAME].Value = (r.name_030 ?? "").Trim();
				row.Cells[G_EMAIL].Value = (r.email ?? "").Trim();
				row.Cells[G_FAX].Value = (r.fax ?? "").Trim();
				row.Cells[G_CUST2].Value = (r.custcd2_240 ?? "").Trim();
				// Kept as a whole-number string. The Mark* updates parse it back with
				// Conversion.Val to locate the WJ240 row.
				row.Cells[G_NO].Value = r.no_240.GetValueOrDefault().ToString("0");
				row.Cells[G_TRANNO].Value = (r.tranno_240 ?? "").Trim();
				row.Cells[G_TRANCHK].Value = (r.tranchk_240 ?? "").Trim();
			}
			// Clears happen before the query, so an empty month leaves an empty grid and this
			// message.
			if (dgv.Rows.Count == 0)
			{
				MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			lblStatus.Text = $"  조회 완료 — {ym}   {dgv.Rows.Count}건";
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmTaxTrans_02.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, this.Text);
		}
		finally
		{
			// Runs on success and on error, so the grid's layout and the cursor are always
			// restored.
			dgv.ResumeLayout();
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Commits a checkbox click at once, so the cell Value is already true or false when an action
	/// button reads CheckedRows.
	/// </summary>
	private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
	{
		if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
		{
			dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
	}

	private void btnSelAll_Click(object sender, EventArgs e)
	{
		foreach (DataGridViewRow row in dgv.Rows)
		{
			row.Cells[G_SEL].Value = true;
		}
	}

	private void btnSelNone_Click(object sender, EventArgs e)
	{
		foreach (DataGridViewRow row in dgv.Rows)
		{
			row.Cells[G_SEL].Value = false;
		}
	}

	/// <summary>
	/// Returns false after telling the user when the supplier has no business number or no linked
	/// account settings. A null load leaves _sup null, so the next call tries to load it again.
	/// </summary>
	private bool EnsureSupplier()
	{
		if (_sup == null)
		{
			_sup = PopbillTaxHelper.LoadSupplier(AppGlobals.SaupCd);
		}
		if (_sup == null || string.IsNullOrEmpty(_sup.CorpNum))
		{
			MessageBox.Show("자사 사업자번호가 없습니다. 자사정보(WJ000)를 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return false;
		}
		if (!_sup.Configured)
		{
			MessageBox.Show("팝빌 연동정보(아이디/비밀번호/인증키)가 등록되지 않았습니다. 전산관리자에게 문의하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return false;
		}
		return true;
	}

	/// <summary>
	/// A checkbox cell with a null Value counts as unchecked.
	/// </summary>
	private List<DataGridViewRow> CheckedRows()
	{
		return Enumerable.Where(Enumerable.Cast<DataGridViewRow>(dgv.Rows), (DataGridViewRow r) => Conversions.ToBoolean(r.Cells[G_SEL].Value ?? ((object)false))).ToList();
	}

	/// <summary>
	/// Null cells read as "", and values are trimmed, so callers can test emptiness directly.
	/// </summary>
	private static string Cell(DataGridViewRow row, int idx)
	{
		return Conversions.ToString(row.Cells[idx].Value ?? "").Trim();
	}

	/// <summary>
	/// Turns the stored "2024-03-05" back into "20240305", the form ymd_240 has in the database.
	/// The grid only shortens this date on display, so the full value is still in the cell.
	/// </summary>
	private static string WriteYmd(DataGridViewRow row)
	{
		return Cell(row, G_YMD).Replace("-", "");
	}

	private static void SetSt(DataGridViewRow row, string text)
	{
		row.Cells[G_STATE].Value = text;
	}

	/// <summary>
	/// The colour is also the result signal: RunRows counts a row as failed only when its fore
	/// colour is Firebrick after the delegate runs.
	/// </summary>
	private static void RowColor(DataGridViewRow row, bool ok)
	{
		row.DefaultCellStyle.ForeColor = (ok ? Color.Black : Color.Firebrick);
	}

	/// <summary>
	/// Any hidden-column value other than exactly "영수", including empty, is sent as "청구".
	/// </summary>
	private static string PurposeType(DataGridViewRow row)
	{
		if (!(Cell(row, G_TRANCHK) == "영수"))
		{
			return "청구";
		}
		return "영수";
	}

	/// <summary>
	/// Shared driver for every action. It checks the supplier, collects the checked rows,
	/// optionally keeps only rows that have a document key, and asks for confirmation. It then runs
	/// perRow on each row over one open connection and reports success and failure counts.
	/// </summary>
	private void RunRows(string confirmMsg, bool requireDoc, Action<SqlConnection, DataGridViewRow> perRow, bool warning = false)
	{
		if (!EnsureSupplier())
		{
			return;
		}
		List<DataGridViewRow> rows = CheckedRows();
		if (rows.Count == 0)
		{
			MessageBox.Show("선택된 행이 없습니다.", this.Text);
			return;
		}
		if (requireDoc)
		{
			// Checked rows without a document key are dropped silently here. The message appears
			// only when none are left.
			rows = Enumerable.Where(rows, (DataGridViewRow r) => !string.IsNullOrEmpty(Cell(r, G_DOC))).ToList();
			if (rows.Count == 0)
			{
				MessageBox.Show("선택한 행 중 웹사이트전송(등록)된 계산서가 없습니다.", this.Text);
				return;
			}
		}
		// Only messages containing "{n}" change. For example, 3 rows turn "{n}건" into "3건".
		string msg = confirmMsg.Replace("{n}", rows.Count.ToString());
		if (warning)
		{
			// The warning form defaults to No, so pressing Enter on the irreversible issue prompt
			// cancels it.
			if (MessageBox.Show(msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				return;
			}
		}
		else if (MessageBox.Show(msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return;
		}
		_keepNoN = 0;
		int ok = 0;
		int fail = 0;
		try
		{
			this.Cursor = Cursors.WaitCursor;
			using SqlConnection cn = DbHelper.GetMainConnection();
			foreach (DataGridViewRow row in rows)
			{
				if (requireDoc && string.IsNullOrEmpty(Cell(row, G_DOC)))
				{
					continue;
				}
				// A failure is confined to its own row: the exception is logged, written into the
				// row's status and counted, and the loop moves on to the next row.
				try
				{
					perRow(cn, row);
					// A delegate that never sets the colour leaves it at the default, which counts
					// as success.
					if (row.DefaultCellStyle.ForeColor == Color.Firebrick)
					{
						fail++;
					}
					else
					{
						ok++;
					}
				}
				catch (Exception ex)
				{
					ErrorLogger.Log("frmTaxTrans_02.RunRows", ex);
					SetSt(row, "오류: " + ex.Message);
					RowColor(row, ok: false);
					fail++;
				}
				// Repaints the grid so each row's status shows while the batch is still running, without
				// handling other input between rows.
				dgv.Refresh();
			}
		}
		finally
		{
			this.Cursor = Cursors.Default;
		}
		// Counts cover only the rows the delegate ran on, not rows dropped earlier by the
		// document-key filter.
		lblStatus.Text = $"  처리 완료 — 성공 {ok}  실패 {fail}";
		MessageBox.Show($"작업 완료 — 성공 {ok}건, 실패 {fail}건.{Environment.NewLine}오류건은 전송확인 메세지를 확인 후 다시 시도하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		// Shown only when at least one issue cancel could not delete its document.
		if (_keepNoN > 0)
		{
			MessageBox.Show($"발행취소는 되었으나 팝빌 문서 삭제에 실패한 건이 {_keepNoN}건 있습니다.{Environment.NewLine}해당 관리번호는 팝빌에 남아 있어 재사용하지 않도록 전송번호를 유지했습니다.{Environment.NewLine}재전송 시 새 관리번호로 등록됩니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}

	/// <summary>
	/// Finds the WJ240 row by business code, written date, custcd1 (the business code again),
	/// customer code and sequence number. It stores today's date as yyyyMMdd and writes the same
	/// management key into both trandoc_240 and tranno_240. sys_update uses SQL Server style 20
	/// (yyyy-mm-dd hh:mi:ss).
	/// </summary>
	private void MarkSent(SqlConnection cn, DataGridViewRow row, string mgtKey)
	{
		cn.Execute("UPDATE WJ240 SET tranymd_240=@TY, trandoc_240=@TD, tranno_240=@TN, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO", new
		{
			TY = DateTime.Now.ToString("yyyyMMdd"),
			TD = mgtKey,
			TN = mgtKey,
			U = AppGlobals.SaCD,
			S = AppGlobals.SaupCd,
			Y = WriteYmd(row),
			C1 = AppGlobals.SaupCd,
			C2 = Cell(row, G_CUST2),
			NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
		});
	}

	/// <summary>
	/// Blanks the send date, document key, transfer number and message, which returns the row to
	/// the "not sent" state ProSearch pre-checks.
	/// </summary>
	private void MarkCleared(SqlConnection cn, DataGridViewRow row)
	{
		cn.Execute("UPDATE WJ240 SET tranymd_240='', trandoc_240='', tranno_240='', tranmsg_240='', sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO", new
		{
			U = AppGlobals.SaCD,
			S = AppGlobals.SaupCd,
			Y = WriteYmd(row),
			C1 = AppGlobals.SaupCd,
			C2 = Cell(row, G_CUST2),
			NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
		});
	}

	/// <summary>
	/// Unlike MarkCleared, this leaves tranno_240 and tranmsg_240 in place, so the management
	/// number stays recorded while the row reads as unsent.
	/// </summary>
	private void MarkCancelKeepNo(SqlConnection cn, DataGridViewRow row)
	{
		cn.Execute("UPDATE WJ240 SET tranymd_240='', trandoc_240='', sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO", new
		{
			U = AppGlobals.SaCD,
			S = AppGlobals.SaupCd,
			Y = WriteYmd(row),
			C1 = AppGlobals.SaupCd,
			C2 = Cell(row, G_CUST2),
			NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
		});
	}

	/// <summary>
	/// Records the address shown in the grid at issue time. The row's document key and send date
	/// are not changed.
	/// </summary>
	private void MarkEmail(SqlConnection cn, DataGridViewRow row)
	{
		cn.Execute("UPDATE WJ240 SET tranemail_240=@EM, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO", new
		{
			EM = Cell(row, G_EMAIL),
			U = AppGlobals.SaCD,
			S = AppGlobals.SaupCd,
			Y = WriteYmd(row),
			C1 = AppGlobals.SaupCd,
			C2 = Cell(row, G_CUST2),
			NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
		});
	}

	/// <summary>
	/// Registers each checked row that has no document key. Rows already holding a key are marked
	/// failed instead of being sent again.
	/// </summary>
	private void btnWebSend_Click(object sender, EventArgs e)
	{
		RunRows("선택한 계산서를 팝빌로 전송(등록)하시겠습니까?", requireDoc: false, delegate(SqlConnection cn, DataGridViewRow row)
		{
			if (!string.IsNullOrEmpty(Cell(row, G_DOC)))
			{
				SetSt(row, "이미 전송됨 (취소 후 재전송)");
				RowColor(row, ok: false);
			}
			else
			{
				PopbillTaxHelper.Receiver rcv = PopbillTaxHelper.LoadReceiver(cn, AppGlobals.SaupCd, Cell(row, G_CUST2));
				if (rcv == null || string.IsNullOrEmpty(rcv.CorpNum))
				{
					SetSt(row, "거래처 사업자번호 없음");
					RowColor(row, ok: false);
				}
				else
				{
					// A new management number is requested for each attempt, so a retry after a
					// failed Register asks again for a number.
					string mgt = PopbillTaxHelper.NextMgtNo(cn, AppGlobals.SaupCd);
					// Sends as "면세" with a tax amount of "0". The purpose comes from PurposeType,
					// and the SMS flag comes from optSmsOn, which starts unchecked.
					Popbill.Taxinvoice.Taxinvoice doc = PopbillTaxHelper.Build(_sup, rcv, mgt, WriteYmd(row), "면세", PurposeType(row), Cell(row, G_JPNM), "", "", Cell(row, G_AMT), "0", "", optSmsOn.Checked, false, "");
					PopbillTaxHelper.Result r = PopbillTaxHelper.Register(_sup, doc);
					// The database is updated before the grid. If MarkSent throws, RunRows's catch
					// marks the row failed and the grid keeps its earlier cells.
					if (r.Ok)
					{
						MarkSent(cn, row, mgt);
						// Unchecking the row keeps a second click from resending the rows that
						// just succeeded.
						row.Cells[G_DOC].Value = mgt;
						row.Cells[G_TRANNO].Value = mgt;
						row.Cells[G_SEL].Value = false;
						SetSt(row, "전송완료 " + DateTime.Now.ToString("yyyy-MM-dd"));
						RowColor(row, ok: true);
					}
					else
					{
						SetSt(row, r.Display);
						RowColor(row, ok: false);
					}
				}
			}
		});
	}

	/// <summary>
	/// Deletes each checked row's registered document and, only if the delete succeeds, clears its
	/// keys in WJ240 and in the grid.
	/// </summary>
	private void btnWebCancel_Click(object sender, EventArgs e)
	{
		RunRows("전송된 계산서를 팝빌에서 삭제하시겠습니까?", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			PopbillTaxHelper.Result r = PopbillTaxHelper.Delete(_sup, Cell(row, G_DOC));
			if (r.Ok)
			{
				MarkCleared(cn, row);
				row.Cells[G_DOC].Value = "";
				row.Cells[G_TRANNO].Value = "";
				SetSt(row, "(미전송)");
				RowColor(row, ok: true);
			}
			else
			{
				SetSt(row, r.Display);
				RowColor(row, ok: false);
			}
		});
	}

	/// <summary>
	/// Issues the registered document. On success only the email column is recorded, and the
	/// document key stays, so later resend, status and cancel actions still find it.
	/// </summary>
	private void btnEmailSend_Click(object sender, EventArgs e)
	{
		RunRows("이메일 발행 후에는 계산서를 수정하거나 취소(웹사이트취소)할 수 없습니다.\n발행 즉시 공급받는자에게 메일이 발송되고 국세청 전송 대상이 됩니다.\n\n선택한 {n}건을 발행하시겠습니까?", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			PopbillTaxHelper.Result r = PopbillTaxHelper.Issue(_sup, Cell(row, G_DOC));
			if (r.Ok)
			{
				MarkEmail(cn, row);
				SetSt(row, "발행완료");
				RowColor(row, ok: true);
			}
			else
			{
				SetSt(row, r.Display);
				RowColor(row, ok: false);
			}
		}, warning: true);
	}

	/// <summary>
	/// Sends to the grid's email address and writes nothing to the database. The result text
	/// becomes the row status either way.
	/// </summary>
	private void btnEmailResend_Click(object sender, EventArgs e)
	{
		RunRows("e-mail 재발행 하시겠습니까?", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			PopbillTaxHelper.Result r = PopbillTaxHelper.SendEmail(_sup, Cell(row, G_DOC), Cell(row, G_EMAIL));
			SetSt(row, r.Display);
			RowColor(row, r.Ok);
		});
	}

	/// <summary>
	/// Cancels the issue, then deletes the document. If the cancel fails, nothing else runs.
	/// </summary>
	private void btnEmailCancel_Click(object sender, EventArgs e)
	{
		RunRows("발행취소 하시겠습니까?\n(발행취소 후 팝빌에서 문서를 삭제하여 관리번호를 반환합니다)", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			string key = Cell(row, G_DOC);
			PopbillTaxHelper.Result r = PopbillTaxHelper.CancelIssue(_sup, key);
			if (r.Ok)
			{
				PopbillTaxHelper.Result d = PopbillTaxHelper.Delete(_sup, key);
				if (d.Ok)
				{
					// Both steps succeeded, so the row is reset exactly as a web cancel would
					// reset it.
					MarkCleared(cn, row);
					row.Cells[G_DOC].Value = "";
					row.Cells[G_TRANNO].Value = "";
					SetSt(row, "발행취소");
					RowColor(row, ok: true);
				}
				else
				{
					// The delete failed after a successful cancel. The document key is cleared in
					// WJ240 and in the grid but the transfer number is kept, and the row counts as
					// a failure in the batch totals.
					MarkCancelKeepNo(cn, row);
					row.Cells[G_DOC].Value = "";
					_keepNoN++;
					SetSt(row, "발행취소(팝빌삭제 실패) " + d.Display);
					RowColor(row, ok: false);
				}
			}
			else
			{
				SetSt(row, r.Display);
				RowColor(row, ok: false);
			}
		});
	}

	/// <summary>
	/// Read-only status check. A null result is shown as a failure, and nothing is written to the
	/// database.
	/// </summary>
	private void btnDocStatus_Click(object sender, EventArgs e)
	{
		RunRows("사이트에 등록된 계산서 상태를 확인하시겠습니까?", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			Popbill.Taxinvoice.TaxinvoiceInfo info = PopbillTaxHelper.GetInfo(_sup, Cell(row, G_DOC));
			if (info == null)
			{
				SetSt(row, "상태조회 실패");
				RowColor(row, ok: false);
			}
			else
			{
				SetSt(row, PopbillTaxHelper.StateMemo(info));
				RowColor(row, ok: true);
			}
		});
	}

	private void btnFax_Click(object sender, EventArgs e)
	{
		RunRows("계산서를 팩스전송 하시겠습니까?", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			// The sender fax number comes from the loaded supplier, and the receiver number comes
			// from the hidden fax column.
			PopbillTaxHelper.Result r = PopbillTaxHelper.SendFax(_sup, Cell(row, G_DOC), _sup.FaxNo, Cell(row, G_FAX));
			SetSt(row, r.Display);
			RowColor(row, r.Ok);
		});
	}

	/// <summary>
	/// Its button is hidden in InitializeComponent_Impl, so only this handler's wiring remains.
	/// </summary>
	private void btnNts_Click(object sender, EventArgs e)
	{
		RunRows("계산서를 국세청에 즉시 신고하시겠습니까?", requireDoc: true, delegate(SqlConnection cn, DataGridViewRow row)
		{
			PopbillTaxHelper.Result r = PopbillTaxHelper.SendNts(_sup, Cell(row, G_DOC));
			SetSt(row, r.Display);
			RowColor(row, r.Ok);
		});
	}

	/// <summary>
	/// Strips separators before parsing, so "1,234" becomes 1234 and is then passed through
	/// QtyRule.Won. Text that cannot be parsed returns 0.
	/// </summary>
	private static decimal ParseNum(object v)
	{
		if (decimal.TryParse(Conversions.ToString(v ?? "").Replace(",", "").Trim(), out var n))
		{
			return QtyRule.Won(n);
		}
		return 0m;
	}

	/// <summary>
	/// Uses the raw box text without validation, so print and export captions show exactly what the
	/// user typed.
	/// </summary>
	private string BuildCond()
	{
		return "작성월 " + txtYY.Text + "-" + txtMM.Text + " (면세)";
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object sender, EventArgs e)
	{
		GridReportHelper.PrintGrid(this, dgv, "계산서전자발행", BuildCond());
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		GridReportHelper.ExcelExport(this, dgv, "계산서전자발행", BuildCond());
	}

	private void btnPrintSetup_Click(object sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// CreateSubKey creates the key if it is missing. Any registry error is swallowed, so a failed
	/// save never interrupts closing or resizing.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey k = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmTaxTrans_02");
			if (k != null)
			{
				k.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
				k.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
				k.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
				k.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Missing values fall back to 40, 40, 1290 and 720. Width and height are raised to
	/// MinimumSize, which InitializeComponent_Impl has already set, but left and top are used as
	/// stored.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey k = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmTaxTrans_02");
			if (k != null)
			{
				this.SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(k.GetValue("FORM_TOP", 40)), Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1290)), this.MinimumSize.Width), Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 720)), this.MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Every control is created first. Properties are then set through the wrapper properties, so
	/// each assignment also wires that control's events.
	/// </summary>
	private void InitializeComponent_Impl()
	{
		this.tsMain = new System.Windows.Forms.ToolStrip();
		this.btnSearch = new System.Windows.Forms.ToolStripButton();
		this.btnPrint = new System.Windows.Forms.ToolStripButton();
		this.btnExcel = new System.Windows.Forms.ToolStripButton();
		this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
		this.btnClose = new System.Windows.Forms.ToolStripButton();
		this.pnlTop = new System.Windows.Forms.Panel();
		this.txtYY = new System.Windows.Forms.TextBox();
		this.txtMM = new System.Windows.Forms.TextBox();
		this.btnCal = new System.Windows.Forms.Button();
		this.cboBuse = new System.Windows.Forms.ComboBox();
		this.cboCar = new System.Windows.Forms.ComboBox();
		this.cboSa = new System.Windows.Forms.ComboBox();
		this.btnSelAll = new System.Windows.Forms.Button();
		this.btnSelNone = new System.Windows.Forms.Button();
		this.btnWebSend = new System.Windows.Forms.Button();
		this.btnWebCancel = new System.Windows.Forms.Button();
		this.btnEmailSend = new System.Windows.Forms.Button();
		this.btnEmailResend = new System.Windows.Forms.Button();
		this.btnEmailCancel = new System.Windows.Forms.Button();
		this.btnDocStatus = new System.Windows.Forms.Button();
		this.btnFax = new System.Windows.Forms.Button();
		this.btnNts = new System.Windows.Forms.Button();
		this.optSmsOn = new System.Windows.Forms.RadioButton();
		this.optSmsOff = new System.Windows.Forms.RadioButton();
		this.dgv = new System.Windows.Forms.DataGridView();
		this.stBar = new System.Windows.Forms.StatusStrip();
		this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
		base.SuspendLayout();
		this.Text = "계산서 전자발행";
		base.Tag = "FRMTAXTRANS_02";
		this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.MinimumSize = new System.Drawing.Size(1280, 660);
		base.KeyPreview = true;
		base.Size = new System.Drawing.Size(1290, 720);
		this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
		this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
		this.tsMain.Renderer = new frmTaxTrans_02.DarkRenderer();
		SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
		SetTsBtn(this.btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(this.btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
		SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
		SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
		this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[7] { this.btnSearch, new System.Windows.Forms.ToolStripSeparator(), this.btnPrint, this.btnExcel, new System.Windows.Forms.ToolStripSeparator(), this.btnPrintSetup, this.btnClose });
		this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
		this.pnlTop.BackColor = SaleReportHelper.PanelBg;
		// Running x offset: each header and its input share a column, and hx moves right by that
		// column's width.
		int hx = 2;
		AddHdr(this.pnlTop, "작성월", hx, 1, 118);
		StyleNum(this.txtYY, hx, 48, 23);
		StyleNum(this.txtMM, hx + 48, 34, 23);
		this.btnCal.SetBounds(hx + 82, 23, 36, 24);
		this.btnCal.Text = "📅";
		this.btnCal.Font = new System.Drawing.Font("Segoe UI Symbol", 10f);
		this.btnCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.btnCal.FlatAppearance.BorderSize = 0;
		this.btnCal.BackColor = Color.FromArgb(60, 80, 120);
		this.btnCal.ForeColor = Color.White;
		this.btnCal.TabStop = false;
		hx += 118;
		AddHdr(this.pnlTop, "영업부서", hx, 1, 150);
		StyleCbo(this.cboBuse, hx, 150, 23);
		hx += 150;
		AddHdr(this.pnlTop, "배송부서", hx, 1, 150);
		StyleCbo(this.cboCar, hx, 150, 23);
		hx += 150;
		AddHdr(this.pnlTop, "사원", hx, 1, 150);
		StyleCbo(this.cboSa, hx, 150, 23);
		hx += 150;
		// The SMS option panel is added to pnlTop but stays hidden. With optSmsOff checked, web
		// send passes false for the SMS flag.
		System.Windows.Forms.Panel plSms = new System.Windows.Forms.Panel();
		plSms.BackColor = Color.White;
		plSms.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		plSms.SetBounds(hx, 23, 220, 24);
		this.optSmsOff.Text = "문자전송 안함";
		this.optSmsOff.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
		this.optSmsOff.SetBounds(8, 1, 116, 20);
		this.optSmsOff.Checked = true;
		this.optSmsOn.Text = "문자전송";
		this.optSmsOn.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
		this.optSmsOn.SetBounds(128, 1, 86, 20);
		plSms.Controls.AddRange(new System.Windows.Forms.Control[2] { this.optSmsOff, this.optSmsOn });
		plSms.Visible = false;
		// Only 4 pixels are added, not the panel's 220, so the select buttons start where the
		// hidden panel begins.
		hx += 4;
		this.btnSelAll.SetBounds(hx, 23, 90, 24);
		this.btnSelAll.Text = "전체선택";
		StyleMiniBtn(this.btnSelAll, Color.FromArgb(0, 110, 70));
		hx += 94;
		this.btnSelNone.SetBounds(hx, 23, 90, 24);
		this.btnSelNone.Text = "전체해제";
		StyleMiniBtn(this.btnSelNone, Color.FromArgb(120, 80, 40));
		int pw = 140;
		// All eight action buttons get the same base style and width before the two cancel buttons
		// are recoloured.
		System.Windows.Forms.Button[] pbs = new System.Windows.Forms.Button[8] { this.btnWebSend, this.btnEmailSend, this.btnEmailCancel, this.btnWebCancel, this.btnNts, this.btnFax, this.btnEmailResend, this.btnDocStatus };
		foreach (System.Windows.Forms.Button b in pbs)
		{
			StylePb(b, "", 0, pw);
		}
		this.btnEmailCancel.BackColor = Color.FromArgb(150, 70, 50);
		this.btnWebCancel.BackColor = Color.FromArgb(150, 70, 50);
		// The return value of TaxIssueLayout.Place plus 30 becomes the x position for the two
		// buttons placed next.
		hx = TaxIssueLayout.Place(this.pnlTop, 2, 53, 26, 81, 26, this.btnWebSend, this.btnEmailSend, this.btnEmailCancel, this.btnWebCancel) + 30;
		// The NTS and fax buttons are still added to the panel below but start invisible.
		this.btnNts.Visible = false;
		this.btnFax.Visible = false;
		TaxIssueLayout.Put(this.btnEmailResend, "e-mail 재발행", hx, 81, 26);
		TaxIssueLayout.Put(this.btnDocStatus, "문서상태확인", hx + pw + 4, 81, 26);
		this.pnlTop.Height = 109;
		this.pnlTop.Controls.AddRange(new System.Windows.Forms.Control[17]
		{
			this.txtYY, this.txtMM, this.btnCal, this.cboBuse, this.cboCar, this.cboSa, plSms, this.btnSelAll, this.btnSelNone, this.btnWebSend,
			this.btnEmailSend, this.btnDocStatus, this.btnNts, this.btnEmailResend, this.btnFax, this.btnWebCancel, this.btnEmailCancel
		});
		ConfigGrid(this.dgv, 22);
		this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
		// Columns are added in the exact order the G_ constants assume: this checkbox is G_SEL,
		// and the text columns follow from G_DOC.
		System.Windows.Forms.DataGridViewCheckBoxColumn cs = new System.Windows.Forms.DataGridViewCheckBoxColumn();
		cs.HeaderText = "선택";
		cs.Width = 44;
		this.dgv.Columns.Add(cs);
		this.dgv.Columns.Add(NewCol("등록문서번호", 120, ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(NewCol("전송확인", 160, ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(NewCol("작성일", 90, ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(NewCol("품목", 180, ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(NewCol("대표자", 90, ContentAlignment.MiddleLeft));
		// These fill indexes 9 to 14, in the order G_EMAIL, G_FAX, G_CUST2, G_NO, G_TRANNO and
		// G_TRANCHK.
		string[] hidden = new string[6] { "이메일", "팩스", "코드", "전표", "전송번호", "구분" };
		foreach (string t in hidden)
		{
			System.Windows.Forms.DataGridViewTextBoxColumn c = NewCol(t, 100, ContentAlignment.MiddleLeft);
			c.Visible = false;
			this.dgv.Columns.Add(c);
		}
		// Shortens a 10-character date in the G_YMD column for display, so "2024-03-05" shows as
		// "24-03-05". The cell keeps its full value for WriteYmd.
		this.dgv.CellFormatting += delegate(object s, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex == 3 && e.Value is string st && st.Length == 10)
			{
				e.Value = st.Substring(2);
				e.FormattingApplied = true;
			}
		};
		this.stBar.BackColor = Color.FromArgb(51, 68, 100);
		this.stBar.SizingGrip = false;
		this.lblStatus.ForeColor = Color.White;
		this.lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
		this.lblStatus.AutoSize = true;
		this.lblStatus.Spring = true;
		this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		this.stBar.Items.Add(this.lblStatus);
		// The Fill grid is added first so that the later-added docked controls claim their edges
		// and the grid gets the remaining space.
		base.Controls.Add(this.dgv);
		base.Controls.Add(this.pnlTop);
		base.Controls.Add(this.tsMain);
		base.Controls.Add(this.stBar);
		DateInputFormatter.Attach(this.txtYY, this.txtMM);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// Draws a 22-pixel caption bar at the given position. The matching input sits at y 23 just
	/// below it.
	/// </summary>
	private void AddHdr(Control parent, string text, int x, int y, int w)
	{
		System.Windows.Forms.Label l = new System.Windows.Forms.Label();
		l.Text = text;
		l.Font = _lblFont;
		l.AutoSize = false;
		l.ForeColor = Color.FromArgb(50, 60, 80);
		l.TextAlign = ContentAlignment.MiddleCenter;
		l.BackColor = Color.FromArgb(214, 219, 227);
		l.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		l.SetBounds(x, y, w, 22);
		parent.Controls.Add(l);
	}

	/// <summary>
	/// Parameters are in the order x, width, y, not x, y, width. The call StyleNum(txtYY, hx, 48,
	/// 23) means x = hx, width 48, y 23.
	/// </summary>
	private static void StyleNum(TextBox tb, int x, int w, int y)
	{
		tb.SetBounds(x, y, w, 24);
		tb.Font = _tbFont;
		tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		tb.BackColor = Color.White;
		tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
	}

	/// <summary>
	/// DropDownList stops free text, so SelectedItem is always a ComboItem or null, which is all
	/// CboVal handles.
	/// </summary>
	private static void StyleCbo(ComboBox cbo, int x, int w, int y)
	{
		cbo.SetBounds(x, y, w, 24);
		cbo.DropDownStyle = ComboBoxStyle.DropDownList;
		cbo.Font = _tbFont;
	}

	private static void StyleMiniBtn(System.Windows.Forms.Button b, Color bg)
	{
		b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		b.FlatAppearance.BorderSize = 0;
		b.BackColor = bg;
		b.ForeColor = Color.White;
		b.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
		b.TabStop = false;
	}

	/// <summary>
	/// All action buttons share row y 53 and a 28-pixel height. x is passed as 0 here and set
	/// later.
	/// </summary>
	private static void StylePb(System.Windows.Forms.Button b, string text, int x, int w)
	{
		b.SetBounds(x, 53, w, 28);
		b.Text = text;
		b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		b.FlatAppearance.BorderSize = 0;
		b.BackColor = Color.FromArgb(70, 90, 130);
		b.ForeColor = Color.White;
		b.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
		b.TabStop = false;
	}

	/// <summary>
	/// Single-cell selection with edit on keystroke or F2. Because NewCol makes every text column
	/// read-only, only the checkbox column can be edited.
	/// </summary>
	private void ConfigGrid(DataGridView g, int rowH)
	{
		g.BackgroundColor = Color.White;
		g.BorderStyle = System.Windows.Forms.BorderStyle.None;
		g.RowHeadersVisible = false;
		g.AllowUserToAddRows = false;
		g.AllowUserToDeleteRows = false;
		g.SelectionMode = DataGridViewSelectionMode.CellSelect;
		g.MultiSelect = false;
		g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
		g.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Regular);
		g.GridColor = Color.FromArgb(210, 215, 230);
		g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		g.EnableHeadersVisualStyles = false;
		g.ColumnHeadersHeight = 26;
		g.RowTemplate.Height = rowH;
		DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
		hs.BackColor = Color.FromArgb(51, 68, 100);
		hs.ForeColor = Color.White;
		hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
	}

	/// <summary>
	/// Maps the three ContentAlignment values the form uses. Any other value falls back to
	/// MiddleLeft.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		DataGridViewContentAlignment dalign = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			dalign = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			dalign = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			ReadOnly = true,
			SortMode = DataGridViewColumnSortMode.NotSortable,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = dalign,
				ForeColor = Color.Black
			}
		};
	}

	/// <summary>
	/// Fixed 104 by 32 size, with the icon on the left and the text on the right.
	/// </summary>
	private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
	{
		b.Text = txt;
		b.AutoSize = false;
		b.Size = new Size(104, 32);
		b.Image = icon;
		b.ImageAlign = ContentAlignment.MiddleLeft;
		b.TextAlign = ContentAlignment.MiddleRight;
		b.BackColor = bg;
		b.ForeColor = Color.White;
		b.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
		b.Padding = new System.Windows.Forms.Padding(4, 0, 8, 0);
	}

	/// <summary>
	/// Renders a single white letter centred on a transparent 20 by 20 bitmap to use as a toolbar
	/// icon.
	/// </summary>
	private static Image Ic(string letter)
	{
		Bitmap bmp = new Bitmap(20, 20);
		using (Graphics g = Graphics.FromImage(bmp))
		{
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			using Font f = new Font("굴림", 10f, System.Drawing.FontStyle.Bold);
			using StringFormat sf = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			};
			g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
		}
		return bmp;
	}

	/// <summary>
	/// Disposes the component container, if one exists, before the base form cleans up.
	/// </summary>
	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Left empty; every control is built by InitializeComponent_Impl.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
	}

	/// <summary>
	/// Shared across instances because AddHdr, StyleNum and StyleCbo assign them to many controls.
	/// </summary>
	private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

	private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

	/// <summary>
	/// Combo entry that shows "code name", or "(전체)" when the code is empty.
	/// </summary>
	private class ComboItem
	{
		public readonly string Code;

		public readonly string Name;

		public ComboItem(string code, string name)
		{
			Code = code;
			Name = name;
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(Code))
			{
				return Code + " " + Name;
			}
			return "(전체)";
		}
	}

	/// <summary>
	/// Professional renderer driven by DarkColors, so the tool strip paints one flat colour
	/// matching its BackColor.
	/// </summary>
	private class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer()
			: base(new DarkColors())
		{
		}
	}

	/// <summary>
	/// Gradient start, middle, end and border all return the same colour, which removes the default
	/// gradient and border contrast.
	/// </summary>
	private class DarkColors : ProfessionalColorTable
	{
		public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

		public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
	}
}

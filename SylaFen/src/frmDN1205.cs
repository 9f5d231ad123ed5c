/*
 * Drives a one-screen entry form keyed by business unit, a year/month/day, a customer and a
 * numbered slip whose rows live in WJ120. On load it restores saved settings, fills the code
 * combos from WJ010 and WJ050, and defaults the date and option lists. A customer search fills the
 * customer's code, VAT setting and related combos from WJ030, then rebuilds the slip-number list
 * and runs ProSearch. The _formShown and _suppressJun flags keep resize and combo events from
 * saving or searching while the form is still loading or a list is being rebuilt. Function keys
 * map onto the toolbar actions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core;

namespace SylaFen;

[DesignerGenerated]
public partial class frmDN1205 : Form
{
	private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1205";

	/// <summary>
	/// Set only in Form_Shown; until then Resize does not save settings and a slip-number change
	/// does not search, so events raised during loading stay quiet.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// True only while LoadJunList rebuilds cboJunNo, so clearing and refilling the list does not
	/// set off ProSearch through SelectedIndexChanged.
	/// </summary>
	private bool _suppressJun;

	private bool _gridSyncing;

	private IContainer components;

	private ToolStrip _tsMain;

	private ToolStripButton _btnNew;

	private ToolStripButton _btnSave;

	private ToolStripButton _btnDelete;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnPrint;

	private ToolStripButton _btnExcel;

	private ToolStripButton _btnPrintSetup;

	private ToolStripButton _btnClose;

	private Panel pnlSearch;

	private TextBox _txtYY;

	private TextBox _txtMM;

	private TextBox _txtDD;

	private TextBox _txtCustNm;

	private TextBox _txtCustCd;

	private Button _btnPickCust;

	private TextBox _txtCnt;

	private Button _btnDealList;

	private ComboBox _cboJunNo;

	private TextBox cboChasu;

	private ComboBox _cboCenterCd;

	private ComboBox _cboBuseCd;

	private ComboBox _cboSaCd;

	private ComboBox _cboCarCd;

	private TextBox _txtTelNo1;

	private TextBox _txtTelNo2;

	private TextBox _txtFaxNo;

	private ComboBox _cboMemo;

	private ComboBox _cboDanGb;

	private Label lblCustMg;

	private TextBox _txtJpNm;

	private TextBox _txtJpCd;

	private TextBox _txtBar;

	private TextBox _txtUnit;

	private TextBox _txtDanwi;

	private TextBox _txtLot;

	private ComboBox _cboGubun;

	private ComboBox _cboDanwi;

	private TextBox _txtBoxQty;

	private TextBox _txtEaQty;

	private TextBox _txtTotQty;

	private TextBox _txtIbGa;

	private TextBox _txtEaGa;

	private TextBox _txtAmt;

	private TextBox _txtVat;

	private TextBox _txtHap;

	private TextBox _txtMemo;

	private TextBox txtVatGb;

	private TextBox txtHunBox;

	private TextBox txtHunEa;

	private TextBox txtIbAmt;

	private TextBox txtIbVat;

	private TextBox txtIbHap;

	private TextBox txtJunJango;

	private TextBox txtHunJango;

	private TextBox _txtCash;

	private TextBox _txtCard;

	private TextBox _txtBank;

	private TextBox _txtHal;

	private TextBox txtBill;

	private TextBox txtHanKum;

	private ComboBox _cboPrnChk;

	private Label lblSysIns;

	private Label lblSysUpd;

	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// Built once for the current user; HasSacd locks the salesperson combo on load and Sacd
	/// narrows the customer search.
	/// </summary>
	private readonly SalesScope Scope = SalesScope.ForUser();

	/// <summary>
	/// Each code map links a raw code to its combo entry "code name". When a code repeats, the
	/// first entry is kept, which lets SelectByCode turn a stored code back into a selection.
	/// </summary>
	private Dictionary<string, string> _centerMap = new Dictionary<string, string>();

	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

	private Dictionary<string, string> _saMap = new Dictionary<string, string>();

	private Dictionary<string, string> _carMap = new Dictionary<string, string>();

	/// <summary>
	/// VAT setting of the chosen customer as returned by the search. It is emptied whenever the
	/// customer name is edited.
	/// </summary>
	private string _custVat = "";

	/// <summary>
	/// Both initializers run before any handler is attached, so the controls exist when Load and
	/// Shown fire.
	/// </summary>
	public frmDN1205()
	{
		this.InitializeComponent();
		this.InitializeComponent_Impl();
		base.Load += new EventHandler(Form_Load);
		base.Shown += new EventHandler(Form_Shown);
		base.FormClosed += new FormClosedEventHandler(Form_FormClosed);
		base.Resize += new EventHandler(Form_Resize);
	}

	/// <summary>
	/// LoadCombos must run before InitDefaults, because InitDefaults selects index 0 in lists that
	/// LoadCombos fills. LoadNotice runs after cboMemo has been refilled, so its default text is
	/// not wiped.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		this.RestoreSettings();
		this.LoadCombos();
		this.InitDefaults();
		this.LoadNotice();
		if (this.Scope.HasSacd)
		{
			this.cboSaCd.Enabled = false;
		}
		// Deferred with BeginInvoke so the focus request runs after Load returns and the form can
		// actually take focus.
		base.BeginInvoke(new Action(() =>
		{
			this.txtYY.Focus();
			this.txtYY.SelectAll();
		}));
	}

	/// <summary>
	/// Reads codes 100 and 101 of group A, but only 100 is used: it prefills the memo combo. For
	/// duplicate codes the first row wins, and a null code is keyed as "". On failure the error is
	/// logged and the memo is left unchanged.
	/// </summary>
	private void LoadNotice()
	{
		try
		{
			using SqlConnection cn = DbHelper.GetMainConnection();
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (ValueTuple<string, string> item in cn.Query<ValueTuple<string, string>>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='A' AND code_010 IN ('100','101')", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				if (!dictionary.ContainsKey(item.Item1 ?? ""))
				{
					dictionary.Add(item.Item1 ?? "", (item.Item2 ?? "").Trim());
				}
			}
			if (dictionary.TryGetValue("100", out var value))
			{
				this.cboMemo.Text = value;
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN1205.LoadNotice", ex);
		}
	}

	private void Form_Shown(object sender, EventArgs e)
	{
		this._formShown = true;
		this.txtYY.Focus();
		this.txtYY.SelectAll();
	}

	/// <summary>
	/// The tab is removed only when the MDI parent is a frmMain; with any other parent the call is
	/// skipped.
	/// </summary>
	private void Form_FormClosed(object? sender, FormClosedEventArgs e)
	{
		if (this.WindowState != FormWindowState.Minimized)
			this.SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMDN1205");
	}

	/// <summary>
	/// Saves on every resize after the form has been shown, except while minimized.
	/// </summary>
	private void Form_Resize(object sender, EventArgs e)
	{
		if (this._formShown && base.WindowState != FormWindowState.Minimized)
		{
			this.SaveSettings();
		}
	}

	/// <summary>
	/// Returning true marks the key as handled, so the focused control never receives it; any other
	/// key falls through to the base handling.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			this.ProSearch();
			return true;
		case Keys.F7:
			this.ProNew();
			return true;
		case Keys.F8:
			this.DoSave();
			return true;
		case Keys.F9:
			this.DoPrint();
			return true;
		case Keys.F11:
			this.DoDelete();
			return true;
		case Keys.F12:
			AppGlobals.ShowPrinterSetupDialog(this);
			return true;
		case Keys.Escape:
			base.Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// The parts are zero-padded, so the fifth day of the third month gives MM "03" and DD "05".
	/// </summary>
	private void InitDefaults()
	{
		DateTime now = DateTime.Now;
		this.txtYY.Text = now.ToString("yyyy");
		this.txtMM.Text = now.ToString("MM");
		this.txtDD.Text = now.ToString("dd");
		this.cboGubun.SelectedIndex = 0;
		this.cboDanwi.SelectedIndex = 0;
		this.cboPrnChk.SelectedIndex = 0;
	}

	/// <summary>
	/// The fixed lists are filled before the database is read, so they exist even when the queries
	/// fail. Each code combo starts with a blank item, so the SelectedIndex = 0 calls at the end
	/// are valid even after an error and mean "no code". Car codes are not filtered by business
	/// unit, and salespeople are sorted by name rather than code.
	/// </summary>
	private void LoadCombos()
	{
		this.cboCenterCd.Items.Clear();
		this._centerMap.Clear();
		this.cboBuseCd.Items.Clear();
		this._buseMap.Clear();
		this.cboSaCd.Items.Clear();
		this._saMap.Clear();
		this.cboCarCd.Items.Clear();
		this._carMap.Clear();
		this.cboCenterCd.Items.Add("");
		this.cboBuseCd.Items.Add("");
		this.cboSaCd.Items.Add("");
		this.cboCarCd.Items.Add("");
		this.cboMemo.Items.Clear();
		this.cboGubun.Items.Clear();
		this.cboGubun.Items.AddRange(GUBUN_ITEMS);
		this.cboDanwi.Items.Clear();
		this.cboDanwi.Items.AddRange(new object[1] { "EA" });
		this.cboDanGb.Items.Clear();
		this.cboDanGb.Items.AddRange(new object[9] { "", "A", "B", "C", "D", "E", "F", "G", "H" });
		this.cboPrnChk.Items.Clear();
		this.cboPrnChk.Items.AddRange(new object[3] { "수량,금액,합계", "수량,합계", "수량" });
		try
		{
			using SqlConnection cn = DbHelper.GetMainConnection();
			this.FillCode(cn, this.cboCenterCd, this._centerMap, "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010");
			this.FillCode(cn, this.cboBuseCd, this._buseMap, "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010");
			this.FillCode(cn, this.cboCarCd, this._carMap, "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' ORDER BY code_010", noSaup: true);
			foreach (ValueTuple<string, string> item in cn.Query<ValueTuple<string, string>>("SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050 ASC", null).AsList())
			{
				string entry = (item.Item1 + " " + item.Item2).Trim();
				this.cboSaCd.Items.Add(entry);
				if (!this._saMap.ContainsKey(item.Item1))
				{
					this._saMap.Add(item.Item1, entry);
				}
			}
			foreach (string item2 in cn.Query<string>("SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='A' ORDER BY code_010", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				this.cboMemo.Items.Add(item2);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN1205.LoadCombos", ex);
		}
		this.cboCenterCd.SelectedIndex = 0;
		this.cboBuseCd.SelectedIndex = 0;
		this.cboSaCd.SelectedIndex = 0;
		this.cboCarCd.SelectedIndex = 0;
	}

	private void FillCode(SqlConnection cn, ComboBox cbo, Dictionary<string, string> map, string sql, bool noSaup = false)
	{
		object prm;
		if (!noSaup)
		{
			prm = new
			{
				S = AppGlobals.SaupCd
			};
		}
		else
		{
			prm = null;
		}
		foreach (ValueTuple<string, string> item in cn.Query<ValueTuple<string, string>>(sql, prm).AsList())
		{
			string entry = (item.Item1 + " " + item.Item2).Trim();
			cbo.Items.Add(entry);
			if (!map.ContainsKey(item.Item1))
			{
				map.Add(item.Item1, entry);
			}
		}
	}

	/// <summary>
	/// A blank or null code selects the leading blank row. A code found in the map selects its
	/// entry. An unknown code such as "07" is written into Text as it stands.
	/// </summary>
	private static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string? code)
	{
		code = (code ?? "").Trim();
		if (code.Length == 0)
		{
			cbo.SelectedIndex = 0;
			return;
		}
		string value = null;
		if (map.TryGetValue(code, out value))
		{
			cbo.SelectedItem = value;
		}
		else
		{
			cbo.Text = code;
		}
	}

	/// <summary>
	/// Does the reverse of FillCode: "01 Main" gives "01", and text with no space is returned
	/// whole. Because the text is trimmed first, a space at index 0 cannot occur.
	/// </summary>
	private static string CodeOf(ComboBox cbo)
	{
		string text = (cbo.Text ?? "").Trim();
		if (text.Length == 0)
		{
			return "";
		}
		int space = text.IndexOf(' ');
		if (space <= 0)
		{
			return text;
		}
		return text.Substring(0, space);
	}

	/// <summary>
	/// Enter and F1 both start the search; F1 is also marked handled so it goes no further.
	/// </summary>
	private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
		case Keys.Return:
			e.SuppressKeyPress = true;
			this.DoCustSearch();
			break;
		case Keys.F1:
			e.SuppressKeyPress = true;
			e.Handled = true;
			this.DoCustSearch();
			break;
		}
	}

	private void txtCustNm_TextChanged(object sender, EventArgs e)
	{
		// Any change of the name drops the chosen customer's code and VAT setting, so a later save
		// cannot keep a stale customer.
		this.txtCustCd.Text = "";
		this._custVat = "";
	}

	private void btnPickCust_Click(object sender, EventArgs e)
	{
		this.DoCustSearch();
	}

	/// <summary>
	/// The order matters here. Setting txtCustNm.Text fires TextChanged, which clears the customer
	/// code and VAT setting, so both must be assigned after the name. LoadJunList then reads
	/// txtCustCd, so it has to run after the code is set, and ProSearch runs last. A null result
	/// means the search was dismissed and nothing changes.
	/// </summary>
	private void DoCustSearch()
	{
		string key = (this.txtCustNm.Text ?? "").Trim();
		if (key.Length == 0)
		{
			this.txtCustNm.Focus();
			return;
		}
		try
		{
			CustSearchResult? custSearchResult = CustSearchHelper.Search(key, "매출처", "중단", this, null, this.Scope.Sacd, null, false);
			if (custSearchResult == null)
			{
				return;
			}
			this.txtCustNm.Text = custSearchResult.Sangho;
			this.txtCustCd.Text = custSearchResult.CustCd;
			this._custVat = (custSearchResult.CtVat ?? "").Trim();
			this.cboDanGb.Text = (custSearchResult.SlGb ?? "").Trim();
			frmDN1205.SelectByCode(this.cboCenterCd, this._centerMap, custSearchResult.CenterCd);
			this.lblCustMg.Text = (custSearchResult.CustMg ?? "").Trim();
			this.LoadCustExtra(custSearchResult.CustCd);
			this.LoadJunList();
			this.ProSearch();
			this.cboJunNo.Focus();
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN1205.DoCustSearch", ex);
		}
	}

	/// <summary>
	/// When the customer has no WJ030 row, the related combos and phone fields keep their current
	/// values.
	/// </summary>
	private void LoadCustExtra(string custCd)
	{
		try
		{
			using SqlConnection cn = DbHelper.GetMainConnection();
			frmDN1205.CustExtraRow custExtraRow = cn.QueryFirstOrDefault<frmDN1205.CustExtraRow>("SELECT buse_030, sacd_030, car_030, hankum_030, telno1_030, telno2_030, faxno_030   FROM WJ030 WHERE custcd_030=@C", new
			{
				C = custCd
			});
			if (custExtraRow != null)
			{
				frmDN1205.SelectByCode(this.cboBuseCd, this._buseMap, custExtraRow.buse_030);
				frmDN1205.SelectByCode(this.cboSaCd, this._saMap, custExtraRow.sacd_030);
				frmDN1205.SelectByCode(this.cboCarCd, this._carMap, custExtraRow.car_030);
				this.txtHanKum.Text = WonInput.Fmt(custExtraRow.hankum_030);
				this.txtTelNo1.Text = custExtraRow.telno1_030 ?? "";
				this.txtTelNo2.Text = custExtraRow.telno2_030 ?? "";
				this.txtFaxNo.Text = custExtraRow.faxno_030 ?? "";
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN1205.LoadCustExtra", ex);
		}
	}

	/// <summary>
	/// Lists the slip numbers for this customer on the current date and proposes the next one as
	/// MAX + 1. Existing slips 1, 2 and 3 give "4"; no rows make MAX null, which becomes 0, giving
	/// "1". With no customer code the list is only cleared and Text is kept. The finally block
	/// resets the suppress flag even when a query fails.
	/// </summary>
	private void LoadJunList()
	{
		string ymd = this.CurAcYmd();
		string cust = this.txtCustCd.Text.Trim();
		this._suppressJun = true;
		try
		{
			this.cboJunNo.Items.Clear();
			if (cust.Length != 0)
			{
				using SqlConnection cn = DbHelper.GetMainConnection();
				foreach (int item in cn.Query<int>("SELECT CAST(junno_120 AS int) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C GROUP BY junno_120 ORDER BY junno_120", new
				{
					SAUP = AppGlobals.SaupCd,
					Y = ymd,
					C = cust
				}).AsList())
				{
					this.cboJunNo.Items.Add(item.ToString());
				}
				int valueOrDefault = cn.ExecuteScalar<int?>("SELECT MAX(junno_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C", new
				{
					SAUP = AppGlobals.SaupCd,
					Y = ymd,
					C = cust
				}).GetValueOrDefault();
				this.cboJunNo.Text = (valueOrDefault + 1).ToString();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN1205.LoadJunList", ex);
		}
		finally
		{
			this._suppressJun = false;
		}
	}

	/// <summary>
	/// Reacts only after the form is shown and never while LoadJunList is refilling the list.
	/// </summary>
	private void cboJunNo_SelectedIndexChanged(object? sender, EventArgs e)
	{
		if (this._formShown && !this._suppressJun)
		{
			this.ProSearch();
		}
	}

	/// <summary>
	/// Enter loads the slip that was typed or picked, then moves on to the item-name field.
	/// </summary>
	private void cboJunNo_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			this.ProSearch();
			this.txtJpNm.Focus();
		}
	}

	private void cboGubun_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			this.txtBoxQty.Focus();
			this.txtBoxQty.SelectAll();
		}
	}

	/// <summary>
	/// Enter moves year to month, month to day, then day to the customer name. Only one branch can
	/// match a given sender.
	/// </summary>
	private void ymd_KeyDown(object? sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		if (sender == this.txtYY)
		{
			this.txtMM.Focus();
			this.txtMM.SelectAll();
		}
		if (sender == this.txtMM)
		{
			this.txtDD.Focus();
			this.txtDD.SelectAll();
		}
		if (sender == this.txtDD)
		{
			this.txtCustNm.Focus();
		}
	}
}

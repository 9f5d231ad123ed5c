/*
 * Defines part of a Windows Forms data-entry form: field declarations for its controls and state,
 * a cached database check, and the constructor that builds the form and subscribes its lifecycle
 * handlers. The constructor runs two initialization passes and a grid-navigation setup before
 * attaching the Load, Shown, FormClosed and Resize handlers. The static HasStaffCols property asks
 * the main database once whether table WJ030 has both the sacdfrn_030 and sacdgumae_030 columns.
 * Every instance of the form then shares the cached answer.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SylaFen.Contracts;

namespace SylaFen;

[DesignerGenerated]
public partial class frmDN0030 : Form
{
	private Label lblWebPw;

	/// <summary>
	/// Three states: null means not checked yet, and true or false is the cached answer. Because
	/// the field is static, a result found by one form instance is reused by every later instance.
	/// </summary>
	private static bool? _hasStaffCols;

	/// <summary>
	/// Returns the cached answer when there is one. Otherwise it runs a single scalar query, stores
	/// the result and returns it.
	/// </summary>
	private static bool HasStaffCols
	{
		get
		{
			if (_hasStaffCols.HasValue)
			{
				return _hasStaffCols.Value;
			}
			try
			{
				using SqlConnection sqlConnection = DbHelper.GetMainConnection();
				// COL_LENGTH returns NULL when the table or column is missing, so the CASE yields
				// 1 only when both columns exist. If either is missing the cached value is false.
				_hasStaffCols = sqlConnection.ExecuteScalar<int>("SELECT CASE WHEN COL_LENGTH('WJ030','sacdfrn_030') IS NOT NULL AND COL_LENGTH('WJ030','sacdgumae_030') IS NOT NULL THEN 1 ELSE 0 END") == 1;
			}
			catch (Exception ex)
			{
				ErrorLogger.Log("frmDN0030.HasStaffCols", ex);
				// A failure is logged and reported as false but is not cached. The next access
				// retries the query.
				return false;
			}
			return _hasStaffCols.Value;
		}
	}

	private bool _formShown;

	/// <summary>
	/// Built once per form instance from a field initializer, before the constructor body runs.
	/// </summary>
	private readonly SalesScope Scope = SalesScope.ForUser();

	/// <summary>
	/// This control and the others created in field initializers already exist when
	/// InitializeComponent runs. They are not created by the designer code.
	/// </summary>
	private readonly ComboBox cboFrnCd = new ComboBox();

	private readonly ComboBox cboFrnNm = new ComboBox();

	private readonly ComboBox cboGumaeCd = new ComboBox();

	private readonly ComboBox cboGumaeNm = new ComboBox();

	private readonly ComboBox cboSearchFrnCd = new ComboBox();

	private readonly ComboBox cboSearchFrnNm = new ComboBox();

	private readonly Label lblFrnS = new Label();

	private readonly TextBox txtWebPw = new TextBox();

	private readonly CheckBox chkWebUser = new CheckBox();

	private readonly CheckBox chkWebSearch = new CheckBox();

	private readonly TabPage tabTax = new TabPage("전자세금정보");

	/// <summary>
	/// Registry key path used for this form's saved settings.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN0030";

	private TextBox txtFmCode;

	private ComboBox cboLabel;

	private ComboBox cboPrintCond;

	/// <summary>
	/// Starts as an empty string rather than null.
	/// </summary>
	private string _fdsCustCd = "";

	private bool _codeInvalid;

	private readonly List<string> _saupCodes = new();

	private readonly List<string> _saupNames = new();

	private TextBox txtOrderSeq;

	private System.Windows.Forms.Timer _rowLoadTimer;

	private bool _suppressRowLoad;

	private ComboBox cboSaup;

	private string _workSaup;

	private ComboBatch _comboBatch;

	private IContainer components;










	private Panel pnlSearch;











	private Label lblCustMgS;

	private RadioButton optSortCode;

	private RadioButton optSortName;

	private RadioButton optSortHolder;



	private Label lblSearch;

	private Label lblCustGbS;

	private Label lblBuS;

	private Label lblStopGb;

	private Label lblSaS;

	private Label lblCarS;

	private Panel pnlLeft;

	private Panel pnlRight;


	private Splitter splitter;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	private TabControl tcMain;

	private TabPage tabBasic;

	private TabPage tabExtra1;

	private TabPage tabExtra2;


	private TextBox txtSangho;

	private TextBox txtYakName;

	private TextBox txtSeSangho;

	private TextBox txtName;



	private TextBox txtUpte;

	private TextBox txtJong;

	private TextBox txtTaxNo;

	private TextBox txtJumin1;

	private TextBox txtJumin2;

	private TextBox txtTelno1;

	private TextBox txtTelno2;

	private TextBox txtFaxNo;

	private TextBox txtZip1;

	private TextBox txtAddr11;

	private TextBox txtAddr12;

	private TextBox txtZip2;

	private TextBox txtAddr21;

	private TextBox txtAddr22;



















	private TextBox txtFmcode;

	private TextBox txtHanKum;



	private TextBox _txtSaUpCd;

	private TextBox _txtSaUpNm;

	private TextBox txtEmail;

	private TextBox txtTaxJong;

	private ComboBox _cboOrGb;

	private ComboBox _cboSuGbCd;

	private ComboBox _cboSuGbNm;

	private ComboBox _cboTeamCd;

	private ComboBox _cboTeamNm;

	private ComboBox _cboCustType;

	private ComboBox _cboCustUpte;

	private ComboBox _cboSMS;

	private CheckBox chkYak;

	private ComboBox _cboPoint;

	private TextBox txtSTYY;

	private TextBox txtSTMM;

	private TextBox txtSTDD;

	private TextBox txtEDYY;

	private TextBox txtEDMM;

	private TextBox txtEDDD;

	private ComboBox _cboPass;

	private TextBox txtMemo;

	/// <summary>
	/// An array of check boxes, so its length and elements are set up elsewhere before use.
	/// </summary>
	private CheckBox[] chkWeek;

	private CheckBox chkPum;

	private TabPage tabOrder;

	private TextBox txtDamName;

	private TextBox txtDamTelNo;

	private TextBox txtDamEmail;

	private TextBox txtDamMsg;

	private ComboBox _cboMiSu;

	private TextBox txtGoal;

	private TextBox txtSuSu;

	private ComboBox _cboJogunCd;

	private ComboBox _cboJogun;

	private ComboBox _cboGCodeCd;

	private ComboBox _cboGCode;

	private ComboBox _cboWayCd;

	private ComboBox _cboWay;

	private ComboBox _cboBankCd;

	private ComboBox _cboBank;

	private TextBox txtAccount;

	private TextBox txtHold;

	private TextBox txtSend;

	private TextBox txtYY1;

	private TextBox txtMM1;

	private TextBox txtDD1;

	private TextBox txtYY2;

	private TextBox txtMM2;

	private TextBox txtDD2;

	private TextBox txtCash;

	private TextBox txtBudong;

	private TextBox txtCredit;

	private TextBox txtEct;

	private TextBox txtLimit;

	private ComboBox _cboMYUNG2;

	private DataGridView dgvTel;

	private DataGridView dgvCard;

	private Button _btnOrderSearch;

	private Button _btnOrderSave;

	private ComboBox _cboOrderCd;

	private ComboBox _cboOrderNm;

	private DataGridView dgvOrder;


	public frmDN0030()
	{
		// Designer setup runs first, so the controls it creates exist when
		// InitializeComponent_Impl runs.
		InitializeComponent();
		InitializeComponent_Impl();
		// Called after both initialization passes, so the grids have been created by the time this
		// runs.
		WireGridRowNav();
		// These handlers are only subscribed here. They run later, when the form loads, is first
		// shown, closes or is resized.
		base.Load += new EventHandler(frmDN0030_Load);
		base.Shown += new EventHandler(frmDN0030_Shown);
		base.FormClosed += new FormClosedEventHandler(frmDN0030_FormClosed);
		base.Resize += new EventHandler(frmDN0030_Resize);
	}
}

namespace SylaFen;

using System.Windows.Forms;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public partial class frmSTOCK05 : System.Windows.Forms.Form
{
	// ── UI field declarations ────────────────────────────────────
	private System.ComponentModel.IContainer components;
	private ToolStrip _tsMain;
	private ToolStripButton _btnSearch;
	private ToolStripButton _btnPrint;
	private ToolStripButton _btnExcel;
	private ToolStripButton _btnPrintSetup;
	private ToolStripButton _btnClose;
	private Panel pnlSearch;
	private TextBox _txtStYY, _txtStMM, _txtStDD;
	private Button _btnCalSt;
	private TextBox _txtEdYY, _txtEdMM, _txtEdDD;
	private Button _btnCalEd;
	private ComboBox _cboCenterCd;
	private TextBox _txtJpNm, _txtJpCd;
	private TextBox txtUnit;
	private DataGridView _dgv;
	private StatusStrip stBar;
	private ToolStripStatusLabel lblStatus;

	[System.Diagnostics.DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		try
		{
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
}

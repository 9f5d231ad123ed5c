#nullable disable
using System.Drawing.Drawing2D;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmSEG007 : Form
    {
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Button          _btnCal;

        // ── Toolbar ──────────────────────────────────────────────────
        private ToolStrip             tsMain        { get; set; }
        private ToolStripButton       btnSearch     { get => _btnSearch;
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton       btnPrint      { get => _btnPrint;
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton       btnExcel      { get => _btnExcel;
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton       btnPrintSetup { get => _btnPrintSetup;
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton       btnClose      { get => _btnClose;
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }

        // ── 검색조건 ─────────────────────────────────────────────────
        private Panel   pnlTop;
        private TextBox txtYY    { get; set; }   // 작성월 년
        private TextBox txtMM    { get; set; }   // 작성월 월
        private Button  btnCal   { get => _btnCal;
            set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private TextBox txtSaup  { get; set; }

        // ── Grid ─────────────────────────────────────────────────────
        private DataGridView dgv { get; set; }

        // ── StatusBar ─────────────────────────────────────────────────
        private StatusStrip          stBar;
        private ToolStripStatusLabel lblStatus;
    }
}

namespace SylaFen {
    public partial class frmTaxTrans_01 {
        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.TextBox _txtYY;
        private System.Windows.Forms.TextBox _txtMM;
        private System.Windows.Forms.Button _btnCal;
        private System.Windows.Forms.ComboBox _cboBuse;
        private System.Windows.Forms.ComboBox _cboCar;
        private System.Windows.Forms.ComboBox _cboSa;
        private System.Windows.Forms.Button _btnSelAll;
        private System.Windows.Forms.Button _btnSelNone;
        private System.Windows.Forms.Button _btnWebSend;
        private System.Windows.Forms.Button _btnWebCancel;
        private System.Windows.Forms.Button _btnEmailSend;
        private System.Windows.Forms.Button _btnEmailResend;
        private System.Windows.Forms.Button _btnEmailCancel;
        private System.Windows.Forms.Button _btnDocStatus;
        private System.Windows.Forms.Button _btnFax;
        private System.Windows.Forms.Button _btnNts;
        private System.Windows.Forms.RadioButton _optSmsOn;
        private System.Windows.Forms.RadioButton _optSmsOff;
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components != null)
                    components.Dispose();
            } finally {
                base.Dispose(disposing);
            }
        }
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() {
        }

        // ---- control properties (event wiring) ----
        private System.Windows.Forms.ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }

        private System.Windows.Forms.ToolStripButton btnSearch {
            get => _btnSearch;
            set {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrint {
            get => _btnPrint;
            set {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnExcel {
            get => _btnExcel;
            set {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrintSetup {
            get => _btnPrintSetup;
            set {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnClose {
            get => _btnClose;
            set {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }
        private System.Windows.Forms.TextBox txtYY { get => _txtYY; set => _txtYY = value; }
        private System.Windows.Forms.TextBox txtMM { get => _txtMM; set => _txtMM = value; }
        private System.Windows.Forms.Button btnCal {
            get => _btnCal;
            set {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }
        private System.Windows.Forms.ComboBox cboBuse { get => _cboBuse; set => _cboBuse = value; }
        private System.Windows.Forms.ComboBox cboCar { get => _cboCar; set => _cboCar = value; }
        private System.Windows.Forms.ComboBox cboSa { get => _cboSa; set => _cboSa = value; }
        private System.Windows.Forms.Button btnSelAll {
            get => _btnSelAll;
            set {
                if (_btnSelAll != null) _btnSelAll.Click -= btnSelAll_Click;
                _btnSelAll = value;
                if (_btnSelAll != null) _btnSelAll.Click += btnSelAll_Click;
            }
        }
        private System.Windows.Forms.Button btnSelNone {
            get => _btnSelNone;
            set {
                if (_btnSelNone != null) _btnSelNone.Click -= btnSelNone_Click;
                _btnSelNone = value;
                if (_btnSelNone != null) _btnSelNone.Click += btnSelNone_Click;
            }
        }
        private System.Windows.Forms.Button btnWebSend {
            get => _btnWebSend;
            set {
                if (_btnWebSend != null) _btnWebSend.Click -= btnWebSend_Click;
                _btnWebSend = value;
                if (_btnWebSend != null) _btnWebSend.Click += btnWebSend_Click;
            }
        }
        private System.Windows.Forms.Button btnWebCancel {
            get => _btnWebCancel;
            set {
                if (_btnWebCancel != null) _btnWebCancel.Click -= btnWebCancel_Click;
                _btnWebCancel = value;
                if (_btnWebCancel != null) _btnWebCancel.Click += btnWebCancel_Click;
            }
        }
        private System.Windows.Forms.Button btnEmailSend {
            get => _btnEmailSend;
            set {
                if (_btnEmailSend != null) _btnEmailSend.Click -= btnEmailSend_Click;
                _btnEmailSend = value;
                if (_btnEmailSend != null) _btnEmailSend.Click += btnEmailSend_Click;
            }
        }
        private System.Windows.Forms.Button btnEmailResend {
            get => _btnEmailResend;
            set {
                if (_btnEmailResend != null) _btnEmailResend.Click -= btnEmailResend_Click;
                _btnEmailResend = value;
                if (_btnEmailResend != null) _btnEmailResend.Click += btnEmailResend_Click;
            }
        }
        private System.Windows.Forms.Button btnEmailCancel {
            get => _btnEmailCancel;
            set {
                if (_btnEmailCancel != null) _btnEmailCancel.Click -= btnEmailCancel_Click;
                _btnEmailCancel = value;
                if (_btnEmailCancel != null) _btnEmailCancel.Click += btnEmailCancel_Click;
            }
        }
        private System.Windows.Forms.Button btnDocStatus {
            get => _btnDocStatus;
            set {
                if (_btnDocStatus != null) _btnDocStatus.Click -= btnDocStatus_Click;
                _btnDocStatus = value;
                if (_btnDocStatus != null) _btnDocStatus.Click += btnDocStatus_Click;
            }
        }
        private System.Windows.Forms.Button btnFax {
            get => _btnFax;
            set {
                if (_btnFax != null) _btnFax.Click -= btnFax_Click;
                _btnFax = value;
                if (_btnFax != null) _btnFax.Click += btnFax_Click;
            }
        }
        private System.Windows.Forms.Button btnNts {
            get => _btnNts;
            set {
                if (_btnNts != null) _btnNts.Click -= btnNts_Click;
                _btnNts = value;
                if (_btnNts != null) _btnNts.Click += btnNts_Click;
            }
        }
        private System.Windows.Forms.RadioButton optSmsOn { get => _optSmsOn; set => _optSmsOn = value; }
        private System.Windows.Forms.RadioButton optSmsOff { get => _optSmsOff; set => _optSmsOff = value; }
        private System.Windows.Forms.DataGridView dgv {
            get => _dgv;
            set {
                if (_dgv != null) _dgv.CurrentCellDirtyStateChanged -= dgv_CurrentCellDirtyStateChanged;
                _dgv = value;
                if (_dgv != null) _dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
            }
        }
    }
}

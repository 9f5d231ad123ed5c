#pragma warning disable 1591

namespace SylaFen
{
    public partial class frmSEG003 : global::System.Windows.Forms.Form
    {
        //Form은 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
        [global::System.Diagnostics.DebuggerNonUserCode()]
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

        //Windows Form 디자이너에 필요합니다.
        private global::System.ComponentModel.IContainer components;

        //참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
        //Windows Form 디자이너를 사용하여 수정하십시오.  
        //코드 편집기를 사용하여 수정하지 마십시오.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private global::System.Windows.Forms.ToolStrip _tsMain;
        private global::System.Windows.Forms.ToolStripButton _btnSearch;
        private global::System.Windows.Forms.ToolStripButton _btnPrint;
        private global::System.Windows.Forms.ToolStripButton _btnExcel;
        private global::System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private global::System.Windows.Forms.ToolStripButton _btnClose;
        private global::System.Windows.Forms.Panel pnlTop;
        private global::System.Windows.Forms.TextBox _txtYY;
        private global::System.Windows.Forms.TextBox _txtMM;
        private global::System.Windows.Forms.Button _btnCal;
        private global::System.Windows.Forms.TextBox _txtSaup;
        private global::System.Windows.Forms.ComboBox _cboBuse;
        private global::System.Windows.Forms.ComboBox _cboCar;
        private global::System.Windows.Forms.ComboBox _cboSa;
        private global::System.Windows.Forms.DataGridView _dgv;
        private global::System.Windows.Forms.StatusStrip stBar;
        private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private global::System.Windows.Forms.ToolStrip tsMain
        {
            get => _tsMain;
            set => _tsMain = value;
        }

        private global::System.Windows.Forms.ToolStripButton btnSearch
        {
            get => _btnSearch;
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnPrint
        {
            get => _btnPrint;
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnExcel
        {
            get => _btnExcel;
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            get => _btnPrintSetup;
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnClose
        {
            get => _btnClose;
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        private global::System.Windows.Forms.TextBox txtYY
        {
            get => _txtYY;
            set
            {
                if (_txtYY != null) _txtYY.KeyDown -= txtYY_KeyDown;
                _txtYY = value;
                if (_txtYY != null) _txtYY.KeyDown += txtYY_KeyDown;
            }
        }

        private global::System.Windows.Forms.TextBox txtMM
        {
            get => _txtMM;
            set
            {
                if (_txtMM != null) _txtMM.KeyDown -= txtMM_KeyDown;
                _txtMM = value;
                if (_txtMM != null) _txtMM.KeyDown += txtMM_KeyDown;
            }
        }

        private global::System.Windows.Forms.Button btnCal
        {
            get => _btnCal;
            set
            {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }

        private global::System.Windows.Forms.TextBox txtSaup
        {
            get => _txtSaup;
            set => _txtSaup = value;
        }

        private global::System.Windows.Forms.ComboBox cboBuse
        {
            get => _cboBuse;
            set => _cboBuse = value;
        }

        private global::System.Windows.Forms.ComboBox cboCar
        {
            get => _cboCar;
            set => _cboCar = value;
        }

        private global::System.Windows.Forms.ComboBox cboSa
        {
            get => _cboSa;
            set => _cboSa = value;
        }

        private global::System.Windows.Forms.DataGridView dgv
        {
            get => _dgv;
            set => _dgv = value;
        }
    }
}

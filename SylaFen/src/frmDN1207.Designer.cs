namespace SylaFen
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using global::Microsoft.VisualBasic.CompilerServices;

    [DesignerGenerated]
    public partial class frmDN1207 : global::System.Windows.Forms.Form
    {
        //Form은 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Windows Form 디자이너에 필요합니다.
        private global::System.ComponentModel.IContainer components;

        // 참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
        // 수정하려면 Windows Form 디자이너를 사용하십시오.
        // 코드 편집기를 사용하여 수정하지 마십시오.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new global::System.ComponentModel.Container();
            SuspendLayout();
            Load += new global::System.EventHandler(Form_Load);
            Shown += new global::System.EventHandler(Form_Shown);
            FormClosed += new global::System.Windows.Forms.FormClosedEventHandler(Form_FormClosed);
            Resize += new global::System.EventHandler(Form_Resize);
            ResumeLayout(false);
        }

        private global::System.Windows.Forms.ToolStrip _tsMain;

        private global::System.Windows.Forms.ToolStrip tsMain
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

        private global::System.Windows.Forms.ToolStripButton _btnSearch;

        private global::System.Windows.Forms.ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch is not null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch is not null)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }

        private global::System.Windows.Forms.ToolStripButton _btnConvert;

        private global::System.Windows.Forms.ToolStripButton btnConvert
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnConvert;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnConvert is not null)
                {
                    _btnConvert.Click -= btnConvert_Click;
                }

                _btnConvert = value;
                if (_btnConvert is not null)
                {
                    _btnConvert.Click += btnConvert_Click;
                }
            }
        }

        private global::System.Windows.Forms.ToolStripButton _btnSettings;

        private global::System.Windows.Forms.ToolStripButton btnSettings
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSettings;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSettings is not null)
                {
                    _btnSettings.Click -= btnSettings_Click;
                }

                _btnSettings = value;
                if (_btnSettings is not null)
                {
                    _btnSettings.Click += btnSettings_Click;
                }
            }
        }

        private global::System.Windows.Forms.ToolStripButton _btnClose;

        private global::System.Windows.Forms.ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose is not null)
                {
                    _btnClose.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose is not null)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }

        private global::System.Windows.Forms.Panel pnlSearch;

        private global::System.Windows.Forms.TextBox _txtYY;

        private global::System.Windows.Forms.TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtYY;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY is not null)
                {
                    _txtYY.KeyDown -= date_KeyDown;
                }

                _txtYY = value;
                if (_txtYY is not null)
                {
                    _txtYY.KeyDown += date_KeyDown;
                }
            }
        }

        private global::System.Windows.Forms.TextBox _txtMM;

        private global::System.Windows.Forms.TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtMM;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM is not null)
                {
                    _txtMM.KeyDown -= date_KeyDown;
                }

                _txtMM = value;
                if (_txtMM is not null)
                {
                    _txtMM.KeyDown += date_KeyDown;
                }
            }
        }

        private global::System.Windows.Forms.TextBox _txtDD;

        private global::System.Windows.Forms.TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtDD;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD is not null)
                {
                    _txtDD.KeyDown -= date_KeyDown;
                }

                _txtDD = value;
                if (_txtDD is not null)
                {
                    _txtDD.KeyDown += date_KeyDown;
                }
            }
        }

        private global::System.Windows.Forms.ComboBox _cboBuyNm;

        private global::System.Windows.Forms.ComboBox cboBuyNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboBuyNm;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBuyNm is not null)
                {
                    _cboBuyNm.SelectedIndexChanged -= cboBuyNm_SelectedIndexChanged;
                }

                _cboBuyNm = value;
                if (_cboBuyNm is not null)
                {
                    _cboBuyNm.SelectedIndexChanged += cboBuyNm_SelectedIndexChanged;
                }
            }
        }

        private global::System.Windows.Forms.ComboBox _cboBuyCd;

        private global::System.Windows.Forms.ComboBox cboBuyCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboBuyCd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboBuyCd = value;
            }
        }

        private global::System.Windows.Forms.ComboBox _cboSaleNm;

        private global::System.Windows.Forms.ComboBox cboSaleNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSaleNm;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboSaleNm is not null)
                {
                    _cboSaleNm.SelectedIndexChanged -= cboSaleNm_SelectedIndexChanged;
                }

                _cboSaleNm = value;
                if (_cboSaleNm is not null)
                {
                    _cboSaleNm.SelectedIndexChanged += cboSaleNm_SelectedIndexChanged;
                }
            }
        }

        private global::System.Windows.Forms.ComboBox _cboSaleCd;

        private global::System.Windows.Forms.ComboBox cboSaleCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSaleCd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboSaleCd = value;
            }
        }

        private global::System.Windows.Forms.DataGridView _dgv;

        private global::System.Windows.Forms.DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _dgv = value;
            }
        }

        private global::System.Windows.Forms.StatusStrip stBar;
        private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;
    }
}

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN1203 : System.Windows.Forms.Form
    {

        //Form은 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
        [System.Diagnostics.DebuggerNonUserCode()]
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

        private System.ComponentModel.IContainer components;

        // 참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
        // Windows Form 디자이너를 사용하여 수정할 수 있습니다.  
        // 코드 편집기를 사용하여 수정하지 마세요.
        [System.Diagnostics.DebuggerStepThrough()]
        void InitializeComponent()
        {
        }

        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtYY;
        private System.Windows.Forms.TextBox txtMM;
        private System.Windows.Forms.TextBox txtDD;
        private System.Windows.Forms.TextBox txtCustNm;
        private System.Windows.Forms.TextBox txtCustCd;
        private System.Windows.Forms.Button btnPickCust;
        private System.Windows.Forms.TextBox txtJpNm;
        private System.Windows.Forms.TextBox txtJpCd;
        private System.Windows.Forms.Button btnPickJp;
        private System.Windows.Forms.ComboBox cboOrGb;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

    }
}

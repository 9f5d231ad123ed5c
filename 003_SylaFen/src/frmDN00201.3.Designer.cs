using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN00201 : System.Windows.Forms.Form
    {

        //폼이 구성 요소 목록을 정리하도록 Dispose를 재정의합니다.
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

        //Windows Form 디자이너에 필요합니다.
        private System.ComponentModel.IContainer components;
    }

}

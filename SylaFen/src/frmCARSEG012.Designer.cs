namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmCARSEG012
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}

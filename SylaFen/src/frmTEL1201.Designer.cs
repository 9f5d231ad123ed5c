using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmTEL1201 : global::System.Windows.Forms.Form
    {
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

        // Required by the Windows Form Designer
        private global::System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Load += new global::System.EventHandler(Form_Load);
            this.Shown += new global::System.EventHandler(Form_Shown);
            this.FormClosed += new global::System.Windows.Forms.FormClosedEventHandler(Form_FormClosed);
            this.Resize += new global::System.EventHandler(Form_Resize);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
        }

        internal global::System.Windows.Forms.ToolStrip tsMain;
        internal global::System.Windows.Forms.ToolStripButton btnSearch;
        internal global::System.Windows.Forms.ToolStripButton btnPrint;
        internal global::System.Windows.Forms.ToolStripButton btnExcel;
        internal global::System.Windows.Forms.ToolStripButton btnPrintSetup;
        internal global::System.Windows.Forms.ToolStripButton btnClose;
        internal global::System.Windows.Forms.Panel pnlSearch;
        internal global::System.Windows.Forms.TextBox txtSTYY;     internal global::System.Windows.Forms.TextBox txtSTMM;     internal global::System.Windows.Forms.TextBox txtSTDD;
        internal global::System.Windows.Forms.TextBox txtEDYY;     internal global::System.Windows.Forms.TextBox txtEDMM;     internal global::System.Windows.Forms.TextBox txtEDDD;
        internal global::System.Windows.Forms.Button btnStPick;    internal global::System.Windows.Forms.Button btnEdPick;
        internal global::System.Windows.Forms.SplitContainer splitMain;
        internal global::System.Windows.Forms.DataGridView dgvView;
        internal global::System.Windows.Forms.DataGridView dgvJepum;
        internal global::System.Windows.Forms.StatusStrip stBar;
        internal global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private void AddLbl(global::System.Windows.Forms.Control parent, string text, int x, int y)
        {
            var lbl = new global::System.Windows.Forms.Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = global::System.Drawing.Color.FromArgb(40, 60, 100),
                TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = global::System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, global::System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(global::System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lbl = new global::System.Windows.Forms.Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = global::System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private void ConfigGrid(global::System.Windows.Forms.DataGridView g)
        {
            g.BackgroundColor = global::System.Drawing.Color.White;
            g.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            g.GridColor = global::System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = global::System.Drawing.Color.White;
            hs.Font = AppFontManager.GridRowFont(global::System.Drawing.FontStyle.Bold);
            hs.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = global::System.Drawing.Color.FromArgb(248, 250, 253);
        }

        private global::System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, global::System.Drawing.ContentAlignment align)
        {
            global::System.Windows.Forms.DataGridViewContentAlignment a = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            if (align == global::System.Drawing.ContentAlignment.MiddleCenter) a = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            else if (align == global::System.Drawing.ContentAlignment.MiddleRight) a = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            return new global::System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new global::System.Windows.Forms.DataGridViewCellStyle { Alignment = a, ForeColor = global::System.Drawing.Color.Black } };
        }

        private void SetTsBtn(global::System.Windows.Forms.ToolStripButton btn, string txt, global::System.Drawing.Color bg)
        {
            btn.Text = txt; btn.AutoSize = false; btn.Size = new global::System.Drawing.Size(110, 36);
            btn.Font = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            btn.ForeColor = global::System.Drawing.Color.White; btn.BackColor = bg;
            btn.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        }
    }
}

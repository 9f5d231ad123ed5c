/*
 * Lays out the nested quote list dialog entirely in code. It builds a dark top strip with a
 * from/to date range, a query button, a hint label and a close button. Below that are a status
 * strip holding a stretching count label and a read-only, single-row-select grid with six
 * fixed-width columns. BuildLayout only styles and adds controls; it loads no data and wires no
 * events.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmCAR2100Q : System.Windows.Forms.Form
{
    private partial class CarQuoteListForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Meant to run once per form instance, because a second call would append another six grid
        /// columns.
        /// </summary>
        private void BuildLayout()
        {
            // Layout is suspended while the many properties change, then resumed with
            // ResumeLayout(false) and one PerformLayout, so the form is laid out once rather than
            // after every setting.
            SuspendLayout();
            Text = "견적목록(차량)";
            Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            // The form can be dragged larger but never below 640 by 400; with MaximizeBox off it
            // cannot be maximized.
            MinimumSize = new System.Drawing.Size(640, 400);
            Size = new System.Drawing.Size(820, 540);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            // KeyPreview sends key presses to the form before the focused control, such as the
            // grid, receives them.
            KeyPreview = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            MaximizeBox = false;

            pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTop.Height = 42;
            pnlTop.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);

            System.Windows.Forms.Label lblR = new()
            {
                Text = "구간",
                ForeColor = System.Drawing.Color.White,
                Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(8, 8),
                Size = new System.Drawing.Size(40, 26),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft
            };
            dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            dtpFrom.CustomFormat = "yyyy/MM/dd";
            // The pickers sit at x 50 and 192, each 120 wide, with the tilde label filling the gap
            // from 172 to 190.
            dtpFrom.SetBounds(50, 9, 120, 24);
            System.Windows.Forms.Label lblT = new()
            {
                Text = "~",
                ForeColor = System.Drawing.Color.White,
                Location = new System.Drawing.Point(172, 8),
                Size = new System.Drawing.Size(18, 26),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            dtpTo.CustomFormat = "yyyy/MM/dd";
            dtpTo.SetBounds(192, 9, 120, 24);

            btnQuery.Text = "조회";
            btnQuery.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnQuery.BackColor = System.Drawing.Color.FromArgb(0, 100, 180);
            btnQuery.ForeColor = System.Drawing.Color.White;
            btnQuery.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
            btnQuery.FlatAppearance.BorderSize = 0;
            btnQuery.SetBounds(320, 8, 70, 26);

            System.Windows.Forms.Label lblHint = new()
            {
                Text = "더블클릭 또는 Enter : 선택",
                ForeColor = System.Drawing.Color.White,
                Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(400, 8),
                Size = new System.Drawing.Size(200, 26),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft
            };

            btnClose.Text = "종료 (ESC)";
            btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClose.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(100, 120, 160);
            btnClose.BackColor = System.Drawing.Color.FromArgb(180, 60, 60);
            btnClose.ForeColor = System.Drawing.Color.White;
            btnClose.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
            btnClose.Size = new System.Drawing.Size(90, 26);
            // Anchored top and right so the button keeps its gap from the panel's right edge as
            // the form resizes; the offset of 98 leaves 8 pixels beyond its 90-pixel width.
            btnClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(pnlTop.Width - 98, 8);

            pnlTop.Controls.AddRange(new System.Windows.Forms.Control[] { lblR, dtpFrom, lblT, dtpTo, btnQuery, lblHint, btnClose });

            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblCount.ForeColor = System.Drawing.Color.White;
            lblCount.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            lblCount.Spring = true;
            lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblCount);

            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.BackgroundColor = System.Drawing.Color.White;
            dgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            // Header visual styles are off so the custom header colours below apply instead of the
            // system theme.
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 30;
            // Auto-sizing is off, so each column keeps its width from the table below. The widths
            // sum to 670 pixels, leaving blank space in wider windows.
            dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dgv.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0xE0, 0xE0, 0xE0);
            dgv.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            (string Hdr, System.Windows.Forms.DataGridViewContentAlignment Align, int W)[] cols = new[]
            {
                ("견적일",  System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter, 100),
                ("견적처",  System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft,   240),
                ("코드",    System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter,  80),
                ("전표",    System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter,  60),
                ("품목수",  System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,   70),
                ("금액",    System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,  120)
            };
            // Each tuple gives header text, alignment and starting width. Columns are read-only
            // and not sortable, so clicking a header never reorders rows. Users can narrow a
            // column only to 30 pixels, and 4 pixels of side padding keep text off the borders.
            foreach ((string hdr, System.Windows.Forms.DataGridViewContentAlignment align, int w) in cols)
                dgv.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn
                {
                    HeaderText = hdr,
                    ReadOnly = true,
                    SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable,
                    Width = w,
                    MinimumWidth = 30,
                    DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
                    {
                        Alignment = align,
                        Padding = new System.Windows.Forms.Padding(4, 0, 4, 0)
                    }
                });

            // Add order matters for docking. The Fill grid goes in first, so it is laid out last
            // and takes only the space left by the Top panel and the bottom-docked status strip.
            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public partial class frmDN0023 : System.Windows.Forms.Form
{
    [System.Diagnostics.DebuggerNonUserCode]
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

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlInput = new System.Windows.Forms.Panel();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.dgvLeft = new System.Windows.Forms.DataGridView();
            this.dgvRight = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.cboDaeCd = new System.Windows.Forms.ComboBox();
            this.cboDaeNm = new System.Windows.Forms.ComboBox();
            this.cboMidNm = new System.Windows.Forms.TextBox();
            this.txtSmCd = new System.Windows.Forms.TextBox();
            this.txtSmNm = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // ---- Form ----
            this.Text      = "소분류";
            this.Tag       = "FRMDN0023";
            this.Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.KeyPreview  = true;
            this.ImeMode     = System.Windows.Forms.ImeMode.Hangul;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Size        = new System.Drawing.Size(1300, 800);
            // ---- ToolStrip ----
            this.tsMain.BackColor  = System.Drawing.Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle  = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Padding    = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tsMain.Renderer   = new DarkRenderer();
            ToolBarHelper.SetTsBtn(this.btnSearch, "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(this.btnNew,    "입력(F7)",  DrawIcon_New(),    ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(this.btnSave,   "저장(F8)",  DrawIcon_Save(),   ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(this.btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(this.btnClose,  "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);
            this.btnSearch.BackColor = System.Drawing.Color.FromArgb(30, 100, 200);
            this.btnNew.BackColor    = System.Drawing.Color.FromArgb(40, 140, 60);
            this.btnSave.BackColor   = System.Drawing.Color.FromArgb(20, 40, 120);
            this.btnDelete.BackColor = System.Drawing.Color.FromArgb(190, 30, 30);
            this.btnClose.BackColor  = System.Drawing.Color.FromArgb(140, 30, 30);
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.btnSearch, new System.Windows.Forms.ToolStripSeparator(),
                this.btnNew, this.btnSave, this.btnDelete,
                new System.Windows.Forms.ToolStripSeparator(),
                this.btnClose
            });
            // ---- pnlInput ----
            this.pnlInput.Dock      = System.Windows.Forms.DockStyle.Top;
            this.pnlInput.Height    = 54;
            this.pnlInput.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
            this.pnlInput.Padding   = new System.Windows.Forms.Padding(0, 2, 4, 2);
            //
            // 헤더 레이블
            System.Windows.Forms.Label lbl1 = new System.Windows.Forms.Label(){Text="대분류",Location=new System.Drawing.Point(0,2),Size=new System.Drawing.Size(250,24),TextAlign=System.Drawing.ContentAlignment.MiddleCenter,Font=new System.Drawing.Font("굴림",9f,System.Drawing.FontStyle.Bold),BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle,BackColor=System.Drawing.Color.FromArgb(214,219,227),ForeColor=System.Drawing.Color.FromArgb(50,60,80)};
            System.Windows.Forms.Label lbl2 = new System.Windows.Forms.Label(){Text="중분류",Location=new System.Drawing.Point(250,2),Size=new System.Drawing.Size(220,24),TextAlign=System.Drawing.ContentAlignment.MiddleCenter,Font=new System.Drawing.Font("굴림",9f,System.Drawing.FontStyle.Bold),BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle,BackColor=System.Drawing.Color.FromArgb(214,219,227),ForeColor=System.Drawing.Color.FromArgb(50,60,80),Anchor=System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left};
            System.Windows.Forms.Label lbl3 = new System.Windows.Forms.Label(){Text="소분류코드",Location=new System.Drawing.Point(470,2),Size=new System.Drawing.Size(100,24),TextAlign=System.Drawing.ContentAlignment.MiddleCenter,Font=new System.Drawing.Font("굴림",9f,System.Drawing.FontStyle.Bold),BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle,BackColor=System.Drawing.Color.FromArgb(214,219,227),ForeColor=System.Drawing.Color.FromArgb(50,60,80),Anchor=System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left};
            System.Windows.Forms.Label lbl4 = new System.Windows.Forms.Label(){Text="소분류명",Location=new System.Drawing.Point(570,2),Size=new System.Drawing.Size(240,24),TextAlign=System.Drawing.ContentAlignment.MiddleCenter,Font=new System.Drawing.Font("굴림",9f,System.Drawing.FontStyle.Bold),BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle,BackColor=System.Drawing.Color.FromArgb(214,219,227),ForeColor=System.Drawing.Color.FromArgb(50,60,80),Anchor=System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left};
            // 입력 컨트롤
            this.cboDaeCd.Location       = new System.Drawing.Point(0, 26);
            this.cboDaeCd.Size           = new System.Drawing.Size(80, 24);
            this.cboDaeCd.DropDownStyle  = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDaeCd.Font           = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.cboDaeNm.Location       = new System.Drawing.Point(80, 26);
            this.cboDaeNm.Size           = new System.Drawing.Size(170, 24);
            this.cboDaeNm.DropDownStyle  = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDaeNm.Font           = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.cboDaeNm.Anchor         = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.cboMidNm.Location       = new System.Drawing.Point(250, 26);
            this.cboMidNm.Size           = new System.Drawing.Size(220, 24);
            this.cboMidNm.ReadOnly       = true;
            this.cboMidNm.BackColor      = System.Drawing.Color.FromArgb(224, 224, 224);
            this.cboMidNm.Font           = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
            this.cboMidNm.Anchor         = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.cboMidNm.TabStop        = false;
            this.txtSmCd.Location        = new System.Drawing.Point(470, 26);
            this.txtSmCd.Size            = new System.Drawing.Size(100, 24);
            this.txtSmCd.MaxLength       = 3;
            this.txtSmCd.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtSmCd.Font            = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.txtSmCd.BackColor       = System.Drawing.Color.White;
            this.txtSmCd.Anchor          = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.txtSmNm.Location        = new System.Drawing.Point(570, 26);
            this.txtSmNm.Size            = new System.Drawing.Size(240, 24);
            this.txtSmNm.MaxLength       = 20;
            this.txtSmNm.Font            = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.txtSmNm.BackColor       = System.Drawing.Color.White;
            this.txtSmNm.Anchor          = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.pnlInput.Controls.AddRange(new System.Windows.Forms.Control[]
            {
                lbl1, lbl2, lbl3, lbl4,
                this.cboDaeCd, this.cboDaeNm, this.cboMidNm, this.txtSmCd, this.txtSmNm
            });
            // ---- pnlLeft ----
            this.pnlLeft.Dock      = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Width     = 250;
            this.pnlLeft.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.dgvLeft.Dock                  = System.Windows.Forms.DockStyle.Fill;
            this.dgvLeft.BackgroundColor        = System.Drawing.Color.White;
            this.dgvLeft.BorderStyle            = System.Windows.Forms.BorderStyle.None;
            this.dgvLeft.RowHeadersVisible      = false;
            this.dgvLeft.AllowUserToAddRows     = false;
            this.dgvLeft.AllowUserToDeleteRows  = false;
            this.dgvLeft.ReadOnly               = true;
            this.dgvLeft.SelectionMode          = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLeft.MultiSelect            = false;
            this.dgvLeft.Font                   = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.dgvLeft.GridColor              = System.Drawing.Color.FromArgb(210, 215, 230);
            this.dgvLeft.CellBorderStyle        = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgvLeft.AutoSizeColumnsMode    = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLeft.EnableHeadersVisualStyles = false;
            this.dgvLeft.ColumnHeadersHeight        = 28;
            this.dgvLeft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvLeft.RowTemplate.Height         = 24;
            this.dgvLeft.AllowUserToResizeColumns   = true;
            this.dgvLeft.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.dgvLeft.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            this.dgvLeft.ColumnHeadersDefaultCellStyle.Font      = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            this.dgvLeft.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgvLeft.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dgvLeft.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dgvLeft.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            var leftCol1 = new System.Windows.Forms.DataGridViewTextBoxColumn()
            {
                HeaderText         = "코드",
                ReadOnly           = true,
                SortMode           = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic,
                Width              = 70,
                MinimumWidth       = 40,
                AutoSizeMode       = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle   = new System.Windows.Forms.DataGridViewCellStyle
                    { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, Padding = new System.Windows.Forms.Padding(4, 0, 4, 0) }
            };
            var leftCol2 = new System.Windows.Forms.DataGridViewTextBoxColumn()
            {
                HeaderText         = "중분류명",
                ReadOnly           = true,
                SortMode           = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic,
                AutoSizeMode       = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill,
                MinimumWidth       = 60,
                DefaultCellStyle   = new System.Windows.Forms.DataGridViewCellStyle
                    { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, Padding = new System.Windows.Forms.Padding(4, 0, 4, 0) }
            };
            this.dgvLeft.Columns.AddRange(new System.Windows.Forms.DataGridViewTextBoxColumn[]
                { leftCol1, leftCol2 });
            GridStyleHelper.ShowRowNumbers(this.dgvLeft);
            this.pnlLeft.Controls.Add(this.dgvLeft);
            // ---- dgvRight ----
            this.dgvRight.Dock                  = System.Windows.Forms.DockStyle.Fill;
            this.dgvRight.BackgroundColor        = System.Drawing.Color.White;
            this.dgvRight.BorderStyle            = System.Windows.Forms.BorderStyle.None;
            this.dgvRight.RowHeadersVisible      = false;
            this.dgvRight.AllowUserToAddRows     = false;
            this.dgvRight.AllowUserToDeleteRows  = false;
            this.dgvRight.ReadOnly               = true;
            this.dgvRight.SelectionMode          = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRight.MultiSelect            = false;
            this.dgvRight.Font                   = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.dgvRight.GridColor              = System.Drawing.Color.FromArgb(210, 215, 230);
            this.dgvRight.CellBorderStyle        = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgvRight.AutoSizeColumnsMode    = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvRight.EnableHeadersVisualStyles = false;
            this.dgvRight.ColumnHeadersHeight        = 28;
            this.dgvRight.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvRight.RowTemplate.Height         = 24;
            this.dgvRight.AllowUserToResizeColumns   = true;
            this.dgvRight.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.dgvRight.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            this.dgvRight.ColumnHeadersDefaultCellStyle.Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.dgvRight.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgvRight.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dgvRight.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dgvRight.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            var rCol1 = new System.Windows.Forms.DataGridViewTextBoxColumn()
            {
                HeaderText       = "코드",
                ReadOnly         = true,
                SortMode         = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic,
                Width            = 70,
                MinimumWidth     = 40,
                AutoSizeMode     = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
                    { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, Padding = new System.Windows.Forms.Padding(4, 0, 4, 0) }
            };
            var rCol2 = new System.Windows.Forms.DataGridViewTextBoxColumn()
            {
                HeaderText       = "소분류명",
                ReadOnly         = true,
                SortMode         = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic,
                AutoSizeMode     = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill,
                MinimumWidth     = 80,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
                    { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft, Padding = new System.Windows.Forms.Padding(4, 0, 4, 0) }
            };
            this.dgvRight.Columns.AddRange(new System.Windows.Forms.DataGridViewTextBoxColumn[]
                { rCol1, rCol2 });
            GridStyleHelper.ShowRowNumbers(this.dgvRight);
            // ---- StatusBar ----
            this.stBar.BackColor  = System.Drawing.Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.lblStatus.AutoSize  = true;
            this.lblStatus.Spring    = true;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);
            // ---- Controls ----
            this.Controls.Add(this.dgvRight);  // Fill
            this.Controls.Add(this.pnlLeft);   // Left
            this.Controls.Add(this.pnlInput);  // Top
            this.Controls.Add(this.tsMain);    // Top
            this.Controls.Add(this.stBar);     // Bottom
            this.ResumeLayout(false);
            this.PerformLayout();
    }

    // ================================================================
    // ToolBar 아이콘 코드 드로잉
    // ================================================================
    private System.Drawing.Image DrawIcon_Search()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(System.Drawing.Color.Transparent);
            using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2))
            {
                g.DrawEllipse(p, 1, 1, 9, 9);
                g.DrawLine(p, 9, 9, 14, 14);
            }
        }
        return bmp;
    }

    private System.Drawing.Image DrawIcon_New()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(System.Drawing.Color.Transparent);
            using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2))
            {
                g.DrawLine(p, 8, 2, 8, 14);
                g.DrawLine(p, 2, 8, 14, 8);
            }
        }
        return bmp;
    }

    private System.Drawing.Image DrawIcon_Save()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(System.Drawing.Color.Transparent);
            using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                g.FillRectangle(b, 2, 2, 12, 12);
            using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(51, 68, 100)))
            {
                g.FillRectangle(b, 4, 2, 6, 5);
                g.FillRectangle(b, 3, 9, 10, 5);
            }
        }
        return bmp;
    }

    private System.Drawing.Image DrawIcon_Delete()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(System.Drawing.Color.Transparent);
            using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2))
            {
                g.DrawLine(p, 3, 3, 13, 13);
                g.DrawLine(p, 13, 3, 3, 13);
            }
        }
        return bmp;
    }

    private System.Drawing.Image DrawIcon_Close()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(System.Drawing.Color.Transparent);
            using (var p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 120, 120), 2))
            {
                g.DrawLine(p, 3, 3, 13, 13);
                g.DrawLine(p, 13, 3, 3, 13);
            }
        }
        return bmp;
    }

    private global::System.Windows.Forms.ToolStrip? _tsMain;
    private global::System.Windows.Forms.ToolStripButton? _btnSearch;
    private global::System.Windows.Forms.ToolStripButton? _btnNew;
    private global::System.Windows.Forms.ToolStripButton? _btnSave;
    private global::System.Windows.Forms.ToolStripButton? _btnDelete;
    private global::System.Windows.Forms.ToolStripButton? _btnClose;
    private global::System.Windows.Forms.Panel? pnlInput;
    private global::System.Windows.Forms.Panel? pnlLeft;
    private global::System.Windows.Forms.DataGridView? _dgvLeft;
    private global::System.Windows.Forms.DataGridView? _dgvRight;
    private global::System.Windows.Forms.StatusStrip? stBar;
    private global::System.Windows.Forms.ToolStripStatusLabel? lblStatus;
    private global::System.Windows.Forms.ComboBox? _cboDaeCd;
    private global::System.Windows.Forms.ComboBox? _cboDaeNm;
    private global::System.Windows.Forms.TextBox? cboMidNm;
    private global::System.Windows.Forms.TextBox? _txtSmCd;
    private global::System.Windows.Forms.TextBox? _txtSmNm;
    private global::System.ComponentModel.IContainer? components;
    private System.Windows.Forms.ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }
    private System.Windows.Forms.ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }
    private System.Windows.Forms.ToolStripButton btnNew
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnNew;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnNew != null)
            {
                _btnNew.Click -= btnNew_Click;
            }

            _btnNew = value;
            if (_btnNew != null)
            {
                _btnNew.Click += btnNew_Click;
            }
        }
    }
    private System.Windows.Forms.ToolStripButton btnSave
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSave;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSave != null)
            {
                _btnSave.Click -= btnSave_Click;
            }

            _btnSave = value;
            if (_btnSave != null)
            {
                _btnSave.Click += btnSave_Click;
            }
        }
    }
    private System.Windows.Forms.ToolStripButton btnDelete
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnDelete;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDelete != null)
            {
                _btnDelete.Click -= btnDelete_Click;
            }

            _btnDelete = value;
            if (_btnDelete != null)
            {
                _btnDelete.Click += btnDelete_Click;
            }
        }
    }
    private System.Windows.Forms.ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }
    private System.Windows.Forms.DataGridView dgvLeft
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgvLeft;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_dgvLeft != null)
            {
                _dgvLeft.SelectionChanged -= dgvLeft_SelectionChanged;
                _dgvLeft.ColumnWidthChanged -= dgvLeft_ColumnWidthChanged;
            }

            _dgvLeft = value;
            if (_dgvLeft != null)
            {
                _dgvLeft.SelectionChanged += dgvLeft_SelectionChanged;
                _dgvLeft.ColumnWidthChanged += dgvLeft_ColumnWidthChanged;
            }
        }
    }
    private System.Windows.Forms.DataGridView dgvRight
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgvRight;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_dgvRight != null)
            {
                _dgvRight.SelectionChanged -= dgvRight_SelectionChanged;
                _dgvRight.ColumnWidthChanged -= dgvRight_ColumnWidthChanged;
            }

            _dgvRight = value;
            if (_dgvRight != null)
            {
                _dgvRight.SelectionChanged += dgvRight_SelectionChanged;
                _dgvRight.ColumnWidthChanged += dgvRight_ColumnWidthChanged;
            }
        }
    }
    private System.Windows.Forms.ComboBox cboDaeCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboDaeCd;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboDaeCd != null)
            {
                _cboDaeCd.SelectedIndexChanged -= cboDaeCd_SelectedIndexChanged;
            }

            _cboDaeCd = value;
            if (_cboDaeCd != null)
            {
                _cboDaeCd.SelectedIndexChanged += cboDaeCd_SelectedIndexChanged;
            }
        }
    }
    private System.Windows.Forms.ComboBox cboDaeNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboDaeNm;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboDaeNm != null)
            {
                _cboDaeNm.SelectedIndexChanged -= cboDaeNm_SelectedIndexChanged;
            }

            _cboDaeNm = value;
            if (_cboDaeNm != null)
            {
                _cboDaeNm.SelectedIndexChanged += cboDaeNm_SelectedIndexChanged;
            }
        }
    }
    private System.Windows.Forms.TextBox txtSmCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtSmCd;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSmCd != null)
            {
                _txtSmCd.GotFocus -= txtSmCd_GotFocus;
                _txtSmCd.LostFocus -= txtSmCd_LostFocus;
                _txtSmCd.KeyDown -= txtSmCd_KeyDown;
            }

            _txtSmCd = value;
            if (_txtSmCd != null)
            {
                _txtSmCd.GotFocus += txtSmCd_GotFocus;
                _txtSmCd.LostFocus += txtSmCd_LostFocus;
                _txtSmCd.KeyDown += txtSmCd_KeyDown;
            }
        }
    }
    private System.Windows.Forms.TextBox txtSmNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtSmNm;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSmNm != null)
            {
                _txtSmNm.GotFocus -= txtSmNm_GotFocus;
                _txtSmNm.KeyDown -= txtSmNm_KeyDown;
            }

            _txtSmNm = value;
            if (_txtSmNm != null)
            {
                _txtSmNm.GotFocus += txtSmNm_GotFocus;
                _txtSmNm.KeyDown += txtSmNm_KeyDown;
            }
        }
    }
}

/*
 * Runs a slip-entry form for moving stock from a source center to a target center. In the header
 * the user picks a date, both centers and a slip number. In the entry row the user searches a
 * product and enters box, piece or total quantities, and each Enter chain ends by appending a line
 * to a read-only grid. Saving deletes every stored line of that slip and reinserts the grid inside
 * one transaction, then asks the database to refresh stock summaries for both centers; deleting
 * removes the slip and refreshes the same way. Form_Load restores the window bounds from the
 * current user's registry, fills the code combos, sets today's date and applies the quantity rule,
 * which hides box or total inputs and grid columns. Grid cells hold formatted text that is read
 * back through ParseN, and the G_ indexes must follow the column order built in
 * InitializeComponent_Impl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Contracts;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// Form whose controls are all created in code by InitializeComponent_Impl; InitializeComponent
    /// only wires the form-level events and turns off scaling.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmDN1600 : System.Windows.Forms.Form
    {
		/// <summary>
		/// Registry path under the current user where SaveSettings writes and RestoreSettings reads
		/// the window position and size; CreateSubKey makes the key on the first save.
		/// </summary>
		private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1600";
		/// <summary>
		/// Stays false until Form_Shown, so Form_Resize ignores the resizes caused by SetBounds in
		/// RestoreSettings and by layout while the form is loading.
		/// </summary>
		private bool _formShown = false;


		/// <summary>
		/// Shared by every header label and input that the style helpers create; being static, they
		/// are created once per process and are not disposed with the form.
		/// </summary>
		private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
		private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

		/// <summary>
		/// Column indexes into grid rows, in the order the eight columns are added in
		/// InitializeComponent_Impl; RecalcTotals and ProSave read cells by these numbers, so
		/// inserting or reordering a column means changing all of them.
		/// </summary>
		private const int G_JPCD = 0;
		private const int G_JPNM = 1;
		private const int G_UNIT = 2;
		private const int G_JPDW = 3;
		private const int G_CNT = 4;
		private const int G_BOX = 5;
		private const int G_EA = 6;
		private const int G_TOT = 7;

		#region 디자이너
		/// <summary>
		/// Entry-row layout slots in left-to-right order, each pairing an optional header label
		/// with one input, a base width and a weight; ApplyQtyRule sets their visibility and hands
		/// the list to SlotLayout.
		/// </summary>
		private readonly List<LayoutSlot> _itemSlots = new List<LayoutSlot>();
		/// <summary>
		/// Cached quantity rule, set by ApplyQtyRule and read by ApplyGridQtyRule and
		/// ApplyGridGroupHeader; AddRow reads the setting again instead of using this copy.
		/// </summary>
		private char _qtyRule = '2';
		/// <summary>
		/// Group headers that span more than one slot; they are kept so SpanHdr can stretch each
		/// one to the right edge of its group's last control after layout.
		/// </summary>
		private System.Windows.Forms.Label _hdJepum;
		private System.Windows.Forms.Label _hdHunCur;
		private System.Windows.Forms.Label _hdHunFr;
        private System.Windows.Forms.Label _hdHunTo;

        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose; the controls built in
        /// InitializeComponent_Impl are not added to it and are owned through the form's Controls
        /// collection.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton _btnSave;
        private System.Windows.Forms.ToolStripButton _btnDelete;
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton _btnSettings;
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.Panel _pnlHdr;
        private System.Windows.Forms.TextBox _txtYY;
        private System.Windows.Forms.TextBox _txtMM;
        private System.Windows.Forms.TextBox _txtDD;
        private System.Windows.Forms.ComboBox _cboFRCENTER;
        private System.Windows.Forms.ComboBox _cboTOCENTER;
        private System.Windows.Forms.ComboBox _cboJUNNO;
        private System.Windows.Forms.ComboBox _cboBUSE;
        private System.Windows.Forms.ComboBox _cboChasu;
        private System.Windows.Forms.TextBox _txtJpCd;
        private System.Windows.Forms.TextBox _txtJEPUM;
        private System.Windows.Forms.Button _btnPickJp;
        private System.Windows.Forms.TextBox _txtUNIT;
        private System.Windows.Forms.TextBox _txtJpDanwi;
        private System.Windows.Forms.ComboBox _cboDANWI;
        private System.Windows.Forms.TextBox _txtCnt;
        private System.Windows.Forms.TextBox _txtBoxQty;
        private System.Windows.Forms.TextBox _txtEaQty;
        private System.Windows.Forms.TextBox _txtTotQty;
        private System.Windows.Forms.Button _btnAdd;
        private System.Windows.Forms.TextBox _txtHunCurBox;
        private System.Windows.Forms.TextBox _txtHunCurEa;
        private System.Windows.Forms.TextBox _txtHunFrBox;
        private System.Windows.Forms.TextBox _txtHunFrEa;
        private System.Windows.Forms.TextBox _txtHunToBox;
        private System.Windows.Forms.TextBox _txtHunToEa;
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.Panel _pnlBot;
        private System.Windows.Forms.TextBox _txtTotBox;
        private System.Windows.Forms.TextBox _txtTotEa;
        private System.Windows.Forms.TextBox _txtTotSum;
        private System.Windows.Forms.StatusStrip _stBar;
        private System.Windows.Forms.ToolStripStatusLabel _lblStatus;

		/// <summary>
		/// Order matters: InitializeComponent hooks Load, Shown, FormClosed and Resize, then
		/// InitializeComponent_Impl creates every control through the properties below, which
		/// attach each control's handlers as it is assigned.
		/// </summary>
		public frmDN1600()
        {
            InitializeComponent();
			InitializeComponent_Impl();
		}

		/// <summary>
		/// Disposes the component container only on explicit disposal; base.Dispose sits in finally
		/// so it still runs, releasing child controls, if that throws.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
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

        /// <summary>
        /// Subscribes the four form lifecycle handlers; AutoScaleMode None is set again in
        /// InitializeComponent_Impl, so both places must agree.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_FormClosed);
            this.Resize += new System.EventHandler(this.Form_Resize);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        /// <summary>
        /// Every control property follows one pattern: the getter returns the backing field and the
        /// Synchronized attribute locks the instance for each get and set; properties for controls
        /// without handlers simply store the value.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._tsMain;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._tsMain = value;
            }
        }

        /// <summary>
        /// Setters of controls with handlers unsubscribe from the old control before storing the
        /// new one and subscribe to it afterwards, so reassigning moves the handler rather than
        /// doubling it, and assigning null only detaches.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnSearch;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSearch != null)
                {
                    this._btnSearch.Click -= this.btnSearch_Click;
                }

                this._btnSearch = value;
                if (this._btnSearch != null)
                {
                    this._btnSearch.Click += this.btnSearch_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton btnSave
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnSave;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSave != null)
                {
                    this._btnSave.Click -= this.btnSave_Click;
                }

                this._btnSave = value;
                if (this._btnSave != null)
                {
                    this._btnSave.Click += this.btnSave_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton btnDelete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnDelete;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnDelete != null)
                {
                    this._btnDelete.Click -= this.btnDelete_Click;
                }

                this._btnDelete = value;
                if (this._btnDelete != null)
                {
                    this._btnDelete.Click += this.btnDelete_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnPrint;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPrint != null)
                {
                    this._btnPrint.Click -= this.btnPrint_Click;
                }

                this._btnPrint = value;
                if (this._btnPrint != null)
                {
                    this._btnPrint.Click += this.btnPrint_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnExcel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnExcel != null)
                {
                    this._btnExcel.Click -= this.btnExcel_Click;
                }

                this._btnExcel = value;
                if (this._btnExcel != null)
                {
                    this._btnExcel.Click += this.btnExcel_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton btnSettings
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnSettings;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSettings != null)
                {
                    this._btnSettings.Click -= this.btnSettings_Click;
                }

                this._btnSettings = value;
                if (this._btnSettings != null)
                {
                    this._btnSettings.Click += this.btnSettings_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnClose;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnClose != null)
                {
                    this._btnClose.Click -= this.btnClose_Click;
                }

                this._btnClose = value;
                if (this._btnClose != null)
                {
                    this._btnClose.Click += this.btnClose_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.Panel pnlHdr
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._pnlHdr;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._pnlHdr = value;
            }
        }

        /// <summary>
        /// All three date boxes share date_KeyDown, which tells them apart by sender to move focus
        /// to the next part of the date.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtYY;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtYY != null)
                {
                    this._txtYY.KeyDown -= this.date_KeyDown;
                }

                this._txtYY = value;
                if (this._txtYY != null)
                {
                    this._txtYY.KeyDown += this.date_KeyDown;
                }
            }
        }

        internal virtual System.Windows.Forms.TextBox txtMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtMM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtMM != null)
                {
                    this._txtMM.KeyDown -= this.date_KeyDown;
                }

                this._txtMM = value;
                if (this._txtMM != null)
                {
                    this._txtMM.KeyDown += this.date_KeyDown;
                }
            }
        }

        internal virtual System.Windows.Forms.TextBox txtDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtDD;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtDD != null)
                {
                    this._txtDD.KeyDown -= this.date_KeyDown;
                }

                this._txtDD = value;
                if (this._txtDD != null)
                {
                    this._txtDD.KeyDown += this.date_KeyDown;
                }
            }
        }

        /// <summary>
        /// Enter here only moves on to the target center; the check that source and target differ
        /// runs in cboTOCENTER_KeyDown.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cboFRCENTER
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._cboFRCENTER;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._cboFRCENTER != null)
                {
                    this._cboFRCENTER.KeyDown -= this.cboFRCENTER_KeyDown;
                }

                this._cboFRCENTER = value;
                if (this._cboFRCENTER != null)
                {
                    this._cboFRCENTER.KeyDown += this.cboFRCENTER_KeyDown;
                }
            }
        }

        /// <summary>
        /// Its Enter handler validates the center pair, picks a default department and proposes the
        /// next slip number, in that order.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cboTOCENTER
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._cboTOCENTER;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._cboTOCENTER != null)
                {
                    this._cboTOCENTER.KeyDown -= this.cboTOCENTER_KeyDown;
                }

                this._cboTOCENTER = value;
                if (this._cboTOCENTER != null)
                {
                    this._cboTOCENTER.KeyDown += this.cboTOCENTER_KeyDown;
                }
            }
        }

        /// <summary>
        /// Editable combo holding the slip number as text; ToInt turns empty or non-numeric text
        /// into 0, which ProSave treats as a request for a new slip.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cboJUNNO
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._cboJUNNO;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._cboJUNNO != null)
                {
                    this._cboJUNNO.KeyDown -= this.cboJUNNO_KeyDown;
                }

                this._cboJUNNO = value;
                if (this._cboJUNNO != null)
                {
                    this._cboJUNNO.KeyDown += this.cboJUNNO_KeyDown;
                }
            }
        }

        /// <summary>
        /// Department combo; any change of its selected index, including those made by
        /// FillCodeCombo and FillBuseFromCenter, refills cboChasu through ProMaxChaSu.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cboBUSE
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._cboBUSE;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._cboBUSE != null)
                {
                    this._cboBUSE.SelectedIndexChanged -= this.cboBUSE_SelectedIndexChanged;
                }

                this._cboBUSE = value;
                if (this._cboBUSE != null)
                {
                    this._cboBUSE.SelectedIndexChanged += this.cboBUSE_SelectedIndexChanged;
                }
            }
        }

        /// <summary>
        /// Has no handler; only ProMaxChaSu writes its items.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cboChasu
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._cboChasu;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._cboChasu = value;
            }
        }

        /// <summary>
        /// Product code filled only by DoJepumSearch; FillStock and AddRow treat an empty code as
        /// no product chosen and stop.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtJpCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtJpCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtJpCd = value;
            }
        }

        /// <summary>
        /// Holds the search keyword before a search and the product name after one; Enter or F1
        /// runs the product search with whatever text it holds.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtJEPUM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtJEPUM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtJEPUM != null)
                {
                    this._txtJEPUM.KeyDown -= this.txtJEPUM_KeyDown;
                }

                this._txtJEPUM = value;
                if (this._txtJEPUM != null)
                {
                    this._txtJEPUM.KeyDown += this.txtJEPUM_KeyDown;
                }
            }
        }

        /// <summary>
        /// The magnifier button runs the same search as Enter in the product box.
        /// </summary>
        internal virtual System.Windows.Forms.Button btnPickJp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnPickJp;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPickJp != null)
                {
                    this._btnPickJp.Click -= this.btnPickJp_Click;
                }

                this._btnPickJp = value;
                if (this._btnPickJp != null)
                {
                    this._btnPickJp.Click += this.btnPickJp_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.TextBox txtUNIT
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtUNIT;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtUNIT = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtJpDanwi
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtJpDanwi;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtJpDanwi = value;
            }
        }

        /// <summary>
        /// Unit combo filled with two fixed entries by LoadCombos; InitDefaults and ClearEntry
        /// reset it to the first entry.
        /// </summary>
        internal virtual System.Windows.Forms.ComboBox cboDANWI
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._cboDANWI;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._cboDANWI = value;
            }
        }

        /// <summary>
        /// Pieces per box; RecalcTotQty multiplies by it as typed, while txtTotQty_KeyDown divides
        /// by it after treating a non-positive value as 1.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtCnt
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtCnt;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtCnt = value;
            }
        }

        /// <summary>
        /// Enter in the box, piece and total fields forms a chain: box recalculates and moves to
        /// piece, piece recalculates and moves to total or adds, total splits and adds.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtBoxQty
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtBoxQty;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtBoxQty != null)
                {
                    this._txtBoxQty.KeyDown -= this.txtBoxQty_KeyDown;
                }

                this._txtBoxQty = value;
                if (this._txtBoxQty != null)
                {
                    this._txtBoxQty.KeyDown += this.txtBoxQty_KeyDown;
                }
            }
        }

        internal virtual System.Windows.Forms.TextBox txtEaQty
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtEaQty;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtEaQty != null)
                {
                    this._txtEaQty.KeyDown -= this.txtEaQty_KeyDown;
                }

                this._txtEaQty = value;
                if (this._txtEaQty != null)
                {
                    this._txtEaQty.KeyDown += this.txtEaQty_KeyDown;
                }
            }
        }

        internal virtual System.Windows.Forms.TextBox txtTotQty
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtTotQty;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtTotQty != null)
                {
                    this._txtTotQty.KeyDown -= this.txtTotQty_KeyDown;
                }

                this._txtTotQty = value;
                if (this._txtTotQty != null)
                {
                    this._txtTotQty.KeyDown += this.txtTotQty_KeyDown;
                }
            }
        }

        internal virtual System.Windows.Forms.Button btnAdd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._btnAdd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnAdd != null)
                {
                    this._btnAdd.Click -= this.btnAdd_Click;
                }

                this._btnAdd = value;
                if (this._btnAdd != null)
                {
                    this._btnAdd.Click += this.btnAdd_Click;
                }
            }
        }

        /// <summary>
        /// Read-only stock display pairs of boxes and pieces for all centers, the source center and
        /// the target center, filled by FillStock and cleared by ClearEntry.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtHunCurBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHunCurBox;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtHunCurBox = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtHunCurEa
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHunCurEa;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtHunCurEa = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtHunFrBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHunFrBox;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtHunFrBox = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtHunFrEa
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHunFrEa;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtHunFrEa = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtHunToBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHunToBox;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtHunToBox = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtHunToEa
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHunToEa;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtHunToEa = value;
            }
        }

        /// <summary>
        /// Grid of slip lines; only its KeyDown is handled, because ConfigGrid makes it read-only
        /// and blocks adding or deleting rows through the grid itself.
        /// </summary>
        internal virtual System.Windows.Forms.DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._dgv;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._dgv != null)
                {
                    this._dgv.KeyDown -= this.dgv_KeyDown;
                }

                this._dgv = value;
                if (this._dgv != null)
                {
                    this._dgv.KeyDown += this.dgv_KeyDown;
                }
            }
        }

        /// <summary>
        /// Created and hidden in InitializeComponent_Impl; the total boxes are placed in pnlHdr,
        /// not here.
        /// </summary>
        internal virtual System.Windows.Forms.Panel pnlBot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._pnlBot;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._pnlBot = value;
            }
        }

        /// <summary>
        /// Header totals written only by RecalcTotals, which sums the grid's box, piece and total
        /// columns.
        /// </summary>
        internal virtual System.Windows.Forms.TextBox txtTotBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtTotBox;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtTotBox = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtTotEa
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtTotEa;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtTotEa = value;
            }
        }

        internal virtual System.Windows.Forms.TextBox txtTotSum
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._txtTotSum;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtTotSum = value;
            }
        }

        internal virtual System.Windows.Forms.StatusStrip stBar
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._stBar;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._stBar = value;
            }
        }

        /// <summary>
        /// Status text written after each added row and after each search.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripStatusLabel lblStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this._lblStatus;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._lblStatus = value;
            }
        }

        #endregion
        #region 폼
		/// <summary>
		/// Bounds are restored first, combos are filled before InitDefaults selects in cboDANWI,
		/// and ApplyQtyRule runs last so the slots and grid columns it hides already exist. When
		/// LoadCombos selects the first department, cboBUSE_SelectedIndexChanged fires before the
		/// date is set, so Combine yields 00000000, IsYmd8 rejects it and ProMaxChaSu returns
		/// without a query.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			RestoreSettings();
			LoadCombos();
			InitDefaults();
			ApplyQtyRule();
		}

		/// <summary>
		/// Reads the quantity rule, shows or hides the box and total slots to match, lays out the
		/// entry row again and then resizes the group headers and updates the grid; any exception
		/// is logged and leaves the earlier layout in place.
		/// </summary>
		private void ApplyQtyRule()
		{
			// 미사용 컬럼 숨김 + 빈 공간 채우기 (공용 유틸)
			try
			{
				// The quantity rule comes from the QTY_MOVE setting with '2' as the default; it
				// decides which of the box and total inputs are shown.
				_qtyRule = AppSetting.QtyRuleOf("QTY_MOVE", '2');
				// Only the box and total slots depend on the rule; every other slot, the piece
				// field included, is set visible on each pass.
				foreach (var s in _itemSlots)
				{
					if (s.Input == txtBoxQty) s.Visible = QtyRule.UseBoxQty(_qtyRule);
					else if (s.Input == txtTotQty) s.Visible = QtyRule.UseTotQty(_qtyRule);
					else s.Visible = true;
				}
				// Slots were placed at temporary positions in InitializeComponent_Impl; this pass
				// recomputes their real positions, so group headers must be spanned only
				// afterwards.
				SlotLayout.Apply(_itemSlots, 2, 1262, 1, 23, 22, 24);
				SpanHdr(_hdJepum, btnPickJp);
				SpanHdr(_hdHunCur, txtHunCurEa);
				SpanHdr(_hdHunFr, txtHunFrEa);
				SpanHdr(_hdHunTo, txtHunToEa);
				// The grid follows the same rule afterwards, so hidden inputs and hidden columns
				// stay in step.
				ApplyGridQtyRule();
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ApplyQtyRule", ex); }
		}

		/// <summary>
		/// Hides the grid's box and total columns through GridColumnChooser when the rule does not
		/// use them, then rebuilds the group header; it runs from ApplyQtyRule during load and
		/// again once the form has been shown.
		/// </summary>
		private void ApplyGridQtyRule()
		{
			try
			{
				foreach (DataGridViewColumn c in dgv.Columns)
				{
					string h = (c.HeaderText ?? "").Trim();
					// Grid columns are matched by header text, so renaming a header detaches it
					// from the quantity rule and the group header.
					if (h == "박스수") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxQty(_qtyRule));
					else if (h == "총수량") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseTotQty(_qtyRule));
				}
				// Must follow the visibility changes above, because ApplyGridGroupHeader tests the
				// total column's Visible flag.
				ApplyGridGroupHeader();
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ApplyGridQtyRule", ex); }
		}

		/// <summary>
		/// Finds the box, piece and total columns by header text and records their indexes; a
		/// header that is not present leaves its index at -1, which keeps it out of the group.
		/// </summary>
		private void ApplyGridGroupHeader()
		{
			int boxIdx = -1, eaIdx = -1, totIdx = -1;
			foreach (DataGridViewColumn c in dgv.Columns)
			{
				string h = (c.HeaderText ?? "").Trim();
				if (h == "박스수") boxIdx = c.Index;
				else if (h == "낱개수") eaIdx = c.Index;
				else if (h == "총수량") totIdx = c.Index;
			}

			// The grouped quantity header is used only for rule '2' and when both box and piece
			// columns exist; the total joins the group only if it is visible.
			if (_qtyRule == '2' && boxIdx >= 0 && eaIdx >= 0)
			{
				// Columns are listed as box, piece, then total, whatever their positions in the
				// grid, and each gets a shorter sub-label in subs.
				var cols = new List<int> { boxIdx, eaIdx };
				var subs = new Dictionary<int, string> { { boxIdx, "박스" }, { eaIdx, "낱개" } };
				if (totIdx >= 0 && dgv.Columns[totIdx].Visible)
				{
					cols.Add(totIdx);
					subs[totIdx] = "총수량";
				}
				// Header text wrapping is turned off while the group header is attached, so each
				// caption stays on a single line.
				dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
				GridGroupHeader.Attach(dgv, new (string Title, int[] Columns)[] { ("수량", cols.ToArray()) }, subs);
				return;
			}

			// Any other rule removes the group header so the plain column headers are shown.
			GridGroupHeader.Detach(dgv);
		}

		/// <summary>마지막 항목(합계 필드)에 그룹 헤더를 맞춘다(슬롯 재계산 반영).</summary>
		private static void SpanHdr(Label hdr, Control last)
		{
			// Skipped when the last control is hidden, because its Right would no longer mark the
			// end of the group.
			if (hdr == null || last == null || !last.Visible) return;
			// Keeps the header's left, top and height and sets its width to the last control's
			// right edge minus its own left, e.g. a header at 200 and a last control ending at 340
			// gives width 140.
			hdr.SetBounds(hdr.Left, hdr.Top, last.Right - hdr.Left, hdr.Height);
		}

		/// <summary>
		/// Focuses the requested quantity box and selects its text so typing replaces it; when
		/// neither the wanted box nor the fallback is visible and enabled, nothing is focused.
		/// </summary>
		private void FocusQty(TextBox want)
		{
			var tb = want;
			// Falls back to the piece field, then the box field, when the wanted field is hidden
			// by the quantity rule.
			if (tb == null || !tb.Visible) tb = txtEaQty.Visible ? txtEaQty : txtBoxQty;
			if (tb != null && tb.Visible && tb.Enabled)
			{
				tb.Focus();
				tb.SelectAll();
			}
		}

		private void Form_Shown(object sender, EventArgs e)
		{
		// Set before anything else, so every resize from here on is saved by Form_Resize.
		_formShown = true;
		// Deferred until after the first paint so the grid columns have their final visibility
		// before the group header is attached.
		BeginInvoke(new Action(ApplyGridQtyRule));
		// Focus starts in the year box, the first field of the Enter chain through the header.
		txtYY.Focus();
		}

		/// <summary>
		/// Saves the bounds unless minimized, then asks the MDI parent, if it is the main form, to
		/// drop the menu tab keyed by the same string as this form's Tag.
		/// </summary>
		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (this.WindowState != FormWindowState.Minimized)
				SaveSettings();
			(this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN1600");
		}

		/// <summary>
		/// Each qualifying resize writes the registry at once; a move without a resize is saved
		/// only when the form closes.
		/// </summary>
		private void Form_Resize(object sender, EventArgs e)
		{
			// Bounds are saved only after the form is first shown and not while minimized, so
			// load-time resizes and minimized coordinates are not persisted.
			if (!_formShown || this.WindowState == System.Windows.Forms.FormWindowState.Minimized) return;
			SaveSettings();
		}

		/// <summary>
		/// Handled keys return true so the focused control never receives them; every other key
		/// goes to the base class unchanged.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				// F6 searches at once with no prompt and replaces the grid contents with the
				// stored slip.
				case Keys.F6: ProSearch(); return true;
				// Function keys ask the same confirmations as the toolbar buttons; KeyPreview
				// makes them work from any field.
				case Keys.F8: if (MessageBox.Show("저장 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); return true;
				// F11 uses DeleteConfirm rather than MessageBox, the same as btnDelete_Click.
				case Keys.F11: if (DeleteConfirm.Show("삭제 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete(); return true;
				// Escape closes the form, which runs Form_FormClosed and so saves the bounds.
				case Keys.Escape: this.Close(); return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Fills the date parts from the local clock as four, two and two digits, e.g. 2024, 03 and
		/// 07, which Combine joins into 20240307; cboDANWI must already have items, or setting
		/// SelectedIndex to 0 throws.
		/// </summary>
		private void InitDefaults()
		{
			var now = System.DateTime.Now;
			txtYY.Text = now.ToString("yyyy");
			txtMM.Text = now.ToString("MM");
			txtDD.Text = now.ToString("dd");
			cboDANWI.SelectedIndex = 0;
		}
		#endregion
		#region 콤보/날짜
		/// <summary>
		/// Both center combos load the same code group, so source and target offer identical lists;
		/// departments come from a different group.
		/// </summary>
		private void LoadCombos()
		{
			cboDANWI.Items.Clear();
			cboDANWI.Items.AddRange(new[] { "EA", "BOX" });

			FillCodeCombo(cboFRCENTER, "M");
			FillCodeCombo(cboTOCENTER, "M");
			FillCodeCombo(cboBUSE, "P");
		}

		/// <summary>
		/// Loads the code and name pairs of one group for the current business from WJ010, ordered
		/// by code, as items of the form code, space, name, which CodeOf later splits at the first
		/// space.
		/// </summary>
		private void FillCodeCombo(ComboBox cbo, string gubun)
		{
			cbo.Items.Clear();
			// A leading empty entry lets a combo mean no selection; CodeOf then returns an empty
			// code.
			cbo.Items.Add("");
			try
			{
				using (var conn = DbHelper.GetMainConnection())
				{
					// A null name still concatenates, and Trim then removes the trailing space,
					// leaving just the code as the item text.
					foreach (var r in conn.Query<(string code, string name)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010", new { S = AppGlobals.SaupCd, G = gubun }))
						cbo.Items.Add((r.code + " " + r.name).Trim());
				}
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.FillCodeCombo." + gubun, ex); }
			// Runs even when the query fails, leaving only the empty entry selected.
			cbo.SelectedIndex = 0;
		}

		/// <summary>
		/// Enter moves year to month, month to day and day to the source center, selecting the next
		/// box's text; SuppressKeyPress keeps the Enter from reaching the text box.
		/// </summary>
		private void date_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
			else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
			else cboFRCENTER.Focus();
		}

		private void cboFRCENTER_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboTOCENTER.Focus(); }
		}

		private void cboTOCENTER_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			// Only a non-empty identical code is rejected; two empty selections pass here and are
			// caught later by ProSave.
			if ((CodeOf(cboFRCENTER) ?? "") == (CodeOf(cboTOCENTER) ?? "") && CodeOf(cboFRCENTER).Length > 0)
			{
				MessageBox.Show("출고물류센터와 같은 코드입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				cboTOCENTER.Focus(); return;
			}
			// Runs only after the check passes, so an identical pair neither changes the
			// department nor proposes a slip number.
			FillBuseFromCenter();
			// The next slip number depends on the center pair, so it is recomputed only once both
			// centers are chosen.
			ProMaxNo();
			cboJUNNO.Focus();
		}

		/// <summary>입고센터에 따라 영업부서(cboBUSE)를 기본 선택(센터↔부서 매핑).</summary>
		private void FillBuseFromCenter()
		{
			string target = "";
			// Fixed map from target center code to default sales department; codes not listed
			// leave the current department selection unchanged.
			switch (CodeOf(cboTOCENTER) ?? "")
			{
				case "001": target = "100"; break;
				case "003": target = "101"; break;
				case "004": target = "104"; break;
				case "006": target = "106"; break;
				case "007": target = "102"; break;
				case "008": target = "103"; break;
				case "015": target = "110"; break;
				case "016": target = "200"; break;
				case "022": target = "124"; break;
				case "025": target = "125"; break;
				case "027": target = "105"; break;
				case "028": target = "126"; break;
			}
			// A match changes the department's SelectedIndex, which fires
			// cboBUSE_SelectedIndexChanged and refills cboChasu; choosing the item that is already
			// selected fires nothing.
			if (target.Length > 0)
				SelectByCode(cboBUSE, target);
		}

		private void cboJUNNO_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			// Searches only when both centers and a non-zero slip number are set, so pressing
			// Enter on a new slip number does not clear the grid.
			if (CodeOf(cboFRCENTER).Length > 0 && CodeOf(cboTOCENTER).Length > 0 && ToInt(cboJUNNO.Text) != 0)
				ProSearch();
			// Focus moves to the product box whether or not a search ran.
			txtJEPUM.Focus();
		}

		/// <summary>
		/// Any department change, including one made in code, refills the chasu list for the date
		/// currently entered.
		/// </summary>
		private void cboBUSE_SelectedIndexChanged(object sender, EventArgs e)
		{
			ProMaxChaSu();
		}

		/// <summary>
		/// Lists the distinct chasu values in WJ120 for the entered date, newest first, after an
		/// empty first entry; with an invalid date it returns before clearing, so the list keeps
		/// its earlier items.
		/// </summary>
		private void ProMaxChaSu()
		{
			string ymd = Combine();
			if (!IsYmd8(ymd)) return;
			try
			{
				using (var conn = DbHelper.GetMainConnection())
				{
					// The list is cleared only after GetMainConnection returns, so if that call
					// throws, the old items remain.
					cboChasu.Items.Clear();
					cboChasu.Items.Add("");
					string sql = "SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120=@Y";
					string buse = CodeOf(cboBUSE);
					// The department filter is added only when one is chosen; the B parameter is
					// always passed but ignored by the query otherwise.
					if (buse.Length > 0) sql += " AND buse_120=@B";
					sql += " ORDER BY chasu_120 DESC";
					// Dapper maps the single column to int, e.g. stored values 3, 1 and 2 appear
					// as 3, 2, 1 after the blank entry.
					foreach (var m in conn.Query<int>(sql, new { Y = ymd, B = buse }))
						cboChasu.Items.Add(m.ToString());
				}
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ProMaxChaSu", ex); }
		}
		#endregion
		#region 상품입력
		/// <summary>
		/// Enter and F1 both run the search; F1 also marks the event handled.
		/// </summary>
		private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					{
						e.SuppressKeyPress = true;
						DoJepumSearch();
						break;
					}
				case Keys.F1:
					{
						e.SuppressKeyPress = true;
						e.Handled = true;
						DoJepumSearch();
						break;
					}
			}
		}

		private void btnPickJp_Click(object sender, EventArgs e)
		{
			DoJepumSearch();
		}

	/// <summary>
	/// Opens the product search with the typed keyword and this form as owner, copies the chosen
	/// product's code, name, spec, unit and per-box count into the entry row, fills the three stock
	/// displays and moves to the first visible quantity box. An empty keyword only returns focus to
	/// the product box, and a null result returns without touching the entry row.
	/// </summary>
	private void DoJepumSearch()
		{
			var keyword = (txtJEPUM.Text ?? "").Trim();
			if (keyword.Length == 0) { txtJEPUM.Focus(); return; }
			try
			{
				var r = JepumSearchHelper.Search(keyword, "", "", "", "", "", this, false);
				if (r == null) return;
				txtJpCd.Text = r.JpCd ?? "";
				txtJEPUM.Text = r.JpNm ?? "";
				txtUNIT.Text = r.Unit ?? "";
				txtJpDanwi.Text = r.Danwi ?? "";
				var c = r.BoxCnt;
				// A non-positive per-box count from the product search is shown as 1 so later box
				// arithmetic never divides by zero.
				txtCnt.Text = (c <= 0) ? "1" : c.ToString("0");
				// Stock lookups need the product code filled just above and the centers chosen in
				// the header.
				ProCurJaego();
				ProCenterFr();
				ProCenterTo();
			FocusQty(txtBoxQty);
			txtBoxQty.SelectAll();
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.DoJepumSearch", ex); }
		}

		/// <summary>
		/// Enter recomputes the total from the box and piece fields before moving on, so the total
		/// is current when the user reaches it.
		/// </summary>
		private void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			RecalcTotQty();
			FocusQty(txtEaQty);
		}

		private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			// Recomputed even when the total field is hidden, because AddRow reads txtTotQty.
			RecalcTotQty();
			// When the total field is visible Enter moves there and the row is added from
			// txtTotQty_KeyDown; otherwise the row is added directly.
			if (txtTotQty.Visible) { FocusQty(txtTotQty); return; }
			AddRow();
		}

		/// <summary>
		/// Here the typed total wins: boxes and pieces are derived from it, the reverse of
		/// RecalcTotQty.
		/// </summary>
		private void txtTotQty_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			decimal cnt = ParseN(txtCnt.Text);
			if (cnt <= 0) cnt = 1;
			decimal tot = ParseN(txtTotQty.Text);
			// Splits a total into whole boxes and leftover pieces, e.g. tot 41 with cnt 12 gives
			// box 3 and ea 5; a missing or non-positive count is treated as 1 so the division
			// never hits zero.
			decimal box = System.Math.Truncate(tot / cnt);
			decimal ea = tot - box * cnt;
			// Zero parts come back empty because FmtN writes 0 as an empty string, e.g. total 24
			// with 12 per box gives box 2 and an empty piece field.
			txtBoxQty.Text = FmtN(box);
			txtEaQty.Text = FmtN(ea);
			txtTotQty.Text = FmtN(tot);
			AddRow();
		}

		private void RecalcTotQty()
		{
			decimal cnt = ParseN(txtCnt.Text);
			decimal box = ParseN(txtBoxQty.Text);
			decimal ea = ParseN(txtEaQty.Text);
			// Total equals count per box times boxes plus loose pieces, e.g. cnt 12, box 3, ea 5
			// gives 41; empty or unparsable fields count as 0.
			decimal tot = cnt * box + ea;
			// Written even when the total field is hidden; a total of zero shows as empty text.
			txtTotQty.Text = FmtN(tot);
		}
		#endregion
		#region 현재고/센터
		private void ProCurJaego()
		{
			FillStock("", txtHunCurBox, txtHunCurEa);
		}

		/// <summary>
		/// Source and target stock use the center codes in the header at the moment of the product
		/// search; changing a center afterwards does not refresh these boxes.
		/// </summary>
		private void ProCenterFr()
		{
			FillStock(CodeOf(cboFRCENTER), txtHunFrBox, txtHunFrEa);
		}

		private void ProCenterTo()
		{
			FillStock(CodeOf(cboTOCENTER), txtHunToBox, txtHunToEa);
		}

		/// <summary>
		/// Sums piece movements in WJ310 for the product from the start of the month through the
		/// entered date, optionally for one center, joined to WJ020 for the per-box count, and
		/// shows the sum as boxes and pieces; both boxes are cleared first, so an empty product
		/// code or an invalid date leaves them blank.
		/// </summary>
		private void FillStock(string center, TextBox tbBox, TextBox tbEa)
		{
			string jp = txtJpCd.Text.Trim();
			tbBox.Text = ""; tbEa.Text = "";
			if (jp.Length == 0) return;
			// The stock range starts at day 00 of the chosen month, which sorts before any real
			// day, so the sum covers the month from its first day up to the chosen date.
			string gijun = txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + "00";
			string ymd = Combine();
			if (!IsYmd8(ymd)) return;
			try
			{
				using (var conn = DbHelper.GetMainConnection())
				{
					// Grouping by cnt_020 yields one row per per-box count; QueryFirstOrDefault
					// takes the first, and with no movements it returns the default tuple, whose
					// nulls become 0 boxes and 0 pieces, shown as empty.
					string sql = "SELECT cnt_020, SUM(eahun_310) AS junea FROM WJ310, WJ020 WHERE saup_310=@SAUP AND ymd_310 BETWEEN @G AND @E AND jpcd_310=@J AND jpcd_310=jpcd_020";
					// An empty center code drops the center filter, which is how ProCurJaego gets
					// the total across all centers.
					if (center.Length > 0) sql += " AND center_310=@C";
					sql += " GROUP BY cnt_020";
					// The C parameter is sent even when the center filter is left out of the SQL,
					// and the query then does not use it.
					var r = conn.QueryFirstOrDefault<(decimal? cnt, decimal? junea)>(sql, new { SAUP = AppGlobals.SaupCd, G = gijun, E = ymd, J = jp, C = center });
					// A missing row or a non-positive count falls back to 1, so the stock shows
					// all pieces as boxes with no remainder rather than dividing by zero.
					decimal cnt = r.cnt ?? 0; if (cnt <= 0) cnt = 1;
					decimal junea = r.junea ?? 0;
					// Same split as the total field, e.g. 41 pieces with 12 per box shows 3 boxes
					// and 5 pieces.
					decimal box = System.Math.Truncate(junea / cnt);
					decimal ea = junea - box * cnt;
					tbBox.Text = FmtN(box);
					tbEa.Text = FmtN(ea);
				}
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.FillStock", ex); }
		}
		#endregion
		#region 그리드
		/// <summary>
		/// Recomputes the total from box and piece before adding, the same as the piece-field Enter
		/// path does.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			RecalcTotQty();
			AddRow();
		}

		/// <summary>
		/// Checks that a product is chosen and that the quantities satisfy the rule, appends one
		/// formatted row, refreshes the header totals, clears the entry row and returns focus to
		/// the product box; adding the same product twice makes two separate lines.
		/// </summary>
		private void AddRow()
		{
			string jpcd = txtJpCd.Text.Trim();
			if (jpcd.Length == 0) { MessageBox.Show("상품을 먼저 입력하세요.", this.Text); txtJEPUM.Focus(); return; }
			decimal tot = ParseN(txtTotQty.Text);
			// The rule is reread from settings rather than using the cached _qtyRule, so
			// validation follows the setting at the moment of adding.
			char rule = AppSetting.QtyRuleOf("QTY_MOVE", '2');
			// QtyRule.HasQty receives the box, piece and total values parsed from the fields; on
			// failure focus goes to the box field when the rule uses boxes, otherwise to the piece
			// field.
			if (!QtyRule.HasQty(rule, ParseN(txtBoxQty.Text), ParseN(txtEaQty.Text), tot))
			{
				MessageBox.Show(QtyRule.QtyRequiredMsg(rule), this.Text);
				var f = QtyRule.UseBoxQty(rule) ? txtBoxQty : txtEaQty;
				f.Focus(); f.SelectAll(); return;
			}
			// Values pass through ParseN and then FmtN, so the grid stores normalized text with
			// grouping, e.g. 1200 becomes 1,200, and zero becomes an empty cell.
			int idx = dgv.Rows.Add(new object[] {
				jpcd, txtJEPUM.Text.Trim(), txtUNIT.Text.Trim(), txtJpDanwi.Text.Trim(),
				FmtN(ParseN(txtCnt.Text)), FmtN(ParseN(txtBoxQty.Text)), FmtN(ParseN(txtEaQty.Text)), FmtN(tot)
			});
			// The row Tag holds the product code alongside the first cell, in both AddRow and
			// ProSearch.
			dgv.Rows[idx].Tag = jpcd;
			RecalcTotals();
			ClearEntry();
			txtJEPUM.Focus();
			// The row count shown is the grid's count after this add.
			lblStatus.Text = $"  추가 — {jpcd}  (행 {dgv.Rows.Count})";
		}

		private void dgv_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete removes only the grid row; the database changes only on the next save, which
			// rewrites the whole slip.
			if (e.KeyCode == Keys.Delete && dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow)
			{
				// Totals are recomputed at once; sequence numbers are reassigned from grid order
				// on save, so a removed row leaves no gap.
				dgv.Rows.Remove(dgv.CurrentRow);
				RecalcTotals();
			}
		}

		/// <summary>
		/// Resets every entry field and stock display but leaves the header, the slip number and
		/// the grid untouched.
		/// </summary>
		private void ClearEntry()
		{
			txtJpCd.Text = ""; txtJEPUM.Text = ""; txtUNIT.Text = ""; txtJpDanwi.Text = "";
			txtCnt.Text = ""; txtBoxQty.Text = ""; txtEaQty.Text = ""; txtTotQty.Text = "";
			cboDANWI.SelectedIndex = 0;
			txtHunCurBox.Text = ""; txtHunCurEa.Text = "";
			txtHunFrBox.Text = ""; txtHunFrEa.Text = "";
			txtHunToBox.Text = ""; txtHunToEa.Text = "";
		}

		/// <summary>
		/// Sums the box, piece and total cells over all rows; empty cells count as 0 and the sums
		/// are written through FmtN, so an empty grid shows three empty totals.
		/// </summary>
		private void RecalcTotals()
		{
			decimal box = 0, ea = 0, tot = 0;
			foreach (DataGridViewRow r in dgv.Rows)
			{
				if (r.IsNewRow) continue;
				// Columns are read by fixed index, so the G_ constants must match the column order
				// added in InitializeComponent_Impl.
				box += ParseN(Conversions.ToString(r.Cells[G_BOX].Value));
				ea += ParseN(Conversions.ToString(r.Cells[G_EA].Value));
				tot += ParseN(Conversions.ToString(r.Cells[G_TOT].Value));
			}
			txtTotBox.Text = FmtN(box);
			txtTotEa.Text = FmtN(ea);
			txtTotSum.Text = FmtN(tot);
		}
		#endregion
		#region 전표/조회/저장/삭제
		private void ProMaxNo()
		{
			string ymd = Combine(); string f = CodeOf(cboFRCENTER), t = CodeOf(cboTOCENTER);
			if (!IsYmd8(ymd)) return;
			try
			{
				using (var conn = DbHelper.GetMainConnection())
				{
					// Suggests the next slip number for the chosen date and center pair; with no
					// existing slip the maximum is null and the suggestion is 1.
					int max = conn.ExecuteScalar<int?>("SELECT MAX(junno_160) FROM WJ160 WHERE saup_160=@SP AND ymd_160=@Y AND frcenter_160=@F AND tocenter_160=@T", new { SP = AppGlobals.SaupCd, Y = ymd, F = f, T = t }) ?? 0;
					// Overwrites whatever slip number the user typed; a failed query leaves the
					// typed number in place.
					cboJUNNO.Text = (max + 1).ToString();
				}
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ProMaxNo", ex); }
		}

		/// <summary>
		/// Loads the lines of one slip, keyed by business, date, source, target and slip number, in
		/// sequence order, joined to WJ020 for name, spec, unit and per-box count; a line whose
		/// product has no WJ020 row is dropped by the inner join, and with an invalid date the grid
		/// is left untouched.
		/// </summary>
		private void ProSearch()
		{
			string ymd = Combine(); string f = CodeOf(cboFRCENTER), t = CodeOf(cboTOCENTER);
			int jun = ToInt(cboJUNNO.Text);
			if (!IsYmd8(ymd)) return;
			try
			{
				// The wait cursor and SuspendLayout are undone in finally, whether the search
				// succeeds or throws.
				this.Cursor = Cursors.WaitCursor;
				dgv.SuspendLayout();
				// The grid is cleared before querying, so a failed search leaves it empty rather
				// than showing the previous slip.
				dgv.Rows.Clear();
				using (var conn = DbHelper.GetMainConnection())
				{
					var rows = conn.Query<MoveRow>("SELECT a.jpcd_160, b.jpnm_020, b.unit_020, b.danwi_020, b.cnt_020, a.boxqty_160, a.eaqty_160, a.totqty_160 FROM WJ160 a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_160 WHERE a.saup_160=@SP AND a.ymd_160=@Y AND a.frcenter_160=@F AND a.tocenter_160=@T AND a.junno_160=@J ORDER BY a.seq_160 ASC",
						new { SP = AppGlobals.SaupCd, Y = ymd, F = f, T = t, J = jun });
					foreach (var g in rows)
					{
						decimal cnt = g.cnt_020 ?? 0;
						decimal box = g.boxqty_160 ?? 0;
						decimal ea = g.eaqty_160 ?? 0;
						decimal tot = g.totqty_160 ?? 0;
						// When the stored total is zero it is rebuilt from boxes and pieces, e.g.
						// cnt 12, box 3, ea 5 gives 41; with no positive count only the piece
						// quantity counts.
						if (tot == 0) tot = (cnt <= 0) ? ea : box * cnt + ea;
						int idx = dgv.Rows.Add(new object[] { SS(g.jpcd_160), SS(g.jpnm_020), SS(g.unit_020), SS(g.danwi_020), FmtN(cnt), FmtN(box), FmtN(ea), FmtN(tot) });
						// The Tag repeats the product code, as AddRow does.
						dgv.Rows[idx].Tag = SS(g.jpcd_160);
					}
				}
				RecalcTotals();
				// The status shows the count of loaded rows together with the key used, so an
				// empty result still shows which slip was searched.
				lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {ymd} {f}→{t} 전표{jun}";
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
			finally
			{
				dgv.ResumeLayout();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Saves the grid as one slip after checking the date and the center pair; the confirmation
		/// prompt is asked by the callers, not here.
		/// </summary>
		private void ProSave()
		{
			string ymd = Combine(); string f = CodeOf(cboFRCENTER), t = CodeOf(cboTOCENTER);
			// Validation order matters: date, then source, then target, then their inequality,
			// each returning focus to the field at fault.
			if (!IsYmd8(ymd)) { MessageBox.Show("이동일을 확인하세요.", this.Text); return; }
			if (f.Length == 0) { MessageBox.Show("출고센터를 선택하세요.", this.Text); cboFRCENTER.Focus(); return; }
			if (t.Length == 0) { MessageBox.Show("입고센터를 선택하세요.", this.Text); cboTOCENTER.Focus(); return; }
			if ((f ?? "") == (t ?? "")) { MessageBox.Show("출고센터와 입고센터가 같습니다.", this.Text); cboTOCENTER.Focus(); return; }
			int jun = ToInt(cboJUNNO.Text);
			try
			{
				this.Cursor = Cursors.WaitCursor;
				using (var conn = DbHelper.GetMainConnection())
				{
					// BeginTransaction is called on the connection exactly as GetMainConnection
					// returns it, so that connection must already be open.
					using (var tx = conn.BeginTransaction())
					{
						// A slip number of zero or unparsable text means a new slip; the next
						// number is taken as the current maximum plus one for this date and center
						// pair, read inside the transaction, e.g. existing 1, 2, 3 gives 4.
						if (jun == 0)
						{
							int max = conn.ExecuteScalar<int?>("SELECT MAX(junno_160) FROM WJ160 WHERE saup_160=@SP AND ymd_160=@Y AND frcenter_160=@F AND tocenter_160=@T", new { SP = AppGlobals.SaupCd, Y = ymd, F = f, T = t }, transaction: tx) ?? 0;
							jun = max + 1;
						}
						// The slip is replaced wholesale: every existing line for this date,
						// source, target and slip number is deleted and the grid is reinserted
						// inside the same transaction, so a failure before Commit leaves the
						// previous lines in place.
						conn.Execute("DELETE FROM WJ160 WHERE saup_160=@SP AND ymd_160=@Y AND frcenter_160=@F AND tocenter_160=@T AND junno_160=@J", new { SP = AppGlobals.SaupCd, Y = ymd, F = f, T = t, J = jun }, transaction: tx);
						// Sequence numbers restart for each save and follow grid order, e.g. lines
						// A, B with a zero total, and C are stored as A 1 and C 2; saving an empty
						// grid therefore only deletes the slip's lines.
						int seq = 0;
						foreach (DataGridViewRow r in dgv.Rows)
						{
							if (r.IsNewRow) continue;
							// The product code is read from the first cell, not from the row Tag.
							string jpcd = SS(Conversions.ToString(r.Cells[G_JPCD].Value));
							decimal tot = ParseN(Conversions.ToString(r.Cells[G_TOT].Value));
							// Rows with no product code or a zero total are skipped and do not
							// consume a sequence number, so seq stays contiguous from 1 over the
							// saved rows only.
							if (jpcd.Length == 0 || tot == 0) continue;
							seq++;
							decimal cnt = ParseN(Conversions.ToString(r.Cells[G_CNT].Value));
							decimal box = ParseN(Conversions.ToString(r.Cells[G_BOX].Value));
							decimal ea = ParseN(Conversions.ToString(r.Cells[G_EA].Value));
							// The saved unit is the grid's unit column, filled from the hidden
							// txtJpDanwi on add or from danwi_020 on search, not from cboDANWI.
							string dw = SS(Conversions.ToString(r.Cells[G_JPDW].Value));
							// The total is passed as a parameter but is not in the column list, so
							// only count, box and piece quantities are stored; ProSearch rebuilds
							// the total when the stored one is zero.
							conn.Execute("INSERT INTO WJ160 (saup_160,ymd_160,frcenter_160,tocenter_160,junno_160,seq_160,jpcd_160,danwi_160,cnt_160,boxqty_160,eaqty_160,chk_160,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@Y,@F,@T,@J,@seq,@jp,@danwi,@cnt,@box,@ea,'0',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
								new { SP = AppGlobals.SaupCd, Y = ymd, F = f, T = t, J = jun, seq, jp = jpcd, danwi = dw, cnt, box, ea, tot, U = AppGlobals.EmpCd }, transaction: tx);
						}
						// Nothing is kept until Commit; if an exception comes first, disposing the
						// uncommitted transaction rolls it back and the outer catch reports the
						// error.
						tx.Commit();
					}
					// 재고 갱신 시도 (실패해도 무시)
					try
					{
						// Stock summaries are refreshed for the source center and then the target
						// center after the commit; each call is wrapped separately so a failure or
						// the 300-second timeout on one neither blocks the other nor undoes the
						// saved slip.
						conn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = ymd, C = f, U = AppGlobals.EmpCd }, commandTimeout: 300);
					}
					catch { }
					try
					{
						conn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = ymd, C = t, U = AppGlobals.EmpCd }, commandTimeout: 300);
					}
					catch { }
				}
				// Writes back the slip number actually used, so a new slip shows its assigned
				// number and a later save overwrites the same slip instead of creating another.
				cboJUNNO.Text = jun.ToString();
				MessageBox.Show("저장 되었습니다.", this.Text);
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, this.Text); }
			finally { this.Cursor = Cursors.Default; }
		}

		/// <summary>
		/// Requires a valid date and both centers but not a slip number; empty or non-numeric slip
		/// text is sent as 0.
		/// </summary>
		private void ProDelete()
		{
			string ymd = Combine(); string f = CodeOf(cboFRCENTER), t = CodeOf(cboTOCENTER);
			int jun = ToInt(cboJUNNO.Text);
			if (!IsYmd8(ymd) || f.Length == 0 || t.Length == 0) { MessageBox.Show("이동일/출고센터/입고센터를 확인하세요.", this.Text); return; }
			try
			{
				this.Cursor = Cursors.WaitCursor;
				using (var conn = DbHelper.GetMainConnection())
				{
					// Deletion runs without a transaction, and the summaries for both centers are
					// refreshed afterwards the same way as in ProSave, each failure ignored.
					conn.Execute("DELETE FROM WJ160 WHERE saup_160=@SP AND ymd_160=@Y AND frcenter_160=@F AND tocenter_160=@T AND junno_160=@J", new { SP = AppGlobals.SaupCd, Y = ymd, F = f, T = t, J = jun });
					try
					{
						conn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = ymd, C = f, U = AppGlobals.EmpCd }, commandTimeout: 300);
					}
					catch { }
					try
					{
						conn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = ymd, C = t, U = AppGlobals.EmpCd }, commandTimeout: 300);
					}
					catch { }
				}
				// The grid, totals and entry row are cleared only after the delete succeeds; the
				// header, slip number included, keeps its values.
				dgv.Rows.Clear();
				RecalcTotals();
				ClearEntry();
				MessageBox.Show("삭제 되었습니다.", this.Text);
			}
			catch (Exception ex) { ErrorLogger.Log("frmDN1600.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, this.Text); }
			finally { this.Cursor = Cursors.Default; }
		}

		/// <summary>
		/// Toolbar handlers mirror the function keys: save and delete ask first, search does not.
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
		private void btnSave_Click(object sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); }
		private void btnDelete_Click(object sender, EventArgs e) { if (DeleteConfirm.Show("삭제 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete(); }
		/// <summary>
		/// Print and Excel refuse an empty grid and title the output with the date and the center
		/// pair, e.g. 20240307 followed by the source code, an arrow and the target code.
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e) { if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; } GridReportHelper.PrintGrid(this, dgv, $"이동전표 {Combine()} {CodeOf(cboFRCENTER)}→{CodeOf(cboTOCENTER)}"); }
		private void btnExcel_Click(object sender, EventArgs e) { if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; } GridReportHelper.ExcelExport(this, dgv, $"이동전표 {Combine()} {CodeOf(cboFRCENTER)}→{CodeOf(cboTOCENTER)}"); }
		/// <summary>
		/// Opens the shared printer setup dialog with this form as owner.
		/// </summary>
		private void btnSettings_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
		private void btnClose_Click(object sender, EventArgs e) { this.Close(); }
		#endregion
		#region 공통헬퍼
		/// <summary>
		/// Longer parts are not cut, e.g. month text 123 gives nine characters, which IsYmd8 then
		/// rejects.
		/// </summary>
		private string Combine()
		{
			// Each part is zero-padded, e.g. 2024, 3, 7 becomes 20240307; the result is checked
			// with IsYmd8 before any query uses it.
			return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
		}
		#endregion
		#region 디자이너(코드코드)
		/// <summary>
		/// Reads the combo's text, not SelectedItem, so it works for the editable slip-number combo
		/// and for text set in code; it returns an empty string rather than null.
		/// </summary>
		private static string CodeOf(ComboBox cbo)
		{
			string s = (cbo.Text ?? "").Trim();
			if (s.Length == 0) return "";
			int sp = s.IndexOf(' ');
			// Items are stored as code, space, name, so the code is the text before the first
			// space; text without a space is returned whole.
			return (sp > 0 ? s.Substring(0, sp) : s).Trim();
		}

		/// <summary>
		/// An empty code selects the first item, the blank entry in combos filled by FillCodeCombo,
		/// or clears the selection when the list is empty.
		/// </summary>
		private static void SelectByCode(ComboBox cbo, string code)
		{
			code = (code ?? "").Trim();
			if (code.Length == 0) { cbo.SelectedIndex = cbo.Items.Count > 0 ? 0 : -1; return; }
			// Scans items in order and stops at the first match.
			for (int i = 0; i <= cbo.Items.Count - 1; i++)
			{
				string itm = cbo.Items[i].ToString().Trim();
				// Matches the code followed by a space or the whole item, so code 10 does not
				// select an item whose code is 100.
				if (itm.StartsWith(code + " ") || itm == code) { cbo.SelectedIndex = i; return; }
			}
			// No match sets the text, which has no effect on a DropDownList combo such as cboBUSE.
			cbo.Text = code;
		}

		/// <summary>
		/// Null-tolerant trim used for values read from the database and from grid cells.
		/// </summary>
		private static string SS(string s) { return (s ?? "").Trim(); }

		/// <summary>
		/// Accepts exactly eight digits that form a real calendar date, e.g. 20240229 passes and
		/// 20230229 fails; the parsed date itself is discarded.
		/// </summary>
		private static bool IsYmd8(string s)
		{ 
	return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);
    }

		/// <summary>
		/// Dapper maps ProSearch's columns to these properties by name, so each must keep its exact
		/// column name; the numeric ones are nullable so SQL NULLs arrive as null and the caller
		/// turns them into 0.
		/// </summary>
		private class MoveRow
		{
			public string jpcd_160 { get; set; }
			public string jpnm_020 { get; set; }
			public string unit_020 { get; set; }
			public string danwi_020 { get; set; }
			public decimal? cnt_020 { get; set; }
			public decimal? boxqty_160 { get; set; }
			public decimal? eaqty_160 { get; set; }
			public decimal? totqty_160 { get; set; }
		}

		/// <summary>
		/// Zero is shown as an empty string, so an empty cell and a zero value read back the same
		/// through ParseN.
		/// </summary>
		private static string FmtN(decimal v) { return v == 0 ? "" : v.ToString("#,##0.##"); }

		private static decimal ParseN(string s)
		{
			decimal v;
			// Thousands separators are stripped before parsing, so values written by FmtN
			// round-trip; unparsable text becomes 0.
			return decimal.TryParse((s ?? "").Replace(",", "").Trim(), out v) ? v : 0;
		}

		/// <summary>
		/// Trimmed integer parse; empty, non-numeric or out-of-range text gives 0, which callers
		/// treat as no slip number.
		/// </summary>
		private static int ToInt(string s)
		{
			int v;
			return int.TryParse((s ?? "").Trim(), out v) ? v : 0;
		}
		#endregion
		#region 다크테마 / 컨트롤 스타일 헬퍼

		/// <summary>
		/// Writes position and size as DWORD values and swallows registry errors, so closing or
		/// resizing never fails because of them; while maximized, the maximized bounds are the ones
		/// stored.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				using (RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
				{
					if (k == null) return;
					k.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
					k.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
					k.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
					k.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
				}
			}
			catch { }
		}

		/// <summary>
		/// Does nothing when the key is absent, so a first run keeps the Size set in
		/// InitializeComponent_Impl; MinimumSize is already set then because the constructor ran
		/// first, and the default of 20 applies only when the key exists but a value is missing.
		/// </summary>
		private void RestoreSettings()
		{
			try
			{
				using (RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
				{
					if (k == null) return;
					// Conversions.ToInteger throws on a value it cannot convert, which lands in
					// the catch before SetBounds and leaves the current bounds in place.
					int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 20));
					int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 20));
					// Restored size is never smaller than MinimumSize; missing values fall back to
					// the default position and size.
					int w = Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1180)), this.MinimumSize.Width);
					int h = Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 680)), this.MinimumSize.Height);
					this.SetBounds(l, t, w, h);
				}
			}
			catch { }
		}

		/// <summary>
		/// Paints the toolbar through DarkColors, so its gradient stops and border are one flat
		/// color equal to tsMain.BackColor.
		/// </summary>
		private class DarkRenderer : ToolStripProfessionalRenderer
		{
			public DarkRenderer() : base(new DarkColors()) { }
		}

		private class DarkColors : ProfessionalColorTable
		{
			public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
			public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
			public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
			public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
		}

		/// <summary>
		/// Builds the whole interface in code: creates every control through the event-wiring
		/// properties, styles the toolbar, lays out the header panel at fixed coordinates,
		/// registers the entry-row slots, adds the eight grid columns and finally docks everything,
		/// all between SuspendLayout and ResumeLayout so the many bound changes cause one layout
		/// pass.
		/// </summary>
		private void InitializeComponent_Impl()
		{
			// Assigning through the properties rather than the fields is what attaches each
			// control's event handlers.
			this.tsMain = new System.Windows.Forms.ToolStrip();
			this.btnSearch = new System.Windows.Forms.ToolStripButton();
			this.btnSave = new System.Windows.Forms.ToolStripButton();
			this.btnDelete = new System.Windows.Forms.ToolStripButton();
			this.btnPrint = new System.Windows.Forms.ToolStripButton();
			this.btnExcel = new System.Windows.Forms.ToolStripButton();
			this.btnSettings = new System.Windows.Forms.ToolStripButton();
			this.btnClose = new System.Windows.Forms.ToolStripButton();
			this.pnlHdr = new System.Windows.Forms.Panel();
			this.txtYY = new System.Windows.Forms.TextBox();
			this.txtMM = new System.Windows.Forms.TextBox();
			this.txtDD = new System.Windows.Forms.TextBox();
			this.cboFRCENTER = new System.Windows.Forms.ComboBox();
			this.cboTOCENTER = new System.Windows.Forms.ComboBox();
			this.cboJUNNO = new System.Windows.Forms.ComboBox();
			this.cboBUSE = new System.Windows.Forms.ComboBox();
			this.cboChasu = new System.Windows.Forms.ComboBox();
			this.txtHunCurBox = new System.Windows.Forms.TextBox();
			this.txtHunCurEa = new System.Windows.Forms.TextBox();
			this.txtHunFrBox = new System.Windows.Forms.TextBox();
			this.txtHunFrEa = new System.Windows.Forms.TextBox();
			this.txtHunToBox = new System.Windows.Forms.TextBox();
			this.txtHunToEa = new System.Windows.Forms.TextBox();
			this.txtJpCd = new System.Windows.Forms.TextBox();
			this.txtJEPUM = new System.Windows.Forms.TextBox();
			this.btnPickJp = new System.Windows.Forms.Button();
			this.txtUNIT = new System.Windows.Forms.TextBox();
			this.txtJpDanwi = new System.Windows.Forms.TextBox();
			this.cboDANWI = new System.Windows.Forms.ComboBox();
			this.txtCnt = new System.Windows.Forms.TextBox();
			this.txtBoxQty = new System.Windows.Forms.TextBox();
			this.txtEaQty = new System.Windows.Forms.TextBox();
			this.txtTotQty = new System.Windows.Forms.TextBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.dgv = new System.Windows.Forms.DataGridView();
			this.pnlBot = new System.Windows.Forms.Panel();
			this.txtTotBox = new System.Windows.Forms.TextBox();
			this.txtTotEa = new System.Windows.Forms.TextBox();
			this.txtTotSum = new System.Windows.Forms.TextBox();
			this.stBar = new System.Windows.Forms.StatusStrip();
			this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.SuspendLayout();

			// The Tag is the same key that Form_FormClosed passes to RemoveMenuTab.
			this.Text = "이동관리";
			this.Tag = "FRMDN1600";
			this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.MinimumSize = new System.Drawing.Size(1080, 600);
			this.KeyPreview = true;
			this.Size = new System.Drawing.Size(1180, 680);

			this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
			this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.tsMain.Renderer = new DarkRenderer();
			// Ic draws each letter as a new 20 by 20 bitmap, matching the toolbar's
			// ImageScalingSize.
			SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
			SetTsBtn(this.btnSave, "저장(F8)", Ic("S"), System.Drawing.Color.FromArgb(20, 40, 120));
			SetTsBtn(this.btnDelete, "삭제", Ic("D"), System.Drawing.Color.FromArgb(190, 30, 30));
			SetTsBtn(this.btnPrint, "인쇄", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
			SetTsBtn(this.btnExcel, "엑셀", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
			SetTsBtn(this.btnSettings, "설정", Ic("I"), System.Drawing.Color.FromArgb(90, 100, 110));
			SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));
			// Separators split the buttons into data actions, output actions, and settings with
			// close.
			this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.btnSearch, this.btnSave, this.btnDelete, new System.Windows.Forms.ToolStripSeparator(), this.btnPrint, this.btnExcel, new System.Windows.Forms.ToolStripSeparator(), this.btnSettings, this.btnClose });

			this.pnlHdr.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHdr.Height = 48;
			this.pnlHdr.BackColor = System.Drawing.Color.FromArgb(228, 232, 242);
			// Header coordinates are fixed: labels sit at y 1 and are 22 high, inputs sit at y 23,
			// and the three date boxes share one label.
			AddHdr(this.pnlHdr, "이동일", 2, 1, 150);
			StyleNum(this.txtYY, 2, 23, 48);
			StyleNum(this.txtMM, 50, 23, 34);
			StyleNum(this.txtDD, 84, 23, 34);
			AddHdr(this.pnlHdr, "출고센터", 152, 1, 170);
			StyleCbo(this.cboFRCENTER, 152, 23, 170);
			AddHdr(this.pnlHdr, "입고센터", 322, 1, 170);
			StyleCbo(this.cboTOCENTER, 322, 23, 170);
			AddHdr(this.pnlHdr, "전표", 492, 1, 80);
			StyleCboEdit(this.cboJUNNO, 492, 23, 80);
			AddHdr(this.pnlHdr, "영업부서", 572, 1, 170);
			StyleCbo(this.cboBUSE, 572, 23, 170);
			// The hidden chasu combo is still filled by ProMaxChaSu whenever the department
			// changes.
			this.cboChasu.Visible = false;
			// The total boxes sit in the header as read-only fields, after a gap following the
			// department combo.
			AddHdr(this.pnlHdr, "박스합", 782, 1, 160);
			StyleSum(this.txtTotBox, 782, 23, 160);
			AddHdr(this.pnlHdr, "낱개합", 942, 1, 160);
			StyleSum(this.txtTotEa, 942, 23, 160);
			AddHdr(this.pnlHdr, "총수량", 1102, 1, 160);
			StyleSum(this.txtTotSum, 1102, 23, 160);
			this.pnlHdr.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtYY, this.txtMM, this.txtDD, this.cboFRCENTER, this.cboTOCENTER, this.cboJUNNO, this.cboBUSE, this.cboChasu, this.txtTotBox, this.txtTotEa, this.txtTotSum });

			// The entry panel is held only in this local variable; later code reaches its contents
			// through the control fields and the slots.
			var pnlEntry = new Panel { Dock = System.Windows.Forms.DockStyle.Top, Height = 48, BackColor = System.Drawing.Color.FromArgb(236, 240, 248) };
			// The code box is read-only, so a product can be set only through the search.
			this.txtJpCd.ReadOnly = true;
			this.btnPickJp.Text = "🔍";
			this.btnPickJp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdd.Text = "+";
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdd.Font = new System.Drawing.Font("굴림", 12f, System.Drawing.FontStyle.Bold);
			// x,w는 임시(슬롯 자리표시) — ApplyQtyRule의 SlotLayout이 재계산
			StyleTb(this.txtJEPUM, 2, 23, 150); StyleTb(this.txtJpCd, 2, 23, 70);
			this.btnPickJp.SetBounds(2, 23, 26, 24);
			StyleTb(this.txtUNIT, 2, 23, 90); StyleCbo(this.cboDANWI, 2, 23, 55);
			StyleNum(this.txtCnt, 2, 23, 50);
			StyleNum(this.txtBoxQty, 2, 23, 65); StyleNum(this.txtEaQty, 2, 23, 65); StyleNum(this.txtTotQty, 2, 23, 70);
			StyleHun(this.txtHunCurBox, 2, 23, 60); StyleHun(this.txtHunCurEa, 2, 23, 60);
			StyleHun(this.txtHunFrBox, 2, 23, 60); StyleHun(this.txtHunFrEa, 2, 23, 60);
			StyleHun(this.txtHunToBox, 2, 23, 60); StyleHun(this.txtHunToEa, 2, 23, 60);
			this.txtCnt.BackColor = System.Drawing.Color.FromArgb(255, 255, 205);
			this.txtBoxQty.BackColor = System.Drawing.Color.FromArgb(255, 255, 205); this.txtEaQty.BackColor = System.Drawing.Color.FromArgb(255, 255, 205); this.txtTotQty.BackColor = System.Drawing.Color.FromArgb(255, 255, 205);
			// Hidden, yet it holds the unit from the product search, which AddRow copies into the
			// grid's unit column.
			this.txtJpDanwi.Visible = false;
			// Slot widths and weights feed SlotLayout; the product field takes the largest share
			// of spare width.
			_hdJepum = AddHdr(pnlEntry, "상품", 2, 1, 150); _itemSlots.Add(new LayoutSlot(_hdJepum, this.txtJEPUM, 150, 3f));
			// Slots with a null header sit under the previous slot's header, which SpanHdr
			// stretches across them.
			_itemSlots.Add(new LayoutSlot(null, this.txtJpCd, 70, 0f));
			_itemSlots.Add(new LayoutSlot(null, this.btnPickJp, 26, 0f));
			_itemSlots.Add(new LayoutSlot(AddHdr(pnlEntry, "규격", 2, 1, 90), this.txtUNIT, 90, 1f));
			_itemSlots.Add(new LayoutSlot(AddHdr(pnlEntry, "단위", 2, 1, 55), this.cboDANWI, 55, 0f));
			_itemSlots.Add(new LayoutSlot(AddHdr(pnlEntry, "입수", 2, 1, 50), this.txtCnt, 50, 0f));
			_itemSlots.Add(new LayoutSlot(AddHdr(pnlEntry, "박스수", 2, 1, 65), this.txtBoxQty, 65, 0.5f));
			_itemSlots.Add(new LayoutSlot(AddHdr(pnlEntry, "낱개수", 2, 1, 65), this.txtEaQty, 65, 0.5f));
			_itemSlots.Add(new LayoutSlot(AddHdr(pnlEntry, "총수량", 2, 1, 70), this.txtTotQty, 70, 0.5f));
			// Each stock group has one header over a box slot and a piece slot; the header is kept
			// in a field for SpanHdr.
			_hdHunCur = AddHdr(pnlEntry, "현재고(전체)", 2, 1, 60); _itemSlots.Add(new LayoutSlot(_hdHunCur, this.txtHunCurBox, 60, 0.4f)); _itemSlots.Add(new LayoutSlot(null, this.txtHunCurEa, 60, 0.4f));
			_hdHunFr = AddHdr(pnlEntry, "출고센터", 2, 1, 60); _itemSlots.Add(new LayoutSlot(_hdHunFr, this.txtHunFrBox, 60, 0.4f)); _itemSlots.Add(new LayoutSlot(null, this.txtHunFrEa, 60, 0.4f));
			_hdHunTo = AddHdr(pnlEntry, "입고센터", 2, 1, 60); _itemSlots.Add(new LayoutSlot(_hdHunTo, this.txtHunToBox, 60, 0.4f)); _itemSlots.Add(new LayoutSlot(null, this.txtHunToEa, 60, 0.4f));
			// Created and wired but hidden and given no slot; rows are added through the Enter
			// chain.
			this.btnAdd.Visible = false;
			// txtJpDanwi and btnAdd are added to the panel but not to _itemSlots, so SlotLayout
			// never positions them.
			pnlEntry.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtJEPUM, this.txtJpCd, this.btnPickJp, this.txtUNIT, this.cboDANWI, this.txtCnt, this.txtBoxQty, this.txtEaQty, this.txtTotQty, this.txtJpDanwi, this.btnAdd, this.txtHunCurBox, this.txtHunCurEa, this.txtHunFrBox, this.txtHunFrEa, this.txtHunToBox, this.txtHunToEa });

			ConfigGrid(this.dgv, 23);
			this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
			// This column order defines the G_ indexes, and these header texts are matched by
			// ApplyGridQtyRule and ApplyGridGroupHeader, so changing either must be mirrored in
			// those places.
			this.dgv.Columns.Add(NewCol("품번", 90, System.Drawing.ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("품명", 240, System.Drawing.ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("규격", 110, System.Drawing.ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("단위", 60, System.Drawing.ContentAlignment.MiddleCenter));
			this.dgv.Columns.Add(NewCol("입수", 60, System.Drawing.ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("박스수", 80, System.Drawing.ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("낱개수", 80, System.Drawing.ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("총수량", 90, System.Drawing.ContentAlignment.MiddleRight));
			this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
			foreach (DataGridViewColumn c in this.dgv.Columns)
			{
				// Sorting is disabled so row order stays the entry order, which ProSave turns into
				// sequence numbers.
				c.SortMode = DataGridViewColumnSortMode.NotSortable;
				c.ReadOnly = true;
			}

			this.pnlBot.Visible = false;
			this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
			this.stBar.SizingGrip = false;
			this.lblStatus.ForeColor = System.Drawing.Color.White;
			this.lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
			this.lblStatus.AutoSize = true;
			this.lblStatus.Spring = true;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.stBar.Items.Add(this.lblStatus);

			// Docked controls are added fill first and bars last, so the header and entry panels
			// stack beneath the toolbar above the grid.
			this.Controls.Add(this.dgv);
			this.Controls.Add(pnlEntry);
			this.Controls.Add(this.pnlHdr);
			this.Controls.Add(this.tsMain);
			this.Controls.Add(this.stBar);
			// ResumeLayout(false) followed by PerformLayout applies the docking once after every
			// control is in place.
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Sizes the label to its measured text plus 14 pixels, 20 high, with the same look as
		/// AddHdr.
		/// </summary>
		private void AddLbl(Control parent, string text, int x, int y)
		{
			var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
			l.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
			parent.Controls.Add(l);
		}

		/// <summary>
		/// Width comes from the caller and height is fixed at 22; the label is returned so callers
		/// can keep it for slots or SpanHdr.
		/// </summary>
		private Label AddHdr(Control parent, string text, int x, int y, int w)
		{
			var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
			l.SetBounds(x, y, w, 22);
			parent.Controls.Add(l);
			return l;
		}

		/// <summary>
		/// StyleTb, StyleNum, StyleHun and StyleSum differ only in height, background, alignment
		/// and read-only state: StyleHun is 22 high, the others 24.
		/// </summary>
		private static void StyleTb(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 24);
			tb.Font = _tbFont;
			tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tb.BackColor = System.Drawing.Color.White;
		}
		private static void StyleNum(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 24);
			tb.Font = _tbFont;
			tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tb.BackColor = System.Drawing.Color.White;
			tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Left; // 입수·박스수·낱개수·총수량 입력칸 좌측 정렬
		}
		private static void StyleHun(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 22);
			tb.Font = _tbFont;
			tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tb.BackColor = System.Drawing.Color.FromArgb(238, 240, 246);
			tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			tb.ReadOnly = true;
		}
		private static void StyleSum(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 24);
			tb.Font = _tbFont;
			tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tb.BackColor = System.Drawing.Color.FromArgb(255, 252, 225);
			tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			tb.ReadOnly = true;
		}
		private static void StyleCbo(ComboBox cbo, int x, int y, int w)
		{
			cbo.SetBounds(x, y, w, 24);
			cbo.Font = _tbFont;
			cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		}
		/// <summary>
		/// The editable style is used for the slip number, which must accept typed numbers as well
		/// as the proposed one.
		/// </summary>
		private static void StyleCboEdit(ComboBox cbo, int x, int y, int w)
		{
			cbo.SetBounds(x, y, w, 24);
			cbo.Font = _tbFont;
			cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
		}

		/// <summary>
		/// Makes the grid read-only with single full-row selection and no user row add or delete,
		/// so dgv_KeyDown is the only way a row is removed.
		/// </summary>
		private void ConfigGrid(DataGridView g, int rowH)
		{
			g.BackgroundColor = System.Drawing.Color.White;
			g.BorderStyle = System.Windows.Forms.BorderStyle.None;
			g.RowHeadersVisible = false;
			g.AllowUserToAddRows = false;
			g.AllowUserToDeleteRows = false;
			g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			g.MultiSelect = false;
			g.ReadOnly = true;
			g.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
			g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
			g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			// Visual styles must be off for the header colors set below to be drawn.
			g.EnableHeadersVisualStyles = false;
			g.ColumnHeadersHeight = 28;
			g.RowTemplate.Height = rowH;
			var hs = g.ColumnHeadersDefaultCellStyle;
			hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
			hs.ForeColor = System.Drawing.Color.White;
			hs.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
			hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
			g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(248, 250, 253);
		}

		/// <summary>
		/// Maps the two ContentAlignment values it checks to grid alignments; any other value falls
		/// back to middle-left.
		/// </summary>
		private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
		{
			DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
			if (align == System.Drawing.ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
			else if (align == System.Drawing.ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
			var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
			c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = System.Drawing.Color.Black };
			return c;
		}

		/// <summary>
		/// Fixed 96 by 32 size with the icon on the left and the text on the right, white on the
		/// given color.
		/// </summary>
		private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
		{
			b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(96, 32);
			b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			b.BackColor = bg; b.ForeColor = System.Drawing.Color.White;
			b.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
			b.Padding = new System.Windows.Forms.Padding(4, 0, 6, 0);
		}

		/// <summary>
		/// Returns a new bitmap on each call; the Graphics, font and string format are disposed
		/// here, while the bitmap stays with the button it is assigned to.
		/// </summary>
		private static System.Drawing.Image Ic(string letter)
		{
			var bmp = new System.Drawing.Bitmap(20, 20);
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				using (var f = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold))
				using (var sf = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center })
					g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0, 0, 20, 20), sf);
			}
			return bmp;
		}
		#endregion
    }
}

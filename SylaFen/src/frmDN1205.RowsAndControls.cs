/*
 * Defines the form's fixed lookup list, a grid header-grouping helper, control properties that
 * wire events on assignment, data row shapes, a toolstrip colour scheme and shared fonts.
 * AddHeaderGroup fills a HeaderGroupState passed by ref. It turns column field names into indices
 * through idx and, only if every name resolves, adds a titled group and records each column's
 * sub-header text. Each control property moves its event handlers from the old control to the new
 * one whenever it is assigned. DarkRenderer draws toolstrips using the DarkColors table.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

public partial class frmDN1205 : Form
{

    /// <summary>
    /// Five fixed entries, shared by every instance of the form because the field is static.
    /// </summary>
    private static readonly string[] GUBUN_ITEMS = { "매출", "반품", "선출", "미송", "샘플" };

    /// <summary>
    /// All-or-nothing: if any field in cols is missing from state.idx, the method returns before
    /// touching groups or subs, so no partial group is recorded. Example: with idx holding A→3 and
    /// B→4, fields A and B add (title, [3,4]) and set subs[3] and subs[4]; if B were absent,
    /// nothing would be added.
    /// </summary>
    private static void AddHeaderGroup(string title, (string Field, string Sub)[] cols, ref HeaderGroupState state)
    {
        var groupIdx = new int[cols.Length];
        for (int c = 0; c < cols.Length; c++)
            if (!state.idx.TryGetValue(cols[c].Field, out groupIdx[c])) return;
        state.groups.Add((title, groupIdx));
        // The indexer overwrites, so a column placed in two groups keeps the sub text from the
        // later call.
        for (int c = 0; c < cols.Length; c++)
            state.subs[groupIdx[c]] = cols[c].Sub;
    }

    /// <summary>
    /// This is a struct, so it must be passed by ref as AddHeaderGroup does. A by-value copy would
    /// still share the three collections, but any reassignment of a field would be lost.
    /// </summary>
    private struct HeaderGroupState
    {
        /// <summary>
        /// Maps a column field name to its column index; AddHeaderGroup only reads it, so it must
        /// be filled beforehand.
        /// </summary>
        public Dictionary<string, int> idx;
        /// <summary>
        /// Each entry pairs a group title with the column indices it spans, in the order groups
        /// were added.
        /// </summary>
        public List<(string, int[])> groups;
        /// <summary>
        /// Maps a column index to its sub-header text.
        /// </summary>
        public Dictionary<int, string> subs;
    }

    /// <summary>
    /// The setter unhooks KeyDown from the previous box before hooking the new one, so replacing
    /// the box neither leaves the handler on the old box nor attaches it twice; assigning null only
    /// unhooks. Both accessors are Synchronized and lock on the form instance.
    /// </summary>
    private TextBox txtCash { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCash; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtCash != null) _txtCash.KeyDown -= txtCash_KeyDown; _txtCash = value; if (_txtCash != null) _txtCash.KeyDown += txtCash_KeyDown; } }
    private TextBox txtCard { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCard; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtCard != null) _txtCard.KeyDown -= txtCard_KeyDown; _txtCard = value; if (_txtCard != null) _txtCard.KeyDown += txtCard_KeyDown; } }
    private TextBox txtBank { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtBank; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtBank != null) _txtBank.KeyDown -= txtBank_KeyDown; _txtBank = value; if (_txtBank != null) _txtBank.KeyDown += txtBank_KeyDown; } }
    private TextBox txtHal { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtHal; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtHal != null) _txtHal.KeyDown -= txtHal_KeyDown; _txtHal = value; if (_txtHal != null) _txtHal.KeyDown += txtHal_KeyDown; } }
    /// <summary>
    /// Unlike the other controls here, assigning this combo box wires no events.
    /// </summary>
    private ComboBox cboPrnChk { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboPrnChk; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboPrnChk = value; }
    /// <summary>
    /// Moves five grid handlers together: key presses, end of cell edit, dirty-state changes, value
    /// changes and data errors.
    /// </summary>
    private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_dgv != null) { _dgv.KeyDown -= dgv_KeyDown; _dgv.CellEndEdit -= dgv_CellEndEdit; _dgv.CurrentCellDirtyStateChanged -= dgv_CurrentCellDirtyStateChanged; _dgv.CellValueChanged -= dgv_CellValueChanged; _dgv.DataError -= dgv_DataError; } _dgv = value; if (_dgv != null) { _dgv.KeyDown += dgv_KeyDown; _dgv.CellEndEdit += dgv_CellEndEdit; _dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged; _dgv.CellValueChanged += dgv_CellValueChanged; _dgv.DataError += dgv_DataError; } } }
    #region DTO
    private class LineRow  { public string jpcd { get; set; } public string barcode { get; set; } public string jpnm { get; set; } public string unit { get; set; } public string danwi { get; set; } public string? gubun { get; set; } public decimal? cnt { get; set; } public decimal? boxqty { get; set; } public decimal? eaqty { get; set; } public decimal? totqty { get; set; } public decimal? sleaga { get; set; } public decimal? amt { get; set; } public decimal? vat { get; set; } public decimal? hap { get; set; } public string? vatgb { get; set; } public string? memo { get; set; } }
    private class HdrRow   { public string sacd { get; set; } public string center { get; set; } public string buse { get; set; } public int? chasu { get; set; } }
    private class MemoRow  { public string memo { get; set; } public string? sys_insert { get; set; } public string? sanm { get; set; } public string? sys_update { get; set; } public string? lstsanm { get; set; } }
    private class PayRow   { public decimal? kum { get; set; } public decimal? cash { get; set; } public decimal? card { get; set; } public decimal? bank { get; set; } public decimal? halin { get; set; } }
    private class CustExtraRow { public string buse_030 { get; set; } public string sacd_030 { get; set; } public string car_030 { get; set; } public decimal? hankum_030 { get; set; } public string telno1_030 { get; set; } public string telno2_030 { get; set; } public string faxno_030 { get; set; } }
    private class SpecialPriceRow { public decimal? boxga { get; set; } public decimal? eaga { get; set; } }
    private class AGaRow { public decimal? aeaga { get; set; } public decimal? aboxga { get; set; } }
    private class JaegoRow { public decimal? ibsu { get; set; } public decimal? junea { get; set; } }
    /// <summary>
    /// Uses public fields rather than properties, unlike the row classes above.
    /// </summary>
    private class DangaResult { public decimal EaGa, IbEaGa; }
    #endregion
    /// <summary>
    /// Passes a DarkColors table to the professional renderer, so toolstrips are painted with that
    /// table's colours.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// The three gradient stops and the border all use the same RGB value, so toolstrip backgrounds
    /// draw as one flat colour with a border that blends in.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    /// <summary>
    /// Static and readonly, so all instances of the form share these three Font objects.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);
    private static readonly Font _miniFont= new Font("굴림", 8f, FontStyle.Regular);
}

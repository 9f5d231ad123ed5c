/*
 * Supplies the delivery-sheet form's settings location, its two guard flags and the row type that
 * Dapper fills from the search query.
 */
using System.Windows.Forms;

using Dapper;
using Microsoft.Data.SqlClient;

using SylaFen.Contracts;
using SylaFen;
// → 배송장(frmCHUL18) [HD274F04.frm+cls FormProc SEARCH / PRINT]
//   배송일자(WJ120.ymd_120) + 영업부서 + 차수
//   배송일 = 오늘(시스템 날짜)
namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmCHUL18 : Form
{
    const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL18";
    bool _formShown;
    /// <summary>
    /// Kept true while ReloadChasu or LoadCombos refill the combos, so their SelectedIndexChanged
    /// handlers return early.
    /// </summary>
    bool _loadingCbo;

    /// <summary>
    /// One item line of the search result; each property name matches a selected column.
    /// </summary>
    private class DeliverLine
    {
        public string  custcd_120 { get; set; }
        public string  sangho_030 { get; set; }
        public string  yakname_030 { get; set; }
        public string  jpcd_120   { get; set; }
        public string  jpnm_020   { get; set; }
        public string  yakname_020 { get; set; }
        public string  unit_020   { get; set; }
        public string  danwi_020  { get; set; }
        public decimal? eaqty_120 { get; set; }
    }
}

/*
 * Declares the GaItemQuery filter object and six row types; none has methods and none refers to
 * another. In the query only Saup and SortByCode have non-null defaults. Every other filter is a
 * nullable string that stays null unless set, so code reading it can tell an unset filter from an
 * empty one.
 */
namespace SylaFen.Core.Models;

public class GaItemQuery
{
    public string? Kw { get; set; }
    public string? CustCd { get; set; }
    public string? Sort1 { get; set; }
    public string? Sort2 { get; set; }
    public string? Sort3 { get; set; }
    public string? StopGb { get; set; }
    /// <summary>
    /// A bool, unlike the string switches, so it defaults to false and cannot be left unset.
    /// </summary>
    public bool SortByCode { get; set; }
    public string? JpCd { get; set; }
    /// <summary>
    /// StartYmd and EndYmd are plain strings; nothing here parses them or checks that the start
    /// comes before the end.
    /// </summary>
    public string? StartYmd { get; set; }
    public string? EndYmd { get; set; }
    /// <summary>
    /// The only preset string: a new query carries "0000" here unless the caller replaces it.
    /// </summary>
    public string Saup { get; set; } = "0000";
    /// <summary>
    /// StCd and EdCd are independent strings; nothing here checks any order between them.
    /// </summary>
    public string? StCd { get; set; }
    public string? EdCd { get; set; }
    public string? DanGb { get; set; }
    public string? ChgFromDate { get; set; }
}

public class GaItemListRow
{
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? yakname { get; set; }
    public string? carname { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    /// <summary>
    /// cnt is a decimal, not an integer, so fractional values pass through unchanged.
    /// </summary>
    public decimal? cnt { get; set; }
}

public class GaPriceRow
{
    public string? grade { get; set; }
    public decimal? box { get; set; }
    public decimal? ea { get; set; }
}

public class GaSpecialPriceRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? box { get; set; }
    public decimal? ea { get; set; }
}

public class JpListRow
{
    public string? jpcd_020 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? cnt_020 { get; set; }
    /// <summary>
    /// Eight eaga columns (eagaa_020 through eagah_020) and eight boxga columns (boxgaa_020 through
    /// boxgah_020) are separate properties, not an array. Choosing one by its letter therefore
    /// needs an explicit mapping in the caller.
    /// </summary>
    public decimal? eagaa_020 { get; set; }
    public decimal? eagab_020 { get; set; }
    public decimal? eagac_020 { get; set; }
    public decimal? eagad_020 { get; set; }
    public decimal? eagae_020 { get; set; }
    public decimal? eagaf_020 { get; set; }
    public decimal? eagag_020 { get; set; }
    public decimal? eagah_020 { get; set; }
    public decimal? boxgaa_020 { get; set; }
    public decimal? boxgab_020 { get; set; }
    public decimal? boxgac_020 { get; set; }
    public decimal? boxgad_020 { get; set; }
    public decimal? boxgae_020 { get; set; }
    public decimal? boxgaf_020 { get; set; }
    public decimal? boxgag_020 { get; set; }
    public decimal? boxgah_020 { get; set; }
    public string? silsa_020 { get; set; }
    /// <summary>
    /// silsa_020, vat_020 and stop_020 are strings, so nothing here checks any flag values they
    /// carry.
    /// </summary>
    public string? vat_020 { get; set; }
    public string? sort1_020 { get; set; }
    public string? sort2_020 { get; set; }
    public string? sort3_020 { get; set; }
    public string? dae_nm { get; set; }
    public string? mid_nm { get; set; }
    public string? sm_nm { get; set; }
    public decimal? ancnt_020 { get; set; }
    public string? stop_020 { get; set; }
    public string? memo_020 { get; set; }
    public string? lot_020 { get; set; }
    public string? loc_nm { get; set; }
    public decimal? tboxga_060 { get; set; }
    public decimal? teaga_060 { get; set; }
}

public class JpPriceChangeRow
{
    public string? edymd_020 { get; set; }
    public string? jpcd_020 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public string? eabarcode_020 { get; set; }
    /// <summary>
    /// old_dan and new_dan are stored side by side; nothing here computes their difference.
    /// </summary>
    public decimal? old_dan { get; set; }
    public decimal? new_dan { get; set; }
}

public class JpMasterRow
{
    public string? jpcd_020 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? cnt_020 { get; set; }
    public string? vat_020 { get; set; }
    public string? boxbarcode_020 { get; set; }
    public string? eabarcode_020 { get; set; }
    public decimal? boxga { get; set; }
    public decimal? eaga { get; set; }
}

/*
 * Stores per-form, per-printer print position adjustments for statement printing as millimetre
 * offsets plus a few font and width settings, kept in a case-insensitive key/value map. Set keeps
 * values in range, Serialize flattens them to a "KEY=value;..." string, and Parse rebuilds them;
 * this string is what goes to the current user's registry and to the WJ005 table. Load reads the
 * registry first, falls back to the WJ005 row for this machine, form and printer, and caches the
 * result per form and printer. Save writes the registry, refreshes the cache and then upserts
 * WJ005. At print time ForPrint picks the screen override, the shared Empty instance or a loaded
 * clone, and Bind must run before U so millimetres convert to the page's graphics unit.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
namespace SylaFen;
public sealed class StmtPrintTune
{
    /// <summary>
    /// Setting keys. Per-item keys are the item key plus "_X", "_Y" or "_OFF", built by DX, DY and
    /// Off, while ALL_X and ALL_Y shift every item.
    /// </summary>
    public const string ALL_X = "ALL_X";
    public const string ALL_Y = "ALL_Y";
    public const string HDR_Y = "HDR_Y";
    public const string ITEM_Y = "ITEM_Y";
    public const string SUM_Y = "SUM_Y";
    public const string LOW_Y = "LOW_Y";
    public const string ROWGAP = "ROWGAP";
    public const string XSCALE = "XSCALE";
    public const string FSIZE = "FSIZE";
    public const string FBOLD = "FBOLD";
    public const string FONT = "FONT";
    /// <summary>
    /// Font and size used when no font or size adjustment is set; in that case DataFont returns
    /// null rather than building this font.
    /// </summary>
    public const string DefaultFont = "굴림체";
    public const float DefaultSize = 9f;
    /// <summary>
    /// One adjustable print element: Key is the prefix for its _X, _Y and _OFF settings, and Group
    /// and Name are display labels.
    /// </summary>
    public sealed class Item
    {
        public string Key { get; }
        public string Group { get; }
        public string Name { get; }
        public Item(string key, string group, string name)
        {
            Key = key;
            Group = group;
            Name = name;
        }
    }
    /// <summary>
    /// Elements for the default statement form; ItemsFor returns this list for any form code other
    /// than "2".
    /// </summary>
    public static readonly Item[] Items = new[]
    {
        new Item("KEEP","기타","보관용 표기"),
        new Item("PAGE","기타","Page 표기"),
        new Item("SANM","머리글","담당"),
        new Item("YMD","머리글","일자·전표No"),
        new Item("TAXNO","머리글","등록번호"),
        new Item("SANGHO","머리글","상호"),
        new Item("NAME","머리글","성명"),
        new Item("ADDR","머리글","주소"),
        new Item("UPTE","머리글","업태"),
        new Item("JONG","머리글","종목"),
        new Item("JEJO","품목","제조"),
        new Item("JPNM","품목","품명"),
        new Item("UNIT","품목","규격"),
        new Item("CNT","품목","입수"),
        new Item("BOX","품목","박스수"),
        new Item("EA","품목","낱개수"),
        new Item("GA","품목","단가"),
        new Item("HAP","품목","금액"),
        new Item("GUBUN","품목","구분"),
        new Item("T_JUN","합계","전잔액"),
        new Item("T_SALE","합계","매출"),
        new Item("T_BP","합계","반품"),
        new Item("T_VAT","합계","부가세"),
        new Item("T_HAP","합계","합계"),
        new Item("T_IBGUM","합계","입금"),
        new Item("T_HALIN","합계","할인"),
        new Item("T_HUN","합계","현미수"),
    };
    public static readonly Item[] Items2 = new[]
    {
        new Item("PAGE","기타","쪽 표기(1/2)"),
        new Item("YMD","머리글","년월일·전표No"),
        new Item("SANGHO","머리글","상호(귀하)"),
        new Item("ADDR","머리글","주소"),
        new Item("TEL","머리글","전화"),
        new Item("FAX","머리글","FAX"),
        new Item("JPNM","품목","품명"),
        new Item("UNIT","품목","규격"),
        new Item("DANWI","품목","단위"),
        new Item("QTY","품목","수량"),
        new Item("GA","품목","단가"),
        new Item("HAP","품목","공급가"),
        new Item("VAT","품목","부가세"),
        new Item("GUBUN","품목","비고"),
        new Item("T_SALE","합계","합계 공급가"),
        new Item("T_VAT","합계","합계 부가세"),
        new Item("T_JUN","하단","전잔고"),
        new Item("T_HAP","하단","출고금액"),
        new Item("T_IBGUM","하단","당일입금"),
        new Item("T_HUN","하단","현잔고"),
        new Item("NOTICE","하단","공지사항"),
    };
    /// <summary>
    /// The code is trimmed first, so " 2 " selects Items2, while null, empty or any other value
    /// selects Items.
    /// </summary>
    public static Item[] ItemsFor(string formCode)
        => (formCode ?? "").Trim() == "2" ? Items2 : Items;
    /// <summary>
    /// Range in mm for every key other than XSCALE, FSIZE and FBOLD; Set clamps those keys to
    /// -30..30.
    /// </summary>
    public const decimal LimitMm = 30m;
    // ── 값 ──
    string _font = "";
    public string FontName
    {
        get { return _font; }
        // Semicolons and equals signs are removed because Serialize and Parse use them as
        // separators; for example "Ari;al" is stored as "Arial".
        set { _font = (value ?? "").Replace(";", "").Replace("=", "").Trim(); }
    }
    /// <summary>
    /// Keys compare case-insensitively, so "all_x" and "ALL_X" address the same setting.
    /// </summary>
    readonly Dictionary<string, decimal> _v = new(System.StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// A missing or null key reads as the neutral value: 100 (percent) for XSCALE and 0 for
    /// everything else. This is why Serialize can omit default values.
    /// </summary>
    public decimal Get(string key) => key != null && _v.TryGetValue(key, out decimal v) ? v : (string.Equals(key, XSCALE, System.StringComparison.OrdinalIgnoreCase) ? 100m : 0m);
    public void Set(string key, decimal v)
    {
        if (string.IsNullOrEmpty(key)) return;
        // Each key gets its own clamp: XSCALE to 80..120, FSIZE to 0 (unset) or 6..16, FBOLD to 0
        // or 1, and all others to ±LimitMm. So Set("HDR_Y", 45) stores 30 and Set(FSIZE, 3) stores
        // 6; null or empty keys are ignored.
        if (string.Equals(key, XSCALE, System.StringComparison.OrdinalIgnoreCase))
            v = System.Math.Max(80m, System.Math.Min(120m, v));
        else if (string.Equals(key, FSIZE, System.StringComparison.OrdinalIgnoreCase))
            v = v == 0m ? 0m : System.Math.Max(6m, System.Math.Min(16m, v));
        else if (string.Equals(key, FBOLD, System.StringComparison.OrdinalIgnoreCase))
            v = v != 0m ? 1m : 0m;
        else
            v = System.Math.Max(-LimitMm, System.Math.Min(LimitMm, v));
        _v[key] = v;
    }
    /// <summary>값도 폰트도 없으면(=전부 0) 미보정</summary>
    public bool IsEmpty
    {
        get
        {
            // A set font, an XSCALE other than 100, or any other non-zero value counts as an
            // adjustment; explicitly stored defaults still count as empty.
            if (_font.Length > 0) return false;
            foreach (var kv in _v)
                if (string.Equals(kv.Key, XSCALE, System.StringComparison.OrdinalIgnoreCase) ? kv.Value != 100m : kv.Value != 0m) return false;
            return true;
        }
    }
    /// <summary>
    /// Shared neutral instance that ForPrint returns without Bind; its offsets are all 0, so U
    /// returns 0 anyway. Because it is shared, calling Set on it would change the result for every
    /// caller.
    /// </summary>
    public static readonly StmtPrintTune Empty = new();
    public StmtPrintTune Clone()
    {
        // Copies the values and the font but not the unit factor _k, so the copy must be bound
        // again; ForPrint does this right after cloning.
        var r = new StmtPrintTune();
        foreach (var kv in _v) r._v[kv.Key] = kv.Value;
        r._font = _font;
        return r;
    }
    // ── 레지스트리 ──
    const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\PRINTFORM\";
    const string DEFAULT_PRINTER = "(기본프린터)";   // WJ005 저장용 대표 이름(프린터 확정 전 값)
    /// <summary>화면(쉬트지 UI)에서 쓰는 임시 보정 — 있으면 인쇄·저장은 이 값만 사용</summary>
    public static StmtPrintTune Override;
    /// <summary>보기(PDF/이전) 인쇄는 작성 화면에서 고른 폼, 그 외는 PDF 옵션의 폼</summary>
    public static string FormOverride;
    /// <summary>보정이 적용된 상태면 복제본을, 아니면 Empty</summary>
    public static StmtPrintTune ForPrint(System.Drawing.Printing.PrintPageEventArgs e, bool drawForm)
    {
        // The override and the cached loaded instance are cloned before Bind, so the per-page unit
        // factor never changes the shared objects.
        if (Override != null) return Override.Clone().Bind(e.Graphics);
        if (drawForm) return Empty;   // 쉬트지 원본 인쇄(=UI 와 동일하게 0,0)
        var pn = "";
        // If the printer name cannot be read it stays empty, and PrnName maps that to the
        // default-printer key.
        try { pn = e.PageSettings.PrinterSettings.PrinterName; } catch { }
        // FormOverride takes precedence over the saved form selection.
        return Load(FormOverride ?? SaleDocForms.Selected("STMT"), pn).Clone().Bind(e.Graphics);
    }
    /// <summary>
    /// A null form code is treated as "1", matching the cache key and the form_005 value "STMT_1".
    /// </summary>
    static string RegKey(string formCode) => REG_ROOT + "STMT_" + (formCode ?? "1") + "_TUNE";
    static string PrnName(string printer) { var p = (printer ?? "").Trim(); return p.Length == 0 ? DEFAULT_PRINTER : p; }
    // ── 단위 변환·폰트 ──
    /// <summary>g 의 PageUnit 기준 1mm 가 몇 단위인지 (mm/단위)</summary>
    public static float MmToUnit(Graphics g)
    {
        // Returns units per millimetre: Document units are 1/300 inch and Display (the default
        // branch) 1/100 inch. For example, a 2 mm offset in Point units becomes about 2 × 72 /
        // 25.4 ≈ 5.67.
        switch (g.PageUnit)
        {
            case GraphicsUnit.Millimeter: return 1f;
            case GraphicsUnit.Inch: return 1 / 25.4f;
            case GraphicsUnit.Point: return 72 / 25.4f;
            case GraphicsUnit.Document: return 300 / 25.4f;
            case GraphicsUnit.Pixel: return g.DpiX / 25.4f;
            default: return 100 / 25.4f;
        }
    }
    /// <summary>
    /// Units per mm for the bound Graphics; it stays 1 until Bind runs, so U returns plain
    /// millimetres before then.
    /// </summary>
    float _k = 1f;
    /// <summary>인쇄 시작 때 한 번 — 이후 U() 는 그래픽 상태 없이 곱셈만</summary>
    public StmtPrintTune Bind(Graphics g) { _k = MmToUnit(g); return this; }
    /// <summary>
    /// Multiplies the stored millimetres by the Bind factor. DX and DY add the global and item
    /// values: on a millimetre page, ALL_X = 1 and SANM_X = -0.5 give DX("SANM") = 0.5.
    /// </summary>
    public float U(string key) => (float)Get(key) * _k;
    /// <summary>본문 폰트 — 글꼴·크기·굵게 모두 미보정이면 null(원본 9pt 굴림체). 보정 시만 새 Font(Dispose 책임)</summary>
    public Font DataFont()
    {
        // A stored FSIZE of 0 means unset and falls back to DefaultSize.
        float size = Get(FSIZE) > 0 ? (float)Get(FSIZE) : DefaultSize;
        bool bold = Get(FBOLD) != 0;
        var name = _font.Length > 0 ? _font : DefaultFont;
        // Returns null only when font, size and bold are all unadjusted; in that case callers keep
        // their own font.
        if (_font.Length == 0 && Get(FSIZE) == 0 && !bold) return null;      // 미보정
        try
        {
            var f = new Font(name, size, bold ? FontStyle.Bold : FontStyle.Regular);
            // GDI 가 없는 글꼴이면 MS 가 다른 글꼴로 대체 — 이름이 달라졌으면 기본 굴림체로
            if (!string.Equals(f.Name, name, System.StringComparison.OrdinalIgnoreCase) && _font.Length > 0)
            {
                f.Dispose(); f = new Font(DefaultFont, size, bold ? FontStyle.Bold : FontStyle.Regular);
            }
            return f;
        }
        catch { return null; }
    }
    /// <summary>본문 가로폭 배율(1.0 = 폼 원본) — XSCALE 기본값 100</summary>
    public float XScale => (float)(Get(XSCALE) / 100m);
    /// <summary>전체 + 항목 수평 누적(mm → 단위)</summary>
    public float DX(string item) => U(ALL_X) + (item == null ? 0f : U(item + "_X"));
    /// <summary>해당 항목 숨김(_OFF=1)</summary>
    public bool Off(string item) => item != null && Get(item + "_OFF") != 0m;
    /// <summary>전체 + 항목 수직 누적(mm → 단위)</summary>
    public float DY(string item) => U(ALL_Y) + (item == null ? 0f : U(item + "_Y"));
    public string Serialize()
    {
        var sb = new StringBuilder();
        // The font goes first, and later entries get a ';' prefix only when something precedes
        // them. For example, font Arial, ALL_X 1.5 and XSCALE 95 give
        // "FONT=Arial;ALL_X=1.5;XSCALE=95.0".
        if (_font.Length > 0) sb.Append(FONT).Append('=').Append(_font);
        foreach (var kv in _v.OrderBy(x => x.Key, System.StringComparer.OrdinalIgnoreCase))
        {
            bool def = string.Equals(kv.Key, XSCALE, System.StringComparison.OrdinalIgnoreCase) ? kv.Value == 100m : kv.Value == 0m;
            if (def) continue;                                                  // 기본값은 저장하지 않음
            if (sb.Length > 0) sb.Append(';');
            // Invariant culture keeps the decimal separator as '.' regardless of regional
            // settings, matching what Parse expects.
            sb.Append(kv.Key).Append('=').Append(kv.Value.ToString("0.0#", CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }
    public static StmtPrintTune Parse(string s)
    {
        var t = new StmtPrintTune();
        foreach (var part in (s ?? "").Split(';'))
        {
            int i = part.IndexOf('=');
            // Parts without '=' or with an empty name before it are skipped.
            if (i <= 0) continue;
            if (string.Equals(part.Substring(0, i).Trim(), FONT, System.StringComparison.OrdinalIgnoreCase)) { t.FontName = part.Substring(i + 1); continue; }
            // Values go through Set, so stored text is clamped again on load; unparsable numbers
            // are dropped.
            if (decimal.TryParse(part.Substring(i + 1).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal v))
                t.Set(part.Substring(0, i).Trim(), v);
        }
        return t;
    }
    /// <summary>MACHINE_NM 등 PC 식별(컴퓨터 이름). 읽기 실패 시 빈 문자열</summary>
    public static string MachineName
    {
        get
        {
            try { return System.Environment.MachineName ?? ""; }
            catch { return ""; }
        }
    }
    /// <summary>캐시를 타지 않고 WJ005 에서 코드별 최신값을 읽음(DB 백업 화면용)</summary>
    public static List<Backup> ListBackups(string formCode, out string error)
    {
        error = null;
        // Reads WJ005 directly, bypassing _cache, and returns every PC and printer row for the
        // form. On failure it returns an empty list with error set.
        try
        {
            using var conn = DbHelper.GetMainConnection();
            return conn.Query<Backup>(
                @"SELECT pcnm_005 AS pcnm, prtnm_005 AS prtnm, ISNULL(sys_update,'') AS updated
                   , ISNULL(value_005,'') AS value
                   FROM WJ005 WHERE form_005=@F ORDER BY pcnm_005, prtnm_005",
                new { F = "STMT_" + (formCode ?? "1") }).AsList();
        }
        catch (System.Exception ex)
        {
            ErrorLogger.Log("StmtPrintTune.ListBackups", ex);
            error = "DB 백업 테이블(WJ005)을 읽지 못했습니다. sql\\생성_WJ005_인쇄보정.sql 을 먼저 실행하세요.";
            return new List<Backup>();
        }
    }
    /// <summary>
    /// Property names match the SQL column aliases so Dapper can map rows by name.
    /// </summary>
    public sealed class Backup
    {
        public string pcnm { get; set; }
        public string prtnm { get; set; }
        public string updated { get; set; }
        public string value { get; set; }
    }
    /// <summary>
    /// Keyed by form code and normalized printer name joined with '|'; every access happens under
    /// lock(_cache).
    /// </summary>
    static readonly Dictionary<string, StmtPrintTune> _cache = new(System.StringComparer.OrdinalIgnoreCase);
    /// <summary>이 PC·폼·프린터의 보정. 레지스트리 우선, 없으면 WJ005(동일 PC명+폼+프린터).</summary>
    public static StmtPrintTune Load(string formCode, string printer)
    {
        string pn = PrnName(printer);
        string key = (formCode ?? "1") + "|" + pn;
        // Returns the cached instance itself, not a copy, so callers that change it must Clone
        // first, as ForPrint does.
        lock (_cache) if (_cache.TryGetValue(key, out var cached)) return cached;
        StmtPrintTune t = null;
        try
        {
            using var k = Registry.CurrentUser.OpenSubKey(RegKey(formCode));
            var o = k?.GetValue(pn);
            // Registry read errors are logged and handled like a missing value.
            if (o != null) t = Parse(System.Convert.ToString(o, CultureInfo.InvariantCulture));
        }
        catch (System.Exception ex) { ErrorLogger.Log("StmtPrintTune.Load(reg)", ex); }
        if (t == null)
        {
            // The fallback row is found by this machine's name. When one exists it is
            // re-serialized into the registry, so the next load stays local.
            var s = DbLoad(MachineName, formCode, pn);
            if (s != null)
            {
                t = Parse(s);
                WriteReg(formCode, pn, t.Serialize());
            }
        }
        // With no registry or DB value, a neutral instance is cached, so Load does not see later
        // WJ005 changes until this cache entry is replaced.
        t = t ?? new StmtPrintTune();
        lock (_cache) _cache[key] = t;
        return t;
    }
    /// <summary>레지스트리에 쓴 뒤 WJ005(동일 PC명·폼·프린터)까지 동기화. DB 행은 이 PC 의 항목별 보정을 합친 형식(Parse로 읽음).</summary>
    public static bool Save(string formCode, string printer, StmtPrintTune t, out string error)
    {
        error = null;
        string pn = PrnName(printer);
        string s = t.Serialize();
        // A registry failure returns before the cache or the database is touched.
        if (!WriteReg(formCode, pn, s))
        {
            error = "이 PC 레지스트리에 저장하지 못했습니다.";
            return false;
        }
        // A clone is cached so that later edits the caller makes to t do not change what Load
        // returns.
        lock (_cache) _cache[(formCode ?? "1") + "|" + pn] = t.Clone();
        try
        {
            using var conn = DbHelper.GetMainConnection();
            var p = new { PC = MachineName, F = "STMT_" + (formCode ?? "1"), P = pn, V = s, U = AppGlobals.EmpCd };
            // Updates first and inserts only when no row matched, which gives an upsert per
            // machine, form and printer.
            int n = conn.Execute(
                @"UPDATE WJ005 SET value_005=@V, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)
                  WHERE pcnm_005=@PC AND form_005=@F AND prtnm_005=@P", p);
            if (n == 0)
                conn.Execute(
                    @"INSERT INTO WJ005 (pcnm_005, form_005, prtnm_005, value_005, sys_user, sys_insert, sys_update, sys_delete)
                      VALUES (@PC, @F, @P, @V, @U, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), @U)", p);
            return true;
        }
        catch (System.Exception ex)
        {
            // The error is set even though the method returns true, so callers must check error as
            // well as the return value.
            ErrorLogger.Log("StmtPrintTune.Save(db)", ex);
            error = "DB 백업(WJ005) 저장 실패 — 이 PC 에는 저장되었습니다. (sql\\생성_WJ005_인쇄보정.sql 실행 필요)";
            return true;   // 로컬 저장 성공 — 메시지는 상위에서
        }
    }
    static bool WriteReg(string formCode, string pn, string s)
    {
        try
        {
            // CreateSubKey opens or creates the form's key, and the value name is the printer
            // name, so each printer has its own entry under it.
            using var k = Registry.CurrentUser.CreateSubKey(RegKey(formCode));
            k.SetValue(pn, s ?? "");
            return true;
        }
        catch (System.Exception ex) { ErrorLogger.Log("StmtPrintTune.WriteReg", ex); return false; }
    }
    static string DbLoad(string pc, string formCode, string pn)
    {
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Returns null when no row matches or the query fails, and Load treats both cases the
            // same way.
            return conn.QueryFirstOrDefault<string>(
                @"SELECT TOP 1 value_005 FROM WJ005
                  WHERE pcnm_005=@PC AND form_005=@F AND prtnm_005=@P",
                new { PC = pc, F = "STMT_" + (formCode ?? "1"), P = pn });
        }
        catch (System.Exception ex) { ErrorLogger.Log("StmtPrintTune.DbLoad", ex); return null; }
    }
}

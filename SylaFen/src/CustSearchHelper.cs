/*
 * Finds a customer record from a typed keyword and returns it as a CustSearchResult, opening a
 * selection popup when the keyword is ambiguous. Search saves the focused input, then SearchCore
 * trims the keyword, resolves the business unit and stop filter, tries an exact code match through
 * QueryOne, and falls back to a pattern search through QueryList. No rows shows a message, one row
 * is built directly, and several rows open frmSearchCust. BuildResult then runs a second keyed
 * query to fill detail fields. Every query is assembled from the same pieces (base SELECT,
 * type/stop filter, unit/staff filters, ordering), and the table parameter switches it between
 * WJ030 and CAR030.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using System.Windows.Forms;
using static SylaFen.Core.Data.ScopeCol;

namespace SylaFen;

/// <summary>
/// 거래처 검색 결과
/// </summary>
public class CustSearchResult {
    public string SaupCd { get; set; }
    public string CustCd { get; set; }
    public string Sangho { get; set; }
    public string CenterCd { get; set; }
    public string CenterNm { get; set; }
    public string SlGb { get; set; }
    public string IbGb { get; set; }
    public string CustMg { get; set; }
    public string CtVat { get; set; }
    public string CtDanwi { get; set; }
    public string Name { get; set; }
    public string TaxNo { get; set; }
    public string Addr11 { get; set; }
    public string Addr12 { get; set; }
    public string Upte { get; set; }
    public string Jong { get; set; }
    /// <summary>
    /// Set to true only by FillExtra, which runs only when BuildResult's detail query returns a
    /// row. It stays false when that query finds nothing or throws.
    /// </summary>
    public bool HasExtra { get; set; }
    public string BuseCd { get; set; }
    public string SaCd { get; set; }
    public string CarCd { get; set; }
    /// <summary>
    /// 0 when the detail row has a null amount, or when no detail row was loaded.
    /// </summary>
    public decimal HanKum { get; set; }
    public string TelNo1 { get; set; }
    public string TelNo2 { get; set; }
    public string FaxNo { get; set; }
}


/// <summary>
/// WJ030 거래처 검색 결과 행 — Dapper 가 alias 로 매핑하는 DTO (SELECT 컬럼 순서·이름과 일치).
/// </summary>
internal class Wj030Row {
    /// <summary>
    /// Property names must match the column aliases in BuildBaseSql exactly, because Dapper maps by
    /// name.
    /// </summary>
    public string? saup_030 { get; set; }
    public string? custcd_030 { get; set; }
    public string? sangho_030 { get; set; }
    public string? name_030 { get; set; }
    public string? center_030 { get; set; }
    /// <summary>
    /// Receives the computed center-name expression that BuildBaseSql aliases as centernm; it is
    /// not a table column.
    /// </summary>
    public string? centernm { get; set; }
    public string? ibgb_030 { get; set; }
    public string? slgb_030 { get; set; }
    public string? custmg_030 { get; set; }
    public string? vat_030 { get; set; }
    public string? danwi_030 { get; set; }
}

/// <summary>
/// WJ030 거래처 상세 행 — 키 1건으로 확장 정보(주소·전화 등)를 채울 때 매핑하는 DTO.
/// </summary>
internal class Wj030DetailRow {
    /// <summary>
    /// Matches the column list of the keyed detail SELECT in BuildResult. The amount is a nullable
    /// decimal so a NULL column maps cleanly.
    /// </summary>
    public string? saup_030 { get; set; }
    public string? custcd_030 { get; set; }
    public string? sangho_030 { get; set; }
    public string? name_030 { get; set; }
    public string? taxno_030 { get; set; }
    public string? addr11_030 { get; set; }
    public string? addr12_030 { get; set; }
    public string? upte_030 { get; set; }
    public string? jong_030 { get; set; }
    public string? vat_030 { get; set; }
    public string? danwi_030 { get; set; }
    public string? buse_030 { get; set; }
    public string? sacd_030 { get; set; }
    public string? car_030 { get; set; }
    public decimal? hankum_030 { get; set; }
    public string? telno1_030 { get; set; }
    public string? telno2_030 { get; set; }
    public string? faxno_030 { get; set; }
    public string? slgb_030 { get; set; }
    public string? custmg_030 { get; set; }
}

/// <summary>
/// 거래처 찾기
/// </summary>
public class CustSearchHelper {
    /// <summary>
    /// 거래처 검색 진입점
    /// </summary>
    /// <param name="keyword">검색어 (거래처코드 또는 상호)</param>
    /// <param name="custGb">'매입처' or '매출처'</param>
    /// <param name="custStop">제외할 중단 구분값</param>
    /// <param name="owner">부모 폼</param>
    public static CustSearchResult? Search(string? keyword,
                                           string custGb = "",
                                           string custStop = "중단",
                                           Form? owner = null,
                                           string? saup = null,
                                           string? sacd = null,
                                           string? table = null,   // 거래처 테이블 — 지정 시 기본 WJ030 대신 사용(예: 차량서버 "CAR030")
                                           bool withName = false) {// true 면 업체명(name_030)도 검색 — false 기본은 상호만
        // Captured before any popup or message box takes focus, so it can be restored when the
        // search yields nothing. It is null when there is no owner.
        var returnFocus = owner == null ? null : FocusHelper.ActiveInput(owner);
        var found = SearchCore(keyword, custGb, custStop, owner, saup, sacd, table, withName);
        // Runs for every null outcome: a blank keyword, no match, or a popup closed without a
        // selection.
        if (found == null)
            FocusHelper.ReselectInput(returnFocus);
        return found;
    }

    private static CustSearchResult? SearchCore(string? keyword, string custGb, string custStop, Form? owner, string? saup, string? sacd, string? table, bool withName = false) {
        if (string.IsNullOrWhiteSpace(keyword))
            return null;

        var kw = keyword.Trim();
        // sf falls back to the global unit, but pinSaup stays false unless saup was given. In that
        // case the SQL does not filter by unit, yet @SaupF is still bound for the center-name
        // lookup.
        var sf = string.IsNullOrEmpty(saup) ? AppGlobals.SaupCd : saup;
        var pinSaup = !string.IsNullOrWhiteSpace(saup);
        // A staff code also forces the unit filter.
        if (!string.IsNullOrWhiteSpace(sacd))
            pinSaup = true;

        // custStop이 안 넘어왔으면 → 폼 종류 + 사우매입 조건으로 판단
        if (string.IsNullOrEmpty(custStop)) {
            // Reached only when the caller passes an empty or null custStop; the default argument
            // "중단" skips this branch.
            if (FormClassifier.IsInputForm(owner) || !string.IsNullOrWhiteSpace(sacd))
                custStop = "중단";  // 입력폼 or 사우매입 → 중단 제외
            else
                custStop = "";      // 조회폼 or 일반추가장 → 제외 없음
        }

        // 1차: 정확히 일치하는 코드
        var exact = QueryOne(kw, isCode: true, custGb, custStop, sf, pinSaup, sacd, table);
        // An exact code hit returns at once, even if other names would also match the pattern
        // search.
        if (exact != null)
            return BuildResult(exact, table);

        // 2차: LIKE 검색
        var list = QueryList(kw, isCode: false, custGb, custStop, sf, pinSaup, sacd, table, withName);

        // Example: keyword "A" has no exact code match and the pattern search returns 3 rows, so
        // the default branch opens the popup.
        switch (list.Count) {
            case 0:
                // 팝업 띄우지 않고 바로 메시지박스
                if (owner != null)
                    MessageBox.Show(owner, "일치하는 거래처를 찾을 수 없습니다.", string.IsNullOrEmpty(owner.Text) ? "거래처 검색" : owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", "거래처 검색", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;

            case 1:
                return BuildResult(list[0], table);

            default:
                // The popup receives the keyword and filters rather than this list, so the
                // candidate rows are fetched again there.
                return ShowPopup(kw, custGb, custStop, owner, sf, pinSaup, sacd, table, withName);
        }
    }

    /// <summary>
    /// 차량거래처(CAR030) 전용 — 건수와 관계없이 항상 거래처 팝업을 열어 결과를 돌려준다.
    /// 사업장은 차량사업자(AppGlobals.CarSaupCD) 고정.
    /// </summary>
    internal static CustSearchResult? ShowCarPopup(string? kw, string custGb, string custStop, Form owner)
        => ShowPopup(kw, custGb, custStop, owner, AppGlobals.CarSaupCD, true, null, "CAR030");

    /// <summary>
    /// frmSearchCust 팝업 생성 및 결과 반환
    /// </summary>
    private static CustSearchResult? ShowPopup(string? kw,
                                               string custGb,
                                               string custStop,
                                               Form? owner,
                                               string? sf,
                                               bool pinSaup,
                                               string? sacd,
                                               string? table,
                                               bool withName = false) {
        // Repeats the unit fallback because ShowCarPopup and SearchCore both route here.
        using var popup = new frmSearchCust(kw, custGb, custStop, string.IsNullOrEmpty(sf) ? AppGlobals.SaupCd : sf, pinSaup, sacd, table, withName);
        if (owner != null) popup.ShowDialog(owner);
        else popup.ShowDialog();
        // Read before the using declaration disposes the popup at the end of the method.
        return popup.SelectedResult;
    }

    /// <summary>거래처 검색 SELECT (조회행) — 경로별 거래처 테이블(WJ030/CAR030).</summary>
    private static string BuildBaseSql(string? table = null) {
        // centernm = 사업장 코드→명칭 변환(CenterNmExpr). 차량계정(CAR030) 경로에선 CAR010 을 직접 참조.
        return "SELECT saup_030, custcd_030, sangho_030, name_030, center_030,"
             + CenterNmExpr(table) + " AS centernm, ibgb_030, slgb_030, custmg_030, vat_030, danwi_030 FROM " + CustTable(table);
    }

    /// <summary>table=="CAR030"(차량서버) 여부.</summary>
    internal static bool IsCarTable(string? table) => string.Equals((table ?? "").Trim(), "CAR030", StringComparison.OrdinalIgnoreCase);

    /// <summary>표시/라우팅용 거래처 테이블 — 차량서버(CAR030) 지정 시 CAR030, 아니면 WJ030(기존).</summary>
    internal static string CustTable(string? table) => IsCarTable(table) ? "CAR030" : "WJ030";

    /// <summary>거래처 센터 코드→명칭 변환식 — 차량계정(CAR030)은 CAR010 에서 직접, 그 외는 dbo.fnGetSearch.</summary>
    internal static string CenterNmExpr(string? table) =>
        IsCarTable(table)
            ? " (SELECT TOP 1 w.name_010 FROM CAR010 w WHERE w.saup_010 = @SaupF AND w.gubun_010 = 'M' AND w.code_010 = center_030)"
            : " dbo.fnGetSearch(@SaupF, 'M', center_030)";

    /// <summary>정렬 기준 — AppSetting.CustSortRule() (기존=상호명, 1=거래처코드).</summary>
    internal static string CustOrderBy() =>
        AppSetting.CustSortRule() == '1'
            ? " ORDER BY custcd_030 ASC, sangho_030 ASC"
            : " ORDER BY sangho_030 ASC, custcd_030 ASC";

    /// <summary>중단/거래구분 WHERE 추가.</summary>
    internal static string BuildGbFilter(string? custGb, string? custStop) {
        // Returns text that starts with " AND", so it can only follow a WHERE clause.
        var sb = new StringBuilder();
        // The stop value is trimmed and its single quotes are doubled before being embedded, e.g.
        // a'b becomes 'a''b'.
        if (!string.IsNullOrWhiteSpace(custStop))
            sb.Append($$""" AND stop_030 <> '{{custStop.Trim().Replace("'", "''")}}'""");
        // Rows of type 매출입 count for both the purchase and sales filters. An empty or unrecognised
        // custGb adds no condition.
        switch (custGb?.Trim() ?? "") {
            case "매입처":
                sb.Append(""" AND (custgb_030 = '매입처' OR custgb_030 = '매출입')""");
                break;
            case "매출처":
                sb.Append(""" AND (custgb_030 = '매출처' OR custgb_030 = '매출입')""");
                break;
            case "매출입만":
                sb.Append(""" AND custgb_030 = '매출입'""");
                break;
        }
        return sb.ToString();
    }

    /// <summary>상세1 필드를 검색결과에 채움.</summary>
    internal static void FillExtra(CustSearchResult? r, Wj030DetailRow? d) {
        // Does nothing if either argument is null, so HasExtra stays false.
        if (r == null || d == null) return;
        r.BuseCd = d.buse_030?.Trim() ?? "";
        r.SaCd = d.sacd_030?.Trim() ?? "";
        r.CarCd = d.car_030?.Trim() ?? "";
        r.HanKum = d.hankum_030 ?? 0;
        r.TelNo1 = d.telno1_030?.Trim() ?? "";
        r.TelNo2 = d.telno2_030?.Trim() ?? "";
        r.FaxNo = d.faxno_030?.Trim() ?? "";
        // SlGb and CustMg keep the values from the search row unless the detail value is
        // non-blank.
        if (!string.IsNullOrEmpty((d.slgb_030 ?? "").Trim())) r.SlGb = d.slgb_030.Trim();
        if (!string.IsNullOrEmpty((d.custmg_030 ?? "").Trim())) r.CustMg = d.custmg_030.Trim();
        r.HasExtra = true;
    }

    /// <summary>
    /// 선택한 거래처 1건으로 CustSearchResult 조립 — 검색행 값 + 상세1 확장필드(이름·주소·전화 등).
    /// PK(saup_030, custcd_030) 단건 조회.
    /// </summary>
    internal static CustSearchResult BuildResult(Wj030Row row, string? table = null) {
        // SaupCd falls back to the global unit when the row's value is blank. This value then
        // becomes the key for the detail query below.
        var s = new CustSearchResult {
            SaupCd = string.IsNullOrWhiteSpace(row.saup_030) ? AppGlobals.SaupCd : row.saup_030.Trim(),
            CustCd = row.custcd_030?.Trim() ?? "",
            Sangho = row.sangho_030?.Trim() ?? "",
            CenterCd = row.center_030?.Trim() ?? "",
            CenterNm = row.centernm?.Trim() ?? "",
            IbGb = row.ibgb_030?.Trim() ?? "",
            SlGb = row.slgb_030?.Trim() ?? "",
            CustMg = row.custmg_030?.Trim() ?? "",
            CtVat = row.vat_030?.Trim() ?? "",
            CtDanwi = row.danwi_030?.Trim() ?? "",
        };
        // Any failure while loading details is logged and swallowed, and the partly filled result
        // is still returned with HasExtra false.
        try {
            using var cn = DbHelper.GetMainConnection();
            // Single-row lookup by (saup_030, custcd_030) on the same table the search used,
            // chosen through CustTable.
            var d = cn.QueryFirstOrDefault<Wj030DetailRow>(
                $$"""
            SELECT saup_030,custcd_030,sangho_030,name_030,taxno_030,
                addr11_030,addr12_030,upte_030,jong_030,vat_030,danwi_030,
                buse_030,sacd_030,car_030,hankum_030,telno1_030,telno2_030,faxno_030,
                slgb_030,custmg_030
            FROM {{CustTable(table)}} WHERE saup_030 = @sa AND custcd_030 = @cd
            """, new { sa = s.SaupCd, cd = s.CustCd });
            if (d != null) {
                s.Name = d.name_030?.Trim() ?? "";
                s.TaxNo = d.taxno_030?.Trim() ?? "";
                s.Addr11 = d.addr11_030?.Trim() ?? "";
                s.Addr12 = d.addr12_030?.Trim() ?? "";
                s.Upte = d.upte_030?.Trim() ?? "";
                s.Jong = d.jong_030?.Trim() ?? "";
                // Only a null detail value keeps the search-row value; an empty string from the
                // detail row replaces it with "".
                s.CtVat = d.vat_030?.Trim() ?? s.CtVat;
                s.CtDanwi = d.danwi_030?.Trim() ?? s.CtDanwi;
                FillExtra(s, d);
            }
        } catch (Exception ex) {
            ErrorLogger.Log("CustSearchHelper.BuildResult", ex);
        }
        return s;
    }

    /// <summary>
    /// DB 에서 정확히 일치하는 행을 조회
    /// </summary>
    private static Wj030Row? QueryOne(string? kw, bool isCode, string custGb, string custStop,
                                string? sf = null, bool pinSaup = false, string? sacd = null, string? table = null) {
        try {
            using var cn = DbHelper.GetMainConnection();
            var sql = BuildBaseSql(table);
            // Code lookups use plain equality with no wildcard.
            if (isCode) {
                sql += " WHERE custcd_030 = @kw";
            } else {
                // Initial-consonant queries cannot be expressed in SQL, so this delegates to
                // QueryList's in-memory filter and takes its first row in CustOrderBy order.
                if (Chosung.IsQuery(kw))
                    return QueryList(kw!, false, custGb, custStop, sf, pinSaup, sacd, table).FirstOrDefault();
                sql += " WHERE RTRIM(sangho_030) LIKE @kw";
                // kw is replaced by the pattern AppSetting.LikeParam builds from the configured
                // rule. The WHERE text already refers to @kw, so only the bound value changes.
                kw = AppSetting.LikeParam(AppSetting.CustLikeRule(), kw);
            }

            // Order matters: WHERE first, then the AND filters, with ORDER BY last.
            sql += BuildGbFilter(custGb, custStop);
            if (pinSaup) sql += " AND saup_030 = @SaupF";
            // Sacd comes from the statically imported ScopeCol and is spliced in as a column name;
            // only the value is parameterised.
            if (!string.IsNullOrEmpty(sacd)) sql += " AND " + Sacd + " = @SA";
            sql += CustOrderBy();

            // SaupF is always bound because BuildBaseSql's center-name expression references
            // @SaupF even when the unit filter is off. SA is bound as "" when no staff code is
            // given, but it is referenced only if the filter was added.
            return cn.QueryFirstOrDefault<Wj030Row>(sql, new { kw, SaupF = string.IsNullOrEmpty(sf) ? AppGlobals.SaupCd : sf, SA = sacd ?? "" });
        } catch (Exception ex) {
            ErrorLogger.Log("CustSearchHelper.QueryOne", ex);
            return null;
        }
    }

    /// <summary>
    /// LIKE 검색 결과 목록 반환
    /// </summary>
    internal static List<Wj030Row> QueryList(string? kw, bool isCode, string custGb, string custStop,
                                            string? sf = null, bool pinSaup = false, string? sacd = null, string? table = null, bool withName = false) {
        try {
            using var cn = DbHelper.GetMainConnection();
            var sql = BuildBaseSql(table);
            if (isCode) {
                // 거래처 코드 검색은 뒤쪽 % 만 붙임
                sql += " WHERE custcd_030 LIKE @kw";
                // Code search is prefix-only, e.g. "A01" becomes "A01%".
                kw = kw + "%";
            } else if (Chosung.IsQuery(kw)) {
                // WHERE 1=1 fetches every candidate that passes the later AND filters, so the
                // matching itself happens in memory below.
                sql += " WHERE 1=1";
            } else {
                // 상호 검색, withName 이면 업체명도 함께
                sql += withName
                    ? " WHERE (RTRIM(sangho_030) LIKE @kw OR RTRIM(name_030) LIKE @kw)"
                    : " WHERE RTRIM(sangho_030) LIKE @kw";
                // The same rule-driven pattern as QueryOne. With withName, the one @kw value is
                // tested against both columns.
                kw = AppSetting.LikeParam(AppSetting.CustLikeRule(), kw);
            }

            sql += BuildGbFilter(custGb, custStop);
            if (pinSaup) sql += " AND saup_030 = @SaupF";
            if (!string.IsNullOrEmpty(sacd)) sql += " AND " + Sacd + " = @SA";
            sql += CustOrderBy();
            // The full result is materialised so it can be filtered with FindAll.
            var list = cn.Query<Wj030Row>(sql, new { kw, SaupF = string.IsNullOrEmpty(sf) ? AppGlobals.SaupCd : sf, SA = sacd ?? "" }).ToList();
            // 초성 검색: DB 는 와일드카드(1=1) 전체 후보이고 거래처명에 초성 매칭만 남겨 표시
            if (!isCode && Chosung.IsQuery(kw)) {
                var rule = AppSetting.CustLikeRule();
                var q = kw;
                // name_030 is considered only when withName is set, matching the SQL behaviour of
                // the plain pattern search.
                list = list.FindAll(r => Chosung.Match(r.sangho_030, q, rule) || (withName && Chosung.Match(r.name_030, q, rule)));
            }
            return list;
        } catch (Exception ex) {
            ErrorLogger.Log("CustSearchHelper.QueryList", ex);
            // An error yields an empty list, which SearchCore treats as no match and answers with
            // the not-found message.
            return new List<Wj030Row>();
        }
    }
}

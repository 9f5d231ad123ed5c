using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 상품 찾기(WJ020): 코드 일치 → 한 건이면 바로, 여러 건이면 상품 검색 팝업(frmSearchJepum).
    /// 팝업 단가 칸은 운영설정(SRCH_S_/SRCH_B_ 단가1·2)을 따르고, 화면이 Use… 범위로 잠시 바꿀 수 있다.
    /// </summary>
    public static class JepumSearchHelper
    {
        // ── 화면이 using 범위로 거는 팝업 단가·정렬1 조건 ──
        [ThreadStatic] private static string? _grp1, _title1, _grp2, _title2, _sort1;
        [ThreadStatic] private static bool _override, _noPrice;

        /// <summary>매출 팝업 단가를 화면이 정한 단가군으로 바꾸는 중인지.</summary>
        public static bool HasPriceOverride => _override;
        public static string PriceOverrideTitle => _title1 ?? "";
        public static bool HasPriceOverride2 => _override && !string.IsNullOrEmpty(_grp2);
        public static string PriceOverrideTitle2 => _title2 ?? "";
        /// <summary>매출 팝업에서 단가를 보이지 않음(UseNoPrice 범위).</summary>
        public static bool HidePrice => _noPrice;

        /// <summary>매입처 쪽 검색인지(단가·수량 규칙이 매입 설정을 따른다).</summary>
        public static bool IsBuySide(string custGb) => string.Equals((custGb ?? "").Trim(), "매입처", StringComparison.Ordinal);

        /// <summary>단가1 을 grade 단가군(제목 title)으로. single 이면 단가2 칸은 감춘다, 아니면 설정의 단가2.</summary>
        public static IDisposable UsePriceGroup(string grade, string title, bool single)
        {
            char g2 = AppSetting.SearchPriceGroup(false, 2);
            return Scope(s =>
            {
                _override = true; _noPrice = false;
                _grp1 = Grade(grade); _title1 = title;
                _grp2 = single || g2 == 'N' ? null : g2.ToString();
                _title2 = single ? null : AppSetting.SearchPriceTitle(false, 2);
            });
        }

        /// <summary>단가1·단가2 를 각각 정한 단가군으로.</summary>
        public static IDisposable UsePriceGroups(string grade1, string title1, string grade2, string title2) =>
            Scope(s =>
            {
                _override = true; _noPrice = false;
                _grp1 = Grade(grade1); _title1 = title1;
                _grp2 = string.IsNullOrWhiteSpace(grade2) ? null : Grade(grade2); _title2 = title2;
            });

        /// <summary>단가 없이 검색.</summary>
        public static IDisposable UseNoPrice() => Scope(s => { _override = false; _noPrice = true; });

        /// <summary>정렬1(sort1_020) 한 값의 상품만(null/빈 값 = 제한 없음).</summary>
        public static IDisposable UseSort1(string? sort1) => Scope(s => { _sort1 = string.IsNullOrWhiteSpace(sort1) ? null : sort1.Trim(); });

        private static string Grade(string g)
        {
            g = (g ?? "").Trim().ToUpperInvariant();
            return g.Length > 0 && "ABCDEFGH".IndexOf(g[0]) >= 0 ? g.Substring(0, 1) : "A";
        }

        private sealed class ScopeState : IDisposable
        {
            private readonly string? g1 = _grp1, t1 = _title1, g2 = _grp2, t2 = _title2, s1 = _sort1;
            private readonly bool ov = _override, np = _noPrice;
            public void Dispose() { _grp1 = g1; _title1 = t1; _grp2 = g2; _title2 = t2; _sort1 = s1; _override = ov; _noPrice = np; }
        }

        private static IDisposable Scope(Action<ScopeState> set)
        {
            var s = new ScopeState();   // 이전 값을 기억했다가 Dispose 때 되돌린다
            set(s);
            return s;
        }

        /// <summary>매출 팝업 단가군 SELECT 조각: pgrp, p1box, p1ea, p2box, p2ea (alias = WJ020 별칭).</summary>
        public static string SalePopupGroupFields(string alias) => GroupFields(alias, false);

        private static string GroupFields(string a, bool buy)
        {
            string g1, g2;
            if (_override && !buy) { g1 = (_grp1 ?? "A").ToLowerInvariant(); g2 = (_grp2 ?? "").ToLowerInvariant(); }
            else
            {
                g1 = AppSetting.SearchPriceGroup(buy, 1).ToString().ToLowerInvariant();
                char c2 = AppSetting.SearchPriceGroup(buy, 2);
                g2 = c2 == 'N' ? "" : c2.ToString().ToLowerInvariant();
            }
            string p2 = g2.Length == 0
                ? "CAST(0 AS DECIMAL(18,2)) AS p2box, CAST(0 AS DECIMAL(18,2)) AS p2ea"
                : $"{a}.boxga{g2}_020 AS p2box, {a}.eaga{g2}_020 AS p2ea";
            return $"'{g1.ToUpperInvariant()}' AS pgrp, {a}.boxga{g1}_020 AS p1box, {a}.eaga{g1}_020 AS p1ea, {p2}";
        }

        /// <summary>
        /// 조건에 맞는 상품 행. byCode 면 코드 정확 일치만, 아니면 코드 앞글자·품명(설정 검색방식/초성)·바코드.
        /// jpStop 이 "전체"가 아니면 중단 상품 제외. 매출처 거래처가 있으면 그 거래처 특가(WJ060)를 단가1 에 싣는다.
        /// </summary>
        public static List<Wj020Row> QueryRows(string keyword, string custGb, string custMg, string custCd,
            string jpStop, string dangb, bool byCode = false)
        {
            string kw = (keyword ?? "").Trim();
            bool buy = IsBuySide(custGb);
            bool chosung = !byCode && Chosung.IsQuery(kw);
            char likeRule = AppSetting.JepumLikeRule(buy);
            bool special = !buy && !string.IsNullOrWhiteSpace(custCd);
            string fields = GroupFields("j", buy);
            // 거래처 특가가 있으면 단가1 은 특가(박스·낱개)
            if (special) fields = BuildSpecialFields(buy);
            string sql = "SELECT j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.vat_020, "
                       + "j.boxbarcode_020, j.eabarcode_020, j.sys_update, " + fields
                       + (special ? ", CASE WHEN s.jpcd_060 IS NULL THEN 0 ELSE 1 END AS spflag" : ", 0 AS spflag")
                       + " FROM WJ020 j"
                       + (special ? " LEFT JOIN WJ060 s ON s.saup_060 = @S AND s.custcd_060 = @C AND s.jpcd_060 = j.jpcd_020" : "")
                       + " WHERE 1=1";
            if (byCode) sql += " AND j.jpcd_020 = @Kw";
            else if (!chosung && kw.Length > 0)
                sql += " AND (j.jpcd_020 LIKE @KwCd OR j.jpnm_020 LIKE @KwNm OR j.boxbarcode_020 = @Kw OR j.eabarcode_020 = @Kw)";
            if (!string.Equals((jpStop ?? "").Trim(), "전체", StringComparison.Ordinal)) sql += " AND j.stop_020 <> '중단'";
            if (_sort1 != null) sql += " AND j.sort1_020 = @Sort1";
            sql += AppSetting.JepumSortRule(buy) == '2' ? " ORDER BY j.jpnm_020, j.jpcd_020" : " ORDER BY j.jpcd_020";
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query<Wj020Row>(sql, new
                {
                    S = AppGlobals.SaupCd, C = (custCd ?? "").Trim(), Kw = kw, KwCd = kw + "%",
                    KwNm = AppSetting.LikeParam(likeRule, kw), Sort1 = _sort1 ?? ""
                }).ToList();
                if (chosung) rows = rows.FindAll(r => Chosung.Match(r.jpnm_020, kw, likeRule));
                return rows;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("JepumSearchHelper.QueryRows", ex);
                return new List<Wj020Row>();
            }
        }

        private static string BuildSpecialFields(bool buy)
        {
            string f = GroupFields("j", buy);
            int cut = f.IndexOf(", j.eaga", StringComparison.Ordinal);
            // 'G' AS pgrp, j.boxgaG_020 AS p1box, j.eagaG_020 AS p1ea, … → 특가 우선
            string g1 = f.Substring(f.IndexOf("j.boxga", StringComparison.Ordinal) + 7, 1);
            return f.Replace($"j.boxga{g1}_020 AS p1box", $"COALESCE(s.boxga_060, j.boxga{g1}_020) AS p1box")
                    .Replace($"j.eaga{g1}_020 AS p1ea", $"COALESCE(s.eaga_060, j.eaga{g1}_020) AS p1ea");
        }

        /// <summary>선택한 상품 행 → 결과.</summary>
        public static JepumSearchResult BuildResult(Wj020Row r)
        {
            decimal cnt = r.cnt_020 ?? 0m;
            if (cnt <= 0m) cnt = 1m;
            return new JepumSearchResult
            {
                JpCd = (r.jpcd_020 ?? "").Trim(),
                JpNm = (r.jpnm_020 ?? "").Trim(),
                Unit = (r.unit_020 ?? "").Trim(),
                Danwi = (r.danwi_020 ?? "").Trim(),
                BoxCnt = cnt,
                VatGb = (r.vat_020 ?? "").Trim(),
                BoxBarcode = (r.boxbarcode_020 ?? "").Trim(),
                EaBarcode = (r.eabarcode_020 ?? "").Trim()
            };
        }

        /// <summary>
        /// 상품 찾기. 코드 정확 일치 한 건이면 바로, 아니면 코드·품명·바코드로 찾아 한 건이면 바로, 여러 건이면 팝업.
        /// 없으면 openListOnMiss 일 때 같은 조건의 전체 목록 팝업, 아니면 안내 후 null.
        /// </summary>
        public static JepumSearchResult? Search(string keyword, string custCd, string custGb, string custMg,
            string jpStop, string dangb, IWin32Window owner, bool openListOnMiss = true)
        {
            string kw = (keyword ?? "").Trim();
            if (kw.Length > 0)
            {
                var exact = QueryRows(kw, custGb, custMg, custCd, jpStop, dangb, true);
                if (exact.Count == 1) return BuildResult(exact[0]);
                var list = QueryRows(kw, custGb, custMg, custCd, jpStop, dangb, false);
                if (list.Count == 1) return BuildResult(list[0]);
                if (list.Count > 1) return ShowPopup(kw, custGb, custMg, custCd, jpStop, dangb, list, owner);
                if (!openListOnMiss)
                {
                    string cap = (owner as Form)?.Text;
                    MessageBox.Show(owner, "일치하는 상품을 찾을 수 없습니다.", string.IsNullOrEmpty(cap) ? "상품 검색" : cap,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return null;
                }
            }
            return Browse(custCd, dangb, owner, custGb, custMg, jpStop, kw);
        }

        /// <summary>검색어 없이 전체 상품 목록 팝업(거래처 특가 표시).</summary>
        public static JepumSearchResult? Browse(string custCd, string dangb, IWin32Window owner) =>
            Browse(custCd, dangb, owner, "매출처", "", "거래", "");

        private static JepumSearchResult? Browse(string custCd, string dangb, IWin32Window owner,
            string custGb, string custMg, string jpStop, string kw)
        {
            var all = QueryRows("", custGb, custMg, custCd, jpStop, dangb, false);
            if (all.Count == 0)
            {
                MessageBox.Show(owner, "등록된 상품이 없습니다.", "상품 검색", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return ShowPopup(kw, custGb, custMg, custCd, jpStop, dangb, all, owner);
        }

        /// <summary>거래처 구분 없이(재고·조회 화면) 중단 상품까지 찾기.</summary>
        public static JepumSearchResult? SearchAll(string keyword, IWin32Window owner) =>
            Search(keyword, "", "", "", "전체", "", owner, false);

        private static JepumSearchResult? ShowPopup(string kw, string custGb, string custMg, string custCd,
            string jpStop, string dangb, List<Wj020Row> rows, IWin32Window owner)
        {
            using var f = new frmSearchJepum(kw, custGb, custMg, custCd, jpStop, dangb, rows);
            if (owner != null) f.ShowDialog(owner);
            else f.ShowDialog();
            return f.SelectedResult;
        }
    }
}

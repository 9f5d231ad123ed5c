using System;
using System.Collections.Generic;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// WJ001 통합 설정 저장소. saup_001 × key_001 키-값 행 (value_001=값, name_001=한글명).
    /// WJ001에 없는 키는 빈 값 → 호출처에서 def 처리.
    ///
    /// 키 (기능별 저장 단위):
    ///   갯수필드 QTY_ORDER/QTY_SALE/QTY_BUY/QTY_QUOTE/QTY_MOVE/QTY_STOCK
    ///       갯수자동/갯수표시/갯수포함(콤보 '1'/'2'/'3' — 3=포함은 갯수없는 키엔 무효→'2')
    ///   단가필드 PRICE_1·PRICE_2 — 단가 인덱스 'A'~'H'
    ///   버튼표시 BTN_ORDER/BTN_EXCEL/BTN_CHULGO/BTN_QTUKGA/BTN_QMAECHUL (Y/N)
    ///   미수잔액 AMT_SALE/AMT_BUY/AMT_QUOTE
    ///   그리드행번호 GRID_ROWHDR/GRID_ROWHDR_SUM (Y=표시 N=숨김)
    ///   검색필드 SRCH_S_T1/P1/T2/P2 (매출) · SRCH_B_* (매입)
    ///       T1/T2=타이틀 P1/P2='A'~'H' 단가 종류
    ///   이름검색 규칙 SRCH_C_LIKE/SRCH_C_SORT(거래처) SRCH_S_LIKE/SRCH_S_SORT(매출제품)
    ///       SRCH_B_LIKE/SRCH_B_SORT(매입제품) — '1'='키워드%' '2'='%키워드%'
    /// </summary>
    public static class AppSetting
    {
        /// <summary>
        /// Guards only the _cache reference, not the database reads.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>저장된 환경변수 설정(키→값). WJ001 한 번 읽어 캐시 — Save로 교체됨.</summary>
        private static Dictionary<string, string>? _cache;

        #region 키 상수 — 기능별 저장 단위

        /// <summary>갯수필드 키 — WJ001 key_001</summary>
        public const string QTY_ORDER = "QTY_ORDER";       // 주문등록
        public const string QTY_SALE = "QTY_SALE";         // 매출전표
        public const string QTY_BUY = "QTY_BUY";           // 매입전표
        public const string QTY_QUOTE = "QTY_QUOTE";       // 견적서
        public const string QTY_MOVE = "QTY_MOVE";         // 창고이동
        public const string QTY_STOCK = "QTY_STOCK";       // 재고조회

        /// <summary>단가필드 키</summary>
        public const string PRICE_1 = "PRICE_1";           // 도매
        public const string PRICE_2 = "PRICE_2";           // 소매

        /// <summary>버튼표시 키 — 거래화면 추가기능 버튼 (Y=표시 N=숨김)</summary>
        public const string BTN_ORDER = "BTN_ORDER";       // 주문등록
        public const string BTN_EXCEL = "BTN_EXCEL";       // 엑셀일괄
        public const string BTN_CHULGO = "BTN_CHULGO";     // 출고정보
        public const string BTN_QTUKGA = "BTN_QTUKGA";     // Q특가자동적용
        public const string BTN_QMAECHUL = "BTN_QMAECHUL"; // Q매출자동적용

        /// <summary>미수잔액 키 — 매출/매입/견적</summary>
        public const string AMT_SALE = "AMT_SALE";
        public const string AMT_BUY = "AMT_BUY";
        public const string AMT_QUOTE = "AMT_QUOTE";

        /// <summary>그리드행번호 키 — 거래화면 행구분자(1,2,3…) 표시 여부 (Y=표시 N=숨김)</summary>
        public const string GRID_ROWHDR = "GRID_ROWHDR";         // 일반그리드
        public const string GRID_ROWHDR_SUM = "GRID_ROWHDR_SUM"; // 합계그리드

        /// <summary>검색필드 단가 슬롯 2개 — 매출(S)·매입(B) × 2칸.
        /// 각 칸 = 타이틀(_T) + 종류(_P, 'A'~'H').
        /// _T: 비어 있으면 슬롯 기본명</summary>
        public const string SRCH_S_T1 = "SRCH_S_T1", SRCH_S_P1 = "SRCH_S_P1";
        public const string SRCH_S_T2 = "SRCH_S_T2", SRCH_S_P2 = "SRCH_S_P2";
        public const string SRCH_B_T1 = "SRCH_B_T1", SRCH_B_P1 = "SRCH_B_P1";
        public const string SRCH_B_T2 = "SRCH_B_T2", SRCH_B_P2 = "SRCH_B_P2";

        /// <summary>이름검색 규칙(대상별 2키) — 검색창(거래처·매출제품·매입제품) 공통 규칙
        /// '1'=키워드% (앞에서: 선두만 매치) / '2'=%키워드% (LIKE: 아무데나 매치).
        /// 설정 미저장=LIKE(2). 거래처/제품/매입제품 독립 설정 가능</summary>
        public const string SRCH_C_LIKE = "SRCH_C_LIKE", SRCH_C_SORT = "SRCH_C_SORT"; // 거래처
        public const string SRCH_S_LIKE = "SRCH_S_LIKE", SRCH_S_SORT = "SRCH_S_SORT"; // 매출제품
        public const string SRCH_B_LIKE = "SRCH_B_LIKE", SRCH_B_SORT = "SRCH_B_SORT"; // 매입제품

        private static char Opt12(string key)
        {
            string v = Get(key, "").Trim();
            // Only the first character counts. "1" or "12" give '1'; anything else, including
            // unset or "x", gives '2'.
            return (v.Length > 0 && v[0] == '1') ? '1' : '2';
        }
        /// <summary>'1'=키워드% / '2'=%키워드%</summary>
        public static char CustLikeRule() => Opt12(SRCH_C_LIKE);
        public static char CustSortRule() => Opt12(SRCH_C_SORT);
        public static char JepumLikeRule(bool buy) => Opt12(buy ? SRCH_B_LIKE : SRCH_S_LIKE);
        public static char JepumSortRule(bool buy) => Opt12(buy ? SRCH_B_SORT : SRCH_S_SORT);

        /// <summary>규칙문자 + 키워드 → LIKE 파라미터 문자열</summary>
        public static string LikeParam(char rule, string? kw) =>
            rule == '1' ? ((kw ?? "").Trim() + "%") : ("%" + (kw ?? "").Trim() + "%");

        /// <summary>슬롯 타이틀. 비어 있으면 슬롯 기본명(SearchPriceTitleDefault)</summary>
        public static string SearchPriceTitle(bool buy, int no)
        {
            // Any slot number other than 1 reads slot 2's key. The default applies only when
            // nothing is stored; a stored value of spaces trims to an empty title.
            string t = Get(buy ? (no == 1 ? SRCH_B_T1 : SRCH_B_T2) : (no == 1 ? SRCH_S_T1 : SRCH_S_T2),
                SearchPriceTitleDefault(no)).Trim();
            return t;
        }

        /// <summary>슬롯 기본 타이틀 — 슬롯1=도매단가, 그 외=매출단가</summary>
        public static string SearchPriceTitleDefault(int no) => no == 1 ? "도매단가" : "매출단가";

        /// <summary>슬롯 지정 문자 — 기본 슬롯1='B' / 슬롯2='C'.
        /// 저장값은 종류 문자 그대로 'A'~'H'. 빈 값/범위 밖이면 슬롯 기본</summary>
        public static char SearchPriceGroup(bool buy, int no)
        {
            string gr = buy ? (no == 1 ? SRCH_B_P1 : SRCH_B_P2) : (no == 1 ? SRCH_S_P1 : SRCH_S_P2);
            char def = no == 1 ? 'B' : 'C';
            string v = Get(gr, "").Trim().ToUpperInvariant();
            // Case-insensitive and first character only, so "bx" gives 'B'. 'N' survives only for
            // slot 2; slot 1 with 'N' falls back to 'B'.
            return (v.Length > 0 && "ABCDEFGH".IndexOf(v[0]) >= 0) ? v[0]
                 : (no == 2 && v.Length > 0 && v[0] == 'N') ? 'N'  // 슬롯2 저장값 'N' 그대로 유지
                 : def;
        }

        #endregion

        /// <summary>설정 캐시 무효화 — 다음 조회에서 WJ001 재조회</summary>
        public static void Invalidate()
        {
            // The next Get reloads from WJ001.
            lock (_lock) _cache = null;
        }

        /// <summary>설정값. WJ001에 기준(saup_001)·key_001이 같은 행이 있으면 그 값,
        /// 없거나 값이 빈값이면 def(기본값).</summary>
        public static string Get(string key, string def = "")
        {
            var d = Load();
            // A stored empty value counts as missing and yields def. A null key is looked up as
            // "".
            if (d != null && d.TryGetValue(key ?? "", out string? v) && !string.IsNullOrEmpty(v)) return v;
            return def;
        }

        /// <summary>갯수규칙('1'/'2'/'3'). 값이 없거나 형식 이상이면 def.
        /// 원장에 갯수 필드가 따로 없는 키(NoTotQty)는 '3' → '2'(박스)</summary>
        public static char QtyRuleOf(string key, char def)
        {
            string v = Get(key, "").Trim();
            char r = def;
            // Any other leading character keeps def. Example: "3abc" gives '3'.
            if (v.Length > 0 && (v[0] == '1' || v[0] == '2' || v[0] == '3')) r = v[0];
            // Applies to def too. QtyRuleOf(QTY_MOVE, '3') returns '2' even when nothing is
            // stored.
            if (r == '3' && NoTotQty(key)) r = '2';  // 무효키는 포함 → 박스 폴백
            return r;
        }

        /// <summary>원장에 갯수(qty) 필드가 따로 없는 갯수키 — 이 키들에 '3'(포함) 설정은 무효 → 박스 폴백</summary>
        public static bool NoTotQty(string key) => key == QTY_ORDER || key == QTY_MOVE || key == QTY_STOCK;

        /// <summary>재고조회 갯수 표시 규칙 (QTY_STOCK 미설정=QTY_SALE 상속, 'N'=1, 1=낱갯수/2=박스, 3은 1로)</summary>
        public static char StockQtyRule()
        {
            string st = Get(QTY_STOCK, "").Trim().ToUpperInvariant();
            // Only the exact value "N" maps to '1'; "NO" falls through to the QTY_SALE rule.
            // QTY_SALE is read with default '3', which the next line turns into '1'. So with
            // neither key set, the result is '1'.
            char r = (st.Length > 0 && (st[0] == '1' || st[0] == '2' || st[0] == '3')) ? st[0]
                   : (st == "N") ? '1' : QtyRuleOf(QTY_SALE, '3');
            // The result is always '1' or '2', never '3'.
            return r == '3' ? '1' : r; // 3=갯수포함 → 1=낱갯수
        }

        /// <summary>재고조회 BOX(상자) 표시 여부 — StockQty 규칙이 2(박스)일 때만</summary>
        public static bool StockBoxDisp() => StockQtyRule() == '2';

        /// <summary>WJ001 기준(saup_001)·key_001의 단가 종류 'A'~'H'. 값이 없거나 범위 밖이면 def</summary>
        public static char PriceGroupOf(string key, char def)
        {
            string v = Get(key, "").Trim().ToUpperInvariant();
            return (v.Length > 0 && "ABCDEFGH".IndexOf(v[0]) >= 0) ? v[0] : def;
        }

        /// <summary>예/아니오 설정값(WJ001 기준·saup_001, key_001=key) — "Y"/"N" → true/false.
        /// WJ001에 행이 없거나 값이 범위 밖이면 def — 버튼 표시 등
        /// 기능 판단의 단일 진입점</summary>
        public static bool YnOf(string key, bool def)
        {
            string v = Get(key, "").Trim().ToUpperInvariant();
            // Only exact "Y"/"N" after trim and upper-casing. "yes" or "1" return def.
            return v == "Y" ? true : v == "N" ? false : def;
        }

        /// <summary>DB 로드 — (key_001, value_001) 행 목록 → 대소문자 무시 사전. (기준(saup_001)=AppGlobals.SaupCd 고정)
        /// 접속 실패 등 오류 시 빈 사전 반환(Get은 전부 def 처리). 키 중복(행 오류)은 앞 행 우선</summary>
        private static Dictionary<string, string> Load()
        {
            // Double-checked read: the lock only guards the field. The query runs outside it, so
            // two threads can both load, and the later assignment wins with an equivalent
            // dictionary.
            lock (_lock) if (_cache != null) return _cache;
            // Keys match case-insensitively, so a stored "qty_sale" is found by QTY_SALE.
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var row in conn.Query<(string? k, string? v)>(
                    "SELECT key_001, value_001 FROM WJ001 WHERE saup_001=@S",
                    new { S = AppGlobals.SaupCd }))
                {
                    string k = (row.k ?? "").Trim();
                    // Blank keys are dropped, and for duplicate keys the first row read wins.
                    // Values are stored trimmed.
                    if (k.Length > 0 && !dict.ContainsKey(k))
                        dict.Add(k, (row.v ?? "").Trim());
                }
            }
            catch (Exception ex)
            {
                // On failure the empty dictionary is still cached below, so every Get returns its
                // default until Invalidate or a successful Save.
                ErrorLogger.Log("AppSetting.Load", ex);
            }
            lock (_lock) { _cache = dict; return _cache; }
        }

        /// <summary>설정값 저장 — WJ001에 기준(saup_001)·key_001이 같은 행이 있으면
        /// UPDATE(적용자·최종수정일시 갱신), 없으면 INSERT. 실패 시 false(로그).
        /// 저장 후 캐시 무효화 → 다음 Get부터 새 값. (기준(saup_001)=AppGlobals.SaupCd)</summary>
        public static bool Save(string key, string value, string name)
        {
            try
            {
                using var conn = DbHelper.GetMainConnection();
                int n = conn.Execute(
                    "UPDATE WJ001 SET value_001=@V, name_001=@N, " +
                    "       sys_update=CONVERT(varchar(50),GETDATE(),20), sys_delete=@U " +
                    " WHERE saup_001=@S AND key_001=@K",
                    new { V = value ?? "", N = name ?? "", U = AppGlobals.EmpCd,
                          S = AppGlobals.SaupCd, K = key });
                // No row was updated, so the key is new for this business and gets inserted.
                if (n == 0)
                    conn.Execute(
                        "INSERT INTO WJ001 (saup_001, key_001, value_001, name_001, " +
                        "       sys_user, sys_insert, sys_update, sys_delete) " +
                        "VALUES (@S, @K, @V, @N, @U, CONVERT(varchar(50),GETDATE(),20), " +
                        "        CONVERT(varchar(50),GETDATE(),20), @U)",
                    new { S = AppGlobals.SaupCd, K = key, V = value ?? "", N = name ?? "",
                          U = AppGlobals.EmpCd });
                // Runs only after both statements succeed. On an exception the cached values stay
                // as they were.
                Invalidate();
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("AppSetting.Save", ex);
                return false;
            }
        }

        /// <summary>운영자 코드 판정 — 사번(EmpCd) 대소문자 무시 일치(OrdinalIgnoreCase)</summary>
        public static bool IsOperator() =>
            string.Equals((AppGlobals.EmpCd ?? "").Trim(), "QUATAFEN",
                          StringComparison.OrdinalIgnoreCase);
    }
}

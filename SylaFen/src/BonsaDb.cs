/*
 * Reads the head-office database settings once, on first access, from the WJ000 table over the
 * main connection, and caches the connection string, the head-office customer code, the two VAT
 * flags and a reason text. Open, Saup and CheckReady build on the cached ConnectionString. Saup
 * and CustNm then query WJ030 on the head-office database and cache their answers. Reset clears
 * every cache, so the next property access loads again, for example after logging in to another
 * company. BonsaDbConnectionProvider hands the same connection string to code that takes an
 * IDbConnectionProvider.
 */
using System;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;

namespace SylaFen
{
    /// <summary>
    /// 본사 DB 연결 정보([회사정보 > 본사정보]) 레지스트리.
    /// </summary>
    public static class BonsaDb
    {
        /// <summary>
        /// Set before the read starts, so a failed load is not retried until Reset.
        /// </summary>
        private static bool _loaded;
        /// <summary>
        /// Assigned only after every required field has passed its check, so IsConfigured can rely
        /// on it being non-null.
        /// </summary>
        private static string _cs;     // null = 미설정
        /// <summary>
        /// Null means not looked up yet; the Saup getter fills this and _custNm together.
        /// </summary>
        private static string _saup;   // 본사사업장 조회 캐시
        private static string _custNm; // 본사 상호 캐시

        /// <summary>본사 거래처코드.</summary>
        public static string CustCd { get { EnsureLoaded(); return _custCd; } private set { _custCd = value ?? ""; } }

        /// <summary>매출부가세 적용구분.</summary>
        public static string IbGb { get { EnsureLoaded(); return _ibGb; } private set { _ibGb = value ?? ""; } }

        /// <summary>매입부가세 적용구분.</summary>
        public static string SlGb { get { EnsureLoaded(); return _slGb; } private set { _slGb = value ?? ""; } }

        /// <summary>본사정보를 읽지 못했다면 그 사유, 정상이면 "".</summary>
        public static string Error { get { EnsureLoaded(); return _error; } private set { _error = value ?? ""; } }

        /// <summary>
        /// The private setters turn null into "", but the load code writes _error directly and
        /// bypasses that setter.
        /// </summary>
        private static string _custCd = "";
        private static string _ibGb = "", _slGb = "";
        private static string _error = "";

        /// <summary>회사를 바꿔(로그인) 다시 읽히려면 재로드를 건다.</summary>
        public static void Reset()
        {
            // Clears the loaded flag and both lookup caches, so the next access to any property
            // reloads from WJ000.
            _loaded = false; _cs = null;
            _saup = null; _custNm = null;
            _error = _slGb = _ibGb = _custCd = "";
        }

        private static void EnsureLoaded()
        {
            if (_loaded) return;
            _loaded = true;

            try
            {
                Row r;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // 현재 회사(SaupCd)의 WJ000 행을 우선, DB Name 이 비어 있으면
                    // 다른 설정 행으로 대신한다
                    r = conn.QueryFirstOrDefault<Row>(
                        "SELECT code_000, uid_000, pwd_000, catalog_000, source_000, " +
                        "boncustcd_000, ibdangb_000, sldangb_000 FROM WJ000 WHERE code_000 = @S",
                        new { S = AppGlobals.SaupCd });
                    // Fallback: the first row by code_000 whose use_000 is null or 0 and whose
                    // catalog is not blank. The `?? r` keeps the current company's blank-catalog
                    // row when no other row qualifies, and that row then fails the missing-field
                    // check.
                    if (r == null || string.IsNullOrWhiteSpace(r.catalog_000))
                    {
                        r = conn.QueryFirstOrDefault<Row>(
                            "SELECT code_000, uid_000, pwd_000, catalog_000, source_000, " +
                            "boncustcd_000, ibdangb_000, sldangb_000 FROM WJ000 " +
                            "WHERE ISNULL(use_000,0) = 0 AND ISNULL(catalog_000,'') <> '' " +
                            "ORDER BY code_000") ?? r;
                    }
                }
                // Only reached with no row at all, because the fallback query returned nothing and
                // there was no current-company row.
                if (r == null)
                {
                    _error = "회사정보에 본사정보가 없습니다. [회사정보 > 본사정보]를 입력하세요.";
                    return;
                }

                string source = (r.source_000 ?? "").Trim();
                string catalog = (r.catalog_000 ?? "").Trim();
                string uid = (r.uid_000 ?? "").Trim();
                string pwd = (r.pwd_000 ?? "").Trim();
                // CustCd and the flags are assigned before validation, so they keep the values
                // read from the row even when a later check fails.
                CustCd = (r.boncustcd_000 ?? "").Trim();
                // Trimmed and upper-cased, so a stored " y " reads as "Y".
                IbGb = (r.ibdangb_000 ?? "").Trim().ToUpperInvariant();
                SlGb = (r.sldangb_000 ?? "").Trim().ToUpperInvariant();

                // Source, catalog, user id and password are all required; while any is blank, _cs
                // stays null and IsConfigured is false.
                if (source.Length == 0 || catalog.Length == 0 || uid.Length == 0 || pwd.Length == 0)
                {
                    _error = "본사 DB 정보(로그인 아이디·비번·DB Name·DB IP) 중 빠진 것이 있습니다. [회사정보 > 본사정보]를 확인하세요.";
                    return;
                }
                if (CustCd.Length == 0)
                {
                    _error = "본사코드가 없습니다. [회사정보 > 본사정보]의 본사코드(본사에 등록된 거래처코드)를 입력하세요.";
                    return;
                }

                // The only place _cs is assigned, and the point at which IsConfigured becomes
                // true.
                _cs = AppGlobals.BuildMainConnectionString(source, catalog, uid, pwd, "");
            }
            catch (Exception ex)
            {
                // Any failure during the read leaves _cs null, and Error carries the exception
                // message.
                ErrorLogger.Log("BonsaDb.EnsureLoaded", ex);
                _error = "본사정보를 읽지 못했습니다 : " + ex.Message;
            }
        }

        /// <summary>본사 연결 정보가 완비되었는지 — 연결 없이 설정만 본다.</summary>
        public static bool IsConfigured { get { EnsureLoaded(); return _cs != null; } }

        /// <summary>본사 DB 연결 문자열. 미설정이면 InvalidOperationException.</summary>
        public static string ConnectionString
        {
            // Callers that did not check IsConfigured get the load reason as the exception
            // message.
            get { if (!IsConfigured) throw new InvalidOperationException(Error); return _cs; }
        }

        /// <summary>본사 전용 연결 — 호출부에서 using 으로 닫아야 한다.
        ///  연결이 안 되면 사유를 담은 예외를 던진다.</summary>
        public static SqlConnection Open()
        {
            // The caller owns the returned open connection. On failure it is disposed here, and
            // the original error is wrapped with a hint to check the settings.
            var conn = new SqlConnection(ConnectionString);
            try { conn.Open(); }
            catch (Exception ex)
            {
                conn.Dispose();
                throw new InvalidOperationException(
                    "본사 DB 에 접속할 수 없습니다. [회사정보 > 본사정보]의 DB 정보를 확인하세요." +
                    Environment.NewLine + ex.Message, ex);
            }
            return conn;
        }

        /// <summary>본사 사업장 — WJ030 에서 본사 거래처코드로 조회,
        ///  찾지 못하면 AppGlobals.SaupCd 를 쓴다.</summary>
        public static string Saup
        {
            get
            {
                // Cached even after a failed lookup, so one failure fixes Saup to the company's
                // own code until Reset.
                if (_saup != null) return _saup;
                // Default used when the lookup finds no row or throws.
                string s = AppGlobals.SaupCd;
                try
                {
                    // Open throws when the database is not configured or cannot be reached; the
                    // catch below then keeps the default.
                    using (var conn = Open())
                    {
                        // 소속사업장(saup_030)·상호(sangho_030).
                        // custcd 행이 여러 개면 사업장코드 오름차순 첫 행.
                        var row = conn.QueryFirstOrDefault<(string saup, string nm)>(
                            "SELECT TOP 1 saup_030, sangho_030 FROM WJ030 WHERE custcd_030 = @C"
                            + " ORDER BY saup_030", new { C = CustCd });
                        // With no matching row the tuple is default and saup is null, so s stays
                        // AppGlobals.SaupCd and _custNm becomes "".
                        if (!string.IsNullOrWhiteSpace(row.saup))
                            s = row.saup.Trim();
                        _custNm = (row.nm ?? "").Trim();
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("BonsaDb.Saup", ex);
                }
                _saup = s;
                return _saup;
            }
        }

        /// <summary>본사 상호 — 본사 사업장 조회 때 함께 채워진다.</summary>
        public static string CustNm { get { if (_custNm == null) { var s = Saup; } return _custNm ?? ""; } }

        /// <summary>설정 여부 + 접속 확인. 실패하면 사유를 MessageBox 로 알린다.</summary>
        public static bool CheckReady(IWin32Window owner, string caption = "본사DB")
        {
            if (!IsConfigured)
            {
                MessageBox.Show(owner, Error, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Opens a test connection and closes it at once through using; only success returns
            // true.
            try { using (Open()) { return true; } }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Dapper fills these properties by matching the selected column names.
        /// </summary>
        private sealed class Row
        {
            public string code_000 { get; set; }
            public string uid_000 { get; set; }
            public string pwd_000 { get; set; }
            public string catalog_000 { get; set; }
            public string source_000 { get; set; }
            public string boncustcd_000 { get; set; }
            public string ibdangb_000 { get; set; }
            public string sldangb_000 { get; set; }
        }
    }

    /// <summary>
    /// 본사 DB 연결 제공자 — 본사 DB 연결 문자열을 돌려준다.
    /// </summary>
    public sealed class BonsaDbConnectionProvider : IDbConnectionProvider
    {
        public static readonly BonsaDbConnectionProvider Instance = new BonsaDbConnectionProvider();

        /// <summary>
        /// Every call goes through BonsaDb.ConnectionString, so it throws when the head-office
        /// settings are not configured.
        /// </summary>
        public string GetMainConnectionString() => BonsaDb.ConnectionString;
    }
}

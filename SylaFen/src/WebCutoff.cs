using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Dapper;

namespace SylaFen
{
    // 웹 주문 마감 규칙(FO500/FO501) — 웹발주.php 의 규칙을 그대로 옮긴 것.
    //   마감 = 배송일 전날 CutTm, 요일별 배송 제외(NoDelWd), 예외일은 NoDel=1 이면 제외 / CutTm 이 0 이면 기본값, 최대 선주문 기간(MaxDay)

    // 웹 주문 마감 규칙(FO500/FO501) — 클래스에 해두면 버튼 한 칸마다 붙여 넣어야 하니 한 곳에서 계산한다.
    //   마감     = 배송일 전날 CutTm(시각), 기본 2200(밤 22시), 최대 2400
    //   요일     = NoDelWd 길이 7, "일월화수목금토" 순서, 1=그 요일 배송 없음
    //   예외일   = FO501, NoDel=1 이면 그 날 제외
    public sealed class WebCutoffRules
    {
        public int CutTm { get; set; } = WebCutoff.DefCutTm;
        public string NoDelWd { get; set; } = "0000000";
        public int MaxDay { get; set; } = WebCutoff.DefMaxDay;
        public bool Exists { get; set; }                       // FO500 에 이 사업장 행이 있는지

        // 배송일(yyyyMMdd) → (제외 여부, 마감 시각 정수 HHmm|null=기본값)
        public Dictionary<string, (bool NoDel, int? CutTm)> Exceptions { get; } =
            new Dictionary<string, (bool, int?)>();
    }

    public static class WebCutoff
    {
        public const int MinCutTm = 2200, MaxCutTm = 2400, DefCutTm = 2200, DefMaxDay = 7;

        /// <summary>
        /// This accepts only 2200 to 2400 with minutes below 60, so 2275 is rejected and falls back
        /// to the default.
        /// </summary>
        public static bool IsValidCutTm(int hhmm) =>
            hhmm >= MinCutTm && hhmm <= MaxCutTm && (hhmm % 100) < 60;

        public static string Ymd(DateTime d) => d.ToString("yyyyMMdd");

        public static bool TryParseYmd(string ymd, out DateTime d) =>
            DateTime.TryParseExact(ymd ?? "", "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out d);

        public static string HhMm(int t) => string.Format("{0:00}:{1:00}", t / 100, t % 100);

        public static bool TablesExist(IDbConnection cn)
        {
            return cn.ExecuteScalar<int>(
                @"SELECT CASE WHEN OBJECT_ID('FO500') IS NOT NULL AND OBJECT_ID('FO501') IS NOT NULL
                              THEN 1 ELSE 0 END") == 1;
        }

        public static DateTime DbNow(IDbConnection cn) =>
            cn.ExecuteScalar<DateTime>("SELECT GETDATE()");

        public static WebCutoffRules Load(IDbConnection cn, string saup, string fromYmd)
        {
            var r = new WebCutoffRules();
            // Without FO500/FO501 the rules come back with Exists=false, and CheckOrder then lets
            // every order through.
            if (!TablesExist(cn)) return r;
            r.Exists = true;

            var row = cn.QueryFirstOrDefault<Fo500Row>(
                "SELECT cuttm_500 AS CutTm, nodelwd_500 AS NoDelWd, maxday_500 AS MaxDay FROM FO500 WHERE saup_500=@S",
                new { S = saup });
            if (row != null)
            {
                // An out-of-range CutTm or MaxDay in FO500 is replaced with the default rather
                // than rejected.
                r.CutTm = IsValidCutTm(row.CutTm) ? row.CutTm : DefCutTm;
                r.NoDelWd = string.IsNullOrWhiteSpace(row.NoDelWd) ? "0000000" : row.NoDelWd.Trim();
                r.MaxDay = row.MaxDay >= 1 && row.MaxDay <= 31 ? row.MaxDay : DefMaxDay;
            }

            var ex = cn.Query<Fo501Row>(
                "SELECT delivymd_501 AS DelivYmd, nodel_501 AS NoDel, cuttm_501 AS CutTm FROM FO501 WHERE saup_501=@S AND delivymd_501>=@F",
                new { S = saup, F = fromYmd });
            foreach (var e in ex)
            {
                int? cut = (e.CutTm.HasValue && IsValidCutTm(e.CutTm.Value)) ? e.CutTm.Value : (int?)null;
                // A later row with the same trimmed date overwrites an earlier one.
                r.Exceptions[(e.DelivYmd ?? "").Trim()] = (e.NoDel == 1, cut);
            }
            return r;
        }

        // 요일별 배송 제외인지 — 일=index 0 ... 토=6, 1 이 제외.
        public static bool WeekdayNoDelivery(DateTime d, WebCutoffRules r)
        {
            // A short or missing NoDelWd is padded with '0', so weekdays it does not cover count
            // as delivery days.
            string w = (r.NoDelWd ?? "").PadRight(7, '0');
            // DayOfWeek runs Sunday=0 to Saturday=6, which matches the index order of NoDelWd.
            return w[(int)d.DayOfWeek] == '1';
        }

        public static bool IsDeliveryDay(DateTime d, WebCutoffRules r)
        {
            // An exception row decides the day on its own, so NoDel=0 makes a weekday that NoDelWd
            // excludes a delivery day again.
            if (r.Exceptions.TryGetValue(Ymd(d), out var ex))
                return !ex.NoDel;                              // 예외일은 요일 규칙보다 우선
            return !WeekdayNoDelivery(d, r);
        }

        // 그 배송일의 마감 시각(시스템 일시). CutTm=2400 이면 당일 자정.
        public static DateTime Deadline(DateTime d, WebCutoffRules r)
        {
            int cut = r.CutTm;
            // An exception with no valid CutTm keeps the business-wide CutTm for that day.
            if (r.Exceptions.TryGetValue(Ymd(d), out var ex) && ex.CutTm.HasValue) cut = ex.CutTm.Value;
            // The deadline is the day before delivery at cut/100 hours plus cut%100 minutes; 2230
            // for delivery 6/10 gives 6/9 22:30, and 2400 rolls over to 6/10 00:00.
            return d.Date.AddDays(-1).AddHours(cut / 100).AddMinutes(cut % 100);
        }

        // 지금 주문해서 배송받을 수 있는 가장 빠른 날(첫 화면·목록 필터에 쓴다)
        public static DateTime? Earliest(DateTime now, WebCutoffRules r)
        {
            var d = now.Date.AddDays(1);
            // The search stops after 60 days; if every one is excluded or past its deadline the
            // result is null and the hint is left empty.
            for (int i = 0; i < 60; i++, d = d.AddDays(1))
                if (IsDeliveryDay(d, r) && now < Deadline(d, r)) return d;
            return null;
        }

        // 날짜 하나의 가능/불가 + 어떻게 할지
        //   null = 지금 주문 가능, 문자열 = 못 한다(화면에 띄울 메시지 = 규칙만 바꾸면 이 문장까지 고쳐진다)
        public static string Validate(DateTime now, string ymd, WebCutoffRules r)
        {
            if (!TryParseYmd(ymd, out var d)) return "일자가 올바르지 않습니다.";

            // 업무 순서대로 적는다: 배송일 인지 → 마감이 지났는지(마감 안내만 남발하면 휴일을 마감으로 잘못 읽는다) → 선주문 한도
            string hint = NextHint(now, r) + Environment.NewLine + "마감 뒤 주문은 본사에 전화로 요청하세요.";

            if (!IsDeliveryDay(d, r))
                return d.Month + "/" + d.Day + "(" + Wd(d) + ") 은(는) 배송하지 않는 날입니다." + hint;

            DateTime dl = Deadline(d, r);
            if (now >= dl)
                return d.Month + "/" + d.Day + "(" + Wd(d) + ") 배송 주문은 " + FmtDeadline(dl) + " 에 마감되었습니다." + hint;

            // Past the MaxDay window a date still passes when it is the earliest orderable day, so
            // a run of no-delivery days never leaves nothing to order.
            if (d > now.Date.AddDays(Math.Max(1, r.MaxDay)))
            {
                DateTime? ok = Earliest(now, r);
                if (ok == null || ok.Value.Date != d.Date)
                    return "배송일은 " + Math.Max(1, r.MaxDay) + "일 안에서만 고를 수 있습니다." + NextHint(now, r);
            }
            return null;
        }

        static string NextHint(DateTime now, WebCutoffRules r)
        {
            DateTime? n = Earliest(now, r);
            if (n == null) return "";
            DateTime dl = Deadline(n.Value, r);
            return Environment.NewLine + "지금 주문할 수 있는 가장 빠른 배송일 : "
                 + n.Value.Month + "/" + n.Value.Day + "(" + Wd(n.Value) + ")"
                 + "  (마감 " + FmtDeadline(dl) + ")";
        }

        public static string Wd(DateTime d) { return "일월화수목금토"[(int)d.DayOfWeek].ToString(); }

        public static string FmtDeadline(DateTime dl, bool withWd = false)
        {
            // CutTm=2400 은 다음날 0시 = "당일 24:00", 자정으로 적는 사장이 많아 웹발주.php 처럼 24:00 을 보인다.
            DateTime showDate = dl.TimeOfDay == TimeSpan.Zero ? dl.AddDays(-1) : dl;
            // A midnight deadline is shown as 24:00 on the previous day, so 6/10 00:00 displays as
            // 6/9 24:00.
            string showTm = dl.TimeOfDay == TimeSpan.Zero ? "24:00" : dl.ToString("HH:mm");
            return showDate.Month + "/" + showDate.Day + (withWd ? "(" + Wd(showDate) + ")" : "") + " " + showTm;
        }

        // 주문 시점에 다시 본다 — 화면을 연 뒤 바뀐 데이터도 잡힌다
        //   반환: null = 통과 / 문자열 = 막음(화면에 띄운다)
        //   ymd  = 화면에서 고른 배송일(yyyyMMdd)
        public static string CheckOrder(string saup, string ymd)
        {
            using (var cn = DbHelper.GetMainConnection())
            {
                // Server time is used so the cutoff does not depend on the client clock.
                DateTime now = DbNow(cn);
                // Only exceptions from today onward are loaded, since earlier ones can never be
                // chosen.
                WebCutoffRules r = Load(cn, saup, Ymd(now.Date));
                return r.Exists ? Validate(now, ymd, r) : null;
            }
        }

        private sealed class Fo500Row { public int CutTm { get; set; } public string NoDelWd { get; set; } public int MaxDay { get; set; } }
        private sealed class Fo501Row { public string DelivYmd { get; set; } public int NoDel { get; set; } public int? CutTm { get; set; } }
    }

    public sealed class WinFormsDbConnectionProvider : SylaFen.Core.Data.IDbConnectionProvider
    {
        public static readonly WinFormsDbConnectionProvider Instance = new WinFormsDbConnectionProvider();
        public string GetMainConnectionString() => AppGlobals.MainDbConnectionString;
    }
}

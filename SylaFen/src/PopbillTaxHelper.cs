using System;
using System.Data;
using System.Linq;
using Dapper;
using Popbill;
using Popbill.Taxinvoice;

namespace SylaFen
{
    /// <summary>
    /// 팝빌 전자세금계산서 연동: 자사(공급자, WJ000/CAR000)·거래처(공급받는자, WJ030/CAR030) 정보로 계산서를 만들고
    /// 등록(임시저장)·발행·발행취소·삭제·메일·팩스·국세청 전송·상태 조회·인쇄 주소를 부른다.
    /// 결과는 Result(Ok, Display) 로 돌려주며 예외는 화면으로 올리지 않는다.
    /// </summary>
    public static class PopbillTaxHelper
    {
        /// <summary>공급자(자사) — 팝빌 연동정보 포함.</summary>
        public sealed class Supplier
        {
            public string Code { get; set; } = "";
            public string CorpNum { get; set; } = "";
            public string CorpName { get; set; } = "";
            public string CEOName { get; set; } = "";
            public string Addr { get; set; } = "";
            public string BizType { get; set; } = "";
            public string BizClass { get; set; } = "";
            public string FaxNo { get; set; } = "";
            public string ContactName { get; set; } = "";
            public string Tel { get; set; } = "";
            public string Email { get; set; } = "";
            public string UserId { get; set; } = "";
            public string UserPwd { get; set; } = "";
            public string LinkKey { get; set; } = "";
            public string Url { get; set; } = "";
            /// <summary>아이디·비밀번호·인증키가 모두 있으면 true.</summary>
            public bool Configured => UserId.Length > 0 && UserPwd.Length > 0 && LinkKey.Length > 0;
        }

        /// <summary>공급받는자(거래처).</summary>
        public sealed class Receiver
        {
            public string CustCd { get; set; } = "";
            public string CorpNum { get; set; } = "";
            public string CorpName { get; set; } = "";
            public string CEOName { get; set; } = "";
            public string Addr { get; set; } = "";
            public string BizType { get; set; } = "";
            public string BizClass { get; set; } = "";
            public string Email { get; set; } = "";
            public string Msg { get; set; } = "";
        }

        public sealed class Result
        {
            public bool Ok { get; }
            public long Code { get; }
            public string Message { get; }
            public string Display => Ok ? Message : "[" + Code + "] " + Message;
            public Result(bool ok, long code, string message) { Ok = ok; Code = code; Message = message ?? ""; }
        }

        private sealed class SupRow
        {
            public string code_000 { get; set; }
            public string taxno_000 { get; set; }
            public string sangho_000 { get; set; }
            public string name_000 { get; set; }
            public string addr1_000 { get; set; }
            public string addr2_000 { get; set; }
            public string upte_000 { get; set; }
            public string jong_000 { get; set; }
            public string faxno_000 { get; set; }
            public string taxname_000 { get; set; }
            public string taxtelno_000 { get; set; }
            public string taxemail_000 { get; set; }
            public string taxid_000 { get; set; }
            public string taxpw_000 { get; set; }
            public string taxkey_000 { get; set; }
            public string taxurl_000 { get; set; }
        }

        private sealed class RcvRow
        {
            public string custcd_030 { get; set; }
            public string taxno_030 { get; set; }
            public string sangho_030 { get; set; }
            public string name_030 { get; set; }
            public string addr11_030 { get; set; }
            public string addr12_030 { get; set; }
            public string upte_030 { get; set; }
            public string jong_030 { get; set; }
            public string damemail_030 { get; set; }
            public string email_030 { get; set; }
            public string dammsg_030 { get; set; }
        }

        private static string S(string v) => (v ?? "").Trim();
        private static string Num(string v) => S(v).Replace("-", "");

        // ── 공급자·공급받는자 ──
        public static Supplier? LoadSupplier(string saup) => LoadSupplierFrom("WJ000", saup);
        public static Supplier? LoadSupplierCar(string carSaup) => LoadSupplierFrom("CAR000", carSaup);

        private static Supplier? LoadSupplierFrom(string table, string saup)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var r = cn.QueryFirstOrDefault<SupRow>(
                    "SELECT code_000, taxno_000, sangho_000, name_000, addr1_000, addr2_000, upte_000, jong_000, faxno_000, " +
                    "taxname_000, taxtelno_000, taxemail_000, taxid_000, taxpw_000, taxkey_000, taxurl_000 FROM " + table +
                    " WHERE code_000 = @S", new { S = S(saup) });
                if (r == null) return null;
                return new Supplier
                {
                    Code = S(r.code_000), CorpNum = Num(r.taxno_000), CorpName = S(r.sangho_000), CEOName = S(r.name_000),
                    Addr = (S(r.addr1_000) + " " + S(r.addr2_000)).Trim(), BizType = S(r.upte_000), BizClass = S(r.jong_000),
                    FaxNo = S(r.faxno_000), ContactName = S(r.taxname_000), Tel = S(r.taxtelno_000), Email = S(r.taxemail_000),
                    UserId = S(r.taxid_000), UserPwd = S(r.taxpw_000), LinkKey = S(r.taxkey_000), Url = S(r.taxurl_000)
                };
            }
            catch (Exception ex) { ErrorLogger.Log("PopbillTaxHelper.LoadSupplier", ex); return null; }
        }

        public static Receiver? LoadReceiver(IDbConnection cn, string saup, string custCd) => LoadReceiverFrom(cn, "WJ030", saup, custCd);
        public static Receiver? LoadReceiverCar(IDbConnection cn, string carSaup, string custCd) => LoadReceiverFrom(cn, "CAR030", carSaup, custCd);

        private static Receiver? LoadReceiverFrom(IDbConnection cn, string table, string saup, string custCd)
        {
            try
            {
                var r = cn.QueryFirstOrDefault<RcvRow>(
                    "SELECT custcd_030, taxno_030, sangho_030, name_030, addr11_030, addr12_030, upte_030, jong_030, " +
                    "damemail_030, email_030, dammsg_030 FROM " + table + " WHERE saup_030 = @S AND custcd_030 = @C",
                    new { S = S(saup), C = S(custCd) });
                if (r == null) return null;
                return new Receiver
                {
                    CustCd = S(r.custcd_030), CorpNum = Num(r.taxno_030), CorpName = S(r.sangho_030), CEOName = S(r.name_030),
                    Addr = (S(r.addr11_030) + " " + S(r.addr12_030)).Trim(), BizType = S(r.upte_030), BizClass = S(r.jong_030),
                    Email = S(r.damemail_030).Length > 0 ? S(r.damemail_030) : S(r.email_030), Msg = S(r.dammsg_030)
                };
            }
            catch (Exception ex) { ErrorLogger.Log("PopbillTaxHelper.LoadReceiver", ex); return null; }
        }

        // ── 문서관리번호: 사업장 + 일자 + 4자리 일련(오늘 쓴 번호 다음) ──
        public static string NextMgtNo(IDbConnection cn, string saup) => NextKey(cn, saup, "WJ230", "WJ240");
        public static string NextMgtNoCar(IDbConnection cn, string carSaup) => NextKey(cn, carSaup, "CAR230", "CAR240");

        private static string NextKey(IDbConnection cn, string saup, string t1, string t2)
        {
            string prefix = S(saup) + DateTime.Now.ToString("yyyyMMdd");
            int max = 0;
            foreach (var (t, n) in new[] { (t1, "230"), (t2, "240") })
            {
                var keys = cn.Query<string>($"SELECT trandoc_{n} FROM {t} WHERE trandoc_{n} LIKE @P", new { P = prefix + "%" });
                foreach (var k in keys)
                    if (k != null && k.Trim().Length == prefix.Length + 4 && int.TryParse(k.Trim().Substring(prefix.Length), out int v) && v > max) max = v;
            }
            return prefix + (max + 1).ToString("D4");
        }

        // ── 계산서 ──
        /// <summary>1품목 세금계산서. 금액은 쉼표가 있어도 된다. modify/orgNtsConfirmNum 은 수정발행 전용(일반 발행은 false, "").</summary>
        public static Taxinvoice Build(Supplier sup, Receiver rcv, string mgtKey, string writeYmd, string taxType, string purposeType,
            string itemName, string qty, string unitCost, string supplyCost, string tax, string remark,
            bool smsSend, bool modify, string orgNtsConfirmNum)
        {
            decimal sc = Dec(supplyCost), tx = Dec(tax);
            var t = new Taxinvoice
            {
                writeDate = S(writeYmd), purposeType = S(purposeType), taxType = S(taxType),
                invoicerCorpNum = sup.CorpNum, invoicerMgtKey = S(mgtKey), invoicerCorpName = sup.CorpName,
                invoicerCEOName = sup.CEOName, invoicerAddr = sup.Addr, invoicerBizType = sup.BizType, invoicerBizClass = sup.BizClass,
                invoicerContactName = sup.ContactName, invoicerTEL = sup.Tel, invoicerEmail = sup.Email, invoicerSMSSendYN = smsSend,
                invoiceeCorpNum = rcv.CorpNum, invoiceeCorpName = rcv.CorpName, invoiceeCEOName = rcv.CEOName, invoiceeAddr = rcv.Addr,
                invoiceeBizType = rcv.BizType, invoiceeBizClass = rcv.BizClass, invoiceeEmail1 = rcv.Email,
                supplyCostTotal = sc.ToString("0"), taxTotal = tx.ToString("0"), totalAmount = (sc + tx).ToString("0"),
                remark1 = S(remark)
            };
            t.detailList.Add(new TaxinvoiceDetail
            {
                serialNum = 1, purchaseDT = S(writeYmd), itemName = S(itemName),
                qty = Dec(qty) == 0m ? "" : Dec(qty).ToString("0.##"), unitCost = Dec(unitCost) == 0m ? "" : Dec(unitCost).ToString("0.##"),
                supplyCost = sc.ToString("0"), tax = tx.ToString("0")
            });
            return t;
        }

        private static decimal Dec(string v) => decimal.TryParse(S(v).Replace(",", ""), out var d) ? d : 0m;

        private static TaxinvoiceService Service(Supplier sup) =>
            new TaxinvoiceService(sup.UserId, sup.LinkKey) { IsTest = sup.Url.IndexOf("test", StringComparison.OrdinalIgnoreCase) >= 0 };

        private static Result Call(string what, Func<Response> f)
        {
            try
            {
                var r = f();
                return new Result(r.code == 1, r.code, r.message);
            }
            catch (PopbillException pe) { return new Result(false, pe.code, pe.Message); }
            catch (Exception ex) { ErrorLogger.Log("PopbillTaxHelper." + what, ex); return new Result(false, -1, ex.Message); }
        }

        public static Result Register(Supplier sup, Taxinvoice inv) => Call("Register", () => Service(sup).Register(sup.CorpNum, inv, sup.UserId));
        public static Result Issue(Supplier sup, string mgtKey) => Call("Issue", () => Service(sup).Issue(sup.CorpNum, MgtKeyType.SELL, mgtKey, "", sup.UserId));
        public static Result CancelIssue(Supplier sup, string mgtKey) => Call("CancelIssue", () => Service(sup).CancelIssue(sup.CorpNum, MgtKeyType.SELL, mgtKey, "", sup.UserId));
        public static Result Delete(Supplier sup, string mgtKey) => Call("Delete", () => Service(sup).Delete(sup.CorpNum, MgtKeyType.SELL, mgtKey, sup.UserId));
        public static Result SendEmail(Supplier sup, string mgtKey, string email) => Call("SendEmail", () => Service(sup).SendEmail(sup.CorpNum, MgtKeyType.SELL, mgtKey, S(email), sup.UserId));
        public static Result SendFax(Supplier sup, string mgtKey, string fromFax, string toFax) => Call("SendFax", () => Service(sup).SendFAX(sup.CorpNum, MgtKeyType.SELL, mgtKey, S(fromFax), S(toFax), sup.UserId));
        public static Result SendNts(Supplier sup, string mgtKey) => Call("SendNts", () => Service(sup).SendToNTS(sup.CorpNum, MgtKeyType.SELL, mgtKey, sup.UserId));

        /// <summary>문서 상태(조회 실패면 null).</summary>
        public static TaxinvoiceInfo? GetInfo(Supplier sup, string mgtKey)
        {
            try { return Service(sup).GetInfo(sup.CorpNum, MgtKeyType.SELL, mgtKey); }
            catch (PopbillException) { return null; }
            catch (Exception ex) { ErrorLogger.Log("PopbillTaxHelper.GetInfo", ex); return null; }
        }

        /// <summary>인쇄 화면 주소(실패면 "").</summary>
        public static string PrintUrl(Supplier sup, string mgtKey)
        {
            try { return Service(sup).GetPrintURL(sup.CorpNum, MgtKeyType.SELL, mgtKey, sup.UserId) ?? ""; }
            catch (PopbillException) { return ""; }
            catch (Exception ex) { ErrorLogger.Log("PopbillTaxHelper.PrintUrl", ex); return ""; }
        }

        /// <summary>상태 코드 → 한국어 안내.</summary>
        public static string StateMemo(TaxinvoiceInfo? info)
        {
            if (info == null) return "문서상태 조회 실패";
            string s = info.stateCode switch
            {
                100 => "임시저장",
                200 => "승인대기",
                300 => "발행완료",
                304 => "국세청 전송완료",
                400 => "거부",
                500 => "취소",
                600 => "발행취소",
                _ => "상태 " + info.stateCode
            };
            if (info.stateCode == 304 && info.ntsconfirmNum.Length > 0) s += " (승인번호 " + info.ntsconfirmNum + ")";
            return s;
        }
    }
}

// STAND-IN for the Popbill e-tax-invoice SDK (Popbill / Popbill.Taxinvoice), which no package
// registry serves. It is not the real service: nothing leaves this process. Registered invoices,
// their state (임시저장 -> 발행 -> 국세청 전송 / 발행취소 -> 삭제) and the mails/faxes asked for
// are kept in memory, so the tax-invoice screens run and read back what they did.
// Only the members that PopbillTaxHelper uses are here.
using System;
using System.Collections.Generic;

namespace Popbill
{
    /// <summary>서비스 오류(code 는 음수, 메시지는 한국어).</summary>
    public class PopbillException : Exception
    {
        public long code { get; }
        public PopbillException(long code, string message) : base(message) { this.code = code; }
    }

    /// <summary>성공 응답(code 1).</summary>
    public class Response
    {
        public long code { get; set; }
        public string message { get; set; } = "";
    }
}

namespace Popbill.Taxinvoice
{
    public enum MgtKeyType { SELL, BUY, TRUSTEE }

    public class TaxinvoiceDetail
    {
        public short? serialNum { get; set; }
        public string purchaseDT { get; set; } = "";
        public string itemName { get; set; } = "";
        public string spec { get; set; } = "";
        public string qty { get; set; } = "";
        public string unitCost { get; set; } = "";
        public string supplyCost { get; set; } = "";
        public string tax { get; set; } = "";
        public string remark { get; set; } = "";
    }

    public class Taxinvoice
    {
        public string writeDate { get; set; } = "";
        public string chargeDirection { get; set; } = "정과금";
        public string issueType { get; set; } = "정발행";
        public string purposeType { get; set; } = "";
        public string taxType { get; set; } = "";
        public string invoicerCorpNum { get; set; } = "";
        public string invoicerMgtKey { get; set; } = "";
        public string invoicerCorpName { get; set; } = "";
        public string invoicerCEOName { get; set; } = "";
        public string invoicerAddr { get; set; } = "";
        public string invoicerBizType { get; set; } = "";
        public string invoicerBizClass { get; set; } = "";
        public string invoicerContactName { get; set; } = "";
        public string invoicerTEL { get; set; } = "";
        public string invoicerEmail { get; set; } = "";
        public bool invoicerSMSSendYN { get; set; }
        public string invoiceeType { get; set; } = "사업자";
        public string invoiceeCorpNum { get; set; } = "";
        public string invoiceeCorpName { get; set; } = "";
        public string invoiceeCEOName { get; set; } = "";
        public string invoiceeAddr { get; set; } = "";
        public string invoiceeBizType { get; set; } = "";
        public string invoiceeBizClass { get; set; } = "";
        public string invoiceeEmail1 { get; set; } = "";
        public string supplyCostTotal { get; set; } = "";
        public string taxTotal { get; set; } = "";
        public string totalAmount { get; set; } = "";
        public string remark1 { get; set; } = "";
        public List<TaxinvoiceDetail> detailList { get; set; } = new List<TaxinvoiceDetail>();
    }

    /// <summary>문서 상태: 100 임시저장, 300 발행완료, 304 국세청 전송완료, 600 발행취소.</summary>
    public class TaxinvoiceInfo
    {
        public string itemKey { get; set; } = "";
        public int stateCode { get; set; }
        public string taxType { get; set; } = "";
        public string writeDate { get; set; } = "";
        public string invoicerMgtKey { get; set; } = "";
        public string invoiceeCorpName { get; set; } = "";
        public string supplyCostTotal { get; set; } = "";
        public string taxTotal { get; set; } = "";
        public string issueDT { get; set; } = "";
        public string ntsconfirmNum { get; set; } = "";
        public string stateDT { get; set; } = "";
    }

    public class TaxinvoiceService
    {
        private sealed class Doc { public Taxinvoice Inv = new Taxinvoice(); public int State; public string IssueDT = "", StateDT = "", Nts = ""; public string ItemKey = ""; }

        // 모든 서비스 객체가 같은 저장소를 본다(프로세스 수명 동안).
        private static readonly Dictionary<string, Doc> _docs = new Dictionary<string, Doc>(StringComparer.Ordinal);
        private static readonly List<string> _sent = new List<string>();
        private static long _seq;

        public string LinkID { get; }
        public bool IsTest { get; set; }
        public bool IPRestrictOnOff { get; set; } = true;
        public bool UseStaticIP { get; set; }
        public bool UseLocalTimeYN { get; set; } = true;

        /// <summary>
        /// secretKey is only checked for emptiness and then dropped, whereas the real SDK uses it
        /// to authenticate its calls. IsTest, IPRestrictOnOff, UseStaticIP and UseLocalTimeYN are
        /// stored but never read. The real ones choose the test server and affect how access tokens
        /// are requested.
        /// </summary>
        public TaxinvoiceService(string linkID, string secretKey)
        {
            if (string.IsNullOrEmpty(linkID) || string.IsNullOrEmpty(secretKey))
                throw new PopbillException(-99999999, "링크아이디 또는 비밀키가 입력되지 않았습니다.");
            LinkID = linkID;
        }

        /// <summary>이 프로세스에서 보낸 메일·팩스·신고 기록(확인용).</summary>
        public static IReadOnlyList<string> SentLog { get { lock (_docs) return _sent.ToArray(); } }

        private static string K(string corpNum, string mgtKey) => (corpNum ?? "") + "|" + (mgtKey ?? "");
        private static string Now() => DateTime.Now.ToString("yyyyMMddHHmmss");
        private static Response Ok(string m) => new Response { code = 1, message = m };

        /// <summary>
        /// Documents are keyed by corporate number and management key alone, so every method here
        /// ignores keyType (SELL, BUY, TRUSTEE). The real service keeps those document kinds apart.
        /// </summary>
        private static Doc Get(string corpNum, string mgtKey)
        {
            if (string.IsNullOrEmpty(mgtKey)) throw new PopbillException(-11000001, "문서관리번호가 입력되지 않았습니다.");
            if (!_docs.TryGetValue(K(corpNum, mgtKey), out var d)) throw new PopbillException(-11000005, "해당 관리번호의 문서가 존재하지 않습니다.");
            return d;
        }

        /// <summary>
        /// Only the invoicee business number and the management key are checked, and userID and
        /// writeSpecification are ignored. The real service also validates the other required
        /// invoice fields.
        /// </summary>
        public Response Register(string corpNum, Taxinvoice taxinvoice, string userID = null, bool writeSpecification = false)
        {
            if (taxinvoice == null) throw new PopbillException(-11000002, "세금계산서 정보가 입력되지 않았습니다.");
            if (string.IsNullOrEmpty(taxinvoice.invoiceeCorpNum)) throw new PopbillException(-11000003, "공급받는자 사업자번호가 입력되지 않았습니다.");
            lock (_docs)
            {
                string k = K(corpNum, taxinvoice.invoicerMgtKey);
                if (string.IsNullOrEmpty(taxinvoice.invoicerMgtKey)) throw new PopbillException(-11000001, "문서관리번호가 입력되지 않았습니다.");
                if (_docs.ContainsKey(k)) throw new PopbillException(-11000004, "이미 사용중인 문서관리번호입니다.");
                _docs[k] = new Doc { Inv = taxinvoice, State = 100, StateDT = Now(), ItemKey = (++_seq).ToString("D18") };
            }
            return Ok("임시저장 되었습니다.");
        }

        public Response Issue(string corpNum, MgtKeyType keyType, string mgtKey, string memo = null, string userID = null)
        {
            lock (_docs)
            {
                var d = Get(corpNum, mgtKey);
                if (d.State != 100) throw new PopbillException(-11000010, "발행할 수 없는 상태의 문서입니다.");
                d.State = 300; d.IssueDT = d.StateDT = Now();
            }
            return Ok("발행 되었습니다.");
        }

        public Response CancelIssue(string corpNum, MgtKeyType keyType, string mgtKey, string memo = null, string userID = null)
        {
            lock (_docs)
            {
                var d = Get(corpNum, mgtKey);
                if (d.State != 300) throw new PopbillException(-11000011, "발행취소할 수 없는 상태의 문서입니다.");
                d.State = 600; d.StateDT = Now();
            }
            return Ok("발행취소 되었습니다.");
        }

        public Response Delete(string corpNum, MgtKeyType keyType, string mgtKey, string userID = null)
        {
            lock (_docs)
            {
                var d = Get(corpNum, mgtKey);
                if (d.State != 100 && d.State != 600) throw new PopbillException(-11000012, "삭제할 수 없는 상태의 문서입니다. (발행완료 문서는 발행취소 후 삭제)");
                _docs.Remove(K(corpNum, mgtKey));
            }
            return Ok("삭제 되었습니다.");
        }

        public Response SendEmail(string corpNum, MgtKeyType keyType, string mgtKey, string receiver, string userID = null)
        {
            if (string.IsNullOrWhiteSpace(receiver)) throw new PopbillException(-11000020, "수신 메일주소가 입력되지 않았습니다.");
            lock (_docs) { Get(corpNum, mgtKey); _sent.Add("EMAIL " + mgtKey + " " + receiver); }
            return Ok("메일이 전송되었습니다.");
        }

        public Response SendFAX(string corpNum, MgtKeyType keyType, string mgtKey, string sender, string receiver, string userID = null)
        {
            if (string.IsNullOrWhiteSpace(receiver)) throw new PopbillException(-11000021, "수신 팩스번호가 입력되지 않았습니다.");
            lock (_docs) { Get(corpNum, mgtKey); _sent.Add("FAX " + mgtKey + " " + sender + " -> " + receiver); }
            return Ok("팩스가 전송되었습니다.");
        }

        public Response SendToNTS(string corpNum, MgtKeyType keyType, string mgtKey, string userID = null)
        {
            lock (_docs)
            {
                var d = Get(corpNum, mgtKey);
                if (d.State != 300) throw new PopbillException(-11000013, "발행완료 상태의 문서만 국세청에 전송할 수 있습니다.");
                // The confirmation number is built locally from today's date and the tail of the
                // item key. The real one is issued by the national tax service.
                d.State = 304; d.StateDT = Now(); d.Nts = DateTime.Now.ToString("yyyyMMdd") + "4100" + d.ItemKey.Substring(10);
                _sent.Add("NTS " + mgtKey);
            }
            return Ok("국세청 전송 요청되었습니다.");
        }

        public TaxinvoiceInfo GetInfo(string corpNum, MgtKeyType keyType, string mgtKey)
        {
            lock (_docs)
            {
                var d = Get(corpNum, mgtKey);
                return new TaxinvoiceInfo
                {
                    itemKey = d.ItemKey, stateCode = d.State, taxType = d.Inv.taxType, writeDate = d.Inv.writeDate,
                    invoicerMgtKey = d.Inv.invoicerMgtKey, invoiceeCorpName = d.Inv.invoiceeCorpName,
                    supplyCostTotal = d.Inv.supplyCostTotal, taxTotal = d.Inv.taxTotal,
                    issueDT = d.IssueDT, ntsconfirmNum = d.Nts, stateDT = d.StateDT
                };
            }
        }

        /// <summary>인쇄 화면: 문서를 담은 로컬 HTML 파일의 file:// 주소.</summary>
        public string GetPrintURL(string corpNum, MgtKeyType keyType, string mgtKey, string userID = null)
        {
            Taxinvoice t;
            lock (_docs) t = Get(corpNum, mgtKey).Inv;
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "popbill-" + mgtKey + ".html");
            var sb = new System.Text.StringBuilder();
            sb.Append("<html><meta charset=\"utf-8\"><body><h2>세금계산서 (").Append(t.taxType).Append(")</h2><table border=1>");
            void Row(string a, string b) => sb.Append("<tr><th>").Append(a).Append("</th><td>").Append(System.Net.WebUtility.HtmlEncode(b ?? "")).Append("</td></tr>");
            Row("관리번호", t.invoicerMgtKey); Row("작성일자", t.writeDate); Row("공급자", t.invoicerCorpName + " " + t.invoicerCorpNum);
            Row("공급받는자", t.invoiceeCorpName + " " + t.invoiceeCorpNum); Row("공급가액", t.supplyCostTotal); Row("세액", t.taxTotal);
            Row("합계", t.totalAmount); Row("영수/청구", t.purposeType);
            foreach (var l in t.detailList) Row("품목", l.itemName + " " + l.qty + " × " + l.unitCost + " = " + l.supplyCost);
            sb.Append("</table></body></html>");
            System.IO.File.WriteAllText(path, sb.ToString());
            return new Uri(path).AbsoluteUri;
        }
    }
}

using System;

namespace SylaFen
{
    /// <summary>
    /// 거래처 부가세 구분(custVat)과 제품 부가세 구분(prodVat)에 따른 공급가/부가세 분리.
    ///
    /// 10% 분리는 (custVat != 면세 && prodVat == 과세) 일 때만.
    ///   - 제품이 과세가 아니거나 거래처가 면세면 공급가=합계, 부가세=0.
    ///   - 거래처가 별도면 금액을 공급가로 두고 부가세(10% 절사)를 더해 합계를 만든다.
    ///   - 그 외 과세는 합계를 유지하고 공급가=합계/1.1(원단위 반올림), 부가세=합계−공급가.
    /// </summary>
    public static class CustVatRule
    {
        /// <summary>
        /// hapIn: 입력 금액(원단위 반올림 후 사용).
        /// amt/vat/hap: 공급가·부가세·합계.
        /// </summary>
        public static void Split(string custVat, string prodVat, decimal hapIn,
                                 out decimal amt, out decimal vat, out decimal hap)
        {
            // Input is rounded to whole won first, so every later figure is a whole number.
            decimal h = QtyRule.Won(hapIn);
            string cv = (custVat ?? "").Trim();
            string pv = (prodVat ?? "").Trim();
            if (cv != "면세" && pv == "과세")   // 제품 과세일 때만 10% 분리
            {
                if (cv == "별도")   // 금액은 그대로, 부가세는 10% 절사로 더한다
                {
                    amt = h;
                    vat = System.Math.Truncate(amt * 0.1m);
                    hap = amt + vat;
                    return;
                }
                // Inclusive VAT keeps the total exact: 11,000 gives supply 10,000 and VAT 1,000;
                // 10,001 gives supply 9,092 and VAT 909.
                hap = h;                  // 합계는 반드시 목표값
                // Blank or unknown customer VAT types fall into this inclusive branch.
                amt = QtyRule.Won(hap / 1.1m);
                vat = hap - amt;          // 부가세는 항상 합계−금액 (둘 합치면 목표 합계)
            }
            else { amt = h; vat = 0; hap = h; }   // 면세 거래처/면세(비과세) 제품
        }

        /// <summary>
        /// 합계금액 → 공급가액·VAT·합계 환산.
        /// 합계는 원단위 반올림, 공급가=합계/1.1(원단위 반올림), VAT=합계−공급가 (합=합계 보장).
        /// 면세 거래처·비과세 제품은 공급가=합계, VAT=0.
        /// </summary>
        public static void SplitFromHap(string custVat, string prodVat, decimal hapIn,
                                        out decimal amt, out decimal vat, out decimal hap)
        {
            hap = QtyRule.Won(hapIn);
            string cv = (custVat ?? "").Trim();
            string pv = (prodVat ?? "").Trim();
            // Unlike Split, a separate-VAT customer is still treated as inclusive here; the total
            // never grows.
            if (cv != "면세" && pv == "과세")   // 제품 과세일 때만 10% 분리
            {
                amt = QtyRule.Won(hap / 1.1m);
                vat = hap - amt;
            }
            else { amt = hap; vat = 0; }   // 면세 거래처/면세(비과세) 제품
        }
    }
}

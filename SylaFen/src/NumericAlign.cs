using System;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 텍스트박스 이름(txt 접두어 + 문맥 단서)으로 수치 입력칸을 판별해 우측정렬한다.
    /// </summary>
    public static class NumericAlign
    {
        // 문맥으로 '수치'일 가능성이 큰 부분문자열.
        private static readonly string[] Num =
            { "qty","cnt","ga","amt","vat","hap","yul","kg","hal","sum","tot","kum","hun","jun","ea","box","won","rate","avg","silea","silbox","siltot" };
        // 제외어보다 우선하는 금액·잔고류 키워드.
        private static readonly string[] LongNum =
            { "misu","jango","bank","cash","card","bill","halin","limit","credit","point","goal","gicho","budong","danga","price","susu","sale","chul" };
        // 제외 부분문자열 — 코드/이름/번호/텍스트 등.
        private static readonly string[] Exc =
            { "cd","code","nm","name","no","tel","fax","zip","addr","memo","ymd","gb","gubun","bar","id","pw","pass","key","email","url","port",
              "saup","search","title","msg","tip","log","info","lot","type","jumin","taxno","lead","font","scale","danwi","unit","jepum","jpnm","jp","cust",
              "sangho","upte","uptae","upjong","jong","account","dam","item","tran","doc","error","sys","sort",
              "origin","made","life","calcul","fm","seq","pos","top","time","server","db","send","stop","silsa","dae","disp",
              "mid","mgr","smnm","bon","jijum","hold","ect" };

        /// <summary>'수치 입력'으로 볼 텍스트 이름인지(txt 접두어 + 문맥 단서).</summary>
        public static bool IsNumericName(string name)
        {
            // Only names starting with "txt" and longer than three characters qualify; null gives
            // false.
            string n = (name ?? "").Trim();
            if (!n.StartsWith("txt", StringComparison.OrdinalIgnoreCase) || n.Length <= 3) return false;
            // Example: "txtQty_2" gives body "qty"; "txt_1" gives an empty body and is rejected.
            string body = System.Text.RegularExpressions.Regex.Replace(n.Substring(3).ToLowerInvariant(), "[0-9_]+$", "");   // 끝의 번호·밑줄 제거
            if (body.Length == 0) return false;
            // 날짜 조각(예 txtST_Y, txtED_YY, txtBanYY)은 수치 아님 — 꼬리가 yy/mm/dd/yr/y/m/d 인 짧은 이름은 제외
            if (System.Text.RegularExpressions.Regex.IsMatch(body, @"^(st|ed|fr|to|ib|pb|chk|b|t|f)?(yy|mm|dd|yr|y|m|d)$"))
                return false;

            bool longOk = false;
            string rest = body;
            foreach (string kw in LongNum)
                if (rest.Contains(kw)) { longOk = true; rest = rest.Replace(kw, "|"); }   // 긴 키워드는 비켜두고
            // Exclusion wins over Num words; LongNum words only survive because they were masked
            // above.
            foreach (string x in Exc)
                if (rest.Contains(x)) return false;                                      // 제외어는 결정적
            if (longOk) return true;                                                     // 금액·잔고류는 바로 채택
            // Num words are plain substrings, so short ones like "ga" or "ea" match inside longer
            // words that have no exclusion word.
            foreach (string k in Num)
                if (rest.Contains(k)) return true;
            return false;
        }

        /// <summary>폼의 모든 텍스트박스를 순회하며 수치 박스는 우측정렬.</summary>
        public static void Apply(Control root)
        {
            if (root == null) return;
            foreach (Control c in root.Controls)
            {
                // Skips multiline and password boxes and boxes already right-aligned, so repeated
                // calls change nothing.
                if (c is TextBox tb && !tb.Multiline && !tb.UseSystemPasswordChar && tb.PasswordChar == 0
                    && tb.TextAlign != HorizontalAlignment.Right && IsNumericName(c.Name))
                    tb.TextAlign = HorizontalAlignment.Right;
                // Recurses into containers, since textboxes on panels or tabs are not direct
                // children of the form.
                if (c.HasChildren) Apply(c);
            }
        }
    }
}

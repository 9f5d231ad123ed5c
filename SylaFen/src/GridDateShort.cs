using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SylaFen
{
    // 메인 표시격자의 "yyyy-MM-dd" / "yyyy-MM-dd HH:mm:ss" 날짜를 격자에서만 앞 2자리(세기)를 떼어 표시해 칼럼 폭을 줄인다.
    // 10~30자 문자열 안의 19xx/20xx 로 시작하는 날짜 모양만 줄인다. 두 자리 연도는 그대로.
    // 저장값은 건드리지 않고 읽기 전용 칸의 격자 출력만 바꾼다.
    // 정해진 화면은 화면 이름으로 가려 4자리 날짜를 그대로 두며, 실패해도 사용자 작업을 멈추지 않는다.
    public static class GridDateShort
    {
        // yyyy-MM-dd 또는 yyyy-MM-dd HH:mm:ss 를 yy-MM-dd(HH:mm:ss) 로.
        private static readonly Regex YmdRx = new Regex(@"(?<![0-9])(?:19|20)([0-9]{2}-[0-9]{2}-[0-9]{2})(?![0-9])", RegexOptions.Compiled);

        /// <summary>
        /// Strings shorter than 10 or longer than 30 characters are returned unchanged; a date run
        /// into other digits is not matched. Example: "2024-03-05 10:00:00" becomes "24-03-05
        /// 10:00:00".
        /// </summary>
        public static string Shorten(string s)
        {
            if (s == null || s.Length < 10 || s.Length > 30) return s;
            return YmdRx.Replace(s, "$1");
        }

        // 4자리 날짜를 그대로 보여야 하는 화면 — 폼 형식 이름이나 Name 으로 찾는다.
        static readonly HashSet<string> FullDateForms = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "frmTAXTRANS_01", "frmTaxTrans_02",
            "frmCARTAXTRANS_01", "frmCARTAXTRANS_02",
            "frmTAXBATCH_01", "frmTaxBatch_02",
            "frmTAXBATCH_03", "frmCARTAXBATCH_01", "frmCARTAXBATCH_02",
            "frmSEG2300", "frmSEG2301", "frmSEG2302",
            "frmSEG2400", "frmSEG2401",
            "frmCAR2300", "frmCAR2400",
        };
        public static bool KeepFull(DataGridView dgv)
        {
            var frm = dgv?.FindForm();
            // A match on either the form's type name or its Name is enough, ignoring case.
            return frm != null && (FullDateForms.Contains(frm.GetType().Name) || FullDateForms.Contains(frm.Name ?? ""));
        }

        public static string ShortenFor(DataGridView dgv, string s)
        {
            return KeepFull(dgv) ? s : Shorten(s);
        }

        public static void Attach(DataGridView dgv)
        {
            if (dgv == null) return;
            dgv.CellFormatting -= OnCellFormatting;
            dgv.CellFormatting += OnCellFormatting;
        }

        static void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var dgv = sender as DataGridView;
            if (dgv == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= dgv.Columns.Count) return;
            // A cell is shortened when either the whole grid or its column is read-only.
            if (!dgv.ReadOnly && !dgv.Columns[e.ColumnIndex].ReadOnly) return;   // 읽기전용(메인 표시격자)만. 입력칸은 건드리지 않는다
            if (KeepFull(dgv)) return;                                // 4자리 날짜를 유지하는 화면
            try
            {
                if (e.Value is string s)
                {
                    string t = Shorten(s);
                    // FormattingApplied is set only when the text changed, so unchanged values
                    // keep normal formatting.
                    if (t != s) { e.Value = t; e.FormattingApplied = true; }
                }
                else if (e.Value is DateTime dt)
                {
                    var fmt = e.CellStyle?.Format ?? "";
                    // DateTime values are shortened only when the column format contains
                    // yyyy-MM-dd; other formats and cells without a format are left as they are.
                    if (fmt.Contains("yyyy-MM-dd"))
                    { e.Value = dt.ToString(fmt.Replace("yyyy-MM-dd", "yy-MM-dd")); e.FormattingApplied = true; }
                }
            }
            catch { }
        }
    }
}

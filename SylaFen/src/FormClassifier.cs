using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>[의도] 폼이 자료 입력 폼인지 판정한다.
    /// 폼 타입 이름 또는 Tag 가 입력 폼 목록에 있으면 입력 폼.</summary>
    public static class FormClassifier
    {
        // [의도] 폼 타입 이름 / Tag 비교(대소문자 무시) — HashSet OrdinalIgnoreCase.
        private static readonly HashSet<string> _inputForms = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            // 매출/매입/입고 등 입력 폼
            "FRMSALE018", "FRMSALE019", "FRMSALE022", "FRMSALE026",
            "FRMBUY018", "FRMBUY019", "FRMBUY022", "FRMBUY026",
            "FRMBUYE022",
            "FRMSALE320", "FRMBUY320", "FRMIBGO320", "FRMSEG2300",
            "FRMSEG2301", "FRMSEG2302", "FRMSEG2400", "FRMSEG2401",
            "FRMDN0020", "FRMDN0019", "FRMDN00201", "FRMDN0092", "FRMDN0093",
            "FRMDN0021", "FRMDN0022", "FRMDN0023", "FRMDN0025",
            "FRMDN0026", "FRMDN0030", "FRMDN0050", "FRMDN0051",
            "FRMDN0060", "FRMDN0061", "FRMDN0062", "FRMDN0064",
            "FRMDN0065", "FRMDN0070", "FRMDN0071", "FRMDN0211",
            "FRMDN1800", "FRMDN1801", "FRMDNTT1800", "FRMDNTT1801", "FRMDN3100", "FRMDN940",

            // 입력 폼(장부/세금 자료)
            "FRMGA002", "FRMGA003", "FRMGA004", "FRMGA006", "FRMGA008",
            "FRMGA1200", "FRMMAGAM", "FRMRECOVERY",

            // 입력 폼(회계)
            "FRMPBS001", "FRMPBS002", "FRMPBS003",

            // 입력 폼(차량)
            "FRMCAR0061", "FRMCAR0064", "FRMCAR1150", "FRMCAR1151",
            "FRMCAR1200", "FRMCAR1207", "FRMCAR2100", "FRMCAR2102",
            "FRMCAR2300", "FRMCAR2400", "FRMCAR1400",
            "FRMCARMAGAM", "FRMCARRECOVERY",
            "FRMCARTAXBATCH_01", "FRMCARTAXBATCH_02", "FRMCARTAXBATCH_03",
            "FRMCARTAXTRANS_01", "FRMCARTAXTRANS_02",

            // 입력 폼(차량매출/매입)
            "FRMCARSALE023", "FRMCARSALE024", "FRMCARBUY003",
        };

        /// <summary>폼이 입력 폼인지 판정한다.
        /// 타입 Name 또는 Tag 가 _inputForms 집합에 있으면 입력 폼으로 판정.</summary>
        public static bool IsInputForm(Form owner)
        {
            if (owner == null) return false;
            try
            {
                // Matches on the runtime type name only, without namespace, ignoring case.
                string name = owner.GetType().Name;
                if (_inputForms.Contains(name)) return true;
                // Tag lets another form class be counted as an input form; a Tag that is not a
                // string is ignored.
                string tag = owner.Tag as string;
                if (tag != null && _inputForms.Contains(tag)) return true;
            }
            catch { /* 분류 실패 시 false 반환 */ }
            return false;
        }
    }
}

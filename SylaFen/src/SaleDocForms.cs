using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 매출 출력 문서(거래명세서·납품서·출고지시서·견적서)의 양식과 용지.
    ///   · 업체 기본: 운영설정(WJ001) FORM_문서 = 양식 번호, KIND_문서 = 1 그림양식 / 2 전산폼지
    ///   · 이 PC: 레지스트리 PRINTFORM\문서 의 FORM·KIND(비면 업체 기본 따름)와 양식별 여백보정(mm)
    /// 1 그림양식은 양식까지 그려 미리보기를 먼저 띄우고, 2 전산폼지는 내용만 찍어 바로 인쇄한다.
    /// </summary>
    public static class SaleDocForms
    {
        public enum FormKind { Drawn, PrePrinted }

        public sealed class FormDef
        {
            public string Code { get; }
            public string Title { get; }
            /// <summary>명세서 양식으로 찍는 납품서 양식(A4명세서) — Code 가 거래명세서 양식 번호.</summary>
            public bool AsStmt { get; }
            /// <summary>콤보 표시: 양식 번호로 시작한다(운영설정은 첫 글자로 고른다).</summary>
            public string Display => Code + "  " + Title;
            public FormDef(string code, string title, bool asStmt = false) { Code = code; Title = title; AsStmt = asStmt; }
        }

        public sealed class DocType
        {
            public string Key { get; }
            public string Name { get; }
            public FormDef[] Forms { get; }
            public DocType(string key, string name, params FormDef[] forms) { Key = key; Name = name; Forms = forms; }
        }

        public static readonly DocType[] Types =
        {
            new DocType("STMT", "거래명세서",
                new FormDef("1", "거래명세표 기본"),
                new FormDef("2", "거래명세표 (공급받는자·공급자 보관용)"),
                new FormDef("3", "거래명세서 A5 세로"),
                new FormDef("4", "지정양식 4번 (7칸, 두 묶음)"),
                new FormDef("5", "지정양식 5번 (9칸, 두 묶음)"),
                new FormDef("6", "지정양식 6번 (9칸, 한 묶음)")),
            new DocType("NAP", "납품서",
                new FormDef("1", "납품서"),
                new FormDef("2", "A4명세서 (공급받는자·공급자 보관용)", true),
                new FormDef("4", "A4명세서 지정양식 4번", true),
                new FormDef("5", "A4명세서 지정양식 5번", true),
                new FormDef("6", "A4명세서 지정양식 6번", true)),
            new DocType("CHULGO", "출고지시서",
                new FormDef("1", "출고지시서")),
            new DocType("QUOTE", "견적서",
                new FormDef("1", "견적서")),
        };

        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\PRINTFORM\";

        public static DocType? TypeOf(string type)
        {
            foreach (var t in Types)
                if (string.Equals(t.Key, type, StringComparison.OrdinalIgnoreCase)) return t;
            return null;
        }

        /// <summary>문서의 양식 정의(없으면 null).</summary>
        public static FormDef? Find(string type, string code)
        {
            var t = TypeOf(type);
            if (t == null || string.IsNullOrEmpty(code)) return null;
            foreach (var f in t.Forms) if (f.Code == code) return f;
            return null;
        }

        // ── 운영설정 키 ──
        public static string SettingKey(string type) => "FORM_" + (type ?? "").ToUpperInvariant();
        public static string KindKey(string type) => "KIND_" + (type ?? "").ToUpperInvariant();

        /// <summary>업체 기본 양식 번호(운영설정, 없거나 맞지 않으면 첫 양식).</summary>
        public static string CompanyForm(string type)
        {
            string v = AppSetting.Get(SettingKey(type)).Trim();
            if (v.Length > 0 && Find(type, v.Substring(0, 1)) != null) return v.Substring(0, 1);
            return TypeOf(type)?.Forms[0].Code ?? "1";
        }

        /// <summary>업체 기본 용지(운영설정 '2' = 전산폼지, 그 외 그림양식).</summary>
        public static FormKind CompanyKind(string type) =>
            AppSetting.Get(KindKey(type)).Trim().StartsWith("2") ? FormKind.PrePrinted : FormKind.Drawn;

        public static string KindName(FormKind k) => k == FormKind.PrePrinted ? "2 전산폼지" : "1 그림양식";

        // ── 이 PC 값 ──
        public static string PcForm(string type) => RegGet(type, "FORM");
        public static string PcKind(string type) => RegGet(type, "KIND");
        public static bool SavePcForm(string type, string code) => RegSet(type, "FORM", code ?? "");
        public static bool SavePcKind(string type, string kind) => RegSet(type, "KIND", kind ?? "");

        /// <summary>실제 쓰는 양식: 이 PC 값(유효할 때) → 업체 기본.</summary>
        public static string Selected(string type)
        {
            string pc = PcForm(type);
            if (pc.Length > 0 && Find(type, pc) != null) return pc;
            return CompanyForm(type);
        }

        /// <summary>실제 쓰는 용지: 이 PC 값('1'/'2') → 업체 기본.</summary>
        public static FormKind KindOf(string type)
        {
            string pc = PcKind(type);
            if (pc == "1") return FormKind.Drawn;
            if (pc == "2") return FormKind.PrePrinted;
            return CompanyKind(type);
        }

        public static bool IsPrePrinted(string type) => KindOf(type) == FormKind.PrePrinted;

        /// <summary>납품서 양식이 A4명세서면 그 명세서 양식 번호, 납품서(1)면 null.</summary>
        public static string? NapStmtForm()
        {
            string f = Selected("NAP");
            return Find("NAP", f)?.AsStmt == true ? f : null;
        }

        /// <summary>매출 화면 납품서 버튼 이름 — 양식에 따라 납품서인쇄 / A4명세서인쇄.</summary>
        public static string NapButtonText() => NapStmtForm() == null ? "납품서인쇄" : "A4명세서인쇄";

        // ── 여백보정(mm, 이 PC · 문서 · 양식별) ──
        public static void GetOffsetMm(string type, string code, out decimal x, out decimal y)
        {
            x = ParseMm(RegGet(type, "OFFX_" + code));
            y = ParseMm(RegGet(type, "OFFY_" + code));
        }

        public static bool SaveOffsetMm(string type, string code, decimal x, decimal y) =>
            RegSet(type, "OFFX_" + code, x.ToString("0.0", CultureInfo.InvariantCulture))
            && RegSet(type, "OFFY_" + code, y.ToString("0.0", CultureInfo.InvariantCulture));

        private static decimal ParseMm(string s)
        {
            if (!decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var v)) return 0m;
            return Math.Max(-20m, Math.Min(20m, v));
        }

        /// <summary>쪽마다 그리기 전에 이 PC 의 여백보정만큼 원점을 옮긴다(먼저 붙인 처리기가 먼저 돈다).</summary>
        public static void AttachOffset(PrintDocument doc, string type)
        {
            if (doc == null) return;
            doc.PrintPage += (s, e) =>
            {
                try
                {
                    GetOffsetMm(type, Selected(type), out var x, out var y);
                    if (x == 0m && y == 0m) return;
                    // 기본 단위(1/100 inch) 기준: 1mm = 100/25.4
                    e.Graphics.TranslateTransform((float)x * 100f / 25.4f, (float)y * 100f / 25.4f);
                }
                catch (Exception ex) { ErrorLogger.Log("SaleDocForms.AttachOffset", ex); }
            };
        }

        /// <summary>단면 인쇄 강제(프린터가 지원하지 않으면 무시).</summary>
        public static void ForceSimplex(PrintDocument pd)
        {
            try { if (pd.PrinterSettings.CanDuplex) pd.PrinterSettings.Duplex = Duplex.Simplex; } catch { }
        }

        /// <summary>전산폼지면 바로 인쇄(true), 그림양식이면 미리보기(false — 인쇄는 미리보기의 인쇄 단추로).</summary>
        public static bool Output(Form owner, PrintDocument doc, string type, string previewTitle)
        {
            if (IsPrePrinted(type))
            {
                AppGlobals.PrintDoc(doc);
                return true;
            }
            using (var prev = new PrintPreviewDialog())
            {
                prev.Document = doc;
                prev.WindowState = FormWindowState.Maximized;
                prev.Text = previewTitle;
                AppGlobals.HookPreviewPrintButton(prev, doc);
                prev.ShowDialog(owner);
            }
            return false;
        }

        /// <summary>출력 환경설정 메뉴: 프린터 설정 / 이 PC 양식·용지·여백보정 / (거래명세서) 폼지 세부조정.</summary>
        public static void ShowSetupMenu(Form owner, string type)
        {
            var menu = new ContextMenuStrip { Font = new Font("굴림", 9f, FontStyle.Bold) };
            menu.Items.Add("프린터 설정", null, (s, e) => AppGlobals.ShowPrinterSetupDialog(owner));
            menu.Items.Add("이 PC 양식·용지·여백보정", null, (s, e) =>
            {
                using (var dlg = new PrintOffsetDialog(type)) dlg.ShowDialog(owner);
            });
            if (string.Equals(type, "STMT", StringComparison.OrdinalIgnoreCase))
                menu.Items.Add("폼지 세부조정", null, (s, e) =>
                {
                    using (var dlg = new StmtTuneDialog(owner)) dlg.ShowDialog(owner);
                });
            menu.Closed += (s, e) => owner?.BeginInvoke(new Action(menu.Dispose));
            menu.Show(Cursor.Position);
        }

        private static string RegGet(string type, string name)
        {
            try
            {
                using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT + (type ?? "").ToUpperInvariant());
                return Convert.ToString(k?.GetValue(name), CultureInfo.InvariantCulture)?.Trim() ?? "";
            }
            catch (Exception ex) { ErrorLogger.Log("SaleDocForms.RegGet", ex); return ""; }
        }

        private static bool RegSet(string type, string name, string value)
        {
            try
            {
                using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT + (type ?? "").ToUpperInvariant());
                if (k == null) return false;
                k.SetValue(name, value ?? "", RegistryValueKind.String);
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("SaleDocForms.RegSet", ex); return false; }
        }
    }
}

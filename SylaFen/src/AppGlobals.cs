using System;
using System.Reflection;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace SylaFen
{
    // =========================================================
    // 전역 변수 클래스
    // =========================================================
    public static class AppGlobals
    {
        // 앱 아이콘 — favicon.ico 를 임베디드 리소스(SylaFen.favicon.ico)에서
        // 직접 로드(파일 경로 의존 X).
        private static System.Drawing.Icon _appIcon;
        private static bool _appIconTried;
        public static System.Drawing.Icon AppIcon
        {
            get
            {
                // The flag is set before loading, so a missing or broken resource is tried only
                // once and the getter returns null from then on.
                if (!_appIconTried) {
                    _appIconTried = true;
                    try {
                        using (Stream st = Assembly.GetExecutingAssembly()
                            .GetManifestResourceStream("SylaFen.favicon.ico"))
                            if (st != null) _appIcon = new System.Drawing.Icon(st);
                    } catch { /* 무시 */ }
                }
                return _appIcon;
            }
        }

        public static bool IsStore;
        public const bool TempOpenAdminUi = true;
        private const string REG_PRINTER = @"SOFTWARE\QUATAFEN\SETTINGS\PRINTER";

        /// <summary>관리자 계정(사원코드 QUATAFEN) 여부. 매장 로그인이면 false.</summary>
        public static bool IsQuatafen
        {
            get
            {
                // A store login is never the admin account, even when its employee code is
                // QUATAFEN. For head-office logins the code is matched after trimming and ignoring
                // case.
                if (!IsStore)
                    return string.Equals((EmpCd ?? "").Trim(), "QUATAFEN", StringComparison.OrdinalIgnoreCase);
                return false;
            }
        }

        /// <summary>권한 조회용 사원코드 (관리자·매장 로그인은 빈 값)</summary>
        public static string PermEmpCd
        {
            get
            {
                // Only regular head-office employees get their code for permission lookups. Admin
                // and store logins get an empty string.
                if (!IsQuatafen && !IsStore) return EmpCd;
                return "";
            }
        }

        private static string _posNo = null;
        public static string       PosNo      // PC 이름(최대 10자, 대문자)
        {
            get
            {
                // The value is worked out once and cached. For example, "store-pc-0123" becomes
                // "STORE-PC-0".
                if (_posNo == null)
                {
                    string machine = Environment.MachineName.Trim();
                    if (machine.Length > 10)
                        machine = machine.Substring(0, 10);
                    _posNo = machine.ToUpper();
                }
                return _posNo;
            }
        }
        public static string       SaCD       // 직원 코드 (EmpCd가 정식 이름 — SaCD는 호환용)
        {
            get { return EmpCd; }
            set { EmpCd = value; }
        }
        public static string DbServer         // 본사 DB 서버 주소
        {
            get { return MainDbDataSource; }
        }
        public static string       AppVersion = Application.ProductVersion; // 프로그램 버전

        // =========================================================
        // 로그인 정보 변수
        // =========================================================
        public static string EmpCd            = "";   // 직원 코드
        public static string SaNm             = "";   // 직원 이름
        public static string CustId           = "";   // 총판 ID
        public static string SaupCd           = "0000"; // 사업장 코드
        public static string SaupNm           = "";   // 사업장 이름
        public static string DbGubun          = "";   // 로그인 시 선택한 지사명

        // =========================================================
        // 본사 DB 접속정보
        // =========================================================
        public static string MainDbDataSource = "";   // 서버 주소
        public static string MainDbCatalog    = "";   // Catalog
        public static string MainDbDatabase   = "";   // 데이터베이스 이름 (연결 문자열에 사용)
        public static string MainDbProvider   = "";   // Provider
        public static string MainDbUid        = "";   // 로그인 ID
        public static string MainDbPwd        = "";   // 로그인 PW
        public static string MainDbSecurity   = "";   // 보안 방식 SSPI/TRUE/FALSE

        // DB별(uid/pwd/security) 연결 문자열 빌더 — SSPI/TRUE 이면 Windows 통합 인증.
        public static string BuildMainConnectionString(string dataSource, string database, string uid, string pwd, string security)
        {
            string sec = (security ?? "").ToUpper();
            // Only "SSPI" or "TRUE", in any case, switch to integrated security, and then uid and
            // pwd are ignored. Any other value, including empty or null, uses User Id and
            // Password. The values are put into the string as they are, without escaping.
            if (sec == "SSPI" || sec == "TRUE")
                return $"Server={dataSource};Database={database};" +
                       $"Integrated Security=True;TrustServerCertificate=True;Connect Timeout=30;" +
                       $"Encrypt=False;Pooling=True;Min Pool Size=2;Max Pool Size=100;Application Name=SylaFen;";
            return   $"Server={dataSource};Database={database};" +
                     $"User Id={uid};Password={pwd};TrustServerCertificate=True;Connect Timeout=30;" +
                     $"Encrypt=False;Pooling=True;Min Pool Size=2;Max Pool Size=100;Application Name=SylaFen;";
        }
        // 본사 DB 연결 문자열 (DataSource + Database)
        public static string MainDbConnectionString => BuildMainConnectionString(MainDbDataSource, MainDbDatabase,
            MainDbUid, MainDbPwd, MainDbSecurity);

        // =========================================================
        // 근무DB 사업장 정보 변수
        // =========================================================
        public static string LogBuseCd        = "";   // 소속 코드 (부서코드)
        public static string LogBuseNm        = "";   // 소속 이름 (부서명)
        public static string CarSaupCD        = "";   // 사업장 코드
        public static string CarSaupNm        = "";   // 사업장 이름
        public static string LogCustCd        = "";   // 브랜드 코드
        public static string LogCustNm        = "";   // 브랜드 이름
        public static string LogIBGoGb        = "";   // 입출고 유형 구분
        public static string LogSaleGb        = "";   // 근무조 영업방침 구분
        public static int       LogScope      = 0;    // 접근 권한 범위

        public static int       BonChk        = 0;    // ERP20 DB 접속 여부 (1=접속, 0=안함)
        public static string    BonCustCd     = "";   // ERP20 브랜드코드
        public static string    BonDatabase   = "";   // ERP20 데이터베이스

        public static string    ComIp         = "";   // PC IP 주소
        public static string    ComName       = "";   // 컴퓨터 이름

        // =========================================================
        // 프로그램 간 공유 값
        // =========================================================
        public static string    SelectedPrinterName = "";   // 출력할 프린터 이름 (레지스트리에서 불러옴)
        public static string    PopCustCd     = "";   // 필터 대상 브랜드 코드
        public static string    PopCustNm     = "";   // 브랜드 이름
        public static string    PopJpCd       = "";   // 매출자료 마지막 작업일자 (YYYYMMDD 8자리)
        public static string    PopJpNm       = "";   // 사용자 ID
        public static string    PopYmd        = "";   // 로그인 일자 (YYYYMMDD 8자리)

        // -----------------------------------------------------------------
        // 회원 정보 전역 변수
        // -----------------------------------------------------------------
        public static string    MemCd         = "";      // 회원번호
        public static string    MemNm         = "";      // 회원 이름
        public static string    MemTel1       = "";      // 전화번호1
        public static string    MemTel2       = "";      // 전화번호2
        public static string    MemAddr       = "";      // 주소
        public static string    MemChk        = "FALSE"; // 에약발행 팝업 구분

        // -----------------------------------------------------------------
        // 사업장·매장 등록 도움말 주소 입력값
        // -----------------------------------------------------------------
        public static string    PopAddrZip    = "";      // 우편번호
        public static string    PopAddrRoad   = "";      // 도로명 주소
        public static string    PopAddrDetail = "";      // 건물명

        // 프로그램 전체 정보초기화
        public static void ClearAll()
        {
            EmpCd            = "";
            SaNm             = "";
            CustId           = "";
            IsStore          = false;
            SaupCd           = "0000";
            SaupNm           = "";
            DbGubun          = "";
            MainDbDataSource = "";
            MainDbCatalog    = "";
            MainDbDatabase   = "";
            MainDbProvider   = "";
            MainDbUid        = "";
            MainDbPwd        = "";
            MainDbSecurity   = "";
            LogBuseCd        = "";
            LogBuseNm        = "";
            CarSaupCD        = "";
            CarSaupNm        = "";
            LogCustCd        = "";
            LogCustNm        = "";
            LogIBGoGb        = "";
            LogSaleGb        = "";
            LogScope         = 0;
            // Besides the fields, ClearAll also resets the scope column and BonsaDb state held
            // elsewhere, so a later login does not inherit them. MemCd..MemChk and
            // SelectedPrinterName are not reset here.
            SylaFen.Core.Data.ScopeCol.Sacd = "sacd_030";
            BonChk           = 0;
            BonCustCd        = "";
            BonDatabase      = "";
            BonsaDb.Reset();
            ComIp            = "";
            ComName          = "";
            PopCustCd        = "";
            PopCustNm        = "";
            PopJpCd          = "";
            PopJpNm          = "";
            PopYmd           = "";
            PopAddrZip       = "";
            PopAddrRoad      = "";
            PopAddrDetail    = "";
        }

        // 프린터 이름 저장
        public static void SavePrinterName(string printerName)
        {
            SelectedPrinterName = printerName;
            try
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_PRINTER)!;
                key.SetValue("PrinterName", printerName, RegistryValueKind.String);
            }
            catch { }
        }

        // 프린터 이름 불러오기
        public static void LoadPrinterName()
        {
            try
            {
                using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_PRINTER);
                if (key == null) return;
                object? printerName = key.GetValue("PrinterName");
                // If the key or value is missing, SelectedPrinterName keeps its current value.
                if (printerName != null) SelectedPrinterName = printerName.ToString()!;

            }
            catch { }
        }

        /// <summary>폼별 출력 설정 키(레지스트리 MENU 하위).
        /// 우선순위: ① 폼 Tag 첫 토큰(공백 앞) ② 없으면 폼 Name ③ Name도 비어 있으면 클래스명.
        /// 결과는 대문자로 돌려준다.</summary>
        public static string ProgIdOf(Form frm)
        {
            if (frm == null) return "";
            string t = ((frm.Tag as string) ?? "").Trim();
            if (t.Length > 0)
            {
                // Only the first space-separated token of Tag is used. For example, Tag "sal010
                // Sales" gives "SAL010". A Tag that starts with a space is trimmed first, so sp is
                // never 0 after the Trim.
                int sp = t.IndexOf(' ');
                if (sp > 0) t = t.Substring(0, sp);
                return t.Trim().ToUpperInvariant();
            }
            string n = (frm.Name ?? "").Trim();
            // An empty Name falls back to the class name, so a form never yields an empty key.
            // Only a null form returns "".
            if (n.Length == 0) n = frm.GetType().Name;
            return n.ToUpperInvariant();
        }

        /// <summary>폼별 프린터 저장. 전역 기본 키(PrinterName)도 함께 갱신한다.</summary>
        public static void SavePrinterName(string printerName, Form owner)
        {
            SavePrinterName(printerName);
            string id = ProgIdOf(owner);
            // A null owner gives an empty id. The global printer is still saved, but no per-form
            // value is written.
            if (id.Length == 0) return;
            try
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(
                    @"SOFTWARE\QUATAFEN\SETTINGS\PRINTER\MENU")!;
                key.SetValue(id, printerName ?? "", RegistryValueKind.String);
            }
            catch { }
        }

        /// <summary>해당 폼 전용 프린터명 조회. 미지정이면 전역값으로 폴백.</summary>
        public static string PrinterFor(Form owner)
        {
            string id = ProgIdOf(owner);
            if (id.Length > 0)
            {
                try
                {
                    using RegistryKey key = Registry.CurrentUser.OpenSubKey(
                        @"SOFTWARE\QUATAFEN\SETTINGS\PRINTER\MENU");
                    string v = key?.GetValue(id)?.ToString();
                    // A blank per-form value counts as unset and falls back to the global printer.
                    // Registry errors are ignored the same way.
                    if (!string.IsNullOrWhiteSpace(v)) return v.Trim();
                }
                catch { }
            }
            return SelectedPrinterName;
        }

        /// <summary>해당 폼의 프린터로 PrintDocument의 PrinterSettings를 맞춘다(인쇄 직전 1줄 호출).
        /// 설정에 실패하면 기존 프린터를 그대로 쓴다.</summary>
        public static void ApplyPrinter(PrintDocument pd, Form owner)
        {
            if (pd == null) return;
            string want = PrinterFor(owner);
            // An empty name leaves the document's current printer in place. An invalid name is
            // also ignored when the setter throws.
            if (string.IsNullOrWhiteSpace(want)) return;
            try { pd.PrinterSettings.PrinterName = want; } catch { }
        }

        // ── 프린터 설정 다이얼로그 ───────────
        /// <summary>프린터를 선택해 폼별로 저장</summary>
        public static void ShowPrinterSetupDialog(Form owner)
        {
            // 옵션형 다이얼로그 사용
            try
            {
                // With no installed printers, or if the option dialog throws, this falls through
                // to the standard PrintDialog. That path saves only the global printer, not the
                // per-form one.
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    using (PrintOptionsDialog dlg = new PrintOptionsDialog(PrinterFor(owner), 0, true))
                    {
                        if (dlg.ShowDialog(owner) == DialogResult.OK)
                            SavePrinterName(dlg.PrinterName, owner);
                    }
                    // After the option dialog has been shown, this returns whatever the user
                    // answered, so the fallback dialog never opens as well.
                    return;
                }
            }
            catch (Exception layEx) { ErrorLogger.Log("AppGlobals.ShowPrinterSetupDialog.opt", layEx); }
            try
            {
                using (PrintDialog dlg = new PrintDialog { UseEXDialog = true })
                {
                    if (!string.IsNullOrEmpty(SelectedPrinterName))
                        try { dlg.PrinterSettings.PrinterName = SelectedPrinterName; } catch { }
                    if (dlg.ShowDialog(owner) == DialogResult.OK)
                        SavePrinterName(dlg.PrinterSettings.PrinterName);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("AppGlobals.ShowPrinterSetupDialog", ex); }
        }

        // 미리보기창 인쇄 버튼 교체 + 용지 방향/출력설정 버튼 추가
        public static void HookPreviewPrintButton(PrintPreviewDialog prev, PrintDocument pd)
        {
            try
            {
                // 미리보기창 인쇄 버튼 Click → 인쇄 옵션 다이얼로그 → 승인시 인쇄
                ToolStrip? tsInner = null;
                foreach (var cObj in prev.Controls)
                    if (cObj is ToolStrip t) { tsInner = t; break; }
                // Mono's preview has a ToolBar instead, whose own print button (Tag 0) does nothing: the
                // buttons below are made on a ToolStrip of their own, not shown, and that button clicks theirs.
                ToolBar? bar = prev.Controls.OfType<ToolBar>().FirstOrDefault();
                if (tsInner == null && bar != null)
                {
                    tsInner = new ToolStrip(new ToolStripButton());
                    bar.ButtonClick += (s, e) => { if (Equals(e.Button.Tag, 0)) tsInner.Items["wjPrintBtn"]?.PerformClick(); };
                }
                if (tsInner == null || tsInner.Items.Count == 0) return;

                int printIdx = -1;
                ToolStripButton? printOri = null;
                // The first ToolStripButton on the preview toolbar is taken to be the print
                // button. If none is found, the toolbar is left unchanged.
                for (int i = 0; i < tsInner.Items.Count; i++)
                    if (tsInner.Items[i] is ToolStripButton tb) { printIdx = i; printOri = tb; break; }
                if (printOri == null || printIdx < 0) return;

                // 원본 인쇄 버튼을 같은 모양의 새 버튼으로 교체
                ToolStripButton print = new ToolStripButton();
                print.Image = printOri.Image;
                print.ImageScaling = printOri.ImageScaling;
                print.ImageAlign = printOri.ImageAlign;
                print.ImageTransparentColor = printOri.ImageTransparentColor;
                print.DisplayStyle = printOri.DisplayStyle;
                print.Text = printOri.Text;
                print.ToolTipText = string.IsNullOrEmpty(printOri.ToolTipText) ? "인쇄" : printOri.ToolTipText;
                print.Name = "wjPrintBtn";
                print.AutoSize = printOri.AutoSize;
                print.Click += (sender, e) =>
                {
                    try
                    {
                        if (ShowPrintDialogWithRange(pd, prev))
                            PrintDoc(pd);
                    }
                    catch (Exception pex)
                    {
                        MessageBox.Show("인쇄 오류: " + pex.Message, "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                };
                // The original print button is removed and a copy is put in its place, so its
                // built-in click handler no longer runs. The new button goes through the option
                // dialog instead, and keeps the same index so the rest of the toolbar stays where
                // it was.
                tsInner.Items.RemoveAt(printIdx);
                tsInner.Items.Insert(printIdx, print);

                // 등록된 출력 설정이 없으면 활성 메뉴 폼 기준 키로 저장값을 적용한다.
                bool found = PrintOrientationStore.TryGet(pd, out string oriKey, out bool suppressPrompt);
                if (!found)
                {
                    oriKey = PrintOrientationStore.KeyOf(PrintOrientationStore.ActiveMenuForm());
                    suppressPrompt = false;
                    PrintOrientationStore.ApplyKey(pd, oriKey);
                }
                if (!suppressPrompt)
                {
                    // 가로/세로 전환 버튼 — 값은 메뉴별로 저장해 다음 인쇄에도 적용
                    ToolStripButton ori = new ToolStripButton();
                    ori.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    ori.Text = pd.DefaultPageSettings.Landscape ? "용지 : 가로" : "용지 : 세로";
                    ori.ToolTipText = "가로/세로 전환 — 이 메뉴에 저장되어 다음 인쇄에도 적용됩니다";
                    ori.Name = "wjOrientBtn";
                    ori.Font = new System.Drawing.Font(tsInner.Font, FontStyle.Bold);
                    ToolStripButton oriBtn = ori;
                    oriBtn.Click += (sender, e) =>
                    {
                        try
                        {
                            bool ls = !pd.DefaultPageSettings.Landscape;
                            pd.DefaultPageSettings.Landscape = ls;
                            PrintOrientationStore.Save(oriKey, ls);   // 메뉴별 저장 → 다음 인쇄에 그대로 적용
                            oriBtn.Text = ls ? "용지 : 가로" : "용지 : 세로";
                            prev.PrintPreviewControl.InvalidatePreview();
                        }
                        catch (Exception oex) { ErrorLogger.Log("AppGlobals.HookPreviewPrintButton.Orient", oex); }
                    };
                    // The separator and the orientation button go straight after the print button
                    // (index +1 and +2). The setup button goes at +3, so these inserts must keep
                    // this order.
                    tsInner.Items.Insert(printIdx + 1, new ToolStripSeparator());
                    tsInner.Items.Insert(printIdx + 2, oriBtn);

                    // 그리드 출력 공급처가 있으면 "출력설정" 버튼 추가
                    if (PrintOrientationStore.TryGetGrid(pd, out DataGridView? pSetupDgv, out _))
                    {
                        ToolStripButton setupOri = new ToolStripButton();
                        setupOri.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        setupOri.Text = "출력설정";
                        setupOri.ToolTipText = "용지 방향과 인쇄할 칼럼 선택 — 이 메뉴에 저장되어 다음 인쇄에도 적용됩니다";
                        setupOri.Name = "wjPrintSetupBtn";
                        setupOri.Font = new System.Drawing.Font(tsInner.Font, FontStyle.Bold);
                        ToolStripButton setupBtn = setupOri;
                        setupBtn.Click += (sender, e) =>
                        {
                            try
                            {
                                // The orientation label and preview are refreshed only when the
                                // setup form reports a change.
                                if (PrintSetupForm.Run(prev, pd))
                                {
                                    oriBtn.Text = pd.DefaultPageSettings.Landscape ? "용지 : 가로" : "용지 : 세로";
                                    prev.PrintPreviewControl.InvalidatePreview();
                                }
                            }
                            catch (Exception sex) { ErrorLogger.Log("AppGlobals.HookPreviewPrintButton.Setup", sex); }
                        };
                        tsInner.Items.Insert(printIdx + 3, setupBtn);
                    }
                }

                // 등록된 출력 설정이 있고 옵션을 숨기지 않는 경우: 선택 다이얼로그(용지방향 + 인쇄/미리보기/닫기)를
                // 먼저 띄운다. 미리보기를 고르지 않으면 미리보기 창은 표시 즉시 닫힌다.
                if (found && !suppressPrompt) {
                    Form ownerF = PrintOrientationStore.ActiveMenuForm();
                    using (PrintChoiceDialog nd = new PrintChoiceDialog(
                        pd.DefaultPageSettings.Landscape,
                        string.IsNullOrWhiteSpace(pd.DocumentName) || pd.DocumentName == "document" ? "인쇄" : pd.DocumentName,
                        true))
                    {
                        nd.ShowDialog(ownerF);
                        // Any answer other than Cancel keeps the chosen orientation and saves it
                        // for this menu, even when the user then picks Print rather than Preview.
                        if (nd.Result != PrintChoiceDialog.Choice.Cancel)
                        {
                            pd.DefaultPageSettings.Landscape = nd.Landscape;
                            PrintOrientationStore.Save(oriKey, nd.Landscape);   // 다이얼로그 선택도 메뉴별 저장
                            ToolStripItem oriItem = tsInner.Items["wjOrientBtn"];
                            if (oriItem != null) oriItem.Text = nd.Landscape ? "용지 : 가로" : "용지 : 세로";
                        }
                        if (nd.Result == PrintChoiceDialog.Choice.Print)
                        {
                            try
                            {
                                // The copy count is cast to short because PrinterSettings.Copies
                                // is a short.
                                pd.PrinterSettings.Copies = (short)nd.Copies;
                                if (nd.SomePages) { pd.PrinterSettings.PrintRange = PrintRange.SomePages; pd.PrinterSettings.FromPage = nd.FromPage; pd.PrinterSettings.ToPage = nd.ToPage; }
                                else pd.PrinterSettings.PrintRange = PrintRange.AllPages;
                                PrintDoc(pd);
                            }
                            catch (Exception pex) { MessageBox.Show("인쇄 오류: " + pex.Message, "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                        }
                        // For Print or Cancel the preview is still shown by the caller. Detaching
                        // the document, making the window invisible and closing it on Shown ends
                        // it at once without rendering pages.
                        if (nd.Result != PrintChoiceDialog.Choice.Preview)
                        {
                            prev.Document = null;
                            prev.Opacity = 0;
                            prev.ShowInTaskbar = false;
                            prev.Shown += (s, e) => prev.Close();
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("AppGlobals.HookPreviewPrintButton", ex); }
        }

        // pd.Print() 실행 — 일부 페이지 범위면 범위 인쇄 컨트롤러로 감싸고, 끝나면 원래 컨트롤러 복원
        public static void PrintDoc(PrintDocument pd)
        {
            // The caller's controller is saved first and restored in finally, even if Print
            // throws, so a page-range wrapper never stays on the document.
            PrintController prev = pd.PrintController;
            try
            {
                // For a page range, a controller that passes through only FromPage..ToPage is
                // used, wrapped in a status dialog. All pages use the document's own controller,
                // except under Mono, whose preview leaves its preview controller on the document and
                // whose printed text needs pages in the default unit drawn on bitmaps.
                bool mono = Type.GetType("Mono.Runtime") != null;
                PrintController page = mono && BitmapPagePrintController.DrawsInDefaultUnit(pd)
                    ? new BitmapPagePrintController() : new StandardPrintController();
                if (pd.PrinterSettings.PrintRange == PrintRange.SomePages)
                    pd.PrintController = new System.Windows.Forms.PrintControllerWithStatusDialog(
                        new PageRangePrintController(page,
                            pd.PrinterSettings.FromPage, pd.PrinterSettings.ToPage), "인쇄");
                else if (mono)
                    pd.PrintController = page;
                pd.Print();
            }
            finally { pd.PrintController = prev; }
        }

        // 인쇄 다이얼로그 표시 (프린터·수량·인쇄범위 선택)
        public static bool ShowPrintDialogWithRange(PrintDocument pd, Form owner)
        {
            // Settings are reset on every call so a range or copy count left from an earlier print
            // does not carry over. 9999 serves as the upper page bound, since the real page count
            // is not known here.
            pd.PrinterSettings.MinimumPage = 1;
            pd.PrinterSettings.MaximumPage = 9999;
            pd.PrinterSettings.FromPage = 1;
            pd.PrinterSettings.ToPage = 9999;
            pd.PrinterSettings.PrintRange = PrintRange.AllPages;
            pd.PrinterSettings.Copies = 1;
            // 저장된 프린터로 미리 선택
            if (!string.IsNullOrEmpty(SelectedPrinterName))
                try { pd.PrinterSettings.PrinterName = SelectedPrinterName; } catch { }
            try
            {
                // The option dialog is used when at least one printer is installed. If there is
                // none, or it throws, the standard PrintDialog below is used instead.
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    using (PrintOptionsDialog opt = new PrintOptionsDialog(pd.PrinterSettings.PrinterName, 9999, false))
                    {
                        // Cancel returns false at once, so the stored printer name is left
                        // unchanged.
                        if (opt.ShowDialog(owner) != DialogResult.OK) return false;
                        try { pd.PrinterSettings.PrinterName = opt.PrinterName; } catch { }
                        pd.PrinterSettings.Copies = opt.Copies;
                        if (opt.SomePages) { pd.PrinterSettings.PrintRange = PrintRange.SomePages; pd.PrinterSettings.FromPage = opt.FromPage; pd.PrinterSettings.ToPage = opt.ToPage; }
                        else pd.PrinterSettings.PrintRange = PrintRange.AllPages;
                        // Only the global printer key is updated here; the per-form MENU key is
                        // not.
                        SavePrinterName(pd.PrinterSettings.PrinterName);
                        return true;
                    }
                }
            }
            catch (Exception layEx) { ErrorLogger.Log("AppGlobals.ShowPrintDialogWithRange.opt", layEx); }
            try
            {
                // 새 PrintDialog을 using으로 감싸 사용 후 자원 해제
                using PrintDialog dlg = new PrintDialog
                {
                    Document = pd,
                    AllowSomePages = true,
                    AllowPrintToFile = false,
                    AllowSelection = false,
                    AllowCurrentPage = false,
                    UseEXDialog = true, // 새 인쇄 UI (True)
                };
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    SavePrinterName(pd.PrinterSettings.PrinterName); // 선택한 프린터 저장
                    return true; // 인쇄 실행
                }
                return false; // 사용자가 취소
            }
            catch (Exception ex) { ErrorLogger.Log("AppGlobals.ShowPrintDialogWithRange", ex); return false; }
        }
    }

}

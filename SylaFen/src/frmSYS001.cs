/*
 * Builds a tabbed settings window where each business screen's options are picked from combo boxes
 * and a few text boxes. It loads the stored values into those controls and writes them back when
 * the operator saves. BuildUi opens tabs with NewTab, which switches _body. The layout helpers
 * then draw into whichever tab is current and register each combo in _cbo, each text box in _txt
 * and a description in _desc, all under its setting key. Every combo item starts with the
 * character that is stored, so Select matches on the first character and BtnSave_Click saves only
 * that character. Each print form also gets a label showing this PC's own form and paper values,
 * which RefreshPcInfo fills.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 운영설정 — 업체별 설정(WJ001)을 화면으로 지정합니다. 프로그램 전체의 기준 화면입니다.
    /// 팝업·입력화면은 모두 이 설정을 읽어 동작합니다 (수량입력방식 등).
    /// </summary>
    public class frmSYS001 : Form
    {
        // ── 컨트롤 ──
        private Control      _body;     // 현재 그룹이 올라가는 곳(탭 페이지)
        /// <summary>
        /// Top bar holding the title and the three buttons; PlaceButtons sets the button positions
        /// by hand, both on every resize of this panel and once at the end of BuildUi.
        /// </summary>
        private Panel        _pnlTop;
        private TabControl   _tabs;     // 업무별 탭
        private Button       _btnSave, _btnClose, _btnHelp;

        // ── 열 배치 (전체 폭을 쓰도록 그룹을 가로로 배치) ──
        private const int ColW = 200, ColGap = 8, RowH = 50;

        // 콤보: 키 → 컨트롤.  키는 WJ001.KEY_001
        private readonly Dictionary<string, ComboBox> _cbo  = new Dictionary<string, ComboBox>();
        // 설명: 키 → 저장 시 NAME_001 에 넣을 한글 설명
        private readonly Dictionary<string, string>   _desc = new Dictionary<string, string>();

        // 문자 입력 설정(제목 등) — [상품검색] 의 SRCH_S_T1 등
        private readonly Dictionary<string, TextBox> _txt = new Dictionary<string, TextBox>();

        // 각 출력 양식 옆의 "이 PC" 표시 (키: 양식 종류 STMT·NAP·QUOTE 등)
        private readonly Dictionary<string, Label> _pcInfo =
            new Dictionary<string, Label>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Builds the controls, fills them from stored settings, then applies the shared font
        /// scaling. A font failure is only logged, so the window still opens.
        /// </summary>
        public frmSYS001()
        {
            // Must run before LoadValues: Select and SetText silently skip any key whose control
            // is not yet in _cbo or _txt.
            BuildUi();
            LoadValues();
            // 글자크기 기준 통일 (설정 시트의 글자 크기 배율 적용)
            try { AppFontManager.Apply(this); }
            catch (Exception ex) { ErrorLogger.Log("frmSYS001.ApplyFont", ex); }
        }

        private void BuildUi()
        {
            Text                 = "운영설정";
            Tag                  = "FRMSYS001 NOSCALE";   // 글자 배율에 맡기지 않고 창을 고정
            Font                 = new Font("굴림", 9f, FontStyle.Bold);
            BackColor            = Color.FromArgb(240, 242, 248);
            FormBorderStyle      = FormBorderStyle.Sizable;
            StartPosition        = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false; ShowInTaskbar = false;
            Size                 = new Size(1280, 768);
            // Minimum equals the starting size, so the window can be enlarged but never shrunk
            // below the 1280×768 the fixed-pixel layout is drawn for.
            MinimumSize          = new Size(1280, 768);   // 더 줄이지 못하게

            // ── 상단 바 ──
            _pnlTop = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.FromArgb(51, 68, 100) };
            Label title = new Label
            {
                Text      = "  업체별 운영설정 — 업무별로 화면 구성과 계산방식을 지정합니다",
                Dock      = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White,
            };
            // 버튼은 줄(Dock) 대신 직접 놓습니다. Dock 으로 쌓으면 상단 바 폭보다 넘쳐서
            // 저장·닫기·도움말이 바깥으로 밀려나 보일 수 있었습니다.
            _btnSave  = new Button { Text = "저장",   Size = new Size(96, 32),
                                     BackColor = Color.FromArgb(20, 40, 120), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            _btnSave.Click += BtnSave_Click;
            _btnClose = new Button { Text = "닫기",   Size = new Size(96, 32),
                                     BackColor = Color.FromArgb(232, 236, 244), ForeColor = Color.FromArgb(30, 40, 70), FlatStyle = FlatStyle.Flat };
            _btnClose.Click += (s, e) => Close();
            _btnHelp  = new Button { Text = "도움말 (F1)", Size = new Size(110, 32),
                                     BackColor = Color.FromArgb(40, 130, 90), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            _btnHelp.Click += (s, e) => ShowHelp();
            _btnHelp.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            // Help is added first, and save and close after the title label; the BringToFront
            // calls below fix the stacking order regardless.
            _pnlTop.Controls.Add(_btnHelp);
            // With KeyPreview the form sees F1 before the focused combo or text box does, so help
            // opens from anywhere on the screen.
            KeyPreview = true;                       // 이 화면이 포커스일 때도 F1 수신
            // Handled is set so the focused control does not also act on F1.
            KeyDown   += (s, e) => { if (e.KeyCode == Keys.F1) { e.Handled = true; ShowHelp(); } };
            _btnSave.Anchor  = AnchorStyles.Right | AnchorStyles.Top;
            _btnClose.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            _pnlTop.Controls.Add(title);
            _pnlTop.Controls.AddRange(new Control[] { _btnSave, _btnClose });
            // The title label fills the whole bar, so each button is raised above it or the label
            // would cover it.
            _btnSave.BringToFront();
            _btnClose.BringToFront();
            _btnHelp.BringToFront();
            // Re-anchors the buttons whenever the bar's width changes; Anchor alone is not relied
            // on because the positions are computed from the bar's width.
            _pnlTop.Resize += (s, e) => PlaceButtons();
            Label note = new Label
            {
                Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(235, 238, 246), ForeColor = Color.FromArgb(60, 70, 90),
                Text = "  저장 후에는 열려 있는 메뉴를 닫고 다시 열어야 적용됩니다.",
            };
            // ── 업무별 탭 (처음부터 폭에 맞게) ──
            _tabs = new TabControl
            {
                Dock     = DockStyle.Fill,
                Font     = new Font("굴림", 10f, FontStyle.Bold),
                ItemSize = new Size(110, 30),
                SizeMode = TabSizeMode.Fixed,
                Padding  = new Point(8, 4),
            };
            // WinForms docks the last-added control first, so adding the tabs first and the top
            // bar last puts the bar at the very top, the note under it, and lets the tabs fill the
            // rest.
            Controls.Add(_tabs);
            Controls.Add(note);
            Controls.Add(_pnlTop);

            // ── 각 업무 탭 ──
            NewTab("발주등록");
            // NewTab just made this tab the current _body, so the group lands here; the returned
            // next-column x is not needed when a tab has one group.
            Group(8, "발주등록", ("수량입력방식", "QTY_ORDER", QtyItems2, "발주등록 수량입력방식"));

            NewTab("매출등록");
            // Seven rows at RowH 50 each: the last combo sits at 42 + 6×50 + 20 = 362 and ends at
            // 388, inside the scrollable tab.
            Group(8,   "매출등록",
                ("수량입력방식",   "QTY_SALE",  QtyItems,  "매출등록 수량입력방식"),
                ("단가1 (도매가)",  "PRICE_1",   PriceItems, "매출등록 단가1(도매가) 그룹"),
                ("단가2 (출고가)",  "PRICE_2",   PriceItems, "매출등록 단가2(출고가) 그룹"),
                ("주문·납품서",    "BTN_ORDER", ShowItems,  "중상주문자료·납품서인쇄 표시"),
                ("엑셀불러오기",   "BTN_EXCEL", ShowItems,  "EXCEL 불러오기 표시"),
                ("출고지시",       "BTN_CHULGO", ShowItems, "매출등록 출고지시 버튼 표시"),
                ("공급가·부가세",   "AMT_SALE",  ShowItems,  "매출 그리드 공급가·부가세 표시"));
            // 출력 양식(거래명세서·납품서·견적서) 표시 방식
            FormSection(216, 10, "매출 출력양식", "STMT", "NAP", "CHULGO");

            NewTab("매입등록");
            Group(8, "매입등록",
                ("수량입력방식",  "QTY_BUY",   QtyItems,  "매입등록 수량입력방식"),
                ("공급가·부가세",  "AMT_BUY",   ShowItems,  "매입 그리드 공급가·부가세 표시"));

            NewTab("견적등록");
            Group(8, "견적등록",
                ("수량입력방식",   "QTY_QUOTE",    QtyItems,  "견적등록 수량입력방식"),
                ("공급가·부가세",   "AMT_QUOTE",    ShowItems,  "견적 그리드 공급가·부가세 표시"),
                ("특단가저장",      "BTN_QTUKGA",   ShowItems,  "견적등록 특단가저장 버튼 표시"),
                ("매출품목저장",    "BTN_QMAECHUL", ShowItems,  "견적등록 매출품목저장 버튼 표시"));
            // 216 = 8 + ColW 200 + ColGap 8, the x at which a second column starts beside the
            // group drawn at 8.
            FormSection(216, 10, "견적서 출력양식", "QUOTE");

            NewTab("이동등록");
            Group(8, "이동등록", ("수량입력방식", "QTY_MOVE", QtyItems2, "이동등록 수량입력방식"));

            NewTab("재고관리");
            Group(8, "재고관리", ("수량입력방식", "QTY_STOCK", QtyItems2, "재고관리 수량입력방식"));

            // ── 검색팝업 탭: 거래처검색·상품검색(매출·매입) ──
            NewTab("거래처검색");
            // Only two combo rows plus a note; the keys SRCH_C_LIKE and SRCH_C_SORT are filled
            // later by LoadValues.
            CustSearchGroup(8, 10);

            NewTab("상품검색");
            SearchGroup(8,    10, "상품검색 (매출)", false);
            // Second column at 8 + 208, the same column step Group uses, so sales and purchase
            // search settings stand side by side.
            SearchGroup(8 + 208, 10, "상품검색 (매입)", true);
            // Placed at y 250 because each search column ends at 238: top 10 + 32 header gap + 3
            // rows × 50 + 20 label + 26 combo.
            Label jpNote = new Label
            {
                Text = "※ 매입 = 매입등록·매입특가·발주 등 매입처 화면, 그 외 전부 매출." + Environment.NewLine +
                       "   수량입력방식이 박스+낱개면 단가마다 박스|낱개 두 칸으로 보입니다." + Environment.NewLine +
                       "   검색방식·정렬은 품명 검색에만 (코드=앞글자·바코드=포함 그대로).",
                AutoSize = false, TextAlign = ContentAlignment.TopLeft,
                ForeColor = Color.FromArgb(90, 100, 120), Bounds = new Rectangle(8, 250, 708, 56),
            };
            // _body is still the product-search tab here, since no NewTab has run since it was
            // created.
            _body.Controls.Add(jpNote);

            NewTab("공통설정");
            Group(8, "공통설정",
                ("목록그리드 행헤더",   "GRID_ROWHDR",      ShowItems, "목록 그리드 행헤더(행번호) 표시"),
                ("합계그리드 행헤더",   "GRID_ROWHDR_SUM",  ShowItems, "합계 그리드 행헤더 표시"));

            // Enter triggers the save handler and Escape closes the window, through the form's
            // default buttons.
            AcceptButton = _btnSave;
            CancelButton = _btnClose;
            // Called once directly because the bar's Resize may not fire before the window is
            // first shown.
            PlaceButtons();
        }

        // 공통설정 한 칸 — 라벨(위)·콤보(아래). 다음 x 를 돌려줍니다.
        private int CommonRow(int x, string caption, string key, string[] items, string desc)
        {
            // Label sits at a fixed y of 6 and the combo at y 28, so this helper always draws on
            // the top row of the current tab.
            Label l = new Label { Text = caption, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(50, 60, 80) };
            l.SetBounds(x + 2, 6, ColW - 4, 20);
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 9f, FontStyle.Bold) };
            c.SetBounds(x, 28, ColW, 26);
            c.Items.AddRange(items);
            _body.Controls.Add(l); _body.Controls.Add(c);
            // Registers the combo under its setting key; a key registered twice keeps only the
            // last control.
            _cbo[key]  = c;
            _desc[key] = desc;
            // Returns the next column's x, e.g. 8 → 216.
            return x + ColW + ColGap;
        }

        // 양식별 출력양식·용지 그룹 — 양식마다 한 열(폭 304)에 세로로 쌓아 그립니다.
        private void FormSection(int left, int top, string title, params string[] keys)
        {
            // Keeps the order of SaleDocForms.Types, not the order of keys, and silently ignores
            // keys that match no type.
            List<SaleDocForms.DocType> list = new List<SaleDocForms.DocType>();
            foreach (SaleDocForms.DocType t in SaleDocForms.Types)
                if (Array.IndexOf(keys, t.Key) >= 0) list.Add(t);
            // With no matching type nothing is drawn, not even the header.
            if (list.Count == 0) return;

            // Header width covers all columns but is at least 620: three types give 3×304 + 2×8 =
            // 928, while one type gives 304, raised to 620.
            int panelW = Math.Max(list.Count * 304 + (list.Count - 1) * ColGap, 620);
            Label head = new Label { Text = title + "  —  업체 기본 양식과 용지 (PC마다 다르게 쓰려면 [이 PC 여백보정])",
                AutoSize = false, TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White };
            head.SetBounds(left, top, panelW, 26);
            _body.Controls.Add(head);

            int x = left;
            foreach (SaleDocForms.DocType t in list)
            {
                // Every column restarts just below the 26-high section header.
                int y = top + 32;
                // 양식 이름 (머리) — 거래명세서·납품서는 버튼에 맞춘 이름으로 보입니다
                string heading = t.Key == "STMT" ? "거래명세서(인쇄)"
                               : t.Key == "NAP"  ? "납품서 / A4명세서 (버튼)" : t.Name;
                Label ch = new Label { Text = heading, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                    BackColor = Color.FromArgb(214, 222, 238), ForeColor = Color.FromArgb(30, 40, 70) };
                ch.SetBounds(x, y, 304, 24);
                _body.Controls.Add(ch);
                y += 28;

                // 사용 양식(업체 기본) — 위 줄, 용지 — 아래 줄
                List<string> kinds = new List<string>();
                // The form combo lists each FormDef's Display text; LoadValues later selects by
                // the first character of the company form value.
                foreach (SaleDocForms.FormDef f in t.Forms) kinds.Add(f.Display);
                // Caption 76 wide, so the combo gets the remaining 228 pixels of the 304 column.
                FormRow(x, y,        304, 76, "사용 양식", SaleDocForms.SettingKey(t.Key), kinds.ToArray(), t.Name + " 출력양식");
                y += 30;
                // Paper choice uses KindItems, whose '1'/'2' first characters match the mapping in
                // LoadValues.
                FormRow(x, y,        304, 76, "용지",     SaleDocForms.KindKey(t.Key), KindItems, t.Name + " 용지구분");
                y += 30;
                // 이 PC 에서 실제 어떤 양식/용지로 나가는지 보여 줍니다.
                string type = t.Key;
                Button pad = new Button();
                pad.Text = "이 PC 여백보정";
                pad.FlatStyle = FlatStyle.Flat;
                pad.BackColor = Color.FromArgb(232, 236, 244); pad.ForeColor = Color.FromArgb(30, 40, 70);
                {
                    // The button starts under the combos, not under the captions, and spans the
                    // same 228 pixels.
                    pad.SetBounds(x + 76, y, 304 - 76, 26);
                    pad.Click += (s, e) =>
                    {
                        // The dialog is disposed as soon as it closes.
                        using (PrintOffsetDialog dlg = new PrintOffsetDialog(type))
                        {
                            dlg.ShowDialog(this);
                        }
                        // Re-reads every PC value after the dialog so the labels show whatever it
                        // left stored.
                        RefreshPcInfo();
                    };
                    _body.Controls.Add(pad);

                    // The text is left empty here and filled by RefreshPcInfo, first from
                    // LoadValues.
                    Label info = new Label { AutoSize = false, TextAlign = ContentAlignment.TopLeft, Font = new Font("굴림", 9f) };
                    info.SetBounds(x + 2, y + 30, 304 - 2, 34);   // 여백보정 아래
                    _body.Controls.Add(info);
                    // _pcInfo ignores case, so a type key differing only in case replaces the same
                    // label.
                    _pcInfo[type] = info;

                    // 거래명세서: 여백보정 버튼을 반으로 줄이고 옆에 [폼지 세부조정] 버튼을 둡니다
                    if (string.Equals(type, "STMT", StringComparison.OrdinalIgnoreCase))
                    {
                        // (304 − 76) / 2 = 114, so the offset button and the detail button each
                        // get 114 pixels.
                        int half = (304 - 76) / 2;
                        pad.Width = half;

                        Button detail = new Button();
                        detail.Text = "폼지 세부조정";
                        detail.FlatStyle = FlatStyle.Flat;
                        detail.BackColor = Color.FromArgb(232, 236, 244); detail.ForeColor = Color.FromArgb(30, 40, 70);
                        detail.SetBounds(x + 76 + half, y, 304 - 76 - half, 26);
                        detail.Click += (s, e) =>
                        {
                            // Unlike the offset button, closing this dialog does not refresh the
                            // PC labels.
                            using (StmtTuneDialog dlg = new StmtTuneDialog(this))
                            {
                                dlg.ShowDialog(this);
                            }
                        };
                        _body.Controls.Add(detail);
                    }
                    // Each type column takes 304 plus the 8-pixel gap, so the next starts 312 to
                    // the right.
                    x += 304 + ColGap;
                }
            }
        }

        // 양식별 "이 PC" 안내문 — 이 PC 가 업체 기본 대신 쓰는 양식/용지
        private void RefreshPcInfo()
        {
            // Rebuilds every PC label from current values; safe to call repeatedly because it only
            // sets Text and color.
            foreach (KeyValuePair<string, Label> kv in _pcInfo)
            {
                string form = SaleDocForms.PcForm(kv.Key);
                // A PC form number that Find cannot resolve for this type is treated as no PC form
                // at all.
                if (SaleDocForms.Find(kv.Key, form) == null) form = "";
                string kind = SaleDocForms.PcKind(kv.Key);
                // Both PC values empty means the PC follows the company settings, shown in grey.
                if (form.Length == 0 && kind.Length == 0)
                {
                    kv.Value.Text      = "이 PC : 업체 기본 따름";
                    kv.Value.ForeColor = Color.FromArgb(90, 100, 120);
                }
                else
                {
                    string formText = form.Length > 0 ? "양식 " + form + "번" : "양식 업체기본";
                    // Only "1" and "2" name a paper kind; any other value reads as company
                    // default, e.g. form "3" with kind "" shows "양식 3번 · 용지 업체기본" in red.
                    string kindText = kind == "1" ? "그림양식" : kind == "2" ? "전산폼지" : "용지 업체기본";
                    kv.Value.Text      = "이 PC : " + formText + " · " + kindText + Environment.NewLine + "(이 PC 는 위 설정보다 이 값 우선)";
                    kv.Value.ForeColor = Color.FromArgb(190, 30, 30);
                }
            }
        }

        // 값 지정 행 — 캡션 폭과 전체 폭을 인수로 받습니다
        private void FormRow(int x, int y, int colW, int capW,
                                    string cap, string key, string[] items, string desc)
        {
            Label l = new Label { Text = cap, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(50, 60, 80) };
            // The caption gets capW − 2 pixels, and the combo starts right after it at x + capW.
            l.SetBounds(x + 2, y, capW - 2, 26);
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 9f, FontStyle.Bold) };
            // Combo width is colW − capW, e.g. 304 − 76 = 228.
            c.SetBounds(x + capW, y, colW - capW, 26);
            c.Items.AddRange(items);
            _body.Controls.Add(l); _body.Controls.Add(c);
            _cbo[key]  = c;
            _desc[key] = desc;
        }

        // ── 탭·버튼 보조 ────────────────────────────────────────────
        // 도움말: 현재 탭에 해당하는 설명을 보여 줍니다 (F1).
        private void ShowHelp()
        {
            // A fresh help window is built on every call and shown modally, so this method returns
            // only after it closes.
            Form f = new Form
            {
                Text = "운영설정 도움말",
                StartPosition = FormStartPosition.CenterParent,
                Size = new Size(900, 600), MinimizeBox = false, ShowInTaskbar = false,
                Font = new Font("굴림", 10f),
                KeyPreview = true,
            };
            // The help window has KeyPreview set, so Escape closes it whichever child has focus.
            f.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) f.Close(); };

            ListBox lst = new ListBox { Dock = DockStyle.Left, Width = 150, Font = new Font("굴림", 10f, FontStyle.Bold), IntegralHeight = false };
            TextBox txt = new TextBox
            {
                Dock = DockStyle.Fill, Multiline = true, ReadOnly = true,
                ScrollBars = ScrollBars.Vertical, BackColor = Color.White,
                Font = new Font("굴림", 10f), WordWrap = true,
            };
            // Topics are listed in the order SysHelp.Topics enumerates them; a topic's key is also
            // what matches a tab title below.
            foreach (var kv in SysHelp.Topics) lst.Items.Add(kv.Key);
            lst.SelectedIndexChanged += (s, e) =>
            {
                // No selection yields "", which finds no topic and shows only the common notice.
                string k = lst.SelectedItem as string ?? "";
                string body;
                // The notice about saving and reopening menus is prepended to every topic.
                txt.Text = "■ 운영설정은 업체(DB) 전체에 적용됩니다. [저장] 후 열려 있는 메뉴를 닫고 다시 열어야 바뀐 값이 적용됩니다.\n\n"
                    + (SysHelp.Topics.TryGetValue(k, out body) ? body : "");
                // A multiline TextBox breaks lines only on the platform newline, so bare "\n" in
                // the text is converted.
                txt.Text = txt.Text.Replace("\n", Environment.NewLine);
                // Keeps the view at the top of the text rather than at the end.
                txt.SelectionStart = 0;
            };
            f.Controls.Add(txt);
            // The list is added after the text box so it docks to the left first and the text
            // fills the rest.
            f.Controls.Add(lst);
            // Opens on the topic named like the current tab, e.g. "매출등록", or on the first topic if
            // none matches.
            int ix = lst.Items.IndexOf(_tabs?.SelectedTab?.Text ?? "");
            // Setting the index raises SelectedIndexChanged, so the text is filled before the
            // window appears.
            lst.SelectedIndex = ix >= 0 ? ix : 0;
            f.ShowDialog(this);
        }

        // 새 업무 탭을 만들고 이후 그룹을 그 안에 그립니다.
        private void NewTab(string title)
        {
            // AutoScroll lets a tab whose groups extend beyond the window be scrolled.
            TabPage p = new TabPage(title) { BackColor = Color.FromArgb(240, 242, 248), AutoScroll = true, Font = new Font("굴림", 9f, FontStyle.Bold) };
            _tabs.TabPages.Add(p);
            // Every layout helper draws into _body, so the order of NewTab calls and helper calls
            // in BuildUi decides which tab each setting lands on.
            _body = p;
        }

        // 상단 바 크기가 바뀌면 버튼을 오른쪽 끝, 세로 가운데에 다시 놓습니다.
        private void PlaceButtons()
        {
            // Resize can fire while BuildUi is still creating controls, before the buttons exist.
            if (_pnlTop == null || _btnSave == null || _btnClose == null) return;
            // Width is floored at 240; with a 1264-wide bar close goes to x 1156, save to 1052 and
            // help to 926.
            int w = Math.Max(_pnlTop.ClientSize.Width, 240);
            // Centers vertically: (40 − 32) / 2 = 4, never negative if the bar is shorter than a
            // button.
            int y = Math.Max(0, (_pnlTop.ClientSize.Height - _btnClose.Height) / 2);
            _btnClose.Location = new Point(w - _btnClose.Width - 12, y);
            _btnSave.Location  = new Point(_btnClose.Left - _btnSave.Width - 8, y);
            if (_btnHelp != null)
                _btnHelp.Location = new Point(_btnSave.Left - _btnHelp.Width - 16, y);
        }

        // 상품 검색 그룹 — 단가 제목·단가그룹 두 행, 품명 검색방식·기본정렬 각 한 행
        private void SearchGroup(int x, int top, string caption, bool buy)
        {
            Label l = new Label { Text = caption, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                                  BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White };
            l.SetBounds(x, top, ColW, 26);
            _body.Controls.Add(l);
            // Suffix used only in the saved descriptions.
            string d = buy ? "매입" : "매출";
            int y = top + 32;
            // Sales and purchase use separate keys: S for sales, B for purchase, e.g. SRCH_S_T1
            // and SRCH_B_T1.
            SearchRow(x, y,           "단가1  (제목 / 단가)", buy ? "SRCH_B_T1" : "SRCH_S_T1", buy ? "SRCH_B_P1" : "SRCH_S_P1", PriceItems,  "상품검색(" + d + ") 단가1");
            // The second price uses PriceItems2, which adds an N option the first price lacks.
            SearchRow(x, y + RowH, "단가2  (제목 / 단가)", buy ? "SRCH_B_T2" : "SRCH_S_T2", buy ? "SRCH_B_P2" : "SRCH_S_P2", PriceItems2, "상품검색(" + d + ") 단가2");
            // Rows sit RowH 50 apart: label 20 plus combo 26 leaves a 4-pixel gap.
            ComboRow (x, y + RowH * 2, "품명 검색방식", buy ? "SRCH_B_LIKE" : "SRCH_S_LIKE", JpLikeItems, "상품검색(" + d + ") 품명 검색방식");
            ComboRow (x, y + RowH * 3, "기본정렬",       buy ? "SRCH_B_SORT" : "SRCH_S_SORT", JpSortItems, "상품검색(" + d + ") 기본정렬");
        }

        private void CustSearchGroup(int x, int top)
        {
            Label l = new Label { Text = "거래처검색", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                                  BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White };
            l.SetBounds(x, top, ColW, 26);
            _body.Controls.Add(l);
            int y = top + 32;
            // Customer search has only one key set, not a sales/purchase pair.
            ComboRow(x, y,           "상호 검색방식",   "SRCH_C_LIKE", CustLikeItems, "거래처검색 상호 검색방식");
            ComboRow(x, y + RowH,   "기본정렬",       "SRCH_C_SORT", CustSortItems, "거래처검색 기본정렬");
            // Placed just under the second row, at y + 2×RowH + 4.
            Label note = new Label
            {
                Text = "※ 거래처 검색 팝업에 적용." + Environment.NewLine + "   코드(숫자) 검색은 앞글자 일치.",
                AutoSize = false, TextAlign = ContentAlignment.TopLeft,
                ForeColor = Color.FromArgb(90, 100, 120), Bounds = new Rectangle(x, y + RowH * 2 + 4, ColW, 40),
            };
            _body.Controls.Add(note);
        }

        // 라벨(위) + 콤보(아래) 한 행
        private void ComboRow(int x, int y, string caption, string key, string[] items, string desc)
        {
            Label l = new Label { Text = caption, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(50, 60, 80) };
            l.SetBounds(x + 2, y, ColW - 4, 20);
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 9f, FontStyle.Bold) };
            // The combo sits directly below its 20-high label, so one row uses 46 of its 50
            // pixels.
            c.SetBounds(x, y + 20, ColW, 26);
            c.Items.AddRange(items);
            _body.Controls.Add(l); _body.Controls.Add(c);
            _cbo[key] = c;
            _desc[key] = desc;
        }

        // 제목 + 그룹코드 한 행: [문자 입력칸][그룹 콤보]
        private void SearchRow(int x, int y, string caption, string titleKey, string grpKey,
                                      string[] items, string desc)
        {
            Label l = new Label { Text = caption, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(50, 60, 80) };
            l.SetBounds(x + 2, y, ColW - 4, 20);
            // At most 20 characters, and the input mode starts in Korean.
            TextBox t = new TextBox { MaxLength = 20, Font = new Font("굴림", 9f, FontStyle.Bold), ImeMode = ImeMode.Hangul };
            // The text box takes 100 pixels and the group combo the other 200 − 104 = 96, after a
            // 4-pixel gap.
            t.SetBounds(x, y + 20, 100, 26);
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 9f, FontStyle.Bold) };
            c.SetBounds(x + 100 + 4, y + 20, ColW - 100 - 4, 26);
            c.Items.AddRange(items);
            _body.Controls.Add(l); _body.Controls.Add(t); _body.Controls.Add(c);
            // The title goes to _txt and is saved as free text; its description gets a " 제목"
            // suffix.
            _txt[titleKey] = t;  _desc[titleKey]  = desc + " 제목";
            // The price group goes to _cbo and is saved as the first character of the selected
            // item.
            _cbo[grpKey]   = c;  _desc[grpKey]    = desc + " 그룹";
        }

        // 그룹 하나(라벨 + 콤보들)를 그립니다. 다음 그룹의 x 를 돌려줍니다.
        private int Group(int x, string caption, params (string label, string key, string[] items, string desc)[] rows)
        {
            Label head = new Label
            {
                Text = caption, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White,
            };
            // Every group header sits at y 10, so groups drawn in the same tab line up.
            head.SetBounds(x, 10, ColW, 26);
            _body.Controls.Add(head);

            // Rows start 32 below the header's top, the same gap the other helpers use.
            int y = 42;
            foreach (var r in rows)
            {
                Label l = new Label { Text = r.label, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(50, 60, 80) };
                l.SetBounds(x + 2, y, ColW - 4, 20);

                ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 9f, FontStyle.Bold) };
                c.SetBounds(x, y + 20, ColW, 26);
                c.Items.AddRange(r.items);

                _body.Controls.Add(l);
                _body.Controls.Add(c);
                _cbo[r.key]  = c;
                _desc[r.key] = r.desc;
                // Row step RowH 50; the row with index n has its label at 42 + n×50.
                y += RowH;
            }
            // Next column's x, e.g. 8 → 216, matching CommonRow's step.
            return x + ColW + ColGap;
        }

        // ── 저장된 값 → 콤보에 표시 ──
        private void LoadValues()
        {
            // The second argument is the value used when the key has no stored setting.
            Select("QTY_ORDER",   AppSetting.QtyRuleOf("QTY_ORDER",   '2'));
            Select("QTY_SALE",    AppSetting.QtyRuleOf("QTY_SALE",    '3'));
            Select("QTY_BUY",     AppSetting.QtyRuleOf("QTY_BUY",     '2'));
            Select("QTY_QUOTE",   AppSetting.QtyRuleOf("QTY_QUOTE",   '2'));
            Select("QTY_MOVE",    AppSetting.QtyRuleOf("QTY_MOVE",    '2'));
            // Stock reads its rule through its own accessor instead of QtyRuleOf.
            Select("QTY_STOCK",   AppSetting.StockQtyRule());
            Select("PRICE_1",     AppSetting.PriceGroupOf("PRICE_1", 'A'));
            Select("PRICE_2",     AppSetting.PriceGroupOf("PRICE_2", 'C'));
            // Yes/no settings are turned into 'Y'/'N' so they match ShowItems by first character.
            Select("BTN_ORDER",   AppSetting.YnOf("BTN_ORDER", true) ? 'Y' : 'N');
            Select("BTN_EXCEL",   AppSetting.YnOf("BTN_EXCEL", true) ? 'Y' : 'N');
            Select("BTN_CHULGO",  AppSetting.YnOf("BTN_CHULGO", false) ? 'Y' : 'N');
            Select("AMT_SALE",    AppSetting.YnOf("AMT_SALE", true) ? 'Y' : 'N');
            Select("AMT_BUY",     AppSetting.YnOf("AMT_BUY", true) ? 'Y' : 'N');
            Select("AMT_QUOTE",   AppSetting.YnOf("AMT_QUOTE", true) ? 'Y' : 'N');
            Select("BTN_QTUKGA",   AppSetting.YnOf("BTN_QTUKGA", true) ? 'Y' : 'N');
            Select("BTN_QMAECHUL", AppSetting.YnOf("BTN_QMAECHUL", true) ? 'Y' : 'N');
            // 출력양식·용지 칸에는 업체 기본값을 표시 — "이 PC" 값은 아래 안내문에 보입니다
            foreach (SaleDocForms.DocType t in SaleDocForms.Types)
            {
                // Selects by the first character of the company form value.
                Select(SaleDocForms.SettingKey(t.Key), SaleDocForms.CompanyForm(t.Key)[0]);
                // PrePrinted maps to '2' and any other kind to '1', the same codes as KindItems.
                Select(SaleDocForms.KindKey(t.Key), SaleDocForms.CompanyKind(t.Key) == SaleDocForms.FormKind.PrePrinted ? '2' : '1');
            }
            // Fills the PC labels, which exist only after FormSection has run in BuildUi.
            RefreshPcInfo();
            Select("GRID_ROWHDR", AppSetting.YnOf("GRID_ROWHDR", true) ? 'Y' : 'N');
            // ── 검색팝업 ──
            bool[] jepumKinds = { false, true };           // false=매출, true=매입
            foreach (bool buy in jepumKinds)
            {
                Select(buy ? "SRCH_B_P1" : "SRCH_S_P1", AppSetting.SearchPriceGroup(buy, 1));
                Select(buy ? "SRCH_B_P2" : "SRCH_S_P2", AppSetting.SearchPriceGroup(buy, 2));
                // Titles go into text boxes; a null title becomes empty in SetText.
                SetText(buy ? "SRCH_B_T1" : "SRCH_S_T1", AppSetting.SearchPriceTitle(buy, 1));
                SetText(buy ? "SRCH_B_T2" : "SRCH_S_T2", AppSetting.SearchPriceTitle(buy, 2));
                Select(buy ? "SRCH_B_LIKE" : "SRCH_S_LIKE", AppSetting.JepumLikeRule(buy));
                Select(buy ? "SRCH_B_SORT" : "SRCH_S_SORT", AppSetting.JepumSortRule(buy));
            }
            Select("SRCH_C_LIKE", AppSetting.CustLikeRule());
            Select("SRCH_C_SORT", AppSetting.CustSortRule());
            // 합계그리드 행헤더가 미설정이면 목록과 같은 값을 보여 줍니다
            Select("GRID_ROWHDR_SUM", AppSetting.YnOf("GRID_ROWHDR_SUM", AppSetting.YnOf("GRID_ROWHDR", true)) ? 'Y' : 'N');
        }

        private void SetText(string key, string value)
        {
            TextBox t;
            // Keys with no text box are ignored, and null shows as empty.
            if (_txt.TryGetValue(key, out t)) t.Text = value ?? "";
        }

        // 첫 글자가 want 인 항목을 고릅니다
        private void Select(string key, char want)
        {
            ComboBox c;
            // A key with no registered combo is skipped silently.
            if (!_cbo.TryGetValue(key, out c)) return;
            for (int i = 0; i < c.Items.Count; i++)
            {
                string text = Convert.ToString(c.Items[i]);
                // 빈 항목은 건너뜁니다
                if (text.Length > 0 && text[0] == want) { c.SelectedIndex = i; return; }
            }
            // An unmatched value shows the first item, e.g. 'Z' in ShowItems shows "Y  표시", and
            // saving without changing it would store 'Y'.
            if (c.Items.Count > 0) c.SelectedIndex = 0;   // 찾지 못하면 첫 항목
        }

        // ── 저장 ──
        private void BtnSave_Click(object sender, EventArgs e)
        {
            // Non-operators get a message and nothing is written.
            if (!AppSetting.IsOperator())
            {
                MessageBox.Show("운영설정은 운영자만 저장할 수 있습니다.", Text);
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                // Uses &= rather than && so every key is still attempted after one save fails.
                bool ok = true;
                foreach (var kv in _cbo)
                {
                    // A combo with no selection gives "" here, which is saved as an empty value.
                    string text = Convert.ToString(kv.Value.SelectedItem);
                    // Only the first character is stored, e.g. "2  박스+낱개" saves "2".
                    string val  = text.Length > 0 ? text.Substring(0, 1) : "";
                    string desc;
                    // Keys without a description fall back to the key itself.
                    if (!_desc.TryGetValue(kv.Key, out desc)) desc = kv.Key;
                    ok &= AppSetting.Save(kv.Key, val, desc);
                }
                // 문자 설정(제목) — 앞뒤 공백을 없애고 저장
                foreach (var kv in _txt)
                {
                    string desc;
                    if (!_desc.TryGetValue(kv.Key, out desc)) desc = kv.Key;
                    // Titles are trimmed, so a title of only spaces is saved as empty.
                    ok &= AppSetting.Save(kv.Key, (kv.Value.Text ?? "").Trim(), desc);
                }
                Cursor = Cursors.Default;

                // On failure the window stays open; keys saved before the failing one are not
                // reverted by this method.
                if (!ok)
                {
                    MessageBox.Show("저장에 실패했습니다." + Environment.NewLine +
                        "WJ001 테이블과 컬럼(saup_001·key_001·value_001·name_001)을 확인하세요.", Text);
                    return;                                // 실패면 닫지 않음
                }

                MessageBox.Show("저장되었습니다." + Environment.NewLine + "열려 있는 메뉴는 닫고 다시 열어야 적용됩니다.",
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Lets a caller that opened this window with ShowDialog see that the save
                // succeeded.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // An exception also keeps the window open; it is logged and its message shown.
                Cursor = Cursors.Default;
                ErrorLogger.Log("frmSYS001.Save", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
        }

        // ── 콤보 항목 (첫 글자가 저장값) ──
        private static readonly string[] QtyItems      = { "1  낱개만", "2  박스+낱개", "3  총수량환산" };
        /// <summary>
        /// Variant without the total-quantity option, used by ordering, transfer and stock screens.
        /// </summary>
        private static readonly string[] QtyItems2     = { "1  낱개만", "2  박스+낱개" };
        /// <summary>
        /// Eight price groups, A to H; the letter is what gets stored.
        /// </summary>
        private static readonly string[] PriceItems    = { "A  A단가", "B  B단가", "C  C단가", "D  D단가", "E  E단가", "F  F단가", "G  G단가", "H  H단가" };
        /// <summary>
        /// Shared by every show/hide setting; LoadValues converts booleans to these 'Y'/'N' codes.
        /// </summary>
        private static readonly string[] ShowItems     = { "Y  표시", "N  감춤" };
        /// <summary>
        /// Like PriceItems plus "N", used only for the second search price.
        /// </summary>
        private static readonly string[] PriceItems2   = { "A  A단가", "B  B단가", "C  C단가", "D  D단가", "E  E단가", "F  F단가", "G  G단가", "H  H단가", "N  표시안함" };
        /// <summary>
        /// Customer name match: 1 for a leading match, 2 for a match anywhere in the name.
        /// </summary>
        private static readonly string[] CustLikeItems = { "1  앞글자 일치 (상호%)", "2  포함 (%상호%)" };
        private static readonly string[] CustSortItems = { "1  코드순", "2  상호순" };
        private static readonly string[] JpLikeItems   = { "1  앞글자 일치 (품명%)", "2  포함 (%품명%)" };
        /// <summary>
        /// Product search order: 1 sorts by product number, 2 by product name.
        /// </summary>
        private static readonly string[] JpSortItems   = { "1  품번순", "2  품명순" };
        /// <summary>
        /// The codes '1' and '2' must match LoadValues' kind mapping and the text chosen in
        /// RefreshPcInfo.
        /// </summary>
        private static readonly string[] KindItems     = { "1  그림양식 (백지·미리보기)", "2  전산폼지 (바로인쇄)" };
    }
}

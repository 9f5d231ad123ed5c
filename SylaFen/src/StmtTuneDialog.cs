/*
 * Builds a fixed-size dialog for adjusting how the selected statement form prints, with the values
 * stored per form code and per printer. Choosing a printer calls LoadCur, which reads the stored
 * StmtPrintTune and passes it to Fill; Fill writes the global offsets, font settings and per-item
 * grid rows into the controls. Collect reads the controls back into a new StmtPrintTune, which is
 * used to save, to run a test print through the static Override, or to show values imported from
 * another PC's database backup. A small static class at the end checks program ids against a fixed
 * list of five store-menu entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    // -----------------------------------------------------------------------------------------------
    //  §8  거래명세표 폼지 세부조정 대화상자
    // -----------------------------------------------------------------------------------------------

    /// <summary>거래명세서 폼지 세부조정. 전산폼지 인쇄에만 적용(이 PC / 프린터별 저장).</summary>
    public class StmtTuneDialog : Form
    {
        /// <summary>
        /// Key names both the NumericUpDown in _nums and the stored value. Ratio selects an 80–120
        /// range instead of −30 to 30, and only XSCALE sets it.
        /// </summary>
        static readonly (string Key, string Name, bool Ratio)[] Globals =
        {
            ("ALL_X", "전체 좌우", false), ("ALL_Y", "전체 상하", false),
            ("HDR_Y", "머리글 상하", false), ("ITEM_Y", "품목 상하", false),
            ("SUM_Y", "합계 상하", false), ("LOW_Y", "아래 벌 상하", false),
            ("ROWGAP", "품목 줄간격", false), ("XSCALE", "가로배율 %", true),
        };

        readonly ComboBox _cboPrinter = new ComboBox();
        /// <summary>
        /// Filled in Globals order by the constructor loop, so Fill and Collect walk the same keys.
        /// </summary>
        readonly Dictionary<string, NumericUpDown> _nums = new Dictionary<string, NumericUpDown>();
        readonly DataGridView _grid = new DataGridView();
        readonly ComboBox _cboFont = new ComboBox();
        readonly NumericUpDown _numSize = new NumericUpDown();
        readonly CheckBox _chkBold = new CheckBox();
        readonly string _formCode;
        bool _loading;

        public StmtTuneDialog(Form owner)
        {
            // The form code is fixed when the dialog opens, and every load, save and import in
            // this dialog uses it.
            _formCode = SaleDocForms.Selected("STMT");
            // If Find returns null, ?.Title gives null and the concatenation simply adds nothing
            // after "번 ".
            Text = "거래명세서 폼지 세부조정 (이 PC) — " + _formCode + "번 " + SaleDocForms.Find("STMT", _formCode)?.Title;
            Font = new Font("굴림", 9f, FontStyle.Bold);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false; MaximizeBox = false; ShowInTaskbar = false;
            ClientSize = new Size(560, 640);
            BackColor = Color.FromArgb(240, 242, 248);

            var hint = new Label
            {
                Text = "전산폼지 인쇄에만 적용 · 이 PC/프린터별 저장(DB 백업 포함)\r\n"
                     + "단위 mm (가로배율만 %) · 오른쪽·아래 = +, 왼쪽·위 = − · 줄간격 = 한 줄당 더할 mm · 출력 해제 = 인쇄 안 함",
                AutoSize = false, ForeColor = Color.FromArgb(60, 70, 90), Font = new Font("굴림", 9f)
            };
            hint.SetBounds(12, 8, 536, 34); Controls.Add(hint);

            AddHdr("프린터", 12, 48, 80);
            _cboPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboPrinter.SetBounds(92, 48, 456, 24); Controls.Add(_cboPrinter);

            // 전체 조정값 (NumericUpDown, mm 단위)
            for (var i = 0; i < Globals.Length; i++)
            {
                // Lays the eight globals out in two columns of four rows. For example, i=5 gives
                // c=1 and r=2, so x=284 and y=136; the last row sits at y=164, above the font row
                // at 196.
                var c = i % 2; var r = i / 2;
                var x = 12 + c * 272;
                var y = 80 + r * 28;
                AddHdr(Globals[i].Name, x, y, 110);
                var nud = new NumericUpDown
                {
                    DecimalPlaces = 1,
                    Increment = 0.5m,
                    Minimum = Globals[i].Ratio ? 80m : -30m,
                    Maximum = Globals[i].Ratio ? 120m : 30m,
                    TextAlign = HorizontalAlignment.Right
                };
                nud.SetBounds(x + 110, y, 90, 24);
                Controls.Add(nud); _nums[Globals[i].Key] = nud;
            }

            // 글꼴
            AddHdr("글꼴", 12, 196, 80);
            _cboFont.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboFont.SetBounds(92, 196, 200, 24);
            _cboFont.Items.Add("(기본) 굴림체");
            try
            {
                // Enumerating fonts is wrapped in try, so on failure the list keeps only the
                // default entry. Names beginning with "@" are skipped.
                foreach (var f in FontFamily.Families)
                    if (!f.Name.StartsWith("@")) _cboFont.Items.Add(f.Name);
            }
            catch { }
            // Index 0 is the default entry, and Fill and Collect both map it to an empty FontName.
            _cboFont.SelectedIndex = 0;
            Controls.Add(_cboFont);
            AddHdr("크기", 300, 196, 50);
            // 9 is the default size; Collect stores it as 0, and Fill turns 0 back into 9.
            _numSize.DecimalPlaces = 1; _numSize.Increment = 0.5m; _numSize.Minimum = 6m; _numSize.Maximum = 16m; _numSize.Value = 9m;
            _numSize.TextAlign = HorizontalAlignment.Right;
            _numSize.SetBounds(350, 196, 70, 24); Controls.Add(_numSize);
            _chkBold.Text = "굵게"; _chkBold.SetBounds(436, 196, 80, 24); Controls.Add(_chkBold);

            // 항목별 세부조정 표
            _grid.SetBounds(12, 226, 536, 356);
            _grid.AllowUserToAddRows = false; _grid.AllowUserToDeleteRows = false;
            _grid.AllowUserToResizeRows = false; _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            _grid.BackgroundColor = Color.White;
            _grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            _grid.ColumnHeadersHeight = 24; _grid.RowTemplate.Height = 22;
            _grid.EnableHeadersVisualStyles = false;
            _grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(214, 219, 227);
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "KEY", Visible = false });
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "PRT", HeaderText = "출력", Width = 44 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "GRP", HeaderText = "구분", Width = 66, ReadOnly = true });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "NM", HeaderText = "항목", Width = 150, ReadOnly = true });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "X", HeaderText = "좌우 mm", Width = 120, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight, Format = "0.0" } });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Y", HeaderText = "상하 mm", Width = 120, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight, Format = "0.0" } });
            // Rows start checked with zero offsets. The real values replace these once a printer
            // selection fires LoadCur.
            foreach (var it in StmtPrintTune.ItemsFor(_formCode))
                _grid.Rows.Add(it.Key, true, it.Group, it.Name, 0m, 0m);
            // Commits checkbox clicks right away so the PRT value changes without leaving the
            // cell.
            _grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (_grid.IsCurrentCellDirty && _grid.CurrentCell is DataGridViewCheckBoxCell)
                    _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            _grid.CellParsing += (s, e) =>
            {
                // Rounds typed offsets to the nearest 0.5 and clamps them to ±30. "2.3" becomes
                // 4.6, then 5, then 2.5; "40" becomes 30. Math.Round rounds half to even, so 2.25
                // gives 4.5, then 4, then 2.0. Text that does not parse leaves ParsingApplied
                // false, so the grid's normal parsing runs.
                if (decimal.TryParse(Convert.ToString(e.Value), out var v))
                {
                    e.Value = Math.Max(-30m, Math.Min(30m, Math.Round(v * 2) / 2));
                    e.ParsingApplied = true;
                }
            };
            // Conversion errors in the grid are suppressed rather than thrown.
            _grid.DataError += (s, e) => { e.ThrowException = false; };
            Controls.Add(_grid);

            // Buttons
            MkBtn("테스트 인쇄", 12, 596, 100).Click += (s, e) => TestPrint();
            MkBtn("다른 PC 값 가져오기", 116, 596, 150).Click += (s, e) => ImportOther();
            // Fills the controls from a fresh StmtPrintTune; nothing is stored until Save is
            // pressed.
            MkBtn("모두 0", 270, 596, 70).Click += (s, e) => Fill(new StmtPrintTune());
            var save = MkBtn("저장", 372, 596, 86);
            save.BackColor = Color.FromArgb(20, 40, 120); save.ForeColor = Color.White; save.FlatStyle = FlatStyle.Flat;
            save.Click += (s, e) => DoSave();
            var cancel = MkBtn("닫기", 462, 596, 86);
            cancel.Click += (s, e) => Close();
            CancelButton = cancel;

            // 프린터 목록
            var def = "";
            // Looks for a default printer first in AppGlobals.PrinterFor, then in the system
            // default settings, ignoring exceptions from each step.
            try { def = AppGlobals.PrinterFor(owner); } catch { }
            if (string.IsNullOrWhiteSpace(def)) try { def = new PrinterSettings().PrinterName; } catch { }
            try { foreach (var n in PrinterSettings.InstalledPrinters) _cboPrinter.Items.Add(n); } catch { }
            var sel = def == null ? -1 : _cboPrinter.Items.IndexOf(def);
            // A default printer that is not installed is appended so it can still be selected; Add
            // returns its new index.
            if (sel < 0 && !string.IsNullOrWhiteSpace(def)) sel = _cboPrinter.Items.Add(def);
            // The handler is attached before SelectedIndex is set, so the assignment on the next
            // line triggers the first load. With no printers listed, no load happens and the grid
            // keeps its initial zeros.
            _cboPrinter.SelectedIndexChanged += (s, e) => LoadCur();
            if (_cboPrinter.Items.Count > 0) _cboPrinter.SelectedIndex = Math.Max(0, sel);
        }

        /// <summary>
        /// Empty when nothing is selected; TestPrint then leaves the printer name unchanged.
        /// </summary>
        string Printer => _cboPrinter.SelectedItem as string ?? "";

        private void AddHdr(string text, int x, int y, int w)
        {
            var l = new Label
            {
                Text = text, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 24); Controls.Add(l);
        }

        private Button MkBtn(string text, int x, int y, int w)
        {
            var b = new Button { Text = text, UseVisualStyleBackColor = true, Cursor = Cursors.Hand };
            b.SetBounds(x, y, w, 30);
            Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Reloads whenever the printer changes, which replaces any unsaved edits in the controls.
        /// </summary>
        private void LoadCur() => Fill(StmtPrintTune.Load(_formCode, Printer));

        /// <summary>조정값을 폼에 표시(로드/초기화 공용).</summary>
        private void Fill(StmtPrintTune t)
        {
            _loading = true;
            try
            {
                foreach (var kv in _nums)
                {
                    var v = t.Get(kv.Key);
                    // Clamps each value into its control's range because NumericUpDown.Value
                    // throws outside Minimum..Maximum. For example, a stored XSCALE of 0 is shown
                    // as 80.
                    kv.Value.Value = Math.Max(kv.Value.Minimum, Math.Min(kv.Value.Maximum, v));
                }
                // A font name that is not in the list falls back to index 0, the default entry.
                var fi = t.FontName.Length > 0 ? _cboFont.Items.IndexOf(t.FontName) : 0;
                _cboFont.SelectedIndex = fi < 0 ? 0 : fi;
                // An FSIZE of zero or less means no adjustment and shows 9; other values are
                // clamped to 6–16.
                var fs = t.Get("FSIZE"); _numSize.Value = fs > 0 ? Math.Max(_numSize.Minimum, Math.Min(_numSize.Maximum, fs)) : 9m;
                _chkBold.Checked = t.Get("FBOLD") != 0;
                foreach (DataGridViewRow r in _grid.Rows)
                {
                    var key = Convert.ToString(r.Cells["KEY"].Value);
                    // PRT is the inverse of Off, matching Collect, which writes key_OFF as 1 when
                    // the box is unchecked.
                    r.Cells["PRT"].Value = !t.Off(key);
                    r.Cells["X"].Value = t.Get(key + "_X");
                    r.Cells["Y"].Value = t.Get(key + "_Y");
                }
            }
            finally { _loading = false; }
        }

        private StmtPrintTune Collect()
        {
            // Commits an edit in progress so the value being typed is included.
            _grid.EndEdit();
            var t = new StmtPrintTune();
            foreach (var kv in _nums) t.Set(kv.Key, kv.Value.Value);
            // Index 0 (the default) is saved as an empty font name.
            t.FontName = _cboFont.SelectedIndex > 0 ? Convert.ToString(_cboFont.SelectedItem) : "";
            t.Set("FSIZE", _numSize.Value == 9m ? 0m : _numSize.Value);   // 기본값 = 미조정
            t.Set("FBOLD", _chkBold.Checked ? 1m : 0m);
            foreach (DataGridViewRow r in _grid.Rows)
            {
                var key = Convert.ToString(r.Cells["KEY"].Value);
                // A checked PRT cell becomes 0 in key_OFF, meaning the item prints.
                t.Set(key + "_OFF", Convert.ToBoolean(r.Cells["PRT"].Value) ? 0m : 1m);
                // Cells that do not parse skip Set, leaving whatever a new StmtPrintTune holds for
                // that key.
                if (decimal.TryParse(Convert.ToString(r.Cells["X"].Value), out var x)) t.Set(key + "_X", x);
                if (decimal.TryParse(Convert.ToString(r.Cells["Y"].Value), out var y)) t.Set(key + "_Y", y);
            }
            return t;
        }

        private void DoSave()
        {
            // Save reports success and may also return a warning. On failure, the warning text or
            // a generic message is shown as an error.
            if (!StmtPrintTune.Save(_formCode, Printer, Collect(), out var warn))
            {
                MessageBox.Show(warn ?? "저장 실패", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A successful save that returns a warning shows that warning instead of the
            // confirmation.
            if (warn != null) MessageBox.Show(warn, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else MessageBox.Show("저장되었습니다. (이 PC + DB 백업)", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>샘플 1전표로 현재 폼 값 그대로 테스트 인쇄.</summary>
        private void TestPrint()
        {
            // Builds one sample voucher with ten lines, the tenth having a different Gubun, plus
            // fixed sample totals, so every printed area gets text.
            var b = new SaleStmtBatch { DrawForm = false, ContentMode = 0 };
            var v = new SaleStmtBatch.Voucher { Ymd = DateTime.Today.ToString("yyyyMMdd"), CustCd = "00000", JunNo = 1 };
            v.H.Sanm = "담당자/010-0000-0000"; v.H.Sangho = "견본상호(테스트)"; v.H.TaxNo = "000-00-00000";
            v.H.Name = "홍길동"; v.H.Addr = "견본 주소 123"; v.H.Upte = "도소매"; v.H.Jong = "식자재";
            for (var i = 1; i <= 10; i++)
                v.Lines.Add(new SaleStmtBatch.Line
                {
                    Seq = i, Jejo = "제조" + i, Jpnm = "견본상품 " + i + "번 품명", Unit = "1KG", Cnt = 10, BoxQty = i, EaQty = i,
                    EaGa = 1000m * i, Hap = 11000m * i, Gubun = i == 10 ? "반품" : "매출"
                });
            v.JunAmt = 100000m; v.SlHap1 = 550000m; v.BpAmt = 0m; v.SlVat = 50000m; v.SlHap = 605000m;
            v.IbGum = 300000m; v.Halin = 5000m; v.HunAmt = 400000m;
            b.Vouchers.Add(v);
            using (var pd = new PrintDocument())
            {
                try
                {
                    pd.DocumentName = "거래명세표 세부조정 테스트";
                    pd.DefaultPageSettings.Landscape = false;
                    // 전산폼지 용지여백
                    pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(25, 25, 20, 20);
                    // With no printer selected, the document keeps its default printer.
                    if (Printer.Length > 0) pd.PrinterSettings.PrinterName = Printer;
                    SaleDocForms.AttachOffset(pd, "STMT");
                    b.Attach(pd);
                    // Override makes printing use the unsaved control values. The finally block
                    // clears it even if printing throws, so later prints go back to stored values.
                    StmtPrintTune.Override = Collect();    // ★ 폼 값 그대로 시험(저장 전에도)
                    SaleDocForms.ForceSimplex(pd);
                    AppGlobals.PrintDoc(pd);
                }
                catch (Exception ex) { ErrorLogger.Log("StmtTuneDialog.TestPrint", ex); MessageBox.Show("인쇄 오류: " + ex.Message, Text); }
                finally { StmtPrintTune.Override = null; }
            }
        }

        /// <summary>DB 백업에서 다른 컴퓨터 값을 불러와 폼에 채움. 저장은 별도.</summary>
        private void ImportOther()
        {
            // A non-null error stops the import before the empty-list check.
            var backups = StmtPrintTune.ListBackups(_formCode, out var err);
            if (err != null) { MessageBox.Show(err, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (backups.Count == 0) { MessageBox.Show("DB 에 백업된 세부조정 값이 없습니다.", Text); return; }
            using (var dlg = new Form())
            {
                dlg.Text = "다른 PC 값 가져오기"; dlg.Font = Font;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.MinimizeBox = false; dlg.MaximizeBox = false; dlg.ShowInTaskbar = false;
                dlg.ClientSize = new Size(560, 330);
                var g = new DataGridView
                {
                    AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true,
                    RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                    MultiSelect = false, BackgroundColor = Color.White
                };
                g.SetBounds(8, 8, 544, 276);
                g.Columns.Add("PC", "컴퓨터"); g.Columns.Add("PRN", "프린터"); g.Columns.Add("UPD", "저장일시");
                g.Columns[0].Width = 130; g.Columns[1].Width = 260; g.Columns[2].Width = 140;
                foreach (var k in backups)
                {
                    var i = g.Rows.Add(k.pcnm, k.prtnm, k.updated);
                    // The row keeps the raw stored string; only the chosen row is parsed.
                    g.Rows[i].Tag = k.value;
                    // Rows saved from this machine are tinted blue, matched by name without regard
                    // to case.
                    if (string.Equals(k.pcnm, StmtPrintTune.MachineName, StringComparison.OrdinalIgnoreCase))
                        g.Rows[i].DefaultCellStyle.ForeColor = Color.FromArgb(0, 90, 160);
                }
                var ok = new Button { Text = "가져오기", DialogResult = DialogResult.OK }; ok.SetBounds(372, 292, 86, 30);
                var cc = new Button { Text = "취소", DialogResult = DialogResult.Cancel }; cc.SetBounds(466, 292, 86, 30);
                // Setting DialogResult closes the modal dialog. RowIndex −1 (the header) is
                // ignored.
                g.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) dlg.DialogResult = DialogResult.OK; };
                dlg.Controls.AddRange(new Control[] { g, ok, cc });
                dlg.AcceptButton = ok; dlg.CancelButton = cc;
                // Cancel, or OK with no current row, leaves the form unchanged.
                if (dlg.ShowDialog(this) != DialogResult.OK || g.CurrentRow == null) return;
                // Only fills the controls; the user must still save.
                Fill(StmtPrintTune.Parse(Convert.ToString(g.CurrentRow.Tag)));
                MessageBox.Show("값을 가져왔습니다. 테스트 인쇄로 확인 후 [저장] 하세요.", Text);
            }
        }
    }

    // -----------------------------------------------------------------------------------------------
    //  §9  자사몰 메뉴
    // -----------------------------------------------------------------------------------------------

    /// <summary>매장메뉴(자사몰) 접근 프로그램 id.</summary>
    public static class StoreMenu
    {
        /// <summary>자사몰 메뉴에 속하는 프로그램 목록.</summary>
        public static readonly IReadOnlyList<Item> Items = new List<Item>
        {
            new Item { Group = "", ProgId = "FRMGA1200", Name = "주문등록" },
            new Item { Group = "", ProgId = "FRMGA004", Name = "주문원장" },
            new Item { Group = "", ProgId = "FRMGA006", Name = "상품원장" },
            new Item { Group = "", ProgId = "FRMGA008", Name = "상품집계" },
            new Item { Group = "", ProgId = "FRMGAJPLIST03", Name = "상품조회" },
        };
        /// <summary>
        /// Group is not consulted by Allows; only ProgId is compared.
        /// </summary>
        public sealed class Item { public string Group, ProgId, Name; }
        /// <summary>progId 가 자사몰 메뉴 목록에 있는지 여부.</summary>
        public static bool Allows(string progId)
        {
            // Normalises the input before an ordinal match. Null becomes "", and " frmga004 "
            // becomes "FRMGA004", which matches an entry.
            var p = (progId ?? "").Trim().ToUpperInvariant();
            return Items.Any(i => i.ProgId == p);
        }
    }

} // end namespace SylaFen

/*
 * Builds a fixed-size modal form for choosing an installed printer and, unless it is opened in
 * printer-only mode, a copy count and page range. In printer-only mode the copies and page rows
 * are never created; a button that opens the page setup dialog for the chosen printer takes their
 * place. After ShowDialog returns OK, the caller reads the public properties. The OK button's
 * Click handler can keep the form open by setting DialogResult back to None when there is no
 * printer or the range is invalid.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>인쇄 옵션 — 프린터·매수·페이지 범위 선택.</summary>
    public class PrintOptionsDialog : Form
    {
        /// <summary>
        /// All input controls are created in the constructor, but in printer-only mode the copies
        /// and page controls are never added to the form, so their properties keep their default
        /// values.
        /// </summary>
        private readonly ComboBox _cboPrinter;
        private readonly NumericUpDown _numCopies;
        private readonly RadioButton _rdoAll;
        private readonly RadioButton _rdoSome;
        private readonly NumericUpDown _numFrom;
        private readonly NumericUpDown _numTo;
        private readonly Button _btnPaper;
        private readonly Button _btnOk;
        private readonly Button _btnCancel;
        /// <summary>
        /// BtnOk_Click reads this flag so that it does not validate a page range the user never
        /// saw.
        /// </summary>
        private readonly bool _printerOnly;

        /// <summary>인쇄할 선택 프린터 이름.</summary>
        public string PrinterName => (_cboPrinter.SelectedItem ?? "").ToString();
        /// <summary>인쇄 매수(사본 수).</summary>
        public short Copies => (short)_numCopies.Value;
        /// <summary>페이지 범위 지정 여부.</summary>
        public bool SomePages => _rdoSome.Checked;
        /// <summary>지정 범위 시작 페이지.</summary>
        public int FromPage => (int)_numFrom.Value;
        /// <summary>지정 범위 끝 페이지.</summary>
        public int ToPage => (int)_numTo.Value;

        /// <summary>curPrinter : 초기 선택 프린터명(없으면 첫 항목) / maxPage : 페이지 범위 상한
        /// printerOnly : true면 '프린터 설정' 전용으로, 프린터 선택 + 용지·여백으로만 구성한다.
        /// 매수·페이지 범위 행은 숨기고 버튼만 «확인/취소»로 바꾼다.</summary>
        public PrintOptionsDialog(string curPrinter, int maxPage, bool printerOnly = false)
        {
            _cboPrinter = new ComboBox();
            _numCopies = new NumericUpDown();
            _rdoAll = new RadioButton();
            _rdoSome = new RadioButton();
            _numFrom = new NumericUpDown();
            _numTo = new NumericUpDown();
            _btnPaper = new Button();
            _btnOk = new Button();
            _btnCancel = new Button();
            _printerOnly = printerOnly;

            var fLbl = new Font("굴림", 10f, FontStyle.Bold);
            var fInput = new Font("굴림", 10f);
            Text = printerOnly ? "프린터 설정" : "인쇄";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With scaling turned off, the hard-coded pixel bounds below are used exactly as
            // given, so the rows and the client height stay aligned.
            AutoScaleMode = AutoScaleMode.None;
            // The height matches the button row: printer-only puts the buttons at 96 (96+32=128,
            // within 142), and the full layout puts them at 164 (164+32=196, within 214).
            ClientSize = new Size(452, printerOnly ? 142 : 214);
            BackColor = Color.White;
            Font = fInput;

            // 프린터
            AddLabel("프린터", 20, fLbl);
            _cboPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboPrinter.Font = fInput;
            _cboPrinter.SetBounds(110, 20, 312, 26);
            foreach (string p in PrinterSettings.InstalledPrinters) _cboPrinter.Items.Add(p);
            // A null, empty or uninstalled curPrinter falls back to the first printer. With no
            // printers, nothing is selected, so PrinterName returns an empty string.
            if (!string.IsNullOrEmpty(curPrinter) && _cboPrinter.Items.Contains(curPrinter)) _cboPrinter.SelectedItem = curPrinter;
            else if (_cboPrinter.Items.Count > 0) _cboPrinter.SelectedIndex = 0;
            Controls.Add(_cboPrinter);

            // Each branch sets this, so the OK/Cancel row sits just below the last row that branch
            // adds.
            int okY;
            if (printerOnly)
            {
                // 프린터 설정 전용 — 용지·여백은 선택 프린터의 용지 설정 대화상자로 이어진다.
                _btnPaper.Text = "용지 · 여백 설정(P)..."; _btnPaper.Font = fInput;
                _btnPaper.SetBounds(110, 56, 180, 30);
                _btnPaper.FlatStyle = FlatStyle.Popup;
                _btnPaper.Click += BtnPaper_Click;
                Controls.Add(_btnPaper);
                okY = 96;
            }
            else
            {
                // 매수
                AddLabel("인쇄 매수", 56, fLbl);
                _numCopies.Font = fInput;
                _numCopies.Minimum = 1; _numCopies.Maximum = 99; _numCopies.Value = 1;
                _numCopies.TextAlign = HorizontalAlignment.Right;
                _numCopies.SetBounds(110, 56, 70, 26);
                Controls.Add(_numCopies);

                // 페이지
                AddLabel("페이지", 92, fLbl);
                _rdoAll.Text = "모든 페이지"; _rdoAll.Font = fInput; _rdoAll.Checked = true;
                _rdoAll.SetBounds(110, 92, 110, 26);
                Controls.Add(_rdoAll);
                _rdoSome.Text = "페이지 지정"; _rdoSome.Font = fInput;
                _rdoSome.SetBounds(110, 122, 110, 26);
                Controls.Add(_rdoSome);
                // A non-positive maxPage becomes an upper bound of 9999. For example, maxPage 12
                // allows 1..12 with the range defaulting to 1~12.
                int hi = maxPage > 0 ? maxPage : 9999;
                _numFrom.Font = fInput; _numFrom.Minimum = 1; _numFrom.Maximum = hi; _numFrom.Value = 1;
                _numFrom.TextAlign = HorizontalAlignment.Right;
                _numFrom.SetBounds(226, 122, 62, 26);
                Controls.Add(_numFrom);
                var lblTil = new Label { Text = "~", Font = fInput, AutoSize = false, Size = new Size(16, 26), Location = new Point(290, 122), TextAlign = ContentAlignment.MiddleCenter };
                Controls.Add(lblTil);
                _numTo.Font = fInput; _numTo.Minimum = 1; _numTo.Maximum = hi; _numTo.Value = hi;
                _numTo.TextAlign = HorizontalAlignment.Right;
                _numTo.SetBounds(308, 122, 62, 26);
                Controls.Add(_numTo);
                // Each radio raises CheckedChanged when it changes, and both handlers enable the
                // range boxes and the tilde label only while "페이지 지정" is checked.
                _rdoAll.CheckedChanged += (s, e) => { _numFrom.Enabled = _rdoSome.Checked; _numTo.Enabled = _rdoSome.Checked; lblTil.Enabled = _rdoSome.Checked; };
                _rdoSome.CheckedChanged += (s, e) => { _numFrom.Enabled = _rdoSome.Checked; _numTo.Enabled = _rdoSome.Checked; lblTil.Enabled = _rdoSome.Checked; };
                // The radios were set before the handlers were attached, so the initial enabled
                // state is applied here by hand; with "모든 페이지" checked, the range starts disabled.
                _numFrom.Enabled = _rdoSome.Checked; _numTo.Enabled = _rdoSome.Checked; lblTil.Enabled = _rdoSome.Checked;
                _rdoAll.MouseUp += (s, e) => _rdoAll.Checked = true;
                _rdoSome.MouseUp += (s, e) => _rdoSome.Checked = true;
                _numFrom.Enter += (s, e) => _rdoSome.Checked = true;
                _numTo.Enter += (s, e) => _rdoSome.Checked = true;
                okY = 164;
            }

            // 버튼
            _btnOk.Text = printerOnly ? "확인" : "인쇄";
            _btnOk.Font = fLbl;
            _btnOk.SetBounds(222, okY, 100, 32);
            // The form closes with OK only after the Click handler below has run; that handler can
            // reset DialogResult to None to keep the form open.
            _btnOk.DialogResult = DialogResult.OK;
            _btnOk.FlatStyle = FlatStyle.Popup;
            Controls.Add(_btnOk);
            _btnCancel.Text = "취소";
            _btnCancel.Font = fLbl;
            _btnCancel.SetBounds(330, okY, 100, 32);
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.FlatStyle = FlatStyle.Popup;
            Controls.Add(_btnCancel);
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
            _btnOk.Click += BtnOk_Click;
        }

        /// <summary>현재 선택 프린터의 용지·여백 대화상자(PageSetupDialog)를 연다.</summary>
        private void BtnPaper_Click(object sender, EventArgs e)
        {
            try
            {
                // A fresh PrinterSettings targets the default printer. If the selected name is
                // empty or cannot be assigned, the page setup dialog opens for the default printer
                // instead.
                var ps = new PrinterSettings();
                string prn = PrinterName;
                if (!string.IsNullOrEmpty(prn))
                {
                    try { ps.PrinterName = prn; } catch { }
                }
                // The PageSettings are built from ps so the dialog shows the chosen printer's
                // paper sizes. AllowPrinter is false so the user cannot switch printers from
                // inside this dialog.
                using (var dlg = new PageSetupDialog
                {
                    AllowPrinter = false, AllowPaper = true, AllowOrientation = true, AllowMargins = true,
                    PrinterSettings = ps, PageSettings = new PageSettings(ps)
                })
                {
                    dlg.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown together with the exception message, and the
                // options dialog stays open.
                ErrorLogger.Log("PrintOptionsDialog.BtnPaper_Click", ex);
                MessageBox.Show(this, "용지 설정을 열지 못했습니다." + Environment.NewLine + ex.Message,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Resetting DialogResult to None cancels the close that the OK button's DialogResult
            // would otherwise trigger.
            if (_cboPrinter.Items.Count == 0)
            {
                MessageBox.Show(this, "설치된 프린터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.None;
                return;
            }
            // 프린터 설정 전용 모드는 매수·페이지 범위 행이 없어 검사할 것이 없다.
            if (!_printerOnly && _rdoSome.Checked && _numFrom.Value > _numTo.Value)
            {
                // Only a reversed range is rejected: 5~3 fails and focus returns to the start box,
                // while 3~3 is accepted as a single page.
                MessageBox.Show(this, "페이지 범위가 잘못되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _numFrom.Focus();
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Each row label is 84 px wide starting at x=20 and right-aligned, so its text ends just
        /// before the inputs that start at x=110.
        /// </summary>
        private void AddLabel(string t, int y, Font fLbl)
        {
            Controls.Add(new Label { Text = t, Font = fLbl, AutoSize = false, Size = new Size(84, 26), Location = new Point(20, y), TextAlign = ContentAlignment.MiddleRight });
        }
    }
}

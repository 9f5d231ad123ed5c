/*
 * Shows a fixed-size settings dialog for the application font (name, 9–12 pt size, bold), a
 * font-only mode flag and an optional grid row height, with a live preview label. The constructor
 * snapshots the current AppFontManager font values, builds the controls in InitForm, and only then
 * attaches the event handlers. While the dialog is open, control changes only rebuild the preview
 * font; AppFontManager is written only by the OK and Cancel handlers, which then reapply fonts to
 * TargetForm when it is set. The size buttons and the reset button share the _updating flag with
 * the trackbar Scroll handler. Two extra buttons run a settings backup to the database and open an
 * import dialog.
 */
using System;
using System.Drawing;

using System.Windows.Forms;


namespace SylaFen
{
    /// <summary>
    /// 시스템 환경설정 폼
    /// - 글씨체, 글씨크기, 굵게 설정
    /// - 실시간 미리보기
    /// </summary>
    public class frmSettings : Form
    {
        /// <summary>
        /// Filled from AppFontManager.FontNames; its SelectedItem is the font name that OK saves
        /// and the preview uses.
        /// </summary>
        private ComboBox cboFontName;
        /// <summary>
        /// Holds whole points from 9 to 12; its Value is the only size source for both the preview
        /// and OK, and the A－/A＋ buttons step it.
        /// </summary>
        private TrackBar trkFontSize;
        private CheckBox chkBold;
        /// <summary>
        /// Its Checked state is passed to AppFontManager.SetFontOnlyMode on OK.
        /// </summary>
        private CheckBox chkFontOnly;
        /// <summary>
        /// Paired with nudRowH: when checked, OK saves the numeric value as the grid row height;
        /// when unchecked, OK saves 0.
        /// </summary>
        private CheckBox chkRowH;
        private NumericUpDown nudRowH;
        private Button btnSmaller;
        private Button btnLarger;
        private Button btnReset;
        private Button btnOk;
        private Button btnCancel;

        public frmSettings()
        {
            cboFontName = new ComboBox();
            trkFontSize = new TrackBar();
            chkBold = new CheckBox();
            chkFontOnly = new CheckBox();
            chkRowH = new CheckBox();
            nudRowH = new NumericUpDown();
            btnSmaller = new Button();
            btnLarger = new Button();
            btnReset = new Button();
            btnOk = new Button();
            btnCancel = new Button();
            // The snapshot is taken before InitForm so it records the stored values;
            // btnCancel_Click writes these back.
            _origName = AppFontManager.FontName;
            _origSize = AppFontManager.FontSize;
            _origBold = AppFontManager.FontBold;
            _origFontOnly = AppFontManager.FontOnlyMode;
            // InitForm assigns SelectedIndex, Checked and Value on several controls; because the
            // handlers are attached only after it returns, those initial assignments do not run
            // UpdatePreview or the Scroll logic.
            InitForm();
            // 레이아웃이 모두 잡힌 뒤에 이벤트를 연결
            cboFontName.SelectedIndexChanged += cboFontName_SelectedIndexChanged;
            chkBold.CheckedChanged += chkBold_CheckedChanged;
            trkFontSize.Scroll += trkFontSize_Scroll;
            btnSmaller.Click += btnSmaller_Click;
            btnLarger.Click += btnLarger_Click;
            btnReset.Click += btnReset_Click;
            btnOk.Click += btnOk_Click;
            btnCancel.Click += btnCancel_Click;
            // Keeps the row-height box enabled only while its checkbox is checked; InitForm sets
            // Enabled once by hand because this handler is not attached yet at that point.
            chkRowH.CheckedChanged += (_, _) => nudRowH.Enabled = chkRowH.Checked;
        }

        // ── 원래 상태 보존 (취소 시 되돌리기용) ──
        private string _origName;
        private float _origSize;
        private bool _origBold;
        private bool _origFontOnly;
        private bool _updating;                 // TrackBar↔Label 동기화 중 Scroll 재진입 방지

        /// <summary>
        /// 확인/취소 시 폰트를 재적용할 폼.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Form? TargetForm { get; set; }

        /// <summary>
        /// These are created by field initializers, which run before the constructor body, so
        /// InitForm can configure them directly.
        /// </summary>
        private Label lblCurrentSize = new();
        private Label lblPreview = new();
        private Panel pnlPreview = new();
        private Panel pnlMain = new();

        /// <summary>
        /// Lays out every control at absolute pixel positions, with sections stacked by resetting y
        /// (18, 96, 216, 332, 398, 462) and the action buttons at 522; each control's starting
        /// state comes from AppFontManager.
        /// </summary>
        private void InitForm()
        {
            // Shared palette and heading font used by the section titles and controls below.
            Color BG_MAIN = Color.FromArgb(31, 58, 96);
            Color FG_WHITE = Color.FromArgb(160, 200, 255);
            Font F9B = new("맑은 고딕", 9f, FontStyle.Bold);
            Color BG_CTRL = Color.FromArgb(45, 75, 120);

            Text = "환경설정";
            // Height 566 fits the bottom button row: 522 top + 34 button height leaves a 10 px
            // margin.
            ClientSize = new Size(420, 566);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = BG_MAIN;

            pnlMain.Dock = DockStyle.Fill;
            pnlMain.BackColor = BG_MAIN;

            // ── 글씨체 ──
            int x = 20, y = 18;
            Label lblFontTitle = new()
            {
                Text = "■  글씨체",
                Location = new Point(x, y),
                Size = new Size(380, 20),
                Font = F9B,
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };

            cboFontName.Location = new Point(x, y + 26);
            cboFontName.Size = new Size(240, 28);
            cboFontName.BackColor = BG_CTRL;
            cboFontName.ForeColor = Color.White;
            cboFontName.Font = new("맑은 고딕", 9f);
            // DropDownList prevents typing, so the selection can only be one of the listed font
            // names.
            cboFontName.DropDownStyle = ComboBoxStyle.DropDownList;
            cboFontName.FlatStyle = FlatStyle.Flat;

            foreach (string f in AppFontManager.FontNames)
                cboFontName.Items.Add(f);
            // If the stored name is not in the list, IndexOf returns -1 and the first entry is
            // selected instead, so the combo always starts with a selection when the list has
            // entries.
            int idx = Array.IndexOf(AppFontManager.FontNames, AppFontManager.FontName);
            cboFontName.SelectedIndex = idx >= 0 ? idx : 0;

            chkBold.Text = "굵게 (Bold)";
            chkBold.Location = new Point(x + 255, y + 28);
            chkBold.Size = new Size(120, 24);
            chkBold.ForeColor = FG_WHITE;
            chkBold.BackColor = Color.Transparent;
            chkBold.Font = new("맑은 고딕", 9f);
            // Setting Checked here does not refresh the preview because the CheckedChanged handler
            // is not attached yet; the preview font is built from stored values further below.
            chkBold.Checked = AppFontManager.FontBold;

            // 구분선
            Label div1 = new()
            {
                Location = new Point(x, y + 64),
                Size = new Size(380, 1),
                BackColor = Color.FromArgb(60, 100, 150)
            };

            // ── 글씨 크기 ──
            y = 96;
            Label lblSizeTitle = new()
            {
                Text = "■  글씨 크기",
                Location = new Point(x, y),
                Size = new Size(380, 20),
                Font = F9B,
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };

            // Left 170 plus half of width 80 puts the label's center at 210, the middle of the 420
            // px client width, between the A－ and A＋ buttons.
            lblCurrentSize.Location = new Point(170, y + 24);
            lblCurrentSize.Size = new Size(80, 30);
            lblCurrentSize.Font = new("맑은 고딕", 14f, FontStyle.Bold);
            lblCurrentSize.ForeColor = Color.White;
            lblCurrentSize.BackColor = Color.Transparent;
            lblCurrentSize.TextAlign = ContentAlignment.MiddleCenter;
            // The "0" format prints the stored size without decimals; later updates write the
            // trackbar's integer Value instead.
            lblCurrentSize.Text = $"{AppFontManager.FontSize:0} pt";

            btnSmaller.Text = "A－";
            btnSmaller.Location = new Point(x, y + 26);
            btnSmaller.Size = new Size(56, 28);
            btnSmaller.BackColor = Color.FromArgb(50, 90, 140);
            btnSmaller.ForeColor = Color.White;
            btnSmaller.FlatStyle = FlatStyle.Flat;
            btnSmaller.FlatAppearance.BorderSize = 1;
            btnSmaller.FlatAppearance.BorderColor = Color.FromArgb(80, 130, 190);
            btnSmaller.Font = new("맑은 고딕", 9f, FontStyle.Bold);
            btnSmaller.Cursor = Cursors.Hand;

            btnLarger.Text = "A＋";
            btnLarger.Location = new Point(314, y + 26);
            btnLarger.Size = new Size(56, 28);
            btnLarger.BackColor = Color.FromArgb(50, 90, 140);
            btnLarger.ForeColor = Color.White;
            btnLarger.FlatStyle = FlatStyle.Flat;
            btnLarger.FlatAppearance.BorderSize = 1;
            btnLarger.FlatAppearance.BorderColor = Color.FromArgb(80, 130, 190);
            btnLarger.Font = new("맑은 고딕", 9f, FontStyle.Bold);
            btnLarger.Cursor = Cursors.Hand;

            // 크기 레이블
            Label lblSmall = new()
            {
                Text = "9pt",
                Location = new Point(x, y + 69),
                Size = new Size(35, 18),
                Font = new("맑은 고딕", 8f),
                ForeColor = FG_WHITE,
                BackColor = Color.Transparent
            };
            Label lblBig = new()
            {
                Text = "12pt",
                Location = new Point(355, y + 69),
                Size = new Size(35, 18),
                Font = new("맑은 고딕", 8f),
                ForeColor = FG_WHITE,
                BackColor = Color.Transparent
            };

            // Starts at x 55 with width 296, ending at 351, so it sits between the "9pt" label
            // (20–55) and the "12pt" label at 355.
            trkFontSize.Location = new Point(x + 35, y + 62);
            trkFontSize.Size = new Size(296, 36);
            trkFontSize.Minimum = 9;
            trkFontSize.Maximum = 12;
            // Math.Round uses round-half-to-even by default, so a stored 10.5 becomes 10 and 11.5
            // becomes 12.
            trkFontSize.Value = (int)Math.Round((double)AppFontManager.FontSize);
            trkFontSize.TickFrequency = 1;
            trkFontSize.SmallChange = 1;
            // With SmallChange and LargeChange both 1, arrow keys and page clicks each move
            // exactly one point.
            trkFontSize.LargeChange = 1;
            trkFontSize.BackColor = BG_MAIN;

            // 구분선
            Label div2 = new()
            {
                Location = new Point(x, y + 108),
                Size = new Size(380, 1),
                BackColor = Color.FromArgb(60, 100, 150)
            };

            // ── 미리보기 ──
            y = 216;
            Label lblPreviewTitle = new()
            {
                Text = "■  미리보기",
                Location = new Point(x, y),
                Size = new Size(380, 20),
                Font = F9B,
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };

            pnlPreview.Location = new Point(x, y + 24);
            pnlPreview.Size = new Size(380, 70);
            pnlPreview.BackColor = BG_CTRL;
            pnlPreview.BorderStyle = BorderStyle.FixedSingle;

            lblPreview.Dock = DockStyle.Fill;
            lblPreview.Text = "가나다라 마바사아  ABC 123  ①②③" + Environment.NewLine + "샘플소프트 유통관리 시스템";
            // The first preview font is built from the stored settings; afterwards UpdatePreview
            // rebuilds it from the controls.
            lblPreview.Font = new Font(AppFontManager.FontName, AppFontManager.FontSize,
                                    AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular);
            lblPreview.ForeColor = Color.White;
            lblPreview.BackColor = Color.Transparent;
            lblPreview.TextAlign = ContentAlignment.MiddleCenter;

            pnlPreview.Controls.Add(lblPreview);

            // 구분선
            Label div3 = new()
            {
                Location = new Point(x, y + 106),
                Size = new Size(380, 1),
                BackColor = Color.FromArgb(60, 100, 150)
            };

            // ── 적용 모드 ──
            y = 332;
            Label lblModeTtl = new()
            {
                Text = "■  적용 모드",
                Location = new Point(x, y),
                Size = new Size(380, 20),
                Font = F9B,
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };

            // 폼/컨트롤 크기 고정 옵션
            chkFontOnly.Text = "폼/컨트롤 크기 고정 (글씨만 변경)";
            chkFontOnly.Location = new Point(x, y + 24);
            chkFontOnly.Size = new Size(380, 22);
            chkFontOnly.ForeColor = FG_WHITE;
            chkFontOnly.BackColor = Color.Transparent;
            chkFontOnly.Font = new("맑은 고딕", 9f);
            chkFontOnly.Checked = AppFontManager.FontOnlyMode;

            // 구분선
            Label div4 = new()
            {
                Location = new Point(x, y + 56),
                Size = new Size(380, 1),
                BackColor = Color.FromArgb(60, 100, 150)
            };

            // ── 그리드 행 높이 ──
            y = 398;
            Label lblRowH = new()
            {
                Text = "■  그리드 행 높이 (합계 그리드 제외)",
                Location = new Point(x, y),
                Size = new Size(380, 20),
                Font = F9B,
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };

            chkRowH.Text = "행 높이 지정 (해제 = 화면별 기본)";
            chkRowH.Location = new Point(x, y + 24);
            chkRowH.Size = new Size(250, 24);
            chkRowH.ForeColor = FG_WHITE;
            chkRowH.BackColor = Color.Transparent;
            chkRowH.Font = new("맑은 고딕", 9f);

            nudRowH.Location = new Point(x + 255, y + 24);
            nudRowH.Size = new Size(70, 24);
            nudRowH.Minimum = 16;
            nudRowH.Maximum = 40;
            nudRowH.Increment = 1;
            nudRowH.TextAlign = HorizontalAlignment.Center;
            nudRowH.BackColor = BG_CTRL;
            nudRowH.ForeColor = Color.White;
            nudRowH.Font = new("맑은 고딕", 9f);

            Label lblRowPx = new()
            {
                Text = "px",
                Location = new Point(x + 330, y + 27),
                Size = new Size(40, 20),
                Font = new("맑은 고딕", 9f),
                ForeColor = FG_WHITE,
                BackColor = Color.Transparent
            };

            // A positive stored height means an override is active; 0 or less leaves the checkbox
            // clear and shows 24 as the value to start from, e.g. stored 0 gives unchecked/24 and
            // stored 30 gives checked/30.
            int rowH = AppFontManager.GridRowHeight;
            chkRowH.Checked = rowH > 0;
            nudRowH.Value = rowH > 0 ? rowH : 24;
            nudRowH.Enabled = chkRowH.Checked;

            // 구분선
            Label div5 = new()
            {
                Location = new Point(x, y + 56),
                Size = new Size(380, 1),
                BackColor = Color.FromArgb(60, 100, 150)
            };

            // ── 화면 설정 백업 ──
            y = 462;
            Label lblBackup = new()
            {
                Text = "■  화면 설정 백업 (종료할 때 자동 · 포맷/새 PC 복원)",
                Location = new Point(x, y),
                Size = new Size(380, 20),
                Font = F9B,
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };

            Button btnBackupNow = new()
            {
                Text = "지금 DB에 백업",
                Location = new Point(x, y + 24),
                Size = new Size(185, 28),
                BackColor = Color.FromArgb(55, 75, 105),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("맑은 고딕", 9f),
                Cursor = Cursors.Hand,
            };
            btnBackupNow.FlatAppearance.BorderSize = 0;
            // The backup runs immediately and is independent of OK/Cancel; its result is reported
            // in a message box.
            btnBackupNow.Click += (_, _) => {
                Cursor = Cursors.WaitCursor;
                bool ok;
                string msg;
                // The finally block restores the normal cursor even if Backup throws, and the
                // message boxes below are shown only after that.
                try { ok = SettingsBackup.Backup(true, out msg); }
                finally { Cursor = Cursors.Default; }
                if (ok)
                    MessageBox.Show("이 PC 화면 설정을 DB에 백업했습니다." + Environment.NewLine +
                                    "(" + SettingsBackup.PcName + " / " + SettingsBackup.WinUser + ")",
                                    "설정 백업", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(msg ?? "백업할 설정이 없습니다.", "설정 백업",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            };

            Button btnImportPc = new()
            {
                Text = "다른 PC 설정 가져오기",
                Location = new Point(x + 195, y + 24),
                Size = new Size(185, 28),
                BackColor = Color.FromArgb(55, 75, 105),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("맑은 고딕", 9f),
                Cursor = Cursors.Hand,
            };
            btnImportPc.FlatAppearance.BorderSize = 0;
            // The import dialog is shown modally with this form as owner and disposed by the using
            // declaration when the handler exits; this handler does not refresh any control
            // afterwards.
            btnImportPc.Click += (_, _) => {
                using var dlg = new SettingsImportDialog();
                dlg.ShowDialog(this);
            };

            // The backup section's controls are added here because they are local to this part of
            // InitForm; the remaining controls are added together below.
            pnlMain.Controls.Add(div5);
            pnlMain.Controls.Add(lblBackup);
            pnlMain.Controls.Add(btnBackupNow);
            pnlMain.Controls.Add(btnImportPc);

            // ── 기본값 / 확인 / 취소 버튼 ──
            int btnY = 522;

            btnReset.Text = "기본값 복원";
            btnReset.Location = new Point(x, btnY);
            btnReset.Size = new Size(110, 34);
            btnReset.BackColor = Color.FromArgb(70, 70, 90);
            btnReset.ForeColor = Color.White;
            btnReset.FlatStyle = FlatStyle.Flat;
            btnReset.FlatAppearance.BorderSize = 0;
            btnReset.Font = new("맑은 고딕", 9f);
            btnReset.Cursor = Cursors.Hand;

            btnOk.Text = "확인";
            btnOk.Location = new Point(x + 145, btnY);
            btnOk.Size = new Size(110, 34);
            btnOk.BackColor = Color.FromArgb(0, 120, 215);
            btnOk.ForeColor = Color.White;
            btnOk.FlatStyle = FlatStyle.Flat;
            btnOk.FlatAppearance.BorderSize = 0;
            btnOk.Font = new("맑은 고딕", 9f, FontStyle.Bold);
            btnOk.Cursor = Cursors.Hand;

            btnCancel.Text = "취소";
            btnCancel.Location = new Point(x + 270, btnY);
            btnCancel.Size = new Size(110, 34);
            btnCancel.BackColor = Color.FromArgb(80, 80, 100);
            btnCancel.ForeColor = Color.White;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.Font = new("맑은 고딕", 9f, FontStyle.Bold);
            btnCancel.Cursor = Cursors.Hand;

            // ── 패널에 추가 ──
            pnlMain.Controls.Add(lblFontTitle);
            pnlMain.Controls.Add(cboFontName);
            pnlMain.Controls.Add(chkBold);
            pnlMain.Controls.Add(div1);
            pnlMain.Controls.Add(lblSizeTitle);
            pnlMain.Controls.Add(lblCurrentSize);
            pnlMain.Controls.Add(btnSmaller);
            pnlMain.Controls.Add(btnLarger);
            pnlMain.Controls.Add(lblSmall);
            pnlMain.Controls.Add(trkFontSize);
            pnlMain.Controls.Add(lblBig);
            pnlMain.Controls.Add(div2);
            pnlMain.Controls.Add(lblPreviewTitle);
            pnlMain.Controls.Add(pnlPreview);
            pnlMain.Controls.Add(div3);
            pnlMain.Controls.Add(lblModeTtl);
            pnlMain.Controls.Add(chkFontOnly);
            pnlMain.Controls.Add(div4);
            pnlMain.Controls.Add(lblRowH);
            pnlMain.Controls.Add(chkRowH);
            pnlMain.Controls.Add(nudRowH);
            pnlMain.Controls.Add(lblRowPx);
            pnlMain.Controls.Add(btnReset);
            pnlMain.Controls.Add(btnOk);
            pnlMain.Controls.Add(btnCancel);

            // pnlMain fills the client area and holds every control, so all the positions above
            // are relative to it.
            Controls.Add(pnlMain);
        }

        // ════════════════════════════════════════
        // 이벤트 핸들러
        // ════════════════════════════════════════

        private void cboFontName_SelectedIndexChanged(object? sender, EventArgs e) => UpdatePreview();
        /// <summary>
        /// Font-name and bold changes only rebuild the preview; nothing is stored until OK.
        /// </summary>
        private void chkBold_CheckedChanged(object? sender, EventArgs e) => UpdatePreview();

        // 코드에서 Value를 바꾸는 동안에는 _updating 가드로 무시한다.
        private void trkFontSize_Scroll(object? sender, EventArgs e)
        {
            // While a button handler is setting Value from code, this returns early; that handler
            // updates the label and preview itself.
            if (_updating) return;
            // Shows the trackbar's integer value, e.g. "11 pt".
            lblCurrentSize.Text = $"{trkFontSize.Value} pt";
            UpdatePreview();
        }

        /// <summary>
        /// Steps the size down one point and refreshes the label and preview directly instead of
        /// relying on the Scroll handler.
        /// </summary>
        private void btnSmaller_Click(object? sender, EventArgs e)
        {
            // The bounds check keeps Value inside Minimum, which TrackBar enforces by throwing; at
            // 9 pt a click does nothing.
            if (trkFontSize.Value > trkFontSize.Minimum)
            {
                // The flag is set only around the assignment so the Scroll handler ignores it,
                // then cleared before the explicit refresh below.
                _updating = true;
                trkFontSize.Value -= 1;
                _updating = false;
                lblCurrentSize.Text = $"{trkFontSize.Value} pt";
                UpdatePreview();
            }
        }

        private void btnLarger_Click(object? sender, EventArgs e)
        {
            // Same as the smaller button but bounded by Maximum: at 12 pt a click does nothing.
            if (trkFontSize.Value < trkFontSize.Maximum)
            {
                _updating = true;
                trkFontSize.Value += 1;
                _updating = false;
                lblCurrentSize.Text = $"{trkFontSize.Value} pt";
                UpdatePreview();
            }
        }

        /// <summary>
        /// Resets only the controls (10 pt, bold, the "굴림" font, font-only mode on, no row-height
        /// override); nothing reaches AppFontManager until OK.
        /// </summary>
        private void btnReset_Click(object? sender, EventArgs e)
        {
            _updating = true;                       // 기본값 복원도 드래그가 아닌 값 갱신 — Scroll 처리 방지
            trkFontSize.Value = 10;
            _updating = false;
            lblCurrentSize.Text = "10 pt";
            chkBold.Checked = true;
            // If that font is not in the list, IndexOf returns -1 and the first entry is used.
            int defaultIdx = Array.IndexOf(AppFontManager.FontNames, "굴림");
            cboFontName.SelectedIndex = defaultIdx >= 0 ? defaultIdx : 0;
            chkFontOnly.Checked = true;
            // Clearing this checkbox also disables nudRowH through the constructor's handler.
            chkRowH.Checked = false;
            // The combo and checkbox handlers run only when their values actually change, and the
            // trackbar change is guarded, so this final call makes sure the preview shows the
            // reset values in every case.
            UpdatePreview();
        }

        /// <summary>
        /// Writes the control values to AppFontManager, reapplies them to TargetForm when one is
        /// set, and closes with OK.
        /// </summary>
        private void btnOk_Click(object? sender, EventArgs e)
        {
            // The null-forgiving operators rely on the combo having a selection, which InitForm
            // sets whenever the font list is not empty.
            string fontName = cboFontName.SelectedItem!.ToString()!;
            // The trackbar's integer value becomes the float size, so saved sizes are always whole
            // points.
            float fontSize = trkFontSize.Value;
            bool fontBold = chkBold.Checked;
            bool fontOnly = chkFontOnly.Checked;

            AppFontManager.SetFont(fontName, fontSize, fontBold);
            AppFontManager.SetFontOnlyMode(fontOnly);
            // 0 stands for no override; InitForm reads any value of 0 or less back as an unchecked
            // box.
            AppFontManager.SetGridRowHeight(chkRowH.Checked ? (int)nudRowH.Value : 0);

            // 대상 폼에 바뀐 폰트/행 높이를 즉시 반영
            if (TargetForm is not null)
                AppFontManager.Apply(TargetForm);

            // Lets the caller of ShowDialog tell an OK close from a Cancel close.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 취소 — 폼을 열 때의 원래값으로 되돌린다.
        /// </summary>
        private void btnCancel_Click(object? sender, EventArgs e)
        {
            // Writes the snapshot taken in the constructor back into AppFontManager and reapplies
            // it to TargetForm; the grid row height is not part of the snapshot and is left as it
            // is.
            AppFontManager.SetFont(_origName, _origSize, _origBold);
            AppFontManager.SetFontOnlyMode(_origFontOnly);
            if (TargetForm is not null)
                AppFontManager.Apply(TargetForm);
            // Reports Cancel so the caller can tell this close apart from OK.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        // ════════════════════════════════════════
        // 미리보기 갱신
        // ════════════════════════════════════════

        private void UpdatePreview()
        {
            // Rebuilds the preview font from the current control states; if no font is selected it
            // falls back to the stored name, and any error while creating the Font is swallowed,
            // leaving the previous preview font in place.
            try
            {
                string name = cboFontName.SelectedItem?.ToString() ?? AppFontManager.FontName;
                float size = (float)trkFontSize.Value;
                FontStyle sty = chkBold.Checked ? FontStyle.Bold : FontStyle.Regular;
                lblPreview.Font = new Font(name, size, sty);
            }
            catch { }
        }
    }
}

/*
 * Shows a modal popup for choosing paper orientation and the grid columns to print for one print
 * document, stored per menu key. Run asks PrintOrientationStore for the grid and default headers,
 * then the constructor builds the controls and loads the current state. Save writes orientation
 * and checked headers to the store and applies them to the document. Reset clears the stored entry
 * and restores the base orientation. Both actions close with OK, which Run reports as true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>출력설정 — 용지 방향·인쇄 칼럼을 메뉴별로 저장.</summary>
    internal class PrintSetupForm : Form
    {
        /// <summary>
        /// The test is strict: with 11 checked columns in portrait the hint shows, and with exactly
        /// 10 it stays hidden.
        /// </summary>
        const int WIDE_HINT_COLS = 10;   // 인쇄 칼럼이 이 개수보다 많으면 가로 권장 문구 표시

        /// <summary>설정 팝업을 띄운다. 저장·기본값 복원(DialogResult=OK)이면 true.</summary>
        public static bool Run(IWin32Window owner, System.Drawing.Printing.PrintDocument pd)
        {
            DataGridView dgv;
            List<string> defHdrs;
            // If no grid is found for this document, no popup opens and the caller gets false, the
            // same result as a cancel.
            if (!PrintOrientationStore.TryGetGrid(pd, out dgv, out defHdrs)) return false;
            using (PrintSetupForm f = new PrintSetupForm(pd, dgv, defHdrs))
                return f.ShowDialog(owner) == DialogResult.OK;
        }

        readonly System.Drawing.Printing.PrintDocument _pd;
        readonly string _key;
        readonly DataGridView _dgv;
        RadioButton _rdoPortrait, _rdoLandscape;
        CheckedListBox _list;
        /// <summary>
        /// Runs parallel to _list.Items, so entry i is the column for row i. DoSave relies on this
        /// because an item's text may carry the hidden-on-screen suffix.
        /// </summary>
        readonly List<DataGridViewColumn> _cols = new List<DataGridViewColumn>();
        Label _lblHint;

        PrintSetupForm(System.Drawing.Printing.PrintDocument pd, DataGridView dgv, List<string> defHdrs)
        {
            _pd = pd; _dgv = dgv;
            string k; bool land;
            // Only the key is used from this lookup; LoadState reads orientation from the document
            // itself. A null key becomes the empty string passed to Save and ClearSaved.
            PrintOrientationStore.TryGet(pd, out k, out land);
            _key = k ?? "";
            // BuildUi must run first, because LoadState writes to the radio buttons and list that
            // BuildUi creates.
            BuildUi();
            LoadState(defHdrs);
        }

        void LoadState(List<string> defHdrs)
        {
            bool land = false;
            try { land = _pd.DefaultPageSettings.Landscape; } catch { }
            _rdoLandscape.Checked = land;
            _rdoPortrait.Checked = !land;

            HashSet<string> chk = new HashSet<string>(StringComparer.Ordinal);
            List<DataGridViewColumn> custom = PrintOrientationStore.CustomColsOf(_pd, _dgv);
            // A saved custom set, even an empty one, wins over the defaults. Headers are compared
            // ordinally after trimming the ends only, so text that differs inside the header
            // leaves the column unchecked.
            if (custom != null) { foreach (DataGridViewColumn c in custom) chk.Add((c.HeaderText ?? "").Trim()); }
            else if (defHdrs != null) { foreach (string h in defHdrs) chk.Add((h ?? "").Trim()); }

            foreach (DataGridViewColumn c in PrintOrientationStore.PrintableColumns(_dgv))
            {
                string h = (c.HeaderText ?? "").Trim();
                _cols.Add(c);
                // Columns hidden on screen are still offered, with a suffix on the label. Each
                // check state comes from the header set built above.
                _list.Items.Add(c.Visible ? h : h + "  (화면 숨김)", chk.Contains(h));
            }
            UpdateHint(-1, false);
        }

        /// <summary>현재 선택된 칼럼 개수(변경 예정 항목이 있으면 그 상태를 가정).</summary>
        int CheckedCount(int changingIdx, bool changingVal)
        {
            int n = 0;
            for (int i = 0; i < _list.Items.Count; i++)
            {
                // ItemCheck fires before the box actually changes, so the pending index and value
                // are used in place of the current state. An index of -1 means no pending change.
                bool on = (i == changingIdx) ? changingVal : _list.GetItemChecked(i);
                if (on) n++;
            }
            return n;
        }

        void UpdateHint(int changingIdx, bool changingVal)
        {
            // Returns early if called before BuildUi has created the label and radio button.
            if (_lblHint == null || _rdoPortrait == null) return;
            // 가로 권장은 세로용지일 때만 — 가로면 숨김(상황에 맞게)
            bool show = _rdoPortrait.Checked && CheckedCount(changingIdx, changingVal) > WIDE_HINT_COLS;
            _lblHint.Visible = show;
        }

        // ---------------- 액션 ----------------
        void DoSave()
        {
            List<string> cols = new List<string>();
            for (int i = 0; i < _list.Items.Count; i++)
                if (_list.GetItemChecked(i)) cols.Add((_cols[i].HeaderText ?? "").Trim());
            // An empty selection keeps the dialog open with a message, and nothing is saved.
            if (cols.Count == 0)
            {
                MessageBox.Show("인쇄할 칼럼을 하나 이상 선택하세요.", "출력설정", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            bool land = _rdoLandscape.Checked;
            // Orientation is applied to the document, then persisted; then the column list is
            // persisted and applied. A failure setting Landscape is swallowed, and saving
            // continues.
            try { _pd.DefaultPageSettings.Landscape = land; } catch { }
            PrintOrientationStore.Save(_key, land);
            PrintOrientationStore.SaveCols(_key, cols);
            PrintOrientationStore.SetCols(_pd, cols.ToArray());
            DialogResult = DialogResult.OK;
            Close();
        }

        void DoReset()
        {
            // The default button is No, so pressing Enter does not erase the settings.
            if (MessageBox.Show("이 메뉴의 출력설정(용지 방향·인쇄 칼럼)을 지우고\n기본 양식으로 되돌리시겠습니까?",
                    "출력설정", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            PrintOrientationStore.ClearSaved(_key);
            // The stored entry is cleared first; then the column list on the document is reset and
            // its base orientation restored.
            PrintOrientationStore.SetCols(_pd, null);
            try { _pd.DefaultPageSettings.Landscape = PrintOrientationStore.BaseLandscapeOf(_pd); } catch { }
            DialogResult = DialogResult.OK;     // 상위에서 다시 미리보기
            Close();
        }

        // ---------------- UI 구성 ----------------
        void BuildUi()
        {
            Text = "출력설정";
            Font = new Font("굴림", 10f, FontStyle.Bold);
            BackColor = Color.FromArgb(240, 242, 248);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false; MaximizeBox = false; ShowInTaskbar = false;
            KeyPreview = true;
            ClientSize = new Size(320, 500);

            Label head = new Label
            {
                Text = "출력설정 — 이 메뉴에 저장됩니다", Dock = DockStyle.Top, Height = 28,
                TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0),
                BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White
            };
            // 상단 용지 방향 줄
            Panel topRow = new Panel { Dock = DockStyle.Top, Height = 40 };
            Label lbl = new Label { Text = "용지", Location = new Point(8, 10), Size = new Size(48, 22), TextAlign = ContentAlignment.MiddleLeft };
            _rdoPortrait = new RadioButton { Text = "세로", Location = new Point(64, 10), Size = new Size(70, 22) };
            _rdoLandscape = new RadioButton { Text = "가로", Location = new Point(140, 10), Size = new Size(70, 22) };
            // Only portrait is hooked because both radios share topRow. Switching to landscape
            // also unchecks portrait, which raises this event.
            _rdoPortrait.CheckedChanged += delegate { UpdateHint(-1, false); };
            topRow.Controls.AddRange(new Control[] { lbl, _rdoPortrait, _rdoLandscape });

            Label headList = new Label
            {
                Text = "인쇄할 칼럼", Dock = DockStyle.Top, Height = 22,
                TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0)
            };
            _list = new CheckedListBox
            {
                Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false,
                Font = new Font("굴림", 10f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle
            };
            // Mouse clicks and the select-all and clear-all buttons all raise ItemCheck, so the
            // hint follows every change.
            _list.ItemCheck += delegate(object s, ItemCheckEventArgs e) { UpdateHint(e.Index, e.NewValue == CheckState.Checked); };

            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 104 };
            _lblHint = new Label
            {
                Text = "칼럼이 많으면 가로를 권합니다", Location = new Point(8, 4),
                Size = new Size(300, 20), TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.FromArgb(200, 40, 40), Font = new Font("굴림", 9f, FontStyle.Bold), Visible = false
            };
            Button bAll = new Button { Text = "전체 선택", Location = new Point(8, 32), Size = new Size(96, 28) };
            bAll.Click += delegate { for (int i = 0; i < _list.Items.Count; i++) _list.SetItemChecked(i, true); };
            Button bNone = new Button { Text = "전체 해제", Location = new Point(110, 32), Size = new Size(96, 28) };
            bNone.Click += delegate { for (int i = 0; i < _list.Items.Count; i++) _list.SetItemChecked(i, false); };
            Button bRst = new Button { Text = "기본값으로", Location = new Point(8, 68), Size = new Size(96, 28) };
            bRst.Click += delegate { DoReset(); };
            Button bSave = new Button { Text = "저장", Location = new Point(110, 68), Size = new Size(96, 28), BackColor = Color.FromArgb(51, 68, 100), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            bSave.Click += delegate { DoSave(); };
            Button bCan = new Button { Text = "취소", Location = new Point(212, 68), Size = new Size(96, 28) };
            // Closes with Cancel, so Run returns false and nothing is stored; Escape triggers this
            // button too.
            bCan.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            bottom.Controls.AddRange(new Control[] { _lblHint, bAll, bNone, bRst, bSave, bCan });

            // Docking is laid out from the last-added control back to the first. So head takes the
            // very top, with topRow and headList below it, bottom takes the foot, and the list
            // added first fills what remains.
            Controls.Add(_list);        // Fill
            Controls.Add(bottom);       // Bottom
            Controls.Add(headList);     // Top
            Controls.Add(topRow);       // Top
            Controls.Add(head);         // Top (맨 위)
            CancelButton = bCan;
        }
    }
}

/*
 * Shows a modal dialog that lists a grid's columns in on-screen order, each with a check box for
 * visibility, plus a combo box that picks how far the left freeze reaches. The constructor fills
 * _cols, the check list and the combo box together, so they stay aligned by position. Columns that
 * GridColumnChooser.IsSystemHidden reports are left out of all three. The dialog never changes the
 * grid itself. After an OK result, the caller reads FreezeUpto and asks WantVisible for each
 * column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>그리드 머리글 오른쪽 클릭 — 보일 칼럼 고르기와 틀고정(왼쪽부터 몇 칸까지).</summary>
    public class ColumnSetupForm : Form
    {
        private readonly DataGridView _dgv;
        private readonly CheckedListBox _lst = new CheckedListBox();
        private readonly ComboBox _cboFreeze = new ComboBox();
        /// <summary>
        /// Listed columns in DisplayIndex order. Index i here is check-list item i and combo item
        /// i+1, because combo item 0 is the "no freeze" entry.
        /// </summary>
        private readonly List<DataGridViewColumn> _cols = new List<DataGridViewColumn>();

        /// <summary>틀고정할 마지막 칼럼의 DisplayIndex(-1 = 고정 없음).</summary>
        public int FreezeUpto { get; private set; } = -1;

        public ColumnSetupForm(DataGridView dgv)
        {
            _dgv = dgv;
            Text = "칼럼 선택";
            Font = new Font("굴림", 9f, FontStyle.Bold);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false; MaximizeBox = false; ShowInTaskbar = false;
            ClientSize = new Size(300, 440);
            BackColor = Color.FromArgb(240, 242, 248);

            _lst.SetBounds(10, 10, 280, 340);
            _lst.CheckOnClick = true;
            var lbl = new Label { Text = "틀고정", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            lbl.SetBounds(10, 360, 60, 24);
            _cboFreeze.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboFreeze.SetBounds(72, 360, 218, 24);
            // DialogResult.None stops the button from closing the dialog on its own. The click
            // handler can then refuse an all-unchecked list and stay open, and it sets OK itself.
            var btnOk = new Button { Text = "확인", DialogResult = DialogResult.None };
            btnOk.SetBounds(120, 400, 80, 28);
            var btnCancel = new Button { Text = "취소", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(210, 400, 80, 28);
            btnOk.Click += (s, e) =>
            {
                if (_lst.CheckedItems.Count == 0)
                {
                    MessageBox.Show(this, "칼럼을 모두 숨길 수는 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                int i = _cboFreeze.SelectedIndex;
                // Index 0 (or none) gives -1. Otherwise combo item i stands for _cols[i-1]. For
                // example, picking the third entry (index 2) stores the DisplayIndex of the second
                // listed column.
                FreezeUpto = i <= 0 ? -1 : _cols[i - 1].DisplayIndex;
                DialogResult = DialogResult.OK;
                Close();
            };
            Controls.AddRange(new Control[] { _lst, lbl, _cboFreeze, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            // 화면 순서(DisplayIndex)대로, 시스템이 숨긴 칸은 빼고 나열
            var all = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn c in dgv.Columns) all.Add(c);
            // Sorting puts the list in the order the user sees, not the order of the Columns
            // collection.
            all.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            _cboFreeze.Items.Add("고정 없음");
            int sel = 0;
            foreach (var c in all)
            {
                if (GridColumnChooser.IsSystemHidden(c)) continue;
                _cols.Add(c);
                string name = string.IsNullOrWhiteSpace(c.HeaderText) ? c.Name : c.HeaderText;
                _lst.Items.Add(name, c.Visible);
                _cboFreeze.Items.Add(name + " 까지");
                // The list is sorted left to right, so sel ends as the combo index of the
                // rightmost frozen listed column. The combo box then opens at the current freeze
                // point, and stays at 0 if nothing is frozen.
                if (c.Frozen) sel = _cols.Count;
            }
            _cboFreeze.SelectedIndex = sel;
        }

        /// <summary>대화상자에서 고른 보임 여부(목록에 없는 칸은 지금 상태 그대로).</summary>
        public bool WantVisible(DataGridViewColumn col)
        {
            int i = _cols.IndexOf(col);
            // Columns missing from _cols, such as system-hidden ones, keep their current Visible
            // value.
            return i < 0 ? col.Visible : _lst.GetItemChecked(i);
        }
    }
}

/*
 * Lists the settings backups stored in the DB, one row per computer name and Windows user, and
 * copies the chosen one into this PC's settings. The list is fetched from SettingsBackup.List when
 * the form loads. Double-clicking a data row or pressing the import button runs DoImport. DoImport
 * reads the PC and user cells of the current row, asks for confirmation, then calls
 * SettingsBackup.RestoreFrom. Only the values in that backup are written, and other values on this
 * PC stay as they are.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    // ════════════════════════════════════════════════════════════════════════════
    // SettingsImportDialog — '다른 PC 설정 가져오기'
    //
    // DB 에 저장된 백업(컴퓨터명·윈도사용자)을 목록으로 보여주고, 고르면 이 PC 의
    // 화면 설정을 그 백업으로 바꾼다.
    // ════════════════════════════════════════════════════════════════════════════
    public class SettingsImportDialog : Form
    {
        /// <summary>
        /// One row per backup. DoImport reads back only the cells in the columns named "PC" and
        /// "US", so renaming those columns breaks the lookup.
        /// </summary>
        private readonly DataGridView _grid = new DataGridView();

        public SettingsImportDialog()
        {
            Text = "다른 PC 설정 가져오기";
            Font = new Font("굴림", 9f, FontStyle.Bold);
            FormBorderStyle = FormBorderStyle.FixedDialog;  // 다이얼로그 형태 + 크기 고정
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false; MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 400);
            BackColor = Color.FromArgb(240, 242, 248);

            var lbl = new Label
            {
                Text = "가져올 PC 를 고르세요. (이 PC : " + SettingsBackup.PcName + " / " + SettingsBackup.WinUser + ")\r\n" +
                       "이 PC 의 같은 항목은 바뀌고 나머지는 그대로 둡니다. 열려 있는 화면은 다시 열면 적용됩니다.",
                Bounds = new Rectangle(12, 8, 536, 34),
                AutoSize = false, Font = new Font("굴림", 9f),
                ForeColor = Color.FromArgb(60, 70, 90)
            };
            Controls.Add(lbl);

            _grid.Bounds = new Rectangle(12, 48, 536, 296);
            _grid.AllowUserToAddRows = false; _grid.AllowUserToDeleteRows = false; _grid.ReadOnly = true;
            _grid.RowHeadersVisible = false; _grid.MultiSelect = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.BackgroundColor = Color.White;
            _grid.EnableHeadersVisualStyles = false;
            _grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(214, 219, 227);
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "PC", HeaderText = "컴퓨터명", Width = 170 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "US", HeaderText = "윈도 사용자", Width = 120 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "CNT", HeaderText = "항목수", Width = 70, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight } });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "UPD", HeaderText = "백업 시각", Width = 155 });
            // RowIndex is -1 when the column header is double-clicked, so only data rows start an
            // import.
            _grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) DoImport(); };
            Controls.Add(_grid);

            var btnOk = new Button { Text = "가져오기", Bounds = new Rectangle(372, 356, 86, 30), UseVisualStyleBackColor = true, Cursor = Cursors.Hand };
            btnOk.Click += (s, e) => DoImport();
            Controls.Add(btnOk);

            var btnClose = new Button { Text = "닫기", Bounds = new Rectangle(462, 356, 86, 30), UseVisualStyleBackColor = true, Cursor = Cursors.Hand };
            btnClose.Click += (s, e) => Close();
            Controls.Add(btnClose);
            // Makes Esc close the dialog the same way the close button does.
            CancelButton = btnClose;

            // The list is loaded here rather than in the constructor. If the DB cannot be read,
            // the warning appears as the dialog opens and the grid stays empty.
            Load += (s, e) => LoadList();
        }

        private void LoadList()
        {
            string err;
            List<SettingsBackup.Row> rows = SettingsBackup.List(out err);
            if (err != null)
            {
                MessageBox.Show(err, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            foreach (var r in rows)
                _grid.Rows.Add(r.pcnm, r.user, r.cnt.ToString("#,##0"), r.updated);
            if (rows.Count == 0)
                MessageBox.Show("DB 에 백업된 설정이 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void DoImport()
        {
            // CurrentRow is null when the grid has no rows, for example after the list failed to
            // load.
            if (_grid.CurrentRow == null) return;
            string pc = Convert.ToString(_grid.CurrentRow.Cells["PC"].Value);
            string user = Convert.ToString(_grid.CurrentRow.Cells["US"].Value);
            if (MessageBox.Show(
                    "[" + pc + " / " + user + "] 의 설정을 이 PC 에 덮어쓰겠습니까?",
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string err;
            // n counts the lines actually written. Lines that fail inside Import are logged and
            // skipped without setting err, so a partial import still reaches the success message,
            // just with a smaller number.
            int n = SettingsBackup.RestoreFrom(pc, user, out err);
            if (err != null)
            {
                MessageBox.Show(err, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            MessageBox.Show(
                "설정 " + n.ToString("#,##0") + "개를 가져왔습니다.\r\n" +
                "열려 있는 화면은 닫았다가 다시 열면 적용됩니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The dialog closes only after a successful import. On an error it stays open so
            // another row can be picked.
            Close();
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN1150 : System.Windows.Forms.Form
    {

        //Form은 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        // ---- 컨트롤 프로퍼티 ----
            private System.Windows.Forms.ToolStrip tsMain
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _tsMain;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _tsMain = value;
            }

            private System.Windows.Forms.ToolStripButton btnSearch
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnSearch;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnSearch is not null) _btnSearch.Click -= new System.EventHandler(btnSearch_Click);
                    _btnSearch = value;
                    if (_btnSearch is not null) _btnSearch.Click += new System.EventHandler(btnSearch_Click);
                }
            }

            private System.Windows.Forms.ToolStripButton btnSave
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnSave;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnSave is not null) _btnSave.Click -= new System.EventHandler(btnSave_Click);
                    _btnSave = value;
                    if (_btnSave is not null) _btnSave.Click += new System.EventHandler(btnSave_Click);
                }
            }

            private System.Windows.Forms.ToolStripButton btnDelete
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnDelete;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnDelete is not null) _btnDelete.Click -= new System.EventHandler(btnDelete_Click);
                    _btnDelete = value;
                    if (_btnDelete is not null) _btnDelete.Click += new System.EventHandler(btnDelete_Click);
                }
            }

            private System.Windows.Forms.ToolStripButton btnPrint
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnPrint;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnPrint is not null) _btnPrint.Click -= new System.EventHandler(btnPrint_Click);
                    _btnPrint = value;
                    if (_btnPrint is not null) _btnPrint.Click += new System.EventHandler(btnPrint_Click);
                }
            }

            private System.Windows.Forms.ToolStripButton btnExcel
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnExcel;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnExcel is not null) _btnExcel.Click -= new System.EventHandler(btnExcel_Click);
                    _btnExcel = value;
                    if (_btnExcel is not null) _btnExcel.Click += new System.EventHandler(btnExcel_Click);
                }
            }

            private System.Windows.Forms.ToolStripButton btnSettings
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnSettings;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnSettings is not null) _btnSettings.Click -= new System.EventHandler(btnSettings_Click);
                    _btnSettings = value;
                    if (_btnSettings is not null) _btnSettings.Click += new System.EventHandler(btnSettings_Click);
                }
            }

            private System.Windows.Forms.ToolStripButton btnClose
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnClose;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnClose is not null) _btnClose.Click -= new System.EventHandler(btnClose_Click);
                    _btnClose = value;
                    if (_btnClose is not null) _btnClose.Click += new System.EventHandler(btnClose_Click);
                }
            }

            private System.Windows.Forms.TextBox txtYY
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtYY;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtYY is not null) _txtYY.KeyDown -= new System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                    _txtYY = value;
                    if (_txtYY is not null) _txtYY.KeyDown += new System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                }
            }

            private System.Windows.Forms.TextBox txtMM
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtMM;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtMM is not null) _txtMM.KeyDown -= new System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                    _txtMM = value;
                    if (_txtMM is not null) _txtMM.KeyDown += new System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                }
            }

            private System.Windows.Forms.TextBox txtDD
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtDD;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtDD is not null) _txtDD.KeyDown -= new System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                    _txtDD = value;
                    if (_txtDD is not null) _txtDD.KeyDown += new System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                }
            }

            private System.Windows.Forms.TextBox txtCustNm
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtCustNm;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtCustNm is not null)
                    {
                        _txtCustNm.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtCustNm_KeyDown);
                        _txtCustNm.TextChanged -= new System.EventHandler(txtCustNm_TextChanged);
                    }
                    _txtCustNm = value;
                    if (_txtCustNm is not null)
                    {
                        _txtCustNm.KeyDown += new System.Windows.Forms.KeyEventHandler(txtCustNm_KeyDown);
                        _txtCustNm.TextChanged += new System.EventHandler(txtCustNm_TextChanged);
                    }
                }
            }

            private System.Windows.Forms.TextBox txtCustCd
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtCustCd;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _txtCustCd = value;
            }

            private System.Windows.Forms.Button btnPickCust
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnPickCust;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnPickCust is not null) _btnPickCust.Click -= new System.EventHandler(btnPickCust_Click);
                    _btnPickCust = value;
                    if (_btnPickCust is not null) _btnPickCust.Click += new System.EventHandler(btnPickCust_Click);
                }
            }

            private System.Windows.Forms.ComboBox cboDanGb
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboDanGb;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _cboDanGb = value;
            }

            private System.Windows.Forms.ComboBox cboJUNNO
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboJUNNO;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_cboJUNNO is not null)
                    {
                        _cboJUNNO.SelectedIndexChanged -= new System.EventHandler(cboJUNNO_SelectedIndexChanged);
                        _cboJUNNO.KeyDown -= new System.Windows.Forms.KeyEventHandler(cboJUNNO_KeyDown);
                    }
                    _cboJUNNO = value;
                    if (_cboJUNNO is not null)
                    {
                        _cboJUNNO.SelectedIndexChanged += new System.EventHandler(cboJUNNO_SelectedIndexChanged);
                        _cboJUNNO.KeyDown += new System.Windows.Forms.KeyEventHandler(cboJUNNO_KeyDown);
                    }
                }
            }

            private System.Windows.Forms.ComboBox cboCENTER
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboCENTER;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _cboCENTER = value;
            }

            private System.Windows.Forms.ComboBox cboBuse
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboBuse;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _cboBuse = value;
            }

            private System.Windows.Forms.ComboBox cboSacd
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboSacd;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _cboSacd = value;
            }

            private System.Windows.Forms.TextBox txtJpCd
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtJpCd;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _txtJpCd = value;
            }

            private System.Windows.Forms.TextBox txtJEPUM
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtJEPUM;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtJEPUM is not null) _txtJEPUM.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtJEPUM_KeyDown);
                    _txtJEPUM = value;
                    if (_txtJEPUM is not null) _txtJEPUM.KeyDown += new System.Windows.Forms.KeyEventHandler(txtJEPUM_KeyDown);
                }
            }

            private System.Windows.Forms.Button btnPickJp
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnPickJp;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnPickJp is not null) _btnPickJp.Click -= new System.EventHandler(btnPickJp_Click);
                    _btnPickJp = value;
                    if (_btnPickJp is not null) _btnPickJp.Click += new System.EventHandler(btnPickJp_Click);
                }
            }

            private System.Windows.Forms.TextBox txtUNIT
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtUNIT;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _txtUNIT = value;
            }

            private System.Windows.Forms.TextBox txtJpDanwi
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtJpDanwi;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _txtJpDanwi = value;
            }

            private System.Windows.Forms.ComboBox cboGUBUN
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboGUBUN;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _cboGUBUN = value;
            }

            private System.Windows.Forms.ComboBox cboDANWI
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _cboDANWI;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _cboDANWI = value;
            }

            private System.Windows.Forms.TextBox txtSoQty
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtSoQty;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtSoQty is not null) _txtSoQty.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtSoQty_KeyDown);
                    _txtSoQty = value;
                    if (_txtSoQty is not null) _txtSoQty.KeyDown += new System.Windows.Forms.KeyEventHandler(txtSoQty_KeyDown);
                }
            }

            private System.Windows.Forms.TextBox txtOrQty
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtOrQty;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtOrQty is not null) _txtOrQty.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtOrQty_KeyDown);
                    _txtOrQty = value;
                    if (_txtOrQty is not null) _txtOrQty.KeyDown += new System.Windows.Forms.KeyEventHandler(txtOrQty_KeyDown);
                }
            }

            private System.Windows.Forms.TextBox txtVatGb
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtVatGb;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set => _txtVatGb = value;
            }

            private System.Windows.Forms.TextBox txtMEMO
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _txtMEMO;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_txtMEMO is not null) _txtMEMO.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtMEMO_KeyDown);
                    _txtMEMO = value;
                    if (_txtMEMO is not null) _txtMEMO.KeyDown += new System.Windows.Forms.KeyEventHandler(txtMEMO_KeyDown);
                }
            }

            private System.Windows.Forms.Button btnAdd
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _btnAdd;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_btnAdd is not null) _btnAdd.Click -= new System.EventHandler(btnAdd_Click);
                    _btnAdd = value;
                    if (_btnAdd is not null) _btnAdd.Click += new System.EventHandler(btnAdd_Click);
                }
            }

            private System.Windows.Forms.DataGridView dgv
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get => _dgv;
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    if (_dgv is not null) _dgv.KeyDown -= new System.Windows.Forms.KeyEventHandler(dgv_KeyDown);
                    _dgv = value;
                    if (_dgv is not null) _dgv.KeyDown += new System.Windows.Forms.KeyEventHandler(dgv_KeyDown);
                }
            }

        private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
        {
            g.BackgroundColor = System.Drawing.Color.White;
            g.BorderStyle = System.Windows.Forms.BorderStyle.None; // 테두리 제거(납품내역 방식)
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10.0F, FontStyle.Bold);   // GDI 굴림(비트맵), 굵게(납품 od 격자)
            g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);   // 연한 회색 격자
            g.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            System.Windows.Forms.DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = System.Drawing.Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(248, 250, 253);
        }

        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            System.Windows.Forms.DataGridViewContentAlignment a = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleCenter:
                    {
                        a = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
                        break;
                    }

                case System.Drawing.ContentAlignment.MiddleRight:
                    {
                        a = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                        break;
                    }
            }

            var col = new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = text, Width = width };
            col.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle() { Alignment = a, ForeColor = System.Drawing.Color.Black };
            return col;
        }


        private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new System.Drawing.Size(108, 32);
            b.Image = icon;
            b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = System.Drawing.Color.White;
            b.Font = new Font("굴림", 10.0F, FontStyle.Bold);
            b.Padding = new System.Windows.Forms.Padding(4, 0, 6, 0);
        }

        private static System.Drawing.Image Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10.0F, FontStyle.Bold))
                using (var sf = new System.Drawing.StringFormat() { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center })
                    g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0f, 0f, 20f, 20f), sf);
            }

            return bmp;
        }

        private void DoOrderExcel()
        {
            if (!PrepareOrderDoc("엑셀 변환")) return;
            string baseName = GridReportHelper.SafeFileName("발주서 " + _oCustNm);
            using var sfd = new SaveFileDialog()
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"{baseName}_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                Title = "발주서 엑셀 저장"
            };
            if (sfd.ShowDialog(this) != DialogResult.OK) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                BuildOrderWorkbook(sfd.FileName);
                lblStatus.Text = "  엑셀 저장 완료 — " + sfd.FileName;
                if (MessageBox.Show("저장되었습니다. 지금 열어볼까요?", Text,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(sfd.FileName) { UseShellExecute = true });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1150.DoOrderExcel", ex); MessageBox.Show("엑셀 저장 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }
    }
}

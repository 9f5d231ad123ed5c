/*
 * Control properties wrap their backing fields so that assigning a control moves its event
 * handlers from the old instance to the new one, and the print path builds a landscape purchase
 * statement. DoPrint checks the date and customer, checks the print count in WJ1101 and asks about
 * reprinting, then asks for a print mode. It then saves the grid and calls GatherPrintData110,
 * which fills the shared _pr* fields that the PrintPage handler Pr_PrintPage reads. The statement
 * is shown in a preview dialog. AfterPrint110 raises the stored print count only after a real
 * print, not after preview rendering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen
{
    public partial class frmDN1100 : Form
    {
        /// <summary>
        /// The setter detaches KeyDown from the previous box before storing the new one and
        /// attaches it afterwards, so replacing the control never leaves the old box wired or the
        /// new one wired twice. The Synchronized attribute makes each accessor lock on the form
        /// instance.
        /// </summary>
        private TextBox txtCnt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCnt;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The field is null on first assignment, so there is nothing to detach yet.
                if (_txtCnt != null)
                    _txtCnt.KeyDown -= new KeyEventHandler(txtCnt_KeyDown);
                _txtCnt = value;
                if (_txtCnt != null)
                    _txtCnt.KeyDown += new KeyEventHandler(txtCnt_KeyDown);
            }
        }

        /// <summary>
        /// No events are wired here, so the setter only stores the value.
        /// </summary>
        private ComboBox cboDanwi
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboDanwi;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboDanwi = value;
        }

        private TextBox txtBoxQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtBoxQty;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBoxQty != null)
                    _txtBoxQty.KeyDown -= new KeyEventHandler(txtBoxQty_KeyDown);
                _txtBoxQty = value;
                if (_txtBoxQty != null)
                    _txtBoxQty.KeyDown += new KeyEventHandler(txtBoxQty_KeyDown);
            }
        }

        private TextBox txtEaQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEaQty;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEaQty != null)
                    _txtEaQty.KeyDown -= new KeyEventHandler(txtEaQty_KeyDown);
                _txtEaQty = value;
                if (_txtEaQty != null)
                    _txtEaQty.KeyDown += new KeyEventHandler(txtEaQty_KeyDown);
            }
        }

        private TextBox txtBoxGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtBoxGa;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBoxGa != null)
                    _txtBoxGa.KeyDown -= new KeyEventHandler(txtBoxGa_KeyDown);
                _txtBoxGa = value;
                if (_txtBoxGa != null)
                    _txtBoxGa.KeyDown += new KeyEventHandler(txtBoxGa_KeyDown);
            }
        }

        private TextBox txtEaGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEaGa;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEaGa != null)
                    _txtEaGa.KeyDown -= new KeyEventHandler(txtEaGa_KeyDown);
                _txtEaGa = value;
                if (_txtEaGa != null)
                    _txtEaGa.KeyDown += new KeyEventHandler(txtEaGa_KeyDown);
            }
        }

        /// <summary>
        /// Like cboDanwi, this box carries no handler and the setter just stores it.
        /// </summary>
        private TextBox txtIbGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtIbGa;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtIbGa = value;
        }

        private TextBox txtAmt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtAmt;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtAmt != null)
                    _txtAmt.KeyDown -= new KeyEventHandler(txtAmt_KeyDown);
                _txtAmt = value;
                if (_txtAmt != null)
                    _txtAmt.KeyDown += new KeyEventHandler(txtAmt_KeyDown);
            }
        }

        private TextBox txtVat
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtVat;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtVat != null)
                    _txtVat.KeyDown -= new KeyEventHandler(txtVat_KeyDown);
                _txtVat = value;
                if (_txtVat != null)
                    _txtVat.KeyDown += new KeyEventHandler(txtVat_KeyDown);
            }
        }

        private TextBox txtHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtHap;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtHap != null)
                    _txtHap.KeyDown -= new KeyEventHandler(txtHap_KeyDown);
                _txtHap = value;
                if (_txtHap != null)
                    _txtHap.KeyDown += new KeyEventHandler(txtHap_KeyDown);
            }
        }

        private TextBox txtMemo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMemo;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMemo != null)
                    _txtMemo.KeyDown -= new KeyEventHandler(txtMemo_KeyDown);
                _txtMemo = value;
                if (_txtMemo != null)
                    _txtMemo.KeyDown += new KeyEventHandler(txtMemo_KeyDown);
            }
        }

        private TextBox txtCash
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCash;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCash != null)
                    _txtCash.KeyDown -= new KeyEventHandler(txtCash_KeyDown);
                _txtCash = value;
                if (_txtCash != null)
                    _txtCash.KeyDown += new KeyEventHandler(txtCash_KeyDown);
            }
        }

        private TextBox txtCard
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCard;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCard != null)
                    _txtCard.KeyDown -= new KeyEventHandler(txtCard_KeyDown);
                _txtCard = value;
                if (_txtCard != null)
                    _txtCard.KeyDown += new KeyEventHandler(txtCard_KeyDown);
            }
        }

        private TextBox txtBank
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtBank;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBank != null)
                    _txtBank.KeyDown -= new KeyEventHandler(txtBank_KeyDown);
                _txtBank = value;
                if (_txtBank != null)
                    _txtBank.KeyDown += new KeyEventHandler(txtBank_KeyDown);
            }
        }

        private TextBox txtHal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtHal;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtHal != null)
                    _txtHal.KeyDown -= new KeyEventHandler(txtHal_KeyDown);
                _txtHal = value;
                if (_txtHal != null)
                    _txtHal.KeyDown += new KeyEventHandler(txtHal_KeyDown);
            }
        }

        /// <summary>
        /// Only its SelectedIndex is used below, where DoPrint turns it into the content mode.
        /// </summary>
        private ComboBox cboPrnChk
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboPrnChk;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboPrnChk = value;
        }

        /// <summary>
        /// Six grid events follow the same detach, swap and attach order as the text boxes, so a
        /// replaced grid keeps exactly one subscription per event.
        /// </summary>
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv != null)
                {
                    _dgv.KeyDown -= new KeyEventHandler(dgv_KeyDown);
                    _dgv.CellEndEdit -= new DataGridViewCellEventHandler(dgv_CellEndEdit);
                    _dgv.CurrentCellDirtyStateChanged -= new EventHandler(dgv_CurrentCellDirtyStateChanged);
                    _dgv.CellValueChanged -= new DataGridViewCellEventHandler(dgv_CellValueChanged);
                    _dgv.DataError -= new DataGridViewDataErrorEventHandler(dgv_DataError);
                    _dgv.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(dgv_EditingControlShowing);
                }
                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.KeyDown += new KeyEventHandler(dgv_KeyDown);
                    _dgv.CellEndEdit += new DataGridViewCellEventHandler(dgv_CellEndEdit);
                    _dgv.CurrentCellDirtyStateChanged += new EventHandler(dgv_CurrentCellDirtyStateChanged);
                    _dgv.CellValueChanged += new DataGridViewCellEventHandler(dgv_CellValueChanged);
                    _dgv.DataError += new DataGridViewDataErrorEventHandler(dgv_DataError);
                    _dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dgv_EditingControlShowing);
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: date, customer, prior-print rule, mode choice, grid
        /// save, data gathering. Any failure returns before a PrintDocument is created.
        /// </summary>
        private void DoPrint()
        {
            string acymd = CurAcYmd();
            // The value from CurAcYmd must pass IsYmd8; otherwise a message is shown and nothing
            // is queried.
            if (!IsYmd8(acymd))
            {
                MessageBox.Show("매입일이 잘못되었습니다.", Text);
                return;
            }
            string custcd = txtCustCd.Text.Trim();
            // An empty customer code returns silently and only moves focus to the name box.
            if (custcd.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }
            // Conversion.Val reads the leading numeric part of the combo text, and non-numeric
            // text yields 0. Math.Round then rounds half to even, so "3.6" becomes 4 and "2.5"
            // becomes 2.
            int junno = (int)Math.Round(Conversion.Val(Strings.Trim(cboJunNo.Text)));
            // A print count of 1 or more means the statement was already issued. If ChkSep020(3)
            // returns false, reprinting is refused outright; otherwise the user must confirm with
            // Yes.
            if (ScalarI("SELECT prtcnt_1101 FROM WJ1101 WHERE saup_1101=@S AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J", new { S = SAUP, Y = acymd, C = custcd, J = junno }) >= 1)
            {
                if (!ChkSep020(3))
                {
                    MessageBox.Show("거래명세서 발행된 전표입니다. 재발행할 수 없습니다.", Text);
                    return;
                }
                if (MessageBox.Show("이미 발행된 거래명세서입니다. 재발행하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }
            // A negative result means the mode dialog was closed without a choice.
            int mode = AskPrintMode();
            if (mode < 0)
                return;
            // Saving first makes the database rows match the current grid, because the printed
            // lines are read back from WJ110 rather than from the grid. The save is skipped when
            // no rows are visible.
            if (VisibleRowCount() > 0)
                SaveGridCore110(false);
            // The number is read again after the save, so the print and the later count update
            // both use whatever cboJunNo shows once the save has run.
            junno = (int)Math.Round(Conversion.Val(Strings.Trim(cboJunNo.Text)));
            if (!GatherPrintData110(acymd, custcd, junno))
                return;
            if (_prLines == null || _prLines.Count == 0)
            {
                MessageBox.Show("인쇄할 명세가 없습니다.", Text);
                return;
            }
            // Mode 0 (the blank A4 button) sets the draw-form flag; mode 1 (the form-paper button)
            // clears it.
            _prDrawForm = mode == 0;
            // Math.Max turns an unselected combo (index -1) into content mode 0.
            _prContentMode = Math.Max(0, cboPrnChk.SelectedIndex);
            // This is ceiling division. For example, 25 lines at 12 per page gives (25 + 11) / 12
            // = 3 pages.
            _prTotalPages = (_prLines.Count + LINES_PER_PAGE - 1) / LINES_PER_PAGE;
            PrintDocument printDocument = new PrintDocument();
            printDocument.DocumentName = "매입거래명세표";
            printDocument.DefaultPageSettings.Landscape = true;
            AppGlobals.ApplyPrinter(printDocument, this);
            // The page index is reset on every print run, so the preview render and a later print
            // from the preview both start at the first page.
            printDocument.BeginPrint += (s, ev) => _prPageIdx = 0;
            printDocument.PrintPage += Pr_PrintPage;
            // EndPrint also fires after the preview is rendered. The IsPreview check limits the
            // count increment to output sent to a printer, using the date, customer and number
            // captured above.
            printDocument.EndPrint += (s, ev) =>
            {
                if (!printDocument.PrintController.IsPreview)
                    AfterPrint110(acymd, custcd, junno);
            };
            try
            {
                // The dialog is disposed when it closes; the printer button behaviour comes from
                // AppGlobals.HookPreviewPrintButton.
                using (PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog())
                {
                    printPreviewDialog.Document = printDocument;
                    printPreviewDialog.WindowState = FormWindowState.Maximized;
                    printPreviewDialog.Text = "매입 인쇄 미리보기";
                    AppGlobals.HookPreviewPrintButton(printPreviewDialog, printDocument);
                    printPreviewDialog.ShowDialog(this);
                }
                // The status is set after the dialog closes, whether or not anything was printed.
                lblStatus.Text = "  인쇄 미리보기";
            }
            catch (Exception ex)
            {
                // Any failure during preview is logged and shown, and the print count is left
                // unchanged.
                ErrorLogger.Log("frmDN1100.DoPrint", ex);
                MessageBox.Show("인쇄 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Returns true only when the customer row exists and all queries succeed. On false, the
        /// caller stops before printing.
        /// </summary>
        private bool GatherPrintData110(string acymd, string custcd, int junno)
        {
            try
            {
                // The fields are reset before querying, so a failure leaves an empty header and
                // line list instead of the previous statement's data.
                _prJunno = junno;
                _prHdr = new PrnHdr();
                _prLines = new List<PrnLine>();
                using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
                {
                    // The LEFT JOIN keeps the customer row even when no WJ010 row of gubun 'C'
                    // matches its car code; in that case CarNm comes back null.
                    CustPrnRow custPrnRow = sqlConnection.QueryFirstOrDefault<CustPrnRow>("SELECT TOP 1 c.sangho_030 AS Sangho, c.taxno_030 AS TaxNo, c.name_030 AS Name,        c.addr11_030 AS Addr, c.upte_030 AS Upte, c.jong_030 AS Jong,        c.telno1_030 AS Tel1, c.telno2_030 AS Tel2, c.sacd_030 AS Sacd, d.name_010 AS CarNm   FROM WJ030 c LEFT JOIN WJ010 d ON d.saup_010=@S AND d.gubun_010='C' AND d.code_010 = c.car_030  WHERE c.custcd_030=@C AND c.saup_030=@S", new { C = custcd, S = SAUP });
                    if (custPrnRow == null)
                    {
                        MessageBox.Show("매입처 정보를 찾을 수 없습니다.", Text);
                        return false;
                    }
                    _prHdr.Sangho = SS(custPrnRow.Sangho);
                    _prHdr.TaxNo = SS(custPrnRow.TaxNo);
                    _prHdr.Name = SS(custPrnRow.Name);
                    _prHdr.Addr = SS(custPrnRow.Addr);
                    _prHdr.Upte = SS(custPrnRow.Upte);
                    _prHdr.Jong = SS(custPrnRow.Jong);
                    _prHdr.CarNm = SS(custPrnRow.CarNm);
                    // Both phone numbers are joined with "/" and the ends are trimmed. For
                    // example, "02-123" and "" give "02-123/", which becomes "02-123".
                    _prHdr.Tel = (SS(custPrnRow.Tel1) + "/" + SS(custPrnRow.Tel2)).Trim('/');
                    string text = SS(custPrnRow.Sacd);
                    // WJ050 is queried only when the customer has a Sacd. If no row matches, the
                    // default tuple's null items go through SS like the other fields.
                    if (text.Length > 0)
                    {
                        (string, string) sa = sqlConnection.QueryFirstOrDefault<(string, string)>("SELECT sanm_050, telno2_050 FROM WJ050 WHERE saup_050=@S AND sacd_050=@C", new { S = SAUP, C = text });
                        _prHdr.Sanm = (SS(sa.Item1) + "/" + SS(sa.Item2)).Trim('/');
                    }
                    // Only rows with a nonzero box or piece quantity are printed, in seq order. Ga
                    // takes the box price when the box quantity is nonzero and the piece price
                    // otherwise.
                    foreach (LinePrnRow item in sqlConnection.Query<LinePrnRow>("SELECT a.seq_110 AS Seq, b.jejo_020 AS Jejo, b.jpnm_020 AS Jpnm, b.unit_020 AS Unit,        a.cnt_110 AS Cnt, a.boxqty_110 AS BoxQty, a.eaqty_110 AS EaQty,        CASE WHEN a.boxqty_110<>0 THEN a.boxga_110 ELSE a.eaga_110 END AS Ga,        a.amt_110 AS Amt, a.vat_110 AS Vat, a.hap_110 AS Hap, a.gubun_110 AS Gubun   FROM WJ110 a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_110  WHERE a.saup_110=@S AND a.ymd_110=@Y AND a.custcd_110=@C AND a.junno_110=@J AND (a.boxqty_110<>0 OR a.eaqty_110<>0)  ORDER BY a.seq_110 ASC", new { S = SAUP, Y = acymd, C = custcd, J = junno }).AsList())
                    {
                        // Null numeric columns become 0 through GetValueOrDefault.
                        _prLines.Add(new PrnLine
                        {
                            Seq = item.Seq.GetValueOrDefault(),
                            Jejo = SS(item.Jejo),
                            Jpnm = SS(item.Jpnm),
                            Unit = SS(item.Unit),
                            Cnt = item.Cnt.GetValueOrDefault(),
                            BoxQty = item.BoxQty.GetValueOrDefault(),
                            EaQty = item.EaQty.GetValueOrDefault(),
                            Ga = item.Ga.GetValueOrDefault(),
                            Amt = item.Amt.GetValueOrDefault(),
                            Vat = item.Vat.GetValueOrDefault(),
                            Hap = item.Hap.GetValueOrDefault(),
                            Gubun = SS(item.Gubun)
                        });
                    }
                }
                // The balances and totals are copied from the on-screen text boxes, not recomputed
                // from the lines, so they must be current when printing starts.
                _prJunAmt = ParseN(txtJunJango.Text);
                _prBuyAmt = ParseN(txtIbAmt.Text);
                _prBuyVat = ParseN(txtIbVat.Text);
                _prBuyHap = ParseN(txtIbHap.Text);
                // Cash, card and bank amounts are summed, so 10000, 5000 and 0 give 15000.
                _prIbGum = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text);
                _prHalin = ParseN(txtHal.Text);
                _prHunAmt = ParseN(txtHunJango.Text);
                // This amount is always printed as zero.
                _prBpAmt = 0m;
                // Only lines whose Gubun is exactly "매입" count toward this sum; lines with other
                // Gubun values are printed but left out.
                _prBuyHap1 = Enumerable.Where(_prLines, (PrnLine x) => x.Gubun == "매입").Sum((PrnLine x) => x.Hap);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and false stops DoPrint.
                ErrorLogger.Log("frmDN1100.GatherPrintData110", ex);
                MessageBox.Show("인쇄 데이터 오류: " + ex.Message, Text);
                return false;
            }
        }

        /// <summary>
        /// This runs from EndPrint only for real printing. It raises the stored print count that
        /// DoPrint checks on the next attempt.
        /// </summary>
        private void AfterPrint110(string acymd, string custcd, int junno)
        {
            try
            {
                using SqlConnection sqlConnection = DbHelper.GetMainConnection();
                // ISNULL makes a null count become 1. The employee code is written to sys_delete,
                // and sys_update gets the server time in style 20 text (yyyy-mm-dd hh:mi:ss).
                sqlConnection.Execute("UPDATE WJ1101 SET prtcnt_1101 = ISNULL(prtcnt_1101,0)+1, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1101=@S AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J", new { U = AppGlobals.EmpCd, S = SAUP, Y = acymd, C = custcd, J = junno });
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a print that succeeded is not reported as an error
                // even if the count was not raised.
                ErrorLogger.Log("frmDN1100.AfterPrint110", ex);
            }
        }

        /// <summary>
        /// Builds a small modal dialog whose buttons set the captured result. The method returns 0
        /// for the blank A4 button, 1 for the form-paper button, and -1 if the dialog is closed any
        /// other way.
        /// </summary>
        private int AskPrintMode()
        {
            int result = -1;
            using (Form form = new Form())
            {
                form.Text = "매입 거래명세표 인쇄";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(360, 130);
                form.Font = new Font("굴림", 10f);
                Label label = new Label
                {
                    Text = "인쇄 방식을 선택하세요.",
                    AutoSize = true,
                    Left = 18,
                    Top = 16
                };
                Button btnBlank = new Button
                {
                    Text = "전부 그리기" + Environment.NewLine + "(백지 A4)",
                    Left = 20,
                    Top = 48,
                    Width = 150,
                    Height = 56,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Color.FromArgb(0, 100, 180),
                    ForeColor = Color.White
                };
                Button button = new Button
                {
                    Text = "양식지" + Environment.NewLine + "(연속용지)",
                    Left = 188,
                    Top = 48,
                    Width = 150,
                    Height = 56,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = Color.FromArgb(80, 90, 120),
                    ForeColor = Color.White
                };
                // Setting DialogResult closes the modal form after the choice is recorded.
                btnBlank.Click += delegate
                {
                    result = 0;
                    form.DialogResult = DialogResult.OK;
                };
                button.Click += delegate
                {
                    result = 1;
                    form.DialogResult = DialogResult.OK;
                };
                form.Controls.AddRange(new Control[3] { label, btnBlank, button });
                // The form is shown modally over this form and is disposed by the using block
                // before the result is returned.
                form.ShowDialog(this);
            }
            return result;
        }
    }
}

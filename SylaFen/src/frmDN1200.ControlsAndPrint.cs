/*
 * Holds the form's control properties and prints a delivery statement for the current customer and
 * slip. Each control property keeps its own backing field, and most of the setters move the form's
 * event handlers from the old control to the new one. DoPrint checks the date, customer and slip
 * number, and warns or stops if the slip was already printed. It saves the shown grid when needed,
 * gathers the header, lines and totals into the _pr fields, and builds a PrintDocument.
 * AttachForm2 turns those fields into a one-voucher batch for the numbered and sheet-based forms;
 * other form codes use Pr_PrintPage.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public partial class frmDN1200 : Form
    {
        /// <summary>
        /// Each getter and setter is Synchronized, so it locks on the form instance. The setter
        /// detaches KeyDown from the old textbox before it attaches to the new one, so replacing
        /// the control never leaves the handler on the discarded box or runs it twice; a null value
        /// only detaches.
        /// </summary>
        internal TextBox txtJpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtJpNm;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtJpNm is not null)
                {
                    this._txtJpNm.KeyDown -= this.txtJpNm_KeyDown;
                }

                this._txtJpNm = value;
                if (this._txtJpNm is not null)
                {
                    this._txtJpNm.KeyDown += this.txtJpNm_KeyDown;
                }
            }
        }

        internal TextBox txtJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtJpCd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtJpCd is not null)
                {
                    this._txtJpCd.KeyDown -= this.txtJpCd_KeyDown;
                }

                this._txtJpCd = value;
                if (this._txtJpCd is not null)
                {
                    this._txtJpCd.KeyDown += this.txtJpCd_KeyDown;
                }
            }
        }

        internal TextBox txtBar
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtBar;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtBar is not null)
                {
                    this._txtBar.KeyDown -= this.txtBar_KeyDown;
                }

                this._txtBar = value;
                if (this._txtBar is not null)
                {
                    this._txtBar.KeyDown += this.txtBar_KeyDown;
                }
            }
        }

        /// <summary>
        /// No event is wired here, so assigning a new textbox only swaps the field.
        /// </summary>
        internal TextBox txtUnit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtUnit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtUnit = value;
            }
        }
        internal TextBox txtDanwi
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtDanwi;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDanwi = value;
            }
        }
        internal TextBox txtLot
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtLot;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtLot = value;
            }
        }

        /// <summary>
        /// Same swap pattern as the textboxes: KeyDown moves from the old combo to the new one, and
        /// null only detaches.
        /// </summary>
        internal ComboBox cboGubun
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._cboGubun;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._cboGubun is not null)
                {
                    this._cboGubun.KeyDown -= this.cboGubun_KeyDown;
                }

                this._cboGubun = value;
                if (this._cboGubun is not null)
                {
                    this._cboGubun.KeyDown += this.cboGubun_KeyDown;
                }
            }
        }

        internal TextBox txtCnt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtCnt;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtCnt is not null)
                {
                    this._txtCnt.KeyDown -= this.txtCnt_KeyDown;
                }

                this._txtCnt = value;
                if (this._txtCnt is not null)
                {
                    this._txtCnt.KeyDown += this.txtCnt_KeyDown;
                }
            }
        }

        internal ComboBox cboDanwi
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._cboDanwi;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._cboDanwi = value;
            }
        }
        internal TextBox txtBoxQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtBoxQty;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtBoxQty is not null)
                {
                    this._txtBoxQty.KeyDown -= this.txtBoxQty_KeyDown;
                }

                this._txtBoxQty = value;
                if (this._txtBoxQty is not null)
                {
                    this._txtBoxQty.KeyDown += this.txtBoxQty_KeyDown;
                }
            }
        }

        internal TextBox txtEaQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtEaQty;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtEaQty is not null)
                {
                    this._txtEaQty.KeyDown -= this.txtEaQty_KeyDown;
                }

                this._txtEaQty = value;
                if (this._txtEaQty is not null)
                {
                    this._txtEaQty.KeyDown += this.txtEaQty_KeyDown;
                }
            }
        }

        internal TextBox txtTotQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtTotQty;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtTotQty is not null)
                {
                    this._txtTotQty.KeyDown -= this.txtTotQty_KeyDown;
                }

                this._txtTotQty = value;
                if (this._txtTotQty is not null)
                {
                    this._txtTotQty.KeyDown += this.txtTotQty_KeyDown;
                }
            }
        }

        internal TextBox txtIbGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtIbGa;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtIbGa = value;
            }
        }
        internal TextBox txtSlGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtSlGa;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtSlGa = value;
            }
        }
        internal TextBox txtEaGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtEaGa;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtEaGa is not null)
                {
                    this._txtEaGa.KeyDown -= this.txtEaGa_KeyDown;
                }

                this._txtEaGa = value;
                if (this._txtEaGa is not null)
                {
                    this._txtEaGa.KeyDown += this.txtEaGa_KeyDown;
                }
            }
        }

        internal TextBox txtAmt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtAmt;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtAmt is not null)
                {
                    this._txtAmt.KeyDown -= this.txtAmt_KeyDown;
                }

                this._txtAmt = value;
                if (this._txtAmt is not null)
                {
                    this._txtAmt.KeyDown += this.txtAmt_KeyDown;
                }
            }
        }

        internal TextBox txtVat
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtVat;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtVat is not null)
                {
                    this._txtVat.KeyDown -= this.txtVat_KeyDown;
                }

                this._txtVat = value;
                if (this._txtVat is not null)
                {
                    this._txtVat.KeyDown += this.txtVat_KeyDown;
                }
            }
        }

        internal TextBox txtHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHap;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtHap is not null)
                {
                    this._txtHap.KeyDown -= this.txtHap_KeyDown;
                }

                this._txtHap = value;
                if (this._txtHap is not null)
                {
                    this._txtHap.KeyDown += this.txtHap_KeyDown;
                }
            }
        }

        internal TextBox txtMemo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtMemo;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtMemo is not null)
                {
                    this._txtMemo.KeyDown -= this.txtMemo_KeyDown;
                }

                this._txtMemo = value;
                if (this._txtMemo is not null)
                {
                    this._txtMemo.KeyDown += this.txtMemo_KeyDown;
                }
            }
        }

        internal TextBox txtCash
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtCash;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtCash is not null)
                {
                    this._txtCash.KeyDown -= this.txtCash_KeyDown;
                }

                this._txtCash = value;
                if (this._txtCash is not null)
                {
                    this._txtCash.KeyDown += this.txtCash_KeyDown;
                }
            }
        }

        internal TextBox txtCard
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtCard;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtCard is not null)
                {
                    this._txtCard.KeyDown -= this.txtCard_KeyDown;
                }

                this._txtCard = value;
                if (this._txtCard is not null)
                {
                    this._txtCard.KeyDown += this.txtCard_KeyDown;
                }
            }
        }

        internal TextBox txtBank
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtBank;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtBank is not null)
                {
                    this._txtBank.KeyDown -= this.txtBank_KeyDown;
                }

                this._txtBank = value;
                if (this._txtBank is not null)
                {
                    this._txtBank.KeyDown += this.txtBank_KeyDown;
                }
            }
        }

        internal TextBox txtHal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._txtHal;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtHal is not null)
                {
                    this._txtHal.KeyDown -= this.txtHal_KeyDown;
                }

                this._txtHal = value;
                if (this._txtHal is not null)
                {
                    this._txtHal.KeyDown += this.txtHal_KeyDown;
                }
            }
        }
        /// <summary>
        /// Its SelectedIndex becomes the content mode that DoPrint hands to the print renderers.
        /// </summary>
        internal ComboBox cboPrnChk
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._cboPrnChk;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._cboPrnChk = value;
            }
        }

        // ════════════════════════════════════════════════════════════
        // 그리드
        // ════════════════════════════════════════════════════════════
        internal DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._dgv;
            }

            // All six grid handlers are removed from the previous grid before the field changes,
            // so a replaced grid stops raising edits, value changes or data errors into this form;
            // null leaves the form with no grid events.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._dgv is not null)
                {
                    this._dgv.KeyDown -= this.dgv_KeyDown;
                    this._dgv.CellEndEdit -= this.dgv_CellEndEdit;
                    this._dgv.CurrentCellDirtyStateChanged -= this.dgv_CurrentCellDirtyStateChanged;
                    this._dgv.CellValueChanged -= this.dgv_CellValueChanged;
                    this._dgv.DataError -= this.dgv_DataError;
                    this._dgv.EditingControlShowing -= this.dgv_EditingControlShowing;
                }

                this._dgv = value;
                if (this._dgv is not null)
                {
                    this._dgv.KeyDown += this.dgv_KeyDown;
                    this._dgv.CellEndEdit += this.dgv_CellEndEdit;
                    this._dgv.CurrentCellDirtyStateChanged += this.dgv_CurrentCellDirtyStateChanged;
                    this._dgv.CellValueChanged += this.dgv_CellValueChanged;
                    this._dgv.DataError += this.dgv_DataError;
                    this._dgv.EditingControlShowing += this.dgv_EditingControlShowing;
                }
            }
        }

        // ════════════════════════════════════════════════════════════
        // 거래명세표 인쇄 — 현재 거래처/전표 1건을 조회해 헤더·라인·합계를 필드에 모은 뒤
        // 선택한 양식으로 인쇄한다.
        // ════════════════════════════════════════════════════════════

        /// <param name="docType">거래명세서 용지 종류(기본 STMT). NAP(인수증)은 저장하지 않음.</param>
        private void DoPrint(string formCode = null, string docType = null)
        {
            // Callers that pass nothing print the standard statement sheet, which is also the type
            // that gets saved before printing.
            if (docType == null) docType = "STMT";
            string acymd = CurAcYmd();
            // The sale date must pass IsYmd8 before anything is queried, since it keys the
            // issued-count lookup and the print data.
            if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
            string custcd = txtCustCd.Text.Trim();
            // An empty customer code stops silently and moves focus to the name box so the user
            // can pick a customer.
            if (custcd.Length == 0) { txtCustNm.Focus(); return; }
            // Conversion.Val reads the leading number of the combo text, so "12abc" gives 12 and
            // empty text gives 0; Math.Round then makes it an int, for example 3.0 becomes 3.
            int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

            // 이미 발행된 거래명세서(인쇄수 ≥1 = prtcnt_1201) → 재발행 경고.
            if (ScalarI($"SELECT prtcnt_1201 FROM {Tb("WJ1201")} WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                           new { S = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno }) >= 1)
            {
                // 재발행 권한 확인
                if (!ChkSep020(3)) { MessageBox.Show("거래명세서 발행된 전표입니다. 재발행할 수 없습니다.", Text); return; }
                // Reprint only goes ahead when the check passed and the user answers Yes; No or
                // closing the box ends the print.
                if (MessageBox.Show("이미 발행된 거래명세서입니다. 재발행하시겠습니까?",
                                       Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            }

            // pre is inverted into _prDrawForm below, so the renderers are told not to draw the
            // form when this paper type is pre-printed.
            bool pre = SaleDocForms.IsPrePrinted(docType);
            bool naponly = docType == "NAP";   // 인수증: 저장하지 않음
            // 표시 중인 전표는 인쇄 전에 먼저 저장해 입력한 값으로 인쇄한다.
            if (!naponly && VisibleRowCount() > 0 && !_junLocked) SaveGridCore(false);
            // The slip number is read again after saving so that the number used to gather, print
            // and post-process is whatever the combo holds after SaveGridCore ran.
            junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
            // Receipts (NAP) do not require the customer to be flagged '발행'.
            if (!GatherPrintData(acymd, custcd, junno, requireBalhaeng: !naponly)) return;

            // Gathering can succeed with no lines; printing then stops with a message instead of
            // producing an empty page.
            if (_prLines is null || _prLines.Count == 0) { MessageBox.Show("인쇄할 명세가 없습니다.", Text); return; }
            _prDrawForm = !pre;
            // SelectedIndex is -1 when nothing is chosen; Math.Max turns that into mode 0.
            _prContentMode = Math.Max(0, cboPrnChk.SelectedIndex);
            // Ceiling division: with 25 lines and, say, 10 lines per page, (25 + 9) / 10 = 3
            // pages; 0 lines never reaches here.
            _prTotalPages = (_prLines.Count + LINES_PER_PAGE - 1) / LINES_PER_PAGE;

            var doc = new PrintDocument();
            doc.DocumentName = "거래명세표";
            doc.DefaultPageSettings.Landscape = false;
            // Margins are in hundredths of an inch, in left, right, top, bottom order: a quarter
            // inch at the sides and a fifth at top and bottom.
            doc.DefaultPageSettings.Margins = new Margins(25, 25, 20, 20);
            AppGlobals.ApplyPrinter(doc, this);
            // 인쇄 시작 시 페이지 번호 초기화
            doc.BeginPrint += (_, _e) => { _prPageIdx = 0; };
            SaleDocForms.AttachOffset(doc, docType);
            // An explicit formCode wins; otherwise the form chosen for the statement type is used,
            // even when docType is a different paper type.
            var use = formCode ?? SaleDocForms.Selected("STMT");
            // Forms "2", "3" and any code StmtFormSheet accepts are drawn by the batch renderers;
            // every other code falls back to this form's own Pr_PrintPage handler.
            if (use == "2" || use == "3" || StmtFormSheet.Handles(use)) AttachForm2(doc, use);
            else doc.PrintPage += Pr_PrintPage;
            // 미리보기가 아닌 실제 인쇄 후에만 인쇄 후 처리
            doc.EndPrint += (_, _e) => { if (!doc.PrintController.IsPreview) AfterPrint(acymd, custcd, junno); };

            try
            {
                // FormOverride is set only for the duration of Output and cleared in finally, so a
                // print error cannot leave the override in place for the next print job.
                StmtPrintTune.FormOverride = use;
                // Output's result decides the status text: true shows a print, false shows a
                // preview.
                bool printed = SaleDocForms.Output(this, doc, docType, "거래명세표 인쇄 미리보기");
                lblStatus.Text = printed ? "  거래명세표 인쇄" : "  인쇄 미리보기";
            }
            catch (Exception ex)
            {
                // Any printing failure is logged and shown; the user stays on the form with the
                // slip unchanged by this method.
                ErrorLogger.Log("frmDN1200.DoPrint", ex);
                MessageBox.Show("인쇄 오류: " + ex.Message, Text);
            }
            finally
            {
                StmtPrintTune.FormOverride = null;
            }
        }

        /// <summary>양식 2·3·시트 양식 및 기본 양식으로 현재 전표 1건을 인쇄한다.
        /// 양식 3은 메모 두 칸을 안내문으로 쓴다.</summary>
        private void AttachForm2(PrintDocument doc, string form)
        {
            // The voucher takes its date and customer from the screen but its slip number from
            // _prJunno, the value held with the gathered print data.
            var v = new SaleStmtBatch.Voucher { Ymd = CurAcYmd(), CustCd = txtCustCd.Text.Trim(), JunNo = _prJunno };
            // The gathered header values are copied field by field onto the voucher so the
            // renderers see the same header that GatherPrintData collected.
            v.H.Sangho = _prHdr.Sangho; v.H.TaxNo = _prHdr.TaxNo; v.H.Name = _prHdr.Name; v.H.Addr = _prHdr.Addr;
            v.H.Upte = _prHdr.Upte; v.H.Jong = _prHdr.Jong; v.H.Tel = _prHdr.Tel; v.H.Tel1 = _prHdr.Tel1;
            v.H.Fax = _prHdr.Fax; v.H.Notice = _prHdr.Notice; v.H.CarNm = _prHdr.CarNm; v.H.Sanm = _prHdr.Sanm;
            // Form 3 replaces the gathered notice with the two memo combos, joined by a spaced
            // slash only when both are non-empty.
            if (form == "3")
            {
                string m1 = (cboMemo.Text ?? "").Trim();
                string m2 = (cboMemo1.Text ?? "").Trim();
                // Examples: "A" and "B" give "A  /  B"; "A" and "" give "A"; both empty give "",
                // which replaces any gathered notice.
                v.H.Notice = (m1 + (m1.Length > 0 && m2.Length > 0 ? "  /  " : "") + m2).Trim();
            }
            // Each gathered line becomes one batch line, in the same order and with the same
            // quantities, prices and amounts.
            foreach (var l in _prLines) v.Lines.Add(new SaleStmtBatch.Line { Seq = l.Seq, Jejo = l.Jejo, Jpnm = l.Jpnm,
                Unit = l.Unit, Danwi = l.Danwi, Cnt = l.Cnt, BoxQty = l.BoxQty, EaQty = l.EaQty, TotQty = l.TotQty,
                EaGa = l.EaGa, Amt = l.Amt, Vat = l.Vat, Hap = l.Hap, Gubun = l.Gubun });
            // Slip totals and balance figures are copied unchanged, so the renderer prints the
            // amounts computed during gathering rather than summing the lines again.
            v.JunAmt = _prJunAmt; v.SlVat = _prSlVat; v.SlHap = _prSlHap; v.SlHap1 = _prSlHap1;
            v.BpAmt = _prBpAmt; v.IbGum = _prIbGum; v.Halin = _prHalin; v.HunAmt = _prHunAmt;
            StmtFormVelbelix.Company c;
            // The company block is loaded once per print through a short-lived main connection
            // that is disposed right after loading.
            using (var conn = DbHelper.GetMainConnection()) c = StmtFormVelbelix.Company.Load(conn, Tb("WJ000"), SaupOf("WJ000"));
            // The renderers take a list of vouchers, so the single current slip is wrapped in a
            // one-item batch.
            var batch = new List<SaleStmtBatch.Voucher> { v };
            // Sheet forms are checked first, so a code StmtFormSheet accepts uses it even if it is
            // "3"; form "2" reaches the StmtFormVelbelix branch unless the sheet class also claims
            // it.
            if (StmtFormSheet.Handles(form)) new StmtFormSheet(batch, _prDrawForm, _prContentMode, c, form).Attach(doc);
            else if (form == "3") new StmtFormA5(batch, _prDrawForm, _prContentMode, c).Attach(doc);
            else new StmtFormVelbelix(batch, _prDrawForm, _prContentMode, c).Attach(doc);
        }

        /// <summary>
        /// Defaults to false; a derived form can override it to report true.
        /// </summary>
        protected virtual bool PrintWholeDay => false;
    }
}

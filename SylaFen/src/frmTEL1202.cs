using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen;

namespace SylaFen;

// =====================================================================
//  frmTEL1202 — 정육안내문(주문사항) 조회/출력
//
//   * 조회·인쇄 전용
//
//   저장소 : TELORD150 (MSSQL)
//     미리보기 본문 : MEMO0_150 ~ MEMO5_150 (100자 × 6줄)
//
//   조회 : ① 매출처 확정 시 해당 거래처의 최종 전표번호(junno_150 max)를
//             자동으로 불러와 조회한다.
//          ② 전표번호 콤보(cboJunno) 변경 시에도 즉시 조회.
// =====================================================================


/// <summary>
/// 정육안내문 (주문 전달사항) — 조회
/// </summary>
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmTEL1202 : global::System.Windows.Forms.Form
    {
        // --- 스냅샷 저장 경로 (HKCU Registry) ---
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTEL1202";

        /// <summary>
        /// _formShown keeps Resize from saving bounds until the form is on screen. _loadingCbo
        /// stops cboJunno_SelectedIndexChanged from searching while code fills or clears the combo.
        /// </summary>
        private bool _formShown, _loadingCbo;

        // 라벨 폰트 (굴림 9pt Bold)
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

        // =================================================================
        //  폼 시작/종료
        // =================================================================
        public frmTEL1202()
        {
            InitializeComponent();
            // All controls, handlers and MinimumSize are created here, so this must run before
            // Load, where RestoreSettings clamps to MinimumSize.
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Saved bounds are restored first. InitDefaults then sets today's date and loads that
            // day's slip numbers.
            RestoreSettings();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, since they would not describe the normal
            // window.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMTEL1202");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // SetBounds in RestoreSettings raises Resize during Load, so nothing is written before
            // Shown. After that, every resize writes to the registry.
            if (!_formShown)
                return;
            if (WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6 searches, F9 prints and Escape closes, whichever control has focus.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    DoPrint();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // =================================================================
        //  초기화
        // =================================================================
        private void InitDefaults()
        {
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");

            // The combo is filled but left blank, so no slip is searched until one is chosen or a
            // customer is picked.
            ReloadJunno();
        }

        // =================================================================
        //  달력
        // =================================================================
        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
            // Only the slip list is reloaded after picking a date. The memo on screen stays until
            // the next search.
            ReloadJunno();
        }

        private void ReloadJunno()
        {
            // The flag is raised before Items.Clear because clearing can raise
            // SelectedIndexChanged. The catch below ensures it is always lowered again.
            _loadingCbo = true;
            string ymd = GetYmd();
            cboJunno.Items.Clear();
            // An invalid date leaves the combo empty.
            if (IsYmd8(ymd))
            {
                try
                {
                    using (var cn = DbHelper.GetMainConnection())
                    {
                        // Every slip for the date, newest (highest number) first. A query error is
                        // only logged and the list stays empty.
                        foreach (decimal? jn in cn.Query<decimal?>("SELECT junno_150 FROM TELORD150 WHERE ymd_150=@Y ORDER BY junno_150 DESC",
                                     new { Y = ymd }).AsList())
                        {
                            if (jn.HasValue)
                                cboJunno.Items.Add(((int)Math.Round(jn.Value)).ToString());
                        }
                    }
                }
                catch (Exception x)
                {
                    ErrorLogger.Log("frmTEL1202.ReloadJunno", x);
                }
            }

            // Text is blanked so no slip appears selected after a reload.
            cboJunno.Text = "";
            _loadingCbo = false;
        }

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter -> 다음 일자 칸으로 이동, 마지막 칸이면 전표 목록 갱신 후 전표 콤보로 이동
            // F1 -> 날짜 선택
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        // Enter is suppressed so it does not beep or reach the text box.
                        e.SuppressKeyPress = true;
                        var boxes = new[] { txtYY, txtMM, txtDD };
                        int idx = Array.IndexOf(boxes, sender);
                        // Enter on YY or MM moves to the next box. On DD it reloads the slip list
                        // for the new date and moves to the combo.
                        if (idx >= 0 && idx < boxes.Length - 1)
                        {
                            boxes[idx + 1].Focus();
                            boxes[idx + 1].SelectAll();
                        }
                        else
                        {
                            ReloadJunno();
                            cboJunno.Focus();
                        }
                        break;
                    }
                case Keys.F1:
                    {
                        e.SuppressKeyPress = true;
                        e.Handled = true;
                        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
                        ReloadJunno();
                        break;
                    }
            }
        }

        /// <summary>
        /// Choosing from the list searches at once unless the change came from code.
        /// </summary>
        private void cboJunno_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo)
                return;
            ProSearch();
        }

        private void cboJunno_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter searches with whatever number is typed, even one not in the list.
                // ProSearch checks it.
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            // Clearing the customer name also clears the code, so a stale code is not printed or
            // exported.
            if (txtCust.Text.Trim().Length == 0)
                txtCode.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        private void DoCustSearch()
        {
            string key = (txtCust.Text ?? "").Trim();
            // An empty key opens no search and just returns focus to the box.
            if (key.Length == 0)
            {
                txtCust.Focus();
                return;
            }

            try
            {
                // "매출처" is passed as custGb. A null result (nothing chosen) leaves every field as
                // it was.
                CustSearchResult result = CustSearchHelper.Search(key, "매출처", "", this, null, null, null, false);
                if (result == null)
                    return;

                // Code is set before the name. If Sangho is blank, txtCust_TextChanged clears
                // txtCode again, yet the lookups below still use result.CustCd.
                txtCode.Text = SS(result.CustCd);
                txtCust.Text = SS(result.Sangho);
                // The old memo and slip number are cleared under the flag, so no search runs with
                // the previous slip before LoadByCust.
                ClearMemo();
                _loadingCbo = true;
                cboJunno.Text = "";
                _loadingCbo = false;
                FillCustInfo(SS(result.CustCd));
                // Phone and address are filled first. If the customer has no slip on the date,
                // they stay and the memo stays empty.
                LoadByCust(SS(result.CustCd));   // ① 매출처 확정 시 해당 거래처 최종전표 자동 조회
            }
            catch (Exception x)
            {
                ErrorLogger.Log("frmTEL1202.DoCustSearch", x);
            }
        }

        private void FillCustInfo(string custCd)
        {
            // An empty code makes no query and leaves the phone and address fields unchanged.
            if (custCd.Length == 0)
                return;
            try
            {
                // WJ030: 거래처 정보 (전화번호, 주소)
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Filtered by the current AppGlobals.SaupCd. With no matching row the tuple is
                    // all nulls, so SS clears the three fields.
                    var row = cn.QueryFirstOrDefault<(string telno1_030, string telno2_030, string addr11_030, string addr12_030)>(
                        "SELECT telno1_030, telno2_030, addr11_030, addr12_030 FROM WJ030 WHERE custcd_030=@C AND saup_030=@S",
                        new { C = custCd, S = AppGlobals.SaupCd });
                    txtTelNo1.Text = SS(row.telno1_030);
                    txtTelNo2.Text = SS(row.telno2_030);
                    // The two address parts are joined by a space. Trim drops the space when one
                    // part is empty, for example "A" and "" give "A".
                    txtAddr.Text = (SS(row.addr11_030) + " " + SS(row.addr12_030)).Trim();
                }
            }
            catch (Exception x)
            {
                ErrorLogger.Log("frmTEL1202.FillCustInfo", x);
            }
        }

        private void LoadByCust(string custCd)
        {
            string ymd = GetYmd();
            // Needs a customer and a valid date. Otherwise the previous combo and memo state is
            // kept.
            if (custCd.Length == 0 || !IsYmd8(ymd))
                return;
            try
            {
                // TELORD150: 해당 거래처의 최종전표번호 조회
                using (var cn = DbHelper.GetMainConnection())
                {
                    // MAX returns NULL when the customer has no slip on the date, so nothing is
                    // loaded.
                    decimal? maxJunno = cn.QueryFirstOrDefault<decimal?>(
                        "SELECT MAX(junno_150) FROM TELORD150 WHERE ymd_150=@Y AND custcd_150=@C",
                        new { Y = ymd, C = custCd });
                    if (maxJunno.HasValue)
                    {
                        string jnNo = ((int)Math.Round(maxJunno.Value)).ToString();
                        _loadingCbo = true;
                        // The date may have changed without the list being reloaded, so the number
                        // is inserted at the top if it is missing.
                        if (!cboJunno.Items.Contains(jnNo))
                            cboJunno.Items.Insert(0, jnNo);
                        cboJunno.Text = jnNo;
                        _loadingCbo = false;
                        // Text was set under the flag, so this explicit call is the only search
                        // that runs.
                        ProSearch();   // ① 자동 조회
                    }
                }
            }
            catch (Exception x)
            {
                ErrorLogger.Log("frmTEL1202.LoadByCust", x);
            }
        }

        // =================================================================
        //  조회
        //   - TELORD150 에서 일자(ymd) + 전표번호(junno)로 조회
        // =================================================================
        private void ProSearch()
        {
            string ymd = GetYmd();
            // The date is checked before the slip number, so an invalid date always shows the
            // message box.
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }

            int junno;
            // A blank, non-numeric or zero slip number clears the memo and only updates the status
            // line.
            if (!int.TryParse((cboJunno.Text ?? "").Trim(), out junno) || junno == 0)
            {
                ClearMemo();
                lblStatus.Text = "  전표번호를 선택하세요.";
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Looked up by date and slip only. The customer fields shown come from the
                    // slip, not from the customer picked earlier.
                    var row = cn.QueryFirstOrDefault<TelOrderRow>(
                        "SELECT ymd_150, junno_150, custcd_150, name_150, telno1_150, telno2_150, addr_150, " +
                        "memo0_150, memo1_150, memo2_150, memo3_150, memo4_150, memo5_150 " +
                        "FROM TELORD150 WHERE ymd_150=@Y AND junno_150=@J",
                        new { Y = ymd, J = junno });
                    if (row == null)
                    {
                        // A missing slip clears only the memo. Code, name, phone and address keep
                        // their previous values.
                        ClearMemo();
                        lblStatus.Text = "  해당 전표 자료가 없습니다. — " + ymd + " / " + junno;
                        return;
                    }

                    // Code is set before the name. A blank name_150 makes txtCust_TextChanged
                    // clear txtCode again.
                    txtCode.Text = SS(row.custcd_150);
                    txtCust.Text = SS(row.name_150);
                    txtTelNo1.Text = SS(row.telno1_150);
                    txtTelNo2.Text = SS(row.telno2_150);
                    txtAddr.Text = SS(row.addr_150);
                    txtMemo0.Text = SS(row.memo0_150);
                    txtMemo1.Text = SS(row.memo1_150);
                    txtMemo2.Text = SS(row.memo2_150);
                    txtMemo3.Text = SS(row.memo3_150);
                    txtMemo4.Text = SS(row.memo4_150);
                    txtMemo5.Text = SS(row.memo5_150);

                    lblStatus.Text = "  조회 완료 — " + ymd + " / 전표 " + junno + " / " + SS(row.name_150);
                }
            }
            catch (Exception x)
            {
                ErrorLogger.Log("frmTEL1202.ProSearch", x);
                MessageBox.Show("조회 오류: " + x.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // This also runs on the early return for a missing slip, so the wait cursor is
                // always reset.
                Cursor = Cursors.Default;
            }
        }

        private void ClearMemo()
        {
            foreach (TextBox tb in new[] { txtMemo0, txtMemo1, txtMemo2, txtMemo3, txtMemo4, txtMemo5 })
                tb.Text = "";
        }

        // =================================================================
        //  툴바 동작
        // =================================================================
        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            DoPrint();
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            DoExcel();
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        // 인쇄 — 주문사항 내용(선택 고객 기준)을 출력
        private void DoPrint()
        {
            // Printing is refused only when there is neither a customer code nor a non-blank memo
            // line.
            if (txtCode.Text.Trim().Length == 0 && MemoLines().Count == 0)
            {
                MessageBox.Show("인쇄할 안내문이 없습니다.", Text);
                return;
            }

            try
            {
                var pd = new PrintDocument();
                // The printer choice comes from AppGlobals. The preview's print button is hooked
                // to the same document.
                AppGlobals.ApplyPrinter(pd, this);
                pd.PrintPage += PrintMemoPage;

                using (var preview = new PrintPreviewDialog())
                {
                    preview.Document = pd;
                    preview.WindowState = FormWindowState.Maximized;
                    preview.Text = "전화메모 인쇄 미리보기";
                    AppGlobals.HookPreviewPrintButton(preview, pd);
                    preview.ShowDialog(this);
                }
            }
            catch (Exception x)
            {
                ErrorLogger.Log("frmTEL1202.DoPrint", x);
                MessageBox.Show("인쇄 오류: " + x.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void PrintMemoPage(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            // Lines are drawn from the top margin down, each advancing by its font height plus a
            // small gap.
            float left = e.MarginBounds.Left;
            float top = e.MarginBounds.Top;
            var fTitle = new Font("굴림", 20f, FontStyle.Bold);
            var fSmall = new Font("굴림", 12f, FontStyle.Regular);
            var fMemo = new Font("굴림", 11f, FontStyle.Regular);
            var fEnd = new Font("굴림", 14f, FontStyle.Regular);
            Brush br = System.Drawing.Brushes.Black;

            g.DrawString("          주문사항", fTitle, br, left, top);
            top += fTitle.Height + 8;

            // 주문일 형식(yyyy년 MM월 dd일)
            string ymdK = FormatYmdK(GetYmd());
            g.DrawString("주문일자 : " + ymdK, fSmall, br, left, top);
            top += fSmall.Height + 2;
            g.DrawString("고객번호 : " + txtCode.Text.Trim(), fSmall, br, left, top);
            top += fSmall.Height + 2;
            g.DrawString("고 객 명 : " + txtCust.Text.Trim(), fSmall, br, left, top);
            top += fSmall.Height + 2;
            g.DrawString("주    소 : " + txtAddr.Text.Trim(), fSmall, br, left, top);
            top += fSmall.Height + 2;
            g.DrawString("전화번호 : " + txtTelNo1.Text.Trim() + " / " + txtTelNo2.Text.Trim(), fSmall, br, left, top);
            top += fSmall.Height + 2;
            g.DrawString("주 문 자 : " + AppGlobals.SaNm, fSmall, br, left, top);
            top += fSmall.Height + 6;

            g.DrawString("----------------------------------------", fSmall, br, left, top);
            top += fSmall.Height + 2;
            g.DrawString("주문전달사항", fMemo, br, left, top);
            top += fMemo.Height + 4;

            // Only non-blank memo lines are printed, so blank rows between them are closed up.
            foreach (string line in MemoLines())
            {
                g.DrawString(line, fMemo, br, left, top);
                top += fMemo.Height + 2;
            }

            top += 6;
            g.DrawString("----------------------------------------", fEnd, br, left, top);
            top += fEnd.Height + 6;
            g.DrawString("                        (주)가나상사", fEnd, br, left, top);
            top += fEnd.Height + 6;
            // This stamp is the print time, not the order date.
            g.DrawString(DateTime.Now.ToString("yyyy-MM-dd HH:mm"), fMemo, br, left, top);

            // Everything is drawn on one page. Nothing is carried over to a second page.
            e.HasMorePages = false;
        }

        // 엑셀(CSV) 저장
        private void DoExcel()
        {
            // Same rule as printing: export needs a customer code or at least one memo line.
            if (txtCode.Text.Trim().Length == 0 && MemoLines().Count == 0)
            {
                MessageBox.Show("내보낼 안내문이 없습니다.", Text);
                return;
            }

            try
            {
                var sb = new StringBuilder();
                // Fields are tab-separated even though the file is named .csv.
                sb.AppendLine("정육안내문(주문사항)");
                sb.AppendLine("주문일자\t" + FormatYmdK(GetYmd()));
                sb.AppendLine("고객번호\t" + txtCode.Text.Trim());
                sb.AppendLine("고객명\t" + txtCust.Text.Trim());
                sb.AppendLine("주소\t" + txtAddr.Text.Trim());
                sb.AppendLine("전화번호1\t" + txtTelNo1.Text.Trim());
                sb.AppendLine("전화번호2\t" + txtTelNo2.Text.Trim());
                sb.AppendLine("주문자\t" + AppGlobals.SaNm);
                sb.AppendLine("주문전달사항");
                foreach (string line in MemoLines())
                    sb.AppendLine("\t" + line);

                // Saved in the temp folder under the date and slip text. Repeating the export
                // overwrites the file, and a blank slip gives a name ending "_.csv".
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                                  "정육안내문_" + GetYmd() + "_" + cboJunno.Text.Trim() + ".csv");
                // Encoding.UTF8 writes a byte-order mark ahead of the text.
                System.IO.File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
                // UseShellExecute opens the file with whatever program is associated with .csv.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception x)
            {
                ErrorLogger.Log("frmTEL1202.DoExcel", x);
                MessageBox.Show("엑셀 오류: " + x.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // =================================================================
        //  유틸
        // =================================================================

        // MEMO0~5 중 비어있지 않은 줄만 추출
        private List<string> MemoLines()
        {
            // Lines are trimmed, and blank ones are dropped in order, so print and export show
            // only the filled lines.
            var list = new List<string>();
            foreach (TextBox tb in new[] { txtMemo0, txtMemo1, txtMemo2, txtMemo3, txtMemo4, txtMemo5 })
            {
                string t = tb.Text.Trim();
                if (t.Length > 0) list.Add(t);
            }
            return list;
        }

        private string GetYmd()
        {
            // Each part is left-padded, for example month "5" becomes "05". Longer input is not
            // cut, so a result that is not eight digits fails IsYmd8.
            return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
        }

        // 인쇄용 주문일: yyyy년 MM월 dd일
        private static string FormatYmdK(string ymd)
        {
            // Only an 8-character value is split 4/2/2. Anything else is returned trimmed, and
            // null becomes "".
            if (ymd != null && ymd.Length == 8)
                return $"{ymd.Substring(0, 4)}년 {ymd.Substring(4, 2)}월 {ymd.Substring(6, 2)}일";
            return SS(ymd);
        }

        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// An exact invariant-culture parse, so month 13 or a day past the month's end is rejected,
        /// not rolled over.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);

        // ---- Row dto ----

        private class TelOrderRow
        {
            public string ymd_150 { get; set; }
            public decimal? junno_150 { get; set; }
            public string custcd_150 { get; set; }
            public string name_150 { get; set; }
            public string telno1_150 { get; set; }
            public string telno2_150 { get; set; }
            public string addr_150 { get; set; }
            public string memo0_150 { get; set; }
            public string memo1_150 { get; set; }
            public string memo2_150 { get; set; }
            public string memo3_150 { get; set; }
            public string memo4_150 { get; set; }
            public string memo5_150 { get; set; }
        }

        // =================================================================
        //  레이아웃 스냅샷
        // =================================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key on first save. Any registry error is ignored, and
                // layout simply is not kept.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { /* 스냅샷 실패는 무시 */ }
        }

        private void RestoreSettings()
        {
            try
            {
                // With no saved key the form keeps the 1180x640 size set in
                // InitializeComponent_Impl.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Missing values default to 40, 40, 1180 and 640. Width and height are raised
                    // to MinimumSize (980x560). A value that cannot convert throws, and the whole
                    // restore is skipped.
                    SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1180)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 640)), MinimumSize.Height));
                }
            }
            catch { /* 스냅샷 실패는 무시 */ }
        }

        // =================================================================
        //  UI 구성
        // =================================================================
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;

            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnCal = new Button();
            txtYY.KeyDown += date_KeyDown;
            txtMM.KeyDown += date_KeyDown;
            txtDD.KeyDown += date_KeyDown;
            btnCal.Click += btnCal_Click;
            cboJunno = new ComboBox();
            cboJunno.SelectedIndexChanged += cboJunno_SelectedIndexChanged;
            cboJunno.KeyDown += cboJunno_KeyDown;
            txtCust = new TextBox(); txtCode = new TextBox(); btnPickCust = new Button();
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust.TextChanged += txtCust_TextChanged;
            btnPickCust.Click += btnPickCust_Click;
            txtTelNo1 = new TextBox(); txtTelNo2 = new TextBox(); txtAddr = new TextBox();
            lblYmd = new Label(); lblJunno = new Label(); lblCust = new Label();
            lblTel1 = new Label(); lblTel2 = new Label(); lblAddr = new Label();

            pnlMemo = new Panel(); lblMemoTitle = new Label();
            txtMemo0 = new TextBox(); txtMemo1 = new TextBox(); txtMemo2 = new TextBox();
            txtMemo3 = new TextBox(); txtMemo4 = new TextBox(); txtMemo5 = new TextBox();

            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ----- 폼 -----
            Text = "정육안내문";
            // This Tag is the key passed to RemoveMenuTab when the form closes.
            Tag = "FRMTEL1202";
            BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off, so every SetBounds value below is in screen pixels.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(980, 560);
            KeyPreview = true;
            Size = new Size(1180, 640);

            // ----- 툴바 (BackColor #334464 -> (51, 68, 100)) -----
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // DarkRenderer paints the whole strip in one flat color so the buttons' own back
            // colors show.
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // ----- hero panel (search) -----
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 118;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 조회일자
            AddLbl(pnlSearch, "일자", 8, 1, lblYmd);
            StyleNum(txtYY, 8, 23, 56);   // 굴림 10pt Bold
            StyleNum(txtMM, 64, 23, 38);
            StyleNum(txtDD, 102, 23, 38);
            // 날짜 선택 버튼: 📅
            btnCal.Text = "📅";
            btnCal.SetBounds(140, 23, 34, 24);
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.Font = new Font("Segoe UI Symbol", 10f, FontStyle.Regular);
            btnCal.Cursor = Cursors.Hand;
            btnCal.TabStop = false;

            // 전표, 매출처
            AddLbl(pnlSearch, "전표", 178, 1, lblJunno);
            StyleCbo(cboJunno, 178, 23, 110);
            AddLbl(pnlSearch, "매출처", 292, 1, lblCust);
            StyleTxt(txtCust, 292, 23, 220);
            // Customer names are typed in Korean, so the IME starts in Hangul mode.
            txtCust.ImeMode = ImeMode.Hangul;
            StyleTxt(txtCode, 512, 23, 90);
            // The code is filled only by the searches, never typed.
            txtCode.ReadOnly = true;
            txtCode.BackColor = Color.FromArgb(238, 240, 245);
            btnPickCust.Text = "검색";
            btnPickCust.SetBounds(602, 23, 50, 24);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = Color.White;
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.Cursor = Cursors.Hand;
            btnPickCust.TabStop = false;

            // 전화1, 전화2, 주소
            AddLbl(pnlSearch, "전화1", 8, 64, lblTel1);
            StyleTxt(txtTelNo1, 8, 88, 178);
            txtTelNo1.ReadOnly = true;
            txtTelNo1.BackColor = Color.White;
            AddLbl(pnlSearch, "전화2", 190, 64, lblTel2);
            StyleTxt(txtTelNo2, 190, 88, 178);
            txtTelNo2.ReadOnly = true;
            txtTelNo2.BackColor = Color.White;
            AddLbl(pnlSearch, "주소", 372, 64, lblAddr);
            StyleTxt(txtAddr, 372, 88, 316);
            txtAddr.ReadOnly = true;
            txtAddr.BackColor = Color.White;

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal,
                cboJunno,
                txtCust, txtCode, btnPickCust,
                txtTelNo1, txtTelNo2, txtAddr
            });

            // ----- memo panel (주문사항 미리보기) -----
            pnlMemo.Dock = DockStyle.Fill;
            pnlMemo.BackColor = Color.White;
            pnlMemo.Padding = new Padding(12, 8, 12, 8);

            lblMemoTitle.Text = "주문전달사항 (안내문)";
            lblMemoTitle.Dock = DockStyle.Top;
            lblMemoTitle.Height = 28;
            lblMemoTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblMemoTitle.Font = new Font("굴림", 11f, FontStyle.Bold);
            lblMemoTitle.ForeColor = Color.FromArgb(40, 60, 100);

            TextBox[] memos = { txtMemo0, txtMemo1, txtMemo2, txtMemo3, txtMemo4, txtMemo5 };
            int ymY = 44;
            // Six read-only rows 38 px apart from y=44 (44, 82, …, 234). MaxLength 100 matches the
            // 100-character columns. The Right anchor stretches each row with the form.
            for (int i = 0; i <= memos.Length - 1; i++)
            {
                ref TextBox m = ref memos[i];
                m.SetBounds(20, ymY, 1100, 30);
                m.Font = new Font("굴림", 11f, FontStyle.Regular);
                m.BorderStyle = BorderStyle.FixedSingle;
                m.MaxLength = 100;
                m.ReadOnly = true;
                m.BackColor = Color.FromArgb(252, 252, 252);
                m.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                pnlMemo.Controls.Add(memos[i]);
                ymY += 38;
            }

            // The title is docked Top. The memo boxes are not docked and keep their fixed
            // positions.
            pnlMemo.Controls.Add(lblMemoTitle);

            // ----- 상태바 -----
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ----- 컨트롤 추가 (Fill 먼저) -----
            Controls.Add(pnlMemo);   // Fill
            Controls.Add(pnlSearch); // Top
            Controls.Add(tsMain);    // Top
            Controls.Add(stBar);     // Bottom

            // 날짜 입력 보조
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            // Layout was suspended while the controls were placed, so it is applied once here.
            ResumeLayout(false);
            PerformLayout();
        }

        // ---- 레이아웃 헬퍼 ----
        private void AddLbl(Control parent, string text, int x, int y, Label lbl)
        {
            lbl.Text = text; lbl.Left = x; lbl.Top = y; lbl.AutoSize = true;
            // Every label shares the one static 굴림 9pt Bold font.
            lbl.Font = _lblFont; lbl.ForeColor = Color.FromArgb(40, 60, 100);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = new Font("굴림", 10f, FontStyle.Bold);
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private static void StyleTxt(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = new Font("굴림", 10f, FontStyle.Bold);
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = new Font("굴림", 10f, FontStyle.Bold);
            // DropDown style lets a slip number be typed that is not in the list.
            cbo.DropDownStyle = ComboBoxStyle.DropDown;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        // ---- 다크 ToolStrip 렌더러 ----
        private sealed class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private sealed class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Gradient and border all use the toolbar's own back color, so the strip looks flat.
            /// </summary>
            public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // =================================================================
        //  Field Declarations
        // =================================================================
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private System.ComponentModel.IContainer components;

        private ToolStrip tsMain;
            
        private ToolStripButton btnSearch;
        
        private ToolStripButton btnPrint;
        
        private ToolStripButton btnExcel;
        
        private ToolStripButton btnPrintSetup;
        
        private ToolStripButton btnClose;

        private Panel pnlSearch;

        private TextBox txtYY;
            
        private TextBox txtMM;
            
        private TextBox txtDD;
            
        private Button btnCal;
        
        private ComboBox cboJunno;

        private TextBox txtCust;
            
        private TextBox txtCode;
        
        private Button btnPickCust;

        private TextBox txtTelNo1;
            
        private TextBox txtTelNo2;
            
        private TextBox txtAddr;

        private Label lblYmd;
        private Label lblJunno;
        private Label lblCust;
        private Label lblTel1;
        private Label lblTel2;
        private Label lblAddr;

        private Panel pnlMemo;
        private Label lblMemoTitle;

        private global::System.Windows.Forms.TextBox txtMemo0;
        private global::System.Windows.Forms.TextBox txtMemo1;
        private global::System.Windows.Forms.TextBox txtMemo2;
        private global::System.Windows.Forms.TextBox txtMemo3;
        private global::System.Windows.Forms.TextBox txtMemo4;
        private global::System.Windows.Forms.TextBox txtMemo5;
        
        private StatusStrip stBar;
            
        private ToolStripStatusLabel lblStatus;
    }

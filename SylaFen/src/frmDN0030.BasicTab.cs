/*
 * SetupTabBasic builds the 기본정보 tab as a two-column grid: each row r sits at y = r * 26, with a
 * left label at x 6, a left control at 88, a right label at 268 and a right control at 350, and
 * some rows use one full-width control instead. Most controls are only positioned, sized, styled
 * and added here, so they must already exist when it runs, while cboSaup, txtFmCode, cboPrintCond,
 * cboLabel and txtOrderSeq are constructed in it. It also wires behaviour: phone boxes reformat on
 * Leave, two address triggers open OpenAddrSearch, and two name/code combo pairs are kept in step
 * through SyncComboIndex. Below the memo it places hidden controls on further rows, so code that
 * reads them still finds them in the tab. AppGlobals.IsQuatafen decides whether the web-order
 * controls in the first row are shown.
 */
namespace SylaFen
{
    public partial class frmDN0030 : global::System.Windows.Forms.Form
    {
        // ================================================================
        // 기본정보 탭 - 2열 폼 (레이블 + 컨트롤)
        // ================================================================
        private void SetupTabBasic()
        {
            // 고정 시작 위치
            int SHX = 6;
            // SH is the row pitch. Each control is SCTRLY = 24 high, so a 26 pitch leaves a
            // 2-pixel gap between rows, and every row's top edge is r * SH.
            int SH = 26;
            int SCTRLY = 24;
            // Left controls start at 88, which is SHX 6 plus the 82-wide left label (lw), so label
            // and control touch with no gap.
            int lc = 88;
            int lw = 82;
            // c2l is the width of a full-width control: 88 + 442 = 530, the same right edge the
            // two-column rows reach.
            int c2l = 442;
            int cc = 268;
            int c2w = 82;
            // Right-column controls start at 268 + 82 = 350, directly after the 82-wide right
            // label.
            int cc2 = cc + c2w;
            // cw works out to 442 − 82 − (268 − 88) = 180, so a right control spans 350..530 and
            // ends flush with the full-width rows. Changing lc, cc, c2w or c2l shifts this width.
            int cw = c2l - c2w - (cc - lc);
            // rl is also 180, so a left control spans 88..268 and ends exactly where the right
            // label begins.
            int rl = cc - lc;
            // r counts rows. Each row ends with r += 1 and the next row's y is r * SH, so
            // inserting a row moves everything below it down by 26 pixels, up to the delivery
            // address, whose later rows are offset from r * SH.
            int r = 0; // row

            // [1] 사업장 / 웹비밀번호
            this.tabBasic.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            // AutoScroll lets the fixed-height rows below the memo, at about y = 754 and beyond,
            // be scrolled to instead of clipped.
            this.tabBasic.AutoScroll = true;
            this.tabBasic.Padding = new System.Windows.Forms.Padding(4);
            this.AddLbl(this.tabBasic, "사업장", SHX, r * SH, lw);
            // cboSaup is constructed here rather than only placed, so any code that reads cboSaup
            // needs this method to have run first.
            this.cboSaup = new System.Windows.Forms.ComboBox();
            this.cboSaup.Location = new System.Drawing.Point(lc, r * SH);
            this.cboSaup.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboSaup.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // DropDownList lets the user pick only existing items, with no typed text.
            this.cboSaup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // SelectionChangeCommitted fires when the user commits a choice, not when code sets
            // SelectedIndex, so filling or selecting the list from code does not run this handler.
            this.cboSaup.SelectionChangeCommitted += new System.EventHandler(this.cboSaup_SelectionChangeCommitted);
            this.tabBasic.Controls.Add(this.cboSaup);
            // 웹비밀번호 (웹주문 활성 시에만 표시)
            this.lblWebPw = this.AddLbl(this.tabBasic, "웹비밀번호", cc, (r * SH), c2w);
            // txtWebPw is not constructed in this method and must already exist. Its width is cw −
            // 78 = 102, so it spans 350..452 and leaves room for the checkbox.
            this.txtWebPw.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtWebPw.Size = new System.Drawing.Size(cw - 78, SCTRLY);
            this.txtWebPw.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // MaxLength 50 limits what the user types. ImeMode Alpha starts the box in
            // alphanumeric input mode rather than Korean composition.
            this.txtWebPw.MaxLength = 50;
            this.txtWebPw.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.tabBasic.Controls.Add(this.txtWebPw);
            // 우측 끝에 '웹주문' 체크박스 (webuser_030)
            this.chkWebUser.Text = "웹주문";
            this.chkWebUser.Font = new System.Drawing.Font("굴림", 9.5F, System.Drawing.FontStyle.Bold);
            this.chkWebUser.AutoSize = false;
            // The checkbox spans 350 + 180 − 74 = 456 to 530, 4 pixels right of the password box.
            // It is inset 2 from the row top and is 20 high, so it sits centred in the 24-high
            // row.
            this.chkWebUser.SetBounds(cc2 + cw - 74, r * SH + 2, 74, SCTRLY - 4);
            // With TabStop off, Tab skips the checkbox and it is changed by mouse.
            this.chkWebUser.TabStop = false;
            // A new ToolTip is created just for this checkbox, and no reference to it is kept.
            new System.Windows.Forms.ToolTip().SetToolTip(this.chkWebUser,
                "체크 = 가맹점 웹주문 로그인·주문 가능 / 해제 = 불가 (webuser_030)");
            this.tabBasic.Controls.Add(this.chkWebUser);
            // The web-order controls are still created and added, only hidden, so the code that
            // reads them works whether or not IsQuatafen is set.
            if (!AppGlobals.IsQuatafen)
            {
                this.lblWebPw.Visible = false;
                this.txtWebPw.Visible = false;
                this.txtWebPw.TabStop = false;
                this.chkWebUser.Visible = false;
            }
            r += 1;
            // [2] 코드 / FM코드
            this.AddLbl(this.tabBasic, "코드", SHX, r * SH, lw);
            this.txtCustCd.Location = new System.Drawing.Point(lc, r * SH);
            this.txtCustCd.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtCustCd.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtCustCd.BackColor = System.Drawing.Color.FromArgb(255, 255, 220);
            // Input handling for the code box is handed to CodeInputRule.Attach, which receives
            // the box and the flag as written; its meaning lies in that class.
            CodeInputRule.Attach(this.txtCustCd, 0x0A);
            this.tabBasic.Controls.Add(this.txtCustCd);
            this.AddLbl(this.tabBasic, "FM코드", cc, r * SH, c2w);
            // txtFmCode is created here and shown in the right column. txtFmcode, which differs
            // only in letter case, is a separate box that is set up hidden near the end.
            this.txtFmCode = new System.Windows.Forms.TextBox();
            this.txtFmCode.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtFmCode.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtFmCode.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtFmCode);
            r += 1;
            // [3] 상호 (전체폭)
            this.AddLbl(this.tabBasic, "상호", SHX, r * SH, lw);
            this.txtSangho.Location = new System.Drawing.Point(lc, r * SH);
            // The 상호 box is full width: c2l 442 from x 88 reaches 530, covering both columns, so
            // this row has no right-hand pair.
            this.txtSangho.Size = new System.Drawing.Size(c2l, SCTRLY);
            this.txtSangho.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtSangho);
            r += 1;
            // [4] 상호약어 / 세무상호
            this.AddLbl(this.tabBasic, "상호약어", SHX, r * SH, lw);
            this.txtYakName.Location = new System.Drawing.Point(lc, r * SH);
            this.txtYakName.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtYakName.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtYakName);
            this.AddLbl(this.tabBasic, "세무상호", cc, r * SH, c2w);
            this.txtSeSangho.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtSeSangho.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtSeSangho.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtSeSangho);
            r += 1;
            // [5] 대표자 / 사업자번호
            this.AddLbl(this.tabBasic, "대표자", SHX, r * SH, lw);
            this.txtName.Location = new System.Drawing.Point(lc, r * SH);
            this.txtName.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtName.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtName);
            this.AddLbl(this.tabBasic, "사업자번호", cc, r * SH, c2w);
            this.txtTaxNo.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtTaxNo.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtTaxNo.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // MaxLength 10 limits only what the user types. Text assigned from code, for example
            // by the focus handlers wired next, is not cut to 10 characters.
            this.txtTaxNo.MaxLength = 10;
            this.txtTaxNo.GotFocus += new System.EventHandler(this.txtTaxNo_GotFocus);
            this.txtTaxNo.LostFocus += new System.EventHandler(this.txtTaxNo_LostFocus);
            this.tabBasic.Controls.Add(this.txtTaxNo);
            r += 1;
            // [6] 업태 / 종목
            this.AddLbl(this.tabBasic, "업태", SHX, r * SH, lw);
            this.txtUpte.Location = new System.Drawing.Point(lc, r * SH);
            this.txtUpte.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtUpte.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtUpte);
            this.AddLbl(this.tabBasic, "종목", cc, r * SH, c2w);
            this.txtJong.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtJong.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtJong.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtJong);
            r += 1;
            // [7] 고객구분 / 운영구분
            this.AddLbl(this.tabBasic, "고객구분", SHX, r * SH, lw);
            this.cboCustGb.Location = new System.Drawing.Point(lc, r * SH);
            this.cboCustGb.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboCustGb.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // DropDown style, unlike cboSaup, also accepts free text that is not in the list.
            // SelectedIndexChanged fires on code-driven index changes too, not only on a user's
            // pick.
            this.cboCustGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboCustGb.SelectedIndexChanged += new System.EventHandler(this.cboCustGb_SelectedIndexChanged);
            this.tabBasic.Controls.Add(this.cboCustGb);
            this.AddLbl(this.tabBasic, "운영구분", cc, r * SH, c2w);
            this.cboGubun.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboGubun.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboGubun.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboGubun.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboGubun);
            r += 1;
            // [8] 매장전화 / 팩스
            this.AddLbl(this.tabBasic, "매장전화", SHX, r * SH, lw);
            this.txtTelno1.Location = new System.Drawing.Point(lc, r * SH);
            this.txtTelno1.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtTelno1.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // When focus leaves the box, its text is replaced with PhoneFormatter.Format's result.
            // The lambda reads the field at that moment, so it formats whatever the box holds
            // then. The fax and mobile boxes below do the same.
            this.txtTelno1.Leave += (s, e) => { txtTelno1.Text = PhoneFormatter.Format(txtTelno1.Text); };
            this.tabBasic.Controls.Add(this.txtTelno1);
            this.AddLbl(this.tabBasic, "팩스", cc, r * SH, c2w);
            this.txtFaxNo.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtFaxNo.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtFaxNo.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtFaxNo.Leave += (s, e) => { txtFaxNo.Text = PhoneFormatter.Format(txtFaxNo.Text); };
            this.tabBasic.Controls.Add(this.txtFaxNo);
            r += 1;
            // [9] 휴대폰(전화2) / 과세구분
            this.AddLbl(this.tabBasic, "휴대폰", SHX, r * SH, lw);
            this.txtTelno2.Location = new System.Drawing.Point(lc, r * SH);
            this.txtTelno2.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtTelno2.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtTelno2.Leave += (s, e) => { txtTelno2.Text = PhoneFormatter.Format(txtTelno2.Text); };
            this.tabBasic.Controls.Add(this.txtTelno2);
            this.AddLbl(this.tabBasic, "과세구분", cc, r * SH, c2w);
            this.cboVat.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboVat.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboVat.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboVat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboVat);
            r += 1;
            // [10] 영업부서 / 배송부서
            this.AddLbl(this.tabBasic, "영업부서", SHX, r * SH, lw);
            this.cboBuseNm.Location = new System.Drawing.Point(lc, r * SH);
            this.cboBuseNm.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboBuseNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboBuseNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboBuseNm);
            // cboBuseCd is hidden and given no location. It is added to the tab so it exists in
            // the same container as the visible name combo.
            this.cboBuseCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboBuseCd);
            this.AddLbl(this.tabBasic, "배송부서", cc, r * SH, c2w);
            this.cboCarNm.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboCarNm.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboCarNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboCarNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboCarNm);
            this.cboCarCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboCarCd);
            r += 1;
            // [11] 담당사원 / 물류센터
            this.AddLbl(this.tabBasic, "담당사원", SHX, r * SH, lw);
            this.cboSaNm.Location = new System.Drawing.Point(lc, r * SH);
            this.cboSaNm.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboSaNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboSaNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            // MaxLength 40 limits what the user types into the combo's edit part; items added from
            // code are not affected.
            this.cboSaNm.MaxLength = 40;
            this.tabBasic.Controls.Add(this.cboSaNm);
            // The name combos in this row and the previous one each get a hidden Cd partner added
            // right after them. Unlike the 프렌차이즈 and 구매담당 pairs below, no handler in this method
            // links them.
            this.cboSaCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboSaCd);
            this.AddLbl(this.tabBasic, "물류센터", cc, r * SH, c2w);
            this.cboCenterNm.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboCenterNm.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboCenterNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboCenterNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboCenterNm);
            this.cboCenterCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboCenterCd);
            r += 1;
            // [12] 프렌차이즈 / 구매담당
            this.AddLbl(this.tabBasic, "프렌차이즈", SHX, r * SH, lw);
            // The loop applies one setup to two pairs, each a tuple of (visible name combo, hidden
            // code combo, x, width): the franchise pair goes left at (88, 180) and the purchasing
            // pair goes right at (350, 180).
            foreach ((System.Windows.Forms.ComboBox _cb, System.Windows.Forms.ComboBox _cd, int _lx, int _lw) in new (System.Windows.Forms.ComboBox, System.Windows.Forms.ComboBox, int, int)[] { (cboFrnNm, cboFrnCd, lc, rl), (cboGumaeNm, cboGumaeCd, cc2, cw) })
            {
                // Here _lw is the tuple's width (180 for both pairs), not the 82-pixel label width
                // lw.
                _cb.Location = new System.Drawing.Point(_lx, r * SH);
                _cb.Size = new System.Drawing.Size(_lw, SCTRLY);
                _cb.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
                _cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
                _cb.MaxLength = 40;
                this.tabBasic.Controls.Add(_cb);
                _cd.Visible = false;
                this.tabBasic.Controls.Add(_cd);
            }

            // Whenever a visible name combo's index changes, it passes itself and its hidden code
            // partner to SyncComboIndex. These are the only two pairs wired this way in this
            // method.
            cboFrnNm.SelectedIndexChanged += (s, e) => SyncComboIndex(cboFrnNm, cboFrnCd);
            cboGumaeNm.SelectedIndexChanged += (s, e) => SyncComboIndex(cboGumaeNm, cboGumaeCd);
            // The right label for this row is added after the loop. It sits at 268..350 and
            // overlaps no control, so adding it later has no visible effect.
            this.AddLbl(this.tabBasic, "구매담당", cc, r * SH, c2w);
            r += 1;
            // [13] 매입가 / 매출가
            this.AddLbl(this.tabBasic, "매입가", SHX, r * SH, lw);
            this.cboIBGB.Location = new System.Drawing.Point(lc, r * SH);
            this.cboIBGB.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboIBGB.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboIBGB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboIBGB);
            this.AddLbl(this.tabBasic, "매출가", cc, r * SH, c2w);
            this.cboSLGB.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboSLGB.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboSLGB.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboSLGB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboSLGB);
            r += 1;
            // [14] 세금계산서 / 계산서
            this.AddLbl(this.tabBasic, "세금계산서", SHX, r * SH, lw);
            this.cboGBVAT.Location = new System.Drawing.Point(lc, r * SH);
            this.cboGBVAT.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboGBVAT.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboGBVAT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboGBVAT);
            this.AddLbl(this.tabBasic, "계산서", cc, r * SH, c2w);
            this.cboGBVAT1.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboGBVAT1.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboGBVAT1.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboGBVAT1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboGBVAT1);
            r += 1;
            // [15] 거래구분(정상/거래중지/부실) / 채권한도
            this.AddLbl(this.tabBasic, "거래구분", SHX, r * SH, lw);
            this.cboStop.Location = new System.Drawing.Point(lc, r * SH);
            this.cboStop.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboStop.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboStop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboStop);
            this.AddLbl(this.tabBasic, "채권한도", cc, r * SH, c2w);
            this.txtHanKum.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtHanKum.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtHanKum.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // Right alignment puts the amount against the box's right edge; no parsing or checking
            // of the value happens here.
            this.txtHanKum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tabBasic.Controls.Add(this.txtHanKum);
            r += 1;
            // [16] 명세서발행 / 인쇄조건
            this.AddLbl(this.tabBasic, "명세서발행", SHX, r * SH, lw);
            this.cboMYUNG.Location = new System.Drawing.Point(lc, r * SH);
            this.cboMYUNG.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboMYUNG.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboMYUNG.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboMYUNG);
            this.AddLbl(this.tabBasic, "인쇄조건", cc, r * SH, c2w);
            this.cboPrintCond = new System.Windows.Forms.ComboBox();
            this.cboPrintCond.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboPrintCond.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboPrintCond.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboPrintCond.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            // The items must be added before SelectedIndex is set. Setting index 0 on an empty
            // list throws ArgumentOutOfRangeException.
            this.cboPrintCond.Items.AddRange(["수량,금액,합계", "수량,합계", "수량"]);
            // Index 0 shows "수량,금액,합계" until code or the user changes it. DropDown style still
            // allows typed text outside these three options.
            this.cboPrintCond.SelectedIndex = 0;
            this.tabBasic.Controls.Add(this.cboPrintCond);
            r += 1;
            // [17] 라벨발행 / 영업팀
            this.AddLbl(this.tabBasic, "라벨발행", SHX, r * SH, lw);
            this.cboLabel = new System.Windows.Forms.ComboBox();
            this.cboLabel.Location = new System.Drawing.Point(lc, r * SH);
            this.cboLabel.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboLabel.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboLabel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // DropDownList restricts the choice to these two items, one of them blank. No
            // SelectedIndex is set, so the box starts with nothing selected (index −1).
            this.cboLabel.Items.AddRange(["발행", ""]);
            this.tabBasic.Controls.Add(this.cboLabel);
            this.AddLbl(this.tabBasic, "영업팀", cc, r * SH, c2w);
            this.cboTeamNm.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboTeamNm.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboTeamNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboTeamNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboTeamNm);
            this.cboTeamCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboTeamCd);
            r += 1;
            // [18] 커서이동 / 주문순번
            this.AddLbl(this.tabBasic, "커서이동", SHX, r * SH, lw);
            this.cboDANWI.Location = new System.Drawing.Point(lc, r * SH);
            this.cboDANWI.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboDANWI.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboDANWI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboDANWI);
            this.AddLbl(this.tabBasic, "주문순번", cc, r * SH, c2w);
            this.txtOrderSeq = new System.Windows.Forms.TextBox();
            this.txtOrderSeq.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtOrderSeq.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtOrderSeq.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // The order sequence is right-aligned like the credit limit; nothing here checks that
            // it is numeric.
            this.txtOrderSeq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tabBasic.Controls.Add(this.txtOrderSeq);
            r += 1;
            // [19] 거래유형 / 매출유형
            this.AddLbl(this.tabBasic, "거래유형", SHX, r * SH, lw);
            this.cboCustType.Location = new System.Drawing.Point(lc, r * SH);
            this.cboCustType.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboCustType.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboCustType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboCustType);
            this.AddLbl(this.tabBasic, "매출유형", cc, r * SH, c2w);
            this.cboCustUpte.Location = new System.Drawing.Point(cc2, r * SH);
            this.cboCustUpte.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboCustUpte.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboCustUpte.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(this.cboCustUpte);
            r += 1;
            // [20] 거래시작일 / 거래종료일
            this.AddLbl(this.tabBasic, "거래시작일", SHX, r * SH, lw);
            this.txtSTYY.Location = new System.Drawing.Point(lc, r * SH);
            // The start date is three boxes side by side: year 44 wide at 88, month 30 wide at 132
            // and day 30 wide at 162, ending at 192. MaxLength 4, 2 and 2 limit the typed
            // characters in each part.
            this.txtSTYY.Size = new System.Drawing.Size(44, SCTRLY);
            this.txtSTYY.MaxLength = 4;
            this.txtSTYY.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtSTMM.Location = new System.Drawing.Point(lc + 44, r * SH);
            this.txtSTMM.Size = new System.Drawing.Size(30, SCTRLY);
            this.txtSTMM.MaxLength = 2;
            this.txtSTMM.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtSTDD.Location = new System.Drawing.Point(lc + 74, r * SH);
            this.txtSTDD.Size = new System.Drawing.Size(30, SCTRLY);
            this.txtSTDD.MaxLength = 2;
            this.txtSTDD.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // The three date boxes are added together after all three are positioned; their layout
            // comes from the coordinates, not from the order of adding.
            this.tabBasic.Controls.AddRange([this.txtSTYY, this.txtSTMM, this.txtSTDD]);
            this.AddLbl(this.tabBasic, "거래종료일", cc, r * SH, c2w);
            // The end date repeats the same split from x 350: year 350..394, month 394..424 and
            // day 424..454.
            this.txtEDYY.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtEDYY.Size = new System.Drawing.Size(44, SCTRLY);
            this.txtEDYY.MaxLength = 4;
            this.txtEDYY.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtEDMM.Location = new System.Drawing.Point(cc2 + 44, r * SH);
            this.txtEDMM.Size = new System.Drawing.Size(30, SCTRLY);
            this.txtEDMM.MaxLength = 2;
            this.txtEDMM.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtEDDD.Location = new System.Drawing.Point(cc2 + 74, r * SH);
            this.txtEDDD.Size = new System.Drawing.Size(30, SCTRLY);
            this.txtEDDD.MaxLength = 2;
            this.txtEDDD.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.AddRange([this.txtEDYY, this.txtEDMM, this.txtEDDD]);
            r += 1;
            // [21] 사업장주소 (버튼 + 우편번호 + 주소 2줄)
            var btnBzAddr = new System.Windows.Forms.Button
            {
                Text = "사업장주소",
                Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                FlatStyle = System.Windows.Forms.FlatStyle.Standard,
                UseVisualStyleBackColor = false,
                BackColor = System.Drawing.Color.FromArgb(255, 255, 200),
                Location = new System.Drawing.Point(SHX, r * SH),
                Size = new System.Drawing.Size(lw, SH + SCTRLY)
            };
            // The 사업장주소 button is SH + SCTRLY = 50 high, spanning this row and the next (y
            // 520..570 at r = 20), so it stands beside both address lines. On click it passes the
            // zip box, both address boxes and the trimmed first line, read at click time, to
            // OpenAddrSearch.
            btnBzAddr.Click += (s, e) => OpenAddrSearch(txtZip1, txtAddr11, txtAddr12, txtAddr11.Text.Trim());
            this.tabBasic.Controls.Add(btnBzAddr);
            this.txtZip1.Location = new System.Drawing.Point(lc, r * SH);
            this.txtZip1.Size = new System.Drawing.Size(60, SCTRLY);
            this.txtZip1.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtZip1);
            // The first address line starts at 88 + 60 = 148, right after the 60-wide zip box, and
            // is 442 − 60 = 382 wide, so it also ends at 530.
            this.txtAddr11.Location = new System.Drawing.Point(lc + 60, r * SH);
            this.txtAddr11.Size = new System.Drawing.Size(c2l - 60, SCTRLY);
            this.txtAddr11.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtAddr11);
            // The second address line takes the next row (r = 21, y 546) at full width, under both
            // the zip box and the first line.
            r += 1;
            this.txtAddr12.Location = new System.Drawing.Point(lc, r * SH);
            this.txtAddr12.Size = new System.Drawing.Size(c2l, SCTRLY);
            this.txtAddr12.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtAddr12);
            r += 1;
            // [22] 배송지주소 (레이블 + 폭전체 주소)
            int rBz2 = r * SH;
            // From here rows are placed by fixed offsets from r = 22 rather than by advancing r:
            // delivery address at 572, email at 598 and memo at 624.
            int rBz22 = rBz2 + SH;
            int rBz2btn = rBz22 + SH;
            // Although its variable name suggests a button, this is a bordered Label. Its Click
            // handler still opens the address search for the delivery fields.
            var btnBzAddr2 = new System.Windows.Forms.Label
            {
                Text = "배송지주소",
                AutoSize = false,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
                Location = new System.Drawing.Point(SHX, rBz2),
                Size = new System.Drawing.Size(lw, SCTRLY)
            };
            // The search receives txtZip2 and txtAddr22, which are hidden below, together with
            // txtAddr21, the only delivery address box that is shown.
            btnBzAddr2.Click += (s, e) => OpenAddrSearch(txtZip2, txtAddr21, txtAddr22, txtAddr21.Text.Trim());
            this.tabBasic.Controls.Add(btnBzAddr2);
            // All three delivery boxes share the point (88, 572). Only txtAddr21 is visible, so
            // the hidden zip and second line lie beneath it.
            this.txtZip2.Location = new System.Drawing.Point(lc, rBz2);
            this.txtZip2.Size = new System.Drawing.Size(60, SCTRLY);
            this.txtZip2.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtZip2.Visible = false;
            this.tabBasic.Controls.Add(this.txtZip2);
            this.txtAddr21.Location = new System.Drawing.Point(lc, rBz2);
            this.txtAddr21.Size = new System.Drawing.Size(c2l, SCTRLY);
            this.txtAddr21.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.tabBasic.Controls.Add(this.txtAddr21);
            this.txtAddr22.Location = new System.Drawing.Point(lc, rBz2);
            this.txtAddr22.Size = new System.Drawing.Size(c2l, SCTRLY);
            this.txtAddr22.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtAddr22.Visible = false;
            this.tabBasic.Controls.Add(this.txtAddr22);
            // [23] 이메일 (레이블 + 폭전체)
            this.AddLbl(this.tabBasic, "이메일", SHX, rBz22, lw);
            // The email row uses rBz22 (572 + 26 = 598) at full width.
            this.txtEmail.Location = new System.Drawing.Point(lc, rBz22);
            this.txtEmail.Size = new System.Drawing.Size(c2l, SCTRLY);
            this.txtEmail.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // ImeMode Off keeps Korean composition off in the email box, while the password box
            // above uses Alpha.
            this.txtEmail.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tabBasic.Controls.Add(this.txtEmail);
            // [24] 참고사항 (레이블 + 폭전체)
            this.AddLbl(this.tabBasic, "참고사항", SHX, rBz2btn, lw);
            this.txtMemo.Location = new System.Drawing.Point(lc, rBz2btn);
            // The memo is 100 high (624..724) and wraps with a vertical scroll bar.
            this.txtMemo.Size = new System.Drawing.Size(c2l, 100);
            this.txtMemo.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtMemo.Multiline = true;
            this.txtMemo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tabBasic.Controls.Add(this.txtMemo);
            // Adding 6 and then 1 moves r from 22 to 29, so the hidden controls start at 29 × 26 =
            // 754. That is 30 pixels below the memo's bottom edge at 724.
            r += 6;
            r += 1;

            // 미수반영 / 주민번호 / SMS / 약칭 (숨김)
            this.cboMiSu.Location = new System.Drawing.Point(cc2, r * SH);
            // cboMiSu takes the right column of row 29 and the two 주민번호 boxes take the left
            // column. All three are hidden and are added only so they exist in the tab.
            this.cboMiSu.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboMiSu.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboMiSu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboMiSu.Visible = false;
            this.tabBasic.Controls.Add(this.cboMiSu);
            this.txtJumin1.Location = new System.Drawing.Point(lc, r * SH);
            this.txtJumin1.Size = new System.Drawing.Size(82, SCTRLY);
            this.txtJumin1.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtJumin1.MaxLength = 6;
            this.txtJumin1.Visible = false;
            this.tabBasic.Controls.Add(this.txtJumin1);
            // The second 주민번호 part starts at 88 + 82 = 170 and is 180 − 82 = 98 wide, ending at
            // 268. MaxLength 6 and 7 limit the typed characters in the two parts.
            this.txtJumin2.Location = new System.Drawing.Point(lc + 82, r * SH);
            this.txtJumin2.Size = new System.Drawing.Size(rl - 82, SCTRLY);
            this.txtJumin2.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtJumin2.MaxLength = 7;
            this.txtJumin2.Visible = false;
            this.tabBasic.Controls.Add(this.txtJumin2);
            r += 1;
            this.cboSMS.Location = new System.Drawing.Point(lc, r * SH);
            this.cboSMS.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboSMS.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboSMS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboSMS.Visible = false;
            this.tabBasic.Controls.Add(this.cboSMS);
            this.chkYak.Text = "약칭사용";
            // This row has no label, so chkYak uses cc (268), the right label's x, with a width of
            // 100. Like cboSMS on the left of row 30 (y 780), it is hidden.
            this.chkYak.Location = new System.Drawing.Point(cc, r * SH);
            this.chkYak.Size = new System.Drawing.Size(100, SCTRLY);
            this.chkYak.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.chkYak.Visible = false;
            this.tabBasic.Controls.Add(this.chkYak);
            r += 1;

            // 중복/수주구분/매출형태/FM코드 (숨김)
            this.cboOrGb.Location = new System.Drawing.Point(cc2, r * SH);
            // Row 31 (y 806) puts cboOrGb and txtFmcode at the same right-column point (350). Both
            // are hidden, so the overlap is not seen. cboSuGbNm takes the left column and its code
            // partner cboSuGbCd is added without a location.
            this.cboOrGb.Size = new System.Drawing.Size(cw, SCTRLY);
            this.cboOrGb.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboOrGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboOrGb.Visible = false;
            this.tabBasic.Controls.Add(this.cboOrGb);
            this.cboSuGbNm.Location = new System.Drawing.Point(lc, r * SH);
            this.cboSuGbNm.Size = new System.Drawing.Size(rl, SCTRLY);
            this.cboSuGbNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.cboSuGbNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboSuGbNm.Visible = false;
            this.tabBasic.Controls.Add(this.cboSuGbNm);
            this.cboSuGbCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboSuGbCd);
            this.txtFmcode.Location = new System.Drawing.Point(cc2, r * SH);
            this.txtFmcode.Size = new System.Drawing.Size(cw, SCTRLY);
            this.txtFmcode.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtFmcode.Visible = false;
            this.tabBasic.Controls.Add(this.txtFmcode);
            r += 1;

            // 세무종목 (숨김)
            this.txtTaxJong.Location = new System.Drawing.Point(lc, r * SH);
            // 세무종목 gets row 32 (y 832) in the left column, hidden.
            this.txtTaxJong.Size = new System.Drawing.Size(rl, SCTRLY);
            this.txtTaxJong.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtTaxJong.Visible = false;
            this.tabBasic.Controls.Add(this.txtTaxJong);
            r += 1;

            // 본사명 (숨김)
            this.txtBonNm.Location = new System.Drawing.Point(lc, r * SH);
            // Row 33 (y 858) splits the left column into a 130-wide name box (180 − 50) and a
            // 50-wide code box at 88 + 130 = 218, together filling 88..268. r is not advanced
            // after this, so 사업자구분 below shares the same row.
            this.txtBonNm.Size = new System.Drawing.Size(rl - 50, SCTRLY);
            this.txtBonNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtBonNm.Visible = false;
            this.tabBasic.Controls.Add(this.txtBonNm);
            this.cboBonCd.Location = new System.Drawing.Point(lc + (rl - 50), r * SH);
            this.cboBonCd.Size = new System.Drawing.Size(50, SCTRLY);
            this.cboBonCd.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // ReadOnly blocks user edits to the code box while still letting code set its value.
            this.cboBonCd.ReadOnly = true;
            this.cboBonCd.Visible = false;
            this.tabBasic.Controls.Add(this.cboBonCd);

            // 사업자구분 (숨김 - SaUp 로직 유지용)
            this.txtSaUpNm.Location = new System.Drawing.Point(cc2, r * SH);
            // The right column of row 33 uses the same split: a 130-wide name box at 350 and a
            // 50-wide code box at 350 + 130 = 480, ending at 530.
            this.txtSaUpNm.Size = new System.Drawing.Size(cw - 50, SCTRLY);
            this.txtSaUpNm.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            // The KeyDown handler is attached even though the box is hidden, so the handler stays
            // wired if the box is shown.
            this.txtSaUpNm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSaUpNm_KeyDown);
            this.txtSaUpNm.Visible = false;
            this.tabBasic.Controls.Add(this.txtSaUpNm);
            this.txtSaUpCd.Location = new System.Drawing.Point(cc2 + (cw - 50), r * SH);
            this.txtSaUpCd.Size = new System.Drawing.Size(50, SCTRLY);
            this.txtSaUpCd.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.txtSaUpCd.ReadOnly = true;
            this.txtSaUpCd.Visible = false;
            this.tabBasic.Controls.Add(this.txtSaUpCd);
        }
    }
}

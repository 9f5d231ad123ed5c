namespace SylaFen
{
    public partial class frmDN00201 : System.Windows.Forms.Form
    {
        // ================================================================
        // [기본사항] 탭 레이아웃
        // ================================================================
        private void SetupTabBasic()
        {
            this.tabBasic.BackColor         = System.Drawing.Color.FromArgb(240, 242, 248);
            this.tabBasic.AutoScroll        = true;
            this.tabBasic.Padding           = new System.Windows.Forms.Padding(4);

            int pad  = 6;       // 좌우 여백
            int lw   = 84;      // 라벨너비
            int aw   = 26;      // 행간격
            int th   = 24;      // 텍스트박스높이
            int lw2  = 78;      // 우측 라벨
            int ri   = 0;       // 행 인덱스

            const int COL2X = 272;  // 오른쪽 라벨열 X
            const int W_COL2_LBL = 78; // 오른쪽 라벨 너비(78)
            const int COL2_TX = COL2X + W_COL2_LBL; // 350
            const int GAP = 110;
            // ================================================================
            // 행1: 코드 | FMCODE
            // ================================================================
            const int FMTX_X  = COL2_TX;         // 350: FMCODE TX X
            const int W_FM    = GAP;             // 110: FMCODE TX 너비

            int w_jp = COL2X - lw;       // 코드 TX 너비 (272-84 = 188)
            int w_full = COL2_TX + W_FM - lw;     // 전폭 TX 너비 (350+110-84 = 376)

            var fL = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            var fF = new System.Drawing.Font("굴림",  9F, System.Drawing.FontStyle.Bold);

            // 코드
            AddLbl(this.tabBasic, "코드", pad, ri*aw, lw2);
            txtJpCd.Location = new System.Drawing.Point(lw, ri*aw);
            txtJpCd.Size     = new System.Drawing.Size(w_jp, th);
            txtJpCd.Font     = fL;
            txtJpCd.BackColor= System.Drawing.Color.FromArgb(255,255,220);
            CodeInputRule.Attach(txtJpCd, 20);
            this.tabBasic.Controls.Add(txtJpCd);
            // FMCODE
            AddLbl(this.tabBasic, "FMCODE", COL2X, ri*aw, W_COL2_LBL);
            txtFmcode.Location = new System.Drawing.Point(COL2_TX, ri*aw);
            txtFmcode.Size     = new System.Drawing.Size(W_FM, th);
            txtFmcode.Font     = fL;
            this.tabBasic.Controls.Add(txtFmcode);
            // SORT_JP_CD 숨김 (저장용)
            txtSortJpCd.Visible = false;
            this.tabBasic.Controls.Add(txtSortJpCd);
            ri++;

            // ================================================================
            // 행2: 품명(전폭)
            // ================================================================
            AddLbl(this.tabBasic, "품명", pad, ri*aw, lw2);
            int w_jpnm = FMTX_X + W_FM - lw;
            txtJPNM.Location = new System.Drawing.Point(lw, ri*aw);
            txtJPNM.Size     = new System.Drawing.Size(w_jpnm, th);
            txtJPNM.Font     = fL;
            this.tabBasic.Controls.Add(txtJPNM);
            ri++;

            // ================================================================
            // 행2b: 일배명 | 배송명 (별도 행)
            // ================================================================
            AddLbl(this.tabBasic, "일배명", pad, ri*aw, lw2);
           txtYakName.Location = new System.Drawing.Point(lw, ri*aw);
           txtYakName.Size     = new System.Drawing.Size(w_jp, th);
           txtYakName.Font     = fL;
           txtYakName.Visible  = true;
           this.tabBasic.Controls.Add(txtYakName);
           
           // 라벨 발행 콤보박스 (위치는 실중량 행에서 지정)
           cboLabel = new System.Windows.Forms.ComboBox();
           cboLabel.Font = fL;
           cboLabel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
           cboLabel.Items.AddRange(new object[] { "발행", "" });
           cboLabel.SelectedIndex = 1; // 기본 ""
           this.tabBasic.Controls.Add(cboLabel);
           
            AddLbl(this.tabBasic, "배송명", COL2X, ri*aw, lw2);
            txtCarName.Location = new System.Drawing.Point(COL2_TX, ri*aw);
            txtCarName.Size     = new System.Drawing.Size(W_FM, th);
            txtCarName.Font     = fL;
            this.tabBasic.Controls.Add(txtCarName);
            ri++;

            // ================================================================
            // 행3: 규격 | 단위
            // ================================================================
            AddLbl(this.tabBasic, "규격", pad, ri*aw, lw2);
            txtUNIT.Location = new System.Drawing.Point(lw, ri*aw);
            txtUNIT.Size     = new System.Drawing.Size(w_jp, th);
            txtUNIT.Font     = fL;
            txtUNIT.ImeMode  = System.Windows.Forms.ImeMode.Off; // 영문/숫자만
            this.tabBasic.Controls.Add(txtUNIT);
            AddLbl(this.tabBasic, "단위", COL2X, ri*aw, W_COL2_LBL);
            txtDANWI.Location = new System.Drawing.Point(COL2_TX, ri*aw);
            txtDANWI.Size     = new System.Drawing.Size(W_FM, th);
            txtDANWI.Font     = fL;
            this.tabBasic.Controls.Add(txtDANWI);
            ri++;

            // ================================================================
            // 행4: 원산지
            // ================================================================
            AddLbl(this.tabBasic, "원산지", pad, ri*aw, lw2);
            int w_ci = COL2_TX + W_FM - lw;
            txtOrigin1.Location = new System.Drawing.Point(lw, ri*aw);
            txtOrigin1.Size     = new System.Drawing.Size(w_ci, th);
            txtOrigin1.Font     = fL;
            this.tabBasic.Controls.Add(txtOrigin1);
            ri++;

            // ================================================================
            // 행5: 원가 / 이율 / 이익 3열 (한 행)
            // [박스매입가][이율][이익] | [낱개매입가][이율][이익]
            // ================================================================
            int wVal = 56;   // 값 TX 너비
            int wYu  = 42;   // 이율 TX 너비
            int wPer = 52;   // 마진 TX 너비

            int x1 = lw;            // A열 값 시작
            int xY1 = x1 + wVal;   // 이율 A
            int xP1 = xY1 + wYu;   // 마진 A

            int x2 = xP1 + wPer;   // B열 라벨 시작
            int wLbl2 = 72;        // 낱개 라벨 너비
            int xV2 = x2 + wLbl2;  // B열 값 시작
            int xY2 = xV2 + wVal;
            int xP2 = xY2 + wYu;

            AddLbl(this.tabBasic, "박스매입가", pad, ri*aw, lw2);
            txtBOXGAa.Location = new System.Drawing.Point(x1, ri*aw);
            txtBOXGAa.Size     = new System.Drawing.Size(wVal, th);
            txtBOXGAa.Font     = fL;
            txtBOXGAa.TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
            this.tabBasic.Controls.Add(txtBOXGAa);

            // 이율/이익 라벨 (동일 행 공유)
            AddLbl(this.tabBasic, "이율", xY1, ri*aw, wYu);
            AddLbl(this.tabBasic, "이익", xP1, ri*aw, wPer);

            // txtBYula = 박스이율(숨김)

            txtBYula.Location = new System.Drawing.Point(0, 0);
            txtBYula.Size     = new System.Drawing.Size(0, 0);
            txtBYula.Visible  = false;
            this.tabBasic.Controls.Add(txtBYula);

            AddLbl(this.tabBasic, "낱개매입가", x2, ri*aw, wLbl2);
            txtEAGAa.Location = new System.Drawing.Point(xV2, ri*aw);
            txtEAGAa.Size     = new System.Drawing.Size(wVal, th);
            txtEAGAa.Font     = fL;
            txtEAGAa.TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
            this.tabBasic.Controls.Add(txtEAGAa);
            AddLbl(this.tabBasic, "이율", xY2, ri*aw, wYu);
            AddLbl(this.tabBasic, "이익", xP2, ri*aw, wPer);
            txtYula.Location = new System.Drawing.Point(0, 0);
            txtYula.Size     = new System.Drawing.Size(0, 0);
            txtYula.Visible  = false;
            this.tabBasic.Controls.Add(txtYula);
            ri++;

            // ================================================================
            // 행6~12: 박스가B~H + 낱개가B~H
            // ================================================================
            var txtBgb = new[] { txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };
            var txtBy  = new[] { txtBYulb,  txtBYulc,  txtBYuld,  txtBYule,  txtBYulf,  txtBYulg,  txtBYulh };
            var txtEg  = new[] { txtEAGAb,  txtEAGAc,  txtEAGAd,  txtEAGAe,  txtEAGAf,  txtEAGAg,  txtEAGAh };
            var txtEy  = new[] { txtYulb,   txtYulc,   txtYuld,   txtYule,   txtYulf,   txtYulg,   txtYulh  };
            var txtP   = new[] { TxtPerb,   TxtPerc,   TxtPerd,   TxtPere,   TxtPerf,   TxtPerg,   TxtPerh  };
            _bperArr   = new System.Windows.Forms.TextBox[8]; // 1-based인덱스
            string[] lbl = { "B","C","D","E","F","G","H" };
            for (int i = 0; i <= 6; i++)
            {
                AddLbl(this.tabBasic, "박스가"+lbl[i], pad, ri*aw, lw2);
                txtBgb[i].Location = new System.Drawing.Point(x1, ri*aw);
                txtBgb[i].Size     = new System.Drawing.Size(wVal, th);
                txtBgb[i].Font     = fL;
                txtBgb[i].TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
                this.tabBasic.Controls.Add(txtBgb[i]);
                txtBy[i].Location = new System.Drawing.Point(xY1, ri*aw);
                txtBy[i].Size     = new System.Drawing.Size(wYu, th);
                txtBy[i].Font     = fF;
                txtBy[i].TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
                txtBy[i].ReadOnly = true;
                this.tabBasic.Controls.Add(txtBy[i]);
                var tp = new System.Windows.Forms.TextBox { Location = new System.Drawing.Point(xP1, ri*aw), Size = new System.Drawing.Size(wPer, th), Font = fF, TextAlign = System.Windows.Forms.HorizontalAlignment.Center, ReadOnly = true };
                _bperArr[i+1] = tp;
                this.tabBasic.Controls.Add(tp);
                AddLbl(this.tabBasic, "낱개가"+lbl[i], x2, ri*aw, wLbl2);
                txtEg[i].Location = new System.Drawing.Point(xV2, ri*aw);
                txtEg[i].Size     = new System.Drawing.Size(wVal, th);
                txtEg[i].Font     = fL;
                txtEg[i].TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
                this.tabBasic.Controls.Add(txtEg[i]);
                txtEy[i].Location = new System.Drawing.Point(xY2, ri*aw);
                txtEy[i].Size     = new System.Drawing.Size(wYu, th);
                txtEy[i].Font     = fF;
                txtEy[i].TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
                txtEy[i].ReadOnly = true;
                this.tabBasic.Controls.Add(txtEy[i]);
                txtP[i].Location = new System.Drawing.Point(xP2, ri*aw);
                txtP[i].Size     = new System.Drawing.Size(wPer, th);
                txtP[i].Font     = fF;
                txtP[i].TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
                txtP[i].ReadOnly = true;
                this.tabBasic.Controls.Add(txtP[i]);
                ri++;
            }

            // ================================================================
            // 행13: 입수 | 적정재고 | 실사구분
            // ================================================================
            // AddLbl(입수) + txtBOXCNT
            AddLbl(this.tabBasic, "입수", pad, ri*aw, lw2);
            txtBOXCNT.Location = new System.Drawing.Point(lw, ri*aw);
            txtBOXCNT.Size     = new System.Drawing.Size(70,th);
            txtBOXCNT.Font     = fL;
            txtBOXCNT.TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
            this.tabBasic.Controls.Add(txtBOXCNT);
            int xAnCnt = lw + 74;  // 입수 TX 끝
            AddLbl(this.tabBasic, "적정재고", xAnCnt, ri*aw, 60);
            txtANCNT.Location = new System.Drawing.Point(xAnCnt+60, ri*aw);
            txtANCNT.Size     = new System.Drawing.Size(th+30, th);
            txtANCNT.Font     = fL;
            txtANCNT.TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
            this.tabBasic.Controls.Add(txtANCNT);
            // cboSilsa (COL2X 열)
            AddLbl(this.tabBasic, "실사구분", COL2X, ri*aw, W_COL2_LBL);
            cboSilsa.Location = new System.Drawing.Point(COL2_TX, ri*aw);
            cboSilsa.Size     = new System.Drawing.Size(W_FM, th);
            cboSilsa.Font     = fL;
            cboSilsa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tabBasic.Controls.Add(cboSilsa);
            ri++;

            // ================================================================
            // 행14: 거래구분 | 과세구분 | 주문구분
            // ================================================================
            AddLbl(this.tabBasic, "거래구분", pad, ri*aw, lw2);
            cboStop.Location = new System.Drawing.Point(lw, ri*aw);
            cboStop.Size     = new System.Drawing.Size(70, th);
            cboStop.Font     = fL;
            cboStop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tabBasic.Controls.Add(cboStop);

            AddLbl(this.tabBasic, "과세구분", xAnCnt, ri*aw, 60);
            cboVat.Location = new System.Drawing.Point(xAnCnt+60, ri*aw);
            cboVat.Size     = new System.Drawing.Size(th+30, th);
            cboVat.Font     = fL;
            cboVat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tabBasic.Controls.Add(cboVat);

            AddLbl(this.tabBasic, "주문구분", COL2X, ri*aw, W_COL2_LBL);
            cboOrGb.Location = new System.Drawing.Point(COL2_TX, ri*aw);
            cboOrGb.Size     = new System.Drawing.Size(W_FM, th);
            cboOrGb.Font     = fL;
            cboOrGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(cboOrGb);
            ri++;

            // ================================================================
            // 행15: 담당구역 (열1) | 위치 (열2)
            // ================================================================
            AddLbl(this.tabBasic, "담당구역", pad, ri*aw, lw2);
            int w_cboDs = COL2X - lw;
            cboDsLotNm.Location = new System.Drawing.Point(lw, ri*aw);
            cboDsLotNm.Size     = new System.Drawing.Size(w_cboDs, th);
            cboDsLotNm.Font     = fL;
            cboDsLotNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(cboDsLotNm);
            // cboDsLotCd는 숨김 저장용
            cboDsLotCd.Visible = false;
            this.tabBasic.Controls.Add(cboDsLotCd);

            AddLbl(this.tabBasic, "위치", COL2X, ri*aw, W_COL2_LBL);
            cboLotNm.Location = new System.Drawing.Point(COL2_TX, ri*aw);
            cboLotNm.Size     = new System.Drawing.Size(W_FM, th);
            cboLotNm.Font     = fL;
            cboLotNm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(cboLotNm);
            cboLotCd.Visible = false;
            this.tabBasic.Controls.Add(cboLotCd);
            ri++;

            // ================================================================
            // 행16: 대분류 | 중분류 | 소분류 (3콤보, 전폭 균등)
            // ================================================================
            int dsW = (w_full-8)/3;
            int dsLw= 56;  // 라벨 너비
            int x2c = lw+dsW+4;
            int x3c = x2c+dsW+4;
            AddLbl(this.tabBasic, "대분류", pad, ri*aw, lw2);
            cboDSNM.Location = new System.Drawing.Point(lw, ri*aw);
            cboDSNM.Size     = new System.Drawing.Size(dsW, th);
            cboDSNM.Font     = fL;
            cboDSNM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(cboDSNM);
            cboDSCD.Visible = false;
            this.tabBasic.Controls.Add(cboDSCD);

            AddLbl(this.tabBasic, "중분류", x2c, ri*aw, dsLw);
            cboJSNM.Location = new System.Drawing.Point(x2c+dsLw, ri*aw);
            cboJSNM.Size     = new System.Drawing.Size(dsW-dsLw, th);
            cboJSNM.Font     = fL;
            cboJSNM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(cboJSNM);
            cboJSCD.Visible = false;
            this.tabBasic.Controls.Add(cboJSCD);

            AddLbl(this.tabBasic, "소분류", x3c, ri*aw, dsLw);
            cboSSNM.Location = new System.Drawing.Point(x3c+dsLw, ri*aw);
            cboSSNM.Size     = new System.Drawing.Size(dsW-dsLw, th);
            cboSSNM.Font     = fL;
            cboSSNM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.tabBasic.Controls.Add(cboSSNM);
            cboSSCD.Visible = false;
            this.tabBasic.Controls.Add(cboSSCD);
            ri++;

            // ================================================================
            // 행17: 실중량 | 라벨
            // ================================================================
            AddLbl(this.tabBasic, "실중량", pad, ri*aw, lw2);
            txtKG.Location = new System.Drawing.Point(lw, ri*aw);
            txtKG.Size     = new System.Drawing.Size(dsW,th);
            txtKG.Font     = fL;
            txtKG.TextAlign= System.Windows.Forms.HorizontalAlignment.Center;
            txtKG.Leave   += (s2, e2) => {
                if (txtKG.Text.Trim().Length > 0)
                    txtKG.Text = FormatKg(txtKG.Text);
            };
            this.tabBasic.Controls.Add(txtKG);
            AddLbl(this.tabBasic, "라벨", x2c, ri*aw, dsLw);
            cboLabel.Location = new System.Drawing.Point(x2c+dsLw, ri*aw);
            cboLabel.Size     = new System.Drawing.Size(dsW-dsLw, th);
            ri++;

            // ================================================================
            // 행18: 매입처 (전폭: 코드 TX + 명칭 TX)
            // ================================================================
            int WAMT = 60;  // 코드 TX 너비
            int wCust = w_full - WAMT;  // 나머지폭

            AddLbl(this.tabBasic, "매입처", pad, ri*aw, lw2);
            txtCust.Location = new System.Drawing.Point(lw, ri*aw);
            txtCust.Size     = new System.Drawing.Size(wCust, th);
            txtCust.Font     = fL;
            this.tabBasic.Controls.Add(txtCust);
            txtCode.Location = new System.Drawing.Point(lw+wCust, ri*aw);
            txtCode.Size     = new System.Drawing.Size(WAMT, th);
            txtCode.Font     = fL;
            txtCode.ReadOnly = true;
            this.tabBasic.Controls.Add(txtCode);
            ri++;

            // ================================================================
            // 행19: 매입처1 (전폭)
            // ================================================================
            AddLbl(this.tabBasic, "매입처1", pad, ri*aw, lw2);
            txtCust1.Location = new System.Drawing.Point(lw, ri*aw);
            txtCust1.Size     = new System.Drawing.Size(wCust, th);
            txtCust1.Font     = fL;
            this.tabBasic.Controls.Add(txtCust1);
            txtCode1.Location = new System.Drawing.Point(lw+wCust, ri*aw);
            txtCode1.Size     = new System.Drawing.Size(WAMT, th);
            txtCode1.Font     = fL;
            txtCode1.ReadOnly = true;
            this.tabBasic.Controls.Add(txtCode1);
            ri++;

            // ================================================================
            // 나머지 컨트롤 (화면 미표시 배치 안 함, 숨김)
            // ================================================================
            var hideCtrls = new System.Windows.Forms.Control[] {
                cboSuGbNm, cboSuGbCd,
                cboPNm1, cboPCD1, cboPNm2, cboPCd2,
                txtSeq, txtMcCode, txtLife, cboLife,
                cboPojang, cboKeepway1, cboKeepway2,
                txtCalcul, cboCalcul, txtSortJpNm,
                txtMadeCust, txtMadeCode };
            foreach (var c in hideCtrls) {
                c.Visible = false;
                this.tabBasic.Controls.Add(c);
            }

            // ================================================================
            // 참고사항 (멀티라인)
            // ================================================================
            AddLbl(this.tabBasic, "참고사항", pad, ri*aw, lw2);
            this.tabBasic.Controls.Add(txtMEMO);
            txtMEMO.Location = new System.Drawing.Point(lw, ri*aw);
            txtMEMO.Size     = new System.Drawing.Size(w_full, 120);
        }

        // ================================================================
        // [부가정보] 탭 레이아웃
        // ================================================================
        private void SetupTabOption()
        {
            this.tabOption.BackColor  = System.Drawing.Color.FromArgb(240, 242, 248);
            this.tabOption.AutoScroll = true;
            this.tabOption.Padding    = new System.Windows.Forms.Padding(4);

            int pad = 6;
            int lw  = 88;   // 라벨 너비
            int aw  = 26;   // 행 간격
            int lw2 = 78;   // 두번째 라벨 너비
            int ri  = 0;

            var F = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);

            // 수율 | 포인트
            AddLbl(this.tabOption, "수율", pad, ri*aw, lw2);
            txtSuYul.Location = new System.Drawing.Point(lw, ri*aw);
            txtSuYul.Size     = new System.Drawing.Size(80,22);
            txtSuYul.Font     = F;
            this.tabOption.Controls.Add(txtSuYul);
            AddLbl(this.tabOption, "포인트", lw+80+4, ri*aw, 44);
            txtPoint.Location = new System.Drawing.Point(lw+80+52, ri*aw);
            txtPoint.Size     = new System.Drawing.Size(80,22);
            txtPoint.Font     = F;
            this.tabOption.Controls.Add(txtPoint);
            ri++;

            // 단가구분
            AddLbl(this.tabOption, "단가구분", pad, ri*aw, lw2);
            cboDanGb.Location = new System.Drawing.Point(lw, ri*aw);
            cboDanGb.Size     = new System.Drawing.Size(60,22);
            cboDanGb.Font     = F;
            cboDanGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tabOption.Controls.Add(cboDanGb);
            ri++;

            // 공용 | 변경
            chkGong.Text = "공용";
            chkGong.Location = new System.Drawing.Point(lw, ri*aw);
            chkGong.Size     = new System.Drawing.Size(60,22);
            chkGong.Font     = F;
            this.tabOption.Controls.Add(chkGong);
            chkChange.Text = "변경";
            chkChange.Location = new System.Drawing.Point(lw+66, ri*aw);
            chkChange.Size     = new System.Drawing.Size(60,22);
            chkChange.Font     = F;
            this.tabOption.Controls.Add(chkChange);
            ri++;

            // 시작일 | 종료일
            AddLbl(this.tabOption, "시작일", pad, ri*aw, lw2);
            mskStYmd.Location = new System.Drawing.Point(lw, ri*aw);
            mskStYmd.Size     = new System.Drawing.Size(80,22);
            mskStYmd.Font     = F;
            mskStYmd.MaxLength= 8;
            this.tabOption.Controls.Add(mskStYmd);
            AddLbl(this.tabOption, "종료일", lw+80+6, ri*aw, 44);
            mskEdYmd.Location = new System.Drawing.Point(lw+80+54, ri*aw);
            mskEdYmd.Size     = new System.Drawing.Size(80,22);
            mskEdYmd.Font     = F;
            mskEdYmd.MaxLength= 8;
            this.tabOption.Controls.Add(mskEdYmd);
            ri++;
            // 거래시작일 | 거래종료일
            AddLbl(this.tabOption, "거래시작일", pad, ri*aw, lw2);
            mskdealStYmd.Location = new System.Drawing.Point(lw, ri*aw);
            mskdealStYmd.Size     = new System.Drawing.Size(80,22);
            mskdealStYmd.Font     = F;
            mskdealStYmd.MaxLength= 8;
            this.tabOption.Controls.Add(mskdealStYmd);
            AddLbl(this.tabOption, "거래종료일", lw+86, ri*aw, 66);
            mskdealEdYmd.Location = new System.Drawing.Point(lw+86+70, ri*aw);
            mskdealEdYmd.Size     = new System.Drawing.Size(80,22);
            mskdealEdYmd.Font     = F;
            mskdealEdYmd.MaxLength= 8;
            this.tabOption.Controls.Add(mskdealEdYmd);
            ri++;

            // txtLastYmd = 최종거래일(표시만)
            AddLbl(this.tabOption, "최종거래일", pad, ri*aw, lw2);
            txtLastYmd.Location = new System.Drawing.Point(lw, ri*aw);
            txtLastYmd.Size     = new System.Drawing.Size(80,22);
            txtLastYmd.Font     = F;
            txtLastYmd.ReadOnly = true;
            this.tabOption.Controls.Add(txtLastYmd);
        }
    }
}

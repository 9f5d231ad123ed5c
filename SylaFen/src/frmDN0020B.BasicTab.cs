using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

public partial class frmDN0020B : Form
{
    
    private void SetupTabBasic()
    {
        tabBasic.BackColor = Color.FromArgb(240, 242, 248);
            tabBasic.AutoScroll = true;
            tabBasic.Padding    = new Padding(4);

        const int lX  = 6;
        const int tX  = 88;
            const int lX2   = 280; // 우측 레이블 시작
            const int rInW  = 110; // 우측 위젯 폭

        const int rH        = 26;
        const int rY        = rH;
        int g               = 0;

        int lInW2   = lX2 - tX;             // 좌측 Text 폭: tX부터 우측 레이블 시작까지
        int rWidW   = lX2 + 70 + rInW - tX;
            var fL = new Font("굴림", 10f, FontStyle.Bold);
            var fV = new Font("굴림", 9f,  FontStyle.Bold);

            // ── g=0: 코드 | FMCODE ────────────────────────────
            AddLbl(tabBasic, "코드",      lX, g * rH, 78);
            txtJpCd.Location = new Point(tX, g * rH); txtJpCd.Size = new Size(lInW2, rY);
            txtJpCd.Font = fL; txtJpCd.BackColor = Color.FromArgb(255, 255, 220);
            CodeInputRule.Attach(txtJpCd, 20);
            tabBasic.Controls.Add(txtJpCd);

            AddLbl(tabBasic, "FMCODE",    lX2, g * rH, 70);
            txtFmcode.Location = new Point(lX2 + 70, g * rH); txtFmcode.Size = new Size(rInW, rY);
            txtFmcode.Font = fL;
            tabBasic.Controls.Add(txtFmcode);

        txtSortJpCd.Visible = false;
        tabBasic.Controls.Add(txtSortJpCd);

            // ── g=1: 품명 ─────────────────────────────
            g++;
            AddLbl(tabBasic, "품명", lX, g * rH, 78);
            txtJPNM.Location = new Point(tX, g * rH); txtJPNM.Size = new Size(rWidW, rY);
            txtJPNM.Font = fL;
            tabBasic.Controls.Add(txtJPNM);

            // ── g=2: 일배명(왼) | 라벨 ────────────────────────
            g++;
            { var _l = AddLbl(tabBasic, "일배명", lX, g * rH, 78); _l.Visible = false; }
            txtYakName.Location = new Point(tX, g * rH); txtYakName.Size = new Size(lInW2, rY);
            txtYakName.Font = fL;
            txtYakName.Visible = false;
            tabBasic.Controls.Add(txtYakName);

            // ── g=2: 라벨 ─────────────────────────────
            AddLbl(tabBasic, "라벨",      lX, g * rH, 78);
            cboLabel = new ComboBox();
            cboLabel.Location = new Point(tX, g * rH); cboLabel.Size = new Size(lInW2, rY);
            cboLabel.Font = fL; cboLabel.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLabel.Items.AddRange(new object[]{"발행",""}); cboLabel.SelectedIndex = 1;
            tabBasic.Controls.Add(cboLabel);

            AddLbl(tabBasic, "배송명",     lX2, g * rH, 70);
            txtCarName.Location = new Point(lX2 + 70, g * rH); txtCarName.Size = new Size(rInW, rY);
            txtCarName.Font = fL;
            tabBasic.Controls.Add(txtCarName);

            // ── g=3: 규격(왼) | 단위 ──────────────────────────
            g++;
            AddLbl(tabBasic, "규격",      lX, g * rH, 78);
            txtUNIT.Location = new Point(tX, g * rH); txtUNIT.Size = new Size(lInW2, rY);
            txtUNIT.Font = fL; txtUNIT.ImeMode = ImeMode.Off;
            tabBasic.Controls.Add(txtUNIT);

            AddLbl(tabBasic, "단위",      lX2, g * rH, 70);
            txtDANWI.Location = new Point(lX2 + 70, g * rH); txtDANWI.Size = new Size(rInW, rY);
            txtDANWI.Font = fL;
            tabBasic.Controls.Add(txtDANWI);

            // ── g=4: 원산지1 ──────────────────────────
            g++;
            AddLbl(tabBasic, "원산지",    lX, g * rH, 78);
            txtOrigin1.Location = new Point(tX, g * rH); txtOrigin1.Size = new Size(rWidW, rY);
            txtOrigin1.Font = fL;
            tabBasic.Controls.Add(txtOrigin1);

            // ── g=5: [박스매입가 | 이익율 | 낱개매입가 | 이익율 | 이익금] ──
            g++;
            const int dw = 64, dn = 44, ln = 50;
            int dx = tX;                          // 공용 left
            int gx0 = dx + dw + 2;                // 이익율(좌) 절대 left: dw+2px
            int lba = gx0 + dn + 4;               // 낱개매입가 라벨 left: dw+2+dn+4px
            const int la = 58;                    // 낱개매입가 라벨 폭
            int ix  = lba + la + 2;               // 낱개매입값 left: lba+la+2px
            int gx1 = ix  + dw + 2;               // 이익율(우) 절대 left
            int gx2 = gx1 + dn + 2;               // 이익금 절대 left
            AddLbl(tabBasic, "이익율", gx0, g * rH, dn);
            AddLbl(tabBasic, "이익율", gx1, g * rH, dn);
            AddLbl(tabBasic, "이익금", gx2, g * rH, ln);

            // ── g=6: [박스매입가A | 이익율A | 낱개매입가A | 이익율A] ──
            g++;
            AddLbl(tabBasic, "박스매입가", lX, g * rH, 78);
            txtBOXGAa.Location = new Point(dx, g * rH); txtBOXGAa.Size = new Size(dw, rY);
            txtBOXGAa.Font = fL; txtBOXGAa.TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(txtBOXGAa);
            txtBYula.Location = new Point(gx0, g * rH); txtBYula.Size = new Size(dn, rY);
            txtBYula.Font = fV; txtBYula.TextAlign = HorizontalAlignment.Right; txtBYula.ReadOnly = true;
            tabBasic.Controls.Add(txtBYula);

            AddLbl(tabBasic, "낱개매입가", lba, g * rH, la);
            txtEAGAa.Location = new Point(ix, g * rH); txtEAGAa.Size = new Size(dw, rY);
            txtEAGAa.Font = fL; txtEAGAa.TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(txtEAGAa);
            txtYula.Location = new Point(gx1, g * rH); txtYula.Size = new Size(dn, rY);
            txtYula.Font = fV; txtYula.TextAlign = HorizontalAlignment.Right; txtYula.ReadOnly = true;
            tabBasic.Controls.Add(txtYula);

            // ── g=7..13: 박스가B~H ──────────────────────────
            g++;
            var txtBOXGAs = new TextBox[]{txtBOXGAb,txtBOXGAc,txtBOXGAd,txtBOXGAe,txtBOXGAf,txtBOXGAg,txtBOXGAh};
            var txtBYuls  = new TextBox[]{txtBYulb, txtBYulc, txtBYuld, txtBYule, txtBYulf, txtBYulg, txtBYulh};
            var txtEAGAs  = new TextBox[]{txtEAGAb, txtEAGAc, txtEAGAd, txtEAGAe, txtEAGAf, txtEAGAg, txtEAGAh};
            var txtYuls   = new TextBox[]{txtYulb,  txtYulc,  txtYuld,  txtYule,  txtYulf,  txtYulg,  txtYulh};
            var txtPers   = new TextBox[]{TxtPerb,  TxtPerc,  TxtPerd,  TxtPere,  TxtPerf,  TxtPerg,  TxtPerh};
            string[] lts = {"B","C","D","E","F","G","H"};
            for (int k = 0; k <= 6; k++)
            {
                AddLbl(tabBasic, "박스가" + lts[k], lX, g * rH, 78);
                txtBOXGAs[k].Location = new Point(dx, g * rH); txtBOXGAs[k].Size = new Size(dw, rY);
                txtBOXGAs[k].Font = fL; txtBOXGAs[k].TextAlign = HorizontalAlignment.Right;
                tabBasic.Controls.Add(txtBOXGAs[k]);
                txtBYuls[k].Location  = new Point(gx0, g * rH); txtBYuls[k].Size  = new Size(dn, rY);
                txtBYuls[k].Font  = fV; txtBYuls[k].TextAlign = HorizontalAlignment.Right;
                txtBYuls[k].ReadOnly = true;
                tabBasic.Controls.Add(txtBYuls[k]);

                AddLbl(tabBasic, "낱개가" + lts[k], lba, g * rH, la);
                txtEAGAs[k].Location = new Point(ix, g * rH); txtEAGAs[k].Size = new Size(dw, rY);
                txtEAGAs[k].Font = fL; txtEAGAs[k].TextAlign = HorizontalAlignment.Right;
                tabBasic.Controls.Add(txtEAGAs[k]);
                txtYuls[k].Location  = new Point(gx1, g * rH); txtYuls[k].Size  = new Size(dn, rY);
                txtYuls[k].Font  = fV; txtYuls[k].TextAlign = HorizontalAlignment.Right;
                txtYuls[k].ReadOnly = true;
                tabBasic.Controls.Add(txtYuls[k]);
                // TxtPer* = 이익금 (편집 가능)
                txtPers[k].Location = new Point(gx2, g * rH); txtPers[k].Size = new Size(ln, rY);
                txtPers[k].Font = fV; txtPers[k].TextAlign = HorizontalAlignment.Right;
                txtPers[k].ReadOnly = false;
                tabBasic.Controls.Add(txtPers[k]);
                g++;
            }

            // ── g=14: [입수 | 적정재고] ─────────────────────
            AddLbl(tabBasic, "입수",    lX, g * rH, 78);
            txtBOXCNT.Location = new Point(tX, g * rH); txtBOXCNT.Size = new Size(70, rY);
            txtBOXCNT.Font = fL; txtBOXCNT.TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(txtBOXCNT);

            AddLbl(tabBasic, "적정재고", tX+74, g * rH, 60);
            txtANCNT.Location = new Point(tX + 138, g * rH); txtANCNT.Size = new Size(54, rY);
            txtANCNT.Font = fL; txtANCNT.TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(txtANCNT);
            AddLbl(tabBasic, "실사구분", lX2, g * rH, 70);
            cboSilsa.Location = new Point(lX2 + 70, g * rH); cboSilsa.Size = new Size(rInW, rY);
            cboSilsa.Font = fL;
            cboSilsa.DropDownStyle = ComboBoxStyle.DropDownList;
            tabBasic.Controls.Add(cboSilsa);

            // ── g=15: 거래구분 | 과세구분 | 주문구분 ────────
            g++;
            AddLbl(tabBasic, "거래구분", lX, g * rH, 78);
            cboStop.Location = new Point(tX, g * rH); cboStop.Size = new Size(70, rY);
            cboStop.Font = fL; cboStop.DropDownStyle = ComboBoxStyle.DropDownList;
            tabBasic.Controls.Add(cboStop);

            AddLbl(tabBasic, "과세구분", tX+74, g * rH, 60);
            cboVat.Location = new Point(tX + 138, g * rH); cboVat.Size = new Size(54, rY);
            cboVat.Font = fL; cboVat.DropDownStyle = ComboBoxStyle.DropDownList;
            tabBasic.Controls.Add(cboVat);

            AddLbl(tabBasic, "주문구분", lX2, g * rH, 70);
            cboOrGb.Location = new Point(lX2 + 70, g * rH); cboOrGb.Size = new Size(rInW, rY);
            cboOrGb.Font = fL; cboOrGb.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboOrGb);

            // ── g=16: 담당구역 | 위치 ───
            g++;
            AddLbl(tabBasic, "담당구역", lX, g * rH, 78);
            cboDsLotNm.Location = new Point(tX, g * rH); cboDsLotNm.Size = new Size(lInW2, rY);
            cboDsLotNm.Font = fL; cboDsLotNm.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboDsLotNm);
            cboDsLotCd.Visible = false;
            tabBasic.Controls.Add(cboDsLotCd);

            AddLbl(tabBasic, "위치", lX2, g * rH, 70);
            cboLotNm.Location = new Point(lX2 + 70, g * rH); cboLotNm.Size = new Size(rInW, rY);
            cboLotNm.Font = fL; cboLotNm.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboLotNm);
            cboLotCd.Visible = false;
            tabBasic.Controls.Add(cboLotCd);

            // ── g=17: [매입처+Code | 실중량] ──────────────
            g++;
            AddLbl(tabBasic, "매입처",   lX, g * rH, 78);
            txtCust.Location = new Point(tX, g * rH); txtCust.Size = new Size(lInW2 - 60, rY);
            txtCust.Font = fL; tabBasic.Controls.Add(txtCust);
            txtCode.Location = new Point(tX+(lInW2-60), g * rH); txtCode.Size = new Size(60, rY);
            txtCode.Font = fL; txtCode.ReadOnly = true; tabBasic.Controls.Add(txtCode);

            AddLbl(tabBasic, "실중량",    lX2, g * rH, 70);
            txtKG.Location = new Point(lX2 + 70, g * rH); txtKG.Size = new Size(rInW, rY);
            txtKG.Font = fL; txtKG.TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(txtKG);

            // ── g=18: 매입처1 (왼 폭, 오른쪽끝 Code1) ────────────────
            g++;
            AddLbl(tabBasic, "매입처1",  lX, g * rH, 78);
            txtCust1.Location = new Point(tX, g * rH); txtCust1.Size = new Size(lInW2 - 60, rY);
            txtCust1.Font = fL;
            tabBasic.Controls.Add(txtCust1);
            txtCode1.Location = new Point(tX+(lInW2-60), g * rH); txtCode1.Size = new Size(60, rY);
            txtCode1.Font = fL; txtCode1.ReadOnly = true;
            tabBasic.Controls.Add(txtCode1);

            // ── g=19: 대/중/소분류 ────────────────────────────
            g++;
            int cw = (rWidW - 12) / 3;
            AddLbl(tabBasic, "대분류", lX, g * rH, 78);
            cboDSNM.Location = new Point(tX, g * rH); cboDSNM.Size = new Size(cw, rY);
            cboDSNM.Font = fL; cboDSNM.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboDSNM);
            cboDSCD.Visible = false; tabBasic.Controls.Add(cboDSCD);

            int jx = tX + cw + 4;
            AddLbl(tabBasic, "중분류", jx, g * rH, 50);
            cboJSNM.Location = new Point(jx+50, g*rH); cboJSNM.Size = new Size(cw-50, rY);
            cboJSNM.Font = fL; cboJSNM.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboJSNM);
            cboJSCD.Visible = false; tabBasic.Controls.Add(cboJSCD);

            int sx = jx + cw + 4;
            AddLbl(tabBasic, "소분류", sx, g * rH, 50);
            cboSSNM.Location = new Point(sx+50, g*rH); cboSSNM.Size = new Size(cw-50, rY);
            cboSSNM.Font = fL; cboSSNM.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboSSNM);
            cboSSCD.Visible = false; tabBasic.Controls.Add(cboSSCD);

            // ── g=20: 재고그룹 | 그룹키1 ─────────────────────────────
            g++;
            AddLbl(tabBasic, "재고그룹",  lX, g * rH, 78);
            cboSuGbNm.Location = new Point(tX, g * rH); cboSuGbNm.Size = new Size(lInW2, rY);
            cboSuGbNm.Font = fL; cboSuGbNm.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboSuGbNm);
            cboSuGbCd.Visible = false; tabBasic.Controls.Add(cboSuGbCd);

            AddLbl(tabBasic, "그룹키1",  lX2, g * rH, 70);
            cboPNm1.Location = new Point(lX2 + 70, g * rH); cboPNm1.Size = new Size(rInW, rY);
            cboPNm1.Font = fL; cboPNm1.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboPNm1);
            cboPCD1.Visible = false; tabBasic.Controls.Add(cboPCD1);

            // ── g=21: [그룹키2 | 제조처] ─────────────────────
            g++;
            AddLbl(tabBasic, "그룹키2",      lX, g * rH, 78);
            cboPNm2.Location = new Point(tX, g * rH); cboPNm2.Size = new Size(lInW2, rY);
            cboPNm2.Font = fL; cboPNm2.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboPNm2);
            cboPCd2.Visible = false; tabBasic.Controls.Add(cboPCd2);

            AddLbl(tabBasic, "제조처",       lX2, g * rH, 70);
            txtMadeCust.Location = new Point(lX2 + 70, g * rH); txtMadeCust.Size = new Size(rInW - 30, rY);
            txtMadeCust.Font = fL;
            tabBasic.Controls.Add(txtMadeCust);
            txtMadeCode.Location = new Point(lX2 + 70 + rInW - 30, g * rH); txtMadeCode.Size = new Size(30, rY);
            txtMadeCode.Font = fL; txtMadeCode.ReadOnly = true;
            tabBasic.Controls.Add(txtMadeCode);

            // ── g=22: [SEQ | McCode] ─────────────────────────
            g++;
            AddLbl(tabBasic, "SEQ",      lX, g * rH, 78);
            txtSeq.Location = new Point(tX, g * rH); txtSeq.Size = new Size(60, rY);
            txtSeq.Font = fL; txtSeq.TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(txtSeq);

            { var _l = AddLbl(tabBasic, "McCode",   lX2, g * rH, 70); _l.Visible = false; }
            txtMcCode.Location = new Point(lX2 + 70, g * rH); txtMcCode.Size = new Size(rInW, rY);
            txtMcCode.Font = fL;
            txtMcCode.Visible = false;
            tabBasic.Controls.Add(txtMcCode);

            // ── g=23: [유통기한 | 포장] ──────────────────────
            g++;
            AddLbl(tabBasic, "유통기한",  lX, g * rH, 78);
            txtLife.Location = new Point(tX, g * rH); txtLife.Size = new Size(60, rY);
            txtLife.Font = fL; tabBasic.Controls.Add(txtLife);
            cboLife.Location = new Point(tX+64, g*rH); cboLife.Size = new Size(lInW2-64, rY);
            cboLife.Font = fL; cboLife.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboLife);

            AddLbl(tabBasic, "포장",      lX2, g * rH, 70);
            cboPojang.Location = new Point(lX2 + 70, g * rH); cboPojang.Size = new Size(rInW, rY);
            cboPojang.Font = fL; cboPojang.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboPojang);

        // ── g=24: 보관방법 | 보관방법2 ─────────
        g++;
            AddLbl(tabBasic, "보관방법",  lX, g * rH, 78);
            cboKeepway1.Location = new Point(tX, g * rH); cboKeepway1.Size = new Size(lInW2, rY);
            cboKeepway1.Font = fL; cboKeepway1.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboKeepway1);
            // cboKeepway2: 우측 (lX2 기준)
            cboKeepway2.Location = new Point(lX2, g * rH); cboKeepway2.Size = new Size(70 + rInW, rY);
            cboKeepway2.Font = fL; cboKeepway2.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboKeepway2);

            // ── g=25: 산출 ──────────────
            g++;
            AddLbl(tabBasic, "산출",      lX, g * rH, 78);
            txtCalcul.Location = new Point(tX, g * rH); txtCalcul.Size = new Size(60, rY);
            txtCalcul.Font = fL; tabBasic.Controls.Add(txtCalcul);
            cboCalcul.Location = new Point(tX+64, g*rH); cboCalcul.Size = new Size(lInW2-64, rY);
            cboCalcul.Font = fL; cboCalcul.DropDownStyle = ComboBoxStyle.DropDown;
            tabBasic.Controls.Add(cboCalcul);

            // ── g=26: 재고상품 ─────────────────
            g++;
            AddLbl(tabBasic, "재고상품",  lX, g * rH, 78);
            txtSortJpNm.Location = new Point(tX, g * rH); txtSortJpNm.Size = new Size(lInW2, rY);
            txtSortJpNm.Font = fL; tabBasic.Controls.Add(txtSortJpNm);

            // ── g=27: 참고사항 ────────────────────────────
            g++;
            AddLbl(tabBasic, "참고사항",  lX, g * rH, 78);
            tabBasic.Controls.Add(txtMEMO);
            txtMEMO.Location = new Point(tX, g*rH); txtMEMO.Size = new Size(rWidW, 120);
    }
}

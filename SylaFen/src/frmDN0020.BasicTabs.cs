using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0020
{
    private void SetupTabBasic()
    {
        tabBasic.BackColor = Color.FromArgb(240, 242, 248);
        tabBasic.AutoScroll = true;
        tabBasic.Padding = new Padding(4);
        int bx=6, xi=84, rh=26, bh=24, LW=78;
        int r=0;
        int HW=272, HL=78, HX=HW+HL;
        int RMW = 110;                    // 오른쪽 필드 폭
        int w1=HW-xi;              // 왼쪽 컨트롤 폭
        int w2=HX+RMW-xi;          // 전체 폭 컨트롤
        var fB=new Font("굴림",10f,FontStyle.Bold);        // 입력 필드 폰트
        var fS=new Font("굴림",9f,FontStyle.Bold);         // 표시 전용 필드 폰트
        // ── 1행: 코드(좌) | FMCODE(우) ──
        AddLbl(tabBasic,"코드",bx,r*rh,LW);
        txtJpCd.Location=new Point(xi,r*rh); txtJpCd.Size=new Size(w1,bh);
        txtJpCd.Font=fB; txtJpCd.BackColor=Color.FromArgb(255,255,220);
        CodeInputRule.Attach(txtJpCd,20); tabBasic.Controls.Add(txtJpCd);
        AddLbl(tabBasic,"FMCODE",HW,r*rh,HL);
        txtFmcode.Location=new Point(HX,r*rh); txtFmcode.Size=new Size(RMW,bh);
        txtFmcode.Font=fB; tabBasic.Controls.Add(txtFmcode);
        txtSortJpCd.Visible=false; tabBasic.Controls.Add(txtSortJpCd);
        r++;
        // 품명
        AddLbl(tabBasic,"품명",bx,r*rh,LW);
        txtJPNM.Location=new Point(xi,r*rh); txtJPNM.Size=new Size(w2,bh);
        txtJPNM.Font=fB; tabBasic.Controls.Add(txtJPNM); r++;
        // 일배명(좌) | 배송명(우)
        AddLbl(tabBasic,"일배명",bx,r*rh,LW);
        txtYakName.Location=new Point(xi,r*rh); txtYakName.Size=new Size(w1,bh);
        txtYakName.Font=fB; txtYakName.Visible=true; tabBasic.Controls.Add(txtYakName);
        cboLabel=new ComboBox(); cboLabel.Font=fB;
        cboLabel.DropDownStyle=ComboBoxStyle.DropDownList;
        cboLabel.Items.AddRange(new object[]{"발행",""}); cboLabel.SelectedIndex=1;
        tabBasic.Controls.Add(cboLabel);
        AddLbl(tabBasic,"배송명",HW,r*rh,HL);
        txtCarName.Location=new Point(HX,r*rh); txtCarName.Size=new Size(RMW,bh);
        txtCarName.Font=fB; tabBasic.Controls.Add(txtCarName); r++;
        // 규격(좌) | 단위(우)
        AddLbl(tabBasic,"규격",bx,r*rh,LW);
        txtUNIT.Location=new Point(xi,r*rh); txtUNIT.Size=new Size(w1,bh);
        txtUNIT.Font=fB; txtUNIT.ImeMode=ImeMode.Off; tabBasic.Controls.Add(txtUNIT);
        AddLbl(tabBasic,"단위",HW,r*rh,HL);
        txtDANWI.Location=new Point(HX,r*rh); txtDANWI.Size=new Size(RMW,bh);
        txtDANWI.Font=fB; tabBasic.Controls.Add(txtDANWI); r++;
        // 원산지
        AddLbl(tabBasic,"원산지",bx,r*rh,LW);
        txtOrigin1.Location=new Point(xi,r*rh); txtOrigin1.Size=new Size(w2,bh);
        txtOrigin1.Font=fB; tabBasic.Controls.Add(txtOrigin1); r++;
        // ── 박스가A / 낱개가A ──
        int pvW=56, mgW=42, prW=52;
        int c_p=xi;                        // 박스가 시작
        int c_pm=c_p+pvW;                  // 박스 이율 시작
        int c_pr=c_pm+mgW;                 // 박스 이익 시작
        int c_n=c_pr+prW;                  // 낱개 라벨 시작
        int vn=72;
        int c_np=c_n+vn;                   // 낱개가 시작
        int c_nm=c_np+pvW;                 // 낱개 이율 시작
        int c_nr=c_nm+mgW;                 // 낱개 이익 시작
        AddLbl(tabBasic,"박스매입가",bx,r*rh,LW);
        txtBOXGAa.Location=new Point(c_p,r*rh); txtBOXGAa.Size=new Size(pvW,bh);
        txtBOXGAa.Font=fB; txtBOXGAa.TextAlign=HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtBOXGAa);
        AddLbl(tabBasic,"이율",c_pm,r*rh,mgW);
        AddLbl(tabBasic,"이익",c_pr,r*rh,prW);
        txtBYula.Location=new Point(0,0); txtBYula.Size=new Size(0,0); txtBYula.Visible=false;
        tabBasic.Controls.Add(txtBYula);
        AddLbl(tabBasic,"낱개매입가",c_n,r*rh,vn);
        txtEAGAa.Location=new Point(c_np,r*rh); txtEAGAa.Size=new Size(pvW,bh);
        txtEAGAa.Font=fB; txtEAGAa.TextAlign=HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtEAGAa);
        AddLbl(tabBasic,"이율",c_nm,r*rh,mgW);
        AddLbl(tabBasic,"이익",c_nr,r*rh,prW);
        txtYula.Location=new Point(0,0); txtYula.Size=new Size(0,0); txtYula.Visible=false;
        tabBasic.Controls.Add(txtYula);
        r++;
        // ── 박스가B~H / 낱개가B~H ──
        var boxGa=new TextBox[]{txtBOXGAb,txtBOXGAc,txtBOXGAd,txtBOXGAe,txtBOXGAf,txtBOXGAg,txtBOXGAh};
        var boxYul=new TextBox[]{txtBYulb,txtBYulc,txtBYuld,txtBYule,txtBYulf,txtBYulg,txtBYulh};
        var ngaGa=new TextBox[]{txtEAGAb,txtEAGAc,txtEAGAd,txtEAGAe,txtEAGAf,txtEAGAg,txtEAGAh};
        var ngaYul=new TextBox[]{txtYulb,txtYulc,txtYuld,txtYule,txtYulf,txtYulg,txtYulh};
        var perArr=new TextBox[]{TxtPerb,TxtPerc,TxtPerd,TxtPere,TxtPerf,TxtPerg,TxtPerh};
        _bperArr=new TextBox[8];
        var letter=new[]{"B","C","D","E","F","G","H"};
        for(int i=0;i<7;i++){
            AddLbl(tabBasic,"박스가"+letter[i],bx,r*rh,LW);
            boxGa[i].Location=new(c_p,r*rh); boxGa[i].Size=new(pvW,bh);
            boxGa[i].Font=fB; boxGa[i].TextAlign=HorizontalAlignment.Right;
            tabBasic.Controls.Add(boxGa[i]);
            boxYul[i].Location=new(c_pm,r*rh); boxYul[i].Size=new(mgW,bh);
            boxYul[i].Font=fS; boxYul[i].TextAlign=HorizontalAlignment.Right;
            boxYul[i].ReadOnly=true;
            tabBasic.Controls.Add(boxYul[i]);
            var tbp=new TextBox{Location=new(c_pr,r*rh),Size=new(prW,bh),
                Font=fS,TextAlign=HorizontalAlignment.Right,ReadOnly=true};
            _bperArr[i+1]=tbp;
            tabBasic.Controls.Add(tbp);
            AddLbl(tabBasic,"낱개가"+letter[i],c_n,r*rh,vn);
            ngaGa[i].Location=new(c_np,r*rh); ngaGa[i].Size=new(pvW,bh);
            ngaGa[i].Font=fB; ngaGa[i].TextAlign=HorizontalAlignment.Right;
            tabBasic.Controls.Add(ngaGa[i]);
            ngaYul[i].Location=new(c_nm,r*rh); ngaYul[i].Size=new(mgW,bh);
            ngaYul[i].Font=fS; ngaYul[i].TextAlign=HorizontalAlignment.Right;
            ngaYul[i].ReadOnly=true;
            tabBasic.Controls.Add(ngaYul[i]);
            perArr[i].Location=new(c_nr,r*rh); perArr[i].Size=new(prW,bh);
            perArr[i].Font=fS; perArr[i].TextAlign=HorizontalAlignment.Right;
            perArr[i].ReadOnly=true;
            tabBasic.Controls.Add(perArr[i]);
            r++;
        }
        // ── 입수 | 적정재고 | 실사구분, 거래구분 | 과세구분 | 주문구분 ──
        AddLbl(tabBasic,"입수",bx,r*rh,LW);
        txtBOXCNT.Location=new Point(xi,r*rh); txtBOXCNT.Size=new Size(70,bh);
        txtBOXCNT.Font=fB; txtBOXCNT.TextAlign=HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtBOXCNT);
        AddLbl(tabBasic,"적정재고",xi+74,r*rh,60);
        txtANCNT.Location=new Point(xi+134,r*rh); txtANCNT.Size=new Size(54,bh);
        txtANCNT.Font=fB; txtANCNT.TextAlign=HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtANCNT);
        AddLbl(tabBasic,"실사구분",HW,r*rh,HL);
        cboSilsa.Location=new Point(HX,r*rh); cboSilsa.Size=new Size(RMW,bh);
        cboSilsa.Font=fB; cboSilsa.DropDownStyle=ComboBoxStyle.DropDownList;
        tabBasic.Controls.Add(cboSilsa); r++;
        AddLbl(tabBasic,"거래구분",bx,r*rh,LW);
        cboStop.Location=new Point(xi,r*rh); cboStop.Size=new Size(70,bh);
        cboStop.Font=fB; cboStop.DropDownStyle=ComboBoxStyle.DropDownList;
        tabBasic.Controls.Add(cboStop);
        AddLbl(tabBasic,"과세구분",xi+74,r*rh,60);
        cboVat.Location=new Point(xi+134,r*rh); cboVat.Size=new Size(54,bh);
        cboVat.Font=fB; cboVat.DropDownStyle=ComboBoxStyle.DropDownList;
        tabBasic.Controls.Add(cboVat);
        AddLbl(tabBasic,"주문구분",HW,r*rh,HL);
        cboOrGb.Location=new Point(HX,r*rh); cboOrGb.Size=new Size(RMW,bh);
        cboOrGb.Font=fB; cboOrGb.DropDownStyle=ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboOrGb); r++;
        // ── 담당구역 | 위치 ──
        AddLbl(tabBasic,"담당구역",bx,r*rh,LW);
        cboDsLotNm.Location=new Point(xi,r*rh); cboDsLotNm.Size=new Size(w1,bh);
        cboDsLotNm.Font=fB; cboDsLotNm.DropDownStyle=ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboDsLotNm);
        cboDsLotCd.Visible=false; tabBasic.Controls.Add(cboDsLotCd);
        AddLbl(tabBasic,"위치",HW,r*rh,HL);
        cboLotNm.Location=new Point(HX,r*rh); cboLotNm.Size=new Size(RMW,bh);
        cboLotNm.Font=fB; cboLotNm.DropDownStyle=ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboLotNm);
        cboLotCd.Visible=false; tabBasic.Controls.Add(cboLotCd); r++;
        // ── 대분류/중분류/소분류 (각 1/3) ──
        int cW=(w2-4-4)/3; int lblW=56;
        int cx2=xi+cW+4, cx3=cx2+cW+4;
        AddLbl(tabBasic,"대분류",bx,r*rh,LW);
        cboDSNM.Location=new Point(xi,r*rh); cboDSNM.Size=new Size(cW,bh);
        cboDSNM.Font=fB; cboDSNM.DropDownStyle=ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboDSNM);
        cboDSCD.Visible=false; tabBasic.Controls.Add(cboDSCD);
        AddLbl(tabBasic,"중분류",cx2,r*rh,lblW);
        cboJSNM.Location=new Point(cx2+lblW,r*rh); cboJSNM.Size=new Size(cW-lblW,bh);
        cboJSNM.Font=fB; cboJSNM.DropDownStyle=ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboJSNM);
        cboJSCD.Visible=false; tabBasic.Controls.Add(cboJSCD);
        AddLbl(tabBasic,"소분류",cx3,r*rh,lblW);
        cboSSNM.Location=new Point(cx3+lblW,r*rh); cboSSNM.Size=new Size(cW-lblW,bh);
        cboSSNM.Font=fB; cboSSNM.DropDownStyle=ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboSSNM);
        cboSSCD.Visible=false; tabBasic.Controls.Add(cboSSCD); r++;
        // ── 실중량 | 라벨 ──
        AddLbl(tabBasic,"실중량",bx,r*rh,LW);
        txtKG.Location=new Point(xi,r*rh); txtKG.Size=new Size(cW,bh);
        txtKG.Font=fB; txtKG.TextAlign=HorizontalAlignment.Right;
        // 포커스를 잃을 때 포맷
        txtKG.Leave+=(s2,e2)=>{
            if(txtKG.Text.Trim().Length>0)
                txtKG.Text=FormatKg(txtKG.Text);
        };
        tabBasic.Controls.Add(txtKG);
        AddLbl(tabBasic,"라벨",cx2,r*rh,lblW);
        cboLabel.Location=new Point(cx2+lblW,r*rh); cboLabel.Size=new Size(cW-lblW,bh);
        r++;
        // ── 매입처 ──
        int CODE_W=60; int NM_W=w2-CODE_W;
        AddLbl(tabBasic,"매입처",bx,r*rh,LW);
        txtCust.Location=new Point(xi,r*rh); txtCust.Size=new Size(NM_W,bh);
        txtCust.Font=fB; tabBasic.Controls.Add(txtCust);
        txtCode.Location=new Point(xi+NM_W,r*rh); txtCode.Size=new Size(CODE_W,bh);
        txtCode.Font=fB; txtCode.ReadOnly=true; tabBasic.Controls.Add(txtCode); r++;
        // ── 매입처1 ──
        AddLbl(tabBasic,"매입처1",bx,r*rh,LW);
        txtCust1.Location=new Point(xi,r*rh); txtCust1.Size=new Size(NM_W,bh);
        txtCust1.Font=fB; tabBasic.Controls.Add(txtCust1);
        txtCode1.Location=new Point(xi+NM_W,r*rh); txtCode1.Size=new Size(CODE_W,bh);
        txtCode1.Font=fB; txtCode1.ReadOnly=true; tabBasic.Controls.Add(txtCode1); r++;
        // 숨김 컨트롤
        foreach(var c in new Control[]{
            cboSuGbNm,cboSuGbCd,
            cboPNm1,cboPCD1,cboPNm2,cboPCd2,
            txtSeq,txtMcCode,
            txtLife,cboLife,
            cboPojang,cboKeepway1,cboKeepway2,
            txtCalcul,cboCalcul,txtSortJpNm,
            txtMadeCust,txtMadeCode})
        { c.Visible=false; tabBasic.Controls.Add(c); }
        // ── 참고사항 ──
        AddLbl(tabBasic,"참고사항",bx,r*rh,LW);
        tabBasic.Controls.Add(txtMEMO); txtMEMO.Location=new Point(xi,r*rh); txtMEMO.Size=new Size(w2,120);
    }

    // ══════════════════════════════════════════════════════════════
    // 기능옵션 탭 (tabOption)
    // ══════════════════════════════════════════════════════════════
    private void SetupTabOption()
    {
        tabOption.BackColor = Color.FromArgb(240, 242, 248);
        tabOption.AutoScroll = true;
        tabOption.Padding    = new Padding(4);

        int bx = 6, xi = 88, rh = 26;
        int r = 0;

        AddLbl(tabOption, "수율",    bx, r*rh, 78);
        txtSuYul.Location = new Point(xi, r*rh); txtSuYul.Size = new Size(80, 22);
        txtSuYul.Font = new Font("굴림", 10, FontStyle.Bold); tabOption.Controls.Add(txtSuYul);
        AddLbl(tabOption, "포인트",  xi+84, r*rh, 44);
        txtPoint.Location = new Point(xi+52+80, r*rh); txtPoint.Size = new Size(80, 22);
        txtPoint.Font = new Font("굴림", 10, FontStyle.Bold); tabOption.Controls.Add(txtPoint);
        r++;

        AddLbl(tabOption, "단가구분", bx, r*rh, 78);
        cboDanGb.Location = new Point(xi, r*rh); cboDanGb.Size = new Size(60, 22);
        cboDanGb.Font = new Font("굴림", 10, FontStyle.Bold);
        cboDanGb.DropDownStyle = ComboBoxStyle.DropDownList;
        tabOption.Controls.Add(cboDanGb);
        r++;

        chkGong.Text = "공용"; chkGong.Location = new Point(xi, r*rh);
        chkGong.Size = new Size(60, 22);
        chkGong.Font = new Font("굴림", 10, FontStyle.Bold);
        tabOption.Controls.Add(chkGong);
        chkChange.Text = "변경"; chkChange.Location = new Point(xi+66, r*rh);
        chkChange.Size = new Size(60, 22);
        chkChange.Font = new Font("굴림", 10, FontStyle.Bold);
        tabOption.Controls.Add(chkChange);
        r++;

        AddLbl(tabOption, "시작일", bx, r*rh, 78);
        mskStYmd.Location = new Point(xi, r*rh); mskStYmd.Size = new Size(80, 22);
        mskStYmd.Font = new Font("굴림", 10, FontStyle.Bold); mskStYmd.MaxLength = 8;
        tabOption.Controls.Add(mskStYmd);
        AddLbl(tabOption, "종료일", xi+80+6, r*rh, 44);
        mskEdYmd.Location = new Point(xi+54+80, r*rh); mskEdYmd.Size = new Size(80, 22);
        mskEdYmd.Font = new Font("굴림", 10, FontStyle.Bold); mskEdYmd.MaxLength = 8;
        tabOption.Controls.Add(mskEdYmd);
        r++;

        AddLbl(tabOption, "거래시작일", bx, r*rh, 78);
        mskdealStYmd.Location = new Point(xi, r*rh); mskdealStYmd.Size = new Size(80, 22);
        mskdealStYmd.Font = new Font("굴림", 10, FontStyle.Bold); mskdealStYmd.MaxLength = 8;
        tabOption.Controls.Add(mskdealStYmd);
        AddLbl(tabOption, "거래종료일", xi+80+6, r*rh, 66);
        mskdealEdYmd.Location = new Point(xi+76+80, r*rh); mskdealEdYmd.Size = new Size(80, 22);
        mskdealEdYmd.Font = new Font("굴림", 10, FontStyle.Bold); mskdealEdYmd.MaxLength = 8;
        tabOption.Controls.Add(mskdealEdYmd);
        r++;

        AddLbl(tabOption, "최종거래일", bx, r*rh, 78);
        txtLastYmd.Location = new Point(xi, r*rh); txtLastYmd.Size = new Size(80, 22);
        txtLastYmd.Font = new Font("굴림", 10, FontStyle.Bold); txtLastYmd.ReadOnly = true;
        tabOption.Controls.Add(txtLastYmd);
    }
}

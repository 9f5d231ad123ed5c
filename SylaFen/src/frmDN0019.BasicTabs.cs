/*
 * Builds two tab pages of the item form in code by placing the form's controls at computed pixel
 * positions. SetupTabBasic lays out tabBasic as one column of 26-pixel rows, moving a row counter
 * down after each line. It adds hidden controls to the tab so they stay in its control tree
 * without taking space. It also creates the old-price boxes in _txtOld and _txtOldYul and wires
 * focus events on them. SetupTabOption places the option fields of tabOption on six fixed rows;
 * apart from cboLabel, the copy button and the old-price boxes, both methods expect their controls
 * to exist already.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0019 : Form
{
    /// <summary>
    /// Lays out the basic tab top to bottom: item fields, the eight price rows, stock and
    /// classification combos, suppliers, then the memo. Each row's y is row * rH, so adding or
    /// removing a row shifts every row below it.
    /// </summary>
    private void SetupTabBasic()
    {
        tabBasic.BackColor = Color.FromArgb(240, 242, 248);
        tabBasic.AutoScroll = true;
        tabBasic.Padding = new Padding(4);

        // lbX is the label column and edX the editor column; with rH = 26, row n sits at y = 26n.
        int lbX = 6, edX = 84, rH = 26;
        int btnW = 78;
        Font lblFont = new Font("굴림", 10F, FontStyle.Bold);
        Font numFont = new Font("굴림", 9F, FontStyle.Bold);

        int row = 0;
        // Row 0: 코드(좌) + FMCODE(우)
        int jpW  = 272;
        int fmLbW = 78;
        // The right-half label starts at jpW (272), so its editor starts after the label at 272 +
        // 78 = 350.
        int rightX0 = jpW + fmLbW;
        int fmW = 110;
        // 272 - 84 = 188, so left-half editors end exactly where the right-half label begins.
        int jpEdW = jpW - edX;
        AddLbl(tabBasic, "코드", lbX, row * rH, btnW);
        txtJpCd.Location = new Point(edX, row * rH); txtJpCd.Size = new Size(jpEdW, 24); txtJpCd.Font = lblFont;
        txtJpCd.BackColor = Color.FromArgb(255, 255, 220);
        CodeInputRule.Attach(txtJpCd, 20);
        tabBasic.Controls.Add(txtJpCd);
        AddLbl(tabBasic, "FMCODE", jpW, row * rH, fmLbW);
        txtFmcode.Location = new Point(rightX0, row * rH); txtFmcode.Size = new Size(fmW, 24); txtFmcode.Font = lblFont;
        tabBasic.Controls.Add(txtFmcode);
        // Added invisible so it is still part of the tab while using no layout space.
        txtSortJpCd.Visible = false; tabBasic.Controls.Add(txtSortJpCd);
        row++;

        // Row 1: 품명
        int jpNmW = jpW + fmLbW + fmW - edX;
        // jpNmW, computed above, is 272 + 78 + 110 - 84 = 376, so full-width editors run from 84
        // to 460, the same right edge as txtFmcode.
        AddLbl(tabBasic, "품명", lbX, row * rH, btnW);
        txtJPNM.Location = new Point(edX, row * rH); txtJPNM.Size = new Size(jpNmW, 24); txtJPNM.Font = lblFont;
        tabBasic.Controls.Add(txtJPNM);
        row++;

        // Row 2: 일배명 + 배송명
        AddLbl(tabBasic, "일배명", lbX, row * rH, btnW);
        txtYakName.Location = new Point(edX, row * rH); txtYakName.Size = new Size(jpEdW, 24); txtYakName.Font = lblFont; txtYakName.Visible = true;
        tabBasic.Controls.Add(txtYakName);
        // 라벨 발행 콤보 (위치는 실중량 행에서 지정)
        cboLabel = new ComboBox() { Font = lblFont, DropDownStyle = ComboBoxStyle.DropDownList };
        // Index 1 is the blank entry, so a new item defaults to no label selection.
        cboLabel.Items.AddRange(["발행", ""]);
        cboLabel.SelectedIndex = 1;
        // Added to the tab now but left at its default location until the 실중량 row sets its
        // position and size.
        tabBasic.Controls.Add(cboLabel);
        AddLbl(tabBasic, "배송명", jpW, row * rH, fmLbW);
        txtCarName.Location = new Point(rightX0, row * rH); txtCarName.Size = new Size(fmW, 24); txtCarName.Font = lblFont;
        tabBasic.Controls.Add(txtCarName);
        row++;

        // Row 3: 규격 + 단위
        AddLbl(tabBasic, "규격", lbX, row * rH, btnW);
        txtUNIT.Location = new Point(edX, row * rH); txtUNIT.Size = new Size(jpEdW, 24); txtUNIT.Font = lblFont; txtUNIT.ImeMode = ImeMode.Off;
        tabBasic.Controls.Add(txtUNIT);
        AddLbl(tabBasic, "단위", jpW, row * rH, fmLbW);
        txtDANWI.Location = new Point(rightX0, row * rH); txtDANWI.Size = new Size(fmW, 24); txtDANWI.Font = lblFont;
        tabBasic.Controls.Add(txtDANWI);
        row++;

        // Row 4: 원산지
        AddLbl(tabBasic, "원산지", lbX, row * rH, btnW);
        txtOrigin1.Location = new Point(edX, row * rH); txtOrigin1.Size = new Size(jpNmW, 24); txtOrigin1.Font = lblFont;
        tabBasic.Controls.Add(txtOrigin1);
        row++;

        // -------------------------------------------------------
        // Price area
        // [Label] | [Value 76px] | [Yul 50px] | [Per 58px] | [Old label 78px] | [Old 66px] | [Old yul]
        // -------------------------------------------------------
        int valW   = 76;
        // Column widths for the price rows; they must sum with the copy column to the 376-pixel
        // editor width.
        int yulW   = 50;
        int perW   = 58;
        int oldW   = 78;
        int oldYulW= 66;

        // compute x for each column
        int valX   = edX;             // after label
        // Trace: valX 84, yulX 160, perX 210, oldX 268, oldYY 346, copyX 412.
        int yulX   = valX + valW;
        int perX   = yulX + yulW;
        int oldX   = perX + perW;
        int oldYY  = oldX + oldW;     // old price box position
        int copyX  = oldYY + oldYulW;
        // 84 + 376 - 412 = 48, so the last column ends at 460 like the full-width rows.
        int copyW2 = edX + jpNmW - copyX;

        // controls that must be hidden but also accessible
        foreach (TextBox ctrl in new[] {
            txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh,
            txtBYula, txtBYulb, txtBYulc, txtBYuld, txtBYule, txtBYulf, txtBYulg, txtBYulh,
            txtYula })
        { ctrl.Visible = false; tabBasic.Controls.Add(ctrl); }

        // price-box arrays
        _bperArr       = new TextBox[8];
        // Index 0 is the purchase row and indexes 1 to 7 are sales rows B to H.
        _txtOld        = new TextBox[8];
        // Slot 0 is not filled here, because the purchase row puts the copy button in that column.
        _txtOldYul     = new TextBox[8];

        // ---- Purchase (구매가) ----
        AddLbl(tabBasic, "구매가", lbX, row * rH, btnW);
        // The purchase row fills only the value column; the rate and per columns stay empty on
        // this row.
        txtEAGAa.Location = new Point(valX, row * rH); txtEAGAa.Size = new Size(valW, 24); txtEAGAa.Font = lblFont; txtEAGAa.TextAlign = HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtEAGAa);
        AddLbl(tabBasic, "이전구매가", oldX, row * rH, oldW);
        _txtOld[0] = NewPriceBox(oldYY, row * rH, oldYulW, 24, lblFont);
        tabBasic.Controls.Add(_txtOld[0]);
        // copy / old-copy button (▶) for purchase row
        var btnCopy0 = new Button() { Text = "▶", Location = new Point(copyX, row * rH), Size = new Size(copyW2, 24), Font = numFont };
        // The ▶ button sits at copyX, the column that the sales rows use for their old-rate boxes.
        btnCopy0.Click += BtnOldCopy_Click;
        tabBasic.Controls.Add(btnCopy0);
        row++;

        // ---- 판매가 B-H ----
        var edBoxes = new[] { txtEAGAb, txtEAGAc, txtEAGAd, txtEAGAe, txtEAGAf, txtEAGAg, txtEAGAh };
        var yulBoxes = new[] { txtYulb, txtYulc, txtYuld, txtYule, txtYulf, txtYulg, txtYulh };
        var perBoxes = new[] { TxtPerb, TxtPerc, TxtPerd, TxtPere, TxtPerf, TxtPerg, TxtPerh };
        string[] labels = ["B", "C", "D", "E", "F", "G", "H"];
        // The three box arrays and labels must stay in the same B-to-H order and hold seven
        // entries each, since ii indexes all of them and ii + 1 indexes the old-price arrays.
        for (int ii = 0; ii < 7; ii++)
        {
            AddLbl(tabBasic, "판매가" + labels[ii], lbX, row * rH, btnW);
            edBoxes[ii].Location = new Point(valX, row * rH); edBoxes[ii].Size = new Size(valW, 24); edBoxes[ii].Font = lblFont; edBoxes[ii].TextAlign = HorizontalAlignment.Right;
            tabBasic.Controls.Add(edBoxes[ii]);
            // Rate and per boxes are read-only, so only code writes to them.
            yulBoxes[ii].Location = new Point(yulX, row * rH); yulBoxes[ii].Size = new Size(yulW, 24); yulBoxes[ii].Font = numFont; yulBoxes[ii].TextAlign = HorizontalAlignment.Right; yulBoxes[ii].ReadOnly = true;
            tabBasic.Controls.Add(yulBoxes[ii]);
            perBoxes[ii].Location = new Point(perX, row * rH); perBoxes[ii].Size = new Size(perW, 24); perBoxes[ii].Font = numFont; perBoxes[ii].TextAlign = HorizontalAlignment.Right; perBoxes[ii].ReadOnly = true;
            tabBasic.Controls.Add(perBoxes[ii]);
            AddLbl(tabBasic, "이전단가" + labels[ii], oldX, row * rH, oldW);
            _txtOld[ii + 1] = NewPriceBox(oldYY, row * rH, oldYulW, 24, lblFont);
            tabBasic.Controls.Add(_txtOld[ii + 1]);
            // Same x and width as the purchase row's copy button, keeping the last column aligned.
            _txtOldYul[ii + 1] = new TextBox() { Location = new Point(copyX, row * rH), Size = new Size(copyW2, 24), Font = numFont, TextAlign = HorizontalAlignment.Right, ReadOnly = true };
            tabBasic.Controls.Add(_txtOldYul[ii + 1]);
            row++;
        }

        // Wire rate calculation and number formatting on each old-price box
        foreach (var ctrl in _txtOld)
        {
            var ctrl2 = ctrl; // capture
            // All eight _txtOld slots were filled above, so each one gets both Rate_LostFocus and
            // the formatting handler.
            ctrl2.LostFocus += Rate_LostFocus;
            ctrl2.Leave += (s2, e2) =>
            {
                // Commas are stripped before FormatNumber, so "1,234" is passed as "1234"; blank
                // or whitespace-only text is left as is.
                var tb = (TextBox)s2;
                // format number display
                if (tb.Text.Trim().Length > 0)
                    tb.Text = FormatNumber(tb.Text.Replace(",", ""));
            };
        }

        // 입수 + 적정재고 + 실사구분
        AddLbl(tabBasic, "입수", lbX, row * rH, btnW);
        // Trace: txtBOXCNT spans 84 to 154, its label starts at 158, and txtANCNT spans 218 to
        // 272, ending at jpW.
        txtBOXCNT.Location = new Point(edX, row * rH); txtBOXCNT.Size = new Size(70, 24); txtBOXCNT.Font = lblFont; txtBOXCNT.TextAlign = HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtBOXCNT);
        AddLbl(tabBasic, "적정재고", edX + 74, row * rH, 60);
        txtANCNT.Location = new Point(edX + 134, row * rH); txtANCNT.Size = new Size(54, 24); txtANCNT.Font = lblFont; txtANCNT.TextAlign = HorizontalAlignment.Right;
        tabBasic.Controls.Add(txtANCNT);
        AddLbl(tabBasic, "실사구분", jpW, row * rH, fmLbW);
        // DropDownList limits the choice to the list items, while cboOrGb below uses DropDown and
        // also accepts typed text.
        cboSilsa.Location = new Point(rightX0, row * rH); cboSilsa.Size = new Size(fmW, 24); cboSilsa.Font = lblFont; cboSilsa.DropDownStyle = ComboBoxStyle.DropDownList;
        tabBasic.Controls.Add(cboSilsa);
        row++;

        // 거래구분 + 과세 + 주문구분
        AddLbl(tabBasic, "거래구분", lbX, row * rH, btnW);
        cboStop.Location = new Point(edX, row * rH); cboStop.Size = new Size(70, 24); cboStop.Font = lblFont; cboStop.DropDownStyle = ComboBoxStyle.DropDownList;
        tabBasic.Controls.Add(cboStop);
        AddLbl(tabBasic, "과세구분", edX + 74, row * rH, 60);
        cboVat.Location = new Point(edX + 134, row * rH); cboVat.Size = new Size(54, 24); cboVat.Font = lblFont; cboVat.DropDownStyle = ComboBoxStyle.DropDownList;
        tabBasic.Controls.Add(cboVat);
        AddLbl(tabBasic, "주문구분", jpW, row * rH, fmLbW);
        cboOrGb.Location = new Point(rightX0, row * rH); cboOrGb.Size = new Size(fmW, 24); cboOrGb.Font = lblFont; cboOrGb.DropDownStyle = ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboOrGb);
        row++;

        // 담당구역(DSLOT) + 위치(LOT)
        AddLbl(tabBasic, "담당구역", lbX, row * rH, btnW);
        // Name combos are visible and editable; the matching code combos are kept hidden beside
        // them.
        cboDsLotNm.Location = new Point(edX, row * rH); cboDsLotNm.Size = new Size(jpEdW, 24); cboDsLotNm.Font = lblFont; cboDsLotNm.DropDownStyle = ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboDsLotNm);
        cboDsLotCd.Visible = false; tabBasic.Controls.Add(cboDsLotCd);
        AddLbl(tabBasic, "위치", jpW, row * rH, fmLbW);
        cboLotNm.Location = new Point(rightX0, row * rH); cboLotNm.Size = new Size(fmW, 24); cboLotNm.Font = lblFont; cboLotNm.DropDownStyle = ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboLotNm);
        cboLotCd.Visible = false; tabBasic.Controls.Add(cboLotCd);
        row++;

        // 분류(대/중/소)
        int catW = (jpNmW - 8) / 3;
        // (376 - 8) / 3 = 122 by integer division; the 8 pixels are two 4-pixel gaps between the
        // three combos.
        int catLbW = 56;
        // catX1 = 84 + 122 + 4 = 210 and catX2 = 336; after a 56-pixel label each of the two later
        // combos is 66 wide, and the last one ends at 458.
        int catX1 = edX + catW + 4;
        int catX2 = catX1 + catW + 4;
        AddLbl(tabBasic, "대분류", lbX, row * rH, btnW);
        cboDSNM.Location = new Point(edX, row * rH); cboDSNM.Size = new Size(catW, 24); cboDSNM.Font = lblFont; cboDSNM.DropDownStyle = ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboDSNM);
        cboDSCD.Visible = false; tabBasic.Controls.Add(cboDSCD);
        AddLbl(tabBasic, "중분류", catX1, row * rH, catLbW);
        cboJSNM.Location = new Point(catX1 + catLbW, row * rH); cboJSNM.Size = new Size(catW - catLbW, 24); cboJSNM.Font = lblFont; cboJSNM.DropDownStyle = ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboJSNM);
        cboJSCD.Visible = false; tabBasic.Controls.Add(cboJSCD);
        AddLbl(tabBasic, "소분류", catX2, row * rH, catLbW);
        cboSSNM.Location = new Point(catX2 + catLbW, row * rH); cboSSNM.Size = new Size(catW - catLbW, 24); cboSSNM.Font = lblFont; cboSSNM.DropDownStyle = ComboBoxStyle.DropDown;
        tabBasic.Controls.Add(cboSSNM);
        cboSSCD.Visible = false; tabBasic.Controls.Add(cboSSCD);
        row++;

        // 실중량 + 라벨발행
        AddLbl(tabBasic, "실중량", lbX, row * rH, btnW);
        // Width catW (122) matches the 대분류 combo above it.
        txtKG.Location = new Point(edX, row * rH); txtKG.Size = new Size(catW, 24); txtKG.Font = lblFont; txtKG.TextAlign = HorizontalAlignment.Right;
        // Auto-format kg on leave
        txtKG.Leave += (s2, e2) =>
        {
            // Unlike the price boxes, the raw text including any commas is passed to FormatKg;
            // empty text is skipped.
            if (txtKG.Text.Trim().Length > 0)
                txtKG.Text = FormatKg(txtKG.Text);
        };
        tabBasic.Controls.Add(txtKG);
        AddLbl(tabBasic, "라벨", catX1, row * rH, catLbW);
        // Placed at 266 with width 66, in the same column as the 중분류 combo.
        cboLabel.Location = new Point(catX1 + catLbW, row * rH); cboLabel.Size = new Size(catW - catLbW, 24);
        row++;

        // 매입처 + 매입처1
        int custW = 60;
        // 376 - 60 = 316, so the name box runs from 84 to 400 and the read-only code box from 400
        // to 460.
        int txW = jpNmW - custW;
        AddLbl(tabBasic, "매입처", lbX, row * rH, btnW);
        txtCust.Location = new Point(edX, row * rH); txtCust.Size = new Size(txW, 24); txtCust.Font = lblFont;
        tabBasic.Controls.Add(txtCust);
        txtCode.Location = new Point(edX + txW, row * rH); txtCode.Size = new Size(custW, 24); txtCode.Font = lblFont; txtCode.ReadOnly = true;
        tabBasic.Controls.Add(txtCode);
        row++;
        AddLbl(tabBasic, "매입처1", lbX, row * rH, btnW);
        txtCust1.Location = new Point(edX, row * rH); txtCust1.Size = new Size(txW, 24); txtCust1.Font = lblFont;
        tabBasic.Controls.Add(txtCust1);
        txtCode1.Location = new Point(edX + txW, row * rH); txtCode1.Size = new Size(custW, 24); txtCode1.Font = lblFont; txtCode1.ReadOnly = true;
        tabBasic.Controls.Add(txtCode1);
        row++;

        // Hidden controls wired but invisible
        foreach (Control ctrl in new Control[] {
            cboSuGbNm, cboSuGbCd, cboPNm1, cboPCD1, cboPNm2, cboPCd2, txtSeq, txtMcCode,
            txtLife, cboLife, cboPojang, cboKeepway1, cboKeepway2, txtCalcul, cboCalcul, txtSortJpNm,
            txtMadeCust, txtMadeCode })
        { ctrl.Visible = false; tabBasic.Controls.Add(ctrl); }

        // Memo
        AddLbl(tabBasic, "참고사항", lbX, row * rH, btnW);
        // The memo is on row 20 at y = 520 and is 120 high, reaching y = 640; AutoScroll lets the
        // tab scroll to it.
        tabBasic.Controls.Add(txtMEMO);
        txtMEMO.Location = new Point(edX, row * rH); txtMEMO.Size = new Size(jpNmW, 120);
    }

    /// <summary>
    /// Lays out the option tab on fixed rows 0 to 5, using literal row multipliers instead of a
    /// counter.
    /// </summary>
    private void SetupTabOption()
    {
        tabOption.BackColor = Color.FromArgb(240, 242, 248);
        tabOption.AutoScroll = true;
        tabOption.Padding = new Padding(4);

        // edX is 88 here, not 84 as on the basic tab, so the two tabs' editor columns differ.
        int lbX = 6, edX = 88, rH = 26;
        int btnW = 78, edW = 80;
        Font cboFont = new Font("굴림", 10F, FontStyle.Bold);

        // Row 0: 수율 / 포인트
        AddLbl(tabOption, "수율", lbX, 0 * rH, btnW);
        txtSuYul.Location = new Point(edX, 0 * rH); txtSuYul.Size = new Size(edW, 22); txtSuYul.Font = cboFont;
        tabOption.Controls.Add(txtSuYul);
        AddLbl(tabOption, "포인트", edX + edW + 4, 0 * rH, 44);
        // The 포인트 label sits at 88 + 80 + 4 = 172 and is 44 wide, which puts the box at 220.
        txtPoint.Location = new Point(edX + edW + 4 + 48, 0 * rH); txtPoint.Size = new Size(edW, 22); txtPoint.Font = cboFont;
        tabOption.Controls.Add(txtPoint);

        // Row 1: 단가구분
        AddLbl(tabOption, "단가구분", lbX, 1 * rH, btnW);
        cboDanGb.Location = new Point(edX, 1 * rH); cboDanGb.Size = new Size(60, 22); cboDanGb.Font = cboFont;
        cboDanGb.DropDownStyle = ComboBoxStyle.DropDownList;
        tabOption.Controls.Add(cboDanGb);

        // Row 2: 공용 + 변경 on same row
        chkGong.Text = "공용";
        chkGong.Location = new Point(edX, 2 * rH); chkGong.Size = new Size(60, 22); chkGong.Font = cboFont;
        tabOption.Controls.Add(chkGong);
        chkChange.Text = "변경";
        chkChange.Location = new Point(edX + 66, 2 * rH); chkChange.Size = new Size(60, 22); chkChange.Font = cboFont;
        tabOption.Controls.Add(chkChange);

        // Row 3: 시작일 / 종료일
        AddLbl(tabOption, "시작일", lbX, 3 * rH, btnW);
        mskStYmd.Location = new Point(edX, 3 * rH); mskStYmd.Size = new Size(80, 22); mskStYmd.Font = cboFont;
        // Each of the four date boxes is limited to eight characters.
        mskStYmd.MaxLength = 8;
        tabOption.Controls.Add(mskStYmd);
        AddLbl(tabOption, "종료일", edX + 86, 3 * rH, 44);
        mskEdYmd.Location = new Point(edX + 134, 3 * rH); mskEdYmd.Size = new Size(80, 22); mskEdYmd.Font = cboFont;
        mskEdYmd.MaxLength = 8;
        tabOption.Controls.Add(mskEdYmd);

        // Row 4: 거래시작일 / 거래종료일
        AddLbl(tabOption, "거래시작일", lbX, 4 * rH, btnW);
        mskdealStYmd.Location = new Point(edX, 4 * rH); mskdealStYmd.Size = new Size(80, 22); mskdealStYmd.Font = cboFont;
        mskdealStYmd.MaxLength = 8;
        tabOption.Controls.Add(mskdealStYmd);
        AddLbl(tabOption, "거래종료일", edX + 86, 4 * rH, 66);
        // The 66-pixel label is wider than 종료일's 44, so this box starts at 244 rather than 222.
        mskdealEdYmd.Location = new Point(edX + 156, 4 * rH); mskdealEdYmd.Size = new Size(80, 22); mskdealEdYmd.Font = cboFont;
        mskdealEdYmd.MaxLength = 8;
        tabOption.Controls.Add(mskdealEdYmd);

        // Row 5: 최종거래일 (read-only)
        AddLbl(tabOption, "최종거래일", lbX, 5 * rH, btnW);
        txtLastYmd.Location = new Point(edX, 5 * rH); txtLastYmd.Size = new Size(80, 22); txtLastYmd.Font = cboFont;
        // Shown for reference only; the user cannot edit it.
        txtLastYmd.ReadOnly = true;
        tabOption.Controls.Add(txtLastYmd);
    }
}

namespace SylaFen.Tests.Misc;

/// <summary>Rows of one business day (today) for the report screens of part MISC: two products, a sales and a
/// purchase customer, the day's sales and purchase lines, the daily summary rows and tax invoices.</summary>
internal static class MiscData
{
    /// <summary>
    /// The same yyyyMMdd form that the ymd columns below hold.
    /// </summary>
    public static string Today => DateTime.Today.ToString("yyyyMMdd");

    public static void InsertDay()
    {
        var p = new { D = Today, M = DateTime.Today.ToString("yyyyMM") + "00" };
        // Department B1 and car K1, which customers and lines refer to through buse and
        // car/center.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','P','B1','영업1부'), ('0001','C','K1','1호차')");
        // P1 is taxed with 10 per box, P2 is exempt with 5 per box. Both are supplied by V1, so
        // purchase screens find them.
        TestDb.Exec(@"INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, vat_020, stop_020, sort1_020, sort2_020, sort3_020, custcd_020, eagaa_020, eagab_020, boxgaa_020, boxgab_020, eabarcode_020)
                      VALUES ('P1','사과','10kg','BOX',10,'과세','거래','01','01','01','V1',1000,1100,10000,11000,'8800000000011'),
                             ('P2','배','5kg','BOX',5,'면세','거래','01','01','02','V1',2000,2200,10000,11000,'8800000000028')");
        TestDb.Exec(@"INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, name_030, custgb_030, buse_030, car_030, sacd_030, taxno_030, stop_030, gbvat_030)
                      VALUES ('0001','C1','가게1','김가게','매출처','B1','K1','QUATAFEN','1018100001','거래','과세'),
                             ('0001','V1','농장1','이농부','매입처','B1','K1','QUATAFEN','1018100002','거래','과세')");
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, buse_050) VALUES ('0001','QUATAFEN','관리자','B1')");
        // P1 is sold as one box at 10,000 + 1,000 VAT, costing 8,000. P2 is sold as 5 singles ×
        // 2,000 = 10,000, exempt, costing 7,500. Sales total 20,000 + 1,000 = 21,000.
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, boxqty_120, eaqty_120, cnt_120, slboxga_120, sleaga_120, ibeaga_120, amt_120, vat_120, hap_120, ibhap_120, vatgb_120, gubun_120, buse_120, center_120)
                      VALUES ('0001',@D,'C1','1',1,'P1',1,0,10,10000,1000,800,10000,1000,11000,8000,'과세','매출','B1','K1'),
                             ('0001',@D,'C1','1',2,'P2',0,5,NULL,0,2000,1500,10000,0,10000,7500,'면세','매출','B1','K1')", p);
        // Two boxes of 10 at 800 each: 16,000 + 1,600 VAT = 17,600.
        TestDb.Exec(@"INSERT INTO WJ110 (saup_110, ymd_110, custcd_110, junno_110, seq_110, jpcd_110, boxqty_110, eaqty_110, cnt_110, eaga_110, amt_110, vat_110, hap_110, vatgb_110, gubun_110, center_110)
                      VALUES ('0001',@D,'V1','1',1,'P1',2,0,10,800,16000,1600,17600,'과세','매입','K1')", p);
        // The daily summary matches the lines above: C1 sold 21,000 with 5,000 paid in cash, and
        // V1 supplied 17,600.
        TestDb.Exec(@"INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slamt_320, slvat_320, slhap_320, slcash_320, ibamt_320, ibvat_320, ibhap_320, ibcash_320)
                      VALUES ('0001','C1',@D,20000,1000,21000,5000,0,0,0,0), ('0001','V1',@D,0,0,0,0,16000,1600,17600,0)", p);
        // custcd1 is the selling side and custcd2 the buying side: 0001 to C1 is a sale, V1 to
        // 0001 a purchase.
        TestDb.Exec(@"INSERT INTO WJ230 (saup_230, ymd_230, custcd1_230, custcd2_230, no_230, seq_230, jpnm_230, cnt_230, danga_230, amt_230, vat_230, hap_230, gubun_230)
                      VALUES ('0001',@D,'0001','C1',1,1,'사과',1,10000,10000,1000,11000,'과세')", p);
        TestDb.Exec(@"INSERT INTO WJ240 (saup_240, ymd_240, custcd1_240, custcd2_240, no_240, seq_240, jpnm_240, cnt_240, danga_240, amt_240, vat_240, hap_240)
                      VALUES ('0001',@D,'V1','0001',1,1,'사과',2,8000,16000,1600,17600)", p);
    }
}

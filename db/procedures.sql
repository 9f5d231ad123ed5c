-- SylaFen database procedures for the SQL Server stand-in (stubs/SqlClient): the production database's own
-- stored procedures that the program EXECs, in their plainest working form. Each is
--   CREATE PROCEDURE name @p1 TYPE, @p2 TYPE, ...
--   AS
--   statement; statement; ...            (T-SQL the stand-in rewrites as it does the program's own commands)
--   GO
-- The EXEC's arguments bind to the parameters in order; a body may EXEC another procedure of this file.

-- customer summaries (WJ320/CAR320), customer and slip stamps (WJ030, WJ120/CAR120)
-- pg_WJ320_day: the rows of WJ320 for the days @stymd..@edymd (never a month's day-00 carried balance) of customer @custcd
-- ('' = every customer) rebuilt from that saup's slips and money, as the readers sum them (balance = slhap + slbphap
-- - slcash - slcard - slbank - slbill - slhalin, the same on the ib side): sales lines WJ120 (반품 lines in slbp*, with
-- their own minus sign), slwonhap the lines' cost ibhap_120; collections WJ140 (cash/card/bank/halin) and received bills
-- WJ150 '입금' (slbill); purchase lines WJ110 (반품 in ibbphap); payments WJ130 and the other WJ150 bills (ibbill).
-- pg_WJ320_summary (one day, one customer) and pg_WJ320_recovery (a range, every customer) run it.
CREATE PROCEDURE pg_WJ320_day @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
DELETE FROM WJ320 WHERE saup_320 = @saup AND ymd_320 BETWEEN @stymd AND @edymd AND SUBSTRING(ymd_320,7,2) <> '00' AND (@custcd = '' OR custcd_320 = @custcd);
INSERT INTO WJ320 (saup_320, ymd_320, custcd_320, slamt_320, slvat_320, slhap_320, slbpamt_320, slbpvat_320, slbphap_320, slwonhap_320,
    slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320, ibamt_320, ibvat_320, ibhap_320, ibbphap_320,
    ibcash_320, ibcard_320, ibbank_320, ibbill_320, ibhalin_320, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, ymd, custcd, ISNULL(SUM(slamt),0), ISNULL(SUM(slvat),0), ISNULL(SUM(slhap),0), ISNULL(SUM(bpamt),0), ISNULL(SUM(bpvat),0),
    ISNULL(SUM(bphap),0), ISNULL(SUM(won),0), ISNULL(SUM(slcash),0), ISNULL(SUM(slcard),0), ISNULL(SUM(slbank),0), ISNULL(SUM(slbill),0),
    ISNULL(SUM(slhalin),0), ISNULL(SUM(ibamt),0), ISNULL(SUM(ibvat),0), ISNULL(SUM(ibhap),0), ISNULL(SUM(ibbphap),0), ISNULL(SUM(ibcash),0),
    ISNULL(SUM(ibcard),0), ISNULL(SUM(ibbank),0), ISNULL(SUM(ibbill),0), ISNULL(SUM(ibhalin),0),
    @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT ymd_120 AS ymd, custcd_120 AS custcd,
               CASE WHEN RTRIM(gubun_120) = '반품' THEN 0 ELSE amt_120 END AS slamt, CASE WHEN RTRIM(gubun_120) = '반품' THEN 0 ELSE vat_120 END AS slvat,
               CASE WHEN RTRIM(gubun_120) = '반품' THEN 0 ELSE hap_120 END AS slhap, CASE WHEN RTRIM(gubun_120) = '반품' THEN amt_120 ELSE 0 END AS bpamt,
               CASE WHEN RTRIM(gubun_120) = '반품' THEN vat_120 ELSE 0 END AS bpvat, CASE WHEN RTRIM(gubun_120) = '반품' THEN hap_120 ELSE 0 END AS bphap,
               ibhap_120 AS won, 0 AS slcash, 0 AS slcard, 0 AS slbank, 0 AS slbill, 0 AS slhalin,
               0 AS ibamt, 0 AS ibvat, 0 AS ibhap, 0 AS ibbphap, 0 AS ibcash, 0 AS ibcard, 0 AS ibbank, 0 AS ibbill, 0 AS ibhalin
          FROM WJ120 WHERE saup_120 = @saup AND ymd_120 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_120 = @custcd)
        UNION ALL
        SELECT ymd_140, custcd_140, 0, 0, 0, 0, 0, 0, 0, cash_140, card_140, bank_140, 0, halin_140, 0, 0, 0, 0, 0, 0, 0, 0, 0
          FROM WJ140 WHERE saup_140 = @saup AND ymd_140 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_140 = @custcd)
        UNION ALL
        SELECT ymd_150, custcd_150, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, CASE WHEN gbkum_150 = '입금' THEN kum_150 ELSE 0 END, 0,
               0, 0, 0, 0, 0, 0, 0, CASE WHEN gbkum_150 = '입금' THEN 0 ELSE kum_150 END, 0
          FROM WJ150 WHERE saup_150 = @saup AND ymd_150 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_150 = @custcd)
        UNION ALL
        SELECT ymd_110, custcd_110, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
               CASE WHEN RTRIM(gubun_110) = '반품' THEN 0 ELSE amt_110 END, CASE WHEN RTRIM(gubun_110) = '반품' THEN 0 ELSE vat_110 END,
               CASE WHEN RTRIM(gubun_110) = '반품' THEN 0 ELSE hap_110 END, CASE WHEN RTRIM(gubun_110) = '반품' THEN hap_110 ELSE 0 END, 0, 0, 0, 0, 0
          FROM WJ110 WHERE saup_110 = @saup AND ymd_110 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_110 = @custcd)
        UNION ALL
        SELECT ymd_130, custcd_130, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, cash_130, card_130, bank_130, 0, halin_130
          FROM WJ130 WHERE saup_130 = @saup AND ymd_130 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_130 = @custcd)) a
 WHERE SUBSTRING(ymd,7,2) <> '00'
 GROUP BY ymd, custcd;
GO

CREATE PROCEDURE pg_WJ320_summary @saup VARCHAR(20), @ymd VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
EXEC pg_WJ320_day @saup, @ymd, @ymd, @custcd, @user;
GO

CREATE PROCEDURE pg_WJ320_recovery @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_WJ320_day @saup, @stymd, @edymd, '', @user;
GO

-- pg_CAR320_day: the same for the car business (CAR120 sales, CAR140 collections, CAR150 bills, CAR110 purchases); the car
-- tables hold no payments of their own, so ibcash/ibcard/ibbank/ibhalin are 0
CREATE PROCEDURE pg_CAR320_day @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
DELETE FROM CAR320 WHERE saup_320 = @saup AND ymd_320 BETWEEN @stymd AND @edymd AND SUBSTRING(ymd_320,7,2) <> '00' AND (@custcd = '' OR custcd_320 = @custcd);
INSERT INTO CAR320 (saup_320, ymd_320, custcd_320, slamt_320, slvat_320, slhap_320, slbpamt_320, slbpvat_320, slbphap_320, slwonhap_320,
    slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320, ibamt_320, ibvat_320, ibhap_320, ibbphap_320,
    ibcash_320, ibcard_320, ibbank_320, ibbill_320, ibhalin_320, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, ymd, custcd, ISNULL(SUM(slamt),0), ISNULL(SUM(slvat),0), ISNULL(SUM(slhap),0), ISNULL(SUM(bpamt),0), ISNULL(SUM(bpvat),0),
    ISNULL(SUM(bphap),0), ISNULL(SUM(won),0), ISNULL(SUM(slcash),0), ISNULL(SUM(slcard),0), ISNULL(SUM(slbank),0), ISNULL(SUM(slbill),0),
    ISNULL(SUM(slhalin),0), ISNULL(SUM(ibamt),0), ISNULL(SUM(ibvat),0), ISNULL(SUM(ibhap),0), ISNULL(SUM(ibbphap),0), 0, 0, 0,
    ISNULL(SUM(ibbill),0), 0, @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT ymd_120 AS ymd, custcd_120 AS custcd,
               CASE WHEN RTRIM(gubun_120) = '반품' THEN 0 ELSE amt_120 END AS slamt, CASE WHEN RTRIM(gubun_120) = '반품' THEN 0 ELSE vat_120 END AS slvat,
               CASE WHEN RTRIM(gubun_120) = '반품' THEN 0 ELSE hap_120 END AS slhap, CASE WHEN RTRIM(gubun_120) = '반품' THEN amt_120 ELSE 0 END AS bpamt,
               CASE WHEN RTRIM(gubun_120) = '반품' THEN vat_120 ELSE 0 END AS bpvat, CASE WHEN RTRIM(gubun_120) = '반품' THEN hap_120 ELSE 0 END AS bphap,
               ibhap_120 AS won, 0 AS slcash, 0 AS slcard, 0 AS slbank, 0 AS slbill, 0 AS slhalin, 0 AS ibamt, 0 AS ibvat, 0 AS ibhap, 0 AS ibbphap, 0 AS ibbill
          FROM CAR120 WHERE saup_120 = @saup AND ymd_120 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_120 = @custcd)
        UNION ALL
        SELECT ymd_140, custcd_140, 0, 0, 0, 0, 0, 0, 0, cash_140, card_140, bank_140, 0, halin_140, 0, 0, 0, 0, 0
          FROM CAR140 WHERE saup_140 = @saup AND ymd_140 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_140 = @custcd)
        UNION ALL
        SELECT ymd_150, custcd_150, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, CASE WHEN gbkum_150 = '입금' THEN kum_150 ELSE 0 END, 0,
               0, 0, 0, 0, CASE WHEN gbkum_150 = '입금' THEN 0 ELSE kum_150 END
          FROM CAR150 WHERE saup_150 = @saup AND ymd_150 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_150 = @custcd)
        UNION ALL
        SELECT ymd_110, custcd_110, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
               CASE WHEN RTRIM(gubun_110) = '반품' THEN 0 ELSE amt_110 END, CASE WHEN RTRIM(gubun_110) = '반품' THEN 0 ELSE vat_110 END,
               CASE WHEN RTRIM(gubun_110) = '반품' THEN 0 ELSE hap_110 END, CASE WHEN RTRIM(gubun_110) = '반품' THEN hap_110 ELSE 0 END, 0
          FROM CAR110 WHERE saup_110 = @saup AND ymd_110 BETWEEN @stymd AND @edymd AND (@custcd = '' OR custcd_110 = @custcd)) a
 WHERE SUBSTRING(ymd,7,2) <> '00'
 GROUP BY ymd, custcd;
GO

CREATE PROCEDURE pg_CAR320_summary @saup VARCHAR(20), @ymd VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
EXEC pg_CAR320_day @saup, @ymd, @ymd, @custcd, @user;
GO

CREATE PROCEDURE pg_CAR320_recovery @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_CAR320_day @saup, @stymd, @edymd, '', @user;
GO

-- pg_WJ030_ymd: the customer's 거래시작일 (stymd_030, shown by frmDN0030 and frmCUST01), where still blank, stamped with
-- its first dealing day in the slips and money ('1' after money, '2' after slips are saved: the first day is the same)
CREATE PROCEDURE pg_WJ030_ymd @saup VARCHAR(20), @gb VARCHAR(10), @custcd VARCHAR(20), @user VARCHAR(50)
AS
UPDATE WJ030 SET stymd_030 = (SELECT MIN(ymd) FROM (SELECT ymd_120 AS ymd FROM WJ120 WHERE saup_120 = @saup AND custcd_120 = @custcd
        UNION ALL SELECT ymd_110 FROM WJ110 WHERE saup_110 = @saup AND custcd_110 = @custcd
        UNION ALL SELECT ymd_140 FROM WJ140 WHERE saup_140 = @saup AND custcd_140 = @custcd
        UNION ALL SELECT ymd_130 FROM WJ130 WHERE saup_130 = @saup AND custcd_130 = @custcd) a)
 WHERE saup_030 = @saup AND custcd_030 = @custcd AND ISNULL(stymd_030,'') = '';
GO

-- pg_WJ120_buse: the day's slip lines of the customer ('' = every customer) stamped with the customer's delivery
-- department (car_120 = car_030, which frmDELI005/frmDELI009 filter on) and, where the line has none, its sales department
CREATE PROCEDURE pg_WJ120_buse @saup VARCHAR(20), @gb VARCHAR(10), @ymd VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
UPDATE WJ120 SET car_120 = (SELECT car_030 FROM WJ030 WHERE saup_030 = saup_120 AND custcd_030 = custcd_120),
    buse_120 = CASE WHEN ISNULL(buse_120,'') = '' THEN (SELECT buse_030 FROM WJ030 WHERE saup_030 = saup_120 AND custcd_030 = custcd_120) ELSE buse_120 END
 WHERE saup_120 = @saup AND ymd_120 = @ymd AND (ISNULL(@custcd,'') = '' OR custcd_120 = @custcd);
GO

-- pg_WJ120_center: the lines of the range that carry no center (sales WJ120, purchases WJ110) stamped with the customer's
-- center (center_030, the slip screens' default), so the stock rebuilt after it counts them; @center '' = every center
CREATE PROCEDURE pg_WJ120_center @gb VARCHAR(10), @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @center VARCHAR(20), @user VARCHAR(50)
AS
UPDATE WJ120 SET center_120 = (SELECT center_030 FROM WJ030 WHERE saup_030 = saup_120 AND custcd_030 = custcd_120)
 WHERE saup_120 = @saup AND ymd_120 BETWEEN @stymd AND @edymd AND ISNULL(center_120,'') = ''
   AND (ISNULL(@center,'') = '' OR custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @saup AND center_030 = @center));
UPDATE WJ110 SET center_110 = (SELECT center_030 FROM WJ030 WHERE saup_030 = saup_110 AND custcd_030 = custcd_110)
 WHERE saup_110 = @saup AND ymd_110 BETWEEN @stymd AND @edymd AND ISNULL(center_110,'') = ''
   AND (ISNULL(@center,'') = '' OR custcd_110 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @saup AND center_030 = @center));
GO

-- the HQ database's own (frmDNTT1800 calls it through the linked server with no business code): the same stamp for every business
CREATE PROCEDURE QUATAFEN_SOLVIDEX.dbo.pg_WJ120_center @gb VARCHAR(10), @stymd VARCHAR(8), @edymd VARCHAR(8), @center VARCHAR(20), @user VARCHAR(50)
AS
UPDATE WJ120 SET center_120 = (SELECT center_030 FROM WJ030 WHERE saup_030 = saup_120 AND custcd_030 = custcd_120)
 WHERE ymd_120 BETWEEN @stymd AND @edymd AND ISNULL(center_120,'') = ''
   AND (ISNULL(@center,'') = '' OR custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = saup_120 AND center_030 = @center));
UPDATE WJ110 SET center_110 = (SELECT center_030 FROM WJ030 WHERE saup_030 = saup_110 AND custcd_030 = custcd_110)
 WHERE ymd_110 BETWEEN @stymd AND @edymd AND ISNULL(center_110,'') = ''
   AND (ISNULL(@center,'') = '' OR custcd_110 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = saup_110 AND center_030 = @center));
GO

-- pg_WJ120_vatgb: the lines of the range that carry no 과세/면세 kind stamped with their product's (vat_020), as the tax
-- summaries after it and the slip totals (SaleSumPanel: blank counts as 과세) read it; @buse '' = every department
CREATE PROCEDURE pg_WJ120_vatgb @gb VARCHAR(10), @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @buse VARCHAR(20), @user VARCHAR(50)
AS
UPDATE WJ120 SET vatgb_120 = (SELECT CASE WHEN vat_020 = '면세' THEN '면세' ELSE '과세' END FROM WJ020 WHERE jpcd_020 = jpcd_120)
 WHERE saup_120 = @saup AND ymd_120 BETWEEN @stymd AND @edymd AND ISNULL(vatgb_120,'') = '' AND (ISNULL(@buse,'') = '' OR buse_120 = @buse);
UPDATE WJ110 SET vatgb_110 = (SELECT CASE WHEN vat_020 = '면세' THEN '면세' ELSE '과세' END FROM WJ020 WHERE jpcd_020 = jpcd_110)
 WHERE saup_110 = @saup AND ymd_110 BETWEEN @stymd AND @edymd AND ISNULL(vatgb_110,'') = '' AND (ISNULL(@buse,'') = '' OR buse_110 = @buse);
GO

-- the car twins (saup before the kind, as frmCARMAGAM calls them): CAR120 lines from CAR030's center, WJ020's tax kind
CREATE PROCEDURE pg_CAR120_center @saup VARCHAR(20), @gb VARCHAR(10), @stymd VARCHAR(8), @edymd VARCHAR(8), @center VARCHAR(20), @user VARCHAR(50)
AS
UPDATE CAR120 SET center_120 = (SELECT center_030 FROM CAR030 WHERE saup_030 = saup_120 AND custcd_030 = custcd_120)
 WHERE saup_120 = @saup AND ymd_120 BETWEEN @stymd AND @edymd AND ISNULL(center_120,'') = ''
   AND (ISNULL(@center,'') = '' OR custcd_120 IN (SELECT custcd_030 FROM CAR030 WHERE saup_030 = @saup AND center_030 = @center));
GO

CREATE PROCEDURE pg_CAR120_vatgb @saup VARCHAR(20), @gb VARCHAR(10), @stymd VARCHAR(8), @edymd VARCHAR(8), @buse VARCHAR(20), @user VARCHAR(50)
AS
UPDATE CAR120 SET vatgb_120 = (SELECT CASE WHEN vat_020 = '면세' THEN '면세' ELSE '과세' END FROM WJ020 WHERE jpcd_020 = jpcd_120)
 WHERE saup_120 = @saup AND ymd_120 BETWEEN @stymd AND @edymd AND ISNULL(vatgb_120,'') = '' AND (ISNULL(@buse,'') = '' OR buse_120 = @buse);
UPDATE CAR110 SET vatgb_110 = (SELECT CASE WHEN vat_020 = '면세' THEN '면세' ELSE '과세' END FROM WJ020 WHERE jpcd_020 = jpcd_110)
 WHERE saup_110 = @saup AND ymd_110 BETWEEN @stymd AND @edymd AND ISNULL(vatgb_110,'') = '';
GO



-- daily stock (WJ310/CAR310)
-- WJ310: one row a day, business place, center and product; quantities in units (box × count + pieces) in the ea
-- columns, signed as the slips store them (returns negative), so that current stock = ibgo + ibbp - sale - slbp +
-- mvibgo - mvchulgo + silsa (eahun_310, computed by the table) summed from the month's yyyymm00 row, as the readers
-- sum it; the box columns stay 0, as in the rows frmDN3100 and the count confirmations write.
-- pg_WJ310_rebuild: the rows of a range rebuilt from purchases (WJ110: 반품 = ibbp, else ibgo), sales (WJ120:
-- 반품 = slbp, else sale), moves (WJ160: mvibgo at tocenter, mvchulgo at frcenter) and the confirmed count
-- differences (WJ190.buea_190, which the confirmations also write to easilsa_310); '' = every saup/center/product.
CREATE PROCEDURE pg_WJ310_rebuild @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @center VARCHAR(20), @jpcd VARCHAR(20), @user VARCHAR(50)
AS
DELETE FROM WJ310 WHERE (ISNULL(@saup,'') = '' OR saup_310 = @saup) AND ymd_310 BETWEEN @stymd AND @edymd
   AND (ISNULL(@center,'') = '' OR center_310 = @center) AND (ISNULL(@jpcd,'') = '' OR jpcd_310 = @jpcd);
INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, boxibgo_310, eaibgo_310, boxibbp_310, eaibbp_310, boxsale_310, easale_310,
       boxslbp_310, easlbp_310, boxmvibgo_310, eamvibgo_310, boxmvchulgo_310, eamvchulgo_310, boxsilsa_310, easilsa_310,
       sys_user, sys_insert, sys_update, sys_delete)
SELECT saup, ymd, center, jpcd, 0, SUM(CASE WHEN kind = 'ibgo' THEN qty ELSE 0 END), 0, SUM(CASE WHEN kind = 'ibbp' THEN qty ELSE 0 END),
       0, SUM(CASE WHEN kind = 'sale' THEN qty ELSE 0 END), 0, SUM(CASE WHEN kind = 'slbp' THEN qty ELSE 0 END),
       0, SUM(CASE WHEN kind = 'mvibgo' THEN qty ELSE 0 END), 0, SUM(CASE WHEN kind = 'mvchulgo' THEN qty ELSE 0 END),
       0, SUM(CASE WHEN kind = 'silsa' THEN qty ELSE 0 END),
       @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT saup_110 AS saup, ymd_110 AS ymd, center_110 AS center, jpcd_110 AS jpcd, CASE WHEN gubun_110 = '반품' THEN 'ibbp' ELSE 'ibgo' END AS kind,
               ISNULL(boxqty_110,0) * ISNULL(cnt_110, ISNULL((SELECT MAX(cnt_020) FROM WJ020 WHERE jpcd_020 = jpcd_110),1)) + ISNULL(eaqty_110,0) AS qty FROM WJ110
        UNION ALL
        SELECT saup_120, ymd_120, center_120, jpcd_120, CASE WHEN gubun_120 = '반품' THEN 'slbp' ELSE 'sale' END,
               ISNULL(boxqty_120,0) * ISNULL(cnt_120, ISNULL((SELECT MAX(cnt_020) FROM WJ020 WHERE jpcd_020 = jpcd_120),1)) + ISNULL(eaqty_120,0) FROM WJ120
        UNION ALL
        SELECT saup_160, ymd_160, tocenter_160, jpcd_160, 'mvibgo',
               ISNULL(boxqty_160,0) * ISNULL(cnt_160, ISNULL((SELECT MAX(cnt_020) FROM WJ020 WHERE jpcd_020 = jpcd_160),1)) + ISNULL(eaqty_160,0) FROM WJ160
        UNION ALL
        SELECT saup_160, ymd_160, frcenter_160, jpcd_160, 'mvchulgo',
               ISNULL(boxqty_160,0) * ISNULL(cnt_160, ISNULL((SELECT MAX(cnt_020) FROM WJ020 WHERE jpcd_020 = jpcd_160),1)) + ISNULL(eaqty_160,0) FROM WJ160
        UNION ALL
        SELECT saup_190, ymd_190, center_190, jpcd_190, 'silsa', ISNULL(buea_190,0) FROM WJ190) a
 WHERE (ISNULL(@saup,'') = '' OR saup = @saup) AND ymd BETWEEN @stymd AND @edymd
   AND (ISNULL(@center,'') = '' OR center = @center) AND (ISNULL(@jpcd,'') = '' OR jpcd = @jpcd)
 GROUP BY saup, ymd, center, jpcd
GO

-- the day's rows of one center ('' = every center), after a slip is saved
CREATE PROCEDURE pg_WJ310_summary @saup VARCHAR(20), @ymd VARCHAR(8), @center VARCHAR(20), @user VARCHAR(50)
AS
EXEC pg_WJ310_rebuild @saup, @ymd, @ymd, @center, '', @user
GO

-- the day's row of one product at one center, after a slip line is saved
CREATE PROCEDURE pg_WJ310_sum @saup VARCHAR(20), @ymd VARCHAR(8), @center VARCHAR(20), @jpcd VARCHAR(20), @user VARCHAR(50)
AS
EXEC pg_WJ310_rebuild @saup, @ymd, @ymd, @center, @jpcd, @user
GO

-- every day, center and product of the range (월마감, 정리작업, 재고확정)
CREATE PROCEDURE pg_WJ310_recovery @saup VARCHAR(20), @stymd VARCHAR(8), @edymd VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_WJ310_rebuild @saup, @stymd, @edymd, '', '', @user
GO

-- the head-office database's stock (QUATAFEN_SOLVIDEX, run there by frmDNTT1800's confirmation "the same via the
-- linked server"): its WJ310 rebuilt for every business place of the range
CREATE PROCEDURE pg_TT310_VIEW_recovery @stymd VARCHAR(8), @edymd VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_WJ310_rebuild '', @stymd, @edymd, '', '', @user
GO



-- tax summaries (WJ324/WJ325/WJ350 and CAR) and moves of summary rows from one code to another

-- WJ325 / CAR325: a sales customer's day, its taxable (slamt_325) and exempt (slvat_325: vatgb '면세'; blank and '영세'
-- count as taxable, as SaleSumPanel counts them) sales totals with VAT, and the card, bank and cash collected that day
-- (cashbill_325, 현금영수증: the cash, for which a cash receipt is issued).
CREATE PROCEDURE pg_WJ325_recovery @saup VARCHAR(20), @st VARCHAR(8), @ed VARCHAR(8), @user VARCHAR(50)
AS
DELETE FROM WJ325 WHERE saup_325 = @saup AND ymd_325 BETWEEN @st AND @ed;
INSERT INTO WJ325 (saup_325, ymd_325, custcd_325, slamt_325, slvat_325, card_325, bank_325, cashbill_325, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, ymd, custcd, SUM(gw), SUM(mn), SUM(cd), SUM(bk), SUM(cb), @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT ymd_120 AS ymd, custcd_120 AS custcd, CASE WHEN vatgb_120 = '면세' THEN 0 ELSE ISNULL(hap_120,0) END AS gw,
               CASE WHEN vatgb_120 = '면세' THEN ISNULL(hap_120,0) ELSE 0 END AS mn, 0 AS cd, 0 AS bk, 0 AS cb
          FROM WJ120 WHERE saup_120 = @saup AND ymd_120 BETWEEN @st AND @ed
        UNION ALL
        SELECT ymd_140, custcd_140, 0, 0, ISNULL(card_140,0), ISNULL(bank_140,0), ISNULL(cash_140,0)
          FROM WJ140 WHERE saup_140 = @saup AND ymd_140 BETWEEN @st AND @ed) a
 GROUP BY ymd, custcd;
GO

CREATE PROCEDURE pg_CAR325_recovery @saup VARCHAR(20), @st VARCHAR(8), @ed VARCHAR(8), @user VARCHAR(50)
AS
DELETE FROM CAR325 WHERE saup_325 = @saup AND ymd_325 BETWEEN @st AND @ed;
INSERT INTO CAR325 (saup_325, ymd_325, custcd_325, slamt_325, slvat_325, card_325, bank_325, cashbill_325)
SELECT @saup, ymd, custcd, SUM(gw), SUM(mn), SUM(cd), SUM(bk), SUM(cb)
  FROM (SELECT ymd_120 AS ymd, custcd_120 AS custcd, CASE WHEN vatgb_120 = '면세' THEN 0 ELSE ISNULL(hap_120,0) END AS gw,
               CASE WHEN vatgb_120 = '면세' THEN ISNULL(hap_120,0) ELSE 0 END AS mn, 0 AS cd, 0 AS bk, 0 AS cb
          FROM CAR120 WHERE saup_120 = @saup AND ymd_120 BETWEEN @st AND @ed
        UNION ALL
        SELECT ymd_140, custcd_140, 0, 0, ISNULL(card_140,0), ISNULL(bank_140,0), ISNULL(cash_140,0)
          FROM CAR140 WHERE saup_140 = @saup AND ymd_140 BETWEEN @st AND @ed) a
 GROUP BY ymd, custcd;
GO

-- WJ324 / CAR324: a supplier's day, taxable (ibamt_324) and exempt (ibvat_324) purchase totals with VAT, and the
-- card and bank paid that day (WJ130; the vehicle side keeps no payments, so its card and bank stay 0).
CREATE PROCEDURE pg_WJ324_recovery @saup VARCHAR(20), @st VARCHAR(8), @ed VARCHAR(8), @user VARCHAR(50)
AS
DELETE FROM WJ324 WHERE saup_324 = @saup AND ymd_324 BETWEEN @st AND @ed;
INSERT INTO WJ324 (saup_324, ymd_324, custcd_324, ibamt_324, ibvat_324, card_324, bank_324, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, ymd, custcd, SUM(gw), SUM(mn), SUM(cd), SUM(bk), @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT ymd_110 AS ymd, custcd_110 AS custcd, CASE WHEN vatgb_110 = '면세' THEN 0 ELSE ISNULL(hap_110,0) END AS gw,
               CASE WHEN vatgb_110 = '면세' THEN ISNULL(hap_110,0) ELSE 0 END AS mn, 0 AS cd, 0 AS bk
          FROM WJ110 WHERE saup_110 = @saup AND ymd_110 BETWEEN @st AND @ed
        UNION ALL
        SELECT ymd_130, custcd_130, 0, 0, ISNULL(card_130,0), ISNULL(bank_130,0)
          FROM WJ130 WHERE saup_130 = @saup AND ymd_130 BETWEEN @st AND @ed) a
 GROUP BY ymd, custcd;
GO

CREATE PROCEDURE pg_CAR324_recovery @saup VARCHAR(20), @st VARCHAR(8), @ed VARCHAR(8), @user VARCHAR(50)
AS
DELETE FROM CAR324 WHERE saup_324 = @saup AND ymd_324 BETWEEN @st AND @ed;
INSERT INTO CAR324 (saup_324, ymd_324, custcd_324, ibamt_324, ibvat_324, card_324, bank_324)
SELECT @saup, ymd_110, custcd_110, SUM(CASE WHEN vatgb_110 = '면세' THEN 0 ELSE ISNULL(hap_110,0) END),
       SUM(CASE WHEN vatgb_110 = '면세' THEN ISNULL(hap_110,0) ELSE 0 END), 0, 0
  FROM CAR110 WHERE saup_110 = @saup AND ymd_110 BETWEEN @st AND @ed
 GROUP BY ymd_110, custcd_110;
GO

-- WJ350 / CAR350: a customer's day of exempt sales, the amount the month's bills (계산서) are issued for.
CREATE PROCEDURE pg_WJ350_sum @saup VARCHAR(20), @st VARCHAR(8), @ed VARCHAR(8), @user VARCHAR(50)
AS
DELETE FROM WJ350 WHERE saup_350 = @saup AND ymd_350 BETWEEN @st AND @ed;
INSERT INTO WJ350 (saup_350, ymd_350, custcd_350, amt_350, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, ymd_120, custcd_120, SUM(ISNULL(hap_120,0)), @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM WJ120 WHERE saup_120 = @saup AND ymd_120 BETWEEN @st AND @ed AND vatgb_120 = '면세'
 GROUP BY ymd_120, custcd_120;
GO

CREATE PROCEDURE pg_CAR350_sum @saup VARCHAR(20), @st VARCHAR(8), @ed VARCHAR(8), @user VARCHAR(50)
AS
DELETE FROM CAR350 WHERE saup_350 = @saup AND ymd_350 BETWEEN @st AND @ed;
INSERT INTO CAR350 (saup_350, ymd_350, custcd_350, amt_350)
SELECT @saup, ymd_120, custcd_120, SUM(ISNULL(hap_120,0))
  FROM CAR120 WHERE saup_120 = @saup AND ymd_120 BETWEEN @st AND @ed AND vatgb_120 = '면세'
 GROUP BY ymd_120, custcd_120;
GO

-- Moves (월마감 이월): the closing month's balances, from its day-00 row (@cur, yyyymm00) and its days, written as the
-- next month's day-00 row (@mv): receivable in slhap_320, payable in ibhap_320 (as frmBUY320 writes it), the point
-- total in point_320; the stock (eahun_310) per center and product as the row's eaibgo_310, from which the table
-- computes its eahun_310. '' for the code = every customer / product.
CREATE PROCEDURE pg_WJ320_movecust @saup VARCHAR(20), @cur VARCHAR(8), @mv VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
DELETE FROM WJ320 WHERE saup_320 = @saup AND ymd_320 = @mv AND (@custcd = '' OR custcd_320 = @custcd);
INSERT INTO WJ320 (saup_320, ymd_320, custcd_320, slamt_320, slvat_320, slhap_320, slbpamt_320, slbpvat_320, slbphap_320, slcash_320,
       slcard_320, slbank_320, slbill_320, slhalin_320, slwonhap_320, ibamt_320, ibvat_320, ibhap_320, ibbphap_320, ibcash_320,
       ibcard_320, ibbank_320, ibbill_320, ibhalin_320, point_320, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, @mv, custcd_320, 0, 0, sl, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, ib, 0, 0, 0, 0, 0, 0, pt, @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT custcd_320,
               SUM(ISNULL(slhap_320,0) + ISNULL(slbphap_320,0) - ISNULL(slcash_320,0) - ISNULL(slcard_320,0) - ISNULL(slbank_320,0) - ISNULL(slbill_320,0) - ISNULL(slhalin_320,0)) AS sl,
               SUM(ISNULL(ibhap_320,0) + ISNULL(ibbphap_320,0) - ISNULL(ibcash_320,0) - ISNULL(ibcard_320,0) - ISNULL(ibbank_320,0) - ISNULL(ibbill_320,0) - ISNULL(ibhalin_320,0)) AS ib,
               SUM(ISNULL(point_320,0)) AS pt
          FROM WJ320 WHERE saup_320 = @saup AND ymd_320 >= @cur AND ymd_320 < @mv AND (@custcd = '' OR custcd_320 = @custcd)
         GROUP BY custcd_320) a
 WHERE sl <> 0 OR ib <> 0 OR pt <> 0;
GO

CREATE PROCEDURE pg_WJ320_move @saup VARCHAR(20), @cur VARCHAR(8), @mv VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_WJ320_movecust @saup, @cur, @mv, '', @user;
GO

CREATE PROCEDURE pg_CAR320_movecust @saup VARCHAR(20), @cur VARCHAR(8), @mv VARCHAR(8), @custcd VARCHAR(20), @user VARCHAR(50)
AS
DELETE FROM CAR320 WHERE saup_320 = @saup AND ymd_320 = @mv AND (@custcd = '' OR custcd_320 = @custcd);
INSERT INTO CAR320 (saup_320, ymd_320, custcd_320, slamt_320, slvat_320, slhap_320, slbpamt_320, slbpvat_320, slbphap_320, slcash_320,
       slcard_320, slbank_320, slbill_320, slhalin_320, slwonhap_320, ibamt_320, ibvat_320, ibhap_320, ibbphap_320, ibcash_320,
       ibcard_320, ibbank_320, ibbill_320, ibhalin_320, point_320, sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, @mv, custcd_320, 0, 0, sl, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, ib, 0, 0, 0, 0, 0, 0, pt, @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT custcd_320,
               SUM(ISNULL(slhap_320,0) + ISNULL(slbphap_320,0) - ISNULL(slcash_320,0) - ISNULL(slcard_320,0) - ISNULL(slbank_320,0) - ISNULL(slbill_320,0) - ISNULL(slhalin_320,0)) AS sl,
               SUM(ISNULL(ibhap_320,0) + ISNULL(ibbphap_320,0) - ISNULL(ibcash_320,0) - ISNULL(ibcard_320,0) - ISNULL(ibbank_320,0) - ISNULL(ibbill_320,0) - ISNULL(ibhalin_320,0)) AS ib,
               SUM(ISNULL(point_320,0)) AS pt
          FROM CAR320 WHERE saup_320 = @saup AND ymd_320 >= @cur AND ymd_320 < @mv AND (@custcd = '' OR custcd_320 = @custcd)
         GROUP BY custcd_320) a
 WHERE sl <> 0 OR ib <> 0 OR pt <> 0;
GO

CREATE PROCEDURE pg_CAR320_move @saup VARCHAR(20), @cur VARCHAR(8), @mv VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_CAR320_movecust @saup, @cur, @mv, '', @user;
GO

CREATE PROCEDURE pg_WJ310_movejpcd @saup VARCHAR(20), @cur VARCHAR(8), @mv VARCHAR(8), @jpcd VARCHAR(20), @user VARCHAR(50)
AS
DELETE FROM WJ310 WHERE saup_310 = @saup AND ymd_310 = @mv AND (@jpcd = '' OR jpcd_310 = @jpcd);
INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310, eaibbp_310, easale_310, easlbp_310, eamvibgo_310,
       eamvchulgo_310, easilsa_310, boxibgo_310, boxibbp_310, boxsale_310, boxslbp_310, boxmvibgo_310, boxmvchulgo_310, boxsilsa_310,
       sys_user, sys_insert, sys_update, sys_delete)
SELECT @saup, @mv, center_310, jpcd_310, hun, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, @user, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20)
  FROM (SELECT center_310, jpcd_310, SUM(ISNULL(eahun_310,0)) AS hun
          FROM WJ310 WHERE saup_310 = @saup AND ymd_310 >= @cur AND ymd_310 < @mv AND (@jpcd = '' OR jpcd_310 = @jpcd)
         GROUP BY center_310, jpcd_310) a
 WHERE hun <> 0;
GO

CREATE PROCEDURE pg_WJ310_move @saup VARCHAR(20), @cur VARCHAR(8), @mv VARCHAR(8), @user VARCHAR(50)
AS
EXEC pg_WJ310_movejpcd @saup, @cur, @mv, '', @user;
GO




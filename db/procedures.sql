-- SylaFen database procedures for the SQL Server stand-in (stubs/SqlClient): the production database's own
-- stored procedures that the program EXECs, in their plainest working form. Each is
--   CREATE PROCEDURE name @p1 TYPE, @p2 TYPE, ...
--   AS
--   statement; statement; ...            (T-SQL the stand-in rewrites as it does the program's own commands)
--   GO
-- The EXEC's arguments bind to the parameters in order; a body may EXEC another procedure of this file.

-- customer summaries (WJ320/CAR320), customer and slip stamps (WJ030, WJ120/CAR120)



-- daily stock (WJ310/CAR310)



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




-- SylaFen database procedures for the SQL Server stand-in (stubs/SqlClient): the production database's own
-- stored procedures that the program EXECs, in their plainest working form. Each is
--   CREATE PROCEDURE name @p1 TYPE, @p2 TYPE, ...
--   AS
--   statement; statement; ...            (T-SQL the stand-in rewrites as it does the program's own commands)
--   GO
-- The EXEC's arguments bind to the parameters in order; a body may EXEC another procedure of this file.

-- customer summaries (WJ320/CAR320), customer and slip stamps (WJ030, WJ120/CAR120)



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




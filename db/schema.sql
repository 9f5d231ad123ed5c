-- SylaFen database schema for the SQL Server stand-in (stubs/SqlClient): one plain CREATE TABLE
-- per table the code reads or writes, with the columns the code names. Sections by part (shared/PARTS.md),
-- each table once, in the section of the part that first needed it.

-- part START
-- login database: connection info per login (LOG000) and the login history (LOG001)
CREATE TABLE LOG000 (custid_000 VARCHAR(20), path_000 VARCHAR(10), uid_000 VARCHAR(50), pw_000 VARCHAR(50), database_000 VARCHAR(50), provider_000 VARCHAR(50), datasource_000 VARCHAR(100), security_000 VARCHAR(10), catalog_000 VARCHAR(50), stop_000 INT, stop_memo_000 VARCHAR(200), boncustcd_000 VARCHAR(20), ibdangb_000 VARCHAR(10), sldangb_000 VARCHAR(10), saupgb_000 INT);
CREATE TABLE LOG001 (custid_001 VARCHAR(20), ip_001 VARCHAR(50), comname_001 VARCHAR(50), empcd_001 VARCHAR(20), logdate_001 DATETIME);
-- main database: employees, business places, customers (store login), menus and rights
CREATE TABLE SEP010 (saupgb VARCHAR(10), empcd VARCHAR(20), empnm VARCHAR(50), empsnm VARCHAR(50), password VARCHAR(50), sup VARCHAR(10), emp VARCHAR(10), act VARCHAR(10), mng VARCHAR(10), remark VARCHAR(200));
CREATE TABLE WJ000 (code_000 VARCHAR(10), sangho_000 VARCHAR(100));
-- WJ010: the code table (kind gubun_010: P 부서, C, M, L, S, O ...) that the database's lookup function fnGetSearch reads
CREATE TABLE WJ010 (saup_010 VARCHAR(10), gubun_010 VARCHAR(20), code_010 VARCHAR(20), name_010 VARCHAR(100));
CREATE TABLE WJ030 (saup_030 VARCHAR(10), custcd_030 VARCHAR(20), sangho_030 VARCHAR(100), pass_030 VARCHAR(50), stop_030 VARCHAR(10), slgb_030 VARCHAR(10), webuser_030 INT);
CREATE TABLE WJ050 (saup_050 VARCHAR(10), sacd_050 VARCHAR(20), sanm_050 VARCHAR(50), buse_050 VARCHAR(20), saupcd_050 VARCHAR(20), cust_050 VARCHAR(20), ibgb_050 VARCHAR(10), slgb_050 VARCHAR(10), scope_050 DECIMAL(18,4));
CREATE TABLE MENU010 (ccode1 VARCHAR(20), ccode2 VARCHAR(20), seq VARCHAR(10), ccdnm VARCHAR(100), ccdsnm VARCHAR(50), remark VARCHAR(100));
CREATE TABLE MENU020 (funcgb VARCHAR(2), unitgb VARCHAR(2), seqno INT, progid VARCHAR(30), prognm VARCHAR(100), progb VARCHAR(2), menuyn VARCHAR(1), prodyn VARCHAR(1));
CREATE TABLE MENU021 (saupgb VARCHAR(10), empcd VARCHAR(20), funcgb VARCHAR(2), unitgb VARCHAR(2), progid VARCHAR(30), use_key VARCHAR(50), lstempcd VARCHAR(20), lstdate DATETIME);
CREATE TABLE MENU022 (SAUPGB VARCHAR(10), EMPCD VARCHAR(20), FUNCGB VARCHAR(2), UNITGB VARCHAR(2), PROGID VARCHAR(30), menuseq INT, lstempcd VARCHAR(20), lstdate DATETIME);

-- part CORE
CREATE TABLE AS020 (seq_020 INT, tip_020 VARCHAR(100));
CREATE TABLE AS030 (catalog_030 VARCHAR(20), custcd_030 VARCHAR(20), database_030 VARCHAR(20), driver_030 VARCHAR(20), gubun_030 VARCHAR(20), provider_030 VARCHAR(20), pwd_030 VARCHAR(20), sangho_030 VARCHAR(100), security_030 VARCHAR(20), server_030 VARCHAR(20), source_030 VARCHAR(20), uid_030 VARCHAR(20), use_030 VARCHAR(20), ver_030 VARCHAR(20));
CREATE TABLE AS040 (catalog_040 VARCHAR(20), custcd_040 VARCHAR(20), database_040 VARCHAR(20), driver_040 VARCHAR(20), gubun_040 VARCHAR(20), provider_040 VARCHAR(20), pwd_040 VARCHAR(20), security_040 VARCHAR(20), server_040 VARCHAR(20), source_040 VARCHAR(20), uid_040 VARCHAR(20), use_040 VARCHAR(20));
CREATE TABLE CAR010 (code_010 VARCHAR(20), gubun_010 VARCHAR(20), name_010 VARCHAR(100), saup_010 VARCHAR(20));
CREATE TABLE CAR020 (custcd_020 VARCHAR(20), danwi_020 VARCHAR(20), jpcd_020 VARCHAR(20), jpnm_020 VARCHAR(100), saup_020 VARCHAR(20), sort1_020 VARCHAR(20), sort2_020 VARCHAR(20), unit_020 VARCHAR(20));
CREATE TABLE CAR030 (addr11_030 VARCHAR(100), addr12_030 VARCHAR(100), buse_030 VARCHAR(20), car_030 VARCHAR(20), custcd_030 VARCHAR(20), custgb_030 VARCHAR(20), custtype_030 VARCHAR(20), gbvat_030 VARCHAR(20), name_030 VARCHAR(100), sangho_030 VARCHAR(100), saup_030 VARCHAR(20), taxno_030 VARCHAR(20), telno1_030 VARCHAR(20), telno2_030 VARCHAR(20), zip1_030 VARCHAR(20));
CREATE TABLE CAR090 (eagaa_090 DECIMAL(18,4), eagab_090 DECIMAL(18,4), eagac_090 DECIMAL(18,4), eagad_090 DECIMAL(18,4), group_090 VARCHAR(20), jpcd_090 VARCHAR(20), proa_090 DECIMAL(18,4), saup_090 VARCHAR(20), ymd_090 VARCHAR(8), sys_user VARCHAR(30));
CREATE TABLE CAR110 (amt_110 DECIMAL(18,4), boxqty_110 DECIMAL(18,4), custcd_110 VARCHAR(20), eaga_110 DECIMAL(18,4), eaqty_110 DECIMAL(18,4), gubun_110 VARCHAR(20), hap_110 DECIMAL(18,4), ibboxga_110 DECIMAL(18,4), ibeaga_110 DECIMAL(18,4), jpcd_110 VARCHAR(20), junno_110 VARCHAR(20), memo_110 VARCHAR(100), saup_110 VARCHAR(20), seq_110 INT, totqty_110 DECIMAL(18,4), vat_110 DECIMAL(18,4), vatgb_110 VARCHAR(20), ymd_110 VARCHAR(8));
CREATE TABLE CAR120 (amt_120 DECIMAL(18,4), boxqty_120 DECIMAL(18,4), custcd_120 VARCHAR(20), eaqty_120 DECIMAL(18,4), gubun_120 VARCHAR(20), hap_120 DECIMAL(18,4), ibamt_120 DECIMAL(18,4), ibeaga_120 DECIMAL(18,4), ibhap_120 DECIMAL(18,4), jpcd_120 VARCHAR(20), junno_120 VARCHAR(20), memo_120 VARCHAR(100), saup_120 VARCHAR(20), seq_120 INT, slboxga_120 DECIMAL(18,4), sleaga_120 DECIMAL(18,4), totqty_120 DECIMAL(18,4), vat_120 DECIMAL(18,4), vatgb_120 VARCHAR(20), ymd_120 VARCHAR(8));
CREATE TABLE CAR1204 (amt_120 DECIMAL(18,4), boxqty1_120 DECIMAL(18,4), boxqty_120 DECIMAL(18,4), center_120 VARCHAR(20), custcd_120 VARCHAR(20), eaqty1_120 DECIMAL(18,4), eaqty_120 DECIMAL(18,4), gubun_120 VARCHAR(20), hap_120 DECIMAL(18,4), jpcd_120 VARCHAR(20), junno_120 VARCHAR(20), memo_120 VARCHAR(100), newseq_120 INT, saup_120 VARCHAR(20), seq_120 INT, slboxga1_120 DECIMAL(18,4), slboxga_120 DECIMAL(18,4), sleaga1_120 DECIMAL(18,4), sleaga_120 DECIMAL(18,4), vat_120 DECIMAL(18,4), vatgb_120 VARCHAR(20), ymd_120 VARCHAR(8), sys_insert VARCHAR(30), sys_user VARCHAR(30));
CREATE TABLE CAR140 (bank_140 DECIMAL(18,4), card_140 DECIMAL(18,4), cash_140 DECIMAL(18,4), custcd_140 VARCHAR(20), halin_140 DECIMAL(18,4), memo_140 VARCHAR(100), saup_140 VARCHAR(20), ymd_140 VARCHAR(8));
CREATE TABLE CAR150 (custcd_150 VARCHAR(20), gbkum_150 DECIMAL(18,4), kum_150 DECIMAL(18,4), memo_150 VARCHAR(100), saup_150 VARCHAR(20), ymd_150 VARCHAR(8));
CREATE TABLE CAR230 (amt_230 DECIMAL(18,4), custcd2_230 VARCHAR(20), saup_230 VARCHAR(20), vat_230 DECIMAL(18,4), ymd_230 VARCHAR(8));
CREATE TABLE CAR240 (amt_240 DECIMAL(18,4), custcd2_240 VARCHAR(20), saup_240 VARCHAR(20), ymd_240 VARCHAR(8));
CREATE TABLE CAR320 (custcd_320 VARCHAR(20), ibamt_320 DECIMAL(18,4), ibbank_320 DECIMAL(18,4), ibbill_320 DECIMAL(18,4), ibbphap_320 DECIMAL(18,4), ibcard_320 DECIMAL(18,4), ibcash_320 DECIMAL(18,4), ibhalin_320 DECIMAL(18,4), ibhap_320 DECIMAL(18,4), ibvat_320 DECIMAL(18,4), saup_320 VARCHAR(20), slamt_320 DECIMAL(18,4), slbank_320 DECIMAL(18,4), slbill_320 DECIMAL(18,4), slbpamt_320 DECIMAL(18,4), slbphap_320 DECIMAL(18,4), slbpvat_320 DECIMAL(18,4), slcard_320 DECIMAL(18,4), slcash_320 DECIMAL(18,4), slhalin_320 DECIMAL(18,4), slhap_320 DECIMAL(18,4), slvat_320 DECIMAL(18,4), ymd_320 VARCHAR(8));
CREATE TABLE CAR324 (bank_324 DECIMAL(18,4), card_324 DECIMAL(18,4), custcd_324 VARCHAR(20), ibamt_324 DECIMAL(18,4), ibvat_324 DECIMAL(18,4), saup_324 VARCHAR(20), ymd_324 VARCHAR(8));
CREATE TABLE CAR325 (bank_325 DECIMAL(18,4), card_325 DECIMAL(18,4), custcd_325 VARCHAR(20), saup_325 VARCHAR(20), slamt_325 DECIMAL(18,4), slvat_325 DECIMAL(18,4), ymd_325 VARCHAR(8));
CREATE TABLE WJ020 (ancnt_020 DECIMAL(18,4), boxbarcode_020 VARCHAR(20), boxgaa_020 DECIMAL(18,4), boxgab_020 DECIMAL(18,4), boxgac_020 DECIMAL(18,4), boxgad_020 DECIMAL(18,4), boxgae_020 DECIMAL(18,4), boxgaf_020 DECIMAL(18,4), boxgag_020 DECIMAL(18,4), boxgah_020 DECIMAL(18,4), carname_020 VARCHAR(100), cnt_020 DECIMAL(18,4), custcd_020 VARCHAR(20), danwi_020 VARCHAR(20), eabarcode_020 VARCHAR(20), eagaa_020 DECIMAL(18,4), eagab_020 DECIMAL(18,4), eagac_020 DECIMAL(18,4), eagad_020 DECIMAL(18,4), eagae_020 DECIMAL(18,4), eagaf_020 DECIMAL(18,4), eagag_020 DECIMAL(18,4), eagah_020 DECIMAL(18,4), edymd_020 VARCHAR(8), jpcd_020 VARCHAR(20), jpnm_020 VARCHAR(100), kg_020 DECIMAL(18,4), lastymd_020 VARCHAR(8), lot_020 VARCHAR(20), memo_020 VARCHAR(100), orgb_020 VARCHAR(20), silsa_020 VARCHAR(20), sort1_020 VARCHAR(20), sort2_020 VARCHAR(20), sort3_020 VARCHAR(20), stop_020 VARCHAR(20), type_020 VARCHAR(20), unit_020 VARCHAR(20), vat_020 VARCHAR(10), yakname_020 VARCHAR(100), sys_update VARCHAR(30), sys_user VARCHAR(30));
CREATE TABLE WJ021 (code_021 VARCHAR(20), name_021 VARCHAR(100), saup_021 VARCHAR(20));
CREATE TABLE WJ022 (code_022 VARCHAR(20), name_022 VARCHAR(100), saup_022 VARCHAR(20), sort_022 DECIMAL(18,4));
CREATE TABLE WJ023 (code_023 VARCHAR(20), name_023 VARCHAR(100), saup_023 VARCHAR(20), sort1_023 VARCHAR(20), sort2_023 VARCHAR(20));
CREATE TABLE WJ024 (chk_024 INT, jpcd_024 VARCHAR(20), sort1_024 VARCHAR(20), sort2_024 VARCHAR(20), sort3_024 VARCHAR(20), sys_update VARCHAR(30), sys_user VARCHAR(30));
CREATE TABLE WJ026 (cnt_026 DECIMAL(18,4), ibboxga_026 DECIMAL(18,4), ibeaga_026 DECIMAL(18,4), jpcd_026 VARCHAR(20), seq_026 INT, slboxga_026 DECIMAL(18,4), sleaga_026 DECIMAL(18,4));
ALTER TABLE WJ030 ADD COLUMN addr11_030 VARCHAR(100);
ALTER TABLE WJ030 ADD COLUMN addr12_030 VARCHAR(100);
ALTER TABLE WJ030 ADD COLUMN buse_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN car_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN custgb_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN custtype_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN custupte_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN gbvat_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN name_030 VARCHAR(100);
ALTER TABLE WJ030 ADD COLUMN sacd_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN taxno_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN telno1_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN telno2_030 VARCHAR(20);
ALTER TABLE WJ030 ADD COLUMN zip1_030 VARCHAR(20);
ALTER TABLE WJ050 ADD COLUMN pass_050 VARCHAR(20);
CREATE TABLE WJ060 (boxga_060 DECIMAL(18,4), custcd_060 VARCHAR(20), eaga_060 DECIMAL(18,4), jpcd_060 VARCHAR(20), saup_060 VARCHAR(20), seq_060 INT, tboxga_060 DECIMAL(18,4), teaga_060 DECIMAL(18,4));
CREATE TABLE WJ070 (boxga_070 DECIMAL(18,4), custcd_070 VARCHAR(20), eaga_070 DECIMAL(18,4), jpcd_070 VARCHAR(20), saup_070 VARCHAR(20));
CREATE TABLE WJ110 (amt_110 DECIMAL(18,4), boxga_110 DECIMAL(18,4), boxqty_110 DECIMAL(18,4), center_110 VARCHAR(20), custcd_110 VARCHAR(20), eaga_110 DECIMAL(18,4), eaqty_110 DECIMAL(18,4), gubun_110 VARCHAR(20), hap_110 DECIMAL(18,4), ibeaga_110 DECIMAL(18,4), jpcd_110 VARCHAR(20), junno_110 VARCHAR(20), memo_110 VARCHAR(100), saup_110 VARCHAR(20), seq_110 INT, totqty_110 DECIMAL(18,4), vat_110 DECIMAL(18,4), vatgb_110 VARCHAR(20), ymd_110 VARCHAR(8));
CREATE TABLE WJ115 (jpcd_115 VARCHAR(20), orea_115 DECIMAL(18,4), outymd_115 VARCHAR(8), saup_115 VARCHAR(20));
CREATE TABLE WJ120 (amt_120 DECIMAL(18,4), boxqty_120 DECIMAL(18,4), buse_120 VARCHAR(20), center_120 VARCHAR(20), custcd_120 VARCHAR(20), eaqty_120 DECIMAL(18,4), gubun_120 VARCHAR(20), hap_120 DECIMAL(18,4), hapms_120 DECIMAL(18,4), ibeaga_120 DECIMAL(18,4), ibhap_120 DECIMAL(18,4), jpcd_120 VARCHAR(20), junno_120 VARCHAR(20), memo_120 VARCHAR(100), prtchul_120 VARCHAR(20), saup_120 VARCHAR(20), seq_120 INT, slboxga_120 DECIMAL(18,4), sleaga_120 DECIMAL(18,4), totqty_120 DECIMAL(18,4), vat_120 DECIMAL(18,4), vatgb_120 VARCHAR(20), ymd_120 VARCHAR(8));
CREATE TABLE WJ1204 (amt_120 DECIMAL(18,4), custcd_120 VARCHAR(20), gubun_120 VARCHAR(20), hap_120 DECIMAL(18,4), jpcd_120 VARCHAR(20), junno_120 VARCHAR(20), memo_120 VARCHAR(100), newseq_120 INT, seq_120 INT, sleaga1_120 DECIMAL(18,4), sleaga_120 DECIMAL(18,4), totqty1_120 DECIMAL(18,4), totqty_120 DECIMAL(18,4), vat_120 DECIMAL(18,4), vatgb_120 VARCHAR(20), ymd_120 VARCHAR(8), sys_insert VARCHAR(30), sys_user VARCHAR(30));
CREATE TABLE WJ130 (bank_130 DECIMAL(18,4), card_130 DECIMAL(18,4), cash_130 DECIMAL(18,4), custcd_130 VARCHAR(20), halin_130 DECIMAL(18,4), memo_130 VARCHAR(100), ymd_130 VARCHAR(8));
CREATE TABLE WJ140 (bank_140 DECIMAL(18,4), card_140 DECIMAL(18,4), cash_140 DECIMAL(18,4), custcd_140 VARCHAR(20), halin_140 DECIMAL(18,4), memo_140 VARCHAR(100), ymd_140 VARCHAR(8));
CREATE TABLE WJ150 (bank_150 DECIMAL(18,4), check_150 VARCHAR(20), chkymd_150 VARCHAR(8), custcd_150 VARCHAR(20), gbkum_150 DECIMAL(18,4), gubun_150 VARCHAR(20), jijum_150 VARCHAR(20), kum_150 DECIMAL(18,4), memo_150 VARCHAR(100), name_150 VARCHAR(100), no_150 INT, pbymd_150 VARCHAR(8), ymd_150 VARCHAR(8));
CREATE TABLE WJ160 (amt_160 DECIMAL(18,4), boxga_160 DECIMAL(18,4), boxqty_160 DECIMAL(18,4), eaga_160 DECIMAL(18,4), eaqty_160 DECIMAL(18,4), frcenter_160 VARCHAR(20), jpcd_160 VARCHAR(20), junno_160 VARCHAR(20), seq_160 INT, tocenter_160 VARCHAR(20), totqty_160 DECIMAL(18,4), ymd_160 VARCHAR(8));
CREATE TABLE WJ180 (bubox_180 DECIMAL(18,4), buea_180 DECIMAL(18,4), center_180 VARCHAR(20), hunbox_180 DECIMAL(18,4), hunea_180 DECIMAL(18,4), jpcd_180 VARCHAR(20), junno_180 VARCHAR(20), memo_180 VARCHAR(100), saup_180 VARCHAR(20), seq_180 INT, silsabox_180 DECIMAL(18,4), silsaea_180 DECIMAL(18,4), ymd_180 VARCHAR(8));
CREATE TABLE WJ190 (buea_190 DECIMAL(18,4), center_190 VARCHAR(20), hunea_190 DECIMAL(18,4), jpcd_190 VARCHAR(20), saup_190 VARCHAR(20), silsaea_190 DECIMAL(18,4), ymd_190 VARCHAR(8));
CREATE TABLE WJ200 (bankno_200 VARCHAR(20), chulgum_200 DECIMAL(18,4), code_200 VARCHAR(20), ibgum_200 DECIMAL(18,4), manager_200 VARCHAR(20), memo_200 VARCHAR(100), saup_200 VARCHAR(20), seq_200 INT, ymd_200 VARCHAR(8));
CREATE TABLE WJ230 (amt_230 DECIMAL(18,4), cnt_230 DECIMAL(18,4), custcd1_230 VARCHAR(20), custcd2_230 VARCHAR(20), danga_230 DECIMAL(18,4), hap_230 DECIMAL(18,4), jpnm_230 VARCHAR(100), no_230 INT, saup_230 VARCHAR(20), vat_230 DECIMAL(18,4), ymd_230 VARCHAR(8));
CREATE TABLE WJ240 (amt_240 DECIMAL(18,4), cnt_240 DECIMAL(18,4), custcd1_240 VARCHAR(20), custcd2_240 VARCHAR(20), danga_240 DECIMAL(18,4), hap_240 DECIMAL(18,4), jpnm_240 VARCHAR(100), no_240 INT, saup_240 VARCHAR(20), trandoc_240 VARCHAR(20), vat_240 DECIMAL(18,4), ymd_240 VARCHAR(8));
CREATE TABLE WJ260 (amt_260 DECIMAL(18,4), boxqty_260 DECIMAL(18,4), cnt_260 DECIMAL(18,4), custcd_260 VARCHAR(20), danwi_260 VARCHAR(20), eaqty_260 DECIMAL(18,4), gubun_260 VARCHAR(20), hap_260 DECIMAL(18,4), jpcd_260 VARCHAR(20), junno_260 VARCHAR(20), sacd_260 VARCHAR(20), sangho_260 VARCHAR(100), seq_260 INT, slboxga_260 DECIMAL(18,4), sleaga_260 DECIMAL(18,4), totqty_260 DECIMAL(18,4), vat_260 DECIMAL(18,4), vatgb_260 VARCHAR(20), ymd_260 VARCHAR(8));
CREATE TABLE WJ310 (center_310 VARCHAR(20), eahun_310 DECIMAL(18,4), eaibbp_310 DECIMAL(18,4), eaibgo_310 DECIMAL(18,4), eamvchulgo_310 DECIMAL(18,4), eamvibgo_310 DECIMAL(18,4), easale_310 DECIMAL(18,4), easilsa_310 DECIMAL(18,4), easlbp_310 DECIMAL(18,4), jpcd_310 VARCHAR(20), saup_310 VARCHAR(20), ymd_310 VARCHAR(8));
CREATE TABLE WJ320 (custcd_320 VARCHAR(20), ibamt_320 DECIMAL(18,4), ibbank_320 DECIMAL(18,4), ibbill_320 DECIMAL(18,4), ibbphap_320 DECIMAL(18,4), ibcard_320 DECIMAL(18,4), ibcash_320 DECIMAL(18,4), ibhalin_320 DECIMAL(18,4), ibhap_320 DECIMAL(18,4), ibvat_320 DECIMAL(18,4), saup_320 VARCHAR(20), slamt_320 DECIMAL(18,4), slbank_320 DECIMAL(18,4), slbill_320 DECIMAL(18,4), slbpamt_320 DECIMAL(18,4), slbphap_320 DECIMAL(18,4), slbpvat_320 DECIMAL(18,4), slcard_320 DECIMAL(18,4), slcash_320 DECIMAL(18,4), slhalin_320 DECIMAL(18,4), slhap_320 DECIMAL(18,4), slvat_320 DECIMAL(18,4), slwonhap_320 DECIMAL(18,4), ymd_320 VARCHAR(8));
CREATE TABLE WJ324 (bank_324 DECIMAL(18,4), card_324 DECIMAL(18,4), custcd_324 VARCHAR(20), ibamt_324 DECIMAL(18,4), ibvat_324 DECIMAL(18,4), ymd_324 VARCHAR(8));
CREATE TABLE WJ325 (bank_325 DECIMAL(18,4), card_325 DECIMAL(18,4), cashbill_325 DECIMAL(18,4), custcd_325 VARCHAR(20), slamt_325 DECIMAL(18,4), slvat_325 DECIMAL(18,4), ymd_325 VARCHAR(8));
CREATE TABLE WJ970 (magam_970 VARCHAR(20), ymd_970 VARCHAR(8));

-- part HELPERS

-- part DN0

-- part DN1

-- part CAR

-- part SALEBUY
-- Sales/purchase ledgers: WJ020 products (WJ021/WJ022 sort codes), WJ110 purchase lines, WJ120 sales lines,
-- WJ130 payments, WJ140 receipts, WJ150 bills, WJ200 cash book, WJ230/WJ240 tax invoices/bills,
-- WJ320 monthly customer balances, WJ324/WJ325 quarterly tax-exempt totals, WJ330 balances.
CREATE TABLE WJ020 (
    ancnt_020 DECIMAL(18,4),
    boxbarcode_020 NVARCHAR(200),
    boxgaa_020 DECIMAL(18,4),
    boxgab_020 DECIMAL(18,4),
    boxgac_020 DECIMAL(18,4),
    boxgad_020 DECIMAL(18,4),
    boxgae_020 DECIMAL(18,4),
    boxgaf_020 DECIMAL(18,4),
    boxgag_020 DECIMAL(18,4),
    boxgah_020 DECIMAL(18,4),
    calcul1_020 NVARCHAR(200),
    calcul2_020 NVARCHAR(200),
    carname_020 NVARCHAR(200),
    chkchange_020 NVARCHAR(200),
    chkgong_020 NVARCHAR(200),
    cnt_020 DECIMAL(18,4),
    cust_020 NVARCHAR(200),
    custcd_020 VARCHAR(20),
    custcd1_020 VARCHAR(20),
    danwi_020 VARCHAR(20),
    dealedymd_020 VARCHAR(8),
    dealstymd_020 VARCHAR(8),
    dslot_020 DECIMAL(18,4),
    eabarcode_020 NVARCHAR(200),
    eagaa_020 DECIMAL(18,4),
    eagab_020 DECIMAL(18,4),
    eagac_020 DECIMAL(18,4),
    eagad_020 DECIMAL(18,4),
    eagae_020 DECIMAL(18,4),
    eagaf_020 DECIMAL(18,4),
    eagag_020 DECIMAL(18,4),
    eagah_020 DECIMAL(18,4),
    edymd_020 VARCHAR(8),
    ehga_020 DECIMAL(18,4),
    fmcode_020 NVARCHAR(200),
    gubun_020 VARCHAR(20),
    jejo_020 NVARCHAR(200),
    jp_020 NVARCHAR(200),
    jpcd_020 VARCHAR(20),
    jpnm_020 NVARCHAR(200),
    junprt_020 DECIMAL(18,4),
    junsave_020 DECIMAL(18,4),
    keepway1_020 NVARCHAR(200),
    keepway2_020 NVARCHAR(200),
    kg_020 DECIMAL(18,4),
    label_020 NVARCHAR(200),
    lastymd_020 VARCHAR(8),
    leadtime_020 DECIMAL(18,4),
    life1_020 NVARCHAR(200),
    life2_020 NVARCHAR(200),
    lot_020 NVARCHAR(200),
    madecust_020 NVARCHAR(200),
    magam_020 DECIMAL(18,4),
    mccode_020 NVARCHAR(200),
    memo_020 NVARCHAR(200),
    oldeagaa_020 DECIMAL(18,4),
    oldeagab_020 DECIMAL(18,4),
    oldeagac_020 DECIMAL(18,4),
    oldeagad_020 DECIMAL(18,4),
    oldeagae_020 DECIMAL(18,4),
    oldeagaf_020 DECIMAL(18,4),
    oldeagag_020 DECIMAL(18,4),
    oldeagah_020 DECIMAL(18,4),
    orgb_020 VARCHAR(20),
    origin1_020 NVARCHAR(200),
    origin2_020 NVARCHAR(200),
    outprt_020 NVARCHAR(200),
    outsave_020 NVARCHAR(200),
    point_020 DECIMAL(18,4),
    pojang_020 NVARCHAR(200),
    sacd_020 VARCHAR(20),
    sangho_020 NVARCHAR(200),
    saup_020 VARCHAR(20),
    segum_020 DECIMAL(18,4),
    seq_020 INT,
    silsa_020 NVARCHAR(200),
    sort1_020 VARCHAR(20),
    sort11_020 NVARCHAR(200),
    sort2_020 VARCHAR(20),
    sort3_020 VARCHAR(20),
    sortjpcd_020 NVARCHAR(200),
    stop_020 VARCHAR(20),
    stymd_020 VARCHAR(8),
    sugb_020 NVARCHAR(200),
    suyul_020 DECIMAL(18,4),
    telno_020 NVARCHAR(200),
    time_020 NVARCHAR(200),
    tip_020 NVARCHAR(200),
    title_020 NVARCHAR(200),
    type_020 NVARCHAR(200),
    unit_020 VARCHAR(20),
    vat_020 DECIMAL(18,4),
    yakname_020 NVARCHAR(200)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ021 (
    code_021 VARCHAR(20),
    name_021 NVARCHAR(200),
    saup_021 VARCHAR(20)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ022 (
    code_022 VARCHAR(20),
    name_022 NVARCHAR(200),
    saup_022 VARCHAR(20),
    sort_022 NVARCHAR(200)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ110 (
    amt_110 DECIMAL(18,4),
    boxga_110 DECIMAL(18,4),
    boxga1_110 DECIMAL(18,4),
    boxqty_110 DECIMAL(18,4),
    boxqty1_110 DECIMAL(18,4),
    buse_110 VARCHAR(20),
    center_110 NVARCHAR(200),
    chasu_110 DECIMAL(18,4),
    chk_110 NVARCHAR(200),
    cnt_110 DECIMAL(18,4),
    custcd_110 VARCHAR(20),
    dangb_110 NVARCHAR(200),
    danwi_110 VARCHAR(20),
    dno_110 NVARCHAR(200),
    eaga_110 DECIMAL(18,4),
    eaga1_110 DECIMAL(18,4),
    eaqty_110 DECIMAL(18,4),
    eaqty1_110 DECIMAL(18,4),
    group_110 NVARCHAR(200),
    gubun_110 VARCHAR(20),
    hap_110 DECIMAL(18,4),
    ibamt_110 DECIMAL(18,4),
    ibboxga_110 DECIMAL(18,4),
    ibeaga_110 DECIMAL(18,4),
    ibhap_110 DECIMAL(18,4),
    ibvat_110 DECIMAL(18,4),
    jpcd_110 VARCHAR(20),
    junno_110 INT,
    login_110 NVARCHAR(200),
    memo_110 NVARCHAR(200),
    posno_110 NVARCHAR(200),
    sacd_110 VARCHAR(20),
    saipchk_110 NVARCHAR(200),
    saup_110 VARCHAR(20),
    seq_110 INT,
    totqty_110 DECIMAL(18,4),
    vat_110 DECIMAL(18,4),
    vatgb_110 VARCHAR(20),
    ymd_110 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ120 (
    amt_120 DECIMAL(18,4),
    boxqty_120 DECIMAL(18,4),
    boxqty1_120 DECIMAL(18,4),
    buse_120 VARCHAR(20),
    car_120 VARCHAR(20),
    center_120 NVARCHAR(200),
    chasu_120 DECIMAL(18,4),
    chk_120 NVARCHAR(200),
    cnt_120 DECIMAL(18,4),
    custcd_120 VARCHAR(20),
    dangb_120 NVARCHAR(200),
    danwi_120 VARCHAR(20),
    dno_120 NVARCHAR(200),
    eaqty_120 DECIMAL(18,4),
    eaqty1_120 DECIMAL(18,4),
    gubun_120 VARCHAR(20),
    hap_120 DECIMAL(18,4),
    hapms_120 DECIMAL(18,4),
    ibamt_120 DECIMAL(18,4),
    ibboxga_120 DECIMAL(18,4),
    ibeaga_120 DECIMAL(18,4),
    ibhap_120 DECIMAL(18,4),
    ibvat_120 DECIMAL(18,4),
    jpcd_120 VARCHAR(20),
    jpnm_120 NVARCHAR(200),
    junno_120 INT,
    login_120 NVARCHAR(200),
    memo_120 NVARCHAR(200),
    newseq_120 NVARCHAR(200),
    order_120 NVARCHAR(200),
    point_120 DECIMAL(18,4),
    posno_120 NVARCHAR(200),
    prt_120 NVARCHAR(200),
    prtchk_120 NVARCHAR(200),
    prtchul_120 NVARCHAR(200),
    sacd_120 VARCHAR(20),
    saup_120 VARCHAR(20),
    seq_120 INT,
    seq1_120 NVARCHAR(200),
    slboxga_120 DECIMAL(18,4),
    slboxga1_120 DECIMAL(18,4),
    sleaga_120 DECIMAL(18,4),
    sleaga1_120 DECIMAL(18,4),
    stno_120 NVARCHAR(200),
    totqty_120 DECIMAL(18,4),
    totqty1_120 DECIMAL(18,4),
    vat_120 DECIMAL(18,4),
    vatgb_120 VARCHAR(20),
    ymd_120 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ130 (
    bank_130 DECIMAL(18,4),
    card_130 DECIMAL(18,4),
    cash_130 DECIMAL(18,4),
    chk_130 NVARCHAR(200),
    custcd_130 VARCHAR(20),
    dno_130 NVARCHAR(200),
    halin_130 DECIMAL(18,4),
    junno_130 INT,
    kum_130 DECIMAL(18,4),
    login_130 NVARCHAR(200),
    memo_130 NVARCHAR(200),
    posno_130 NVARCHAR(200),
    saup_130 VARCHAR(20),
    ymd_130 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ140 (
    addr_140 NVARCHAR(200),
    bank_140 DECIMAL(18,4),
    card_140 DECIMAL(18,4),
    cash_140 DECIMAL(18,4),
    chk_140 NVARCHAR(200),
    custcd_140 VARCHAR(20),
    dno_140 NVARCHAR(200),
    halin_140 DECIMAL(18,4),
    hap_140 DECIMAL(18,4),
    junno_140 INT,
    kum_140 DECIMAL(18,4),
    login_140 NVARCHAR(200),
    memo_140 NVARCHAR(200),
    name_140 NVARCHAR(200),
    posno_140 NVARCHAR(200),
    saup_140 VARCHAR(20),
    telno1_140 NVARCHAR(200),
    telno2_140 NVARCHAR(200),
    ymd_140 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ150 (
    addr_150 NVARCHAR(200),
    bank_150 DECIMAL(18,4),
    check_150 NVARCHAR(200),
    chkymd_150 VARCHAR(8),
    custcd_150 VARCHAR(20),
    gbkum_150 NVARCHAR(200),
    gubun_150 VARCHAR(20),
    jijum_150 NVARCHAR(200),
    junno_150 INT,
    kum_150 DECIMAL(18,4),
    memo_150 NVARCHAR(200),
    memo0_150 NVARCHAR(200),
    memo1_150 NVARCHAR(200),
    memo2_150 NVARCHAR(200),
    memo3_150 NVARCHAR(200),
    memo4_150 NVARCHAR(200),
    memo5_150 NVARCHAR(200),
    name_150 NVARCHAR(200),
    no_150 NVARCHAR(200),
    pbymd_150 VARCHAR(8),
    saup_150 VARCHAR(20),
    telno1_150 NVARCHAR(200),
    telno2_150 NVARCHAR(200),
    ymd_150 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ200 (
    bankno_200 NVARCHAR(200),
    chulgum_200 DECIMAL(18,4),
    code_200 VARCHAR(20),
    gubun_200 VARCHAR(20),
    ibgum_200 DECIMAL(18,4),
    junno_200 INT,
    manager_200 NVARCHAR(200),
    memo_200 NVARCHAR(200),
    no_200 NVARCHAR(200),
    saup_200 VARCHAR(20),
    seq_200 INT,
    ymd_200 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ230 (
    amt_230 DECIMAL(18,4),
    buse1_230 NVARCHAR(200),
    buse2_230 NVARCHAR(200),
    cnt_230 DECIMAL(18,4),
    custcd1_230 VARCHAR(20),
    custcd2_230 VARCHAR(20),
    danga_230 DECIMAL(18,4),
    edymd_230 VARCHAR(8),
    gubun_230 VARCHAR(20),
    hap_230 DECIMAL(18,4),
    jpnm_230 NVARCHAR(200),
    no_230 NVARCHAR(200),
    saup_230 VARCHAR(20),
    seq_230 INT,
    stymd_230 VARCHAR(8),
    tranchk_230 NVARCHAR(200),
    trandoc_230 NVARCHAR(200),
    tranemail_230 NVARCHAR(200),
    tranmsg_230 NVARCHAR(200),
    tranno_230 NVARCHAR(200),
    tranymd_230 VARCHAR(8),
    vat_230 DECIMAL(18,4),
    ymd_230 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ240 (
    amt_240 DECIMAL(18,4),
    buse1_240 NVARCHAR(200),
    buse2_240 NVARCHAR(200),
    cashchk_240 NVARCHAR(200),
    cnt_240 DECIMAL(18,4),
    custcd1_240 VARCHAR(20),
    custcd2_240 VARCHAR(20),
    danga_240 DECIMAL(18,4),
    edymd_240 VARCHAR(8),
    hap_240 DECIMAL(18,4),
    jpnm_240 NVARCHAR(200),
    no_240 NVARCHAR(200),
    saup_240 VARCHAR(20),
    seq_240 INT,
    stymd_240 VARCHAR(8),
    tranchk_240 NVARCHAR(200),
    trandoc_240 NVARCHAR(200),
    tranemail_240 NVARCHAR(200),
    tranmsg_240 NVARCHAR(200),
    tranno_240 NVARCHAR(200),
    tranymd_240 VARCHAR(8),
    vat_240 DECIMAL(18,4),
    ymd_240 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ320 (
    custcd_320 VARCHAR(20),
    ibamt_320 DECIMAL(18,4),
    ibbank_320 DECIMAL(18,4),
    ibbill_320 DECIMAL(18,4),
    ibbphap_320 DECIMAL(18,4),
    ibcard_320 DECIMAL(18,4),
    ibcash_320 DECIMAL(18,4),
    ibhalin_320 DECIMAL(18,4),
    ibhap_320 DECIMAL(18,4),
    ibvat_320 DECIMAL(18,4),
    point_320 DECIMAL(18,4),
    saup_320 VARCHAR(20),
    slamt_320 DECIMAL(18,4),
    slbank_320 DECIMAL(18,4),
    slbill_320 DECIMAL(18,4),
    slbpamt_320 DECIMAL(18,4),
    slbphap_320 DECIMAL(18,4),
    slbpvat_320 DECIMAL(18,4),
    slcard_320 DECIMAL(18,4),
    slcash_320 DECIMAL(18,4),
    slhalin_320 DECIMAL(18,4),
    slhap_320 DECIMAL(18,4),
    slvat_320 DECIMAL(18,4),
    slwonhap_320 DECIMAL(18,4),
    ymd_320 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ324 (
    bank_324 DECIMAL(18,4),
    card_324 DECIMAL(18,4),
    custcd_324 VARCHAR(20),
    ibamt_324 DECIMAL(18,4),
    ibvat_324 DECIMAL(18,4),
    saup_324 VARCHAR(20),
    ymd_324 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ325 (
    bank_325 DECIMAL(18,4),
    card_325 DECIMAL(18,4),
    cashbill_325 DECIMAL(18,4),
    custcd_325 VARCHAR(20),
    saup_325 VARCHAR(20),
    slamt_325 DECIMAL(18,4),
    slvat_325 DECIMAL(18,4),
    ymd_325 VARCHAR(8)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);
CREATE TABLE WJ330 (
    custcd_330 VARCHAR(20)
    , sys_user VARCHAR(50), sys_insert VARCHAR(50), sys_update VARCHAR(50), sys_delete VARCHAR(50)
);

-- part CHULSTOCK

-- part MISC


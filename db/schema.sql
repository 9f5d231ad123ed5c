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

-- part HELPERS

-- part DN0

-- part DN1

-- part CAR

-- part SALEBUY

-- part CHULSTOCK

-- part MISC
CREATE TABLE AS0201 (
  chk_0201 DECIMAL(18,4),
  chkymd_0201 VARCHAR(10),
  gongchk_0201 DECIMAL(18,4),
  sacd_0201 NVARCHAR(200),
  saup_0201 NVARCHAR(200),
  seq_0201 DECIMAL(18,4),
  sys_delete VARCHAR(50),
  sys_insert VARCHAR(50),
  sys_update VARCHAR(50),
  sys_user VARCHAR(50)
);
CREATE TABLE ORD115 (
  amt_115 DECIMAL(18,4),
  boxga_115 DECIMAL(18,4),
  boxqty_115 DECIMAL(18,4),
  buse_115 NVARCHAR(200),
  center_115 NVARCHAR(200),
  chasu_115 DECIMAL(18,4),
  chk_115 DECIMAL(18,4),
  custcd_115 NVARCHAR(200),
  dangbox_115 DECIMAL(18,4),
  dangea_115 DECIMAL(18,4),
  danwi_115 NVARCHAR(200),
  dno_115 DECIMAL(18,4),
  eaga_115 DECIMAL(18,4),
  eaqty_115 DECIMAL(18,4),
  gubun_115 NVARCHAR(200),
  hap_115 DECIMAL(18,4),
  hunbox_115 DECIMAL(18,4),
  hunea_115 DECIMAL(18,4),
  ibamt_115 DECIMAL(18,4),
  ibboxga_115 DECIMAL(18,4),
  ibeaga_115 DECIMAL(18,4),
  ibhap_115 DECIMAL(18,4),
  ibvat_115 DECIMAL(18,4),
  inymd_115 VARCHAR(10),
  jpcd_115 NVARCHAR(200),
  junbox_115 DECIMAL(18,4),
  junea_115 DECIMAL(18,4),
  junno_115 DECIMAL(18,4),
  memo_115 NVARCHAR(200),
  orbox_115 DECIMAL(18,4),
  orea_115 DECIMAL(18,4),
  sacd_115 NVARCHAR(200),
  saup_115 NVARCHAR(200),
  seq_115 DECIMAL(18,4),
  sobox_115 DECIMAL(18,4),
  soea_115 DECIMAL(18,4),
  stno_115 DECIMAL(18,4),
  vat_115 DECIMAL(18,4),
  vatgb_115 NVARCHAR(200),
  ymd_115 VARCHAR(10),
  sys_delete VARCHAR(50),
  sys_insert VARCHAR(50),
  sys_update VARCHAR(50),
  sys_user VARCHAR(50)
);
CREATE TABLE ORD1151 (
  chasu_1151 DECIMAL(18,4),
  custcd_1151 NVARCHAR(200),
  item_1151 DECIMAL(18,4),
  junno_1151 DECIMAL(18,4),
  kum_1151 DECIMAL(18,4),
  memo_1151 NVARCHAR(200),
  order_1151 DECIMAL(18,4),
  ormemo_1151 NVARCHAR(200),
  sale_1151 DECIMAL(18,4),
  saup_1151 NVARCHAR(200),
  ymd_1151 VARCHAR(10),
  sys_delete VARCHAR(50),
  sys_insert VARCHAR(50),
  sys_update VARCHAR(50),
  sys_user VARCHAR(50)
);
CREATE TABLE TELORD140 (
  addr_140 NVARCHAR(200),
  custcd_140 NVARCHAR(200),
  halin_140 DECIMAL(18,4),
  hap_140 DECIMAL(18,4),
  junno_140 DECIMAL(18,4),
  kum_140 DECIMAL(18,4),
  memo_140 NVARCHAR(200),
  name_140 NVARCHAR(200),
  saup_140 NVARCHAR(200),
  telno1_140 NVARCHAR(200),
  telno2_140 NVARCHAR(200),
  ymd_140 VARCHAR(10),
  sys_user VARCHAR(50)
);
CREATE TABLE TELORD150 (
  addr_150 NVARCHAR(200),
  custcd_150 NVARCHAR(200),
  junno_150 DECIMAL(18,4),
  memo0_150 NVARCHAR(200),
  memo1_150 NVARCHAR(200),
  memo2_150 NVARCHAR(200),
  memo3_150 NVARCHAR(200),
  memo4_150 NVARCHAR(200),
  memo5_150 NVARCHAR(200),
  name_150 NVARCHAR(200),
  telno1_150 NVARCHAR(200),
  telno2_150 NVARCHAR(200),
  ymd_150 VARCHAR(10)
);
CREATE TABLE TELORD120 (
  saup_120 NVARCHAR(200),
  ymd_120 VARCHAR(10),
  custcd_120 NVARCHAR(200),
  junno_120 DECIMAL(18,4),
  seq_120 DECIMAL(18,4),
  gubun_120 NVARCHAR(200),
  jpcd_120 NVARCHAR(200),
  jpnm_120 NVARCHAR(200),
  danwi_120 NVARCHAR(200),
  boxqty_120 DECIMAL(18,4),
  eaqty_120 DECIMAL(18,4),
  slboxga_120 DECIMAL(18,4),
  sleaga_120 DECIMAL(18,4),
  hap_120 DECIMAL(18,4),
  sys_user VARCHAR(50),
  sys_insert VARCHAR(50),
  sys_update VARCHAR(50),
  sys_delete VARCHAR(50)
);
CREATE TABLE WJ035 (
  saup_035 NVARCHAR(20),
  custcd_035 NVARCHAR(20),
  telno_035 NVARCHAR(50),
  stop_035 NVARCHAR(10),
  sys_user VARCHAR(50),
  sys_insert VARCHAR(50),
  sys_update VARCHAR(50),
  sys_delete VARCHAR(50)
);
CREATE TABLE PC010 (
  gubun_010 NVARCHAR(20),
  pcname_010 NVARCHAR(100),
  pcip_010 NVARCHAR(50),
  port_010 NVARCHAR(20)
);
CREATE TABLE PC020 (
  time_020 VARCHAR(30),
  telno_020 NVARCHAR(50),
  custcd_020 NVARCHAR(20),
  sangho_020 NVARCHAR(100),
  gubun_020 NVARCHAR(20),
  sys_insert VARCHAR(50)
);
CREATE TABLE WJ009 (
  code_009 NVARCHAR(20),
  name_009 NVARCHAR(100)
);
CREATE TABLE WJ960 (
  saup_960 NVARCHAR(20),
  ymd_960 VARCHAR(10),
  daymagam_960 INT,
  magam_960 INT,
  sijang_960 INT,
  sys_user VARCHAR(50),
  sys_insert VARCHAR(50),
  sys_update VARCHAR(50),
  sys_delete VARCHAR(50)
);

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


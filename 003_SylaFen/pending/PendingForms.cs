// Placeholders for the screens that frmMain.OpenMenuForm names and that do not compile yet,
// one line each, grouped by part (shared/PARTS.md). A screen leaves this file when its own files
// join the build; this file only shrinks, and the folder goes when it is empty.
namespace SylaFen;

// part DN0
public class frmDN0000 : Form { }
public class frmDN0019 : Form { }
public class frmDN0020 : Form { }
public class frmDN0025 : Form { }
public class frmDN0026 : Form { }
public class frmDN0030 : Form { }
public class frmDN0050 : Form { }
public class frmDN0064 : Form { }
public class frmDN0070 : Form { }
public class frmDN0071 : Form { }
public class frmDN0099 : Form { }

// part DN1
public class frmDN1100 : Form { }
public class frmDN1101 : Form { }
public class frmDN1150 : Form { }
public class frmDN1200 : Form { }
public class frmDN1203 : Form { }
public class frmDN12031 : Form { }
public class frmDN1205 : Form { }
public class frmDN1206 : Form { }
public class frmDN1209 : Form { }
public class frmDN12091 : Form { }
public class frmDN12092 : Form { }
public class frmDN1210 : Form { }
public class frmDN1211 : Form { }
public class frmDN1402 : Form { }
public class frmDN1600 : Form { }
public class frmDN1800 : Form { }
public class frmDN1801 : Form { }
public class frmDN2100 : Form { }
public class frmDN3100 : Form { }
public class frmDN940 : Form { }
public class frmDNTT1800 : Form { }
public class frmDNTT1801 : Form { }

// part CAR
public class frmCAR0000 : Form { }
public class frmCAR0020 : Form { }
public class frmCAR0030 : Form { }
public class frmCAR0060 : Form { }
public class frmCAR0061 : Form { }
public class frmCAR0064 : Form { }
public class frmCAR1200 : Form { }
public class frmCAR2100Q : Form { }
public class frmCARMAGAM : Form { }
public class frmCARPRO001 : Form { }
public class frmCARPRO003 : Form { }
public class frmCARPRO004 : Form { }
public class frmCARSALE006 : Form { }
public class frmCARSALE007 : Form { }
public class frmCARSALE008 : Form { }
public class frmCARSALE011 : Form { }
public class frmCARSALE012 : Form { }
public class frmCARSALE026 : Form { }
public class frmCARSALE029 : Form { }
public class frmCARSALE030 : Form { }

// part SALEBUY

// part CHULSTOCK
public class frmCHUL05 : Form { }
public class frmCHUL08 : Form { }
public class frmCHUL09 : Form { }
public class frmMOVE001 : Form { }
public class frmMOVE002 : Form { }
public class frmMOVE003 : Form { }
public class frmSTOCK01 : Form { public frmSTOCK01(string progId) { } }
public class frmSTOCK02 : Form { public frmSTOCK02(string progId) { } }
public class frmSTOCK03 : Form { }
public class frmSTOCK04 : Form { }
public class frmSTOCK05 : Form { }
public class frmSTOCK06 : Form { public frmSTOCK06(string progId) { } }
public class frmSTOCK07 : Form { public frmSTOCK07(string progId) { } }
public class frmSTOCK08 : Form { }
public class frmSTOCK09 : Form { }
public class frmSTOCK10 : Form { }
public class frmSTOCK11 : Form { public frmSTOCK11(string progId) { } }
public class frmSTOCKTT01 : Form { }
public class frmSTOCKTT02 : Form { public frmSTOCKTT02(string progId) { } }
public class frmSTOCKTT03 : Form { }
public class frmSTOCKTT04 : Form { }
public class frmSTOCKTT05 : Form { }
public class frmSTOCKTT07 : Form { }
public class frmSTOCKTT08 : Form { }
public class frmSTOCKTT09 : Form { }
public class frmSTOCKTT10 : Form { }
public class frmSTOCKTT11 : Form { }

// part MISC
public class frmBUSE01 : Form { }
public class frmGA001 : Form { }
public class frmGA003 : Form { }
public class frmGA004 : Form { }
public class frmGA005 : Form { }
public class frmGA006 : Form { }
public class frmGA008 : Form { }
public class frmGA1200 : Form { }
public class frmGAJPLIST03 : Form { }
public class frmGAM001 : Form { }
public class frmGAM003 : Form { }
public class frmGAM004 : Form { }
public class frmGAM005 : Form { }
public class frmGAM006 : Form { }
public class frmGAM008 : Form { }
public class frmGAM009 : Form { }
public class frmSAWON001 : Form { }
public class frmSAWON002 : Form { }
public class frmSAWON003 : Form { }
public class frmSAWON004 : Form { }
public class frmSAWON005 : Form { }
public class frmSAWON006 : Form { }
public class frmSAWON007 : Form { }
public class frmSAWON008 : Form { }
public class frmSAWON009 : Form { }
public class frmSAWON010 : Form { }
public class frmSAWON011 : Form { }
public class frmSAWON020 : Form { }
public class frmSAWON1200 : Form { }

// Placeholders for the screens that frmMain.OpenMenuForm names and that do not compile yet,
// one line each, grouped by part (shared/PARTS.md). A screen leaves this file when its own files
// join the build; this file only shrinks, and the folder goes when it is empty.
namespace SylaFen;

// part DN0

// part DN1

// part CAR
public class frmCAR1200 : Form { }

// part SALEBUY
public class frmBUY006 : Form { }
public class frmBUY007 : Form { }
public class frmBUY008 : Form { }
public class frmBUY011 : Form { }
public class frmBUY012 : Form { }
public class frmBUY026 : Form { }
public class frmBUY12 : Form { }
public class frmPBS003 : Form { }
public class frmSALE006 : Form { }
public class frmSALE007 : Form { }
public class frmSALE008 : Form { }
public class frmSALE011 : Form { }
public class frmSALE012 : Form { }
public class frmSALE026 : Form { }
public class frmSALE029 : Form { }
public class frmSALE030 : Form { }
public class frmSALE034 : Form { }
public class frmSALE035 : Form { }
public class frmSALE042 : Form { }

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
public class frmSAWON006 : Form { }
public class frmSAWON007 : Form { }
public class frmSAWON008 : Form { }
public class frmSAWON011 : Form { }
public class frmSAWON1200 : Form { }

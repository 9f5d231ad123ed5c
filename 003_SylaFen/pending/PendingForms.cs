// Placeholders for the screens that frmMain.OpenMenuForm names and that do not compile yet,
// one line each, grouped by part (shared/PARTS.md). A screen leaves this file when its own files
// join the build; this file only shrinks, and the folder goes when it is empty.
namespace SylaFen;

// part DN0

// part DN1

// part CAR

// part SALEBUY

// part CHULSTOCK
public class frmCHUL05 : Form { }
public class frmCHUL09 : Form { }
public class frmSTOCK06 : Form { public frmSTOCK06(string progId) { } }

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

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
public class frmGA1200 : Form { }
public class frmGAJPLIST03 : Form { }

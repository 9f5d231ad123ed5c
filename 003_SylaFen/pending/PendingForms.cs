// Placeholders for the screens that frmMain.OpenMenuForm names and that do not compile yet,
// one line each, grouped by part (shared/PARTS.md). A screen leaves this file when its own files
// join the build; this file only shrinks, and the folder goes when it is empty.
namespace SylaFen;

// part DN0

// part DN1

// part CAR

// part SALEBUY

// part CHULSTOCK

// part MISC

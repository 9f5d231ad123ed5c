/*
 * Builds the MDI shell window: it fills a menu tree (or, for store logins, a row of toolbar tabs)
 * from the MENU tables and opens one child form per program id on request. OpenMenuForm is the
 * path every caller here takes. It gates the id, reuses an open child whose Tag matches, creates
 * the form through a large switch, and applies shared styling once synchronously and again after
 * the child's Shown event. Each child's Tag holds its upper-cased program id, and tabs, F1 help
 * and store-tab highlighting all find children through it. Per-child state in _designClientH and
 * _wasMaximized drives vertical scrolling, restore from minimized and clamping into the MDI client
 * area, and is dropped when the child closes.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Database;
using SylaFen.Core.Menu;

namespace SylaFen;

public class frmMain : Form
{
    private readonly MenuStrip mnuMain;
    private readonly ToolStrip tsMain;
    private readonly ToolStripDropDownButton btnArrange;
    private readonly ToolStripButton btnSysCfg;
    /// <summary>
    /// Not readonly because it is assigned inside InitializeComponent. A readonly field can only be
    /// set in the constructor itself, which is where the other controls are created.
    /// </summary>
    private ToolStripLabel lblCaptionBar;
    private readonly ToolStripButton btnAllClose;
    private readonly ToolStripButton btnRemote;
    private readonly ToolStripButton btnSettings;
    private readonly ToolStripButton btnExit;
    private readonly ToolStrip tsOpenTabs;
    private readonly Panel pnlMenu;
    private readonly TreeView tvMenu;
    private readonly StatusStrip statusBar;
    /// <summary>
    /// Image slots are filled in InitializeComponent in this order. 0 and 1 are group and unit
    /// nodes (closed and selected), 2 and 3 are favourite nodes, 4 is a program with progb O or B,
    /// and 5 is any other program.
    /// </summary>
    private readonly ImageList imgMenuIcons = new();
    private readonly ToolStripStatusLabel lblStatus_User = new();
    private readonly ToolStripStatusLabel lblStatus_Saup = new();
    private readonly ToolStripStatusLabel lblStatus_DB = new();
    private readonly ToolStripStatusLabel lblStatus_Time = new();
    /// <summary>
    /// A WinForms timer raises Tick on the UI thread, so _clockTimer_Tick can write the status
    /// label directly.
    /// </summary>
    private readonly System.Windows.Forms.Timer _clockTimer;

    /// <summary>
    /// Store tab colours: StoreTabBack is the resting colour and StoreTabActive marks the tab whose
    /// program is the active MDI child.
    /// </summary>
    private static readonly Color StoreTabBack = Color.FromArgb(60, 60, 66);
    private static readonly Color StoreTabActive = Color.FromArgb(0, 122, 204);

    /// <summary>
    /// While true, OpenMenuForm never narrows the menu panel and RemoveMenuTab never widens it
    /// again, so the panel keeps its width.
    /// </summary>
    private bool _menuFixed = true;
    /// <summary>
    /// Width given to pnlMenu in InitializeComponent and restored by ShowMenuPanel.
    /// </summary>
    private int _menuFullWidth = 200;
    /// <summary>
    /// Width HideMenuPanel applies to pnlMenu when the panel is not fixed.
    /// </summary>
    private int _menuHideWidth;
    /// <summary>
    /// Buttons created by LoadStoreMenu; StoreTabHighlight recolours exactly these items.
    /// </summary>
    private readonly List<ToolStripItem> _storeTabs = new();
    /// <summary>
    /// Client height each child had when EnableVerticalScroll ran, keyed by form.
    /// UpdateVerticalScroll compares the current height against it, and ClampToMdiClient uses the
    /// presence of a key to pick its minimum-size rule.
    /// </summary>
    private readonly Dictionary<Form, int> _designClientH = new();
    /// <summary>
    /// Children last seen maximized. Child_ResizeForScroll adds and removes entries, and a minimize
    /// leaves the entry untouched, so RestoreIfMinimized can return a form to the state it had
    /// before.
    /// </summary>
    private readonly HashSet<Form> _wasMaximized = new();

    /// <summary>
    /// Program ids whose forms skip AppFontManager.Apply and their own ApplyFont on open and after
    /// the settings dialog, unless AppFontManager.FontOnlyMode is on. Matching ignores case,
    /// although OpenMenuForm already upper-cases ids.
    /// </summary>
    private static readonly HashSet<string> NoFontApplyTags = new(StringComparer.OrdinalIgnoreCase)
    {
        "FRMAS0201", "FRMCAR0030", "FRMCUST01", "FRMDN0009", "FRMDN0010", "FRMDN0020",
        "FRMDN0020B", "FRMDN0019", "FRMDN00201", "FRMDN0021", "FRMDN0022", "FRMDN0023",
        "FRMDN0030", "FRMDN0050", "FRMDN0051", "FRMDN0060", "FRMDN0061", "FRMDN0062",
        "FRMDN0064", "FRMDN0065", "FRMDN0070", "FRMDN0071", "FRMDN0211", "FRMDN940",
        "FRMGAMJPLIST11", "FRMJACODE",
        "FRMJPLIST01", "FRMJPLIST02", "FRMJPLIST03", "FRMJPLIST031", "FRMJPLIST04",
        "FRMJPLIST05", "FRMJPLIST06", "FRMJPLIST07", "FRMJPLIST08", "FRMJPLIST09",
        "FRMJPLIST10", "FRMJPLIST11", "MENUSCC010",
        "MENUSEP010", "MENUSEP020", "MENUZBD021", "MENUZBD022", "MENUZBM010",
    };

    /// <summary>
    /// Same set instance, not a copy: any id in NoFontApplyTags is also excluded from the forced
    /// standard size in OpenMenuForm.
    /// </summary>
    private static readonly HashSet<string> NoStandardSizeTags = NoFontApplyTags;

    /// <summary>
    /// Ids that keep their own size on open; OpenMenuForm does not overwrite them with
    /// UiStandard.StandardSize.
    /// </summary>
    private static readonly HashSet<string> KeepSavedSizeTags = new(StringComparer.OrdinalIgnoreCase)
    {
        "FRMDN971",
    };

    /// <summary>
    /// Ids that skip grid styling, splitter memory, UiStandard.Apply and CodeBoxSizer on open. In
    /// ApplyOpenStandards they take the short input-behaviour path instead.
    /// </summary>
    private static readonly HashSet<string> NoCommonStandardTags = new(StringComparer.OrdinalIgnoreCase)
    {
        "FRMDN0020", "FRMDN0020B", "FRMDN0019", "FRMDN00201", "FRMDN0030",
    };

    /// <summary>
    /// Ids whose initial focus goes to the first date box through FocusHelper.FocusDateFirst
    /// instead of the first input.
    /// </summary>
    private static readonly HashSet<string> DateFocusTags = new(StringComparer.OrdinalIgnoreCase)
    {
        "FRMDN1200", "FRMDN1210", "FRMDN1205", "FRMDN1206", "FRMDN1211", "FRMSAWON1200",
        "FRMDN1402", "FRMGA1200", "FRMCAR1200", "FRMDN1100", "FRMDN1101",
    };

    /// <summary>
    /// The controls are created before InitializeComponent because it configures and places them.
    /// The handlers are wired afterwards, so no event reaches a half-built form.
    /// </summary>
    public frmMain()
    {
        // A 1000 ms interval refreshes the status clock once per second, matching the seconds
        // shown by the "HH:mm:ss" format.
        _clockTimer = new System.Windows.Forms.Timer { Interval = 1000 };
        mnuMain = new MenuStrip();
        tsMain = new ToolStrip();
        btnSysCfg = new ToolStripButton("  운영설정  ");
        btnArrange = new ToolStripDropDownButton("  배  열  ");
        btnAllClose = new ToolStripButton("  전체닫기  ");
        btnRemote = new ToolStripButton("  원격요청  ");
        btnSettings = new ToolStripButton("  환경설정  ");
        btnExit = new ToolStripButton("  프로그램 종료  ");
        tsOpenTabs = new ToolStrip();
        pnlMenu = new Panel();
        tvMenu = new TreeView();
        statusBar = new StatusStrip();
        InitializeComponent();
        // Only overrides the default form icon when AppGlobals supplies one; OpenMenuForm applies
        // the same icon to each child.
        if (AppGlobals.AppIcon is not null) Icon = AppGlobals.AppIcon;
        Load += frmMain_Load;
        Shown += frmMain_Shown;
        FormClosing += frmMain_FormClosing;
        FormClosed += frmMain_FormClosed;
        _clockTimer.Tick += _clockTimer_Tick;
        tvMenu.NodeMouseDoubleClick += tvMenu_NodeMouseDoubleClick;
        // Right-click and drag on the tree drive favourites. The right-click menu adds or deletes,
        // and dragging a program node onto the favourites root adds it.
        tvMenu.MouseDown += tvMenu_FavMouseDown;
        tvMenu.ItemDrag += tvMenu_FavItemDrag;
        tvMenu.DragEnter += tvMenu_FavDragEnter;
        tvMenu.DragOver += tvMenu_FavDragOver;
        tvMenu.DragDrop += tvMenu_FavDragDrop;
        btnRemote.Click += btnRemote_Click;
        btnSettings.Click += btnSettings_Click;
        btnExit.Click += btnExit_Click;
        btnAllClose.Click += btnAllClose_Click;
    }

    /// <summary>
    /// Runs once before the window first shows. It fills the title and status labels from
    /// AppGlobals, registers the application-wide key filters, hides the operator-only buttons for
    /// store logins, starts the clock and builds the menu.
    /// </summary>
    private void frmMain_Load(object? sender, EventArgs e)
    {
        Text = $"QUATAFEN [C# 프로그램]  {AppGlobals.SaupNm} / {AppGlobals.EmpCd} / {AppGlobals.SaNm}  접속을 환영합니다. ^^*";
        lblStatus_User.Text = "사원: " + AppGlobals.EmpCd + " / " + AppGlobals.SaNm;
        lblStatus_Saup.Text = "사업장: " + AppGlobals.SaupNm;
        lblStatus_DB.Text = "DB: " + AppGlobals.DbServer;
        // Store logins replace the title and user label with the logged-in store's name and code;
        // the business-site label stays as set above.
        if (AppGlobals.IsStore)
        {
            Text = $"QUATAFEN [가맹점]  {AppGlobals.SaupNm} / {AppGlobals.LogCustNm}({AppGlobals.LogCustCd})  접속을 환영합니다. ^^*";
            lblStatus_User.Text = "가맹점: " + AppGlobals.LogCustCd + " / " + AppGlobals.LogCustNm;
        }
        lblStatus_Time.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        // Application.AddMessageFilter makes HelpKeyFilter see keystrokes for every window on this
        // UI thread, child forms included, before any control handles them.
        Application.AddMessageFilter(new HelpKeyFilter(this));
        Application.AddMessageFilter(new PopupCloseKeyFilter());
        // Store logins lose the arrange, settings and operating-settings buttons; exit, close-all
        // and remote stay visible.
        btnArrange.Visible = !AppGlobals.IsStore;
        btnSettings.Visible = !AppGlobals.IsStore;
        btnSysCfg.Visible = !AppGlobals.IsStore;
        _clockTimer.Start();
        // Must run in Load, before Shown. The store branch subscribes to Shown to open the order
        // screen, and a subscription made after Shown has fired would never run.
        LoadTreeMenu();
    }

    /// <summary>
    /// Stops and logs the login timer the first time the main window appears. It then starts two
    /// background jobs: a notice check that may open FRMAS0021, and a warm-up of the main DB pool
    /// and toolbar keys.
    /// </summary>
    private void frmMain_Shown(object? sender, EventArgs e)
    {
        if (frmLogin.LoginWatch.IsRunning)
        {
            ErrorLogger.LogInfo("LOGIN", $"메인화면 표시까지(ms): {frmLogin.LoginWatch.ElapsedMilliseconds}");
            frmLogin.LoginWatch.Stop();
        }
        // HasNotice runs on the thread pool. The continuation is marshalled back to the UI thread
        // through the synchronization context captured here, because Shown runs on the UI thread,
        // and so it can call OpenMenuForm.
        _ = Task.Run(() => frmAS0021.HasNotice())
            .ContinueWith(t =>
            {
                // Checking RanToCompletion first keeps t.Result from rethrowing a faulted task's
                // exception. IsDisposed covers the main window being closed before the check
                // returns.
                if (t.Status == TaskStatus.RanToCompletion && t.Result && !IsDisposed)
                    OpenMenuForm("FRMAS0021", "공지사항");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        // Fire-and-forget: nothing awaits or observes this task, so a failure inside it does not
        // reach the user.
        _ = Task.Run(() => { DbHelper.WarmupMainPool(); ToolBarHelper.PrimeUseKeys(); });
    }

    private void _clockTimer_Tick(object? sender, EventArgs e)
    {
        lblStatus_Time.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Rebuilds the whole tree. Node 0 is the favourites root, followed by one node per function
    /// group, unit nodes below each group, and program leaves below each unit. Tags carry the keys
    /// the other tree handlers parse.
    /// </summary>
    private void LoadTreeMenu()
    {
        // Clearing first makes repeat calls rebuild rather than append.
        tvMenu.Nodes.Clear();
        tvMenu.ImageList = imgMenuIcons;
        // The store branch returns before BeginUpdate, so the finally block with EndUpdate never
        // runs for it.
        if (AppGlobals.IsStore) { LoadStoreMenu(); return; }
        // BeginUpdate suspends repainting while nodes are added; the finally block always ends it,
        // even when a query throws.
        tvMenu.BeginUpdate();
        try
        {
            // A single connection serves the favourites, group-name and menu queries, and it is
            // disposed when the try block exits.
            using var conn = DbHelper.GetMainConnection();
            // Tag "FAV_ROOT" is the marker FindFavRoot and the drag handlers look for. It has no
            // space, so the double-click handler ignores this node.
            var favRoot = new TreeNode("나의메뉴")
            {
                ImageIndex = 2,
                SelectedImageIndex = 3,
                Tag = "FAV_ROOT"
            };
            tvMenu.Nodes.Add(favRoot);
            // LoadFavoriteMenu logs and swallows its own errors, so a failed favourites query
            // still leaves the rest of the menu to load.
            LoadFavoriteMenu(favRoot, conn);
            // Maps MENU010 FUNCGB codes (ccode2) to display names. Lookups use group keys such as
            // "A0" and unit keys such as "A1".
            var groupNameMap = new Dictionary<string, string>();
            // Any failure leaves the map partly or fully empty; the tree still builds and shows
            // the raw key, such as "A0", as the node text.
            try
            {
                foreach (var row in conn.Query<(string Code2, string CodeHangmok)>(
                    "SELECT ccode2, ccdnm FROM MENU010 WHERE ccode1='FUNCGB'").AsList())
                {
                    string key = (row.Code2 ?? "").Trim();
                    // Blank codes are skipped, and when a code appears twice the first name read
                    // wins.
                    if (key.Length > 0 && !groupNameMap.ContainsKey(key))
                        groupNameMap[key] = (row.CodeHangmok ?? "").Trim();
                }
            }
            catch { }
            // Joins each MENU020 row to the MENU010 row whose remark starts with its funcgb. Rows
            // come back ordered by funcgb, then remark characters 2-3, unitgb and seqno, and that
            // order is what the grouping loop below relies on.
            string menuSql =
                "SELECT b.funcgb, b.unitgb, b.seqno, b.progid, b.prognm, b.progb FROM " +
                " MENU020 b INNER JOIN MENU010 c ON b.funcgb=SUBSTRING(c.remark,1,1) WHERE " + MenuUse.Cond("b") + " ORDER BY b.funcgb, SUBSTRING(c.remark,2,2), b.unitgb, b.seqno";
            // Permission query: only MENU021 grants for this SAUPGB and employee whose MENU020 row
            // has menuyn 'Y', in the same order as menuSql.
            string permSql =
                "SELECT a.empcd, a.funcgb, a.unitgb, b.seqno, a.progid, b.prognm, b.progb FROM " +
                " MENU021 a INNER JOIN MENU020 b ON a.funcgb=b.funcgb AND a.unitgb=b.unitgb AND a.progid=b.progid INNER JOIN MENU010 c ON b.funcgb=SUBSTRING(c.remark,1,1) WHERE a.SAUPGB=@saupcd AND a.empcd=@empcd   AND ISNULL(b.menuyn,'N')='Y' ORDER BY a.funcgb, SUBSTRING(c.remark,2,2), a.unitgb, b.seqno";
            // IsQuatafen users get every menu row that passes MenuUse. Everyone else gets only the
            // rows granted to them in MENU021 for the current SAUPGB and employee.
            var menuRows = conn.Query(AppGlobals.IsQuatafen ? menuSql : permSql,
                new { saupcd = AppGlobals.SaupCd, empcd = AppGlobals.EmpCd }).ToList();
            // Grouping relies on the sort order. A new group node starts whenever funcgb changes,
            // and a new unit node whenever unitgb changes. Rows
            // (A,1,P1),(A,1,P2),(A,2,P3),(B,1,P4) give group A0 with units A1{P1,P2} and A2{P3},
            // then group B0 with unit B1{P4}.
            string curGroup = "";
            string curUnit = "";
            TreeNode? currentGroupNode = null;
            TreeNode? currentUnitNode = null;
            foreach (var r in menuRows)
            {
                // Each column is cast from the dynamic row to string?, with null turned into ""
                // and then trimmed, so the comparisons below never see null.
                var funcgb = ((string?)r.funcgb ?? "").Trim();
                var unitgb = ((string?)r.unitgb ?? "").Trim();
                var progId = ((string?)r.progid ?? "").Trim();
                var prognm = ((string?)r.prognm ?? "").Trim();
                var progb = ((string?)r.progb ?? "").Trim();
                if (funcgb != curGroup)
                {
                    // Group key is funcgb plus "0", for example "A" becomes "A0". It serves as
                    // both the name lookup and the node Tag, and the raw key is shown when no name
                    // exists.
                    string gkey = funcgb + "0";
                    currentGroupNode = new TreeNode(groupNameMap.ContainsKey(gkey) ? groupNameMap[gkey] : gkey)
                    {
                        ImageIndex = 0,
                        SelectedImageIndex = 1,
                        Tag = funcgb + "0"
                    };
                    tvMenu.Nodes.Add(currentGroupNode);
                    curGroup = funcgb;
                    // Resetting curUnit makes the first unit of a new group always get its own
                    // node, even if its unitgb equals the last unit of the previous group.
                    curUnit = "";
                }
                if (unitgb != curUnit)
                {
                    // Unit key is funcgb plus unitgb, for example "A"+"1" is "A1". IsProgramNode
                    // requires this parent tag to be at least two characters, and AddFavorite
                    // splits it back into characters 0 and 1.
                    string ukey = funcgb + unitgb;
                    currentUnitNode = new TreeNode(groupNameMap.ContainsKey(ukey) ? groupNameMap[ukey] : ukey)
                    {
                        ImageIndex = 0,
                        SelectedImageIndex = 1,
                        Tag = funcgb + unitgb
                    };
                    // The ?. handles rows read before any group node exists, which happens only
                    // when the leading rows have a blank funcgb. Their unit and program nodes are
                    // built but never appear in the tree.
                    currentGroupNode?.Nodes.Add(currentUnitNode);
                    curUnit = unitgb;
                }
                // Image 4 for progb "O" or "B", image 5 for every other value, including blank.
                int progImg = (progb == "O" || progb == "B") ? 4 : 5;
                // Program tag is "funcgb progid" with one space, for example "A FRMDN1200". The
                // double-click handler opens whatever follows the first space.
                var progNode = new TreeNode(prognm)
                {
                    ImageIndex = progImg,
                    SelectedImageIndex = progImg,
                    Tag = funcgb + " " + progId
                };
                currentUnitNode?.Nodes.Add(progNode);
            }
        }
        catch (Exception ex)
        {
            // The error is logged and shown as a warning. Nodes added before the failure stay in
            // the tree.
            ErrorLogger.Log("LoadTreeMenu", ex);
            MessageBox.Show("메뉴를 불러오지 못했습니다." + Environment.NewLine + ex.Message, "메뉴 오류",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
            // Expands node 0, the favourites root, whenever any node was added.
            if (tvMenu.Nodes.Count > 0)
                tvMenu.Nodes[0].Expand();
            tvMenu.EndUpdate();
        }
    }

    /// <summary>
    /// Store logins get no tree. The menu panel and open-tab strip are hidden, and each StoreMenu
    /// item becomes a fixed-size button at the left of tsMain that opens its program.
    /// </summary>
    private void LoadStoreMenu()
    {
        pnlMenu.Visible = false;
        tsOpenTabs.Visible = false;
        _storeTabs.Clear();
        int idx = 0;
        foreach (var item in StoreMenu.Items)
        {
            var btn = new ToolStripButton(item.Name)
            {
                Tag = item.ProgId,
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                ForeColor = Color.White,
                BackColor = StoreTabBack,
                Font = new Font("굴림", 11f, FontStyle.Bold),
                AutoSize = false,
                Size = new Size(108, tsMain.Height),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding(idx == 0 ? 6 : 2, 0, 2, 0),
                Alignment = ToolStripItemAlignment.Left
            };
            // Copies into locals so each click lambda captures this item's id and name, not a
            // shared loop variable.
            var pid = item.ProgId;
            var nm = item.Name;
            btn.Click += (_, _) => OpenMenuForm(pid, nm);
            // Insert at idx++ puts the buttons at positions 0, 1, 2 ... in StoreMenu order, ahead
            // of the right-aligned standard buttons.
            tsMain.Items.Insert(idx++, btn);
            _storeTabs.Add(btn);
        }
        // The store caption stays fixed because the TextChanged handler from InitializeComponent
        // skips store logins.
        if (lblCaptionBar is not null)
            lblCaptionBar.Text = $"{AppGlobals.SaupNm} / {AppGlobals.LogCustNm}({AppGlobals.LogCustCd})";
        // Removing before adding keeps StoreTabHighlight subscribed exactly once if this method
        // runs again.
        MdiChildActivate -= StoreTabHighlight;
        MdiChildActivate += StoreTabHighlight;
        // Opens FRMGA1200 when the main window first shows. This handler was subscribed after
        // frmMain_Shown, so it runs after that one.
        Shown += (_, _) => OpenMenuForm("FRMGA1200", "주문등록");
    }

    /// <summary>
    /// Paints the tab whose Tag matches the active child's Tag (compared upper-case) in
    /// StoreTabActive and every other tab in StoreTabBack. With no active child the key is "" and
    /// the to.Length check leaves every tab unhighlighted.
    /// </summary>
    private void StoreTabHighlight(object? sender, EventArgs e)
    {
        if (!AppGlobals.IsStore) return;
        string to = (ActiveMdiChild?.Tag?.ToString() ?? "").Trim().ToUpperInvariant();
        foreach (var it in _storeTabs)
            it.BackColor = (it.Tag?.ToString() ?? "").ToUpperInvariant() == to && to.Length > 0
                ? StoreTabActive : StoreTabBack;
        // Invalidate forces tsMain to repaint with the new colours.
        tsMain.Invalidate();
    }

    /// <summary>
    /// Adds one favourite node per MENU022 row under favRoot, tagged "FAV funcgb progid", for
    /// example "FAV A FRMDN1200". Query errors are logged and leave favRoot with the rows already
    /// added.
    /// </summary>
    private void LoadFavoriteMenu(TreeNode favRoot,
        Microsoft.Data.SqlClient.SqlConnection conn)
    {
        // Favourites are returned in menuseq order. They are dropped if the program fails MenuUse,
        // and, for non-IsQuatafen users, if the MENU021 permission for that exact
        // FUNCGB/UNITGB/PROGID no longer exists.
        string sql =
            "SELECT a.FUNCGB, a.PROGID, b.PROGNM FROM " +
            "MENU022 a INNER JOIN MENU020 b ON a.FUNCGB=b.FUNCGB AND a.UNITGB=b.UNITGB AND a.PROGID=b.PROGID WHERE a.SAUPGB=@saupcd AND a.EMPCD=@empcd AND " + MenuUse.Cond("b") + " " +
            (AppGlobals.IsQuatafen ? "" : "  AND EXISTS (SELECT 1 FROM MENU021 r WHERE r.SAUPGB=a.SAUPGB AND r.EMPCD=a.EMPCD AND r.FUNCGB=a.FUNCGB AND r.UNITGB=a.UNITGB AND r.PROGID=a.PROGID) ") +
            "ORDER BY a.menuseq";
        try
        {
            var rows = conn.Query(sql, new { saupcd = AppGlobals.SaupCd, empcd = AppGlobals.EmpCd });
            foreach (var r in rows)
            {
                var node = new TreeNode(((string?)r.PROGNM ?? "").Trim())
                {
                    // Favourites use images 2 and 3, the same as the root, so they stand apart
                    // from the program images 4 and 5.
                    ImageIndex = 2,
                    SelectedImageIndex = 3,
                    Tag = "FAV " + ((string?)r.FUNCGB ?? "").Trim() + " " + ((string?)r.PROGID ?? "").Trim()
                };
                favRoot.Nodes.Add(node);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("LoadFavoriteMenu", ex); }
    }

    /// <summary>
    /// Looks up the MENU010 name for a ccode1/ccode2 pair. It returns ccode2 itself when no row or
    /// a null name comes back, or when the query throws.
    /// </summary>
    private string GetMenuCodeName(string ccode1, string ccode2,
        Microsoft.Data.SqlClient.SqlConnection conn)
    {
        try
        {
            var name = conn.QueryFirstOrDefault<string>(
                "SELECT ccdnm FROM MENU010 WHERE ccode1=@c1 AND ccode2=@c2",
                new { c1 = ccode1, c2 = ccode2 });
            return name ?? ccode2;
        }
        catch { return ccode2; }
    }

    /// <summary>
    /// Opens the program behind a double-clicked leaf. Nodes with children are ignored. A "FAV "
    /// prefix is stripped and the text after the first space is the program id: "FAV A FRMDN1200"
    /// gives "A FRMDN1200" and then "FRMDN1200".
    /// </summary>
    private void tvMenu_NodeMouseDoubleClick(object? sender, TreeNodeMouseClickEventArgs e)
    {
        TreeNode? node = e.Node;
        if (node is null || node.Nodes.Count > 0) return;
        string tag = (node.Tag?.ToString() ?? "").Trim();
        if (tag.StartsWith("FAV ")) tag = tag.Substring(4).Trim();
        int sp = tag.IndexOf(' ');
        // Tags with no space, such as "FAV_ROOT" on an empty favourites root or a childless group,
        // are ignored here.
        if (sp < 0) return;
        string progIdPart = tag.Substring(sp + 1).Trim();
        // The node text becomes progNm, so the open tab and the window caption show the tree
        // label.
        OpenMenuForm(progIdPart, node.Text);
    }

    /// <summary>
    /// Searches only the top-level nodes, which is where LoadTreeMenu puts the root.
    /// </summary>
    private TreeNode? FindFavRoot()
    {
        foreach (TreeNode n in tvMenu.Nodes)
            if ((n.Tag?.ToString() ?? "").Trim() == "FAV_ROOT") return n;
        return null;
    }

    /// <summary>
    /// True only for tree program leaves. The node has no children, a tag with a space that does
    /// not start with "FAV", and a parent whose tag has at least two characters. The "FAV" test
    /// rejects both favourite nodes and the root, and the parent-length test guarantees
    /// AddFavorite's Substring(1, 1).
    /// </summary>
    private static bool IsProgramNode(TreeNode? node)
    {
        if (node is null || node.Nodes.Count > 0) return false;
        string tag = (node.Tag?.ToString() ?? "").Trim();
        if (tag.StartsWith("FAV") || tag.IndexOf(' ') < 0) return false;
        return node.Parent is not null && (node.Parent.Tag?.ToString() ?? "").Trim().Length >= 2;
    }

    /// <summary>
    /// Builds a right-click menu for the node under the pointer: delete for a favourite, add for a
    /// program node, and no menu at all for other nodes or for store logins.
    /// </summary>
    private void tvMenu_FavMouseDown(object? sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right || AppGlobals.IsStore) return;
        TreeNode? node = tvMenu.GetNodeAt(e.X, e.Y);
        if (node is null) return;
        // Selecting the node first gives visual feedback on which node the menu acts on.
        tvMenu.SelectedNode = node;
        string tag = (node.Tag?.ToString() ?? "").Trim();
        var ctx = new ContextMenuStrip();
        if (tag.StartsWith("FAV "))
        {
            var bDel = new ToolStripMenuItem("즐겨찾기 삭제");
            // The lambda captures this node, so the menu item acts on the node that was clicked
            // even if the selection changes later.
            bDel.Click += (_, _) => RemoveFavorite(node);
            ctx.Items.Add(bDel);
        }
        else if (IsProgramNode(node))
        {
            var bAdd = new ToolStripMenuItem("즐겨찾기 추가");
            bAdd.Click += (_, _) => AddFavorite(node);
            ctx.Items.Add(bAdd);
        }
        else return;
        ctx.Show(tvMenu, e.Location);
    }

    /// <summary>
    /// Starts a copy drag only for left-button drags of program nodes; group, unit and favourite
    /// nodes cannot be dragged.
    /// </summary>
    private void tvMenu_FavItemDrag(object? sender, ItemDragEventArgs e)
    {
        if (e.Button != MouseButtons.Left) return;
        if (e.Item is TreeNode node && IsProgramNode(node))
            tvMenu.DoDragDrop(node, DragDropEffects.Copy);
    }

    private void tvMenu_FavDragEnter(object? sender, DragEventArgs e)
    {
        // Accepts on entry; DragOver then narrows the effect to the favourites root.
        e.Effect = DragDropEffects.Copy;
    }

    /// <summary>
    /// e.X and e.Y are screen coordinates, so they are converted to tree coordinates first. Only
    /// the favourites root accepts the drop, and it is selected while hovered as a cue.
    /// </summary>
    private void tvMenu_FavDragOver(object? sender, DragEventArgs e)
    {
        Point pt = tvMenu.PointToClient(new Point(e.X, e.Y));
        TreeNode? target = tvMenu.GetNodeAt(pt);
        bool onFav = target is not null && (target.Tag?.ToString() ?? "").Trim() == "FAV_ROOT";
        e.Effect = onFav ? DragDropEffects.Copy : DragDropEffects.None;
        if (onFav) tvMenu.SelectedNode = target;
    }

    private void tvMenu_FavDragDrop(object? sender, DragEventArgs e)
    {
        Point pt = tvMenu.PointToClient(new Point(e.X, e.Y));
        TreeNode? target = tvMenu.GetNodeAt(pt);
        // The target is checked again at drop time, and AddFavorite rechecks IsProgramNode, so a
        // drop anywhere else is a no-op.
        if (target is null || (target.Tag?.ToString() ?? "").Trim() != "FAV_ROOT") return;
        if (e.Data!.GetData(typeof(TreeNode)) is TreeNode src)
            AddFavorite(src);
    }

    /// <summary>
    /// Saves a tree program as a favourite. It derives the keys from the node and its unit parent,
    /// refuses duplicates, inserts a MENU022 row and appends a matching node locally without
    /// reloading the tree.
    /// </summary>
    private void AddFavorite(TreeNode node)
    {
        if (!IsProgramNode(node)) return;
        string selTag = (node.Tag?.ToString() ?? "").Trim();
        string grpTag = (node.Parent!.Tag?.ToString() ?? "").Trim();
        // Parent unit tag "A1" gives ccode1 "A" (the FUNCGB) and unitgb "1". This assumes
        // one-character codes, which is how LoadTreeMenu builds the tag.
        string ccode1 = grpTag.Substring(0, 1);
        string unitgb = grpTag.Substring(1, 1);
        // The program id is everything after the first space of the node tag: "A FRMDN1200" gives
        // "FRMDN1200".
        string progId = selTag.Substring(selTag.IndexOf(' ') + 1).Trim();
        var favRoot = FindFavRoot();
        // Without a favourites root there is nowhere to show the new node, so nothing is written.
        if (favRoot is null) return;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Looks for an existing row on all five keys. A count above zero shows an information
            // message and inserts nothing.
            int cnt = conn.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM MENU022 WHERE SAUPGB=@S AND EMPCD=@E AND FUNCGB=@F AND UNITGB=@U AND PROGID=@P",
                new
                {
                    S = AppGlobals.SaupCd,
                    E = AppGlobals.EmpCd,
                    F = ccode1,
                    U = unitgb,
                    P = progId
                });
            if (cnt > 0)
            {
                MessageBox.Show("해당 메뉴는 이미 추가되어 있습니다.", "즐겨찾기", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            // Records the employee as lstempcd and the server's getdate() as lstdate.
            conn.Execute(
                "INSERT INTO MENU022 (SAUPGB, EMPCD, FUNCGB, UNITGB, PROGID, lstempcd, lstdate) VALUES (@S, @E, @F, @U, @P, @E, getdate())",
                new
                {
                    S = AppGlobals.SaupCd,
                    E = AppGlobals.EmpCd,
                    F = ccode1,
                    U = unitgb,
                    P = progId
                });
            // Uses the same tag format as LoadFavoriteMenu, so double-click and delete treat this
            // node exactly like a loaded one.
            var newNode = new TreeNode(node.Text)
            {
                ImageIndex = 2,
                SelectedImageIndex = 3,
                Tag = "FAV " + ccode1 + " " + progId
            };
            favRoot.Nodes.Add(newNode);
            favRoot.Expand();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmMain.AddFavorite", ex);
            MessageBox.Show("즐겨찾기 추가 실패: " + ex.Message, "즐겨찾기",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Deletes a favourite after confirmation. The tag is parsed back into FUNCGB and program id.
    /// The node is removed only after the DELETE succeeds, so on an error it stays in the tree.
    /// </summary>
    private void RemoveFavorite(TreeNode favNode)
    {
        string tag = (favNode.Tag?.ToString() ?? "").Trim();
        if (!tag.StartsWith("FAV ")) return;
        // RemoveEmptyEntries ignores repeated spaces: "FAV A FRMDN1200" becomes ["A",
        // "FRMDN1200"], and a tag with fewer than two parts is left alone.
        string[] parts = tag.Substring(4).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2) return;
        string ccode1 = parts[0];
        string progId = parts[1];
        // Any answer other than Yes cancels before the database is touched.
        if (DeleteConfirm.Show("[" + favNode.Text + "] 즐겨찾기를 삭제할까요?", "즐겨찾기",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            conn.Execute(
                "DELETE FROM MENU022 WHERE SAUPGB=@S AND EMPCD=@E AND FUNCGB=@F AND PROGID=@P",
                new
                {
                    S = AppGlobals.SaupCd,
                    E = AppGlobals.EmpCd,
                    F = ccode1,
                    P = progId
                });
            favNode.Remove();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmMain.RemoveFavorite", ex);
            MessageBox.Show("즐겨찾기 삭제 실패: " + ex.Message, "즐겨찾기",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// True only when MENU020 has rows for the id and none of them has a trimmed use flag equal to
    /// "Y", ignoring case. No rows, or any query error, counts as enabled. Values ["N", null] give
    /// true; ["N", "y "] give false.
    /// </summary>
    private static bool IsProgramDisabled(string progId)
    {
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                var vals = conn.Query<string>(
                    "SELECT " + MenuUse.YnExpr("") + " FROM MENU020 WHERE UPPER(progid)=@P",
                    new { P = progId }).AsList();
                if (vals.Count == 0) return false;
                return !vals.Exists(v =>
                    string.Equals((v ?? "").Trim(), "Y", StringComparison.OrdinalIgnoreCase));
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmMain.IsProgramDisabled", ex);
            return false;
        }
    }

    /// <summary>
    /// Opens or reactivates the MDI child for a program id. The id is normalised, checked for
    /// permission, matched against open children, created through the switch, and then sized,
    /// styled and clamped, with a second styling pass queued for after the child's Shown event.
    /// </summary>
    public void OpenMenuForm(string progId, string progNm = "")
    {
        // Trimmed, upper-cased ids are what children's Tags hold, so the reuse check and the
        // switch match regardless of caller casing.
        progId = progId.Trim().ToUpper();
        if (string.IsNullOrEmpty(progId)) return;
        // The notice screen FRMAS0021 skips both gates, so frmMain_Shown can open it for store and
        // regular logins alike.
        if (progId != "FRMAS0021")
        {
            if (AppGlobals.IsStore)
            {
                // Store logins may open only ids StoreMenu allows. Regular logins query MENU020
                // through IsProgramDisabled on every open, including opens that would only
                // reactivate an existing child.
                if (!StoreMenu.Allows(progId)) return;
            }
            else if (IsProgramDisabled(progId))
            {
                return;
            }
        }
        // An open child with this id is restored and brought to the front, and no second instance
        // or tab is created.
        foreach (Form child in MdiChildren)
        {
            if ((child.Tag?.ToString() ?? "").Trim().ToUpper() == progId)
            {
                RestoreIfMinimized(child);
                child.Activate();
                return;
            }
        }
        // The tab is added before the switch runs. A case that returns without creating a child
        // (the settings dialog, an unknown id) takes its tab back.
        if (!string.IsNullOrEmpty(progNm)) AddMenuTab(progId, progNm);
        // With _menuFixed true, HideMenuPanel is never reached here.
        if (!_menuFixed) HideMenuPanel();
        // Timed in three parts: construction and setup up to tCreate, Show up to tShow, and the
        // synchronous styling up to tDone.
        var sw = Stopwatch.StartNew();
        Form? childForm = null;
        // Each case constructs the screen's form. Placeholder cases show frmPlaceholder with
        // either a fixed caption or the caller's progNm, which may be "" when no name was passed.
        // A few forms take the id as a constructor argument.
        switch (progId)
        {
            case "FRMDN0000": childForm = new frmDN0000(); break;
            // FRMDN0001 creates no child: it withdraws the tab added above and opens the settings
            // dialog modally instead.
            case "FRMDN0001": RemoveMenuTab(progId); btnSettings_Click(this, EventArgs.Empty); return;
            case "FRMDN0009": childForm = new frmDN0009(); break;
            case "FRMDN0010": childForm = new frmDN0010(); break;
            case "FRMJACODE": childForm = new frmJACODE(); break;
            case "FRMDN0011": childForm = new frmPlaceholder(progId, "부서사업장정보"); break;
            case "FRMDN0018": childForm = new frmPlaceholder(progId, "상품정보(박스가)"); break;
            case "FRMDN0020B": childForm = new frmDN0020B(); break;
            case "FRMDN0019": childForm = new frmDN0019(); break;
            case "FRMDN0020": childForm = new frmDN0020(); break;
            case "FRMGA0020": childForm = new frmGA0020(); break;
            case "FRMDN0021": childForm = new frmDN0021(); break;
            case "FRMDN0022": childForm = new frmDN0022(); break;
            case "FRMDN0023": childForm = new frmDN0023(); break;
            case "FRMDN0025": childForm = new frmDN0025(); break;
            case "FRMDN0026": childForm = new frmDN0026(); break;
            case "FRMDN0027": childForm = new frmDN0027(); break;
            case "FRMDN0030": childForm = new frmDN0030(); break;
            case "FRMDN0050": childForm = new frmDN0050(); break;
            case "FRMDN0051": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0060": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0061": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0062": childForm = new frmDN0062(); break;
            case "FRMDN0065": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0064": childForm = new frmDN0064(); break;
            case "FRMDN0070": childForm = new frmDN0070(); break;
            case "FRMDN0071": childForm = new frmDN0071(); break;
            case "FRMDN0090": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0091": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0092": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0093": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0211": childForm = new frmDN0211(); break;
            case "FRMCUST01": childForm = new frmCUST01(); break;
            case "FRMJPLIST01": childForm = new frmJPLIST01(); break;
            case "FRMJPLIST02": childForm = new frmJPLIST02(); break;
            case "FRMJPLIST03": childForm = new frmJPLIST03(); break;
            case "FRMGAJPLIST03": childForm = new frmGAJPLIST03(); break;
            case "FRMJPLIST031": childForm = new frmJPLIST031(); break;
            case "FRMJPLIST04": childForm = new frmJPLIST04(); break;
            case "FRMJPLIST05": childForm = new frmJPLIST05(); break;
            case "FRMJPLIST06": childForm = new frmJPLIST06(); break;
            case "FRMJPLIST07": childForm = new frmJPLIST07(); break;
            case "FRMJPLIST08": childForm = new frmJPLIST08(); break;
            case "FRMJPLIST09": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMJPLIST10": childForm = new frmJPLIST10(); break;
            case "FRMJPLIST11": childForm = new frmJPLIST11(); break;
            case "FRMGAMJPLIST11": childForm = new frmGamJPLIST11(); break;
            case "FRMJPBAR": childForm = new frmJPBAR(); break;
            case "FRMAS0001": childForm = new frmAS0001(); break;
            case "FRMAS0018": childForm = new frmAS0018(); break;
            case "FRMAS0020": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMAS0021": childForm = new frmAS0021(); break;
            case "FRMAS0030": childForm = new frmAS0030(); break;
            case "FRMAS0040": childForm = new frmAS0040(); break;
            case "FRMAS0201": childForm = new frmAS0201(); break;
            case "FRMDN1200": childForm = new frmDN1200(); break;
            case "FRMDN1201": childForm = new frmPlaceholder(progId, "매출등록(낱개)"); break;
            case "FRMDN1202": childForm = new frmDN1202(); break;
            case "FRMDN1203": childForm = new frmDN1203(); break;
            case "FRMDN1204": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1205": childForm = new frmDN1205(); break;
            case "FRMDN1207": childForm = new frmDN1207(); break;
            case "FRMGA1200": childForm = new frmGA1200(); break;
            case "FRMSAWON1200": childForm = new frmSAWON1200(); break;
            case "FRMGA002": childForm = new frmGA002(); break;
            case "FRMGA003": childForm = new frmGA003(); break;
            case "FRMGA004": childForm = new frmGA004(); break;
            case "FRMGA006": childForm = new frmGA006(); break;
            case "FRMGA008": childForm = new frmGA008(); break;
            case "FRMDELI003": childForm = new frmDELI003(); break;
            case "FRMSAWON005": childForm = new frmSAWON005(); break;
            case "FRMSAWON001": childForm = new frmSAWON001(); break;
            case "FRMSAWON003": childForm = new frmSAWON003(); break;
            case "FRMSAWON006": childForm = new frmSAWON006(); break;
            case "FRMSAWON007": childForm = new frmSAWON007(); break;
            case "FRMSAWON009": childForm = new frmSAWON009(); break;
            case "FRMSAWON011": childForm = new frmSAWON011(); break;
            case "FRMSAWON008": childForm = new frmSAWON008(); break;
            case "FRMSAWON020": childForm = new frmSAWON020(); break;
            case "FRMDN1400": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1401": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1402": childForm = new frmDN1402(); break;
            case "FRMDN1100": childForm = new frmDN1100(); break;
            case "FRMDN1101": childForm = new frmDN1101(); break;
            case "FRMDN1150": childForm = new frmDN1150(); break;
            case "FRMDN1151": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMJUM115": childForm = new frmJUM115(); break;
            case "FRMJUM1151": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1152": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMJUM1152": childForm = new frmJUM1152(); break;
            case "FRMDN1300": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMSALE001": childForm = new frmSALE001(); break;
            case "FRMSALE002": childForm = new frmSALE002(); break;
            case "FRMSALE003": childForm = new frmSALE003(); break;
            case "FRMSALE004": childForm = new frmSALE004(); break;
            case "FRMSALE005": childForm = new frmSALE005(); break;
            case "FRMSALE006": childForm = new frmSALE006(); break;
            case "FRMSALE007": childForm = new frmSALE007(); break;
            case "FRMSALE008": childForm = new frmSALE008(); break;
            case "FRMSALE035": childForm = new frmSALE035(); break;
            case "FRMSALE009": childForm = new frmSALE009(); break;
            case "FRMSALE010": childForm = new frmSALE010(); break;
            case "FRMSALE011": childForm = new frmSALE011(); break;
            case "FRMSALE012": childForm = new frmSALE012(); break;
            case "FRMSALE013": childForm = new frmSALE013(); break;
            case "FRMSALE014": childForm = new frmSALE014(); break;
            case "FRMSALE015": childForm = new frmSALE015(); break;
            case "FRMSALE016": childForm = new frmSALE016(); break;
            case "FRMSALE017": childForm = new frmSALE017(); break;
            case "FRMSALE018": childForm = new frmSALE018(); break;
            case "FRMSALE019": childForm = new frmSALE019(); break;
            case "FRMSALE020": childForm = new frmSALE020(); break;
            case "FRMSALE021": childForm = new frmSALE021(); break;
            case "FRMSALE022": childForm = new frmSALE022(); break;
            case "FRMSALE023": childForm = new frmSALE023(); break;
            case "FRMSALE024": childForm = new frmSALE024(); break;
            case "FRMSALE025": childForm = new frmSALE025(); break;
            case "FRMSALE026": childForm = new frmSALE026(); break;
            case "FRMSALE027": childForm = new frmSALE027(); break;
            case "FRMSALE028": childForm = new frmSALE028(); break;
            case "FRMSALE029": childForm = new frmSALE029(); break;
            case "FRMSALE030": childForm = new frmSALE030(); break;
            case "FRMSALE031": childForm = new frmSALE031(); break;
            case "FRMSALE032": childForm = new frmSALE032(); break;
            case "FRMSALE033": childForm = new frmSALE033(); break;
            case "FRMSALE034": childForm = new frmSALE034(); break;
            case "FRMSALE036": childForm = new frmSALE036(); break;
            case "FRMSALE037": childForm = new frmSALE037(); break;
            case "FRMSALE038": childForm = new frmSALE038(); break;
            case "FRMSAWON002": childForm = new frmSAWON002(); break;
            case "FRMSAWON004": childForm = new frmSAWON004(); break;
            case "FRMSAWON010": childForm = new frmSAWON010(); break;
            case "FRMSALE040": childForm = new frmSALE040(); break;
            case "FRMSALE042": childForm = new frmSALE042(); break;
            case "FRMDELI001": childForm = new frmDELI001(); break;
            case "FRMTEAM01": childForm = new frmTEAM01(); break;
            case "FRMTEAM04": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMBUY001": childForm = new frmBUY001(); break;
            case "FRMBUY002": childForm = new frmBUY002(); break;
            case "FRMBUY003": childForm = new frmBUY003(); break;
            case "FRMBUY004": childForm = new frmBUY004(); break;
            case "FRMBUY005": childForm = new frmBUY005(); break;
            case "FRMBUY006": childForm = new frmBUY006(); break;
            case "FRMBUY007": childForm = new frmBUY007(); break;
            case "FRMBUY008": childForm = new frmBUY008(); break;
            case "FRMBUY009": childForm = new frmBUY009(); break;
            case "FRMBUY010": childForm = new frmBUY010(); break;
            case "FRMBUY011": childForm = new frmBUY011(); break;
            case "FRMBUY12": childForm = new frmBUY12(); break;
            case "FRMBUY015": childForm = new frmBUY015(); break;
            case "FRMBUY016": childForm = new frmBUY016(); break;
            case "FRMBUY018": childForm = new frmBUY018(); break;
            case "FRMBUY019": childForm = new frmBUY019(); break;
            case "FRMBUY020": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMBUY021": childForm = new frmBUY021(); break;
            case "FRMBUY026": childForm = new frmBUY026(); break;
            case "FRMBUY022": childForm = new frmBUY022(); break;
            case "FRMBUYE022": childForm = new frmBUYE022(); break;
            case "FRMBUY027": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMBUY040": childForm = new frmBUY040(); break;
            case "FRMPBS001": childForm = new frmPBS001(); break;
            case "FRMPBS002": childForm = new frmPBS002(); break;
            case "FRMPBS003": childForm = new frmPBS003(); break;
            case "FRMDN3100": childForm = new frmDN3100(); break;
            case "FRMBUY320": childForm = new frmBUY320(); break;
            case "FRMIBGO320": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMSALE320": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1600": childForm = new frmDN1600(); break;
            case "FRMMOVE001": childForm = new frmMOVE001(); break;
            // This form receives its own program id through the constructor.
            case "FRMSTOCK01": childForm = new frmSTOCK01(progId); break;
            case "FRMSTOCK02": childForm = new frmSTOCK02(progId); break;
            case "FRMSTOCK03": childForm = new frmSTOCK03(); break;
            case "FRMSTOCK04": childForm = new frmSTOCK04(); break;
            case "FRMSTOCK05": childForm = new frmSTOCK05(); break;
            case "FRMSTOCK06": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMSTOCK07": childForm = new frmSTOCK07(progId); break;
            case "FRMSTOCK08": childForm = new frmSTOCK08(); break;
            case "FRMSTOCK09": childForm = new frmSTOCK09(); break;
            case "FRMSTOCK10": childForm = new frmSTOCK10(); break;
            case "FRMSTOCKTT08": childForm = new frmSTOCKTT08(); break;
            case "FRMSTOCKTT09": childForm = new frmSTOCKTT09(); break;
            case "FRMSTOCKTT10": childForm = new frmSTOCKTT10(); break;
            case "FRMSTOCK11": childForm = new frmSTOCK11(progId); break;
            case "FRMSTOCK40": childForm = new frmSTOCK40(progId); break;
            case "FRMSTOCKTT01": childForm = new frmSTOCKTT01(); break;
            case "FRMSTOCKTT02": childForm = new frmSTOCKTT02(progId); break;
            case "FRMSTOCKTT03": childForm = new frmSTOCKTT03(); break;
            case "FRMSTOCKTT04": childForm = new frmSTOCKTT04(); break;
            case "FRMSTOCKTT05": childForm = new frmSTOCKTT05(); break;
            case "FRMSTOCKTT06": childForm = new frmSTOCKTT06(); break;
            case "FRMSTOCKTT07": childForm = new frmSTOCKTT07(); break;
            case "FRMSTOCKTT11": childForm = new frmSTOCKTT11(); break;
            case "FRMSTOCKTT40": childForm = new frmSTOCKTT40(); break;
            case "FRMDN1800": childForm = new frmDN1800(); break;
            case "FRMDN1800_1": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDNTT1800": childForm = new frmDNTT1800(); break;
            case "FRMDNTT1801": childForm = new frmDNTT1801(); break;
            case "FRMDN1801": childForm = new frmDN1801(); break;
            case "FRMMOVE002": childForm = new frmMOVE002(); break;
            case "FRMMOVE003": childForm = new frmMOVE003(); break;
            case "FRMMOVE": childForm = new frmPlaceholder(progId, "자료이동"); break;
            case "FRMMAGAM": childForm = new frmMAGAM(); break;
            case "FRMRECOVERY": childForm = new frmRecovery(); break;
            case "FRMDN970": childForm = new frmDN970(); break;
            case "FRMDN980": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN971": childForm = new frmDN971(); break;
            case "FRMORD1200": childForm = new frmPlaceholder(progId, "주문서"); break;
            case "FRMORD1150": childForm = new frmORD1150(); break;
            case "FRMORD1151": childForm = new frmORD1151(); break;
            case "FRMGAM001": childForm = new frmGAM001(); break;
            case "FRMGAM003": childForm = new frmGAM003(); break;
            case "FRMGAM004": childForm = new frmGAM004(); break;
            case "FRMGAM005": childForm = new frmGAM005(); break;
            case "FRMGAM006": childForm = new frmGAM006(); break;
            case "FRMGAM008": childForm = new frmGAM008(); break;
            case "FRMGAM009": childForm = new frmGAM009(); break;
            case "FRMTEL1200": childForm = new frmTEL1200(); break;
            case "FRMTEL1201": childForm = new frmTEL1201(); break;
            case "FRMTEL1202": childForm = new frmTEL1202(); break;
            case "FRMTELORDER": childForm = new frmTelOrder(); break;
            case "FRMTELORDER_01": childForm = new frmTelOrder_01(); break;
            case "FRMPRO001": childForm = new frmPRO001(); break;
            case "FRMPRO002": childForm = new frmPRO002(); break;
            case "FRMPRO003": childForm = new frmPRO003(); break;
            case "FRMPRO004": childForm = new frmPRO004(); break;
            case "FRMPRO005": childForm = new frmPRO005(); break;
            case "FRMPRO006": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMBUSE01": childForm = new frmBUSE01(); break;
            case "FRMBUSE02": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMBUSE03": childForm = new frmBUSE03(); break;
            case "FRMBUSE04": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDELI002": childForm = new frmDELI002(); break;
            case "FRMTEAM02": childForm = new frmTEAM02(); break;
            case "FRMTEAM03": childForm = new frmTEAM03(); break;
            case "FRMDN1500": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1501": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN2100": childForm = new frmDN2100(); break;
            case "FRMDN2101": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN2102": childForm = new frmDN2102(); break;
            case "FRMSEG001": childForm = new frmSEG001(); break;
            case "FRMSEG002": childForm = new frmSEG002(); break;
            case "FRMSEG003": childForm = new frmSEG003(); break;
            case "FRMSEG004": childForm = new frmSEG004(); break;
            case "FRMSEG005": childForm = new frmSEG005(); break;
            case "FRMSEG006": childForm = new frmSEG006(); break;
            case "FRMSEG007": childForm = new frmSEG007(); break;
            case "FRMSEG008": childForm = new frmSEG008(); break;
            case "FRMSEG009": childForm = new frmSEG009(); break;
            case "FRMSEG010": childForm = new frmSEG010(); break;
            case "FRMSEG011": childForm = new frmSEG011(); break;
            case "FRMSEG013": childForm = new frmSEG013(); break;
            case "FRMSEG014": childForm = new frmSEG014(); break;
            case "FRMSEG012": childForm = new frmSEG012(); break;
            case "FRMSEG015": childForm = new frmSEG015(); break;
            case "FRMSEG016": childForm = new frmSEG016(); break;
            case "FRMSEG017": childForm = new frmSEG017(); break;
            case "FRMSEG018": childForm = new frmSEG018(); break;
            case "FRMSEG2300": childForm = new frmSEG2300(); break;
            case "FRMSEG2301": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMSEG2302": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMSEG2400": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMSEG2401": childForm = new frmSEG2401(); break;
            case "FRMTAXBATCH_01": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMTAXBATCH_02": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMTAXBATCH_03": childForm = new frmTaxBatch_03(); break;
            case "FRMTAXTRANS_01": childForm = new frmTaxTrans_01(); break;
            case "FRMTAXTRANS_02": childForm = new frmTaxTrans_02(); break;
            case "FRMCHUL01": childForm = new frmCHUL01(); break;
            case "FRMCHULTOT01": childForm = new frmCHULTOT01(); break;
            case "FRMCHUL02": childForm = new frmCHUL02(); break;
            case "FRMCHUL03": childForm = new frmCHUL03(); break;
            case "FRMCHUL04": childForm = new frmCHUL04(); break;
            case "FRMCHUL05": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMCHUL10": childForm = new frmCHUL10(); break;
            case "FRMDELI005": childForm = new frmDELI005(); break;
            case "FRMDELI009": childForm = new frmDELI009(); break;
            case "FRMCHUL06": childForm = new frmCHUL06(); break;
            case "FRMCHUL07": childForm = new frmCHUL07(); break;
            case "FRMCHUL08": childForm = new frmCHUL08(); break;
            case "FRMCHUL09": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDELI004": childForm = new frmDELI004(); break;
            case "FRMCHUL11": childForm = new frmCHUL11(); break;
            case "FRMSAIP01": childForm = new frmSAIP01(); break;
            case "FRMSAIP02": childForm = new frmSAIP02(); break;
            case "FRMSAIP03": childForm = new frmSAIP03(); break;
            case "FRMCHUL12": childForm = new frmCHUL12(); break;
            case "FRMCHUL14": childForm = new frmCHUL14(); break;
            case "FRMCHULTOT14": childForm = new frmCHULTOT14(); break;
            case "FRMCHUL15": childForm = new frmCHUL15(); break;
            case "FRMCHULTOT15": childForm = new frmCHULTOT15(); break;
            case "FRMCHUL17": childForm = new frmCHUL17(); break;
            case "FRMCHULTOT17": childForm = new frmCHULTOT17(); break;
            case "FRMTOTCHUL17": childForm = new frmTOTCHUL17(); break;
            case "FRMCHUL18": childForm = new frmCHUL18(); break;
            case "FRMCHUL19": childForm = new frmCHUL19(); break;
            case "FRMCHUL20": childForm = new frmCHUL20(); break;
            case "FRMCHUL21": childForm = new frmCHUL21(); break;
            case "FRMCHUL21_1124": childForm = new frmCHUL21_1124(); break;
            case "FRMCHUL22": childForm = new frmCHUL22(); break;
            case "FRMCHUL23": childForm = new frmCHUL23(); break;
            case "FRMDELI006": childForm = new frmDELI006(); break;
            case "FRMDELI007": childForm = new frmDELI007(); break;
            case "FRMDELI008": childForm = new frmDELI008(); break;
            case "FRMCAR0000": childForm = new frmCAR0000(); break;
            case "FRMCAR0010": childForm = new frmCAR0010(); break;
            case "FRMCAR0020": childForm = new frmCAR0020(); break;
            case "FRMCAR0030": childForm = new frmCAR0030(); break;
            case "FRMCAR0060": childForm = new frmCAR0060(); break;
            case "FRMCAR0064": childForm = new frmCAR0064(); break;
            case "FRMCAR0061": childForm = new frmCAR0061(); break;
            case "FRMCARJPLIST11": childForm = new frmCARJPLIST11(); break;
            case "FRMCAR1200": childForm = new frmCAR1200(); break;
            case "FRMCAR1400": childForm = new frmCAR1400(); break;
            case "FRMCAR1150": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMCAR1151": childForm = new frmCAR1151(); break;
            case "FRMCAR1207": childForm = new frmCAR1207(); break;
            case "FRMCAR04": childForm = new frmCAR04(); break;
            case "FRMCAR05": childForm = new frmCAR05(); break;
            case "FRMCARCHUL01": childForm = new frmCARCHUL01Q(); break;
            case "FRMCARCHUL15": childForm = new frmCARCHUL15(); break;
            case "FRMCARCHUL17": childForm = new frmCARCHUL17(); break;
            case "FRMCARCHUL19": childForm = new frmCARCHUL19(); break;
            case "FRMCAR2100": childForm = new frmCAR2100Q(); break;
            case "FRMCAR2102": childForm = new frmCAR2102Q(); break;
            case "FRMCARSALE001": childForm = new frmCARSALE001(); break;
            case "FRMCARSALE002": childForm = new frmCARSALE002(); break;
            case "FRMCARSALE003": childForm = new frmCARSALE003(); break;
            case "FRMCARSALE004": childForm = new frmCARSALE004(); break;
            case "FRMCARSALE005": childForm = new frmCARSALE005(); break;
            case "FRMCARSALE006": childForm = new frmCARSALE006(); break;
            case "FRMCARSALE007": childForm = new frmCARSALE007(); break;
            case "FRMCARSALE008": childForm = new frmCARSALE008(); break;
            case "FRMCARSALE009": childForm = new frmCARSALE009(); break;
            case "FRMCARSALE010": childForm = new frmCARSALE010(); break;
            case "FRMCARSALE011": childForm = new frmCARSALE011(); break;
            case "FRMCARSALE012": childForm = new frmCARSALE012(); break;
            case "FRMCARSALE013": childForm = new frmCARSALE013(); break;
            case "FRMCARSALE014": childForm = new frmCARSALE014(); break;
            case "FRMCARSALE015": childForm = new frmCARSALE015(); break;
            case "FRMCARSALE016": childForm = new frmCARSALE016(); break;
            case "FRMCARSALE017": childForm = new frmCARSALE017(); break;
            case "FRMCARSALE018": childForm = new frmCARSALE018(); break;
            case "FRMCARSALE019": childForm = new frmCARSALE019(); break;
            case "FRMCARSALE020": childForm = new frmCARSALE020(); break;
            case "FRMCARSALE021": childForm = new frmCARSALE021(); break;
            case "FRMCARSALE022": childForm = new frmCARSALE022(); break;
            case "FRMCARSALE023": childForm = new frmCARSALE023(); break;
            case "FRMCARSALE024": childForm = new frmCARSALE024(); break;
            case "FRMCARSALE025": childForm = new frmCARSALE025(); break;
            case "FRMCARSALE026": childForm = new frmCARSALE026(); break;
            case "FRMCARSALE027": childForm = new frmCARSALE027(); break;
            case "FRMCARSALE028": childForm = new frmCARSALE028(); break;
            case "FRMCARSALE029": childForm = new frmCARSALE029(); break;
            case "FRMCARSALE030": childForm = new frmCARSALE030(); break;
            case "FRMCARSALE031": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMCARSALE320": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMCARPRO001": childForm = new frmCARPRO001(); break;
            case "FRMCARPRO002": childForm = new frmCARPRO002(); break;
            case "FRMCARPRO003": childForm = new frmCARPRO003(); break;
            case "FRMCARPRO004": childForm = new frmCARPRO004(); break;
            case "FRMCARPRO005": childForm = new frmCARPRO005(); break;
            case "FRMCARSEG003": childForm = new frmCARSEG003(); break;
            case "FRMCARSEG004": childForm = new frmCARSEG004(); break;
            case "FRMCARSEG005": childForm = new frmCARSEG005(); break;
            case "FRMCARSEG006": childForm = new frmCARSEG006(); break;
            case "FRMCARSEG011": childForm = new frmCARSEG011(); break;
            case "FRMCARSEG012": childForm = new frmCARSEG012(); break;
            case "FRMCARSEG013": childForm = new frmCARSEG013(); break;
            case "FRMCARSEG014": childForm = new frmCARSEG014(); break;
            case "FRMCARSEG016": childForm = new frmCARSEG016(); break;
            case "FRMCAR2300": childForm = new frmCAR2300(); break;
            case "FRMCAR2400": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMCARTAXBATCH_01": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMCARTAXBATCH_02": childForm = new frmCARTAXBATCH_02(); break;
            case "FRMCARTAXTRANS_01": childForm = new frmCARTAXTRANS_01(); break;
            case "FRMCARTAXTRANS_02": childForm = new frmCARTAXTRANS_02(); break;
            case "FRMCARBUY001": childForm = new frmCARBUY001(); break;
            case "FRMCARBUY002": childForm = new frmCARBUY002(); break;
            case "FRMCARBUY003": childForm = new frmCARBUY003(); break;
            case "FRMCARBUY004": childForm = new frmCARBUY004(); break;
            case "FRMCARBUY005": childForm = new frmCARBUY005(); break;
            case "FRMCARBUY006": childForm = new frmCARBUY006(); break;
            case "FRMCARBUY007": childForm = new frmCARBUY007(); break;
            case "FRMCARBUY008": childForm = new frmCARBUY008(); break;
            case "FRMCARBUY009": childForm = new frmCARBUY009(); break;
            case "FRMCARBUY010": childForm = new frmCARBUY010(); break;
            case "FRMCARMAGAM": childForm = new frmCARMAGAM(); break;
            case "FRMCARRECOVERY": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMPS001": childForm = new frmPlaceholder(progId, "키셋팅"); break;
            case "FRMPS002": childForm = new frmPlaceholder(progId, "포스DB설정"); break;
            case "FRMPRTAS_01": childForm = new frmPlaceholder(progId, "접속현황"); break;
            case "FRMPRTAS_02": childForm = new frmPlaceholder(progId, "쿼리작성"); break;
            case "MENUSCC010": childForm = new menuSCC010(); break;
            case "MENUZBM010": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN940": childForm = new frmDN940(); break;
            case "MENUSEP010": childForm = new menuSEP010(); break;
            case "MENUSEP020": childForm = new menuSEP020(); break;
            case "MENUZBD021": childForm = new menuZBD021(); break;
            case "MENUZBD022": childForm = new menuZBD022(); break;
            case "FRMDN0080": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN0099": childForm = new frmDN0099(); break;
            case "FRMDN1206": childForm = new frmDN1206(); break;
            case "FRMDN1208": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN1209": childForm = new frmDN1209(); break;
            case "FRMDN12091": childForm = new frmDN12091(); break;
            case "FRMDN12092": childForm = new frmDN12092(); break;
            case "FRMDN12031": childForm = new frmDN12031(); break;
            case "FRMDN1210": childForm = new frmDN1210(); break;
            case "FRMDN1211": childForm = new frmDN1211(); break;
            case "FRMDN2000": childForm = new frmDN2000(); break;
            case "FRMDN2001": childForm = new frmPlaceholder(progId, progNm); break;
            case "FRMDN2011": childForm = new frmDN2011(); break;
            case "FRMDN2012": childForm = new frmDN2012(); break;
            case "FRMDN2013": childForm = new frmDN2013(); break;
            case "FRMGA001": childForm = new frmGA001(); break;
            case "FRMGA005": childForm = new frmGA005(); break;
            case "FRMGA007": childForm = new frmGA007(); break;
            case "FRMGA009": childForm = new frmGA009(); break;
            case "FRMBUY012": childForm = new frmBUY012(); break;
            case "FRMBUY017": childForm = new frmBUY017(); break;
            case "FRMJPLIST": childForm = new frmJPLIST(); break;
            case "FRMSALE0051": childForm = new frmSALE0051(); break;
            // Unknown ids withdraw their tab and tell the user the screen is not implemented.
            default: RemoveMenuTab(progId); MessageBox.Show("미구현 화면입니다: " + progId, "알림", MessageBoxButtons.OK, MessageBoxIcon.Information); return;
        }
        if (childForm is null) return;
        // MdiParent must be set before Show so the form opens inside the MDI client area rather
        // than as a top-level window.
        childForm.MdiParent = this;
        // The normalised id in Tag is the key the reuse check, MenuTab_Click, StoreTabHighlight
        // and F1 help all match on.
        childForm.Tag = progId;
        if (AppGlobals.AppIcon is not null) childForm.Icon = AppGlobals.AppIcon;
        // Normal is forced because the sizing, scroll and clamp steps below act only on Normal
        // windows.
        childForm.WindowState = FormWindowState.Normal;
        // Closing the child removes its tab, or in store mode re-runs the tab highlight.
        childForm.FormClosed += (_, ev) => RemoveMenuTab(progId);
        // The second styling pass is queued with BeginInvoke from Shown so it runs once the child
        // is on screen, after the synchronous steps below. Exceptions from BeginInvoke, for
        // example when the handle is gone, are ignored.
        childForm.Shown += (_, _) =>
        {
            try { childForm.BeginInvoke((MethodInvoker)(() => ApplyOpenStandards(childForm, progId, progNm))); }
            catch { }
        };
        // The caption is set before Show, so the window never shows its designer caption first. An
        // empty name leaves Text as the form set it.
        if (!string.IsNullOrWhiteSpace(progNm))
        {
            try { childForm.Text = MenuCaption(progId, progNm); }
            catch (Exception ex) { ErrorLogger.Log("frmMain.SetFormCaption", ex); }
        }
        long tCreate = sw.ElapsedMilliseconds;
        childForm.Show();
        long tShow = sw.ElapsedMilliseconds;
        // Runs after Show so these helpers see the controls the child built in its Load.
        CarDeptFilter.Apply(childForm, progId);
        ToolbarOrder.Apply(childForm);
        // Fonts follow the same rule as btnSettings_Click. The shared font is applied unless the
        // id is in NoFontApplyTags, and FontOnlyMode overrides that list. Afterwards any public
        // instance ApplyFont method the form declares is called by reflection with no arguments.
        if (AppFontManager.FontOnlyMode || !NoFontApplyTags.Contains(progId))
        {
            AppFontManager.Apply(childForm);
            var mi = childForm.GetType().GetMethod("ApplyFont", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (mi is not null) mi.Invoke(childForm, null);
        }
        if (!NoCommonStandardTags.Contains(progId))
        {
            GridStyleHelper.ApplyToForm(childForm);
            SplitterMemory.Attach(childForm);
            UiStandard.Apply(childForm, progId);
        }
        if (!NoCommonStandardTags.Contains(progId))
            CodeBoxSizer.Apply(childForm);
        // Every child gets the standard minimum size, including the excluded ids.
        UiStandard.EnforceStandardMinSize(childForm);
        // Forced standard size skips excluded ids and any child whose Load left it maximized or
        // minimized.
        if (!NoStandardSizeTags.Contains(progId) && !KeepSavedSizeTags.Contains(progId)
            && childForm.WindowState == FormWindowState.Normal)
        {
            try { childForm.Size = UiStandard.StandardSize; }
            catch (Exception ex) { ErrorLogger.Log("frmMain.SetStandardSize", ex); }
        }
        // Runs after resizing, so the recorded design height is the standard-size client height.
        // Clamping afterwards can shrink the form, and that is what turns on vertical scrolling.
        EnableVerticalScroll(childForm);
        ClampToMdiClient(childForm);
        sw.Stop();
        long tDone = sw.ElapsedMilliseconds;
        // Logged only when the whole open takes 300 ms or more. tCreate 120, tShow 250 and tDone
        // 400 log 120 ms creation, 130 ms load-and-show and 150 ms synchronous setup.
        if (tDone >= 300)
            ErrorLogger.LogInfo("menuopen", progId + " 생성=" + tCreate + "ms  Load+표시=" + (tShow - tCreate) + "ms  동기정리=" + (tDone - tShow) + "ms");
    }

    /// <summary>
    /// Second styling pass, run from the BeginInvoke queued in the child's Shown handler. Each
    /// helper runs as a named step whose exception is logged without stopping later steps, and
    /// steps of 20 ms or more are listed in the slow log.
    /// </summary>
    private void ApplyOpenStandards(Form childForm, string progId, string progNm)
    {
        // The child can close between Show and this queued call, so a disposed form is skipped.
        if (childForm is null || childForm.IsDisposed) return;
        var sw = Stopwatch.StartNew();
        var slow = new System.Text.StringBuilder();
        void Step(string name, Action act)
        {
            long t0 = sw.ElapsedMilliseconds;
            try { act(); }
            catch (Exception ex) { ErrorLogger.Log("frmMain.ApplyOpenStandards/" + name, ex); }
            long d = sw.ElapsedMilliseconds - t0;
            if (d >= 20) slow.Append("  " + name + "=" + d + "ms");
        }
        // Ids in NoCommonStandardTags get only naming, alignment and input conveniences. Caption,
        // layout, toolbar, tab order, clamp and focus are skipped, and the pass uses its own
        // stopwatch with a 100 ms log threshold.
        if (NoCommonStandardTags.Contains(progId))
        {
            var swIn = Stopwatch.StartNew();
            var slowIn = new System.Text.StringBuilder();
            void StepIn(string nm, Action act)
            {
                long t0 = swIn.ElapsedMilliseconds;
                try { act(); } catch (Exception ex) { ErrorLogger.Log("frmMain.ApplyOpenStandards/" + nm, ex); }
                long d = swIn.ElapsedMilliseconds - t0;
                if (d >= 20) slowIn.Append("  " + nm + "=" + d + "ms");
            }
            StepIn("names", () => ControlNamer.AssignNames(childForm));
            StepIn("numalign", () => NumericAlign.Apply(childForm));
            StepIn("datechk", () => DateValidator.AttachAll(childForm));
            StepIn("enter", () => EnterKeyHelper.Enable(childForm));
            StepIn("selall", () => InputBehavior.EnableSelectAllOnEnter(childForm));
            StepIn("combomark", () => InputBehavior.EnableComboFocusMark(childForm));
            StepIn("sanitize", () => TextSanitizer.Attach(childForm));
            StepIn("gridsel", () => GridStyleHelper.ApplySelectionColor(childForm));
            StepIn("rowh", () => GridRowHeight.Apply(childForm));
            swIn.Stop();
            if (swIn.ElapsedMilliseconds >= 100)
                ErrorLogger.LogInfo("menuopen", progId + " (입력편의만) total=" + swIn.ElapsedMilliseconds + "ms" + slowIn);
            return;
        }
        try
        {
            // Restores the menu caption if the child changed Text during Load or Shown. An empty
            // caption, meaning no progNm, leaves Text alone.
            string capL = MenuCaption(progId, progNm);
            if (capL.Length > 0 && childForm.Text != capL)
                childForm.Text = capL;
            Step("names", () => ControlNamer.AssignNames(childForm));
            Step("numalign", () => NumericAlign.Apply(childForm));
            if (!NoCommonStandardTags.Contains(progId))
            {
                // Redraw and layout are suspended around the layout-changing steps. The finally
                // block resumes both even after an error, then invalidates the MDI client without
                // its children so the area repaints once.
                RedrawLock.Suspend(childForm);
                childForm.SuspendLayout();
                try
                {
                    Step("dates", () => UiStandard.NormalizeDateBoxes(childForm));
                    Step("panel", () => PanelTightener.Apply(childForm));
                    Step("pick", () => UiStandard.HideCustPickButtons(childForm));
                    Step("pricerule", () => ProductPriceRule.Apply(childForm, progId));
                }
                finally
                {
                    childForm.ResumeLayout(true);
                    RedrawLock.Resume(childForm);
                    try { childForm.Parent?.Invalidate(false); } catch { }
                }
            }
            Step("toolbar", () => ToolBarHelper.DisableUnhandledButtons(childForm, progId));
            Step("taborder", () => TabOrderHelper.NormalizeTabOrder(childForm));
            Step("enter", () => EnterKeyHelper.Enable(childForm));
            Step("rofocus", () => ReadOnlyFocusGuard.Attach(childForm));
            Step("titles", () => UiStandard.UnifyLabelTitles(childForm));
            Step("selall", () => InputBehavior.EnableSelectAllOnEnter(childForm));
            Step("sanitize", () => TextSanitizer.Attach(childForm));
            Step("combomark", () => InputBehavior.EnableComboFocusMark(childForm));
            Step("gridsel", () => GridStyleHelper.ApplySelectionColor(childForm));
            Step("rowh", () => GridRowHeight.Apply(childForm));
            // Clamping runs again with the same rules as in OpenMenuForm, after the layout steps,
            // and the scroll range is refreshed to match.
            Step("clamp", () => { ClampToMdiClient(childForm); UpdateVerticalScroll(childForm); });
            // Focus is set last, after every handler is attached. Ids in DateFocusTags start on
            // the first date box; all others start on the first input.
            Step("focus", () =>
            {
                if (DateFocusTags.Contains(progId)) FocusHelper.FocusDateFirst(childForm);
                else FocusHelper.FocusFirstInput(childForm);
            });
        }
        catch (Exception ex)
        {
            // Each Step catches its own errors, so this handler only sees failures from the
            // caption code above.
            ErrorLogger.Log("frmMain.ApplyOpenStandards", ex);
        }
        finally
        {
            sw.Stop();
            // Logged at 300 ms or more, with the slow steps appended, for example "FRMDN1200
            // total=340ms  dates=45ms  rowh=120ms".
            if (sw.ElapsedMilliseconds >= 300)
                ErrorLogger.LogInfo("menuopen", progId + " total=" + sw.ElapsedMilliseconds + "ms" + slow);
        }
    }

    /// <summary>
    /// Records the child's current client height as its design height and turns AutoScroll off. It
    /// then hooks Resize so UpdateVerticalScroll can add a scroll range whenever the form becomes
    /// shorter than that height. A child with zero client height is not tracked.
    /// </summary>
    private void EnableVerticalScroll(Form? child)
    {
        if (child is null || child.IsDisposed) return;
        try
        {
            int designH = child.ClientSize.Height;
            if (designH <= 0) return;
            _designClientH[child] = designH;
            child.AutoScroll = false;
            child.AutoScrollMinSize = Size.Empty;
            // Unsubscribing first keeps exactly one Resize handler even if this runs twice for the
            // same form.
            child.Resize -= Child_ResizeForScroll;
            child.Resize += Child_ResizeForScroll;
            // Drops the child's entries from both maps when it closes, so closed forms are not
            // kept as keys.
            child.FormClosed += (_, _) => { _designClientH.Remove(child); _wasMaximized.Remove(child); };
        }
        catch (Exception ex) { ErrorLogger.Log("frmMain.EnableVerticalScroll", ex); }
    }

    /// <summary>
    /// Remembers whether the child was last maximized or normal; a minimize changes neither, so
    /// RestoreIfMinimized can return to the prior state. It then refreshes the scroll range.
    /// </summary>
    private void Child_ResizeForScroll(object? sender, EventArgs e)
    {
        if (sender is not Form f) return;
        if (f.WindowState == FormWindowState.Maximized) _wasMaximized.Add(f);
        else if (f.WindowState == FormWindowState.Normal) _wasMaximized.Remove(f);
        UpdateVerticalScroll(f);
    }

    /// <summary>
    /// A Normal window shorter than its design height by more than 8 pixels scrolls over the full
    /// design height. Anything else returns to the top and has scrolling removed. For design height
    /// 600: client 595 stays unscrolled (595 ≥ 592), while client 500 gets a 600-pixel scroll
    /// range, 100 pixels of travel.
    /// </summary>
    private void UpdateVerticalScroll(Form? child)
    {
        if (child is null || child.IsDisposed) return;
        if (!_designClientH.TryGetValue(child, out int designH) || designH <= 0) return;
        try
        {
            if (child.WindowState == FormWindowState.Normal
                && child.ClientSize.Height < designH - 8)
            {
                // Properties are written only when they differ from the target, so repeated Resize
                // events make no redundant changes.
                if (!child.AutoScroll || child.AutoScrollMinSize.Height != designH)
                {
                    child.AutoScroll = true;
                    child.AutoScrollMinSize = new Size(0, designH);
                }
            }
            else if (child.AutoScroll || child.AutoScrollMinSize != Size.Empty)
            {
                // Scrolls back to the origin before AutoScroll is switched off.
                child.AutoScrollPosition = new Point(0, 0);
                child.AutoScroll = false;
                child.AutoScrollMinSize = Size.Empty;
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmMain.UpdateVerticalScroll", ex); }
    }

    /// <summary>
    /// Fits a Normal child inside the MDI client area. It shrinks width and height to the client
    /// size, lowers the minimum size to allow that, and moves the window so no edge lies outside.
    /// Maximized and minimized children are left alone.
    /// </summary>
    private void ClampToMdiClient(Form? child)
    {
        if (child is null || child.IsDisposed || child.WindowState != FormWindowState.Normal) return;
        try
        {
            var client = Controls.OfType<MdiClient>().FirstOrDefault();
            if (client is null) return;
            int cw = client.ClientSize.Width;
            int ch = client.ClientSize.Height;
            // A client area under 200 pixels in either direction is not clamped to.
            if (cw < 200 || ch < 200) return;

            int w = Math.Min(child.Width, cw);
            int h = Math.Min(child.Height, ch);
            // Tracked children get the standard minimum size capped to the client area. Others
            // have their own MinimumSize lowered to fit: MinimumSize 1000x700 in an 800x800 client
            // gives 800x700.
            if (_designClientH.ContainsKey(child))
            {
                UiStandard.EnforceStandardMinSize(child, new Size(cw, ch));
            }
            else if (child.MinimumSize.Width > w || child.MinimumSize.Height > h)
            {
                child.MinimumSize = new Size(
                    Math.Min(child.MinimumSize.Width, w),
                    Math.Min(child.MinimumSize.Height, h));
            }
            if (child.Width != w || child.Height != h) child.Size = new Size(w, h);

            int left = child.Left;
            int top = child.Top;
            if (left < 0) left = 0;
            if (top < 0) top = 0;
            // A window that would overhang is pulled back, but never past 0: client 1000 wide,
            // window 800 wide at left 300 moves to left 200.
            if (left + w > cw) left = Math.Max(0, cw - w);
            if (top + h > ch) top = Math.Max(0, ch - h);
            if (child.Left != left || child.Top != top)
                child.Location = new Point(left, top);
            // The size may have just shrunk, so the scroll range is recalculated.
            UpdateVerticalScroll(child);
        }
        catch (Exception ex) { ErrorLogger.Log("frmMain.ClampToMdiClient", ex); }
    }

    /// <summary>
    /// Builds "name/id" with the id's prefix lower-cased: ("FRMDN1200", "Sales") gives
    /// "Sales/frmDN1200", and "MENUSEP010" becomes "menuSEP010". An empty name returns "", which
    /// callers treat as "leave the caption alone"; an empty id returns just the name.
    /// </summary>
    private static string MenuCaption(string progId, string progNm)
    {
        string title = (progNm ?? "").Trim();
        if (title.Length == 0) return "";
        string p = (progId ?? "").Trim();
        if (p.Length == 0) return title;
        if (p.StartsWith("FRM", StringComparison.OrdinalIgnoreCase)) p = "frm" + p.Substring(3);
        else if (p.StartsWith("MENU", StringComparison.OrdinalIgnoreCase)) p = "menu" + p.Substring(4);
        return title + "/" + p;
    }

    /// <summary>
    /// Adds a tab for the id unless one exists. Names longer than 8 characters show their first 6
    /// plus "..", with the full name kept in the tooltip: a 10-character name shows 6 characters
    /// and "..".
    /// </summary>
    private void AddMenuTab(string progId, string progNm)
    {
        foreach (var existing in tsOpenTabs.Items.OfType<ToolStripButton>())
            if ((existing.Tag?.ToString() ?? "") == (progId ?? "")) return;
        var btn = new ToolStripButton(progNm.Length > 8 ? progNm.Substring(0, 6) + ".." : progNm)
        {
            Tag = progId,
            ToolTipText = progNm,
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ForeColor = Color.White,
            Font = new Font("굴림", 9f, FontStyle.Bold)
        };
        btn.Click += MenuTab_Click;
        tsOpenTabs.Items.Add(btn);
    }

    /// <summary>
    /// Removes the first tab whose Tag equals the id. Store logins have no visible tab strip, so
    /// the store tab highlight is re-run instead, queued with BeginInvoke to run after the current
    /// event finishes.
    /// </summary>
    public void RemoveMenuTab(string progId)
    {
        if (AppGlobals.IsStore)
        {
            BeginInvoke(new Action(() => StoreTabHighlight(this, EventArgs.Empty)));
            return;
        }
        // Iterates a copy so removing an item does not disturb the enumeration.
        foreach (var btn in tsOpenTabs.Items.OfType<ToolStripButton>().ToList())
        {
            if ((btn.Tag?.ToString() ?? "") == (progId ?? ""))
            {
                tsOpenTabs.Items.Remove(btn);
                break;
            }
        }
        // When the last child has closed and the panel is not fixed, the menu panel returns to
        // full width.
        if (MdiChildren.Length == 0 && !_menuFixed) ShowMenuPanel();
    }

    /// <summary>
    /// Activates the child whose Tag equals the clicked tab's Tag, restoring it first if minimized.
    /// A tab with no matching child does nothing.
    /// </summary>
    private void MenuTab_Click(object? sender, EventArgs e)
    {
        string progId = ((ToolStripButton)sender!).Tag?.ToString() ?? "";
        foreach (Form child in MdiChildren)
        {
            if ((child.Tag?.ToString() ?? "") == (progId ?? ""))
            {
                RestoreIfMinimized(child);
                child.Activate();
                return;
            }
        }
    }

    /// <summary>
    /// Restores a minimized child to maximized if it was last seen maximized, otherwise to Normal.
    /// A Normal window is clamped and has its scroll range refreshed. Windows that are not
    /// minimized are left as they are.
    /// </summary>
    private void RestoreIfMinimized(Form? child)
    {
        if (child is null || child.IsDisposed) return;
        try
        {
            if (child.WindowState != FormWindowState.Minimized) return;
            child.WindowState = _wasMaximized.Contains(child) ? FormWindowState.Maximized : FormWindowState.Normal;
            if (child.WindowState == FormWindowState.Normal)
            {
                ClampToMdiClient(child);
                UpdateVerticalScroll(child);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmMain.RestoreIfMinimized", ex); }
    }

    private void ShowMenuPanel() { pnlMenu.Width = _menuFullWidth; }

    private void HideMenuPanel()
    {
        if (_menuFixed) return;
        pnlMenu.Width = _menuHideWidth;
    }

    private void btnRemote_Click(object? sender, EventArgs e) => RemoteSupport.Open(this);

    /// <summary>
    /// Opens the settings dialog modally. On OK the font is reapplied to every open child under the
    /// same rule as OpenMenuForm, then grid row heights are reapplied to all children, each child
    /// guarded separately.
    /// </summary>
    private void btnSettings_Click(object? sender, EventArgs e)
    {
        var f = new frmSettings { TargetForm = this };
        if (f.ShowDialog(this) == DialogResult.OK)
        {
            bool fontOnly = AppFontManager.FontOnlyMode;
            foreach (Form child in MdiChildren)
            {
                string childTag = child.Tag?.ToString() ?? "";
                if (fontOnly || !NoFontApplyTags.Contains(childTag))
                {
                    AppFontManager.Apply(child);
                    var mi = child.GetType().GetMethod("ApplyFont", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (mi is not null) mi.Invoke(child, null);
                }
            }
            foreach (Form child in MdiChildren)
            {
                try { GridRowHeight.Apply(child); }
                catch (Exception ex) { ErrorLogger.Log("frmMain.GridRowHeight", ex); }
            }
        }
    }

    private void btnExit_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show("종료 하겠습니까?", "확인", MessageBoxButtons.YesNo,
            MessageBoxIcon.Question) == DialogResult.Yes)
            Close();   // FormClosed backs the settings up and exits; under Mono Application.Exit never raises it
    }

    private void btnAllClose_Click(object? sender, EventArgs e)
    {
        // Closes from a copy, because each close changes MdiChildren and fires RemoveMenuTab; the
        // strip is then cleared.
        foreach (var f in MdiChildren.ToArray()) f.Close();
        tsOpenTabs.Items.Clear();
    }

    private void tsmiCascade_Click(object? sender, EventArgs e) => LayoutMdi(MdiLayout.Cascade);
    private void tsmiTileH_Click(object? sender, EventArgs e) => LayoutMdi(MdiLayout.TileHorizontal);
    private void tsmiTileV_Click(object? sender, EventArgs e) => LayoutMdi(MdiLayout.TileVertical);
    private void tsmiAllClose_Click(object? sender, EventArgs e) => btnAllClose_Click(sender, e);

    /// <summary>
    /// Opens the operating-settings dialog modally and disposes it afterwards. Any exception is
    /// logged and shown in a message box.
    /// </summary>
    private void btnSysCfg_Click(object? sender, EventArgs e)
    {
        AppSetting.IsOperator();
        try
        {
            using var f = new frmSYS001();
            f.ShowDialog(this);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmMain.btnSysCfg_Click", ex);
            MessageBox.Show("운영설정 오류: " + ex.Message, Text);
        }
    }

    /// <summary>
    /// Stops the clock as soon as closing starts, so no tick runs while children are torn down.
    /// </summary>
    private void frmMain_FormClosing(object? sender, FormClosingEventArgs e) => _clockTimer.Stop();

    /// <summary>
    /// Disposes the clock, backs the settings up and then ends the application. Timer errors are
    /// only logged, so the backup still runs.
    /// </summary>
    private void frmMain_FormClosed(object? sender, FormClosedEventArgs e)
    {
        try
        {
            _clockTimer.Stop();
            _clockTimer.Dispose();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmMain.FormClosed", ex);
        }
        SettingsBackup.BackupOnExit();
        Application.Exit();
    }

    /// <summary>
    /// Builds the fixed layout. The minimum window size is the standard child size plus 16 by 32
    /// pixels, capped to the primary working area. The image list is filled in the index order the
    /// tree uses. The toolbar buttons are right-aligned and added exit-first, which places exit at
    /// the far right and the caption label at the left of that group. TextChanged mirrors the title
    /// into the caption label except for store logins.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();
        Text = "QUATAFEN  다온 유통관리시스템";
        IsMdiContainer = true;
        WindowState = FormWindowState.Maximized;
        BackColor = SystemColors.AppWorkspace;
        Font = new Font("굴림", 9f);
        ImeMode = ImeMode.Hangul;
        {
            Rectangle wa = Screen.PrimaryScreen == null ? Rectangle.Empty : Screen.PrimaryScreen.WorkingArea;
            int minW = UiStandard.StandardSize.Width + 16;
            int minH = UiStandard.StandardSize.Height + 32;
            if (wa.Width > 0) minW = Math.Min(minW, wa.Width);
            if (wa.Height > 0) minH = Math.Min(minH, wa.Height);
            MinimumSize = new Size(minW, minH);
        }
        imgMenuIcons.ImageSize = new Size(16, 16);
        imgMenuIcons.ColorDepth = ColorDepth.Depth32Bit;
        imgMenuIcons.Images.Add(SystemIcons.Application.ToBitmap());
        imgMenuIcons.Images.Add(SystemIcons.Application.ToBitmap());
        imgMenuIcons.Images.Add(SystemIcons.Asterisk.ToBitmap());
        imgMenuIcons.Images.Add(SystemIcons.Asterisk.ToBitmap());
        imgMenuIcons.Images.Add(SystemIcons.WinLogo.ToBitmap());
        imgMenuIcons.Images.Add(SystemIcons.Information.ToBitmap());
        var hd = new Font("굴림", 10f, FontStyle.Bold);
        int barH = 36;
        foreach (ToolStripItem it in new ToolStripItem[] { btnSysCfg, btnArrange, btnAllClose, btnRemote, btnSettings, btnExit })
        {
            it.DisplayStyle = ToolStripItemDisplayStyle.Text;
            it.Font = hd;
            it.ForeColor = Color.White;
            it.AutoSize = false;
            it.Size = new Size(110, barH);
            it.TextAlign = ContentAlignment.MiddleCenter;
            it.Margin = new Padding(2, 0, 2, 0);
            it.Alignment = ToolStripItemAlignment.Right;
        }
        var tsmiCascade = new ToolStripMenuItem("계단식(&C)");
        var tsmiTileH = new ToolStripMenuItem("수평 바둑판(&H)");
        var tsmiTileV = new ToolStripMenuItem("수직 바둑판(&V)");
        var tsmiAllClose = new ToolStripMenuItem("모두 닫기(&A)");
        tsmiCascade.Click += tsmiCascade_Click;
        tsmiTileH.Click += tsmiTileH_Click;
        tsmiTileV.Click += tsmiTileV_Click;
        tsmiAllClose.Click += tsmiAllClose_Click;
        btnArrange.DropDownItems.AddRange(new ToolStripItem[] { tsmiCascade, tsmiTileH, tsmiTileV, new ToolStripSeparator(), tsmiAllClose });
        btnArrange.BackColor = Color.FromArgb(80, 80, 90);
        btnArrange.ShowDropDownArrow = true;
        btnSysCfg.BackColor = Color.FromArgb(110, 70, 140);
        btnSysCfg.ToolTipText = "업체별 운영설정 (수량입력방식 등)";
        btnSysCfg.Click += btnSysCfg_Click;
        btnAllClose.BackColor = Color.FromArgb(80, 80, 90);
        btnRemote.BackColor = Color.FromArgb(30, 105, 175);
        btnRemote.ToolTipText = "원격요청 — 지원 사이트 접속";
        btnSettings.BackColor = Color.FromArgb(50, 110, 60);
        btnExit.BackColor = Color.FromArgb(196, 43, 28);
        btnExit.Size = new Size(130, barH);
        lblCaptionBar = new ToolStripLabel
        {
            Alignment = ToolStripItemAlignment.Right,
            Font = new Font("굴림", 15f, FontStyle.Bold),
            ForeColor = Color.FromArgb(255, 230, 140),
            Margin = new Padding(8, 0, 14, 0),
            Text = Text
        };
        TextChanged += (_, _) => { if (lblCaptionBar is not null && !AppGlobals.IsStore) lblCaptionBar.Text = Text; };
        tsMain.Items.AddRange(new ToolStripItem[] { btnExit, btnSettings, btnRemote, btnAllClose, btnArrange, btnSysCfg, lblCaptionBar });
        tsMain.BackColor = Color.FromArgb(30, 30, 30);
        tsMain.Renderer = new RoundTsRenderer();
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.AutoSize = false;
        tsMain.Height = barH;
        tsMain.Padding = new Padding(0);
        tsMain.ImageScalingSize = new Size(16, 16);
        tsOpenTabs.BackColor = Color.FromArgb(45, 45, 48);
        tsOpenTabs.ForeColor = Color.White;
        tsOpenTabs.Font = new Font("굴림", 9f, FontStyle.Bold);
        tsOpenTabs.GripStyle = ToolStripGripStyle.Hidden;
        tsOpenTabs.Dock = DockStyle.Top;
        tsOpenTabs.AutoSize = false;
        tsOpenTabs.Height = 28;
        Controls.Add(tsOpenTabs);
        Controls.Add(tsMain);
        pnlMenu.Dock = DockStyle.Left;
        pnlMenu.Width = _menuFullWidth;
        pnlMenu.BackColor = Color.FromArgb(37, 37, 38);
        tvMenu.Dock = DockStyle.Fill;
        tvMenu.AllowDrop = true;
        tvMenu.BackColor = Color.FromArgb(37, 37, 38);
        tvMenu.ForeColor = Color.FromArgb(204, 204, 204);
        tvMenu.Font = new Font("맑은 고딕", 9.75f);
        tvMenu.BorderStyle = BorderStyle.None;
        tvMenu.HideSelection = false;
        tvMenu.ShowLines = true;
        tvMenu.ImageList = imgMenuIcons;
        tvMenu.Indent = 15;
        pnlMenu.Controls.Add(tvMenu);
        Controls.Add(pnlMenu);
        lblStatus_User.BorderSides = ToolStripStatusLabelBorderSides.Right;
        lblStatus_Saup.BorderSides = ToolStripStatusLabelBorderSides.Right;
        lblStatus_DB.Visible = false;
        lblStatus_Time.Spring = true;
        lblStatus_Time.TextAlign = ContentAlignment.MiddleRight;
        statusBar.Items.AddRange(new ToolStripItem[] { lblStatus_User, lblStatus_Saup, lblStatus_Time });
        Controls.Add(statusBar);
        ResumeLayout(false);
        PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
        // The timer is disposed here as well, in case the form is disposed without passing through
        // FormClosed.
        if (disposing) _clockTimer?.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>자식 폼의 F1 도움말 키를 포커스된 컨트롤과 무관하게 메인폼에서
    /// 전역으로 가로채 현재 활성 화면의 도움말을 연다.</summary>
    private sealed class HelpKeyFilter : IMessageFilter
    {
        /// <summary>
        /// Win32 message id for a key press; WM_SYSKEYDOWN and other key messages are not handled.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private readonly frmMain _main;

        public HelpKeyFilter(frmMain main) { _main = main; }

        /// <summary>
        /// For an F1 key press anywhere on the thread, opens help for the active child's program id
        /// ("" with no child) and returns true so no control receives the key. Every other message
        /// passes through.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN && (int)m.WParam == (int)Keys.F1)
            {
                string progId = "";
                // A failure reading the active child leaves progId empty, and help still opens.
                try { progId = (_main.ActiveMdiChild?.Tag?.ToString() ?? "").Trim(); } catch { }
                HelpLauncher.Open(progId);
                return true;
            }
            return false;
        }
    }
}

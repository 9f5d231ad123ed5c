/*
 * Lets the user pick one of two remote-support web pages in a small modal dialog and opens the
 * choice with the system's default URL handler. Open first calls IsLegacyBrowser, which recommends
 * the older version on systems before Windows 10 or when the user's http UserChoice ProgId looks
 * like Internet Explorer. That flag decides which button is highlighted and which one Enter
 * activates. The dialog reports its choice through SelectedUrl and DialogResult. OpenUrl falls
 * back to a warning box that shows the address for manual entry.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>원격지원 버전 선택·브라우저 실행</summary>
public static class RemoteSupport
{
    /// <summary>신버전(988.co.kr) — Edge·Chrome·웨일 등 최신 브라우저</summary>
    public const string UrlNew = "https://988.co.kr";
    /// <summary>구버전(822.co.kr) — 인터넷 익스플로러 기반 (구형 PC)</summary>
    public const string UrlOld = "https://822.co.kr";

    /// <summary>버전 선택창을 띄우는 기본 진입점. owner가 Form이면 그 Form에 모달로 뜬다.</summary>
    public static void Open(IWin32Window? owner = null)
    {
        string url;
        using (var dlg = new RemoteSupportDialog(IsLegacyBrowser()))
        {
            var result = owner == null ? dlg.ShowDialog() : dlg.ShowDialog(owner);
            // Cancel, closing the window or a missing URL all end here. The URL is copied out so
            // the browser starts only after the dialog is disposed.
            if (result != DialogResult.OK || string.IsNullOrEmpty(dlg.SelectedUrl)) return;
            url = dlg.SelectedUrl;
        }
        OpenUrl(url, owner);
    }

    /// <summary>URL을 바로 브라우저로 연다. (실패 시 안내창)</summary>
    public static void OpenUrl(string url, IWin32Window? owner = null)
    {
        try
        {
            // UseShellExecute lets the shell open the URL with the default handler instead of
            // treating it as an executable path.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch (Exception ex)
        {   // 브라우저가 없거나 실패해도 프로그램 실행에는 지장 없음
            ErrorLogger.Log("RemoteSupport.Open", ex);
            string msg = "브라우저를 열지 못했습니다." + Environment.NewLine + Environment.NewLine
                       + "주소창에 직접 입력해 주세요." + Environment.NewLine + Environment.NewLine + url;
            // With an owner, the warning is parented to it so it stays over that window.
            if (owner == null)
                MessageBox.Show(msg, "원격요청", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                MessageBox.Show(owner, msg, "원격요청", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>현재 사용자의 http 기본 브라우저가 IE 계열이면 true (신버전 페이지를 제대로 볼 수 없는 PC)</summary>
    public static bool IsLegacyBrowser()
    {
        try
        {
            // 윈도우 10 미만(7/8.1) = IE11 으로 원격지원 페이지를 볼 수 없음 → 구버전 권장
            if (Environment.OSVersion.Version.Major < 10) return true;
            // 윈도우 10/11 = 사용자 http 기본 브라우저의 UserChoice ProgId 로 판정
            using var k = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice");
            string pid = k?.GetValue("ProgId")?.ToString() ?? "";
            // A missing key or empty ProgId counts as a modern browser, as does any exception
            // caught below.
            if (pid.Length == 0) return false;                      // http 기본 앱 미설정 → 신버전
            pid = pid.ToUpperInvariant();
            // The tests run on the upper-cased ProgId. For example, "IE.HTTP" matches the prefix
            // test, while a Chrome ProgId matches none of the three.
            return pid.StartsWith("IE.") || pid == "HTMLFILE" || pid.Contains("INTERNETEXPLORER");
        }
        catch (Exception ex) { ErrorLogger.Log("RemoteSupport.IsLegacyBrowser", ex); return false; }
    }
}

/// <summary>
/// 원격지원 버전 선택창 — 중앙 모달 소형 다이얼로그.
/// 신버전(988.co.kr) / 구버전(822.co.kr) — 권장 버전은 브라우저 감지 결과로 강조
/// </summary>
public class RemoteSupportDialog : Form
{
    public string? SelectedUrl { get; private set; }

    public RemoteSupportDialog(bool legacyRecommended)
    {
        Text = "원격요청";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MaximizeBox = MinimizeBox = false;
        ShowInTaskbar = false;
        AutoScaleMode = AutoScaleMode.None;                      // DPI 스케일링 비활성
        ClientSize = new Size(392, 216);
        BackColor = Color.White;

        var fBtn = new Font("굴림", 12f, FontStyle.Bold);
        var fSub = new Font("굴림", 9f);

        // 안내문
        Controls.Add(new Label
        {
            Text = "원격지원 버전을 선택하세요.",
            Font = new Font("굴림", 11f, FontStyle.Bold), ForeColor = Color.FromArgb(40, 52, 76),
            AutoSize = false, Size = new Size(352, 24), Location = new Point(20, 16),
            TextAlign = ContentAlignment.MiddleLeft
        });

        // The buttons sit at y 48 and 112. The recommended one gets a tinted background, a thicker
        // border and a recommendation suffix on its title.
        var btnNew = MakeVerBtn("신버전", "Edge · Chrome · 웨일 등 최신 브라우저   " + RemoteSupport.UrlNew,
            RemoteSupport.UrlNew, 48, !legacyRecommended, fBtn, fSub);
        var btnOld = MakeVerBtn("구버전", "인터넷 익스플로러 기반 (구형 PC)   " + RemoteSupport.UrlOld,
            RemoteSupport.UrlOld, 112, legacyRecommended, fBtn, fSub);

        Controls.Add(new Label
        {
            Text = "※ 원격지원 담당자가 알려주는 버전으로 접속하세요.",
            Font = new Font("굴림", 9f), ForeColor = Color.FromArgb(120, 128, 142),
            AutoSize = false, Size = new Size(240, 20), Location = new Point(20, 182),
            TextAlign = ContentAlignment.MiddleLeft
        });

        // Its DialogResult of Cancel closes the modal dialog without a handler, leaving
        // SelectedUrl null.
        var btnCancel = new Button
        {
            Text = "취소", Font = new Font("굴림", 9f, FontStyle.Bold),
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(240, 241, 245),
            Size = new Size(88, 26), Location = new Point(284, 180),
            DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = false
        };
        btnCancel.FlatAppearance.BorderColor = Color.FromArgb(190, 196, 208);
        Controls.Add(btnCancel);

        // Enter triggers the recommended version, and Escape triggers the cancel button.
        AcceptButton = legacyRecommended ? (IButtonControl)btnOld : (IButtonControl)btnNew;
        CancelButton = btnCancel;
    }

    // 2줄 버튼(굵은 제목 + 작은 주소) — 제목/주소 라벨도 클릭 가능(같은 버튼 위에 자식으로 배치)
    private Button MakeVerBtn(string cap, string sub, string url, int y, bool recommend, Font fBtn, Font fSub)
    {
        var b = new Button
        {
            Text = "", FlatStyle = FlatStyle.Flat, UseVisualStyleBackColor = false,
            BackColor = recommend ? Color.FromArgb(232, 240, 254) : Color.FromArgb(246, 247, 250),
            Location = new Point(20, y), Size = new Size(352, 58),
        };
        b.FlatAppearance.BorderColor = recommend ? Color.FromArgb(70, 110, 190) : Color.FromArgb(190, 196, 208);
        b.FlatAppearance.BorderSize = recommend ? 2 : 1;
        // Setting DialogResult to OK makes ShowDialog return OK, which Open requires along with
        // the stored URL.
        b.Click += (_, _) => { SelectedUrl = url; DialogResult = DialogResult.OK; Close(); };

        void Add(string t, Font f, Color c, int dy, int h)
        {
            var l = new Label
            {
                Text = t, Font = f, ForeColor = c, BackColor = Color.Transparent,
                AutoSize = false, Size = new Size(330, h), Location = new Point(12, dy),
                TextAlign = ContentAlignment.MiddleLeft
            };
            // The labels cover most of the button face, so their clicks are forwarded to the
            // button to keep the whole area clickable.
            l.Click += (_, _) => b.PerformClick();
            b.Controls.Add(l);
        }
        Controls.Add(b);
        // Inside the button, the title line sits at offset 6 and the address line at 30, both
        // drawn over the blank button text.
        Add(cap + (recommend ? "   (권장)" : ""), fBtn, Color.FromArgb(30, 42, 66), 6, 24);
        Add(sub, fSub, Color.FromArgb(90, 100, 118), 30, 20);

        return b;
    }
}

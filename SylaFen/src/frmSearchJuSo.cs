/*
 * Modal address lookup dialog that queries a web address search API one page at a time and returns
 * the chosen address through AppGlobals. Enter or the search button starts at page 1, and the
 * prev/next buttons move within _totalPage. Each of these runs DoSearch, which fetches JSON and
 * passes it to ParseResult to fill the grid and page labels. Double-clicking a row stores its zip
 * and road address and closes with OK. Escape clears those fields and closes with Cancel.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Forms;

namespace SylaFen
{
    public class frmSearchJuSo : Form
    {
        /// <summary>
        /// Hidden from designer serialization. If it is set before the dialog is shown, the dialog
        /// searches for it as soon as it appears.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string InitialQuery { get; set; } = "";

        private TextBox     txtSearch;
        private Button      btnSearch;
        private Button      btnPrev;
        private Button      btnNext;
        private DataGridView dgv;
        private int _totalPage = 0;
        private const int PER_PAGE = 20;

        private const string DEFAULT_API_KEY = "YOUR_JUSO_API_KEY";
        private int _sortCol = -1;
        private bool _sortAsc = true;
        Label lblPage = new Label();
        Label lblInfo = new Label();
        private int _pageNum = 1;
        /// <summary>
        /// Every DoSearch call increments this, so a response that arrives after a newer search has
        /// started is discarded.
        /// </summary>
        private int _searchSeq = 0;

        public frmSearchJuSo()
        {
            // The paging buttons are created here because InitializeComponent only sets their
            // properties and would fail on null fields.
            btnPrev = new Button();
            btnNext = new Button();
            InitializeComponent();
            GridStyleHelper.ApplyPopup(this);
            UiStandard.ApplyForce(this);
            Shown += frmSearchJuSo_Shown;
            txtSearch.KeyDown += txtSearch_KeyDown;
            btnSearch.Click += btnSearch_Click;
            btnPrev.Click += btnPrev_Click;
            btnNext.Click += btnNext_Click;
            dgv.CellDoubleClick += dgv_CellDoubleClick;
        }
        private void InitializeComponent()
        {
           this.Text = " 주소검색";
            this.Size = new Size(900, 560);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false; this.MinimizeBox = false;
			this.KeyPreview = true;
			this.ImeMode = System.Windows.Forms.ImeMode.Hangul;
			this.BackColor = Color.FromArgb(240, 242, 248);

			Label lbl = new Label { Text = "주소 검색:",
                Location = new Point(12, 16), Font = new Font("굴림", 10f), AutoSize = true };

            txtSearch = new TextBox { Location = new Point(90, 12), Size = new Size(560, 24),
                Font = new Font("굴림", 11f) };

			btnSearch = new Button { Text = "검색", Location = new Point(660, 10),
                Size = new Size(80, 28), Font = new Font("굴림", 9f, FontStyle.Bold),
                BackColor = Color.FromArgb(51,68,100), ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat };
            lblInfo = new Label { 
                Location = new Point(750, 16), AutoSize = true,
                Font = new Font("굴림", 9f), ForeColor = Color.Gray };

			dgv = new DataGridView
			{
				Location = new Point(12, 48),
				Size = new Size(860, 400),
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				ReadOnly = true,
				SelectionMode = DataGridViewSelectionMode.FullRowSelect,
				MultiSelect = false,
				BackgroundColor = Color.White,
				RowHeadersVisible = false,
				Font = new Font("굴림", 9f),
				EnableHeadersVisualStyles = false
			};
			// 헤더 스타일
			dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
			dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
			dgv.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 9f, FontStyle.Bold);
			dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224,224,224);
			dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
			dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

			// 컬럼 정의
			dgv.Columns.Add("zipNo", "우편번호");
			dgv.Columns.Add("roadAddr", "도로명주소");
			dgv.Columns.Add("jibunAddr", "지번주소");

			dgv.Columns["zipNo"].Width = 80;
            dgv.Columns["roadAddr"].Width = 400;
            dgv.Columns["jibunAddr"].Width = 370;

            // btnPrev
            btnPrev.Text = "◀ 이전"; btnPrev.Location = new Point(300, 458);
            btnPrev.Size = new Size(80, 28); btnPrev.Font = new Font("굴림", 9f);
            btnPrev.FlatStyle = FlatStyle.Flat; btnPrev.BackColor = Color.FromArgb(200, 210, 230);

            // lblPage
            lblPage.Text = "0 / 0"; lblPage.Location = new Point(390, 464);
            lblPage.Size = new Size(100, 20); lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblPage.Font = new Font("굴림", 9f);

            // btnNext
            btnNext.Text = "다음 ▶"; btnNext.Location = new Point(500, 458);
            btnNext.Size = new Size(80, 28); btnNext.Font = new Font("굴림", 9f);
            btnNext.FlatStyle = FlatStyle.Flat; btnNext.BackColor = Color.FromArgb(200, 210, 230);
            Label lblHint = new Label {
                Text     = "* 더블클릭으로 주소를 선택합니다.  ESC=닫기",
                Location = new Point(12, 466), Font = new Font("굴림", 8f),
                AutoSize = true, ForeColor = Color.Gray
            };

            Controls.AddRange(new Control[]
                { lbl, txtSearch, btnSearch, lblInfo, dgv, btnPrev, lblPage, btnNext, lblHint });
        }

        /// <summary>
        /// Fonts are applied on Shown. A non-blank InitialQuery is trimmed, selected and searched
        /// from page 1.
        /// </summary>
        private void frmSearchJuSo_Shown(object sender, EventArgs e)
        {
            AppFontManager.Apply(this);
            txtSearch.Focus();
            if (!string.IsNullOrWhiteSpace(InitialQuery))
            {
                txtSearch.Text = InitialQuery.Trim();
                txtSearch.SelectAll();
                _pageNum = 1;
                DoSearch();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Clears all three popup address fields so that a caller reading them after Cancel
                // gets empty values.
                SylaFen.AppGlobals.PopAddrZip = "";
                SylaFen.AppGlobals.PopAddrRoad = "";
                SylaFen.AppGlobals.PopAddrDetail = "";
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                _pageNum = 1;
                DoSearch();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            _pageNum = 1;
            DoSearch();
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            if (_pageNum > 1) { _pageNum--; DoSearch(); }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (_pageNum < _totalPage) { _pageNum++; DoSearch(); }
        }

        /// <summary>
        /// Header clicks have RowIndex -1 and are ignored. A null cell value leaves the stored
        /// field null rather than empty.
        /// </summary>
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            var row = dgv.Rows[e.RowIndex];
            AppGlobals.PopAddrZip    = row.Cells["zipNo"].Value?.ToString().Trim();
            AppGlobals.PopAddrRoad   = row.Cells["roadAddr"].Value?.ToString().Trim();
            AppGlobals.PopAddrDetail = "";
            DialogResult = DialogResult.OK;
            Close();
        }

        private async void DoSearch()
        {
            string keyword = txtSearch.Text.Trim();
            if (string.IsNullOrEmpty(keyword)) return;
            int seq = ++_searchSeq;

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                lblInfo.Text = "검색중...";

                string confmKey = GetApiKey();
                // Only the keyword is URL-escaped; the key and page values are inserted as they
                // are. The request asks for PER_PAGE rows of page _pageNum as JSON.
                string url =
                    $"{GetApiUrl()}?" +
                    $"confmKey={confmKey}&currentPage={_pageNum}&countPerPage={PER_PAGE}" +
                    $"&keyword={Uri.EscapeDataString(keyword)}&resultType=json";

                using var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(10);
                string json = await client.GetStringAsync(url);
                // If another search started during the await, this response is dropped. The catch
                // and finally blocks make the same check, so only the latest search updates the
                // label, shows errors or resets the cursor.
                if (seq != _searchSeq) return;
                ParseResult(json);
            }
            catch (Exception ex)
            {
                if (seq != _searchSeq) return;
                lblInfo.Text = "검색 오류";
                ErrorLogger.Log("frmSearchJuSo.DoSearch", ex);
                MessageBox.Show("주소 검색 오류: " + ex.Message,"주소검색",
                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally { if (seq == _searchSeq) Cursor = Cursors.Default; }
        }

        private void ParseResult(string json)
        {
            try
            {
                using var doc = JsonDocument.Parse(json);
                var results = doc.RootElement.GetProperty("results");
                var common  = results.GetProperty("common");

                int total   = 0;
                // totalCount arrives as a JSON string. If it fails to parse, total stays 0.
                int.TryParse(common.GetProperty("totalCount").GetString(), out total);
                string errCode = common.GetProperty("errorCode").GetString();

                // Any errorCode other than "0" shows the API's message and resets paging to zero
                // pages, which stops Next from advancing. The grid stays empty.
                if (errCode != "0")
                {
                    string errMsg = common.GetProperty("errorMessage").GetString();
                    lblInfo.Text = errMsg;
                    lblPage.Text = "0 / 0";
                    _totalPage = 0;
                    return;
                }

                // Rounds up. A total of 45 at 20 per page gives 2.25, which becomes 3 pages. A
                // total of 0 gives 0 pages and the label "1 / 0".
                _totalPage = (int)Math.Round(Math.Ceiling(total / (double)PER_PAGE));
                lblPage.Text = $"{_pageNum} / {_totalPage}";
                lblInfo.Text = $"총 {total:#,##0}건";

                var juso = results.GetProperty("juso");
                foreach (var item in juso.EnumerateArray())
                {
                    string zip      = item.GetProperty("zipNo").GetString();
                    string road     = item.GetProperty("roadAddr").GetString();
                    string jibun    = item.GetProperty("jibunAddr").GetString();

                    dgv.Rows.Add(zip, road, jibun);
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON or a missing property ends up here. Any rows added before the
                // failure stay in the grid.
                lblInfo.Text = "결과 파싱 오류";
				ErrorLogger.Log("frmSearchJuSo.ParseResult", ex);
            }
        }

        private const string DEFAULT_API_URL = "https://business.juso.go.kr/addrlink/addrLinkApi.do";

        /// <summary>
        /// 주소 API 주소: 환경변수 SYLAFEN_JUSO_URL, 없으면 레지스트리 CONN\JUSO_API_URL, 없으면 기본 주소.
        /// </summary>
        private static string GetApiUrl()
        {
            string env = Environment.GetEnvironmentVariable("SYLAFEN_JUSO_URL");
            if (!string.IsNullOrWhiteSpace(env)) return env.Trim();
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\QUATAFEN\CONN");
                var val = key?.GetValue("JUSO_API_URL");
                if (val != null && val.ToString().Trim().Length > 0)
                    return val.ToString().Trim();
            }
            catch { }
            return DEFAULT_API_URL;
        }

        /// <summary>
        /// Uses the registry JUSO_API_KEY only when its trimmed value is longer than 10 characters.
        /// Otherwise, or on any registry error, it falls back to DEFAULT_API_KEY. Unlike the URL
        /// lookup, it checks no environment variable.
        /// </summary>
        private static string GetApiKey()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\QUATAFEN\CONN");
                if (key != null)
                {
                    var val = key.GetValue("JUSO_API_KEY");
                    if (val != null && val.ToString().Trim().Length > 10)
                        return val.ToString().Trim();
                }
            }
            catch { }
            return DEFAULT_API_KEY;
        }
    }
}

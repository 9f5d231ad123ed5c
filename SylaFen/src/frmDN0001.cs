/*
 * Edits this workstation's settings in two independent halves. General display and lookup
 * preferences are stored as strings under a per-user registry key chosen by RegBase. Port
 * parameters for the selected device live in the PS000 table, keyed by POS number and device code.
 * Load restores the window's saved bounds from REG_ROOT; Shown then fills the general fields and
 * selects the printer radio, which builds the port list and loads that device's PS000 row. The
 * toolbar and F8 write the registry values and apply the font through AppFontManager, the device
 * button upserts PS000, and window geometry is written back on resize and close.
 */
#pragma warning disable CS8618, CS8600, CS8601, CS8602, CS8603, CS8622, CS8625, CS1591, CS8632, CS8618, CS8602, CS8622
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// frmDN0001 — 환경설정
    /// 일반설정 (레지스트리) + 장치/포트 설정 (PS000 테이블)
    /// START: 화면 로드 → 레지스트리에서 일반 설정 읽기 → 장치/포트 설정 읽기
    /// PRO_SAVE: 레지스트리 일반 설정 저장
    /// SAVE_DEVICE: PS000 테이블 저장
    /// </summary>
    public class frmDN0001 : Form
    {
        /// <summary>
        /// Set only once the form has been shown, so that Resize events raised while Load restores
        /// the bounds do not write half-restored geometry back to the registry.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Window geometry key. It is a fixed path separate from RegBase, so geometry is shared
        /// across every DbGubun value while the general settings are not.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0001";

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnSave;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private GroupBox grpGeneral;
        private TextBox txtPos;
        private TextBox txtFontHeight;
        private ComboBox cboFont;
        private TextBox txtFontSize;
        private ComboBox cboFontBold;
        private ComboBox cboJpSort;
        private ComboBox cboCustSort;
        private ComboBox cboNetwork;
        private ComboBox cboSign;
        private ComboBox cboFormColor;
        private ComboBox cboShowCol;
        private ComboBox cboShowRow;
        private ComboBox cboShowGreed;
        private TextBox txtFormScale;
        private GroupBox grpDevice;
        private RadioButton optPrn;
        private RadioButton optDis;
        private RadioButton optBar;
        private RadioButton optTab;
        private RadioButton optSign;
        private ComboBox cboPort;
        private ComboBox cboSpeed;
        private ComboBox cboDataBit;
        private ComboBox cboParity;
        private ComboBox cboStopBit;
        private ComboBox cboControl;
        private ComboBox cboBarType;
        private Button btnDeviceSave;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Every control is created and laid out in InitializeComponent_Impl before the form events
        /// are subscribed, so the handlers can assume all fields are non-null.
        /// </summary>
        public frmDN0001()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load     += frmDN0001_Load;
            Shown    += frmDN0001_Shown;
            FormClosed += frmDN0001_FormClosed;
            Resize   += frmDN0001_Resize;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
        }

        #region 이벤트

        /// <summary>
        /// Runs before Shown, so the saved size and position are applied before the form first
        /// appears.
        /// </summary>
        private void frmDN0001_Load(object sender, EventArgs e)
        {
            RestoreSettings();
        }

        /// <summary>
        /// Reads the registry half first and then makes sure the printer device's port list and
        /// PS000 row are loaded.
        /// </summary>
        private void frmDN0001_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // VB6 Form_Load → PRO_SEARCH() → SEARCH_001()  (일반 설정 레지스트리)
            ProSearch();
            // VB6 optPrn.Value = True → OptPrn_Click() → SET_COM() → SEARCH_NEW001() (장치설정 DB)
            // 단, optPrn 이 이미 Checked 상태면 CheckedChanged 가 발생하지 않으므로 명시적 호출
            if (optPrn.Checked)
            {
                // When optPrn is already checked, assigning true raises no CheckedChanged, so the
                // two loads are called directly here.
                BuildPortList();
                LoadDevice();
            }
            else
            {
                // The radios start unchecked, so this is the usual path; optDevice_CheckedChanged
                // then runs BuildPortList and LoadDevice.
                optPrn.Checked = true;   // CheckedChanged → BuildPortList + LoadDevice
            }
            // Focus goes to the computer-name box after all fields are filled, so typing starts on
            // the first general setting.
            txtPos.Focus();
        }

        /// <summary>
        /// A minimized window reports placeholder coordinates, so geometry is saved only from a
        /// normal or maximized state. The menu tab is then removed using the same key that
        /// InitializeComponent_Impl puts in Tag.
        /// </summary>
        private void frmDN0001_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0001");
        }

        /// <summary>
        /// Each resize after the form is shown persists the geometry immediately, so the last size
        /// survives even if FormClosed is skipped because the window was minimized.
        /// </summary>
        private void frmDN0001_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>VB6 Form_KeyDown: F6=조회 / F8=저장 / Esc=닫기</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData includes modifier flags, so only the bare keys match; Shift+F6, for example,
            // falls through to the base handler.
            switch (keyData)
            {
                // F6 only rereads the registry half; unlike the search button it does not reload
                // PS000.
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F8:
                    // F8 asks for confirmation and saves only the registry half; device settings
                    // are saved solely by btnDeviceSave.
                    if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            // Any other key is left to normal processing, so text editing in the fields is
            // unaffected.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region 프로시저

        /// <summary>PRO_SEARCH → SEARCH_001: 레지스트리에서 일반 설정 읽기</summary>
        private void ProSearch()
        {
            // Any registry or parse error is logged and shown, leaving the fields that were
            // already filled with their new values.
            try
            {
                string basePath = RegBase();
                // OpenSubKey returns null when the key does not exist yet; RegStr and RegInt treat
                // null as missing, so every field falls back to its default.
                using var rk = Registry.CurrentUser.OpenSubKey(basePath);
                string s;

                // 컴퓨터이름 (설정값이 없으면 기본 컴퓨터명으로 채움)
                s = RegStr(rk, "POS");
                // When POS is missing or blank, the machine name is cut to 10 characters, so
                // "WORKSTATION-42" becomes "WORKSTATIO". It is then shown upper-cased.
                if (s.Trim().Length == 0)
                {
                    string mName = System.Environment.MachineName.Trim();
                    if (mName.Length > 10) mName = mName.Substring(0, 10);
                    s = mName;
                }
                txtPos.Text = s.ToUpper();

                // 행높이
                int fh = RegInt(rk, "FONT_HEIGHT", 0);
                // Row height 0 covers both a missing value and unparseable text, because RegInt
                // returns the default 0 for either; both show as 16.
                if (fh == 0) fh = 16;
                txtFontHeight.Text = fh.ToString();

                // 글씨체 — AppFontManager 값 우선, 없으면 레지스트리, 그래도 없으면 기본값
                string fName = SylaFen.AppFontManager.FontName;
                // The font currently held by AppFontManager wins over the registry, so the field
                // shows what is in effect, not only what was saved.
                if (fName.Trim().Length == 0) fName = RegStr(rk, "FONT");
                if (fName.Trim().Length == 0) fName = "굴림체";
                SetCombo(cboFont, fName);

                // 글씨크기 — AppFontManager 값이 있으면 그것 표시
                int fsz = (int)Math.Round(SylaFen.AppFontManager.FontSize);
                // The live size is rounded with banker's rounding, so 9.5 shows as 10 and 10.5
                // also shows as 10. Zero or a negative size falls back to the registry value, then
                // to 10.
                if (fsz <= 0) fsz = RegInt(rk, "FONT_SIZE", 0);
                if (fsz <= 0) fsz = 10;
                txtFontSize.Text = fsz.ToString();

                // Bold
                cboFontBold.Text = SylaFen.AppFontManager.FontBold ? "True" : "False";

                // 상품조회 정렬
                SetCombo(cboJpSort, UCaseOr(RegStr(rk, "JPSORT"), "NAME"));

                // 거래처조회 정렬
                SetCombo(cboCustSort, UCaseOr(RegStr(rk, "CUSTSORT"), "NAME"));

                // 네트워크
                SetCombo(cboNetwork, UCaseOr(RegStr(rk, "NETWORK"), "ON"));

                // 전자서명
                SetCombo(cboSign, UCaseOr(RegStr(rk, "SIGN"), "NO"));

                // 레포트 칼러출력
                cboFormColor.Text = BoolStr(RegStr(rk, "FORM_COLOR"), true);
                // BoolStr keeps any stored text as it is, so "false" in lower case stays lower
                // case. Only a blank value becomes "True".
                cboShowCol.Text   = BoolStr(RegStr(rk, "FORM_SHOWCOL"), true);
                cboShowRow.Text   = BoolStr(RegStr(rk, "FORM_SHOWROW"), true);
                cboShowGreed.Text = BoolStr(RegStr(rk, "FORM_SHOWGREED"), true);

                // 레포트 화면 크기
                int scale = RegInt(rk, "FORM_SCALE", 0);
                // A missing or zero scale shows as 80.
                if (scale == 0) scale = 80;
                txtFormScale.Text = scale.ToString();

                // Reached only when every field was read without an exception.
                lblStatus.Text = "  환경설정 조회 완료";
            }
            catch (Exception ex)
            {
                // Errors go both to the log and to a message box; the form stays open.
                ErrorLogger.Log("frmDN0001.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>PRO_SAVE → SAVE_001: 레지스트리에 일반 설정 저장</summary>
        private void ProSave()
        {
            try
            {
                // RegBase decides the path, so saving while DbGubun has another value writes to a
                // different key than the one read earlier.
                string basePath = RegBase();
                // CreateSubKey opens the key or creates it, so the first save on a machine works
                // without setup.
                using var rk = Registry.CurrentUser.CreateSubKey(basePath);
                // A null key makes the method return silently, with no status or message.
                if (rk == null) return;

                // All values are written as strings, including the numeric ones; RegInt parses
                // them back when they are read.
                rk.SetValue("POS",         txtPos.Text.Trim().ToUpper());
                rk.SetValue("FONT_HEIGHT", txtFontHeight.Text.Trim());
                rk.SetValue("FONT",        cboFont.Text.Trim());
                rk.SetValue("FONT_SIZE",   txtFontSize.Text.Trim());
                rk.SetValue("FORM_SCALE",  txtFormScale.Text.Trim());
                rk.SetValue("FONT_BOLD",   cboFontBold.Text.Trim());
                rk.SetValue("JPSORT",      cboJpSort.Text.Trim());
                rk.SetValue("CUSTSORT",    cboCustSort.Text.Trim());
                // NETWORK is normalised so that only text equal to "OFF" in any case stores "OFF";
                // a blank or any other text stores "ON".
                rk.SetValue("NETWORK",     cboNetwork.Text.Trim().ToUpper() == "OFF" ? "OFF" : "ON");
                rk.SetValue("SIGN",        cboSign.Text.Trim());
                rk.SetValue("FORM_COLOR",  cboFormColor.Text.Trim());
                rk.SetValue("FORM_SHOWCOL",  cboShowCol.Text.Trim());
                rk.SetValue("FORM_SHOWROW",  cboShowRow.Text.Trim());
                rk.SetValue("FORM_SHOWGREED", cboShowGreed.Text.Trim());

                // 폰트 즉시 적용
                var fontName = cboFont.Text.Trim();
                // A blank font name keeps the current AppFontManager font instead of applying an
                // empty name.
                if (fontName.Length == 0) fontName = SylaFen.AppFontManager.FontName;
                // ParseSng accepts only a positive number in the current culture; "abc", "0" or
                // "-3" keep the current size.
                float fSize  = ParseSng(txtFontSize.Text, SylaFen.AppFontManager.FontSize);
                // Bold is on only when the box reads "true" in some casing; anything else,
                // including blank, turns it off.
                bool  fBold  = cboFontBold.Text.Trim().ToUpper() == "TRUE";
                // The font is applied after the registry write, so a registry failure that throws
                // skips the font change too.
                SylaFen.AppFontManager.SetFont(fontName, fSize, fBold);

                lblStatus.Text = "  환경설정 저장 완료";
                // Open forms keep their old font; only forms opened afterwards pick up the new
                // one.
                MessageBox.Show("환경설정이 저장되었습니다.\r\n글씨체/크기 변경은 폼을 다시 열면 적용됩니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // The exception message is appended so the cause is visible, for example a denied
                // registry access.
                ErrorLogger.Log("frmDN0001.ProSave", ex);
                MessageBox.Show("저장이 되지 않았습니다.\r\n" + ex.Message,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 장치/포트 설정 (SEARCH_NEW001 / SAVE_SEARCH / BUTTON2_CLICK 포팅)

        private void optDevice_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the radio being unchecked as well as for the one being
            // checked; this guard makes the reload run once per switch, for the new device.
            if (!(sender is RadioButton rb) || !rb.Checked) return;
            // 포트목록 채움 → PS000 읽기
            BuildPortList();
            LoadDevice();
        }

        /// <summary>
        /// 장치 구분(라디오버튼)에 따라 포트 목록 채움
        /// 프린터/바코드: LPT1/LPT2 + COM1~10 (인쇄 포트 포함)
        /// 그 외: COM1~10 만
        /// 목록은 항상 "" 로 시작
        /// </summary>
        private void BuildPortList()
        {
            // Clearing the items does not clear the typed text; LoadDevice right after overwrites
            // cboPort.Text.
            cboPort.Items.Clear();
            // The blank first entry lets the port be cleared back to "no port".
            cboPort.Items.Add("");                       // 항상 첫 줄은 빈값

            // 프린터 or 바코드 → 인쇄 포트(LPT) 포함
            if (optPrn.Checked || optBar.Checked)
            {
                // Only the printer and barcode printer get parallel ports, so they see 13 entries
                // while the other devices see 11.
                cboPort.Items.Add("LPT1:");
                cboPort.Items.Add("LPT2:");
            }

            // COM1 to COM10 are listed without a colon, unlike the LPT entries.
            for (int k = 1; k <= 10; k++)
                cboPort.Items.Add("COM" + k);
        }

        /// <summary>현재 선택된 장치 구분 코드 (VB6: GUBUN_CHK)</summary>
        private string CurDeviceGubun()
        {
            // One code per radio: P printer, D display, B barcode printer, M table scanner, S sign
            // pad. LoadDevice, SaveDevice and DeviceName all use it as gubun_000.
            if (optPrn.Checked)  return "P";
            if (optDis.Checked)  return "D";
            if (optBar.Checked)  return "B";
            if (optTab.Checked)  return "M";
            if (optSign.Checked) return "S";
            // Falls back to printer when no radio is checked yet, which matches the radio Shown
            // selects.
            return "P";
        }

        /// <summary>PS000 테이블에서 장치/포트 설정 로드 (SEARCH_NEW001 포팅)</summary>
        private void LoadDevice()
        {
            // The code is captured before the query so the status text names the device the row
            // was read for.
            string gubun = CurDeviceGubun();
            try
            {
                using var cnn = DbHelper.GetMainConnection();
                // Dapper maps each selected column to the Ps000Row property of the same name. Only
                // the first match is used if several rows share the POS number and code.
                var row = cnn.QueryFirstOrDefault<Ps000Row>(
                    "SELECT port_000, speed_000, databit_000, parity_000, stopbit_000, control_000, bartype_000 " +
                    "FROM PS000 WHERE posno_000=@P AND gubun_000=@G",
                    new { P = AppGlobals.PosNo, G = gubun });

                // Every column goes through SS, so a NULL becomes "". Values not in a combo's list
                // are still shown, because the combos use DropDown style.
                if (row != null)
                {
                    cboPort.Text     = SS(row.port_000);
                    cboSpeed.Text    = SS(row.speed_000);
                    cboDataBit.Text  = SS(row.databit_000);
                    cboParity.Text   = SS(row.parity_000);
                    cboStopBit.Text  = SS(row.stopbit_000);
                    cboControl.Text  = SS(row.control_000);
                    cboBarType.Text  = SS(row.bartype_000);
                }
                else
                {
                    // 해당 구분 행 없음 → 빈값
                    cboPort.Text = ""; cboSpeed.Text = ""; cboDataBit.Text = "";
                    cboParity.Text = ""; cboStopBit.Text = ""; cboControl.Text = ""; cboBarType.Text = "";
                }
                // The status names the device, for example "바코드프린터" for code B.
                lblStatus.Text = "  장치설정 로드 — " + DeviceName(gubun);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the fields keep the previous device's values and
                // the status line is not updated.
                ErrorLogger.Log("frmDN0001.LoadDevice", ex);
            }
        }

        /// <summary>PS000 테이블 저장 (SAVE_SEARCH → SAVE_ST001 포팅)</summary>
        private void SaveDevice()
        {
            // Saves the row for the device radio checked at the moment of the click, using
            // whatever the combos show.
            string gubun = CurDeviceGubun();
            try
            {
                using var cnn = DbHelper.GetMainConnection();
                // UPDATE 먼저 시도, 반영된 행이 없으면 INSERT
                var p = new
                {
                    SP = AppGlobals.SaupCd, P = AppGlobals.PosNo, G = gubun,
                    Port = cboPort.Text.Trim(), Speed = cboSpeed.Text.Trim(),
                    Data = cboDataBit.Text.Trim(), Parity = cboParity.Text.Trim(),
                    Stop_ = cboStopBit.Text.Trim(), Control = cboControl.Text.Trim(),
                    Bar = cboBarType.Text.Trim(), U = AppGlobals.EmpCd
                };
                // The UPDATE matches on POS number and device code only, so an existing row keeps
                // its saup_000 value and only the INSERT writes AppGlobals.SaupCd.
                int n = cnn.Execute(
                    "UPDATE PS000 SET port_000=@Port, speed_000=@Speed, databit_000=@Data, " +
                    "parity_000=@Parity, stopbit_000=@Stop_, control_000=@Control, bartype_000=@Bar, " +
                    "sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                    "WHERE posno_000=@P AND gubun_000=@G", p);
                // Zero affected rows means no row exists for this POS and device yet, so one is
                // inserted with the same parameter object.
                if (n <= 0)
                {
                    // CONVERT style 20 stores the time as text in "yyyy-mm-dd hh:mi:ss" form; a
                    // new row gets that same timestamp in all three sys_ date columns.
                    cnn.Execute(
                        "INSERT INTO PS000 (saup_000,posno_000,gubun_000,port_000,speed_000,databit_000,parity_000,stopbit_000,control_000,bartype_000,sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@SP,@P,@G,@Port,@Speed,@Data,@Parity,@Stop_,@Control,@Bar,@U," +
                        "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", p);
                }
                // Reached after either the update or the insert succeeds.
                lblStatus.Text = "  장치설정 저장 완료 — " + DeviceName(gubun);
                MessageBox.Show(DeviceName(gubun) + " 장치설정이 저장되었습니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0001.SaveDevice", ex);
                MessageBox.Show("장치설정 저장 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>VB6 GUBUN_NAME 포팅</summary>
        private static string DeviceName(string gubun) => (gubun ?? "") switch
        {
            "P" => "프린터",
            "D" => "디스플레이",
            "B" => "바코드프린터",
            "M" => "테이블스캐너",
            "S" => "SignPad",
            _   => gubun
        };

        #endregion

        #region 버튼 이벤트

        /// <summary>
        /// The search button reloads both halves, unlike F6, which rereads only the registry.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
            LoadDevice();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Same confirmation and registry-only save as F8.
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void btnDeviceSave_Click(object sender, EventArgs e)
        {
            // Saves without a confirmation prompt, unlike the general save.
            SaveDevice();   // 장치/포트 설정 저장
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            // The printer dialog is owned by this form, so it opens modal over it.
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region 내부 헬퍼

        private static string RegBase()
        {
            // When DbGubun is non-blank, each value gets its own QUATAFEN_<DbGubun> key. For
            // example, DbGubun "A" reads SOFTWARE\QUATAFEN_A\SETTINGS. A blank value falls back to
            // the shared SOFTWARE\QUATAFEN\SETTINGS.
            return AppGlobals.DbGubun.Trim().Length > 0 ? @"SOFTWARE\QUATAFEN_" + AppGlobals.DbGubun.Trim() + @"\SETTINGS"
                                                        : @"SOFTWARE\QUATAFEN\SETTINGS";
        }

        private static string RegStr(RegistryKey? rk, string name)
        {
            // A missing key is treated as an empty value, so callers only handle blank strings.
            if (rk == null) return "";
            // Any value kind is accepted: a DWORD comes back as an int and ToString turns 123 into
            // "123", so the geometry DWORDs and string settings share this path.
            object? v = rk.GetValue(name);
            return v != null ? v.ToString() : "";
        }

        private static int RegInt(RegistryKey? rk, string name, int defaultVal)
        {
            // The value is trimmed before parsing, so " 80 " gives 80, while "abc" or a missing
            // value gives defaultVal.
            string s = RegStr(rk, name).Trim();
            return int.TryParse(s, out int v) ? v : defaultVal;
        }

        /// <summary>VB6: UCase$(Trim$(s))  — 빈값이면 dflt 반환</summary>
        private static string UCaseOr(string s, string dflt)
        {
            // Null and whitespace-only input both count as empty, so the default applies; " code"
            // becomes "CODE".
            s = (s ?? "").Trim();
            return s.Length == 0 ? dflt : s.ToUpper();
        }

        /// <summary>빈값이면 dflt 에 따라 True/False 문자열 반환, 아니면 그대로</summary>
        private static string BoolStr(string s, bool dfltTrue)
        {
            // Null or blank input returns the default literal; only the exact strings "True" or
            // "False" are produced here.
            s = (s ?? "").Trim();
            if (s.Length == 0) return dfltTrue ? "True" : "False";
            return s;
        }

        /// <summary>콤보박스에 저장값을 선택</summary>
        private static void SetCombo(ComboBox cbo, string val)
        {
            // FindStringExact ignores case, so a stored "name" selects the "NAME" item.
            val = (val ?? "").Trim();
            int idx = cbo.FindStringExact(val);
            // A value not in the list is still shown as free text, so an uninstalled font name or
            // an unexpected setting stays visible and is saved back unchanged.
            if (idx >= 0) cbo.SelectedIndex = idx;
            else cbo.Text = val;
        }

        private void SaveAllSettings()
        {
            try
            {
                // Geometry always goes to REG_ROOT, whatever DbGubun is.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                // Values are stored as DWORDs; negative positions from a monitor left of the
                // primary one store as their two's-complement value and read back as the same int.
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                // FormWindowState as an int: 0 Normal, 1 Minimized, 2 Maximized.
                rk.SetValue("FORM_STATE",  (int)WindowState, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0001.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                // No key means nothing was saved yet, so the form keeps its built-in 960×600 size.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;

                // The current size is the default, so a missing width or height leaves that side
                // unchanged.
                int w = RegInt(rk, "FORM_WIDTH",  Width);
                int h = RegInt(rk, "FORM_HEIGHT", Height);
                int l = RegInt(rk, "FORM_LEFT",   100);
                int t = RegInt(rk, "FORM_TOP",    100);
                // The size is clamped to MinimumSize, which is 900×560.
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);
                // Only the primary screen's working area is checked, so a position on another
                // monitor is reset to 100.
                var wa = Screen.PrimaryScreen!.WorkingArea;
                // A position that is negative or within 200 pixels of the right or bottom edge
                // resets to 100; with a 1920-wide area, a saved left of 1800 exceeds 1720 and
                // becomes 100.
                if (l < 0 || l > wa.Width  - 200) l = 100;
                if (t < 0 || t > wa.Height - 200) t = 100;
                // The bounds are set before the state, so a maximized form still has its restored
                // normal bounds.
                SetBounds(l, t, w, h);

                int ws = RegInt(rk, "FORM_STATE", 0);
                // Only 2 restores as maximized; a stored minimized state (1) or anything else
                // opens as Normal.
                WindowState = ws == 2 ? FormWindowState.Maximized : FormWindowState.Normal;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0001.RestoreSettings", ex); }
        }
        /// <summary>앞뒤 공백을 제거한 문자열 반환 (null 이면 "")</summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>단정도 실수 파싱 (VB6 SHARE_VAR.SSng 포팅)</summary>
        private static float ParseSng(string s, float dflt)
            => float.TryParse((s ?? "").Trim(), out var v) && v > 0 ? v : dflt;

        #endregion

        #region UI 구성

        /// <summary>
        /// Builds every control in code with fixed pixel positions: a toolbar, two group boxes and
        /// a status bar. It also wires their events.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // ── 툴바 ────────────────────────────────────────────────
            tsMain = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnSave       = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();

            // ── 그룹박스: 일반설정 ──────────────────────────────────
            grpGeneral = new GroupBox();
            txtPos        = new TextBox();
            txtFontHeight = new TextBox();
            cboFont       = new ComboBox();
            txtFontSize   = new TextBox();
            cboFontBold   = new ComboBox();
            cboJpSort     = new ComboBox();
            cboCustSort   = new ComboBox();
            cboNetwork    = new ComboBox();
            cboSign       = new ComboBox();
            cboFormColor  = new ComboBox();
            cboShowCol    = new ComboBox();
            cboShowRow    = new ComboBox();
            cboShowGreed  = new ComboBox();
            txtFormScale  = new TextBox();

            // ── 그룹박스: 장치/포트 ──────────────────────────────────
            grpDevice = new GroupBox();
            optPrn  = new RadioButton();
            optDis  = new RadioButton();
            optBar  = new RadioButton();
            optTab  = new RadioButton();
            optSign = new RadioButton();
            cboPort    = new ComboBox();
            cboSpeed   = new ComboBox();
            cboDataBit = new ComboBox();
            cboParity  = new ComboBox();
            cboStopBit = new ComboBox();
            cboControl = new ComboBox();
            cboBarType = new ComboBox();
            btnDeviceSave = new Button();

            // ── 상태바 ──────────────────────────────────────────────
            stBar    = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ─────────────────────────────────────────
            btnSearch.Click     += btnSearch_Click;
            // Handlers are attached before any radio is checked, so the later check in Shown
            // raises CheckedChanged into a fully built form.
            btnSave.Click       += btnSave_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            // All five radios share one handler, which reads the checked state rather than the
            // sender to pick the device.
            optPrn.CheckedChanged  += optDevice_CheckedChanged;
            optDis.CheckedChanged  += optDevice_CheckedChanged;
            optBar.CheckedChanged  += optDevice_CheckedChanged;
            optTab.CheckedChanged  += optDevice_CheckedChanged;
            optSign.CheckedChanged += optDevice_CheckedChanged;
            btnDeviceSave.Click += btnDeviceSave_Click;

            // Layout is suspended while the properties and children are set, then resumed once at
            // the end.
            SuspendLayout();

            // ── 폼 기본 ─────────────────────────────────────────────
            Text            = "환경설정";
            // Same key that FormClosed passes to RemoveMenuTab.
            Tag             = "FRMDN0001";
            BackColor       = Color.FromArgb(240, 242, 248);
            // Scaling is off, so every coordinate below is in raw pixels at any DPI.
            AutoScaleMode   = AutoScaleMode.None;
            // RestoreSettings clamps saved sizes to this minimum.
            MinimumSize     = new Size(900, 560);
            KeyPreview      = true;
            // Text entry starts in Hangul input mode.
            ImeMode         = ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            // Default size used when no geometry is stored.
            Size            = new Size(960, 600);

            // ── 툴바 ────────────────────────────────────────────────
            tsMain.BackColor       = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle       = ToolStripGripStyle.Hidden;
            tsMain.Padding         = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer draws the toolbar in the dark theme set above.
            tsMain.Renderer        = new DarkRenderer();

            // The button captions show the F6, F8 and Esc shortcuts that ProcessCmdKey handles.
            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(),    ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",  DrawIcon_Save(),      ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정",       DrawIcon_Print(),     ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),     ToolBarHelper.TbColorClose);

            // Separators follow search and save only; print setup and close sit together.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnSave,   new ToolStripSeparator(),
                btnPrintSetup, btnClose
            });

            // ── 그룹박스 일반설정 ────────────────────────────────────
            grpGeneral.Text      = "일반 설정 (레지스트리)";
            // Both group boxes start at y 56, below the toolbar.
            grpGeneral.Location  = new Point(12, 56);
            grpGeneral.Size      = new Size(470, 488);
            grpGeneral.Font      = new Font("굴림", 9f, FontStyle.Bold);
            grpGeneral.ForeColor = Color.FromArgb(40, 60, 100);

            // 좌측 라벨+입력 레이아웃
            int ry = 30;
            // Rows are 31 pixels apart from y 30, so the fourteenth row lands at 30 + 13 × 31 =
            // 433, inside the 488-high box.
            AddSettingRow(grpGeneral, "컴퓨터이름",         txtPos,        ry); ry += 31;
            AddSettingRow(grpGeneral, "스프레드 행높이",     txtFontHeight, ry); ry += 31;
            AddSettingRow(grpGeneral, "스프레드 글씨체",     cboFont,       ry); ry += 31;
            AddSettingRow(grpGeneral, "스프레드 글씨크기",   txtFontSize,   ry); ry += 31;
            AddSettingRow(grpGeneral, "스프레드 글씨 Bold",  cboFontBold,   ry); ry += 31;
            AddSettingRow(grpGeneral, "상품조회 정렬순",     cboJpSort,     ry); ry += 31;
            AddSettingRow(grpGeneral, "거래처조회 정렬순",   cboCustSort,   ry); ry += 31;
            AddSettingRow(grpGeneral, "네트워크 사용",       cboNetwork,    ry); ry += 31;
            AddSettingRow(grpGeneral, "전자서명 사용",       cboSign,       ry); ry += 31;
            AddSettingRow(grpGeneral, "레포트 칼러출력",     cboFormColor,  ry); ry += 31;
            AddSettingRow(grpGeneral, "레포트 열 표시",      cboShowCol,    ry); ry += 31;
            AddSettingRow(grpGeneral, "레포트 행 표시",      cboShowRow,    ry); ry += 31;
            AddSettingRow(grpGeneral, "레포트 라인 표시",    cboShowGreed,  ry); ry += 31;
            // The last row does not advance ry, since nothing follows it.
            AddSettingRow(grpGeneral, "레포트 화면 크기",    txtFormScale,  ry);

            // 콤보박스 아이템 채우기
            foreach (var fn in SylaFen.AppFontManager.FontNames) cboFont.Items.Add(fn);   // 설치된 글씨체
            // The item texts must match what ProSearch and ProSave read and write, because
            // SetCombo matches on them.
            FillCombo(cboFontBold,  "True", "False");
            FillCombo(cboJpSort,    "NAME", "CODE");
            FillCombo(cboCustSort,  "NAME", "CODE");
            FillCombo(cboNetwork,   "ON", "OFF");
            FillCombo(cboSign,      "YES", "NO");
            FillCombo(cboFormColor, "True", "False");
            FillCombo(cboShowCol,   "True", "False");
            FillCombo(cboShowRow,   "True", "False");
            FillCombo(cboShowGreed, "True", "False");

            // ── 그룹박스 장치/포트 ───────────────────────────────────
            grpDevice.Text      = "장치 / 포트 설정 (PS000)";
            // The device box sits beside the general box, starting 14 pixels past its 482-pixel
            // right edge.
            grpDevice.Location  = new Point(496, 56);
            grpDevice.Size      = new Size(444, 488);
            grpDevice.Font      = new Font("굴림", 9f, FontStyle.Bold);
            grpDevice.ForeColor = Color.FromArgb(40, 60, 100);

            // Radios placed directly in the same group box are mutually exclusive; none starts
            // checked.
            StyleRadio(optPrn,  "프린터",       20, 30);
            StyleRadio(optDis,  "디스플레이",  230, 30);
            StyleRadio(optBar,  "바코드프린터", 20, 58);
            StyleRadio(optTab,  "테이블스캐너", 230, 58);
            StyleRadio(optSign, "SignPad",        20, 86);
            grpDevice.Controls.AddRange(new Control[] { optPrn, optDis, optBar, optTab, optSign });

            // Device rows are 36 pixels apart from y 124, so dy ends at 124 + 7 × 36 = 376.
            int dy = 124;
            AddDeviceRow(grpDevice, "포트",        cboPort,    dy); dy += 36;
            AddDeviceRow(grpDevice, "비트/초",      cboSpeed,   dy); dy += 36;
            AddDeviceRow(grpDevice, "데이타 비트",   cboDataBit, dy); dy += 36;
            AddDeviceRow(grpDevice, "패리티",        cboParity,  dy); dy += 36;
            AddDeviceRow(grpDevice, "정지 비트",     cboStopBit, dy); dy += 36;
            AddDeviceRow(grpDevice, "흐름 제어",     cboControl, dy); dy += 36;
            AddDeviceRow(grpDevice, "바코드 타입",   cboBarType, dy); dy += 36;

            // Only the blank entry exists until BuildPortList fills the list for the chosen
            // device.
            cboPort.Items.Add("");   // 빈값 고정 행
            // These item texts are saved to PS000 exactly as displayed, including the Korean
            // parity and flow-control words.
            FillCombo(cboSpeed,   "", "9600", "14400", "19200", "38400", "57600", "115200", "128000");
            FillCombo(cboDataBit, "", "4", "5", "6", "7", "8");
            FillCombo(cboParity,  "", "짝수", "홀수", "없음", "표시", "공백");
            FillCombo(cboStopBit, "", "1", "1.5", "2");
            FillCombo(cboControl, "", "Xon/Xoff", "하드웨어", "없음");
            // The barcode list has no blank entry, unlike the other device combos, though free
            // text can still be typed.
            FillCombo(cboBarType, "Code128", "Code93", "JAN13(EAN)", "JAN8(EAN)");

            // 장치설정 저장 버튼
            btnDeviceSave.Text      = "장치설정 저장";
            // The button is placed 8 pixels below the last device row, using the final dy.
            btnDeviceSave.Location  = new Point(150, dy + 8);
            btnDeviceSave.Size      = new Size(140, 36);
            btnDeviceSave.FlatStyle = FlatStyle.Flat;
            btnDeviceSave.FlatAppearance.BorderSize = 0;
            btnDeviceSave.BackColor = Color.FromArgb(20, 40, 120);
            btnDeviceSave.ForeColor = Color.White;
            btnDeviceSave.Font      = new Font("굴림", 9f, FontStyle.Bold);
            btnDeviceSave.Cursor    = Cursors.Hand;
            grpDevice.Controls.Add(btnDeviceSave);

            // ── 상태바 ──────────────────────────────────────────────
            stBar.BackColor   = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip  = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font    = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label fill the remaining width of the strip.
            lblStatus.Spring  = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 폼 추가 ─────────────────────────────────────────────
            Controls.Add(grpGeneral);
            Controls.Add(grpDevice);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // Layout resumes without an immediate pass; PerformLayout then runs it once for all
            // children.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>일반설정 — 라벨+컨트롤 한 행 추가</summary>
        private static void AddSettingRow(GroupBox parent, string caption, Control input, int y)
        {
            // The label is right-aligned in a 150-pixel box and offset 3 pixels down to line up
            // with the 24-high input.
            var lbl = new Label
            {
                Text = caption + " :",
                Location = new Point(12, y + 3), Size = new Size(150, 22),
                TextAlign = ContentAlignment.MiddleRight,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(40, 50, 70)
            };
            // Every input gets the same position and size regardless of type, so the column lines
            // up.
            input.Location = new Point(172, y);
            input.Size     = new Size(250, 24);
            input.Font     = new Font("굴림", 10f, FontStyle.Bold);
            // DropDown style allows free typing, which SetCombo relies on for values not in the
            // list.
            if (input is ComboBox cbo)
            {
                cbo.DropDownStyle = ComboBoxStyle.DropDown;
                cbo.FlatStyle     = FlatStyle.Standard;
            }
            else if (input is TextBox tb)
                tb.BackColor = Color.White;

            parent.Controls.Add(lbl);
            parent.Controls.Add(input);
        }

        /// <summary>장치설정 — 라벨+콤보 한 행 추가</summary>
        private static void AddDeviceRow(GroupBox parent, string caption, ComboBox cbo, int y)
        {
            var lbl = new Label
            {
                Text = caption + " :",
                Location = new Point(20, y + 3), Size = new Size(130, 22),
                TextAlign = ContentAlignment.MiddleRight,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(40, 50, 70)
            };
            // Device combos sit at x 160, left of the general rows' 172, to fit the narrower box.
            cbo.Location = new Point(160, y);
            cbo.Size     = new Size(250, 24);
            cbo.Font     = new Font("굴림", 10f, FontStyle.Bold);
            // Free text lets a stored port or speed outside the list still appear.
            cbo.DropDownStyle = ComboBoxStyle.DropDown;
            parent.Controls.Add(lbl);
            parent.Controls.Add(cbo);
        }

        /// <summary>라디오버튼 스타일</summary>
        private static void StyleRadio(RadioButton rb, string caption, int x, int y)
        {
            // Sets only appearance and position; the caller adds the radio to its container.
            rb.Text      = caption;
            rb.Location  = new Point(x, y);
            rb.Size      = new Size(190, 22);
            rb.Font      = new Font("굴림", 9f, FontStyle.Bold);
            rb.ForeColor = Color.FromArgb(30, 40, 60);
        }

        /// <summary>콤보박스에 아이템 추가</summary>
        private static void FillCombo(ComboBox cbo, params string[] items)
        {
            // Items are appended in argument order, so the first argument becomes index 0.
            foreach (var s in items) cbo.Items.Add(s);
        }

        #endregion

        #region 아이콘 그리기 (16×16 GDI)
        private Image DrawIcon_Search()
        {
            // Each icon method returns a new 16×16 bitmap that the caller keeps; the toolbar
            // scales it to 20×20.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // A transparent clear lets the toolbar's dark background show through the white
                // strokes.
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2f);
                g.DrawEllipse(p, 1, 1, 9, 9);
                g.DrawLine(p, 9, 9, 14, 14);
            }
            return bmp;
        }

        private Image DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 1.5f);
                g.DrawRectangle(p, 2, 2, 11, 11);
                g.DrawLine(p, 5, 2, 5, 6);
                g.DrawLine(p, 10, 2, 10, 6);
                g.DrawLine(p, 5, 6, 10, 6);
                g.DrawRectangle(p, 4, 9, 7, 4);
            }
            return bmp;
        }

        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 1.5f);
                g.DrawRectangle(p, 3, 2, 9, 4);
                g.DrawRectangle(p, 1, 6, 13, 6);
                g.DrawRectangle(p, 4, 9, 7, 5);
            }
            return bmp;
        }

        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2f);
                g.DrawLine(p, 3, 3, 12, 12);
                g.DrawLine(p, 12, 3, 3, 12);
            }
            return bmp;
        }
        #endregion

        /// <summary>PS000 조회 결과 행</summary>
        private class Ps000Row
        {
            /// <summary>
            /// Property names equal the selected column names so Dapper can bind them. Any may be
            /// null from the database, which SS turns into "".
            /// </summary>
            public string port_000 { get; set; }
            public string speed_000 { get; set; }
            public string databit_000 { get; set; }
            public string parity_000 { get; set; }
            public string stopbit_000 { get; set; }
            public string control_000 { get; set; }
            public string bartype_000 { get; set; }
        }
    }
}

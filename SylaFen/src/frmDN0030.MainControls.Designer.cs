using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;

namespace SylaFen;

public partial class frmDN0030 : Form
{
    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // 주문순번 조회
    private void ProOrderSearch()
    {
        try
        {
            dgvOrder.Rows.Clear();
            using (var conn = DbHelper.GetMainConnection())
            {
                string buse = cboOrderCd.Text.Trim();
                string sql = @"SELECT custcd_030, sangho_030, seq_030
                    FROM WJ030
                    WHERE saup_030 = @saup AND   stop_030 <> '중단'";
                if (!string.IsNullOrEmpty(buse)) sql += " AND buse_030 = @buse";
                sql += " ORDER BY seq_030, sangho_030 ASC";
                foreach (var row in conn.Query(sql, new { saup = WorkSaup, buse }))
                {
                    dgvOrder.Rows.Add(
                        ((IDictionary<string, object>)row)["custcd_030"]?.ToString()?.Trim() ?? "",
                        ((IDictionary<string, object>)row)["sangho_030"]?.ToString()?.Trim() ?? "",
                        ((IDictionary<string, object>)row)["seq_030"]?.ToString()?.Trim() ?? "");
                }
            }
            MessageBox.Show($"주문순번 조회 완료 ({dgvOrder.Rows.Count:#,##0}건)", "주문등록", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.ProOrderSearch", ex);
            MessageBox.Show("주문순번 조회 오류: " + ex.Message, "주문등록", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // 주문순번 저장
    private void ProOrderSave()
    {
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                foreach (DataGridViewRow row in dgvOrder.Rows)
                {
                    if (row.IsNewRow) continue;
                    string? cd = row.Cells["custcd"].Value?.ToString()?.Trim();
                    string? seq = row.Cells["orderseq"].Value?.ToString()?.Trim();
                    if (string.IsNullOrEmpty(cd)) continue;
                    int.TryParse(seq, out var iSeq);
                    conn.Execute("UPDATE WJ030 SET seq_030 = @seq, sys_delete = @usr, sys_update = CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE saup_030 = @saup AND custcd_030 = @cd",
                        new { saup = WorkSaup, seq = iSeq, cd = cd, usr = AppGlobals.EmpCd });
                }
            }
            // 재조회
            dgvOrder.Rows.Clear();
            using (var conn2 = DbHelper.GetMainConnection())
            {
                string buse = cboOrderCd.Text.Trim();
                string sql = @"SELECT custcd_030, sangho_030, seq_030
                    FROM WJ030
                    WHERE saup_030 = @saup AND   stop_030 <> '중단'";
                if (!string.IsNullOrEmpty(buse)) sql += " AND buse_030 = @buse";
                sql += " ORDER BY seq_030, sangho_030 ASC";
                foreach (var row in conn2.Query(sql, new { saup = WorkSaup, buse }))
                {
                    dgvOrder.Rows.Add(
                        ((IDictionary<string, object>)row)["custcd_030"]?.ToString()?.Trim() ?? "",
                        ((IDictionary<string, object>)row)["sangho_030"]?.ToString()?.Trim() ?? "",
                        ((IDictionary<string, object>)row)["seq_030"]?.ToString()?.Trim() ?? "");
                }
            }
            MessageBox.Show("저장되었습니다.", "주문등록", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0030.ProOrderSave", ex);
            MessageBox.Show("주문순번 저장 오류: " + ex.Message, "주문등록", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }


    private ToolStrip _tsMain;

    private ToolStripButton _btnSearch;

    private ToolStripButton _btnNew;

    private ToolStripButton _btnSave;

    private ToolStripButton _btnDelete;

    private ToolStripButton _btnPrint;

    private ToolStripButton _btnExcel;

    private ToolStripButton _btnPrintSetup;

    private ToolStripButton _btnClose;

    private TextBox _txtMSearch;

    private ComboBox _cboCustGbSearch;

    private ComboBox _cboBucdSearch;

    private ComboBox _cboBunmSearch;

    private ComboBox _cboSearchCarCd;

    private ComboBox _cboSearchCarNm;

    private ComboBox _cboSearchSaCd;

    private ComboBox _cboSearchSaNm;

    private ComboBox _cboStopGb;

    private ComboBox _cboCustMgGbSearch;

    private ComboBox _cboSearchCenterCd;

    private ComboBox _cboSearchCenterNm;

    private DataGridView _dgv;

    private TextBox _txtCustCd;

    private ComboBox _cboCustGb;

    private ComboBox _cboGubun;

    private ComboBox _cboSLGB;

    private ComboBox _cboIBGB;

    private ComboBox _cboGBVAT;

    private ComboBox _cboGBVAT1;

    private ComboBox _cboMYUNG;

    private ComboBox _cboCenterCd;

    private ComboBox _cboCenterNm;

    private ComboBox _cboBuseCd;

    private ComboBox _cboBuseNm;

    private ComboBox _cboSaCd;

    private ComboBox _cboSaNm;

    private ComboBox _cboGroupCd;

    private ComboBox _cboGroupNm;

    private ComboBox _cboStop;

    private ComboBox _cboCarCd;

    private ComboBox _cboCarNm;

    private ComboBox _cboVat;

    private ComboBox _cboDANWI;

    private TextBox _cboBonCd;

    private TextBox _txtBonNm;

    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }
            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private ToolStripButton btnNew
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnNew;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnNew != null)
            {
                _btnNew.Click -= btnNew_Click;
            }
            _btnNew = value;
            if (_btnNew != null)
            {
                _btnNew.Click += btnNew_Click;
            }
        }
    }

    private ToolStripButton btnSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnSave;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSave != null)
            {
                _btnSave.Click -= btnSave_Click;
            }
            _btnSave = value;
            if (_btnSave != null)
            {
                _btnSave.Click += btnSave_Click;
            }
        }
    }

    private ToolStripButton btnDelete
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDelete;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDelete != null)
            {
                _btnDelete.Click -= btnDelete_Click;
            }
            _btnDelete = value;
            if (_btnDelete != null)
            {
                _btnDelete.Click += btnDelete_Click;
            }
        }
    }

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _btnPrint = value;
        }
    }

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }
            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _btnPrintSetup = value;
        }
    }

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }
            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private TextBox txtMSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtMSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMSearch != null)
            {
                _txtMSearch.KeyDown -= txtMSearch_KeyDown;
            }
            _txtMSearch = value;
            if (_txtMSearch != null)
            {
                _txtMSearch.KeyDown += txtMSearch_KeyDown;
            }
        }
    }

    private ComboBox cboCustGbSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCustGbSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCustGbSearch = value;
        }
    }

    private ComboBox cboBucdSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBucdSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboBucdSearch = value;
        }
    }

    private ComboBox cboBunmSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBunmSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBunmSearch != null)
            {
                _cboBunmSearch.SelectedIndexChanged -= cboBunmSearch_SelectedIndexChanged;
            }
            _cboBunmSearch = value;
            if (_cboBunmSearch != null)
            {
                _cboBunmSearch.SelectedIndexChanged += cboBunmSearch_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboSearchCarCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchCarCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchCarCd = value;
        }
    }

    private ComboBox cboSearchCarNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchCarNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSearchCarNm != null)
            {
                _cboSearchCarNm.SelectedIndexChanged -= cboSearchCarNm_SelectedIndexChanged;
            }
            _cboSearchCarNm = value;
            if (_cboSearchCarNm != null)
            {
                _cboSearchCarNm.SelectedIndexChanged += cboSearchCarNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboSearchSaCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchSaCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchSaCd = value;
        }
    }

    private ComboBox cboSearchSaNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchSaNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSearchSaNm != null)
            {
                _cboSearchSaNm.SelectedIndexChanged -= cboSearchSaNm_SelectedIndexChanged;
            }
            _cboSearchSaNm = value;
            if (_cboSearchSaNm != null)
            {
                _cboSearchSaNm.SelectedIndexChanged += cboSearchSaNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboStopGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboStopGb;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboStopGb = value;
        }
    }

    private ComboBox cboCustMgGbSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCustMgGbSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCustMgGbSearch = value;
        }
    }

    private ComboBox cboSearchCenterCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchCenterCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchCenterCd = value;
        }
    }

    private ComboBox cboSearchCenterNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchCenterNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSearchCenterNm != null)
            {
                _cboSearchCenterNm.SelectedIndexChanged -= cboSearchCenterNm_SelectedIndexChanged;
            }
            _cboSearchCenterNm = value;
            if (_cboSearchCenterNm != null)
            {
                _cboSearchCenterNm.SelectedIndexChanged += cboSearchCenterNm_SelectedIndexChanged;
            }
        }
    }

    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _dgv;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_dgv != null)
            {
                _dgv.CellClick -= dgv_CellClick;
            }
            _dgv = value;
            if (_dgv != null)
            {
                _dgv.CellClick += dgv_CellClick;
            }
        }
    }

    private TextBox txtCustCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtCustCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown -= txtCustCd_KeyDown;
            }
            _txtCustCd = value;
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown += txtCustCd_KeyDown;
            }
        }
    }

    private ComboBox cboCustGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCustGb;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCustGb = value;
        }
    }

    private ComboBox cboGubun
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGubun;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboGubun = value;
        }
    }

    private ComboBox cboSLGB
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSLGB;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSLGB = value;
        }
    }

    private ComboBox cboIBGB
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboIBGB;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboIBGB = value;
        }
    }

    private ComboBox cboGBVAT
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGBVAT;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboGBVAT = value;
        }
    }

    private ComboBox cboGBVAT1
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGBVAT1;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboGBVAT1 = value;
        }
    }

    private ComboBox cboMYUNG
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboMYUNG;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboMYUNG = value;
        }
    }

    private ComboBox cboCenterCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCenterCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCenterCd = value;
        }
    }

    private ComboBox cboCenterNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCenterNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboCenterNm != null)
            {
                _cboCenterNm.SelectedIndexChanged -= cboCenterNm_SelectedIndexChanged;
            }
            _cboCenterNm = value;
            if (_cboCenterNm != null)
            {
                _cboCenterNm.SelectedIndexChanged += cboCenterNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboBuseCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBuseCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboBuseCd = value;
        }
    }

    private ComboBox cboBuseNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBuseNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBuseNm != null)
            {
                _cboBuseNm.SelectedIndexChanged -= cboBuseNm_SelectedIndexChanged;
            }
            _cboBuseNm = value;
            if (_cboBuseNm != null)
            {
                _cboBuseNm.SelectedIndexChanged += cboBuseNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboSaCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSaCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSaCd = value;
        }
    }

    private ComboBox cboSaNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSaNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSaNm != null)
            {
                _cboSaNm.SelectedIndexChanged -= cboSaNm_SelectedIndexChanged;
            }
            _cboSaNm = value;
            if (_cboSaNm != null)
            {
                _cboSaNm.SelectedIndexChanged += cboSaNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboGroupCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGroupCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboGroupCd = value;
        }
    }

    private ComboBox cboGroupNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGroupNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboGroupNm != null)
            {
                _cboGroupNm.SelectedIndexChanged -= cboGroupNm_SelectedIndexChanged;
            }
            _cboGroupNm = value;
            if (_cboGroupNm != null)
            {
                _cboGroupNm.SelectedIndexChanged += cboGroupNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboStop
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboStop;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboStop = value;
        }
    }

    private ComboBox cboCarCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCarCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCarCd = value;
        }
    }

    private ComboBox cboCarNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCarNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboCarNm != null)
            {
                _cboCarNm.SelectedIndexChanged -= cboCarNm_SelectedIndexChanged;
            }
            _cboCarNm = value;
            if (_cboCarNm != null)
            {
                _cboCarNm.SelectedIndexChanged += cboCarNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboVat
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboVat;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboVat = value;
        }
    }

    private ComboBox cboDANWI
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboDANWI;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboDANWI = value;
        }
    }

    private TextBox cboBonCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBonCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboBonCd = value;
        }
    }

    private TextBox txtBonNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtBonNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtBonNm = value;
        }
    }
}

using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data.Common;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0030 : Form
{
    private TextBox txtSaUpCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtSaUpCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtSaUpCd = value;
        }
    }

    private TextBox txtSaUpNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtSaUpNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtSaUpNm = value;
        }
    }

    private ComboBox cboOrGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboOrGb;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboOrGb = value;
        }
    }

    private ComboBox cboSuGbCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSuGbCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSuGbCd = value;
        }
    }

    private ComboBox cboSuGbNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSuGbNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSuGbNm != null)
            {
                _cboSuGbNm.SelectedIndexChanged -= cboSuGbNm_SelectedIndexChanged;
            }
            _cboSuGbNm = value;
            if (_cboSuGbNm != null)
            {
                _cboSuGbNm.SelectedIndexChanged += cboSuGbNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboTeamCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboTeamCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboTeamCd = value;
        }
    }

    private ComboBox cboTeamNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboTeamNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboTeamNm != null)
            {
                _cboTeamNm.SelectedIndexChanged -= cboTeamNm_SelectedIndexChanged;
            }
            _cboTeamNm = value;
            if (_cboTeamNm != null)
            {
                _cboTeamNm.SelectedIndexChanged += cboTeamNm_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboCustType
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCustType;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCustType = value;
        }
    }

    private ComboBox cboCustUpte
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboCustUpte;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboCustUpte = value;
        }
    }

    private ComboBox cboSMS
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSMS;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSMS = value;
        }
    }

    private ComboBox cboPoint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboPoint;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboPoint = value;
        }
    }

    private ComboBox cboPass
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboPass;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboPass = value;
        }
    }

    private ComboBox cboMiSu
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboMiSu;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboMiSu = value;
        }
    }

    private ComboBox cboJogunCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboJogunCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboJogunCd = value;
        }
    }

    private ComboBox cboJogun
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboJogun;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboJogun != null)
            {
                _cboJogun.SelectedIndexChanged -= cboJogun_SelectedIndexChanged;
            }
            _cboJogun = value;
            if (_cboJogun != null)
            {
                _cboJogun.SelectedIndexChanged += cboJogun_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboGCodeCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGCodeCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboGCodeCd = value;
        }
    }

    private ComboBox cboGCode
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboGCode;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboGCode != null)
            {
                _cboGCode.SelectedIndexChanged -= cboGCode_SelectedIndexChanged;
            }
            _cboGCode = value;
            if (_cboGCode != null)
            {
                _cboGCode.SelectedIndexChanged += cboGCode_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboWayCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboWayCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboWayCd = value;
        }
    }

    private ComboBox cboWay
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboWay;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboWay != null)
            {
                _cboWay.SelectedIndexChanged -= cboWay_SelectedIndexChanged;
            }
            _cboWay = value;
            if (_cboWay != null)
            {
                _cboWay.SelectedIndexChanged += cboWay_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboBankCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBankCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboBankCd = value;
        }
    }

    private ComboBox cboBank
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBank;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBank != null)
            {
                _cboBank.SelectedIndexChanged -= cboBank_SelectedIndexChanged;
            }
            _cboBank = value;
            if (_cboBank != null)
            {
                _cboBank.SelectedIndexChanged += cboBank_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboMYUNG2
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboMYUNG2;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboMYUNG2 = value;
        }
    }

    private Button btnOrderSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnOrderSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnOrderSearch != null)
            {
                _btnOrderSearch.Click -= btnOrderSearch_Click;
            }
            _btnOrderSearch = value;
            if (_btnOrderSearch != null)
            {
                _btnOrderSearch.Click += btnOrderSearch_Click;
            }
        }
    }

    private Button btnOrderSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnOrderSave;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnOrderSave != null)
            {
                _btnOrderSave.Click -= btnOrderSave_Click;
            }
            _btnOrderSave = value;
            if (_btnOrderSave != null)
            {
                _btnOrderSave.Click += btnOrderSave_Click;
            }
        }
    }

    private ComboBox cboOrderCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboOrderCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboOrderCd = value;
        }
    }

    private ComboBox cboOrderNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboOrderNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboOrderNm != null)
            {
                _cboOrderNm.SelectedIndexChanged -= cboOrderNm_SelectedIndexChanged;
            }
            _cboOrderNm = value;
            if (_cboOrderNm != null)
            {
                _cboOrderNm.SelectedIndexChanged += cboOrderNm_SelectedIndexChanged;
            }
        }
    }

    private void txtTelno1_Leave(object? s, EventArgs e)
    {
        txtTelno1.Text = PhoneFormatter.Format(txtTelno1.Text);
    }

    private void txtFaxNo_Leave(object? s, EventArgs e)
    {
        txtFaxNo.Text = PhoneFormatter.Format(txtFaxNo.Text);
    }

    private void txtTelno2_Leave(object? s, EventArgs e)
    {
        txtTelno2.Text = PhoneFormatter.Format(txtTelno2.Text);
    }

    private void cboFrnNm_SelectedIndexChanged(object? s, EventArgs e)
    {
        SyncComboIndex(cboFrnNm, cboFrnCd);
    }

    private void cboGumaeNm_SelectedIndexChanged(object? s, EventArgs e)
    {
        SyncComboIndex(cboGumaeNm, cboGumaeCd);
    }

    private void btnZip1_Click(object? s, EventArgs e)
    {
        OpenAddrSearch(txtZip1, txtAddr11, txtAddr12, txtAddr11.Text.Trim());
    }

    private void btnZip2_Click(object? s, EventArgs e)
    {
        OpenAddrSearch(txtZip2, txtAddr21, txtAddr22, txtAddr21.Text.Trim());
    }

    private class SaupSearchRow
    {
        public string? code_000 { get; set; }

        public string? sangho_000 { get; set; }

        public SaupSearchRow()
        {
        }
    }

    private sealed class LayoutScope
    {
        public int lblH;

        public frmDN0030 owner;

        public LayoutScope()
        {
        }

        internal void SetLabel(Label lb, string txt, int x, int y, int w)
        {
            lb.Text = txt;
            lb.AutoSize = false;
            lb.TextAlign = ContentAlignment.MiddleCenter;
            lb.Font = new Font("굴림", 10f, FontStyle.Bold);
            lb.Location = new Point(x, y);
            lb.Size = new Size(w, lblH);
        }

        internal void cboSearchFrnNm_SelectedIndexChanged(object? s, EventArgs e)
        {
            SyncComboIndex(owner.cboSearchFrnNm, owner.cboSearchFrnCd);
        }

        internal void btnSearch_Click(object? s2, EventArgs e2)
        {
            owner.ProSearch();
        }
    }
}

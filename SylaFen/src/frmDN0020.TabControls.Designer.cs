using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0020 : Form
{
    private Button btnDangaSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDangaSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDangaSearch != null)
            {
                _btnDangaSearch.Click -= btnDangaSearch_Click;
            }

            _btnDangaSearch = value;
            if (_btnDangaSearch != null)
            {
                _btnDangaSearch.Click += btnDangaSearch_Click;
            }
        }
    }

    private Button btnDangaSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDangaSave;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDangaSave != null)
            {
                _btnDangaSave.Click -= btnDangaSave_Click;
            }

            _btnDangaSave = value;
            if (_btnDangaSave != null)
            {
                _btnDangaSave.Click += btnDangaSave_Click;
            }
        }
    }

    private Button btnDangaIlgwal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDangaIlgwal;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDangaIlgwal != null)
            {
                _btnDangaIlgwal.Click -= btnDangaIlgwal_Click;
            }

            _btnDangaIlgwal = value;
            if (_btnDangaIlgwal != null)
            {
                _btnDangaIlgwal.Click += btnDangaIlgwal_Click;
            }
        }
    }

    private ComboBox cboSearchLotCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchLotCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchLotCd = value;
        }
    }

    private ComboBox cboSearchLotNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchLotNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchLotNm = value;
        }
    }

    private ComboBox cboSvDsCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSvDsCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSvDsCd = value;
        }
    }

    private ComboBox cboSvDsNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSvDsNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSvDsNm = value;
        }
    }

    private Button btnDsSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDsSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDsSearch != null)
            {
                _btnDsSearch.Click -= btnDsSearch_Click;
            }

            _btnDsSearch = value;
            if (_btnDsSearch != null)
            {
                _btnDsSearch.Click += btnDsSearch_Click;
            }
        }
    }

    private Button btnDsAll
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDsAll;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDsAll != null)
            {
                _btnDsAll.Click -= btnDsAll_Click;
            }

            _btnDsAll = value;
            if (_btnDsAll != null)
            {
                _btnDsAll.Click += btnDsAll_Click;
            }
        }
    }

    private Button btnDsRev
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDsRev;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDsRev != null)
            {
                _btnDsRev.Click -= btnDsRev_Click;
            }

            _btnDsRev = value;
            if (_btnDsRev != null)
            {
                _btnDsRev.Click += btnDsRev_Click;
            }
        }
    }

    private Button btnDsClear
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDsClear;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDsClear != null)
            {
                _btnDsClear.Click -= btnDsClear_Click;
            }

            _btnDsClear = value;
            if (_btnDsClear != null)
            {
                _btnDsClear.Click += btnDsClear_Click;
            }
        }
    }

    private Button btnDsIlgwal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDsIlgwal;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDsIlgwal != null)
            {
                _btnDsIlgwal.Click -= btnDsIlgwal_Click;
            }

            _btnDsIlgwal = value;
            if (_btnDsIlgwal != null)
            {
                _btnDsIlgwal.Click += btnDsIlgwal_Click;
            }
        }
    }

    private Button btnDsSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDsSave;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDsSave != null)
            {
                _btnDsSave.Click -= btnDsSave_Click;
            }

            _btnDsSave = value;
            if (_btnDsSave != null)
            {
                _btnDsSave.Click += btnDsSave_Click;
            }
        }
    }

    private ComboBox cboSearchLotCd1
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchLotCd1;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchLotCd1 = value;
        }
    }

    private ComboBox cboSearchLotNm1
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchLotNm1;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchLotNm1 = value;
        }
    }

    private ComboBox cboSearchLotCd2
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchLotCd2;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchLotCd2 = value;
        }
    }

    private ComboBox cboSearchLotNm2
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboSearchLotNm2;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboSearchLotNm2 = value;
        }
    }

    private Button btnLotSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnLotSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLotSearch != null)
            {
                _btnLotSearch.Click -= btnLotSearch_Click;
            }

            _btnLotSearch = value;
            if (_btnLotSearch != null)
            {
                _btnLotSearch.Click += btnLotSearch_Click;
            }
        }
    }

    private Button btnLotAll
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnLotAll;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLotAll != null)
            {
                _btnLotAll.Click -= btnLotAll_Click;
            }

            _btnLotAll = value;
            if (_btnLotAll != null)
            {
                _btnLotAll.Click += btnLotAll_Click;
            }
        }
    }

    private Button btnLotRev
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnLotRev;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLotRev != null)
            {
                _btnLotRev.Click -= btnLotRev_Click;
            }

            _btnLotRev = value;
            if (_btnLotRev != null)
            {
                _btnLotRev.Click += btnLotRev_Click;
            }
        }
    }

    private Button btnLotClear
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnLotClear;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLotClear != null)
            {
                _btnLotClear.Click -= btnLotClear_Click;
            }

            _btnLotClear = value;
            if (_btnLotClear != null)
            {
                _btnLotClear.Click += btnLotClear_Click;
            }
        }
    }

    private Button btnLotIlgwal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnLotIlgwal;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLotIlgwal != null)
            {
                _btnLotIlgwal.Click -= btnLotIlgwal_Click;
            }

            _btnLotIlgwal = value;
            if (_btnLotIlgwal != null)
            {
                _btnLotIlgwal.Click += btnLotIlgwal_Click;
            }
        }
    }

    private Button btnLotSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnLotSave;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLotSave != null)
            {
                _btnLotSave.Click -= btnLotSave_Click;
            }

            _btnLotSave = value;
            if (_btnLotSave != null)
            {
                _btnLotSave.Click += btnLotSave_Click;
            }
        }
    }
}

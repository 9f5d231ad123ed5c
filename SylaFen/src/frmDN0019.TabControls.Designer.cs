using ClosedXML.Excel;
using ExcelDataReader;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0019 : Form
{
	/// <summary>
	/// Each control is wrapped in a property whose accessors carry MethodImplOptions.Synchronized,
	/// so a get or set on one instance locks that form object. Two threads can never both be inside
	/// any of these accessors at once on the same form. The combo box properties only store the
	/// field and attach no handlers.
	/// </summary>
	private ComboBox cboDsLotCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDsLotCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboDsLotCd = value;
		}
	}

	private ComboBox cboDsLotNm
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDsLotNm;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboDsLotNm = value;
		}
	}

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
			// The old button's Click handler is removed before the field is replaced. Without
			// this, swapping in a new button would leave the old one still calling
			// btnDangaSearch_Click. Assigning the same button twice would then leave it with two
			// subscriptions, so one click would run the search twice.
			if (_btnDangaSearch != null)
			{
				_btnDangaSearch.Click -= btnDangaSearch_Click;
			}
			// Setting null is allowed. It detaches the handler from the current button and leaves
			// the field empty, and the second null check then skips wiring.
			_btnDangaSearch = value;
			// The handler is attached only after the field holds the new value, so the button
			// being wired is always the one the property returns.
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
			// Same detach-then-attach rule as the search button: the save handler stays on exactly
			// one button, once, whatever is assigned here.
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
			// Same rule for the bulk-apply button. A duplicate subscription here would apply the
			// price to the rows twice per click.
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
			// The supplier-tab buttons follow the same swap pattern, each bound to its own
			// handler. Replacing one button never affects the handlers of the others.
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

	/// <summary>
	/// The numbered lot combo boxes are plain pass-through properties. Unlike the buttons,
	/// assigning a new control wires no events.
	/// </summary>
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
			// The lot-tab buttons use the same swap pattern as the supplier-tab buttons, with one
			// handler per button and at most one subscription each.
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

	/// <summary>
	/// Eight fixed column names, held in a static readonly array shared by every instance of the
	/// form. The array reference cannot be reassigned, but its elements can still be overwritten,
	/// and any such change is seen by all open forms. Code that indexes it must stay within 0 to 7.
	/// </summary>
	private static readonly string[] OldCols = new string[8] { "oldeagaa_020", "oldeagab_020", "oldeagac_020", "oldeagad_020", "oldeagae_020", "oldeagaf_020", "oldeagag_020", "oldeagah_020" };
}

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public partial class frmDN0020B : Form
    {
        /// <summary>
        /// The wrapper binds cboPNm1_SelectedIndexChanged to whichever ComboBox the property holds.
        /// Code that assigns the backing field directly skips the detach and attach steps and
        /// leaves the event wiring stale.
        /// </summary>
        private ComboBox cboPNm1
        {
            // MethodImplOptions.Synchronized locks on the form instance for every getter and
            // setter here. A read can therefore never see the field halfway through the detach,
            // assign and attach sequence. It also means these accessors contend with any other
            // code that locks on this form.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboPNm1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Taking the handler into a local once means the same method group is removed from
                // the old control and added to the new one. Delegate equality compares target and
                // method, so the removal matches the earlier subscription.
                EventHandler value2 = cboPNm1_SelectedIndexChanged;
                // The old control is detached before the field is overwritten. Without this, a
                // control swapped out at runtime would still raise SelectedIndexChanged into this
                // form, and the handler would run for a control the form no longer refers to.
                if (_cboPNm1 != null)
                {
                    _cboPNm1.SelectedIndexChanged -= value2;
                }
                // The field is replaced between the detach and the attach. Assigning the same
                // control again therefore removes and re-adds the handler, so it stays subscribed
                // exactly once. Assigning null leaves the field empty with no handler attached.
                _cboPNm1 = value;
                // Only a non-null control is subscribed. Adding a handler to a null reference
                // would throw.
                if (_cboPNm1 != null)
                {
                    _cboPNm1.SelectedIndexChanged += value2;
                }
            }
        }
        /// <summary>
        /// The setter attaches no event handler. Putting a different control here changes only the
        /// reference, and no handler follows it.
        /// </summary>
        private ComboBox cboPCd2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboPCd2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboPCd2 = value;
            }
        }
        /// <summary>
        /// This follows the same detach-then-attach rule as cboPNm1, for
        /// cboPNm2_SelectedIndexChanged. Selecting a name in this list goes through that handler
        /// only while the current control is the one subscribed.
        /// </summary>
        private ComboBox cboPNm2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboPNm2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = cboPNm2_SelectedIndexChanged;
                if (_cboPNm2 != null)
                {
                    _cboPNm2.SelectedIndexChanged -= value2;
                }
                _cboPNm2 = value;
                if (_cboPNm2 != null)
                {
                    _cboPNm2.SelectedIndexChanged += value2;
                }
            }
        }
        /// <summary>
        /// This is a plain pass-through with no event wiring. Any reaction to a change of this
        /// box's selection has to be attached elsewhere.
        /// </summary>
        private ComboBox cboLotCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboLotCd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboLotCd = value;
            }
        }
        /// <summary>
        /// A new ComboBox assigned here picks up cboLotNm_SelectedIndexChanged, and the previous
        /// one loses it. The handler stays tied to whichever control the property currently holds.
        /// </summary>
        private ComboBox cboLotNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboLotNm;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = cboLotNm_SelectedIndexChanged;
                if (_cboLotNm != null)
                {
                    _cboLotNm.SelectedIndexChanged -= value2;
                }
                _cboLotNm = value;
                if (_cboLotNm != null)
                {
                    _cboLotNm.SelectedIndexChanged += value2;
                }
            }
        }
        private ComboBox cboLife
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboLife;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboLife = value;
            }
        }
        private ComboBox cboPojang
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboPojang;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboPojang = value;
            }
        }
        private ComboBox cboKeepway1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboKeepway1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboKeepway1 = value;
            }
        }
        private ComboBox cboKeepway2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboKeepway2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboKeepway2 = value;
            }
        }
        private ComboBox cboCalcul
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboCalcul;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboCalcul = value;
            }
        }
        private ComboBox cboDanGb
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboDanGb;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboDanGb = value;
            }
        }
        /// <summary>
        /// The Click handler moves with the control. A replaced button stops triggering
        /// btnBoxBar_Click, so a stale button cannot start a print for this form.
        /// </summary>
        private Button btnBoxBar
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnBoxBar;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnBoxBar_Click;
                if (_btnBoxBar != null)
                {
                    _btnBoxBar.Click -= value2;
                }
                _btnBoxBar = value;
                if (_btnBoxBar != null)
                {
                    _btnBoxBar.Click += value2;
                }
            }
        }
        /// <summary>
        /// This uses the same Click rebinding as btnBoxBar, here for btnEaBar_Click.
        /// </summary>
        private Button btnEaBar
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnEaBar;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnEaBar_Click;
                if (_btnEaBar != null)
                {
                    _btnEaBar.Click -= value2;
                }
                _btnEaBar = value;
                if (_btnEaBar != null)
                {
                    _btnEaBar.Click += value2;
                }
            }
        }
        /// <summary>
        /// These lot selectors have no event wiring, so changing their selection triggers nothing
        /// through this property.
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
        /// <summary>
        /// The Click rebinding keeps btnDangaSearch_Click attached only to the current button, so
        /// one click runs exactly one search.
        /// </summary>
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
                EventHandler value2 = btnDangaSearch_Click;
                if (_btnDangaSearch != null)
                {
                    _btnDangaSearch.Click -= value2;
                }
                _btnDangaSearch = value;
                if (_btnDangaSearch != null)
                {
                    _btnDangaSearch.Click += value2;
                }
            }
        }
        /// <summary>
        /// The handler is re-subscribed only after the old button is detached. Reassigning the
        /// property therefore cannot stack handlers and run btnDangaSave_Click twice for one click.
        /// </summary>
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
                EventHandler value2 = btnDangaSave_Click;
                if (_btnDangaSave != null)
                {
                    _btnDangaSave.Click -= value2;
                }
                _btnDangaSave = value;
                if (_btnDangaSave != null)
                {
                    _btnDangaSave.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnDangaIlgwal_Click.
        /// </summary>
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
                EventHandler value2 = btnDangaIlgwal_Click;
                if (_btnDangaIlgwal != null)
                {
                    _btnDangaIlgwal.Click -= value2;
                }
                _btnDangaIlgwal = value;
                if (_btnDangaIlgwal != null)
                {
                    _btnDangaIlgwal.Click += value2;
                }
            }
        }
        /// <summary>
        /// These search selectors hold the value only. Nothing in the setter reacts to a change.
        /// </summary>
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
        /// <summary>
        /// This is a plain pass-through. The setter wires no event for this selector.
        /// </summary>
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
        /// <summary>
        /// The Click rebinding ties btnDsSearch_Click to the current button only.
        /// </summary>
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
                EventHandler value2 = btnDsSearch_Click;
                if (_btnDsSearch != null)
                {
                    _btnDsSearch.Click -= value2;
                }
                _btnDsSearch = value;
                if (_btnDsSearch != null)
                {
                    _btnDsSearch.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnDsAll_Click.
        /// </summary>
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
                EventHandler value2 = btnDsAll_Click;
                if (_btnDsAll != null)
                {
                    _btnDsAll.Click -= value2;
                }
                _btnDsAll = value;
                if (_btnDsAll != null)
                {
                    _btnDsAll.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnDsRev_Click.
        /// </summary>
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
                EventHandler value2 = btnDsRev_Click;
                if (_btnDsRev != null)
                {
                    _btnDsRev.Click -= value2;
                }
                _btnDsRev = value;
                if (_btnDsRev != null)
                {
                    _btnDsRev.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnDsClear_Click.
        /// </summary>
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
                EventHandler value2 = btnDsClear_Click;
                if (_btnDsClear != null)
                {
                    _btnDsClear.Click -= value2;
                }
                _btnDsClear = value;
                if (_btnDsClear != null)
                {
                    _btnDsClear.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnDsIlgwal_Click.
        /// </summary>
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
                EventHandler value2 = btnDsIlgwal_Click;
                if (_btnDsIlgwal != null)
                {
                    _btnDsIlgwal.Click -= value2;
                }
                _btnDsIlgwal = value;
                if (_btnDsIlgwal != null)
                {
                    _btnDsIlgwal.Click += value2;
                }
            }
        }
        /// <summary>
        /// The detach before the attach keeps btnDsSave_Click from being subscribed twice when the
        /// same button is assigned again.
        /// </summary>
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
                EventHandler value2 = btnDsSave_Click;
                if (_btnDsSave != null)
                {
                    _btnDsSave.Click -= value2;
                }
                _btnDsSave = value;
                if (_btnDsSave != null)
                {
                    _btnDsSave.Click += value2;
                }
            }
        }
        /// <summary>
        /// These selectors hold the value only. The setter adds no event wiring.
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
        /// <summary>
        /// The Click rebinding keeps btnLotSearch_Click tied to the current button only.
        /// </summary>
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
                EventHandler value2 = btnLotSearch_Click;
                if (_btnLotSearch != null)
                {
                    _btnLotSearch.Click -= value2;
                }
                _btnLotSearch = value;
                if (_btnLotSearch != null)
                {
                    _btnLotSearch.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnLotAll_Click.
        /// </summary>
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
                EventHandler value2 = btnLotAll_Click;
                if (_btnLotAll != null)
                {
                    _btnLotAll.Click -= value2;
                }
                _btnLotAll = value;
                if (_btnLotAll != null)
                {
                    _btnLotAll.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnLotRev_Click.
        /// </summary>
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
                EventHandler value2 = btnLotRev_Click;
                if (_btnLotRev != null)
                {
                    _btnLotRev.Click -= value2;
                }
                _btnLotRev = value;
                if (_btnLotRev != null)
                {
                    _btnLotRev.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnLotClear_Click.
        /// </summary>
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
                EventHandler value2 = btnLotClear_Click;
                if (_btnLotClear != null)
                {
                    _btnLotClear.Click -= value2;
                }
                _btnLotClear = value;
                if (_btnLotClear != null)
                {
                    _btnLotClear.Click += value2;
                }
            }
        }
        /// <summary>
        /// The same detach-then-attach rule applies here to btnLotIlgwal_Click.
        /// </summary>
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
                EventHandler value2 = btnLotIlgwal_Click;
                if (_btnLotIlgwal != null)
                {
                    _btnLotIlgwal.Click -= value2;
                }
                _btnLotIlgwal = value;
                if (_btnLotIlgwal != null)
                {
                    _btnLotIlgwal.Click += value2;
                }
            }
        }
        /// <summary>
        /// The detach before the attach keeps btnLotSave_Click from being subscribed twice when the
        /// same button is assigned again.
        /// </summary>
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
                EventHandler value2 = btnLotSave_Click;
                if (_btnLotSave != null)
                {
                    _btnLotSave.Click -= value2;
                }
                _btnLotSave = value;
                if (_btnLotSave != null)
                {
                    _btnLotSave.Click += value2;
                }
            }
        }
    }
}

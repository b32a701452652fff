/*
 * Holds the state of an advanced machine search form and exposes it as bindable properties,
 * raising change notifications by property name so the bound view updates. InitData loads the
 * picker lists asynchronously through Sw2MachineSearchInfoService. Each picker has a checked flag:
 * it is toggled on when the picker opens and toggled again from its close callback and its
 * selection handler. OnSizeAllocated closes any picker whose flag is set. The search and reset
 * buttons raise SearchClicked and ResetSearchClicked for the host page, after the reset button
 * clears every condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using RComboboxList = CyvoBex.Pages.UC.RComboboxList;

namespace CyvoBex.Pages.UC
{
	public partial class Sw2AdvMachineSearchBox : UCBase
	{
		/// <summary>
		/// Static, so the last height allocated to any instance is shared by all instances; it is
		/// passed to every ShowModal call.
		/// </summary>
		private static double screenHeight;


		private bool _excavatorChecked;

		private bool _roadMachineChecked;

		private bool _cbxMachineTypeSelectorChecked;

		private string _customerName;

		private bool _cbxOrgChecked;

		private bool _isFavorite;

		private bool _isTemporarily;

		private bool _isAtrUnapproved;

		private bool _isSurveyInputed;

		private DateTime? _deliveryDateFrom;

		private DateTime? _deliveryDateTo;

		private string _improvementWorkFlg;

		private RComboboxList _machineTypeCombobox;

		private RComboboxModel _machineTypeSelectedItem;

		private RComboboxList _orgCombobox;

		private RComboboxModel _orgSelectedItem;

		private RComboboxList _machineStatusCombobox;

		private RComboboxModel _machineStatusSelectedItem;

		private bool _cbxManagementStatusChecked;

		/// <summary>
		/// These two flags start as true, while ResetConditionSearch sets both to false rather than
		/// back to this initial value.
		/// </summary>
		private bool _isSoltezoNo = true;
		private bool _isPinNo = true;

		private Sw2MachineSearchInfoService sw2Svc;

		public event EventHandler SearchClicked;

		public event EventHandler ResetSearchClicked;

		public Sw2AdvMachineSearchBox()
		{
			improvementWorkFlg = "0";
			// The binding context is set before InitializeComponent, so bindings created from the
			// markup resolve against this instance's properties from the start.
			BindingContext = this;
			InitializeComponent();
			ScrollViewAvd.Scrolled += ScrollViewAvd_Scrolled;

		}

		/// <summary>
		/// Records the scroll offsets so that each picker's ShowModal call receives the current
		/// scroll position of the form.
		/// </summary>
		private void ScrollViewAvd_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
		{
			ScrollPositionX = e.ScrollX;
			ScrollPositionY = e.ScrollY;
		}

		public double ScrollPositionX { get; set; }
		public double ScrollPositionY { get; set; }

		/// <summary>
		/// The height is stored even when the width is -1, but the picker-closing step is skipped
		/// in that case; otherwise any picker whose checked flag is set is closed on every size
		/// change.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			screenHeight = height;
			if (width == -1)
			{
				return;
			}

			if (cbxMachineTypeSelectorChecked)
			{
				machineTypeCombobox.Close();
			}

			if (cbxOrgChecked)
			{
				orgCombobox.Close();
			}


			if (cbxManagementStatusChecked)
			{
				machineStatusCombobox.Close();
			}
		}

		public bool isSoltezoNo
		{
			get
			{
				return _isSoltezoNo;
			}
			set
			{
				_isSoltezoNo = value;
				OnPropertyChanged("isSoltezoNo");
			}
		}

		public bool isPinNo
		{
			get
			{
				return _isPinNo;
			}
			set
			{
				_isPinNo = value;
				OnPropertyChanged("isPinNo");
			}
		}

		public bool excavatorChecked
		{
			get
			{
				return _excavatorChecked;
			}
			set
			{
				_excavatorChecked = value;
				OnPropertyChanged("excavatorChecked");
			}
		}

		public bool roadMachineChecked
		{
			get
			{
				return _roadMachineChecked;
			}
			set
			{
				_roadMachineChecked = value;
				OnPropertyChanged("roadMachineChecked");
			}
		}

		public bool cbxMachineTypeSelectorChecked
		{
			get
			{
				return _cbxMachineTypeSelectorChecked;
			}
			set
			{
				_cbxMachineTypeSelectorChecked = value;
				OnPropertyChanged("cbxMachineTypeSelectorChecked");
			}
		}

		public string customerName
		{
			get
			{
				return _customerName;
			}
			set
			{
				_customerName = value;
				OnPropertyChanged("customerName");
			}
		}


		public bool cbxOrgChecked
		{
			get
			{
				return _cbxOrgChecked;
			}
			set
			{
				_cbxOrgChecked = value;
				OnPropertyChanged("cbxOrgChecked");
			}
		}

		public bool isFavorite
		{
			get
			{
				return _isFavorite;
			}
			set
			{
				_isFavorite = value;
				OnPropertyChanged("isFavorite");
			}
		}

		public bool isTemporarily
		{
			get
			{
				return _isTemporarily;
			}
			set
			{
				_isTemporarily = value;
				OnPropertyChanged("isTemporarily");
			}
		}

		public bool isAtrUnapproved
		{
			get
			{
				return _isAtrUnapproved;
			}
			set
			{
				_isAtrUnapproved = value;
				OnPropertyChanged("isAtrUnapproved");
			}
		}

		public bool isSurveyInputed
		{
			get
			{
				return _isSurveyInputed;
			}
			set
			{
				_isSurveyInputed = value;
				OnPropertyChanged("isSurveyInputed");
			}
		}

		public DateTime? deliveryDateFrom
		{
			get
			{
				return _deliveryDateFrom;
			}
			set
			{
				_deliveryDateFrom = value;
				OnPropertyChanged("deliveryDateFrom");
			}
		}


		public DateTime? deliveryDateTo
		{
			get
			{
				return _deliveryDateTo;
			}
			set
			{
				_deliveryDateTo = value;
				OnPropertyChanged("deliveryDateTo");
			}
		}

		public string improvementWorkFlg
		{
			get
			{
				return _improvementWorkFlg;
			}
			set
			{
				_improvementWorkFlg = value;
				OnPropertyChanged("improvementWorkFlg");
			}
		}

		/// <summary>
		/// Created lazily on first access and never replaced, so one picker instance serves the
		/// whole life of the form; the two lists below follow the same pattern.
		/// </summary>
		public RComboboxList machineTypeCombobox
		{
			get
			{
				if (_machineTypeCombobox == null)
				{
					_machineTypeCombobox = new RComboboxList();
				}

				return _machineTypeCombobox;
			}
		}
		/// <summary>
		/// The getter never returns null: after a clear sets null, the next read creates an empty
		/// model, so reading .id in OpenMachineTypeSelector cannot hit a null reference; the other
		/// two selected-item properties behave the same way.
		/// </summary>
		public RComboboxModel machineTypeSelectedItem
		{
			get
			{
				if (_machineTypeSelectedItem == null)
				{
					_machineTypeSelectedItem = new RComboboxModel();
				}

				return _machineTypeSelectedItem;
			}
			set
			{
				_machineTypeSelectedItem = value;
				OnPropertyChanged("machineTypeSelectedItem");
			}
		}

		public RComboboxList orgCombobox
		{
			get
			{
				if (_orgCombobox == null)
				{
					_orgCombobox = new RComboboxList();
				}

				return _orgCombobox;
			}
		}

		public RComboboxModel orgSelectedItem
		{
			get
			{
				if (_orgSelectedItem == null)
				{
					_orgSelectedItem = new RComboboxModel();
				}

				return _orgSelectedItem;
			}
			set
			{
				_orgSelectedItem = value;
				OnPropertyChanged("orgSelectedItem");
			}
		}


		public RComboboxList machineStatusCombobox
		{
			get
			{
				if (_machineStatusCombobox == null)
				{
					_machineStatusCombobox = new RComboboxList();
				}

				return _machineStatusCombobox;
			}
		}

		public RComboboxModel machineStatusSelectedItem
		{
			get
			{
				if (_machineStatusSelectedItem == null)
				{
					_machineStatusSelectedItem = new RComboboxModel();
				}

				return _machineStatusSelectedItem;
			}
			set
			{
				_machineStatusSelectedItem = value;
				OnPropertyChanged("machineStatusSelectedItem");
			}
		}
		public bool cbxManagementStatusChecked
		{
			get
			{
				return _cbxManagementStatusChecked;
			}
			set
			{
				_cbxManagementStatusChecked = value;
				OnPropertyChanged("cbxManagementStatusChecked");
			}
		}
		/// <summary>
		/// These three lists stay null until InitData's callback fills them, so opening a picker
		/// earlier passes null data to ShowModal.
		/// </summary>
		public List<RComboboxModel> machineTypeData { get; set; }
		public List<RComboboxModel> orgData { get; set; }
		public List<RComboboxModel> machineStatusData { get; set; }
		/// <summary>
		/// Cancels any request still running before starting a new one, so calling this again
		/// leaves only the newest request in flight.
		/// </summary>
		public void InitData()
		{

			if (sw2Svc != null)
			{
				sw2Svc.Cancel();
			}

			sw2Svc = new Sw2MachineSearchInfoService();

			sw2Svc.getSearchInfo((sender, errorCode, data) =>
			{
				if (errorCode == ErrorCode.OK)
				{
					if (data != null)
					{
						// The `as` cast yields null when data is not a List<RComboboxModel>, which
						// clears the status list; the type and organisation lists are replaced
						// only when non-empty, otherwise the previous lists are kept.
						machineStatusData = data as List<RComboboxModel>;
					}
					if (sw2Svc.machineTypeList.Count > 0)
					{
						machineTypeData = sw2Svc.machineTypeList;
					}
					if (sw2Svc.orgList.Count > 0)
					{
						orgData = sw2Svc.orgList;
					}
				}
			}, sw2Svc.BuildParameters());
		}


		/// <summary>
		/// Has no checks and always returns true, so every search click raises SearchClicked.
		/// </summary>
		public bool ValidateSearchCondition()
		{
			return true;
		}

		/// <summary>
		/// Sets the selected items to null, so each is replaced by a fresh empty model on its next
		/// read, and restores the improvement flag to "0" as in the constructor.
		/// </summary>
		private void ResetConditionSearch()
		{
			deliveryDateFrom = null;
			deliveryDateTo = null;
			customerName = null;
			orgSelectedItem = null;
			excavatorChecked = false;
			roadMachineChecked = false;
			isFavorite = false;
			isAtrUnapproved = false;
			isSoltezoNo = false;
			isPinNo = false;
			isTemporarily = false;
			isSurveyInputed = false;

			machineTypeSelectedItem = null;
			machineStatusSelectedItem = null;

			improvementWorkFlg = "0";
		}

		private void ClearCalendarClicked(object sender, EventArgs e)
		{
			deliveryDateFrom = null;
			deliveryDateTo = null;
		}
		private void btnClearScmModelClicked(object sender, System.EventArgs e)
		{
			machineTypeSelectedItem = null;
		}

		private void btnClearCustomerNameClicked(object sender, System.EventArgs e)
		{
			customerName = null;
		}

		private void btnClearOrgClicked(object sender, System.EventArgs e)
		{
			orgSelectedItem = null;
		}

		/// <summary>
		/// Clears the conditions first, so ResetSearchClicked handlers see the emptied state; the
		/// event is raised with null event args.
		/// </summary>
		private void btnClearClicked(object sender, System.EventArgs e)
		{
			ResetConditionSearch();
			if (ResetSearchClicked != null)
			{
				ResetSearchClicked(this, null);
			}
		}

		private void btnSearchClicked(object sender, System.EventArgs e)
		{
			if (ValidateSearchCondition())
			{
				if (SearchClicked != null)
				{
					SearchClicked(this, e);
				}
			}
		}

		/// <summary>
		/// The flag is toggled before ShowModal runs; the close callback and
		/// MachineTypeSelectedEvent each toggle it again. For example, false becomes true on open,
		/// then one of those two paths sets it back to false.
		/// </summary>
		private void OpenMachineTypeSelector(Object sender, EventArgs args)
		{
			cbxMachineTypeSelectorChecked = !cbxMachineTypeSelectorChecked;
			machineTypeCombobox.ShowModal(grdMachineType, screenHeight, ScrollPositionX, ScrollPositionY, () =>
			{
				cbxMachineTypeSelectorChecked = !cbxMachineTypeSelectorChecked;
			}, RComboboxList.SelectOptions.SingleSelector, MachineTypeSelectedEvent, machineTypeData, machineTypeSelectedItem.id);
		}

		private void MachineTypeSelectedEvent(object sender, object rs)
		{
			cbxMachineTypeSelectorChecked = !cbxMachineTypeSelectorChecked;

			// The result is matched by comparing each item's id with rs.ToString(). First throws
			// when no id matches, so rs must name an id present in machineTypeData; a null result
			// clears the selection.
			machineTypeSelectedItem = rs != null ? machineTypeData.First(o => o.id.Equals(rs.ToString())) : null;
		}

		/// <summary>
		/// Follows the same toggle-and-show sequence as the machine type picker, using the
		/// organisation list and its current selection id.
		/// </summary>
		private void OpenOrgCombobox(Object sender, EventArgs args)
		{
			cbxOrgChecked = !cbxOrgChecked;
			orgCombobox.ShowModal(grdOrgCbx, screenHeight, ScrollPositionX, ScrollPositionY, () =>
			{
				cbxOrgChecked = !cbxOrgChecked;
			}, RComboboxList.SelectOptions.SingleSelector, OrgSelectedEvent, orgData, orgSelectedItem.id);
		}

		private void OrgSelectedEvent(object sender, object rs)
		{
			cbxOrgChecked = !cbxOrgChecked;

			// As with machine types, a non-null rs must match an id in orgData, or First throws.
			orgSelectedItem = rs != null ? orgData.First(o => o.id.Equals(rs.ToString())) : null;
		}


		/// <summary>
		/// Anchored to managementStatusStack and fed the status list loaded from the service
		/// callback's data argument.
		/// </summary>
		private void OpenManagementStatusCombobox(Object sender, EventArgs args)
		{
			cbxManagementStatusChecked = !cbxManagementStatusChecked;
			machineStatusCombobox.ShowModal(managementStatusStack, screenHeight, ScrollPositionX, ScrollPositionY, () =>
			{
				cbxManagementStatusChecked = !cbxManagementStatusChecked;
			}, RComboboxList.SelectOptions.SingleSelector, MachineStatusSelectedEvent, machineStatusData, machineStatusSelectedItem.id);
		}

		private void MachineStatusSelectedEvent(object sender, object rs)
		{
			cbxManagementStatusChecked = !cbxManagementStatusChecked;

			// A non-null rs must match an id in machineStatusData, or First throws; null clears
			// the status selection.
			machineStatusSelectedItem = rs != null ? machineStatusData.First(o => o.id.Equals(rs.ToString())) : null;
		}

		private void btnClearManagementStatusClicked(object sender, System.EventArgs args)
		{
			machineStatusSelectedItem = null;
		}
	}
}

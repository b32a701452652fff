/*
 * Code-behind for a machine search result list that shows machines, tracks favorite edits, and
 * opens detail, report, DTC and map pages for a chosen row. Row controls carry the machine's
 * serial number in their Tag, and SearchBySerialNumber resolves it against Machines before
 * navigating. DicFavorites holds a recorded flag per serial number, and HasFavoritesChanged
 * compares it with each machine's current FavoriteFlg to drive isChangeFavorites. Load-more
 * requests from lvData are re-raised as LoadMoreEvent, and saving favorites is left to
 * SaveFavorites subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using Plugin.Geolocator;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.MachineSearch
{
	[XamlFilePath("Pages/UC/MachineSearch/MachinesListView.xaml")]
	public partial class MachinesListView : UCBase
	{
		/// <summary>
		/// Set to the found machine only by the detail handler; the DTC, report and map handlers
		/// reset it to a new empty Machine.
		/// </summary>
		private Machine _machineGoDetail;

		public DataSorting _DataSorting;

		/// <summary>
		/// Keyed by machine serial number, matched against Machine.SerialNumber in
		/// HasFavoritesChanged.
		/// </summary>
		private Dictionary<double, bool> _DicFavorites;

		private bool _AllItemIsFavorites;

		private ObservableCollection<object> _Machines;

		public bool _isChangeFavorites = false;

		public Machine machineGoDetail
		{
			get
			{
				return _machineGoDetail;
			}
			set
			{
				_machineGoDetail = value;
			}
		}

		public bool isTwoLabel => false;

		public string SerialNumberHeader
		{
			get
			{
				switch (GlobalData.SearchSetting)
				{
				case GlobalData.SearchSettings.ManufacturerSN:
					return AppResources.MachineSearch_ManufacturerSN;
				case GlobalData.SearchSettings.CustomerManagementNo:
					return AppResources.MachineSearch_CustomerManagementNo;
				default:
					return "";
				}
			}
		}

		public event Action LoadMoreEvent;

		public event EventHandler SaveFavorites;

		public void HasFavoritesChanged()
		{
			// Machines missing from DicFavorites are ignored. Example: DicFavorites {1001: false}
			// with machine 1001 now flagged true gives true. Each item is cast to Machine.
			isChangeFavorites = Machines.Any((object o) => DicFavorites.ContainsKey(((Machine)o).SerialNumber) && ((Machine)o).FavoriteFlg != DicFavorites[((Machine)o).SerialNumber]);
		}

		public MachinesListView()
		{
			// Sorting starts on SerialNumber with three allowed keys. SortChanged re-raises
			// DataSorting so bindings refresh even though the instance stays the same.
			DataSorting = new DataSorting("SerialNumber", new List<string> { "SerialNumber", "LatestLocation", "HourMeter" });
			DataSorting.SortChanged += delegate
			{
				OnPropertyChanged("DataSorting");
			};
			base.BindingContext = this;
			InitializeComponent();
			// lvData is created by InitializeComponent, so this subscription has to follow it.
			lvData.LoadMoreEvent += LvData_LoadMoreEvent;
		}

		public DataSorting DataSorting
		{
			get
			{
				return _DataSorting;
			}
			set
			{
				_DataSorting = value;
				OnPropertyChanged("DataSorting");
			}
		}

		public string WarningCode { get; set; }

		public DateTime? WarningDateFrom { get; set; }

		public DateTime? WarningDateTo { get; set; }

		public Dictionary<double, bool> DicFavorites
		{
			get
			{
				// Created lazily, so the getter never returns null.
				if (_DicFavorites == null)
				{
					_DicFavorites = new Dictionary<double, bool>();
				}
				return _DicFavorites;
			}
			set
			{
				_DicFavorites = value;
				// Only an empty dictionary clears the change flag; a non-empty one leaves
				// isChangeFavorites as it was until HasFavoritesChanged runs.
				if (value.Count == 0)
				{
					isChangeFavorites = false;
					OnPropertyChanged("isChangeFavorites");
				}
			}
		}

		public bool AllItemIsFavorites
		{
			get
			{
				return _AllItemIsFavorites;
			}
			set
			{
				// Overwrites every machine's flag but does not recompute isChangeFavorites;
				// btnFavoritesClicked calls HasFavoritesChanged afterwards.
				_AllItemIsFavorites = value;
				foreach (object machine in Machines)
				{
					((Machine)machine).FavoriteFlg = value;
				}
				OnPropertyChanged("AllItemIsFavorites");
			}
		}

		public ObservableCollection<object> Machines
		{
			get
			{
				if (_Machines == null)
				{
					_Machines = new ObservableCollection<object>();
				}
				return _Machines;
			}
			set
			{
				_Machines = value;
				OnPropertyChanged("Machines");
				// Replacing the collection also hands it to the list control; adding items to the
				// existing collection does not pass through this setter.
				lvData.DataItemsSource = _Machines;
			}
		}

		public RListViewX ListViewController => lvData;

		public bool isChangeFavorites
		{
			get
			{
				return _isChangeFavorites;
			}
			set
			{
				_isChangeFavorites = value;
				OnPropertyChanged("isChangeFavorites");
			}
		}

		private Machine SearchBySerialNumber(double serialNumber)
		{
			Machine result = null;
			// The loop keeps going after a match, so with duplicate serial numbers the last one
			// wins; null when none match.
			foreach (Machine machine in Machines)
			{
				if (serialNumber.Equals(machine.SerialNumber))
				{
					result = machine;
				}
			}
			return result;
		}

		private void LvData_LoadMoreEvent()
		{
			if (this.LoadMoreEvent != null)
			{
				this.LoadMoreEvent();
			}
		}

		private void btnDTCClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "GotoDTCSearch");
			machineGoDetail = new Machine();
			RImageButton rImageButton = sender as RImageButton;
			// Tag must hold a boxed double for this unboxing to succeed.
			Machine machine = SearchBySerialNumber((double)rImageButton.Tag);
			if (machine != null)
			{
				// Current warning filters are copied onto the machine so the DTC page receives
				// them with it.
				machine.SearchWarningCode = WarningCode;
				machine.SearchWarningDateFrom = WarningDateFrom;
				machine.SearchWarningDateTo = WarningDateTo;
				MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
			}
		}

		private void btnReportClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "GotoReport");
			machineGoDetail = new Machine();
			RButton button = sender as RButton;
			Machine machine = SearchBySerialNumber((double)button.Tag);
			if (machine != null)
			{
				MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
			}
		}

		private void btnDetailClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "GotoDetail");
			RLabel rLabel = sender as RLabel;
			Machine machine = SearchBySerialNumber((double)rLabel.Tag);
			if (machine != null)
			{
				machineGoDetail = machine;
				// Navigation is posted to the main thread.
				Device.BeginInvokeOnMainThread(delegate
				{
					MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
				});
			}
		}

		private void btnMapClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "GotoMap");
			machineGoDetail = new Machine();
			RLabel rLabel = sender as RLabel;
			Machine machine = SearchBySerialNumber((double)rLabel.Tag);
			if (machine == null)
			{
				return;
			}
			// A location counts as missing only when both IDO and Keido are zero.
			if (machine.IDO != 0 || machine.Keido != 0)
			{
				Device.BeginInvokeOnMainThread(delegate
				{
					MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, machine);
				});
			}
			else
			{
				MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
			}
		}

		private void btnFavoritesClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "btnFavoritesClicked");
			// Toggles in bulk: flags [true, false] become all true, while [true, true] become all
			// false, as does an empty list.
			AllItemIsFavorites = Machines.Any((object o) => !((Machine)o).FavoriteFlg);
			HasFavoritesChanged();
		}

		private void btnSaveFavoritesClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "btnSaveFavoritesClicked");
			if (this.SaveFavorites != null)
			{
				// Saving itself is done by the subscriber.
				this.SaveFavorites(this, new EventArgs());
			}
		}

		private void Handle_FavoritesTapped(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "Handle_FavoritesTapped");
			// The checkbox's own state is not read; the change is judged over the whole list.
			_ = (RCheckbox)sender;
			HasFavoritesChanged();
		}
	}
}

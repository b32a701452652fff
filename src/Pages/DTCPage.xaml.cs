/*
 * Searches for machines through a DTCList service and shows the results either as a map or as a
 * sortable, pageable list, swapping the two views inside the Root grid. Conditions come from a
 * simple search box and an advanced search box. LoadDataFromServer either builds a new parameter
 * dictionary, sometimes after getting a GPS position, or reuses LastSearchParameters, then passes
 * a callback to SearchMachines. That callback replaces or extends the Machines collection, which
 * the setter hands to both views, and updates the title, total count and visible view. Sort
 * changes and the list's load-more event both re-enter LoadDataFromServer through the saved
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Pages.UC.DTC;
using Plugin.Geolocator;
using System.Threading.Tasks;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
	public partial class DTCPage
	{
		public bool IsShowBottomBar
		{
			get
			{
				// True only when the top bar exists and is in grid mode; the getter raises no
				// change notice, so callers call OnPropertyChanged("IsShowBottomBar") after
				// changing the view type.
				return topBar != null ? topBar.ViewType == TopBar.ViewTypeValues.Grid : false;
			}
		}
		ObservableCollection<object> _Machines;
		public ObservableCollection<object> Machines
		{
			get
			{
				// Created on first read, so the getter never returns null and load-more can call
				// Add without a check.
				if (_Machines == null)
				{
					_Machines = new ObservableCollection<object>();
				}
				return _Machines;
			}
			set
			{
				_Machines = value;
				// Reads through the getter, so an assigned null reaches both views as a fresh
				// empty collection; the lazy getters also create either view if it does not exist
				// yet.
				MapView.Machines = Machines;
				ListView.Machines = Machines;

				OnPropertyChanged("Machines");
			}
		}
		MapView _MapView;
		MapView MapView
		{
			get
			{
				if (_MapView == null)
				{
					// Built once and not added to Root here; SwapContent inserts it. It spans rows
					// 0 to 3, uses grdRouteTop as its action bar, and shows the location dot
					// without the location button.
					_MapView = new MapView();
					Grid.SetRow(_MapView, 0);
					Grid.SetRowSpan(_MapView, 4);
					_MapView.HorizontalOptions = LayoutOptions.Fill;
					_MapView.VerticalOptions = LayoutOptions.Fill;
					_MapView.ActionBar = grdRouteTop;
					_MapView.GoogleMap.MyLocationEnabled = true;
					_MapView.GoogleMap.UiSettings.MyLocationButtonEnabled = false;
				}
				return _MapView;
			}
		}
		MachinesListView _ListView;
		MachinesListView ListView
		{
			get
			{
				if (_ListView == null)
				{
					// The sort and load-more handlers are attached only here, so each is
					// subscribed exactly once for the page's life.
					_ListView = new MachinesListView();
					Grid.SetRow(_ListView, 1);
					Grid.SetRowSpan(_ListView, 2);
					_ListView.HorizontalOptions = LayoutOptions.Fill;
					_ListView.VerticalOptions = LayoutOptions.Fill;
					_ListView.DataSorting.SortChanged += DataSorting_SortChanged;
					_ListView.LoadMoreEvent += ListView_LoadMoreEvent;
					_ListView.Machines = Machines;
				}
				return _ListView;
			}
		}
		/// <summary>
		/// Service for the current search; each new search cancels the old instance and replaces
		/// it.
		/// </summary>
		CyvoBex.Services.DTCList svc;
		/// <summary>
		/// Parameters of the last completed non-paging search; paging and re-sorting reuse this
		/// dictionary and change it in place.
		/// </summary>
		public Dictionary<string, string> LastSearchParameters;
		/// <summary>
		/// Total match count reported by the service; load-more stops once Machines reaches it.
		/// </summary>
		int ItemCount;
		public DTCPage()
		{
			// Set before InitializeComponent so XAML bindings such as IsShowBottomBar resolve
			// against the page itself.
			this.BindingContext = this;
			SupportDeviceOrientation = RContentPage.DeviceOrientation.All;
			InitializeComponent();
			// Reading MapView here creates the map, so pin selection is handled before the map is
			// ever shown.
			MapView.GoogleMap.SelectedPinChanged += GoogleMap_SelectedPinChanged;
			topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;

			AdvSearchBox.SetDataCustomerManagementName += (sender, e) =>
			{
				SimpleSearchBox.DataCustomerManagementName = AdvSearchBox.DataCustomerManagementName;
			};
		}

		public override void OnAppeared()
		{
			base.OnAppeared();
			bottomBar.ResetButtons();
		}

		public override void OnLoadData()
		{
			base.OnLoadData();
			// Resets the search UI to an open simple box with the advanced box hidden, then
			// searches at once when AutoSearchFlg is set.
			topBar.SearchState = TopBar.SearchStateValues.Openning;
			grdAdvSearchBox.IsVisible = false;
			SimpleSearchBox.IsShowingAdvSearchBox = false;
			SimpleSearchBox.Opacity = 1;
			SimpleSearchBox.IsVisible = true;
			AdvSearchBox.InitData();
			if (GlobalData.AutoSearchFlg) SimpleSearchClicked(null, null);
		}

		public override void OnDisposeData()
		{
			base.OnDisposeData();
			MapView.OnDisposeData();
			// Cancels any search still pending and drops the instance, so the next search starts
			// with a new service.
			if (svc != null)
			{
				svc.Cancel();
				svc = null;
			}
		}

		public override void OnSleep()
		{
			base.OnSleep();
			MapView.OnSleep();
		}

		public override void OnResume()
		{
			base.OnResume();
			MapView.OnResume();
		}

		/// <summary>
		/// If inUC is already in Root, only the map is recentred, and only on request. Otherwise,
		/// when the other view is present, inUC is inserted transparent at index 1, the old view
		/// fades out over 100 ms, the new one fades in over 100 ms, and the old view is removed. If
		/// neither view is present, inUC is added at index 0 with no animation.
		/// </summary>
		async void SwapContent(UCBase inUC, bool moveToFirst = false)
		{
			UCBase outUC = null;
			// The route bar belongs to the map, so asking for the list hides it even when the list
			// is already showing.
			if (inUC == ListView) grdRouteTop.IsVisible = false;
			if (Root.Children.Contains(inUC))
			{
				if (inUC == MapView && moveToFirst) ((MapView)inUC).MoveToFirst();
				return;
			}
			if (inUC == MapView && Root.Children.Contains(ListView))
				outUC = ListView;
			else if (inUC == ListView && Root.Children.Contains(MapView))
				outUC = MapView;

			if (inUC != null && outUC != null)
			{
				inUC.Opacity = 0;
				Root.Children.Insert(1, inUC);
				await outUC.FadeTo(0, 100);
				await inUC.FadeTo(1, 100);
				Root.Children.Remove(outUC);
			}
			else if (outUC == null)
			{
				inUC.Opacity = 1;
				Root.Children.Insert(0, inUC);
			}
			// Leaving the map clears its route state so an old route is not shown on the next
			// return.
			if (outUC == MapView)
				MapView.ClearRouterStage();
			if (inUC == MapView && Machines != null && Machines.Count > 0)
			{
				((MapView)inUC).MoveToFirst();
			}
		}

		void SlideSimpleSearchBoxAsync()
		{
			// Applies topBar.SearchState: Closed hides both search boxes, and Openning shows the
			// simple box with the advanced box collapsed. Each case acts only when visibility
			// actually changes, and other states do nothing.
			switch (topBar.SearchState)
			{
				case TopBar.SearchStateValues.Closed:
					if (SimpleSearchBox.IsVisible)
					{
						grdAdvSearchBox.IsVisible = false;
						SimpleSearchBox.IsVisible = false;
						SimpleSearchBox.IsShowingAdvSearchBox = false;
					}
					break;
				case TopBar.SearchStateValues.Openning:
					if (!SimpleSearchBox.IsVisible)
					{
						grdAdvSearchBox.IsVisible = false;
						SimpleSearchBox.IsShowingAdvSearchBox = false;
						SimpleSearchBox.IsVisible = true;
					}
					break;
			}
		}

		async Task SlideAdvSearchBoxAsync()
		{
			grdAdvSearchBox.IsClippedToBounds = false;
			grdAdvSearchBox.IsClippedToBounds = true;
			// Opening makes the box visible but transparent and waits 50 ms so Bounds holds its
			// laid-out size. The box is then placed one height above its slot and animated to y =
			// 0 over 250 ms. For a height of 300, it slides from -300 to 0. Closing reverses the
			// slide and then hides the grid.
			if (SimpleSearchBox.IsShowingAdvSearchBox)
			{
				AdvSearchBox.Opacity = 0;
				grdAdvSearchBox.IsVisible = true;
				await Task.Delay(50);
				AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height));
				AdvSearchBox.Opacity = 1;
				await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, 0, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
			}
			else
			{
				await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
				grdAdvSearchBox.IsVisible = false;
			}
		}

		async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
		{
			// An invalid advanced condition stops here, before any running search is cancelled.
			if (!AdvSearchBox.ValidateSearchCondition())
			{
				return;
			}
			if (svc != null)
			{
				svc.Cancel();
			}
			int sort = 0;
			// Maps the list's sort to the service code: SerialNumber 0/1, LatestLocation 2/3,
			// HourMeter 4/5, ascending first. HourMeter descending gives 5, and an unknown field
			// keeps 0.
			switch (ListView.DataSorting.CurrentField)
			{
				case "SerialNumber":
					if (ListView.DataSorting.IsIncrement) sort = 0;
					else sort = 1;
					break;
				case "LatestLocation":
					if (ListView.DataSorting.IsIncrement) sort = 2;
					else sort = 3;
					break;
				case "HourMeter":
					if (ListView.DataSorting.IsIncrement) sort = 4;
					else sort = 5;
					break;
			}
			svc = new CyvoBex.Services.DTCList();
			Dictionary<string, string> param;
			double? lat = null;
			double? lon = null;
			string searchKibanInput = null;
			double? searchRangeDistance = null;
			int? range = null;
			// The non-short-circuit | evaluates both sides and acts as "or". Parameters are built
			// fresh on request or when nothing has been saved yet, so a sort change before the
			// first search still builds them.
			if (LastSearchParameters == null | buildParam)
			{
				// A range search takes its centre from debug settings, the device GPS or the
				// chosen place, or else from the serial input, and sets the range flag to 1.
				if (AdvSearchBox.IsSearchByRange)
				{
					if (AdvSearchBox.SelectedSearchCondition == CyvoBex.Pages.UC.AdvMachineSearchBox.SearchRangeOption.FromMyLocation.ToString())
					{
						if (GlobalData.IsDebugMode)
						{
							lat = CyvoBex.Commons.DebugSettings.Latitude;
							lon = CyvoBex.Commons.DebugSettings.Longitude;
						}
						else
						{
							// Interaction is disabled while the position is fetched, and every
							// exit path turns it back on before returning.
							MainPage.Shared.SetEnableInteraction(false);
							if (!await Utility.CheckLocationServiceAsync())
							{
								MainPage.Shared.SetEnableInteraction(true);
								return;
							}

							if (await Utility.RequestPermissionsAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>())
							{
								try
								{
									var locator = CrossGeolocator.Current;
									locator.DesiredAccuracy = 100;
									// Asks for about 100 m accuracy with a 2-second timeout; a
									// null position or an exception shows the GPS message and
									// abandons the search.
									Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(System.TimeSpan.FromSeconds(2));
									MainPage.Shared.SetEnableInteraction(true);
									if (position != null)
									{
										lat = position.Latitude;
										lon = position.Longitude;
									}
									else
									{
										MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
										return;
									}
								}
								catch (Exception)
								{
									MainPage.Shared.SetEnableInteraction(true);
									MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
									return;
								}
							}
							else
							{
								MainPage.Shared.SetEnableInteraction(true);
								MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
								return;
							}
						}
					}
					else if (AdvSearchBox.SelectedSearchCondition == CyvoBex.Pages.UC.AdvMachineSearchBox.SearchRangeOption.FromSelectPlace.ToString())
					{
						double cLat;
						// Blank or unparsable coordinates leave lat/lon null instead of stopping
						// the search.
						if (!string.IsNullOrEmpty(AdvSearchBox.LatSelected) && double.TryParse(AdvSearchBox.LatSelected.Trim(), out cLat))
						{
							lat = cLat;
						}
						double cLon;
						if (!string.IsNullOrEmpty(AdvSearchBox.LongSelected) && double.TryParse(AdvSearchBox.LongSelected.Trim(), out cLon))
						{
							lon = cLon;
						}
					}
					else
					{
						searchKibanInput = AdvSearchBox.SearchRangeKibanInput;
					}
					int rangeVal;
					// The distance is set only for an integer: "5" gives 5.0, while "12.5" leaves
					// it null.
					if (!string.IsNullOrEmpty(AdvSearchBox.MachineSearchRange) && int.TryParse(AdvSearchBox.MachineSearchRange, out rangeVal))
					{
						searchRangeDistance = rangeVal;
					}
					range = 1;
				}
				var arrOld = string.Empty;
				// Machine type filter: both boxes checked gives "0,1", one gives "0" or "1", and
				// neither gives null.
				if (AdvSearchBox.ExcavatorChecked && AdvSearchBox.RoadMachineChecked)
				{
					arrOld = "0,1";
				}
				else
				{
					arrOld = AdvSearchBox.ExcavatorChecked ? "0" : (AdvSearchBox.RoadMachineChecked ? "1" : null);
				}
				param = svc.BuildParameter((int)SimpleSearchBox.MatchType, sort, (int)GlobalData.SearchSetting, GlobalData.CustomerNamePrioritySetting
					, SimpleSearchBox.Keyword
					, null
					, AdvSearchBox.ManufacturerSNFrom
					, AdvSearchBox.ManufacturerSNTo
					, AdvSearchBox.CustomerManagerNoFrom
					, AdvSearchBox.CustomerManagerNoTo
					, AdvSearchBox.ScmModel
					, AdvSearchBox.WarningCode
					, AdvSearchBox.WarningLevelSelected.InfoId
					, AdvSearchBox.WarningDateFrom
					, AdvSearchBox.WarningDateTo
					, AdvSearchBox.IsFavorite
					, arrOld
					, AdvSearchBox.customerName
					, AdvSearchBox.HourMeterFrom
					, AdvSearchBox.HourMeterTo
					, AdvSearchBox.DealerSelected.InfoId
					, AdvSearchBox.FuelLevelSelected.InfoId
					, AdvSearchBox.DefLevelSelected.InfoId
					, AdvSearchBox.ToukatsubuSelected.InfoId
					, AdvSearchBox.KyotenSelected.InfoId
					, AdvSearchBox.ServiceKoujyouSelected.InfoId
					, lat
					, lon
					, searchKibanInput
					, searchRangeDistance
					, range
					, 1, (int)GlobalData.DeviceLanguage);
				// Warning filters are copied to the list view so its rows can use the same
				// conditions.
				ListView.WarningCode = AdvSearchBox.WarningCode;
				ListView.WarningDateFrom = AdvSearchBox.WarningDateFrom;
				ListView.WarningDateTo = AdvSearchBox.WarningDateTo;
			}
			else if (loadMore)
			{
				param = LastSearchParameters;
				// startRecord is 1-based, so with 50 rows loaded the next page starts at "51".
				param["startRecord"] = (Machines.Count + 1).ToString();
			}
			else
			{
				param = LastSearchParameters;
				// A re-sort restarts from the first record with the new sort code and keeps the
				// other saved conditions.
				param["startRecord"] = "1";
				param["sortFlg"] = sort.ToString();
			}

			svc.SearchMachines((sender, errorCode, Data) =>
			{
				if (errorCode == ErrorCode.OK)
				{
					var list = (List<Machine>)Data;
					// A page appended on the main thread reloads both the list and the map's list;
					// the title, count and saved parameters stay unchanged.
					if (loadMore)
					{
						Device.BeginInvokeOnMainThread(() =>
						{
							if (list != null && list.Count > 0)
							{
								foreach (var item in list)
								{
									Machines.Add(item);
								}
								ListView.ListViewController.ReloadData();
								MapView.ListView.ReloadData();
							}
						});
					}
					else
					{
						if (list != null && list.Count > 0)
						{
							// The title carries the server's total, not the page size, for example
							// "Title(128)".
							topBar.ScreenTitle = String.Format("{0}({1})", AppResources.DTCSearch_ScreenTitle, svc.MachineCount);
							ItemCount = svc.MachineCount;
							MapView.RangeSearchingDistance = searchRangeDistance;
							MapView.SearchMachineRangeFromIdo = svc.SearchRangeFromIdo;
							MapView.SearchMachineRangeFromKeido = svc.SearchRangeFromKeido;
							// A new collection goes through the setter so both views receive it.
							Machines = new ObservableCollection<object>(list);
							// A range search always switches to the map view.
							if (AdvSearchBox.IsSearchByRange)
							{
								topBar.ViewType = TopBar.ViewTypeValues.Map;
							}
							if (topBar.ViewType == TopBar.ViewTypeValues.Grid)
							{
								SwapContent(ListView, false);
							}
							else
							{
								MapView.InitMapPosition();
								SwapContent(MapView, true);
							}
							// Only a search started from the search button closes the search box
							// on success.
							if (_keepSearchBox)
							{
								topBar.SearchState = TopBar.SearchStateValues.Closed;
								SlideSimpleSearchBoxAsync();
							}
							OnPropertyChanged("IsShowBottomBar");
						}
						else
						{
							// An empty result reopens the search box, removes both views, resets
							// the title and count, and shows the no-machine message.
							if (_keepSearchBox)
							{
								topBar.SearchState = TopBar.SearchStateValues.Openning;
								SlideSimpleSearchBoxAsync();
							}
							ItemCount = 0;
							if (Root.Children.Contains(MapView))
							{
								Root.Children.Remove(MapView);
							}
							if (Root.Children.Contains(ListView))
							{
								Root.Children.Remove(ListView);
							}
							Machines = new ObservableCollection<object>();
							topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;
							MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
						}
						// Saved after every successful non-paging response, including an empty
						// one.
						LastSearchParameters = param;
					}
				}
				else
				{
					// Too-much-data and center-not-found errors reopen the search box for
					// refinement, and other errors close it. In every case both views are removed
					// and the saved parameters are left unchanged.
					if ((errorCode == ErrorCode.Data_Big_Error || errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox)
					{
						topBar.SearchState = TopBar.SearchStateValues.Openning;
						SlideSimpleSearchBoxAsync();
					}
					else if (_keepSearchBox)
					{
						topBar.SearchState = TopBar.SearchStateValues.Closed;
						SlideSimpleSearchBoxAsync();
					}
					ItemCount = 0;
					if (Root.Children.Contains(MapView))
					{
						Root.Children.Remove(MapView);
					}
					if (Root.Children.Contains(ListView))
					{
						Root.Children.Remove(ListView);
					}
					Machines = new ObservableCollection<object>();
					topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;
				}
			}, param);
		}

		void DataSorting_SortChanged()
		{
			// Reuses the saved conditions; the re-sort branch resets paging and applies the new
			// sort code.
			LoadDataFromServer(false, false);
		}

		void ListView_LoadMoreEvent()
		{
			// Fetches another page only while fewer rows are loaded than the server's total.
			if (Machines.Count < ItemCount)
			{
				LoadDataFromServer(false, true);
			}
		}

		void SimpleSearchClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "Search");
			// Checking _MapView first avoids creating the map just to clear a selection.
			if (_MapView != null && MapView.GoogleMap.SelectedPin != null)
			{
				MapView.GoogleMap.SelectedPin = null;
			}
			LoadDataFromServer(true, false, _keepSearchBox: true);
		}

		void TopBar_SearchClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
			SlideSimpleSearchBoxAsync();
		}

		void TopBar_ViewTypeClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "TopBar_ViewTypeClicked");
			if (Machines == null)
				return;
			//swap MapView and ListView
			topBar.SearchState = TopBar.SearchStateValues.Closed;
			SlideSimpleSearchBoxAsync();
			// With no results, only the search box closes and the bottom-bar binding refreshes;
			// neither view is inserted.
			if (Machines != null && Machines.Count > 0)
			{
				if (topBar.ViewType == TopBar.ViewTypeValues.Grid)
				{
					SwapContent(ListView, false);
				}
				else
				{
					MapView.InitMapPosition();
					SwapContent(MapView, false);
				}
			}
			OnPropertyChanged("IsShowBottomBar");
		}

		async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
			await SlideAdvSearchBoxAsync();
		}

		void GoogleMap_SelectedPinChanged(object sender, Xamarin.Forms.GoogleMaps.SelectedPinChangedEventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "GoogleMap_SelectedPinChanged");
			Machine machine = null;
			// The pin Tag holds a double that SearchBySerialNumber looks up. Selecting a pin
			// clears the route target, and the route bar stays visible while there is either a
			// machine or a route target.
			if (MapView.GoogleMap.SelectedPin != null && !string.IsNullOrEmpty(MapView.GoogleMap.SelectedPin.Tag.ToString()))
			{
				grdRouteTop.CurrentRouteTo = null;
				machine = MapView.SearchBySerialNumber((double)MapView.GoogleMap.SelectedPin.Tag);
			}
			grdRouteTop.CurrentMachine = machine;
			grdRouteTop.IsVisible = grdRouteTop.CurrentMachine != null || grdRouteTop.CurrentRouteTo != null;
		}

		void ResetSearchClicked(object sender, EventArgs e)
		{
			// Only the keyword is cleared; advanced conditions keep their values.
			SimpleSearchBox.Keyword = null;
		}
	}
}

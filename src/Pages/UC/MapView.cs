using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GMap = Xamarin.Forms.GoogleMaps;

using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;

using CyvoBex.Commons;

namespace CyvoBex.Pages.UC
{
	public partial class MapView : UCBase
	{
		// The named elements that the missing MapView.xaml would declare
		private Grid grdRoot;
		private GMap.Map mapMachine;
		private Image lockImage;
		private RButton btnMapType;
		private StackLayout stackMapButton;
		private RButton btnMyLocation;
		private RButton btnCompass;
		private RButton btnSpeaker;
		private RImage btnShowMachineList;
		private RLabel lblSpeed;
		private Grid grdMachineListContainer;
		private RImage btnCloseMachineList;
		private RListViewX lsData;
		private Grid stkRouteBottom;
		private RLabel lblTravelTime;
		private RButton btnExitRoute;
		private RButton btnStartNavigate;
		private RButton btnExitNavigate;
		private MapView @this;

		/// <summary>
		/// The rows of the machine list over the map: each row is built by CreateItemCell.
		/// </summary>
		private class MachineRowTemplate
		{
			public MapView root;

			public object LoadDataTemplate()
			{
				return root.CreateItemCell();
			}
		}

		/// <summary>
		/// 화면 구성
		/// </summary>
		private void InitializeComponent()
		{
			object FindStaticResource(string key)
			{
				if (Resources != null && Resources.TryGetValue(key, out object value))
					return value;
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				return null;
			}

			string Translate(string key)
			{
				return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
			}

			#region 리소스
			Resources = new ResourceDictionary();
			Resources.Add("MapView_KeyValueConverter", new MapView_KeyValueConverter());
			Resources.Add("AnyTypeToBoolConverter", new AnyTypeToBoolConverter());
			Resources.Add("IsGreaterThanZero", new IsGreaterThanZero());
			Resources.Add("BlankString", "");

			Resources.Add("MapMachineInforLabel", new Style(typeof(Label))
			{
				Setters =
				{
					new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
					new Setter { Property = Label.TextColorProperty, Value = Color.Black },
					new Setter { Property = Label.FontSizeProperty, Value = 12d },
					new Setter { Property = VisualElement.HeightRequestProperty, Value = 17d },
					new Setter { Property = View.MarginProperty, Value = new Thickness(4, 0, 0, 0) },
					new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
					new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
					new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation },
				}
			});

			Resources.Add("TopMenuButtonStyle", new Style(typeof(RButton))
			{
				Setters =
				{
					new Setter { Property = Button.BorderColorProperty, Value = Color.FromHex("#FFFFFF") },
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
					new Setter { Property = Button.BorderRadiusProperty, Value = 0 },
					new Setter { Property = Button.BorderWidthProperty, Value = 0d },
					new Setter { Property = Button.TextColorProperty, Value = Color.FromHex("#000000") },
					new Setter { Property = Button.FontSizeProperty, Value = 20d },
					new Setter { Property = VisualElement.WidthRequestProperty, Value = 25d },
					new Setter { Property = VisualElement.HeightRequestProperty, Value = 25d },
					new Setter { Property = View.MarginProperty, Value = new Thickness(1) },
					new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
					new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
					new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(0) },
				}
			});

			Resources.Add("RouteTypeButtonStyle", new Style(typeof(RButton))
			{
				Setters =
				{
					new Setter { Property = Button.BorderColorProperty, Value = Color.FromHex("#FFFFFF") },
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
					new Setter { Property = Button.BorderRadiusProperty, Value = 14 },
					new Setter { Property = Button.BorderWidthProperty, Value = 0d },
					new Setter { Property = Button.TextColorProperty, Value = Color.FromHex("#FFFFFF") },
					new Setter { Property = Button.FontSizeProperty, Value = 16d },
					new Setter { Property = VisualElement.WidthRequestProperty, Value = 150d },
					new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d },
					new Setter { Property = View.MarginProperty, Value = new Thickness(1) },
					new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
					new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
					new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(0, 4, 0, 4) },
				}
			});

			Resources.Add("MapButtonStyle", new Style(typeof(RButton))
			{
				Setters =
				{
					new Setter { Property = VisualElement.WidthRequestProperty, Value = 50d },
					new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d },
					new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(0) },
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
				}
			});

			BackgroundColor = Color.Transparent;
			#endregion

			#region 루트
			grdRoot = new Grid
			{
				Style = (Style)FindStaticResource("CommonGridLayoutStyle"),
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill
			};
			grdRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			#endregion

			#region 지도
			mapMachine = new GMap.Map
			{
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill
			};
			Grid.SetRow(mapMachine, 0);
			grdRoot.Children.Add(mapMachine);
			#endregion

			#region 지도상 좌측 버튼
			var stackLeftButton = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(20, 150, 0, 0),
				Spacing = 20,
				VerticalOptions = LayoutOptions.Start
			};

			lockImage = new Image
			{
				Source = "LockIcon.png",
				Style = (Style)FindStaticResource("MapButtonStyle"),
				HeightRequest = 35,
				WidthRequest = 35,
				IsVisible = false
			};
			stackLeftButton.Children.Add(lockImage);

			btnMapType = new RButton
			{
				Style = (Style)FindStaticResource("MapButtonStyle"),
				ImageSource = "map_type.png"
			};
			btnMapType.Clicked += btnMapType_Clicked;
			stackLeftButton.Children.Add(btnMapType);

			grdRoot.Children.Add(stackLeftButton);
			#endregion

			#region 지도상 우측 버튼
			stackMapButton = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 150, 20, 20),
				Spacing = 20,
				VerticalOptions = LayoutOptions.Start
			};

			btnMyLocation = new RButton
			{
				Style = (Style)FindStaticResource("MapButtonStyle"),
				ImageSource = "my_location_button.png"
			};
			btnMyLocation.Clicked += MyLocationClickedEvent;
			stackMapButton.Children.Add(btnMyLocation);

			btnCompass = new RButton
			{
				Style = (Style)FindStaticResource("MapButtonStyle"),
				ImageSource = "compass.png"
			};
			btnCompass.Clicked += CompassClickedEvent;
			stackMapButton.Children.Add(btnCompass);

			btnSpeaker = new RButton
			{
				IsVisible = false,
				Style = (Style)FindStaticResource("MapButtonStyle"),
				ImageSource = "speaker_on.png"
			};
			btnSpeaker.Clicked += btnSpeakClicked;
			stackMapButton.Children.Add(btnSpeaker);

			grdRoot.Children.Add(stackMapButton);
			#endregion

			#region 목록 보기 버튼
			btnShowMachineList = new RImage
			{
				HorizontalOptions = LayoutOptions.End,
				IsVisible = false,
				VerticalOptions = LayoutOptions.End,
				Source = "show_machine_list_button.png",
				WidthRequest = 47,
				HeightRequest = 30,
				Margin = new Thickness(0, 0, 0, 0)
			};
			Grid.SetRow(btnShowMachineList, 0);
			var showListTap = new TapGestureRecognizer();
			showListTap.Tapped += btnMachineListShowClicked;
			btnShowMachineList.GestureRecognizers.Add(showListTap);
			grdRoot.Children.Add(btnShowMachineList);
			#endregion

			#region 속도
			lblSpeed = new RLabel
			{
				Text = "0km/h",
				Margin = new Thickness(10, 0, 10, CON_InitZoom),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				IsVisible = false,
				TextColor = Color.Red
			};
			Grid.SetRow(lblSpeed, 0);
			grdRoot.Children.Add(lblSpeed);
			#endregion

			#region 목록 팝업
			grdMachineListContainer = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End,
				Style = (Style)FindStaticResource("CommonGridLayoutStyle"),
				Margin = new Thickness(0, 0, 0, 0),
				HeightRequest = 250
			};
			Grid.SetRow(grdMachineListContainer, 0);
			grdMachineListContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grdMachineListContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			btnCloseMachineList = new RImage
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				Source = "close_machine_list_button.png",
				WidthRequest = 47,
				HeightRequest = 30,
				Margin = new Thickness(0, 0, 0, 0)
			};
			Grid.SetRow(btnCloseMachineList, 0);
			var closeListTap = new TapGestureRecognizer();
			closeListTap.Tapped += btnMachineListCloseClicked;
			btnCloseMachineList.GestureRecognizers.Add(closeListTap);
			grdMachineListContainer.Children.Add(btnCloseMachineList);

			var frmMachineList = new RFrame();
			Grid.SetRow(frmMachineList, 1);
			frmMachineList.SetValue(RFrame.BorderWidthProperty, 1f);
			frmMachineList.OutlineColor = (Color)FindStaticResource("CommonSeparatorColor");
			frmMachineList.BackgroundColor = Color.FromHex("#FFFFFF");
			frmMachineList.VerticalOptions = LayoutOptions.Fill;
			frmMachineList.HorizontalOptions = LayoutOptions.Fill;

			lsData = new RListViewX
			{
				Style = (Style)FindStaticResource("CommonListViewStyle")
			};
			lsData.SetValue(RListViewX.AllowsSelectionProperty, true);
			lsData.RowSelectedEvent += Handle_RowSelectedEvent;

			var machineRowTemplate = new MachineRowTemplate();
			machineRowTemplate.root = this;
			lsData.ItemTemplate = new DataTemplate(machineRowTemplate.LoadDataTemplate);

			frmMachineList.Content = lsData;
			grdMachineListContainer.Children.Add(frmMachineList);

			grdRoot.Children.Add(grdMachineListContainer);
			#endregion

			#region 루트 팝업
			stkRouteBottom = new Grid
			{
				Style = (Style)FindStaticResource("CommonGridLayoutStyle"),
				BackgroundColor = Color.FromHex("#FFFFFF"),
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Fill,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				IsVisible = false,
				HeightRequest = 40
			};
			stkRouteBottom.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
			stkRouteBottom.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			lblTravelTime = new RLabel
			{
				Style = (Style)FindStaticResource("CommonLabelStyle"),
				TextColor = Color.Black,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 12
			};
			Grid.SetRow(lblTravelTime, 0);
			Grid.SetColumn(lblTravelTime, 0);
			stkRouteBottom.Children.Add(lblTravelTime);

			//길이탈
			btnExitRoute = new RButton
			{
				Style = (Style)FindStaticResource("RouteTypeButtonStyle"),
				Margin = new Thickness(4, 3, 4, 3),
				BackgroundColor = Color.FromHex("#E73F3F"),
				HorizontalOptions = LayoutOptions.Start,
				Text = Translate("Route_exit_button")
			};
			Grid.SetRow(btnExitRoute, 0);
			Grid.SetColumn(btnExitRoute, 1);
			btnExitRoute.SetDynamicResource(WidthRequestProperty, "Size80");
			btnExitRoute.Clicked += btnExitRouteClicked;
			stkRouteBottom.Children.Add(btnExitRoute);

			//길안내 시작
			btnStartNavigate = new RButton
			{
				Style = (Style)FindStaticResource("RouteTypeButtonStyle"),
				ImageSource = "direction.png",
				Margin = new Thickness(0, 3, 10, 3)
			};
			btnStartNavigate.SetValue(RButton.ImagePaddingProperty, new Thickness(10, 4, 0, 4));
			Grid.SetRow(btnStartNavigate, 0);
			Grid.SetColumn(btnStartNavigate, 1);
			btnStartNavigate.SetDynamicResource(WidthRequestProperty, "Size100");
			btnStartNavigate.BackgroundColor = Color.FromHex("#4D8FFF");
			btnStartNavigate.HorizontalOptions = LayoutOptions.End;
			btnStartNavigate.Text = Translate("Route_start_button");
			btnStartNavigate.Clicked += btnStartNavigateClicked;
			stkRouteBottom.Children.Add(btnStartNavigate);

			//길안내 종료
			btnExitNavigate = new RButton
			{
				Style = (Style)FindStaticResource("RouteTypeButtonStyle"),
				Margin = new Thickness(25, 3, 20, 3),
				BackgroundColor = Color.FromHex("#E73F3F"),
				HorizontalOptions = LayoutOptions.End,
				Text = Translate("Route_exit_button")
			};
			Grid.SetRow(btnExitNavigate, 0);
			Grid.SetColumn(btnExitNavigate, 1);
			btnExitNavigate.SetDynamicResource(WidthRequestProperty, "Size80");
			btnExitNavigate.Clicked += btnExitNavigateClicked;
			stkRouteBottom.Children.Add(btnExitNavigate);

			grdRoot.Children.Add(stkRouteBottom);
			#endregion

			@this = this;
			Content = grdRoot;
		}

        #region Item layout
        private RViewCell CreateItemCell()
        {
            var grdItem = new Grid
            {
                Style = GetTemplateResource<Style>("CommonGridLayoutStyle"),
                BackgroundColor = Color.Transparent,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };

            // The right margin of 30 keeps the text clear of the button column, which sits in the
            // same grid cell at the end.
            var blkContent = new RStackLayout
            {
                StyleId = "blkContent",
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 3, 30, 3),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill
            };
            blkContent.Children.Add(CreateInfoLabel("DisplaySerialNumber", "DisplaySerialNumber"));
            blkContent.Children.Add(CreateInfoLabel("CustomerManagementName", "UC_MapView_CustomerNameBranch_Name"));
            blkContent.Children.Add(CreateInfoLabel("ScmModel", "UC_MapView_Model"));
            blkContent.Children.Add(CreateInfoLabel("HourMeter", "UC_MapView_HourMeter"));
            blkContent.Children.Add(CreateLevelGrid("1_2", "UC_MapView_FuelLevel", "FuelLevel", "monitor_fuel_bar_{0}.png"));
            blkContent.Children.Add(CreateInfoLabel("LastestUtcCommonDate", "UC_MapView_LatestCommu"));
            blkContent.Children.Add(CreateLevelGrid("2", "UC_MapView_DEFLevel", "DefLevel", "DEF_level_{0:F0}.png"));
            grdItem.Children.Add(blkContent);

            var stkButtons = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 3, 0)
            };
            stkButtons.Children.Add(CreateCellButton("detail_button_32.png", new Thickness(0), btnDetailClicked, "BindingContext.ShowDetailButton"));
            stkButtons.Children.Add(CreateCellButton("dtc_button_32.png", new Thickness(0, 5, 0, 0), btnDTCClicked, "BindingContext.ShowDTCButton"));
            stkButtons.Children.Add(CreateCellButton("report_button_32.png", new Thickness(0, 5, 0, 0), btnReportClicked, "BindingContext.ShowReportButton"));
            grdItem.Children.Add(stkButtons);

            // The separator shares the grid cell and is pinned to the bottom. InputTransparent
            // lets taps reach the controls beneath it.
            var separator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = GetTemplateResource<Color>("ListViewCellSeparatorColor"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            grdItem.Children.Add(separator);

            return new RViewCell { View = grdItem };
        }

        private Label CreateInfoLabel(string path, string converterParameter)
        {
            var label = new Label { Style = GetTemplateResource<Style>("MapMachineInforLabel") };
            label.SetBinding(Label.TextProperty, new Binding(path,
                converter: GetTemplateResource<IValueConverter>("MapView_KeyValueConverter"),
                converterParameter: converterParameter));
            return label;
        }

        private Grid CreateLevelGrid(string visibleParameter, string titleParameter, string levelPath, string imageFormat)
        {
            var grid = new Grid
            {
                Style = GetTemplateResource<Style>("CommonGridLayoutStyle"),
                BackgroundColor = Color.Transparent,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 17
            };
            // The whole level row is shown or hidden per machine by MachineModelCategory, using
            // the parameter passed in ("1_2" for fuel, "2" for DEF).
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("MachineModelCategory",
                converter: GetTemplateResource<IValueConverter>("AnyTypeToBoolConverter"),
                converterParameter: visibleParameter));
            // Column widths are fixed so the title, value and gauge line up across rows. The title
            // width comes from a shared resource.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GetTemplateResource<GridLength>("SizeMapViewListTitleWidth") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });

            var lblTitle = new Label { Style = GetTemplateResource<Style>("MapMachineInforLabel") };
            // The path "." against the BlankString resource means the title text comes entirely
            // from the converter and its parameter, not from the row data.
            lblTitle.SetBinding(Label.TextProperty, new Binding(".",
                converter: GetTemplateResource<IValueConverter>("MapView_KeyValueConverter"),
                converterParameter: titleParameter,
                source: GetTemplateResource<object>("BlankString")));
            Grid.SetColumn(lblTitle, 0);
            grid.Children.Add(lblTitle);

            var lblValue = new Label { Style = GetTemplateResource<Style>("MapMachineInforLabel") };
            lblValue.SetBinding(Label.TextProperty, levelPath);
            Grid.SetColumn(lblValue, 1);
            grid.Children.Add(lblValue);

            var imgLevel = new RImage
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit
            };
            imgLevel.SetDynamicResource(VisualElement.WidthRequestProperty, "Size100");
            // The image file name is formatted from the level value. A fuel level of 3 gives
            // "monitor_fuel_bar_3.png", and a DEF level of 42.4 with {0:F0} rounds to
            // "DEF_level_42.png", so a matching asset must exist for every value the data can
            // produce.
            imgLevel.SetBinding(Image.SourceProperty, new Binding(levelPath, stringFormat: imageFormat));
            Grid.SetColumn(imgLevel, 2);
            grid.Children.Add(imgLevel);

            return grid;
        }

        private RButton CreateCellButton(string imageSource, Thickness margin, EventHandler clicked, string visiblePath)
        {
            var button = new RButton
            {
                Style = GetTemplateResource<Style>("TopMenuButtonStyle"),
                ImageSource = imageSource,
                Margin = margin
            };
            button.Clicked += clicked;
            // The handlers read Tag to tell which machine's row was tapped.
            button.SetBinding(RButton.TagProperty, "SerialNumber");
            // Visibility binds to grdRoot, not to the row's machine item, so all rows show or hide
            // each button together from the page-level BindingContext flags. grdRoot must already
            // be assigned by _LoadDataTemplate before any cell is created, or the binding has no
            // source.
            button.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath, source: grdRoot));
            return button;
        }

        /// <summary>
        /// Looks the key up in this view's Resources first and falls back to the application-wide
        /// dictionary, so a local entry overrides a global one. If the key is in neither, the
        /// indexer throws KeyNotFoundException. If the stored value is not a T, the cast throws
        /// InvalidCastException.
        /// </summary>
        private T GetTemplateResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
        #endregion
	}
}

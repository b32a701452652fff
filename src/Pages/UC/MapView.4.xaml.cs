using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Communication.Models;
using Zenvilix.Libs.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Net;
using Zenvilix.Libs.Net.RestEasy;
using Zenvilix.Libs.Utilities;
using Zenvilix.Communication.Models.Requests;
using Zenvilix.Communication.Models.Responses;
using CyvoBex.Commons;
using static CyvoBex.Commons.Enums;
using System.Net.Http;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : UCBase
    {
        public MapView()
        {
            InitializeComponent();
            init();
        }

        protected override void _LoadDataTemplate()
        {
            
            // grdRoot, grdMapView and rDummyView are taken out of the data template here, and
            // everything else in this view depends on them.
            grdRoot = (Xamarin.Forms.Grid)DataTemplateUtils.BuildControl(this.dataTemplate, "grdRoot", out grdMapView, out rDummyView);
            this.ExCellCount = 8;
            // These URLs match the two search-picker filters below, in the same order.
            SearchStringUrl = new List<string>();
            SearchStringUrl.Add("api/MapView/SerialNumber/SerialNumberString");
            SearchStringUrl.Add("api/MapView/CustomerManagementName/SerialNumberString");
            SearchNoDataFilters = new List<Filter>();
            SearchNoDataFilters.Add(this.AddFilter("名称をチェックする", Enums.FilterType.SearchPickerListFilter, "api/MapView/SerialNumber/SerialNumberString", null, 0));
            SearchNoDataFilters.Add(this.AddFilter("得意先を確認", Enums.FilterType.SearchPickerListFilter, "api/MapView/CustomerManagementName/SerialNumberString", null, 200));   
        }

        #region Sử dụng cho tìm kiếm
        public override void SetSearchBarText(string text)
        {
            // The flag is raised for the duration of the update so that text-changed handlers can
            // tell this programmatic change from user typing. It must be cleared afterwards, or
            // later user input would be treated as programmatic.
            IsSettingTextFromObject = true;
            // The text filter is cleared first so that only the search bar carries the new text.
            if (SearchFilter?.TextFilter?.Text != null)
                SearchFilter.TextFilter.Text = null;
            if (SearchBar != null)
                SearchBar.Text = text;
            IsSettingTextFromObject = false;
        }
        #endregion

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
            blkContent.Children.Add(CreateInfoLabel("FenlariaModel", "UC_MapView_Model"));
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

using System;
using Newtonsoft.Json.Linq;
using Zenvilix.Libs.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Convertions;
using Zenvilix.Libs.DataRequests;
using Zenvilix.Libs.Engines;
using Zenvilix.Libs.Interfaces;
using Zenvilix.Libs.ModelControllers;
using Zenvilix.Libs.Models;
using Xamarin.Forms;
using CyvoBex.Dialogs;
using Zenvilix.Libs.Controllers.WebApis.APIs;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvoBex.Pages
{
    public partial class SurveyHistoryPage : PageBase
    {
        private REntry occ_from;
        private REntry occ_to;
        private RButton btnSearch;
        private RListViewX lvData;
        private UC.BottomBar bottomBar;
        private UC.TopBar topBar;

        public SurveyHistoryPage()
        {
            InitializeComponent();

            btnSearch.Clicked += btnSearchClicked;

            // Picking a date stores it in the field that the next search reads.
            occ_from.DateSelected += (s, e) => {
                this.setOccFrom(occ_from.Date);
            };

            occ_to.DateSelected += (s, e) => {
                this.setOccTo(occ_to.Date);
            };

            // Default search window runs from two months back to two days ahead, e.g. on 10 March
            // it spans 10 January to 12 March.
            this.setOccFrom(DateTime.Now.AddMonths(-2));
            this.setOccTo(DateTime.Now.AddDays(2));

        }

        public async override void OnForeground()
        {
        }

        public async void btnDetailClicked(object sender, EventArgs e)
        {
            var button = (sender as Zenvilix.Libs.Controllers.RButton);

            if (button != null)
            {                
                InputHistoryHelper helper = new InputHistoryHelper();
                // The button's Tag is bound to the row's ID, so it must parse as an int; a null or
                // non-numeric Tag throws here.
                DataInspectionHelper.DataModel.EShiftInspectionInputHistory result = helper.GetEShiftInspectionInputHistorySBOByID(int.Parse(button.Tag.ToString()));

                if (result != null)
                {
                    RModalPage modalPage = new RModalPage(new SurveyHistoryDetailPage(this.RootPage, result));
                    await RootPage.PushModalAsync(modalPage);
                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// A null bound is passed through to the query unchanged.
        /// </summary>
        private DateTime? occFrom = null, occTo = null;
        private string occStatus = null;

        private ListItemData searchOptionData = new ListItemData();

        private void SetListValues()
        {
            var dataTable = searchOptionData.DataTable;

            if (dataTable != null)
            {
                
            }
        }

        

        /// <summary>
        /// The font size is reset to 14 first, so setting a date after a null restores the normal
        /// size. A null date shows the placeholder at size 10 instead.
        /// </summary>
        private void setOccFrom(DateTime? dt)
        {
            occFrom = dt;
            occ_from.FontSize = 14;
            if (dt == null)
            {
                occ_from.FontSize = 10;
                occ_from.Placeholder = "Survey_Input_Date_Header".Translate();
            }
            else
            { 
                occ_from.BackgroundColor = Color.White;
            }
        }

        private void setOccTo(DateTime? dt)
        {
            occTo = dt;
            occ_to.FontSize = 14;
            if (dt == null)
            {
                occ_to.FontSize = 10;
                occ_to.Placeholder = "Survey_Input_Date_Header".Translate();
            }
            else
            {
                occ_to.BackgroundColor = Color.White;
            }
        }

        private void setOccStatus(string name)
        {
            occStatus = name;
        }

        /// <summary>
        /// Rows come from searchOptionData.DataTable. When that table is null, the current list
        /// items are left as they are.
        /// </summary>
        private void setSurveyHistoryData()
        {
            var displayDatas = new List<SBOeShiftInspectionInputHistoryModelForList>();
            var dataTable = searchOptionData.DataTable;

            if (dataTable != null)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var dr = dataTable.Rows[i];

                    var newModel = new SBOeShiftInspectionInputHistoryModelForList();
                    newModel.SetDataByDataRow(dr);

                    displayDatas.Add(newModel);
                }

                this.lvData.ItemsSource = displayDatas;
            }
        }
        public async void btnSearchClicked(object sender, EventArgs e)
        {

            InputHistoryHelper helper = new InputHistoryHelper();

            // The query is scoped to the current employee's default company, facility and user ID,
            // plus the optional date bounds.
            var models = helper.GetEShiftInspectionInputHistorySBO(UserManager.CurrentDirectoryEmployee.Values.DefaultComCode,
                UserManager.CurrentDirectoryEmployee.Values.DefaultFacCode, 
                UserManager.CurrentDirectoryEmployee.Values.DefaultUserID,occFrom,occTo);

            var displayDatas = new List<SBOeShiftInspectionInputHistoryModelForList>();

            foreach (var model in models.Items)
            {
               var newModel = new SBOeShiftInspectionInputHistoryModelForList();
               newModel.SetDataByModel(model);
               displayDatas.Add(newModel);
            }

            // Each search builds a new list and replaces ItemsSource rather than appending to it.
            this.lvData.ItemsSource = displayDatas;

        }

        private object FindResource(string key)
        {
            object value;

            // Page resources are checked before application resources, so a local key shadows an
            // app-wide key with the same name. Null is returned when neither has the key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Converters and local styles are put into Resources before any FindResource call, so the
        /// later lookups of SearchEntryStyle3, DTCSearchButtonStyle and ListLabelCellStyle_NoFill
        /// find them. Other keys fall back to application resources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var sortToIconNameConverter = new Zenvilix.Libs.Converters.SortToIconNameConverter();
            resources.Add("SortToIconNameConverter", sortToIconNameConverter);
            resources.Add("BoolToColorConvertor", new Zenvilix.Libs.Converters.BoolToColorConvertor());
            resources.Add("InverseBoolConventer", new Zenvilix.Libs.Converters.InverseBoolConventer());
            Resources = resources;

            var searchEntryStyle = new Style(typeof(REntry));
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            searchEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            searchEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            searchEntryStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchEntryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize11") });
            resources.Add("SearchEntryStyle3", searchEntryStyle);

            var searchButtonStyle = new Style(typeof(RButton));
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.White });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("ListViewBackgroundColor") });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize20") });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(8) });
            resources.Add("DTCSearchButtonStyle", searchButtonStyle);

            var cellLabelStyle = new Style(typeof(RLabel));
            cellLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize11") });
            cellLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            cellLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            cellLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(3, 0) });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 3) });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            cellLabelStyle.Setters.Add(new Setter { Property = RLabel.IsMultiLineProperty, Value = true });
            resources.Add("ListLabelCellStyle_NoFill", cellLabelStyle);

            var layoutGrid = new Grid();
            layoutGrid.Style = (Style)FindResource("CommonGridLayoutStyle");
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var machineGrid = new Grid();
            Grid.SetRow(machineGrid, 1);
            machineGrid.Style = (Style)FindResource("ListViewCellLayoutStyle");
            machineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            machineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            machineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var cellLabel = new RLabel();
            Grid.SetColumn(cellLabel, 0);
            cellLabel.Style = (Style)FindResource("ListLabelCellStyle");
            machineGrid.Children.Add(cellLabel);

            var machineNumberLabel = new RLabel();
            Grid.SetColumn(machineNumberLabel, 0);
            machineNumberLabel.SetValue(RLabel.IsMultiLineProperty, false);
            machineNumberLabel.LineBreakMode = LineBreakMode.TailTruncation;
            machineNumberLabel.Style = (Style)FindResource("ListLabelCellStyle_NoFill");
            machineNumberLabel.SetBinding(Label.TextProperty, "Machine.scmMachineNumber");
            machineNumberLabel.HorizontalOptions = LayoutOptions.Start;
            machineNumberLabel.Margin = new Thickness(5, 0, 0, 0);
            machineGrid.Children.Add(machineNumberLabel);

            var detailButton = new RButton();
            Grid.SetColumn(detailButton, 1);
            detailButton.Style = (Style)FindResource("DTCSearchButtonStyle");
            detailButton.ImageSource = "detail_button_32.png";
            detailButton.SetValue(RButton.ImagePaddingProperty, new Thickness(4));
            detailButton.Clicked += btnDetailClicked;
            detailButton.SetBinding(RButton.TagProperty, "ID");
            machineGrid.Children.Add(detailButton);

            var machineSeparator = new BoxView();
            Grid.SetColumnSpan(machineSeparator, 2);
            Grid.SetRow(machineSeparator, 1);
            machineSeparator.InputTransparent = true;
            machineSeparator.HeightRequest = 1;
            machineSeparator.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
            machineSeparator.VerticalOptions = LayoutOptions.Start;
            machineSeparator.HorizontalOptions = LayoutOptions.Fill;
            machineGrid.Children.Add(machineSeparator);

            layoutGrid.Children.Add(machineGrid);

            var searchGrid = new Grid();
            Grid.SetRow(searchGrid, 2);
            searchGrid.Style = (Style)FindResource("CommonGridLayoutStyle");
            searchGrid.BackgroundColor = Color.FromHex("#D7D7D7");
            searchGrid.HorizontalOptions = LayoutOptions.Fill;
            searchGrid.VerticalOptions = LayoutOptions.Fill;
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });

            occ_from = new REntry();
            occ_from.SetValue(REntry.PaddingProperty, new Thickness(0, 0, 20, 0));
            Grid.SetRow(occ_from, 1);
            Grid.SetColumn(occ_from, 1);
            occ_from.Style = (Style)FindResource("SearchEntryStyle3");
            occ_from.SetBinding(Entry.TextProperty, "OccDateFrom", BindingMode.OneWay);
            occ_from.Placeholder = "Survey_Input_Date_Header".Translate();
            occ_from.TextColor = Color.Black;
            searchGrid.Children.Add(occ_from);

            var rangeLabel = new RLabel();
            Grid.SetRow(rangeLabel, 1);
            Grid.SetColumn(rangeLabel, 2);
            rangeLabel.HorizontalOptions = LayoutOptions.Center;
            rangeLabel.VerticalOptions = LayoutOptions.Center;
            rangeLabel.FontSize = 25;
            rangeLabel.Text = "~";
            searchGrid.Children.Add(rangeLabel);

            occ_to = new REntry();
            Grid.SetRow(occ_to, 1);
            Grid.SetColumn(occ_to, 3);
            occ_to.Style = (Style)FindResource("SearchEntryStyle3");
            occ_to.SetBinding(Entry.TextProperty, "OccDateTo", BindingMode.OneWay);
            occ_to.TextColor = Color.Black;
            searchGrid.Children.Add(occ_to);

            var fromCalendarImage = new RImage();
            Grid.SetRow(fromCalendarImage, 1);
            Grid.SetColumn(fromCalendarImage, 1);
            fromCalendarImage.Source = "calendar_button.png";
            fromCalendarImage.VerticalOptions = LayoutOptions.Center;
            fromCalendarImage.HorizontalOptions = LayoutOptions.End;
            fromCalendarImage.HeightRequest = 20;
            fromCalendarImage.WidthRequest = 32;
            fromCalendarImage.BackgroundColor = Color.Transparent;
            searchGrid.Children.Add(fromCalendarImage);

            var fromDateButton = new RButton();
            Grid.SetRow(fromDateButton, 1);
            Grid.SetColumn(fromDateButton, 1);
            fromDateButton.VerticalOptions = LayoutOptions.Center;
            fromDateButton.HorizontalOptions = LayoutOptions.Fill;
            fromDateButton.Style = (Style)FindResource("CommonButtonStyle");
            fromDateButton.WidthRequest = 302;
            fromDateButton.HeightRequest = 32;
            fromDateButton.Margin = new Thickness(0);
            fromDateButton.SetValue(Button.BorderRadiusProperty, 0);
            fromDateButton.BorderWidth = 0;
            fromDateButton.Text = "";
            fromDateButton.TextColor = Color.Black;
            fromDateButton.BackgroundColor = Color.Transparent;
            fromDateButton.Clicked += selectDateFrom;
            searchGrid.Children.Add(fromDateButton);

            var toCalendarImage = new RImage();
            Grid.SetRow(toCalendarImage, 1);
            Grid.SetColumn(toCalendarImage, 3);
            toCalendarImage.Source = "calendar_button.png";
            toCalendarImage.VerticalOptions = LayoutOptions.Center;
            toCalendarImage.HorizontalOptions = LayoutOptions.End;
            toCalendarImage.HeightRequest = 20;
            toCalendarImage.WidthRequest = 32;
            toCalendarImage.BackgroundColor = Color.Transparent;
            searchGrid.Children.Add(toCalendarImage);

            var toDateButton = new RButton();
            Grid.SetRow(toDateButton, 1);
            Grid.SetColumn(toDateButton, 3);
            toDateButton.VerticalOptions = LayoutOptions.Center;
            toDateButton.HorizontalOptions = LayoutOptions.Fill;
            toDateButton.WidthRequest = 302;
            toDateButton.HeightRequest = 32;
            toDateButton.Style = (Style)FindResource("CommonButtonStyle");
            toDateButton.Margin = new Thickness(0);
            toDateButton.SetValue(Button.BorderRadiusProperty, 0);
            toDateButton.BorderWidth = 0;
            toDateButton.Text = "";
            toDateButton.TextColor = Color.Black;
            toDateButton.BackgroundColor = Color.Transparent;
            toDateButton.Clicked += selectDateTo;
            searchGrid.Children.Add(toDateButton);

            var clearButton = new RButton();
            clearButton.Clicked += ClearCalendarClicked;
            Grid.SetRow(clearButton, 1);
            Grid.SetColumn(clearButton, 4);
            clearButton.VerticalOptions = LayoutOptions.Center;
            clearButton.HorizontalOptions = LayoutOptions.Center;
            clearButton.HeightRequest = 30;
            clearButton.WidthRequest = 30;
            clearButton.Style = (Style)FindResource("CommonButtonStyle");
            clearButton.Margin = new Thickness(0, 1, 1, 0);
            clearButton.SetValue(Button.BorderRadiusProperty, 0);
            clearButton.BorderWidth = 0;
            clearButton.Text = "";
            clearButton.TextColor = Color.Black;
            clearButton.BackgroundColor = Color.Transparent;
            clearButton.ImageSource = "clear_button.png";
            searchGrid.Children.Add(clearButton);

            btnSearch = new RButton();
            Grid.SetRow(btnSearch, 1);
            Grid.SetColumn(btnSearch, 5);
            btnSearch.Style = (Style)FindResource("CommonEntryStyle");
            btnSearch.HeightRequest = 30;
            btnSearch.WidthRequest = 50;
            btnSearch.BackgroundColor = Color.FromHex("#5A5A5A");
            btnSearch.ImageSource = "gray_search_icon.png";
            btnSearch.Clicked += btnSearchClicked;
            btnSearch.HorizontalOptions = LayoutOptions.Start;
            btnSearch.VerticalOptions = LayoutOptions.Center;
            btnSearch.Margin = new Thickness(4, 0);
            searchGrid.Children.Add(btnSearch);

            layoutGrid.Children.Add(searchGrid);

            var listGrid = new Grid();
            Grid.SetRow(listGrid, 3);
            listGrid.Style = (Style)FindResource("CommonGridLayoutStyle");
            listGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.Style = (Style)FindResource("ListViewCellLayoutStyle");
            headerGrid.Margin = new Thickness(0);
            headerGrid.VerticalOptions = LayoutOptions.Fill;
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            headerGrid.Children.Add(CreateSortHeaderButton("InputDate", "Survey_Input_Date_Header", 0));
            headerGrid.Children.Add(CreateSortHeaderButton("SurveyName", "Survey_Name_Header", 1));
            headerGrid.Children.Add(CreateSortHeaderButton("Position", "Survey_Position_Header", 2));
            headerGrid.Children.Add(CreateSortHeaderButton("Status", "Survey_Input_Status_Header", 3));

            headerGrid.Children.Add(CreateSortIcon("InputDate", 0, sortToIconNameConverter));
            headerGrid.Children.Add(CreateSortIcon("SurveyName", 1, sortToIconNameConverter));
            headerGrid.Children.Add(CreateSortIcon("Position", 2, sortToIconNameConverter));
            headerGrid.Children.Add(CreateSortIcon("Status", 3, sortToIconNameConverter));

            var headerSeparator = new BoxView();
            Grid.SetColumn(headerSeparator, 0);
            Grid.SetColumnSpan(headerSeparator, 4);
            headerSeparator.InputTransparent = true;
            headerSeparator.HeightRequest = 1;
            headerSeparator.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
            headerSeparator.VerticalOptions = LayoutOptions.End;
            headerSeparator.HorizontalOptions = LayoutOptions.Fill;
            headerSeparator.Margin = new Thickness(0);
            headerGrid.Children.Add(headerSeparator);

            listGrid.Children.Add(headerGrid);

            lvData = new RListViewX();
            lvData.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(lvData, 1);
            lvData.Style = (Style)FindResource("CommonListViewStyle");
            lvData.SetValue(RListViewX.AllowsSelectionProperty, true);
            lvData.RowSelectedEvent += lvData_RowSelectedEvent;
            lvData.ItemTemplate = new DataTemplate(LoadItemTemplate);
            listGrid.Children.Add(lvData);

            layoutGrid.Children.Add(listGrid);

            bottomBar = new UC.BottomBar();
            Grid.SetRow(bottomBar, 4);
            layoutGrid.Children.Add(bottomBar);

            topBar = new UC.TopBar();
            Grid.SetRow(topBar, 0);
            topBar.SetValue(UC.TopBar.ShowBackButtonProperty, true);
            topBar.SetValue(UC.TopBar.ShowHelpButtonProperty, false);
            topBar.SetValue(UC.TopBar.ShowSearchButtonProperty, false);
            topBar.SetValue(UC.TopBar.ShowViewTypeButtonProperty, false);
            layoutGrid.Children.Add(topBar);

            SetValue(ContentView.ContentProperty, layoutGrid);
        }

        /// <summary>
        /// The header button sends its sortKey to the bound DataSorting.ChangeSortCommand. The key
        /// must match the one given to CreateSortIcon for the same column.
        /// </summary>
        private RButton CreateSortHeaderButton(string sortKey, string textKey, int column)
        {
            var button = new RButton();
            button.SetBinding(Button.CommandProperty, "DataSorting.ChangeSortCommand");
            button.CommandParameter = sortKey;
            Grid.SetColumn(button, column);
            button.Style = (Style)FindResource("SortHeaderButtonStyle");
            button.Text = textKey.Translate();
            button.SetValue(RButton.TextAlignmentProperty, TextAlignment.Center);
            return button;
        }

        private RImage CreateSortIcon(string sortKey, int column, IValueConverter converter)
        {
            var icon = new RImage();
            Grid.SetColumn(icon, column);
            icon.Style = (Style)FindResource("SortIconStyle");
            // The icon binds to the whole DataSorting object, with the column's sortKey as the
            // converter parameter, so the converter can choose a separate icon for each column.
            icon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: converter, converterParameter: sortKey));
            return icon;
        }
    }

    public class SBOeShiftInspectionInputHistoryModelForList : CrudModelBase
    {
        public int? ID = null;
        public DateTime ProductionDate = default(DateTime);
        public string SurveyName = null;                
        public string ShiftName = null;
        public string Inspector = null;
        public string Status = null;
        public string Position = null;
        public bool IsDefectActionAdded = false;

        /// <summary>
        /// Only "On Going" maps to the stop icon; "Completed" and every other status get the play
        /// icon.
        /// </summary>
        public string StatusIcon
        {
            get
            {
                string retVal = null;

                if (Status.EqualsEx("On Going"))
                {
                    retVal = "btn_stop.png";
                }
                else if (Status.EqualsEx("Completed"))
                {
                    retVal = "btn_play.png";
                }
                else
                {
                    retVal = "btn_play.png";
                }

                return retVal;
            }
        }

        public string DefectStatusIcon
        {
            get
            {
                string retVal = null;

                // The stop icon marks entries where a defect action was added.
                if (IsDefectActionAdded==true)
                {
                    retVal = "btn_stop.png";
                }
                else
                {
                    retVal = "btn_play.png";                    
                }

                return retVal;
            }
        }
    }
}

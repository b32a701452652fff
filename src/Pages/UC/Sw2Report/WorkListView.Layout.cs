/*
 * Builds the work-list view: a header grid of sort buttons and sort icons above a list whose rows
 * come from a lazily created template. InitializeComponent hands off to the runtime XAML loader
 * when a resource loader or XAML file provider can supply content. Otherwise it builds the tree in
 * code, registering three names and filling the fields. Style and converter lookups go through
 * FindStaticResource, so the view's resources are added before any lookup.
 */
namespace CyvoBex.Pages.UC.Sw2Report {
    public partial class WorkListView : global::CyvoBex.Pages.UC.UCBase {

        // The named elements, as XamlG declares them for x:Name.
        private global::CyvoBex.Pages.UC.Sw2Report.WorkListView @this;
        private global::Xamarin.Forms.Grid @contentHeaderGrd;
        private global::Zenvilix.Libs.Controllers.RListViewX @lvData;

        /// <summary>
        /// The view's XAML loaded at run time (only where a XAML file for it can be provided),
        /// then its named elements found.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(WorkListView));
            @this = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CyvoBex.Pages.UC.Sw2Report.WorkListView>(this, "this");
            @contentHeaderGrd = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "contentHeaderGrd");
            @lvData = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Zenvilix.Libs.Controllers.RListViewX>(this, "lvData");
        }

        /// <summary>
        /// The list's DataTemplate as XamlC compiles it: each row is built by the row template
        /// (CreateItemTemplate, WorkListView.ItemTemplate.cs), made once.
        /// </summary>
        private sealed class ItemTemplateLoader {
            public object[] parentValues;
            public WorkListView root;
            private global::Xamarin.Forms.DataTemplate rowTemplate;

            public object LoadDataTemplate() {
                // The template is built on the first row request and reused afterwards, while each
                // call still returns new content.
                rowTemplate = rowTemplate ?? root.CreateItemTemplate();
                return rowTemplate.CreateContent();
            }
        }

        private void InitializeComponent() {
            global::System.Reflection.Assembly assembly = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(WorkListView)).Assembly;
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled)  {
                var resourceLoader = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery {
                    AssemblyName = assembly.GetName(),
                    ResourcePath = "Pages/UC/Sw2Report/WorkListView.xaml",
                    Instance = this
                };
                if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoader)) {
                    __InitComponentRuntime(); return;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime(); return;
            }

            global::Xamarin.Forms.Internals.INameScope nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);

            global::Xamarin.Forms.Grid rootGrid = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.Grid headerGrid = new global::Xamarin.Forms.Grid();
            global::Zenvilix.Libs.Controllers.RListViewX listView = new global::Zenvilix.Libs.Controllers.RListViewX();

            nameScope.RegisterName("this", this);
            if (this.StyleId == null) {
                this.StyleId = "this";
            }
            nameScope.RegisterName("contentHeaderGrd", headerGrid);
            if (headerGrid.StyleId == null) {
                headerGrid.StyleId = "contentHeaderGrd";
            }
            nameScope.RegisterName("lvData", listView);
            if (listView.StyleId == null) {
                listView.StyleId = "lvData";
            }
            this.@this = this;
            this.@contentHeaderGrd = headerGrid;
            this.@lvData = listView;

            global::Xamarin.Forms.ResourceDictionary __resources = new global::Xamarin.Forms.ResourceDictionary();
            this.Resources = __resources;
            __resources.Add("SortToIconNameConverter", new global::Zenvilix.Libs.Converters.SortToIconNameConverter());
            __resources.Add("FormatNumberConverter", new global::Zenvilix.Libs.Converters.FormatNumberConverter());
            __resources.Add("FormatDatetimeConvertor", new global::Zenvilix.Libs.Converters.FormatDatetimeConvertor());
            this.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.Transparent);

            rootGrid.Style = (global::Xamarin.Forms.Style)FindStaticResource("CommonGridLayoutStyle");
            rootGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
            rootGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Star });

            global::Xamarin.Forms.Grid.SetRow(headerGrid, 0);
            headerGrid.Style = (global::Xamarin.Forms.Style)FindStaticResource("ListViewCellLayoutStyle");
            headerGrid.Margin = new global::Xamarin.Forms.Thickness(0d);
            headerGrid.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Fill;
            headerGrid.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill;
            headerGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(40d) });
            headerGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(0.2d, global::Xamarin.Forms.GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(0.225d, global::Xamarin.Forms.GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(0.15d, global::Xamarin.Forms.GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(0.225d, global::Xamarin.Forms.GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(0.2d, global::Xamarin.Forms.GridUnitType.Star) });
            headerGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
            headerGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });

            global::Zenvilix.Libs.Controllers.RButton CreateSortButton(int column, string textKey, string sortKey) {
                var button = new global::Zenvilix.Libs.Controllers.RButton();
                global::Xamarin.Forms.Grid.SetColumn(button, column);
                button.Style = (global::Xamarin.Forms.Style)FindStaticResource("SortHeaderButtonStyle");
                button.Text = (string)new global::CyvoBex.Commons.TranslateExtension { Text = textKey }.ProvideValue(null);
                button.SetValue(global::Zenvilix.Libs.Controllers.RButton.TextAlignmentProperty, global::Xamarin.Forms.TextAlignment.Start);
                button.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("DataSorting.ChangeSortCommand"));
                button.SetValue(global::Xamarin.Forms.Button.CommandParameterProperty, sortKey);
                return button;
            }

            global::Zenvilix.Libs.Controllers.RImage CreateSortIcon(int column, string sortKey) {
                var icon = new global::Zenvilix.Libs.Controllers.RImage();
                global::Xamarin.Forms.Grid.SetColumn(icon, column);
                icon.Style = (global::Xamarin.Forms.Style)FindStaticResource("SortIconStyle");
                icon.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding(
                    "DataSorting",
                    converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource("SortToIconNameConverter"),
                    converterParameter: sortKey));
                return icon;
            }

            global::Zenvilix.Libs.Controllers.RLabel headerLabel = new global::Zenvilix.Libs.Controllers.RLabel();
            global::Xamarin.Forms.Grid.SetColumn(headerLabel, 0);
            global::Xamarin.Forms.Grid.SetRowSpan(headerLabel, 2);
            headerLabel.Style = (global::Xamarin.Forms.Style)FindStaticResource("ListHearderStyle");
            headerGrid.Children.Add(headerLabel);

            headerGrid.Children.Add(CreateSortButton(1, "Sw2_Report_Type", "ReportType"));
            headerGrid.Children.Add(CreateSortButton(2, "Sw2_ApplyVoteDate", "ApplyVoteDate"));
            headerGrid.Children.Add(CreateSortButton(3, "MachineSearch_HourMeter", "HourMeter"));
            headerGrid.Children.Add(CreateSortButton(4, "UC_Search_CustomerName", "CustomerName"));
            headerGrid.Children.Add(CreateSortButton(5, "Sw2_Submitter", "Submitter"));

            headerGrid.Children.Add(CreateSortIcon(1, "ReportType"));
            headerGrid.Children.Add(CreateSortIcon(2, "ApplyVoteDate"));
            headerGrid.Children.Add(CreateSortIcon(3, "HourMeter"));
            headerGrid.Children.Add(CreateSortIcon(4, "CustomerName"));
            headerGrid.Children.Add(CreateSortIcon(5, "Submitter"));

            global::Zenvilix.Libs.Controllers.RButton serialNoButton = CreateSortButton(1, "Sw2_Serial_No", "SerialNo");
            global::Xamarin.Forms.Grid.SetColumnSpan(serialNoButton, 2);
            global::Xamarin.Forms.Grid.SetRow(serialNoButton, 1);
            headerGrid.Children.Add(serialNoButton);

            global::Zenvilix.Libs.Controllers.RButton subjectButton = CreateSortButton(3, "Sw2_Subject", "Subject");
            global::Xamarin.Forms.Grid.SetColumnSpan(subjectButton, 3);
            global::Xamarin.Forms.Grid.SetRow(subjectButton, 1);
            headerGrid.Children.Add(subjectButton);

            global::Zenvilix.Libs.Controllers.RImage serialNoIcon = CreateSortIcon(1, "SerialNo");
            global::Xamarin.Forms.Grid.SetColumnSpan(serialNoIcon, 2);
            global::Xamarin.Forms.Grid.SetRow(serialNoIcon, 1);
            headerGrid.Children.Add(serialNoIcon);

            global::Zenvilix.Libs.Controllers.RImage subjectIcon = CreateSortIcon(3, "Subject");
            global::Xamarin.Forms.Grid.SetColumnSpan(subjectIcon, 3);
            global::Xamarin.Forms.Grid.SetRow(subjectIcon, 1);
            headerGrid.Children.Add(subjectIcon);

            global::Xamarin.Forms.BoxView separator = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.Grid.SetColumn(separator, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(separator, 5);
            separator.InputTransparent = true;
            separator.HeightRequest = 1d;
            separator.BackgroundColor = (global::Xamarin.Forms.Color)FindStaticResource("ListViewCellSeparatorColor");
            separator.VerticalOptions = global::Xamarin.Forms.LayoutOptions.End;
            separator.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill;
            separator.Margin = new global::Xamarin.Forms.Thickness(0d);
            headerGrid.Children.Add(separator);

            rootGrid.Children.Add(headerGrid);

            global::Xamarin.Forms.Grid.SetRow(listView, 1);
            listView.Style = (global::Xamarin.Forms.Style)FindStaticResource("CommonListViewStyle");
            ItemTemplateLoader itemTemplateLoader = new ItemTemplateLoader();
            global::Xamarin.Forms.DataTemplate itemTemplate = new global::Xamarin.Forms.DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, listView, rootGrid, this };
            itemTemplateLoader.root = this;
            listView.SetValue(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemTemplateProperty, itemTemplate);
            rootGrid.Children.Add(listView);

            this.Content = rootGrid;
        }

        private object FindStaticResource(string key) {
            object value;
            // The view's own resources are searched first, so a local key hides an
            // application-wide one with the same key.
            if (this.Resources != null && this.Resources.TryGetValue(key, out value)) {
                return value;
            }
            global::Xamarin.Forms.Application application = global::Xamarin.Forms.Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value)) {
                return value;
            }
            // A key missing from both dictionaries throws, which aborts InitializeComponent.
            throw new global::System.Collections.Generic.KeyNotFoundException(string.Format("StaticResource not found for key {0}", key));
        }
    }
}

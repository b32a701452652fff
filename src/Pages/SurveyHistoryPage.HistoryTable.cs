/*
 * Builds the survey history list from a table. The constructor loads the XAML and passes the table
 * to CreateTable. CreateTable sets a header cell built by CreateRow, then adds one grid cell per
 * data row to combinelistview.CompleteDataSources, in table order. Each row shows its Timestamp,
 * SurveyName and Position values. A row whose isTempSave value reads as "1" is drawn in amber and
 * shows a translated temporary-save label in a fixed 50-unit last column. FindResource looks up a
 * key in the page's resources first and then in the application's.
 */
using DSoft.Datatable;
using CyvoBex.Commons;
using CyvoBex.Controllers;
using CyvoBex.Data.DbManager;
using CyvoBex.Data.Models.ModelLogs;
using CyvoBex.Data.Models.ModelMasters;
using CyvoBex.Pages.Base;
using CyvoBex.Pages.UC;
using Zenvilix.Libs.Communication;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Zenvilix.Libs.Helpers;
using Zenvilix.Libs.Messagings;
using Zenvilix.Libs.Models;
using Zenvilix.Libs.Renderers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyHistoryPage : PageBase
    {
        public SurveyHistoryPage(Guid localPartnerID, string localPartnerName, DataTable ListOfSurvey, string pagename, bool isTempSave, bool isIndividual)
        {
            // InitializeComponent has to run first, because CreateTable uses combinelistview and
            // the page's Resources styles, and loading the XAML is what sets them up.
            InitializeComponent();

            CreateTable(ListOfSurvey);
        }

        /// <summary>
        /// Each call replaces the header but adds cells to CompleteDataSources without clearing it,
        /// so calling this twice on one page lists every row twice.
        /// </summary>
        public void CreateTable(DataTable someTable)
        {
            int i;
            // Amber marks temporarily saved rows; the light gray is the color for every other row.
            Color input_tempsave_color = Color.FromHex("#ffc966");
            Color input_default_color = Color.FromHex("#F4F4F4");
            // CreateRow ignores the table's contents, so the header is the same three translated
            // titles even when the table has no rows.
            combinelistview.Header = CreateRow(someTable);
            //data cell rows  

            int dataRows;
            // Only the row count decides how many rows show. Every row is shown. For example,
            // 5 rows give 5 cells, 1 row gives 1 cell and 0 rows give none.
            if (someTable.Rows.Count > 1)
            {
                dataRows = someTable.Rows.Count;
            }
            else if (someTable.Rows.Count == 1)
            {
                dataRows = someTable.Rows.Count;
            }
            else
            {
                dataRows = 0;
            }

            // When the table has no isTempSave column, temSaveCol stays null and every row gets
            // the default style.
            DataColumn temSaveCol = null;
            if (someTable.Columns.Contains("isTempSave"))
            {

                temSaveCol = someTable.Columns["isTempSave"];

            }


            bool isUsingDefaultRowStyle = true;

            for (i = 0; i < dataRows; i++)
            {
                // A row is temporary only if its isTempSave value prints exactly as "1". For
                // example, a stored 1 gives "1" and is amber, while a null value, "0" or a boolean
                // true, which prints as "True", all keep the default gray.
                isUsingDefaultRowStyle = temSaveCol == null || !"1".Equals(someTable.Rows[i][temSaveCol]?.ToString());

                // Each row grid has three star columns in the same 0.25/0.5/0.25 shares as the
                // header. A fourth fixed 50-unit column holds the temporary marker.
                RViewCell cell = new RViewCell
                {
                    View = new Grid
                    {
                        Style = (Style)Resources["ListViewCellLayoutStyle"],
                        ColumnDefinitions =
                        {
                                new ColumnDefinition(){ Width = GridLength.Parse("0.25*")},
                                new ColumnDefinition(){ Width = GridLength.Parse("0.5*")},
                                new ColumnDefinition(){ Width = GridLength.Parse("0.25*")},
                                new ColumnDefinition(){ Width = GridLength.Parse("50")}
                        },

                        Children =
                        {
                            {
                                new RLabel {
                                    // This first label is the only one that also sets a minimum
                                    // height, taken from the application-level Size40 resource and
                                    // unboxed as a double.
                                    Style =  (Style) Resources["ListLabelCellStyle"],
                                    BackgroundColor = isUsingDefaultRowStyle ? input_default_color : input_tempsave_color,
                                    Text = someTable.Rows[i]["Timestamp"]?.ToString(),
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    MinimumHeightRequest = (double)Application.Current.Resources["Size40"]
                                }, 0, 0
                            },

                            {
                                new RLabel {
                                    Style = (Style) Resources["ListLabelCellStyle"],
                                    BackgroundColor = isUsingDefaultRowStyle ? input_default_color : input_tempsave_color,
                                    Text = someTable.Rows[i]["SurveyName"]?.ToString(),
                                    HorizontalTextAlignment = TextAlignment.Start
                                }, 1, 0
                            },

                            {
                                new RLabel {
                                    Style = (Style) Resources["ListLabelCellStyle"],
                                    BackgroundColor = isUsingDefaultRowStyle ? input_default_color : input_tempsave_color,
                                    Text = someTable.Rows[i]["Position"]?.ToString(),
                                    HorizontalTextAlignment = TextAlignment.Center
                                }, 2, 0
                            },

                            {
                                new RLabel {
                                    // This label and the BoxView below share column 3 and have
                                    // opposite IsVisible values. Only one of them shows, so the
                                    // last column is either the amber label or a gray filler that
                                    // matches the row.
                                    Style = (Style) Resources["ListLabelCellStyle"],
                                    BackgroundColor = input_tempsave_color,
                                    Text = "Survey_Input_Temporary".Trans(),
                                    IsVisible = !isUsingDefaultRowStyle,
                                    HorizontalTextAlignment = TextAlignment.Center
                                }, 3, 0
                            },

                            {
                                new BoxView{
                                    // InputTransparent lets taps pass through the filler to the
                                    // cell, as they also do for the separator below.
                                    InputTransparent = true,
                                    IsVisible = isUsingDefaultRowStyle,
                                    BackgroundColor = input_default_color,

                                    VerticalOptions = LayoutOptions.Fill,
                                    HorizontalOptions = LayoutOptions.Fill,
                                    Margin = 0,
                                }, 3, 0
                            },

                            {
                                new BoxView {
                                    // This Children.Add overload takes exclusive right and bottom
                                    // bounds, so 0, 4, 0, 1 spans all four columns of row 0.
                                    // Anchored at the bottom, it draws a 1-unit separator line
                                    // under the row.
                                    InputTransparent = true,
                                    HeightRequest = 1f,
                                    BackgroundColor = (Color)Resources["ListViewCellSeparatorColor"],
                                    VerticalOptions = LayoutOptions.End,
                                    HorizontalOptions = LayoutOptions.Fill,
                                    Margin = 0
                                }, 0, 4, 0, 1
                            }
                        }
                    }

                };
                // Cells are added in the table's row order, so the list shows rows in the order
                // the table holds them.
                combinelistview.CompleteDataSources.Add(cell);
            }

        }
        private RViewCell CreateRow(DataTable someTable)
        {
            Style headerStyle;
            // Tablets get their own header style and, below, a Size30 font taken from the
            // application resources.
            if (AppSettings.IsRunningTablet)
            {
                headerStyle = (Style)Resources["HeaderLabelTablet"];
            }
            else
            {
                headerStyle = (Style)Resources["HeaderLabel"];
            }

            // The header has only three columns and no cell for the 50-unit marker column that
            // data rows add.
            RViewCell cell = new RViewCell
            {
                View = new Grid
                {
                    Children =
                        {
                            {
                                new RLabel {
                                    // On a tablet, Size30 is unboxed as an int, so that resource
                                    // must hold an int. On other devices the font size is
                                    // default(double), which is 0.
                                    Style=headerStyle,
                                    Text = "Changed_Date".Trans(),
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                    Margin=new Thickness(5, 0, 1, 0),
                                    FontSize= AppSettings.IsRunningTablet==true? (int)(Application.Current.Resources["Size30"]):default(double)

                                }, 0, 0
                            },


                            {
                                new RLabel {
                                    Style=headerStyle,
                                    Text = "SurveyName".Trans() ,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    Margin = new Thickness(1, 0, 1, 0),
                                    FontSize= AppSettings.IsRunningTablet==true? (int)(Application.Current.Resources["Size30"]):default(double)
                                }, 1, 0
                            },


                            {
                                new RLabel {

                                    Style=headerStyle,
                                    Text = "Position".Trans(),
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                    Margin = new Thickness(1, 0, 1, 0),
                                    FontSize= AppSettings.IsRunningTablet==true? (int)(Application.Current.Resources["Size30"]):default(double)
                                }, 2, 0
                            }
                        },
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    ColumnDefinitions =
                    {

                        new ColumnDefinition(){ Width = GridLength.Parse("0.25*")},
                        new ColumnDefinition(){ Width = GridLength.Parse("0.5*")},
                        new ColumnDefinition(){ Width = GridLength.Parse("0.25*")},
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(40, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(40, GridUnitType.Auto) },
                    }

                }
            };

            return cell;
        }

        /// <summary>
        /// Unlike the direct Resources[...] reads above, this checks the page dictionary with
        /// TryGetValue, so a missing key there is not an error.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // The application dictionary is indexed directly, so a key found in neither dictionary
            // throws KeyNotFoundException.
            return Application.Current.Resources[key];
        }
    }
}

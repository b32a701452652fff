/*
 * Builds the calendar's row template: a grid of seven equal-width date buttons, each bound to the
 * column item "Col1" to "Col7" of the row's binding context, with clicks routed to
 * btnSelectDateClicked. The button style is looked up in this view's resources first, then in the
 * application's.
 */
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    public partial class CalendarView : UCBase
    {
        private const int DaysPerWeek = 7;

        private ViewCell LoadDataTemplate()
        {
            var grid = new Grid();
            for (int column = 0; column < DaysPerWeek; column++)
            {
                // Every column gets the same 0.142 star weight, so the seven share the row width
                // equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.142, GridUnitType.Star) });
            }

            for (int column = 0; column < DaysPerWeek; column++)
            {
                // Column 0 binds to "Col1" and column 6 to "Col7", so row items must expose
                // properties with these names.
                string day = "Col" + (column + 1);
                var button = new RButton();
                Grid.SetColumn(button, column);
                button.Style = FindDateStyle("DateStyleCalender");
                button.SetBinding(Button.FontAttributesProperty, day + ".FontAttributes");
                button.SetBinding(Button.BorderWidthProperty, day + ".BorderWidth");
                button.SetBinding(VisualElement.BackgroundColorProperty, day + ".BackgroundColor");
                button.SetBinding(Button.TextColorProperty, day + ".TextColorDate");
                button.SetBinding(Button.TextProperty, day + ".DateDisplay");
                // The bound date sits in Tag so the shared click handler can tell which day was
                // pressed.
                button.SetBinding(RButton.TagProperty, day + ".Date");
                button.Clicked += btnSelectDateClicked;
                grid.Children.Add(button);
            }

            return new ViewCell { View = grid };
        }

        private Style FindDateStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }
            // Falls back to application resources when the key is absent locally.
            return (Style)Application.Current.Resources[key];
        }
    }
}

/*
 * A tappable date field that shows SelectedDate in the app's date format, or the placeholder text
 * when no date is set. Its bindable properties act on the view directly: SelectedDate redraws the
 * label, BgColor sets the background, and isShowCalendarIcon toggles the icon and also decides
 * whether a tap does anything. A tap raises BeforeOpenCalendarEvent, then opens the calendar
 * bounded by the max and min dates. The picked date is written to SelectedDate, which redraws the
 * label and flows back through the two-way binding.
 */
using System;
using CyvoBex.Commons;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC
{
    /// <summary>
    /// A date field: shows SelectedDate, and a tap (while its calendar icon shows) raises
    /// BeforeOpenCalendarEvent and opens the calendar between MinDateSelection and
    /// MaxDateSelection; the date picked there becomes SelectedDate.
    /// </summary>
    public class RCalendar : UCBase
    {
        /// <summary>
        /// Two-way, so a date picked in the calendar also updates the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(RCalendar), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RCalendar)b).ShowDate());
        public static readonly BindableProperty BgColorProperty = BindableProperty.Create(nameof(BgColor), typeof(Color), typeof(RCalendar), Color.White,
            propertyChanged: (b, o, n) => ((RCalendar)b).BackgroundColor = (Color)n);
        public static readonly BindableProperty MaxDateSelectionProperty = BindableProperty.Create(nameof(MaxDateSelection), typeof(DateTime?), typeof(RCalendar), null);
        public static readonly BindableProperty MinDateSelectionProperty = BindableProperty.Create(nameof(MinDateSelection), typeof(DateTime?), typeof(RCalendar), null);
        /// <summary>
        /// Defaults to true. Setting it to false hides the icon and also makes OnTapped return
        /// without opening the calendar.
        /// </summary>
        public static readonly BindableProperty isShowCalendarIconProperty = BindableProperty.Create(nameof(isShowCalendarIcon), typeof(bool), typeof(RCalendar), true,
            propertyChanged: (b, o, n) => ((RCalendar)b).imgIcon.IsVisible = (bool)n);

        public DateTime? SelectedDate { get { return (DateTime?)GetValue(SelectedDateProperty); } set { SetValue(SelectedDateProperty, value); } }
        public Color BgColor { get { return (Color)GetValue(BgColorProperty); } set { SetValue(BgColorProperty, value); } }
        public DateTime? MaxDateSelection { get { return (DateTime?)GetValue(MaxDateSelectionProperty); } set { SetValue(MaxDateSelectionProperty, value); } }
        public DateTime? MinDateSelection { get { return (DateTime?)GetValue(MinDateSelectionProperty); } set { SetValue(MinDateSelectionProperty, value); } }
        public bool isShowCalendarIcon { get { return (bool)GetValue(isShowCalendarIconProperty); } set { SetValue(isShowCalendarIconProperty, value); } }

        private string placeholder;

        /// <summary>Shown while no date is selected.</summary>
        public string Placeholder { get { return placeholder; } set { placeholder = value; ShowDate(); } }

        public event EventHandler BeforeOpenCalendarEvent;

        private readonly RLabel lblDate = new RLabel { VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
        private readonly RImage imgIcon = new RImage { Source = "calendar_icon.png", HorizontalOptions = LayoutOptions.End, WidthRequest = 20 };

        public RCalendar()
        {
            // The changed callback does not run for the default value, so the default white is
            // copied to the background here.
            BackgroundColor = BgColor;
            Content = new Grid { Padding = new Thickness(5, 0), Children = { lblDate, imgIcon } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => OnTapped();
            GestureRecognizers.Add(tap);
        }

        private void ShowDate()
        {
            // With no date and no placeholder set, the label shows no text.
            lblDate.Text = SelectedDate == null ? Placeholder : Utility.FormatDateTime(SelectedDate, CyvoBex.Resources.AppResources.DTC_Date_format);
        }

        /// <summary>What a tap does: opens the calendar on the selected date, or on today.</summary>
        public void OnTapped()
        {
            // A disabled control, or one with its icon hidden, ignores taps.
            if (!IsEnabled || !isShowCalendarIcon)
                return;
            BeforeOpenCalendarEvent?.Invoke(this, EventArgs.Empty);
            // Maximum comes before minimum in this call. The result callback sets SelectedDate,
            // which triggers ShowDate through the property's changed callback.
            CalendarView.Show(CalendarView.CalendarType.DATE, SelectedDate ?? DateTime.Now, (instance, result) => SelectedDate = result, MaxDateSelection, MinDateSelection);
        }
    }
}

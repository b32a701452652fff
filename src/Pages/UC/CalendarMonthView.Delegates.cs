using System;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC
{
    public partial class CalendarMonthView : UCBase
    {
        //Delegates
        /// <summary>
        /// Event-style signature; sender is untyped, unlike CalendarCallback's typed instance.
        /// </summary>
        public delegate void OnOptionSelected(object sender, DateTime SelectedDate);
    }
}

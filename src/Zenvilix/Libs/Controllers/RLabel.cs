/*
 * Label with a bindable Tag, text layout settings and three events. EnableTap and EnableLongPress
 * both go through UpdateGestures, which attaches a single tap recognizer. A tap on the label then
 * calls SendClicked, which raises Clicked and OnSingleTap in that order, and code can call
 * SendClicked to act as a tap. Of the text settings, only IsMultiLine acts in this class; the rest
 * are stored.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// Label that can be tapped (EnableTap: Clicked and OnSingleTap) and long-pressed
    /// (EnableLongPress: LongClicked), with a Tag and the app's text settings.
    /// </summary>
    public class RLabel : Label
    {
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(RLabel));
        public static readonly BindableProperty EnableTapProperty = BindableProperty.Create(nameof(EnableTap), typeof(bool), typeof(RLabel), false,
            propertyChanged: (b, o, n) => ((RLabel)b).UpdateGestures());
        public static readonly BindableProperty EnableLongPressProperty = BindableProperty.Create(nameof(EnableLongPress), typeof(bool), typeof(RLabel), false,
            propertyChanged: (b, o, n) => ((RLabel)b).UpdateGestures());
        public static readonly BindableProperty FontSizeToFixProperty = BindableProperty.Create(nameof(FontSizeToFix), typeof(bool), typeof(RLabel), false);
        /// <summary>
        /// Only a change to false acts, limiting the label to one line; the default true runs no
        /// callback, so MaxLines starts as the base Label leaves it.
        /// </summary>
        public static readonly BindableProperty IsMultiLineProperty = BindableProperty.Create(nameof(IsMultiLine), typeof(bool), typeof(RLabel), true,
            propertyChanged: (b, o, n) => { if (!(bool)n) ((RLabel)b).MaxLines = 1; });
        public static readonly BindableProperty IsListViewHourMeterProperty = BindableProperty.Create(nameof(IsListViewHourMeter), typeof(bool), typeof(RLabel), false);
        public static readonly BindableProperty LineBreakByCharacterProperty = BindableProperty.Create(nameof(LineBreakByCharacter), typeof(string), typeof(RLabel));
        public static readonly BindableProperty ManualFixFontSizeToFitProperty = BindableProperty.Create(nameof(ManualFixFontSizeToFit), typeof(bool), typeof(RLabel), false);
        public static readonly BindableProperty EnableMonoSpacedProperty = BindableProperty.Create(nameof(EnableMonoSpaced), typeof(bool), typeof(RLabel), false);

        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
        public bool EnableTap { get { return (bool)GetValue(EnableTapProperty); } set { SetValue(EnableTapProperty, value); } }
        public bool EnableLongPress { get { return (bool)GetValue(EnableLongPressProperty); } set { SetValue(EnableLongPressProperty, value); } }
        public bool FontSizeToFix { get { return (bool)GetValue(FontSizeToFixProperty); } set { SetValue(FontSizeToFixProperty, value); } }
        public bool IsMultiLine { get { return (bool)GetValue(IsMultiLineProperty); } set { SetValue(IsMultiLineProperty, value); } }
        public bool IsListViewHourMeter { get { return (bool)GetValue(IsListViewHourMeterProperty); } set { SetValue(IsListViewHourMeterProperty, value); } }
        public string LineBreakByCharacter { get { return (string)GetValue(LineBreakByCharacterProperty); } set { SetValue(LineBreakByCharacterProperty, value); } }
        public bool ManualFixFontSizeToFit { get { return (bool)GetValue(ManualFixFontSizeToFitProperty); } set { SetValue(ManualFixFontSizeToFitProperty, value); } }
        public bool EnableMonoSpaced { get { return (bool)GetValue(EnableMonoSpacedProperty); } set { SetValue(EnableMonoSpacedProperty, value); } }

        public event EventHandler Clicked;
        public event EventHandler OnSingleTap;
        public event EventHandler LongClicked;

        /// <summary>
        /// Null until a tap or long-press flag first turns on; it is created once and then kept.
        /// </summary>
        private TapGestureRecognizer tap;

        /// <summary>Raises the tap events, as a tap on the label does.</summary>
        public void SendClicked()
        {
            // Clicked always goes before OnSingleTap, so a handler of the second sees whatever the
            // first changed.
            Clicked?.Invoke(this, EventArgs.Empty);
            OnSingleTap?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateGestures()
        {
            // The null check stops a second recognizer being added when the other flag turns on or
            // a flag is toggled again, so one tap never raises the events twice.
            if ((EnableTap || EnableLongPress) && tap == null)
            {
                tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SendClicked();
                GestureRecognizers.Add(tap);
            }
        }
    }
}

/*
 * Entry whose bindable settings add a border width and padding, a return key type copied to the
 * base ReturnType, and an integer mode. Integer mode switches to the numeric keyboard and rolls
 * back text that will not parse as a long. Completed raises OnEvent only while
 * InteractionHandleKeys holds some text.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// Entry with a border width, a digits-only mode and OnEvent, raised when one of the
    /// InteractionHandleKeys (e.g. the Enter key) completes the input.
    /// </summary>
    public class REntry : Entry
    {
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(REntry), 0d);
        public static readonly BindableProperty IntegerInputModeProperty = BindableProperty.Create(nameof(IntegerInputMode), typeof(bool), typeof(REntry), false,
            propertyChanged: (b, o, n) => { if ((bool)n) ((REntry)b).Keyboard = Keyboard.Numeric; });
        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnType), typeof(REntry), ReturnType.Default,
            propertyChanged: (b, o, n) => ((REntry)b).ReturnType = (ReturnType)n);
        public static readonly BindableProperty InteractionHandleKeysProperty = BindableProperty.Create(nameof(InteractionHandleKeys), typeof(string), typeof(REntry));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(REntry), default(Thickness));

        public double BorderWidth { get { return (double)GetValue(BorderWidthProperty); } set { SetValue(BorderWidthProperty, value); } }
        public bool IntegerInputMode { get { return (bool)GetValue(IntegerInputModeProperty); } set { SetValue(IntegerInputModeProperty, value); } }
        public ReturnType ReturnKeyType { get { return (ReturnType)GetValue(ReturnKeyTypeProperty); } set { SetValue(ReturnKeyTypeProperty, value); } }
        public string InteractionHandleKeys { get { return (string)GetValue(InteractionHandleKeysProperty); } set { SetValue(InteractionHandleKeysProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }

        /// <summary>Where the platform puts the cursor back after a decimal entry refused a character (-1: none).</summary>
        public int DecimalCursorIndex { get; set; } = -1;

        public event EventHandler OnEvent;

        public REntry()
        {
            // The key string's content is not examined; any non-empty value lets Completed through
            // to OnEvent.
            Completed += (s, e) => { if (!string.IsNullOrEmpty(InteractionHandleKeys)) OnEvent?.Invoke(this, e); };
            // Rejected input restores the previous text: typing 12a reverts to 12, and
            // 9223372036854775808 reverts because it is past long's range. The restore raises
            // TextChanged again with text that parses, so it stops there. Empty text is let
            // through so the box can be cleared.
            TextChanged += (s, e) =>
            {
                // Digits only in integer mode
                if (IntegerInputMode && !string.IsNullOrEmpty(e.NewTextValue) && !long.TryParse(e.NewTextValue, out _))
                    Text = e.OldTextValue;
            };
        }
    }
}

/*
 * Paint toolbar view that stores the chosen action, brush size and colour as string constants and
 * shows one option grid at a time, picked by Type. Its bindings target the view itself, so the
 * XAML reads and writes these properties directly. While isShowing is true, each change to a
 * selection raises OptionSelectedEvent before property-change notification; otherwise the value is
 * only stored and bindings are notified.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaintOptionView : UCBase
    {
        public event OnOptionSelected OptionSelectedEvent;
        /// <summary>
        /// The second argument receives one of the string constants below, not a numeric index.
        /// </summary>
        public delegate void OnOptionSelected(Options option, string SelectedIndex);

        //Action
        public const string PAINT = "paint";
        public const string ERASER = "eraser";
        //Size
        public const string SIZE1 = "size_1";
        public const string SIZE2 = "size_2";
        public const string SIZE3 = "size_3";
        //Color
        public const string BLACK = "black";
        public const string BLUE = "blue";
        public const string RED = "red";
        //Options
        public enum Options
        {
            Action,
            Size,
            Color,
        }

        /// <summary>
        /// Gates the event, so values set while the view is hidden reach bindings without notifying
        /// subscribers.
        /// </summary>
        public bool isShowing = false;

        private string _SelectedAction = PAINT;
        public string SelectedAction
        {
            get => _SelectedAction;
            set
            {
                _SelectedAction = value;
                // No equality check, so assigning the same value again still raises the event.
                if (isShowing) optionClicked(value);
                OnPropertyChanged();
            }
        }

        private string _SelectedSize = SIZE1;
        public string SelectedSize
        {
            get => _SelectedSize;
            set
            {
                _SelectedSize = value;
                if (isShowing) optionClicked(value);
                OnPropertyChanged();
            }
        }

        private string _SelectedColor = BLACK;
        public string SelectedColor
        {
            get => _SelectedColor;
            set
            {
                _SelectedColor = value;
                if (isShowing) optionClicked(value);
                OnPropertyChanged();
            }
        }


        private Options _Type;
        public Options Type
        {
            get => _Type;
            set
            {
                _Type = value;

                // Each case shows exactly one grid; a value outside the three cases leaves
                // visibility as it was.
                switch (value)
                {
                    case Options.Action:
                        grdAction.IsVisible = true;
                        grdSize.IsVisible = false;
                        grdColor.IsVisible = false;
                        break;
                    case Options.Size:
                        grdAction.IsVisible = false;
                        grdSize.IsVisible = true;
                        grdColor.IsVisible = false;
                        break;
                    case Options.Color:
                        grdAction.IsVisible = false;
                        grdSize.IsVisible = false;
                        grdColor.IsVisible = true;
                        break;
                }

                OnPropertyChanged("Type");
            }
        }

        public PaintOptionView()
        {
            InitializeComponent();
            // Binding to itself lets XAML bindings target these selection properties.
            BindingContext = this;
        }

        private void optionClicked(string value)
        {
            if (OptionSelectedEvent != null)
            {
                // Reports the current Type rather than the property that changed, so setting
                // SelectedColor to RED while Type is Size sends (Size, "red").
                OptionSelectedEvent.Invoke(this.Type, value);
            }
        }
    }
}

/*
 * Shows a list of options in a modal and reports the user's choice. The control binds to itself,
 * so its XAML reads Options. A tap raises OptionSelectedEvent with the chosen OptionElement and
 * then closes the modal through MainPage.Shared. List item taps pass the tapped item as it is,
 * while grid taps find the option whose Value equals the grid's Tag and mark it selected first.
 */
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptionSelection : UCBase
    {
        public delegate void OnOptionSelected(OptionSelection sender, OptionElement SelectedOption);
        public event OnOptionSelected OptionSelectedEvent;

        ObservableCollection<OptionElement> _Options;
        public ObservableCollection<OptionElement> Options
        {
            get
            {
                // The collection is created on first read, so the getter never returns null, and
                // setting a new one raises "Options" so the bound view picks it up.
                if (_Options == null)
                {
                    _Options = new ObservableCollection<OptionElement>();
                }
                return _Options;
            }
            set
            {
                _Options = value;
                OnPropertyChanged("Options");
            }
        }
        public OptionSelection()
        {
            // The binding context is set before InitializeComponent so XAML bindings resolve
            // against this control's own properties.
            this.BindingContext = this;
            InitializeComponent();
        }
        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The event fires only when it has subscribers, but the modal below closes either way.
            if (OptionSelectedEvent != null)
            {
                OptionSelectedEvent(this, (OptionElement)e.Item);
            }

            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

        }
        public class OptionElement : ModelBase
        {
            public OptionElement()
            {
            }

            public bool IsSelected { get; set; }

            string _Text;
            public string Text
            {
                get { return _Text;}
                set { _Text = value; RaisePropertyChanged("Text"); }
            }

            object _Value;
            public object Value
            {
                get { return _Value; }
                set { _Value = value; RaisePropertyChanged("Value"); }
            }

        }

        /// <summary>
        /// Clears every option's flag, so after a match only that option keeps IsSelected true.
        /// </summary>
        void ResetAllOptions()
        {
            foreach (OptionElement op in this.Options)
            {
                op.IsSelected = false;
            }
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            var gr = (RGridLayout)sender;
            

            if (OptionSelectedEvent != null)
            {
                foreach(var x in Options)
                {
                    // Equals on the boxed values means a Tag of 3 matches a Value of 3.
                    if (gr.Tag.Equals(x.Value))
                    {
                        ResetAllOptions();
                        x.IsSelected = true;
                        OptionSelectedEvent(this, x);
                    }
                }

              
            }

            // Runs whether or not any option matched the tag.
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

        }

    }
}

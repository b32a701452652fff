/*
 * Shows a modal dialog with a title and a list of history items, using itself as its binding
 * source. The static Show method builds a new instance from an input model, keeps it in a static
 * field and passes its title and item source to ShowModal. ShowModal hands the dialog to
 * MainPage's modal host. Close asks MainPage to close the modal with the same animation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;
using CyvoBex.Commons;
using CyvoBex.Models;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyHistoryDialog : UCBase
    {
        private string _title;
        private ObservableCollection<object> _Data;

        public ApplyHistoryDialog()
        {
            // Set before InitializeComponent so XAML bindings to title and Data resolve against
            // this instance.
            BindingContext = this;
            InitializeComponent();
        }

        public string title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(title));
            }
        }

        public ObservableCollection<object> Data
        {
            get
            {
                // Created lazily so bindings never get a null collection.
                if (_Data == null)
                {
                    _Data = new ObservableCollection<object>();
                }
                return _Data;
            }
            set
            {
                _Data = value;
                OnPropertyChanged(nameof(Data));
            }
        }

        private static ApplyHistoryDialog msg;

        public static void Show(Sw2ReportInputModel _inputData)
        {
            MainPage.Shared.SetEnableInteraction(false);

            msg = new ApplyHistoryDialog();
            msg.ShowModal(_inputData.title, _inputData.itemSource);

            // Runs as soon as ShowModal returns, which can be before the queued display has run.
            MainPage.Shared.SetEnableInteraction(true);
        }

        public void ShowModal(string title = null, object _data = null)
        {
            this.title = title;

            if (_data != null)
            {
                // The data is read as a List<ActionModel>, and assigning a new collection raises
                // the change notification that rebinds the list.
                Data = new ObservableCollection<object>(_data as List<ActionModel>);
            }

            // Posted to the main thread so that callers on other threads can open the dialog.
            Device.BeginInvokeOnMainThread(() => { MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, false, null, null); });
        }

        private void Close(object sender, System.EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }
    }
}

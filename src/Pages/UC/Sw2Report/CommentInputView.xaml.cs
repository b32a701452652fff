/*
 * Shows a modal view for entering a workflow comment and reports the text back through a callback.
 * Show creates a new instance, keeps it in a static field, and calls ShowModal. ShowModal stores
 * the callback, picks the confirm button's label from the tag, fills the comment from the data,
 * and queues the modal for display on the main thread. The view binds to itself, so the comment
 * and label setters refresh the UI.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Resources;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentInputView : UCBase
    {
        private string _wfComment;
        public string wfComment
        {
            get
            {
                return this._wfComment;
            }
            set
            {
                this._wfComment = value;
                // The name passed here matches the property so two-way bindings on the comment
                // pick up the change.
                this.OnPropertyChanged("wfComment");
            }
        }

        private string _buttonName;
        public string buttonName
        {
            get
            {
                return this._buttonName;
            }
            set
            {
                this._buttonName = value;
                this.OnPropertyChanged("buttonName");
            }
        }

        /// <summary>
        /// Holds the instance most recently created by Show; each call replaces it.
        /// </summary>
        private static CommentInputView msg;

        public CommentInputView()
        {
            // Set before InitializeComponent so the XAML bindings to wfComment and buttonName
            // resolve against this instance.
            this.BindingContext = this;
            InitializeComponent();
        }

        public delegate void SelectorCallback(object sender, object rs);
        private SelectorCallback _Callback;
        public SelectorCallback Callback
        {
            get
            {
                return this._Callback;
            }
            set
            {
                this._Callback = value;
            }
        }


        public static void Show(SelectorCallback Callback = null, string tag = null, object _data = null)
        {
            MainPage.Shared.SetEnableInteraction(false);

            msg = new CommentInputView();
            msg.ShowModal(Callback, tag, _data);

            MainPage.Shared.SetEnableInteraction(true);
        }

        public void ShowModal(SelectorCallback Callback = null, string tag = null, object _data = null)
        {
            this.Callback = Callback;

            // A tag other than 2, 3, 4 or 6, including null, leaves buttonName unchanged.
            switch (tag)
            {
                case "2":
                    buttonName = AppResources.Sw2_Draft;
                    break;

                case "3":
                    buttonName = AppResources.Sw2_Transfer;
                    break;

                case "4":
                    buttonName = AppResources.Sw2_Remand;
                    break;

                case "6":
                    buttonName = AppResources.Sw2_approval;
                    break;
            }

            // A null _data gives an empty comment; any other object supplies its ToString text, so
            // the number 5 shows as "5".
            wfComment = _data == null ? null : _data.ToString();

            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut,false);
            });
        }

        private void Close(object sender, EventArgs e)
        {
            // Closes without invoking the callback, so the caller gets no result.
            MainPage.Shared.CloseModal();
        }

        private void RButton_Clicked(object sender, EventArgs e)
        {
            // The modal is closed first; the callback then receives the current comment text as
            // its second argument.
            MainPage.Shared.CloseModal();
            Callback?.Invoke(this, wfComment);
        }
    }
}

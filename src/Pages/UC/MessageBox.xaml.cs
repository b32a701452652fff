/*
 * A reusable modal message dialog with one or two buttons that reports the pressed button to an
 * optional callback. The XAML binds to this instance's own properties. `ShowModal` sets the title
 * and message, picks the button layout through `MessageBoxType` and the look through
 * `messageType`, applies any caller button texts, and then asks `MainPage.Shared` to show the
 * dialog. When a button is tapped, its handler maps the current layout to a `MessageResult` and
 * passes it to the callback. With no callback set, the handler closes the modal itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Resources;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class MessageBox : UCBase
    {
        /// <summary>
        /// Result passed to the callback. `OK` is an alias with the same value as `Ok`, so both
        /// names compare equal.
        /// </summary>
        public enum MessageResult
        {
            Ok, Yes, No, Cancel,
            OK = Ok
        }

        /// <summary>
        /// Button layout. `OK` shows only `Button0`; the other three show the two-button panel.
        /// </summary>
        public enum ButtonType
        {
            OK, OkCancel, YesNo, YesCancel
        }
        /// <summary>
        /// Picks which dialog section is visible and the background colour; `ShowModal` takes it
        /// through its `align` parameter.
        /// </summary>
        public enum MessageTypes
        {
            OptionSelecter, QuestionDialog
        }

        public delegate void MessageCallback(MessageBox instance, MessageResult result);

        /// <summary>
        /// When set, the button handlers call this and do not close the modal, so the callback must
        /// close it (it receives the instance) or the dialog stays open.
        /// </summary>
        private MessageCallback _Callback;

        private ButtonType _MessageBoxType;

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }

        private FormattedString _FormatedMessage;
        public FormattedString FormatedMessage
        {
            get { return _FormatedMessage; }
            set
            {
                _FormatedMessage = value;
                OnPropertyChanged("FormatedMessage");
            }
        }

        public MessageCallback Callback
        {
            get { return _Callback; }
            set
            {
                _Callback = value;
            }
        }


        //button
        private string _OKButtonText = CyvoBex.Resources.AppResources.Common_Ok;
        public string OKButtonText
        {
            get { return _OKButtonText; }
            set { _OKButtonText = value; }
        }

        private string _YesButtonText = CyvoBex.Resources.AppResources.Common_Yes;
        public string YesButtonText
        {
            get { return _YesButtonText; }
            set { _YesButtonText = value; }
        }

        private string _NoButtonText = CyvoBex.Resources.AppResources.Common_No;
        public string NoButtonText
        {
            get { return _NoButtonText; }
            set { _NoButtonText = value; }
        }

        private string _CancelButtonText = CyvoBex.Resources.AppResources.Common_Cancel;
        public string CancelButtonText
        {
            get { return _CancelButtonText; }
            set { _CancelButtonText = value; }
        }

        private bool _ProcessOKOnBackDefault = true;
        public bool ProcessOKOnBackDefault
        {
            get { return _ProcessOKOnBackDefault; }
            set { _ProcessOKOnBackDefault = value; }
        }


        private string _button0Text;
        public string button0Text
        {
            get { return _button0Text; }
            set
            {
                _button0Text = value;
                OnPropertyChanged("button0Text");
            }
        }

        private string _button1Text;
        public string button1Text
        {
            get { return _button1Text; }
            set
            {
                _button1Text = value;
                OnPropertyChanged("button1Text");
            }
        }

        private string _button2Text;
        public string button2Text
        {
            get { return _button2Text; }
            set
            {
                _button2Text = value;
                OnPropertyChanged("button2Text");
            }
        }

        /// <summary>
        /// The setter rebuilds the three bound button texts and the visibility from the current
        /// default texts. Example: `YesNo` gives `button1Text` Yes and `button2Text` No, hides
        /// `Button0` and shows the two-button panel. `button0Text` is always the OK text.
        /// </summary>
        public ButtonType MessageBoxType
        {
            get { return _MessageBoxType; }
            set
            {
                _MessageBoxType = value;
                // A value outside the four enum members matches no case, so the texts and
                // visibility keep their previous state.
                switch (value)
                {
                    case ButtonType.OkCancel:
                        button0Text = OKButtonText;
                        button1Text = OKButtonText;
                        button2Text = CancelButtonText;
                        Button0.IsVisible = false;
                        TwoButtonPanelVisible = true;
                        break;

                    case ButtonType.YesCancel:
                        button0Text = OKButtonText;
                        button1Text = YesButtonText;
                        button2Text = CancelButtonText;
                        Button0.IsVisible = false;
                        TwoButtonPanelVisible = true;
                        break;

                    case ButtonType.YesNo:
                        button0Text = OKButtonText;
                        button1Text = YesButtonText;
                        button2Text = NoButtonText;
                        Button0.IsVisible = false;
                        TwoButtonPanelVisible = true;
                        break;
                    case ButtonType.OK:
                        button0Text = OKButtonText;
                        button1Text = OKButtonText;
                        // In `OK` layout the second button has no text, since the two-button panel
                        // is hidden.
                        button2Text = string.Empty;
                        Button0.IsVisible = true;
                        TwoButtonPanelVisible = false;
                        break;
                }
            }
        }


        private bool _TwoButtonPanelVisible;
        public bool TwoButtonPanelVisible
        {
            get { return _TwoButtonPanelVisible; }
            set
            {
                _TwoButtonPanelVisible = value;
                OnPropertyChanged("TwoButtonPanelVisible");
            }
        }

        private string _bgColor;
        public string bgColor
        {
            get { return _bgColor; }
            set
            {
                _bgColor = value;
                OnPropertyChanged("bgColor");
            }
        }
        private MessageTypes _messageType;
        public MessageTypes messageType
        {
            get { return _messageType; }
            set
            {
                _messageType = value;
                // `QuestionDialog` uses a grey background and shows `answerDialog`. Any other
                // value uses white and shows `selectOptionDiaglog` instead.
                if (value == MessageTypes.QuestionDialog)
                {
                    bgColor = "#cccccc";
                    answerDialog.IsVisible = true;
                    selectOptionDiaglog.IsVisible = false;
                }
                else
                {
                    bgColor = "#ffffff";
                    answerDialog.IsVisible = false;
                    selectOptionDiaglog.IsVisible = true;
                }
                OnPropertyChanged("messageType");
            }
        }

        public MessageBox()
        {
            // The binding context is set before `InitializeComponent`, so XAML bindings resolve
            // against this instance's properties as soon as the elements are created.
            BindingContext = this;
            InitializeComponent();
        }

        private void ProcessButton1(object sender, System.EventArgs e)
        {
            if (Callback != null)
            {
                // The first button of the pair reports `Ok` for the `OK` and `OkCancel` layouts,
                // and `Yes` for `YesNo` and `YesCancel`.
                Callback(this, (MessageBoxType == ButtonType.OK || MessageBoxType == ButtonType.OkCancel ? MessageResult.Ok : MessageResult.Yes));
            }
            else
            {
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
            }
        }

        private void ProcessButton2(object sender, System.EventArgs e)
        {
            if (Callback != null)
            {
                // The second button reports `Cancel` for the `YesCancel` and `OkCancel` layouts.
                // In any other layout it reports `No`.
                Callback(this, (MessageBoxType == ButtonType.YesCancel || MessageBoxType == ButtonType.OkCancel ? MessageResult.Cancel : MessageResult.No));
            }
            else
            {
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
            }
        }

        public void ShowModal(string Title, string Message, ButtonType Type = ButtonType.OK, MessageCallback Callback = null, string btn1Text = null, string btn2Text = null, string btn0Text = null, string MinimumWidthRequestInput = null, MessageTypes align = MessageTypes.QuestionDialog)
        {
            this.Title = Title;
            this.Message = Message;
            // `MessageBoxType` must be set before the overrides below, because its setter
            // overwrites all three button texts with the defaults.
            this.MessageBoxType = Type;
            this.messageType = align;

            // A null or empty override leaves the layout's default text in place. Only non-empty
            // strings replace it.
            if (!String.IsNullOrEmpty(btn0Text))
            {
                this.button0Text = btn0Text;
            }


            if (!String.IsNullOrEmpty(btn1Text))
            {
                this.button1Text = btn1Text;
            }

            if (!String.IsNullOrEmpty(btn2Text))
            {
                this.button2Text = btn2Text;
            }

            // The width comes from text through `double.Parse`, which uses the current culture and
            // throws `FormatException` on text that is not a number. For example, "420" gives 420,
            // while null or empty falls back to 350.
            if (!String.IsNullOrEmpty(MinimumWidthRequestInput))
            {
                grdMsg.WidthRequest = double.Parse(MinimumWidthRequestInput);
            }
            else
            {
                grdMsg.WidthRequest = 350;
            }


            // The callback is stored before the modal is shown, so the handlers see it on the
            // first tap.
            this.Callback = Callback;

            // Showing is posted to the UI thread, so this method can be called from a background
            // thread. It returns before the dialog actually appears.
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, false, null, null);
            });
        }

        /// <summary>
        /// Convenience entry point that builds a fresh instance on each call and forwards all
        /// arguments in order. No instance state carries over between dialogs.
        /// </summary>
        public static void Show(string Title, string Message, ButtonType Type = ButtonType.OK, MessageCallback Callback = null, string Button1Text = null, string Button2Text = null, string Button0Text = null, string MinimumWidthRequestInput = null,MessageTypes align = MessageTypes.QuestionDialog)
        {
            MessageBox msgBox = new MessageBox();
            msgBox.ShowModal(Title, Message, Type, Callback, Button1Text, Button2Text, Button0Text, MinimumWidthRequestInput, align); 
        }
    }
}

/*
 * Takes a one-time password typed by the user and checks it through a service, using the login id
 * received as the page's input parameter and the global one-time token. On success it moves to the
 * reset-password page, passing the login id and the user id returned by the check. The OK handler
 * first rejects an empty field, then cancels any check object still held before starting a new
 * one. The loginId field stays null until OnLoadData runs.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace CyvoBex.Pages
{
    public partial class ForgotOneTimePasswordPage : PageBase
    {

        string _onetimePassword;

        public string onetimePassword
        {
            get { return (_onetimePassword); }
            set
            {
                _onetimePassword = value;
                // Raising the notification lets the bound entry field and this property stay in
                // step.
                this.OnPropertyChanged("onetimePassword");
            }
        }
        
        //  OnetimePasswordCheckService  Service
        OnetimePasswordCheckService srv = null;
        string loginId;

        public override void OnLoadData()
        {
            base.OnLoadData();

            loginId = InputParameter?.ToString();

        }



        public ForgotOneTimePasswordPage()
        {
            // The page is its own binding context, so XAML bindings resolve against
            // onetimePassword here.
            this.BindingContext = this;

            InitializeComponent();

        }


        bool validate()
        {
            if (string.IsNullOrEmpty(onetimePassword))
            {
                MessageBox.Show("", AppResources.OneTimePassword_Valid_Msg, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                return false;
            }
            return true;
        }

        void btnOkClicked(object s, EventArgs e)
        {
            if (validate() == false)
            {
                return;
            }


            // Only one check object is kept, so the earlier one is cancelled before the field is
            // replaced.
            if(srv != null)
            {
                srv.Cancel();
            }

            srv = new OnetimePasswordCheckService();

            srv.GetResult(
                (sender, errorCode, Data) =>
                {
                    switch (errorCode)
                    {
                        case ErrorCode.OK:
                            {
                                //  Goto  Reset Password
                                ChangePassInputModel input = new ChangePassInputModel();

                                input.loginId = loginId;
                                // A null result gives a null mstUserId rather than throwing.
                                input.mstUserId = Data?.ToString();

                                MainPage.Shared.Show("ForgotResetPasswordPage", MainPage.AnimationType.FaceInFaceOut, false, input);
                            }
                            break;

                        // Expired and wrong passwords show the same message; any other error code
                        // leaves the page unchanged.
                        case ErrorCode.Password_Expire:
                        case ErrorCode.UserID_Password_Wrong:
                            {
                                //  show error
                                MessageBox.Show("", AppResources.OneTimePassword_Incorrect_Msg, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                            }
                            break;
                    }
                }
                , srv.BuildParameter(loginId, GlobalData.OneTimeToken, onetimePassword));
        }

        void btnCancelClicked(object sender, EventArgs e)
        {
            // Showing the login page as root returns the user to the start of the flow.
            MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
        }
    }
}

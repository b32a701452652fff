/*
 * Lets the user set a new password: two bound entries are checked, the user confirms, and the new
 * password is sent through ChangePasswordService with the login and user IDs taken from the page's
 * input parameter. The service's error code then picks the message shown. On success the
 * remembered password is cleared and the login page becomes the root. OnLoadData must have set
 * inputData before a confirmed reset reaches BuildParameter.
 */
namespace CyvoBex.Pages
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Zenvilix.Libs.Controllers;
    using CyvoBex.Commons;
    using CyvoBex.Models;
    using CyvoBex.Resources;
    using CyvoBex.Services;
    using CyvoBex.Pages.UC;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotResetPasswordPage : PageBase
    {
		
	    private string _newPassword;
        private string _confirmPassword;

        /// <summary>
        /// Raises a change notification on each set so bound controls and the page stay in step;
        /// the same holds for confirmPassword.
        /// </summary>
        public string newPassword
        {
            get
            {
                return this._newPassword;
            }
            set
            {
                this._newPassword = value;
                this.OnPropertyChanged("newPassword");
            }
        }

        public string confirmPassword
        {
            get
            {
                return this._confirmPassword;
            }
            set
            {
                this._confirmPassword = value;
                this.OnPropertyChanged("confirmPassword");
            }
        }
        
		/// <summary>
		/// Kept so that a repeated reset cancels the previous request before a new one is started.
		/// </summary>
		ChangePasswordService svc;
        ChangePassInputModel inputData;
        public override void OnLoadData()
        {
            base.OnLoadData();
            // If InputParameter is not a ChangePassInputModel, the as cast leaves inputData null.
            inputData = InputParameter as ChangePassInputModel;
        }

        public ForgotResetPasswordPage()
        {
            // Set before InitializeComponent so bindings created while the XAML loads resolve
            // newPassword and confirmPassword against this page.
            BindingContext = this;
            InitializeComponent();
        }

        bool validate()
        {
            // The empty check runs first so the Equals call below never runs on a null
            // newPassword.
            if (string.IsNullOrEmpty(confirmPassword) || string.IsNullOrEmpty(newPassword))
            {
                MessageBox.Show("", AppResources.ForgotPassword_Required, CyvoBex.Pages.UC.MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                return false;
            }

            // The comparison is ordinal and case-sensitive: "Abc" and "abc" fail here and show the
            // mismatch message.
            if (!this.newPassword.Equals(this.confirmPassword)) 
            {
                MessageBox.Show("", AppResources.ChangePassword_InputRequirePassword2, CyvoBex.Pages.UC.MessageBox.ButtonType.OK, null, null,null,null,null, MessageBox.MessageTypes.QuestionDialog);
                return false;
            }
            return true;
        }

        private void btnResettingClicked(object s, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Password Reset");
            if (validate())
            {
                MessageBox.Show("", AppResources.Password_Setting_Confirm_Msg, MessageBox.ButtonType.YesCancel,
                (i, r) =>
                {
                    // The confirmation dialog is closed for either answer; only Yes goes on to the
                    // request.
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                    if (r == MessageBox.MessageResult.Yes)
                    {
                        if (svc != null)
                        {
                            svc.Cancel();
                        }

                        // A fresh service is made for each confirmed reset, replacing the one that
                        // was just cancelled.
                        svc = new ChangePasswordService();
                        svc.GetInfoChangePassword((sender, errorCode, Data) =>
                        {
                            switch (errorCode)
                            {
                                case ErrorCode.OK:
                                    MessageBox.Show("", AppResources.Password_Reset_Msg, MessageBox.ButtonType.OK,
                                    (ii, ir) =>
                                {
                                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                                    // Clears the stored password so the old one is not offered
                                    // again on the login page.
                                    Settings.RememberPassword = string.Empty;
                                    MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
                                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);

                                    break;
                                case ErrorCode.UserID_Password_Wrong:
                                    MessageBox.Show("", AppResources.ChangePassword_Error1201, MessageBox.ButtonType.OK,
                                    (ii, ir) =>
                                {
                                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                                    break;
                                // This is the only handled outcome with no callback, so the user
                                // stays on this page to enter a password that meets the policy.
                                case ErrorCode.Password_Valid_Error:
                                    MessageBox.Show("", AppResources.ChangePassword_InputPasswordPolicy, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                                    break;

                                // Any other error code shows nothing and leaves the page as it is.
                                default:
                                    break;
                            }
                        }, svc.BuildParameter(inputData.loginId, null, this.newPassword, 0, inputData.mstUserId));
                    }
                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }   
        }

        /// <summary>
        /// Returns to the login page as the new root without calling the service.
        /// </summary>
        private void btnCancelClicked(object sender, System.EventArgs e)
        {

            MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
        }
    }
}

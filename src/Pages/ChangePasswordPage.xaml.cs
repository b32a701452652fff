/*
 * Lets a user change their password by binding the page to its own properties, checking the input
 * locally and then calling a service after confirmation. The reset button runs ValidateInput, then
 * shows an OK/Cancel prompt, and on OK calls LoadDataFromServer, whose callback turns the
 * service's error code into a message. A successful change clears the remembered password and the
 * remember-login flag, then makes the login page the root. On a selected-server error the user
 * picks Yes or No, and the same request is sent again with a flag of 0 or 1. The svc field holds
 * the current request.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    public partial class ChangePasswordPage : Zenvilix.Libs.Controllers.PageBase
    {
        private string _LoginId;
        /// <summary>
        /// Each setter raises OnPropertyChanged with a literal name, which must match the property
        /// name exactly or the XAML bindings will not refresh.
        /// </summary>
        public string LoginId
        {
            get
            {
                return _LoginId;
            }
            set
            {
                _LoginId = value;
                OnPropertyChanged("LoginId");
            }
        }

        private string _OldPassword;
        public string OldPassword
        {
            get
            {
                return _OldPassword;
            }
            set
            {
                _OldPassword = value;
                OnPropertyChanged("OldPassword");
            }
        }

        private string _NewPassword;
        public string NewPassword
        {
            get
            {
                return _NewPassword;
            }
            set
            {
                _NewPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }

        private string _ConfirmPassword;
        public string ConfirmPassword
        {
            get
            {
                return _ConfirmPassword;
            }
            set
            {
                _ConfirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }
        /// <summary>
        /// Holds the latest service request so that LoadDataFromServer can cancel it before
        /// starting a new one.
        /// </summary>
        private Services.ChangePasswordService svc;
        public ChangePasswordPage()
        {
            SupportDeviceOrientation = Zenvilix.Libs.Controllers.RContentPage.DeviceOrientation.All;
            // The page is its own binding context, so the XAML fields read and write LoginId and
            // the three password properties.
            BindingContext = this;
            InitializeComponent();
        }

        private void btnCancelClicked(object sender, EventArgs e)
        {
            // Cancel throws away the form and makes the login page the root, with no animation.
            MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
        }

        private void btnResetClicked(object sender, EventArgs e)
        {
            if (ValidateInput())
            {
                // The callback closes the modal first. Only an OK result logs the action and sends
                // the request. Cancel leaves the form as it was filled in.
                UC.MessageBox.Show("", AppResources.ChangePassword_ConfirmMsg, UC.MessageBox.ButtonType.OkCancel, (instance, result) =>
                {
                    MainPage.Shared.CloseModal();
                    if (UC.MessageBox.MessageResult.OK == result)
                    {
                        Commons.Log.WriteAction(Commons.Log.ActionName.Method, "ChangePassword");
                        LoadDataFromServer();
                    }
                });
            }
        }

        /// <summary>
        /// systemFlg is null on the first try. It is 0 or 1 only on a retry after
        /// Selected_Server_Error: Yes gives 0 and No gives 1. It goes straight into BuildParameter.
        /// </summary>
        private void LoadDataFromServer(int? systemFlg = null)
        {

            if (svc != null)
            {
                svc.Cancel();
            }
            svc = new Services.ChangePasswordService();
            var parameter = svc.BuildParameter(LoginId, OldPassword, NewPassword, systemFlg);
            svc.GetInfoChangePassword((sender, errorCode, Data) =>
            {
                switch (errorCode)
                {
                    case Services.ErrorCode.OK:
                        Commons.Settings.RememberPassword = string.Empty;
                        Commons.Settings.IsRememberLoginID = false;
                        UC.MessageBox.Show("", AppResources.ChangePassword_Error1000, UC.MessageBox.ButtonType.OK, (instance, result) =>
                        {
                            MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
                        });
                        break;
                    case Services.ErrorCode.UserID_Password_Wrong:
                        // A wrong ID or old password only closes the message, so the user can
                        // correct the fields and try again.
                        UC.MessageBox.Show("", AppResources.ChangePassword_Error1201, UC.MessageBox.ButtonType.OK, (instance, result) =>
                        {
                            MainPage.Shared.CloseModal();
                        });
                        break;
                    case Services.ErrorCode.Selected_Server_Error:
                        // This call runs LoadDataFromServer again from inside its own callback,
                        // which cancels the current svc and replaces it.
                        UC.MessageBox.Show(null, AppResources.Common_Error_SelectedServer, UC.MessageBox.ButtonType.YesNo, (instance, result) =>
                        {
                            MainPage.Shared.CloseModal();
                            if (result == UC.MessageBox.MessageResult.Yes)
                            {
                                LoadDataFromServer(0);
                            }
                            else if (result == UC.MessageBox.MessageResult.No)
                            {
                                LoadDataFromServer(1);
                            }
                        }, "G@Nav", "SW2", null, null, UC.MessageBox.MessageTypes.OptionSelecter);
                        break;
                    case Services.ErrorCode.Password_Valid_Error:
                        // Any error code with no case here matches nothing and shows no message.
                        UC.MessageBox.Show("", AppResources.ChangePassword_InputPasswordPolicy, UC.MessageBox.ButtonType.OK);
                        break;
                }
            }, parameter);
        }

        private bool ValidateInput()
        {
            // Checks run in this order and stop at the first failure, so only one message shows.
            // For example, an old and new password of "a1" fails the equality check before the
            // confirm field is compared.
            if (string.IsNullOrEmpty(LoginId) || string.IsNullOrEmpty(OldPassword) || string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(ConfirmPassword))
            {
                UC.MessageBox.Show("", AppResources.ChangePassword_InputRequire, UC.MessageBox.ButtonType.OK);
                return false;
            }
            // string.Equals here is ordinal and case-sensitive, so "Abc" and "abc" count as
            // different passwords.
            if (OldPassword.Equals(NewPassword))
            {
                UC.MessageBox.Show("", AppResources.ChangePassword_InputRequirePassword1, UC.MessageBox.ButtonType.OK);
                return false;
            }
            if (!NewPassword.Equals(ConfirmPassword))
            {
                UC.MessageBox.Show("", AppResources.ChangePassword_InputRequirePassword2, UC.MessageBox.ButtonType.OK);
                return false;
            }

            return true;
        }
    }
}

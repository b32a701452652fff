/*
 * Runs the forgot-password flow for the login ID bound to this page. Submit validates the ID and
 * calls LoadDataFromServer in mode 0, which returns the registered mail address. The page masks
 * the address and asks the user to confirm it; on OK it calls again in mode 1 to send a one-time
 * password, then opens the one-time password page with the login ID. A selected-server error
 * offers a retry with system flag 0. Each call replaces the service held in svc after calling
 * Cancel on the previous one.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CyvoBex.Commons;
using CyvoBex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
	/// <summary> 
	/// ForgotPassword Screen
	/// </summary>
	public partial class ForgotPassword : PageBase
	{

		#region Definition
		private string _LoginId;
		/// <summary>
		/// Kept so that the next LoadDataFromServer call can cancel this request before starting a
		/// new one.
		/// </summary>
		private ForgotPasswordService svc;

		public string LoginId
		{
			get => _LoginId;
			set
			{
				_LoginId = value;
				// Raises the change notification that the XAML bindings listen to, since the page
				// is its own binding context.
				OnPropertyChanged("LoginId");
			}
		}
		#endregion
		#region Initialize

		public ForgotPassword()
		{
			// Set before InitializeComponent so that bindings created from XAML resolve against
			// this page's LoginId.
			BindingContext = this;
			InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Load Data from server
		/// </summary>
		private void LoadDataFromServer(int forgorPassMode = 0, int? _systemFlg = null)
		{
			// Cancel before service
			if (svc != null) svc.Cancel();
			svc = new ForgotPasswordService();
			// The system flag stays null except on the retry after a selected-server error, which
			// passes 0.
			Dictionary<string, string> request = svc.BuildParameter(LoginId, (int) GlobalData.DeviceLanguage, forgorPassMode, _systemFlg);
			svc.GetInfoForgotPassword((sender, errorCode, Data) =>
			{
				switch (errorCode)
				{
					// Forgot password success
					case ErrorCode.OK:
					{
							// Confirm the registered mail address
						if (forgorPassMode == 0)
						{
							// In mode 0, Data carries the mail address text. The trimmed text is
							// kept for display, and the lowercase copy is used only to detect an
							// empty reply or a "no mail address" reply.
							var message = Data.ToString().Trim();
							var result = message.ToLower();
							if (result.Equals(String.Empty) || result.Contains("no mail address"))
							{
									UC.MessageBox.Show("", AppResources.ForgotPassword_Mail_Incorrect, UC.MessageBox.ButtonType.OK, (instance, answer) => MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut), null, null, null, null, UC.MessageBox.MessageTypes.QuestionDialog);
								return;
							}
							var confirmMsg = AppResources.ForgotPassword_ConfirmMsg;
							string pattern = @"(?<=[\w]{3})[\w-\._\+%]*(?=[\w]{0}@)";
							if (message.Length > 0)
							{
								confirmMsg += System.Environment.NewLine + System.Environment.NewLine + Regex.Replace(message, pattern, m => new string('*', m.Length));
							}
							confirmMsg += System.Environment.NewLine + System.Environment.NewLine + AppResources.ForgotPassword_ConfirmMailMsg;
							UC.MessageBox.Show("", confirmMsg, UC.MessageBox.ButtonType.OkCancel, (instance, answer) =>
							{
								// The dialog is closed on either answer, and mode 1 is requested
								// only on OK.
								MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
								if (answer == MessageBox.MessageResult.OK)
								{
									// Mode 1 asks the server to send the one-time password. It
									// runs only after the user confirms the masked address, for the
									// system chosen for it.
									LoadDataFromServer(1, _systemFlg);
								}
							}, null, null, null, null, UC.MessageBox.MessageTypes.QuestionDialog);
						}
						// One time password
						else
						{
							UC.MessageBox.Show("", AppResources.ForgotPassword_Msg1000, UC.MessageBox.ButtonType.OK, (instance, answer) =>
							{
								MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
								// The login ID is passed on so the one-time password page can use
								// it.
								MainPage.Shared.Show(PageName.ForgotOneTimePasswordPage, MainPage.AnimationType.FaceInFaceOut, false, LoginId);
							});
						}
						break;
					}
					// Login ID is incorrect
					case ErrorCode.UserID_Password_Wrong:
					{
							UC.MessageBox.Show("", AppResources.ForgotPassword_Msg1201, UC.MessageBox.ButtonType.OK, (instance, answer) => MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut));
						break;
					}
					// Selected server is not correct
					case ErrorCode.Selected_Server_Error:
						// Ask User for fallback
						{
							{
								UC.MessageBox.Show(null, AppResources.Common_Error_SelectedServer, UC.MessageBox.ButtonType.YesNo,
                                    (instance, answer) =>
									{
										MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
										if (answer == UC.MessageBox.MessageResult.Yes)
										{
											// Keeps the current mode and retries with system flag
											// 0.
											LoadDataFromServer(forgorPassMode, 0);
										}

										if (answer == UC.MessageBox.MessageResult.No)
										{
											UC.MessageBox.Show("", AppResources.ForgotPassword_Sw2_User, UC.MessageBox.ButtonType.OK, null);
										}

									}, "G@Nav", "SW2", null, null, MessageBox.MessageTypes.OptionSelecter); 
                            }
							break;
						}
				}
			}, request);
		}
		/// <summary>
		/// Validate all data
		/// </summary>
		/// <returns>True: valid. False: have error</returns>
		bool Validate()
		{
			// Only null or empty fails; an ID of spaces alone passes.
			if (string.IsNullOrEmpty(LoginId))
			{
				UC.MessageBox.Show("", AppResources.ForgotPassword_LoginIDRequired, UC.MessageBox.ButtonType.OK);
				return false;
			}
			return true;
		}

		private void btnCancelClicked(object sender, EventArgs e)
		{
			// Replaces the navigation stack with the login page rather than pushing it.
			MainPage.Shared.ShowAsRoot(PageName.LoginPage);
		}

		private void btnSubmitClicked(object sender, EventArgs e)
		{
			if (Validate())
            {
                Log.WriteAction(Log.ActionName.Method, "btnSubmitClicked");
                // Uses the defaults, mode 0 and no system flag, which starts the mail-address
                // lookup.
                LoadDataFromServer();
            }
				
		}
		#endregion
	}
}

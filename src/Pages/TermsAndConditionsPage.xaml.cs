/*
 * Shows the terms and conditions as a local HTML file in a web view and returns to the login page
 * when closed. The file location is resolved once, in the constructor, from a platform-supplied
 * base URL.
 */
using CyvoBex.Commons;
using CyvoBex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : PageBase
    {
        public TermsAndConditionsPage()
        {
            InitializeComponent();
			String url = String.Empty;
			// Every branch, including the default, resolves to the same English file, so giving a
			// language its own page means changing only its case.
			switch (GlobalData.DeviceLanguage)
			{
				case GlobalData.DeviceLanguages.en:
					// Path.Combine joins the base URL from the platform's IBaseUrl service with
					// the file name.
					url = System.IO.Path.Combine(DependencyService.Get<IBaseUrl>().Get(), "en_terms_conditions.html");
					break;
				case GlobalData.DeviceLanguages.ja:
					url = System.IO.Path.Combine(DependencyService.Get<IBaseUrl>().Get(), "en_terms_conditions.html");
					break;
				case GlobalData.DeviceLanguages.id:
					url = System.IO.Path.Combine(DependencyService.Get<IBaseUrl>().Get(), "en_terms_conditions.html");
					break;
				case GlobalData.DeviceLanguages.tr:
					url = System.IO.Path.Combine(DependencyService.Get<IBaseUrl>().Get(), "en_terms_conditions.html");
					break;
				default://english
					url = System.IO.Path.Combine(DependencyService.Get<IBaseUrl>().Get(), "en_terms_conditions.html");
					break;
			}
			TermsView.Source = url;
		}

		void btnCloseClicked(object sender, EventArgs e)
		{
			// Replaces the navigation root with LoginPage, with no animation, rather than popping
			// this page.
			MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
		}
		public override void OnLoadData()
		{
			// Only defers to the base page; nothing extra is loaded here.
			base.OnLoadData();

		}
    }
}

namespace CyvoBex.Pages
{
    /// <summary>
    /// Names of the pages that MainPage.Show / ShowAsRoot opens by name.
    /// </summary>
    public static class PageName
    {
        public const string LoginPage = nameof(Pages.LoginPage);
        public const string ForgotOneTimePasswordPage = nameof(Pages.ForgotOneTimePasswordPage);
    }
}

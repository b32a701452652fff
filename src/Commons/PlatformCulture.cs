/*
 * Parses platform culture strings into language and locale parts, and sets the culture used for
 * resources and for the current thread through the platform ILocalize service. The Sw2 and CyvoBex
 * entry points first choose which GlobalData list of supported languages applies. They then call
 * SetAppLocate, except on the Sw2 path when the device language is Japanese.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using CyvoBex.Resources;
using static CyvoBex.GlobalData;

namespace CyvoBex.Commons
{
    public class PlatformCulture
    {
        public string PlatformString { get; private set; }
        public string LanguageCode { get; private set; }
        public string LocaleCode { get; private set; }

        public static CultureInfo getCurrentLanguageCode()
        {
            var getCurrentCulture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            return getCurrentCulture;

        }

        #region Constructor
        public PlatformCulture(string platformCultureString)
        {
            // Example: "pt_BR" becomes "pt-BR" with LanguageCode "pt" and LocaleCode "BR", and
            // "fr" gives "fr" with an empty LocaleCode. Only the first two parts are kept, so
            // "zh-Hans-CN" gives "zh" and "Hans". A string starting with a dash takes the else
            // branch.
            PlatformString = platformCultureString.Replace("_", "-"); // .NET expects hyphen
            if (PlatformString.IndexOf("-", StringComparison.Ordinal) > 0)
            {
                var dashParts = PlatformString.Split('-');
                LanguageCode = dashParts[0];
                LocaleCode = dashParts[1];
            }
            else
            {
                LanguageCode = PlatformString;
                LocaleCode = "";
            }
        }

        #endregion

        public override string ToString()
        {
            //get the platform string out quickly
            return PlatformString;
        }

        /// <summary>
        /// set language at app level
        /// </summary>
        public static void SetAppLocate(DeviceLanguages? language = null)
        {
            // On any other platform the method does nothing.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                CultureInfo ci;
                if (language != null)
                {
                    // The enum member's name is used as the culture name, so CultureInfo throws if
                    // a DeviceLanguages name is not a known culture.
                    ci = new CultureInfo(language.ToString());
                }
                else
                {
                    ci = getCurrentLanguageCode();
                }
                AppResources.Culture = ci; // set the RESX for resource localization        
                DependencyService.Get<ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods
            }
        }

        /// <summary>
        /// set language at app level (from SW2 page)
        /// </summary>
        public static void SetAppLocateBySw2(bool isSurveyInputPage = false)
        {
            if (isSurveyInputPage)
            {
                GlobalData.SupportedLanguages = Survey_Supported_Languages;
                SetAppLocate();
            } else
            {
                // When DeviceLanguage is ja, SetAppLocate is not called, and the culture set
                // earlier stays in place.
                GlobalData.SupportedLanguages = Sw2_Supported_Languages;
                // 日本語以外の場合、UI翻訳素材を英語に変更する
                if (DeviceLanguage != DeviceLanguages.ja)
                {
                    SetAppLocate(DeviceLanguages.en);
                }
            }
        }

        /// <summary>
        /// set language at app level (from CYVOBEX page)
        /// </summary>
        public static void SetAppLocateByCyvoBex()
        {
            GlobalData.SupportedLanguages = App_Supported_Languages;
            SetAppLocate();
        }
    }
}

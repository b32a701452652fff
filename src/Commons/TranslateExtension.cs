/*
 * Turns the resource key in Text into a localized string, for XAML or for code. It reads the
 * embedded AppResources set through one static ResourceManager that is created on first use and
 * shared by every instance. Translate reuses the same lookup.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Commons
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly CultureInfo ci;
        private const string ResourceId = "CyvoBex.Resources.AppResources";

        public static ResourceManager resourceManager;

        public TranslateExtension()
        {
            // On other platforms ci stays null, so GetString falls back to the current UI culture.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                ci = PlatformCulture.getCurrentLanguageCode();
            }
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            if (resourceManager == null)
            {
                resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            }

            string translation = resourceManager.GetString(Text, ci);

            if (translation == null)
            {
                // A missing key displays the key itself instead of null.
                translation = Text;
            }

            return translation;
        }

        public string Translate(string id)
        {
            Text = id;
            return (string)ProvideValue(null);
        }
    }
}

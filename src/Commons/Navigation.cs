/*
 * Parses an app-launch URL into a screen name, a code and an app name. Any field is left null when
 * the text does not have the expected shape.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace CyvoBex.Commons
{
    public class Navigation
    {
        public Navigation()
        {
        }
    }
    public sealed class OpenAppURL
    {
        public string screenName { get; set; }
        public string code { get; set; }
        public string appName { get; set; }
        public string loginID { get; set; }
        public OpenAppURL(string inputParameter)
        {
            if (!string.IsNullOrEmpty(inputParameter))
            {
                var paramStartPos = inputParameter.IndexOf("pp://");
                var parameter = inputParameter.Substring(paramStartPos + 5);
                if (string.IsNullOrEmpty(parameter))
                {
                    return;
                }

                int appNamePos = parameter.IndexOf("&apname=");
                if (appNamePos < 0)
                {
                    return;
                }
                // Everything after the marker becomes appName, and the text before it is what the
                // remaining steps parse.
                appName = parameter.Substring(appNamePos + 8);
                parameter = parameter.Substring(0, appNamePos);

                if (string.IsNullOrEmpty(parameter))
                {
                    return;
                }
                var unusedParamPos = parameter.IndexOf('?', 0);
                if (unusedParamPos < 0)
                {
                    return;
                }
                screenName = parameter.Substring(0, unusedParamPos);
                // The code skips the '?' and the five characters after it. For 'Home?abcde123' the
                // screen name is 'Home' and the code starts at index 10, giving '123'.
                code = parameter.Substring(screenName.Length + 6);
            }
        }
    }
}

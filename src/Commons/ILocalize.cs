/*
 * Contract for reading and replacing the current culture as a CultureInfo.
 */
using System.Globalization;

namespace CyvoBex.Commons
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}

/*
 * Static helpers that pass calls to the platform IPDFUtils service from DependencyService, either
 * to open a PDF file with no arguments or to open one from a URL.
 */
using Xamarin.Forms;

namespace CyvoBex.Commons
{
    /// <summary>
    /// PDFUtils
    /// </summary>
    public class PDFUtils
    {
        public static void OpenPDF()
        {
            var pdfUtils = DependencyService.Get<IPDFUtils>();
            pdfUtils.OpendPDFFile();
        }

        public static void OpenPDFUrl(string url)
        {
            var pdfUtils = DependencyService.Get<IPDFUtils>();
            pdfUtils.OpenPDFUrl(url);
        }
    }
}

/*
 * Contract with two PDF opening calls: one takes no arguments, the other takes an address string.
 */
namespace CyvoBex.Commons
{
    public interface IPDFUtils
    {
        void OpendPDFFile();

        void OpenPDFUrl(string Url);
    }
}

/*
 * Declares a single Get method that returns a base address as a string.
 */
namespace CyvoBex.Commons
{
    public interface IBaseUrl
    {
        string Get();
    }
}

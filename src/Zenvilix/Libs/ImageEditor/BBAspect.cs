/*
 * Aspect modes; default(BBAspect) is AspectFit, the zero value.
 */
namespace Zenvilix.Libs.ImageEditor
{
    public enum BBAspect
    {
        AspectFit,
        AspectFill,
        Fill,
        Auto
    }
}

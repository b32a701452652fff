/*
 * Edit state of a file: untouched, edited or deleted.
 */
namespace CyvoBex.Models
{
    public enum FileEditAction
    {
        NONE,
        EDITED,
        DELETE
    }
}

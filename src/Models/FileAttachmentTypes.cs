/*
 * Attachment kinds: photo, video, other file or signature.
 */
namespace CyvoBex.Models
{
    public enum FileAttachmentTypes
    {
        PHOTO,
        VIDEO,
        OTHER_FILE,
        SIGN
    }

    
}

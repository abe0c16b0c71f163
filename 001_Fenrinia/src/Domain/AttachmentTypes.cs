/*
 * Lists attachment kinds; None comes first, so it is the default value.
 */
namespace Domain
{
    public enum AttachmentTypes
    {
        None,
        pdf,
        doc
    }
}

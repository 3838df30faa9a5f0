/*
 * Extra grid actions; the single member starts at 1 and carries a display description.
 */
using System.ComponentModel;

namespace ElriDex.Enums
{
    public enum ExtraGridActions
    {
        [Description("Document Attachment")]
        DocumentAttachment = 1
    }
}

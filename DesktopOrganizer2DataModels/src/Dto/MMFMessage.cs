/*
 * Title-and-content message for ZeroFormatter, which needs virtual members; Index fixes each
 * field's slot.
 */
using DesktopOrganizer2.DataModels.Abstract;
using ZeroFormatter;

namespace DesktopOrganizer2.DataModels.Dto
{
    [ZeroFormattable]
    public class MMFMessage
    {
        [Index(0)]
        public virtual string Title { get; set; }
        [Index(1)]
        public virtual string Content { get; set; }
    }
}

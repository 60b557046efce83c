/*
 * Pairs a sender's email address with the text of their message.
 */
namespace DesktopOrganizer2.DataModels.Dto
{
    public class MessageFromCustomerDto
    {
        public string Email { get;set; }
        public string Message { get; set; }
    }
}

using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Transfer
{
    /// <summary>
    /// Announces that the saved remote connections have changed.
    /// </summary>
    public class RemoteFileTransferConfigurationChangedEvent : IDomainEvent
    {
    }
}

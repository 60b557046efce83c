namespace DesktopOrganizer2.DDD.Interfaces
{
    /// <summary>Marks an event raised through Domain.</summary>
    public interface IDomainEvent
    {
    }

    /// <summary>A handler that Domain resolves from the container for each raised T.</summary>
    public interface IHandler<T>
    {
        void Handle(T raisedEvent);
    }
}

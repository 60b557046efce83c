namespace DesktopOrganizer2.Interfaces
{
    /// <summary>
    /// Used to define anything which might have a connection defined (e.g. Nas related datamodels)
    /// </summary>
    public interface IHasConnection
    {
        /// <summary>
        /// Getter only, so holders decide when the connection is created or replaced.
        /// </summary>
        IConnectionInfo Connection { get; }
    }
}

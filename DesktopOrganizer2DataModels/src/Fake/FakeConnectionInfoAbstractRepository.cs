using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.Fake
{
    /// <summary>
    /// Design-time saved connections: none, since a connection resolves its services when it is
    /// built.
    /// </summary>
    public class FakeConnectionInfoAbstractRepository : FakeRepository<ConnectionInfoAbstract>
    {
    }
}

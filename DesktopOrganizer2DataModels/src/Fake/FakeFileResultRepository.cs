using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.Fake
{
    /// <summary>
    /// Design-time search index: empty, so the search view shows that the index is not built.
    /// </summary>
    public class FakeFileResultRepository : FakeRepository<Entity>
    {
    }
}

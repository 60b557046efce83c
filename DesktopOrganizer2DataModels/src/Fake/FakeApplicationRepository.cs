using System;
using DesktopOrganizer2.DataModels.Business;

namespace DesktopOrganizer2.DataModels.Fake
{
    /// <summary>
    /// Design-time applications; those without a category are the favourites.
    /// </summary>
    public class FakeApplicationRepository : FakeRepository<Application>
    {
        public FakeApplicationRepository()
        {
            Items.Add(new Application(Guid.NewGuid(), "Notepad", @"C:\Windows\notepad.exe", Guid.Empty));
            Items.Add(new Application(Guid.NewGuid(), "Paint", @"C:\Windows\System32\mspaint.exe", Guid.Empty));
        }
    }
}

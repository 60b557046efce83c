using DesktopOrganizer2.DDD.Events.Application;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;
using BusinessApplication = DesktopOrganizer2.DataModels.Business.Application;

namespace DesktopOrganizer2.DDD.Handlers.Applications
{
    /// <summary>
    /// Renames a saved application; its title is read-only, so the entry is saved anew under the
    /// same Id.
    /// </summary>
    public class RenameApplicationEventHandler : IHandler<RenameApplicationEvent>
    {
        private readonly IRepository<BusinessApplication> _applications;

        public RenameApplicationEventHandler(IRepository<BusinessApplication> applications)
        {
            _applications = applications;
        }

        public void Handle(RenameApplicationEvent raisedEvent)
        {
            var application = _applications.GetById(raisedEvent.Id);
            _applications.Edit(new BusinessApplication(application.Id, raisedEvent.NewName, application.ExecutionPath, application.Category));
        }
    }
}

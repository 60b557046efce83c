/*
 * Startup window view model that adds nothing to its base class.
 */
using DesktopOrganizer2.ViewModels.Base;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class StartupWindowModel : DesktopOrganizerViewModelBase
    {

        public StartupWindowModel()
        {

        }

    }
}

/*
 * Exposes a read-only view of a private drive list and tells bindings to re-read Drives whenever
 * the domain publishes a drive mutation event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.ViewModels.Model
{
    public  class WindowsDrivesViewModel : DesktopOrganizerViewModelBase
    {
        public WindowsDrivesViewModel()
        {
            _drives = new List<WindowsDrive>();

            Domain.Register<ApplicationWindowsDriveMutationEvent>(
                Id, mutation =>
                {
                    RaisePropertyChanged("Drives");
                });
        }

        private List<WindowsDrive> _drives { get; set; }

        public IReadOnlyCollection<WindowsDrive> Drives
        {
            get
            {
                // Each get wraps the same list in a new read-only view instead of copying it, so
                // callers cannot change it.
                return new ReadOnlyCollection<WindowsDrive>(_drives);
            }
        }
    }
}

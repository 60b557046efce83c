/*
 * Builds the list of favourite applications, meaning those whose Category is Guid.Empty, from an
 * application repository. The repository is either passed in or picked by the parameterless
 * constructor: a fake one in design mode, otherwise the IoC resolver's instance.
 */
using System;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Fake;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class FavoriteApplicationMenuItemViewModel : DesktopOrganizerViewModelBase
    {
        private readonly IRepository<Application> _applicationRepository = null;
        /// <summary>
        /// This is a deferred Where query over the sequence List() returned at construction, so the
        /// filter runs again on every enumeration.
        /// </summary>
        private readonly IEnumerable<Application> _myFavoriteItems;

        public FavoriteApplicationMenuItemViewModel()
        {
            if (IsInDesignModeStatic)
                _applicationRepository = new FakeApplicationRepository();
            else
                _applicationRepository = Ioc.resolver.GetInstance<IRepository<Application>>();

            _myFavoriteItems = _applicationRepository.List().Where(x=>x.Category == Guid.Empty);
        }

        public FavoriteApplicationMenuItemViewModel(IRepository<Application> applicationRepository)
        {
            _applicationRepository = applicationRepository;
            _myFavoriteItems = applicationRepository.List().Where(x => x.Category == Guid.Empty);
        }

        /// <summary>
        /// Each read builds a new ObservableCollection, so edits to one returned collection are not
        /// seen by later reads.
        /// </summary>
        public ObservableCollection<Application> MyFavoriteItems => new ObservableCollection<Application>(_myFavoriteItems);
    }
}

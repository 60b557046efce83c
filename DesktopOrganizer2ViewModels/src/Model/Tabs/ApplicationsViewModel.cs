/*
 * Keeps a one-element list holding the root application category, which is fetched from the
 * category repository under Guid.Empty and renamed to the localized tab title. Deleting, renaming
 * or adding an application goes through the application repository and then reloads the whole
 * root. Each reload raises ListedApplications, so bindings read a fresh collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Application;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;

namespace DesktopOrganizer2.ViewModels.Model.Tabs
{
    /// <summary>
    /// View model for the applications tab: holds the top-level category and reloads it after
    /// adding, deleting or renaming an application.
    /// </summary>
    public class ApplicationsViewModel : DesktopOrganizerViewModelBase
    {
        /* The private fields. */
        private readonly IRepository<ApplicationCategory> _applicationCatRepository;
        private readonly IRepository<Application> _applicationRepository;
        private Guid _currentCategory;
        private List<ApplicationCategory> _listedApplications;
        /// <summary>
        /// At run time ReloadApplications runs before the application repository is resolved, which
        /// works because it uses only the category repository; the handlers are registered last.
        /// </summary>
        public ApplicationsViewModel()
        {
            _listedApplications = new List<ApplicationCategory>();
            if (IsInDesignModeStatic)
            {
                // In the designer, a single empty placeholder category takes the place of the
                // repository data.
                _listedApplications.Add(new ApplicationCategory(Guid.NewGuid()
                    , "system", new List<ApplicationCategory>(), new List<Application>()));
            }
            else
            {
                _applicationCatRepository = Ioc.resolver.GetInstance<IRepository<ApplicationCategory>>();
                ReloadApplications();
                _applicationRepository = Ioc.resolver.GetInstance<IRepository<Application>>();
                ViewModelInitialization();
            }
        }

        private void ReloadApplications()
        {
            _listedApplications = new List<ApplicationCategory>();
            ApplicationCategory rootCategory =
                    _applicationCatRepository.GetById(Guid.Empty);
            // The name is overwritten on the loaded object, so the root shows the localized title
            // instead of its stored name.
            rootCategory.Name = TextProvider.ApplicationsTabTitle;
            _listedApplications.Add(rootCategory);

            RaisePropertyChanged("ListedApplications");
        }

        private void ViewModelInitialization()
        {
            // Stores the selection and raises ListedApplications again; the root list itself is
            // not reloaded.
            Domain.Register<ChangeCurrentCategoryEvent>(Id, (newCategory) =>
            {
                _currentCategory = newCategory.SelectedCategory;
                RaisePropertyChanged("ListedApplications");
            });
            Domain.Register<DeleteApplicationEvent>(Id, (deleteEvent) =>
            {
                // Loads the application by its Id, deletes that instance, then reloads the root so
                // the removal shows.
                _applicationRepository.Delete(_applicationRepository.GetById(deleteEvent.Id));
                ReloadApplications();
            });
            Domain.Register<RenameApplicationEvent>(Id, (renameEvent) =>
            {
                // The title is read-only, so the application is saved anew under the same Id, and
                // the list is reloaded to show the new name.
                var application = _applicationRepository.GetById(renameEvent.Id);
                _applicationRepository.Edit(new Application(application.Id, renameEvent.NewName, application.ExecutionPath, application.Category));
                ReloadApplications();
            });

        }

        public void AddToListedApplications(Application application)
        {
            // Adds the application to the repository and reloads the full root, rather than
            // inserting into the list.
            _applicationRepository.Add(application);
            ReloadApplications();
        }

        public ObservableCollection<ApplicationCategory> ListedApplications
        {
            get
            {
                // Each read copies the list into a new ObservableCollection, so changes to the
                // returned collection never reach _listedApplications.
                return new ObservableCollection<ApplicationCategory>(_listedApplications);
            }
        }
    }
}

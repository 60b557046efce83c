/*
 * Loads application categories from the repository once, at construction, for a tree view. The
 * category whose id is the empty Guid is treated as the root: it is renamed to the applications
 * tab title and is the only item in MainTreeViewItems. Categories exposes every loaded category.
 */
using System.Linq;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using NSubstitute;
using System;
using System.Collections.ObjectModel;
using DesktopOrganizer2.Infrastructure;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class TreeViewViewModel : DesktopOrganizerViewModelBase
    {
        private readonly IRepository<ApplicationCategory> _categoryRepository;
        private ObservableCollection<ApplicationCategory> _categories;

        public TreeViewViewModel()
        {
            if (ViewModelBase.IsInDesignModeStatic)
            {

                // Designer path: a substitute repository and an empty list, so nothing is loaded.
                _categoryRepository = Substitute.For<IRepository<ApplicationCategory>>();
                _categories = new ObservableCollection<ApplicationCategory>();
                return;
            }

            _categoryRepository =
                Ioc.resolver.GetInstance<IRepository<ApplicationCategory>>();

            ViewModelInitialization();
        }

        /// <summary>
        /// Reads the whole repository once; later repository changes appear only if this method
        /// runs again.
        /// </summary>
        private void ViewModelInitialization()
        {
            _categories = new ObservableCollection<ApplicationCategory>();

            foreach (var category in _categoryRepository.List())
            {
                // The root category has no name of its own; it is shown under the applications
                // tab's title, as the applications tab shows it.
                if (category.Id == Guid.Empty)
                    category.Name = TextProvider.ApplicationsTabTitle;
                _categories.Add(category);
            }
        }

        public ObservableCollection<ApplicationCategory> Categories
        {
            get
            {
                // Creates an empty collection on first read if none has been assigned yet.
                if (_categories == null)
                {
                    _categories = new ObservableCollection<ApplicationCategory>();
                }
                return _categories;
            }
        }

        /// <summary>
        /// Built anew from _categories on each read. For example, a repository holding the root and
        /// two child categories yields a one-item collection containing only the root.
        /// </summary>
        public ObservableCollection<ApplicationCategory> MainTreeViewItems => new ObservableCollection<ApplicationCategory>(_categories.Where(x => x.Id == Guid.Empty).ToList());
    }
}

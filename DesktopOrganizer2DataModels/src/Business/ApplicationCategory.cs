/*
 * Models one node of an application category tree: a named category holding sub-categories and
 * applications, with change notifications for binding. The constructor turns null lists into empty
 * ones. It also fetches the category and application repositories from the Ioc resolver, except in
 * design mode, where both stay unset. AddApplication puts an application into the in-memory list
 * and also hands it to the application repository. HasSubItems is derived from both lists, so each
 * list setter raises its notification as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using log4net;

namespace DesktopOrganizer2.DataModels.Business
{
    public class ApplicationCategory : Entity
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ApplicationCategory).FullName);
        private readonly IRepository<ApplicationCategory> _applicationCatRepository;

        private readonly IRepository<Application> _applicationRepository;
        private string _name;
        private List<ApplicationCategory> _subCategories;
        private bool _expanded;
        private List<Application> _applications;

        public ApplicationCategory(Guid id, string name, List<ApplicationCategory> subCats, List<Application> applications) : base(id)
        {
            this._name = name;
            SubCategories = subCats ?? new List<ApplicationCategory>();
            _applications = applications ?? new List<Application>();
            // Only the category with the empty Guid starts expanded; every other one starts
            // collapsed.
            Expanded = (id == Guid.Empty);
            if (!IsInDesignModeStatic)
            {
                _applicationCatRepository = Ioc.resolver.GetInstance<IRepository<ApplicationCategory>>();
                _applicationRepository = Ioc.resolver.GetInstance<IRepository<Application>>();
            }            
        }

        public String FolderIconPath {
            get {
                return "c:\\windows";
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Adds to the in-memory list before handing the application to the repository, which must
        /// have been resolved in the constructor.
        /// </summary>
        public void AddApplication(Application app)
        {
            _applications.Add(app);
            _applicationRepository.Add(app);
        }

        public List<ApplicationCategory> SubCategories
        {
            get { return _subCategories; }
            set
            {
                _subCategories = value;
                RaisePropertyChanged("SubCategories");
                RaisePropertyChanged("HasSubItems");
            }
        }

        public bool HasSubItems
        {
            get
            {
                // True when either list has at least one entry; a category with neither
                // sub-categories nor applications yields false.
                return SubCategories.Any() || Applications.Any();
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                _expanded = value;
                RaisePropertyChanged("Expanded");
            }
        }

        public List<Application> Applications
        {
            get { return _applications; }
            set
            {
                _applications = value;
                RaisePropertyChanged("Applications");
                RaisePropertyChanged("HasSubItems");
            }
        }
    }
}

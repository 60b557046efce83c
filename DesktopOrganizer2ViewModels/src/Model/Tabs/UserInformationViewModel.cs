/*
 * Keeps the list of saved connection configurations and the currently selected one for the user
 * information view. The available list is loaded from the connection repository at construction.
 * SaveConfiguration moves the saved item to the front and rewrites the whole repository from that
 * list, RemoveConfiguration deletes one entry, and AddConfiguration changes only memory. The
 * collection properties hand out new ObservableCollection copies, so bindings see changes only
 * through the property notifications that each method raises.
 */
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Fake;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace DesktopOrganizer2.ViewModels.Model.Tabs
{
    public class UserInformationViewModel : DesktopOrganizerViewModelBase
    {
        private List<IConnectionInfo> _activeConfiguration;
        private List<IConnectionInfo> _availableConfiguration;
        private readonly IRepository<ConnectionInfoAbstract> _connectionRepository;

        private bool _busy;

        public UserInformationViewModel()
        {
            this._activeConfiguration = new List<IConnectionInfo>();
            this._availableConfiguration = new List<IConnectionInfo>();

            if (ViewModelBase.IsInDesignModeStatic)
            {
                _connectionRepository = new FakeConnectionInfoAbstractRepository();
            }
            else
            {
                _connectionRepository = Ioc.resolver.GetInstance<IRepository<ConnectionInfoAbstract>>();
            }
            foreach (var item in _connectionRepository.List())
            {
                // A repository item that does not implement IConnectionInfo is added as null by
                // the as cast.
                this._availableConfiguration.Add(item as IConnectionInfo);
            }

            RaisePropertyChanged("AvailableConfiguration");
            RaisePropertyChanged("ActiveConfiguration");
        }

        public void SetBusy(bool busy)
        {
            Busy = busy;
        }

        public bool Busy
        {
            get { return _busy; }
            private set
            {
                _busy = value;
                RaisePropertyChanged("Busy");
            }
        }

        /// <summary>
        /// Not stored in the repository. The item is written only when the next SaveConfiguration
        /// rewrites every entry.
        /// </summary>
        public void AddConfiguration(IConnectionInfo item)
        {
            this._availableConfiguration.Add(item);
            RaisePropertyChanged("AvailableConfiguration");
        }

        public void RemoveConfiguration(IConnectionInfo item)
        {
            this._availableConfiguration.Remove(item);
            _connectionRepository.Delete(item as ConnectionInfoAbstract);
            RaisePropertyChanged("AvailableConfiguration");
        }

        public void SelectConfiguration(IConnectionInfo item)
        {
            // The active list holds at most one item. Passing null clears the selection and makes
            // ConfigurationSelected false.
            this._activeConfiguration.Clear();
            if (item != null)
            {
                this._activeConfiguration.Add(item);
            }
            RaisePropertyChanged("ConfigurationSelected");
            RaisePropertyChanged("ActiveConfiguration");
        }

        public void SaveConfiguration(IConnectionInfo item)
        {
            // Matching is by Id. For example, with [A, B, C] and a new B2 carrying B's Id, the
            // list becomes [B2, A, C]. An unknown Id just adds the item at the front.
            var target = this._availableConfiguration.FirstOrDefault(x => x.Id == item.Id);
            if (target != null)
                this._availableConfiguration.Remove(target);
            this._availableConfiguration.Insert(0, item);

            // Every stored entry is deleted and the in-memory list is re-added in order, so the
            // repository is rewritten from it, including items added by AddConfiguration.
            foreach (var conf in _connectionRepository.List())
            {
                _connectionRepository.Delete(conf);
            }
            foreach (var conf in _availableConfiguration)
            {
                _connectionRepository.Add(conf as ConnectionInfoAbstract);
            }

            RaisePropertyChanged("AvailableConfiguration");
            RaisePropertyChanged("ActiveConfiguration");
        }

        public bool ConfigurationSelected
        {
            get
            {
                return this._activeConfiguration.Any();
            }
        }

        public ObservableCollection<IConnectionInfo> ActiveConfiguration
        {
            get
            {
                // A fresh copy is made on every read, so changes made to the returned collection
                // do not reach the internal list.
                return new ObservableCollection<IConnectionInfo>(this._activeConfiguration);
            }
        }

        public ObservableCollection<IConnectionInfo> AvailableConfiguration
        {
            get
            {
                return new ObservableCollection<IConnectionInfo>(this._availableConfiguration);
            }
        }

    }
}

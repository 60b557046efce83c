/*
 * Backs the start page with two lists: tab tiles built from tab metadata, and user application
 * tiles loaded from a repository. AddUserTile and DeleteUserTile change both the local list and
 * the repository, then raise RefreshApplicationTileEvent. The constructor subscribes to that event
 * with a handler that reloads the list from the repository and notifies UserTiles and
 * HasUserTiles. IsBusy and TilesCanBeUsed are two inverse views of one flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.UI.Tiles;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.State;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.ViewModels.Metadata;
using GalaSoft.MvvmLight;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.ViewModels.Model.Tabs
{
    public class StartPageTileViewModel : DesktopOrganizerViewModelBase
    {
        private readonly IRepository<ApplicationTile> _userTileRepository;

        public StartPageTileViewModel()
        {
            // Only outside the designer is there a repository. The designer gets an empty user
            // tile list and no repository, so the add and delete methods need the non-design path.
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                _userTileRepository = Ioc.resolver.GetInstance<IRepository<ApplicationTile>>();
                RefreshApplicationTileList();
            }
            else
            {
                this._userTiles = new ObservableCollection<ApplicationTile>();
            }

            this._tiles = new ObservableCollection<ITile>();
            // Only tab types carrying ShowTabInOverviewAttribute get a tile, matched by exact
            // attribute type, so subclasses of the attribute do not count. The metadata's third
            // tuple item decides between Visible and Collapsed.
            foreach (var item in TabMetadata.GetMetaDataForTab(LanguageProvider.CurrentLanguage).Where(x => x.Key.GetCustomAttributes().Any(y => y.GetType() == typeof(ShowTabInOverviewAttribute))))
            {
                this._tiles.Add(new TypeTile(Guid.NewGuid(), item.Value.Item1, String.Empty, item.Value.Item3 ? Visibility.Visible : Visibility.Collapsed, PackIconModernKind.Cursor, item.Value.Item2, item.Key));
            }

            DesktopOrganizer2.DDD.Domain.Register<DesktopOrganizer2.DDD.Events.State.RefreshApplicationTileEvent>(Id, refresh =>
            {
                RefreshApplicationTileList();
            });
            // Set last, so the view starts with tiles usable and IsBusy false.
            this._tilesCanBeUsed = true;
        }

        private void RefreshApplicationTileList()
        {
            // A new collection replaces the old one, so bindings pick it up only through the
            // notifications that follow.
            _userTiles = new ObservableCollection<ApplicationTile>(_userTileRepository.List());
            RaisePropertyChanged("HasUserTiles");
            RaisePropertyChanged("UserTiles");
        }

        private bool _tilesCanBeUsed { get; set; }
        /// <summary>
        /// Both setters raise both property names, which keeps bindings on IsBusy and
        /// TilesCanBeUsed in step. Setting IsBusy to true makes TilesCanBeUsed false.
        /// </summary>
        public bool IsBusy
        {
            get { return !this._tilesCanBeUsed; }
            set
            {
                _tilesCanBeUsed = !value;
                RaisePropertyChanged("TilesCanBeUsed");
                RaisePropertyChanged("IsBusy");
            }
        }
        public bool TilesCanBeUsed
        {
            get
            {
                return _tilesCanBeUsed;
            }
            set
            {
                _tilesCanBeUsed = value;
                RaisePropertyChanged("TilesCanBeUsed");
                RaisePropertyChanged("IsBusy");
            }
        }

        public bool HasUserTiles
        {
            get
            {
                return _userTiles.Any();
            }
        }

        private ObservableCollection<ApplicationTile> _userTiles { get; set; }
        public ObservableCollection<ApplicationTile> UserTiles
        {
            get
            {
                return _userTiles;
            }
        }


        private ObservableCollection<ITile> _tiles { get; set; }
        public ObservableCollection<ITile> Tiles
        {
            get
            {
                return this._tiles;
            }
            set
            {
                _tiles = value;
                RaisePropertyChanged("Tiles");
            }
        }

        public void AddUserTile(ApplicationTile applicationTile)
        {
            _userTiles.Add(applicationTile);
            _userTileRepository.Add(applicationTile);
            DesktopOrganizer2.DDD.Domain.Raise<DesktopOrganizer2.DDD.Events.State.RefreshApplicationTileEvent>(default(RefreshApplicationTileEvent));
        }

        public void DeleteUserTile(Guid id)
        {
            // An id that is not in the list does nothing: no repository call and no event.
            var target = _userTiles.FirstOrDefault(x => x.Id == id);
            if (target != null)
            {
                _userTiles.Remove(target);
                _userTileRepository.Delete(target);
                DesktopOrganizer2.DDD.Domain.Raise<DesktopOrganizer2.DDD.Events.State.RefreshApplicationTileEvent>(default(RefreshApplicationTileEvent));
            }
        }
    }


}
